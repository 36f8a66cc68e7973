// Stand-in for PWUtil5, the frame's utility library: registry values, GUID strings, call tracing and desktop links.
// Only what the add-ins 043 and 020 call.
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace PWUtil5
{
	public static class clsRegistry
	{
		/// <summary>Writes value under root\path\subKey, creating the keys that are missing; true once written.</summary>
		public static bool SetRegValue(RegistryKey root, string path, string subKey, string name, string value)
		{
			using (RegistryKey key = root.CreateSubKey(Path.Combine(path, subKey).Replace('/', '\\')))
				key.SetValue(name, value);
			return true;
		}
	}

	public static class clsGuid
	{
		/// <summary>A new GUID in registry form, "{...}".</summary>
		public static string GetGuid()
		{
			return GetGuid(true);
		}

		public static string GetGuid(bool braces)
		{
			return braces ? Guid.NewGuid().ToString("B") : Guid.NewGuid().ToString();
		}
	}

	/// <summary>Traces entry and exit of the calling method.</summary>
	public static class PWDebug
	{
		public static void TraceIn()
		{
			Trace.WriteLine("+" + Caller());
		}

		public static void TraceOut()
		{
			TraceOut(null);
		}

		public static void TraceOut(object result)
		{
			Trace.WriteLine("-" + Caller() + (result != null ? " = " + result : ""));
		}

		private static string Caller()
		{
			System.Reflection.MethodBase method = new StackFrame(2).GetMethod();
			return method == null ? "?" : method.ReflectedType.Name + "->" + method.Name;
		}
	}

	/// <summary>Desktop links that start a program with arguments (here as desktop entries).</summary>
	public static class clsLink
	{
		public static void MakeDirAvailable(string folder)
		{
			Directory.CreateDirectory(folder);
		}

		/// <summary>
		/// Writes (or rewrites) the link name in folder; for all users the link goes into the folder of the same name on
		/// the all-users desktop (where the system has one).
		/// </summary>
		public static void Update(string folder, string target, string arguments, string name, bool allUsers)
		{
			folder = folder.Replace('\\', Path.DirectorySeparatorChar);
			string allUsersDesktop = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
			if (allUsers && allUsersDesktop != "")
			{
				folder = Path.Combine(allUsersDesktop, Path.GetFileName(folder));
				MakeDirAvailable(folder);
			}
			File.WriteAllText(Path.Combine(folder, name + ".desktop"),
				"[Desktop Entry]\nType=Application\nName=" + name + "\nExec=\"" + target + "\"" + arguments + "\n");
		}
	}
}
