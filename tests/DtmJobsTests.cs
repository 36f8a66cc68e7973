using System.IO;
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
	}
}
