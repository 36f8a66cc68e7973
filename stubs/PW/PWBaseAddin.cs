// Stand-in for PWBaseAddin, the frame's add-in base classes: clsPWBaseAddin (what an add-in derives from: it takes the
// frame's calls and hands them to the add-in's overrides) and ctrlPWBaseAddinControl (the base of the controls the
// frame puts into its windows). Only what the add-ins 043 and 020 use.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using PWID.Classes;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;

namespace PWBaseAddin.BaseClasses
{
	public abstract class clsPWBaseAddin : IPACTwareAddin
	{
		protected clsPWBaseAddin(string guid, PACTwareEnumAddinTyp addinTyp)
		{
			Id = guid;
			AddinTyp = addinTyp;
		}

		public string Id { get; }
		public PACTwareEnumAddinTyp AddinTyp { get; }
		/// <summary>The frame's user interface kernel, handed over by Initialize.</summary>
		public IPACTwareUIKernel UIKernel { get; private set; }
		/// <summary>The frame's language id (1031 German until the frame sets another).</summary>
		public int Language { get; private set; } = 1031;

		public event EventHandler<PACTwareEventBaseArgs> MenuChangedEvent;

		public bool Initialize(IPACTwareUIKernel uiKernel)
		{
			UIKernel = uiKernel;
			return InitializeObject();
		}

		public bool Unload()
		{
			bool result = UnloadObject();
			UIKernel = null;
			return result;
		}

		public void SetLanguage(int languageId)
		{
			Language = languageId;
			OnLanguage();
		}

		public ReadOnlyCollection<PACTwareMenuItem> GetMenu(PACTwareEnumMenuTyp typ, IPACTwareProjectNode node)
		{
			List<PACTwareMenuItem> menu = new List<PACTwareMenuItem>();
			SetMenu(menu, typ, node);
			return new ReadOnlyCollection<PACTwareMenuItem>(menu);
		}

		public string StartApplication(PACTwareEnumUserinterfaceType typ, string typinfo)
		{
			return OnStartApplication(typ, typinfo);
		}

		public PACTwareUserInterfaceInformation GetUserInterfaceInformation(PACTwareEnumUserinterfaceType typ, string typinfo)
		{
			return GetUserInterfaceControlName(typ, typinfo);
		}

		protected virtual bool InitializeObject()
		{
			return UIKernel != null;
		}

		protected virtual bool UnloadObject()
		{
			return true;
		}

		/// <summary>Called after the language changed; the add-ins reload their texts in their overrides.</summary>
		protected virtual void OnLanguage()
		{
		}

		/// <summary>Tells the frame to ask for the menu of this type again.</summary>
		protected void OnMenuChangedEvent(PACTwareEnumMenuTyp typ, IPACTwareProjectNode node)
		{
			EventHandler<PACTwareEventBaseArgs> handler = MenuChangedEvent;
			if (handler != null)
				handler(this, new PACTwareEventBaseArgs());
		}

		protected abstract string OnStartApplication(PACTwareEnumUserinterfaceType typ, string typinfo);
		protected abstract void SetMenu(List<PACTwareMenuItem> menu, PACTwareEnumMenuTyp typ, IPACTwareProjectNode node);
		protected abstract PACTwareUserInterfaceInformation GetUserInterfaceControlName(PACTwareEnumUserinterfaceType typ, string typinfo);
	}
}

namespace PWBaseAddin.BaseControls
{
	/// <summary>Base of an add-in's WinForms control: the frame creates it, calls Initialise with the add-in and its window, and Unload before closing.</summary>
	public class ctrlPWBaseAddinControl : UserControl, IPACTwareDescriptor
	{
		public string Id { get; private set; } = "";
		public string DescriptorName { get; private set; } = "";
		/// <summary>The add-in that asked for this control.</summary>
		public object SourceObject { get; private set; }
		/// <summary>The frame window holding this control.</summary>
		public IPACTwareWindow ControlParent { get; private set; }
		/// <summary>The caption the frame shows for this control.</summary>
		public string Caption { get; set; } = "";

		public bool Initialise(object sourceObject, IPACTwareWindow controlParent)
		{
			SourceObject = sourceObject;
			ControlParent = controlParent;
			return OnControlInitialise();
		}

		public bool Unload()
		{
			return OnControlUnload();
		}

		protected void SetPACTwareDescriptor(string guid, string name)
		{
			Id = guid;
			DescriptorName = name;
		}

		protected virtual bool OnControlInitialise()
		{
			return SourceObject != null;
		}

		protected virtual bool OnControlUnload()
		{
			return true;
		}

		/// <summary>Called when the frame's language changed; the controls reload their texts in their overrides.</summary>
		protected virtual void OnLanguage()
		{
		}
	}
}
