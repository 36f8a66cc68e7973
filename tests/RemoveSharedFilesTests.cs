/*
 * Runs the RemoveSharedFiles program's Main through reflection with console output captured,
 * against a DtmUpgradeCodes.xml placed next to the test executable and against registry keys for
 * installer upgrade codes and shared-DLL counters. Each entry in the XML gives a Name, a ClsId and
 * optionally a ProgramFilesSubPath. The argument "t" only reports what would happen, while "d"
 * deletes the folders of DTMs that are not installed and sets their shared-DLL counters to 0. Each
 * test removes the XML file and the registry entries it added, in a finally block, so later runs
 * start from the same state.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace EddDtmSuite.Tests
{
	public class RemoveSharedFilesTests
	{
		// Main of 034 (RemoveSharedFiles), as the user starts it; returns what it printed.
		static string Run(params string[] args)
		{
			// Console.Out is restored in finally, so a Main that throws does not leave the console
			// redirected for other tests.
			TextWriter stdout = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				// Passing true to Type.GetType makes a missing assembly or type throw. Main is
				// private and static, hence the NonPublic | Static binding flags.
				Type.GetType("RemoveSharedFiles.RemoveFiles, RemoveSharedFiles", true)
					.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
			}
			finally
			{
				Console.SetOut(stdout);
			}
			return output.ToString();
		}

		[Fact]
		public void ListsThenRemovesSharedFilesOfDtmsNotInstalled()
		{
			// Mono's registry stands in for the Windows one; keep it in a temp folder unless one is set already.
			if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
				Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "reg" + Path.GetRandomFileName()));
			string dir = Path.Combine(Path.GetTempPath(), "dtm" + Path.GetRandomFileName());
			string oldDll = Path.Combine(dir, "OldDtm", "Old.dll");
			string newDll = Path.Combine(dir, "NewDtm", "New.dll");
			Directory.CreateDirectory(Path.GetDirectoryName(oldDll));
			Directory.CreateDirectory(Path.GetDirectoryName(newDll));
			File.WriteAllText(oldDll, "old");
			File.WriteAllText(newDll, "new");

			string xml = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DtmUpgradeCodes.xml");
			// OldDtm gets a fresh random ClsId that no registry key matches, while NewDtm uses a
			// fixed ClsId that matches the subkey created below.
			File.WriteAllText(xml, "<root>\n" +
				"  <UpgradeCode Name=\"OldDtm\" ClsId=\"{" + Guid.NewGuid().ToString().ToUpper() + "}\" ProgramFilesSubPath=\"" + Path.Combine(dir, "OldDtm") + "\" />\n" +
				"  <UpgradeCode Name=\"NewDtm\" ClsId=\"{12345678-ABCD-EF01-2345-6789ABCDEF01}\" ProgramFilesSubPath=\"" + Path.Combine(dir, "NewDtm") + "\" />\n" +
				"</root>");
			RegistryKey codes = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Classes\\Installer\\UpgradeCodes");
			// This subkey is what makes NewDtm report as installed.
			codes.CreateSubKey("87654321DCBA10FE32547698BADCFE10");
			RegistryKey shared = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\SharedDlls");
			// Both counters start at 2, so a reset to 0 can be told apart from an untouched
			// counter.
			shared.SetValue(oldDll, 2, RegistryValueKind.DWord);
			shared.SetValue(newDll, 2, RegistryValueKind.DWord);
			try
			{
				string listed = Run("t");
				Assert.Contains("OldDtm is not installed", listed);
				Assert.Contains("NewDtm is installed", listed);
				Assert.Contains("counter for OldDtm files will be set to \"0\"", listed);
				Assert.DoesNotContain("counter for NewDtm", listed);
				Assert.True(File.Exists(oldDll));
				// After a "t" run, files and counters are unchanged.
				Assert.Equal(2, shared.GetValue(oldDll));

				Assert.Contains("installation directory " + Path.Combine(dir, "OldDtm") + " will be removed", Run("d"));
				Assert.False(Directory.Exists(Path.Combine(dir, "OldDtm")));
				// The counter value is set to 0 and kept, not deleted.
				Assert.Equal(0, shared.GetValue(oldDll));
				Assert.True(File.Exists(newDll));
				Assert.Equal(2, shared.GetValue(newDll));
			}
			finally
			{
				File.Delete(xml);
				codes.DeleteSubKeyTree("87654321DCBA10FE32547698BADCFE10");
				// Passing false means a value that is already gone does not throw.
				shared.DeleteValue(oldDll, false);
				shared.DeleteValue(newDll, false);
			}
		}

		[Fact]
		public void DtmListedWithoutFolderRemovesNoSharedFileOfOthers()
		{
			if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
				Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "reg" + Path.GetRandomFileName()));
			string dir = Path.Combine(Path.GetTempPath(), "dtm" + Path.GetRandomFileName());
			string otherDll = Path.Combine(dir, "Other", "Other.dll");
			Directory.CreateDirectory(Path.GetDirectoryName(otherDll));
			File.WriteAllText(otherDll, "other");

			// A listed DTM that is not installed and names no folder below Program Files.
			string xml = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "DtmUpgradeCodes.xml");
			// The entry has no ProgramFilesSubPath. A "d" run must still leave an unrelated shared
			// DLL and its counter alone.
			File.WriteAllText(xml, "<root>\n" +
				"  <UpgradeCode Name=\"NoFolderDtm\" ClsId=\"{" + Guid.NewGuid().ToString().ToUpper() + "}\" />\n" +
				"</root>");
			RegistryKey shared = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\SharedDlls");
			shared.SetValue(otherDll, 2, RegistryValueKind.DWord);
			try
			{
				Run("d");
				Assert.True(File.Exists(otherDll));
				Assert.Equal(2, shared.GetValue(otherDll));
			}
			finally
			{
				File.Delete(xml);
				shared.DeleteValue(otherDll, false);
				Directory.Delete(dir, true);
			}
		}
	}
}
