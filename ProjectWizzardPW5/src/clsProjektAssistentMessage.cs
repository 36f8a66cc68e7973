/*
 * Launches an external client executable with a start or end switch, locating it relative to this
 * assembly's directory. Both methods return true only if Process.Start succeeded, and false when
 * the folder or the file is missing or the start throws. They differ only in the argument passed,
 * and neither waits for the client to finish.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Reflection;


namespace ZALVAREN.ProjectWizzardPW5
{
	public abstract class clsProjektAssistentMessage
	{
		private static readonly string myZALVARENProgramFile = "myZALVARENClient.exe";
		/// <summary>
		/// Resolved relative to this assembly's directory, e.g. an assembly in C:\A\B\C\D gives
		/// C:\A\DTM-Tools\myZALVAREN Client.
		/// </summary>
		private static string myZALVARENProgramPath = @"..\..\..\DTM-Tools\myZALVAREN Client";

		public static bool SendStartMessage()
		{
			bool prevEnabled = false;
			// GetFullPath resolves the ".." segments of the relative path against the directory of
			// this assembly's main module.
			string myZALVARENFullPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName), myZALVARENProgramPath));
			if (Directory.Exists(myZALVARENFullPath))
			{
				string myZALVARENProgram2Run = Path.Combine(myZALVARENFullPath, myZALVARENProgramFile);
				if (File.Exists(myZALVARENProgram2Run))
				{
					try
					{
						Process.Start(new ProcessStartInfo(myZALVARENProgram2Run, "/PROJEKTASSISTENTSTART"));
						// true only means the process was launched, not that the client accepted
						// the message.
						prevEnabled = true;
					}
					catch (Exception)
					{
						prevEnabled = false;
					}
				}
				else
				{
					prevEnabled = false;
				}
			}

			return prevEnabled;
		}

		public static bool SendEndMessage()
		{
			bool prevEnabled = false;
			string myZALVARENFullPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName), myZALVARENProgramPath));
			if (Directory.Exists(myZALVARENFullPath))
			{
				string myZALVARENProgram2Run = Path.Combine(myZALVARENFullPath, myZALVARENProgramFile);
				if (File.Exists(myZALVARENProgram2Run))
				{
					try
					{
						// Same lookup and error handling as SendStartMessage; only the
						// command-line switch differs.
						Process.Start(new ProcessStartInfo(myZALVARENProgram2Run, "/PROJEKTASSISTENTEND"));
						prevEnabled = true;
					}
					catch (Exception)
					{
						prevEnabled = false;
					}
				}
				else
				{
					prevEnabled = false;
				}
			}

			return prevEnabled;
		}
	}
}
