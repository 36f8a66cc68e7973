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

		private AssistentPageBase page;
		private DtmMethodArgument arg;
		private bool asyncActionPending;
		private string cancelMsgTextId;
		private bool cancelMsgEnabled;
		private Panel panelAction;
		private Panel panelEdit;
		private Button cmdBack;
		private Button cmdFwd;
		private Button cmdCancel;

		public Assistent2BaseControl()
		{
			panelAction = new Panel { Dock = DockStyle.Bottom, Height = 40 };
			panelEdit = new Panel { Dock = DockStyle.Fill };
			cmdCancel = new Button { Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(424, 8), Size = new Size(88, 24), FlatStyle = FlatStyle.System };
			cmdFwd = new Button { Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(520, 8), Size = new Size(96, 24), FlatStyle = FlatStyle.System };
			cmdBack = new Button { Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Location = new Point(328, 8), Size = new Size(88, 24), FlatStyle = FlatStyle.System };
			cmdBack.Click += cmdBack_Click;
			cmdFwd.Click += cmdFwd_Click;
			cmdCancel.Click += cmdCancel_Click;
			panelAction.Controls.AddRange(new Control[] { cmdCancel, cmdFwd, cmdBack });
			Controls.Add(panelEdit);
			Controls.Add(panelAction);
			Size = new Size(648, 392);
		}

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
			if (page != null)
			{
				panelEdit.Controls.Remove(page);
				page.Dispose();
			}
			page = navigator.getPageControl() as AssistentPageBase;
			if (page == null)
				return false;
			page.OnDataChanged += (s, e) => updateButtons();
			page.OnAsyncActionFinished += (s, success) =>
			{
				// the action the forward button started has ended: on success the assistant goes on
				bool stepOn = asyncActionPending && success;
				asyncActionPending = false;
				if (stepOn)
					stepForward();
				else
					updateButtons();
			};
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

		private void updateButtons()
		{
			AssiStep step = navigator.CurrentStepInfo;
			cmdFwd.Text = step.LastStep ? dictionary.Text("6186") : navigator.GetForwardText();
			cmdFwd.Enabled = !navigator.BlockStepForward && step.DataValid;
			cmdBack.Enabled = navigator.GetStepBackEnabled();
			cmdCancel.Enabled = !navigator.BlockStepCancel;
		}

		private void cmdBack_Click(object sender, EventArgs e)
		{
			if (navigator.PrevStep() > 0)
				showPage();
		}

		private void cmdFwd_Click(object sender, EventArgs e)
		{
			if (!page.ValidatePage())
				return;
			// a page that starts an action (e.g. a download) goes on once the action has finished
			if (page.StartAsynchronousAction())
			{
				asyncActionPending = true;
				cmdFwd.Enabled = cmdBack.Enabled = false;
				return;
			}
			stepForward();
		}

		private void stepForward()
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
			OnAssistentFinished?.Invoke(this, false, null, AssiNavigator.DownloadRequestMode.no);
		}

		/// <summary>Hands a callback of the frame on to the current page.</summary>
		public string CallbackMessage(string messageType, object messageData)
		{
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
			updateButtons();
		}

		public virtual void OnOnlineStateChanged(DtmContext context)
		{
			this.context = context;
			page?.OnOnlineStateChanged();
		}
	}
}
