using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Jigfdt.Fdt100;

namespace FdtFrame
{
	/// <summary>
	/// The frame side the DTM calls: container, events, topology, dialogs and ActiveX requests.
	/// Everything the DTM reports is written to the log.
	/// </summary>
	public class Frame : IFdtContainer, IDtmEvents, IFdtTopology, IFdtDialog, IFdtActiveX, IDtmScanEvents
	{
		private readonly TextWriter log;
		private readonly string schemaPath;
		private readonly List<string> received = new List<string>();
		/// <summary>The DTMs the frame started, by system tag; the windows it opened for them, by invoke id.</summary>
		public readonly Dictionary<string, VeTestCsDtm.DtmMainProxy> Dtms = new Dictionary<string, VeTestCsDtm.DtmMainProxy>();
		private readonly Dictionary<string, Form> windows = new Dictionary<string, Form>();
		/// <summary>Raised with the user interface a DTM asked the frame to open (e.g. its PIN dialog).</summary>
		public event Action<Control> ControlOpened;
		/// <summary>Raised while the frame waits, between its messages (its idle time).</summary>
		public event Action Idle;

		public Frame(TextWriter log, string schemaPath)
		{
			this.log = log;
			this.schemaPath = schemaPath;
		}

		private void Log(string text)
		{
			lock (received) received.Add(text);
			log.WriteLine("frame <- " + text);
		}

		/// <summary>
		/// Waits for the DTM to report an event starting with the text, serving the frame's message loop
		/// meanwhile (the DTM works its jobs on a window timer); the event, or null when the time ran out.
		/// </summary>
		public string WaitFor(string text, int milliseconds)
		{
			DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
			do
			{
				lock (received)
				{
					string found = received.Find(e => e.StartsWith(text));
					if (found != null)
					{
						received.Remove(found);
						return found;
					}
				}
				Application.DoEvents();
				Idle?.Invoke();
				Thread.Sleep(10);
			} while (DateTime.Now < end);
			return null;
		}

		#region IFdtContainer
		public string GetXmlSchemaPath() { return schemaPath; }
		public bool LockDataSet(string systemTag) { Log("LockDataSet " + systemTag); return true; }
		public bool SaveRequest(string systemTag) { Log("SaveRequest " + systemTag); return true; }
		public bool UnlockDataSet(string systemTag) { Log("UnlockDataSet " + systemTag); return true; }
		#endregion

		#region IDtmEvents
		public void OnApplicationClosed(string invokeId) { Log("OnApplicationClosed " + invokeId); }
		public void OnChannelFunctionChanged(string systemTag, string channelPath) { Log("OnChannelFunctionChanged " + channelPath); }
		public void OnDownloadFinished(string invokeId, bool success) { Log("OnDownloadFinished " + invokeId + " " + success); }
		public void OnErrorMessage(string systemTag, string errorMessage) { Log("OnErrorMessage " + errorMessage); }
		public void OnFunctionChanged(string systemTag) { Log("OnFunctionChanged " + systemTag); }
		public void OnInvokedFunctionFinished(string invokeId, bool success) { Log("OnInvokedFunctionFinished " + invokeId + " " + success); }
		public void OnNavigation(string systemTag) { Log("OnNavigation " + systemTag); }
		public void OnOnlineStateChanged(string systemTag, bool onlineState) { Log("OnOnlineStateChanged " + onlineState); }
		public void OnParameterChanged(string systemTag, string parameter) { Log("OnParameterChanged " + parameter); }
		public void OnPreparedToRelease(string systemTag) { Log("OnPreparedToRelease " + systemTag); }
		public void OnPreparedToReleaseCommunication(string systemTag) { Log("OnPreparedToReleaseCommunication " + systemTag); }
		public void OnPrint(string systemTag, string functionCall) { Log("OnPrint " + functionCall); }
		public void OnProgress(string systemTag, string title, short percent, bool show) { Log("OnProgress " + title + " " + percent + "%"); }
		public void OnScanResponse(string invokeId, string response) { Log("OnScanResponse " + invokeId + " " + response); }
		public void OnScanHardwareResponse(string invokeId, string response) { Log("OnScanHardwareResponse " + invokeId + " " + response); }
		public void OnUploadFinished(string invokeId, bool success) { Log("OnUploadFinished " + invokeId + " " + success); }
		#endregion

		#region IFdtTopology
		/// <summary>The system tags of the DTMs the frame put below a channel of a DTM, by channel path (systemTag/channel).</summary>
		public readonly Dictionary<string, List<string>> Children = new Dictionary<string, List<string>>();
		public string CreateChild(string deviceType, string channelPath) { Log("CreateChild " + channelPath); return ""; }
		public bool DeleteChild(string systemTag, string channelPath) { Log("DeleteChild " + systemTag); return false; }
		public string GetChildNodes(string systemTag, string channelPath)
		{
			List<string> children;
			string tags = "";
			if (Children.TryGetValue(channelPath, out children))
				foreach (string child in children)
					tags += "<DtmSystemTag systemTag=\"" + child + "\"/>";
			return "<FDT xmlns=\"x-schema:DTMSystemTagListSchema.xml\"><DtmChildList><DtmSystemTagList>" + tags + "</DtmSystemTagList></DtmChildList></FDT>";
		}
		public IDtm GetDtmForSystemTag(string systemTag) { VeTestCsDtm.DtmMainProxy dtm; return Dtms.TryGetValue(systemTag, out dtm) ? dtm : null; }
		public string GetDtmInfoList() { return ""; }
		public string GetParentNodes(string systemTag) { return ""; }
		public bool MoveChild(string systemTag, string destinationchannelPath) { return false; }
		public bool ReleaseDtmForSystemTag(string systemTag) { return true; }
		#endregion

		#region IFdtDialog
		public string UserDialog(string systemTag, string userMessage)
		{
			Log("UserDialog " + userMessage);
			return "";
		}
		#endregion

		#region IFdtActiveX
		/// <summary>Opens the DTM's user interface for the function in a window of its own.</summary>
		public bool OpenActiveXControlRequest(string systemTag, string functionCall)
		{
			Log("OpenActiveXControlRequest " + functionCall);
			VeTestCsDtm.DtmMainProxy dtm;
			if (!Dtms.TryGetValue(systemTag, out dtm))
				return false;
			string invokeId = "FdtFrame_window_" + windows.Count + "_" + DateTime.Now.Ticks;
			Form form = new Form { Text = "FdtFrame - " + systemTag };
			windows[invokeId] = form;
			IDtmActiveXControl activeX = Program.OpenActiveX(dtm, form, invokeId, functionCall, log);
			if (activeX == null)
			{
				windows.Remove(invokeId);
				return false;
			}
			form.FormClosed += delegate { windows.Remove(invokeId); activeX.PrepareToRelease(); };
			form.Show();
			ControlOpened?.Invoke((Control)activeX);
			return true;
		}

		public bool CloseActiveXControlRequest(string invokeId)
		{
			Log("CloseActiveXControlRequest " + invokeId);
			Form form;
			if (!windows.TryGetValue(invokeId, out form))
				return false;
			form.BeginInvoke((Action)form.Close);
			return true;
		}
		#endregion
	}
}
