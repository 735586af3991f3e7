/*
 * Exercises the CL8000L driver directly, on a fresh Terminal for each test: items and users are
 * added, read, updated and deleted, and the driver's refusals and errors are checked.
 */
using System;
using Xunit;
using CL = TalvaVel.CL8000L;

namespace Tests
{
    /// <summary>The driver's own calls, Barc's and the others, against the terminal stand-in.</summary>
    public class DriverTests
    {
        [Fact]
        public void DriverAddsReadsAndDeletesItems()
        {
            using (new Terminal())
            {
                CL driver = Terminal.Driver();
                Assert.Equal("8000L-0001", driver.GetDeviceID());
                CL.ItemsCollection items = new CL.ItemsCollection { new CL.Item("111", 1, 2, "Sol", "", '1'), new CL.Item("222", 1, 2, "Cukor", "", '1') };

                driver.AddItem(items, false);
                // The two new items come on top of the two the Terminal starts with, of which
                // Chlieb comes first, as the parameterless GetItem reads.
                Assert.Equal(4, driver.GetCountItems());
                Assert.Equal("Chlieb", CL.Item.Parse(driver.GetItem()).Name);
                Assert.Equal("Cukor", driver.GetItem("222").Name);
                Assert.True(driver.DeleteItem("111"));
                Assert.Null(driver.GetItem("111"));
                // Sending the same codes again without the update flag throws this Exception,
                // while the same item with the update flag is accepted.
                Assert.Equal("Chyba pri exporte polozky.", Assert.Throws<Exception>(() => driver.AddItem(items, false)).Message);
                Assert.True(driver.AddItem(items[1], true));

                // An item built through the property initializer instead of the constructor can
                // also be added and then updated under its code.
                CL.Item filled = new CL.Item { Code = "333", Name = "Ryza", InfoText = "", Attribute = '1' };
                Assert.True(driver.AddItem(filled, false));
                filled.Name = "Ryza biela";
                Assert.True(driver.AddItem(filled, true));
                Assert.Equal("Ryza biela", driver.GetItem("333").Name);
            }
        }

        [Fact]
        public void DriverAddsReadsAndDeletesUsersAndRefusesDataAfterLogout()
        {
            using (new Terminal())
            {
                CL driver = Terminal.Driver();

                Assert.True(driver.AddUser(new CL.User("3", "Peter", "1")));
                // A two-character user id is refused by returning false, not by throwing.
                Assert.False(driver.AddUser(new CL.User("34", "Eva", "1")));
                Assert.Equal("Peter", driver.GetUser('3').UserName);
                Assert.Equal("Anna Kovacova", driver.GetUser(2).UserName);
                Assert.True(driver.DeleteUser("3"));
                Assert.Null(driver.GetUser('3'));
                // Two users remain: the Terminal's own two, after Peter was added and deleted
                // again.
                Assert.Equal(2, driver.GetCountUsers());

                Assert.True(driver.Logout());
                // After Logout the driver wraps an AccessViolationException in a plain Exception.
                Assert.IsType<AccessViolationException>(Assert.Throws<Exception>(() => driver.GetCountUsers()).InnerException);
            }
        }
    }
}
