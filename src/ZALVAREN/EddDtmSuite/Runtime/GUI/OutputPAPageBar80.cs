/*
 * Shows and edits the channel, PV scale, out scale and out-scale unit parameters of the first AI
 * function block as one page of a setup assistant. initPage binds each control to a device
 * parameter by name, refreshes the controls and, when communication is possible, starts a
 * background upload with navigation blocked both ways. CallbackMessage releases that block when
 * the upload job reports back, whether it succeeded or failed. Editing any of the four editable
 * controls sets downloadRequired, and StartAsynchronousAction then sends the serialized variables
 * as a download whose success CallbackMessage reports through onAsyncActionFinished.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Quick setup assistant for VEGAFLEX 80
    /// </summary>
    public class OutputPAPageBar80 : AssistentPageBase
    {
        /// <summary>
        /// Set by each of the four ValueChanged handlers and not cleared anywhere in this class;
        /// StartAsynchronousAction downloads only while it is true.
        /// </summary>
        private bool downloadRequired = false;
        private sgDropdownListAssistent sgDropdownListChannelAIFB1;
        private sgLabel sgLabelHeaderAIFB1;
        private sgLabel sgLabelScalingAIFB1;
        private sgTextBoxAssistent sgTextBoxPVScaleMinAIFB1;
        private sgTextBoxAssistent sgTextBoxPVScaleMaxAIFB1;
        private sgTextBoxAssistent sgTextBoxOutScaleMinAIFB1;
        private sgTextBoxAssistent sgTextBoxOutScaleMaxAIFB1;
        private sgDropdownListAssistent sgDropdownListOutUnitAIFB1;
        /// <summary>
        /// Assigned in initPage and used there to reduce the upload parameter list, so initPage
        /// must run before anything that uses it.
        /// </summary>
        private P3Functions func;

        internal static int marginLeft = 30;

        public OutputPAPageBar80()
        {
            InitializeComponent();
            // The base page uses this as the smallest size the page should be given.
            minimumSize = new Size(550, 500);
        }

        /// <summary>
        /// The labels set here are replaced in initPage with dictionary texts. Each SetChildIndex
        /// call moves its control to index 0, so the control handled last, the out-unit dropdown,
        /// ends up frontmost in panelPicture.
        /// </summary>
        private void InitializeComponent()
        {
            sgDropdownListChannelAIFB1 = new sgDropdownListAssistent();
            sgLabelHeaderAIFB1 = new sgLabel();
            sgLabelScalingAIFB1 = new sgLabel();
            sgTextBoxPVScaleMinAIFB1 = new sgTextBoxAssistent();
            sgTextBoxPVScaleMaxAIFB1 = new sgTextBoxAssistent();
            sgTextBoxOutScaleMinAIFB1 = new sgTextBoxAssistent();
            sgTextBoxOutScaleMaxAIFB1 = new sgTextBoxAssistent();
            sgDropdownListOutUnitAIFB1 = new sgDropdownListAssistent();
            panelPicture.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.sgDropdownListOutUnitAIFB1);
            this.panelPicture.Controls.Add(this.sgTextBoxPVScaleMaxAIFB1);
            this.panelPicture.Controls.Add(this.sgTextBoxPVScaleMinAIFB1);
            this.panelPicture.Controls.Add(this.sgLabelScalingAIFB1);
            this.panelPicture.Controls.Add(this.sgLabelHeaderAIFB1);
            this.panelPicture.Controls.Add(this.sgDropdownListChannelAIFB1);
            this.panelPicture.Controls.Add(this.sgTextBoxOutScaleMaxAIFB1);
            this.panelPicture.Controls.Add(this.sgTextBoxOutScaleMinAIFB1);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(592, 464);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxOutScaleMinAIFB1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxOutScaleMaxAIFB1, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListChannelAIFB1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelHeaderAIFB1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelScalingAIFB1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxPVScaleMinAIFB1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxPVScaleMaxAIFB1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListOutUnitAIFB1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Location = new System.Drawing.Point(0, 496);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 0);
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
            // sgDropdownListChannelAIFB1
            // 
            this.sgDropdownListChannelAIFB1.CurrentValue = null;
            this.sgDropdownListChannelAIFB1.CurrentValueId = -1;
            this.sgDropdownListChannelAIFB1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Large;
            this.sgDropdownListChannelAIFB1.HelpLink = null;
            this.sgDropdownListChannelAIFB1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
            this.sgDropdownListChannelAIFB1.Label = "Channel";
            this.sgDropdownListChannelAIFB1.Location = new System.Drawing.Point(-24, 88);
            this.sgDropdownListChannelAIFB1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgDropdownListChannelAIFB1.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListChannelAIFB1.Name = "sgDropdownListChannelAIFB1";
            this.sgDropdownListChannelAIFB1.Size = new System.Drawing.Size(528, 24);
            this.sgDropdownListChannelAIFB1.Sorted = false;
            this.sgDropdownListChannelAIFB1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgDropdownListChannelAIFB1.TabIndex = 1;
            this.sgDropdownListChannelAIFB1.ToolTip = null;
            this.sgDropdownListChannelAIFB1.ToolTipStatus = null;
            this.sgDropdownListChannelAIFB1.ValueChanged += new System.EventHandler(this.sgDropdownListChannelAIFB1_ValueChanged);
            // 
            // sgLabelHeaderAIFB1
            // 
            this.sgLabelHeaderAIFB1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelHeaderAIFB1.HelpLink = null;
            this.sgLabelHeaderAIFB1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgLabelHeaderAIFB1.Label = "Einstellung AI FB 1";
            this.sgLabelHeaderAIFB1.Location = new System.Drawing.Point(8, 48);
            this.sgLabelHeaderAIFB1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgLabelHeaderAIFB1.MeasValueStatusSymbolInfo = "";
            this.sgLabelHeaderAIFB1.Name = "sgLabelHeaderAIFB1";
            this.sgLabelHeaderAIFB1.Size = new System.Drawing.Size(568, 24);
            this.sgLabelHeaderAIFB1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelHeaderAIFB1.TabIndex = 40;
            this.sgLabelHeaderAIFB1.ToolTip = null;
            this.sgLabelHeaderAIFB1.ToolTipStatus = null;
            // 
            // sgLabelScalingAIFB1
            // 
            this.sgLabelScalingAIFB1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelScalingAIFB1.HelpLink = null;
            this.sgLabelScalingAIFB1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
            this.sgLabelScalingAIFB1.Label = "Skalierung";
            this.sgLabelScalingAIFB1.Location = new System.Drawing.Point(-24, 120);
            this.sgLabelScalingAIFB1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgLabelScalingAIFB1.MeasValueStatusSymbolInfo = "";
            this.sgLabelScalingAIFB1.Name = "sgLabelScalingAIFB1";
            this.sgLabelScalingAIFB1.Size = new System.Drawing.Size(528, 24);
            this.sgLabelScalingAIFB1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgLabelScalingAIFB1.TabIndex = 45;
            this.sgLabelScalingAIFB1.ToolTip = null;
            this.sgLabelScalingAIFB1.ToolTipStatus = null;
            // 
            // sgTextBoxPVScaleMinAIFB1
            // 
            this.sgTextBoxPVScaleMinAIFB1.CurrentUnit = "";
            this.sgTextBoxPVScaleMinAIFB1.CurrentValue = null;
            this.sgTextBoxPVScaleMinAIFB1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxPVScaleMinAIFB1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Float;
            this.sgTextBoxPVScaleMinAIFB1.FormatInfo = 0;
            this.sgTextBoxPVScaleMinAIFB1.HelpLink = null;
            this.sgTextBoxPVScaleMinAIFB1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxPVScaleMinAIFB1.Label = "Out Scale (min)";
            this.sgTextBoxPVScaleMinAIFB1.Location = new System.Drawing.Point(88, 184);
            this.sgTextBoxPVScaleMinAIFB1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgTextBoxPVScaleMinAIFB1.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPVScaleMinAIFB1.Name = "sgTextBoxPVScaleMinAIFB1";
            this.sgTextBoxPVScaleMinAIFB1.Readonly = false;
            this.sgTextBoxPVScaleMinAIFB1.Size = new System.Drawing.Size(304, 24);
            this.sgTextBoxPVScaleMinAIFB1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxPVScaleMinAIFB1.TabIndex = 54;
            this.sgTextBoxPVScaleMinAIFB1.ToolTip = null;
            this.sgTextBoxPVScaleMinAIFB1.ToolTipStatus = null;
            this.sgTextBoxPVScaleMinAIFB1.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxPVScaleMaxAIFB1
            // 
            this.sgTextBoxPVScaleMaxAIFB1.CurrentUnit = "";
            this.sgTextBoxPVScaleMaxAIFB1.CurrentValue = null;
            this.sgTextBoxPVScaleMaxAIFB1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxPVScaleMaxAIFB1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Float;
            this.sgTextBoxPVScaleMaxAIFB1.FormatInfo = 0;
            this.sgTextBoxPVScaleMaxAIFB1.HelpLink = null;
            this.sgTextBoxPVScaleMaxAIFB1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxPVScaleMaxAIFB1.Label = "Out Scale (max)";
            this.sgTextBoxPVScaleMaxAIFB1.Location = new System.Drawing.Point(88, 216);
            this.sgTextBoxPVScaleMaxAIFB1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgTextBoxPVScaleMaxAIFB1.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPVScaleMaxAIFB1.Name = "sgTextBoxPVScaleMaxAIFB1";
            this.sgTextBoxPVScaleMaxAIFB1.Readonly = false;
            this.sgTextBoxPVScaleMaxAIFB1.Size = new System.Drawing.Size(304, 24);
            this.sgTextBoxPVScaleMaxAIFB1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxPVScaleMaxAIFB1.TabIndex = 55;
            this.sgTextBoxPVScaleMaxAIFB1.ToolTip = null;
            this.sgTextBoxPVScaleMaxAIFB1.ToolTipStatus = null;
            this.sgTextBoxPVScaleMaxAIFB1.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxOutScaleMinAIFB1
            // 
            this.sgTextBoxOutScaleMinAIFB1.CurrentUnit = "";
            this.sgTextBoxOutScaleMinAIFB1.CurrentValue = null;
            this.sgTextBoxOutScaleMinAIFB1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxOutScaleMinAIFB1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Unit;
            this.sgTextBoxOutScaleMinAIFB1.FormatInfo = 0;
            this.sgTextBoxOutScaleMinAIFB1.HelpLink = null;
            this.sgTextBoxOutScaleMinAIFB1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
            this.sgTextBoxOutScaleMinAIFB1.Label = "entspricht";
            this.sgTextBoxOutScaleMinAIFB1.Location = new System.Drawing.Point(368, 184);
            this.sgTextBoxOutScaleMinAIFB1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgTextBoxOutScaleMinAIFB1.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxOutScaleMinAIFB1.Name = "sgTextBoxOutScaleMinAIFB1";
            this.sgTextBoxOutScaleMinAIFB1.Readonly = false;
            this.sgTextBoxOutScaleMinAIFB1.Size = new System.Drawing.Size(304, 24);
            this.sgTextBoxOutScaleMinAIFB1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxOutScaleMinAIFB1.TabIndex = 56;
            this.sgTextBoxOutScaleMinAIFB1.ToolTip = null;
            this.sgTextBoxOutScaleMinAIFB1.ToolTipStatus = null;
            this.sgTextBoxOutScaleMinAIFB1.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxOutScaleMinAIFB1.ValueChanged += new System.EventHandler(this.sgTextBoxOutScaleMinAIFB1_ValueChanged);
            // 
            // sgTextBoxOutScaleMaxAIFB1
            // 
            this.sgTextBoxOutScaleMaxAIFB1.CurrentUnit = "";
            this.sgTextBoxOutScaleMaxAIFB1.CurrentValue = null;
            this.sgTextBoxOutScaleMaxAIFB1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxOutScaleMaxAIFB1.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Unit;
            this.sgTextBoxOutScaleMaxAIFB1.FormatInfo = 0;
            this.sgTextBoxOutScaleMaxAIFB1.HelpLink = null;
            this.sgTextBoxOutScaleMaxAIFB1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
            this.sgTextBoxOutScaleMaxAIFB1.Label = "entspricht";
            this.sgTextBoxOutScaleMaxAIFB1.Location = new System.Drawing.Point(368, 216);
            this.sgTextBoxOutScaleMaxAIFB1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgTextBoxOutScaleMaxAIFB1.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxOutScaleMaxAIFB1.Name = "sgTextBoxOutScaleMaxAIFB1";
            this.sgTextBoxOutScaleMaxAIFB1.Readonly = false;
            this.sgTextBoxOutScaleMaxAIFB1.Size = new System.Drawing.Size(304, 24);
            this.sgTextBoxOutScaleMaxAIFB1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgTextBoxOutScaleMaxAIFB1.TabIndex = 57;
            this.sgTextBoxOutScaleMaxAIFB1.ToolTip = null;
            this.sgTextBoxOutScaleMaxAIFB1.ToolTipStatus = null;
            this.sgTextBoxOutScaleMaxAIFB1.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxOutScaleMaxAIFB1.ValueChanged += new System.EventHandler(this.sgTextBoxOutScaleMaxAIFB1_ValueChanged);
            // 
            // sgDropdownListOutUnitAIFB1
            // 
            this.sgDropdownListOutUnitAIFB1.CurrentValue = null;
            this.sgDropdownListOutUnitAIFB1.CurrentValueId = -1;
            this.sgDropdownListOutUnitAIFB1.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgDropdownListOutUnitAIFB1.HelpLink = null;
            this.sgDropdownListOutUnitAIFB1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgDropdownListOutUnitAIFB1.Label = "Out Scale Unit";
            this.sgDropdownListOutUnitAIFB1.Location = new System.Drawing.Point(88, 152);
            this.sgDropdownListOutUnitAIFB1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
            this.sgDropdownListOutUnitAIFB1.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListOutUnitAIFB1.Name = "sgDropdownListOutUnitAIFB1";
            this.sgDropdownListOutUnitAIFB1.Size = new System.Drawing.Size(304, 24);
            this.sgDropdownListOutUnitAIFB1.Sorted = false;
            this.sgDropdownListOutUnitAIFB1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgDropdownListOutUnitAIFB1.TabIndex = 62;
            this.sgDropdownListOutUnitAIFB1.ToolTip = null;
            this.sgDropdownListOutUnitAIFB1.ToolTipStatus = null;
            this.sgDropdownListOutUnitAIFB1.ValueChanged += new System.EventHandler(this.sgDropdownListOutUnitAIFB1_ValueChanged);
            // 
            // OutputPAPageBar80
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Name = "OutputPAPageBar80";
            this.Size = new System.Drawing.Size(732, 520);
            this.Resize += new System.EventHandler(this.OutputPAPageBar80_Resize);
            panelPicture.ResumeLayout(false);
        }

        /// <summary>
        /// Check the input
        /// </summary>
        /// <returns></returns>
        public override bool ValidatePage()
        {
            // Accepts every input and clears the forward block on each call, so no entered value
            // is range-checked on this page.
            navigator.BlockStepForward = false;
            return true;
        }


        /// <summary>The device's unit parameters read with the output values.</summary>
        protected virtual string unitParameters
        {
            // initPage appends this comma-separated list after its own parameters, adding the
            // separating comma itself, so an override must not start or end with a comma.
            get { return "PA_TB1_SecondaryValue2Unit_UnitCode,PhysicalPressureAndHeightValues_Unit1,PhysicalPressureAndHeightValues_Unit2,ElectronicTemperatureValue_Unit,SensorTemperatureValue_Unit"; }
        }

        /// <summary>
        /// Initializes the controls, show or hide control, save actual values
        /// </summary>
        /// <returns></returns>
        protected override bool initPage()
        {
            // The edit panel is hidden and zero-height so that panelPicture, docked to fill, holds
            // every control.
            labelHeader.Text = "Quick Setup VEGAFLEX 80 (Einstellung Ausgangssignal)";
            panelHeader.Visible = true;
            panelHeader.BackColor = SystemColors.Control;
            panelEdit.Visible = false;
            panelPicture.Dock = DockStyle.Fill;
            panelPicture.BackColor = Color.White;
            panelEdit.Height = 0;
            // function InitProgressInfo, showProgressStep has to be implemented in every
            // navigation page
            InitProgressInfo(((ISetupAssiNavigator)navigator).MaxStep,
                             ((ISetupAssiNavigator)navigator).CurrentStep,
                             ((ISetupAssiNavigator)navigator).CurrentPageInfo);
            // Shows the step that InitProgressInfo has just stored.
            showProgressStep();

            // set the arguments important for the Assistant
            // AssistantMode=true, because some functionality is different
            // the assistant data don't affect the sensor value
            arg.AssistantMode = true;
            // a dll that include alle ex_methods for flow/pa/lo device
            func = (P3Functions)(object)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            //----------------------------------------------
            // set label
            sgLabelHeaderAIFB1.Label = arg.Dictionary.Text("user1_sId_130122_131800");
            // Each text comes from the dictionary by key, and an empty or unknown key shows
            // whatever Text returns for it.
            sgDropdownListChannelAIFB1.Label = arg.Dictionary.Text("3903");
            sgLabelScalingAIFB1.Label = arg.Dictionary.Text("3904");
            // Binds each control to its device parameter; this must precede the updateControls
            // call below, which reads the bound values.
            sgDropdownListChannelAIFB1.Initialize("PA_FB1_Channel_Channel", arg);
            sgTextBoxPVScaleMinAIFB1.Initialize("PA_FB1_PVScale_LoScale", arg);
            sgTextBoxPVScaleMaxAIFB1.Initialize("PA_FB1_PVScale_HiScale", arg);
            sgTextBoxOutScaleMinAIFB1.Initialize("PA_FB1_OutScale_LoScale", arg);
            sgTextBoxOutScaleMaxAIFB1.Initialize("PA_FB1_OutScale_HiScale", arg);
            sgDropdownListOutUnitAIFB1.Initialize("PA_FB1_OutScale_UnitCode", arg);
            sgTextBoxPVScaleMinAIFB1.Label = arg.Dictionary.Text("2229");
            sgTextBoxPVScaleMaxAIFB1.Label = arg.Dictionary.Text("2230");
            sgTextBoxOutScaleMinAIFB1.Label = arg.Dictionary.Text("6098");
            // Both out-scale boxes deliberately share one caption key, because each sits beside
            // its PV-scale counterpart.
            sgTextBoxOutScaleMaxAIFB1.Label = arg.Dictionary.Text("6098");
            //----------------------------------------
            updateControls();
            // Offline, the page keeps the values updateControls just loaded and never blocks
            // navigation.
            if (arg.Context.CommunicationPossible)
            {
                string result = "";
                string parameterList =
                    "PA_FB1_Channel_Channel," +
                    "PA_FB1_PVScale_LoScale,PA_FB1_PVScale_HiScale";
                parameterList += "," +
                    "PA_FB1_OutScale_LoScale,PA_FB1_OutScale_HiScale";
                parameterList += "," +
                    "PA_FB1_OutScale_UnitCode,PA_TB1_PrimaryValueUnit_UnitCode,PA_TB1_SecondaryValue1Unit_UnitCode";
                parameterList += "," + unitParameters;

                // The helper may shorten the list and can return an empty string, in which case no
                // upload starts and navigation stays free.
                parameterList = func.ParameterListForPage(parameterList, arg.Variables, arg.ParameterList, true);

                if (parameterList != "")
                {
                    // Both directions stay blocked until CallbackMessage receives the
                    // UploadNonSync or UploadAll result for this request.
                    navigator.BlockStepForward = true;  // do not allow the user to leave the page until this is done
                    navigator.BlockStepBack = true;
                    onDataChanged();                        // request page validation
                    // The result string is not checked; completion arrives later through
                    // CallbackMessage.
                    onAction("UploadNonSync", parameterList, ref result);    // request upload (path to server)
                }
            }
            return true;
        }


        /// <summary>
        /// If some job is finished, call back from the service and update the controls
        /// </summary>
        /// <param name="messageType"></param>
        /// <param name="messageData"></param>
        /// <returns></returns>
        public override string CallbackMessage(string messageType, object messageData)
        {
            // Messages of any other type are ignored but still answered with "1".
            if (messageData is CommServiceResult)
            {
                CommServiceResult res = messageData as CommServiceResult;
                // Either upload kind refreshes the controls and releases the navigation block. A
                // failed upload shows the message box and releases the block too.
                if (res.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString() ||
                    res.JobType == CommJob.JobTypes.uploadGui.ToString())
                {
                    // Success is compared with 1, so any other value, including 0, takes the
                    // failure branch.
                    if (res.Success == 1)
                    {
                        updateControls();
                        navigator.BlockStepForward = false;  // allow the user to leave the page again
                        navigator.BlockStepBack = false;
                        onDataChanged();                        // request page validation            
                    }
                    else
                    {
                        // The same message key is shown for failed uploads and failed downloads.
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("user2_sId_248"));
                        navigator.BlockStepForward = false;
                        navigator.BlockStepBack = false;
                        onDataChanged();
                    }
                }
                // Only a successful download completes the asynchronous action; on failure the
                // message box appears and onAsyncActionFinished is not called.
                if (res.JobType == CommJob.JobTypes.downloadGui.ToString())
                {
                    if (res.Success == 1)
                        onAsyncActionFinished(true);
                    else
                        arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("user2_sId_248"));
                }

            }
            // The caller receives "1" for every message, handled or not.
            return "1";
        }


        /// <summary>
        /// Do the job, call the milestone methods
        /// </summary>
        /// <returns></returns>
        public override bool StartAsynchronousAction()
        {
            string result = "";
            // With no edits or no connection nothing is sent, result stays empty and the method
            // returns false.
            if (downloadRequired && arg.Context.CommunicationPossible)
            {
                // Only the back step is blocked here, unlike initPage, which blocks both
                // directions.
                navigator.BlockStepBack = true;  // do not allow the user to leave the page until this is done
                //----------------------------------------
                onDataChanged();
                DownloadRequestInfo req_info = new DownloadRequestInfo();
                // The whole variable set is serialized, not only the values changed on this page.
                req_info.InstanceDataXml = arg.Variables.Serialize();
                req_info.DownloadAll = false;
                // The non-synchronized mode means the outcome is reported through CallbackMessage
                // as a downloadGui job.
                req_info.SynchronizedMode = false;
                onAction("Download", req_info.Serialize(), ref result);
            }
            // True only if onAction wrote "1" into result, for example when the download request
            // was accepted.
            return (result == "1");
        }


        /// <summary>
        /// Update all relevant controls
        /// </summary>
        private void updateControls()
        {
            // Each control reloads its bound parameter value, so this is called after binding,
            // after an upload and after every edit.
            sgDropdownListChannelAIFB1.UpdateValue();
            sgTextBoxPVScaleMinAIFB1.UpdateValue();
            sgTextBoxPVScaleMaxAIFB1.UpdateValue();
            sgTextBoxOutScaleMinAIFB1.UpdateValue();
            sgTextBoxOutScaleMaxAIFB1.UpdateValue();
            sgDropdownListOutUnitAIFB1.UpdateValue();
            // The PV scale boxes are disabled on every refresh, so they only display values.
            sgTextBoxPVScaleMinAIFB1.Enabled = false;
            sgTextBoxPVScaleMaxAIFB1.Enabled = false;
        }

        // if some value is changed, check new conditions and update the controls for AI FB 1
        private void sgDropdownListChannelAIFB1_ValueChanged(object sender, EventArgs e)
        {
            // Each handler first lets the control commit its own change, then marks the page for
            // download and refreshes all controls, so dependent values are shown right away.
            sgDropdownListChannelAIFB1.OnValueChanged();
            downloadRequired = true;
            updateControls();
        }

        private void sgTextBoxOutScaleMinAIFB1_ValueChanged(object sender, EventArgs e)
        {
            // Same sequence as the channel handler, for the lower out-scale value.
            sgTextBoxOutScaleMinAIFB1.OnValueChanged();
            downloadRequired = true;
            updateControls();
        }

        private void sgTextBoxOutScaleMaxAIFB1_ValueChanged(object sender, EventArgs e)
        {
            // Same sequence, for the upper out-scale value.
            sgTextBoxOutScaleMaxAIFB1.OnValueChanged();
            downloadRequired = true;
            updateControls();
        }

        // if some value is changed, check new conditions and update the controls for AI FB 1
        private void sgDropdownListOutUnitAIFB1_ValueChanged(object sender, EventArgs e)
        {
            // A unit change refreshes the scale boxes too, so their displayed unit follows the
            // selection.
            sgDropdownListOutUnitAIFB1.OnValueChanged();
            downloadRequired = true;
            updateControls();
        }

        // is called on resizing of the control, if the control is redisplayed the navigator-step display should be updated
        private void OutputPAPageBar80_Resize(object sender, EventArgs e)
        {
            // A resized page redraws the step indicator so the navigator's progress display stays
            // in place.
            showProgressStep();
        }

    }
}
