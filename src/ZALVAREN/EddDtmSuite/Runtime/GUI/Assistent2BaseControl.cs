using System;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Host of the page driven assistants: a derived control chooses the navigator in
	/// addInitialization, this control shows the navigator's pages one by one and moves between
	/// them with the back, forward and cancel buttons.
	/// </summary>
	public class Assistent2BaseControl : UserControl, IAssistentContainer
	{
		public delegate void OnActionEvent(object sender, string requestId, string requestData, ref string resultData);
		public delegate void UpdateOnlineDataActionEvent(object sender, string requestId, string requestData, ref string resultData);
		public delegate void OnStartCommJobEvent(object sender, JobRequestData rd, ref string resultData);
		public delegate void OnAssistentFinishedEvent(object sender, bool success, object result, AssiNavigator.DownloadRequestMode downloadRequest);
		public delegate void OnCancelMsgSettingsEvent(object sender, string textId, bool enabled);

		public event OnAssistentFinishedEvent OnAssistentFinished;
		public event OnActionEvent OnAction;
		public event UpdateOnlineDataActionEvent UpdateOnlineDataAction;
		public event OnStartCommJobEvent OnStartCommJob;

		protected AssiNavigator navigator;
		protected DtmContext context;
		protected TextProvider dictionary;
		protected Parameters paramList;
		protected InstanceVariables deviceData;
		protected InstanceVariables originalDeviceData;
		protected int blockNo;
		protected string assistentType;
		protected ViewSettings viewSettings;
		/// <summary>the pages of the device description, as the view loaded them</summary>
		protected Pages pageList;

		private AssistentPageBase page;
		/// <summary>a page of the device description (a SpecialPage such as genericPage) in place of an assistant page</summary>
		private IPageInterface devicePage;
		private DtmMethodArgument arg;
		private string cancelMsgTextId;
		private bool cancelMsgEnabled;
		/// <summary>the button whose move waits for the page's asynchronous action, null while none waits</summary>
		private Button pendingMove;
		private Panel panelAction;
		private Panel panelEdit;
		private Button cmdBack;
		private Button cmdFwd;
		private Button cmdCancel;

		public Assistent2BaseControl()
		{
			// the buttons keep their distance to the right edge of the panel as wide as the control
			panelAction = new Panel { Dock = DockStyle.Bottom, Size = new Size(648, 40) };
			panelEdit = new Panel { Dock = DockStyle.Fill };
			cmdCancel = new Button { Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(424, 8), Size = new Size(88, 24), FlatStyle = FlatStyle.System };
			cmdFwd = new Button { Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(520, 8), Size = new Size(96, 24), FlatStyle = FlatStyle.System };
			cmdBack = new Button { Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(328, 8), Size = new Size(88, 24), FlatStyle = FlatStyle.System };
			cmdBack.Click += cmdBack_Click;
			cmdFwd.Click += cmdFwd_Click;
			cmdCancel.Click += cmdCancel_Click;
			panelAction.Controls.AddRange(new Control[] { cmdCancel, cmdFwd, cmdBack });
			Size = new Size(648, 392);
			Controls.Add(panelEdit);
			Controls.Add(panelAction);
		}

		/// <summary>
		/// The view that hosts the pages of the device description (MainView); steps that show
		/// such a page show it through this host, on the assistant's data.
		/// </summary>
		public IHostInterface Host { get; set; }

		/// <summary>
		/// Sets up the assistant on a copy of the device data and shows its first page.
		/// </summary>
		public bool Initialize(DtmContext context, Parameters paramList, InstanceVariables DevData,
			InstanceVariables OriginalDevData, ViewSettings viewSettings, int blockNo, TextProvider dictionary, string assistentType,
			Pages pageList, int fdtAppId)
		{
			this.context = context;
			this.paramList = paramList;
			this.dictionary = dictionary;
			this.deviceData = InstanceVariables.DeSerialize(DevData.Serialize());
			this.originalDeviceData = OriginalDevData;
			this.viewSettings = viewSettings;
			this.blockNo = blockNo;
			this.assistentType = assistentType;
			this.pageList = pageList;

			cmdBack.Text = "< " + dictionary.Text("5349");
			cmdCancel.Text = dictionary.Text("12");

			if (!addInitialization(blockNo) || navigator == null)
				return false;

			navigator.OnAction += (object sender, string requestId, string requestData, ref string resultData) => OnAction?.Invoke(sender, requestId, requestData, ref resultData);
			navigator.OnCancelMsgSettings += (sender, textId, enabled) => { cancelMsgTextId = textId; cancelMsgEnabled = enabled; };
			arg = new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList);
			navigator.Initialize(arg);
			return showPage();
		}

		/// <summary>Creates the navigator of the assistant type.</summary>
		protected virtual bool addInitialization(int blockNo)
		{
			return true;
		}

		/// <summary>The result handed to the host when the assistant finishes.</summary>
		protected virtual object getResult()
		{
			return deviceData;
		}

		/// <summary>Whether the assistant changed data that must be stored.</summary>
		protected virtual bool getDataChanged()
		{
			return true;
		}

		private bool showPage()
		{
			Control shown = page ?? devicePage as Control;
			if (shown != null)
			{
				devicePage?.Release();
				panelEdit.Controls.Remove(shown);
				shown.Dispose();
			}
			IPageInterface next = navigator.getPageControl();
			page = next as AssistentPageBase;
			devicePage = page == null ? next : null;
			if (devicePage is Control)
				return showDevicePage();
			if (page == null)
				return false;
			page.OnDataChanged += (s, e) => updateButtons();
			page.OnAsyncActionFinished += page_OnAsyncActionFinished;
			page.OnUpdateAssistantView += updateButtons;
			page.OnAction += (object sender, string requestId, string requestData, ref string resultData) => OnAction?.Invoke(sender, requestId, requestData, ref resultData);
			page.UpdateOnlineDataAction += (object sender, string requestId, string requestData, ref string resultData) => UpdateOnlineDataAction?.Invoke(sender, requestId, requestData, ref resultData);
			page.OnStartCommJob += (object sender, JobRequestData rd, ref string resultData) => OnStartCommJob?.Invoke(sender, rd, ref resultData);
			bool ok = page.InitPage(arg, viewSettings, navigator.CurrentStep, navigator);
			page.Dock = DockStyle.Fill;
			panelEdit.Controls.Add(page);
			updateButtons();
			return ok;
		}

		/// <summary>
		/// Shows the step's page of the device description (from the view's pages), on the block
		/// the step names; the page lays itself out in its parent, so it is placed before it is set up.
		/// </summary>
		private bool showDevicePage()
		{
			int pageBlockNo;
			if (!int.TryParse(navigator.CurrentStep.BlockNo, out pageBlockNo))
				pageBlockNo = blockNo;
			Control control = (Control)devicePage;
			control.Dock = DockStyle.Fill;
			panelEdit.Controls.Add(control);
			bool ok = Host != null && devicePage.InitPage(context, paramList, pageList.getPageByName(navigator.CurrentStep.PageName), Host, deviceData, viewSettings, pageBlockNo, dictionary);
			(devicePage as IAssistentButtonsManagement)?.InitializeAssistentButtonsManagement(enabled => cmdFwd.Enabled = enabled,
				enabled => cmdCancel.Enabled = enabled, enabled => cmdBack.Enabled = enabled);
			updateButtons();
			return ok;
		}

		private void updateButtons()
		{
			AssiStep step = navigator.CurrentStepInfo;
			cmdFwd.Text = step.LastStep ? dictionary.Text("6186") : navigator.GetForwardText();
			cmdFwd.Enabled = !navigator.BlockStepForward && step.DataValid;
			cmdBack.Enabled = navigator.GetStepBackEnabled();
			cmdCancel.Enabled = !navigator.BlockStepCancel;
		}

		/// <summary>The page's action has ended: on success the move it held back is made once the page has taken in the result.</summary>
		private void page_OnAsyncActionFinished(object sender, bool success)
		{
			BeginInvoke((MethodInvoker)(() => asyncActionFinished(success)));
		}

		private void asyncActionFinished(bool success)
		{
			Button move = pendingMove;
			pendingMove = null;
			if (success && move == cmdFwd)
				moveForward();
			else if (success && move == cmdBack)
				moveBack();
			else
				updateButtons();
		}

		/// <summary>Starts the page's action for the button; true when the move waits for its end.</summary>
		private bool startAsyncAction(Button move, string info)
		{
			if (page == null || !(info == null ? page.StartAsynchronousAction() : page.StartAsynchronousAction(info)))
				return false;
			pendingMove = move;
			cmdFwd.Enabled = cmdBack.Enabled = false;
			return true;
		}

		private void cmdBack_Click(object sender, EventArgs e)
		{
			if (!startAsyncAction(cmdBack, "back"))
				moveBack();
		}

		private void moveBack()
		{
			if (navigator.PrevStep() > 0)
				showPage();
		}

		private void cmdFwd_Click(object sender, EventArgs e)
		{
			if (page != null ? !page.ValidatePage() : !devicePage.OnApply())
				return;
			if (!startAsyncAction(cmdFwd, null))
				moveForward();
		}

		private void moveForward()
		{
			if (navigator.CurrentStep.LastStep)
				OnAssistentFinished?.Invoke(this, true, getResult(), getDataChanged() ? navigator.DownloadRequest : AssiNavigator.DownloadRequestMode.no);
			else if (navigator.NextStep(arg) > 0)
				showPage();
		}

		private void cmdCancel_Click(object sender, EventArgs e)
		{
			if (cancelMsgEnabled && MessageBox.Show(dictionary.Text(cancelMsgTextId), Text, MessageBoxButtons.YesNo) != DialogResult.Yes)
				return;
			page?.StartAsynchronousAction("cancel");
			OnAssistentFinished?.Invoke(this, false, null, AssiNavigator.DownloadRequestMode.no);
		}

		/// <summary>Hands a callback of the frame on to the current page.</summary>
		public string CallbackMessage(string messageType, object messageData)
		{
			if (devicePage != null)
				return messageData is CommServiceResult ? devicePage.ServiceCallback(messageType, (CommServiceResult)messageData) : "";
			return page != null ? page.CallbackMessage(messageType, messageData) : "";
		}

		/// <summary>Takes over the value and status of a device variable into the assistant's data.</summary>
		public void SetParameter(InstanceVariable variable)
		{
			if (variable == null)
				return;
			InstanceVariable devDataVar = string.IsNullOrEmpty(variable.BlockType)
				? deviceData.GetVariable(variable.ID)
				: deviceData.GetVariable(variable.ID, variable.BlockType, variable.BlockNo);
			if (devDataVar != null)
			{
				devDataVar.ValueStr = variable.ValueStr;
				devDataVar.Status = variable.Status;
			}
		}

		public virtual void OnLanguageChanged(TextProvider dictionary)
		{
			this.dictionary = dictionary;
			cmdBack.Text = "< " + dictionary.Text("5349");
			cmdCancel.Text = dictionary.Text("12");
			page?.OnLanguageChanged(dictionary);
			devicePage?.OnLanguageChanged(dictionary);
			updateButtons();
		}

		public virtual void OnOnlineStateChanged(DtmContext context)
		{
			this.context = context;
			page?.OnOnlineStateChanged();
			devicePage?.OnOnlineStateChanged();
		}
	}
}
