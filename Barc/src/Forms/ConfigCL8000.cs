/*
 * A test form that shows objects in a PropertyGrid. The first button registers a type description
 * provider for Obj1 and then shows the form's single Obj1 instance in the grid. The second button
 * loads the XML file named in the text box and shows the resulting XmlDocument in the grid
 * instead. The nested classes are sample data for the grid: a mix of plain values, lists and
 * ExpandableObject subclasses.
 */
namespace Barc.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class ConfigCL8000 : Form
	{
		public ConfigCL8000()
		{
			this.InitializeComponent();
		}

		private void button1_Click(object sender, EventArgs e)
		{
			// The provider is added before o is assigned, so when the grid queries Obj1 through
			// TypeDescriptor it already finds the provider.
			System.ComponentModel.TypeDescriptor.AddProvider(new Tools.ComponentMode.Design.ExpandablePropertiesTypeDescriptionProvider(typeof(Obj1)), typeof(Obj1));
			// o lives as long as the form, so edits made in the grid are still there after later
			// clicks.
			this.propertyGrid1.SelectedObject = o;
		}

		private void button2_Click(object sender, EventArgs e)
		{
			System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
			// With no resolver, Load does not fetch external DTDs or entities referenced by the
			// file.
			xDoc.XmlResolver = null;
			// A missing path or malformed XML is shown in a message box and the grid stays as it was.
			try
			{
				xDoc.Load(this.textBox1.Text);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, "Barc");
				return;
			}
			this.propertyGrid1.SelectedObject = xDoc;
		}

		[System.ComponentModel.DisplayName("Moj objetk1")]
		public class Obj1
		{
			private int myVar;
			private string myVar2;
			/// <summary>
			/// Starts as a Class1 to match enumCls, whose default is Clas.Enum1, the enum's zero
			/// value.
			/// </summary>
			private object cl = new Class1();

			public Obj1()
			{
			}

			public int MyPropertyInt
			{
				get { return myVar; }
				set { myVar = value; }
			}
			public string MyPropertyString
			{
				get { return myVar2; }
				set { myVar2 = value; }
			}

			[
System.ComponentModel.Editor(typeof(Tools.ComponentMode.Design.ExpandablePropertiesTypeDescriptionProvider.EditorCollection), typeof(System.Drawing.Design.UITypeEditor)),
System.ComponentModel.DisplayName("Moj objekt"),
System.ComponentModel.Description("Popis")
]
			public System.Collections.Generic.List<Obj2> Object
			{
				get { return obj; }
				set { obj = value; }
			}
			[System.ComponentModel.DisplayName("Premenna objektu POZOR!!!!")]
			public Obj2 Objekt
			{
				get { return oo; }
				set { oo = value; }
			}

			/// <summary>
			/// Each Obj1 builds its own list, seeded with two Class2 entries named "jeen" and
			/// "dvaa".
			/// </summary>
			private Tools.ComponentMode.Design.ExpandableList myList
				 = new Tools.ComponentMode.Design.ExpandableList(new object[] { new Class2("jeen"), new Class2("dvaa") });
			public Tools.ComponentMode.Design.ExpandableList MyList
			{
				get { return myList; }
				set { myList = value; }
			}
			private Obj2 oo = new Obj2();
			private System.Collections.Generic.List<Obj2> obj = new System.Collections.Generic.List<Obj2>();
			public Clas EnumClass
			{
				get { return enumCls; }
				// Setting this also replaces Cl with a new object, so anything previously edited
				// through Cl is dropped. For example, Enum2 gives a Class2 named "ddd". A value
				// that is neither Enum1 nor Enum2 leaves Cl as it was.
				set
				{
					enumCls = value;

					if (value == Clas.Enum1)
						cl = new Class1();
					else if (value == Clas.Enum2)
						cl = new Class2("ddd");

				}
			}
			public object Cl
			{
				get { return cl; }
				set { cl = value; }
			}
			Clas enumCls;

			public Class1 Cll
			{
				get { return cll; }
				set { cll = value; }
			}
			Class1 cll = new Class1();
		}
		public class Class1 : Tools.ComponentMode.Design.ExpandableObject
		{
			public Class1()
			{
			}

			private int c1;
			public int C1
			{
				get { return c1; }
				set { c1 = value; }
			}

			private Tools.ComponentMode.Design.ExpandableList myVar2
				   = new Tools.ComponentMode.Design.ExpandableList(new object[] { new Class2("jeen"), new Class2("dvaa") });
			public Tools.ComponentMode.Design.ExpandableList MyPropertyString
			{
				get { return myVar2; }
				set { myVar2 = value; }
			}
		}
		public class Class2Collection : System.Collections.Generic.List<Class2>
		{
			public Class2Collection() : base() { }

		}
		public class Class2
		{
			public Class2(string name)
			{
				this.name = name;
			}

			private int c2;
			public int C2
			{
				get { return c2; }
				set { c2 = value; }
			}

			private string name;

			public string Name
			{
				get { return name; }
				set { name = value; }
			}

			/// <summary>
			/// The name becomes the object's display text, for example "jeen" for the first seeded
			/// list entry.
			/// </summary>
			public override string ToString()
			{
				return name;
			}
		}
		public class Objs : System.Collections.Generic.List<Obj2>
		{
			public Objs()
				: base()
			{
			}
		}
		[System.ComponentModel.DisplayName("Komunikacne nastavenie")]
		public class Obj2 : Tools.ComponentMode.Design.ExpandableObject
		{
			[System.ComponentModel.DisplayName("Moje číslo")]
			[System.ComponentModel.Description("Popis môjho čísla")]
			public int MyPropertyInt
			{
				get { return myVar; }
				set { myVar = value; }
			}

			[System.ComponentModel.DisplayName("Moj reťazec")]
			[System.ComponentModel.Description("Popis môjho reťazcu")]
			public string MyPropertyString
			{
				get { return myVar2; }
				set { myVar2 = value; }
			}

			private int myVar;
			private string myVar2;
		}
		public enum Clas
		{
			Enum1,

			Enum2
		}

		protected override void Dispose(bool disposing)
		{
			// components is disposed only on explicit disposal and only if it was ever created.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.button1 = new System.Windows.Forms.Button();
			this.textBox1 = new System.Windows.Forms.TextBox();
			this.button2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.Location = new System.Drawing.Point(215, 28);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.Size = new System.Drawing.Size(293, 371);
			this.propertyGrid1.TabIndex = 0;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(49, 37);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(75, 23);
			this.button1.TabIndex = 1;
			this.button1.Text = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// textBox1
			// 
			this.textBox1.Location = new System.Drawing.Point(1, 2);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new System.Drawing.Size(195, 20);
			this.textBox1.TabIndex = 2;
			this.textBox1.Text = @"D:\Test\Praca\Barc\xml\in.xml";
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(197, 1);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(75, 23);
			this.button2.TabIndex = 3;
			this.button2.Text = "button2";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// ConfigCL8000
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(586, 479);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.textBox1);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.propertyGrid1);
			this.Name = "ConfigCL8000";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ConfigCL8000";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.ComponentModel.IContainer components = null;
		private PropertyGrid propertyGrid1;
		/// <summary>
		/// Created together with the form and shared by every button1 click.
		/// </summary>
		private Obj1 o = new Obj1();
		private Button button1;
		private TextBox textBox1;
		private Button button2;


	}




}
