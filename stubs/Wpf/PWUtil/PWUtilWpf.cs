// Stand-in for PWUtil.WPF, the WPF part of the frame's add-in SDK: ctrlPWBaseWPFControl (the base of an add-in's WPF
// control that the frame puts into its windows; the WPF sibling of PWBaseAddin's ctrlPWBaseAddinControl),
// EnhancedDataGrid (the SDK's data grid) and AsyncActionHelper (messages shown through the frame's user interface
// thread). Only what the add-in 020 (ProjectWizzardPW6) uses.
using System;
using System.Windows;
using System.Windows.Controls;
using PWID.Enumerations;
using PWID.Interfaces;

namespace PWUtil.WPF.Controls
{
	/// <summary>Base of an add-in's WPF control: the frame creates it, calls Initialise with the add-in and its window, and Unload before closing.</summary>
	public class ctrlPWBaseWPFControl : UserControl, IPACTwareDescriptor
	{
		public string Id { get; private set; } = "";
		/// <summary>The add-in that asked for this control.</summary>
		public object SourceObject { get; private set; }
		/// <summary>The frame window holding this control.</summary>
		public IPACTwareWindow ControlParent { get; private set; }

		public bool Initialise(object sourceObject, IPACTwareWindow controlParent)
		{
			SourceObject = sourceObject;
			ControlParent = controlParent;
			Id = controlParent != null ? controlParent.Id : "";
			return OnControlInitialise();
		}

		public bool Unload()
		{
			return OnControlUnload();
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

	/// <summary>Shows messages for an add-in on the frame's user interface thread without waiting for them.</summary>
	public static class AsyncActionHelper
	{
		public static IAsyncResult ShowMessageBox(IPACTwareUIKernel uiKernel, IPACTwareDescriptor source, string message, string caption, PACTwareEnumMessageTypes messageType)
		{
			MessageBoxImage image = messageType == PACTwareEnumMessageTypes.PACTWARE_MESSAGE_ERROR ? MessageBoxImage.Error : MessageBoxImage.Information;
			Func<MessageBoxResult> show = () => MessageBox.Show(message, caption, MessageBoxButton.OK, image);
			return uiKernel.GUIThreadInvoker.BeginInvoke(show);
		}
	}
}

namespace PWUtil.WPF.Classes.GridControl
{
	/// <summary>The SDK's data grid: the add-in uses only what the WPF DataGrid itself has (columns, binding, selection).</summary>
	public class EnhancedDataGrid : DataGrid
	{
	}
}
