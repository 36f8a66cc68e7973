using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using DeviceStandIn;
using FdtFrame;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime.GUI;

namespace EddDtmSuite.Tests
{
	/// <summary>
	/// The controller assistants of 044 that talk to the device, as a user starts them: MainView of a controller (tests/data/Met.xml)
	/// online on the device stand-in in its controller mode, the assistant started by a page of the controller, its jobs
	/// through DtmBo and the stand-in.
	/// </summary>
	public class ControllerDeviceAssistantTests
	{
		/// <summary>MainView of the controller online on the device stand-in.</summary>
		private static SpecialPagesTests.View online(FieldDevice device)
		{
			device.DtmId = "160699";
			device.SetVvoIdentification();
			return new SpecialPagesTests.View("Met", (dtm, frame) =>
				Assert.True(Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), TextWriter.Null)));
		}

		/// <summary>The assistant shown in place of the page once the page's button is clicked.</summary>
		private static Assistent2BaseControl start(SpecialPagesTests.View view, Control page, string button)
		{
			AssistantTests.field<Button>(page, button).PerformClick();
			Application.DoEvents();
			Assistent2BaseControl host = SpecialPagesTests.Find<Assistent2BaseControl>(view.Main);
			Assert.True(host != null, view.Log.ToString());
			string[] missing = AssistantTests.texts(view.Main).Where(t => t.Contains("?")).ToArray();
			Assert.True(missing.Length == 0, string.Join(" ", missing));
			return host;
		}

		/// <summary>The diagnosis page's button starts the diagnosis assistant; a customer reads the controller's event log,
		/// which the controller gives in pieces.</summary>
		[Fact]
		public void DiagnosisAssistantReadsTheEventLogFromTheController()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.22.1"), 0))
			using (SpecialPagesTests.View view = online(device))
			{
				string log = string.Concat(Enumerable.Range(1, 30).Select(i => "2026-12-13 08:" + i.ToString("00") + " relay 1 switched<br>"));
				device.DiagnosisFiles[100] = log;
				device.DiagnosisFiles[224] = "modem ready";
				Assistent2BaseControl host = start(view, view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr.DiagPageMet>("Diagnosis"), "buttonFiles");
				Assert.Equal("diagFilesFinal", AssistantTests.step(host));
				Control page = AssistantTests.field<Control>(host, "page");
				Button load = AssistantTests.field<Button>(AssistantTests.field<object>(page, "sgButtonLoad"), "button");
				Assert.True(load.Enabled);
				load.PerformClick();
				SpecialPagesTests.WaitFor(() => AssistantTests.field<string>(page, "fileContent") != null);
				Assert.Equal("<html><body>" + log + "</body></html>", AssistantTests.field<string>(page, "fileContent"));
				AssistantTests.forward(host);
				Assert.True(host.IsDisposed);
			}
		}
	}
}
