/*
 * Keeps the frame's project as a flat, lock-guarded list of nodes whose parent and child links
 * form the tree. Adding from the catalogue creates a device node, lets the catalogue entry build
 * its DTM, and appends one child node per channel when that DTM exposes channels. Connect,
 * disconnect and upload look nodes up by id and finish synchronously, wrapping their result
 * through Frame.Done so each End method reads it back as a Task. Each node also counts the object
 * pointers handed out and relays scan events from its DTM to the observers registered under a
 * name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Jigfdt.Fdt100;
using PWID.Enumerations;
using PWID.Interfaces;

namespace AddinHost
{
	/// <summary>The frame's project: the tree of DTM nodes, with a channel node below a DTM for each of its channels.</summary>
	public class Project : IPACTwareProject
	{
		/// <summary>
		/// All nodes, device and channel alike, in the order added; sync guards it.
		/// </summary>
		private readonly List<ProjectNode> nodes = new List<ProjectNode>();
		private readonly object sync = new object();
		private readonly IPACTwareCatalogue catalogue;

		public Project(IPACTwareCatalogue catalogue)
		{
			this.catalogue = catalogue;
		}

		public ReadOnlyCollection<IPACTwareProjectNode> Collection
		{
			// Copies the list under the lock, so callers get a snapshot that later adds or a Clear
			// do not change.
			get { lock (sync) return nodes.Cast<IPACTwareProjectNode>().ToList().AsReadOnly(); }
		}

		public IPACTwareProjectNode GetProjectNode(string id)
		{
			lock (sync) return nodes.FirstOrDefault(n => n.Id == id);
		}

		internal void Clear()
		{
			lock (sync) nodes.Clear();
		}

		/// <summary>Adds a node for the catalogue entry below the node parentId (at the top for none) and gives its id.</summary>
		public IAsyncResult BeginAddProjectNodeFromCatalogue(string sender, string parentId, string catalogueId, AsyncCallback callback, object state)
		{
			// For a top-level add parentId is null, GetProjectNode finds nothing, and the check
			// below lets that through; only a non-null id without a node fails.
			ProjectNode parent = (ProjectNode)GetProjectNode(parentId);
			CatalogueEntry entry = (CatalogueEntry)catalogue.Collection.FirstOrDefault(c => c.Id == catalogueId);
			if (entry == null || (parentId != null && parent == null))
				return Task.FromException<string>(new ArgumentException("no catalogue entry " + catalogueId + " or parent " + parentId));
			ProjectNode node = new ProjectNode(entry, PACTwareEnumProjectNodeTyp.NtDevice, entry.Name, parent);
			// Create receives the node, so the node is built first and its Dtm stays null until
			// Create returns.
			node.Dtm = entry.Create(node);
			lock (sync)
			{
				nodes.Add(node);
				IDtmChannel channels = node.Dtm as IDtmChannel;
				// Channel nodes share the device's catalogue entry, take the channel path as
				// caption and get no DTM, so object pointers and uploads on them yield null and
				// false.
				if (channels != null)
					foreach (IFdtChannel channel in channels.GetChannels())
						nodes.Add(new ProjectNode(entry, PACTwareEnumProjectNodeTyp.NtChannel, channel.GetChannelPath(), node));
			}
			return Frame.Done(node.Id, callback);
		}

		public string EndAddProjectNodeFromCatalogue(IAsyncResult asyncResult)
		{
			return ((Task<string>)asyncResult).Result;
		}

		public IAsyncResult BeginConnectNode(string sender, string id, bool withChildren, bool verify, AsyncCallback callback, object state)
		{
			return SetState(id, PACTwareEnumNodeOnlineState.Connected, callback);
		}

		public bool EndConnectNode(IAsyncResult asyncResult)
		{
			return ((Task<bool>)asyncResult).Result;
		}

		public IAsyncResult BeginDisconnectNode(string sender, string id, bool withChildren, AsyncCallback callback, object state)
		{
			return SetState(id, PACTwareEnumNodeOnlineState.Offline, callback);
		}

		public bool EndDisconnectNode(IAsyncResult asyncResult)
		{
			return ((Task<bool>)asyncResult).Result;
		}

		/// <summary>Uploads the node's DTM (the frame's DTMs that implement IDtmOnlineParameter); others have nothing to upload.</summary>
		public IAsyncResult BeginUploadNode(string sender, string id, bool withChildren, bool verify, AsyncCallback callback, object state)
		{
			ProjectNode node = (ProjectNode)GetProjectNode(id);
			IDtmOnlineParameter dtm = node == null ? null : node.Dtm as IDtmOnlineParameter;
			// A node without a DTM, or with one lacking IDtmOnlineParameter, yields false without
			// calling anything; the invoke id is a fresh GUID each time.
			return Frame.Done(dtm != null && dtm.UploadRequest(Guid.NewGuid().ToString(), ""), callback);
		}

		public bool EndUploadNode(IAsyncResult asyncResult)
		{
			return ((Task<bool>)asyncResult).Result;
		}

		/// <summary>Uploads end inside BeginUploadNode, so none is left to cancel when this comes.</summary>
		public void CancelUpload(IAsyncResult asyncResult)
		{
		}

		private IAsyncResult SetState(string id, PACTwareEnumNodeOnlineState state, AsyncCallback callback)
		{
			ProjectNode node = (ProjectNode)GetProjectNode(id);
			if (node != null)
				node.OnlineState = state;
			return Frame.Done(node != null, callback);
		}
	}

	/// <summary>
	/// A node of the project. For its DTM it is the frame's event sink: scan responses go on to the objects registered as
	/// callback observers.
	/// </summary>
	public class ProjectNode : IPACTwareProjectNode, IDtmScanEvents
	{
		private readonly List<IPACTwareProjectNode> parents = new List<IPACTwareProjectNode>();
		private readonly List<IPACTwareProjectNode> children = new List<IPACTwareProjectNode>();
		/// <summary>
		/// Observers keyed by the name they registered under; a second registration under the same
		/// name replaces the first.
		/// </summary>
		private readonly Dictionary<string, object> observers = new Dictionary<string, object>();

		public ProjectNode(CatalogueEntry entry, PACTwareEnumProjectNodeTyp typ, string caption, ProjectNode parent)
		{
			Id = Guid.NewGuid().ToString("B");
			CatalogueObject = entry;
			NodeTyp = typ;
			Caption = caption;
			if (parent != null)
			{
				parents.Add(parent);
				parent.children.Add(this);
			}
		}

		public string Id { get; }
		public string Caption { get; }
		public string DeviceName { get { return CatalogueObject.Name; } }
		public PACTwareEnumProjectNodeTyp NodeTyp { get; }
		public PACTwareEnumNodeOnlineState OnlineState { get; internal set; } = PACTwareEnumNodeOnlineState.Offline;
		public IPACTwareCatalogueNode CatalogueObject { get; }
		public ReadOnlyCollection<IPACTwareProjectNode> Children { get { return children.AsReadOnly(); } }
		public ReadOnlyCollection<IPACTwareProjectNode> Parents { get { return parents.AsReadOnly(); } }
		/// <summary>The node's DTM object.</summary>
		public object Dtm { get; internal set; }
		/// <summary>
		/// Raised by each get and lowered by each release; the count never goes below zero.
		/// </summary>
		public int ObjectPointersHandedOut { get; private set; }

		public IAsyncResult BeginGetObjectPointer(string sender, AsyncCallback callback, object state)
		{
			ObjectPointersHandedOut++;
			return Frame.Done(Dtm, callback);
		}

		public object EndGetObjectPointer(IAsyncResult asyncResult)
		{
			return ((Task<object>)asyncResult).Result;
		}

		public IAsyncResult BeginReleaseObjectPointer(string sender, AsyncCallback callback, object state)
		{
			// A release without an outstanding pointer changes nothing and reports false; with a
			// count of 1, two releases give true and then false.
			bool handedOut = ObjectPointersHandedOut > 0;
			if (handedOut)
				ObjectPointersHandedOut--;
			return Frame.Done(handedOut, callback);
		}

		public bool EndReleaseObjectPointer(IAsyncResult asyncResult)
		{
			return ((Task<bool>)asyncResult).Result;
		}

		public IAsyncResult BeginAddObjectCallbackObserver(string name, object observer, AsyncCallback callback, object state)
		{
			lock (observers) observers[name] = observer;
			return Frame.Done(true, callback);
		}

		public IAsyncResult BeginRemoveObjectCallbackObserver(string name, object observer, AsyncCallback callback, object state)
		{
			// Removal goes by name alone; the observer argument is not compared.
			lock (observers) return Frame.Done(observers.Remove(name), callback);
		}

		public bool EndAddObjectCallbackObserver(IAsyncResult asyncResult)
		{
			return ((Task<bool>)asyncResult).Result;
		}

		public void OnScanResponse(string invokeId, string response)
		{
			object[] current;
			// Copying the values under the lock lets observers run outside it, so one may add or
			// remove observers from within its callback; objects not implementing IDtmScanEvents
			// are skipped.
			lock (observers) current = observers.Values.ToArray();
			foreach (IDtmScanEvents observer in current.OfType<IDtmScanEvents>())
				observer.OnScanResponse(invokeId, response);
		}

		public void OnScanHardwareResponse(string invokeId, string response)
		{
			object[] current;
			lock (observers) current = observers.Values.ToArray();
			foreach (IDtmScanEvents observer in current.OfType<IDtmScanEvents>())
				observer.OnScanHardwareResponse(invokeId, response);
		}
	}
}
