using System.Windows.Forms;

namespace CL8000L
{
    public class Config : UserControl
    {
        private PropertyGrid propGrid;

        private System.Xml.XmlNode setup;

        private System.Xml.XmlNode deviceCom;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.propGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // propGrid
            // 
            this.propGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propGrid.Location = new System.Drawing.Point(0, 0);
            this.propGrid.Name = "propGrid";
            this.propGrid.Size = new System.Drawing.Size(289, 358);
            this.propGrid.TabIndex = 1;
            // 
            // Config
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.propGrid);
            this.Name = "Config";
            this.Size = new System.Drawing.Size(289, 358);
            this.ResumeLayout(false);

        }

        #endregion

        // <summary>
        // Device Config
        // </summary>
        public Config(System.Xml.XmlNode deviceSetup)
        {
            setup = deviceSetup;
            InitializeComponent();
            InitializeForm();
        }

        private void InitializeForm()
        {           
            System.Xml.XmlNamespaceManager ns = new System.Xml.XmlNamespaceManager(new System.Xml.NameTable());
            ns.AddNamespace("ioBarc", "http://wellarex.com/schemas/Barc/1.0/setupDevice.xsd");

            deviceCom = this.setup.SelectSingleNode("//ioBarc:Setup/ioBarc:Device/ioBarc:RS232[@Port]", ns);

            System.Xml.XmlNode deviceSpeed = this.setup.SelectSingleNode("//ioBarc:Setup/ioBarc:Device/ioBarc:RS232[@Speed]", ns);

            // Port "COM3" sa v nastavení zobrazí ako 3.
            Settings settings = new Settings();
            settings.Connection = new RS232();
            if (deviceCom != null)
                settings.Connection.Port = int.Parse(deviceCom.Attributes["Port"].Value.Remove(0, 3));

            this.propGrid.SelectedObject = settings;
            this.propGrid.PropertyValueChanged += new PropertyValueChangedEventHandler(propGrid_PropertyValueChanged);
        }

        void propGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            Save();
        }

        void Save()
        {
            if (deviceCom != null)
                deviceCom.Attributes["Port"].Value = "COM" + ((Settings)this.propGrid.SelectedObject).Connection.Port;
        }
    }
}
