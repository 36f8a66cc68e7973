/*
 * Wizard page that shows the data read back from a device before a lock/unlock step and asks the
 * user to confirm it with a Yes/No pair of radio buttons. initPage localizes the texts and chooses
 * which tables and text boxes appear, based on device type and function namespace. It then fills
 * two list views and three read-only text boxes from the navigator's CsrLocking verifyData. The
 * Resize handler lays the controls out again horizontally from the page width.
 * StartAsynchronousAction stores a "No" answer on the navigator, and the string overload handles a
 * cancel. CallbackMessage ends a pending asynchronous action according to the result of a locking
 * job. The navigator is cast with as and used without a null check, so it must be a
 * LockUnlockNavigator.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// panelPicture, panelEdit, panelHeader, labelHeader, lblHdInfo, vvoProgressBar1, arg,
	/// navigator and minimumSize are not declared here and come from AssistentPageBase.
	/// InitializeComponent configures those inherited controls along with this page's own controls.
	/// </summary>
	public class LockUnlockVerify : AssistentPageBase
	{
        private System.Windows.Forms.ColumnHeader columnValue;
        private System.Windows.Forms.RadioButton radioNo;
        private System.Windows.Forms.RadioButton radioYes;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxSnr;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnNr;
        private PictureBox pictureArea;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNote1;
        private Label lblRadio;
        /// <summary>
        /// columnHeader1 to columnHeader3 are the columns of listNoneSilParameter and mirror
        /// columnNr, columnName and columnValue of the SIL list.
        /// </summary>
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        /// <summary>
        /// Left table, filled from VerifyName and VerifyValue when verification succeeded.
        /// </summary>
        private ListView listSilParameter;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelSilTable;
        /// <summary>
        /// Right table, filled from NoneSilName and NoneSilValue only for fmcw devices or the P3
        /// platform.
        /// </summary>
        private ListView listNoneSilParameter;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelNoneSilTable;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxParSilCounts;
        /// <summary>
        /// Read-only box for VerifyCounts; initPage hides it in the default namespace case.
        /// </summary>
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxParCounts;
        /// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LockUnlockVerify():base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            this.listSilParameter = new System.Windows.Forms.ListView();
            this.columnNr = new System.Windows.Forms.ColumnHeader();
            this.columnName = new System.Windows.Forms.ColumnHeader();
            this.columnValue = new System.Windows.Forms.ColumnHeader();
            this.radioNo = new System.Windows.Forms.RadioButton();
            this.radioYes = new System.Windows.Forms.RadioButton();
            this.sgTextBoxSnr = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.sgTextBoxParSilCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgLabelSilTable = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.lblRadio = new System.Windows.Forms.Label();
            this.listNoneSilParameter = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.sgLabelNoneSilTable = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgTextBoxParCounts = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(798, 200);
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgTextBoxParCounts);
            this.panelEdit.Controls.Add(this.sgLabelNoneSilTable);
            this.panelEdit.Controls.Add(this.listNoneSilParameter);
            this.panelEdit.Controls.Add(this.lblRadio);
            this.panelEdit.Controls.Add(this.sgLabelSilTable);
            this.panelEdit.Controls.Add(this.sgNote1);
            this.panelEdit.Controls.Add(this.sgTextBoxParSilCounts);
            this.panelEdit.Controls.Add(this.sgTextBoxSnr);
            this.panelEdit.Controls.Add(this.radioNo);
            this.panelEdit.Controls.Add(this.radioYes);
            this.panelEdit.Controls.Add(this.listSilParameter);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(798, 332);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(798, 32);
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            this.vvoProgressBar1.Size = new System.Drawing.Size(798, 36);
            // 
            // listSilParameter
            // 
            this.listSilParameter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.listSilParameter.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnNr,
            this.columnName,
            this.columnValue});
            this.listSilParameter.GridLines = true;
            this.listSilParameter.Location = new System.Drawing.Point(48, 36);
            this.listSilParameter.MultiSelect = false;
            this.listSilParameter.Name = "listSilParameter";
            this.listSilParameter.Size = new System.Drawing.Size(360, 78);
            this.listSilParameter.TabIndex = 0;
            this.listSilParameter.View = System.Windows.Forms.View.Details;
            // 
            // columnNr
            // 
            this.columnNr.Text = "Nr.";
            this.columnNr.Width = 30;
            // 
            // columnName
            // 
            this.columnName.Text = "Name";
            this.columnName.Width = 150;
            // 
            // columnValue
            // 
            this.columnValue.Text = "Wert";
            this.columnValue.Width = 150;
            // 
            // radioNo
            // 
            this.radioNo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioNo.Checked = true;
            this.radioNo.Location = new System.Drawing.Point(66, 312);
            this.radioNo.Name = "radioNo";
            this.radioNo.Size = new System.Drawing.Size(830, 18);
            this.radioNo.TabIndex = 14;
            this.radioNo.TabStop = true;
            this.radioNo.Text = "Nein";
            // 
            // radioYes
            // 
            this.radioYes.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.radioYes.Location = new System.Drawing.Point(66, 288);
            this.radioYes.Name = "radioYes";
            this.radioYes.Size = new System.Drawing.Size(866, 18);
            this.radioYes.TabIndex = 13;
            this.radioYes.Text = "Ja";
            // 
            // sgTextBoxSnr
            // 
            this.sgTextBoxSnr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sgTextBoxSnr.CurrentUnit = "";
            this.sgTextBoxSnr.CurrentValue = null;
            this.sgTextBoxSnr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Default;
            this.sgTextBoxSnr.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Normal;
            this.sgTextBoxSnr.FormatInfo = 0;
            this.sgTextBoxSnr.HelpLink = null;
            this.sgTextBoxSnr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxSnr.Label = "Seriennummer des Gerätes";
            this.sgTextBoxSnr.Location = new System.Drawing.Point(6, 222);
            this.sgTextBoxSnr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NotExists;
            this.sgTextBoxSnr.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxSnr.Name = "sgTextBoxSnr";
            this.sgTextBoxSnr.Readonly = true;
            this.sgTextBoxSnr.Size = new System.Drawing.Size(780, 24);
            this.sgTextBoxSnr.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxSnr.TabIndex = 15;
            this.sgTextBoxSnr.ToolTip = null;
            this.sgTextBoxSnr.ToolTipStatus = null;
            this.sgTextBoxSnr.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxParSilCounts
            // 
            this.sgTextBoxParSilCounts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sgTextBoxParSilCounts.CurrentUnit = "";
            this.sgTextBoxParSilCounts.CurrentValue = null;
            this.sgTextBoxParSilCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Default;
            this.sgTextBoxParSilCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Normal;
            this.sgTextBoxParSilCounts.FormatInfo = 0;
            this.sgTextBoxParSilCounts.HelpLink = null;
            this.sgTextBoxParSilCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxParSilCounts.Label = "Anzahl der geänderten sicherheitsrelevanten Parameter";
            this.sgTextBoxParSilCounts.Location = new System.Drawing.Point(6, 162);
            this.sgTextBoxParSilCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NotExists;
            this.sgTextBoxParSilCounts.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxParSilCounts.Name = "sgTextBoxParSilCounts";
            this.sgTextBoxParSilCounts.Readonly = true;
            this.sgTextBoxParSilCounts.Size = new System.Drawing.Size(780, 24);
            this.sgTextBoxParSilCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxParSilCounts.TabIndex = 16;
            this.sgTextBoxParSilCounts.ToolTip = null;
            this.sgTextBoxParSilCounts.ToolTipStatus = null;
            this.sgTextBoxParSilCounts.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // pictureArea
            // 
            this.pictureArea.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureArea.Location = new System.Drawing.Point(11, 13);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(776, 174);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 3;
            this.pictureArea.TabStop = false;
            // 
            // sgNote1
            // 
            this.sgNote1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.none;
            this.sgNote1.HelpLink = null;
            this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
            this.sgNote1.Label = "Text";
            this.sgNote1.Location = new System.Drawing.Point(6, 126);
            this.sgNote1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NotExists;
            this.sgNote1.MeasValueStatusSymbolInfo = "";
            this.sgNote1.Name = "sgNote1";
            this.sgNote1.Size = new System.Drawing.Size(780, 24);
            this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgNote1.TabIndex = 20;
            this.sgNote1.ToolTip = null;
            this.sgNote1.ToolTipStatus = null;
            // 
            // sgLabelSilTable
            // 
            this.sgLabelSilTable.HelpLink = null;
            this.sgLabelSilTable.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
            this.sgLabelSilTable.Label = "label";
            this.sgLabelSilTable.Location = new System.Drawing.Point(54, 6);
            this.sgLabelSilTable.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NotExists;
            this.sgLabelSilTable.MeasValueStatusSymbolInfo = "";
            this.sgLabelSilTable.Name = "sgLabelSilTable";
            this.sgLabelSilTable.Size = new System.Drawing.Size(354, 24);
            this.sgLabelSilTable.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgLabelSilTable.TabIndex = 22;
            this.sgLabelSilTable.ToolTip = null;
            this.sgLabelSilTable.ToolTipStatus = null;
            // 
            // lblRadio
            // 
            this.lblRadio.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRadio.Location = new System.Drawing.Point(48, 252);
            this.lblRadio.Name = "lblRadio";
            this.lblRadio.Size = new System.Drawing.Size(780, 30);
            this.lblRadio.TabIndex = 23;
            this.lblRadio.Text = "Label";
            // 
            // listNoneSilParameter
            // 
            this.listNoneSilParameter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.listNoneSilParameter.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3});
            this.listNoneSilParameter.GridLines = true;
            this.listNoneSilParameter.Location = new System.Drawing.Point(432, 36);
            this.listNoneSilParameter.MultiSelect = false;
            this.listNoneSilParameter.Name = "listNoneSilParameter";
            this.listNoneSilParameter.Size = new System.Drawing.Size(360, 78);
            this.listNoneSilParameter.TabIndex = 24;
            this.listNoneSilParameter.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Nr.";
            this.columnHeader1.Width = 30;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Name";
            this.columnHeader2.Width = 150;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Wert";
            this.columnHeader3.Width = 150;
            // 
            // sgLabelNoneSilTable
            // 
            this.sgLabelNoneSilTable.HelpLink = null;
            this.sgLabelNoneSilTable.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
            this.sgLabelNoneSilTable.Label = "label";
            this.sgLabelNoneSilTable.Location = new System.Drawing.Point(432, 6);
            this.sgLabelNoneSilTable.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NotExists;
            this.sgLabelNoneSilTable.MeasValueStatusSymbolInfo = "";
            this.sgLabelNoneSilTable.Name = "sgLabelNoneSilTable";
            this.sgLabelNoneSilTable.Size = new System.Drawing.Size(384, 24);
            this.sgLabelNoneSilTable.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgLabelNoneSilTable.TabIndex = 25;
            this.sgLabelNoneSilTable.ToolTip = null;
            this.sgLabelNoneSilTable.ToolTipStatus = null;
            // 
            // sgTextBoxParCounts
            // 
            this.sgTextBoxParCounts.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sgTextBoxParCounts.CurrentUnit = "";
            this.sgTextBoxParCounts.CurrentValue = null;
            this.sgTextBoxParCounts.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Default;
            this.sgTextBoxParCounts.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Normal;
            this.sgTextBoxParCounts.FormatInfo = 0;
            this.sgTextBoxParCounts.HelpLink = null;
            this.sgTextBoxParCounts.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxParCounts.Label = "Anzahl der geänderten sicherheitsrelevanten Parameter";
            this.sgTextBoxParCounts.Location = new System.Drawing.Point(6, 192);
            this.sgTextBoxParCounts.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.NotExists;
            this.sgTextBoxParCounts.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxParCounts.Name = "sgTextBoxParCounts";
            this.sgTextBoxParCounts.Readonly = true;
            this.sgTextBoxParCounts.Size = new System.Drawing.Size(780, 24);
            this.sgTextBoxParCounts.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgTextBoxParCounts.TabIndex = 26;
            this.sgTextBoxParCounts.ToolTip = null;
            this.sgTextBoxParCounts.ToolTipStatus = null;
            this.sgTextBoxParCounts.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // LockUnlockVerify
            // 
            this.Name = "LockUnlockVerify";
            this.Size = new System.Drawing.Size(798, 564);
            this.Resize += new System.EventHandler(this.LockUnlockVerify_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		public override bool ValidatePage()
		{
			// The page has no input to check; the choice is read when the asynchronous action
			// starts.
			return true;
		}

		/// <summary>
		/// Builds the page in a fixed order: header, SIL columns, non-SIL table visibility, common
		/// labels, namespace-specific overrides, then data rows. It returns true whether or not
		/// verification data is present.
		/// </summary>
		protected override bool initPage()
        {
			// Setting minimumSize here tells the wizard how small this page may be made.
			minimumSize = new Size(600, 550);

            // Get DTM Methods to use.
            DtmMethodsBase dmb = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // Load and place the picture
            pictureArea.Image = Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, @"Pages\DTM-SIL-Auge.png");

            // Set the Localized texts
            this.labelHeader.Text = arg.Dictionary.Text(dmb.LockHeaderTextIdAction(arg, (this.navigator as LockUnlockNavigator).SilAction));

            // Widths are set again at runtime so the three columns sum to 330, leaving room for
            // the border and scrollbar inside the 360-pixel list.
            this.listSilParameter.Width = 360;
            this.listSilParameter.Columns[0].Width = 30;
            this.listSilParameter.Columns[1].Width = 150;
            this.listSilParameter.Columns[2].Width = 150;

            // Both tables use the same three dictionary ids for their column headings.
            this.listSilParameter.Columns[0].Text = arg.Dictionary.Text("15");
            this.listSilParameter.Columns[1].Text = arg.Dictionary.Text("4208");
            this.listSilParameter.Columns[2].Text = arg.Dictionary.Text("5327");

            // These two device types show only the SIL table; every other type shows both side by
            // side.
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
            {
                // Hiding these leaves their positions untouched, because the Resize handler still
                // places them regardless of Visible.
                listNoneSilParameter.Visible = false;
                this.sgLabelNoneSilTable.Visible = false;
            }
            else
            {
                listNoneSilParameter.Visible = true;
                this.sgLabelNoneSilTable.Visible = true;

                this.listNoneSilParameter.Width = 360;
                this.listNoneSilParameter.Columns[0].Width = 30;
                this.listNoneSilParameter.Columns[1].Width = 150;
                this.listNoneSilParameter.Columns[2].Width = 150;

                this.listNoneSilParameter.Columns[0].Text = arg.Dictionary.Text("15");
                this.listNoneSilParameter.Columns[1].Text = arg.Dictionary.Text("4208");
                this.listNoneSilParameter.Columns[2].Text = arg.Dictionary.Text("5327");
            }

            // The device name is passed as an argument to the localized text. GetVariable's result
            // is dereferenced directly, so the DeviceName variable must exist.
            this.lblRadio.Text = arg.Dictionary.Text("userA_sId_568", arg.Variables.GetVariable("DeviceName").ValueStr);

            this.sgTextBoxSnr.Label = arg.Dictionary.Text("userA_sId_566");
            this.sgTextBoxParSilCounts.Label = arg.Dictionary.Text("userA_sId_567");
            this.sgTextBoxParCounts.Label = arg.Dictionary.Text("userA_sId_121204_103920");
            // The radio captions are also localized, replacing the designer texts.
            this.radioYes.Text = arg.Dictionary.Text("1");
            this.radioNo.Text = arg.Dictionary.Text("2");

            this.sgNote1.Label = arg.Dictionary.Text("userA_sId_565");
            this.sgLabelSilTable.Label = arg.Dictionary.Text("userB_sId_518");
            this.sgLabelNoneSilTable.Label = arg.Dictionary.Text("userA_sId_120319_105403");


            // Both lists are cleared, so a repeated initPage rebuilds their rows.
            listSilParameter.Items.Clear();
            listNoneSilParameter.Items.Clear();

            // Only the "protrac" case and the listed group show sgTextBoxParCounts. Any other
            // namespace, including an unknown one, takes the default branch.
            switch (arg.Context.FunctionNameSpace)
            {
                // Here the serial number keeps its designer position and stays visible.
                case "protrac":
                    this.sgTextBoxParCounts.Visible = true;
                    break;

                case "P3":
                case "P3Bar":
                case "P3FMCW":
                case "P3Bar1x":
                case "Point2x":
                case "Puls2x":
                case "PulsP4":
                case "Aura":
                case "Air2":
                    // These namespaces hide the serial number and swap the confirmation text set
                    // above, so this switch must run after the common label assignments.
                    this.sgTextBoxSnr.Visible = false;
                    this.lblRadio.Text = arg.Dictionary.Text("userA_sId_121116_164010");
                    this.sgTextBoxParCounts.Visible = true;
                    break;

                default:
                    // With the designer positions, the serial number moves from Y 222 to 192.
                    // Running initPage again gives the same result because the target Top does not
                    // change.
                    this.sgTextBoxParCounts.Visible = false;
                    // With the parameter count hidden, the serial number moves up into its slot so
                    // no gap is left; this must follow the Visible change in the same case.
                    sgTextBoxSnr.Top = sgTextBoxParCounts.Top;

                    break;
            }

                /***** CsrLocking verifyData *****/
            CsrLocking verifyData = (this.navigator as LockUnlockNavigator).verifyData;
            // With no verify data or a failed verification, the lists stay empty and the three
            // text boxes keep their previous values.
            if (verifyData != null)
            {
                if (verifyData.Success == true)
                {
                    // VerifyValue is indexed by the same i as VerifyName, so both arrays must be
                    // at least as long as VerifyName or this throws. Row numbers are 1-based: the
                    // third name is shown as "3".
                    for (int i = 0; i < verifyData.VerifyName.Length; i++)
                    {
                        int z = i + 1;
                        ListViewItem item = listSilParameter.Items.Add(z.ToString());
                        item.SubItems.Add(verifyData.VerifyName[i]);
                        item.SubItems.Add(verifyData.VerifyValue[i]);
                    }

                    // The sub-device id is derived from DeviceTypeId and is used only to read
                    // MeasType for the check below.
                    ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                    // The non-SIL table is only filled for fmcw devices or the P3 platform; for
                    // other devices it stays empty even when initPage made it visible.
                    if (zalvarenSubDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw || arg.Context.Plattform == "P3")
                    {
                        // NoneSilValue must be at least as long as NoneSilName, for the same index
                        // reason as the SIL table.
                        for (int i = 0; i < verifyData.NoneSilName.Length; i++)
                        {
                            int z = i + 1;
                            ListViewItem item = listNoneSilParameter.Items.Add(z.ToString());
                            item.SubItems.Add(verifyData.NoneSilName[i]);
                            item.SubItems.Add(verifyData.NoneSilValue[i]);
                        }
                    }

                    // VerifyCounts is stored even when the default namespace case has hidden its
                    // box, so the value is set but not shown.
                    sgTextBoxSnr.CurrentValue = verifyData.DeviceSnr;
                    sgTextBoxParSilCounts.CurrentValue = verifyData.VerifySilCounts;
                    sgTextBoxParCounts.CurrentValue = verifyData.VerifyCounts;
                }
            }

            return true;
        }

		/// <summary>
		/// Only CommServiceResult messages whose JobType matches one of the three locking job types
		/// are acted on. Any other message data or job type passes through without ending the
		/// asynchronous action.
		/// </summary>
		public override string CallbackMessage(string messageType, object messageData)
		{
            if (messageData is CommServiceResult)
            {
                CommServiceResult result = messageData as CommServiceResult;

                // JobType is a string compared with the enum member names, so it must hold the
                // exact name for a match.
                if (result.JobType == CommJob.JobTypes.lockingProTrac.ToString() ||
                    result.JobType == CommJob.JobTypes.lockingP3.ToString() ||
                    result.JobType == CommJob.JobTypes.lockingP3V2.ToString())
                {
                    // Success == 1 means the job finished; any other value is treated as a
                    // timeout, which ends the async action as failed.
                    if (result.Success == 1) //JOBFINISHED
                    {
                        CsrLocking specificData = result.SpecificData as CsrLocking;

                        // specificData is used without a null check, so a finished job must carry
                        // a CsrLocking in SpecificData.
                        if (specificData.Success == true) //JOBFINISHED
                        {
                            // Close the Wait-Dialog
                            this.onAsyncActionFinished(true);

                        }
                        else //Job Failed
                        {
                            // A failed job shows a localized message and then ends the action with
                            // false, the same order as the timeout branch below.
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userA_sId_270"));
                            this.onAsyncActionFinished(false);
                        }
                    }
                    else //Timeout
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("104"));
                        this.onAsyncActionFinished(false);
                    }
                }
            }

            // "1" is returned for every message, handled or not.
            return "1";
        }

		/// <summary>
		/// The derived classes for special pages overwrite this function to start
		/// asynchronous methods. An own wait page with progress status (optional) 
		/// will be shown as dialog.
		/// </summary>
		/// <returns>true if a asynchronous action is started and the 
		/// 		 OnAsyncronousActionFinished(object obj) event must be handled.</returns>       
		public override bool StartAsynchronousAction()
		{
			// A "No" answer only resets the navigator's action to LockVerify; "Yes" leaves the
			// action unchanged. Always returning false means no wait dialog is shown from this
			// page.
			if(this.radioNo.Checked) (this.navigator as LockUnlockNavigator).SilAction = SilFunctions.Actions.verificationFailed;

			return false;
		}

        /// <summary>
        /// Registered on Resize in InitializeComponent, so it runs whenever the page size changes.
        /// It sets only Left and Width and leaves the vertical positions set by the designer and
        /// initPage.
        /// </summary>
        private void LockUnlockVerify_Resize(object sender, EventArgs e)
        {
            // Controls are laid out against the embedded width and tab positions for 24-pixel
            // rows; the lists start at the second tab stop plus the common left margin.
            int newWidth = SpecialPage.EmbeddedControlWidth(this.Width);
            // Index 1 is read below, so GetTabPositions must return at least two stops.
            int[] tpos = sgBaseControl.GetTabPositions(newWidth, 24);
            int listX = tpos[1] + SpecialPage.FieldsMarginLeft;

            sgNote1.Left = SpecialPage.FieldsMarginLeft;
            sgTextBoxParCounts.Left = SpecialPage.FieldsMarginLeft;
            sgTextBoxParSilCounts.Left = SpecialPage.FieldsMarginLeft;
            sgTextBoxSnr.Left = SpecialPage.FieldsMarginLeft;
            // The note and the three text boxes stretch to the embedded width, while both lists
            // keep the fixed 360-pixel width set in initPage.
            sgNote1.Width = newWidth;
            sgTextBoxParCounts.Width = newWidth;
            sgTextBoxParSilCounts.Width = newWidth;
            sgTextBoxSnr.Width = newWidth;

            this.listSilParameter.Left = listX;
            // The non-SIL list sits 24 pixels right of the SIL list; with the 360-pixel width set
            // in initPage it starts 384 pixels after listX.
            this.listNoneSilParameter.Left = this.listSilParameter.Left + this.listSilParameter.Width + 24;
            this.sgLabelSilTable.Left = this.listSilParameter.Left;
            this.sgLabelNoneSilTable.Left = this.listNoneSilParameter.Left;
            // Each table label matches the left edge and width of its list, so the heading spans
            // the list exactly.
            this.sgLabelSilTable.Width = this.listSilParameter.Width;
            this.sgLabelNoneSilTable.Width = this.listNoneSilParameter.Width;

            // The confirmation label and both radio buttons line up with the left edge of the SIL
            // list.
            this.lblRadio.Left = listX;
            radioYes.Left = listX;
            radioNo.Left = listX;
        }

        /// <summary>
        /// Only the exact string "cancel" does anything; every other value, including null, just
        /// returns false.
        /// </summary>
        public override bool StartAsynchronousAction(string info)
        {
            string actionResult = "";
            if (info == "cancel")  //Button "Abbrechen"
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userA_sId_590"));
                // Cancelling sends LockVerify with "0" to the device after the warning box, so the
                // device stays unlocked; the page still returns false so no asynchronous wait is
                // started.
                this.onAction("LockUnlock", SilFunctions.GetLockActionXml(SilFunctions.Actions.verificationFailed, "0"), ref actionResult);
                return false;
            }
            else
            {
                return false;
            }
        }

    }//public class LockUnlockVerify : AssistentPageBase
}//namespace ZALVAREN.EddDtmSuite.Runtime.GUI
