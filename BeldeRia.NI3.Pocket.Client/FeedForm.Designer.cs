namespace BeldeRia.NI3.Pocket.Client {
    partial class FeedForm {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FeedForm));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.btnSave = new System.Windows.Forms.MenuItem();
            this.btnCancel = new System.Windows.Forms.MenuItem();
            this.grpStep1 = new System.Windows.Forms.Panel();
            this.picXml = new System.Windows.Forms.PictureBox();
            this.btnStep1 = new System.Windows.Forms.Button();
            this.txtUrl = new System.Windows.Forms.TextBox();
            this.mnuEdit = new System.Windows.Forms.ContextMenu();
            this.mnuEditCopy = new System.Windows.Forms.MenuItem();
            this.mnuEditPaste = new System.Windows.Forms.MenuItem();
            this.lblUrl = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.grpStep2 = new System.Windows.Forms.Panel();
            this.txtName = new System.Windows.Forms.TextBox();
            this.lblName = new System.Windows.Forms.Label();
            this.inputPanel = new Microsoft.WindowsCE.Forms.InputPanel();
            this.grpStep1.SuspendLayout();
            this.grpStep2.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.btnSave);
            this.mainMenu1.MenuItems.Add(this.btnCancel);
            // 
            // btnSave
            // 
            this.btnSave.Text = "OK";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // grpStep1
            // 
            this.grpStep1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpStep1.Controls.Add(this.picXml);
            this.grpStep1.Controls.Add(this.btnStep1);
            this.grpStep1.Controls.Add(this.txtUrl);
            this.grpStep1.Controls.Add(this.lblUrl);
            this.grpStep1.Location = new System.Drawing.Point(3, 58);
            this.grpStep1.Name = "grpStep1";
            this.grpStep1.Size = new System.Drawing.Size(234, 59);
            // 
            // picXml
            // 
            this.picXml.Image = ((System.Drawing.Image)(resources.GetObject("picXml.Image")));
            this.picXml.Location = new System.Drawing.Point(7, 27);
            this.picXml.Name = "picXml";
            this.picXml.Size = new System.Drawing.Size(31, 14);
            // 
            // btnStep1
            // 
            this.btnStep1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnStep1.Location = new System.Drawing.Point(124, 30);
            this.btnStep1.Name = "btnStep1";
            this.btnStep1.Size = new System.Drawing.Size(107, 22);
            this.btnStep1.TabIndex = 2;
            this.btnStep1.Text = "Verify";
            this.btnStep1.Click += new System.EventHandler(this.btnStep1_Click);
            // 
            // txtUrl
            // 
            this.txtUrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtUrl.ContextMenu = this.mnuEdit;
            this.txtUrl.Location = new System.Drawing.Point(44, 3);
            this.txtUrl.MaxLength = 225;
            this.txtUrl.Name = "txtUrl";
            this.txtUrl.Size = new System.Drawing.Size(187, 21);
            this.txtUrl.TabIndex = 1;
            this.txtUrl.LostFocus += new System.EventHandler(this.txtUrl_LostFocus);
            this.txtUrl.GotFocus += new System.EventHandler(this.txtUrl_GotFocus);
            this.txtUrl.TextChanged += new System.EventHandler(this.txtUrl_TextChanged);
            // 
            // mnuEdit
            // 
            this.mnuEdit.MenuItems.Add(this.mnuEditCopy);
            this.mnuEdit.MenuItems.Add(this.mnuEditPaste);
            this.mnuEdit.Popup += new System.EventHandler(this.mnuEdit_Popup);
            // 
            // mnuEditCopy
            // 
            this.mnuEditCopy.Text = "Copy";
            this.mnuEditCopy.Click += new System.EventHandler(this.mnuEditCopy_Click);
            // 
            // mnuEditPaste
            // 
            this.mnuEditPaste.Text = "Paste";
            this.mnuEditPaste.Click += new System.EventHandler(this.mnuEditPaste_Click);
            // 
            // lblUrl
            // 
            this.lblUrl.Location = new System.Drawing.Point(3, 4);
            this.lblUrl.Name = "lblUrl";
            this.lblUrl.Size = new System.Drawing.Size(35, 20);
            this.lblUrl.Text = "URL:";
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblInfo.Location = new System.Drawing.Point(3, 11);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(234, 44);
            this.lblInfo.Text = "Use this window to add your feed";
            // 
            // grpStep2
            // 
            this.grpStep2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpStep2.Controls.Add(this.txtName);
            this.grpStep2.Controls.Add(this.lblName);
            this.grpStep2.Location = new System.Drawing.Point(3, 123);
            this.grpStep2.Name = "grpStep2";
            this.grpStep2.Size = new System.Drawing.Size(234, 41);
            // 
            // txtName
            // 
            this.txtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtName.Location = new System.Drawing.Point(67, 9);
            this.txtName.MaxLength = 200;
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(164, 21);
            this.txtName.TabIndex = 1;
            this.txtName.LostFocus += new System.EventHandler(this.txtName_LostFocus);
            this.txtName.GotFocus += new System.EventHandler(this.txtName_GotFocus);
            this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(3, 9);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(58, 20);
            this.lblName.Text = "Name:";
            // 
            // FeedForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.grpStep2);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.grpStep1);
            this.Menu = this.mainMenu1;
            this.Name = "FeedForm";
            this.Text = "Add a feed";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FeedForm_Closing);
            this.grpStep1.ResumeLayout(false);
            this.grpStep2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem btnSave;
        private System.Windows.Forms.MenuItem btnCancel;
        private System.Windows.Forms.Panel grpStep1;
        private System.Windows.Forms.Label lblInfo;
        private System.Windows.Forms.PictureBox picXml;
        private System.Windows.Forms.Button btnStep1;
        private System.Windows.Forms.TextBox txtUrl;
        private System.Windows.Forms.Label lblUrl;
        private System.Windows.Forms.Panel grpStep2;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Label lblName;
        private Microsoft.WindowsCE.Forms.InputPanel inputPanel;
        private System.Windows.Forms.ContextMenu mnuEdit;
        private System.Windows.Forms.MenuItem mnuEditCopy;
        private System.Windows.Forms.MenuItem mnuEditPaste;

    }
}
