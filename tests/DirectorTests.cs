using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace EddDtmSuite.Tests
{
	public class DirectorTests
	{
		[DllImport("libX11")]
		static extern IntPtr XSetErrorHandler(IntPtr handler);

		// 062's registry check in a domain of its own, beside a VendorSpecifics.xml that names the DTMs
		// Puls and Bar (the shipped one names none). Keys: Puls right and under an old class id, Bar right,
		// Bar's ProgID pointing to barProgIdClsId. Returns the rows, whether fix was offered, the keys left.
		static string[] CheckAndFix(Func<string, string> barProgIdClsId)
		{
			// Mono's registry stands in for the Windows one; keep it in a temp folder unless one is set already.
			if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
				Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "reg" + Path.GetRandomFileName()));
			string id = Path.GetRandomFileName().Replace(".", "");
			string[] keys = { "Dtm" + id + ".Puls", "Dtm" + id + ".Bar", Guid.NewGuid().ToString().ToUpper(), Guid.NewGuid().ToString().ToUpper(), Guid.NewGuid().ToString().ToUpper(), "" };
			keys[5] = barProgIdClsId(keys[4]);
			string dir = Path.Combine(Path.GetTempPath(), "dir" + id);
			Directory.CreateDirectory(dir);
			foreach (Type type in new[] { typeof(Director.CheckRegistry), typeof(DirectorTests) })
				File.Copy(type.Assembly.Location, Path.Combine(dir, Path.GetFileName(type.Assembly.Location)));
			File.WriteAllText(Path.Combine(dir, "VendorSpecifics.xml"), "<VendorSpecifics VendorName=\"ZALVAREN\"><DtmProgIds><DtmProgIdCols>" +
				"<ProgId ProgId=\"" + keys[0] + "\" ClassId=\"" + keys[2] + "\" /><ProgId ProgId=\"" + keys[1] + "\" ClassId=\"" + keys[4] + "\" />" +
				"</DtmProgIdCols></DtmProgIds></VendorSpecifics>");
			// WinForms in the domain makes its own handler the process's X error handler, which dies with the domain:
			// the one before is given back before the domain is unloaded.
			IntPtr errorHandler = XSetErrorHandler(IntPtr.Zero);
			XSetErrorHandler(errorHandler);
			AppDomain domain = AppDomain.CreateDomain("Director", null, new AppDomainSetup { ApplicationBase = dir });
			try
			{
				domain.SetData("keys", keys);
				domain.DoCallBack(DirectorUser.ScanAndFix);
				return (string[])domain.GetData("result");
			}
			finally
			{
				XSetErrorHandler(errorHandler);
				AppDomain.Unload(domain);
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void ListsWrongDtmKeysAndDeletesThem()
		{
			string[] result = CheckAndFix(barClsId => "{" + Guid.NewGuid().ToString().ToUpper() + "}");
			Assert.Equal(new[] {
				"Fehler|Falsche ClassID|Puls", "Fehler|Falscher Name|BAR", "OK||Bar", "OK||Puls",
				"fix offered", "left: right Puls, right Puls ProgID, right Bar" }, result);
		}

		[Fact]
		public void TakesClassIdsInAnyCase()
		{
			// Bar's ProgID names its right class id in lower case: nothing is wrong there.
			string[] result = CheckAndFix(barClsId => "{" + barClsId.ToLower() + "}");
			Assert.Equal(new[] { "Fehler|Falsche ClassID|Puls", "OK||Bar", "OK||Puls",
				"fix offered", "left: right Puls, right Puls ProgID, right Bar, right Bar ProgID" }, result);
		}
	}

	// Runs in the Director domain: sets up the keys, then does what a user does: search, fix, answer yes.
	static class DirectorUser
	{
		internal static void ScanAndFix()
		{
			string[] keys = (string[])AppDomain.CurrentDomain.GetData("keys");
			string puls = keys[0], bar = keys[1], pulsClsId = "{" + keys[2] + "}", oldClsId = "{" + keys[3] + "}", barClsId = "{" + keys[4] + "}";
			RegistryKey classes = Registry.ClassesRoot;
			RegistryKey key = classes.CreateSubKey("CLSID\\" + pulsClsId);
			key.SetValue("", puls);
			key.CreateSubKey("InprocServer32").SetValue("", "Puls.dll");
			key.CreateSubKey("Implemented Categories\\{036D1490-387B-11D4-86E1-00E0987270B9}");
			key = classes.CreateSubKey("CLSID\\" + oldClsId);
			key.SetValue("", puls);
			key.CreateSubKey("InprocServer32").SetValue("", "OldPuls.dll");
			key = classes.CreateSubKey("CLSID\\" + barClsId);
			key.SetValue("", bar);
			key.CreateSubKey("InprocServer32").SetValue("", "Bar.dll");
			classes.CreateSubKey(puls + "\\CLSID").SetValue("", pulsClsId);
			classes.CreateSubKey(bar + "\\CLSID").SetValue("", keys[5]);

			List<string> result = new List<string>();
			List<string> enabledProgIds = new List<string>();
			foreach (VendorSpecifics.Register.Wrapper wrapper in VendorSpecifics.Register.DtmWrapper)
				enabledProgIds.Add(wrapper.Name.ToUpperInvariant());
			using (Director.CheckRegistry form = new Director.CheckRegistry(enabledProgIds))
			{
				form.Show();
				((Button)form.Controls["button1"]).PerformClick();
				string prefix = puls.Substring(0, puls.Length - 4);
				foreach (ListViewItem item in ((ListView)form.Controls["listView1"]).Items)
					if (item.SubItems[2].Text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
						result.Add(item.SubItems[0].Text + "|" + item.SubItems[1].Text + "|" + item.SubItems[2].Text.Substring(prefix.Length));
				result.Sort(StringComparer.Ordinal);
				Button fix = (Button)form.Controls["button2"];
				if (fix.Enabled)
				{
					result.Add("fix offered");
					Timer answer = new Timer { Interval = 200 };
					answer.Tick += delegate
					{
						// The message box's default button is Yes, as Enter takes it.
						foreach (Form open in Application.OpenForms)
							if (open.Text == "Einträge Löschen")
							{
								open.AcceptButton.PerformClick();
								break;
							}
					};
					answer.Start();
					fix.PerformClick();
					answer.Stop();
				}
			}
			List<string> left = new List<string>();
			foreach (string[] check in new[] { new[] { "CLSID\\" + pulsClsId, "right Puls" }, new[] { puls, "right Puls ProgID" }, new[] { "CLSID\\" + oldClsId, "old Puls" },
				new[] { "CLSID\\" + barClsId, "right Bar" }, new[] { bar, "right Bar ProgID" } })
				if (classes.OpenSubKey(check[0]) != null)
				{
					left.Add(check[1]);
					classes.DeleteSubKeyTree(check[0]);
				}
			result.Add("left: " + string.Join(", ", left));
			AppDomain.CurrentDomain.SetData("result", result.ToArray());
		}
	}
}
