using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Jigfdt.Fdt100;
using VVO.EddDtmSuite.Runtime;
using VeTestCsDtm;

namespace FdtFrame
{
	/// <summary>
	/// The FDT frame's part: creates the DTM of dtm/ through DtmMainProxy and drives its start,
	/// printing what the DTM answers.
	/// </summary>
	public static class Program
	{
		public const string ProgId = "ZALVAREN.EddDtmSuite.Puls";
		public const string SystemTag = "FdtFrame_1";

		/// <summary>The FDT init document naming the device type of dtm/ (manufacturer 98, type 11061).</summary>
		public const string DeviceType =
			"<FDT xmlns=\"x-schema:DTMInitSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">" +
			"<fdt:DtmDeviceType manufacturerId=\"98\" deviceTypeId=\"11061\" subDeviceType=\"11061\" />" +
			"</FDT>";

		/// <summary>The FDT function call for function 1 (offline parameterization).</summary>
		public const string FunctionCall =
			"<FDT xmlns=\"x-schema:DTMFunctionCallSchema.xml\" xmlns:func=\"x-schema:DTMFunctionsSchema.xml\">" +
			"<FDTFunctionCall func:functionId=\"1\" />" +
			"</FDT>";

		public const string UserInfo = "<FDT xmlns=\"x-schema:FDTUserInformationSchema.xml\"><FDTUserInformation userLevel=\"planningEngineer\" userName=\"frame\" /></FDT>";

		/// <summary>The bus category of the DTM's VVO channel.</summary>
		public const string VvoBusCategory = "41AC4930-B617-11D4-9393-004033A0F806";

		/// <summary>The DTMs of dtm/'s communication device types (type=): Ethernet and Bluetooth LE.</summary>
		public static readonly Dictionary<string, string> CommProgIds = new Dictionary<string, string>
		{
			{ "210000", "ZALVAREN.EddDtmSuite.Ethernet" }, { "260000", "ZALVAREN.EddDtmSuite.Bluetooth" }
		};

		/// <summary>Creates the DTM and runs it from Init to its information; returns the proxy. deviceType: the FDT init
		/// document of the device type to create (the one of dtm/ by default), progId and systemTag: the DTM's.</summary>
		public static DtmMainProxy Start(Frame frame, TextWriter log, string deviceType = DeviceType, string progId = ProgId, string systemTag = SystemTag)
		{
			DtmMainProxy dtm = new DtmMainProxy();
			((IDtmBo)dtm).Init(progId);
			dtm.InitNew();
			frame.Dtms[systemTag] = dtm;
			log.WriteLine("Environment: " + dtm.Environment(systemTag, frame));
			log.WriteLine("InitNew: " + dtm.InitNew(deviceType));
			log.WriteLine("Config: " + dtm.Config(UserInfo));
			log.WriteLine("SetLanguage: " + dtm.SetLanguage(1033));
			log.WriteLine("GetFunctions: " + dtm.GetFunctions("<FDT xmlns=\"x-schema:FDTOperationPhaseSchema.xml\" operationPhase=\"engineering\" />"));
			log.WriteLine("GetInformation: " + dtm.GetInformation());
			return dtm;
		}

		/// <summary>
		/// Saves the DTM's instance into a stream of the frame (IPersistStreamInit) and, as a frame opening its
		/// project, creates a new DTM that loads it and starts as an existing instance; returns that DTM.
		/// </summary>
		public static DtmMainProxy SaveAndLoad(DtmMainProxy dtm, Frame frame, TextWriter log)
		{
			FrameStream stream = new FrameStream();
			dtm.Save(stream, true);
			log.WriteLine("Save: " + stream.Length + " bytes");
			stream.Seek(0, 0, IntPtr.Zero);

			DtmMainProxy loaded = new DtmMainProxy();
			((IDtmBo)loaded).Init(ProgId);
			loaded.Load(stream);
			frame.Dtms[SystemTag] = loaded;
			log.WriteLine("Load Environment: " + loaded.Environment(SystemTag, frame));
			log.WriteLine("Load Config: " + loaded.Config(UserInfo));
			return loaded;
		}

		/// <summary>The entry (ExportedVariable) of that name of a channel's VVO parameters and the documents that hold it; null without one.</summary>
		private static XmlElement exportedVariable(IFdtChannel channel, string name, out XmlDocument parameters, out XmlNode information)
		{
			parameters = new XmlDocument();
			parameters.LoadXml(channel.GetChannelParameters("FDT", VvoBusCategory));
			information = parameters.GetElementsByTagName("VvoInformationChannel")[0];
			if (information == null)
				return null;
			XmlDocument variables = new XmlDocument();
			variables.LoadXml(information.InnerText);
			return (XmlElement)variables.SelectSingleNode("//ExportedVariable[@newName='" + name + "']");
		}

		/// <summary>Sets the device's address in the DTM's VVO channel parameters.</summary>
		public static void SetDeviceAddress(DtmMainProxy dtm, string deviceAddress, TextWriter log)
		{
			SetExportedVariable(dtm, "TargetAddress", deviceAddress, log);
		}

		/// <summary>Sets a device parameter the DTM exports in its VVO channel parameters (e.g. CommunicationHardwareSel, the
		/// interface the frame reaches a controller by: 1 RS232, 4 Ethernet).</summary>
		public static void SetExportedVariable(DtmMainProxy dtm, string name, string value, TextWriter log)
		{
			foreach (IFdtChannel channel in (System.Collections.IEnumerable)dtm.GetChannels())
			{
				XmlDocument parameters;
				XmlNode information;
				XmlElement variable = exportedVariable(channel, name, out parameters, out information);
				if (variable == null)
					continue;
				variable.SetAttribute("value", value);
				information.InnerText = variable.OwnerDocument.OuterXml;
				log.WriteLine("SetChannelParameters: " + channel.SetChannelParameters("FDT", VvoBusCategory, parameters.OuterXml));
			}
		}

		/// <summary>The device address the DTM's VVO channel parameters hold.</summary>
		public static string GetDeviceAddress(DtmMainProxy dtm)
		{
			foreach (IFdtChannel channel in (System.Collections.IEnumerable)dtm.GetChannels())
			{
				XmlDocument parameters;
				XmlNode information;
				XmlElement address = exportedVariable(channel, "TargetAddress", out parameters, out information);
				if (address != null)
					return address.GetAttribute("value");
			}
			return null;
		}

		/// <summary>
		/// The frame's project below a DTM with a communication channel (e.g. a controller): a DTM of the device type (the one
		/// of dtm/ by default) started under the parent's first channel at the bus address, as the frame's topology then lists
		/// it to the parent. Returns the child.
		/// </summary>
		public static DtmMainProxy AddChild(DtmMainProxy parent, Frame frame, string address, TextWriter log, string deviceType = DeviceType)
		{
			IFdtChannel channel = null;
			foreach (IFdtChannel c in (System.Collections.IEnumerable)parent.GetChannels())
				channel = channel ?? c;
			string path = channel.GetChannelPath(), systemTag = path + "_" + address;
			DtmMainProxy child = Start(frame, log, deviceType, ProgId, systemTag);
			SetDeviceAddress(child, address, log);
			if (!frame.Children.ContainsKey(path))
				frame.Children[path] = new List<string>();
			frame.Children[path].Add(systemTag);
			return child;
		}

		/// <summary>Sets the device's address and hands the DTM the frame's communication channel to it.</summary>
		public static bool SetCommunication(DtmMainProxy dtm, IFdtCommunication communication, string deviceAddress, TextWriter log)
		{
			SetDeviceAddress(dtm, deviceAddress, log);
			bool set = dtm.SetCommunication(communication);
			log.WriteLine("SetCommunication: " + set);
			return set;
		}

		/// <summary>Asks the DTM to upload (or download) its parameters and waits for it to report the end.</summary>
		public static bool Transfer(DtmMainProxy dtm, Frame frame, bool upload, string invokeId, TextWriter log)
		{
			bool started = upload ? dtm.UploadRequest(invokeId, "") : dtm.DownloadRequest(invokeId, "");
			log.WriteLine((upload ? "UploadRequest: " : "DownloadRequest: ") + started);
			string finished = started ? frame.WaitFor((upload ? "OnUploadFinished " : "OnDownloadFinished ") + invokeId, 60000) : null;
			return finished != null && finished.EndsWith("True");
		}

		/// <summary>Writes a value into the DTM's instance data (IDtmSingleInstanceDataAccess), as the frame's parameter list does.</summary>
		public static void WriteInstance(DtmMainProxy dtm, string id, string value, TextWriter log)
		{
			log.WriteLine("Write " + id + ": " + dtm.Write("<FDT xmlns=\"x-schema:DTMItemListSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><DtmItemList>" +
				"<DtmItem fdt:id=\"" + id + "\"><fdt:Variant><fdt:StringData string=\"" + value + "\"/></fdt:Variant></DtmItem></DtmItemList></FDT>"));
		}

		/// <summary>The value of the DTM's instance data (IDtmSingleInstanceDataAccess.Read); null when it has none.</summary>
		public static string ReadInstance(DtmMainProxy dtm, string id)
		{
			XmlDocument response = new XmlDocument();
			response.LoadXml(dtm.Read("<FDT xmlns=\"x-schema:DTMItemListSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><DtmItemSelectionList>" +
				"<DtmItemSelection fdt:id=\"" + id + "\"/></DtmItemSelectionList></FDT>"));
			XmlElement data = (XmlElement)response.SelectSingleNode("//*[@string or @number]");
			return data == null ? null : data.HasAttribute("string") ? data.GetAttribute("string") : data.GetAttribute("number");
		}

		/// <summary>
		/// The online jobs, each reported to the log: connect and device status; a changed damping downloaded, set back
		/// offline (compare: different) and uploaded again from the device (compare: equal).
		/// </summary>
		public static void Online(DtmMainProxy dtm, Frame frame, IFdtCommunication communication, string deviceAddress, TextWriter log)
		{
			SetCommunication(dtm, communication, deviceAddress, log);
			log.WriteLine("GetDeviceStatus: " + dtm.GetDeviceStatus());
			WriteInstance(dtm, "Damping", "2.5", log);
			log.WriteLine("Download: " + Transfer(dtm, frame, false, "FdtFrame_download", log));
			WriteInstance(dtm, "Damping", "0", log);
			log.WriteLine("Compare: " + ((IDtmOnlineDiagnosis)dtm).Compare());
			log.WriteLine("Upload: " + Transfer(dtm, frame, true, "FdtFrame_upload", log));
			log.WriteLine("Damping: " + ReadInstance(dtm, "Damping"));
			log.WriteLine("Compare: " + ((IDtmOnlineDiagnosis)dtm).Compare());
		}

		/// <summary>
		/// The frame's release of the DTM's communication after online work: PrepareToReleaseCommunication, and once the
		/// DTM has ended its jobs and gone offline, ReleaseCommunication.
		/// </summary>
		public static bool ReleaseCommunication(DtmMainProxy dtm, Frame frame, TextWriter log)
		{
			// an earlier going offline (a reconnect) is not the one asked for here
			while (frame.WaitFor("OnOnlineStateChanged False", 0) != null) { }
			bool prepared = dtm.PrepareToReleaseCommunication();
			log.WriteLine("PrepareToReleaseCommunication: " + prepared);
			if (prepared)
				frame.WaitFor("OnOnlineStateChanged False", 10000);
			bool released = dtm.ReleaseCommunication();
			log.WriteLine("ReleaseCommunication: " + released);
			return released;
		}

		/// <summary>
		/// Opens a function of GetFunctions as a frame does: the ActiveX the DTM names for it, created and put into the
		/// frame's window; a function without one the DTM runs itself (InvokeFunctionRequest). Returns the ActiveX, null when
		/// there is none or its Init failed.
		/// </summary>
		public static IDtmActiveXControl OpenFunction(DtmMainProxy dtm, Form form, string functionCall, TextWriter log)
		{
			string guid = dtm.GetActiveXGuid(functionCall);
			log.WriteLine("GetActiveXGuid: " + guid);
			if (guid == "")
			{
				log.WriteLine("InvokeFunctionRequest: " + dtm.InvokeFunctionRequest("FdtFrame_invoke", functionCall));
				return null;
			}
			return OpenActiveX(dtm, form, "FdtFrame_invoke", functionCall, log);
		}

		/// <summary>
		/// The ActiveX of the ProgId the DTM names for the function, put into the form and initialised; null when the DTM
		/// has no such control or its Init failed.
		/// </summary>
		public static IDtmActiveXControl OpenActiveX(DtmMainProxy dtm, Form form, string invokeId, string functionCall, TextWriter log)
		{
			string progId = dtm.GetActiveXProgId(functionCall);
			log.WriteLine("GetActiveXProgId: " + progId);
			Type controlType = typeof(DtmMainProxy).Assembly.GetType(progId);
			if (controlType == null)
				return null;
			Control control = (Control)Activator.CreateInstance(controlType);
			IDtmActiveXControl activeX = (IDtmActiveXControl)control;
			form.ClientSize = control.Size;
			control.Dock = DockStyle.Fill;
			form.Controls.Add(control);
			bool init = activeX.Init(invokeId, functionCall, dtm);
			log.WriteLine("ActiveX Init: " + init);
			return init ? activeX : null;
		}

		/// <summary>
		/// The frame's part for a communication DTM: the DTM gets its communication and its channel scans; the example
		/// device's DTM, put on the channel at the address the scan found for the device (deviceAddress), uploads its
		/// parameters through the channel and releases its communication (disconnect). True when the upload succeeded.
		/// </summary>
		public static bool OnChannel(DtmMainProxy comm, Frame frame, string deviceAddress, TextWriter log)
		{
			log.WriteLine("SetCommunication: " + comm.SetCommunication(null));
			IFdtChannel channel = null;
			foreach (IFdtChannel c in (System.Collections.IEnumerable)comm.GetChannels())
				channel = channel ?? c;
			XmlDocument parameters = new XmlDocument();
			parameters.LoadXml(channel.GetChannelParameters("", ""));
			string busCategory = ((XmlElement)parameters.GetElementsByTagName("FDTChannelType")[0]).GetAttribute("gatewayBusCategory");
			log.WriteLine("ScanRequest: " + ((IFdtChannelScan)channel).ScanRequest("FdtFrame_scan", "<FDT xmlns=\"x-schema:FDTScanRequestSchema.xml\" " +
				"xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><ScanMode scanMode=\"allAddresses\" fdt:busCategory=\"" + busCategory + "\"/></FDT>"));
			string found;
			do
				found = frame.WaitFor("OnScanResponse FdtFrame_scan", 60000);
			while (found != null && !found.Contains("\"" + deviceAddress + "\""));
			log.WriteLine("Found: " + (found != null));
			if (found == null)
				return false;

			DtmMainProxy child = Start(frame, log, systemTag: SystemTag + "_child");
			SetCommunication(child, (IFdtCommunication)channel, deviceAddress, log);
			bool uploaded = Transfer(child, frame, true, "FdtFrame_channel_upload", log);
			log.WriteLine("Upload: " + uploaded);
			ReleaseCommunication(child, frame, log);
			log.WriteLine("PrepareToRelease (child): " + child.PrepareToRelease());
			return uploaded;
		}

		/// <summary>
		/// type=210000 (Ethernet) or type=260000 (Bluetooth LE) with device=ip [pin=PIN | psk=PSK]: starts the communication
		/// DTM of that type and a field device stand-in at the loopback address (on Ethernet port 8200; on Bluetooth in
		/// the radio's reach, under a MAC address made from the IP address), which wants the PIN or PSK; the Ethernet
		/// channel is pointed at the device's network (RouterIPAddress: the PC's address there, host 1 or 2); then the frame's part on the channel (OnChannel).
		/// </summary>
		public static int Channel(Frame frame, string type, string[] args, TextWriter log)
		{
			Func<string, string> arg = name => Array.Find(args, a => a.StartsWith(name + "="))?.Substring(name.Length + 1);
			System.Net.IPAddress ip = System.Net.IPAddress.Parse(arg("device"));
			DtmMainProxy comm = Start(frame, log, DeviceType.Replace("\"11061\"", "\"" + type + "\""), CommProgIds[type], SystemTag + "_comm");
			using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(ip, type == "210000" ? 8200 : 0) { Pin = arg("pin"), Psk = arg("psk") })
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				string address = device.VvoEndPoint.ToString();
				if (type == "260000")
				{
					string mac = "02-00-" + BitConverter.ToString(ip.GetAddressBytes());
					device.AdvertiseOnBluetooth(mac.Replace('-', ':'));
					address = "Random:" + mac;
				}
				else
				{
					// the PC's own address in the device's network, around which the scan asks
					byte[] pc = ip.GetAddressBytes();
					pc[3] = (byte)(pc[3] == 1 ? 2 : 1);
					WriteInstance(comm, "RouterIPAddress", new System.Net.IPAddress(pc).ToString(), log);
				}
				bool uploaded = OnChannel(comm, frame, address, log);
				log.WriteLine("PrepareToReleaseCommunication: " + comm.PrepareToReleaseCommunication());
				frame.WaitFor("OnPreparedToReleaseCommunication " + SystemTag + "_comm", 10000);
				log.WriteLine("ReleaseCommunication: " + comm.ReleaseCommunication());
				log.WriteLine("PrepareToRelease: " + comm.PrepareToRelease());
				return uploaded ? 0 : 1;
			}
		}

		/// <summary>
		/// FdtFrame.exe [device=ip] [function=N]: starts the DTM, saves and loads its instance; with device= it starts a field
		/// device stand-in at that loopback address and runs the online jobs through the frame's Ethernet channel to it; then
		/// opens function N of GetFunctions (1 by default) in the frame's window, and on close releases what it opened.
		/// FdtFrame.exe type=210000|260000 device=ip [pin=PIN | psk=PSK]: the communication DTM of that type (Channel).
		/// </summary>
		[STAThread]
		public static int Main(string[] args)
		{
			// A frame runs in its user's culture (language and country); where the machine names none (the C locale), in that
			// of the language it sets the DTM to
			if (System.Globalization.CultureInfo.CurrentCulture.Name == "")
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(1033);
			Frame frame = new Frame(Console.Out, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schemas"));
			string type = Array.Find(args, a => a.StartsWith("type="));
			if (type != null)
				return Channel(frame, type.Substring(5), args, Console.Out);
			DtmMainProxy created = Start(frame, Console.Out);
			DtmMainProxy dtm = SaveAndLoad(created, frame, Console.Out);
			Console.WriteLine("PrepareToRelease (saved instance): " + created.PrepareToRelease());

			string device = Array.Find(args, a => a.StartsWith("device="));
			DeviceStandIn.FieldDevice fieldDevice = null;
			if (device != null)
			{
				fieldDevice = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse(device.Substring(7)), 0);
				fieldDevice.SetVvoIdentification();
				fieldDevice.SetVvoParameters();
				Online(dtm, frame, new CommDtmStandIn.EthernetChannel(frame), fieldDevice.VvoEndPoint.ToString(), Console.Out);
			}

			// The frame opens the function its user names (function=N) in its window: else online the online
			// parameterization (12), offline the offline one (1).
			string function = Array.Find(args, a => a.StartsWith("function="));
			string functionCall = FunctionCall.Replace("\"1\"", "\"" + (function != null ? function.Substring(9) : fieldDevice != null ? "12" : "1") + "\"");
			Form form = new Form();
			form.Text = "FdtFrame - " + SystemTag;
			IDtmActiveXControl activeX = OpenFunction(dtm, form, functionCall, Console.Out);
			form.FormClosed += delegate
			{
				if (activeX != null)
					Console.WriteLine("ActiveX PrepareToRelease: " + activeX.PrepareToRelease());
				if (fieldDevice != null)
					ReleaseCommunication(dtm, frame, Console.Out);
				Console.WriteLine("PrepareToRelease: " + dtm.PrepareToRelease());
				if (fieldDevice != null) fieldDevice.Dispose();
			};
			Application.Run(form);
			return 0;
		}
	}
}
