/*
 * Runs Windows command-line tools as child processes to register or unregister a library, or to
 * import a registry file, and returns each tool's exit code. All three public methods start the
 * process, poll until it exits and wrap their path with QuoteArgument.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.IO;

namespace Director
{
	public class RunRegister
	{
		////////////////////////////////////////////
		//	Register and Unregister of the lib by regsvr32.exe
		////////////////////////////////////////////

	    public static int RegisterLib(string sPath)
		{
			Process myProc = new Process();
			// The /s switch keeps regsvr32 silent, so no dialog holds up the wait loop below.
			myProc.StartInfo.Arguments = "/s " + QuoteArgument(sPath);
			myProc.StartInfo.FileName = "regsvr32.exe";
			myProc.StartInfo.WorkingDirectory =  Environment.ExpandEnvironmentVariables("%windir%\\system32\\");
			myProc.Start();
			// Polls every 100 ms with no timeout, so the calling thread is held until the tool
			// exits.
			while (!myProc.HasExited)
			{
				Thread.Sleep(100);
			}

			// ExitCode can only be read once HasExited is true; the loop guarantees that here.
			return myProc.ExitCode;
		}

		public static int UnRegisterLib(string sPath)
		{
			Process myProc = new Process();
			// The /u switch makes regsvr32 unregister instead of register.
			myProc.StartInfo.Arguments = "/s /u " + QuoteArgument(sPath);
			myProc.StartInfo.FileName = "regsvr32.exe";
			myProc.StartInfo.WorkingDirectory =  Environment.ExpandEnvironmentVariables("%windir%\\system32\\");
			myProc.Start();
			while (!myProc.HasExited)
			{
				Thread.Sleep(100);
			}

			return myProc.ExitCode;
		}

		public static int RegisterRegFile(string sRegFile)
		{
			Process myProc = new Process();
			myProc.StartInfo.Arguments = "import " + QuoteArgument(sRegFile);
			myProc.StartInfo.FileName = "reg2.exe";
			myProc.StartInfo.WorkingDirectory =  Environment.ExpandEnvironmentVariables("%windir%\\system32\\");
			myProc.Start();
			while (!myProc.HasExited)
			{
				Thread.Sleep(100);
			}

			return myProc.ExitCode;
		}

		// File paths cannot contain quotes, so they are stripped to keep the argument in one piece.
		private static string QuoteArgument(string value)
		{
			// Null turns into a pair of empty quotes; a path with spaces stays one argument, e.g.
			// C:\My Lib.dll becomes "C:\My Lib.dll".
			return "\"" + (value ?? string.Empty).Replace("\"", string.Empty) + "\"";
		}
	}
}
