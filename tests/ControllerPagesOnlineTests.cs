using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using DeviceStandIn;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr;

namespace EddDtmSuite.Tests
{
	/// <summary>
	/// The online actions of the controller pages of 040 as a user runs them: MainView of a controller family (tests/data)
	/// online on the device stand-in in its controller mode, the page chosen in the tree, its action through DtmBo and the
	/// stand-in, which holds what was written.
	/// </summary>
	public class ControllerPagesOnlineTests
	{
		/// <summary>Escaped 138[5,0]: the plicsmobile's Bluetooth access code.</summary>
		private static readonly byte[] bleCodeAddress = { 0x10, 0x02, 138, 5, 0 };

		/// <summary>The plicsmobile's Bluetooth access page shows the code the device holds; its button starts the assistant, which
		/// writes the new code to the device.</summary>
		[Fact]
		public void BluetoothAccessPageChangesTheAccessCodeOfThePlicsmobile()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.31.1"), 0))
			using (SpecialPagesTests.View view = ControllerDeviceAssistantTests.online(device, "PM2", "160763"))
			{
				device.SetParameter(bleCodeAddress, Encoding.ASCII.GetBytes("482915"));
				AuthentificationBlePM2 page = view.Open<AuthentificationBlePM2>("Bluetooth access");
				ZALVAREN.EddDtmSuite.sgControls.sgTextBox code = SpecialPagesTests.Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(page);
				SpecialPagesTests.WaitFor(() => code.CurrentValue == "482915", 20);
				Assert.Equal("482915", code.CurrentValue);
				AssistantTests.field<Button>(AssistantTests.field<object>(page, "sgButtonPin"), "button").PerformClick();
				Application.DoEvents();
				Assistent2BaseControl host = SpecialPagesTests.Find<Assistent2BaseControl>(view.Main);
				Assert.True(host != null, view.Log.ToString());
				// the assistant reads the code again before the user types the new one
				ZALVAREN.EddDtmSuite.sgControls.sgTextBox box = AssistantTests.field<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(AssistantTests.field<Control>(host, "page"), "sgTextBoxBlePin");
				SpecialPagesTests.WaitFor(() => box.CurrentValue == "482915", 20);
				Assert.DoesNotContain(AssistantTests.texts(view.Main), t => t.Contains("?"));
				AssistantTests.type(host, "sgTextBoxBlePin", "135790");
				AssistantTests.forward(host);
				SpecialPagesTests.WaitFor(() => host.IsDisposed, 20);
				Assert.True(host.IsDisposed);
				Assert.Equal("135790", Encoding.ASCII.GetString(device.GetParameter(bleCodeAddress)));
			}
		}

		/// <summary>The plicsmobile's access code job, handed a code of five characters, writes nothing: it reports the failure
		/// and the device keeps its code.</summary>
		[Fact]
		public void AccessCodeJobReportsACodeOfAnotherLengthAsFailed()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.31.4"), 0))
			using (SpecialPagesTests.View view = ControllerDeviceAssistantTests.online(device, "PM2", "160763"))
			{
				device.SetParameter(bleCodeAddress, Encoding.ASCII.GetBytes("482915"));
				ZALVAREN.EddDtmSuite.Runtime.DtmContext ctx = AssistantTests.field<ZALVAREN.EddDtmSuite.Runtime.DtmContext>(view.Main, "context");
				ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables data = AssistantTests.field<ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables>(view.Main, "devData");
				// a comm server of its own, set up as DtmBo.SetCommunication does
				ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper server = new ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper(ctx, "EN", data, "VVO", TestDtm.Texts());
				server.SetAddress(data);
				Assert.True(server.SetCommunication(new CommDtmStandIn.EthernetChannel(null)));
				ZALVAREN.EddDtmSuite.Runtime.JobRequestData request = new ZALVAREN.EddDtmSuite.Runtime.JobRequestData
				{ JobType = ZALVAREN.EddDtmSuite.Runtime.CommJob.JobTypes.authentificationPM2, SpecificData = "<req mode=\"downloadBlePin\" newBlePin=\"13579\"/>" };
				ZALVAREN.EddDtmSuite.Runtime.CommJob job = new ZALVAREN.EddDtmSuite.Runtime.CommJobAuthentificationPM2(request, server, ctx, data,
					AssistantTests.field<ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters>(view.Main, "paramList"),
					AssistantTests.field<ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions>(view.Main, "transactionsList"), TestDtm.Texts());
				SpecialPagesTests.WaitFor(() => { job.DoJob(); return job.JobState == ZALVAREN.EddDtmSuite.Runtime.CommJob.JobStates.done; }, 20);
				ZALVAREN.EddDtmSuite.Runtime.CommServiceResult result = new ZALVAREN.EddDtmSuite.Runtime.CommServiceResult();
				job.GetSpecificData(ref result);

				Assert.Equal(ZALVAREN.EddDtmSuite.Runtime.CommJob.JobStates.done, job.JobState);
				Assert.False(job.Success);
				Assert.NotNull(result.ErrInfo);
				Assert.Equal("482915", Encoding.ASCII.GetString(device.GetParameter(bleCodeAddress)));
			}
		}

		/// <summary>The plicsmobile's network access page shows the network access code (PSK) the device holds, in groups of four.</summary>
		[Fact]
		public void NetworkAccessPageShowsTheAccessCodeOfThePlicsmobile()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.31.2"), 0))
			using (SpecialPagesTests.View view = ControllerDeviceAssistantTests.online(device, "PM2", "160763"))
			{
				device.SetParameter(bleCodeAddress, Encoding.ASCII.GetBytes("482915")); // read first
				device.SetParameter(new byte[] { 0x10, 0x02, 98, 0, 9, 0, 0 }, Encoding.ASCII.GetBytes("K7QM2XW9PL4TZR8BN3VD"));
				ZALVAREN.EddDtmSuite.sgControls.sgTextBox code = SpecialPagesTests.Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(view.Open<AuthentificationNetworkPM2>("Network access"), c => c.Name == "sgTextBoxPsk");
				SpecialPagesTests.WaitFor(() => code.CurrentValue == "K7QM-2XW9-PL4T-ZR8B-N3VD", 20);
				Assert.Equal("K7QM-2XW9-PL4T-ZR8B-N3VD", code.CurrentValue);
			}
		}

		/// <summary>The controller's date/time page shows the controller's clock, two hours behind; taking over the PC's time and
		/// writing it sets the controller's clock to it.</summary>
		[Fact]
		public void DateTimePageSetsTheControllerClockToThePcTime()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.31.3"), 0) { ClockOffset = TimeSpan.FromHours(-2) })
			using (SpecialPagesTests.View view = ControllerDeviceAssistantTests.online(device))
			{
				RealtimeClockMet page = view.Open<RealtimeClockMet>("Date/time");
				DateTimePicker time = AssistantTests.field<DateTimePicker>(page, "dtpTime");
				Button takeOver = AssistantTests.field<Button>(page, "buttonSetPcTime"), write = AssistantTests.field<Button>(page, "buttonDownload");
				Func<double> shown = () => (time.Value - DateTime.Now).TotalMinutes;
				SpecialPagesTests.WaitFor(() => write.Enabled && Math.Abs(shown() + 120) < 1, 20);
				Assert.InRange(shown(), -121, -119);
				takeOver.PerformClick();
				SpecialPagesTests.WaitFor(() => Math.Abs(shown()) < 0.1);
				write.PerformClick();
				SpecialPagesTests.WaitFor(() => write.Enabled, 20);
				Assert.InRange(device.ClockOffset.TotalSeconds, -5, 5);
				Assert.InRange(shown(), -0.1, 0.1);
			}
		}

		/// <summary>The one-point controller's simulation page lists the controller's measuring point; activating the simulation
		/// of its value writes the simulation to the controller, which then gives the simulated value; deactivating ends it.</summary>
		[Fact]
		public void SimulationPageSimulatesTheMeasuredValueOfTheController()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.42.1"), 0))
			using (SpecialPagesTests.View view = ControllerDeviceAssistantTests.online(device, "Met624", "160624"))
			{
				SimulationMet6xx page = view.Open<SimulationMet6xx>("Simulation");
				Button activate = AssistantTests.field<Button>(AssistantTests.field<object>(page, "sgCmdActivate"), "button");
				SpecialPagesTests.WaitFor(() => activate.Enabled, 20);
				Assert.Contains("Measuring point 1", AssistantTests.texts(page));
				Assert.Contains("Percent", AssistantTests.texts(page));
				activate.PerformClick();
				AssistantTests.field<TextBox>(AssistantTests.field<object>(page, "sgSimuInput1"), "valueTextBox").Text = "42.5";
				AssistantTests.field<Button>(AssistantTests.field<object>(page, "sgCmdChange"), "button").PerformClick();
				// MW_proz of measuring point 1: the switch 75[1,1,2], the value 27[1,57,1,2]
				byte[] simulation = { 0x10, 0x02, 75, 1, 1, 2 }, value = { 0x10, 0x02, 27, 1, 57, 1, 2 };
				Func<byte[], string> held = a => Encoding.ASCII.GetString(device.GetParameter(a) ?? new byte[0]);
				SpecialPagesTests.WaitFor(() => held(value) == "42.5", 20);
				Assert.Equal("1", held(simulation));
				Assert.Equal("42.5", held(value));
				activate.PerformClick();
				SpecialPagesTests.WaitFor(() => held(simulation) == "0", 20);
				Assert.Equal("0", held(simulation));
			}
		}

		/// <summary>The one-point controller's event page lists the event the controller holds; enabled and chosen, its test is
		/// sent to the controller (the family's transaction MbTest of the event).</summary>
		[Fact]
		public void EventPageSendsATestOfTheEventToTheController()
		{
			FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.42.2"), 0);
			device.SetParameter(new byte[] { 0x10, 0x02, 157, 2, 0 }, Encoding.ASCII.GetBytes("1")); // MbType of event 2
			using (device)
			using (SpecialPagesTests.View view = ControllerDeviceAssistantTests.online(device, "Met624", "160624"))
			{
				EventList page = view.Open<EventList>("Event history");
				ListView list = AssistantTests.field<ListView>(page, "listEv");
				Assert.Equal(1, list.Items.Count);
				Assert.DoesNotContain(list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>(), i => i.Text.StartsWith("?"));
				list.Items[0].Checked = true;
				list.Items[0].Selected = true;
				Button test = AssistantTests.field<Button>(page, "buttonTest");
				Assert.True(test.Enabled);
				test.PerformClick();
				SpecialPagesTests.WaitFor(() => device.GetParameter(new byte[] { 0x10, 0x02, 157, 2, 40 }) != null, 20);
				Assert.Equal("1", Encoding.ASCII.GetString(device.GetParameter(new byte[] { 0x10, 0x02, 157, 2, 40 })));
			}
		}

		/// <summary>The one-point controller's event page shows the type of an event under its column: the energy scheme
		/// column, hidden for a controller, stays empty.</summary>
		[Fact]
		public void EventPageShowsTheTypeOfTheEventInItsColumn()
		{
			FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.42.4"), 0);
			device.SetParameter(new byte[] { 0x10, 0x02, 157, 2, 0 }, Encoding.ASCII.GetBytes("1")); // MbType of event 2
			using (device)
			using (SpecialPagesTests.View view = ControllerDeviceAssistantTests.online(device, "Met624", "160624"))
			{
				ListView list = AssistantTests.field<ListView>(view.Open<EventList>("Event history"), "listEv");
				Assert.Equal(1, list.Items.Count);
				Assert.Equal("Type", list.Columns[3].Text);
				Assert.Equal("E-Mail", list.Items[0].SubItems[3].Text);
			}
		}

		/// <summary>The second generation controller's simulation page (a generic page, online): its buttons start the simulation
		/// of the chosen measured variable (percent of measuring point 1) and stop it; the page shows the simulation's state and unit.</summary>
		[Fact]
		public void GenericSimulationPageStartsAndStopsTheSimulation()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.42.3"), 0))
			using (SpecialPagesTests.View view = ControllerDeviceAssistantTests.online(device, "MetV2", "162340"))
			{
				SimulationMet page = view.Open<SimulationMet>("Simulation");
				Control[] fields = AssistantTests.field<Control[]>(page, "editFields");
				Func<string, Control> field = id => fields.First(f => f != null && (string)f.Tag == id);
				Func<string, string> shown = id => ((ZALVAREN.EddDtmSuite.sgControls.sgTextBox)field(id)).CurrentValue;
				Assert.DoesNotContain(AssistantTests.texts(page), t => t.StartsWith("?"));
				// the switch of MW_proz of measuring point 1: 75[1,1,2]
				byte[] simulation = { 0x10, 0x02, 75, 1, 1, 2 };
				AssistantTests.field<Button>(field("SimulationStart"), "button").PerformClick();
				SpecialPagesTests.WaitFor(() => shown("MwSimulationActive") == "1", 20);
				Assert.Equal("1", Encoding.ASCII.GetString(device.GetParameter(simulation)));
				Assert.Equal("57", shown("SimulationUnit"));
				AssistantTests.field<Button>(field("SimulationStop"), "button").PerformClick();
				SpecialPagesTests.WaitFor(() => shown("MwSimulationActive") == "0", 20);
				Assert.Equal("0", Encoding.ASCII.GetString(device.GetParameter(simulation)));
			}
		}

		/// <summary>The second generation controller's well adjustment and empty distance pages (044) online: each shows the physical
		/// value of its measuring point that the controller measures (the measured values job); Apply takes it into the data set, the well
		/// adjustment into the measuring point's adjustment (lowering depth 12 m plus the 3.5 m measured), which the download writes to
		/// the controller (escaped 120[1,4] in the family's description); the empty distance page writes nothing.</summary>
		[Theory]
		[InlineData("Well adjustment", "FbAdjustMaxPhysical", "15.5", "15.5")]
		[InlineData("Empty distance", "LinAssist_ActualDistance", "3.500", null)]
		public void WellPagesTakeOverTheMeasuredValueOfTheController(string node, string variable, string stored, string written)
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.50.1"), 0) { MeasuringPoints = { new[] { 3.5f, 40f, 40f, 3.5f } } })
			using (SpecialPagesTests.View view = ControllerDeviceAssistantTests.online(device, "MetV2", "162340"))
			{
				Control page = view.Open<Control>(node);
				SpecialPagesTests.WaitFor(() => SpecialPagesTests.texts(page).Contains("3.500"), 20);
				Assert.Contains("3.500", SpecialPagesTests.texts(page));
				view.Apply();
				Assert.Equal(stored, (view.Stored().GetVariable(variable, "FB", 1) ?? view.Stored().GetVariable(variable)).ValueStr);
				SpecialPagesTests.WaitFor(() => AssistantTests.field<object>(view.Main, "pendingCommJob") == null, 30);
				byte[] held = device.GetParameter(new byte[] { 0x10, 0x02, 120, 1, 4 });
				Assert.Equal(written, held == null ? null : Encoding.ASCII.GetString(held));
			}
		}
	}
}
