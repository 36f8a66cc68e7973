/*
 * Provides the options page of an add-in that creates desktop shortcuts, each starting the running
 * executable with scan switches. When the host initialises the control, it takes the Addin from
 * SourceObject, stores the window id on it, sets the caption and applies the translated texts.
 * Every edit of the link name is checked, and the result enables or disables OK. OK turns the
 * check boxes and the chosen connection into a command-line string, writes the shortcut twice
 * through clsLink, and opens the shortcut folder. Choosing RS232 shows the port combo, which the
 * constructor fills.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using PWBaseAddin.BaseControls;
using PWID.Interfaces;
using PWUtil5;
using ZALVAREN.DtmLib;
using ZALVAREN.ProjectWizzardPW5;

namespace ZALVAREN.ProjectWizzardPW5
{
	/// -------------------------------------------------------------
	/// <summary>
	/// Options Control for Add-in linked application start.
	/// </summary>
	public class OptionsControl : ctrlPWBaseAddinControl
	{
		#region private data
		private System.Windows.Forms.Panel panelScanParameter;
		private System.Windows.Forms.Button bttnOK;
        /// <summary> Sets the device online after start.</summary>
        private System.Windows.Forms.CheckBox cbSetOnline;
        /// <summary> Specifies wether the device data are uploaded after start.</summary>
        private System.Windows.Forms.CheckBox cbAutoUpload;
        /// <summary> Specifies whether the Wizzard is closed after start.</summary>
        private System.Windows.Forms.CheckBox cbAutoClose;
		private System.Windows.Forms.ComboBox comboListConnection;

        private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Button bttnCancel;
		private System.Windows.Forms.TextBox tbLinkTitle;

        private RadioButton rbRS232;
        private RadioButton rbTCPIP;
        private PictureBox pbHelp;
        private RadioButton rbUSB;
        private System.Windows.Forms.CheckBox cbScanSelectStep;

		/// <summary>Required designer variable.</summary>
        private System.ComponentModel.IContainer components;

		/// <summary>Reference to the Add-in being configured</summary>
		private Addin m_Source;
		///<summary> reference to the PACTware document window </summary>
		private IPACTwareWindow m_PWWindow;
		#endregion

        /// <summary>
        /// Runs after BeginSetCaption in OnControlInitialise and also sets Caption. tbLinkTitle
        /// keeps its default text and is not translated.
        /// </summary>
        void OnLanguage()
        {
            cbSetOnline.Text = DtmTexte.Text("DevM_sId_180327_143301");
            cbAutoUpload.Text = DtmTexte.Text("DevM_sId_180327_143334");
            cbAutoClose.Text = DtmTexte.Text("DevM_sId_180327_143854");
            cbScanSelectStep.Text = DtmTexte.Text("DevM_sId_180327_145738");

            labelTitle.Text = DtmTexte.Text("DevM_sId_180327_144634");
            bttnOK.Text = DtmTexte.Text("5");
            bttnCancel.Text = DtmTexte.Text("12");
            rbRS232.Text = DtmTexte.Text("6177");
            rbTCPIP.Text = DtmTexte.Text("DevM_sId_180327_143957");
            rbUSB.Text = DtmTexte.Text("DevM_sId_180327_145604");

            this.Caption = DtmTexte.Text("DevM_sId_180327_144656");
        }

        //------------------------------------
        public OptionsControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the combo must already exist.
            WizzardControl.FillComboWithRS232Ports(comboListConnection);
        }

		/// <summary> Clean up any resources being used.</summary>
		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so this null check keeps Dispose
			// working.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The defaults are RS232 selected, set online checked and the other options off. The link
		/// name is filled in before the TextChanged handler is attached, so validation first runs
		/// on the user's first edit, and until then OK stays enabled.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OptionsControl));
            this.cbSetOnline = new System.Windows.Forms.CheckBox();
            this.cbAutoUpload = new System.Windows.Forms.CheckBox();
            this.bttnOK = new System.Windows.Forms.Button();
            this.panelScanParameter = new System.Windows.Forms.Panel();
            this.comboListConnection = new System.Windows.Forms.ComboBox();
            this.rbRS232 = new System.Windows.Forms.RadioButton();
            this.rbTCPIP = new System.Windows.Forms.RadioButton();
            this.rbUSB = new System.Windows.Forms.RadioButton();
            this.cbAutoClose = new System.Windows.Forms.CheckBox();
            this.tbLinkTitle = new System.Windows.Forms.TextBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.bttnCancel = new System.Windows.Forms.Button();
            this.pbHelp = new System.Windows.Forms.PictureBox();
            this.cbScanSelectStep = new System.Windows.Forms.CheckBox();
            this.panelScanParameter.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbSetOnline
            // 
            this.cbSetOnline.Checked = true;
            this.cbSetOnline.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbSetOnline.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbSetOnline.Location = new System.Drawing.Point(160, 72);
            this.cbSetOnline.Name = "cbSetOnline";
            this.cbSetOnline.Size = new System.Drawing.Size(336, 16);
            this.cbSetOnline.TabIndex = 2;
            this.cbSetOnline.Text = "Geräte Online setzen";
            // 
            // cbAutoUpload
            // 
            this.cbAutoUpload.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbAutoUpload.Location = new System.Drawing.Point(160, 96);
            this.cbAutoUpload.Name = "cbAutoUpload";
            this.cbAutoUpload.Size = new System.Drawing.Size(328, 16);
            this.cbAutoUpload.TabIndex = 3;
            this.cbAutoUpload.Text = "Gerätedaten laden";
            // 
            // bttnOK
            // 
            this.bttnOK.BackColor = System.Drawing.SystemColors.Control;
            this.bttnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bttnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bttnOK.Location = new System.Drawing.Point(224, 168);
            this.bttnOK.Name = "bttnOK";
            this.bttnOK.Size = new System.Drawing.Size(80, 24);
            this.bttnOK.TabIndex = 6;
            this.bttnOK.Text = "OK";
            this.bttnOK.Click += new System.EventHandler(this.bttnOK_Click);
            // 
            // panelScanParameter
            // 
            this.panelScanParameter.BackColor = System.Drawing.Color.LightYellow;
            this.panelScanParameter.Controls.Add(this.comboListConnection);
            this.panelScanParameter.Controls.Add(this.rbRS232);
            this.panelScanParameter.Controls.Add(this.rbTCPIP);
            this.panelScanParameter.Controls.Add(this.rbUSB);
            this.panelScanParameter.Location = new System.Drawing.Point(-8, -8);
            this.panelScanParameter.Name = "panelScanParameter";
            this.panelScanParameter.Size = new System.Drawing.Size(160, 352);
            this.panelScanParameter.TabIndex = 23;
            // 
            // comboListConnection
            // 
            this.comboListConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboListConnection.Location = new System.Drawing.Point(16, 112);
            this.comboListConnection.Name = "comboListConnection";
            this.comboListConnection.Size = new System.Drawing.Size(128, 21);
            this.comboListConnection.TabIndex = 3;
            // 
            // rbRS232
            // 
            this.rbRS232.Checked = true;
            this.rbRS232.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbRS232.Location = new System.Drawing.Point(16, 24);
            this.rbRS232.Name = "rbRS232";
            this.rbRS232.Size = new System.Drawing.Size(120, 24);
            this.rbRS232.TabIndex = 0;
            this.rbRS232.TabStop = true;
            this.rbRS232.Text = "RS232";
            this.rbRS232.CheckedChanged += new System.EventHandler(this.scanRoot_Changed);
            // 
            // rbTCPIP
            // 
            this.rbTCPIP.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbTCPIP.Location = new System.Drawing.Point(16, 48);
            this.rbTCPIP.Name = "rbTCPIP";
            this.rbTCPIP.Size = new System.Drawing.Size(120, 24);
            this.rbTCPIP.TabIndex = 1;
            this.rbTCPIP.Text = "TCP/IP";
            this.rbTCPIP.CheckedChanged += new System.EventHandler(this.scanRoot_Changed);
            // 
            // rbUSB
            // 
            this.rbUSB.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.rbUSB.Location = new System.Drawing.Point(16, 72);
            this.rbUSB.Name = "rbUSB";
            this.rbUSB.Size = new System.Drawing.Size(120, 24);
            this.rbUSB.TabIndex = 2;
            this.rbUSB.Text = "USB";
            this.rbUSB.CheckedChanged += new System.EventHandler(this.scanRoot_Changed);
            // 
            // cbAutoClose
            // 
            this.cbAutoClose.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbAutoClose.Location = new System.Drawing.Point(160, 144);
            this.cbAutoClose.Name = "cbAutoClose";
            this.cbAutoClose.Size = new System.Drawing.Size(328, 16);
            this.cbAutoClose.TabIndex = 5;
            this.cbAutoClose.Text = "Fenster automatisch schließen";
            // 
            // tbLinkTitle
            // 
            this.tbLinkTitle.Location = new System.Drawing.Point(160, 32);
            this.tbLinkTitle.Name = "tbLinkTitle";
            this.tbLinkTitle.Size = new System.Drawing.Size(328, 20);
            this.tbLinkTitle.TabIndex = 1;
            this.tbLinkTitle.Text = "PACTware Autostart";
            this.tbLinkTitle.TextChanged += new System.EventHandler(this.tbLinkTitle_TextChanged);
            // 
            // labelTitle
            // 
            this.labelTitle.Location = new System.Drawing.Point(160, 8);
            this.labelTitle.Name = "labelTitle";
            this.labelTitle.Size = new System.Drawing.Size(328, 16);
            this.labelTitle.TabIndex = 0;
            this.labelTitle.Text = "Name für die Verknüpfung:";
            // 
            // bttnCancel
            // 
            this.bttnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.bttnCancel.Location = new System.Drawing.Point(312, 168);
            this.bttnCancel.Name = "bttnCancel";
            this.bttnCancel.Size = new System.Drawing.Size(80, 24);
            this.bttnCancel.TabIndex = 7;
            this.bttnCancel.Text = "Abbrechen";
            // 
            // pbHelp
            // 
            this.pbHelp.Cursor = System.Windows.Forms.Cursors.Help;
            this.pbHelp.Image = ((System.Drawing.Image)(resources.GetObject("pbHelp.Image")));
            this.pbHelp.Location = new System.Drawing.Point(504, 8);
            this.pbHelp.Name = "pbHelp";
            this.pbHelp.Size = new System.Drawing.Size(24, 24);
            this.pbHelp.TabIndex = 32;
            this.pbHelp.TabStop = false;
            this.pbHelp.Click += new System.EventHandler(this.pbHelp_Click);
            // 
            // cbScanSelectStep
            // 
            this.cbScanSelectStep.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cbScanSelectStep.Location = new System.Drawing.Point(160, 120);
            this.cbScanSelectStep.Name = "cbScanSelectStep";
            this.cbScanSelectStep.Size = new System.Drawing.Size(328, 16);
            this.cbScanSelectStep.TabIndex = 4;
            this.cbScanSelectStep.Text = "Netzwerksuche einschränken";
            // 
            // OptionsControl
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.pbHelp);
            this.Controls.Add(this.bttnCancel);
            this.Controls.Add(this.labelTitle);
            this.Controls.Add(this.tbLinkTitle);
            this.Controls.Add(this.cbAutoClose);
            this.Controls.Add(this.cbSetOnline);
            this.Controls.Add(this.cbAutoUpload);
            this.Controls.Add(this.bttnOK);
            this.Controls.Add(this.panelScanParameter);
            this.Controls.Add(this.cbScanSelectStep);
            this.Name = "ctrlProperties";
            this.Size = new System.Drawing.Size(552, 208);
            this.panelScanParameter.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion


		// Create a new GUID
		//---------------------------------
		public static string GetGuid()
		{
			// Wrapping the default GUID format in braces gives the registry-style form
			// {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}.
			return "{" + System.Guid.NewGuid().ToString() + "}";
		}


		//---------------------------------
		protected override bool OnControlInitialise()
		{
			PWUtil5.PWDebug.TraceIn();
			// SourceObject must be an Addin, otherwise this cast throws.
			m_Source = (Addin)this.SourceObject;
			// Gives the Addin the id of the window that hosts this control.
			m_Source.AddinWndId = this.ControlParent.Id;

			// My address so that data can be transferred to Addin.
			this.ControlParent.BeginSetCaption(PWUtil5.clsGuid.GetGuid(), "ZALVAREN Project Assistent", null, null);

            OnLanguage();
			base.OnControlInitialise();

			// This always reports success; a failure would already have thrown at the cast above
			// instead of returning false.
			bool b = true;
			PWUtil5.PWDebug.TraceOut(null);
			return b;
		}


		//------------------------------------
		private void bttnOK_Click(object sender, EventArgs e)
		{
			// Remove blanks from name.
			String linkName = tbLinkTitle.Text;
			// Only leading and trailing blanks are removed; tbLinkTitle_TextChanged has already
			// rejected empty names and names with illegal path characters.
			linkName = linkName.Trim();

			// Create parameter
			string parameter = string.Empty;
			// Switches are added in a fixed order, each with a leading blank. For example, with
			// only set online checked and TCP/IP chosen, parameter becomes " /VEGAscan:setonline
			// /VEGAscan:noselectstep /VEGAscan:TCPIP".
			if (cbSetOnline.Checked)
			{
				parameter += " /VEGAscan:setonline";
			}

			if (cbAutoUpload.Checked)
			{
				parameter += " /VEGAscan:autoupload";
			}

			if (cbAutoClose.Checked)
			{
				parameter += " /VEGAscan:autoclose";
			}

            // One of the two step switches is always appended, so the shortcut always fixes this
            // setting.
            if (cbScanSelectStep.Checked)
            {
                parameter += " /VEGAscan:scanselectstep";
            }
            else
            {
                parameter += " /VEGAscan:noselectstep";
            }

			// The radio buttons share one panel, so at most one of these branches runs. If none is
			// checked, no connection switch is added.
			if (rbRS232.Checked)
			{
                // Without a port no shortcut is created and the dialog stays open.
                if (comboListConnection.SelectedItem == null)
                {
                    MessageBox.Show(DtmTexte.Text("DevM_sId_180409_072222"), DtmTexte.Text("DevM_sId_180327_144602"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return;
                }
				// Substring(4) removes the first four characters of the port text, so an item such
				// as "COM 3" yields "RS232(3)". Text shorter than four characters throws.
				parameter += " /VEGAscan:RS232(" + comboListConnection.SelectedItem.ToString().Substring(4) + ")";
			}
			else if (rbTCPIP.Checked)
			{
				parameter += " /VEGAscan:TCPIP";
			}
            else if(rbUSB.Checked)
            {
                parameter += " /VEGAscan:USB";
            }

			// Specify directory for the Assist link.
			string linkFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory) + "\\ZALVAREN Autostart for PACTware";
			// The folder lies under the current user's desktop. It is prepared before either link
			// is written, and it is opened in the shell after both links have been written.
			clsLink.MakeDirAvailable(linkFolder);
			// The last argument chooses where the link is written. The same link is written once
			// with false and once with true.
			clsLink.Update(linkFolder, Application.ExecutablePath, parameter, linkName, false);

			// Links always in All Users directory
			clsLink.Update(linkFolder, Application.ExecutablePath, parameter, linkName, true);

			// Open link folder.
			System.Diagnostics.Process.Start(linkFolder);
		}
       

		// Validate.
		//--------------------------------
		private void tbLinkTitle_TextChanged(object sender, System.EventArgs e)
		{
			// b starts true and any failed check sets it to false. Because of the trim, "  a  "
			// passes, while "   " disables OK.
			bool b = true;

			String s = tbLinkTitle.Text;
			s = s.Trim();
			// A name that is only blanks counts as empty.
			if (s.Length < 1)
				b = false;

			// Check for illegal characters.
			if (s.IndexOfAny("\\/:*?\"<>|".ToCharArray(), 0, s.Length) > -1)
				b = false;

			// OK is disabled while the name is invalid, so bttnOK_Click only runs with a name that
			// passed these checks.
			bttnOK.Enabled = b;
		}

		/// <summary>
		/// Help file name depends on the current UI language. Any failure, such as a missing file,
		/// is ignored.
		/// </summary>
		private void pbHelp_Click(object sender, EventArgs e)
		{
            try
            {
                // The help file is looked for next to the assembly that contains this control. The
                // current language's short name goes into the file name before ".chm", and
                // "Optionen.html" is the topic that opens.
                string path = Path.GetDirectoryName(this.GetType().Assembly.Location);
                path = path + @"\zalvaren_VEGAwizzard_" + DtmTexte.CurrentLanguage.ShortName + ".chm";
                Help.ShowHelp(this, path, "Optionen.html");
            }
            catch
            {
            }
		}

        /// <summary>
        /// All three radio buttons use this handler. It runs for the button losing the check as
        /// well as for the one gaining it, and the result is the same either way.
        /// </summary>
        private void scanRoot_Changed(object sender, System.EventArgs e)
        {
            // The port list is shown only for RS232, and only when ports were found.
            this.comboListConnection.Visible = this.rbRS232.Checked && this.comboListConnection.Items.Count > 0;
        }
    }
}
