/*
 * Hosts an add-in control in a form that the frame can retitle or unload from any thread. Both
 * calls post the work to the UI thread without waiting and report success at once through
 * Frame.Done; closing the form, by the user or through BeginUnload, unloads the control.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using PWBaseAddin.BaseControls;
using PWID.Enumerations;
using PWID.Interfaces;

namespace AddinHost
{
	/// <summary>A window of the frame holding an add-in's control; closing it unloads the control.</summary>
	public class FrameWindow : Form, IPACTwareWindow
	{
		public FrameWindow(ctrlPWBaseAddinControl control, IPACTwareDescriptor source, PACTwareEnumUserinterfaceType typ, string typinfo)
		{
			Id = Guid.NewGuid().ToString("B");
			Control = control;
			Source = source;
			UiTyp = typ;
			UiTypInfo = typinfo;
			// Taken before docking, so the form opens at the control's own size.
			ClientSize = control.Size;
			StartPosition = FormStartPosition.CenterScreen;
			control.Dock = DockStyle.Fill;
			Controls.Add(control);
			FormClosing += (s, e) => Control.Unload();
		}

		public string Id { get; }
		public ctrlPWBaseAddinControl Control { get; }
		public string Caption { get { return Text; } }
		public PACTwareEnumUserinterfaceType UiTyp { get; }
		public string UiTypInfo { get; }
		public IPACTwareDescriptor Source { get; }

		public IAsyncResult BeginSetCaption(string sender, string caption, AsyncCallback callback, object state)
		{
			OnUiThread(() => Text = caption);
			return Frame.Done(true, callback);
		}

		public IAsyncResult BeginUnload(string sender, AsyncCallback callback, object state)
		{
			OnUiThread(Close);
			return Frame.Done(true, callback);
		}

		public bool EndUnload(IAsyncResult asyncResult)
		{
			return ((Task<bool>)asyncResult).Result;
		}

		private void OnUiThread(Action action)
		{
			// Before the handle exists there is no UI thread to post to, so the action runs on the
			// caller's thread.
			if (IsHandleCreated && InvokeRequired)
				BeginInvoke(action);
			else
				action();
		}
	}
}
