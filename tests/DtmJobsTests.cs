using System.IO;
using System.Net;
using CommDtmStandIn;
using DeviceStandIn;
using FdtFrame;
using VeTestCsDtm;
using Xunit;

namespace EddDtmSuite.Tests
{
	public class DtmJobsTests
	{
		[Fact]
		public void FrameSavesTheDeviceInstanceAndLoadsItIntoANewDtm()
		{
			StringWriter log = new StringWriter();
			Frame frame = new Frame(log, Path.GetTempPath());
			DtmMainProxy created = Program.Start(frame, log);
			Program.SetDeviceAddress(created, "127.0.0.9:8100", log);

			DtmMainProxy loaded = Program.SaveAndLoad(created, frame, log);

			Assert.Contains("Load Config: True", log.ToString());
			Assert.Equal("127.0.0.9:8100", Program.GetDeviceAddress(loaded));
			Assert.True(created.PrepareToRelease());
			Assert.True(loaded.PrepareToRelease());
		}

		[Fact]
		public void FrameConnectsAndReadsTheDeviceStatusThroughItsChannel()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.72"), 0) { NamurStatus = 4 })
			{
				device.SetVvoIdentification();
				StringWriter log = new StringWriter();
				Frame frame = new Frame(log, Path.GetTempPath());
				DtmMainProxy dtm = Program.Start(frame, log);
				Assert.True(Program.SetCommunication(dtm, new EthernetChannel(frame), device.VvoEndPoint.ToString(), log));

				string status = dtm.GetDeviceStatus();

				Assert.Contains("<fdt:EnumeratorEntry index=\"4\" name=\"Error Nr. 4\"/>", status);
				Assert.Contains("frame <- OnOnlineStateChanged True", log.ToString());
				Assert.Contains("frame <- OnProgress Reading device data", log.ToString());
				dtm.PrepareToRelease();
			}
		}
	}
}
