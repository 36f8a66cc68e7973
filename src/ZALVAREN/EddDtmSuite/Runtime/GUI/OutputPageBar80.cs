/*
 * Builds one page of a step-by-step setup assistant that configures a device's output signal: loop
 * current mode, output value, minimum and maximum current, error behaviour and the read-only
 * assignment of the HART values PV to QV. The constructor creates the controls. initPage labels
 * them, binds each dropdown to a device variable in arg, fills them from arg.Variables and, if the
 * device is reachable, starts an asynchronous upload. CallbackMessage then refreshes the controls
 * and releases the navigator. Value handlers write into the shared variables, redraw the preview
 * picture and set downloadRequired, which StartAsynchronousAction reads to send the changes when
 * the page is left.
 */
using System;
using System.Drawing; using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class OutputPageBar80 : AssistentPageBase
    {

        /// <summary>
        /// Every value handler except the mode list's sets this to true. StartAsynchronousAction
        /// reads it, and this class never sets it back to false.
        /// </summary>
        private bool downloadRequired = false;
        private sgDropdownListAssistent sgDropdownListMinCurrent;
        private sgDropdownListAssistent sgDropdownListMaxCurrent;
        /// <summary>
        /// Bound to the same device variable as sgDropdownListPV, so changing this list also
        /// changes what the PV list shows after a refresh.
        /// </summary>
        private sgDropdownListAssistent sgDropdownListOutputValue;
        private sgDropdownListAssistent sgDropdownListFalse;
        private sgLabel sgLabelValue;
        private sgDropdownListAssistent sgDropdownListSV;
        private sgDropdownListAssistent sgDropdownListPV;
        private sgDropdownListAssistent sgDropdownListTV;
        private sgDropdownListAssistent sgDropdownListQV;
        private PictureBox pictureBoxCurrent;
        private sgLabel sgLabelHeader;
        private sgNote sgNoteOutputInfo;
        private sgLabel sgLabelCurrentOutput;
        /// <summary>
        /// Selects the loop current mode. Its value id decides in updateControls whether the
        /// current picture or the HART assignment is shown.
        /// </summary>
        private sgDropdownListAssistent sgDropdownListOutputMode;
        /// <summary>
        /// Replaced by a new generator on every showInfo call; it holds the one that drew the
        /// current picture.
        /// </summary>
        PictureGenerator pictGen;

        internal static int marginLeft = 30;

        public OutputPageBar80()
        {
            // Must run first: every control field used below is created here.
            InitializeComponent();

            // minimumSize is inherited from the page base class; this page asks for at least 820
            // by 300 pixels.
            minimumSize = new Size(820, 300);

        }



        #region Vom Windows Form-Designer generierter Code
        /// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OutputPageBar80));
            this.sgLabelValue = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgDropdownListOutputValue = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgDropdownListMinCurrent = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgDropdownListMaxCurrent = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgDropdownListFalse = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgDropdownListSV = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgDropdownListPV = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgDropdownListTV = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgDropdownListQV = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.pictureBoxCurrent = new System.Windows.Forms.PictureBox();
            this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgNoteOutputInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgLabelCurrentOutput = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgDropdownListOutputMode = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.panelPicture.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pictureBoxCurrent);
            this.panelPicture.Controls.Add(this.sgDropdownListOutputMode);
            this.panelPicture.Controls.Add(this.sgLabelHeader);
            this.panelPicture.Controls.Add(this.sgDropdownListQV);
            this.panelPicture.Controls.Add(this.sgDropdownListTV);
            this.panelPicture.Controls.Add(this.sgDropdownListSV);
            this.panelPicture.Controls.Add(this.sgDropdownListPV);
            this.panelPicture.Controls.Add(this.sgDropdownListOutputValue);
            this.panelPicture.Controls.Add(this.sgLabelValue);
            this.panelPicture.Controls.Add(this.sgDropdownListFalse);
            this.panelPicture.Controls.Add(this.sgDropdownListMaxCurrent);
            this.panelPicture.Controls.Add(this.sgDropdownListMinCurrent);
            this.panelPicture.Controls.Add(this.sgNoteOutputInfo);
            this.panelPicture.Controls.Add(this.sgLabelCurrentOutput);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(832, 680);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelCurrentOutput, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNoteOutputInfo, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListMinCurrent, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListMaxCurrent, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListFalse, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelValue, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListOutputValue, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListPV, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListSV, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListTV, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListQV, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListOutputMode, 0);
            this.panelPicture.Controls.SetChildIndex(this.pictureBoxCurrent, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Location = new System.Drawing.Point(0, 712);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(832, 16);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(832, 32);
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
            this.vvoProgressBar1.Size = new System.Drawing.Size(832, 36);
            // 
            // sgLabelValue
            // 
            this.sgLabelValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelValue.HelpLink = null;
            this.sgLabelValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent20;
            this.sgLabelValue.Label = "Ausgangsgröße";
            this.sgLabelValue.Location = new System.Drawing.Point(8, 368);
            this.sgLabelValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelValue.MeasValueStatusSymbolInfo = "";
            this.sgLabelValue.Name = "sgLabelValue";
            this.sgLabelValue.Size = new System.Drawing.Size(520, 24);
            this.sgLabelValue.State = ZALVAREN.EddDtmSuite.sgControls.State.StateOk;
            this.sgLabelValue.TabIndex = 0;
            this.sgLabelValue.ToolTip = null;
            this.sgLabelValue.ToolTipStatus = null;
            // 
            // sgDropdownListOutputValue
            // 
            this.sgDropdownListOutputValue.CurrentValue = null;
            this.sgDropdownListOutputValue.CurrentValueId = -1;
            this.sgDropdownListOutputValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.left200;
            this.sgDropdownListOutputValue.HelpLink = null;
            this.sgDropdownListOutputValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent20;
            this.sgDropdownListOutputValue.Label = "Ausgangsgröße";
            this.sgDropdownListOutputValue.Location = new System.Drawing.Point(8, 120);
            this.sgDropdownListOutputValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListOutputValue.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListOutputValue.Name = "sgDropdownListOutputValue";
            this.sgDropdownListOutputValue.Sorted = false;
            this.sgDropdownListOutputValue.Size = new System.Drawing.Size(520, 24);
            this.sgDropdownListOutputValue.State = ZALVAREN.EddDtmSuite.sgControls.State.StateOk;
            this.sgDropdownListOutputValue.TabIndex = 9;
            this.sgDropdownListOutputValue.ToolTip = null;
            this.sgDropdownListOutputValue.ToolTipStatus = null;
            this.sgDropdownListOutputValue.ValueChanged += new System.EventHandler(this.sgDropdownListOutputValue_ValueChanged);
            // 
            // sgDropdownListMinCurrent
            // 
            this.sgDropdownListMinCurrent.CurrentValue = null;
            this.sgDropdownListMinCurrent.CurrentValueId = -1;
            this.sgDropdownListMinCurrent.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.left200;
            this.sgDropdownListMinCurrent.HelpLink = null;
            this.sgDropdownListMinCurrent.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent20;
            this.sgDropdownListMinCurrent.Label = "Min.-Strom";
            this.sgDropdownListMinCurrent.Location = new System.Drawing.Point(8, 272);
            this.sgDropdownListMinCurrent.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListMinCurrent.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListMinCurrent.Name = "sgDropdownListMinCurrent";
            this.sgDropdownListMinCurrent.Sorted = false;
            this.sgDropdownListMinCurrent.Size = new System.Drawing.Size(520, 24);
            this.sgDropdownListMinCurrent.State = ZALVAREN.EddDtmSuite.sgControls.State.StateOk;
            this.sgDropdownListMinCurrent.TabIndex = 11;
            this.sgDropdownListMinCurrent.ToolTip = null;
            this.sgDropdownListMinCurrent.ToolTipStatus = null;
            this.sgDropdownListMinCurrent.ValueChanged += new System.EventHandler(this.sgDropdownListMinCurrent_ValueChanged);
            // 
            // sgDropdownListMaxCurrent
            // 
            this.sgDropdownListMaxCurrent.CurrentValue = null;
            this.sgDropdownListMaxCurrent.CurrentValueId = -1;
            this.sgDropdownListMaxCurrent.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.left200;
            this.sgDropdownListMaxCurrent.HelpLink = null;
            this.sgDropdownListMaxCurrent.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent20;
            this.sgDropdownListMaxCurrent.Label = "Max.-Strom";
            this.sgDropdownListMaxCurrent.Location = new System.Drawing.Point(8, 304);
            this.sgDropdownListMaxCurrent.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListMaxCurrent.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListMaxCurrent.Name = "sgDropdownListMaxCurrent";
            this.sgDropdownListMaxCurrent.Sorted = false;
            this.sgDropdownListMaxCurrent.Size = new System.Drawing.Size(520, 24);
            this.sgDropdownListMaxCurrent.State = ZALVAREN.EddDtmSuite.sgControls.State.StateOk;
            this.sgDropdownListMaxCurrent.TabIndex = 12;
            this.sgDropdownListMaxCurrent.ToolTip = null;
            this.sgDropdownListMaxCurrent.ToolTipStatus = null;
            this.sgDropdownListMaxCurrent.ValueChanged += new System.EventHandler(this.sgDropdownListMaxCurrent_ValueChanged);
            // 
            // sgDropdownListFalse
            // 
            this.sgDropdownListFalse.CurrentValue = null;
            this.sgDropdownListFalse.CurrentValueId = -1;
            this.sgDropdownListFalse.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.left200;
            this.sgDropdownListFalse.HelpLink = null;
            this.sgDropdownListFalse.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent20;
            this.sgDropdownListFalse.Label = "Verhalten bei Störung";
            this.sgDropdownListFalse.Location = new System.Drawing.Point(8, 240);
            this.sgDropdownListFalse.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListFalse.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListFalse.Name = "sgDropdownListFalse";
            this.sgDropdownListFalse.Sorted = false;
            this.sgDropdownListFalse.Size = new System.Drawing.Size(520, 24);
            this.sgDropdownListFalse.State = ZALVAREN.EddDtmSuite.sgControls.State.StateOk;
            this.sgDropdownListFalse.TabIndex = 14;
            this.sgDropdownListFalse.ToolTip = null;
            this.sgDropdownListFalse.ToolTipStatus = null;
            this.sgDropdownListFalse.ValueChanged += new System.EventHandler(this.sgDropdownListFalse_ValueChanged);
            // 
            // sgDropdownListSV
            // 
            this.sgDropdownListSV.CurrentValue = null;
            this.sgDropdownListSV.CurrentValueId = -1;
            this.sgDropdownListSV.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.left200;
            this.sgDropdownListSV.HelpLink = null;
            this.sgDropdownListSV.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent40;
            this.sgDropdownListSV.Label = "Zweiter HART-Wert (SV)";
            this.sgDropdownListSV.Location = new System.Drawing.Point(8, 448);
            this.sgDropdownListSV.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListSV.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListSV.Name = "sgDropdownListSV";
            this.sgDropdownListSV.Sorted = false;
            this.sgDropdownListSV.Size = new System.Drawing.Size(520, 24);
            this.sgDropdownListSV.State = ZALVAREN.EddDtmSuite.sgControls.State.StateOk;
            this.sgDropdownListSV.TabIndex = 16;
            this.sgDropdownListSV.ToolTip = null;
            this.sgDropdownListSV.ToolTipStatus = null;
            // 
            // sgDropdownListPV
            // 
            this.sgDropdownListPV.CurrentValue = null;
            this.sgDropdownListPV.CurrentValueId = -1;
            this.sgDropdownListPV.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.left200;
            this.sgDropdownListPV.HelpLink = null;
            this.sgDropdownListPV.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent40;
            this.sgDropdownListPV.Label = "Erster HART-Wert (PV)";
            this.sgDropdownListPV.Location = new System.Drawing.Point(8, 416);
            this.sgDropdownListPV.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListPV.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListPV.Name = "sgDropdownListPV";
            this.sgDropdownListPV.Sorted = false;
            this.sgDropdownListPV.Size = new System.Drawing.Size(520, 24);
            this.sgDropdownListPV.State = ZALVAREN.EddDtmSuite.sgControls.State.StateOk;
            this.sgDropdownListPV.TabIndex = 15;
            this.sgDropdownListPV.ToolTip = null;
            this.sgDropdownListPV.ToolTipStatus = null;
            // 
            // sgDropdownListTV
            // 
            this.sgDropdownListTV.CurrentValue = null;
            this.sgDropdownListTV.CurrentValueId = -1;
            this.sgDropdownListTV.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.left200;
            this.sgDropdownListTV.HelpLink = null;
            this.sgDropdownListTV.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent40;
            this.sgDropdownListTV.Label = "Dritter HART-Wert (TV)";
            this.sgDropdownListTV.Location = new System.Drawing.Point(8, 480);
            this.sgDropdownListTV.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListTV.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListTV.Name = "sgDropdownListTV";
            this.sgDropdownListTV.Sorted = false;
            this.sgDropdownListTV.Size = new System.Drawing.Size(520, 24);
            this.sgDropdownListTV.State = ZALVAREN.EddDtmSuite.sgControls.State.StateOk;
            this.sgDropdownListTV.TabIndex = 17;
            this.sgDropdownListTV.ToolTip = null;
            this.sgDropdownListTV.ToolTipStatus = null;
            // 
            // sgDropdownListQV
            // 
            this.sgDropdownListQV.CurrentValue = null;
            this.sgDropdownListQV.CurrentValueId = -1;
            this.sgDropdownListQV.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.left200;
            this.sgDropdownListQV.HelpLink = null;
            this.sgDropdownListQV.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent40;
            this.sgDropdownListQV.Label = "Vierter HART-Wert (QV)";
            this.sgDropdownListQV.Location = new System.Drawing.Point(8, 512);
            this.sgDropdownListQV.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListQV.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListQV.Name = "sgDropdownListQV";
            this.sgDropdownListQV.Sorted = false;
            this.sgDropdownListQV.Size = new System.Drawing.Size(520, 24);
            this.sgDropdownListQV.State = ZALVAREN.EddDtmSuite.sgControls.State.StateOk;
            this.sgDropdownListQV.TabIndex = 18;
            this.sgDropdownListQV.ToolTip = null;
            this.sgDropdownListQV.ToolTipStatus = null;
            // 
            // pictureBoxCurrent
            // 
            this.pictureBoxCurrent.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxCurrent.Image")));
            this.pictureBoxCurrent.Location = new System.Drawing.Point(520, 176);
            this.pictureBoxCurrent.Name = "pictureBoxCurrent";
            this.pictureBoxCurrent.Size = new System.Drawing.Size(376, 200);
            this.pictureBoxCurrent.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxCurrent.TabIndex = 19;
            this.pictureBoxCurrent.TabStop = false;
            this.pictureBoxCurrent.DoubleClick += new System.EventHandler(this.pictureBoxCurrent_DoubleClick);
            // 
            // sgLabelHeader
            // 
            this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelHeader.HelpLink = null;
            this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgLabelHeader.Label = "Einstellung Ausgangssignal";
            this.sgLabelHeader.Location = new System.Drawing.Point(8, 48);
            this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
            this.sgLabelHeader.Name = "sgLabelHeader";
            this.sgLabelHeader.Size = new System.Drawing.Size(568, 24);
            this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.StateOk;
            this.sgLabelHeader.TabIndex = 40;
            this.sgLabelHeader.ToolTip = null;
            this.sgLabelHeader.ToolTipStatus = null;
            // 
            // sgNoteOutputInfo
            // 
            this.sgNoteOutputInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.NoError;
            this.sgNoteOutputInfo.HelpLink = null;
            this.sgNoteOutputInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent40;
            this.sgNoteOutputInfo.Label = "Die gewählte Ausgangsgröße wird gleichzeitig der HART Variable PV zugewiesen.";
            this.sgNoteOutputInfo.Location = new System.Drawing.Point(8, 152);
            this.sgNoteOutputInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteOutputInfo.MeasValueStatusSymbolInfo = "";
            this.sgNoteOutputInfo.Name = "sgNoteOutputInfo";
            this.sgNoteOutputInfo.Size = new System.Drawing.Size(568, 48);
            this.sgNoteOutputInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.StateOk;
            this.sgNoteOutputInfo.TabIndex = 41;
            this.sgNoteOutputInfo.ToolTip = null;
            this.sgNoteOutputInfo.ToolTipStatus = null;
            // 
            // sgLabelCurrentOutput
            // 
            this.sgLabelCurrentOutput.HelpLink = null;
            this.sgLabelCurrentOutput.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent20;
            this.sgLabelCurrentOutput.Label = "Stromausgang 2";
            this.sgLabelCurrentOutput.Location = new System.Drawing.Point(8, 208);
            this.sgLabelCurrentOutput.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelCurrentOutput.MeasValueStatusSymbolInfo = "";
            this.sgLabelCurrentOutput.Name = "sgLabelCurrentOutput";
            this.sgLabelCurrentOutput.Size = new System.Drawing.Size(520, 24);
            this.sgLabelCurrentOutput.State = ZALVAREN.EddDtmSuite.sgControls.State.StateOk;
            this.sgLabelCurrentOutput.TabIndex = 67;
            this.sgLabelCurrentOutput.ToolTip = null;
            this.sgLabelCurrentOutput.ToolTipStatus = null;
            // 
            // sgDropdownListOutputMode
            // 
            this.sgDropdownListOutputMode.CurrentValue = null;
            this.sgDropdownListOutputMode.CurrentValueId = -1;
            this.sgDropdownListOutputMode.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.left200;
            this.sgDropdownListOutputMode.HelpLink = null;
            this.sgDropdownListOutputMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent20;
            this.sgDropdownListOutputMode.Label = "Ausgangsmode";
            this.sgDropdownListOutputMode.Location = new System.Drawing.Point(8, 88);
            this.sgDropdownListOutputMode.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListOutputMode.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListOutputMode.Name = "sgDropdownListOutputMode";
            this.sgDropdownListOutputMode.Sorted = false;
            this.sgDropdownListOutputMode.Size = new System.Drawing.Size(520, 24);
            this.sgDropdownListOutputMode.State = ZALVAREN.EddDtmSuite.sgControls.State.StateOk;
            this.sgDropdownListOutputMode.TabIndex = 68;
            this.sgDropdownListOutputMode.ToolTip = null;
            this.sgDropdownListOutputMode.ToolTipStatus = null;
            this.sgDropdownListOutputMode.ValueChanged += new System.EventHandler(this.sgDropdownListOutputMode_ValueChanged);
            // 
            // OutputPageBar80
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Name = "OutputPageBar80";
            this.Size = new System.Drawing.Size(832, 728);
            this.Resize += new System.EventHandler(this.OutputPageBar80_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        #region public methods and properties

        /// <summary>
        /// Called from GuiSetupAssistant when leaving page forwards.
        /// </summary>
        public override bool ValidatePage()
        {
            // Forward navigation is never refused. Clearing BlockStepForward here also releases
            // the lock set in initPage if the upload answer has not arrived yet.
            navigator.BlockStepForward = false;
            return true;
        }

        /// <summary>
        /// Aufruf nach erstem Anzeigen der Control
        /// </summary>
        protected override bool initPage()
        {

            // Fixed header text. Unlike the labels below, it is not taken from the dictionary.
            labelHeader.Text = "Quick Setup VEGAFLEX 80 (Einstellung Ausgangssignal)";
            panelHeader.Visible = true;
            panelHeader.BackColor  = SystemColors.Control;
            panelEdit.Visible = false;
            // Panel zusammen
            panelPicture.Dock = DockStyle.Fill;
            panelPicture.BackColor = Color.White;
            // With panelEdit hidden and at zero height, the filled panelPicture gets the whole
            // page below the header.
            panelEdit.Height = 0;  


            // The navigator is cast to SetupAssiNavigatorBar80 three times. Any other navigator
            // type makes this line throw InvalidCastException.
            InitProgressInfo(((SetupAssiNavigatorBar80)navigator).MaxStep, ((SetupAssiNavigatorBar80)navigator).CurrentStep, ((SetupAssiNavigatorBar80)navigator).CurrentPageInfo);
            showProgressStep();

            // Set on the shared arg before the Initialize calls below bind the lists to it.
            arg.AssistantMode = true;
            // main header
            sgLabelHeader.Label = arg.Dictionary.Text("dev1_sId_120105_145001");
            // The designer's fixed German labels are replaced here by dictionary texts, so the
            // labels follow the language of arg.Dictionary.
            sgDropdownListOutputMode.Label = arg.Dictionary.Text("dev1_sId_120105_145107");
            sgDropdownListOutputValue.Label = arg.Dictionary.Text("dev1_sId_120105_145203");
            // A colon is appended because this label heads the current settings below it rather
            // than labelling a value.
            sgLabelCurrentOutput.Label = arg.Dictionary.Text("3502") + ":";
            sgDropdownListMinCurrent.Label = arg.Dictionary.Text("3571");
            sgDropdownListMaxCurrent.Label = arg.Dictionary.Text("3574");
            sgDropdownListFalse.Label = arg.Dictionary.Text("3562");
            // Uses the same key as the output value list, so the label shown in mode 0 reads like
            // that list's caption.
            sgLabelValue.Label = arg.Dictionary.Text("dev1_sId_120105_145203");
            // HART Values
            sgDropdownListPV.Label = arg.Dictionary.Text("6112");
            sgDropdownListSV.Label = arg.Dictionary.Text("6113");
            sgDropdownListTV.Label = arg.Dictionary.Text("6114");
            sgDropdownListQV.Label = arg.Dictionary.Text("6115");


            // The HART assignment lists start disabled and stay read-only on this page;
            // updateControls disables them again after every refresh.
            sgDropdownListPV.Enabled = false;
            sgDropdownListSV.Enabled = false;
            sgDropdownListTV.Enabled = false;
            sgDropdownListQV.Enabled = false;


            // The value label takes the row of the "current output" label, because updateControls
            // shows exactly one of the two depending on the loop current mode. The PV to QV lists
            // then stack below it, each one control height plus 8 pixels lower, e.g. PV at value
            // top + 24 + 8.
            sgLabelValue.Top = sgLabelCurrentOutput.Top;
            sgDropdownListPV.Top = sgLabelValue.Top + sgLabelValue.Height + 8;
            sgDropdownListSV.Top = sgDropdownListPV.Top + sgDropdownListPV.Height + 8;
            sgDropdownListTV.Top = sgDropdownListSV.Top + sgDropdownListSV.Height + 8;
            sgDropdownListQV.Top = sgDropdownListTV.Top + sgDropdownListTV.Height + 8;

            // Control Initialiieren
            sgDropdownListOutputMode.Initialize("LoopCurrentMode", arg);
            // The output value list and the PV list are bound to the same device variable, so
            // choosing an output value also sets PV, as the note text on this page states.
            sgDropdownListOutputValue.Initialize("HartDynamicVariableChannel_DeviceVariableCodeForPV", arg);
            // Each Initialize binds a list to one named variable. updateControls needs these
            // bindings to exist, so they come before it.
            sgDropdownListMinCurrent.Initialize("MainCurrentOutput_Configuration_MinCurrent", arg);
            sgDropdownListMaxCurrent.Initialize("MainCurrentOutput_Configuration_MaxCurrent", arg);
            sgDropdownListFalse.Initialize("MainCurrentOutput_Configuration_ErrorCurrentType", arg);
            sgDropdownListPV.Initialize("HartDynamicVariableChannel_DeviceVariableCodeForPV", arg);
            sgDropdownListSV.Initialize("HartDynamicVariableChannel_DeviceVariableCodeForSV", arg);
            sgDropdownListTV.Initialize("HartDynamicVariableChannel_DeviceVariableCodeForTV", arg);
            sgDropdownListQV.Initialize("HartDynamicVariableChannel_DeviceVariableCodeForQV", arg);

            // The controls are first filled from the values already held in arg.Variables, so the
            // page shows something before the device upload answers.
            updateControls();
            // Runs after updateControls so the first picture is drawn from the same values the
            // lists show.
            showInfo();

            if (arg.Context.CommunicationPossible)
            {
                // Cast to P3Functions here, while updateControls casts the same namespace lookup
                // to P3BarFunctions; the returned object must satisfy both casts.
                P3Functions functionLib = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

                // Upload non sync Parameters 
                string ret = "";
                // nsynlist is one comma-separated string of variable names and no separator is
                // allowed around the names.
                string nsynlist = "";
                // GradientType and AdditionalElectronicsType are read too, although no list on
                // this page is bound to them.
                nsynlist += "MainCurrentOutput_Configuration_GradientType,MainCurrentOutput_Configuration_MinCurrent,MainCurrentOutput_Configuration_MaxCurrent,MainCurrentOutput_Configuration_ErrorCurrentType,LoopCurrentMode";
                nsynlist += ",HartDynamicVariableChannel_DeviceVariableCodeForPV,HartDynamicVariableChannel_DeviceVariableCodeForSV"
                    + ",HartDynamicVariableChannel_DeviceVariableCodeForTV,HartDynamicVariableChannel_DeviceVariableCodeForQV,DeviceConfig_AdditionalElectronicsType";
                // The page's parameter list is filtered through ParameterListForPage; an empty
                // result means nothing needs to be read, and no upload is started.
                nsynlist = functionLib.ParameterListForPage(nsynlist, arg.Variables, arg.ParameterList, true);

                if (nsynlist != "")
                {
                    // no step back on next upload
                    navigator.BlockStepForward = true;
                    // Both directions stay blocked until CallbackMessage receives the upload
                    // result and clears them.
                    navigator.BlockStepBack = true;
                    // Called after every change to the navigator block flags, here and in the
                    // callback and download paths.
                    onDataChanged();
                    // The upload finishes asynchronously; its result comes back through
                    // CallbackMessage.
                    base.onAction("UploadNonSync", nsynlist, ref ret);
                }
            }

            return true;
        }

 

        /// <summary>
        /// Receives the results of jobs started through onAction, both the upload from initPage and
        /// the download from StartAsynchronousAction. The return value is "1" in every case.
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
        {
            #region Callback from file transfer

            // Only CommServiceResult messages are handled here; any other message is ignored and
            // still answered with "1".
            if ((messageData != null) && (messageData is CommServiceResult))
            {
                // Cannot be null here, because the is check above already confirmed the type.
                CommServiceResult resData = messageData as CommServiceResult;
                // upload
                if ((resData.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString()) ||
                    (resData.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString()))
                {
                    // After a successful upload the controls and the picture are rebuilt from the
                    // newly read values. A failed upload only shows a message box and leaves the
                    // old values in place.
                    if (resData.Success == 1)
                    {
                        // Alle Controls Initialisieren
                        updateControls();
                        // The picture is redrawn from the freshly read values together with the
                        // lists.
                        showInfo();
                    }
                    else
                    {
                        // A failed upload shows a message box with a dictionary text and changes
                        // no control.
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev2_sId_248"));
                    }
                    // Both flags are released whether or not the upload succeeded, so the user can
                    // always move on after a failed read.
                    navigator.BlockStepForward = false;
                    navigator.BlockStepBack = false;
                    onDataChanged();
                }
                // download
                if (resData.JobType == CommJob.JobTypes.downloadGui.ToString())
                {
                    if (resData.Success == 1)
                    {
                        // Only a successful StoreReboot job reports the asynchronous action as
                        // finished. On failure onAsyncActionFinished is not called.
                        onAsyncActionFinished(true);
                    }
                    else
                    {
                        // Same dictionary text as for a failed upload, so the message does not say
                        // which direction failed.
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("dev2_sId_248"));
                    }
                }
            }

            #endregion

            return "1";

        }

        /// <summary>
        /// Called when the page is left. It returns true only when a download was started and
        /// onAction set ret to "1".
        /// </summary>
        public override bool StartAsynchronousAction()
        {

            string ret = "";

            #region download

            // A download starts only after one of the value handlers has set downloadRequired and
            // while communication is possible. Otherwise ret stays "" and the method returns
            // false.
            if ((downloadRequired == true) && (arg.Context.CommunicationPossible == true))
            {
                // No step back on while running ...
                navigator.BlockStepBack = true;
                onDataChanged();

                // The request is passed to onAction as a serialized string, not as an object.
                DownloadRequestInfo dri = new DownloadRequestInfo();
                // Only the changed parameters are sent (DownloadAll = false), taken from a
                // serialized snapshot of the current instance data.
                dri.InstanceDataXml = arg.Variables.Serialize();
                dri.DownloadAll = false;
                // Non-synchronized, matching the upload started in initPage.
                dri.SynchronizedMode = false;

                base.onAction("Download", dri.Serialize(), ref ret);

            }

            #endregion

            // If the download condition failed, ret is still "" and the result is false, so no
            // action is waited for.
            return ret == "1";
        }
        #endregion

        #region Variables Initialization
        /// <summary>
        ///  Aktualisiert alle Dropdownlisten und Checkboxen
        /// </summary>
        private void updateControls()
        {
            // Lookup the current value of the variables and update the controls

            // update the init strings
            sgDropdownListOutputMode.UpdateValue();
            // Each UpdateValue reloads its list from the bound variable. After any handler's
            // OnValueChanged, this is how the other lists pick up shared values.
            sgDropdownListOutputValue.UpdateValue();
            sgDropdownListMinCurrent.UpdateValue();
            sgDropdownListMaxCurrent.UpdateValue();
            sgDropdownListFalse.UpdateValue();
            sgDropdownListPV.UpdateValue();
            sgDropdownListSV.UpdateValue();
            sgDropdownListTV.UpdateValue();
            sgDropdownListQV.UpdateValue();

            // The output mode list is disabled again on every refresh; only a double click on the
            // current picture enables it. A refresh after a mode change therefore locks it again.
            sgDropdownListOutputMode.Enabled = false;
            sgDropdownListPV.Enabled = false;
            sgDropdownListSV.Enabled = false;
            sgDropdownListTV.Enabled = false;
            sgDropdownListQV.Enabled = false;

            // Mode id 0 shows the HART variable assignment instead of the current output picture.
            // Any other id shows the current picture and hides PV to QV.
            if(sgDropdownListOutputMode.CurrentValueId == 0)
            {
                // In mode 0 the note always gets this text. A note hidden earlier by the other
                // branch is not shown again.
                sgNoteOutputInfo.Label = arg.Dictionary.Text("dev1_sId_120116_162131");
                sgLabelCurrentOutput.Visible = false;
                sgLabelValue.Visible = true;
                pictureBoxCurrent.Visible = false;
                sgDropdownListPV.Visible = true;
                sgDropdownListSV.Visible = true;
                sgDropdownListTV.Visible = true;
                sgDropdownListQV.Visible = true;
            }
            else
            {
                // The function library is looked up again on every refresh instead of being kept
                // in a field.
                P3BarFunctions functionLib = (P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                // HartVisible decides only whether the note is shown with its text. The picture
                // and current label are shown either way.
                if (functionLib.HartVisible(arg) == true)
                {
                    sgNoteOutputInfo.Label = arg.Dictionary.Text("dev1_sId_120109_100127");
                }
                else
                {
                    // Once the note is hidden it is never made visible again on this page, not
                    // even when the mode returns to 0.
                    sgNoteOutputInfo.Visible = false;
                }
                // The current picture and the current output label take over the row that
                // sgLabelValue and the PV to QV lists use in mode 0.
                pictureBoxCurrent.Visible = true;
                sgLabelCurrentOutput.Visible = true;
                sgLabelValue.Visible = false;
                sgDropdownListPV.Visible = false;
                sgDropdownListSV.Visible = false;
                sgDropdownListTV.Visible = false;
                sgDropdownListQV.Visible = false;
            }

        }

        /// <summary>
        /// Redraws the current preview and needs arg.Context, viewSettings and arg.Variables to be
        /// ready, so it is first called from initPage and not from the constructor.
        /// </summary>
        void showInfo()
        {
            // Bild Generator f. Current
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorStromBarP3");
            // The picture is drawn from arg.Variables, so showInfo must run after a value changes
            // for the preview to follow the selection.
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
            // The image is built from the values at the time of this call; a value changed later
            // needs another showInfo.
            pictureBoxCurrent.Image = pictGen.GetPicture("");

        }
        #endregion

        #region EventHandler
        private void sgDropdownListOutputMode_ValueChanged(object sender, System.EventArgs e)
        {
            // OnValueChanged is called before updateControls, so the refresh reads the newly
            // selected mode.
            sgDropdownListOutputMode.OnValueChanged();
            // Every handler sets downloadRequired, so StartAsynchronousAction writes the changes
            // back when the page is left. Nothing resets the flag afterwards.
            downloadRequired = true;
            updateControls();
            showInfo();
        }

        /// <summary>
        /// Handles the same three steps as the other value handlers: store the value, mark a
        /// download, redraw.
        /// </summary>
        private void sgDropdownListMinCurrent_ValueChanged(object sender, System.EventArgs e)
        {
            sgDropdownListMinCurrent.OnValueChanged();
            // Min and max current only change the preview picture, not which controls are visible,
            // so updateControls is not called here.
            downloadRequired = true;
            showInfo();
        }

        /// <summary>
        /// Same as the minimum current handler: only the picture depends on this value.
        /// </summary>
        private void sgDropdownListMaxCurrent_ValueChanged(object sender, System.EventArgs e)
        {
            sgDropdownListMaxCurrent.OnValueChanged();
            downloadRequired = true;
            showInfo();
        }

        /// <summary>
        /// This is the only place the mode list is enabled; updateControls disables it again.
        /// </summary>
        private void pictureBoxCurrent_DoubleClick(object sender, System.EventArgs e)
        {
            // The mode list becomes editable only through this double click; it stays enabled
            // until the next updateControls.
            sgDropdownListOutputMode.Enabled = true;
        }

        #endregion

        /// <summary>
        /// Like min and max current, the error behaviour changes only the preview, so no full
        /// refresh is made.
        /// </summary>
        private void sgDropdownListFalse_ValueChanged(object sender, System.EventArgs e)
        {
            sgDropdownListFalse.OnValueChanged();
            downloadRequired = true;
            showInfo();
        }

        /// <summary>
        /// A change here is written to the shared PV variable, so the download includes it even
        /// though the PV list itself stays disabled.
        /// </summary>
        private void sgDropdownListOutputValue_ValueChanged(object sender, System.EventArgs e)
        {
            // The output value shares its variable with the PV list, so a full refresh is needed
            // to update PV and the visible controls.
            sgDropdownListOutputValue.OnValueChanged();
            downloadRequired = true;
            updateControls();
            showInfo();
        }

        /// <summary>
        /// The progress step is redrawn for the new size; initPage draws it the first time after
        /// InitProgressInfo.
        /// </summary>
        private void OutputPageBar80_Resize(object sender, System.EventArgs e)
        {
            showProgressStep();
        }



    }
}
