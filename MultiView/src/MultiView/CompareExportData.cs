/*
 * Compares two device export files side by side in a Windows form. The user picks both files with
 * the two file buttons, which enable the compare button only when both paths exist. The compare
 * handler turns each file into documentation XML through GetDocuFromExportFile, merges both trees
 * by name into the shared inRootNode with ReadXmlElement, and fills the list view through
 * SetItemNodesToListView under the chosen filter. Changing a radio button re-renders the same tree
 * without re-reading files, and the print menu builds an XML report from the rows currently in the
 * list. SetEnv and ImportDataExtensions must be set before files are chosen and compared.
 */
using System;
using System.Collections.Specialized;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Diagnostics;
using System.IO;


namespace MultiView
{
	public class CompareExportData : System.Windows.Forms.Form
	{
        /// <summary>
        /// Row filters in the same order as the four radio buttons: ALL shows every node, BOTH
        /// selects by a node's Both flag, and IDENTICAL and NOTIDENTICAL select by its Equal flag.
        /// Rendering and printing both switch on it.
        /// </summary>
        private enum Filter { ALL = 0, BOTH = 1, IDENTICAL = 2, NOTIDENTICAL = 3 }

        /// <summary>
        /// Extensions offered in the open dialogs. Both file buttons read it, so it has to be
        /// assigned through ImportDataExtensions before either is clicked.
        /// </summary>
        private StringCollection scImportDataExtensions;
        private TextProvider dictionary;
        /// <summary>
        /// Shared device context. Each call to GetDocuFromExportFile overwrites its device type,
        /// platform, version and function fields, so after a compare it describes the second file,
        /// and the print handler uses it in that state.
        /// </summary>
        private DtmContext context;
        /// <summary>
        /// Chosen paths, and the serial numbers read from each file during the last compare, which
        /// the print handler passes on.
        /// </summary>
        private string sFile1, sFile2, sSerialNumberFile1, sSerialNumberFile2;
        /// <summary>
        /// Filter last applied to the list, kept so the print handler can name it in the report.
        /// </summary>
        private Filter filterCurrent;
        /// <summary>
        /// Root of the merged tree: each child holds a name seen in either file together with the
        /// values from file 1 and file 2. It is cleared only after both files have loaded.
        /// </summary>
        private ItemNode inRootNode;
        /// <summary>
        /// Directory of the last chosen file, shared by both dialogs so the second opens where the
        /// first left off. Empty means the dialog's own default.
        /// </summary>
        private string sFilePath;

		#region Windows Form Controls:

		#endregion

		#region Constructor:

		public CompareExportData()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // The root uses headline depth 0, and ReadXmlElement starts its children at depth 1.
            inRootNode = new ItemNode("root", 0);
            sFilePath = "";
		}

		/// <summary>
		/// Releases the designer component container only on an explicit dispose, then lets the
		/// base form release its controls and handle.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code

		private System.Windows.Forms.Button btFile1;
		private System.Windows.Forms.GroupBox gbFiles;
		private System.Windows.Forms.Label lblFile1;
        private System.Windows.Forms.Label lblFile2;
        private System.Windows.Forms.TextBox tbFile2;
        private System.Windows.Forms.Button btFile2;
        private System.Windows.Forms.GroupBox gbOptions;
        private System.Windows.Forms.RadioButton rbParameterOR;
        private System.Windows.Forms.RadioButton rbParameterAND;
        private System.Windows.Forms.RadioButton rbParameterIdentical;
        private System.Windows.Forms.RadioButton rbParameterNotIdentical;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ColumnHeader chIdentical;
        private System.Windows.Forms.ColumnHeader chParameter;
        private System.Windows.Forms.ColumnHeader chFile1;
        private System.Windows.Forms.ColumnHeader chFile2;
        private System.Windows.Forms.TextBox tbFile1;
        private System.Windows.Forms.Button btCompare;
        private MainMenu mainMenu1;
        private MenuItem miView;
        private MenuItem miPrint;
        private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// Designer layout: the files group holds two read-only path boxes and a compare button
		/// that starts disabled. The options group has four radio buttons sharing one
		/// CheckedChanged handler, with the first one checked. There is also a four-column details
		/// list and a menu with one print entry. SetEnv replaces the placeholder texts set here.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CompareExportData));
            this.tbFile1 = new System.Windows.Forms.TextBox();
            this.btFile1 = new System.Windows.Forms.Button();
            this.gbFiles = new System.Windows.Forms.GroupBox();
            this.btCompare = new System.Windows.Forms.Button();
            this.lblFile2 = new System.Windows.Forms.Label();
            this.tbFile2 = new System.Windows.Forms.TextBox();
            this.btFile2 = new System.Windows.Forms.Button();
            this.lblFile1 = new System.Windows.Forms.Label();
            this.gbOptions = new System.Windows.Forms.GroupBox();
            this.rbParameterOR = new System.Windows.Forms.RadioButton();
            this.rbParameterAND = new System.Windows.Forms.RadioButton();
            this.rbParameterIdentical = new System.Windows.Forms.RadioButton();
            this.rbParameterNotIdentical = new System.Windows.Forms.RadioButton();
            this.listView1 = new System.Windows.Forms.ListView();
            this.chIdentical = new System.Windows.Forms.ColumnHeader();
            this.chParameter = new System.Windows.Forms.ColumnHeader();
            this.chFile1 = new System.Windows.Forms.ColumnHeader();
            this.chFile2 = new System.Windows.Forms.ColumnHeader();
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.miPrint = new System.Windows.Forms.MenuItem();
            this.miView = new System.Windows.Forms.MenuItem();
            this.gbFiles.SuspendLayout();
            this.gbOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbFile1
            // 
            this.tbFile1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFile1.Location = new System.Drawing.Point(80, 24);
            this.tbFile1.Name = "tbFile1";
            this.tbFile1.ReadOnly = true;
            this.tbFile1.Size = new System.Drawing.Size(376, 20);
            this.tbFile1.TabIndex = 11;
            // 
            // btFile1
            // 
            this.btFile1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btFile1.Image = ((System.Drawing.Image)(resources.GetObject("btFile1.Image")));
            this.btFile1.Location = new System.Drawing.Point(463, 23);
            this.btFile1.Name = "btFile1";
            this.btFile1.Size = new System.Drawing.Size(22, 22);
            this.btFile1.TabIndex = 12;
            this.btFile1.Click += new System.EventHandler(this.btFile1_Click);
            // 
            // gbFiles
            // 
            this.gbFiles.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbFiles.Controls.Add(this.btCompare);
            this.gbFiles.Controls.Add(this.lblFile2);
            this.gbFiles.Controls.Add(this.tbFile2);
            this.gbFiles.Controls.Add(this.btFile2);
            this.gbFiles.Controls.Add(this.lblFile1);
            this.gbFiles.Controls.Add(this.tbFile1);
            this.gbFiles.Controls.Add(this.btFile1);
            this.gbFiles.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbFiles.Location = new System.Drawing.Point(8, 8);
            this.gbFiles.Name = "gbFiles";
            this.gbFiles.Size = new System.Drawing.Size(496, 120);
            this.gbFiles.TabIndex = 13;
            this.gbFiles.TabStop = false;
            this.gbFiles.Text = "gbFiles";
            // 
            // btCompare
            // 
            this.btCompare.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.btCompare.Enabled = false;
            this.btCompare.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCompare.Location = new System.Drawing.Point(80, 87);
            this.btCompare.Name = "btCompare";
            this.btCompare.Size = new System.Drawing.Size(376, 22);
            this.btCompare.TabIndex = 17;
            this.btCompare.Text = "Compare";
            this.btCompare.Click += new System.EventHandler(this.button1_Click);
            // 
            // lblFile2
            // 
            this.lblFile2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblFile2.Location = new System.Drawing.Point(8, 56);
            this.lblFile2.Name = "lblFile2";
            this.lblFile2.Size = new System.Drawing.Size(72, 20);
            this.lblFile2.TabIndex = 16;
            this.lblFile2.Text = "lblFile2";
            this.lblFile2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tbFile2
            // 
            this.tbFile2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFile2.Location = new System.Drawing.Point(80, 56);
            this.tbFile2.Name = "tbFile2";
            this.tbFile2.ReadOnly = true;
            this.tbFile2.Size = new System.Drawing.Size(376, 20);
            this.tbFile2.TabIndex = 14;
            // 
            // btFile2
            // 
            this.btFile2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btFile2.Image = ((System.Drawing.Image)(resources.GetObject("btFile2.Image")));
            this.btFile2.Location = new System.Drawing.Point(463, 55);
            this.btFile2.Name = "btFile2";
            this.btFile2.Size = new System.Drawing.Size(22, 22);
            this.btFile2.TabIndex = 15;
            this.btFile2.Click += new System.EventHandler(this.btFile2_Click);
            // 
            // lblFile1
            // 
            this.lblFile1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblFile1.Location = new System.Drawing.Point(8, 24);
            this.lblFile1.Name = "lblFile1";
            this.lblFile1.Size = new System.Drawing.Size(72, 20);
            this.lblFile1.TabIndex = 13;
            this.lblFile1.Text = "lblFile1";
            this.lblFile1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // gbOptions
            // 
            this.gbOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gbOptions.Controls.Add(this.rbParameterOR);
            this.gbOptions.Controls.Add(this.rbParameterAND);
            this.gbOptions.Controls.Add(this.rbParameterIdentical);
            this.gbOptions.Controls.Add(this.rbParameterNotIdentical);
            this.gbOptions.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.gbOptions.Location = new System.Drawing.Point(8, 136);
            this.gbOptions.Name = "gbOptions";
            this.gbOptions.Size = new System.Drawing.Size(496, 128);
            this.gbOptions.TabIndex = 14;
            this.gbOptions.TabStop = false;
            this.gbOptions.Text = "gbOptions";
            // 
            // rbParameterOR
            // 
            this.rbParameterOR.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbParameterOR.Checked = true;
            this.rbParameterOR.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbParameterOR.Location = new System.Drawing.Point(8, 24);
            this.rbParameterOR.Name = "rbParameterOR";
            this.rbParameterOR.Size = new System.Drawing.Size(480, 24);
            this.rbParameterOR.TabIndex = 0;
            this.rbParameterOR.TabStop = true;
            this.rbParameterOR.Text = "rbParameterOR";
            this.rbParameterOR.CheckedChanged += new System.EventHandler(this.rbParameter_CheckedChanged);
            // 
            // rbParameterAND
            // 
            this.rbParameterAND.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbParameterAND.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbParameterAND.Location = new System.Drawing.Point(8, 48);
            this.rbParameterAND.Name = "rbParameterAND";
            this.rbParameterAND.Size = new System.Drawing.Size(480, 24);
            this.rbParameterAND.TabIndex = 0;
            this.rbParameterAND.Text = "rbParameterAND";
            this.rbParameterAND.CheckedChanged += new System.EventHandler(this.rbParameter_CheckedChanged);
            // 
            // rbParameterIdentical
            // 
            this.rbParameterIdentical.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbParameterIdentical.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbParameterIdentical.Location = new System.Drawing.Point(8, 72);
            this.rbParameterIdentical.Name = "rbParameterIdentical";
            this.rbParameterIdentical.Size = new System.Drawing.Size(480, 24);
            this.rbParameterIdentical.TabIndex = 0;
            this.rbParameterIdentical.Text = "rbParameterIdentical";
            this.rbParameterIdentical.CheckedChanged += new System.EventHandler(this.rbParameter_CheckedChanged);
            // 
            // rbParameterNotIdentical
            // 
            this.rbParameterNotIdentical.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.rbParameterNotIdentical.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.rbParameterNotIdentical.Location = new System.Drawing.Point(8, 96);
            this.rbParameterNotIdentical.Name = "rbParameterNotIdentical";
            this.rbParameterNotIdentical.Size = new System.Drawing.Size(480, 24);
            this.rbParameterNotIdentical.TabIndex = 0;
            this.rbParameterNotIdentical.Text = "rbParameterNotIdentical";
            this.rbParameterNotIdentical.CheckedChanged += new System.EventHandler(this.rbParameter_CheckedChanged);
            // 
            // listView1
            // 
            this.listView1.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right);
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                        this.chIdentical,
                        this.chParameter,
                        this.chFile1,
                        this.chFile2});
            this.listView1.FullRowSelect = true;
            this.listView1.GridLines = true;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listView1.Location = new System.Drawing.Point(8, 272);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(496, 176);
            this.listView1.TabIndex = 15;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            // 
            // chIdentical
            // 
            this.chIdentical.Text = "";
            this.chIdentical.Width = 30;
            // 
            // chParameter
            // 
            this.chParameter.Text = "chParameter";
            this.chParameter.Width = 150;
            // 
            // chFile1
            // 
            this.chFile1.Text = "chFile1";
            this.chFile1.Width = 150;
            // 
            // chFile2
            // 
            this.chFile2.Text = "chFile2";
            this.chFile2.Width = 150;
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miView});
            // 
            // miPrint
            // 
            this.miPrint.Index = 0;
            this.miPrint.Text = "Drucken";
            this.miPrint.Click += new System.EventHandler(this.miPrint_Click);
            // 
            // miView
            // 
            this.miView.Index = 0;
            this.miView.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miPrint});
            this.miView.Text = "Ansicht";
            // 
            // CompareExportData
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(512, 454);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.gbOptions);
            this.Controls.Add(this.gbFiles);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Menu = this.mainMenu1;
            this.Name = "CompareExportData";
            this.Text = "CompareExportData";
            this.gbFiles.ResumeLayout(false);
            this.gbFiles.PerformLayout();
            this.gbOptions.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Stores the dictionary and context used by loading, rendering and printing, and replaces
        /// every placeholder caption with a dictionary text. The extra arguments fill numbered
        /// placeholders, so one key yields both the file 1 and file 2 labels.
        /// </summary>
        public void SetEnv(TextProvider dictionary, DtmContext context)
        {
            this.dictionary = dictionary;
            this.context = context;

            // Text of interaction tools:
            Text                        = dictionary.Text("jorn_sId_114");
            gbFiles.Text                = dictionary.Text("jorn_sId_109");
            lblFile1.Text               = dictionary.Text("jorn_sId_108", "1");
            lblFile2.Text               = dictionary.Text("jorn_sId_108", "2");
            btCompare.Text              = dictionary.Text("jorn_sId_114");
            gbOptions.Text              = dictionary.Text("3313");

            rbParameterOR.Text          = dictionary.Text("jorn_sId_110", "1", "2");
            rbParameterAND.Text         = dictionary.Text("jorn_sId_111", "1", "2");
            rbParameterIdentical.Text   = dictionary.Text("jorn_sId_112");
            rbParameterNotIdentical.Text = dictionary.Text("jorn_sId_113");
            // listview header
            chIdentical.Text            = "";
            chParameter.Text            = dictionary.Text("4208"); 
            chFile1.Text                = dictionary.Text("jorn_sId_108", "1");
            chFile2.Text                = dictionary.Text("jorn_sId_108", "2"); 
            miView.Text                 = dictionary.Text("3306");
            miPrint.Text                = dictionary.Text("29010");
        }

        /// <summary>
        /// Swaps only the dictionary and re-applies all captions, keeping the current context.
        /// </summary>
        public void SetDict(TextProvider Dictionary)
        {
            SetEnv(Dictionary, context);
        }

        public void Renew()
        {
        }

        /// <summary>
        /// Each entry is appended after "*" when the dialog filter is built, so entries are
        /// expected in ".ext" form.
        /// </summary>
        public StringCollection ImportDataExtensions
        {
            get { return scImportDataExtensions; }
            set { scImportDataExtensions = value; }
        }

        private void btFile1_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            string sExtensions = "";
            // get all extensions
            foreach (string sExtension in scImportDataExtensions)
            {
                sExtensions += ";*" + sExtension;
            }
            // Joins the extensions into one pattern list; e.g. ".a" and ".b" give ";*.a;*.b", and
            // removing the leading separator leaves "*.a;*.b".
            if (sExtensions.StartsWith(";"))
            {
                sExtensions = sExtensions.Remove(0, 1);
            }
            dialog.Filter = "DTM-Datafile|" + sExtensions;
            // Preselects the file previously chosen for this slot.
            dialog.FileName = sFile1;
            if (sFilePath != "")
            {
                dialog.InitialDirectory = sFilePath;
            }
          
            // A cancelled dialog leaves the path, the directory and the compare button untouched.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                sFile1 = dialog.FileName;
                tbFile1.Text = sFile1;
                sFilePath = Path.GetDirectoryName(sFile1);
                // Picking either file re-evaluates the compare button, which needs both paths to
                // exist on disk.
                if (File.Exists(sFile1) && File.Exists(sFile2))
                {
                    btCompare.Enabled = true;
                }
                else
                {
                    btCompare.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Mirrors btFile1_Click for the second slot. Because sFilePath is shared, each dialog
        /// opens in the directory of whichever file was chosen last.
        /// </summary>
        private void btFile2_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            string sExtensions = "";
            // get all extensions
            foreach (string sExtension in scImportDataExtensions)
            {
                sExtensions += ";*" + sExtension;
            }
            if (sExtensions.StartsWith(";"))
            {
                sExtensions = sExtensions.Remove(0, 1);
            }
            dialog.Filter = "DTM-Datafile|" + sExtensions;
            dialog.FileName = sFile2;

            if (sFilePath != "")
            {
                dialog.InitialDirectory = sFilePath;
            }

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                sFile2 = dialog.FileName;
                tbFile2.Text = sFile2;
                sFilePath = Path.GetDirectoryName(sFile2);
                if (File.Exists(sFile1) && File.Exists(sFile2))
                {
                    btCompare.Enabled = true;
                }
                else
                {
                    btCompare.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Determines the documentation (XML-String) by the given export file
        /// </summary>
        /// <param name="sFilename">Full path to export file</param>
        /// <param name="sSerialNumber">Filled with serial number of the device</param>
        /// <returns>Documentation</returns>
        private string GetDocuFromExportFile(string sFilename, out string sSerialNumber)
        {
            // Every failure path returns an empty string, which the compare handler treats as "no
            // document". The serial number stays empty unless loading succeeds.
            sSerialNumber = "";
            string sDocu = "";
            InstanceVariables inHostVariables = null;
            Parameters paramParameters = new Parameters();
            Transactions transTransactions = new Transactions();
            VvoDeviceTypeInfo vvoType = null;

            #region Get information out of export file and setting context
            // Two formats are tried in turn. The file is first deserialized directly as an
            // instance-variable set, and only if that throws is it opened with the V1 importer. If
            // both fail, this is reported below as an unsupported file.
            try
            {
                try
                {
                    // Version export file < 5.0.x
                    // Try to load the XML data file.

                    inHostVariables = (InstanceVariables)GenericSerialization.ReadObjectFromXml(sFilename, typeof(InstanceVariables));

                }
                catch
                {
                    // format not supported
                    inHostVariables = null;
                }


                if (inHostVariables != null)
                {
                    // The device type id drives the rest: the sub-device id parsed from it gives
                    // the platform, bus type and family. The parameter, transaction and
                    // device-type lookups are also keyed by it.
                    context.DeviceTypeId = inHostVariables.GetVariable("SubDeviceType").ValueStr.Trim();

                    // get details of the device type
                    ZalvarenSubDeviceId zalvarenSubTypeID = new ZalvarenSubDeviceId(context.DeviceTypeId);

                    context.Plattform = zalvarenSubTypeID.Plattform;
                    // The unit table defaults to "HART" and switches to "PB" only for platform
                    // "P3" with bus type pb or ff.
                    context.TypeData.UnitTableSelection = "HART";

                    if (zalvarenSubTypeID.Plattform == "P3")
                    {
                        if (zalvarenSubTypeID.BusType == ZalvarenSubDeviceId.BusTypes.pb || zalvarenSubTypeID.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                        {
                            context.TypeData.UnitTableSelection = "PB";
                        }
                    }

                    // These variables are optional and are copied only when present; otherwise the
                    // context keeps whatever an earlier load put there. The approval flag is true
                    // for any value above zero.
                    if (inHostVariables.GetVariable("DtmVersionCreation") != null)
                    {
                        context.DtmVersion = inHostVariables.GetVariable("DtmVersionCreation").ValueStr.Trim();
                    }

                    if (inHostVariables.GetVariable("ApprovalSil") != null)
                    {
                        context.TypeData.ApprovalSil = inHostVariables.GetVariable("ApprovalSil").ValueInt > 0;
                    }

                    // Load parameter meta data
                    paramParameters = VariableHandling.LoadParameterData(context.DeviceTypeId, context);
                    transTransactions = VariableHandling.LoadTransactionData(context.DeviceTypeId, context);

                    context.DtmFamily = zalvarenSubTypeID.FamilyName;

                    // Get VVO information
                    VvoDeviceTypeInfos vvoTypes = Viewer.GetDeviceTypeInfos(context , dictionary);

                    // Without device-type infos no documentation can be built, so the method stops
                    // with an empty result.
                    if (vvoTypes == null)
                    {
                        return "";
                    }

                    vvoType = vvoTypes.GetDeviceType(context.DeviceTypeId);
                    // An unknown device type leaves the function namespace and function calls in
                    // the context as they were.
                    if (vvoType != null)
                    {
                        context.FunctionNameSpace = vvoType.FunctionNamespace;

                        // Create the functions
                        context.FunctionCall = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
                    }


                }
                else
                {
                    // Export file versions V5.0.5/6
                    ImportInstanceDataV1 IIDv1 = new ImportInstanceDataV1();

                    try
                    {
                        // If the V1 importer throws, the variable set stays null and the
                        // unsupported-format message below is shown.
                        IIDv1.OpenImportFileV1(sFilename);
                    }
                    catch
                    {
                        // format not supported
                        IIDv1 = null;
                    }

                    if (IIDv1 != null)
                    {
                        inHostVariables = new InstanceVariables(true);
                        
                        context.DeviceTypeId = IIDv1.DeviceTypeId;

                        // get details of the device type
                        ZalvarenSubDeviceId zalvarenSubTypeID = new ZalvarenSubDeviceId(context.DeviceTypeId);

                        context.Plattform = zalvarenSubTypeID.Plattform;
                        context.TypeData.UnitTableSelection = "HART";

                        if (zalvarenSubTypeID.Plattform == "P3")
                        {
                            if (zalvarenSubTypeID.BusType == ZalvarenSubDeviceId.BusTypes.pb || zalvarenSubTypeID.BusType == ZalvarenSubDeviceId.BusTypes.ff)
                            {
                                context.TypeData.UnitTableSelection = "PB";
                            }
                        }
                        context.DtmVersion = IIDv1.DtmVersion;

                        context.DtmFamily = zalvarenSubTypeID.FamilyName;

                        // Get VVO information
                        VvoDeviceTypeInfos vvoTypes = Viewer.GetDeviceTypeInfos(context, dictionary);

                        if (vvoTypes == null)
                        {
                            return "";
                        }

                        vvoType = vvoTypes.GetDeviceType(context.DeviceTypeId);
                        // Here parameters and transactions are loaded only when the device type is
                        // found, whereas the first format loads them before the lookup. Otherwise
                        // the freshly created variable set stays empty.
                        if (vvoType != null)
                        {
                            context.FunctionNameSpace = vvoType.FunctionNamespace;

                            // Create the functions
                            context.FunctionCall = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

                            // Load parameter meta data
                            paramParameters = VariableHandling.LoadParameterData(IIDv1.DeviceTypeId, context);
                            transTransactions = VariableHandling.LoadTransactionData(IIDv1.DeviceTypeId, context);

                            // The empty variable set is first filled from the loaded parameter
                            // metadata, then ImportXmlV1 applies the file's contents to it.
                            VariableHandling.LoadDevData(paramParameters, true, context, ref inHostVariables, dictionary);

                            // Execute FDT import and get parameters
                            IIDv1.ImportXmlV1(ref inHostVariables, context);
                        }
                    }
                }


                if (inHostVariables == null)
                {
                    MessageBox.Show(dictionary.Text("3341") + " (" + sFilename + ")");
                    return "";
                }
            }
            catch (Exception)
            {
                // The dictionary is unset if SetEnv was never called, so a fixed message is used
                // instead.
                if (dictionary != null)
                {
                    MessageBox.Show(dictionary.Text("111", sFilename) + "\n" + dictionary.Text("jorn_sId_87"));
                }
                else
                {
                    MessageBox.Show("Fehler beim Öffnen der Datei " + sFilename + "\nImportdatei ist fehlerhaft");
                }
                return "";
            }
            #endregion

            try
            {
                // The serial number is assigned before documentation is built, so the out value
                // stays set even when generation then fails and the result is empty.
                sSerialNumber = inHostVariables.GetVariable("Serialnumber").ValueStr;

                Documentation doc = new Documentation();
                // Documentation combines the loaded variables with the device type's navigation
                // pages, navigation tree, and event-list labels and enums, all looked up through
                // the context.
                doc.SetEnvironmentDeviceDocumentation(inHostVariables, paramParameters, transTransactions, context, dictionary,
                    VariableHandling.LoadNavigationPages(context.DeviceTypeId, context), VariableHandling.LoadNavigationNodesTree(context.DeviceTypeId, context),
                    VariableHandling.LoadEventListLabels(context), VariableHandling.LoadEventListEnums(context), thisDeviceInfo: vvoType);
                doc.GenerateDocumentation();
                // Fixed FDT function-call request passed to GetDocumentation. The compare handler
                // parses the returned text, and ReadXmlElement walks its DocumentVariables and
                // DocumentVariable elements.
                string sDocuFormat = "<?xml version=\"1.0\"?>\n" +
                    "<FDT xmlns=\"x-schema:DTMFunctionCallSchema.xml\" xmlns:func=\"x-schema:DTMFunctionsSchema.xml\" xmlns:appId=\"x-schema:FDTApplicationIdSchema.xml\" xmlns:ops=\"x-schema:FDTOperationPhaseSchema.xml\" >\n" +
                    "<FDTFunctionCall func:functionId=\"1\"/>\n" +
                    "</FDT>";

                sDocu = doc.GetDocumentation(sDocuFormat);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fehler beim Erstellen der Dokumentation (" + ex.Message  + ")");
                return "";
            }            

            return sDocu;
        }

        /// <summary>
        /// Builds documentation for file 1, then file 2, merges both into the root tree, and shows
        /// the result under the selected filter. Order matters: file 1 creates nodes, and file 2
        /// fills matching names or appends new ones. Each load also rewrites the shared context.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (sFile1 != "" && sFile2 != "")
            {
                // set status cursor to WAIT to show that something is happening while reading the XML files
                this.Cursor = Cursors.WaitCursor;
                string sDocu1 = GetDocuFromExportFile(sFile1, out sSerialNumberFile1);
                string sDocu2 = GetDocuFromExportFile(sFile2, out sSerialNumberFile2);
                // If either file fails, the compare stops and the previous tree and list stay as
                // they were.
                if (sDocu1 == "" || sDocu2 == "")
                {
                    this.Cursor = Cursors.Default;
                    Trace.WriteLine("No Document", "CompareExportData");
                    return;
                }
                this.Cursor = Cursors.Default;

                #region Create XmlDocument 1
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.LoadXml(sDocu1);
                if (xmldoc == null)
                {
                    Trace.WriteLine("No Document 1 loaded", "CompareExportData");
                    return;
                }

                // The first node of the parsed text is taken as the element whose children are
                // scanned.
                XmlElement xmlelRoot1 = xmldoc.FirstChild as XmlElement;
                #endregion Create XmlDocument 1

                #region Create XmlDocument 2
                XmlDocument xmldoc2 = new XmlDocument();
                xmldoc2.LoadXml(sDocu2);
                if (xmldoc2 == null)
                {
                    Trace.WriteLine("No Document 2 loaded", "CompareExportData");
                    return;
                }

                XmlElement xmlelRoot2 = xmldoc2.FirstChild as XmlElement;
                #endregion Create XmlDocument 2

                // Old nodes are dropped so values from a previous pair of files don't mix into
                // this result.
                inRootNode.Items.Clear();
                ReadXmlElement(xmlelRoot1, inRootNode, 1);
                ReadXmlElement(xmlelRoot2, inRootNode, 2);
                // clear item before adding new items
                listView1.Items.Clear();

                // Same radio-to-filter mapping as in rbParameter_CheckedChanged.
                if (rbParameterOR.Checked)
                {
                    filterCurrent = Filter.ALL;
                }
                else if (rbParameterAND.Checked)
                {
                    filterCurrent = Filter.BOTH;
                }
                else if (rbParameterIdentical.Checked)
                {
                    filterCurrent = Filter.IDENTICAL;
                }
                else if (rbParameterNotIdentical.Checked)
                {
                    filterCurrent = Filter.NOTIDENTICAL;
                }
                SetItemNodesToListView(inRootNode, filterCurrent);
            }
        }

        /// <summary>
        /// Renders one tree level and recurses into each shown node, so child rows follow their
        /// parent row depth-first. Nodes whose name starts with "_#" are not shown themselves; each
        /// consecutive run of them collapses into one summary row labelled with the parent's name.
        /// E.g. an unnamed DocumentVariable repeated three times is stored as "", "_#1", "_#2", and
        /// the last two form such a run.
        /// </summary>
        private void SetItemNodesToListView(ItemNode inParent, Filter filter)
        {
            bool bSetValue = true;

            ListViewItem lvi;
            ListViewItem.ListViewSubItem subItem1, subItem2;

            // True while inside a run of marker nodes whose summary row has not been written yet.
            bool bEmptyRow = false;
            // bFilesEqual stays true only if every marker in the run has an empty CompareString.
            // b1 and b2 stay true only if every marker has a non-empty value for file 1 or file 2.
            bool bFilesEqual = true;
            bool b1 = true;
            bool b2 = true;

            foreach (ItemNode in2 in inParent.Items) 
            {
                switch (filter)
                {
                    case Filter.ALL:
                        bSetValue = true;
                        break;
                    case Filter.BOTH:
                        bSetValue = in2.Both;
                        break;
                    case Filter.IDENTICAL:
                        bSetValue = in2.Equal;
                        break;
                    case Filter.NOTIDENTICAL:
                        bSetValue = !in2.Equal;
                        break;
                    default:
                        bSetValue = false;
                        break;
                }
                // Headlines pass every filter, and nodes flagged as empty lines pass none. E.g.
                // under IDENTICAL a differing headline still appears so its matching children keep
                // their context.
                bSetValue |= in2.IsHeadline;
                bSetValue &= !in2.IsEmptyLine;
                if (bSetValue)
                {
                    string sName = in2.Name;

                    // when parameter has string ending _#01 for example, do not show it in the list. it's only needed to identify parameters with same name (but different description)
                    int iNameEnde = sName.IndexOf("_#");
                    // E.g. "Gain_#1" gives index 4 and is shown as "Gain". Index 0 marks a run
                    // member, and -1 keeps the name unchanged.
                    if (iNameEnde > 0)
                    {
                        sName = sName.Substring(0, iNameEnde);
                    }

                    if (iNameEnde == 0)
                    {
                        // this is an empty line marker line
                        if (!bEmptyRow)
                        {
                            // bFilesEqual is reset only when a run starts, so it accumulates over
                            // all of the run's markers.
                            bFilesEqual = true;
                        }
                        // check for: in df file name, not a description
                        b1 &= in2.File1Value != "";
                        b2 &= in2.File2Value != "";
                        bFilesEqual &= in2.CompareString == "";
					    bEmptyRow = true;
                    }
                    else
                    {
                        // it is not an alternative description line, so maybe an empty line line, but for now we implement it as everytime a new item something to do.
                        if (bEmptyRow)
                        {
                            // not empty (then its equal)
                            lvi = new ListViewItem(bFilesEqual ? "" : new string('≠', 1));
                            // The summary row shows "≠" if any marker differed, then the parent's
                            // name. A file column gets the dictionary text when some marker had no
                            // value for that file, and is empty otherwise.
                            lvi.SubItems.Add(inParent.Name);
                            if (b1)
                            {
                                subItem1 = lvi.SubItems.Add("");
                            }
                            else
                            {
                                subItem1 = lvi.SubItems.Add(dictionary.Text("jorn_sId_394"));
                            }
                            if (b2)
                            {
                                subItem2 = lvi.SubItems.Add("");
                            }
                            else
                            {
                                subItem2 = lvi.SubItems.Add(dictionary.Text("jorn_sId_394"));
                            }
                            if (!bFilesEqual)
                            {
                                lvi.UseItemStyleForSubItems = false;
                                subItem1.ForeColor = Color.Red;
                                subItem2.ForeColor = Color.Red;
                            }
                            listView1.Items.Add(lvi);

                            // Resetting the flags lets a later run under the same parent start
                            // fresh.
                            bEmptyRow = false;
                            b1 = true;
                            b2 = true;
                        }

                        lvi = new ListViewItem(in2.CompareString);
                        lvi.SubItems.Add(sName);
                        subItem1 = lvi.SubItems.Add(in2.File1Value);
                        subItem2 = lvi.SubItems.Add(in2.File2Value);
                        // The Tag carries the headline depth so the print handler can rebuild the
                        // nesting from the flat list. Summary rows get no Tag.
                        lvi.Tag = in2.HeadlineDepth;
                        if (in2.IsHeadline)
                        {
                            lvi.BackColor = Color.LightGray;
                        }
                        // Differing nodes get red file values. UseItemStyleForSubItems must be
                        // false, or the subitem colours are ignored.
                        if (!in2.Equal)
                        {
                            lvi.UseItemStyleForSubItems = false;
                            subItem1.ForeColor = Color.Red;
                            subItem2.ForeColor = Color.Red;
                        }
                        listView1.Items.Add(lvi);

                        // Recursion happens only for shown nodes, so the children of a node that
                        // is filtered out are hidden with it.
                        SetItemNodesToListView(in2, filter);
                    }
                }
            }
            // A run that ends the level still needs its summary row, so it is written after the
            // loop.
            if (bEmptyRow)
            {
                // not empty (then its equal)
                lvi = new ListViewItem(bFilesEqual ? "" : new string('≠', 1));
                lvi.SubItems.Add(inParent.Name);
                if (b1)
                {
                    subItem1 = lvi.SubItems.Add("");
                }
                else
                {
                    subItem1 = lvi.SubItems.Add(dictionary.Text("jorn_sId_394"));
                }
                if (b2)
                {
                    subItem2 = lvi.SubItems.Add("");
                }
                else
                {
                    subItem2 = lvi.SubItems.Add(dictionary.Text("jorn_sId_394"));
                }
                if (!bFilesEqual)
                {
                    lvi.UseItemStyleForSubItems = false;
                    subItem1.ForeColor = Color.Red;
                    subItem2.ForeColor = Color.Red;
                }
                listView1.Items.Add(lvi);
            }
        }

        private void ReadXmlElement(XmlElement elParent, ItemNode inParentParameter, int iFileNo)
        {
            // Starts at depth 1, the first headline level below the root.
            ReadXmlElement(elParent, inParentParameter, iFileNo, 1);
        }

        /// <summary>
        /// Adds each DocumentVariable child as a value for file iFileNo, and each DocumentVariables
        /// child as a headline node that is walked one level deeper. A second call with the other
        /// file number merges into the same nodes by name.
        /// </summary>
        private void ReadXmlElement(XmlElement elParent, ItemNode inParentParameter, int iFileNo, int iHeadlineDepth)
        {
            ItemNode itemNode;
            XmlElement xmlelChild = elParent.FirstChild as XmlElement;
            // Names seen at this level of this file. Repeats are numbered, so the n-th repeat of a
            // name pairs with the n-th repeat in the other file; e.g. "A", "A", "A" become "A",
            // "A_#1", "A_#2".
            StringCollection stringNameList = new StringCollection();
            while (xmlelChild != null)
            {
                if (xmlelChild.Name == "DocumentVariable")
                {
                    string sName = xmlelChild.GetAttribute("fdt:name");
                    string sDisplay = xmlelChild.GetAttribute("fdt:display");

                    int n = 0;
                    string suffix = "";
                    // if name already exists, numerate it
                    while (stringNameList.Contains(sName + suffix))
                    {
                        n++;
                        suffix = "_#" + n.ToString();
                    }
                    sName += suffix;

                    stringNameList.Add(sName);

                    // A node already found by name came from the other file, so only this file's
                    // value is set on it.
                    itemNode = inParentParameter.Items.GetItemByName(sName);
                    if (itemNode != null)
                    {
                        itemNode.SetFileValue(sDisplay, iFileNo);
                    }
                    else
                    {
                        itemNode = new ItemNode(sName, sDisplay, iFileNo);
                        inParentParameter.Items.Add(itemNode);
                    }
                }
                // Group names are not numbered, so two groups with the same name at one level
                // merge into one node.
                if (xmlelChild.Name == "DocumentVariables")
                {
                    string sName = xmlelChild.GetAttribute("fdt:name");
                    itemNode = inParentParameter.Items.GetItemByName(sName);
                    if (itemNode == null)
                    {
                        itemNode = new ItemNode(sName, iHeadlineDepth);
                        inParentParameter.Items.Add(itemNode);
                    }
                    ReadXmlElement(xmlelChild, itemNode, iFileNo, iHeadlineDepth + 1);
                }
                // The walk stops at the first following sibling that is not an element, since the
                // cast then gives null.
                xmlelChild = xmlelChild.NextSibling as XmlElement;
            }
        }

        /// <summary>
        /// Fires both for the button losing its check and for the one gaining it. Each call clears
        /// the list and rebuilds it from inRootNode, so the last call matches the checked button.
        /// No file is re-read.
        /// </summary>
        private void rbParameter_CheckedChanged(object sender, EventArgs e)
        {
            // clear item before adding new items
            listView1.Items.Clear();

            if (rbParameterOR.Checked)
            {
                filterCurrent = Filter.ALL;
            }
            else if (rbParameterAND.Checked)
            {
                filterCurrent = Filter.BOTH;
            }
            else if (rbParameterIdentical.Checked)
            {
                filterCurrent = Filter.IDENTICAL;
            }
            else if (rbParameterNotIdentical.Checked)
            {
                filterCurrent = Filter.NOTIDENTICAL;
            }
            SetItemNodesToListView(inRootNode, filterCurrent);
        }

        /// <summary>
        /// Builds the compare result as XML from the rows now in the list, so the report reflects
        /// the current filter. It then hands the XML to the documentation exporter and opens the
        /// viewer on the output.
        /// </summary>
        private void miPrint_Click(object sender, EventArgs e)
        {
            try
            {

                Documentation doc = new Documentation();
                doc.SetEnv(null, null, context, dictionary, null, null);


                XmlDocument xmlDocCompare;
                // Index d holds the latest headline element at depth d, with index 0 being the
                // root. A headline at depth d is therefore appended under the latest one at depth
                // d-1.
                XmlElement[] xmlEl = new XmlElement[10];  // a maximum of 10 headline depth (main headline + 9 sub)

                #region setting meta data headline and filter information
                xmlDocCompare = new XmlDocument();
                XmlElement xmlElement;
                XmlElement xmlElementParent;
                xmlElement = xmlDocCompare.CreateElement("root");
                xmlElement.SetAttribute("Headline", this.Text);
                xmlElement.SetAttribute("File1Head", lblFile1.Text);
                xmlElement.SetAttribute("File2Head", lblFile2.Text);
                xmlElement.SetAttribute("File1", this.sFile1);
                xmlElement.SetAttribute("File2", this.sFile2);
                string filter = "";
                switch (this.filterCurrent)
                {
                    case Filter.ALL:
                        filter = rbParameterOR.Text;
                        break;
                    case Filter.BOTH:
                        filter = rbParameterAND.Text;
                        break;
                    case Filter.IDENTICAL:
                        filter = rbParameterIdentical.Text;
                        break;
                    case Filter.NOTIDENTICAL:
                        filter = rbParameterNotIdentical.Text;
                        break;
                }
                xmlElement.SetAttribute("FilterHead", gbOptions.Text);
                xmlElement.SetAttribute("Filter", filter);
                xmlDocCompare.AppendChild(xmlElement);
                xmlEl[0] = xmlElement;
                xmlElementParent = xmlElement;

                #endregion
                #region Fill in headlines and parameters for the xml file  
                foreach (ListViewItem lvi in this.listView1.Items)
                {
                    // Every row built by SetItemNodesToListView has four columns, summary rows
                    // included.
                    if (lvi.SubItems.Count >= 4)
                    {
                        int iHeadlineDepth = 0;
                        if (lvi.Tag is int)
                        {
                            iHeadlineDepth = (int)lvi.Tag;
                            // Only depths 1 to 9 become headlines. E.g. a depth-2 row after the
                            // depth-1 headline "A" nests under "A", and a later depth-1 headline
                            // goes back under the root.
                            if (iHeadlineDepth > 0 && iHeadlineDepth < xmlEl.Length)
                            {
                                string sHeadlineName = lvi.SubItems[1].Text;
                                xmlElementParent = xmlDocCompare.CreateElement("Headline");
                                xmlElementParent.SetAttribute("Name", sHeadlineName);
                                xmlEl[iHeadlineDepth] = xmlElementParent;
                                xmlEl[iHeadlineDepth - 1].AppendChild(xmlElementParent);
                            }
                        }
                        // Rows with depth 0 or no Tag, which includes summary rows, become
                        // parameters under the most recent headline. An empty result column is
                        // written as "=".
                        if (iHeadlineDepth == 0)
                        {
                            xmlElement = xmlDocCompare.CreateElement("Parameter");
                            xmlElement.SetAttribute("Name", lvi.SubItems[1].Text);
                            xmlElement.SetAttribute("Result", string.IsNullOrEmpty(lvi.SubItems[0].Text) ? "=" : lvi.SubItems[0].Text);
                            xmlElement.SetAttribute("Value1", lvi.SubItems[2].Text);
                            xmlElement.SetAttribute("Value2", lvi.SubItems[3].Text);
                            xmlElementParent.AppendChild(xmlElement);
                        }
                    }
                }
                #endregion

                PrintDetails printDetails = new PrintDetails();
                printDetails.Headline = this.Text;
                printDetails.PrintDeviceData = false;
                // The first file's serial goes into DeviceTag and the second's into SerialNr.
                printDetails.DeviceTag = sSerialNumberFile1;
                printDetails.SerialNr = sSerialNumberFile2;

                doc.ExportDataCompare(xmlDocCompare, printDetails);
                // The stream is disposed as soon as the viewer call returns.
                using (Stream xmlOut = doc.WriteDocumenationToStream())
                {
                    RunViewAndPrint.StartViewerAndSaveDocument(xmlOut, context.ViewerPath, "");
                }
                Application.DoEvents();
            }
            catch (Exception) 
            {
            } 
        }
	}
}
