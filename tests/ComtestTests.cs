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
		// a VVO3 structure (index 1003: distance and unit) and a VVO1 parameter (40, indexes 1 and 6)
		const string TransactionFile =
			"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
			"<Transactions xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><Items>\n" +
			" <Vvo3Transaction Index=\"1003\" SubIndex=\"0\" Version=\"1\"><Content>\n" +
			"  <TransactionContent ParameterName=\"Value\" DataType=\"VFLT32\" />\n" +
			"  <TransactionContentString ParameterName=\"Unit\" DataType=\"VCHAR\" Length=\"4\" />\n" +
			" </Content><Name>Distance</Name><Protocol>VVO3</Protocol></Vvo3Transaction>\n" +
			" <Vvo1Transaction bEscPara=\"false\" paraNo=\"40\" maxReturnLength=\"2\"><Name>Para 40</Name>\n" +
			"  <dataType><paraDataType baseDataType=\"VU16\" multiplier=\"1\" /></dataType>\n" +
			"  <ContentVVO1><idxUsed><unsignedByte>1</unsignedByte><unsignedByte>6</unsignedByte></idxUsed></ContentVVO1>\n" +
			" </Vvo1Transaction>\n" +
			"</Items></Transactions>";

		static readonly byte[] Distance = { 252, 0x03, 0xEB };

		/// <summary>Runs the body with a fresh working directory, where the program keeps its files.</summary>
		static void InTempDirectory(Action body)
		{
			string previous = Environment.CurrentDirectory;
			string dir = Path.Combine(Path.GetTempPath(), "comtest" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			Environment.CurrentDirectory = dir;
			try
			{
				File.WriteAllText(Path.Combine(dir, "Vvo3Parameter.xml"), TransactionFile);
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
			FormMain.settings.CommunicationSettings.IPAddr = "127.0.0.1:" + device.VvoEndPoint.Port;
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

		[Fact]
		public void ReadsAVvo1AndAVvo3Transaction()
		{
			InTempDirectory(() =>
			{
				using (FieldDevice device = new FieldDevice(IPAddress.Loopback, 0))
				{
					device.SetParameter(Distance, new byte[] { 0x40, 0x20, 0, 0, (byte)'m', 0, 0, 0 });
					device.SetParameter(new byte[] { 40, 1, 6 }, new byte[] { 0x40, 0x01 });
					FormMain form = StartWith(device);
					Grid(form).ClearSelection();
					form.RunTransactions(TransactionItem.Operations.upload);
					WaitWhileBusy(form);
					Assert.Equal("2.5", Convert.ToString(Row(form, "Distance.Value").Cells[1].Value).Replace(',', '.'));
					Assert.Equal("m", Row(form, "Distance.Unit").Cells[1].Value);
					Assert.Equal("320", Row(form, "Para 40").Cells[1].Value);
					Assert.Equal("0", Row(form, "Para 40").Cells[2].Value);
					form.Close();
				}
			});
		}

		[Fact]
		public void AWriteChangesTheDevicesValue()
		{
			InTempDirectory(() =>
			{
				using (FieldDevice device = new FieldDevice(IPAddress.Loopback, 0))
				{
					device.SetParameter(Distance, new byte[] { 0x40, 0x20, 0, 0, (byte)'m', 0, 0, 0 });
					FormMain form = StartWith(device);
					DataGridViewRow value = Row(form, "Distance.Value");
					value.Cells[1].Value = "4";
					Row(form, "Distance.Unit").Cells[1].Value = "ft";
					Grid(form).ClearSelection();
					value.Selected = true;
					form.RunTransactions(TransactionItem.Operations.download);
					WaitWhileBusy(form);
					Assert.Equal(new byte[] { 0x40, 0x80, 0, 0, (byte)'f', (byte)'t', 0, 0 }, device.GetParameter(Distance));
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
				using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.60"), 0))
				{
					device.SetVvoIdentification();
					device.SetVvoParameters();
					device.SetParameter(Distance, new byte[] { 0x40, 0x20, 0, 0, (byte)'m', 0, 0, 0 });
					device.SetParameter(new byte[] { 40, 1, 6 }, new byte[] { 0x40, 0x01 });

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
						device.SetParameter(Distance, new byte[] { 0x3F, 0x80, 0, 0, (byte)'f', (byte)'t', 0, 0 });
						device.SetParameter(new byte[] { 40, 1, 6 }, new byte[] { 0, 0 });

						// then writes what it read: the device has its first values again
						XDoTool("key --window " + window + " alt+c w");
						watch.Restart();
						while (device.GetParameter(new byte[] { 40, 1, 6 })[0] == 0 && watch.ElapsedMilliseconds < 30000)
							frame.WaitFor("written", 100);
						Assert.Equal(new byte[] { 0x40, 0x20, 0, 0, (byte)'m', 0, 0, 0 }, device.GetParameter(Distance));
						Assert.Equal(new byte[] { 0x40, 0x01 }, device.GetParameter(new byte[] { 40, 1, 6 }));
					}
					finally
					{
						// the frame releases the DTM's communication and then the DTM, which closes the program
						dtm.PrepareToReleaseCommunication();
						frame.WaitFor("OnOnlineStateChanged False", 10000);
						dtm.ReleaseCommunication();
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
