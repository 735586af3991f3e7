using System.Windows.Forms;

namespace CL8000L
{
    public class Config : UserControl
    {
        private PropertyGrid propGrid;

        private System.Xml.XmlNode setup;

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
            System.Xml.XmlNode deviceCom = this.setup.SelectSingleNode("//ioBarc:Setup/ioBarc:Device/RS232[@Port]");

            System.Xml.XmlNode deviceSpeed = this.setup.SelectSingleNode("//ioBarc:Setup/ioBarc:Device/RS232[@Speed]");
        }

        void Save()
        {
        }
    }
}
