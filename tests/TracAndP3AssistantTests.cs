using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using DeviceStandIn;
using FdtFrame;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
	/// <summary>
	/// The assistants of a P3 radar and a radiation sensor as a user starts them: MainView on the family's description
	/// (tests/data), a button of its page, the jobs through DtmBo and the device stand-in.
	/// </summary>
	public class TracAndP3AssistantTests
	{
		/// <summary>MainView online on the family's description with the device stand-in; the instance data changed first
		/// where a change is given.</summary>
		internal static SpecialPagesTests.View online(string family, FieldDevice device, bool offlineView = false, Action<InstanceVariables> change = null)
		{
			device.SetVvoIdentification();
			device.SetVvoParameters();
			return new SpecialPagesTests.View(family, (dtm, frame) =>
			{
				if (change != null)
				{
					InstanceVariables data = InstanceVariables.DeSerialize(dtm.CallbackMessageString("GetOfflineData", ""));
					change(data);
					dtm.CallbackMessageString("SetOfflineData", data.Serialize());
				}
				Assert.True(Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter()));
			}, offlineView);
		}

		/// <summary>Opens the page of the node and clicks the button of the element.</summary>
		internal static void click(SpecialPagesTests.View view, string node, string element)
		{
			Control button = AssistantTests.field<Control[]>(view.Open<genericPage>(node), "editFields").First(f => f != null && (string)f.Tag == element);
			AssistantTests.field<Button>(button, "button").PerformClick();
			Application.DoEvents();
		}

		/// <summary>Opens the page of the node and clicks the button of the element; gives the assistant then shown, its texts in English.</summary>
		internal static Assistent2BaseControl start(SpecialPagesTests.View view, string node, string element)
		{
			click(view, node, element);
			Assistent2BaseControl host = SpecialPagesTests.Find<Assistent2BaseControl>(view.Main);
			Assert.True(host != null, view.Log.ToString());
			Assert.Empty(AssistantTests.texts(host).Where(t => t.Contains("?")));
			return host;
		}

		/// <summary>049: the echo curve memory page of an FMCW radar starts the echo curve storage; its trigger chosen, the
		/// device takes the recording configuration and starts recording.</summary>
		[Fact]
		public void EchoCurveStorageStartsTheRecordingWithItsTrigger()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.24.1"), 0) { DtmId = "11164" })
			using (SpecialPagesTests.View view = online("Fmcw", device))
			{
				// after the upload the view loads the curves stored in the device: none yet
				SpecialPagesTests.WaitFor(() => AssistantTests.field<EchoManager>(view.Main, "echoManagerStorage").LastError != "", 20);
				Assistent2BaseControl host = start(view, "Echo curve memory", "EchoStorageAssistent");
				Assert.Equal("step1", AssistantTests.step(host));
				ComboBox trigger = AssistantTests.field<ComboBox>(AssistantTests.field<object>(AssistantTests.field<Control>(host, "page"), "sgTrigger"), "dropdownList");
				trigger.SelectedIndex = 1;
				Application.DoEvents();
				AssistantTests.forward(host);
				Assert.Equal("stepFinal", AssistantTests.step(host));
				Assert.Empty(AssistantTests.texts(host).Where(t => t.Contains("?")));
				AssistantTests.forward(host);
				Assert.True(host.IsDisposed, view.Log.ToString());
				// the view then writes the assistant's data to the device
				SpecialPagesTests.WaitFor(() => AssistantTests.field<object>(view.Main, "pendingCommJob") == null, 30);
				// base configuration (VVO3 122): record mode, sample time, the triggered value; recording enabled (124)
				Assert.Equal(1, device.GetParameter(FieldDevice.EchoRecordingBaseAddress)[5]);
				Assert.Equal(new byte[] { 1 }, device.GetParameter(FieldDevice.EchoRecordingEnableAddress));
			}
		}

		/// <summary>049 and 045: the calibration assistant of a ProTrac (static belt scale) takes the count rate the device
		/// collects and the weight entered as a new point of the calibration table.</summary>
		[Fact]
		public void ProTracCalibrationAddsTheWeighedPointWithTheDevicesCountRate()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.33.1"), 0) { DtmId = "71180", MeasuringPrinciple = 9, CountRate = 120 })
			using (SpecialPagesTests.View view = online("ProTrac", device, true))
			{
				Assistent2BaseControl host = start(view, "Service", "CalibrationAssistent");
				Button forward = AssistantTests.field<Button>(host, "cmdFwd");
				forward.PerformClick();
				Application.DoEvents();
				Assert.Equal("stepGetCounts", AssistantTests.step(host));
				// forward waits for the count rate of the device
				Assert.False(forward.Enabled);
				AssistantTests.field<Button>(AssistantTests.field<Control>(host, "page"), "btnStart").PerformClick();
				SpecialPagesTests.WaitFor(() => forward.Enabled, 30);
				AssistantTests.forward(host);
				Assert.Equal("stepCalGetWeightStatic", AssistantTests.step(host));
				AssistantTests.type(host, "sgTextBoxWeight", "50");
				AssistantTests.forward(host);
				AssistantTests.forward(host);
				Assert.True(host.IsDisposed, view.Log.ToString());
				// the view holds the assistant's table (its download to the ProTrac is not yet served by the stand-in)
				InstanceVariables data = AssistantTests.field<InstanceVariables>(view.Main, "devData");
				Assert.Equal(1, data.GetVariable("WeighCalibrationPoints").ValueInt);
				Assert.Equal(120.0, ((InstanceVariableArray)data.GetVariable("WeighCalibrationPointCountRate")).Variables[0].ValueDbl);
			}
		}

		/// <summary>015 and 006: online, the calibration table of a P3 radiation sensor's belt scale shows the null rate read
		/// from the device; its null rate calibration takes the count rate the device collects (VVO3) as the null rate.</summary>
		[Fact]
		public void TracNullRateCalibrationTakesTheCountRateTheDeviceCollects()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.40.1"), 0) { DtmId = "1021180", MeasuringPrinciple = 13, CountRate = 345.6 })
			{
				// the device's application (VVO3 5254 of the description) a belt scale, its null rate (5253) 120.0, a float high byte first
				device.SetParameter(new byte[] { 252, 5254 >> 8, 5254 & 0xFF }, new[] { (byte)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3TracFunctions.Applications.weighScale });
				device.SetParameter(new byte[] { 252, 5253 >> 8, 5253 & 0xFF }, new byte[] { 0x42, 0xF0, 0, 0 });
				using (SpecialPagesTests.View view = online("Trac", device))
				{
					// the page shown at the start, before the device's data came, chosen again
					SpecialPagesTests.Find<TreeView>(view.Main).SelectedNode = null;
					Control table = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Trac.AdjLinearizationPageTrac>("Linearisation table");
					Assert.Equal("120", AssistantTests.field<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(table, "sgTextBoxNullrate").CurrentValue);
					AssistantTests.field<Button>(table, "buttonNullrate").PerformClick();
					Application.DoEvents();
					Assistent2BaseControl host = SpecialPagesTests.Find<Assistent2BaseControl>(view.Main);
					Assert.True(host != null, view.Log.ToString());
					Control page = AssistantTests.field<Control>(host, "page");
					AssistantTests.field<Button>(AssistantTests.field<object>(page, "sgCmdActivate"), "button").PerformClick();
					ZALVAREN.EddDtmSuite.sgControls.sgTextBox counts = AssistantTests.field<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(page, "sgTextBoxCounts");
					SpecialPagesTests.WaitFor(() => counts.CurrentValue == "345", 30);
					Assert.True(counts.CurrentValue == "345", view.Log.ToString());
					Assert.Empty(AssistantTests.texts(host).Where(t => t.Contains("?")));
				}
			}
		}

		/// <summary>015, 039 and 006: the dynamic calibration of a P3 radiation sensor's belt scale, started from its calibration
		/// table with the device connected, shows the count rate the device measures (its dynamic values).</summary>
		[Fact]
		public void TracDynamicCalibrationShowsTheCountRateTheDeviceMeasures()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.53.1"), 0) { DtmId = "1021180", MeasuringPrinciple = 13, CountRate = 345.6 })
			using (SpecialPagesTests.View view = online("Trac", device, true,
				data => data.GetVariable("Measurement_Application_ApplicationSelect").ValueInt = (int)ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3TracFunctions.Applications.weighScale))
			{
				Control table = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Trac.AdjLinearizationPageTrac>("Linearisation table");
				AssistantTests.field<Button>(table, "buttonCalibration").PerformClick();
				Application.DoEvents();
				Assistent2BaseControl host = SpecialPagesTests.Find<Assistent2BaseControl>(view.Main);
				Assert.True(host != null, view.Log.ToString());
				AssistantTests.field<Button>(host, "cmdFwd").PerformClick();
				Application.DoEvents();
				// the counts page in its dynamic mode (the description's default)
				Assert.Equal("stepGetCounts", AssistantTests.step(host));
				ZALVAREN.EddDtmSuite.sgControls.sgTextBox counts = AssistantTests.field<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(AssistantTests.field<Control>(host, "page"), "sgTextBoxCounts");
				SpecialPagesTests.WaitFor(() => counts.CurrentValue == "346", 30);
				Assert.True(counts.CurrentValue == "346", view.Log.ToString());
				Assert.Empty(AssistantTests.texts(host).Where(t => t.Contains("?")));
			}
		}

		/// <summary>049: the device trend page of an FMCW radar starts the device trend assistant in its P3 form; the values
		/// and the time interval chosen, the device takes the recording settings and starts recording.</summary>
		[Fact]
		public void DeviceTrendAssistantOfAP3SensorStartsTheRecording()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.34.1"), 0) { DtmId = "11164" })
			using (SpecialPagesTests.View view = online("Fmcw", device))
			{
				// after the upload the view loads the curves stored in the device: none yet
				SpecialPagesTests.WaitFor(() => AssistantTests.field<EchoManager>(view.Main, "echoManagerStorage").LastError != "", 20);
				Assistent2BaseControl host = start(view, "Device trend", "DeviceTrendAssistent");
				Assert.Equal("step1", AssistantTests.step(host));
				// the first value (percentage) is chosen already; the distance beside it
				AssistantTests.field<ZALVAREN.EddDtmSuite.sgControls.sgCheckbox[]>(AssistantTests.field<Control>(host, "page"), "cbMwSelect")[2].CurrentValue = true;
				AssistantTests.forward(host);
				Assert.Equal("step2", AssistantTests.step(host));
				Assert.Empty(AssistantTests.texts(host).Where(t => t.Contains("?")));
				AssistantTests.field<ComboBox>(AssistantTests.field<object>(AssistantTests.field<Control>(host, "page"), "sgRaster"), "dropdownList").SelectedIndex = 3;
				AssistantTests.forward(host);
				Assert.Equal("stepFinal", AssistantTests.step(host));
				Assert.Empty(AssistantTests.texts(host).Where(t => t.Contains("?")));
				AssistantTests.forward(host);
				Assert.True(host.IsDisposed, view.Log.ToString());
				SpecialPagesTests.WaitFor(() => AssistantTests.field<object>(view.Main, "pendingCommJob") == null, 30);
				// base settings (VVO3 81): sample time 1 min, recorded values percentage and distance; recording enabled (80)
				Assert.Equal(new byte[] { 0, 0, 0xEA, 0x60 }, device.GetParameter(new byte[] { 252, 0, 81 }).Take(4).ToArray());
				Assert.Equal(new byte[] { 0, 0, 0, 4 | 2 }, device.GetParameter(new byte[] { 252, 0, 81 }).Skip(10).Take(4).ToArray());
				Assert.Equal(new byte[] { 1 }, device.GetParameter(new byte[] { 252, 0, 80 }));
			}
		}

		/// <summary>055: the lock assistant of an open ProTrac, started from its Service page, makes the PIN entered the
		/// device's PIN and locks the device with it; on the device identified as locked it unlocks with that PIN, a wrong one refused.</summary>
		[Fact]
		public void ProTracLockAssistantLocksTheDeviceWithThePinAndUnlocksItAWrongPinRefused()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.36.1"), 0) { DtmId = "71180", MeasuringPrinciple = 9, UserPin = 1 })
			{
				using (SpecialPagesTests.View view = online("ProTrac", device, true))
				{
					Assistent2BaseControl host = start(view, "Service", "LockAssistent");
					AssistantTests.type(host, "sgPin", "1234");
					AssistantTests.forward(host);
					Assert.True(host.IsDisposed, view.Log.ToString());
					Assert.Equal(1, device.ProTracLockState); // locked
					Assert.Equal(1234, device.UserPin);
				}
				// the device identified as locked: the assistant unlocks it, a wrong PIN refused (its message answered)
				using (SpecialPagesTests.View view = online("ProTrac", device, true))
				{
					Assistent2BaseControl host = start(view, "Service", "LockAssistent");
					string pinStep = AssistantTests.step(host);
					AssistantTests.type(host, "sgPin", "4711");
					AssistantTests.forward(host);
					Assert.Equal(pinStep, AssistantTests.step(host));
					Assert.Equal(1, device.ProTracLockState);
					Assert.Single(view.Messages);
					AssistantTests.type(host, "sgPin", "1234");
					AssistantTests.forward(host);
					Assert.Equal(2, device.ProTracLockState); // open
				}
			}
		}
	}
}
