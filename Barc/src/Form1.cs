/*
 * Main window: Spracovať runs Processing on the request and answer paths typed into the two text
 * boxes, and ConfigCL8000 opens that configuration window without blocking this one.
 */
namespace Barc
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class Form1 : Form
	{
		public Form1()
		{
			this.InitializeComponent();
		}

		private void buttonProcess_Click(object sender, EventArgs e)
		{
			try
			{
				new Processing().Process(this.textBoxIn.Text, this.textBoxOut.Text);
			}
			catch (Exception ex)
			{
				// Process has already written the answer file before it rethrows, so only the
				// message is left to show.
				MessageBox.Show("Pri spracovaní nastala chyba: \n" + ex.Message, "Barc");
			}
		}

		private void buttonConfig_Click(object sender, EventArgs e)
		{
			new Forms.ConfigCL8000().Show();
		}

		private void InitializeComponent()
		{
			this.textBoxIn = new System.Windows.Forms.TextBox();
			this.textBoxOut = new System.Windows.Forms.TextBox();
			this.buttonProcess = new System.Windows.Forms.Button();
			this.buttonConfig = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// textBoxIn
			// 
			this.textBoxIn.Location = new System.Drawing.Point(12, 12);
			this.textBoxIn.Name = "textBoxIn";
			this.textBoxIn.Size = new System.Drawing.Size(300, 20);
			this.textBoxIn.TabIndex = 0;
			this.textBoxIn.Text = "request.xml";
			// 
			// textBoxOut
			// 
			this.textBoxOut.Location = new System.Drawing.Point(12, 38);
			this.textBoxOut.Name = "textBoxOut";
			this.textBoxOut.Size = new System.Drawing.Size(300, 20);
			this.textBoxOut.TabIndex = 1;
			this.textBoxOut.Text = "answer.xml";
			// 
			// buttonProcess
			// 
			this.buttonProcess.Location = new System.Drawing.Point(12, 64);
			this.buttonProcess.Name = "buttonProcess";
			this.buttonProcess.Size = new System.Drawing.Size(120, 23);
			this.buttonProcess.TabIndex = 2;
			this.buttonProcess.Text = "Spracovať";
			this.buttonProcess.UseVisualStyleBackColor = true;
			this.buttonProcess.Click += new System.EventHandler(this.buttonProcess_Click);
			// 
			// buttonConfig
			// 
			this.buttonConfig.Location = new System.Drawing.Point(192, 64);
			this.buttonConfig.Name = "buttonConfig";
			this.buttonConfig.Size = new System.Drawing.Size(120, 23);
			this.buttonConfig.TabIndex = 3;
			this.buttonConfig.Text = "ConfigCL8000";
			this.buttonConfig.UseVisualStyleBackColor = true;
			this.buttonConfig.Click += new System.EventHandler(this.buttonConfig_Click);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(324, 99);
			this.Controls.Add(this.buttonConfig);
			this.Controls.Add(this.buttonProcess);
			this.Controls.Add(this.textBoxOut);
			this.Controls.Add(this.textBoxIn);
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Barc";
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private TextBox textBoxIn;
		private TextBox textBoxOut;
		private Button buttonProcess;
		private Button buttonConfig;
	}
}
