using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using DeviceStandIn;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;

namespace EddDtmSuite.Tests
{
	/// <summary>
	/// A ProTrac online in MainView (function 12) on the device stand-in: the upload at the online start, the lock from its
	/// Service page and its special pages that talk to the device, chosen in the tree.
	/// </summary>
	public class ProTracOnlineTests
	{
		/// <summary>A ProTrac whose level calibration table (change counter 8[5], points 181[14,0]) holds one point; the
		/// density table (change counter 8[6], 181[13,0]) none.</summary>
		private static FieldDevice proTrac(string address)
		{
			FieldDevice device = new FieldDevice(IPAddress.Parse(address), 0) { DtmId = "71180", MeasuringPrinciple = 9, UserPin = 1 };
			device.SetParameter(new byte[] { 0x10, 0x02, 181, 14, 0 }, Encoding.ASCII.GetBytes("1"));
			device.SetParameter(new byte[] { 0x10, 0x02, 187, 0, 0, 0, 240 }, Encoding.ASCII.GetBytes("500"));
			device.SetParameter(new byte[] { 0x10, 0x02, 187, 0, 0, 1, 45 }, Encoding.ASCII.GetBytes("80"));
			device.SetParameter(new byte[] { 0x10, 0x02, 188, 0, 0 }, new byte[] { 26, 3, 1, 8, 0, 0 });
			return device;
		}

		/// <summary>The online start reads the device's level calibration table into the view and leaves the device's table as it is.</summary>
		[Fact]
		public void OnlineStartReadsTheLevelCalibrationTable()
		{
			using (FieldDevice device = proTrac("127.0.38.1"))
			using (SpecialPagesTests.View view = TracAndP3AssistantTests.online("ProTrac", device))
			{
				InstanceVariables data = AssistantTests.field<InstanceVariables>(view.Main, "devData");
				Assert.Equal(1, data.GetVariable("LevelCalibrationPoints").ValueInt);
				Assert.Equal(500.0, ((InstanceVariableArray)data.GetVariable("LevelCalibrationPointX")).Variables[0].ValueDbl);
				Assert.Equal(80.0, ((InstanceVariableArray)data.GetVariable("LevelCalibrationPointY")).Variables[0].ValueDbl);
				Assert.Equal("500", Encoding.ASCII.GetString(device.GetParameter(new byte[] { 0x10, 0x02, 187, 0, 0, 0, 240 })));
			}
		}

		/// <summary>055: the lock assistant started from the Service page of the online view locks the device; the view
		/// then refreshes its lock mode (the lock job no longer pending, the device shown locked).</summary>
		[Fact]
		public void LockFromTheOnlineViewEndsWithTheViewReleased()
		{
			using (FieldDevice device = proTrac("127.0.38.2"))
			using (SpecialPagesTests.View view = TracAndP3AssistantTests.online("ProTrac", device))
			{
				Assistent2BaseControl host = TracAndP3AssistantTests.start(view, "Service", "LockAssistent");
				AssistantTests.type(host, "sgPin", "1234");
				AssistantTests.forward(host);
				Assert.True(host.IsDisposed, view.Log.ToString());
				Assert.Equal(1, device.ProTracLockState);
				SpecialPagesTests.WaitFor(() => AssistantTests.field<object>(view.Main, "pendingCommJob") == null, 20);
				Assert.Null(AssistantTests.field<object>(view.Main, "pendingCommJob"));
				// the view shows the device locked: its unlock button in place of Apply
				Assert.True(view.Main.Controls.Find("cmdUnlock", true)[0].Visible);
				Assert.False(view.Main.Controls.Find("cmdApply", true)[0].Enabled);
			}
		}

		/// <summary>009: the device trend status page shows the recording state and the memory used that the device reports
		/// (its trend status, escaped 259); its button, the device recording, stops the recording (the trend action 0,
		/// escaped 260) and the page's next reading of the status shows it stopped, the device not recording, it starts the
		/// device trend assistant.</summary>
		[Theory]
		[InlineData(1, "Curve active")]
		[InlineData(0, "Not recording")]
		public void DeviceTrendStatusPageShowsTheStateAndItsButtonStopsOrStartsTheRecording(int recording, string state)
		{
			byte[] action = { 0x10, 0x02, 260 & 0xFF };
			using (FieldDevice device = proTrac("127.0.52." + (recording + 1)))
			{
				device.SetParameter(new byte[] { 0x10, 0x02, 259 & 0xFF }, Encoding.ASCII.GetBytes(recording + ";0;0;10000;30"));
				using (SpecialPagesTests.View view = TracAndP3AssistantTests.online("ProTrac", device))
				{
					DeviceTrendStatusProTrac page = view.Open<DeviceTrendStatusProTrac>("Device trend status");
					sgButton button = AssistantTests.field<sgButton>(page, "sgBtnAction");
					SpecialPagesTests.WaitFor(() => button.Enabled, 20);
					Assert.Equal("30 / 10000", AssistantTests.field<sgTextBox>(page, "sgTxtUsage").CurrentValue);
					Assert.Equal(state, AssistantTests.field<sgTextBox>(page, "sgTxtState").CurrentValue);
					AssistantTests.field<Button>(button, "button").PerformClick();
					SpecialPagesTests.WaitFor(() => device.GetParameter(action) != null || SpecialPagesTests.Find<Assistent2BaseControl>(view.Main) != null, 20);
					Assert.Equal(recording == 1 ? "0" : null, device.GetParameter(action) == null ? null : Encoding.ASCII.GetString(device.GetParameter(action)));
					SpecialPagesTests.WaitFor(() => AssistantTests.field<sgTextBox>(page, "sgTxtState").CurrentValue == "Not recording", 20);
					Assert.Equal("Not recording", AssistantTests.field<sgTextBox>(page, "sgTxtState").CurrentValue);
					Assistent2BaseControl host = SpecialPagesTests.Find<Assistent2BaseControl>(view.Main);
					Assert.Equal(recording == 0, host != null && AssistantTests.field<object>(host, "navigator") is DeviceTrendNavigator);
					Assert.DoesNotContain(AssistantTests.texts(view.Main), t => t.Contains("?"));
				}
			}
		}

		/// <summary>009: the device trend assistant of a summation slave (application 6) whose slave output is on offers the
		/// process value to record, as the application shows it.</summary>
		[Fact]
		public void DeviceTrendAssistantOffersTheProcessValueOfASlaveWithItsOutputOn()
		{
			using (FieldDevice device = proTrac("127.0.52.6"))
			{
				device.SetParameter(new byte[] { 0x10, 0x02, 259 & 0xFF }, Encoding.ASCII.GetBytes("0;0;0;10000;30"));
				using (SpecialPagesTests.View view = TracAndP3AssistantTests.online("ProTrac", device))
				{
					InstanceVariables data = AssistantTests.field<InstanceVariables>(view.Main, "devData");
					data.GetVariable("ApplicationTypeSel").ValueInt = 6;
					data.GetVariable("SsSlaveOutput").ValueInt = 1;
					sgButton button = AssistantTests.field<sgButton>(view.Open<DeviceTrendStatusProTrac>("Device trend status"), "sgBtnAction");
					SpecialPagesTests.WaitFor(() => button.Enabled, 20);
					AssistantTests.field<Button>(button, "button").PerformClick();
					SpecialPagesTests.WaitFor(() => SpecialPagesTests.Find<Assistent2BaseControl>(view.Main) != null, 20);
					Assert.Contains("Process value", AssistantTests.texts(SpecialPagesTests.Find<Assistent2BaseControl>(view.Main)));
				}
			}
		}

		/// <summary>009: the simulation page shows the count rate the device measures; started, the device simulates the count
		/// rate (its flag 180[38,32] and the value, 27[0,240,1,2]), a changed value is simulated, stopped the flag is off.</summary>
		[Fact]
		public void SimulationPageSimulatesTheCountRateInTheDevice()
		{
			byte[] flag = { 0x10, 0x02, 180, 38, 32 }, countRate = { 0x10, 0x02, 27, 0, 240, 1, 2 };
			using (FieldDevice device = proTrac("127.0.38.4"))
			{
				device.SetParameter(countRate, Encoding.ASCII.GetBytes("120"));
				using (SpecialPagesTests.View view = TracAndP3AssistantTests.online("ProTrac", device))
				{
					SimulationProTrac page = view.Open<SimulationProTrac>("Simulation");
					sgButton start = AssistantTests.field<sgButton>(page, "sgCmdActivate"), change = AssistantTests.field<sgButton>(page, "sgCmdChange");
					sgTextBox value = AssistantTests.field<sgTextBox>(page, "sgSimuInput1");
					SpecialPagesTests.WaitFor(() => start.Enabled && value.CurrentValue == "120", 20);
					Assert.Equal("120", value.CurrentValue);
					AssistantTests.field<Button>(start, "button").PerformClick();
					SpecialPagesTests.WaitFor(() => Encoding.ASCII.GetString(device.GetParameter(flag)) == "1", 20);
					Assert.Equal("1", Encoding.ASCII.GetString(device.GetParameter(flag)));
					AssistantTests.field<TextBox>(value, "valueTextBox").Text = "250";
					Application.DoEvents();
					AssistantTests.field<Button>(change, "button").PerformClick();
					SpecialPagesTests.WaitFor(() => Encoding.ASCII.GetString(device.GetParameter(countRate)) == "250", 20);
					Assert.Equal("250", Encoding.ASCII.GetString(device.GetParameter(countRate)));
					Assert.DoesNotContain(AssistantTests.texts(page), t => t.Contains("?"));
					AssistantTests.field<Button>(start, "button").PerformClick();
					SpecialPagesTests.WaitFor(() => Encoding.ASCII.GetString(device.GetParameter(flag)) == "0", 20);
					Assert.Equal("0", Encoding.ASCII.GetString(device.GetParameter(flag)));
				}
			}
		}

		/// <summary>Two values simulated at once (count rate, analogue input): the dynamic values job writes the value of each
		/// to the device.</summary>
		[Fact]
		public void SimulationOfTwoValuesWritesBothToTheDevice()
		{
			byte[] countRate = { 0x10, 0x02, 27, 0, 240, 1, 2 }, analogIn = { 0x10, 0x02, 27, 0, 39, 2, 1 };
			using (FieldDevice device = proTrac("127.0.69.31"))
			using (SpecialPagesTests.View view = TracAndP3AssistantTests.online("ProTrac", device))
			{
				sgButton start = AssistantTests.field<sgButton>(view.Open<SimulationProTrac>("Simulation"), "sgCmdActivate");
				SpecialPagesTests.WaitFor(() => start.Enabled, 20);
				view.Dtm.CallbackMessageString("SetCommJobData", "<Simulation><Simu name=\"CountRate\" enabled=\"1\" value=\"250\"/><Simu name=\"AnalogIn\" enabled=\"1\" value=\"12\"/></Simulation>");
				Func<byte[], string> value = a => Encoding.ASCII.GetString(device.GetParameter(a) ?? new byte[0]);
				SpecialPagesTests.WaitFor(() => value(countRate) == "250" && value(analogIn) == "12", 20);
				Assert.Equal("250", value(countRate));
				Assert.Equal("12", value(analogIn));
			}
		}
	}
}
