using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VendorSpecifics;

namespace DirectorExample
{
	// The Director host's part: the DTMs of VendorSpecifics.xml are the enabled ones.
	// "Director.exe" opens the registry check; "Director.exe register|unregister <dll>" names the
	// DTMs whose class id the file holds and hands it to regsvr32.
	static class Program
	{
		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length == 2 && (args[0] == "register" || args[0] == "unregister"))
			{
				foreach (Register.Wrapper wrapper in Register.DtmWrapper)
				{
					long[] positions = Director.ClassId.GetClsIdPositions(args[1], wrapper.ClassId);
					if (positions.Length > 0)
						Console.WriteLine(wrapper.Name + " {" + wrapper.ClassId + "} at " + positions[0] + ": " + Director.ClassId.GetDtmWrpName(args[1], positions));
				}
				try
				{
					int exitCode = args[0] == "register" ? Director.RunRegister.RegisterLib(args[1]) : Director.RunRegister.UnRegisterLib(args[1]);
					Console.WriteLine("regsvr32 exit code " + exitCode);
					return exitCode;
				}
				catch (System.ComponentModel.Win32Exception ex)
				{
					Console.WriteLine("regsvr32: " + ex.Message);
					return 1;
				}
			}
			List<string> enabledProgIds = new List<string>();
			foreach (Register.Wrapper wrapper in Register.DtmWrapper)
				enabledProgIds.Add(wrapper.Name.ToUpperInvariant());
			Application.Run(new Director.CheckRegistry(enabledProgIds));
			return 0;
		}
	}
}
