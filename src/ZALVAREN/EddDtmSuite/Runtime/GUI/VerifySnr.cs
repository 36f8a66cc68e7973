/*
 * A wizard page that asks the user to confirm a device's serial number. initPage loads a picture
 * and localised texts. When the navigator's verification data reports success, it also shows that
 * data's serial number in a read-only box. The user answers with two radio buttons, and "No" is
 * selected by default. Leaving the page records a failed verification on the navigator when "No"
 * is still checked, and the string overload shows a message box when it receives "cancel". Both
 * overloads return false, and the code expects the navigator to be an HwExNavigator.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Zusammenfassende Beschreibung für VerifySnr.
    /// </summary>
    public class VerifySnr : AssistentPageBase
    {
        private System.Windows.Forms.RadioButton radioNo;
        private System.Windows.Forms.RadioButton radioYes;
        private System.Windows.Forms.PictureBox pictureArea;
        private System.Windows.Forms.Label labelRadio;
        private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgTextBoxSnr;
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        public VerifySnr()
        {
            // Dieser Aufruf ist für den Windows Form-Designer erforderlich.
            InitializeComponent();

            // This is set after InitializeComponent, so it is not part of the designer-generated
            // layout.
            this.minimumSize = new Size(600, 435);
        }

        /// <summary>
        /// Die verwendeten Ressourcen bereinigen.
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

        #region Vom Komponenten-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
			this.radioNo = new System.Windows.Forms.RadioButton();
			this.radioYes = new System.Windows.Forms.RadioButton();
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.labelRadio = new System.Windows.Forms.Label();
			this.sgTextBoxSnr = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgTextBoxSnr);
			this.panelEdit.Controls.Add(this.labelRadio);
			this.panelEdit.Controls.Add(this.radioNo);
			this.panelEdit.Controls.Add(this.radioYes);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 230);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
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
			// 
			// radioNo
			// 
			this.radioNo.Checked = true;
			this.radioNo.Location = new System.Drawing.Point(24, 162);
			this.radioNo.Name = "radioNo";
			this.radioNo.Size = new System.Drawing.Size(522, 18);
			this.radioNo.TabIndex = 12;
			this.radioNo.TabStop = true;
			this.radioNo.Text = "Nein";
			// 
			// radioYes
			// 
			this.radioYes.Location = new System.Drawing.Point(24, 138);
			this.radioYes.Name = "radioYes";
			this.radioYes.Size = new System.Drawing.Size(516, 18);
			this.radioYes.TabIndex = 11;
			this.radioYes.Text = "Ja";
			// 
			// pictureArea
			// 
			this.pictureArea.Anchor = ((AnchorStyles.Left | AnchorStyles.Right) | AnchorStyles.Top);
			this.pictureArea.Location = new System.Drawing.Point(11, 13);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(570, 174);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 3;
			this.pictureArea.TabStop = false;
			// 
			// labelRadio
			// 
			this.labelRadio.AutoSize = true;
			this.labelRadio.Location = new System.Drawing.Point(18, 114);
			this.labelRadio.Name = "labelRadio";
			this.labelRadio.Size = new System.Drawing.Size(55, 16);
			this.labelRadio.TabIndex = 13;
			this.labelRadio.Text = "Stimmt...?";
			this.labelRadio.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// sgTextBoxSnr
			// 
			this.sgTextBoxSnr.CurrentUnit = "";
			this.sgTextBoxSnr.CurrentValue = null;
			this.sgTextBoxSnr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size512;
			this.sgTextBoxSnr.Format = ZALVAREN.EddDtmSuite.sgControls.Format.FreeFormat;
			this.sgTextBoxSnr.FormatInfo = 0;
			this.sgTextBoxSnr.HelpLink = null;
			this.sgTextBoxSnr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent;
			this.sgTextBoxSnr.Label = "Seriennummer des Gerätes";
			this.sgTextBoxSnr.Location = new System.Drawing.Point(-12, 54);
			this.sgTextBoxSnr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.SimulationActive;
			this.sgTextBoxSnr.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxSnr.Name = "sgTextBoxSnr";
			this.sgTextBoxSnr.Readonly = true;
			this.sgTextBoxSnr.Size = new System.Drawing.Size(582, 24);
			this.sgTextBoxSnr.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
			this.sgTextBoxSnr.TabIndex = 16;
			this.sgTextBoxSnr.ToolTip = null;
			this.sgTextBoxSnr.ToolTipStatus = null;
			this.sgTextBoxSnr.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// VerifySnr
			// 
			this.Name = "VerifySnr";
			this.Size = new System.Drawing.Size(592, 462);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

        /// <summary>
        /// The radio group always has one button checked, "No" by default, so the page is always
        /// valid.
        /// </summary>
        public override bool ValidatePage()
        {
            return true;
        }

        protected override bool initPage()
        {
            this.panelHeader.Visible = true;
            DtmMethodsBase method = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

            // The file name is relative to the context's picture folder.
            this.pictureArea.Image = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator.LoadPictureFile(arg.Context.DtmPicturePath , @"Pages\DTM-SIL-Auge.png");
            this.labelHeader.Text = arg.Dictionary.Text("tamsin_sId_120223_083302") + " " + arg.Dictionary.Text("6185", "2");
            this.sgTextBoxSnr.Label = arg.Dictionary.Text("tamsin_sId_566");
            this.labelRadio.Text = arg.Dictionary.Text("Tamsin_sId_150327_155502");
            this.radioYes.Text = arg.Dictionary.Text("1");
            this.radioNo.Text = arg.Dictionary.Text("2");

            // verifyData can be null, for example when no verification has run. The serial box
            // then stays empty.
            CsrHwExchangeSil csrData = (navigator as HwExNavigator).verifyData;
            if (csrData != null)
            {
                // A failed read leaves CurrentValue at the designer's null, so no stale or partial
                // serial number is shown.
                if (csrData.Success)
                {
                    this.sgTextBoxSnr.CurrentValue = csrData.DeviceSnr;
                }
            }

            return true;
        }

        public override bool StartAsynchronousAction()
        {
            //Abort and show last page
            if (this.radioNo.Checked) (navigator as HwExNavigator).SilAction = SilFunctions.Actions.verificationFailed;
            // "Yes" leaves SilAction as it was, and the return value is the same whichever answer
            // is chosen.
            return false;         //show next page
        }

        public override bool StartAsynchronousAction(string info)
        {
            // The comparison is exact and case-sensitive. Any other info skips the message box and
            // only returns false.
            if (info == "cancel")
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("Tamsin_sId_150326_155358"));
            }
            return false;         //show next page
        }
    }
}
