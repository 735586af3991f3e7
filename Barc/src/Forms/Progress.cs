/*
 * Shows one step of the run at a time: ProgressSet starts a step with its length and label,
 * ProgressValue advances it and ProgressReset clears it. Each of them pumps pending window
 * messages with DoEvents. The Cancel button only raises the device's CloseRequest flag, which the
 * running work has to check.
 */
namespace Barc.Forms
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using Barc.Devices;

	/// <summary>
	/// Okno priebehu spracovania požiadavky. Spracovanie beží na vlákne okna, preto si okno pri
	/// každom kroku nechá prekresliť a prijať kliknutie na Zrušiť.
	/// </summary>
	public class Progress : Form
	{
		public Progress()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Zariadenie, ktoré tlačidlo Zrušiť zastaví.
		/// </summary>
		internal IDevice Device
		{
			get { return device; }
			set { device = value; }
		}

		public void ProgressSet(int count, string text)
		{
			// Zeroed before Maximum changes so the new step starts empty; later ProgressValue
			// writes must stay between 0 and count, or the bar throws.
			this.progressBar1.Value = 0;
			this.progressBar1.Maximum = count;
			this.label1.Text = text;
			Application.DoEvents();
		}

		public int ProgressValue
		{
			get { return this.progressBar1.Value; }
			set
			{
				this.progressBar1.Value = value;
				Application.DoEvents();
			}
		}

		public void ProgressReset()
		{
			this.progressBar1.Value = 0;
			this.label1.Text = "";
			Application.DoEvents();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// Null until Processing has connected a device, so a click before that does nothing.
			if (device != null)
				device.CloseRequest = true;
		}

		/// <summary>
		/// Okno počas spracovania nezavrie nič okrem tlačidla Zrušiť; na konci ho spracovanie uvoľní.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			e.Cancel = true;
		}

		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(360, 20);
			this.label1.TabIndex = 0;
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(12, 32);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(360, 23);
			this.progressBar1.TabIndex = 1;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(297, 64);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Zrušiť";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// Progress
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(384, 96);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Progress";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Barc";
			this.ResumeLayout(false);

		}

		private IDevice device;
		private Label label1;
		private ProgressBar progressBar1;
		private Button buttonCancel;
	}
}
