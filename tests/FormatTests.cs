/*
 * Checks the fixed-width lines the CL8000L driver builds and parses for items, records, serial
 * numbers and users, and its removal of diacritics. It also checks the Barc answer objects: Error
 * texts, merging in Commands, XML serialization and joining, and the property-grid list helpers
 * used by the configuration window.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using Barc.Objects;
using Tools.ComponentMode.Design;
using Xunit;
using CL = TalvaVel.CL8000L;

namespace Tests
{
    /// <summary>The line forms the driver sends and parses, and the rules of the answer's objects.</summary>
    public class FormatTests
    {
        [Theory]
        [InlineData("123", 91)]
        [InlineData("12345678901234567890", 142)]
        public void ItemGoesToItsFixedLineAndBack(string code, int length)
        {
            // Layout, read from the expected string: the code right-aligned to 13 or 64
            // characters, quantity in 6, price in 7, name and info text in 32 each and the
            // attribute in 1. The length is the code width plus 78: 13 + 78 = 91 for 123, and 64 +
            // 78 = 142 for a 20-digit code.
            string line = new CL.Item(code, 1.5m, 12m, "Chlieb", "Pekaren", '2').Send;

            Assert.Equal(length, line.Length);
            Assert.Equal(code.PadLeft(length - 78) + "   1.5     12" + "Chlieb".PadRight(32) + "Pekaren".PadRight(32) + "2", line);
            CL.Item item = CL.Item.Parse(line);
            // The parsed code keeps its padding, hence Trim.
            Assert.Equal(code, item.Code.Trim());
            Assert.Equal(1.5m, item.Quantity);
            Assert.Equal(12m, item.Price);
            Assert.Equal("Chlieb", item.Name);
            Assert.Equal("Pekaren", item.InfoText);
            Assert.Equal('2', item.Attribute);
            // Parse demands the exact length; one extra character throws.
            Assert.Throws<ArgumentException>(() => CL.Item.Parse(line + " "));
            // The text 0 gives no code through the constructor and no item through Parse.
            Assert.Null(new CL.Item("0").Code);
            Assert.Null(CL.Item.Parse("0"));
        }

        [Fact]
        public void NormalizeCodePadsTo13Or64AndRefusesLonger()
        {
            // Codes of up to 13 characters pad to 13; 14 characters pad to 64; 65 are refused.
            Assert.Equal("          123", CL.Item.NormalizeCode("123"));
            Assert.Equal(64, CL.Item.NormalizeCode("12345678901234").Length);
            Assert.Throws<ArgumentException>(() => CL.Item.NormalizeCode(new string('1', 65)));
        }

        [Fact]
        public void RecordAndSerialNumberAreParsedFromTheirLines()
        {
            // Read against the asserts, this line holds a 13-character code, a 6-character
            // quantity (-2), a one-character user id (1), and the month, day, hour and minute in
            // the last eight digits (03 15 14 20); the year is the current one.
            CL.Record r = new CL.Record("          123    -2103151420");
            Assert.Equal("123", r.Code);
            Assert.Equal(-2m, r.Quantity);
            Assert.Equal("1", r.UserId);
            Assert.Equal(new DateTime(DateTime.Now.Year, 3, 15, 14, 20, 0), r.DateTime);
            // A code longer than 13 characters makes the code field 64 wide, as for items.
            Assert.Equal("1234567890123456789", new CL.Record("1234567890123456789".PadLeft(64) + "     1003151420").Code);

            // Serial number lines: the 13-character code, then 1 or 0 for refund, then the serial
            // number text.
            CL.SerialNo sn = new CL.SerialNo("          1231SN-1");
            Assert.Equal("123", sn.BarCode);
            Assert.True(sn.Refund);
            Assert.Equal("SN-1", sn.No);
            Assert.False(new CL.SerialNo("          1230SN-2").Refund);
        }

        [Fact]
        public void UserGoesToItsFixedLineAndBack()
        {
            // User line: a one-character id, the name padded to 16 and the PIN padded to 4, 21
            // characters in all.
            string line = new CL.User("1", "Jozef Mrkva", "12").GetString();
            Assert.Equal("1Jozef Mrkva     12  ", line);

            CL.User u = CL.User.Parse(line);
            Assert.Equal("1", u.UserId);
            Assert.Equal("Jozef Mrkva", u.UserName);
            Assert.Equal("12", u.UserPin);
            // Longer names are cut: 17 letters come back as the first 16.
            Assert.Equal("Abcdefghijklmnop", new CL.User("2", "Abcdefghijklmnopq", "1").UserName);
            Assert.Throws<ArgumentException>(() => CL.User.Parse(line + " "));
            Assert.Null(CL.User.Parse("0"));
        }

        [Fact]
        public void ConvertDataDropsDiacritics()
        {
            // Both the driver's and the Barc device's ConvertData map Slovak and Czech accented
            // letters to plain ones and keep case, spaces and punctuation.
            Assert.Equal("Zlty caj, Riad DOSTAL", CL.ConvertData("Žltý čaj, Řiad DOSTÁL"));
            Assert.Equal("Zlty caj, Riad DOSTAL", Barc.Devices.ChiperLab8000L.ConvertData("Žltý čaj, Řiad DOSTÁL"));
            Assert.Equal("Konak, Nufak, orech, delo", CL.ConvertData("Koňak, Ňufák, ořech, dělo"));
            Assert.Equal("Konak, Nufak, orech, delo", Barc.Devices.ChiperLab8000L.ConvertData("Koňak, Ňufák, ořech, dělo"));
        }

        [Fact]
        public void ErrorTextIsTheFixedMessageAndTheExtraText()
        {
            // The fixed message for the type, then a space and the extra text; whitespace-only
            // extra text adds nothing, and None gives an empty text.
            Assert.Equal("Nepodarilo sa exportovať položku. X", new Error(Error.ErrorType.NoSendItem, "X").Text);
            Assert.Equal("Nepodarilo sa exportovať užívateľa.", new Error(Error.ErrorType.NoSendUser, "  ").Text);
            Assert.Equal("", new Error(Error.ErrorType.None, "X").Text);
            Assert.Equal("Neznáma chyba. X", new Error(Error.ErrorType.NoConnect, "X").Text);
        }

        [Fact]
        public void CommandsAddMergesCommandsOfOneTypeKeepingTheFirstError()
        {
            Commands commands = new Commands();
            Command first = commands.Add(new Command(Command.CommandType.AddItems));
            Error error = new Error(Error.ErrorType.NoSendItem);

            // A command of a type that is already present returns the first one, which takes this
            // error because it had none.
            Assert.Same(first, commands.Add(new Command(Command.CommandType.AddItems, Error.ErrorType.NoSendItem) { Error = error }));
            Assert.Same(error, first.Error);
            // A later error does not replace the one kept; a new type adds an entry, so there are
            // 2 in all.
            Assert.Same(error, commands.Add(new Command(Command.CommandType.AddItems, Error.ErrorType.Undefined)).Error);
            commands.Add(new Command(Command.CommandType.AddUsers));
            Assert.Equal(2, commands.Count);
        }

        [Fact]
        public void XmlSerializationRoundTripsAndJoinXmlAppendsTheChildren()
        {
            Setup setup = new Setup { BackupFile = "b.xml", Device = new Device { ID = "7", RS232 = new RS232 { Port = "COM3", Speed = 9600 } } };
            string path = Path.GetTempFileName();
            Tools.Xml.Serialization.Serialization.Serialize(setup, typeof(Setup)).Save(path);

            Setup back = (Setup)Tools.Xml.Serialization.Serialization.Deserialize(path, typeof(Setup));
            File.Delete(path);
            Assert.Equal("b.xml", back.BackupFile);
            Assert.Equal("COM3", back.Device.RS232.Port);
            Assert.Equal(9600, back.Device.RS232.Speed);
            // Deserialize of a file that no longer exists returns null instead of throwing.
            Assert.Null(Tools.Xml.Serialization.Serialization.Deserialize(path, typeof(Setup)));

            XmlDocument first = new XmlDocument();
            first.LoadXml("<a><b/></a>");
            XmlDocument join = new XmlDocument();
            join.LoadXml("<x y='1'><c>1</c><d/></x>");
            // JoinXml appends the children of the second root to the first root; the second root's
            // name and attributes are dropped.
            Assert.Equal("<a><b /><c>1</c><d /></a>", Tools.Xml.XmlService.JoinXml(first, join).OuterXml);
        }

        [Fact]
        public void ExpandableListValueTakesTheListItemOfThatText()
        {
            object one = new Barc.Forms.ConfigCL8000.Class2("jeden"), two = new Barc.Forms.ConfigCL8000.Class2("dva");
            ExpandableList list = new ExpandableList(new object[] { one, two });
            object changed = null;
            list.ValueChanged += (s, o, n) => changed = n;

            // A string Value selects the item whose text matches, raises ValueChanged with that
            // item, and ToString shows its text; unknown text leaves the value as it was.
            list.Value = "dva";
            Assert.Same(two, list.Value);
            Assert.Same(two, changed);
            Assert.Equal("dva", list.ToString());
            list.Value = "tri";
            Assert.Same(two, list.Value);

            // A ValueChanging handler that returns false vetoes the change.
            list.ValueChanging += (s, o, n) => false;
            list.Value = "jeden";
            Assert.Same(two, list.Value);
        }

        [Fact]
        public void DesignProviderMakesObjectsExpandableAndListsPickLists()
        {
            // With the provider registered for Obj1, its list property offers a fixed pick list,
            // and its object property is shown as (...) and expands in the grid.
            TypeDescriptor.AddProvider(new ExpandablePropertiesTypeDescriptionProvider(typeof(Barc.Forms.ConfigCL8000.Obj1)), typeof(Barc.Forms.ConfigCL8000.Obj1));
            Barc.Forms.ConfigCL8000.Obj1 o = new Barc.Forms.ConfigCL8000.Obj1();
            PropertyDescriptorCollection props = TypeDescriptor.GetProperties(o);

            TypeConverter list = props["MyList"].Converter;
            Assert.True(list.GetStandardValuesSupported() && list.GetStandardValuesExclusive());
            Assert.Equal(new[] { "jeen", "dvaa" }, list.GetStandardValues().Cast<object>().Select(v => v.ToString()));
            Assert.Equal("(...)", props["Objekt"].Converter.ConvertTo(o.Objekt, typeof(string)));
            Assert.True(props["Objekt"].Converter.GetPropertiesSupported());

            TypeDescriptor.AddProvider(new ExpandablePropertiesTypeDescriptionProvider(typeof(WithList2)), typeof(WithList2));
            WithList2 w = new WithList2();
            PropertyDescriptor second = TypeDescriptor.GetProperties(w)["List"];
            // ExpandableList2 works on plain strings: choosing the last standard value stores dva.
            second.SetValue(w, second.Converter.GetStandardValues().Cast<object>().Last());
            Assert.Equal("dva", second.Converter.ConvertTo(w.List, typeof(string)));
        }

        /// <summary>
        /// Holds an ExpandableList2 of plain strings for the provider test.
        /// </summary>
        public class WithList2
        {
            readonly ExpandableList2 list = new ExpandableList2(new object[] { "jeden", "dva" });
            public ExpandableList2 List { get { return list; } }
        }
    }
}
