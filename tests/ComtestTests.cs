using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using DeviceStandIn;
using Xunit;
using ZALVAREN.Comtest;
using ZALVAREN.EddDtmSuite.Runtime;

namespace EddDtmSuite.Tests
{
	[CollectionDefinition("Comtest", DisableParallelization = true)]
	public class ComtestCollection
	{
	}

	/// <summary>
	/// The Comtest program (021) as its user drives it: the main window's actions, its dialogs answered
	/// as they open, vvocom32.dll's stand-in talking to the device stand-in over TCP.
	/// </summary>
	[Collection("Comtest")]
	public class ComtestTests
	{
		/// <summary>Runs the body with a fresh working directory, where the program keeps its files.</summary>
		static void InTempDirectory(Action body)
		{
			string previous = Environment.CurrentDirectory;
			string dir = Path.Combine(Path.GetTempPath(), "comtest" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			Environment.CurrentDirectory = dir;
			try
			{
				// the transaction file the program ships beside it
				File.Copy(Path.Combine(Path.GetDirectoryName(typeof(FormMain).Assembly.Location), "Vvo3Parameter.xml"), Path.Combine(dir, "Vvo3Parameter.xml"));
				body();
			}
			finally
			{
				Environment.CurrentDirectory = previous;
			}
		}

		static T Find<T>(Control form, string name) where T : Control
		{
			return (T)form.Controls.Find(name, true).Single();
		}

		/// <summary>Answers the first form of type T that opens, as the user would.</summary>
		static void WhenOpen<T>(Func<T, bool> answer) where T : Form
		{
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				T form = Application.OpenForms.OfType<T>().FirstOrDefault();
				if (form != null && form.Visible && answer(form))
					timer.Stop();
			};
			timer.Start();
		}

		static void WaitWhileBusy(FormMain form)
		{
			Stopwatch watch = Stopwatch.StartNew();
			do
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(10);
			}
			while (form.Busy && watch.ElapsedMilliseconds < 30000);
			Assert.False(form.Busy);
		}

		static DataGridView Grid(FormMain form)
		{
			return form.Controls.OfType<DataGridView>().Single();
		}

		static DataGridViewRow Row(FormMain form, string name)
		{
			return Grid(form).Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells[0].Value == name);
		}

		static FormMain StartWith(FieldDevice device)
		{
			FormMain form = new FormMain(new string[0]);
			FormMain.settings.CommunicationSettings.IPAddr = device.VvoEndPoint.ToString();
			form.Show();
			return form;
		}

		[Fact]
		public void SettingsAreSavedAndReadBackAtTheNextStart()
		{
			InTempDirectory(() =>
			{
				FormMain form = new FormMain(new string[0]);
				form.Show();
				WhenOpen<FormSettings>(dialog =>
				{
					Find<TextBox>(dialog, "textBoxIPAddr").Text = "192.168.10.7";
					Find<RadioButton>(dialog, "radioButtonSerialNumberNot0").Checked = true;
					Find<TextBox>(dialog, "textBoxSerialNumber").Text = "4711";
					Find<Button>(dialog, "buttonOK").PerformClick();
					return true;
				});
				form.ShowSettings();
				form.Close();

				FormMain again = new FormMain(new string[0]);
				Assert.Equal("192.168.10.7", FormMain.settings.CommunicationSettings.IPAddr);
				Assert.Equal(4711, FormMain.settings.CommunicationSettings.SerialNumber);
				IniFile ini = new IniFile(FormMain.IniFilePath);
				Assert.Equal("192.168.10.7", ini.GetIniValue("ComTest", "IPAddr"));
				Assert.Equal(4711, ini.GetIniValue("USBConnect", "Serialnumber", 0));
				again.Dispose();
			});
		}

		[Fact]
		public void ConnectsOverTcpAndShowsTheLivelist()
		{
			InTempDirectory(() =>
			{
				using (FieldDevice device = new FieldDevice(IPAddress.Loopback, 0))
				{
					device.SetParameter(new byte[] { 252, 0, 2 }, Encoding.ASCII.GetBytes("Radar Sensor 6X\0"));
					device.SetParameter(new byte[] { 252, 0, 11 }, Encoding.ASCII.GetBytes("Tank 1\0"));
					device.SetParameter(new byte[] { 252, 0, 1, 5 }, new byte[] { 0x02, 0x93, 0x66, 0x3E });
					FormMain form = StartWith(device);
					form.Connect();
					WaitWhileBusy(form);
					Assert.Equal("Online", form.StatusText);

					string shown = null;
					WhenOpen<FormLivelist>(livelist =>
					{
						ListView list = Find<ListView>(livelist, "listViewDevices");
						if (list.Items.Count == 0 || list.Items[0].SubItems[3].Text == "-")
							return false;
						shown = string.Join("|", list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text));
						list.Items[0].Selected = true;
						Find<Button>(livelist, "buttonSelect").PerformClick();
						return true;
					});
					form.setToolbarAddress("");
					form.Livelist();
					WaitWhileBusy(form);
					Assert.Equal("0|Radar Sensor 6X|Tank 1|43214398", shown);
					Assert.Equal("0", form.getToolbarAddress());
					form.Close();
				}
			});
		}

		/// <summary>The example device: the plics sensor's parameters as the device stand-in holds them.</summary>
		static FieldDevice ExampleDevice(string address)
		{
			FieldDevice device = new FieldDevice(IPAddress.Parse(address), 0);
			device.SetVvoIdentification();
			device.SetVvoParameters();
			return device;
		}

		static readonly byte[] SerialNumber = { 19, 0, 0 };

		[Fact]
		public void ReadsTheExampleDeviceWithTheShippedTransactions()
		{
			InTempDirectory(() =>
			{
				using (FieldDevice device = ExampleDevice("127.0.3.2"))
				{
					FormMain form = StartWith(device);
					Grid(form).ClearSelection();
					form.RunTransactions(TransactionItem.Operations.upload);
					WaitWhileBusy(form);
					Assert.Equal("4;3;2;1;5;6;7;8", Row(form, "Serial number").Cells[1].Value);
					Assert.Equal("0", Convert.ToString(Row(form, "Lock status.Lock state").Cells[1].Value));
					Assert.Equal("0", Row(form, "Serial number").Cells[2].Value);
					form.Close();
				}
			});
		}

		[Fact]
		public void AWriteChangesTheDevicesValue()
		{
			InTempDirectory(() =>
			{
				using (FieldDevice device = ExampleDevice("127.0.3.3"))
				{
					FormMain form = StartWith(device);
					DataGridViewRow value = Row(form, "Lock status.Lock state");
					value.Cells[1].Value = "1";
					Row(form, "Lock status.SIL").Cells[1].Value = "0";
					Grid(form).ClearSelection();
					value.Selected = true;
					form.RunTransactions(TransactionItem.Operations.download);
					WaitWhileBusy(form);
					Assert.Equal(1, device.LockState);
					form.Close();
				}
			});
		}
	
		[Fact]
		public void AuthenticatesWithTheDevicesPinAfterAWrongOne()
		{
			InTempDirectory(() =>
			{
				using (FieldDevice device = new FieldDevice(IPAddress.Loopback, 0) { AuthenticationPin = "4711" })
				{
					FormMain form = StartWith(device);
					FormAuthentication dialog = null;
					string afterWrongPin = null;
					WhenOpen<FormAuthentication>(shown =>
					{
						Button ok = Find<Button>(shown, "buttonOk");
						if (!ok.Enabled)
							return false;
						dialog = shown;
						if (afterWrongPin == null && Find<Label>(shown, "labelResult").Text == "")
						{
							Find<TextBox>(shown, "textBoxPin").Text = "1234";
							ok.PerformClick();
							afterWrongPin = "";
							return false;
						}
						afterWrongPin = Find<Label>(shown, "labelResult").Text;
						Find<TextBox>(shown, "textBoxPin").Text = "4711";
						ok.PerformClick();
						return true;
					});
					// a dialog still open after 20 s is closed, so that a failure ends the test
					Timer guard = new Timer { Interval = 20000 };
					guard.Tick += delegate { guard.Stop(); Application.OpenForms.OfType<FormAuthentication>().ToList().ForEach(f => f.Close()); };
					guard.Start();
					ToolStripMenuItem menu = (ToolStripMenuItem)form.MainMenuStrip.Items[1];
					menu.DropDownItems.Cast<ToolStripItem>().Single(item => item.Text == "&Authentication...").PerformClick();
					Assert.Equal("Wrong PIN", afterWrongPin);
					Assert.Equal(DialogResult.OK, dialog.DialogResult);
					guard.Stop();
					form.Close();
				}
			});
		}

		/// <summary>Runs xdotool on the test's display; returns its output.</summary>
		static string XDoTool(string arguments)
		{
			ProcessStartInfo start = new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true };
			using (Process process = Process.Start(start))
			{
				// a window that never shows ends the search
				if (!process.WaitForExit(30000))
					process.Kill();
				return process.StandardOutput.ReadToEnd().Trim();
			}
		}

		[Fact]
		public void StartedByADtmItPassesItsTransactionsThroughTheDtm()
		{
			InTempDirectory(() =>
			{
				// the frame's folder holds no transaction file: the DTM starts the program in its own folder
				File.Delete("Vvo3Parameter.xml");
				using (FieldDevice device = ExampleDevice("127.0.3.4"))
				{
					// the frame's DTM, online to the device, starts its Comtest function
					StringWriter log = new StringWriter();
					FdtFrame.Frame frame = new FdtFrame.Frame(log, Path.GetTempPath());
					VeTestCsDtm.DtmMainProxy dtm = FdtFrame.Program.Start(frame, log);
					Assert.True(FdtFrame.Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), log));
					Assert.True(dtm.InvokeFunctionRequest("comtest", "<FDT xmlns=\"x-schema:DTMFunctionCallSchema.xml\" xmlns:func=\"x-schema:DTMFunctionsSchema.xml\"><FDTFunctionCall func:functionId=\"24\" /></FDT>"));
					string window = XDoTool("search --sync --name \"^Comtest$\"").Split('\n')[0];
					try
					{
						// its user reads all transactions through the DTM; once they are read, the device's values change
						XDoTool("windowfocus --sync " + window);
						XDoTool("key --window " + window + " ctrl+a alt+c r");
						// the frame's message loop runs the DTM's cyclic work; the read is done when the device is quiet for a second
						Stopwatch watch = Stopwatch.StartNew();
						int answered = -1;
						while ((answered != device.Answered || answered == 0) && watch.ElapsedMilliseconds < 30000)
						{
							answered = device.Answered;
							frame.WaitFor("read", 1000);
						}
						device.SetParameter(SerialNumber, Encoding.ASCII.GetBytes("00000000"));
						device.LockState = 1;

						// then writes what it read: the device has its first values again
						XDoTool("key --window " + window + " alt+c w");
						watch.Restart();
						while (device.LockState == 1 && watch.ElapsedMilliseconds < 30000)
							frame.WaitFor("written", 100);
						Assert.Equal("43215678", Encoding.ASCII.GetString(device.GetParameter(SerialNumber)));
						Assert.Equal(0, device.LockState);
					}
					finally
					{
						// the frame releases the DTM's communication and then the DTM, which closes the program
						FdtFrame.Program.ReleaseCommunication(dtm, frame, log);
						dtm.PrepareToRelease();
					}
					Stopwatch closing = Stopwatch.StartNew();
					while (XDoTool("search --name \"^Comtest$\"") != "" && closing.ElapsedMilliseconds < 10000)
						System.Threading.Thread.Sleep(50);
					Assert.Equal("", XDoTool("search --name \"^Comtest$\""));
				}
			});
		}
	}
}
