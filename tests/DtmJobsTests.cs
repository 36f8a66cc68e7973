using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Jigfdt.Fdt100;
using CommDtmStandIn;
using DeviceStandIn;
using FdtFrame;
using VeTestCsDtm;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
	public class DtmJobsTests
	{
		/// <summary>The frame's start of the DTM, handed the Ethernet channel stand-in to the device.</summary>
		private static DtmMainProxy online(FieldDevice device, StringWriter log, out Frame frame)
		{
			// The frame writes into the same log that the assertions later search, so its events
			// such as OnProgress and OnOnlineStateChanged can be checked there.
			frame = new Frame(log, Path.GetTempPath());
			// Passes the frame on to the overload below; the data access test uses that overload
			// directly with its own frame subclass.
			return online(device, log, frame);
		}

		private static DtmMainProxy online(FieldDevice device, StringWriter log, Frame frame)
		{
			DtmMainProxy dtm = Program.Start(frame, log);
			// A failed communication setup stops the test here, before any job runs against a DTM
			// that is not online.
			Assert.True(Program.SetCommunication(dtm, new EthernetChannel(frame), device.VvoEndPoint.ToString(), log));
			return dtm;
		}

		[Fact]
		public void FrameSavesTheDeviceInstanceAndLoadsItIntoANewDtm()
		{
			StringWriter log = new StringWriter();
			Frame frame = new Frame(log, Path.GetTempPath());
			DtmMainProxy created = Program.Start(frame, log);
			Program.SetDeviceAddress(created, "127.0.0.9:8100", log);

			// SaveAndLoad returns a second DTM, and the test keeps both; each one is released at
			// the end.
			DtmMainProxy loaded = Program.SaveAndLoad(created, frame, log);

			Assert.Contains("Load Config: True", log.ToString());
			Assert.Equal("127.0.0.9:8100", Program.GetDeviceAddress(loaded));
			Assert.True(created.PrepareToRelease());
			Assert.True(loaded.PrepareToRelease());
		}

		[Fact]
		public void FrameConnectsAndReadsTheDeviceStatusThroughItsChannel()
		{
			// NamurStatus 4 is the value the status document must report, as the entry with index
			// 4 and name "Error Nr. 4".
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.72"), 0) { NamurStatus = 4 })
			{
				device.SetVvoIdentification();
				StringWriter log = new StringWriter();
				Frame frame;
				DtmMainProxy dtm = online(device, log, out frame);

				string status = dtm.GetDeviceStatus();

				Assert.Contains("<fdt:EnumeratorEntry index=\"4\" name=\"Error Nr. 4\"/>", status);
				Assert.Contains("frame <- OnOnlineStateChanged True", log.ToString());
				Assert.Contains("frame <- OnProgress Reading device data", log.ToString());
				Program.ReleaseCommunication(dtm, frame, log);
				dtm.PrepareToRelease();
			}
		}

		[Fact]
		public void FrameDownloadsAChangedValueAndUploadsTheDevicesValueBack()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.74"), 0))
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				StringWriter log = new StringWriter();
				Frame frame;
				DtmMainProxy dtm = online(device, log, out frame);

				// The transfer flag false means download and true means upload, matching the
				// "download" and "upload" labels and the "Writing" and "Reading parameters"
				// progress messages.
				Program.WriteInstance(dtm, "Damping", "2.5", log);
				Assert.True(Program.Transfer(dtm, frame, false, "download", log));
				// Parameter {23, 0} holds Damping as ASCII text, so the downloaded 2.5 arrives as
				// "2.5".
				Assert.Equal("2.5", Encoding.ASCII.GetString(device.GetParameter(new byte[] { 23, 0 })));
				// the distance the device measures is not written
				Assert.Equal("4.2", Encoding.ASCII.GetString(device.GetParameter(new byte[] { 20, 0 })));
				// The instance is set to 0 before the upload, so reading back "2.5" proves that
				// the upload overwrote the instance with the device's value.
				Program.WriteInstance(dtm, "Damping", "0", log);
				Assert.True(Program.Transfer(dtm, frame, true, "upload", log));

				Assert.Equal("2.5", Program.ReadInstance(dtm, "Damping"));
				Assert.Contains("frame <- OnProgress Writing parameters", log.ToString());
				Assert.Contains("frame <- OnProgress Reading parameters", log.ToString());
				Program.ReleaseCommunication(dtm, frame, log);
				dtm.PrepareToRelease();
			}
		}

		[Fact]
		public void FrameComparesTheInstanceWithTheDevice()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.75"), 0))
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				StringWriter log = new StringWriter();
				Frame frame;
				DtmMainProxy dtm = online(device, log, out frame);
				// The upload comes first so that the instance matches the device and the first
				// Compare reports equal; changing Damping to 7 afterwards makes it notEqual.
				Assert.True(Program.Transfer(dtm, frame, true, "upload", log));

				string equal = ((IDtmOnlineDiagnosis)dtm).Compare();
				Program.WriteInstance(dtm, "Damping", "7", log);
				string changed = ((IDtmOnlineDiagnosis)dtm).Compare();

				Assert.Contains("<CompareResult statusFlag=\"equal\"", equal);
				Assert.Contains("<CompareResult statusFlag=\"notEqual\"", changed);
				Program.ReleaseCommunication(dtm, frame, log);
				dtm.PrepareToRelease();
			}
		}

		[Fact]
		public void FrameDoesNotDownloadToADeviceOfAnotherType()
		{
			// The device reports DtmId "11062", another type than the one the DTM expects, so the
			// download must be refused.
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.76"), 0) { DtmId = "11062" })
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				StringWriter log = new StringWriter();
				Frame frame;
				DtmMainProxy dtm = online(device, log, out frame);

				Program.WriteInstance(dtm, "Damping", "2.5", log);
				bool downloaded = Program.Transfer(dtm, frame, false, "download", log);

				Assert.False(downloaded);
				// Damping still holds the "0" that SetVvoParameters left, so nothing was written.
				Assert.Equal("0", Encoding.ASCII.GetString(device.GetParameter(new byte[] { 23, 0 })));
				Program.ReleaseCommunication(dtm, frame, log);
				dtm.PrepareToRelease();
			}
		}

		/// <summary>A parameter document the frame sets on a Foundation Fieldbus device without its user-defined bus section
		/// leaves the device's bus address as it is.</summary>
		[Fact]
		public void FoundationFieldbusAddressStaysWhenTheParameterDocumentHasNoBusSection()
		{
			InstanceVariables devData = new InstanceVariables();
			devData.Variables.Add(new InstanceVariable("TargetAddress", InstanceVariables.InstanceDataTypes.Ascii));
			// The address starts as "(0,20,0)", and the assertions require it unchanged after a
			// document whose BusInformation element is empty.
			devData.GetVariable("TargetAddress").ValueStr = "(0,20,0)";
			string result = "";
			bool addressChanged = false;

			// SetParameters reports through its return value whether anything changed, and through
			// the ref flag whether the address did; both must stay false.
			bool changed = new BusinfoHandlerFF(new VvoDeviceTypeInfo(), TestDtm.Context()).SetParameters(new FdtXmlDocument(
				"<FDT xmlns=\"x-schema:DTMParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><DtmDevice><BusInformation/></DtmDevice></FDT>"),
				devData, ref result, ref addressChanged);

			Assert.False(changed);
			Assert.False(addressChanged);
			Assert.Equal("(0,20,0)", devData.GetVariable("TargetAddress").ValueStr);
		}

		/// <summary>The frame reads a Modbus channel's parameters and sets them back with a new tag: the tag goes into the instance.</summary>
		[Fact]
		public void FrameSetsTheTagOfAModbusChannel()
		{
			DtmContext ctx = TestDtm.Context();
			ctx.DtmState = FdtTypes.FdtStates.configured;
			InstanceVariables devData = new InstanceVariables();
			// Each variable is an array of one element, one per channel, because the type below
			// declares only the channel "PV".
			foreach (string name in new[] { "ChannelTag", "ProtectedByChannelAssignement" })
				devData.Variables.Add(new InstanceVariableArray(name, InstanceVariables.InstanceDataTypes.Ascii, 1));
			VvoDeviceTypeInfo type = new VvoDeviceTypeInfo();
			type.fieldbusInformation = new FieldbusInfoModbus { channels = new[] { new ModbusProcessChannel { ChannelReference = "PV", DataType = "float", IecDataType = "REAL", ModbusDataTypes = "FLOAT", Address = "2000", Quantity = "2" } } };
			ChannelHandlerModbus handler = new ChannelHandlerModbus(type, ctx, devData, TestDtm.Texts(), new Parameters());
			// The edit handler always grants the edit by setting ok to true.
			handler.OnStartEdit += (object sender, ref bool ok, ref string message) => ok = true;
			FdtChannel channel = new FdtChannel("PV", ctx.DtmSystemTag, 0, null);
			string xml = "";
			// The channel's current parameter document is read first and then sent back with a
			// single change, so every other value stays as the handler produced it.
			handler.OnGetChannelParameter(channel, "", ref xml);
			bool success = false;

			// This works only if the read document contains the literal fdt:tag=""; otherwise
			// Replace changes nothing and the tag assertion fails.
			handler.OnSetChannelParameter(channel, "", xml.Replace("fdt:tag=\"\"", "fdt:tag=\"Level\""), ref success);

			Assert.True(success);
			Assert.Equal("Level", ((InstanceVariableArray)devData.GetVariable("ChannelTag")).Variables[0].ValueStr);
		}

		/// <summary>The frame's hardware scan (IDtmHardwareIdentification): the DTM's scan job reads the device's
		/// identification and the DTM answers the frame with it (FDT scan identification, VVO bus).</summary>
		[Fact]
		public void FrameScansTheHardwareAndGetsTheDeviceIdentification()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.108.1"), 0))
			{
				device.SetVvoIdentification();
				StringWriter log = new StringWriter();
				Frame frame;
				DtmMainProxy dtm = online(device, log, out frame);
				// The request only starts the scan; its answer comes later as a frame event, which
				// is awaited for up to 60000 ms.
				Assert.True(((IDtmHardwareIdentification)dtm).ScanHardwareRequest("hwscan1", ""));
				string response = frame.WaitFor("OnScanHardwareResponse hwscan1", 60000);
				// The log is the failure message, so a timeout shows what the frame saw.
				Assert.True(response != null, log.ToString());
				Assert.Contains("vvoident:serialNumber=\"" + device.SerialNumber + "\"", response);
				Assert.Contains("vvoident:deviceTypeID=\"" + device.DeviceType + "\"", response);
				Assert.Contains("vvoident:dtmTypeID=\"" + device.DtmId + "\"", response);
				// the scan is over: the frame may scan again
				Assert.True(((IDtmHardwareIdentification)dtm).ScanHardwareRequest("hwscan2", ""));
				Assert.NotNull(frame.WaitFor("OnScanHardwareResponse hwscan2", 60000));
				Program.ReleaseCommunication(dtm, frame, log);
				dtm.PrepareToRelease();
			}
		}

		/// <summary>The frame with the single device data access's events: the responses the DTM sent, by invoke id.</summary>
		private class DataAccessFrame : Frame, IDtmSingleDeviceDataAccessEvents
		{
			/// <summary>
			/// Read and write responses are stored by invoke id; a later response for the same id
			/// replaces the earlier one.
			/// </summary>
			private readonly Dictionary<string, string> responses = new Dictionary<string, string>();
			public DataAccessFrame(TextWriter log) : base(log, Path.GetTempPath()) { }
			public void OnDeviceItemListChanged(string systemTag) { }
			public void OnItemListResponse(string invokeId, string response) { }
			public void OnReadResponse(string invokeId, string response) { responses[invokeId] = response; }
			public void OnWriteResponse(string invokeId, string response) { responses[invokeId] = response; }

			/// <summary>Serves the frame's messages until the response to the request came; null after a minute.</summary>
			public string Response(string invokeId)
			{
				// Each of up to 600 rounds waits 100 ms for a text that is not expected to appear,
				// which serves the frame's messages, so the whole wait is at most 600 × 100 ms, or
				// one minute.
				for (int i = 0; i < 600 && !responses.ContainsKey(invokeId); i++)
					WaitFor("\0", 100);
				string response;
				return responses.TryGetValue(invokeId, out response) ? response : null;
			}
		}

		/// <summary>The frame's single device data access (IDtmSingleDeviceDataAccess) of the example type: the frame reads the
		/// damping from the device and writes a new one into it, and gets the answers.</summary>
		[Fact]
		public void FrameReadsAndWritesASingleDeviceParameter()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.108.2"), 0))
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				// Damping is preset to "1.5" so that the read response can be told apart from the
				// 2.5 written next.
				device.SetParameter(new byte[] { 23, 0 }, Encoding.ASCII.GetBytes("1.5"));
				StringWriter log = new StringWriter();
				DataAccessFrame frame = new DataAccessFrame(log);
				DtmMainProxy dtm = online(device, log, frame);
				// {0} takes the schema name and {1} the body, so the read and write requests share
				// one FDT envelope.
				const string fdt = "<FDT xmlns=\"x-schema:{0}.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">{1}</FDT>";

				dtm.ReadRequest("read1", string.Format(fdt, "DTMItemSelectionListSchema", "<DtmItemSelectionList><DtmItemSelection fdt:id=\"Damping\"/></DtmItemSelectionList>"));
				string read = frame.Response("read1");
				// The write request is sent only after the read response has arrived, so the read
				// still sees 1.5.
				dtm.WriteRequest("write1", string.Format(fdt, "DTMItemListSchema", "<DtmItemList><DtmItem fdt:id=\"Damping\"><fdt:Variant dataType=\"float\"><fdt:NumberData number=\"2.5\"/></fdt:Variant></DtmItem></DtmItemList>"));
				string written = frame.Response("write1");

				Assert.True(read != null, log.ToString());
				Assert.Contains("<fdt:NumberData number=\"1.5\"/>", read);
				Assert.True(written != null, log.ToString());
				Assert.Contains("<fdt:NumberData number=\"2.5\"/>", written);
				// The device itself must now hold "2.5"; the write response alone does not prove
				// the value reached it.
				Assert.Equal("2.5", Encoding.ASCII.GetString(device.GetParameter(new byte[] { 23, 0 })));
				Program.ReleaseCommunication(dtm, frame, log);
				dtm.PrepareToRelease();
			}
		}
	}
}
