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
	/// through DtmBo and the stand-in; the event assistant, which only edits the data set, from the event list of a controller
	/// with its default blocks (tests/data/Met624.xml).
	/// </summary>
	public class ControllerDeviceAssistantTests
	{
		/// <summary>MainView of the controller (or another family of tests/data and its type) online on the device stand-in.</summary>
		internal static SpecialPagesTests.View online(FieldDevice device, string family = "Met", string dtmId = "160699")
		{
			device.DtmId = dtmId;
			if (family == "PM2")
				device.SetVvoPlicsmobile();
			else
				device.SetVvoController();
			return new SpecialPagesTests.View(family, (dtm, frame) =>
			{
				// the frame reaches the controller over Ethernet (the frame's code 4, which the DTM takes as its interface 12)
				Program.SetExportedVariable(dtm, "CommunicationHardwareSel", "4", TextWriter.Null);
				Assert.True(Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), TextWriter.Null));
			});
		}

		/// <summary>The assistant shown in place of the page once the page's button is clicked.</summary>
		private static Assistent2BaseControl start(SpecialPagesTests.View view, Control page, string button)
		{
			textsShown(view);
			AssistantTests.field<Button>(page, button).PerformClick();
			Application.DoEvents();
			Assistent2BaseControl host = SpecialPagesTests.Find<Assistent2BaseControl>(view.Main);
			Assert.True(host != null, view.Log.ToString());
			textsShown(view);
			return host;
		}

		/// <summary>Each text the view shows has its English text.</summary>
		private static void textsShown(SpecialPagesTests.View view)
		{
			string[] missing = AssistantTests.texts(view.Main).Where(t => t.Contains("?")).ToArray();
			Assert.True(missing.Length == 0, string.Join(" ", missing));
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

		/// <summary>The SIM card page's button starts the SIM card assistant: the card's tries are read, a wrong PIN costs one, the
		/// right one opens the card, which then takes the new PIN.</summary>
		[Fact]
		public void SimCardAssistantSendsThePinsToTheCard()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.22.2"), 0) { SimCardPin = 1234 })
			using (SpecialPagesTests.View view = online(device))
			{
				Control service = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All.genericPage>("SIM card");
				Assistent2BaseControl host = start(view, AssistantTests.field<Control[]>(service, "editFields").First(f => f != null && (string)f.Tag == "SimCardAssistent"), "button");
				Assert.Equal("pinInput", AssistantTests.step(host));
				Control page = AssistantTests.field<Control>(host, "page");
				Func<string> tries = () => AssistantTests.field<ZALVAREN.EddDtmSuite.sgControls.sgLabel>(page, "sgLabel3").Label;
				SpecialPagesTests.WaitFor(() => tries() == "Tries left: 3");
				Assert.Equal("Tries left: 3", tries());
				AssistantTests.type(host, "sgTextBoxPin", "1111");
				AssistantTests.field<Button>(host, "cmdFwd").PerformClick();
				SpecialPagesTests.WaitFor(() => tries() == "Tries left: 2");
				Assert.True(AssistantTests.field<Label>(page, "labelError").Visible);
				Assert.Equal("pinInput", AssistantTests.step(host));
				Assert.Equal(2, device.SimCardTries);
				AssistantTests.type(host, "sgTextBoxPin", "1234");
				AssistantTests.forward(host);
				Assert.Equal("pinInputStep2", AssistantTests.step(host));
				Assert.Equal(3, device.SimCardTries);
				page = AssistantTests.field<Control>(host, "page");
				AssistantTests.field<CheckBox>(AssistantTests.field<object>(page, "sgCheckbox1"), "checkBox").Checked = true;
				AssistantTests.type(host, "sgTextBox1", "5678");
				AssistantTests.forward(host);
				Assert.True(host.IsDisposed);
				Assert.Equal(5678, device.SimCardPin);
			}
		}

		/// <summary>The one-point controller with its default blocks goes online: its upload reads its blocks, linearisation
		/// tables and passwords from the stand-in.</summary>
		[Fact]
		public void OnePointControllerGoesOnline()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.35.1"), 0))
			using (SpecialPagesTests.View view = online(device, "Met624", "160624"))
				Assert.DoesNotContain("OnErrorMessage", view.Log.ToString());
		}

		/// <summary>The event list's New starts the event assistant on the first free event: a daily e-mail to the address entered;
		/// offline Apply puts the event and its address into the data set, online the assistant's end downloads them through
		/// DtmBo, the controller getting the event.</summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void EventAssistantSetsUpATimedMail(bool onDevice)
		{
			// the frame reaches the controller over Ethernet, by which it sends its e-mails
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.37.1"), 0))
			using (SpecialPagesTests.View view = onDevice ? online(device, "Met624", "160624")
				: new SpecialPagesTests.View("Met624", (dtm, frame) => Program.SetExportedVariable(dtm, "CommunicationHardwareSel", "4", TextWriter.Null), true))
			{
				Assistent2BaseControl host = start(view, view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr.EventList>("Event history"), "buttonNew");
				Assert.Equal("eventType", AssistantTests.step(host));
				Control page = AssistantTests.field<Control>(host, "page");
				ComboBox type = AssistantTests.field<ComboBox>(AssistantTests.field<object>(page, "sgTypeSelection"), "dropdownList");
				type.SelectedIndex = type.FindStringExact("E-Mail");
				AssistantTests.forward(host);
				Assert.Equal("address", AssistantTests.step(host));
				textsShown(view);
				page = AssistantTests.field<Control>(host, "page");
				AssistantTests.field<ComboBox>(page, "comboAddress").Text = "service@example.org";
				AssistantTests.field<TextBox>(page, "textSubject").Text = "Level report";
				foreach (string step in new[] { "mailTime", "mailContent", "mailFormat", "mailFinal" })
				{
					AssistantTests.forward(host);
					Assert.Equal(step, AssistantTests.step(host));
					textsShown(view);
				}
				AssistantTests.forward(host);
				Assert.True(host.IsDisposed);
				// online, the assistant's end downloads the data set the view shows: the new event goes to the controller
				byte[] mbType = { 0x10, 0x02, 157, 1, 0 };
				if (onDevice)
					SpecialPagesTests.WaitFor(() => device.GetParameter(mbType) != null, 30);
				else
					view.Apply();
				ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables stored = view.Stored();
				Assert.Equal("service@example.org", stored.GetVariable("MailAddress1").ValueStr);
				Assert.Equal("Level report", stored.GetVariable("MailSubject1").ValueStr);
				Assert.NotEqual(0, stored.GetVariable("MbType", "MB", 1).ValueInt);
				if (onDevice)
					Assert.Equal(stored.GetVariable("MbType", "MB", 1).ValueStr, System.Text.Encoding.ASCII.GetString(device.GetParameter(mbType) ?? new byte[0]));
				textsShown(view);
			}
		}
	}
}
