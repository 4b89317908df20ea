/*
 * The constructor fills the two labels from Logic.Settings and then turns on a 2000 ms timer.
 * InitializeComponent leaves that timer off. The form is borderless, topmost and centred on
 * screen, and its first tick closes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BeldeRia.NI3.Pocket.Client
{
	/// <summary>
	/// Shows the product's name and version at start, and closes itself after about two seconds.
	/// </summary>
	public class SplashForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblProduct;
		private System.Windows.Forms.Label lblVersion;
		private System.Windows.Forms.Timer tmrClose;

		public SplashForm()
		{
			InitializeComponent();
			this.lblProduct.Text = Logic.Settings.PRODUCT_NAME;
			this.lblVersion.Text = Logic.Settings.APP_VERSION;
			// The timer starts only after the labels are filled, so the full two seconds count
			// from the moment the text is ready.
			this.tmrClose.Enabled = true;
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblProduct = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.tmrClose = new System.Windows.Forms.Timer();
			// 
			// lblProduct
			// 
			this.lblProduct.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.lblProduct.Location = new System.Drawing.Point(8, 90);
			this.lblProduct.Size = new System.Drawing.Size(224, 50);
			this.lblProduct.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lblVersion
			// 
			this.lblVersion.Location = new System.Drawing.Point(8, 145);
			this.lblVersion.Size = new System.Drawing.Size(224, 20);
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// tmrClose
			// 
			this.tmrClose.Interval = 2000;
			this.tmrClose.Tick += new System.EventHandler(this.tmrClose_Tick);
			// 
			// SplashForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lblProduct);
			this.Controls.Add(this.lblVersion);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "SplashForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
		}
		#endregion

		private void tmrClose_Tick(object sender, System.EventArgs e)
		{
			// Turning the timer off first means Close runs only once, even if another tick is
			// queued.
			this.tmrClose.Enabled = false;
			this.Close();
		}
	}
}
