/*
 * Shows the verification data read from the device as a wizard page and asks the user to confirm
 * it with a yes/no choice. initPage fills the header, labels and column titles from the dictionary
 * and loads the page picture. It then takes verifyData from the HwExNavigator and lists parameter
 * names with their values, plus the firmware version. StartAsynchronousAction records a "No"
 * answer by setting the navigator's SilAction to verificationFailed. The string overload reacts
 * only to "cancel".
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Zusammenfassende Beschreibung für VerifyParams.
    /// </summary>
    public class VerifyParams : AssistentPageBase
    {
        private System.Windows.Forms.ColumnHeader columnValue;
        /// <summary>
        /// radioNo is checked in the designer, so a user who never touches the choice answers "No".
        /// </summary>
        private System.Windows.Forms.RadioButton radioNo;
        private System.Windows.Forms.RadioButton radioYes;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.PictureBox pictureArea;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNote1;
        private System.Windows.Forms.Label lblRadio;
        private System.Windows.Forms.ListView listSilParameter;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelSilTable;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxSoftwareVersion;
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public VerifyParams()
        {
            // Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();

            this.minimumSize = new Size(600, 550);
        }

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // When called from a finalizer (disposing false), only the base class cleans up.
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
			this.listSilParameter = new System.Windows.Forms.ListView();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnValue = new System.Windows.Forms.ColumnHeader();
			this.radioNo = new System.Windows.Forms.RadioButton();
			this.radioYes = new System.Windows.Forms.RadioButton();
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.sgLabelSilTable = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.lblRadio = new System.Windows.Forms.Label();
			this.sgTextBoxSoftwareVersion = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(852, 200);
			this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgTextBoxSoftwareVersion);
			this.panelEdit.Controls.Add(this.lblRadio);
			this.panelEdit.Controls.Add(this.sgLabelSilTable);
			this.panelEdit.Controls.Add(this.sgNote1);
			this.panelEdit.Controls.Add(this.radioNo);
			this.panelEdit.Controls.Add(this.radioYes);
			this.panelEdit.Controls.Add(this.listSilParameter);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(852, 344);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(852, 32);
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
			this.vvoProgressBar1.Size = new System.Drawing.Size(852, 36);
			// 
			// listSilParameter
			// 
			this.listSilParameter.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnName,
            this.columnValue});
			this.listSilParameter.GridLines = true;
			this.listSilParameter.Location = new System.Drawing.Point(42, 78);
			this.listSilParameter.MultiSelect = false;
			this.listSilParameter.Name = "listSilParameter";
			this.listSilParameter.Size = new System.Drawing.Size(456, 72);
			this.listSilParameter.TabIndex = 0;
			this.listSilParameter.View = System.Windows.Forms.View.Details;
			// 
			// columnName
			// 
			this.columnName.Text = "Name";
			this.columnName.Width = 220;
			// 
			// columnValue
			// 
			this.columnValue.Text = "Wert";
			this.columnValue.Width = 225;
			// 
			// radioNo
			// 
			this.radioNo.Checked = true;
			this.radioNo.Location = new System.Drawing.Point(48, 282);
			this.radioNo.Name = "radioNo";
			this.radioNo.Size = new System.Drawing.Size(102, 18);
			this.radioNo.TabIndex = 14;
			this.radioNo.TabStop = true;
			this.radioNo.Text = "Nein";
			// 
			// radioYes
			// 
			this.radioYes.Location = new System.Drawing.Point(48, 258);
			this.radioYes.Name = "radioYes";
			this.radioYes.Size = new System.Drawing.Size(102, 18);
			this.radioYes.TabIndex = 13;
			this.radioYes.Text = "Ja";
			// 
			// pictureArea
			// 
			this.pictureArea.Location = new System.Drawing.Point(11, 13);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(835, 174);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 3;
			this.pictureArea.TabStop = false;
			// 
			// sgNote1
			// 
			this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.NoError;
			this.sgNote1.HelpLink = null;
			this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.NoIndent;
			this.sgNote1.Label = "Text";
			this.sgNote1.Location = new System.Drawing.Point(6, 174);
			this.sgNote1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.SimulationActive;
			this.sgNote1.MeasValueStatusSymbolInfo = "";
			this.sgNote1.Name = "sgNote1";
			this.sgNote1.Size = new System.Drawing.Size(750, 24);
			this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
			this.sgNote1.TabIndex = 20;
			this.sgNote1.ToolTip = null;
			this.sgNote1.ToolTipStatus = null;
			// 
			// sgLabelSilTable
			// 
			this.sgLabelSilTable.HelpLink = null;
			this.sgLabelSilTable.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
			this.sgLabelSilTable.Label = "label";
			this.sgLabelSilTable.Location = new System.Drawing.Point(12, 12);
			this.sgLabelSilTable.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.SimulationActive;
			this.sgLabelSilTable.MeasValueStatusSymbolInfo = "";
			this.sgLabelSilTable.Name = "sgLabelSilTable";
			this.sgLabelSilTable.Size = new System.Drawing.Size(666, 24);
			this.sgLabelSilTable.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
			this.sgLabelSilTable.TabIndex = 22;
			this.sgLabelSilTable.ToolTip = null;
			this.sgLabelSilTable.ToolTipStatus = null;
			// 
			// lblRadio
			// 
			this.lblRadio.Location = new System.Drawing.Point(42, 222);
			this.lblRadio.Name = "lblRadio";
			this.lblRadio.Size = new System.Drawing.Size(714, 30);
			this.lblRadio.TabIndex = 23;
			this.lblRadio.Text = "Label";
			// 
			// sgTextBoxSoftwareVersion
			// 
			this.sgTextBoxSoftwareVersion.CurrentUnit = "";
			this.sgTextBoxSoftwareVersion.CurrentValue = null;
			this.sgTextBoxSoftwareVersion.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size1024;
			this.sgTextBoxSoftwareVersion.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FreeFormat;
			this.sgTextBoxSoftwareVersion.FormatInfo = 0;
			this.sgTextBoxSoftwareVersion.HelpLink = null;
			this.sgTextBoxSoftwareVersion.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
			this.sgTextBoxSoftwareVersion.Label = "Softwareversion";
			this.sgTextBoxSoftwareVersion.Location = new System.Drawing.Point(18, 48);
			this.sgTextBoxSoftwareVersion.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.SimulationActive;
			this.sgTextBoxSoftwareVersion.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxSoftwareVersion.Name = "sgTextBoxSoftwareVersion";
			this.sgTextBoxSoftwareVersion.Readonly = true;
			this.sgTextBoxSoftwareVersion.Size = new System.Drawing.Size(492, 24);
			this.sgTextBoxSoftwareVersion.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
			this.sgTextBoxSoftwareVersion.TabIndex = 24;
			this.sgTextBoxSoftwareVersion.ToolTip = null;
			this.sgTextBoxSoftwareVersion.ToolTipStatus = null;
			this.sgTextBoxSoftwareVersion.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// VerifyParams
			// 
			this.Name = "VerifyParams";
			this.Size = new System.Drawing.Size(852, 576);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
		}
		#endregion

        /// <summary>
        /// Any answer passes validation, because the choice is acted on only in
        /// StartAsynchronousAction.
        /// </summary>
        public override bool ValidatePage()
        {
            return true;
        }

        protected override bool initPage()
        {
            this.panelHeader.Visible = true;
            // The result is never used here; only the call itself remains.
            DtmMethodsBase method = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            this.pictureArea.Image =  ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath, @"Pages\DTM-SIL-Auge.png");
            // The header joins two dictionary texts with a space, passing "3" to the second entry
            // where the serial-number page passes "2".
            this.labelHeader.Text = arg.Dictionary.Text("tamsin_sId_120223_083302") + " " + arg.Dictionary.Text("6185","3");

            // Widths are set again at runtime, 220 + 225 = 445 fitting inside the 450 list width.
            this.listSilParameter.Width = 450;
            this.listSilParameter.Columns[0].Width = 220;
            this.listSilParameter.Columns[1].Width = 225;
            // Column titles are replaced from the dictionary, so the designer's "Name" and "Wert"
            // appear only until initPage runs.
            this.listSilParameter.Columns[0].Text = arg.Dictionary.Text("4208");
            this.listSilParameter.Columns[1].Text = arg.Dictionary.Text("5327");
            // The DeviceName variable's string value is passed as an argument into this text, and
            // the GetVariable result is used without a null check.
            this.lblRadio.Text = arg.Dictionary.Text("Tamsin_sId_150326_075810", arg.Variables.GetVariable("DeviceName").ValueStr);
            this.radioYes.Text = arg.Dictionary.Text("1");
            this.radioNo.Text = arg.Dictionary.Text("2");
            this.sgNote1.Label = arg.Dictionary.Text("tamsin_sId_565");
            this.sgLabelSilTable.Label = arg.Dictionary.Text("Tamsin_sId_150326_075610");

            // Clearing first keeps rows from an earlier initPage call from being listed twice.
            this.listSilParameter.Items.Clear();

            // Assumes the navigator is an HwExNavigator; any other navigator makes this a null
            // dereference, not a skipped block.
            CsrHwExchangeSil csrData = (navigator as HwExNavigator).verifyData;
            // With no data or an unsuccessful read the table stays empty and the version field
            // keeps its previous value, so the user can still answer.
            if (csrData != null)
            {
                if (csrData.Success)
                {
                    // One row per index of VerifyName; VerifyValue is read at the same index, so
                    // it must hold at least as many entries as VerifyName.
                    for (int i = 0; i < csrData.VerifyName.Length; i++)
                    {
                        // The row's main text is the name, and its single subitem fills the second
                        // column with the value.
                        ListViewItem lw = this.listSilParameter.Items.Add(csrData.VerifyName[i]);
                        lw.SubItems.Add(csrData.VerifyValue[i]);
                    }
                    // The version is updated only on a successful read, together with the table.
                    this.sgTextBoxSoftwareVersion.CurrentValue = csrData.VerifyFirmwareVersion;
                }
            }

            return true;
        }

        /// <summary>
        /// A "Yes" answer leaves SilAction untouched, so only "No" changes the navigator's state.
        /// </summary>
        public override bool StartAsynchronousAction()
        {
            //Abort and show last page
            if (this.radioNo.Checked) (navigator as HwExNavigator).SilAction = SilFunctions.Actions.verificationFailed;

            // Returning false means no asynchronous work was started, so the wizard goes straight
            // to the next page.
            return false;         //show next page
        }

        public override bool StartAsynchronousAction(string info)
        {
            // Only the "cancel" info shows the warning; every other value passes silently and
            // still advances.
            if (info == "cancel")
            {
                // The warning is shown through the function context's exclamation box, and the
                // method still returns false after it.
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("Tamsin_sId_150326_155358"));
            }
            return false;         //show next page
        }
    }
}
