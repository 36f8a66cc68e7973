using System.IO;
using System.Xml;
using FdtFrame;
using VeTestCsDtm;
using Xunit;

namespace EddDtmSuite.Tests
{
	public class FdtFrameTests
	{
		[Fact]
		public void FrameStartsTheDtmAndGetsTheDeviceTypeInformation()
		{
			StringWriter log = new StringWriter();
			Frame frame = new Frame(log, Path.GetTempPath());
			DtmMainProxy dtm = Program.Start(frame, log);

			XmlDocument info = new XmlDocument();
			info.LoadXml(dtm.GetInformation());
			XmlNamespaceManager ns = new XmlNamespaceManager(info.NameTable);
			ns.AddNamespace("x", "x-schema:DTMInformationSchema.xml");
			ns.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
			XmlElement type = (XmlElement)info.SelectSingleNode("x:FDT/x:DtmInfo/x:DtmDeviceTypes/fdt:DtmDeviceType", ns);
			Assert.Equal("98", type.GetAttribute("manufacturerId"));
			Assert.Equal("11061", type.GetAttribute("deviceTypeId"));
			Assert.Contains("InitNew: True", log.ToString());
			Assert.Contains("Config: True", log.ToString());
			Assert.Contains("fdt:name=\"OfflineParameterize\"", dtm.GetFunctions("<FDT xmlns=\"x-schema:FDTOperationPhaseSchema.xml\" operationPhase=\"engineering\" />"));

			Assert.True(dtm.PrepareToRelease());
			Assert.Contains("frame <- OnPreparedToRelease " + Program.SystemTag, log.ToString());
		}
	}
}
