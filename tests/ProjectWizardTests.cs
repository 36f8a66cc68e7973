using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using AddinHost;
using DeviceStandIn;
using Microsoft.Win32;
using PWID.Classes;
using PWID.Enumerations;
using PWID.Interfaces;
using Xunit;

namespace EddDtmSuite.Tests
{
	public class ProjectWizardTests
	{
		static ProjectWizardTests()
		{
			// Mono's registry stands in for the Windows one; keep it in a temp folder unless one is set already.
			if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
				Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "reg" + Path.GetRandomFileName()));
			// as the host does: no kernel32 port probe here
			Registry.CurrentUser.CreateSubKey(@"SOFTWARE\ZALVAREN\ProjectWizzard\HWconfig").SetValue("autoDetect", 0);
		}

		static T Find<T>(Control root, string name) where T : Control
		{
			return (T)root.Controls.Find(name, true).Single();
		}

		[Fact]
		public void WizardScansTcpIpAndAddsTheIdentifiedDeviceToTheProject()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.71"), 0) { Tag = "LT 4711", SerialNumber = 12345678 })
			{
				// the device named twice, as device= and scan= do, is one device
				Frame frame = new Frame("127.0.0.71", "127.0.0.71:" + device.VvoEndPoint.Port);
				string status = null;
				frame.WindowOpened += window =>
				{
					window.Shown += (s, e) =>
					{
						Find<RadioButton>(window, "rbTCPIP").Checked = true;
						Find<CheckBox>(window, "cbAutoClose").Checked = true;
						Find<Button>(window, "bttnStart").PerformClick();
					};
					window.FormClosing += (s, e) => status = Find<Label>(window, "labelDeviceCount").Text;
				};

				Assert.True(AddinHost.Program.Run(frame));

				IPACTwareProjectNode[] nodes = frame.Project.Collection.ToArray();
				IPACTwareProjectNode ethernet = nodes.Single(n => n.DeviceName == "ZALVAREN Ethernet" && n.NodeTyp == PACTwareEnumProjectNodeTyp.NtDevice);
				IPACTwareProjectNode sensor = nodes.Single(n => n.DeviceName == "Radar Sensor 6X");
				Assert.Same(ethernet.Children.Single(), sensor.Parents.Single());
				Assert.Equal("Ethernet", sensor.Parents.Single().Caption);
				Assert.Equal(PACTwareEnumNodeOnlineState.Connected, sensor.OnlineState);
				Assert.Equal("1", status);
				Assert.Empty(frame.WindowCollection);
			}
		}

		[Fact]
		public void OptionsPageSavesTheScanSettingsAsAutostartLink()
		{
			Frame frame = new Frame();
			string name = "Wizard " + Path.GetRandomFileName().Replace(".", "");
			string link = null;
			frame.WindowOpened += window =>
			{
				window.Shown += (s, e) =>
				{
					if (window.UiTyp != PACTwareEnumUserinterfaceType.Options)
					{
						window.Close(); // the wizard, shown as the frame's user interface is up
						return;
					}
					Find<TextBox>(window, "tbLinkTitle").Text = name;
					Find<RadioButton>(window, "rbTCPIP").Checked = true;
					Find<CheckBox>(window, "cbAutoUpload").Checked = true;
					Find<CheckBox>(window, "cbScanSelectStep").Checked = true;
					try
					{
						Find<Button>(window, "bttnOK").PerformClick();
					}
					catch (Win32Exception)
					{
						// the link folder is opened last; Mono opens no folder here (its shell execute starts no opener)
					}
					link = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), "ZALVAREN Autostart for PACTware", name + ".desktop");
					window.Close();
				};
			};
			try
			{
				// the host's start with its user's "options": the frame opens the add-in's options page
				Assert.True(AddinHost.Program.Run(frame, true));
				string entry = File.ReadAllText(link);
				Assert.Contains("\" /VEGAscan:setonline /VEGAscan:autoupload /VEGAscan:scanselectstep /VEGAscan:TCPIP\n", entry);
				Assert.Contains("Name=" + name + "\n", entry);
			}
			finally
			{
				if (link != null)
					File.Delete(link);
			}
		}

		[Fact]
		public void AddinMenuShowsTheTextOfTheFrameLanguage()
		{
			// texts loaded for French, which dtm/ does not serve, until the frame sets its language
			ZALVAREN.DtmLib.DtmTexte.LoadTextDictionary(1036);
			ZALVAREN.ProjectWizzardPW5.Addin addin = new ZALVAREN.ProjectWizzardPW5.Addin();
			Assert.True(addin.Initialize(new Frame()));
			try
			{
				addin.SetLanguage(1033);
				PACTwareMenuItem item = Assert.Single(addin.EndGetMenu(addin.BeginGetMenu(PACTwareEnumMenuTyp.ToolsMenu, null, null, null)));
				Assert.Equal("Project wizard", item.Text);
			}
			finally
			{
				addin.Unload();
			}
		}

		[Fact]
		public void AddinMenuReachesTheFrameThroughItsCallback()
		{
			ZALVAREN.ProjectWizzardPW5.Addin addin = new ZALVAREN.ProjectWizzardPW5.Addin();
			Assert.True(addin.Initialize(new Frame()));
			try
			{
				addin.SetLanguage(1033);
				PACTwareMenuItem[] menu = null;
				using (ManualResetEvent called = new ManualResetEvent(false))
				{
					// a frame that asks the menu and reads it once the add-in calls back
					addin.BeginGetMenu(PACTwareEnumMenuTyp.ProjectMenu, null, result =>
					{
						menu = addin.EndGetMenu(result).ToArray();
						called.Set();
					}, null);
					Assert.True(called.WaitOne(10000));
				}
				Assert.Equal("Project wizard", Assert.Single(menu).Text);
			}
			finally
			{
				addin.Unload();
			}
		}
	}
}
