/*
 * A WinForms about panel, hosted by the base add-in control, showing the add-in title, vendor
 * labels, the running assembly's path and file version, and a link. The designer code builds and
 * places the controls. When the host initialises the control, OnControlInitialise takes the Addin
 * source, gives it the host window id, requests a caption, applies language texts, fills path and
 * version, and then runs the base initialisation. Clicking the link passes its text to the shell.
 */
using System;
using System.Drawing;
using System.Diagnostics;
using PWBaseAddin.BaseControls;
using ZALVAREN.DtmLib;

namespace ZALVAREN.ProjectWizzardPW5
{
	/// <summary>
	/// Zusammenfassung für AboutControl.
	/// </summary>
    public class AboutControl : ctrlPWBaseAddinControl
	{
        private System.Windows.Forms.LinkLabel linkZALVAREN;
		internal System.Windows.Forms.Label lblDevelopment;
		internal System.Windows.Forms.Label lblCopyright;
		public System.Windows.Forms.PictureBox PictureBox1;
		internal System.Windows.Forms.GroupBox GroupBox1;
		internal System.Windows.Forms.TextBox txtPath;
		internal System.Windows.Forms.Label lblPath;
		internal System.Windows.Forms.TextBox txtVersion;
		internal System.Windows.Forms.Label lblVersion;
		public System.Windows.Forms.Button btOK;
		public System.Windows.Forms.Label lblTitle;
		public System.Windows.Forms.PictureBox Image1;
        internal System.Windows.Forms.Label label1;
        internal System.Windows.Forms.Label lblStreet;
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Set from SourceObject in OnControlInitialise and null before that.
        /// </summary>
        private Addin m_Source;


		public AboutControl()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is disposed only on an explicit Dispose, not from the finaliser.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutControl));
            this.linkZALVAREN = new System.Windows.Forms.LinkLabel();
            this.lblStreet = new System.Windows.Forms.Label();
            this.lblDevelopment = new System.Windows.Forms.Label();
            this.lblCopyright = new System.Windows.Forms.Label();
            this.PictureBox1 = new System.Windows.Forms.PictureBox();
            this.GroupBox1 = new System.Windows.Forms.GroupBox();
            this.txtPath = new System.Windows.Forms.TextBox();
            this.lblPath = new System.Windows.Forms.Label();
            this.txtVersion = new System.Windows.Forms.TextBox();
            this.lblVersion = new System.Windows.Forms.Label();
            this.btOK = new System.Windows.Forms.Button();
            this.lblTitle = new System.Windows.Forms.Label();
            this.Image1 = new System.Windows.Forms.PictureBox();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Image1)).BeginInit();
            this.SuspendLayout();
            // 
            // linkZALVAREN
            // 
            this.linkZALVAREN.Location = new System.Drawing.Point(192, 184);
            this.linkZALVAREN.Name = "linkZALVAREN";
            this.linkZALVAREN.Size = new System.Drawing.Size(168, 16);
            this.linkZALVAREN.TabIndex = 2;
            this.linkZALVAREN.TabStop = true;
            this.linkZALVAREN.Text = "http://www.zalvaren.example";
            this.linkZALVAREN.Click += new System.EventHandler(this.linkZALVAREN_Click);
            // 
            // lblStreet
            // 
            this.lblStreet.Location = new System.Drawing.Point(192, 144);
            this.lblStreet.Name = "lblStreet";
            this.lblStreet.Size = new System.Drawing.Size(176, 18);
            this.lblStreet.TabIndex = 38;
            this.lblStreet.Tag = "NOLANG";
            this.lblStreet.Text = "Sample Street 1";
            // 
            // lblDevelopment
            // 
            this.lblDevelopment.Location = new System.Drawing.Point(192, 128);
            this.lblDevelopment.Name = "lblDevelopment";
            this.lblDevelopment.Size = new System.Drawing.Size(176, 18);
            this.lblDevelopment.TabIndex = 37;
            this.lblDevelopment.Text = "ZALVAREN Sample KG";
            // 
            // lblCopyright
            // 
            this.lblCopyright.Location = new System.Drawing.Point(56, 96);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(294, 18);
            this.lblCopyright.TabIndex = 36;
            this.lblCopyright.Tag = "NOLANG";
            this.lblCopyright.Text = "© ZALVAREN Sample KG 2003-20014";
            // 
            // PictureBox1
            // 
            this.PictureBox1.Cursor = System.Windows.Forms.Cursors.Default;
            this.PictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox1.Image")));
            this.PictureBox1.Location = new System.Drawing.Point(8, 128);
            this.PictureBox1.Name = "PictureBox1";
            this.PictureBox1.Size = new System.Drawing.Size(164, 42);
            this.PictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.PictureBox1.TabIndex = 35;
            this.PictureBox1.TabStop = false;
            // 
            // GroupBox1
            // 
            this.GroupBox1.Location = new System.Drawing.Point(8, 112);
            this.GroupBox1.Name = "GroupBox1";
            this.GroupBox1.Size = new System.Drawing.Size(440, 7);
            this.GroupBox1.TabIndex = 34;
            this.GroupBox1.TabStop = false;
            this.GroupBox1.Tag = "NOLANG";
            // 
            // txtPath
            // 
            this.txtPath.BackColor = System.Drawing.SystemColors.Window;
            this.txtPath.Location = new System.Drawing.Point(112, 64);
            this.txtPath.Name = "txtPath";
            this.txtPath.Size = new System.Drawing.Size(328, 20);
            this.txtPath.TabIndex = 33;
            // 
            // lblPath
            // 
            this.lblPath.Location = new System.Drawing.Point(56, 64);
            this.lblPath.Name = "lblPath";
            this.lblPath.Size = new System.Drawing.Size(50, 16);
            this.lblPath.TabIndex = 32;
            this.lblPath.Text = "Pfad";
            // 
            // txtVersion
            // 
            this.txtVersion.BackColor = System.Drawing.SystemColors.Window;
            this.txtVersion.Location = new System.Drawing.Point(112, 40);
            this.txtVersion.Name = "txtVersion";
            this.txtVersion.Size = new System.Drawing.Size(82, 20);
            this.txtVersion.TabIndex = 31;
            // 
            // lblVersion
            // 
            this.lblVersion.Location = new System.Drawing.Point(56, 40);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(50, 16);
            this.lblVersion.TabIndex = 30;
            this.lblVersion.Text = "Version";
            // 
            // btOK
            // 
            this.btOK.BackColor = System.Drawing.SystemColors.Control;
            this.btOK.CausesValidation = false;
            this.btOK.Cursor = System.Windows.Forms.Cursors.Default;
            this.btOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btOK.ForeColor = System.Drawing.SystemColors.ControlText;
            this.btOK.Location = new System.Drawing.Point(360, 208);
            this.btOK.Name = "btOK";
            this.btOK.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.btOK.Size = new System.Drawing.Size(80, 24);
            this.btOK.TabIndex = 27;
            this.btOK.Text = "&OK";
            this.btOK.UseVisualStyleBackColor = false;
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.SystemColors.Window;
            this.lblTitle.Cursor = System.Windows.Forms.Cursors.Default;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblTitle.Location = new System.Drawing.Point(56, 16);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lblTitle.Size = new System.Drawing.Size(200, 24);
            this.lblTitle.TabIndex = 28;
            this.lblTitle.Tag = "NOLANG";
            this.lblTitle.Text = "Addin";
            // 
            // Image1
            // 
            this.Image1.Cursor = System.Windows.Forms.Cursors.Default;
            this.Image1.Image = ((System.Drawing.Image)(resources.GetObject("Image1.Image")));
            this.Image1.Location = new System.Drawing.Point(8, 8);
            this.Image1.Name = "Image1";
            this.Image1.Size = new System.Drawing.Size(32, 32);
            this.Image1.TabIndex = 29;
            this.Image1.TabStop = false;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(192, 160);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(176, 18);
            this.label1.TabIndex = 39;
            this.label1.Tag = "NOLANG";
            this.label1.Text = "12345 Sampletown";
            // 
            // AboutControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblStreet);
            this.Controls.Add(this.lblDevelopment);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.PictureBox1);
            this.Controls.Add(this.GroupBox1);
            this.Controls.Add(this.txtPath);
            this.Controls.Add(this.lblPath);
            this.Controls.Add(this.txtVersion);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.Image1);
            this.Controls.Add(this.linkZALVAREN);
            this.Name = "AboutControl";
            this.Size = new System.Drawing.Size(448, 240);
            ((System.ComponentModel.ISupportInitialize)(this.PictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Image1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        /// <summary>
        /// Because this method hides the base member rather than overriding it, calls made through
        /// the base type reach the base version, so it runs only through the explicit call below.
        /// </summary>
        private new void OnLanguage()
        {
            // The caption is two catalogue texts joined by a space; the title uses only the first.
            this.Caption = DtmTexte.Text("TextKey_sId_180327_144602") + " " + DtmTexte.Text("3398");
            lblTitle.Text = DtmTexte.Text("TextKey_sId_180327_144602"); 
        }

        protected override bool OnControlInitialise()
        {
            PWUtil5.PWDebug.TraceIn();
            // SourceObject must be an Addin and ControlParent an IPACTwareDescriptor, otherwise
            // the casts throw. The window id is handed to the add-in.
            m_Source = (Addin)this.SourceObject;
            m_Source.AddinWndId = ControlParent.Id;

            // A fresh GUID is made on each call. The format string has no placeholders, so
            // String.Format returns it unchanged.
            base.ControlParent.BeginSetCaption(PWUtil5.clsGuid.GetGuid(), String.Format("ZALVAREN Project Assistent"),
                null,
                            null);

            // Language texts are applied after the caption request and before the base
            // initialisation.
            this.OnLanguage();

            // Fill controls
            String csAssemblyLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;

            this.txtPath.Text = csAssemblyLocation;
            // Reads the version resource of the file at that path.
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(csAssemblyLocation);
            // Only major.minor.build of the file version is shown, for example 5.2.17; the
            // revision part is left out.
            this.txtVersion.Text = info.FileMajorPart.ToString() + "." + info.FileMinorPart.ToString() + "." + info.FileBuildPart.ToString(); ;

            base.OnControlInitialise();

            // The result is always true, so a failure earlier in this method surfaces as an
            // exception, not as false.
            bool bSucceeded = true;
            PWUtil5.PWDebug.TraceOut(); 
            return bSucceeded;
        }

        /// <summary>
        /// Attached to the link's Click event in InitializeComponent.
        /// </summary>
        private void linkZALVAREN_Click(object sender, EventArgs e)
        {
            try
            {
                // The link text itself is the target that is opened, so changing the text changes
                // where the link goes.
                Process.Start(linkZALVAREN.Text);
            }
            catch
            {
                // initiating web browser fails, so nothing to do
            }
        }
	}
}
