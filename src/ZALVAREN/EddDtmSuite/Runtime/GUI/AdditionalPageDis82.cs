/*
 * Offers the last wizard page of a quick setup, built as a Windows Forms control on
 * AssistentPageBase, with three optional actions: back up the device parameters, generate a device
 * documentation PDF with a user comment, and lock operation with a PIN. Each action's handler
 * blocks wizard navigation and starts a host action through onAction. It records what must happen
 * next in the fields addFunction, keyPin or exportDocumentPath. CallbackMessage later receives
 * CommServiceResult objects, picks a branch by JobType, does the pending work and releases or
 * keeps the navigation blocks. initPage must run before any of this, because it reads step data
 * from the navigator as SetupAssiNavigatorDis82 and loads every visible text from arg.Dictionary.
 */
#region Usings

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.LocalTimeEvents;
using ZALVAREN.EddDtmSuite.Runtime.PictureGeneration;

using ZALVAREN.Documentation.Contracts.Enums;
using ZALVAREN.EddDtmSuite.sgControls;

#endregion // Usings

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    #region AdditionalPageDis82 (Class)


    /// <summary>
    /// The button handlers and CallbackMessage share state only through addFunction, keyPin and
    /// exportDocumentPath. The navigator's Block flags are set and cleared on both sides, and each
    /// change is followed by onDataChanged.
    /// </summary>
    public class AdditionalPageDis82 : AssistentPageBase
    {
        #region AdditionalPageDis82 (Constructor)
        public AdditionalPageDis82()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Smallest size the page is laid out for.
            minimumSize = new Size(500, 300);
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Components owned by the designer container are disposed only on an explicit Dispose, not
        /// during finalization. The base class then disposes the controls themselves.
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

        #region Windows Form-Designer
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Total step count read from the navigator in initPage and passed on to InitProgressInfo.
        /// </summary>
        private int maxSteps = 0;
        internal static int marginLeft = 30;

        #region InitializeComponent
        /// <summary>
        /// Designer layout. Every control goes into the inherited panelPicture. Each
        /// SetChildIndex(x, 0) moves a control to the front of the z-order, so the last one set,
        /// pinInput1, ends up on top and its overlay covers the other controls when made visible.
        /// The German texts assigned here are placeholders that initPage replaces.
        /// </summary>
        private void InitializeComponent()
        {
            this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgButtonPin = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.sgButtonParam = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.sgButtonDoku = new ZALVAREN.EddDtmSuite.sgControls.sgButton();
            this.sgNotePin = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgNoteParam = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgNoteDoku = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.saveFile = new System.Windows.Forms.SaveFileDialog();
            this.sgLabelPin = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgLabelParam = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgLabelDoku = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.pinInput1 = new GuiBase.PinInput();
            this.lblComment = new System.Windows.Forms.Label();
            this.rtBoxComment = new System.Windows.Forms.RichTextBox();
            this.panelPicture.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.pinInput1);
            this.panelPicture.Controls.Add(this.lblComment);
            this.panelPicture.Controls.Add(this.rtBoxComment);
            this.panelPicture.Controls.Add(this.sgLabelDoku);
            this.panelPicture.Controls.Add(this.sgLabelParam);
            this.panelPicture.Controls.Add(this.sgLabelPin);
            this.panelPicture.Controls.Add(this.sgNoteDoku);
            this.panelPicture.Controls.Add(this.sgNoteParam);
            this.panelPicture.Controls.Add(this.sgNotePin);
            this.panelPicture.Controls.Add(this.sgButtonDoku);
            this.panelPicture.Controls.Add(this.sgButtonParam);
            this.panelPicture.Controls.Add(this.sgButtonPin);
            this.panelPicture.Controls.Add(this.sgLabelHeader);
            this.panelPicture.Size = new System.Drawing.Size(800, 514);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgButtonPin, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgButtonParam, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgButtonDoku, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNotePin, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNoteParam, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNoteDoku, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelPin, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelParam, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelDoku, 0);
            this.panelPicture.Controls.SetChildIndex(this.rtBoxComment, 0);
            this.panelPicture.Controls.SetChildIndex(this.lblComment, 0);
            this.panelPicture.Controls.SetChildIndex(this.pinInput1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Location = new System.Drawing.Point(0, 546);
            this.panelEdit.Size = new System.Drawing.Size(800, 22);
            // 
            // panelHeader
            // 
            this.panelHeader.Size = new System.Drawing.Size(800, 32);
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Size = new System.Drawing.Size(800, 36);
            // 
            // sgLabelHeader
            // 
            this.sgLabelHeader.BlockNo = null;
            this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelHeader.HelpLink = null;
            this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgLabelHeader.Label = "Zusätzliche Einstellungen";
            this.sgLabelHeader.Location = new System.Drawing.Point(8, 48);
            this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
            this.sgLabelHeader.Name = "sgLabelHeader";
            this.sgLabelHeader.Size = new System.Drawing.Size(688, 24);
            this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgLabelHeader.TabIndex = 56;
            this.sgLabelHeader.ToolTip = null;
            this.sgLabelHeader.ToolTipStatus = null;
            // 
            // sgButtonPin
            // 
            this.sgButtonPin.BlockNo = null;
            this.sgButtonPin.ButtonText = "Jetzt sperren";
            this.sgButtonPin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgButtonPin.HelpLink = null;
            this.sgButtonPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Low;
            this.sgButtonPin.Label = "Bedienung nach der Eingabe mit PIN sperren?";
            this.sgButtonPin.Location = new System.Drawing.Point(264, 410);
            this.sgButtonPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgButtonPin.MeasValueStatusSymbolInfo = "";
            this.sgButtonPin.Name = "sgButtonPin";
            this.sgButtonPin.Size = new System.Drawing.Size(544, 24);
            this.sgButtonPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgButtonPin.TabIndex = 58;
            this.sgButtonPin.ToolTip = null;
            this.sgButtonPin.ToolTipStatus = null;
            this.sgButtonPin.Click += new System.EventHandler(this.sgButtonPin_Click);
            // 
            // sgButtonParam
            // 
            this.sgButtonParam.BlockNo = null;
            this.sgButtonParam.ButtonText = "Jetzt durchführen";
            this.sgButtonParam.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgButtonParam.HelpLink = null;
            this.sgButtonParam.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Low;
            this.sgButtonParam.Label = "";
            this.sgButtonParam.Location = new System.Drawing.Point(264, 80);
            this.sgButtonParam.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgButtonParam.MeasValueStatusSymbolInfo = "";
            this.sgButtonParam.Name = "sgButtonParam";
            this.sgButtonParam.Size = new System.Drawing.Size(544, 24);
            this.sgButtonParam.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgButtonParam.TabIndex = 59;
            this.sgButtonParam.ToolTip = null;
            this.sgButtonParam.ToolTipStatus = null;
            this.sgButtonParam.Click += new System.EventHandler(this.sgButtonParam_Click);
            // 
            // sgButtonDoku
            // 
            this.sgButtonDoku.BlockNo = null;
            this.sgButtonDoku.ButtonText = "Jetzt durchführen";
            this.sgButtonDoku.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgButtonDoku.HelpLink = null;
            this.sgButtonDoku.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Low;
            this.sgButtonDoku.Label = "";
            this.sgButtonDoku.Location = new System.Drawing.Point(264, 196);
            this.sgButtonDoku.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgButtonDoku.MeasValueStatusSymbolInfo = "";
            this.sgButtonDoku.Name = "sgButtonDoku";
            this.sgButtonDoku.Size = new System.Drawing.Size(544, 24);
            this.sgButtonDoku.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgButtonDoku.TabIndex = 60;
            this.sgButtonDoku.ToolTip = null;
            this.sgButtonDoku.ToolTipStatus = null;
            this.sgButtonDoku.Click += new System.EventHandler(this.sgButtonDoku_Click);
            // 
            // sgNotePin
            // 
            this.sgNotePin.BlockNo = null;
            this.sgNotePin.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNotePin.HelpLink = null;
            this.sgNotePin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
            this.sgNotePin.Label = "Text noch zu definieren";
            this.sgNotePin.Location = new System.Drawing.Point(8, 450);
            this.sgNotePin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNotePin.MeasValueStatusSymbolInfo = "";
            this.sgNotePin.Name = "sgNotePin";
            this.sgNotePin.Size = new System.Drawing.Size(784, 64);
            this.sgNotePin.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgNotePin.TabIndex = 62;
            this.sgNotePin.ToolTip = null;
            this.sgNotePin.ToolTipStatus = null;
            // 
            // sgNoteParam
            // 
            this.sgNoteParam.BlockNo = null;
            this.sgNoteParam.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteParam.HelpLink = null;
            this.sgNoteParam.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
            this.sgNoteParam.Label = "Text noch zu definieren";
            this.sgNoteParam.Location = new System.Drawing.Point(8, 120);
            this.sgNoteParam.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteParam.MeasValueStatusSymbolInfo = "";
            this.sgNoteParam.Name = "sgNoteParam";
            this.sgNoteParam.Size = new System.Drawing.Size(784, 64);
            this.sgNoteParam.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgNoteParam.TabIndex = 63;
            this.sgNoteParam.ToolTip = null;
            this.sgNoteParam.ToolTipStatus = null;
            // 
            // sgNoteDoku
            // 
            this.sgNoteDoku.BlockNo = null;
            this.sgNoteDoku.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteDoku.HelpLink = null;
            this.sgNoteDoku.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
            this.sgNoteDoku.Label = "Text noch zu definieren";
            this.sgNoteDoku.Location = new System.Drawing.Point(8, 331);
            this.sgNoteDoku.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteDoku.MeasValueStatusSymbolInfo = "";
            this.sgNoteDoku.Name = "sgNoteDoku";
            this.sgNoteDoku.Size = new System.Drawing.Size(784, 64);
            this.sgNoteDoku.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgNoteDoku.TabIndex = 64;
            this.sgNoteDoku.ToolTip = null;
            this.sgNoteDoku.ToolTipStatus = null;
            // 
            // saveFile
            // 
            this.saveFile.OverwritePrompt = false;
            // 
            // sgLabelPin
            // 
            this.sgLabelPin.BlockNo = null;
            this.sgLabelPin.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelPin.HelpLink = null;
            this.sgLabelPin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Low;
            this.sgLabelPin.Label = "Bedienung nach der Eingabe mit PIN sperren";
            this.sgLabelPin.Location = new System.Drawing.Point(16, 410);
            this.sgLabelPin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelPin.MeasValueStatusSymbolInfo = "";
            this.sgLabelPin.Name = "sgLabelPin";
            this.sgLabelPin.Size = new System.Drawing.Size(512, 24);
            this.sgLabelPin.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgLabelPin.TabIndex = 66;
            this.sgLabelPin.ToolTip = null;
            this.sgLabelPin.ToolTipStatus = null;
            // 
            // sgLabelParam
            // 
            this.sgLabelParam.BlockNo = null;
            this.sgLabelParam.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelParam.HelpLink = null;
            this.sgLabelParam.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Low;
            this.sgLabelParam.Label = "Sicherung der Geräteparametrierung erstellen?";
            this.sgLabelParam.Location = new System.Drawing.Point(16, 80);
            this.sgLabelParam.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelParam.MeasValueStatusSymbolInfo = "";
            this.sgLabelParam.Name = "sgLabelParam";
            this.sgLabelParam.Size = new System.Drawing.Size(512, 24);
            this.sgLabelParam.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgLabelParam.TabIndex = 67;
            this.sgLabelParam.ToolTip = null;
            this.sgLabelParam.ToolTipStatus = null;
            // 
            // sgLabelDoku
            // 
            this.sgLabelDoku.BlockNo = null;
            this.sgLabelDoku.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelDoku.HelpLink = null;
            this.sgLabelDoku.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Low;
            this.sgLabelDoku.Label = "Gerätedokumentation erstellen?";
            this.sgLabelDoku.Location = new System.Drawing.Point(16, 196);
            this.sgLabelDoku.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelDoku.MeasValueStatusSymbolInfo = "";
            this.sgLabelDoku.Name = "sgLabelDoku";
            this.sgLabelDoku.Size = new System.Drawing.Size(512, 24);
            this.sgLabelDoku.State = ZALVAREN.EddDtmSuite.sgControls.State.Default;
            this.sgLabelDoku.TabIndex = 68;
            this.sgLabelDoku.ToolTip = null;
            this.sgLabelDoku.ToolTipStatus = null;
            // 
            // pinInput1
            // 
            this.pinInput1.Location = new System.Drawing.Point(176, 152);
            this.pinInput1.Name = "pinInput1";
            this.pinInput1.Size = new System.Drawing.Size(376, 224);
            this.pinInput1.TabIndex = 72;
            this.pinInput1.Visible = false;
            this.pinInput1.PinInputAction += new GuiBase.PinInput.PinInputActionDelegate(this.pinInput1_PinInputAction);
            this.pinInput1.PinInputCancel += new GuiBase.PinInput.PinInputCancelDelegate(this.pinInput1_PinInputCancel);
            // 
            // lblComment
            // 
            this.lblComment.AutoSize = true;
            this.lblComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblComment.Location = new System.Drawing.Point(87, 224);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(164, 13);
            this.lblComment.TabIndex = 74;
            this.lblComment.Text = "kommentar für die dokumentation";
            // 
            // rtBoxComment
            // 
            this.rtBoxComment.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.rtBoxComment.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rtBoxComment.Location = new System.Drawing.Point(112, 248);
            this.rtBoxComment.MaxLength = 250;
            this.rtBoxComment.Name = "rtBoxComment";
            this.rtBoxComment.Size = new System.Drawing.Size(593, 71);
            this.rtBoxComment.TabIndex = 73;
            this.rtBoxComment.Text = "";
            this.rtBoxComment.TextChanged += new System.EventHandler(this.rtBoxComment_TextChanged);
            // 
            // AdditionalPageDis82
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Name = "AdditionalPageDis82";
            this.Size = new System.Drawing.Size(800, 568);
            this.Resize += new System.EventHandler(this.AdditionalPage_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelPicture.PerformLayout();
            this.panelHeader.ResumeLayout(false);
            this.panelHeader.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelHeader;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNotePin;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteParam;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteDoku;
        private ZALVAREN.EddDtmSuite.sgControls.sgButton sgButtonParam;
        private ZALVAREN.EddDtmSuite.sgControls.sgButton sgButtonDoku;
        private ZALVAREN.EddDtmSuite.sgControls.sgButton sgButtonPin;
        private SaveFileDialog saveFile;
        /// <summary>
        /// Follow-up for the next successful uploadGui result: "saveParam", "docu", or empty for no
        /// extra work. It is written by sgButtonParam_Click, sgButtonDoku_Click and the
        /// deviceDetails branch of CallbackMessage.
        /// </summary>
        private string addFunction = "";
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelParam;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelPin;
        /// <summary>
        /// Target path of the documentation PDF. sgButtonDoku_Click sets it and the docu branch of
        /// CallbackMessage passes it to the viewer.
        /// </summary>
        private string exportDocumentPath = "";
        /// <summary>
        /// PIN from the overlay. It is held here because it is written to key storage only in the
        /// lockingDis82 success branch.
        /// </summary>
        private string keyPin = "";
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelDoku;
        /// <summary>
        /// Hidden overlay for PIN entry. sgButtonPin_Click shows it, and its two events decide what
        /// happens to navigation.
        /// </summary>
        private GuiBase.PinInput pinInput1;
        private Label lblComment;
        private RichTextBox rtBoxComment;
        #endregion

        #region ValidatePage
        public override bool ValidatePage()
        {
            // Sends the current variables as offline data and always returns true, so this page
            // never stops the wizard from moving on.
            navigator.BlockStepForward = false;
            string result = "";
            // The host's answer in result is not checked, so a failed SetOfflineData does not stop
            // navigation.
            this.onAction("SetOfflineData", arg.Variables.Serialize(), ref result);

            return true;
        }
        #endregion

        #region Overrides of AssistentPageBase

        #region initPage
        /// <summary>
        /// Sets up the inherited panels: header visible, edit panel hidden and collapsed to height
        /// 0, and picture panel docked to fill the page. It then sets up the progress display and
        /// the localized texts, and always returns true.
        /// </summary>
        protected override bool initPage()
        {


            labelHeader.Text = "Quick Setup VEGADIS 82 (Zusätzliche Einstellungen)";
            panelHeader.Visible = true;
            panelHeader.BackColor = System.Drawing.SystemColors.Control;
            panelEdit.Visible = false;
            panelPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            panelPicture.BackColor = Color.White;
            panelEdit.Height = 0;
            // This page requires a SetupAssiNavigatorDis82. With any other navigator the cast
            // gives null and reading MaxStep throws.
            maxSteps = ((navigator) as SetupAssiNavigatorDis82).MaxStep;
            // CurrentStep and CurrentPageInfo come from the same navigator. showProgressStep draws
            // from this data and runs again on every resize.
            InitProgressInfo(maxSteps, ((navigator) as SetupAssiNavigatorDis82).CurrentStep, ((navigator) as SetupAssiNavigatorDis82).CurrentPageInfo);
            showProgressStep();

            // Texts are looked up by key. The PIN button and sgLabelPin share one key, and so do
            // the documentation button and sgLabelDoku. The parameter button's label uses a key
            // different from sgLabelParam.
            sgLabelHeader.Label = arg.Dictionary.Text("devA_sId_120206_104303");

            sgButtonPin.Label = arg.Dictionary.Text("devA_sId_120206_104115");
            sgButtonPin.ButtonText = arg.Dictionary.Text("devA_sId_120224_113157");
            sgNotePin.Label = arg.Dictionary.Text("devA_sId_120217_162523");

            sgButtonParam.Label = arg.Dictionary.Text("devB_sId_190709_160002");
            sgButtonParam.ButtonText = arg.Dictionary.Text("devA_sId_120116_144207");
            sgNoteParam.Label = arg.Dictionary.Text("devA_sId_120217_163053");

            sgButtonDoku.Label = arg.Dictionary.Text("devA_sId_120206_104452");
            sgButtonDoku.ButtonText = arg.Dictionary.Text("devA_sId_120116_144207");
            sgNoteDoku.Label = arg.Dictionary.Text("devA_sId_140307_102530");

            sgLabelPin.Label = arg.Dictionary.Text("devA_sId_120206_104115");
            sgLabelParam.Label = arg.Dictionary.Text("devA_sId_120206_104351");
            sgLabelDoku.Label = arg.Dictionary.Text("devA_sId_120206_104452");
            lblComment.Text = arg.Dictionary.Text("devD_sId_210326_125917");  

            return true;
        }
        #endregion

        #region CallbackMessage
        /// <summary>
        /// The three JobType checks are separate if blocks. Because each compares against a
        /// different enum name, a result enters at most one of them.
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
        {
            #region Message - CommServiceResult
            // Dispatch depends only on the type of messageData; messageType is not read, and the
            // method always returns "1".
            if (messageData is CommServiceResult)
            {
                CommServiceResult result = messageData as CommServiceResult;

                // A successful upload result runs the pending saveParam or docu
                // work and then releases all navigation blocks, even when addFunction is empty.
                if (result.JobType == CommJob.JobTypes.uploadGui.ToString())
                {
                    // A Success value of 1 means the job succeeded; any other value takes the
                    // failure branch.
                    if (result.Success == 1)
                    {
                        // Backup path: prepares the variables for printing, stamps ExportTime and
                        // BackupSource, and lets ExportFileForBackup write the backup for
                        // backupDateTime.
                        if (addFunction == "saveParam")
                        {
                            // Without private dialogs the message keyed "26" is shown and the
                            // method returns at once, before the navigation flags at the end of
                            // the success branch are reset.
                            if (!arg.Context.PrivateDialogEnabled)
                            {
                                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
                                return "1";
                            }
                            DateTime recordDateTime = DateTime.Now;
                            string serialNumber = arg.Variables.GetVariable("Serialnumber").ValueStr;
                            string serviceRecordPath = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
                            // Built from local time as <serial>_Backup_yyyy-MM-dd_HH-mm-ss, with
                            // no extension added here. The same instant goes into ExportTime
                            // below, but converted to UTC.
                            string backupFileName = serialNumber
                                                    + "_Backup_" + recordDateTime.Year.ToString("0000")
                                                    + "-" + recordDateTime.Month.ToString("00")
                                                    + "-" + recordDateTime.Day.ToString("00")
                                                    + "_" + recordDateTime.Hour.ToString("00")
                                                    + "-" + recordDateTime.Minute.ToString("00")
                                                    + "-" + recordDateTime.Second.ToString("00");
                            string filePathForBackupFile = System.IO.Path.Combine(serviceRecordPath, backupFileName);
                            DateTime backupDateTime = recordDateTime;
                            string result2 = "";
                            // The host fills result2 with the child list, and PrintPreparation
                            // receives it as its second argument.
                            this.onAction("GetChildList", "", ref result2);

                            // The method set is chosen by the function namespace of the current
                            // context.
                            DtmMethodsBase dtmMethods = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                            dtmMethods.PrintPreparation(arg, result2);
                            // Set only when the device description defines the variable; a null
                            // result skips the assignment.
                            if (arg.Variables.GetVariable("ExportTime") != null)
                            {
                                // Stored as a UTC OLE Automation date, which is a double counting
                                // days.
                                arg.Variables.GetVariable("ExportTime").ValueDbl = backupDateTime.ToUniversalTime().ToOADate();
                                arg.Variables.GetVariable("ExportTime").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                            if (arg.Variables.GetVariable("BackupSource") != null)
                            {
                                // Marks the data as coming from this DTM. Like ExportTime, it is
                                // set only when the variable exists.
                                arg.Variables.GetVariable("BackupSource").ValueStr = "DTM";
                                arg.Variables.GetVariable("BackupSource").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                            // The same local instant drives the backup name above, the UTC
                            // ExportTime value, and this export.
                            ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation.DocumentationGenerator.ExportFileForBackup(arg, backupDateTime);
                        }
                        else if (addFunction == "docu")
                        {
                            // Same private dialog check and early return as in the backup path.
                            if (!arg.Context.PrivateDialogEnabled)
                            {
                                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
                                return "1";
                            }
                            DtmMethodsBase dtmMethods = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                            string result2 = "";
                            this.onAction("GetChildList", "", ref result2);

                            dtmMethods.PrintPreparation(arg, result2);
                            if (arg.Variables.GetVariable("ExportTime") != null)
                            {
                                // The time is taken here when the record is built, not when the
                                // button was clicked.
                                arg.Variables.GetVariable("ExportTime").ValueDbl = DateTime.UtcNow.ToOADate();
                                arg.Variables.GetVariable("ExportTime").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                            if (arg.Variables.GetVariable("BackupSource") != null)
                            {
                                arg.Variables.GetVariable("BackupSource").ValueStr = "DTM";
                                arg.Variables.GetVariable("BackupSource").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                            }
                            // Loads the lookup data that the documentation needs: transactions,
                            // event list labels and enums, and the navigation pages and node tree
                            // for this device type.
                            DeviceDocumentation.Documentation documentation = new DeviceDocumentation.Documentation();
                            Transactions transactions = VariableHandling.LoadTransactionData(arg.Context.DeviceTypeId, arg.Context);
                            EventListLabels eventListLabels = VariableHandling.LoadEventListLabels(arg.Context);
                            SelectionLists selectionLists = VariableHandling.LoadEventListEnums(arg.Context);
                            Pages pages = VariableHandling.LoadNavigationPages(arg.Context.DeviceTypeId, arg.Context);
                            Treenodes treenodes = VariableHandling.LoadNavigationNodesTree(arg.Context.DeviceTypeId, arg.Context);

                            // Assigned before the documentation environment is set up, so that the
                            // static PictureGenerator passed below works with this context's
                            // picture path.
                            SensorDocumentation.DtmPicturePath = arg.Context.DtmPicturePath;

                            // The static PictureGenerator is passed as a Func delegate, so the
                            // documentation requests pictures by PictureType and gets a string
                            // back.
                            documentation.SetEnvironmentDeviceDocumentation(arg.Variables, arg.ParameterList, transactions, arg.Context, arg.Dictionary, pages, treenodes, eventListLabels, selectionLists, false, new Func<PictureType, object, string>(SensorDocumentation.PictureGenerator), default(PrintSelection), null, null);
                            // The comment text is limited to 250 characters and 7 lines by
                            // rtBoxComment.
                            documentation.GenerateDocumentation(rtBoxComment.Text);

                            // The stream is disposed once the viewer call returns. The PDF goes to
                            // exportDocumentPath, which was chosen when the button was clicked.
                            using (System.IO.Stream exportStream = documentation.WriteDocumenationToStream())
                            {
                                bool printResult = RunViewAndPrint.StartViewerAndSaveDocument(exportStream, arg.Context.ViewerPath, exportDocumentPath, arg.Context.ToolsDataViewerImportPath);
                                if (!printResult)
                                {
                                    // On failure a fixed English message is shown instead of a
                                    // dictionary text, and the code goes on to the XML export
                                    // below.
                                    arg.Context.SpecificFunctionContext.FdtInfoBox("Printing DTM failed");
                                }
                            }

                            // GetTempFileName creates an empty file to reserve a name. That file
                            // is deleted and the export extension is appended, so tmp1234.tmp
                            // becomes tmp1234.tmp.<ExportFileExtension>.
                            var exportFile = System.IO.Path.GetTempFileName();
                            if (System.IO.File.Exists(exportFile))
                            {
                                System.IO.File.Delete(exportFile);
                            }
                            exportFile = exportFile + "." + arg.Context.ExportFileExtension;

                            // The export record is added to the data viewer only when the XML file
                            // was written.
                            if (this.SaveExportFile(exportFile))
                            {
                                //Add file to service record structure and show in menu of assistant
                                DataViewerFunctions.ExportRecordToDataViewer(arg.Context, arg.Dictionary, exportFile, true);
                            }
                        }
                        // Any successful upload ends here and releases all three blocks, including
                        // one that saved nothing because addFunction was empty.
                        navigator.BlockStepBack = false;
                        navigator.BlockStepCancel = false;
                        navigator.BlockStepForward = false;
                        onDataChanged();
                    }
                    else
                    {
                            // A failed upload shows the message keyed devC_sId_248 and releases
                            // navigation the same way, so the user can retry or leave.
                            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devC_sId_248"));
                            navigator.BlockStepBack = false;
                            navigator.BlockStepCancel = false;
                            navigator.BlockStepForward = false;
                            onDataChanged();
                    }
                }
                // Result of the write-PIN-and-lock request sent from pinInput1_PinInputAction.
                if (result.JobType == CommJob.JobTypes.lockingDis82.ToString())
                {
                    if (result.Success == 1)
                    {
                        
                      arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("devA_sId_120522_134039"));

                      // The PIN kept in keyPin is stored under the online serial number only after
                      // the device has confirmed the write.
                      KeyStorage key = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
                      // The PIN is keyed by the serial number from the online info, while the
                      // protection-state string below uses the Serialnumber variable.
                      key.WriteDefaultUserPin(arg.Context.OnlineInfo.SerialNumber, keyPin);
                      
                      int action = 1;
                      string parameter = "";
                      // For serial 12345 this gives "/WriteAddInfo 12345 /ParameterProtectionState
                      // 1 ", including the trailing space.
                      parameter += String.Format("/WriteAddInfo {0} ", arg.Variables.GetVariable("Serialnumber").ValueStr);
                      parameter += String.Format("/ParameterProtectionState {0} ", action);
                      // WriteProtectionState receives the whole switch string built above in one
                      // call.
                      key.WriteProtectionState(parameter);

                      // Once locked, every action on this page is disabled and only forward
                      // navigation remains open.
                      sgButtonPin.Enabled = false;
                      sgButtonParam.Enabled = false;
                      sgButtonDoku.Enabled = false;
                      navigator.BlockStepBack = true;
                      navigator.BlockStepCancel = true;
                      navigator.BlockStepForward = false;
                      onDataChanged();
                    }
                    else
                    {
                        // The lock failed, so the PIN button, which was disabled when the request
                        // was accepted, is enabled again and all navigation is released.
                        arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("devA_sId_120522_135008"));
                        sgButtonPin.Enabled = true;
                        navigator.BlockStepBack = false;
                        navigator.BlockStepCancel = false;
                        navigator.BlockStepForward = false;
                        onDataChanged();
                    }
                }
                // Result of the DeviceDetails request from sgButtonDoku_Click. On success the
                // upload is started and docu is queued, so the PDF comes from the following
                // uploadGui result.
                if (result.JobType == CommJob.JobTypes.deviceDetails.ToString())
                {
                    if (result.Success == 1)
                    {
                        if (result.SpecificData is string)
                        {
                            // A string payload is parsed into the device detail variables before
                            // the upload is started.
                            DtmMethodsBase.SetDeviceDetails(arg.Variables, result.SpecificData as string);
                        }
                        string result2 = "";
                        // Navigation stays blocked here. Only the uploadGui result releases it.
                        this.onAction("Upload", "", ref result2);

                        addFunction = "docu";
                    }
                    else
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devC_sId_248"));
                        navigator.BlockStepBack = false;
                        navigator.BlockStepCancel = false;
                        navigator.BlockStepForward = false;
                        onDataChanged();
                    }

                }
            }
            #endregion
            // The caller always gets "1", whichever branch ran and even when no branch matched.
            return "1";
        }
        #endregion

        /// <summary>
        /// Starts an upload. The backup itself is written later, in the saveParam part of the
        /// uploadGui success branch of CallbackMessage.
        /// </summary>
        private void sgButtonParam_Click(object sender, EventArgs e)
        {
            if (!arg.Context.PrivateDialogEnabled)
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
                return;
            }
            string result = "";
            // Navigation stays blocked until a LockFlash/UnlockFlash result arrives in
            // CallbackMessage.
            navigator.BlockStepBack = true;
            navigator.BlockStepCancel = true;
            navigator.BlockStepForward = true;
            onDataChanged();
            // All three blocks are set before the upload starts, so the user cannot leave the page
            // while the upload result is pending.
            this.onAction("Upload", "", ref result);

            // Chooses which follow-up the next successful LockFlash/UnlockFlash result runs.
            // Nothing on this page clears addFunction, so the value stays set for any later such
            // result.
            addFunction = "saveParam";
        }

        /// <summary>
        /// Picks the PDF path, blocks navigation, then either requests device details first or
        /// starts the upload at once. Both routes end in the docu part of the uploadGui success
        /// branch.
        /// </summary>
        private void sgButtonDoku_Click(object sender, EventArgs e)
        {
            if (!arg.Context.PrivateDialogEnabled)
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("26"));
                return;
            }
            DateTime recordDateTime = DateTime.Now;
            string serialNumber = arg.Variables.GetVariable("Serialnumber").ValueStr;
            string serviceRecordPath = arg.Context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
            // Built from local time with every field zero-padded:
            // <serial>_DeviceSetup_yyyy-MM-dd_HH-mm-ss.pdf. For example, month 3 becomes 03 and
            // second 9 becomes 09.
            string backupFileName = serialNumber
                                    + "_DeviceSetup_" + recordDateTime.Year.ToString("0000")
                                    + "-" + recordDateTime.Month.ToString("00")
                                    + "-" + recordDateTime.Day.ToString("00")
                                    + "_" + recordDateTime.Hour.ToString("00")
                                    + "-" + recordDateTime.Minute.ToString("00")
                                    + "-" + recordDateTime.Second.ToString("00") + ".pdf";
            // Path.Combine inserts a directory separator between the service record folder and the
            // file name when one is needed.
            string filePathForBackupFile = System.IO.Path.Combine(serviceRecordPath, backupFileName);
            // The docu branch of CallbackMessage saves the PDF to this path later. The name
            // therefore carries the click time, not the time the PDF is generated.
            exportDocumentPath = filePathForBackupFile;

            string result = "";
            navigator.BlockStepBack = true;
            navigator.BlockStepCancel = true;
            navigator.BlockStepForward = true;
            onDataChanged();

            // isDetailOk stays true only when both detail arrays exist and ColA's first entry, if
            // there is one, has allDataLoaded status.
            var isDetailOk = true;

            // These are direct casts: a null variable passes through as null, but a variable of
            // another type would throw InvalidCastException.
            var deviceDetailsColA = (ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)arg.Variables.GetVariable("DeviceDetailsColA");
            var deviceDetailsColB = (ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray)arg.Variables.GetVariable("DeviceDetailsColB");
            
            if (deviceDetailsColA == null || deviceDetailsColB == null)
            {
                isDetailOk = false;
            }
            else
            {
                // Device details count as current only when the first ColA entry has Read status.
                // Only entry 0 is checked, and an empty ColA counts as current.
                if (deviceDetailsColA.Variables.Count > 0 && (deviceDetailsColA.Variables[0].Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded))
                {
                    isDetailOk = false;
                }
            }

            // On this path addFunction is left as it was. The ReadProxy handler below starts an
            // Upload and then sets addFunction to docu.
            if (isDetailOk)
            {
                // Its deviceDetails result in CallbackMessage stores the details, starts the
                // upload and sets addFunction to docu.
                this.onAction("DeviceDetails", "", ref result);
            }
            else
            {
                // Without usable detail variables the detail request is skipped and docu is queued
                // straight away.
                this.onAction("Upload", "", ref result);
                addFunction = "docu";
            }
        }

        /// <summary>
        /// Shows the PIN overlay and blocks navigation until PinInputAction or PinInputCancel is
        /// raised.
        /// </summary>
        private void sgButtonPin_Click(object sender, EventArgs e)
        {
            // The overlay receives the dictionary and context before it is shown. All three blocks
            // then stay set until one of its two events is handled.
            pinInput1.Initialize(arg.Dictionary, arg.Context);
            pinInput1.Visible = true;
            navigator.BlockStepBack = true;
            navigator.BlockStepCancel = true;
            navigator.BlockStepForward = true;
            onDataChanged();
        }

        /// <summary>
        /// Sends the write-PIN-and-lock request as XML built by SilFunctions. Whether the device
        /// accepted it arrives later as a lockingDis82 result in CallbackMessage.
        /// </summary>
        private void pinInput1_PinInputAction(string pin, bool storage)
        {
          string result = "";
          // keyPin is kept until the WriteDefaultUserPin result arrives, then written to key
          // storage.
          keyPin = pin;
          SilFunctions.Actions action = SilFunctions.Actions.writePinAndlockNotSil;
          onAction("LockUnlock", SilFunctions.GetLockActionXml(action, pin), ref result);

          // onAction returns "1" when the lock request was accepted. If it was not, navigation
          // is released and the PIN button stays enabled.
          if (result != "1")
          {
            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("devA_sId_120522_135008"));
            navigator.BlockStepBack = false;
            navigator.BlockStepCancel = false;
            navigator.BlockStepForward = false;
            onDataChanged();
            return;
          }
          // Cancel and forward stay blocked from the PIN button click. BlockStepBack is set again
          // here, and the lockingDis82 result decides all three flags later.
          sgButtonPin.Enabled = false;
          navigator.BlockStepBack = true;
        }

        /// <summary>
        /// Writes the serialized variables as XML to filename. Returns true only when the write
        /// finished. Any exception shows message 118 with the file name and returns false.
        /// </summary>
        private bool SaveExportFile(string filename)
        {
            bool result = false;

            var writeEncoding = System.Text.Encoding.UTF8;
            string exportXML = arg.Variables.Serialize();
            // Serialize returns an XML string whose declaration can say utf-16, but the file is
            // written as UTF-8. The declaration is rewritten to the writer's BodyName so that a
            // parser reading the bytes sees an encoding that matches them.
            if (exportXML.IndexOf("encoding=\"utf-16\"") >= 0)
            {
                // For UTF8 BodyName is "utf-8", so encoding="utf-16" becomes encoding="utf-8".
                exportXML = exportXML.Replace("encoding=\"utf-16\"", "encoding=\"" + writeEncoding.BodyName + "\"");
            }

            try
            {
                // The false argument overwrites an existing file. Encoding.UTF8 makes StreamWriter
                // write a byte order mark before the XML.
                var file = new System.IO.StreamWriter(filename, false, writeEncoding);
                file.Write(exportXML);
                file.Close();
                result = true;
            }
            catch
            {
                arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("118", filename));
            }

            return result;
        }

        /// <summary>
        /// Cancelling the PIN overlay releases every navigation block set by sgButtonPin_Click.
        /// </summary>
        private void pinInput1_PinInputCancel()
        {
          navigator.BlockStepBack = false;
          navigator.BlockStepCancel = false;
          navigator.BlockStepForward = false;
          onDataChanged();
        }

        /// <summary>
        /// The progress display is redrawn whenever the page is resized.
        /// </summary>
        private void AdditionalPage_Resize(object sender, EventArgs e)
        {
          showProgressStep();
        }

        /// <summary>
        /// Last comment text accepted by rtBoxComment_TextChanged. It starts empty and never holds
        /// more than 7 lines.
        /// </summary>
        private string oldComment = "";
        private void rtBoxComment_TextChanged(object sender, EventArgs e)
        {
            // Limits the comment to 7 lines by restoring the last accepted text. Assigning Text
            // raises TextChanged again. The restored text has at most 7 lines, so that second pass
            // takes the else branch, and the info box appears only once per rejected edit.
            if (rtBoxComment.Lines.Length > 7)
            {
                rtBoxComment.Text = oldComment;
                arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("devD_sId_210325_083753"));
            }
            else
            {
                oldComment = rtBoxComment.Text;
            }
        }

    }

    #endregion
}
#endregion
