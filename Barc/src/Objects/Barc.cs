namespace Barc.Objects
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Xml;
	using System.Xml.Serialization;

	using Obj = Barc.Objects;

	#region DATAIN

	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("ioBarc", "2.0.50727.42")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[System.Xml.Serialization.XmlRootAttribute("Barc", Namespace = "http://wellarex.com/schemas/Barc/1.0/requestCommands.xsd", IsNullable = false)]
	public class DataIn
	{

		private System.Xml.XmlNode setupNode;
		[NonSerialized]
		private Setup setup;

		private Commands commands;

		private Error error;

		/// <remarks/>
		[System.Xml.Serialization.XmlElement("Setup", Namespace="http://wellarex.com/schemas/Barc/1.0/setupDevice.xsd")]
		public System.Xml.XmlNode SetupNode
		{
			get
			{
				return this.setupNode;
			}
			set
			{
				this.setupNode = value;
				this.setup = DataIn.ConvertSetupNode(value);
			}
		}

		public Setup Setup
		{
			get
			{
				return this.setup;
			}
			set
			{
				this.setup = value;
			}
		}
		/// <remarks/>
		public Commands Commands
		{
			get
			{
				return this.commands;
			}
			set
			{
				this.commands = value;
			}
		}

		/// <remarks/>
		public Error Error
		{
			get
			{
				return this.error;
			}
			set
			{
				this.error = value;
			}
		}

		public static XmlDocument Serialization(DataIn barc)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(DataIn));
			StringWriter sw = new StringWriter();
			xmlSerializer.Serialize(sw, barc);
			string strXml = sw.GetStringBuilder().ToString();

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(strXml);

			return xmlDoc;
		}
		public static DataIn Deserialization(string path)
		{
			DataIn barc;

			StreamReader sr = new StreamReader(path);
			XmlSerializer serializer = new XmlSerializer(typeof(DataIn));
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreWhitespace = true;
			settings.CloseInput = true;
			XmlReader reader = XmlReader.Create(sr, settings);
			try
			{
				barc = (DataIn)serializer.Deserialize(reader);
			}
			finally
			{
				reader.Close();
			}
			return barc;
		}

		public static Setup ConvertSetupNode(XmlNode node)
		{
			return (Setup)ConvertNode(typeof(Setup), node, new Setup());
		}
		public static Device ConvertDeviceNode(XmlNode node)
		{
			return (Device)ConvertNode(typeof(Device), node, new Device());
		}
		public static object ConvertNode(Type type, XmlNode node, object emptyO)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(type);
			StringWriter sw = new StringWriter();
			XmlDocument xmlDoc = new XmlDocument();

			xmlSerializer.Serialize(sw, emptyO);
			string strXml = sw.GetStringBuilder().ToString();

			xmlDoc.LoadXml(strXml);

			XmlNode importNode = xmlDoc.ImportNode(node, true);

			xmlDoc.DocumentElement.AppendChild(importNode);

			string strXmlNew = xmlDoc.InnerXml;

			XmlReader reader = XmlReader.Create(new StringReader(strXmlNew));

			return xmlSerializer.Deserialize(reader);
		}
	}

	#endregion

	#region DATAOUT
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[System.Xml.Serialization.XmlRootAttribute("Barc", Namespace = "http://wellarex.com/schemas/Barc/1.0/answerCommands.xsd", IsNullable = false)]
	public class DataOut 
	{

		private Error error;

		private Setup setup;

		private Commands commands;

		/// <remarks/>
		public Error Error
		{
			get
			{
				return this.error;
			}
			set
			{
				this.error = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute(Namespace = "http://wellarex.com/schemas/Barc/1.0/setupDevice.xsd")]
		public Setup Setup
		{
			get
			{
				return this.setup;
			}
			set
			{
				this.setup = value;
			}
		}

		/// <remarks/>
		public Commands Commands
		{
			get
			{
				return this.commands;
			}
			set
			{
				this.commands = value;
			}
		}

		public static XmlDocument Serialization(DataOut barc)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(DataOut));
			StringWriter sw = new StringWriter();
			xmlSerializer.Serialize(sw, barc);
			string strXml = sw.GetStringBuilder().ToString();

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml(strXml);
			return xmlDoc;
		}
		public static DataOut Deserialization(string path)
		{
			DataOut barc;

			StreamReader sr = new StreamReader(path);
			XmlSerializer serializer = new XmlSerializer(typeof(DataOut));
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreWhitespace = true;
			settings.CloseInput = true;
			XmlReader reader = XmlReader.Create(sr, settings);

			try
			{
				barc = (DataOut)serializer.Deserialize(reader);
			}
			finally
			{
				reader.Close();
			}
			return barc;
		}
	}

	#endregion

	#region SETUP
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[System.Xml.Serialization.XmlRootAttribute(Namespace = "http://wellarex.com/schemas/Barc/1.0/setupDevice.xsd", IsNullable = false)]
	public class Setup
	{
		private Device device;
		private string backupFile;

		/// <remarks/>
		public Device Device
		{
			get
			{
				return device;
			}
			set
			{
				device = value;
			}
		}

		/// <remarks/>
		public string BackupFile
		{
			get
			{
				return backupFile;
			}
			set
			{
				backupFile = value;
			}
		}

	}
	#endregion

	#region DEVICE
	public class Device
	{

		private string type;

		private string deviceID;

		private string comType;

		private RS232 rs232;

		private TCPIP tcpip;

		private BTOOTH btooth;

		private UserProfiles userProfiles;

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ID
		{
			get
			{
				return this.deviceID;
			}
			set
			{
				this.deviceID = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string CommType
		{
			get
			{
				return this.comType;
			}
			set
			{
				this.comType = value;
			}
		}

		/// <remarks/>
		public RS232 RS232
		{
			get
			{
				return this.rs232;
			}
			set
			{
				this.rs232 = value;
			}
		}

		/// <remarks/>
		public TCPIP TCPIP
		{
			get
			{
				return this.tcpip;
			}
			set
			{
				this.tcpip = value;
			}
		}

		/// <remarks/>
		public BTOOTH BTOOTH
		{
			get
			{
				return this.btooth;
			}
			set
			{
				this.btooth = value;
			}
		}
		public UserProfiles UserProfiles
		{
			get
			{
				return this.userProfiles;
			}
			set
			{
				this.userProfiles = value;
			}
		}
	}
	#endregion
	#region USERPROFILES
	public class UserProfiles : List<UserProfile>
	{
		public const int DefaultUserID = 0;

	}
	public class UserProfile
	{
		private int profileID;
		private string name;
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int ProfileID
		{
			get
			{
				return this.profileID;
			}
			set
			{
				this.profileID = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}
	}

	#endregion

	#region RS232
	/// <remarks/>
	public class RS232
	{
		private string port;

		private int speed;

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Port
		{
			get
			{
				return this.port;
			}
			set
			{
				this.port = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int Speed
		{
			get
			{
				return this.speed;
			}
			set
			{
				this.speed = value;
			}
		}
	}
	#endregion
	#region TCPIP
	/// <remarks/>
	public class TCPIP
	{

		private string ip;

		private int port;

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string IP
		{
			get
			{
				return this.ip;
			}
			set
			{
				this.ip = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int Port
		{
			get
			{
				return this.port;
			}
			set
			{
				this.port = value;
			}
		}
	}
	#endregion
	#region BTOOTH
	/// <remarks/>
	public class BTOOTH
	{

		private string name;

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}
	}
	#endregion
	#region FILE
	/// <remarks/>
	public class FILE
	{

		private string outFile;

		private string inFile;

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string OutFile
		{
			get
			{
				return this.outFile;
			}
			set
			{
				this.outFile = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string InFile
		{
			get
			{
				return this.inFile;
			}
			set
			{
				this.inFile = value;
			}
		}
	}
	#endregion

	#region COMMANDS
	/// <remarks/>
	public class Commands : List<Command>
	{
		public Command Add(Command cmd)
		{
			foreach (Command command in this)
			{
				if (command.OperationType == cmd.OperationType)
				{
					if (command.Error == null && cmd.Error != null)
						command.Error = cmd.Error;

					return command;
				}
			}

			base.Add(cmd);

			return cmd;
		}
	}


	/// <remarks/>
	public class Command
	{
		/// <remarks/>
		public enum CommandType
		{

			/// <remarks/>
			None,

			/// <remarks/>
			AddItems,

			/// <remarks/>
			AddUsers,

			/// <remarks/>
			GetAllRecords,

			/// <remarks/>
			GetCountRecords,

			/// <remarks/>
			DeleteAllUsers,

			/// <remarks/>
			DeleteAllItems,

			/// <remarks/>
			DeviceSetup,

			/// <remarks/>
			UpdateItems,
		}

		#region STATIC METHODS

		public static CommandType GetCommandType(string text)
		{
			switch (text)
			{
				case "AddItems":
					return CommandType.AddItems;
				case "AddUsers":
					return CommandType.AddUsers;

				case "GetAllRecords":
					return CommandType.GetAllRecords;

				case "GetCountRecords":
					return CommandType.GetCountRecords;

				case "DeleteAllUsers":
					return CommandType.DeleteAllUsers;

				case "DeleteAllItems":
					return CommandType.DeleteAllItems;

				case "DeviceSetup":
					return CommandType.DeviceSetup;

				case "UpdateItems":
					return CommandType.UpdateItems;

                default:
                    return CommandType.None;

			}
		}
		public static string GetCommandText(CommandType cmd)
		{
			switch (cmd)
			{
				case CommandType.None:
					return null;

				case CommandType.AddItems:
					return "AddItems";

				case CommandType.AddUsers:
					return "AddUsers";

				case CommandType.GetAllRecords:
					return "GetAllRecords";

				case CommandType.GetCountRecords:
					return "GetCountRecords";

				case CommandType.DeleteAllUsers:
					return "DeleteAllUsers";

				case CommandType.DeleteAllItems:
					return "DeleteAllItems";

				case CommandType.DeviceSetup:
					return "DeviceSetup";

				case CommandType.UpdateItems:
					return "UpdateItems";

				default:
					return null;
			}
		}
		#endregion

		#region CONSTRUCTORs
		public Command() { }
		public Command(CommandType operationType)
		{
			OperationType = operationType;
		}
		public Command(CommandType operationType, Items items)
		{
			Items = items;
			OperationType = operationType;

		}
		public Command(CommandType operationType, Users users)
		{
			Users = users;
			OperationType = operationType;
		}
		public Command(CommandType operationType, Records records)
		{
			Records = records;
			OperationType = operationType;
		}
		public Command(CommandType operationType, int count)
		{
			Val = count;
			OperationType = operationType;
		}
		public Command(CommandType operationType, Error.ErrorType errorType)
		{
			error = new Error(errorType);
			OperationType = operationType;
		}
		#endregion

		private CommandType operationType;
		private string operation;
		private int order;
		private int mode;
		private Error error;
		private Items items;
		private int val;
		private Records records;
		private Users users;


		/// <remarks/>
		[System.Xml.Serialization.XmlIgnore]
		public CommandType OperationType
		{
			get
			{
				return operationType;
			}
			set
			{
				this.operationType = value;
				this.operation = GetCommandText(value);
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttribute]
		public string Operation
		{
			get
			{
				return this.operation;
			}
			set
			{
				this.operation = value;
				this.operationType = GetCommandType(value);
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public int Order
		{
			get
			{
				return this.order;
			}
			set
			{
				this.order = value;
			}
		}

		/// <remarks/>
		public int Mode
		{
			get
			{
				return this.mode;
			}
			set
			{
				this.mode = value;
			}
		}

		/// <remarks/>
		public Error Error
		{
			get
			{
				return this.error;
			}
			set
			{
				this.error = value;
			}
		}

		/// <remarks/>
		public Items Items
		{
			get
			{
				return this.items;
			}
			set
			{
				this.items = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlElementAttribute("Value", IsNullable = false)]
		public int Val
		{
			get
			{
				return this.val;
			}
			set
			{
				this.val = value;
			}
		}

		/// <remarks/>
		public Records Records
		{
			get
			{
				return this.records;
			}
			set
			{
				this.records = value;
			}
		}

		/// <remarks/>
		public Users Users
		{
			get
			{
				return this.users;
			}
			set
			{
				this.users = value;
			}
		}

		internal static Error.ErrorType GetErrorType(CommandType commandType)
		{
			switch (commandType)
			{
				case CommandType.None:
					return Error.ErrorType.None;

				case CommandType.AddItems:
					return Error.ErrorType.NoSendItem;

				case CommandType.AddUsers:
					return Error.ErrorType.NoSendUser;

				case CommandType.GetAllRecords:
					return Error.ErrorType.NoReadRecord;

				case CommandType.GetCountRecords:
					return Error.ErrorType.GetCountRecords;

				case CommandType.DeleteAllUsers:
					return Error.ErrorType.NoDeleteUsers;

				case CommandType.DeleteAllItems:
					return Error.ErrorType.NoDeleteItems;

				default:
					return Error.ErrorType.Undefined;
			}
		}
	}
	#endregion
	#region USERS
	/// <remarks/>
	public class Users : List<User>
	{
	}
	#endregion
	#region USER
	/// <remarks/>
	public class User
	{
		private string code;

		private string userID;

		private int userProfile;

		private string name;

		private string password;

		private Error error;


		public User() { }
		public User(string code, string userID, int userProfile, string name, string password)
		{
			this.code = code;
			this.userID = userID;
			this.userProfile = userProfile;
			this.name = name;
			this.password = password;
		}

		/// <remarks/>
		public string UserCode
		{
			get
			{
				return this.code;
			}
			set
			{
				this.code = value;
			}
		}

		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ID
		{
			get
			{
				return this.userID;
			}
			set
			{
				this.userID = value;
			}
		}

		/// <remarks/>
		public int UserProfile
		{
			get
			{
				return this.userProfile;
			}
			set
			{
				this.userProfile = value;
			}
		}

		/// <remarks/>
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		/// <remarks/>
		public string Password
		{
			get
			{
				return this.password;
			}
			set
			{
				this.password = value;
			}
		}
		public Error Error
		{
			get
			{
				return this.error;
			}
			set
			{
				this.error = value;
			}
		}
	}
	#endregion

	#region RECORDS
	[System.CodeDom.Compiler.GeneratedCodeAttribute("ioBarc", "2.0.50727.42")]
	[System.SerializableAttribute()]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
	[System.Xml.Serialization.XmlRootAttribute("Records", Namespace = "http://wellarex.com/schemas/Barc/1.0/answerCommands.xsd", IsNullable = false)]

	public class Records : List<Record>
	{
	}
	#endregion
	#region RECORD
	public class Record
	{

		private string barCode;

		private decimal quantity;

		private User user;

		private System.DateTime scanDateTime;

		private SerialNumbers serialNumbers;

		private Error error;

		private Item item;

		/// <remarks/>
		public string BarCode
		{
			get
			{
				return this.barCode;
			}
			set
			{
				this.barCode = value;
			}
		}

		/// <remarks/>
		public decimal Quantity
		{
			get
			{
				return this.quantity;
			}
			set
			{
				this.quantity = value;
			}
		}

		/// <remarks/>
		public User User
		{
			get
			{
				return this.user;
			}
			set
			{
				this.user = value;
			}
		}

		/// <remarks/>
		public System.DateTime ScanDateTime
		{
			get
			{
				return this.scanDateTime;
			}
			set
			{
				this.scanDateTime = value;
			}
		}

		/// <remarks/>
		public SerialNumbers SerialNumbers
		{
			get
			{
				return this.serialNumbers;
			}
			set
			{
				this.serialNumbers = value;
			}
		}

		/// <remarks/>
		public Error Error
		{
			get
			{
				return this.error;
			}
			set
			{
				this.error = value;
			}
		}

		/// <remarks/>
		public Item Item
		{
			get
			{
				return this.item;
			}
			set
			{
				this.item = value;
			}
		}
	}
	#endregion
	#region SERIAL NUMBERS
	public class SerialNumbers : List<SerialNumber>
	{
	}
	#endregion
	#region SERIALNUMBER
	public class SerialNumber
	{
		private string code;

		private bool negative;

		private string barCode;

		/// <remarks/>
		[System.Xml.Serialization.XmlTextAttribute()]
		public string Text
		{
			get
			{
				return this.code;
			}
			set
			{
				this.code = value;
			}
		}
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string Code
		{
			get
			{
				return this.code;
			}
			set
			{
				this.code = value;
			}
		}
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool Negative
		{
			get
			{
				return this.negative;
			}
			set
			{
				this.negative = value;
			}
		}
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public string BarCode
		{
			get
			{
				return this.barCode;
			}
			set
			{
				this.barCode = value;
			}
		}

		public SerialNumber Copy()
		{
			SerialNumber novy = new SerialNumber();
			novy.code = code;
			novy.barCode = barCode;
			novy.negative = negative;

			return novy;
		}
	}
	#endregion

	#region ITEMS
	public class Items : List<Item>
	{
	}
	#endregion
	#region ITEM
	public class Item
	{
		public enum ItemAttributeType
		{ Default = '1' , Edited = '2' }

		#region STATIC METHODS
		public static ItemAttributeType GetItemAttributeType(string text)
		{
			switch (text)
			{
				default:
				case "Info":
					return ItemAttributeType.Default;

				case "Edited":
					return ItemAttributeType.Edited;

			}
		}
		public static string GetItemAttributeText(ItemAttributeType att)
		{
			switch (att)
			{
				case ItemAttributeType.Default:
					return "Info";

				case ItemAttributeType.Edited:
					return "Edited";

				default:
					return "Info";
			}
		}
		#endregion
		#region CONSTRUCTORs
		public Item() { }
		public Item(string id, string barCode, Error error)
		{
			this.itemID = id;
			this.barCode = barCode;

			this.error = error;
		}
		public Item(string id, string barCode, string name, decimal quantity, decimal price, string infoText, ItemAttributeType type)
		{
			this.itemID = id;
			this.barCode = barCode;
			this.name = name;
			this.text = infoText;
			this.quantity = quantity;
			this.price = price;
			TypeOfItem = type;
		}
		#endregion

		private string typeItem;
		private ItemAttributeType typeOfItem;
		private char attribute = '1';

		private string itemID;

		private string barCode;

		private string name;

		private decimal price;

		private decimal quantity;

		private string text;

		private Error error;


		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute("Type")]
		public string TypeItem
		{
			get
			{
				return this.typeItem;
			}
			set
			{
				this.typeItem = value;
				this.typeOfItem = GetItemAttributeType(value);
			}
		}
		/// <remarks/>
		[System.Xml.Serialization.XmlIgnore]
		public ItemAttributeType TypeOfItem
		{
			get
			{
				return this.typeOfItem;
			}
			set
			{
				this.typeOfItem = value;
				this.typeItem = GetItemAttributeText(value);
			}
		}
		/// <remarks/>
		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string ID
		{
			get
			{
				return this.itemID;
			}
			set
			{
				this.itemID = value;
			}
		}

		/// <remarks/>
		public string BarCode
		{
			get
			{
				return this.barCode;
			}
			set
			{
				this.barCode = value;
			}
		}

		/// <remarks/>
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		/// <remarks/>
		public decimal Price
		{
			get
			{
				return this.price;
			}
			set
			{
				this.price = value;
			}
		}

		/// <remarks/>
		public decimal Quantity
		{
			get
			{
				return this.quantity;
			}
			set
			{
				this.quantity = value;
			}
		}

		/// <remarks/>
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
			}
		}
		[System.Xml.Serialization.XmlIgnore]
		public char Attribute
		{
			get
			{
				return attribute;
			}
			set
			{
				attribute = value;
			}
		}

		/// <remarks/>
		public Error Error
		{
			get
			{
				return this.error;
			}
			set
			{
				this.error = value;
			}
		}

		public Item Copy()
		{
			Item novy = new Item();
			novy.barCode = this.barCode;
			novy.error = this.error;
			novy.itemID = this.itemID;
			novy.name = this.name;
			novy.price = this.price;
			novy.quantity = this.quantity;
			novy.text = this.text;
			novy.typeItem = this.typeItem;
			novy.typeOfItem = this.typeOfItem;
			novy.attribute = this.attribute;

			return novy;
		}
	}
	#endregion
}
