/*
 * Runs the DIS82 quick-setup page that shows the device name, serial number and tag, and lets the
 * user set the tag, HART address and master mode through controls bound to instance variables.
 * initPage lays out the page, binds each control to its variable and reads the lock state. If
 * communication is possible, it blocks the forward button and starts a non-synchronous upload.
 * CallbackMessage handles the communication results: ident results update the lock state, and
 * upload or download results refresh the controls and set the forward button from that lock state.
 * Edits set downloadRequired, which StartAsynchronousAction checks before sending a partial
 * asynchronous download and then writing key-storage protection states.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI {
	public class DeviceDataPageDis82 : AssistentPageBase {

		/// <summary>
		/// Set to true by any of the three ValueChanged handlers and read only in
		/// StartAsynchronousAction.
		/// </summary>
		private bool downloadRequired = false;
		/// <summary>
		/// Until initPage or an ident result replaces it, the page treats the device as unlocked.
		/// Only lockedNotSIL changes behaviour in this class.
		/// </summary>
		private DtmContext.DeviceLockStates LockState = DtmContext.DeviceLockStates.parameterizationNotSIL;
		
		#region controls / components

		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxDevName;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxSnr;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent sgTextBoxTAG;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelHeader;
		private System.Windows.Forms.ImageList imageList1;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteNameInfo;
		private System.ComponentModel.IContainer components;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgDevAddress;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelHart;
		private System.Windows.Forms.PictureBox pictureBoxHart;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent sgDropdownListAddressMode;

		#endregion

		public DeviceDataPageDis82() {
			
			InitializeComponent();
			// Assigned after InitializeComponent so the designer layout does not override the
			// page's minimum size.
			minimumSize = new Size(500,300);
		}

		protected override void Dispose(bool disposing) {
			
			// Only the designer container is released here. The base class disposal runs in every
			// case.
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Vom Designer generiert

		
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DeviceDataPageDis82));
			this.sgTextBoxDevName = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgTextBoxSnr = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgTextBoxTAG = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
			this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.sgNoteNameInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.sgDevAddress = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.sgLabelHart = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.pictureBoxHart = new System.Windows.Forms.PictureBox();
			this.sgDropdownListAddressMode = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.panelPicture.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.sgNoteNameInfo);
			this.panelPicture.Controls.Add(this.pictureBoxHart);
			this.panelPicture.Controls.Add(this.sgDropdownListAddressMode);
			this.panelPicture.Controls.Add(this.sgLabelHart);
			this.panelPicture.Controls.Add(this.sgDevAddress);
			this.panelPicture.Controls.Add(this.sgLabelHeader);
			this.panelPicture.Controls.Add(this.sgTextBoxTAG);
			this.panelPicture.Controls.Add(this.sgTextBoxSnr);
			this.panelPicture.Controls.Add(this.sgTextBoxDevName);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(800, 544);
			this.panelPicture.Controls.SetChildIndex(this.sgTextBoxDevName, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgTextBoxSnr, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgTextBoxTAG, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDevAddress, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgLabelHart, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgDropdownListAddressMode, 0);
			this.panelPicture.Controls.SetChildIndex(this.pictureBoxHart, 0);
			this.panelPicture.Controls.SetChildIndex(this.sgNoteNameInfo, 0);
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
			this.sgTextBoxDevName.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
			this.sgTextBoxDevName.Format = ZALVAREN.EddDtmSuite.sgControls.Format.STRING;
			this.sgTextBoxDevName.FormatInfo = 0;
			this.sgTextBoxDevName.HelpLink = null;
			this.sgTextBoxDevName.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.lightIndent;
			this.sgTextBoxDevName.Label = "Gerätename";
			this.sgTextBoxDevName.Location = new System.Drawing.Point(8, 104);
			this.sgTextBoxDevName.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
			this.sgTextBoxDevName.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxDevName.Name = "sgTextBoxDevName";
			this.sgTextBoxDevName.Readonly = true;
			this.sgTextBoxDevName.Size = new System.Drawing.Size(640, 24);
			this.sgTextBoxDevName.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxDevName.TabIndex = 0;
			this.sgTextBoxDevName.ToolTip = null;
			this.sgTextBoxDevName.ToolTipStatus = null;
			this.sgTextBoxDevName.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgTextBoxSnr
			// 
			this.sgTextBoxSnr.CurrentUnit = "";
			this.sgTextBoxSnr.CurrentValue = null;
			this.sgTextBoxSnr.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
			this.sgTextBoxSnr.Format = ZALVAREN.EddDtmSuite.sgControls.Format.STRING;
			this.sgTextBoxSnr.FormatInfo = 0;
			this.sgTextBoxSnr.HelpLink = null;
			this.sgTextBoxSnr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.lightIndent;
			this.sgTextBoxSnr.Label = "Seriennummer";
			this.sgTextBoxSnr.Location = new System.Drawing.Point(8, 136);
			this.sgTextBoxSnr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
			this.sgTextBoxSnr.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxSnr.Name = "sgTextBoxSnr";
			this.sgTextBoxSnr.Readonly = true;
			this.sgTextBoxSnr.Size = new System.Drawing.Size(640, 24);
			this.sgTextBoxSnr.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxSnr.TabIndex = 1;
			this.sgTextBoxSnr.ToolTip = null;
			this.sgTextBoxSnr.ToolTipStatus = null;
			this.sgTextBoxSnr.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgTextBoxTAG
			// 
			this.sgTextBoxTAG.CurrentUnit = "";
			this.sgTextBoxTAG.CurrentValue = null;
			this.sgTextBoxTAG.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
			this.sgTextBoxTAG.Format = ZALVAREN.EddDtmSuite.sgControls.Format.STRING;
			this.sgTextBoxTAG.FormatInfo = 0;
			this.sgTextBoxTAG.HelpLink = null;
			this.sgTextBoxTAG.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.lightIndent;
			this.sgTextBoxTAG.Label = "Messstellenname";
			this.sgTextBoxTAG.Location = new System.Drawing.Point(8, 168);
			this.sgTextBoxTAG.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
			this.sgTextBoxTAG.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxTAG.Name = "sgTextBoxTAG";
			this.sgTextBoxTAG.Readonly = false;
			this.sgTextBoxTAG.Size = new System.Drawing.Size(640, 24);
			this.sgTextBoxTAG.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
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
			this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.noIndent;
			this.sgLabelHeader.Label = "Gerätekonfiguration";
			this.sgLabelHeader.Location = new System.Drawing.Point(8, 56);
			this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
			this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
			this.sgLabelHeader.Name = "sgLabelHeader";
			this.sgLabelHeader.Size = new System.Drawing.Size(640, 24);
			this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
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
			this.sgNoteNameInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Undefined;
			this.sgNoteNameInfo.HelpLink = null;
			this.sgNoteNameInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.tabIndent;
			this.sgNoteNameInfo.Label = "Maximal 19 Zeichen. Es können Klein-, Großbuchstaben ...";
			this.sgNoteNameInfo.Location = new System.Drawing.Point(8, 200);
			this.sgNoteNameInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
			this.sgNoteNameInfo.MeasValueStatusSymbolInfo = "";
			this.sgNoteNameInfo.Name = "sgNoteNameInfo";
			this.sgNoteNameInfo.Size = new System.Drawing.Size(640, 48);
			this.sgNoteNameInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgNoteNameInfo.TabIndex = 36;
			this.sgNoteNameInfo.ToolTip = null;
			this.sgNoteNameInfo.ToolTipStatus = null;
			// 
			// sgDevAddress
			// 
			this.sgDevAddress.CurrentValue = null;
			this.sgDevAddress.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
			this.sgDevAddress.HelpLink = null;
			this.sgDevAddress.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.tabIndent;
			this.sgDevAddress.Label = "Geräteadresse";
			this.sgDevAddress.Location = new System.Drawing.Point(8, 296);
			this.sgDevAddress.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
			this.sgDevAddress.MeasValueStatusSymbolInfo = "";
			this.sgDevAddress.Name = "sgDevAddress";
			this.sgDevAddress.Size = new System.Drawing.Size(640, 24);
			this.sgDevAddress.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDevAddress.TabIndex = 38;
			this.sgDevAddress.ToolTip = null;
			this.sgDevAddress.ToolTipStatus = null;
			this.sgDevAddress.ValueChanged += new System.EventHandler(this.sgDevAddress_ValueChanged);
			// 
			// sgLabelHart
			// 
			this.sgLabelHart.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.sgLabelHart.HelpLink = null;
			this.sgLabelHart.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.lightIndent;
			this.sgLabelHart.Label = "HART";
			this.sgLabelHart.Location = new System.Drawing.Point(8, 256);
			this.sgLabelHart.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
			this.sgLabelHart.MeasValueStatusSymbolInfo = "";
			this.sgLabelHart.Name = "sgLabelHart";
			this.sgLabelHart.Size = new System.Drawing.Size(640, 24);
			this.sgLabelHart.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgLabelHart.TabIndex = 40;
			this.sgLabelHart.ToolTip = null;
			this.sgLabelHart.ToolTipStatus = null;
			// 
			// pictureBoxHart
			// 
			this.pictureBoxHart.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxHart.Image")));
			this.pictureBoxHart.Location = new System.Drawing.Point(552, 208);
			this.pictureBoxHart.Name = "pictureBoxHart";
			this.pictureBoxHart.Size = new System.Drawing.Size(232, 192);
			this.pictureBoxHart.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxHart.TabIndex = 41;
			this.pictureBoxHart.TabStop = false;
			// 
			// sgDropdownListAddressMode
			// 
			this.sgDropdownListAddressMode.CurrentValue = null;
			this.sgDropdownListAddressMode.CurrentValueId = -1;
			this.sgDropdownListAddressMode.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.large;
			this.sgDropdownListAddressMode.HelpLink = null;
			this.sgDropdownListAddressMode.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.tabIndent;
			this.sgDropdownListAddressMode.Label = "HART-Master-Mode";
			this.sgDropdownListAddressMode.Location = new System.Drawing.Point(8, 328);
			this.sgDropdownListAddressMode.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Undefined;
			this.sgDropdownListAddressMode.MeasValueStatusSymbolInfo = "";
			this.sgDropdownListAddressMode.Name = "sgDropdownListAddressMode";
			this.sgDropdownListAddressMode.Size = new System.Drawing.Size(640, 24);
			this.sgDropdownListAddressMode.Sorted = false;
			this.sgDropdownListAddressMode.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgDropdownListAddressMode.TabIndex = 42;
			this.sgDropdownListAddressMode.ToolTip = null;
			this.sgDropdownListAddressMode.ToolTipStatus = null;
			this.sgDropdownListAddressMode.ValueChanged += new System.EventHandler(this.sgDropdownListAddressMode_ValueChanged);
			// 
			// DeviceDataPageDis82
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Name = "DeviceDataPageDis82";
			this.Size = new System.Drawing.Size(800, 592);
			this.Resize += new System.EventHandler(this.DeviceDataPage_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}


		#endregion

		/// <summary>
		/// The forward button is released before the check. A failed tag check reports an error
		/// through the return value and the message box, not by re-blocking navigation.
		/// </summary>
		public override bool ValidatePage() {

			//Button "Weiter" ist aktiv
			navigator.BlockStepForward = false;
			// only validate tag
			bool Success = arg.Variables.GetVariable("DeviceTag").Status !=
				InstanceVariables.InstanceDataStatusTypes.invalidModified;
			
			// show prompting AssistentPage
			if (!Success)
				arg.Context.SpecificFunctionContext.FdtExclamationBox(
					arg.Dictionary.Text("8057") + " (" + sgTextBoxTAG.Label + ")");
				
			return Success;
		}

		#region Bereitstellung anzuzeigender Texte

		protected override bool initPage() {

			// header
			labelHeader.Text = "Quick Setup DIS82 (Gerätekonfiguration)";
			panelHeader.Visible = true;
			panelHeader.BackColor = System.Drawing.SystemColors.Control;
						
			// panelEdit
			panelEdit.Visible = false;
			// The edit panel is hidden, so the picture panel takes the whole page below the
			// header.
			panelPicture.Dock = DockStyle.Fill;
			panelPicture.BackColor = Color.White;

			// there is the bug, that sometimes obver panelPicture and panelEdit
			// is a grayarea. I can't now where it comes from
			// it dissapeares, when a control is recreated.
			panelEdit.Height = 0;
			
			// show progress bar
			InitProgressInfo((navigator as SetupAssiNavigatorDis82).MaxStep, 
							 (navigator as SetupAssiNavigatorDis82).CurrentStep, 
							(navigator as SetupAssiNavigatorDis82).CurrentPageInfo);
			// The navigator must be a SetupAssiNavigatorDis82. Otherwise the as-casts above yield
			// null and reading MaxStep throws before anything is drawn.
			showProgressStep();

			// Dictionary texts replace the designer's German captions on every page
			// initialisation.
			sgLabelHeader.Label = arg.Dictionary.Text("anton_sId_120104_114144");
            sgTextBoxDevName.Label = arg.Dictionary.Text("28");
            sgTextBoxSnr.Label = arg.Dictionary.Text("1099");
            sgTextBoxTAG.Label = arg.Dictionary.Text("bernd_sId_235");
            sgNoteNameInfo.Label = arg.Dictionary.Text("anton_sId_140328_110903");
            sgLabelHart.Label = arg.Dictionary.Text("1114");
            sgDevAddress.Label = arg.Dictionary.Text("Bernd_sId_130925_160642");
            sgDropdownListAddressMode.Label = arg.Dictionary.Text("Bernd_sId_130925_161807");
            
			// Variablen
			sgTextBoxDevName.Initialize("DeviceName", arg);
			// Each control is bound to a variable by name. The values appear only when
			// updateControls calls UpdateValue.
			sgTextBoxSnr.Initialize("Serialnumber", arg);
			sgTextBoxTAG.Initialize("DeviceTag", arg);
			sgDevAddress.Initialize("SensorAddressSel", arg);
			sgDropdownListAddressMode.Initialize("HartMasterModeSel", arg);

			ZalvarenSubDeviceId sid = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			// Taken before updateControls so that a device already known to be locked has its
			// address and master-mode fields disabled before the upload finishes.
			LockState = arg.Context.OnlineInfo.LockState;

			updateControls();
			showInfo();

			if (arg.Context.CommunicationPossible)
			{
				string message = "";
				// Comma-separated names of the variables read by the upload. Their results arrive
				// later through CallbackMessage.
				string varNames = "HartCommunication,SensorAddressSel,HartMasterMode,HartMasterModeSel"
					+",DeviceName,Serialnumber,DeviceTag,Pin";					
					
				//Button "Weiter" ist inaktiv
				navigator.BlockStepForward = true;

				//Message Asynchroner Zugriff
				onDataChanged();

				//Funktion
				onAction("UploadNonSync", varNames, ref message);
			}

			// Reports success even when no upload was started.
			return true;
		}

		/// <summary>
		/// Every result is matched by comparing its JobType string with the enum name, so several
		/// branches can run for one result.
		/// </summary>
		public override string CallbackMessage(string messageType, object messageData) {
			if (messageData is CommServiceResult)
			{
				CommServiceResult csr = messageData as CommServiceResult;
				// Stays null for any job type other than ident. The lock-state cast below reads it
				// only in that case.
				CsrDeviceIdent csrIdent = null;

				//Bei CommunicationServerResults mit JobType DeviceIdent (1) beim Return auf CsrDeviceIdent casten
				if (csr.JobType == CommJob.JobTypes.ident.ToString()) 
					csrIdent = csr.SpecificData as CsrDeviceIdent;

				//Wenn der JobType "DeviceIdent" (1) ist..
				if (csr.JobType == CommJob.JobTypes.ident.ToString()) 
					LockState = (DtmContext.DeviceLockStates) csrIdent.LockState;

				//JobType "deviceWriteRawData" oder "deviceReadRawData"
				if (csr.JobType == CommJob.JobTypes.downloadGui.ToString()
					|| csr.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString())
				
				{
					// Only Success == 1 counts as success. On any other value the forward button
					// keeps whatever state it had before, so a failed upload started by initPage
					// leaves it blocked.
					if (csr.Success == 1)
					{
						// Refreshes every bound control from the variables that the upload or
						// download has just filled.
						updateControls();

						// The lock state comes from the latest deviceIdent result, or from the
						// online info read in initPage if none has arrived yet. A locked device
						// keeps "Weiter" blocked after every successful read or write.
						if (LockState == DtmContext.DeviceLockStates.lockedNotSIL)
						{
							// The info box is shown again after each successful read or write
							// while the device stays locked.
							arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("anton_sId_120531_153454"));
							navigator.BlockStepForward = true;
						} 
						else
						{
							navigator.BlockStepForward = false;
						}

						// Called after the controls and the forward button are updated, so
						// listeners see the refreshed state.
						onDataChanged();
					}
					else
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("bernd_sId_248"));
					}
				}

				// Download results also end the asynchronous action, and pass true only when
				// Success is 1.
				if (csr.JobType == CommJob.JobTypes.downloadGui.ToString()) {
					if (csr.Success == 1) 
					{
						onAsyncActionFinished(true);
					}
					else
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("bernd_sId_248"));
						onAsyncActionFinished(false);
					}
				}
			}
			// Always acknowledges with "1", including for job types that are ignored and for
			// failed results.
			return "1";
		}

		public override bool StartAsynchronousAction()
		{
			string message = "";

			// Writes only if one of the three editable fields fired ValueChanged. Nothing in this
			// class clears the flag, so every later call downloads again. Going back is blocked
			// while the write runs.
			if (downloadRequired && arg.Context.CommunicationPossible) {
				// Back navigation is blocked only here. Nothing in this class releases it.
				navigator.BlockStepBack = true;
				onDataChanged();
				
				// for string operation use DownloadRequestInfo
				DownloadRequestInfo info = new DownloadRequestInfo();
				// The whole instance data is serialised. DownloadAll = false below limits what is
				// written to the device.
				info.InstanceDataXml = arg.Variables.Serialize();
				// Only the changed data is sent, and the call is asynchronous. The result comes
				// back through CallbackMessage as a callSpecificFunctionAsync job.
				info.DownloadAll = false;
				info.SynchronizedMode = false;
				
				onAction("Download", info.Serialize(), ref message);
			}
			
			// must be set after upload
			DtmMethodsBase df = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			KeyStorage ks = new KeyStorage(arg.Context.ToolsMyZalvarenClientPath);
			ks.WriteProtectionState(df.GetKeyStorageProtectionStates(arg));

			// Without a download the message stays "", so this returns false.
			return message == "1";
		}
		#endregion


		#region Hilfsfunktionen
		/// <summary>
		/// Called from initPage before any upload and again after each successful read or write.
		/// </summary>
		private void updateControls() {
			sgTextBoxDevName.UpdateValue();
			sgTextBoxSnr.UpdateValue();
			sgTextBoxTAG.UpdateValue();
			sgDevAddress.UpdateValue();
			sgDropdownListAddressMode.UpdateValue();

			// Both visibility settings call the HART check separately, and the two results are
			// expected to agree.
			DisFunctions dis = new DisFunctions();
			// The HART heading and picture are shown only for devices with HART communication.
			// They are re-evaluated on every refresh because the upload can change the variables
			// this depends on.
			sgLabelHart.Visible = dis.IsDeviceWithHartCommunication(arg);
			pictureBoxHart.Visible = dis.IsDeviceWithHartCommunication(arg);

			// Disabling only happens here, so once the device has been seen locked, address and
			// master mode stay disabled for the life of the page.
			if (LockState == DtmContext.DeviceLockStates.lockedNotSIL) {
				sgDevAddress.Enabled = false;
				sgDropdownListAddressMode.Enabled = false;
			}
		}

		/// <summary>
		/// The progress display is redrawn on resize so it follows the new page width.
		/// </summary>
		private void DeviceDataPage_Resize(object sender, System.EventArgs e) {
			showProgressStep();
		}


		/// <summary>
		/// Looks the picture generator up by name and points it at the Bitmaps folder under the DTM
		/// path. The instance is kept in pictGen for the life of the page.
		/// </summary>
		private void showInfo() {
			pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorProbeLenFlexP3");
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\",
				viewSettings, arg.Variables,
				0, arg.Dictionary, arg.Context);
		}


		#endregion

		/// <summary>
		/// Each editable field marks the page dirty, which makes StartAsynchronousAction download
		/// the variables.
		/// </summary>
		private void sgTextBoxTAG_ValueChanged(object sender, EventArgs e) {
			sgTextBoxTAG.OnValueChanged();
			downloadRequired = true;
		}

		private void sgDevAddress_ValueChanged(object sender, EventArgs e) {
			sgDevAddress.OnValueChanged();
			downloadRequired = true;
		}

		private void sgDropdownListAddressMode_ValueChanged(object sender, EventArgs e) {
			sgDropdownListAddressMode.OnValueChanged();
			downloadRequired = true;
		}


		#region Variablen

		internal static int marginLeft = 30;
		#endregion

	}
}
