using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Communication.Data;
using Communication.Enumerations;
using FdtFrame;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace EddDtmSuite.Tests
{
	/// <summary>
	/// The communication DTMs (Ethernet 210000, Bluetooth LE 260000) as the frame example starts them: the channel scans
	/// and finds the device stand-in, the example device's DTM uploads through it after the PSK / PIN dialog refused a
	/// wrong key and took the device's own; once the child released its communication, the communication DTM's adapter
	/// holds no connection (it reports itself prepared to release), and both DTMs are released.
	/// </summary>
	public class CommChannelTests
	{
		/// <summary>Types each answer into the dialogs the DTM opens (one a dialog, once it shows the device's request) and confirms it.</summary>
		static void Answer(Frame frame, string inputName, List<string> answers)
		{
			List<Control> dialogs = new List<Control>();
			frame.ControlOpened += dialogs.Add;
			frame.Idle += delegate
			{
				foreach (Control dialog in dialogs.ToList())
				{
					Control[] input = dialog.Controls.Find(inputName, true), serial = dialog.Controls.Find("sgTextBoxSnr", true);
					if (input.Length > 0 && serial.Length > 0 && string.IsNullOrEmpty(((ZALVAREN.EddDtmSuite.sgControls.sgTextBox)serial[0]).CurrentValue))
						continue; // the device's request has not come yet
					dialogs.Remove(dialog);
					if (input.Length == 0)
						continue; // closed meanwhile
					input[0].Controls.OfType<TextBox>().First().Text = answers[0];
					answers.RemoveAt(0);
					((Button)dialog.Controls.Find("cmdOk", true)[0]).PerformClick();
				}
			};
		}

		/// <summary>The frame example's start of the type; the log, once the upload passed and the answers were all asked for.</summary>
		static string Run(string type, string[] args, string inputName, List<string> answers)
		{
			// the frame's thread serves its messages before the DTMs start their timers (Mono's timers need its queue)
			Application.DoEvents();
			StringWriter log = new StringWriter();
			Frame frame = new Frame(log, Path.GetTempPath());
			Answer(frame, inputName, answers);
			Assert.True(Program.Channel(frame, type, args, log) == 0, log.ToString());
			Assert.Empty(answers);
			Assert.Contains("PrepareToRelease (child): True", log.ToString());
			Assert.Contains("\nPrepareToRelease: True", log.ToString());
			return log.ToString();
		}

		[Fact]
		public void EthernetChannelCarriesTheUploadAfterTheDevicesPsk()
		{
			RunInOwnNetwork(() =>
			{
				string log = Run("210000", new[] { "device=127.0.4.20", "psk=ABCDEFGHIJKLMNOPQRST" }, "sgTextBoxPsk",
					new List<string> { "ABCD-EFGH-IJKL-MNOP-QRSX", "ABCD-EFGH-IJKL-MNOP-QRST" });
				Assert.Contains("OnPreparedToReleaseCommunication " + Program.SystemTag + "_comm", log);
			});
		}

		[Fact]
		public void BluetoothChannelCarriesTheUploadAfterTheDevicesPin()
		{
			string log = Run("260000", new[] { "device=127.0.4.21", "pin=123456" }, "sgTextBoxPin", new List<string> { "000000", "123456" });
			Assert.Contains("OnPreparedToReleaseCommunication " + Program.SystemTag + "_comm", log);
		}

		[Fact]
		public void EthernetChannelAsksForNoKeyWhileAnotherChannelDoes()
		{
			// Three channels: the first connected, the second waiting for the key the user types, the third's device
			// wants a key too: its channel waits until the second is done before it asks the user.
			TextProvider dictionary = TestDtm.Texts();
			ZALVAREN.EddDtmSuite.Runtime.Communication.EthernetAdapter adapter = new ZALVAREN.EddDtmSuite.Runtime.Communication.EthernetAdapter();
			string error;
			Assert.True(adapter.Initialize(null, "Ethernet", null, dictionary, new KeyStorage(Path.Combine(Path.GetTempPath(), "noKeyStorage.exe")), out error));
			List<string> asked = new List<string>();
			adapter.OnAuthenticationDataRequest += (serialNumber, method, attempts, text, value, wait) => asked.Add(serialNumber);
			ConnState[] states = { ConnState.connected, ConnState.pskUserEntry, ConnState.singleSslCheck };
			for (int i = 0; i < states.Length; i++)
			{
				Guid reference = new Guid(i + 1, 0, 0, new byte[8]);
				adapter.Connections.Add(reference, new ConnectionData { CommunicationReference = reference, State = states[i], SerialNumber = (uint)(4711 + i), StartTime = Environment.TickCount });
			}
			adapter.DoJobs();
			Assert.Empty(asked);
			Assert.Equal(ConnState.singleSslCheck, adapter.Connections.Values[2].State);
		}

		[DllImport("libc", SetLastError = true)]
		static extern int unshare(int flags);

		[DllImport("libc", SetLastError = true)]
		static extern int socket(int domain, int type, int protocol);

		[DllImport("libc", SetLastError = true)]
		static extern int ioctl(int fd, ulong request, byte[] ifreq);

		[DllImport("libc")]
		static extern int close(int fd);

		/// <summary>
		/// Runs the body on a thread with a network namespace of its own (only loopback, brought up), so that the
		/// scan's broadcasts reach no host but this one.
		/// </summary>
		static void RunInOwnNetwork(Action body)
		{
			Exception failure = null;
			Thread thread = new Thread(() =>
			{
				try
				{
					Assert.True(unshare(0x40000000) == 0, "unshare(CLONE_NEWNET) failed: " + Marshal.GetLastWin32Error());
					byte[] ifreq = new byte[40];
					ifreq[0] = (byte)'l';
					ifreq[1] = (byte)'o';
					int fd = socket(2, 2, 0);
					Assert.Equal(0, ioctl(fd, 0x8913, ifreq));
					ifreq[16] |= 1; // IFF_UP
					Assert.Equal(0, ioctl(fd, 0x8914, ifreq));
					close(fd);
					body();
				}
				catch (Exception e)
				{
					failure = e;
				}
			});
			// the runner's thread, on which the other tests drive their DTMs as a frame does on its window thread, gets its message
			// queue before a thread of this test's own uses Windows Forms: it has one from the start only where it is the first to
			// use them, and under Mono a timer started on a thread without one (a DTM's job timer) never ticks
			Application.DoEvents();
			thread.Start();
			thread.Join();
			if (failure != null)
				ExceptionDispatchInfo.Capture(failure).Throw();
		}
	}
}
