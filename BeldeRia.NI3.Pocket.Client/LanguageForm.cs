/*
 * A dialog with two radio buttons for choosing the program's language. Language reads which one is
 * checked: French when its button is checked, English otherwise. English starts checked, so
 * closing without a change gives English. OK only closes the form.
 */
using System;
using System.Windows.Forms;

namespace BeldeRia.NI3.Pocket.Client
{
	/// <summary>
	/// Asked at the first run, before any text is chosen, so it shows each language in its own
	/// words.
	/// </summary>
	public class LanguageForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem btnOK;
		private System.Windows.Forms.RadioButton optEnglish;
		private System.Windows.Forms.RadioButton optFrench;

		public LanguageForm()
		{
			InitializeComponent();
		}

		public AppLanguage Language
		{
			get { return (this.optFrench.Checked) ? AppLanguage.French : AppLanguage.English; }
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.btnOK = new System.Windows.Forms.MenuItem();
			this.optEnglish = new System.Windows.Forms.RadioButton();
			this.optFrench = new System.Windows.Forms.RadioButton();
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.btnOK);
			// 
			// btnOK
			// 
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// optEnglish
			// 
			this.optEnglish.Checked = true;
			this.optEnglish.Location = new System.Drawing.Point(20, 40);
			this.optEnglish.Name = "optEnglish";
			this.optEnglish.Size = new System.Drawing.Size(200, 24);
			this.optEnglish.Text = "English";
			// 
			// optFrench
			// 
			this.optFrench.Location = new System.Drawing.Point(20, 70);
			this.optFrench.Name = "optFrench";
			this.optFrench.Size = new System.Drawing.Size(200, 24);
			this.optFrench.Text = "Français";
			// 
			// LanguageForm
			// 
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.optEnglish);
			this.Controls.Add(this.optFrench);
			this.Menu = this.mainMenu;
			this.Name = "LanguageForm";
			this.Text = "Language / Langue";
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}
	}
}
