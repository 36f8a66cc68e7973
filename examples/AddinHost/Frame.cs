using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using CommDtmStandIn;
using Jigfdt.Fdt100;
using PWBaseAddin.BaseControls;
using PWID.Classes;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;

namespace AddinHost
{
	/// <summary>
	/// The frame as its add-ins see it: user interface kernel, kernel, project actions, catalogue and the thread invoker.
	/// Requests complete at once; their results are Tasks (an IAsyncResult) that the End* calls read.
	/// </summary>
	public class Frame : IPACTwareUIKernel, IPACTwareKernel, IPACTwareUserInterface, IPACTwareAction, IPACTwareCatalogue, IPACTwareGUIThreadInvoker
	{
		private readonly Control invoker = new Control();
		private readonly List<IPACTwareWindow> windows = new List<IPACTwareWindow>();
		private readonly List<Type> registeredTypes = new List<Type>();
		private readonly List<IPACTwareCatalogueNode> catalogue;
		private IPACTwareProjectNode selected;

		/// <param name="scanAddresses">the addresses the Ethernet communication DTM asks</param>
		public Frame(params string[] scanAddresses)
		{
			invoker.CreateControl();
			Project = new Project(this);
			catalogue = new List<IPACTwareCatalogueNode>
			{
				new CatalogueEntry("ZALVAREN Ethernet", "", new[] { EthernetChannel.VvoBusCategory }, new string[0], node =>
				{
					EthernetCommunicationDtm dtm = new EthernetCommunicationDtm(node);
					dtm.ScanAddresses.AddRange(scanAddresses);
					return dtm;
				}),
				new CatalogueEntry("Radar Sensor 6X", "<fdt:DtmDeviceTypes xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><fdt:DtmDeviceType manufacturerId=\"98\" deviceTypeId=\"11061\" subDeviceType=\"11061\"/></fdt:DtmDeviceTypes>",
					new string[0], new[] { EthernetChannel.VvoBusCategory }, null),
			};
		}

		/// <summary>A window is about to be shown.</summary>
		public event Action<FrameWindow> WindowOpened;
		public event EventHandler<PACTwareEventBaseArgs> InitialiseFinishedEvent;
		public event EventHandler<PACTwareEventActionProjectNodeArgs> SetSelectedProjectNodeEvent;
		public event EventHandler<PACTwareEventBeforeActionProjectArgs> BeforeNewProjectEvent;
		public event EventHandler<PACTwareEventActionProjectArgs> NewProjectEvent;
		public event EventHandler<PACTwareEventActionProjectArgs> OpenProjectEvent;

		public Project Project { get; }
		IPACTwareProject IPACTwareKernel.Project { get { return Project; } }
		public IPACTwareKernel PACTwareKernel { get { return this; } }
		public IPACTwareCatalogue Catalogue { get { return this; } }
		public IPACTwareUserInterface UserInterface { get { return this; } }
		public IPACTwareAction Action { get { return this; } }
		public IPACTwareGUIThreadInvoker GUIThreadInvoker { get { return this; } }
		public PACTwareEnumUserRole UserRole { get; set; } = PACTwareEnumUserRole.Installer;
		public ReadOnlyCollection<IPACTwareCatalogueNode> Collection { get { return catalogue.AsReadOnly(); } }
		public IPACTwareProjectNode SelectedProjectNode { get { return selected; } }
		public IEnumerable<IPACTwareWindow> WindowCollection { get { return windows.ToArray(); } }
		public IEnumerable<Type> RegisteredTypes { get { return registeredTypes; } }

		/// <summary>The user interface is up: the add-ins may open their windows now.</summary>
		public void InitialiseFinished()
		{
			InitialiseFinishedEvent?.Invoke(this, new PACTwareEventBaseArgs());
		}

		/// <summary>
		/// Asks the add-in for the control of the user interface, creates it from the add-in's assembly, puts it into a window
		/// and shows the window until it closes.
		/// </summary>
		public bool ShowWindow(IPACTwareDescriptor source, PACTwareEnumUserinterfaceType typ, string typinfo)
		{
			PACTwareUserInterfaceInformation information = ((IPACTwareAddin)source).GetUserInterfaceInformation(typ, typinfo);
			if (information == null)
				return false;
			ctrlPWBaseAddinControl control = (ctrlPWBaseAddinControl)source.GetType().Assembly.CreateInstance(information.ControlName);
			FrameWindow window = new FrameWindow(control, source, typ, typinfo);
			windows.Add(window);
			if (!control.Initialise(source, window))
			{
				windows.Remove(window);
				return false;
			}
			window.Text = control.Caption;
			window.FormClosed += (s, e) => windows.Remove(window);
			WindowOpened?.Invoke(window);
			// the add-ins' windows are all modal (PACTwareEnumWindowDisplayTyp MODAL or MODALDIALOG)
			window.ShowDialog();
			window.Dispose();
			return true;
		}

		public IAsyncResult BeginShowWindow(string sender, IPACTwareDescriptor source, PACTwareEnumUserinterfaceType typ, string typinfo, AsyncCallback callback, object state)
		{
			return Done(ShowWindow(source, typ, typinfo), callback);
		}

		public bool EndShowWindow(IAsyncResult asyncResult)
		{
			return ((Task<bool>)asyncResult).Result;
		}

		public IPACTwareWindow GetWindow(string id)
		{
			return windows.FirstOrDefault(w => w.Id == id);
		}

		public IAsyncResult BeginInvoke(Delegate method, params object[] args)
		{
			return invoker.BeginInvoke(method, args);
		}

		public IAsyncResult BeginSetSelectedProjectNode(string sender, IPACTwareProjectNode node, AsyncCallback callback, object state)
		{
			selected = node;
			SetSelectedProjectNodeEvent?.Invoke(this, new PACTwareEventActionProjectNodeArgs(node));
			return Done(true, callback);
		}

		public bool EndSetSelectedProjectNode(IAsyncResult asyncResult)
		{
			return ((Task<bool>)asyncResult).Result;
		}

		/// <summary>Types (COM interfaces) the frame has to pass between the add-ins and the DTMs.</summary>
		public IAsyncResult BeginRegisterType(Type type, AsyncCallback callback, object state)
		{
			if (!registeredTypes.Contains(type))
				registeredTypes.Add(type);
			return Done(true, callback);
		}

		public bool EndRegisterType(IAsyncResult asyncResult)
		{
			return ((Task<bool>)asyncResult).Result;
		}

		/// <summary>Starts an empty project, unless a handler of BeforeNewProjectEvent cancels.</summary>
		public IAsyncResult BeginNewProject(string sender, string fileName, PACTwareEnumSaveMode saveMode, AsyncCallback callback, object state)
		{
			PACTwareEventBeforeActionProjectArgs before = new PACTwareEventBeforeActionProjectArgs();
			BeforeNewProjectEvent?.Invoke(this, before);
			if (!before.Cancel)
			{
				selected = null;
				Project.Clear();
				NewProjectEvent?.Invoke(this, new PACTwareEventActionProjectArgs());
			}
			return Done(!before.Cancel, callback);
		}

		public bool EndNewProject(IAsyncResult asyncResult)
		{
			return ((Task<bool>)asyncResult).Result;
		}

		internal static Task<T> Done<T>(T result, AsyncCallback callback)
		{
			Task<T> task = Task.FromResult(result);
			callback?.Invoke(task);
			return task;
		}
	}

	/// <summary>A DTM of the catalogue; Create makes its DTM object for a project node (null where the frame has none).</summary>
	public class CatalogueEntry : IPACTwareCatalogueNode
	{
		private readonly Func<ProjectNode, object> create;

		public CatalogueEntry(string name, string deviceTypeId, string[] supportedProtocols, string[] requiredProtocols, Func<ProjectNode, object> create)
		{
			Id = Guid.NewGuid().ToString("B");
			Name = name;
			DeviceTypeId = deviceTypeId;
			SupportedProtocols = new PACTwareProtocolCollection(supportedProtocols);
			RequiredProtocols = new PACTwareProtocolCollection(requiredProtocols);
			this.create = create;
		}

		public string Id { get; }
		public string Name { get; }
		public string DeviceTypeId { get; }
		public System.Drawing.Icon Icon { get { return System.Drawing.SystemIcons.Application; } }
		public PACTwareProtocolCollection SupportedProtocols { get; }
		public PACTwareProtocolCollection RequiredProtocols { get; }

		/// <summary>The DTMs of this frame go online and take part in project uploads.</summary>
		public bool UseCaseSupported(PACTwareEnumDeviceUseCase useCase)
		{
			return useCase == PACTwareEnumDeviceUseCase.enumOnlineConnect || useCase == PACTwareEnumDeviceUseCase.enumProjectUpload;
		}

		public object Create(ProjectNode node)
		{
			return create == null ? null : create(node);
		}
	}
}
