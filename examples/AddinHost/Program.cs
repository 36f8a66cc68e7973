using System;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using DeviceStandIn;
using Microsoft.Win32;
using PWID.Classes;
using PWID.Enumerations;

namespace AddinHost
{
	/// <summary>
	/// Does the frame's part for the project wizard add-in (043): creates the add-in, initialises it with the frame's user
	/// interface kernel, asks its menu, then reports the user interface as ready, upon which the add-in has its wizard
	/// shown (the frame gets the control name from the add-in, creates the control and shows it modally); at the end the
	/// add-in is unloaded.
	/// AddinHost.exe [device=ip] [scan=ip[:port]] [options] [/VEGAscan:...]: device= starts a field device stand-in at that loopback
	/// address; scan= (and device=) are the addresses the Ethernet communication DTM asks; options: the user then opens the
	/// add-in's options page from the frame; /VEGAscan: switches go to the wizard as the frame's command line.
	/// </summary>
	public static class Program
	{
		[STAThread]
		public static int Main(string[] args)
		{
			string device = args.Where(a => a.StartsWith("device=")).Select(a => a.Substring(7)).FirstOrDefault();
			string[] scan = args.Where(a => a.StartsWith("scan=") || a.StartsWith("device=")).Select(a => a.Substring(a.IndexOf('=') + 1)).ToArray();
			// No kernel32 port probe here: the wizard lists the RS232 ports without probing them.
			Registry.CurrentUser.CreateSubKey(@"SOFTWARE\ZALVAREN\ProjectWizzard\HWconfig").SetValue("autoDetect", 0);
			Application.EnableVisualStyles();
			using (FieldDevice fieldDevice = device == null ? null : new FieldDevice(IPAddress.Parse(device), 8100))
				return Run(new Frame(scan), args.Contains("options")) ? 0 : 1;
		}

		public static bool Run(Frame frame, bool options = false)
		{
			ZALVAREN.ProjectWizzardPW5.Addin addin = new ZALVAREN.ProjectWizzardPW5.Addin();
			if (!addin.Initialize(frame))
				return false;
			addin.SetLanguage(1033); // the frame's user interface language: English, the language the DTM ships
			foreach (PACTwareMenuItem item in addin.EndGetMenu(addin.BeginGetMenu(PACTwareEnumMenuTyp.ToolsMenu, null, null, null)))
				Console.WriteLine("menu: " + item.Text + " -> " + item.TypInfo);
			frame.InitialiseFinished();
			if (options)
				frame.ShowWindow(addin, PACTwareEnumUserinterfaceType.Options, "");
			return addin.Unload();
		}
	}
}
