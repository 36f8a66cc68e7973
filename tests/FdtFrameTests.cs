/*
 * Drives the DTM through the test frame's FDT calls and checks the results. Each test writes the
 * exchange to a StringWriter log and starts the DTM with Program.Start. It then checks either the
 * DTM's XML answers or lines in that log. Screens are opened into a Form through
 * Program.OpenFunction and reached through the host control's "child" control. Every test releases
 * the opened screens first and the DTM last, asserting that each PrepareToRelease returns true, so
 * a refused release fails the test.
 */
using System.IO;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using CommDtmStandIn;
using DeviceStandIn;
using FdtFrame;
using Jigfdt.Fdt100;
using VeTestCsDtm;
using ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls;
using ZALVAREN.EddDtmSuite.sgControls;
using Xunit;

namespace EddDtmSuite.Tests
{
	public class FdtFrameTests
	{
		[Fact]
		public void FrameStartsTheDtmAndGetsTheDeviceTypeInformation()
		{
			StringWriter log = new StringWriter();
			// The same writer also goes to Program.Start, so log.ToString() holds the entries of
			// both and the later Contains checks can find either.
			Frame frame = new Frame(log, Path.GetTempPath());
			DtmMainProxy dtm = Program.Start(frame, log);

			XmlDocument info = new XmlDocument();
			info.LoadXml(dtm.GetInformation());
			XmlNamespaceManager ns = new XmlNamespaceManager(info.NameTable);
			// The prefixes map to the x-schema URIs of the DTM's XML; without them the XPath below
			// would match no namespaced element.
			ns.AddNamespace("x", "x-schema:DTMInformationSchema.xml");
			ns.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
			// If the path finds no node, the cast yields null and the next line throws instead of
			// failing an assertion.
			XmlElement type = (XmlElement)info.SelectSingleNode("x:FDT/x:DtmInfo/x:DtmDeviceTypes/fdt:DtmDeviceType", ns);
			Assert.Equal("98", type.GetAttribute("manufacturerId"));
			Assert.Equal("11061", type.GetAttribute("deviceTypeId"));
			Assert.Contains("InitNew: True", log.ToString());
			Assert.Contains("Config: True", log.ToString());
			// The DTM is asked for its functions in the engineering operation phase; only the
			// presence of OfflineParameterize is checked.
			Assert.Contains("fdt:name=\"OfflineParameterize\"", dtm.GetFunctions("<FDT xmlns=\"x-schema:FDTOperationPhaseSchema.xml\" operationPhase=\"engineering\" />"));

			Assert.True(dtm.PrepareToRelease());
			Assert.Contains("frame <- OnPreparedToRelease " + Program.SystemTag, log.ToString());
		}

		[Fact]
		public void FrameOpensTheFunctionItsUserNames()
		{
			StringWriter log = new StringWriter();
			DtmMainProxy dtm = Program.Start(new Frame(log, Path.GetTempPath()), log);
			using (Form form = new Form())
			{
				// Replacing the quoted 1 with a quoted 6 turns the standard call into one for
				// function 6, which must also host a MainView.
				IDtmActiveXControl diagnosis = Program.OpenFunction(dtm, form, Program.FunctionCall.Replace("\"1\"", "\"6\""), log);
				Assert.IsType<MainView>(form.Controls[0].Controls["child"]);
				Assert.True(diagnosis.PrepareToRelease());
			}
			Assert.True(dtm.PrepareToRelease());
		}

		/// <summary>MainView's Help > Info asks the frame to open the version information (function 19) in a window of its own.</summary>
		[Fact]
		public void VersionInformationOpensFromMainViewAndShowsTheDtmAndItsDevice()
		{
			StringWriter log = new StringWriter();
			Frame frame = new Frame(log, Path.GetTempPath());
			Control opened = null;
			// The frame raises ControlOpened for a screen it opens in a window of its own; the
			// handler keeps that control for the checks below.
			frame.ControlOpened += c => opened = c;
			DtmMainProxy dtm = Program.Start(frame, log);
			using (Form form = new Form())
			{
				IDtmActiveXControl main = Program.OpenFunction(dtm, form, Program.FunctionCall, log);
				Control view = form.Controls[0].Controls["child"];
				((MenuItem)typeof(MainView).GetField("menuItemHelpInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view)).PerformClick();
				// The log is the failure message, so a screen that never opened shows what the
				// frame and the DTM exchanged.
				Assert.True(opened != null, log.ToString());
				Control screen = opened.Controls["child"];
				Assert.IsType<FdtControlAbout>(screen);
				Assert.Equal("1.0.0 (2026-01-01)", ((sgTextBox)screen.Controls.Find("sgTextBoxAbout0", true)[0]).CurrentValue);
				Assert.Equal("Radar Sensor 6X", ((sgTextBox)screen.Controls.Find("sgTextBoxAbout2", true)[0]).CurrentValue);
				// The about window is closed before the main screen and the DTM are released.
				opened.FindForm().Close();
				Assert.True(main.PrepareToRelease());
			}
			Assert.True(dtm.PrepareToRelease());
		}

		[Fact]
		public void FrameReleasesTheDtmAfterOnlineWork()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.3.1"), 0))
			{
				device.SetVvoIdentification();
				StringWriter log = new StringWriter();
				Frame frame = new Frame(log, Path.GetTempPath());
				DtmMainProxy dtm = Program.Start(frame, log);
				// The DTM gets an EthernetChannel of this frame and the device's VvoEndPoint text;
				// success must also show in the log as accepted channel parameters.
				Assert.True(Program.SetCommunication(dtm, new EthernetChannel(frame), device.VvoEndPoint.ToString(), log));
				Assert.Contains("SetChannelParameters: True", log.ToString());
				Assert.Contains("statusFlag=\"ok\"", dtm.GetDeviceStatus());

				// Communication is released before the DTM itself, the reverse of the order in
				// which it was set up.
				Assert.True(Program.ReleaseCommunication(dtm, frame, log));
				Assert.True(dtm.PrepareToRelease());
			}
		}
	}
}
