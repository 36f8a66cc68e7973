using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using VVO.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
	/// <summary>
	/// Base of the screens the frame opens for a DTM function: on Init it reads the context from
	/// the DTM business object, loads the texts of its language and registers as a GUI, so the
	/// business object's messages reach serviceCallback and executionContextChanged.
	/// </summary>
	public class FdtControlBase : UserControl, IDtmActiveXControl, IDtmGui
	{
		public enum ConnectionStates
		{
			None,
			Disconnected,
			DtmConnected,
			Edit,
			Online,
			Offline,
			commError
		}

		protected IDtmBo dtmBo;
		protected string fdtInvokeId;
		/// <summary>The FDT function id the screen was opened for (DtmFunctions.FunctionID).</summary>
		protected int fdtAppId;
		protected DtmContext context;
		protected TextProvider dictionary;

		/// <summary>Smallest size the screen needs; the frame gets it as the control's minimum size.</summary>
		public Size MinimalSize
		{
			get { return MinimumSize; }
			set { MinimumSize = value; }
		}

		#region IDtmActiveXControl
		public bool Init(string invokeId, string functionCall, IDtm dtm)
		{
			dtmBo = dtm as IDtmBo;
			if (dtmBo == null)
				return false;
			fdtInvokeId = invokeId;

			FdtXmlElement call = new FdtXmlDocument(functionCall).SelectSingleElement("x:FDT/x:FDTFunctionCall");
			if (call == null || !int.TryParse(call.GetAttribute("func:functionId"), out fdtAppId))
				fdtAppId = (int)FdtInterface.DtmFunctions.FunctionID.fdtOfflineParameterize;

			context = readContext(dtmBo.CallbackMessageString("GetContext", ""));
			dictionary = new TextProvider(context.DtmPath + "\\language");
			dictionary.ChangeLanguage(languageId(context));

			dtmBo.CallbackRegisterGui(invokeId, fdtAppId.ToString(), this);
			try
			{
				return addFdtAxInit();
			}
			catch (Exception e)
			{
				Debug.WriteLine("addFdtAxInit failed: " + e, "FdtControlBase");
				return false;
			}
		}

		public bool PrepareToRelease()
		{
			bool released = addFdtAxPrepareToRelease() == 1;
			if (released && dtmBo != null)
				dtmBo.CallbackUnRegisterGui(fdtInvokeId);
			return released;
		}
		#endregion

		#region IDtmGui
		public void CallbackMessageVoid(string messageType, string messageData)
		{
			// A message from another thread (the Bluetooth channel hands the PIN dialog its data from its own) is handled
			// on the screen's thread, as the frame's COM hands an ActiveX its calls: controls shown from another thread
			// are never drawn.
			if (InvokeRequired)
			{
				Invoke(() => CallbackMessageVoid(messageType, messageData));
				return;
			}
			if (messageType == "ContextChanged")
			{
				DtmContext oldContext = context;
				context = readContext(messageData);
				if (context.LanguageId != oldContext.LanguageId)
					dictionary.ChangeLanguage(languageId(context));
				executionContextChanged(oldContext);
			}
			else
				serviceCallback(messageType, messageData);
		}

		/// <summary>
		/// Same as CallbackMessageVoid; a screen of this base holds no data of its own, so it
		/// reports no unsaved changes ("GuiDataModified" gives "0").
		/// </summary>
		public string CallbackMessageString(string messageType, string messageData)
		{
			CallbackMessageVoid(messageType, messageData);
			return "0";
		}
		#endregion

		/// <summary>
		/// The DTM's context as the screen works with it: with the frame's container, the functions of its
		/// namespace and the data of the device type (error codes, event list labels, ...) as the DTM's own context.
		/// </summary>
		private DtmContext readContext(string xml)
		{
			DtmContext read = DtmContext.DeSerialize(xml);
			read.SpecificFunctionContext.FdtContainer = dtmBo.FdtContainer;
			read.FunctionCall = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(read.FunctionNameSpace);
			DtmLibrary.DataResourceProviderBase.InitAll4Dtm(read);
			return read;
		}

		private static int languageId(DtmContext context)
		{
			int id;
			return int.TryParse(context.LanguageId, out id) ? id : 1033;
		}

		/// <summary>Screen specific initialisation, after context and texts are there.</summary>
		protected virtual bool addFdtAxInit()
		{
			return true;
		}

		/// <summary>Called when the frame releases the screen; 1 allows the release.</summary>
		protected virtual int addFdtAxPrepareToRelease()
		{
			return 1;
		}

		/// <summary>A message of the business object (e.g. "ServiceCallback" with a CommServiceResult).</summary>
		protected virtual void serviceCallback(string messageType, string messageData)
		{
		}

		/// <summary>The context changed (language, online state ...); context holds the new one.</summary>
		protected virtual void executionContextChanged(DtmContext oldContext)
		{
		}

		protected void sendMessageToBo(string messageType, string messageData)
		{
			dtmBo.CallbackMessageVoid(messageType, messageData);
		}

		protected string sendMessageToBoString(string messageType, string messageData)
		{
			return dtmBo.CallbackMessageString(messageType, messageData);
		}

		/// <summary>
		/// Asks the frame to close the screen; without a frame container, or where the frame did not
		/// open this screen by its request, the form holding the screen is closed once the call that
		/// asked for it has returned, as a frame closes it (a view closing on a job's result would else
		/// close, and its frame release the DTM, inside the DTM's cyclic job processing).
		/// </summary>
		protected void closeUIRequest()
		{
			IFdtActiveX frame = context?.SpecificFunctionContext?.FdtContainer as IFdtActiveX;
			Form form = FindForm();
			if ((frame == null || !frame.CloseActiveXControlRequest(fdtInvokeId)) && form != null)
				form.BeginInvoke(form.Close);
		}
	}
}
