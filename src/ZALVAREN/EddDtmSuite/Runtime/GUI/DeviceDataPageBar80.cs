/*
 * Runs one page of a quick setup wizard that shows the device name and serial number, edits the
 * measuring point tag, shows a device address only for pb bus types, and offers a button that
 * switches the slave electronics. initPage sets dictionary labels, binds each text box to a named
 * device variable and, when communication is possible, blocks the forward step and starts a
 * non-synchronous upload. CallbackMessage takes the upload, download and ident results, refreshes
 * the controls and sets the navigator's step blocking from LockState. Edits set downloadRequired,
 * which StartAsynchronousAction uses to decide whether to download the serialized variables before
 * it writes the protection states to key storage.
 */
#region NAMESPACES
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using ZALVAREN.EddDtmSuite.sgControls;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
#endregion
namespace ZALVAREN.EddDtmSuite.Runtime.GUI 
{
    #region CLASSES

    /// <summary>
    /// Quick setup assistant page to show and edit the device data.
    /// </summary>
    
    public class DeviceDataPageBar80 : AssistentPageBase
    {

        #region VARIABLES
        internal static int marginLeft = 30;
        /// <summary>
        /// Set by tag edits, address edits and the slave button; StartAsynchronousAction downloads
        /// only while this is true and communication is possible.
        /// </summary>
        private bool downloadRequired = false;
        /// <summary>
        /// Overwritten from the online info in initPage and by ident results in CallbackMessage;
        /// lockedNotSIL makes a successful upload or download keep the forward step blocked.
        /// </summary>
        private DeviceLockStates LockState = DeviceLockStates.parameterizationNotSIL;
        #endregion

        #region CONSTRUCTOR / DESTRUCTOR

        /// <summary>
        /// Create the device data page.
        /// </summary>
        public DeviceDataPageBar80()
        {
            this.InitializeComponent();                     // always required!!!
            this.minimumSize = new Size(500, 300);
        }

        /// <summary>
        /// Disposes the components container, which owns imageList1, only on an explicit dispose,
        /// then lets the base class clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region METHODS  

        #endregion

        #region CONTROLS
        
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxDevName;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxSnr;
        private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxTAG;
        private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelHeader;
        private ImageList imageList1;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteNameInfo;
        private IContainer components;
        #endregion

        /// <summary>
        /// Stacks the fields at x = 8 in 32 px steps (name 104, serial 136, tag 168), with the
        /// address at 312 and the address setting at 344. Name and serial are readonly. Tag,
        /// address and the slave button get their event handlers here. Each SetChildIndex(…, 0)
        /// moves that control to the front, so sgAddressConfig, set last, ends up frontmost.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.sgTextBoxDevName = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxSnr = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxTAG = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.sgNoteNameInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgLabelSlaveActivation = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.buttonSlave = new System.Windows.Forms.Button();
            this.sgAddressConfig = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxDevAddress = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.panelPicture.SuspendLayout();
            this.panelPicture.Controls.Add(this.sgAddressConfig);
            this.panelPicture.Controls.Add(this.sgTextBoxDevAddress);
            this.panelPicture.Controls.Add(this.buttonSlave);
            this.panelPicture.Controls.Add(this.sgLabelSlaveActivation);
            this.panelPicture.Controls.Add(this.sgNoteNameInfo);
            this.panelPicture.Controls.Add(this.sgLabelHeader);
            this.panelPicture.Controls.Add(this.sgTextBoxTAG);
            this.panelPicture.Controls.Add(this.sgTextBoxSnr);
            this.panelPicture.Controls.Add(this.sgTextBoxDevName);
            // 
            // panelPicture
            // 
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(800, 544);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxDevName, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxSnr, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxTAG, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNoteNameInfo, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelSlaveActivation, 0);
            this.panelPicture.Controls.SetChildIndex(this.buttonSlave, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxDevAddress, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgAddressConfig, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Location = new System.Drawing.Point(0, 576);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(800, 16);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(800, 32);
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
            this.vvoProgressBar1.Size = new System.Drawing.Size(800, 36);
            // 
            // sgTextBoxDevName
            // 
            this.sgTextBoxDevName.CurrentUnit = "";
            this.sgTextBoxDevName.CurrentValue = null;
            this.sgTextBoxDevName.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxDevName.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxDevName.FormatInfo = 0;
            this.sgTextBoxDevName.HelpLink = null;
            this.sgTextBoxDevName.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxDevName.Label = "Gerätename";
            this.sgTextBoxDevName.Location = new System.Drawing.Point(8, 104);
            this.sgTextBoxDevName.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxDevName.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxDevName.Name = "sgTextBoxDevName";
            this.sgTextBoxDevName.Readonly = true;
            this.sgTextBoxDevName.Size = new System.Drawing.Size(640, 24);
            this.sgTextBoxDevName.State = ZALVAREN.EddDtmSuite.sgControls.State.EnabledWrite;
            this.sgTextBoxDevName.TabIndex = 0;
            this.sgTextBoxDevName.ToolTip = null;
            this.sgTextBoxDevName.ToolTipStatus = null;
            this.sgTextBoxDevName.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxSnr
            // 
            this.sgTextBoxSnr.CurrentUnit = "";
            this.sgTextBoxSnr.CurrentValue = null;
            this.sgTextBoxSnr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxSnr.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxSnr.FormatInfo = 0;
            this.sgTextBoxSnr.HelpLink = null;
            this.sgTextBoxSnr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxSnr.Label = "Seriennummer";
            this.sgTextBoxSnr.Location = new System.Drawing.Point(8, 136);
            this.sgTextBoxSnr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxSnr.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxSnr.Name = "sgTextBoxSnr";
            this.sgTextBoxSnr.Readonly = true;
            this.sgTextBoxSnr.Size = new System.Drawing.Size(640, 24);
            this.sgTextBoxSnr.State = ZALVAREN.EddDtmSuite.sgControls.State.EnabledWrite;
            this.sgTextBoxSnr.TabIndex = 1;
            this.sgTextBoxSnr.ToolTip = null;
            this.sgTextBoxSnr.ToolTipStatus = null;
            this.sgTextBoxSnr.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxTAG
            // 
            this.sgTextBoxTAG.CurrentUnit = "";
            this.sgTextBoxTAG.CurrentValue = null;
            this.sgTextBoxTAG.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxTAG.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxTAG.FormatInfo = 0;
            this.sgTextBoxTAG.HelpLink = null;
            this.sgTextBoxTAG.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxTAG.Label = "Messstellenname";
            this.sgTextBoxTAG.Location = new System.Drawing.Point(8, 168);
            this.sgTextBoxTAG.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxTAG.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxTAG.Name = "sgTextBoxTAG";
            this.sgTextBoxTAG.Readonly = false;
            this.sgTextBoxTAG.Size = new System.Drawing.Size(640, 24);
            this.sgTextBoxTAG.State = ZALVAREN.EddDtmSuite.sgControls.State.EnabledWrite;
            this.sgTextBoxTAG.TabIndex = 2;
            this.sgTextBoxTAG.ToolTip = null;
            this.sgTextBoxTAG.ToolTipStatus = null;
            this.sgTextBoxTAG.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxTAG.ValueChanged += new System.EventHandler(this.sgTextBoxTAG_ValueChanged);
            // 
            // sgLabelHeader
            // 
            this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelHeader.HelpLink = null;
            this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
            this.sgLabelHeader.Label = "Gerätekonfiguration";
            this.sgLabelHeader.Location = new System.Drawing.Point(8, 56);
            this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
            this.sgLabelHeader.Name = "sgLabelHeader";
            this.sgLabelHeader.Size = new System.Drawing.Size(640, 24);
            this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.EnabledWrite;
            this.sgLabelHeader.TabIndex = 26;
            this.sgLabelHeader.ToolTip = null;
            this.sgLabelHeader.ToolTipStatus = null;
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // sgNoteNameInfo
            // 
            this.sgNoteNameInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteNameInfo.HelpLink = null;
            this.sgNoteNameInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgNoteNameInfo.Label = "Maximal 19 Zeichen. Es können Klein-, Großbuchstaben ...";
            this.sgNoteNameInfo.Location = new System.Drawing.Point(8, 200);
            this.sgNoteNameInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteNameInfo.MeasValueStatusSymbolInfo = "";
            this.sgNoteNameInfo.Name = "sgNoteNameInfo";
            this.sgNoteNameInfo.Size = new System.Drawing.Size(640, 48);
            this.sgNoteNameInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.EnabledWrite;
            this.sgNoteNameInfo.TabIndex = 36;
            this.sgNoteNameInfo.ToolTip = null;
            this.sgNoteNameInfo.ToolTipStatus = null;
            // 
            // sgLabelSlaveActivation
            // 
            this.sgLabelSlaveActivation.HelpLink = null;
            this.sgLabelSlaveActivation.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent2;
            this.sgLabelSlaveActivation.Label = "Elektronischer Differenzdruck";
            this.sgLabelSlaveActivation.Location = new System.Drawing.Point(8, 264);
            this.sgLabelSlaveActivation.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelSlaveActivation.MeasValueStatusSymbolInfo = "";
            this.sgLabelSlaveActivation.Name = "sgLabelSlaveActivation";
            this.sgLabelSlaveActivation.Size = new System.Drawing.Size(296, 24);
            this.sgLabelSlaveActivation.State = ZALVAREN.EddDtmSuite.sgControls.State.EnabledWrite;
            this.sgLabelSlaveActivation.TabIndex = 37;
            this.sgLabelSlaveActivation.ToolTip = null;
            this.sgLabelSlaveActivation.ToolTipStatus = null;
            // 
            // buttonSlave
            // 
            this.buttonSlave.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonSlave.Location = new System.Drawing.Point(328, 262);
            this.buttonSlave.Name = "buttonSlave";
            this.buttonSlave.Size = new System.Drawing.Size(200, 24);
            this.buttonSlave.TabIndex = 38;
            this.buttonSlave.Text = "Aktivieren";
            this.buttonSlave.Click += new System.EventHandler(this.buttonSlave_Click);
            // 
            // sgAddressConfig
            // 
            this.sgAddressConfig.CurrentUnit = "";
            this.sgAddressConfig.CurrentValue = null;
            this.sgAddressConfig.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Long;
            this.sgAddressConfig.Format = ZALVAREN.EddDtmSuite.sgControls.Format.StringInfo;
            this.sgAddressConfig.FormatInfo = 0;
            this.sgAddressConfig.HelpLink = null;
            this.sgAddressConfig.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgAddressConfig.Label = "Adresseinstellung";
            this.sgAddressConfig.Location = new System.Drawing.Point(8, 344);
            this.sgAddressConfig.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgAddressConfig.MeasValueStatusSymbolInfo = "";
            this.sgAddressConfig.Name = "sgAddressConfig";
            this.sgAddressConfig.Readonly = false;
            this.sgAddressConfig.Size = new System.Drawing.Size(640, 24);
            this.sgAddressConfig.State = ZALVAREN.EddDtmSuite.sgControls.State.EnabledWrite;
            this.sgAddressConfig.TabIndex = 41;
            this.sgAddressConfig.ToolTip = null;
            this.sgAddressConfig.ToolTipStatus = null;
            this.sgAddressConfig.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxDevAddress
            // 
            this.sgTextBoxDevAddress.CurrentUnit = "";
            this.sgTextBoxDevAddress.CurrentValue = null;
            this.sgTextBoxDevAddress.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgTextBoxDevAddress.Format = ZALVAREN.EddDtmSuite.sgControls.Format.String;
            this.sgTextBoxDevAddress.FormatInfo = 0;
            this.sgTextBoxDevAddress.HelpLink = null;
            this.sgTextBoxDevAddress.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
            this.sgTextBoxDevAddress.Label = "Geräteadresse";
            this.sgTextBoxDevAddress.Location = new System.Drawing.Point(8, 312);
            this.sgTextBoxDevAddress.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxDevAddress.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxDevAddress.Name = "sgTextBoxDevAddress";
            this.sgTextBoxDevAddress.Readonly = false;
            this.sgTextBoxDevAddress.Size = new System.Drawing.Size(640, 24);
            this.sgTextBoxDevAddress.State = ZALVAREN.EddDtmSuite.sgControls.State.EnabledWrite;
            this.sgTextBoxDevAddress.TabIndex = 40;
            this.sgTextBoxDevAddress.ToolTip = null;
            this.sgTextBoxDevAddress.ToolTipStatus = null;
            this.sgTextBoxDevAddress.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxDevAddress.ValueChanged += new System.EventHandler(this.sgTextBoxDevAddress_ValueChanged);
            // 
            // DeviceDataPageBar80
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Name = "DeviceDataPageBar80";
            this.Size = new System.Drawing.Size(800, 592);
            this.Resize += new System.EventHandler(this.DeviceDataPageBar80_Resize);
            this.panelPicture.ResumeLayout(false);

        }
        /// <summary>
        /// Check page on anomalies.
        /// </summary>
        /// <returns>TRUE = OK, FALSE = Error</returns>
        public override bool ValidatePage()
        {
            // Never blocks: it unblocks the forward step and accepts the page, whatever the
            // current field values are.
            navigator.BlockStepForward = false;     
            return true;
        }

        protected sgLabel sgLabelSlaveActivation;
        private sgTextBoxAssistent sgAddressConfig;
        private sgTextBoxAssistent sgTextBoxDevAddress;
        protected Button buttonSlave;

        /// <summary>
        /// Init page at start.
        /// </summary>
        /// <returns>TRUE = OK, FALSE = Error</returns>
        protected override bool initPage()
        {
            this.labelHeader.Text = "Quick Setup VEGABAR 80 (Gerätekonfiguration)";   
            this.panelHeader.Visible = true;
            this.panelHeader.BackColor = System.Drawing.SystemColors.Control;
            this.panelEdit.Visible = false;
            this.panelPicture.Dock = DockStyle.Fill;
            this.panelPicture.BackColor = System.Drawing.Color.White;
            this.panelEdit.Height = 0;
            // The step counts come from the quick setup navigator the page is shown by.
            this.InitProgressInfo(((ISetupAssiNavigator)navigator).MaxStep, ((ISetupAssiNavigator)navigator).CurrentStep, ((ISetupAssiNavigator)navigator).CurrentPageInfo);
            this.showProgressStep();

            // These dictionary texts replace the German designer defaults, so the visible captions
            // depend on the loaded dictionary.
            this.sgLabelHeader.Label = this.arg.Dictionary.Text("roland_sId_120104_114144");
            this.sgTextBoxDevName.Label = this.arg.Dictionary.Text("28");
            this.sgTextBoxSnr.Label = this.arg.Dictionary.Text("1099");
            this.sgTextBoxTAG.Label = this.arg.Dictionary.Text("stefan_sId_235");
            this.sgNoteNameInfo.Label = this.arg.Dictionary.Text("roland_sId_120109_082602");
            this.sgLabelSlaveActivation.Label = this.arg.Dictionary.Text("roland_sId_130802_112018");

            // Binds each box to a device variable by name; later UpdateValue calls re-read these
            // bindings.
            this.sgTextBoxDevName.Initialize("DeviceName", this.arg);
            this.sgTextBoxSnr.Initialize("Serialnumber", this.arg);
            this.sgTextBoxTAG.Initialize("DeviceTag", this.arg);

            //Initialize PA_PB_DeviceAddress_Data and PA_PB_DeviceAddressWritability_Data for PA / PB devices
            ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(this.arg.Context.DeviceTypeId); 

            // The bus type comes from the device type id; only pb shows the address pair, and
            // every other bus type hides it.
            ZalvarenSubDeviceId.BusTypes busType = zalvarenSubDevice.BusType;

            if (busType == ZalvarenSubDeviceId.BusTypes.pb)
            {
                this.sgTextBoxDevAddress.Label = this.arg.Dictionary.Text("2236");
                this.sgTextBoxDevAddress.Initialize("PA_PB_DeviceAddress_Data", this.arg);
                this.sgTextBoxDevAddress.Visible = true;
                this.sgAddressConfig.Visible = true;
                // A writability value of 0 makes the address read-only. The address setting box
                // below is always disabled and only shows that value.
                if (this.arg.Variables.GetVariable("PA_PB_DeviceAddressWritability_Data").ValueInt == 0)
                    this.sgTextBoxDevAddress.Enabled = false;
                this.sgAddressConfig.Initialize("PA_PB_DeviceAddressWritability_Data", this.arg);
                this.sgAddressConfig.Enabled = false;
                this.sgAddressConfig.Label = this.arg.Dictionary.Text("roland_sId_424");
            }
            else
            {
                this.sgTextBoxDevAddress.Visible = false;
                this.sgAddressConfig.Visible = false;
            }

            // Read before updateControls so the slave button and later callbacks start from the
            // device's current lock state.
            LockState = this.arg.Context.OnlineInfo.LockState;

            this.updateControls();

            //check for communication
            if (this.arg.Context.CommunicationPossible)
            {
                P3Functions p3f = ((P3Functions)DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace));
                String errorMessage = "";
                // For pb the address variables are appended with a comma, giving
                // "…,DeviceConfig_AdditionalElectronicsType,PA_PB_DeviceAddress_Data,PA_PB_DeviceAddressWritability_Data".
                string ValiableList = uploadVariables;
                if (busType == ZalvarenSubDeviceId.BusTypes.pb)
                    ValiableList += ",PA_PB_DeviceAddress_Data,PA_PB_DeviceAddressWritability_Data";
                                this.navigator.BlockStepForward = true;             // Can't be saved offline
                this.onDataChanged();
                // The result comes back later through CallbackMessage as an uploadGuiNonSync job,
                // which then releases or keeps the forward block.
                this.onAction("UploadNonSync", ValiableList, ref errorMessage);
            }
            
            return true;
        }

        /// <summary>
        /// Handles only CommServiceResult data and returns "1" for every message, handled or not.
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
        {
            if (messageData is CommServiceResult)
            {
                CommServiceResult csr = messageData as CommServiceResult;
                
                if (csr.JobType == CommJob.JobTypes.ident.ToString())
                {
                    CsrDeviceIdent specificData = csr.SpecificData as CsrDeviceIdent;
                    // An ident result only updates LockState; it has no effect on the controls
                    // until the next upload or download result arrives.
                    LockState = (DeviceLockStates)specificData.LockState;
                }
                // Uploads and downloads share this refresh: on success the controls are re-read,
                // and a lockedNotSIL device shows an info box and stays blocked. On failure the
                // forward block set in initPage is not released.
                if (csr.JobType == CommJob.JobTypes.downloadGui.ToString()
                    || csr.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString())
                {
                    if (csr.Success == 1)
                    {
                        this.updateControls();
                        if (LockState == DeviceLockStates.lockedNotSIL)
                        {
                            arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("roland_sId_120531_153454"));
                            navigator.BlockStepForward = true;
                        }
                        else
                        {
                            navigator.BlockStepForward = false;
                        }

                        this.onDataChanged();
                    }
                    else
                    {
                        this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("stefan_sId_248"));
                    }
                }
                if (csr.JobType == CommJob.JobTypes.downloadGui.ToString())
                {
                    if (csr.Success == 1)
                    {
                        // Only a successful download (tag, address or slave activation) ends the
                        // asynchronous action. A failure shows a message and does not call
                        // onAsyncActionFinished.
                        this.onAsyncActionFinished(true);
                    }
                    else
                    {
                        this.arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("stefan_sId_248"));
                    }
                }
            }
            return "1";
        }

        /// <summary>
        /// Returns true only when onAction sets errorMessage to "1". If no download is needed,
        /// errorMessage stays empty and the method returns false.
        /// </summary>
        public override bool StartAsynchronousAction()
        {
            string errorMessage = "";
            
            if (downloadRequired && arg.Context.CommunicationPossible)
            {
                // Stepping back is blocked while the download runs; only the forward flag is ever
                // changed in CallbackMessage.
                this.navigator.BlockStepBack = true;
                this.onDataChanged();
                DownloadRequestInfo dlri = new DownloadRequestInfo();
                // Sends the whole serialized variable set but asks only for changed data
                // (DownloadAll false), in non-synchronized mode.
                dlri.InstanceDataXml = arg.Variables.Serialize();
                dlri.DownloadAll = false;
                dlri.SynchronizedMode = false;

                this.onAction("Download", dlri.Serialize(), ref errorMessage);
            }

            //Store security concepts
            DtmMethodsBase dmb = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // The protection states are written on every call, whether or not a download was
            // started.
            KeyStorage ks = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
            ks.WriteProtectionState(dmb.GetKeyStorageProtectionStates(arg));

            return errorMessage == "1";
        }
        /// <summary>
        /// Called from initPage, from successful upload or download callbacks and after the slave
        /// button. It re-reads the bound values and reapplies the address enable rules.
        /// </summary>
        private void updateControls()
        {
            this.sgTextBoxDevName.UpdateValue();
            this.sgTextBoxSnr.UpdateValue();
            this.sgTextBoxTAG.UpdateValue();

            updateSlaveActivation();

            //Update PA_PB_DeviceAddress_Data and PA_PB_DeviceAddressWritability_Data for PA / PB devices
            ZalvarenSubDeviceId zalvarenSubDevice = new ZalvarenSubDeviceId(this.arg.Context.DeviceTypeId);

            ZalvarenSubDeviceId.BusTypes busType = zalvarenSubDevice.BusType;

            if (busType == ZalvarenSubDeviceId.BusTypes.pb)
            {
                this.sgTextBoxDevAddress.UpdateValue();
                this.sgAddressConfig.UpdateValue();
                this.sgAddressConfig.Enabled = false;
                if (this.arg.Variables.GetVariable("PA_PB_DeviceAddressWritability_Data").ValueInt == 0)
                    this.sgTextBoxDevAddress.Enabled = false;
            }
        }

        /// <summary>The variables the page reads from the device when it is shown.</summary>
        protected virtual string uploadVariables
        {
            // Comma-separated variable names; initPage appends the pb address variables to this
            // list.
            get { return "DeviceUnit,DeviceName,Serialnumber,DeviceTag,SensorSystemConfig_IsSlaveActive,Pin,DeviceConfig_AdditionalElectronicsType"; }
        }

        /// <summary>Shows the activation of the second (slave) electronics as the device allows it.</summary>
        protected virtual void updateSlaveActivation()
        {
            // Visibility, caption and enabled state all come from P3BarFunctions; the label and
            // button are shown together and enabled together through LockEnabled.
            P3BarFunctions p3f = ((P3BarFunctions)DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace));

            if (p3f.SlaveLabelVisible(this.arg))
            {
                this.sgLabelSlaveActivation.Visible = true;
                this.buttonSlave.Visible = true;
            }
            else
            {
                this.sgLabelSlaveActivation.Visible = false;
                this.buttonSlave.Visible = false;
            }

            if (p3f.SlaveActivationVisible(this.arg))
                this.buttonSlave.Text = this.arg.Dictionary.Text("roland_sId_130724_154756");
            else
                this.buttonSlave.Text = this.arg.Dictionary.Text("6348");

            buttonSlave.Enabled = p3f.LockEnabled(this.arg);
            this.sgLabelSlaveActivation.Enabled = p3f.LockEnabled(this.arg);
        }

        private void sgTextBoxTAG_ValueChanged(object sender, EventArgs e)
        {
            this.sgTextBoxTAG.OnValueChanged();
            this.downloadRequired = true;       //to save parameter in device and Eeprom (over FDT)
        }

        private void DeviceDataPageBar80_Resize(object sender, EventArgs e)
        {
            // Redraws the progress step so it follows the new page size.
            this.showProgressStep();
        }

        private void buttonSlave_Click(object sender, EventArgs e)
        {
            DialogResult dlgResult;
            //no active electronic available, activate slave.
            if (this.arg.Variables.GetVariable("SensorSystemConfig_IsSlaveActive").ValueInt == 0)
            {
                dlgResult = arg.Context.SpecificFunctionContext.FdtQuestionBox(this.arg.Dictionary.Text("roland_sId_130805_082159"), MessageBoxButtons.YesNo);
                if (dlgResult == DialogResult.Yes)
                {
                    this.arg.Variables.GetVariable("SensorSystemConfig_IsSlaveActive").ValueInt = 1;
                }
            }
            else
            {
                dlgResult = arg.Context.SpecificFunctionContext.FdtQuestionBox(this.arg.Dictionary.Text("roland_sId_130805_082234"), MessageBoxButtons.YesNo);
                if (dlgResult == DialogResult.Yes)
                {
                    this.arg.Variables.GetVariable("SensorSystemConfig_IsSlaveActive").ValueInt = 0;
                }
            }

            // Marked as changed and flagged for download even when the user answered No, so the
            // next StartAsynchronousAction downloads anyway.
            this.arg.Variables.GetVariable("SensorSystemConfig_IsSlaveActive").SetOfflineChanged();
            this.downloadRequired = true;
            this.updateControls();
        }

        private void sgTextBoxDevAddress_ValueChanged(object sender, EventArgs e)
        {
            this.sgTextBoxDevAddress.OnValueChanged();
            // Any address edit triggers a download on the next StartAsynchronousAction; the value
            // itself is not checked here.
            this.downloadRequired = true;
        }        
    }
    #endregion
}
