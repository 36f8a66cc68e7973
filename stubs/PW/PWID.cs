// Stand-in for PWID, the frame's add-in interface assembly (interfaces, enumerations, classes and event args through
// which the frame and its add-ins talk). Only the members the add-ins 043 (PW5) and 020 (PW6) use. The frame's side
// (kernel, project, catalogue, windows) is implemented by the host: see examples/AddinHost.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using PWID.Classes;
using PWID.Enumerations;
using PWID.EventArgs;

namespace PWID.Enumerations
{
	public enum PACTwareEnumAddinTyp { Tool, PROJECTASSISTENT }

	public enum PACTwareEnumMenuTyp { ProjectMenu, ToolsMenu, ExtrasMenu, FILE, VIEW, PROJECTMENUSTRIP }

	public enum PACTwareEnumUserinterfaceType
	{
		WindowModal, About, ABOUT = About, Options, FrmOperative, FrmWizIdentifyFieldInstrument, USERINTERFACE, EnumGraphic,
		PACTWARE_USERINTERFACETYPE_PROJECTMANAGER
	}

	public enum PACTwareEnumWindowDisplayTyp { MODAL, MODALDIALOG }

	public enum PACTwareEnumSaveMode { UndirectSave }

	public enum PACTwareEnumUserRole { PACT_OPERATOR, PACT_MAINTAINER, Installer, Administrator }

	public enum PACTwareEnumProjectNodeTyp { NtDevice, DEVICE = NtDevice, NtChannel }

	public enum PACTwareEnumNodeOnlineState
	{
		Offline, enumNoCommunication, enumOnlineNotVerified, Connected, ConnectedWithoutAddress, Online, OnlineInError,
		ONLINE_CONNECTED, ONLINE_CONNECTED_UPLOADED
	}

	public enum PACTwareEnumDeviceUseCase
	{
		enumOnlineConnect, enumProjectUpload, enumDeviceUseCaseOnlineParameterization, enumDeviceUseCaseHardwareDownload
	}

	public enum PACTwareEnumMessageTypes { PACTWARE_MESSAGE_ERROR }
}

namespace PWID.EventArgs
{
	public class PACTwareEventBaseArgs : System.EventArgs
	{
	}

	public class PACTwareEventActionProjectNodeArgs : PACTwareEventBaseArgs
	{
		public PACTwareEventActionProjectNodeArgs(PWID.Interfaces.IPACTwareProjectNode projectNode) { ProjectNode = projectNode; }
		public PWID.Interfaces.IPACTwareProjectNode ProjectNode { get; }
	}

	public class PACTwareEventActionProjectArgs : PACTwareEventBaseArgs
	{
	}

	public class PACTwareEventBeforeActionProjectArgs : PACTwareEventBaseArgs
	{
		public bool Cancel { get; set; }
	}
}

namespace PWID.Classes
{
	/// <summary>A menu entry an add-in hands the frame; TypInfo comes back to the add-in when the entry is chosen.</summary>
	public class PACTwareMenuItem
	{
		public PACTwareMenuItem(bool enabled, string text, bool isChecked, bool visible, object image, object shortcut,
			PACTwareEnumUserinterfaceType uiTyp, string typInfo)
		{
			Enabled = enabled;
			Text = text;
			Checked = isChecked;
			Visible = visible;
			UiTyp = uiTyp;
			TypInfo = typInfo;
		}

		public bool Enabled { get; }
		public string Text { get; }
		public bool Checked { get; }
		public bool Visible { get; }
		public PACTwareEnumUserinterfaceType UiTyp { get; }
		public string TypInfo { get; }
	}

	/// <summary>Names the control class (in the add-in's assembly) the frame creates for a user interface.</summary>
	public class PACTwareUserInterfaceInformation
	{
		public PACTwareUserInterfaceInformation(string controlName)
		{
			ControlName = controlName;
		}

		public PACTwareUserInterfaceInformation(string controlName, PACTwareEnumWindowDisplayTyp displayTyp) : this(controlName)
		{
			DisplayTyp = displayTyp;
		}

		public string ControlName { get; }
		public PACTwareEnumWindowDisplayTyp DisplayTyp { get; }
	}

	public class PACTwareProtocol
	{
		public PACTwareProtocol(string id) { Id = id; }
		public string Id { get; }
	}

	/// <summary>The protocols of a catalogue entry; the frame's collection counts from 1.</summary>
	public class PACTwareProtocolCollection
	{
		private readonly List<PACTwareProtocol> protocols = new List<PACTwareProtocol>();

		public PACTwareProtocolCollection(params string[] ids)
		{
			foreach (string id in ids)
				protocols.Add(new PACTwareProtocol(id));
		}

		public int Count { get { return protocols.Count; } }
		public PACTwareProtocol this[int index] { get { return protocols[index - 1]; } }
	}
}

namespace PWID.Interfaces
{
	public interface IPACTwareDescriptor
	{
		string Id { get; }
	}

	/// <summary>What the frame calls on every add-in (clsPWBaseAddin implements it).</summary>
	public interface IPACTwareAddin : IPACTwareDescriptor
	{
		PACTwareEnumAddinTyp AddinTyp { get; }
		bool Initialize(IPACTwareUIKernel uiKernel);
		bool Unload();
		string StartApplication(PACTwareEnumUserinterfaceType typ, string typinfo);
		PACTwareUserInterfaceInformation GetUserInterfaceInformation(PACTwareEnumUserinterfaceType typ, string typinfo);
		event EventHandler<PACTwareEventBaseArgs> MenuChangedEvent;
	}

	public interface IPACTwareAddinKernel
	{
		IAsyncResult BeginGetMenu(PACTwareEnumMenuTyp typ, IPACTwareProjectNode node, AsyncCallback callback, object state);
		ReadOnlyCollection<PACTwareMenuItem> EndGetMenu(IAsyncResult asyncResult);
	}

	public interface IPACTwareLog { }
	public interface IPACTwareErrorHandler { }

	public interface IPACTwareAction
	{
		IAsyncResult BeginNewProject(string sender, string fileName, PACTwareEnumSaveMode saveMode, AsyncCallback callback, object state);
		bool EndNewProject(IAsyncResult asyncResult);
		event EventHandler<PACTwareEventBeforeActionProjectArgs> BeforeNewProjectEvent;
		event EventHandler<PACTwareEventActionProjectArgs> NewProjectEvent;
		event EventHandler<PACTwareEventActionProjectArgs> OpenProjectEvent;
	}

	public interface IPACTwareUserInterface
	{
		event EventHandler<PACTwareEventBaseArgs> InitialiseFinishedEvent;
	}

	public interface IPACTwareCatalogue
	{
		ReadOnlyCollection<IPACTwareCatalogueNode> Collection { get; }
	}

	/// <summary>A DTM the frame knows: DeviceTypeId holds its fdt:DtmDeviceType entries as XML.</summary>
	public interface IPACTwareCatalogueNode : IPACTwareDescriptor
	{
		string Name { get; }
		string DeviceTypeId { get; }
		System.Drawing.Icon Icon { get; }
		PACTwareProtocolCollection SupportedProtocols { get; }
		PACTwareProtocolCollection RequiredProtocols { get; }
		bool UseCaseSupported(PACTwareEnumDeviceUseCase useCase);
	}

	public interface IPACTwareProjectNode : IPACTwareDescriptor
	{
		string Caption { get; }
		string DeviceName { get; }
		PACTwareEnumProjectNodeTyp NodeTyp { get; }
		PACTwareEnumNodeOnlineState OnlineState { get; }
		IPACTwareCatalogueNode CatalogueObject { get; }
		ReadOnlyCollection<IPACTwareProjectNode> Children { get; }
		ReadOnlyCollection<IPACTwareProjectNode> Parents { get; }
		IAsyncResult BeginGetObjectPointer(string sender, AsyncCallback callback, object state);
		object EndGetObjectPointer(IAsyncResult asyncResult);
		IAsyncResult BeginReleaseObjectPointer(string sender, AsyncCallback callback, object state);
		bool EndReleaseObjectPointer(IAsyncResult asyncResult);
		/// <summary>Registers an object that receives the events of the node's DTM (IDtmEvents, IDtmScanEvents).</summary>
		IAsyncResult BeginAddObjectCallbackObserver(string name, object observer, AsyncCallback callback, object state);
		IAsyncResult BeginRemoveObjectCallbackObserver(string name, object observer, AsyncCallback callback, object state);
		bool EndAddObjectCallbackObserver(IAsyncResult asyncResult);
	}

	public interface IPACTwareProject
	{
		ReadOnlyCollection<IPACTwareProjectNode> Collection { get; }
		IPACTwareProjectNode GetProjectNode(string id);
		IAsyncResult BeginAddProjectNodeFromCatalogue(string sender, string parentId, string catalogueId, AsyncCallback callback, object state);
		string EndAddProjectNodeFromCatalogue(IAsyncResult asyncResult);
		IAsyncResult BeginConnectNode(string sender, string id, bool withChildren, bool verify, AsyncCallback callback, object state);
		bool EndConnectNode(IAsyncResult asyncResult);
		IAsyncResult BeginDisconnectNode(string sender, string id, bool withChildren, AsyncCallback callback, object state);
		bool EndDisconnectNode(IAsyncResult asyncResult);
		IAsyncResult BeginUploadNode(string sender, string id, bool withChildren, bool verify, AsyncCallback callback, object state);
		bool EndUploadNode(IAsyncResult asyncResult);
		void CancelUpload(IAsyncResult asyncResult);
	}

	public interface IPACTwareKernel
	{
		IPACTwareProject Project { get; }
		IPACTwareCatalogue Catalogue { get; }
		IPACTwareUserInterface UserInterface { get; }
		IPACTwareAction Action { get; }
		PACTwareEnumUserRole UserRole { get; }
		IPACTwareProjectNode SelectedProjectNode { get; }
		IAsyncResult BeginSetSelectedProjectNode(string sender, IPACTwareProjectNode node, AsyncCallback callback, object state);
		bool EndSetSelectedProjectNode(IAsyncResult asyncResult);
		IAsyncResult BeginRegisterType(Type type, AsyncCallback callback, object state);
		bool EndRegisterType(IAsyncResult asyncResult);
		event EventHandler<PACTwareEventActionProjectNodeArgs> SetSelectedProjectNodeEvent;
	}

	/// <summary>A window of the frame holding an add-in's control.</summary>
	public interface IPACTwareWindow : IPACTwareDescriptor
	{
		string Caption { get; }
		PACTwareEnumUserinterfaceType UiTyp { get; }
		string UiTypInfo { get; }
		IPACTwareDescriptor Source { get; }
		IAsyncResult BeginSetCaption(string sender, string caption, AsyncCallback callback, object state);
		IAsyncResult BeginUnload(string sender, AsyncCallback callback, object state);
		bool EndUnload(IAsyncResult asyncResult);
	}

	public interface IPACTwareUIKernel
	{
		IPACTwareKernel PACTwareKernel { get; }
		IPACTwareGUIThreadInvoker GUIThreadInvoker { get; }
		IEnumerable<IPACTwareWindow> WindowCollection { get; }
		IPACTwareWindow GetWindow(string id);
		IAsyncResult BeginShowWindow(string sender, IPACTwareDescriptor source, PACTwareEnumUserinterfaceType typ, string typinfo, AsyncCallback callback, object state);
		bool EndShowWindow(IAsyncResult asyncResult);
	}

	/// <summary>Runs delegates on the frame's user interface thread.</summary>
	public interface IPACTwareGUIThreadInvoker
	{
		IAsyncResult BeginInvoke(Delegate method, params object[] args);
	}

	public interface IPACTwareUIKernelAction
	{
		IAsyncResult BeginDoProjectNodeAction(string sender, IPACTwareProjectNode node, PACTwareEnumUserinterfaceType typ, string typinfo, bool modal, AsyncCallback callback, object state);
		bool EndDoProjectNodeAction(IAsyncResult asyncResult);
	}

	/// <summary>The frame's program parameters (PACTwareProgramParameterSchema XML).</summary>
	public interface IPACTwareProgramParameter
	{
		string Parameter { get; }
		IAsyncResult BeginSetParameter(string sender, string parameter, AsyncCallback callback, object state);
		bool EndSetParameter(IAsyncResult asyncResult);
	}
}
