/*
 * These tests drive the configurator form as a user would. They reach its private controls by
 * reflection, pick dropdown entries and type into text boxes, then press OK or Cancel. WithSetup
 * first builds the state a DTM installation leaves: dtm.ini, registry values, a ProgID and class
 * registration, a selector file and two type-info lists. It restores dtm.ini and the shipped type
 * lists afterwards, so each test starts from the same known values and can check exactly what the
 * form wrote.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;

namespace EddDtmSuite.Tests
{
	/// <summary>027 Configurator: the DTM's start options (dtm.ini), the HART lengths (registry) and the catalog changes of 013.</summary>
	public class ConfiguratorTests
	{
		/// <summary>
		/// The two ProgIDs differ only in letter case. The setup registers the first; after OK the
		/// class is expected under the second.
		/// </summary>
		const string ProgIdDotNet = "VEGACALP2.CCALP2DTM", ProgIdVb = "VEGACALP2.CCalP2DTM";

		/// <summary>
		/// This is the machine-wide dtm.ini that the configurator reads and writes; the tests
		/// overwrite it and put it back.
		/// </summary>
		static readonly string Ini = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZALVAREN", "dtm.ini");
		// the program's install folder is the parent of its exe's folder
		static readonly string Install = Path.GetDirectoryName(Path.GetDirectoryName(typeof(Configurator.ZalvarenDtmConfigurator).Assembly.Location));
		static readonly string TypeInfo = Path.Combine(Install, "xml", "TypeInfo_PULSG23.xml");
		static readonly string TypeInfoFmcw = Path.Combine(Install, "xml", "TypeInfo_FMCWG3.xml");

		/// <summary>
		/// The field is read by name with reflection. A wrong name makes GetField return null, and
		/// the test then fails with a NullReferenceException.
		/// </summary>
		static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		// what a user does: pick the entry of that id in the dropdown / type into the box
		static void Choose(object form, string dropdown, int id)
		{
			ZALVAREN.EddDtmSuite.sgControls.sgDropdownList list = Field<ZALVAREN.EddDtmSuite.sgControls.sgDropdownList>(form, dropdown);
			ComboBox box = (ComboBox)Find(list, c => c is ComboBox);
			// The id is set only to learn the entry's text, then set back. The real change comes
			// from selecting that text in the inner ComboBox, so it reaches the form through the
			// same event a user's click raises.
			int before = list.CurrentValueId;
			list.CurrentValueId = id;
			string text = list.CurrentValue;
			list.CurrentValueId = before;
			box.SelectedItem = text;
		}

		static void Type(object form, string textBox, string text)
		{
			((TextBox)Find(Field<Control>(form, textBox), c => c is TextBox)).Text = text;
		}

		static Control Find(Control parent, Func<Control, bool> match)
		{
			// The search goes depth-first through nested controls and returns the first match, or
			// null when none matches.
			foreach (Control c in parent.Controls)
			{
				if (match(c))
					return c;
				Control found = Find(c, match);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// What the DTM's setup leaves: dtm.ini, its registry key, a DotNet-spelled ProgID, the DTM Selector in the install
		/// (only looked for) and the two type infos the catalog's V4 names are in: a P3 radar, a P2 Profibus one on channel AI.
		/// Runs the configurator on it and puts the machine's dtm.ini back.
		/// </summary>
		static void WithSetup(Action<string> run)
		{
			// On Mono, where the registry is kept in files, this sends it to a new temporary
			// folder unless a path is already set.
			if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
				Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "reg" + Path.GetRandomFileName()));
			string clsid = "{" + Guid.NewGuid().ToString().ToUpper() + "}";
			Registry.LocalMachine.CreateSubKey(@"Software\ZALVAREN\VEGADTM").Close();
			// The HART values are cleared and only the response length is set to 40. The request
			// box then shows its default of 31, and LenHARTChanged appears only if OK writes it.
			foreach (string name in new[] { "MaxReqLenHART", "MaxRespLenHART", "LenHARTChanged" })
				Registry.LocalMachine.OpenSubKey(@"Software\ZALVAREN\VEGADTM", true).DeleteValue(name, false);
			Registry.LocalMachine.OpenSubKey(@"Software\ZALVAREN\VEGADTM", true).SetValue("MaxRespLenHART", 40, RegistryValueKind.DWord);
			// Only the DotNet spelling is registered, in both directions: ProgID to CLSID and
			// CLSID to ProgID. A rename to the VB spelling is therefore visible afterwards.
			Registry.ClassesRoot.DeleteSubKeyTree(ProgIdVb, false);
			Registry.ClassesRoot.CreateSubKey(ProgIdDotNet + @"\Clsid").SetValue("", clsid);
			Registry.ClassesRoot.CreateSubKey(@"Clsid\" + clsid).SetValue("", ProgIdDotNet);
			Registry.ClassesRoot.CreateSubKey(@"Clsid\" + clsid + @"\ProgID").SetValue("", ProgIdDotNet);
			// The catalog update key is removed so that the OK test can see the configurator
			// create it and the Cancel test can see it stay absent.
			Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\FDT\DTMCatalogUpdates", false);

			// A null here means there was no dtm.ini, and the finally block then deletes the one
			// the test wrote.
			string saved = File.Exists(Ini) ? File.ReadAllText(Ini) : null;
			// a change of the Profibus channel names rewrites every type list of the DTM's folder: the shipped ones are put back
			var shipped = Directory.GetFiles(Path.Combine(Install, "xml"), "TypeInfo_*.xml").ToDictionary(f => f, File.ReadAllBytes);
			Directory.CreateDirectory(Path.GetDirectoryName(Ini));
			// These are the start values the OK test expects the form to show: trend on, refresh
			// time 60, and every interoperability switch off.
			File.WriteAllText(Ini, "[StartOptions]\r\nTrendAutostart=1\r\nCyclicParameterRefreshTime=60\r\nServiceRecordPath=" + Path.GetTempPath() + "\r\n" +
				"[Interoperability]\r\nProfibusChannelNamePuls=0\r\nOldProjects=0\r\nCatalogSeparateV4=0\r\n");
			string selector = Path.Combine(Install, "DtmSelector", "ZALVAREN DTM Selector.exe");
			Directory.CreateDirectory(Path.GetDirectoryName(selector));
			// An empty file is enough, since the selector is only looked for.
			File.WriteAllText(selector, "");
			File.WriteAllText(TypeInfo, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<DeviceTypeInfos VendorName=\"ZALVAREN\" PlattformSupport=\"true\"><Items>" +
				"<DeviceTypeInfo Name=\"Radar Sensor 6X\" Generation=\"P3\" SubDeviceType=\"11161\" Enabled=\"true\" ProgId=\"ZALVAREN.EddDtmSuite.Puls\" />" +
				"<DeviceTypeInfo Name=\"Radar Sensor 5X\" Generation=\"P2\" SubDeviceType=\"11061\" Enabled=\"true\" ProgId=\"ZALVAREN.EddDtmSuite.Puls\">" +
				"<FieldbusInfoPB><channels><PbProcessChannel ChannelReference=\"AI\" /></channels></FieldbusInfoPB></DeviceTypeInfo>" +
				"</Items></DeviceTypeInfos>");
			File.WriteAllText(TypeInfoFmcw, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<DeviceTypeInfos VendorName=\"ZALVAREN\" PlattformSupport=\"true\"><Items>" +
				"<DeviceTypeInfo Name=\"Radar Sensor 8X\" Generation=\"P3\" SubDeviceType=\"11180\" Enabled=\"true\" ProgId=\"ZALVAREN.EddDtmSuite.Puls\" />" +
				"</Items></DeviceTypeInfos>");
			// The finally block restores the shipped type lists before deleting the test's own,
			// and runs even when an assertion inside run fails.
			try
			{
				run(clsid);
			}
			finally
			{
				foreach (var list in shipped)
					File.WriteAllBytes(list.Key, list.Value);
				File.Delete(selector);
				File.Delete(TypeInfo);
				File.Delete(TypeInfoFmcw);
				if (saved == null)
					File.Delete(Ini);
				else
					File.WriteAllText(Ini, saved);
			}
		}

		static string Value(string section, string key)
		{
			IniFile ini = new IniFile(Ini);
			// An absent key reads as "missing". This lets a test tell an unwritten key from one
			// written empty, and each call reads the file anew.
			ini.DefaultReturn = "missing";
			return ini.GetIniValue(section, key);
		}

		[Fact]
		public void OkWritesAChangeOfEachTabToDtmIniTheRegistryAndTheCatalog()
		{
			WithSetup(clsid =>
			{
				Configurator.ZalvarenDtmConfigurator form = new Configurator.ZalvarenDtmConfigurator(new string[0]);
				form.Show();
				// DoEvents handles the pending window messages, so the form's load code has run
				// before its controls are checked.
				Application.DoEvents();
				// opened with the values of dtm.ini and the registry; every tab is there
				Assert.Equal(4, Field<TabControl>(form, "tabControl1").TabPages.Count);
				Assert.Equal(1, Field<ZALVAREN.EddDtmSuite.sgControls.sgDropdownList>(form, "sgDropdownListDeviceTrend").CurrentValueId);
				Assert.Equal(60, Field<ZALVAREN.EddDtmSuite.sgControls.sgDropdownList>(form, "sgDropdownListCyclicParameterRefreshTime").CurrentValueId);
				Assert.Equal("40", Field<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(form, "sgTextBoxHartLengthResponce").CurrentValue);
				Assert.Equal("31", Field<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(form, "sgTextBoxHartLengthRequest").CurrentValue);

				Choose(form, "sgDropdownListDeviceTrend", 0);                  // standard
				string service = Path.Combine(Path.GetTempPath(), "svc" + Path.GetRandomFileName());
				Type(form, "sgTextBoxServiceRecordPath", service);
				// With the new service path typed in, OK is still enabled.
				Assert.True(Field<Button>(form, "buttonOK").Enabled);
				Type(form, "sgTextBoxHartLengthRequest", "64");                 // communication
				Choose(form, "sgDropdownListCyclicParameterRefreshTime", 600);  // special
				Choose(form, "sgDropdownListCatalog", 1);                       // interoperability
				Choose(form, "sgDropdownListProfibusChannelPuls", 1);
				Choose(form, "sgDropdownListProjects", 1);
				Field<Button>(form, "buttonOK").PerformClick();
				Application.DoEvents();
				Assert.True(form.IsDisposed);

				Assert.Equal("0", Value("StartOptions", "TrendAutostart"));
				// The path is stored with a trailing backslash added, and the folder has been
				// created.
				Assert.Equal(service + "\\", Value("StartOptions", "ServiceRecordPath"));
				Assert.True(Directory.Exists(service));
				Directory.Delete(service);
				Assert.Equal("600", Value("StartOptions", "CyclicParameterRefreshTime"));
				Assert.Equal("1", Value("Interoperability", "CatalogSeparateV4"));
				Assert.Equal("1", Value("Interoperability", "ProfibusChannelNamePuls"));
				Assert.Equal("1", Value("Interoperability", "OldProjects"));
				RegistryKey dtm = Registry.LocalMachine.OpenSubKey(@"Software\ZALVAREN\VEGADTM");
				Assert.Equal(64, dtm.GetValue("MaxReqLenHART"));
				// The response length was not touched, so it stays 40, while LenHARTChanged
				// records that a length changed.
				Assert.Equal(40, dtm.GetValue("MaxRespLenHART"));
				Assert.Equal(1, dtm.GetValue("LenHARTChanged"));

				// 013: the V4 names and the frame's catalog update flag (DevicesXml), PV channels (ChangeChannelName), the VB ProgID (ChangeProgId)
				string typeInfo = File.ReadAllText(TypeInfo);
				// With CatalogSeparateV4 set, the P3 entry gets " V4.X" added to its name and the
				// P2 entry keeps its own name. The Profibus switch turned its channel AI into PV.
				Assert.Contains("Name=\"Radar Sensor 6X V4.X\"", typeInfo);
				Assert.Contains("Name=\"Radar Sensor 5X\"", typeInfo);
				Assert.Contains("ChannelReference=\"PV\"", typeInfo);
				Assert.NotNull(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\FDT\DTMCatalogUpdates").GetValue("ModificationFlag"));
				Assert.Equal(ProgIdVb, Registry.ClassesRoot.OpenSubKey(@"Clsid\" + clsid + @"\ProgID").GetValue(""));
				Assert.Equal(clsid, Registry.ClassesRoot.OpenSubKey(ProgIdVb + @"\Clsid").GetValue(""));
			});
		}

		[Fact]
		public void CancelWritesNothing()
		{
			WithSetup(clsid =>
			{
				string typeInfo = File.ReadAllText(TypeInfo);
				Configurator.ZalvarenDtmConfigurator form = new Configurator.ZalvarenDtmConfigurator(new string[0]);
				form.Show();
				Application.DoEvents();
				Choose(form, "sgDropdownListDeviceTrend", 0);
				Type(form, "sgTextBoxHartLengthRequest", "64");
				Choose(form, "sgDropdownListCatalog", 1);
				Field<Button>(form, "buttonCancel").PerformClick();
				Application.DoEvents();
				Assert.True(form.IsDisposed);

				// opening writes back the catalog state the type info shows; the changes stay unwritten
				Assert.Equal("1", Value("StartOptions", "TrendAutostart"));
				// Opening the form leaves CatalogSeparateV4 at 0, which matches the unrenamed type
				// info. The absent HighResolution key shows that no full set of start options was
				// written.
				Assert.Equal("0", Value("Interoperability", "CatalogSeparateV4"));
				Assert.Equal("missing", Value("StartOptions", "HighResolution"));
				Assert.Equal(typeInfo, File.ReadAllText(TypeInfo));
				Assert.Null(Registry.LocalMachine.OpenSubKey(@"Software\ZALVAREN\VEGADTM").GetValue("MaxReqLenHART"));
				// Cancel leaves the registry as it was: no request length and no catalog update
				// key.
				Assert.Null(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\FDT\DTMCatalogUpdates"));
				Assert.Equal(ProgIdDotNet, Registry.ClassesRoot.OpenSubKey(@"Clsid\" + clsid + @"\ProgID").GetValue(""));
			});
		}
	}
}
