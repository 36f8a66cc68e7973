using System;
using System.Drawing;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// A page shown in the edit area of the main view or in an assistant.
	/// </summary>
	public interface IPageInterface
	{
		bool InitPage(DtmContext context, Parameters paramList, Page Pg, IHostInterface Host, InstanceVariables DevData, ViewSettings viewSettings, int blockNo, TextProvider dictionary);
		void Release();
		bool Lock { get; set; }
		void OnParameterChanged();
		void OnViewSettingsChanged(ViewSettings newSettings);
		bool OnApply();
		Size MinimalSize { get; }
		string ServiceCallback(string messageType, CommServiceResult messageData);
		void OnLanguageChanged(TextProvider dictionary);
		void OnOnlineStateChanged();
		void OnParameterStatusChanged();
		void OnCommunicationActive(int commJob);
	}

	/// <summary>
	/// The view hosting the pages (MainView): pages reach the DTM through it.
	/// </summary>
	public interface IHostInterface
	{
		string DoActions(string actionType, string actionData);
		string DoActions(string actionType, string actionData, int blockNo);
		bool StartCommJob(JobRequestData rd);
		InstanceVariables GetOnlineDeviceData();
		void OnParameterChanged(bool treeUpdateRequired);
		void OnMinimalSizeChanged();
		bool AssistantMode();
		string AssistantType();
		void ActionFunction(string function, DtmContext context, TextProvider dictionary, Parameters paramList, XmlElement dynInfo, string pageName, InstanceVariables devData, int blockNo);
		void ShowPage(string pageId);
		int FdtAppId();
	}

	/// <summary>
	/// A control holding a running assistant; the host forwards its callbacks and changed variables.
	/// </summary>
	public interface IAssistentContainer
	{
		string CallbackMessage(string messageType, object messageData);
		void SetParameter(InstanceVariable variable);
	}

	/// <summary>
	/// The step part of an assistant, driven by the back and forward buttons of its container.
	/// </summary>
	public interface IAssistentControl
	{
		void NextStep();
		void PrevStep();
		AssiStep CurrentStepInfo { get; }
		Size MinimumSize { get; }
		event EventHandler OnStepChanged;
	}

	/// <summary>
	/// A page that may switch the assistant buttons of its host on and off.
	/// </summary>
	public interface IAssistentButtonsManagement
	{
		void InitializeAssistentButtonsManagement(Action<bool> setEnableForwardButton, Action<bool> setEnableCancelButton, Action<bool> setEnableBackButton);
	}

	/// <summary>
	/// Step names of the calibration assistants; a step's name is the text of its constant.
	/// </summary>
	public class AssHelper
	{
		public static class AssistentSteps
		{
			public const string stepCalInfo = "stepCalInfo";
			public const string stepGetCounts = "stepGetCounts";
			public const string stepCalGetWeight = "stepCalGetWeight";
			public const string stepCalGetWeightStatic = "stepCalGetWeightStatic";
			public const string stepCalInfoFinal = "stepCalInfoFinal";
			public const string stepNullGetCounts = "stepNullGetCounts";
			public const string stepNullCalInfoFinal = "stepNullCalInfoFinal";
			public const string stepPulseCalInfoFinal = "stepPulseCalInfoFinal";
		}
	}
}

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
	/// <summary>
	/// A parameter control that the page layout places through these bounds.
	/// </summary>
	public interface ISgControlHelper
	{
		int Left { get; set; }
		int Width { get; set; }
		int Top { get; set; }
		int Height { get; set; }
		bool IsVisible { get; }
	}
}
