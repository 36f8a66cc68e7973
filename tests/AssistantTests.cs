using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using DeviceStandIn;
using DnControl;
using FdtFrame;
using VeTestCsDtm;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;

namespace EddDtmSuite.Tests
{
	/// <summary>
	/// The assistants as a user starts them: MainView opened by the frame example on the example device, a button of its
	/// "Service" page, the jobs through DtmBo and the device stand-in.
	/// </summary>
	public class AssistantTests
	{
		/// <summary>MainView opened by the frame for the online parameterization (function 12) of the device stand-in, in a form.</summary>
		internal sealed class View : IDisposable
		{
			public readonly StringWriter Log = new StringWriter();
			public readonly DtmMainProxy Dtm;
			public readonly Frame Host;
			public readonly Form Form = new Form();
			public readonly MainView Main;
			private readonly GenericControl control = new GenericControl();
			/// <summary>The messages the DTM showed, each answered with its first button.</summary>
			public readonly List<string> Messages = new List<string>();
			private readonly Timer answer;

			public View(FieldDevice device)
			{
				answer = AnswerMessages(Messages);
				device.SetVvoIdentification();
				device.SetVvoParameters();
				Host = new Frame(Log, Path.GetTempPath());
				Dtm = Program.Start(Host, Log);
				Assert.True(Program.SetCommunication(Dtm, new CommDtmStandIn.EthernetChannel(Host), device.VvoEndPoint.ToString(), Log));
				// the frame asks the device status first, as the example does: the view must still open unlocked
				Assert.Contains("statusFlag=\"ok\"", Dtm.GetDeviceStatus());
				Form.ClientSize = control.Size;
				control.Dock = DockStyle.Fill;
				Form.Controls.Add(control);
				// as the frame does: the screen is released when its window closes (also when the view closes it)
				Form.FormClosed += delegate { control.PrepareToRelease(); };
				Form.Show();
				Assert.True(control.Init("FdtFrame_invoke_12", Program.FunctionCall.Replace("functionId=\"1\"", "functionId=\"12\""), Dtm));
				Main = (MainView)control.Controls["child"];
				Assert.True(Wait(() => Apply.Enabled, 3000), "online start");
			}

			public Button Apply { get { return (Button)Main.Controls.Find("cmdApply", true)[0]; } }

			/// <summary>Waits, the view working its messages, until the condition holds (at most 10 s, or steps of 20 ms).</summary>
			public static bool Wait(Func<bool> condition, int steps = 500)
			{
				for (int i = 0; i < steps && !condition(); i++)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(20);
				}
				return condition();
			}

			/// <summary>Opens the Service page and clicks the button of the element; gives the assistant then shown.</summary>
			public Assistent2BaseControl Start(string element)
			{
				field<Button>(Field("Service", element), "button").PerformClick();
				Application.DoEvents();
				Assistent2BaseControl host = SpecialPagesTests.Find<Assistent2BaseControl>(Main);
				Assert.NotNull(host);
				return host;
			}

			/// <summary>The field of the element on the page of the tree node (null: the page shown).</summary>
			public Control Field(string node, string element)
			{
				TreeView tree = SpecialPagesTests.Find<TreeView>(Main);
				if (node != null)
					tree.SelectedNode = tree.Nodes.Cast<TreeNode>().First(n => n.Text == node);
				Application.DoEvents();
				return field<Control[]>(SpecialPagesTests.Find<genericPage>(Main), "editFields").First(f => f != null && (string)f.Tag == element);
			}

			public void Dispose()
			{
				answer.Stop();
				if (!Form.IsDisposed)
					Form.Close();
				Program.ReleaseCommunication(Dtm, Host, Log);
				Dtm.PrepareToRelease();
			}
		}

		/// <summary>Closes each message box the DTM shows once it is shown, as the user confirms it; its text goes into the list.</summary>
		internal static Timer AnswerMessages(List<string> messages)
		{
			Timer answer = new Timer { Interval = 100 };
			answer.Tick += delegate
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
				{
					messages.Add(field<string>(box, "msgbox_text"));
					box.Close();
				}
			};
			answer.Start();
			return answer;
		}

		/// <summary>A field of a control (of its class or a base class), as the user reaches the control it holds.</summary>
		internal static T field<T>(object control, string name)
		{
			for (Type type = control.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo f = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
				if (f != null)
					return (T)f.GetValue(control);
			}
			throw new MissingFieldException(control.GetType().Name, name);
		}

		internal static string step(Assistent2BaseControl host)
		{
			return field<AssiNavigator>(host, "navigator").CurrentStep.Name;
		}

		/// <summary>Clicks forward and waits until the assistant moves on (forward open again) or ends.</summary>
		internal static void forward(Assistent2BaseControl host, int steps = 500)
		{
			Button b = field<Button>(host, "cmdFwd");
			Assert.True(b.Enabled, "forward on " + step(host));
			b.PerformClick();
			Assert.True(View.Wait(() => host.IsDisposed || b.Enabled, steps), "moved on from " + step(host));
		}

		/// <summary>Types the text into a text box of the assistant's page.</summary>
		internal static void type(Assistent2BaseControl host, string box, string text)
		{
			Control page = field<Control>(host, "page");
			field<TextBox>(field<object>(page, box), "valueTextBox").Text = text;
			Application.DoEvents();
		}

		[Fact]
		public void LockAssistantLocksTheDeviceAndMainViewsUnlockUnlocksItWithItsPinTheDeviceRefusingAWrongOne()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.1.1"), 0) { UserPin = 4711 })
			using (View view = new View(device))
			{
				Assistent2BaseControl host = view.Start("LockAssistent");
				Assert.Equal("stepPin", step(host));
				Button fwd = field<Button>(host, "cmdFwd");
				Assert.True(fwd.Right <= fwd.Parent.ClientSize.Width, "forward in sight");
				Assert.Empty(texts(host).Where(t => t.Contains("?")));
				type(host, "sgPin", "4711");
				forward(host);
				Assert.True(host.IsDisposed);
				Assert.Equal(1, device.LockState);
				// the view knows the device locked: its pages are closed for editing, its Unlock button starts the unlock
				Assert.True(View.Wait(() => !view.Apply.Enabled));
				Button unlock = (Button)view.Main.Controls.Find("cmdUnlock", true)[0];
				Assert.True(unlock.Visible);
				unlock.PerformClick();
				Application.DoEvents();
				host = SpecialPagesTests.Find<Assistent2BaseControl>(view.Main);
				Assert.Equal("stepPin", step(host));
				Assert.Empty(texts(host).Where(t => t.Contains("?")));
				type(host, "sgPin", "1234");
				forward(host);
				Assert.Equal(1, device.LockState);
				Assert.Equal("stepPin", step(host));
				Assert.Equal(new[] { "The action could not be carried out." }, view.Messages);

				type(host, "sgPin", "4711");
				forward(host);
				Assert.True(host.IsDisposed);
				Assert.Equal(0, device.LockState);
				Assert.True(View.Wait(() => view.Apply.Enabled));
				Assert.False(unlock.Visible);
			}
		}

		/// <summary>The current output calibration sets the output to 4 mA and 20 mA in the device, writes the currents measured
		/// there and puts the output back to normal operation.</summary>
		[Fact]
		public void CurrentCalibrationWritesBothMeasuredCurrentsToTheDevice()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.1.3"), 0))
			using (View view = new View(device))
			{
				Assistent2BaseControl host = view.Start("CurrentCalibrationAssistent");
				forward(host);
				Assert.Equal("stepPt1", step(host));
				Assert.Empty(texts(host).Where(t => t.Contains("?")));
				Assert.Equal("1", value(device, 95, 136, 0, 2, 3)); // steady current
				type(host, "sgCurrent", "4012");
				forward(host);
				Assert.Equal("stepPt2", step(host));
				Assert.Empty(texts(host).Where(t => t.Contains("?")));
				type(host, "sgCurrent", "19987");
				forward(host);
				Assert.Equal("final", step(host));
				Assert.Empty(texts(host).Where(t => t.Contains("?")));
				forward(host);
				Assert.True(host.IsDisposed);
				Assert.Equal("4012", value(device, 96, 136, 1, 0, 2, 3));
				Assert.Equal("19987", value(device, 96, 136, 2, 0, 2, 3));
				Assert.Equal("0", value(device, 95, 136, 0, 2, 3)); // normal operation again
				Assert.Empty(view.Messages);
			}
		}

		/// <summary>The offset correction: the device measures against the distance entered and takes the offset that
		/// makes its distance that one; at the end the view reads the device's data and details again.</summary>
		[Fact]
		public void OffsetCorrectionMakesTheDeviceMeasureTheDistanceEntered()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.8.1"), 0))
			using (View view = new View(device))
			{
				Assistent2BaseControl host = view.Start("OffsetCorrectionAssistent");
				forward(host);
				type(host, "sgTextBoxDist", "4.5");
				forward(host);
				Assert.Equal("step3", step(host));
				Assert.Empty(texts(host).Where(t => t.Contains("?")));
				// the device measures some cycles with each application type before it takes an offset
				field<Button>(host, "cmdFwd").PerformClick();
				Assert.True(View.Wait(() => step(host) == "step4", 1500));
				Assert.Equal("4.5", value(device, 27, 0, 45, 1, 2));
				Assert.Equal("0.3", value(device, 12, 1, 45, 1, 1));
				// the check page shows the distance the device measures with its new offset
				Assert.True(View.Wait(() => field<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(field<Control>(host, "page"), "sgTextBoxDist").CurrentValue == "4.500"));
				Assert.Contains("If the measured value is correct, click Next.", texts(host));
				forward(host);
				Assert.Equal("step5", step(host));
				Assert.Empty(texts(host).Where(t => t.Contains("?")));
				// finish: the view reads the device's data again, then its details
				forward(host);
				Assert.True(host.IsDisposed);
				Assert.True(View.Wait(() => view.Apply.Enabled));
				Assert.True(View.Wait(() => ((ZALVAREN.EddDtmSuite.sgControls.sgTextBox)view.Field("Measured value", "Distance")).CurrentValue == "4.500"));
				// the device details read from the device, both columns (the second one starts at half of the job)
				Assert.Contains("Reading the device details 50%", view.Log.ToString());
				Assert.Empty(view.Messages);
			}
		}

		/// <summary>The offset correction on a device that has no standpipe length to read: the correction fails with its
		/// message and the assistant can be left again.</summary>
		[Fact]
		public void OffsetCorrectionFailingInTheDeviceCanBeCancelled()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.8.4"), 0))
			using (View view = new View(device))
			{
				Assistent2BaseControl host = view.Start("OffsetCorrectionAssistent");
				forward(host);
				type(host, "sgTextBoxDist", "4.5");
				forward(host);
				Assert.Equal("step3", step(host));
				device.SetParameter(new byte[] { 0x10, 0x02, 30, 0, 45 }, null);
				field<Button>(host, "cmdFwd").PerformClick();
				Assert.True(View.Wait(() => view.Messages.Count > 0, 1500));
				Assert.True(View.Wait(() => field<Button>(host, "cmdCancel").Enabled), "cancel after the failed correction");
				Assert.Equal("step3", step(host));
				field<Button>(host, "cmdCancel").PerformClick();
				Assert.True(View.Wait(() => host.IsDisposed));
			}
		}

		/// <summary>The HART address chosen is written to the device (44[1,0]); the DTM then reaches the device under it.</summary>
		[Fact]
		public void ChangeAddressWritesTheNewHartAddressAndReconnectsUnderIt()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.8.3"), 0))
			using (View view = new View(device))
			{
				Assistent2BaseControl host = view.Start("ChangeAddressAssistent");
				field<ComboBox>(field<Control>(host, "page"), "comboHartAddr").SelectedIndex = 5;
				forward(host);
				Assert.True(host.IsDisposed);
				Assert.Equal("5", value(device, 44, 1, 0));
				Assert.Empty(view.Messages);
			}
		}

		/// <summary>The dielectric constant of the upper medium: the device works it out from the layer's thickness entered
		/// (the distance between level and interface) and the apparent one it measures; the view takes it.</summary>
		[Fact]
		public void DielectricAssistantTakesTheDielectricConstantTheDeviceWorksOut()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.8.2"), 0) { InterfaceEchoDistance = 5.8 })
			using (View view = new View(device))
			{
				Assistent2BaseControl host = view.Start("DielectricAssistent");
				Assert.True(View.Wait(() => field<Control>(field<Control>(host, "page"), "sgTextBox1").Enabled));
				type(host, "sgTextBox1", "0.8");
				forward(host);
				Assert.True(host.IsDisposed);
				Assert.Equal("4", value(device, 17, 0, 0));
				Assert.Equal(4, field<ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables>(view.Main, "devData").GetVariable("DielectricConstVal").ValueDbl);
				// the Service page, shown again, shows it
				Assert.Equal("4.000", ((ZALVAREN.EddDtmSuite.sgControls.sgTextBox)view.Field(null, "DielectricConstVal")).CurrentValue);
				Assert.Empty(view.Messages);
			}
		}

		/// <summary>The hardware exchange entered by hand: the new electronics read, the serial number of the old one entered
		/// is written to it (the data of the DTM not restored).</summary>
		[Fact]
		public void HardwareExchangeWritesTheSerialNumberEnteredToTheNewElectronics()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.11.1"), 0))
			using (View view = new View(device))
			{
				Assistent2BaseControl host = view.Start("HwExchangeAssistent");
				Assert.True(View.Wait(() => field<Button>(host, "cmdFwd").Enabled), "the device read");
				forward(host);
				field<RadioButton>(field<Control>(host, "page"), "rbManual").Checked = true;
				forward(host);
				Assert.Equal("manual", step(host));
				Assert.Empty(texts(host).Where(t => t.Contains("?")));
				type(host, "sgSnr", "12345678");
				// the device details read go to the new electronics too; the job then waits 10 s before it writes the date of the change
				forward(host, 1500);
				Assert.Equal("restore", step(host));
				field<RadioButton>(field<Control>(host, "page"), "rbNone").Checked = true;
				forward(host);
				forward(host);
				Assert.Equal("final", step(host));
				Assert.Empty(texts(host).Where(t => t.Contains("?")));
				forward(host);
				Assert.True(host.IsDisposed);
				Assert.Equal("12345678", value(device, 41, 0, 0));
				Assert.Equal(new[] { "Write the data entered to the device?" }, view.Messages);
			}
		}

		/// <summary>The device trend: the value, the time interval and the value difference chosen, the recording stopping when
		/// the memory is full, written to the device, which then records.</summary>
		[Fact]
		public void DeviceTrendAssistantConfiguresTheDeviceTrendAndStartsTheRecording()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.21.1"), 0))
			using (View view = new View(device))
			{
				Assistent2BaseControl host = view.Start("DeviceTrendAssistent");
				field<RadioButton[]>(field<Control>(host, "page"), "rbMwSelect").First(r => r.Text == "Level").Checked = true;
				forward(host);
				Control page = field<Control>(host, "page");
				Assert.Empty(texts(host).Where(t => t.Contains("?")));
				field<CheckBox>(page, "checkDifference").Checked = true;
				field<ComboBox>(page, "comboRaster").SelectedIndex = 5;
				field<TextBox>(page, "textDifference").Text = "0.05";
				forward(host);
				Assert.Equal("step3", step(host));
				Assert.Empty(texts(host).Where(t => t.Contains("?")));
				field<CheckBox>(field<Control>(host, "page"), "checkStopFull").Checked = true;
				forward(host);
				Assert.Equal("stepFinal", step(host));
				Assert.Empty(texts(host).Where(t => t.Contains("?")));
				forward(host);
				Assert.True(host.IsDisposed);
				Assert.Equal("4", value(device, 131, 0, 0, 2)); // level
				Assert.Equal("2", value(device, 132, 0, 0, 1)); // time interval and value difference
				Assert.Equal("600", value(device, 133, 0, 0, 0));
				Assert.Equal("0.05", value(device, 133, 0, 0, 1));
				Assert.Equal("1", value(device, 132, 0, 0, 5));
				Assert.Equal("1", value(device, 135, 0, 0)); // recording
				// the view takes the settings and the size of the device's trend memory read back
				var devData = field<ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables>(view.Main, "devData");
				Assert.True(View.Wait(() => devData.GetVariable("TrendConditionMaxCount").ValueInt == 60000));
				Assert.Equal(2, devData.GetVariable("TrendModeSel").ValueInt);
				Assert.Empty(view.Messages);
			}
		}

		/// <summary>A parameter of the device (escaped address) as text.</summary>
		private static string value(FieldDevice device, params byte[] address)
		{
			return System.Text.Encoding.ASCII.GetString(device.GetParameter(new byte[] { 0x10, 0x02 }.Concat(address).ToArray()) ?? new byte[0]);
		}

		/// <summary>Each button of the Service page shows its assistant's first page, in English; cancel goes back to the page.</summary>
		[Fact]
		public void ServicePageStartsEachAssistantOfTheDevice()
		{
			var first = new Dictionary<string, string>
			{
				{ "OffsetCorrectionAssistent", "step1" }, { "CurrentCalibrationAssistent", "stepIntro" }, { "DielectricAssistent", "step1" },
				{ "ChangeAddressAssistent", "step1" }, { "DeviceTrendAssistent", "step1" }, { "HwExchangeAssistent", "intro" },
			};
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.1.2"), 0))
			using (View view = new View(device))
			{
				foreach (var assistant in first)
				{
					Assistent2BaseControl host = view.Start(assistant.Key);
					Assert.Equal(assistant.Value, step(host));
					Assert.Empty(texts(host).Where(t => t.Contains("?")));
					field<Button>(host, "cmdCancel").PerformClick();
					Assert.True(View.Wait(() => host.IsDisposed), assistant.Key);
					Assert.True(SpecialPagesTests.Find<genericPage>(view.Main).Visible);
				}
			}
		}

		/// <summary>The texts the control and the controls in it show.</summary>
		internal static IEnumerable<string> texts(Control control)
		{
			return new[] { control.Text }.Concat(control.Controls.Cast<Control>().Where(c => c.Visible).SelectMany(texts));
		}
	}
}
