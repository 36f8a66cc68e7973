/*
 * Drives one step of a setup assistant where the user picks a linearisation type and enters two
 * heights, all bound to named device variables held in arg. initPage localises the labels, binds
 * the controls, and draws the picture. When communication is possible, it then starts a
 * non-synchronous upload of the page's parameters and blocks navigation both ways until
 * CallbackMessage gets the result. Any edit sets downloadRequired, and StartAsynchronousAction
 * then sends the serialized variables. The download result comes back through CallbackMessage,
 * which ends the asynchronous step. updateControls and showInfo both read arg.Variables and run
 * after binding, after a successful upload, and after a type change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// panelPicture, panelEdit, panelHeader, navigator, arg and viewSettings are not declared in
    /// this class, so they come from AssistentPageBase.
    /// </summary>
    public class LinearisationPage : AssistentPageBase
    {
        internal static int marginLeft = 30;
        /// <summary>
        /// Starts false, so leaving the page without touching a control makes
        /// StartAsynchronousAction skip the download.
        /// </summary>
        private bool downloadRequired = false;

        private PictureBox pictureBoxLin;
        private sgTextBoxAssistent sgTextBoxDiff;
        private sgTextBoxAssistent sgTextBoxVesselHeight;
        private sgDropdownListAssistent sgDropdownListVessel;
        private sgLabel sgLabelHeader;
        private sgNote sgNoteLin;
        private sgNote sgNoteStutzen;

        /// <summary>
        /// Replaced on every showInfo call rather than reused.
        /// </summary>
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;

        /// <summary>
        /// The Constructor
        /// </summary>
        public LinearisationPage()
            : base()
        {
            InitializeComponent();
            // set minimum size of the form
            this.minimumSize = new System.Drawing.Size(750, 300);
        }

        /// <summary>
        /// Labels set here are placeholders that initPage overwrites with dictionary text. Each
        /// SetChildIndex call moves a control to index 0, the front of the z-order. sgNoteStutzen
        /// is moved last, so it ends up in front of everything added before it.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(LinearisationPage));
            this.pictureBoxLin = new System.Windows.Forms.PictureBox();
            this.sgTextBoxDiff = new sgTextBoxAssistent();
            this.sgTextBoxVesselHeight = new sgTextBoxAssistent();
            this.sgDropdownListVessel = new sgDropdownListAssistent();
            this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgNoteLin = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgNoteStutzen = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.panelPicture.SuspendLayout();
            this.panelHeader.SuspendLayout();
            this.SuspendLayout();
            // panelPicture
            this.panelPicture.Controls.Add(this.sgNoteStutzen);
            this.panelPicture.Controls.Add(this.sgTextBoxDiff);
            this.panelPicture.Controls.Add(this.sgTextBoxVesselHeight);
            this.panelPicture.Controls.Add(this.sgDropdownListVessel);
            this.panelPicture.Controls.Add(this.sgLabelHeader);
            this.panelPicture.Controls.Add(this.sgNoteLin);
            this.panelPicture.Controls.Add(this.pictureBoxLin);
            // 
            // panelPicture
            // 
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(856, 336);
            this.panelPicture.Controls.SetChildIndex(this.pictureBoxLin, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNoteLin, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListVessel, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxVesselHeight, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxDiff, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNoteStutzen, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Location = new System.Drawing.Point(0, 368);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(856, 48);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(856, 32);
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
            this.vvoProgressBar1.Size = new System.Drawing.Size(856, 36);
            // 
            // pictureBoxLin
            // 
            this.pictureBoxLin.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxLin.Image")));
            this.pictureBoxLin.Location = new System.Drawing.Point(528, 152);
            this.pictureBoxLin.Name = "pictureBoxLin";
            this.pictureBoxLin.Size = new System.Drawing.Size(450, 200);
            this.pictureBoxLin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxLin.TabIndex = 35;
            this.pictureBoxLin.TabStop = false;
            // 
            // sgTextBoxDiff
            // 
            this.sgTextBoxDiff.CurrentUnit = "m";
            this.sgTextBoxDiff.CurrentValue = "";
            this.sgTextBoxDiff.EditSize = EditSize.Small;
            this.sgTextBoxDiff.Format = Format.None;
            this.sgTextBoxDiff.FormatInfo = 0;
            sgTextBoxDiff.HelpLink = null;
            sgTextBoxDiff.Indent = Indent.Level2;
            sgTextBoxDiff.Label = "Stutzenhöhe h";
            this.sgTextBoxDiff.Location = new System.Drawing.Point(8, 200);
            sgTextBoxDiff.MeasValueStatus = MeasValueStatusSymbol.None;
            sgTextBoxDiff.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxDiff.Name = "sgTextBoxDiff";
            this.sgTextBoxDiff.Readonly = false;
            this.sgTextBoxDiff.Size = new System.Drawing.Size(584, 24);
            sgTextBoxDiff.State = State.Normal;
            sgTextBoxDiff.TabIndex = 34;
            sgTextBoxDiff.ToolTip = null;
            sgTextBoxDiff.ToolTipStatus = null;
            this.sgTextBoxDiff.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxDiff.ValueChanged += new EventHandler(sgTextBoxDiff_ValueChanged);
            // 
            // sgTextBoxVesselHeight
            // 
            this.sgTextBoxVesselHeight.CurrentUnit = "m";
            this.sgTextBoxVesselHeight.CurrentValue = "";
            this.sgTextBoxVesselHeight.EditSize = EditSize.Small;
            this.sgTextBoxVesselHeight.Format = Format.None;
            this.sgTextBoxVesselHeight.FormatInfo = 0;
            sgTextBoxVesselHeight.HelpLink = null;
            sgTextBoxVesselHeight.Indent = Indent.Level2;
            sgTextBoxVesselHeight.Label = "Behälterhöhe D";
            this.sgTextBoxVesselHeight.Location = new System.Drawing.Point(8, 304);
            sgTextBoxVesselHeight.MeasValueStatus = MeasValueStatusSymbol.None;
            sgTextBoxVesselHeight.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxVesselHeight.Name = "sgTextBoxVesselHeight";
            this.sgTextBoxVesselHeight.Readonly = false;
            this.sgTextBoxVesselHeight.Size = new System.Drawing.Size(584, 24);
            sgTextBoxVesselHeight.State = State.Normal;
            sgTextBoxVesselHeight.TabIndex = 33;
            sgTextBoxVesselHeight.ToolTip = null;
            sgTextBoxVesselHeight.ToolTipStatus = null;
            this.sgTextBoxVesselHeight.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxVesselHeight.ValueChanged += new EventHandler(sgTextBoxVesselHeight_ValueChanged);
            // 
            // sgDropdownListVessel
            // 
            this.sgDropdownListVessel.CurrentValue = null;
            this.sgDropdownListVessel.CurrentValueId = -1;
            this.sgDropdownListVessel.EditSize = EditSize.Large;
            sgDropdownListVessel.HelpLink = null;
            sgDropdownListVessel.Indent = Indent.Level2;
            sgDropdownListVessel.Label = "Linearisierungstyp";
            this.sgDropdownListVessel.Location = new System.Drawing.Point(8, 168);
            sgDropdownListVessel.MeasValueStatus = MeasValueStatusSymbol.None;
            sgDropdownListVessel.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListVessel.Name = "sgDropdownListVessel";
            this.sgDropdownListVessel.Size = new System.Drawing.Size(584, 24);
            this.sgDropdownListVessel.Sorted = false;
            sgDropdownListVessel.State = State.Normal;
            sgDropdownListVessel.TabIndex = 32;
            sgDropdownListVessel.ToolTip = null;
            sgDropdownListVessel.ToolTipStatus = null;
            this.sgDropdownListVessel.ValueChanged += new EventHandler(sgDropdownListVessel_ValueChanged);
            // 
            // sgLabelHeader
            // 
            this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            sgLabelHeader.HelpLink = null;
            sgLabelHeader.Indent = Indent.Level1;
            sgLabelHeader.Label = "Linearisierung";
            this.sgLabelHeader.Location = new System.Drawing.Point(8, 48);
            sgLabelHeader.MeasValueStatus = MeasValueStatusSymbol.None;
            sgLabelHeader.MeasValueStatusSymbolInfo = "";
            this.sgLabelHeader.Name = "sgLabelHeader";
            this.sgLabelHeader.Size = new System.Drawing.Size(584, 24);
            sgLabelHeader.State = State.Normal;
            sgLabelHeader.TabIndex = 39;
            sgLabelHeader.ToolTip = null;
            sgLabelHeader.ToolTipStatus = null;
            // 
            // sgNoteLin
            // 
            this.sgNoteLin.ErrorTypes = ErrorType.None;
            sgNoteLin.HelpLink = null;
            sgNoteLin.Indent = Indent.Level2;
            sgNoteLin.Label = "Eine Linearisierung ist dann erforderlich,";
            this.sgNoteLin.Location = new System.Drawing.Point(8, 80);
            sgNoteLin.MeasValueStatus = MeasValueStatusSymbol.None;
            sgNoteLin.MeasValueStatusSymbolInfo = "";
            this.sgNoteLin.Name = "sgNoteLin";
            this.sgNoteLin.Size = new System.Drawing.Size(648, 80);
            sgNoteLin.State = State.Normal;
            sgNoteLin.TabIndex = 40;
            sgNoteLin.ToolTip = null;
            sgNoteLin.ToolTipStatus = null;
            // 
            // sgNoteStutzen
            // 
            this.sgNoteStutzen.ErrorTypes = ErrorType.None;
            sgNoteStutzen.HelpLink = null;
            sgNoteStutzen.Indent = Indent.Level2;
            sgNoteStutzen.Label = "Liegt die Oberkante des Stutzens unte...";
            this.sgNoteStutzen.Location = new System.Drawing.Point(48, 232);
            sgNoteStutzen.MeasValueStatus = MeasValueStatusSymbol.None;
            sgNoteStutzen.MeasValueStatusSymbolInfo = "";
            this.sgNoteStutzen.Name = "sgNoteStutzen";
            this.sgNoteStutzen.Size = new System.Drawing.Size(496, 64);
            sgNoteStutzen.State = State.Normal;
            sgNoteStutzen.TabIndex = 41;
            sgNoteStutzen.ToolTip = null;
            sgNoteStutzen.ToolTipStatus = null;
            // 
            // LinearisationPage
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Name = "LinearisationPage";
            this.Size = new System.Drawing.Size(856, 416);
            this.panelPicture.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// This page places no condition on moving forward.
        /// </summary>
        public override bool ValidatePage()
        {
            navigator.BlockStepForward = false;
            return true;
        }

        protected override bool initPage()
        {
            // A literal string, unlike the control labels below, which come from the dictionary.
            this.labelHeader.Text = "Quick Setup VEGAFLEX 80 (Linearisierung Stromausgang 1)";

            panelHeader.Visible = true;
            panelHeader.BackColor = System.Drawing.SystemColors.Control;

            panelEdit.Visible = false;
            // With panelEdit hidden and its height set to 0 below, the fill-docked picture panel
            // takes the whole page area.
            panelPicture.Dock = DockStyle.Fill;
            this.panelPicture.BackColor = System.Drawing.Color.White;

            panelEdit.Height = 0;
            // Casting to SetupAssiNavigator throws InvalidCastException if the page is hosted by a
            // different navigator type.
            InitProgressInfo(((SetupAssiNavigator)this.navigator).MaxStep, ((SetupAssiNavigator)this.navigator).CurrentStep, ((SetupAssiNavigator)this.navigator).CurrentPageInfo);

            showProgressStep(); 

            // Set before the controls are initialized with arg below.
            arg.AssistantMode = true;

            // localize strings
            this.sgLabelHeader.Label = arg.Dictionary.Text("3911");
            // Each label is looked up by key, so the text follows the dictionary's language.
            this.sgDropdownListVessel.Label = arg.Dictionary.Text("userA_sId_120105_144053");
            this.sgTextBoxVesselHeight.Label = arg.Dictionary.Text("userA_sId_120105_144128");
            this.sgTextBoxDiff.Label = arg.Dictionary.Text("userA_sId_120105_144153");
            this.sgNoteLin.Label = arg.Dictionary.Text("userA_sId_120118_103942");
            this.sgNoteStutzen.Label = arg.Dictionary.Text("userA_sId_120224_101421");

            // Initial setup of the dropdown list and the text boxes
            sgDropdownListVessel.Initialize("LinearisationTypeSel", arg);
            // The string names the device variable that the control reads and writes through arg.
            this.sgTextBoxDiff.Initialize("LinarizationCurve_SensorZeroToVesselTopDistance", arg);
            this.sgTextBoxVesselHeight.Initialize("LinarizationCurve_VesselHeight", arg);

            // update controls
            updateControls();
            // show info
            showInfo();

            // Read the page parameters from the device
            if (arg.Context.CommunicationPossible)
            {
                // The function set is chosen by the context's namespace, and the cast assumes it
                // is P3Functions.
                P3Functions pLocalFunctions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

                string errInfo = "";
                // Only the parameters that ParameterListForPage returns are read. An empty result
                // means nothing is read and navigation is not blocked.
                string variables = "LinearisationTypeSel,LinarizationCurve_SensorZeroToVesselTopDistance,LinarizationCurve_VesselHeight";
                // The candidate list is comma separated. Whatever comes back is passed unchanged
                // to the upload request.
                variables = pLocalFunctions.ParameterListForPage(variables, arg.Variables, arg.ParameterList, true);

                if (variables != "")
                {
                    // Both navigation directions stay blocked until CallbackMessage receives the
                    // upload result. This keeps the user from leaving the page while values are
                    // still arriving.
                    this.navigator.BlockStepForward = true;
                    this.navigator.BlockStepBack = true;
                    // Called after each change to the block flags so the new navigation state
                    // takes effect.
                    onDataChanged();
                    // The upload does not wait for its result, which arrives later through
                    // CallbackMessage.
                    onAction("UploadNonSync", variables, ref errInfo);
                }
            }
            return true;
        }

        /// <summary>
        /// Handles communication results for this page. Every result is answered with "1", whether
        /// it succeeded or not.
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
        {
            if (messageData is CommServiceResult)
            {
                // Non-CommServiceResult messages skip all handling but still get "1".
                CommServiceResult res = messageData as CommServiceResult;
                if (res.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString()
                    || res.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString())
                {
                    // Controls and the picture are refreshed only after a successful upload.
                    // Navigation is released once the upload result arrives.
                    if (res.Success == 1)
                    {
                        // Refreshes in the same order as initPage, so the nozzle note and picture
                        // follow the uploaded type.
                        updateControls();
                        showInfo();
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        onDataChanged();
                    }
                    else
                    {
                        // On failure the user is warned, but navigation is still unblocked so the
                        // page is not left locked.
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userB_sId_248"));
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        onDataChanged();
                    }
                }

                // A successful download finishes the asynchronous step that
                // StartAsynchronousAction began.
                if (res.JobType == CommJob.JobTypes.downloadGui.ToString())
                {
                    if (res.Success == 1)
                    {
                        // Reports success so the assistant can continue past this step.
                        onAsyncActionFinished(true);
                    }
                    else
                    {
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("userB_sId_248"));
                        // Only back is released here; the forward flag is not changed on this
                        // path.
                        navigator.BlockStepBack = false;
                        onDataChanged();
                        onAsyncActionFinished(false);
                    }
                }
            }
            return "1";
        }

        /// <summary>
        /// Writes to the device only if the user changed a value on this page and communication is
        /// possible. Otherwise ret stays empty and false is returned.
        /// </summary>
        public override bool StartAsynchronousAction()
        {
            // Stays empty when no download is started, so the method returns false.
            string ret = "";
            if (downloadRequired && arg.Context.CommunicationPossible)
            {
                // Going back is blocked while the download runs. Completion is signalled through
                // CallbackMessage.
                navigator.BlockStepBack = true;
                onDataChanged();

                DownloadRequestInfo request = new DownloadRequestInfo();
                // Sends the page's current variable values. DownloadAll false and non-synchronous
                // mode ask for a partial download whose result comes back through CallbackMessage.
                request.InstanceDataXml = this.arg.Variables.Serialize();
                request.DownloadAll = false;
                request.SynchronizedMode = false;
                // onAction writes its result into ret by reference.
                onAction("Download", request.Serialize(), ref ret);
            }
            // True only when onAction reported "1" in ret.
            return ret == "1" ? true : false;
        }

        /// <summary>
        /// Reloads the dropdown and both height fields from the current variables. It also
        /// recomputes whether the nozzle note is visible.
        /// </summary>
        private void updateControls()
        {
            // The dropdown is refreshed first, ahead of the nozzle-note check that follows.
            sgDropdownListVessel.UpdateValue();

            P3Functions pLocalFunctions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // P3Functions decides the note's visibility from arg, so it is recomputed every time
            // the controls refresh.
            sgNoteStutzen.Visible = pLocalFunctions.LinearizationCurveDimensionNoteVisible(arg);

            sgTextBoxDiff.UpdateValue();
            sgTextBoxVesselHeight.UpdateValue();
        }

        /// <summary>
        /// The linearisation type decides whether the nozzle note is shown and which picture
        /// appears, so both are refreshed here. The height fields do not affect either.
        /// </summary>
        private void sgDropdownListVessel_ValueChanged(object sender, EventArgs e)
        {
            // The control's own change handling runs before the page reloads every control and the
            // picture.
            sgDropdownListVessel.OnValueChanged();
            // Any edit marks the page for download when the user moves on.
            downloadRequired = true;
            updateControls();
            showInfo();
        }

        /// <summary>
        /// A height edit only marks the page for download; the note and picture are left as they
        /// are.
        /// </summary>
        private void sgTextBoxDiff_ValueChanged(object sender, EventArgs e)
        {
            sgTextBoxDiff.OnValueChanged();
            downloadRequired = true;
        }

        /// <summary>
        /// Same handling as the nozzle height field.
        /// </summary>
        private void sgTextBoxVesselHeight_ValueChanged(object sender, EventArgs e)
        {
            sgTextBoxVesselHeight.OnValueChanged();
            downloadRequired = true;
        }

        /// <summary>
        /// Rebuilds the illustration from the current variables, so it always matches the selected
        /// type.
        /// </summary>
        private void showInfo()
        {
            // The generator is fetched by the key "LinearisierungAssistant" on each call.
            pictGen = PictureGenerator.GetPictureGenerator( "LinearisierungAssistant" );
            // Bitmaps are looked up in a Bitmaps subfolder of the DTM path. The generator gets the
            // live variables, so the picture reflects the values at the time of the call.
            pictGen.Initialize(arg.Context.DtmPath + @"\Bitmaps\", viewSettings, arg.Variables, 0, this.arg.Dictionary, this.arg.Context);
            
            // Replacing Image discards the designer picture loaded from resources in
            // InitializeComponent.
            pictureBoxLin.Image = pictGen.GetPicture( "" );            
        }
    }
}
