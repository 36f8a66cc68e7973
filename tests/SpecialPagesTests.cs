using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DnControl;
using FdtFrame;
using VeTestCsDtm;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.GenericControls;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
	/// <summary>
	/// The special pages as a user opens them: MainView of the DTM the frame example starts (function 1), the page chosen
	/// in its navigation tree. The pages of another device family come from that family's description in
	/// tests/data/&lt;family&gt;.xml (how its device type differs from the example's, its parameters, pages and tree), put into the DTM's folder while the test runs.
	/// </summary>
	public class SpecialPagesTests
	{
		/// <summary>MainView of the frame's DTM for the example device or a family of tests/data in a form; Dispose closes both
		/// and takes the family's description out of the DTM's folder again.</summary>
		internal sealed class View : IDisposable
		{
			public readonly MainView Main;
			/// <summary>The screen of the function opened: MainView, or another function's.</summary>
			public readonly Control Screen;
			public readonly DtmMainProxy Dtm;
			public readonly StringWriter Log = new StringWriter();
			/// <summary>The messages the DTM showed, each closed once shown.</summary>
			public readonly List<string> Messages = new List<string>();
			private readonly Timer answer;
			private readonly Form form = new Form();
			private readonly GenericControl control = new GenericControl();
			private readonly List<string> written = new List<string>();
			private string typeInfo, typeInfoText;
			private Frame frame;

			/// <param name="function">the DTM function to open offline in place of the offline parameterization (1)</param>
			public View(string family = null, Action<DtmMainProxy, Frame> online = null, bool offlineView = false, int function = 1)
			{
				answer = AssistantTests.AnswerMessages(Messages);
				try
				{
					string deviceType = Program.DeviceType;
					if (family != null)
						deviceType = install(family);
					frame = new Frame(Log, Path.GetTempPath());
					Dtm = Program.Start(frame, Log, deviceType);
					online?.Invoke(Dtm, frame);
					form.ClientSize = new System.Drawing.Size(900, 650);
					control.Dock = DockStyle.Fill;
					form.Controls.Add(control);
					// as the frame does: the screen is released when its window closes (also when the view closes it)
					form.FormClosed += delegate { if (Screen != null) control.PrepareToRelease(); };
					form.Show();
					string call = Program.FunctionCall.Replace("functionId=\"1\"", "functionId=\"" + (online == null || offlineView ? function : 12) + "\"");
					Assert.True(control.Init("FdtFrame_invoke_1", call, Dtm), Log.ToString());
					Screen = control.Controls["child"];
					Main = Screen as MainView;
					if (Main != null)
					{
						Button apply = (Button)Main.Controls.Find("cmdApply", true)[0];
						WaitFor(() => apply.Enabled, online == null ? 10 : 30);
					}
				}
				catch
				{
					Dispose();
					throw;
				}
			}

			/// <summary>Puts the family's description into the DTM's folder: its device type into the type list, its parameters
			/// beside the example device's, its pages and tree. Gives the FDT init document of its device type.</summary>
			private string install(string family)
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(Path.Combine(Path.GetDirectoryName(typeof(View).Assembly.Location), "data", family + ".xml"));
				XmlElement info = doc.DocumentElement["DeviceTypeInfo"];
				string id = info.GetAttribute("DeviceDescriptionPostfix"), xml = Path.Combine(TestDtm.Path, "xml");
				// the family's type, first in the list (before any a killed run left): the example device's entry with the family's attributes
				typeInfo = Path.Combine(xml, "TypeInfo_Type.Puls.xml");
				typeInfoText = File.ReadAllText(typeInfo);
				XmlDocument types = new XmlDocument();
				types.LoadXml(typeInfoText);
				XmlElement example = (XmlElement)types.SelectSingleNode("//DeviceTypeInfo[@DeviceTypeId='11061']"), type = (XmlElement)example.CloneNode(true);
				foreach (XmlAttribute a in info.Attributes)
					type.SetAttribute(a.Name, a.Value);
				foreach (XmlNode child in info.ChildNodes)
					type.AppendChild(types.ImportNode(child, true));
				example.ParentNode.PrependChild(type);
				types.Save(typeInfo);
				Action<string, string> write = (name, text) =>
				{
					written.Add(Path.Combine(xml, name + "_" + id + ".xml"));
					File.WriteAllText(written.Last(), text);
				};
				// the family's parameters in place of the example device's of the same name
				XmlDocument parameters = new XmlDocument();
				parameters.Load(Path.Combine(xml, "Parameter_11061.xml"));
				foreach (XmlElement p in doc.DocumentElement["Parameters"].ChildNodes.OfType<XmlElement>())
				{
					XmlNode same = parameters.SelectSingleNode("//Parameter[@Name='" + p.GetAttribute("Name") + "']");
					same?.ParentNode.RemoveChild(same);
				}
				write("Parameter", parameters.OuterXml.Replace("</Items>", doc.DocumentElement["Parameters"].InnerXml + "</Items>"));
				write("Transaction", File.ReadAllText(Path.Combine(xml, "Transaction_11061.xml")).Replace("</Items>", doc.DocumentElement["Transactions"]?.InnerXml + "</Items>"));
				write("Pages", doc.DocumentElement["Pages"].OuterXml);
				write("Navigation", doc.DocumentElement["Treenodes"].OuterXml);
				// a controller's applications (MetV2), from which it builds its blocks
				if (doc.DocumentElement["MetApplications"] != null)
				{
					written.Add(Path.Combine(xml, "Application_Met-v2G1.xml"));
					File.WriteAllText(written.Last(), doc.DocumentElement["MetApplications"].OuterXml);
				}
				// a family's error codes, by which its functions name the device's states
				if (doc.DocumentElement["DeviceErrorCodes"] != null)
				{
					written.Add(Path.Combine(xml, "DeviceErrorCodes_" + doc.DocumentElement["DeviceErrorCodes"].GetAttribute("Family") + ".xml"));
					File.WriteAllText(written.Last(), doc.DocumentElement["DeviceErrorCodes"].OuterXml);
				}
				return Program.DeviceType.Replace("\"11061\"", "\"" + info.GetAttribute("DeviceTypeId") + "\"");
			}

			/// <summary>Chooses the tree node of that text, as the user does, and gives the control of type T on the page shown.</summary>
			public T Open<T>(string node) where T : Control
			{
				TreeView tree = Find<TreeView>(Main);
				TreeNode chosen = nodes(tree.Nodes).FirstOrDefault(n => n.Text == node);
				Assert.True(chosen != null, string.Join(", ", nodes(tree.Nodes).Select(n => n.Text)));
				tree.SelectedNode = chosen;
				Application.DoEvents();
				T page = Find<T>(Main.Controls.Find("panelPage", true)[0]);
				Assert.True(page != null, Log.ToString());
				return page;
			}

			/// <summary>Clicks MainView's Apply.</summary>
			public void Apply()
			{
				((Button)Main.Controls.Find("cmdApply", true)[0]).PerformClick();
			}

			/// <summary>The instance data the DTM holds.</summary>
			public InstanceVariables Stored()
			{
				return InstanceVariables.DeSerialize(Dtm.CallbackMessageString("GetOfflineData", ""));
			}

			private static IEnumerable<TreeNode> nodes(TreeNodeCollection list)
			{
				foreach (TreeNode n in list)
				{
					yield return n;
					foreach (TreeNode child in nodes(n.Nodes))
						yield return child;
				}
			}

			public void Dispose()
			{
				try
				{
					form.Close();
					// as the frame does: a DTM online first releases its communication (it refuses its release while online)
					if (Dtm != null)
					{
						Program.ReleaseCommunication(Dtm, frame, Log);
						Dtm.PrepareToRelease();
					}
				}
				finally
				{
					// the DTM's folder as shipped again, also where the release failed (later tests and runs read it)
					foreach (string file in written)
						File.Delete(file);
					if (typeInfo != null)
						File.WriteAllText(typeInfo, typeInfoText);
					answer.Dispose();
				}
			}
		}

		/// <summary>Points the installation's setting of the account client at its stand-in beside the tests for the test's
		/// duration; then puts the setting back and removes the requests the stand-in kept (Sent).</summary>
		private sealed class AccountClient : IDisposable
		{
			private static readonly string folder = Path.GetDirectoryName(typeof(SpecialPagesTests).Assembly.Location);
			private readonly string vendor = Path.Combine(folder, "VendorSpecifics.xml"), original;
			public readonly string Sent = Path.Combine(folder, "Sent");

			public AccountClient()
			{
				original = File.ReadAllText(vendor);
				File.WriteAllText(vendor, original.Replace("ToolsMyZalvarenClientSubPath=\"myZALVAREN Client\"", "ToolsMyZalvarenClientSubPath=\"" + folder + "\""));
			}

			public void Dispose()
			{
				File.WriteAllText(vendor, original);
				if (Directory.Exists(Sent))
					Directory.Delete(Sent, true);
			}
		}

		internal static T Find<T>(Control parent, Func<T, bool> match = null) where T : Control
		{
			foreach (Control c in parent.Controls)
			{
				if (c is T && (match == null || match((T)c))) return (T)c;
				T found = Find(c, match);
				if (found != null) return found;
			}
			return null;
		}

		internal static void WaitFor(Func<bool> done, int seconds = 10)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!done() && DateTime.Now < end)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
		}

		/// <summary>The example device (plics) online: its linearisation table page takes a table from a text file, shows
		/// it under its column headers with the level of each point in the device's adjustment, and writes it to one; Apply
		/// stores the imported table in the DTM's data set and writes it to the device.</summary>
		[Fact]
		public void ExampleLinearisationTableIsImportedAndExported()
		{
			string dir = Path.Combine(Path.GetTempPath(), "lin" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			string import = Path.Combine(dir, "table.txt"), export = Path.Combine(dir, "saved.txt");
			File.WriteAllLines(import, new[] { "* level volume", "0;20", "25;10", "50\t40", "100\t100" });
			using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.34.3"), 0))
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				using (View view = new View(null, (dtm, frame) => Program.Online(dtm, frame, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter())))
				{
					GenericTableControl table = view.Open<GenericTableControl>("Linearisation table");
					Assert.Equal("0.00", table.GetTableValue(2, 0));
					EchoTrendTankTests.AnswerFileDialog(import, -1);
					table.Controls.OfType<Button>().Single(b => b.Text == "Import table").PerformClick();
					Assert.Equal(4, table.TableItemsCount);
					Assert.Equal("20.00", table.GetTableValue(2, 0));
					// the level of each point: its percentage of the adjustment (10 m to 1 m distance) the device holds
					Assert.Equal(new[] { "0.000", "2.250", "4.500", "9.000" }, Enumerable.Range(0, 4).Select(r => table.GetTableValue(3, r)));
					// the column headers, drawn on the screen above the rows (the header's colour, not the list's white)
					ListView list = Find<ListView>(table);
					Assert.Equal(new[] { "Point", "Level (%)", "Volume (%)", "Level [m]" }, list.Columns.Cast<ColumnHeader>().Select(c => c.Text));
					WaitFor(() => false, 1);
					using (System.Drawing.Bitmap header = new System.Drawing.Bitmap(list.Width - 4, 8))
					{
						using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(header))
							g.CopyFromScreen(list.PointToScreen(new System.Drawing.Point(2, 4)), System.Drawing.Point.Empty, header.Size);
						Assert.Contains(Enumerable.Range(0, header.Width), x => header.GetPixel(x, 4).ToArgb() == System.Drawing.SystemColors.Control.ToArgb());
					}
					((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
					Assert.Equal(20.0, ((InstanceVariableArray)view.Stored().GetVariable("LinTabY")).Variables["LinTabY0"].ValueDbl);
					// the download writes the table to the device (escaped 70[128,point,x|y]), then shows the page read back
					Func<string> pointY2 = () => System.Text.Encoding.ASCII.GetString(device.GetParameter(new byte[] { 0x10, 0x02, 70, 128, 2, 1 }) ?? new byte[0]);
					WaitFor(() => pointY2() == "40" && Find<GenericTableControl>(view.Main) != table, 30);
					Assert.Equal("40", pointY2());
					table = Find<GenericTableControl>(view.Main);

					EchoTrendTankTests.AnswerFileDialog(export, -1);
					table.Controls.OfType<Button>().Single(b => b.Text == "Export table").PerformClick();
					Assert.Equal(new[] { "0.00          20.00", "25.00         10.00", "50.00         40.00", "100.00        100.00" }, File.ReadAllLines(export));
				}
			}
			Directory.Delete(dir, true);
		}

		/// <summary>031: the level calibration table of a radiation sensor is loaded from a text file, shown, stored with
		/// Apply and saved again (the frame allows the DTM's own dialogs).</summary>
		[Fact]
		public void TracCalibrationTableIsLoadedAndSaved()
		{
			string dir = Path.Combine(Path.GetTempPath(), "lin" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			string import = Path.Combine(dir, "table.txt"), export = Path.Combine(dir, "saved.txt");
			// X (count rate); Y (level); active; date; date as text; temperature; unit
			File.WriteAllLines(import, new[] { "1200; 0.5; 1; 0; ; 0; 45;", "800; 2.25; 1; 0; ; 0; 0;" });
			using (View view = new View("Trac"))
			{
				ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Trac.AdjLinearizationPageTrac page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Trac.AdjLinearizationPageTrac>("Linearisation table");
				ContextMenu menu = Find<Control>(page, c => c.ContextMenu != null).ContextMenu;
				EchoTrendTankTests.AnswerFileDialog(import, -1);
				menu.MenuItems[4].PerformClick();
				C1.Win.C1FlexGrid.C1FlexGrid grid = Find<C1.Win.C1FlexGrid.C1FlexGrid>(page);
				Assert.Contains(Enumerable.Range(0, grid.Cols.Count), c => Convert.ToString(grid[2, c]) == "800");
				((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
				InstanceVariables stored = view.Stored();
				Assert.Equal(2, stored.GetVariable("LevelCalibrationPoints").ValueInt);
				Assert.Equal(800.0, ((InstanceVariableArray)stored.GetVariable("LevelCalibrationPointX")).Variables["LevelCalibrationPointX1"].ValueDbl, 3);

				view.Dtm.PrivateDialogEnabled(true);
				Application.DoEvents();
				EchoTrendTankTests.AnswerFileDialog(export, -1);
				menu.MenuItems[3].PerformClick();
				string[] lines = File.ReadAllLines(export);
				Assert.Equal(2, lines.Length);
				Assert.StartsWith("800.00; 2.250; 1; ", lines[1]);
			}
			Directory.Delete(dir, true);
		}

		internal static IEnumerable<string> texts(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				if (c.Visible && !string.IsNullOrEmpty(c.Text)) yield return c.Text;
				if (c is ListView)
					foreach (ListViewItem item in ((ListView)c).Items)
						yield return string.Join(", ", item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(i => i.Text));
				if (c is DataGridView)
					foreach (DataGridViewRow row in ((DataGridView)c).Rows)
						yield return string.Join(", ", row.Cells.Cast<DataGridViewCell>().Select(i => Convert.ToString(i.FormattedValue)));
				foreach (string t in texts(c)) yield return t;
			}
		}

		/// <summary>The pages of the device families (029, 039, 040) open from the tree of their family's DTM and show its data
		/// (a controller's and a plicsmobile's measuring points, outputs, measured values, display, trend, event and access
		/// pages: those of their default configuration; the linearisation pages of third generation sensors: the volume at 100 % and the filling height of
		/// the adjustment; the diagnosis group of a fourth generation sensor: the pages below its node; a ProTrac's source
		/// and the reference temperature of its temperature compensation; the well adjustment and empty distance pages of a second
		/// generation controller's assistants: their values).</summary>
		[Theory]
		[InlineData("Dis", "Options", "ConfigurationPageDis", "HART communication")]
		[InlineData("Dis", "Measured value", "MeasValuePageDis", "Current")]
		[InlineData("Dis", "Diagnosis", "DiagnosePageDis", "Device status")]
		[InlineData("Point", "Options", "ConfigurationPagePoint", "VEGAPOINT 21/23/31")]
		[InlineData("Met", "Diagnosis", "DiagPageMet", "(Online)")]
		[InlineData("Met", "Options", "ConfigurationPageMet", "Selected hardware")]
		[InlineData("Met624", "Measuring points", "ScanMstPage", "Measuring point 1, active")]
		[InlineData("Met624", "Outputs", "OutputsMetScan", "Relay, 1, TAG No. 1")]
		[InlineData("Met624", "Measured value", "MeasValuePageMet", "All measuring points")]
		[InlineData("MetV2", "Outputs", "OutputsMetV2", "Current output, 1, Measuring point 1 (TAG No. 1)")]
		[InlineData("Met624", "Trend memory", "TrendMemoryManagement", "34")]
		[InlineData("Met624", "Simulation", "SimulationMet6xx", "Simulation value")]
		[InlineData("Met624", "Date/time", "RealtimeClockMet", "Take over PC system time")]
		[InlineData("Met624", "Device trend", "DeviceTrendList", "Trend 3, not active")]
		[InlineData("Met624", "Event history", "EventList", "Test")]
		[InlineData("MetV2", "Device trend", "DeviceTrendListV2", "Trend 2, not active")]
		[InlineData("Met662", "Display", "DisplayC62Page", "Lin. percent")]
		[InlineData("PM2", "Measuring points", "PlicsMobile2MstPage", "Measuring point 1, not active")]
		[InlineData("PM2", "Network access", "AuthentificationNetworkPM2", "Inactive")]
		[InlineData("PM2", "Bluetooth access", "AuthentificationBlePM2", "Bluetooth access code")]
		[InlineData("PM2", "Measured variable", "PM2MstValueSelection", "TAG No. 1")]
		[InlineData("P4", "Diagnosis", "DiagnoseGruppeP4", "Measured value")]
		[InlineData("PM2", "Measured value", "MeasValuePagePM2", "Measuring point 1")]
		[InlineData("P3", "Linearisation table", "LinearizationPageFlex80", "100 % corresponds to 2000.0 l at a filling height of 9.000 m")]
		[InlineData("Fmcw", "Linearisation table", "LinearizationPageFmcw", "100 % corresponds to 2000.0 l at a filling height of 9.000 m")]
		[InlineData("Bar80", "Linearisation table", "LinearizationPageBar80", "100 % corresponds to 2000.0 l at a filling height of 2.000 m")]
		[InlineData("Ble", "Limit values", "LimitSearchPageBle", "Limit values")]
		[InlineData("MetV2", "Operating state", "DisplayMetV2OperatingStatesPage", "Operating state 1")]
		[InlineData("MetV2", "Well adjustment", "AdjustmentAssiWell", "Height of the wellhead")]
		[InlineData("MetV2", "Empty distance", "LinAssistGaugeEmptyDistance", "Current distance")]
		[InlineData("PulsFa", "Operating state", "DisplayAreasSettings", "Operating state 1")]
		[InlineData("ProTrac", "Source type", "SourceType", "Cs-137")]
		[InlineData("ProTrac", "Temperature compensation", "TempCompPage", "20")]
		[InlineData("ProTrac", "Vapour density compensation", "VaporCompPage", "Vapour density compensation")]
		public void FamilyPageOpensFromTheTree(string family, string node, string pageClass, string shown)
		{
			using (View view = new View(family))
			{
				Control page = view.Open<Control>(node);
				Assert.Equal(pageClass, page.GetType().Name);
				Assert.Contains(shown, texts(page));
				Assert.DoesNotContain(texts(page), t => t.StartsWith("?"));
			}
		}

		/// <summary>039: the diagnosis group of a fourth generation sensor leaves out a value its firmware doesn't have (a
		/// parameter of a later version); the values the device sends then show in their own rows all the same.</summary>
		[Fact]
		public void DiagnosisGroupShowsTheValuesPastOneOfALaterFirmwareInTheirRows()
		{
			using (View view = new View("P4"))
			{
				ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.DiagnoseGruppeP4 page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.DiagnoseGruppeP4>("Diagnosis");
				ZALVAREN.EddDtmSuite.Runtime.CsrDynValues values = new ZALVAREN.EddDtmSuite.Runtime.CsrDynValues();
				values.XmlData = "<DynValues time=\"" + DateTime.Now.Ticks + "\"><DynVal name=\"Distance\" valueStr=\"1.234\" valueStrFm=\"1.234\" unitStr=\"m\" /></DynValues>";
				page.ServiceCallback("ServiceCallback", new ZALVAREN.EddDtmSuite.Runtime.CommServiceResult { JobType = ZALVAREN.EddDtmSuite.Runtime.CommJob.JobTypes.dynamicValues.ToString(), SpecificData = values });
				Control table = Find<ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page.DiagPageTableSg2>(page);
				Assert.Equal(new[] { "1.234 m" }, table.Controls.OfType<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>().Select(t => t.CurrentValue));
			}
		}

		/// <summary>040: the display page of a one-point controller offers the display's languages and the value its measuring point
		/// shows; Apply stores the language chosen (its country code).</summary>
		[Fact]
		public void ControllerDisplayPageStoresTheChosenLanguage()
		{
			using (View view = new View("Met624"))
			{
				ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr.DisplayMetScanPrPage page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr.DisplayMetScanPrPage>("Display");
				Assert.Contains("Displayed value of Measuring point", texts(page));
				ComboBox language = Find<ZALVAREN.EddDtmSuite.sgControls.sgDropdownList>(page, c => c.Name == "listLanguage").Controls.OfType<ComboBox>().Single();
				Assert.Equal(new object[] { "German", "English", "French", "Spanish", "Russian", "Dutch" }, language.Items.Cast<object>());
				language.SelectedIndex = 1;
				((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
				Assert.Equal(44, view.Stored().GetVariable("MenuLanguageSel").ValueInt);
			}
		}

		/// <summary>039: the display page of a second generation controller: with the backlight signalling the relays, their
		/// colour user defined and picked on the colour slider (the LED colours of xml/LedColors.xml), Apply stores the colour.</summary>
		[Fact]
		public void ControllerV2DisplayPageStoresThePickedColour()
		{
			using (View view = new View("MetV2"))
			{
				ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.DisplayMetV2Page page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.DisplayMetV2Page>("Display");
				Func<string, ComboBox> list = name => Find<ZALVAREN.EddDtmSuite.sgControls.sgDropdownList>(page, c => c.Name == name).Controls.OfType<ComboBox>().Single();
				list("sgColourBaseSignalisation").SelectedItem = "Relay";
				ComboBox colour = list("sgColourSelectionRangeEnd");
				Assert.Equal(new object[] { "Red", "Yellow", "Green", "Blue", "White", "Orange", "User defined", "Off" }, colour.Items.Cast<object>());
				colour.SelectedItem = "User defined";
				Find<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorSlider>(Find<Control>(page, c => c.Name == "colorPicker_ColourSelectionRangeEnd")).ColorMapIndex = 8;
				((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
				InstanceVariables stored = view.Stored();
				Assert.Equal(50, stored.GetVariable("ColourBaseSignalisation").ValueInt);
				Assert.Equal(0, stored.GetVariable("ColourSelectionRangeEnd").ValueInt);
				Assert.Equal(new[] { 0, 0, 255 }, new[] { "Red", "Green", "Blue" }.Select(c => stored.GetVariable("ColourRgbValueRangeEnd_" + c).ValueInt));
			}
		}

		/// <summary>039: the display pages of a two-wire pressure transmitter with an LED ring: the ring's colour for the device
		/// state, user defined and picked on the colour slider, and the colour of the current output's first range (a page of
		/// one of four ranges), its own colour shown and a listed one chosen; Apply stores both. The LED ring page (Display3L)
		/// shows the dimming and the switching state's colour, the operating state off; user defined, picked and blinking, Apply
		/// stores it.</summary>
		[Fact]
		public void Bar1xDisplayPagesStoreTheRingColours()
		{
			using (View view = new View("Bar1x"))
			{
				ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.DisplayBar2L state = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.DisplayBar2L>("Display");
				Find<ZALVAREN.EddDtmSuite.sgControls.sgDropdownList>(state, c => c.Name == "sgColorAssignmentStates_DeviceState").Controls.OfType<ComboBox>().Single().SelectedItem = "User defined";
				Find<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPicker>(state).ColorMapIndex = 8;
				((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
				InstanceVariables stored = view.Stored();
				Assert.Equal(0, stored.GetVariable("ColorAssignmentStates_DeviceState").ValueInt);
				Assert.Equal(new[] { 0, 0, 255 }, new[] { "Red", "Green", "Blue" }.Select(c => stored.GetVariable("LedColourAdjustmentState_" + c).ValueInt));

				ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.DisplayArea range = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.DisplayArea>("Current output range 1");
				Assert.Equal(new[] { "0", "0", "255" }, new[] { "sgTextBoxRed", "sgTextBoxGreen", "sgTextBoxBlue" }.Select(n => Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(range, c => c.Name == n).CurrentValue));
				Find<ZALVAREN.EddDtmSuite.sgControls.sgDropdownList>(range, c => c.Name == "sgListColourSelection").Controls.OfType<ComboBox>().Single().SelectedItem = "Green";
				Assert.DoesNotContain(texts(state).Concat(texts(range)), t => t.StartsWith("?"));
				((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
				Assert.Equal(4, view.Stored().GetVariable("ColourSelectionCurrentOutputRange1_ColourSelection").ValueInt);

				ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.Display3L ring = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.Display3L>("LED ring");
				Func<string, Control> control = name => Find<Control>(ring, c => c.Name == name);
				Assert.Equal("60%", control("sgLedDimValue_DimmingValue").Controls.OfType<ComboBox>().Single().Text);
				Assert.Equal(System.Drawing.Color.FromArgb(255, 139, 0), control("pictureBox_SwitchingState").BackColor);
				Assert.Equal(System.Drawing.SystemColors.Control, control("pictureBox_OperationState").BackColor);
				Assert.Contains("Blinking", texts(ring));
				control("sgColorAssignmentStates_OperationState").Controls.OfType<ComboBox>().Single().SelectedItem = "User defined";
				((ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ColorPicker)control("colorPicker_OperationState")).ColorMapIndex = 10;
				control("sgLedOperationStateBlink_Blink").Controls.OfType<CheckBox>().Single().Checked = true;
				Assert.DoesNotContain(texts(ring), t => t.StartsWith("?"));
				view.Apply();
				stored = view.Stored();
				Assert.Equal(new[] { 0, 1 }, new[] { "ColorAssignmentStates_OperationState", "LedOperationStateBlink_Blink" }.Select(n => stored.GetVariable(n).ValueInt));
				Assert.Equal(new[] { 255, 0, 255 }, new[] { "Red", "Green", "Blue" }.Select(c => stored.GetVariable("LedColourAdjustmentOperate_" + c).ValueInt));
			}
		}

		/// <summary>039: the LED ring page of a vibrating level switch signalling customer-specific by frequency ranges shows the
		/// style and the switching state's colour, no dimming, and its button in that place; the button opens the page of the
		/// ranges' colours (DisplayAreasSettings).</summary>
		[Fact]
		public void SwingLedRingPageLeadsToTheOperatingStatesPage()
		{
			using (View view = new View("Swing"))
			{
				ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.Display3L ring = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.Display3L>("LED ring");
				Func<string, Control> control = name => Find<Control>(ring, c => c.Name == name);
				Assert.Equal("No, customer-specific by frequency ranges", control("sgGlobalSignalisationStyle_SignalisationStyle").Controls.OfType<ComboBox>().Single().Text);
				Assert.Equal("Green", control("sgColorAssignmentStates_SwitchingState1").Controls.OfType<ComboBox>().Single().Text);
				Assert.Equal(System.Drawing.Color.FromArgb(0, 255, 0), control("pictureBox_SwitchingState").BackColor);
				Assert.False(control("sgLedDimValue_DimmingValue").Visible);
				Button button = Find<Button>(control("sgCmdSwitchPage"));
				Assert.Equal("Adjust operating states", button.Text);
				Assert.DoesNotContain(texts(ring), t => t.StartsWith("?"));
				button.PerformClick();
				Control page = Find<Control>(view.Main.Controls.Find("panelPage", true)[0]);
				Assert.Equal("DisplayAreasSettings", page.GetType().Name);
				Assert.Contains("Operating state 2", texts(page));
				Assert.DoesNotContain(texts(page), t => t.Contains("?"));
			}
		}

		/// <summary>040: the fault signal relay page of a one-point controller lists its active measuring point, whose faults switch
		/// the relay at first; unchecked, Apply stores the relay's selection without the point.</summary>
		[Fact]
		public void FaultSignalRelayPageStoresTheMeasuringPointsItSignals()
		{
			using (View view = new View("Met624"))
			{
				ZALVAREN.EddDtmSuite.sgControls.sgCheckbox point = Find<ZALVAREN.EddDtmSuite.sgControls.sgCheckbox>(view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr.StoermeldeRelaisPage>("Fault signal relay"));
				Assert.Equal("Measuring point: TAG No. 1", point.Label);
				Assert.True(point.CurrentValue);
				point.Controls.OfType<CheckBox>().Single().Checked = false;
				((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
				Assert.Equal("FEFF", view.Stored().GetVariable("AbAlarmSelection", "AB", 1).ValueStr);
			}
		}

		/// <summary>040: a measuring point deactivated on the measuring points page of a one-point controller no longer switches the
		/// fault signal relay; Apply stores the relay's selection without the point.</summary>
		[Fact]
		public void DeactivatedMeasuringPointLeavesTheFaultSignalRelay()
		{
			using (View view = new View("Met624"))
			{
				Control page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr.ScanMstPage>("Measuring points");
				Find<ListView>(page).Items[0].Selected = true;
				Button deactivate = Find<Button>(page, b => b.Name == "buttonDelete");
				Assert.True(deactivate.Enabled);
				deactivate.PerformClick();
				((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
				Assert.Equal("FEFF", view.Stored().GetVariable("AbAlarmSelection", "AB", 1).ValueStr);
			}
		}

		/// <summary>040: the input page of a multi-channel controller's measuring point takes the address of its T6x sensor and the
		/// sensor's input; Apply stores them for the four inputs of the point's sensor.</summary>
		[Fact]
		public void MultiChannelControllerInputPageStoresTheSensorAddressAndInput()
		{
			using (View view = new View("Met662"))
			{
				ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr.C62Input page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr.C62Input>("Sensor");
				Func<string, ComboBox> list = name => Find<ZALVAREN.EddDtmSuite.sgControls.sgDropdownList>(page, c => c.Name == name).Controls.OfType<ComboBox>().Single();
				list("sgAddress").SelectedItem = "3";
				ComboBox input = list("sgInput");
				Assert.Equal(new object[] { "Input 1", "Input 2", "Input 3" }, input.Items.Cast<object>());
				input.SelectedItem = "Input 2";
				((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
				InstanceVariables stored = view.Stored();
				for (int eb = 1; eb <= 4; eb++)
				{
					Assert.Equal(3, stored.GetVariable("EbSensorAddress", "EB", eb).ValueInt);
					Assert.Equal(4 + eb, stored.GetVariable("EbValueSel", "EB", eb).ValueInt);
				}
			}
		}

		/// <summary>017: online, the example device's register page lists the registers of its register list and reads
		/// them from the device through the DTM.</summary>
		[Fact]
		public void RegisterPageReadsTheRegistersOfItsListFromTheDevice()
		{
			using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.5.1"), 0))
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				device.SetRegister(true, 200, 1);
				device.SetRegister(false, 100, 7);
				device.SetRegister(false, 101, 0x4020); // 2.5 as a float, high word first
				device.SetRegister(false, 102, 0x0000);
				using (View view = new View(null, (dtm, frame) => Assert.True(Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter()))))
				{
					ListView list = Find<ListView>(view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Modbus.RegisterTable>("Modbus registers"));
					WaitFor(() => list.Items.Count > 1 && list.Items[1].SubItems.Count > 3 && list.Items[1].SubItems[3].Text == "2.50", 20);
					Assert.Equal(new[] { "100", "Status", "", "7", "0x0007" }, list.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(i => i.Text));
					Assert.Equal(new[] { "101", "Distance", "m", "2.50" }, list.Items[1].SubItems.Cast<ListViewItem.ListViewSubItem>().Take(4).Select(i => i.Text));
				}
			}
		}

		/// <summary>039: online, the example device's laboratory parameter page reads a VVO parameter of the device (its serial
		/// number) through the DTM and writes a new value to it.</summary>
		[Fact]
		public void ComtestPageReadsAndWritesAParameterOfTheDevice()
		{
			using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.5.2"), 0))
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				using (View view = new View(null, (dtm, frame) => Assert.True(Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter()))))
				{
					ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All.ComtestPage page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All.ComtestPage>("Laboratory parameters");
					ComboBox parameter = (ComboBox)page.Controls["lstParameter"];
					Button upload = (Button)page.Controls["cmdUpload"], download = (Button)page.Controls["cmdDownload"];
					TextBox data = (TextBox)page.Controls["txtData"];
					parameter.SelectedIndex = 1;
					WaitFor(() => upload.Enabled, 20);
					upload.PerformClick();
					WaitFor(() => data.Text == "43215678", 20);
					Assert.Equal("43215678", data.Text);

					data.Text = "4711";
					WaitFor(() => download.Enabled, 20);
					download.PerformClick();
					byte[] serialNumber = { 0x10, 0x02, 41, 0, 0 };
					WaitFor(() => System.Text.Encoding.ASCII.GetString(device.GetParameter(serialNumber)) == "4711", 20);
					Assert.Equal("4711", System.Text.Encoding.ASCII.GetString(device.GetParameter(serialNumber)));
				}
			}
		}

		/// <summary>053: the Bluetooth DTM's diagnosis page lists the connections of its radio, here a sensor (advertised by the
		/// radio stand-in) that a child DTM reached through the DTM's channel, and the radio's port and software version (kept in its data set).</summary>
		[Fact]
		public void BleDiagnosisPageListsTheConnectionsOfTheRadio()
		{
			using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.26.1"), 0))
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				device.AdvertiseOnBluetooth("02:00:7F:00:1A:01");
				DtmMainProxy child = null;
				Frame host = null;
				using (View view = new View("Ble", (dtm, frame) =>
				{
					host = frame;
					Assert.True(dtm.SetCommunication(null));
					Jigfdt.Fdt100.IFdtChannel channel = ((System.Collections.IEnumerable)dtm.GetChannels()).Cast<Jigfdt.Fdt100.IFdtChannel>().First();
					child = Program.Start(frame, new StringWriter(), systemTag: Program.SystemTag + "_child");
					Assert.True(Program.SetCommunication(child, (Jigfdt.Fdt100.IFdtCommunication)channel, "Random:02-00-7F-00-1A-01", new StringWriter()));
					Assert.True(Program.Transfer(child, frame, true, "ble_upload", new StringWriter()));
				}, true))
				{
					ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.DiagnosePageBle page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.DiagnosePageBle>("Diagnosis");
					ListViewItem row = Assert.Single(Find<ListView>(page).Items.Cast<ListViewItem>());
					Assert.Equal(new[] { "43215678", "02-00-7F-00-1A-01", "Radar Sensor 6X", "---", "-60" }, row.SubItems.Cast<ListViewItem.ListViewSubItem>().Skip(1).Select(i => i.Text));
					Assert.Equal(0, row.ImageIndex);
					Assert.Equal(new[] { "COM3", "1.0.0" }, new[] { "sgTextBoxCom", "sgTextBoxSwDongle" }.Select(n => Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(page, c => c.Name == n).CurrentValue));
					Assert.Equal("COM3", view.Stored().GetVariable("COMPort").ValueStr);
					Program.ReleaseCommunication(child, host, new StringWriter());
					child.PrepareToRelease();
				}
			}
		}

		/// <summary>053: the Bluetooth DTM's log file page: the log ticked, for later sessions too, in a folder of the user's;
		/// Apply keeps the choice in the DTM's data set and the folder and name in dtm.ini, where the channel takes them.</summary>
		[Fact]
		public void BleLogFilePageKeepsTheLogSettings()
		{
			string ini = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZALVAREN", "dtm.ini");
			string kept = File.Exists(ini) ? File.ReadAllText(ini) : null, dir = Path.Combine(Path.GetTempPath(), "blelog");
			try
			{
				using (View view = new View("Ble"))
				{
					ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.LogFilePageBle page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.LogFilePageBle>("Log file");
					Assert.Contains("Write a log file of the communication", texts(page));
					Find<ZALVAREN.EddDtmSuite.sgControls.sgCheckbox>(page, c => c.Name == "sgCheckboxLogFile").CurrentValue = true;
					Find<ZALVAREN.EddDtmSuite.sgControls.sgCheckbox>(page, c => c.Name == "sgCheckboxLogFileSave").CurrentValue = true;
					Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(page, c => c.Name == "sgTextBoxFilePath").CurrentValue = dir;
					((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
					Assert.Equal(1, view.Stored().GetVariable("LogFileEnabled").ValueInt);
				}
				string[] lines = File.ReadAllLines(ini).Select(l => l.Replace(" ", "")).ToArray();
				Assert.Contains("BleLogfile=1", lines);
				Assert.Contains("BleLogfilePath=" + dir, lines);
				Assert.Contains("BleLogfileName=Bluetooth", lines);
			}
			finally
			{
				if (kept != null) File.WriteAllText(ini, kept);
				else File.Delete(ini);
			}
		}

		/// <summary>The device stand-in as a point level switch (measuring principle 1000) on Bluetooth (bus 8): the device type 1000010.</summary>
		internal static DeviceStandIn.FieldDevice PointSwitch(string address)
		{
			DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse(address), 0) { DtmId = "1000010" };
			device.SetVvoIdentification();
			device.SetVvoParameters();
			device.SetParameter(new byte[] { 0x10, 0x02, 29, 1 }, System.Text.Encoding.ASCII.GetBytes("1000"));
			device.SetParameter(new byte[] { 0x10, 0x02, 29, 6 }, System.Text.Encoding.ASCII.GetBytes("8"));
			return device;
		}

		/// <summary>039: online, the impedance curve page of a point level switch records the device's curve: the device sends it
		/// in packets through the DTM, the page shows it (101 points, 0 % to 100 %).</summary>
		[Fact]
		public void ImpedanceCurvePageShowsTheCurveOfTheDevice()
		{
			using (DeviceStandIn.FieldDevice device = PointSwitch("127.0.26.2"))
			{
				using (View view = new View("Point", (dtm, frame) => Assert.True(Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter()))))
				{
					ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ImpedanceCurve page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ImpedanceCurve>("Impedance curve");
					Label shots = Find<Label>(page);
					Button record = Find<Button>(page, b => b.Text == "\u25CF");
					WaitFor(() => record.Enabled, 20);
					record.PerformClick();
					WaitFor(() => shots.Text != "0 / 0", 30);
					Find<Button>(page, b => b.Text == "\u25A0").PerformClick();
					ZALVAREN.EddDtmSuite.Runtime.ImpedanceCurveShot shown = (ZALVAREN.EddDtmSuite.Runtime.ImpedanceCurveShot)typeof(ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ImpedanceCurve)
						.GetField("shot", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(page);
					Assert.NotNull(shown);
					Assert.Equal(101, shown.GetPointCount());
					Assert.Equal(device.ImpedanceCurve[120], shown.GetPointAtIndex(60).ValueY, 2);
				}
			}
		}

		/// <summary>The print menu's item of that name, offered as MainView's drop-down shows it.</summary>
		internal static MenuItem PrintMenu(View view, string item)
		{
			System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
			ContextMenu print = (ContextMenu)typeof(MainView).GetField("contextMenuPrint", flags).GetValue(view.Main);
			typeof(ContextMenu).GetMethod("OnPopup", flags).Invoke(print, new object[] { EventArgs.Empty });
			return (MenuItem)typeof(MainView).GetField(item, flags).GetValue(view.Main);
		}

		/// <summary>The print menu offers no proof test whose assistant no host runs: a Trac sensor with its device reachable has
		/// the SIL/WHG proof test in its functions, a wizard of its device description that no assistant steps.</summary>
		[Fact]
		public void PrintMenuOffersNoProofTestThatNoAssistantRuns()
		{
			using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.7.2"), 0))
			using (View view = new View("Trac", (dtm, frame) => Assert.True(Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter())), true))
				Assert.False(PrintMenu(view, "menuItemExecuteSilWhgTest").Visible);
		}

		/// <summary>049: online, the device test of a P3 sensor, started from MainView's print menu, runs on the device through
		/// the DTM (its status signal and temperature peaks) and shows the result.</summary>
		[Fact]
		public void DeviceTestFromThePrintMenuShowsTheResultOfTheDevice()
		{
			using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.7.1"), 0) { DtmId = "11141" })
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				device.NamurStatus = 4; // out of specification: the status signal fails
				device.DeviceState = 1;
				using (View view = new View("Puls2x", (dtm, frame) => Assert.True(Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter()))))
				{
					MenuItem test = PrintMenu(view, "menuItemExecuteDeviceTest");
					Assert.True(test.Visible);
					test.PerformClick();
					ZALVAREN.EddDtmSuite.Runtime.GUI.MetrologyAssistentOnlineDiagnostic page = Find<ZALVAREN.EddDtmSuite.Runtime.GUI.MetrologyAssistentOnlineDiagnostic>(view.Main);
					RichTextBox result = Find<RichTextBox>(Find<ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox>(page));
					WaitFor(() => result.Text.Contains("Function tests"), 30);
					Assert.Equal(new[] { "Device test", "Device test failed", "Function tests:", "Failed Status signal" },
						result.Lines.Select(l => l.Trim()).Where(l => l != "").ToArray());
				}
			}
		}

		/// <summary>039: online, the Bluetooth access page of a P3 sensor reads the sensor's Bluetooth access code from the device
		/// through the DTM (VVO3).</summary>
		[Fact]
		public void BluetoothAccessPageReadsTheAccessCodeOfTheDevice()
		{
			using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.27.1"), 0) { DtmId = "11141" })
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				device.SetParameter(new byte[] { 252, 1, 0xF4 }, System.Text.Encoding.ASCII.GetBytes("482915")); // BluetoothAccessCode (500)
				device.SetParameter(new byte[] { 252, 1, 0xF5 }, new byte[] { 0 });
				using (View view = new View("Puls2x", (dtm, frame) => Assert.True(Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter()))))
				{
					ZALVAREN.EddDtmSuite.sgControls.sgTextBox code = Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.AuthentificationP3>("Bluetooth access"));
					WaitFor(() => code.CurrentValue == "482915", 20);
					Assert.Equal("482915", code.CurrentValue);
					Assert.Equal("Bluetooth access code", code.Label);
				}
			}
		}

		/// <summary>058: the generic page of the example's basic setup offers the units the device functions list and stores
		/// the id of the one chosen.</summary>
		[Fact]
		public void GenericPageStoresTheIdOfTheChosenListItem()
		{
			using (View view = new View())
			{
				ZALVAREN.EddDtmSuite.sgControls.sgDropdownList unit = Find<ZALVAREN.EddDtmSuite.sgControls.sgDropdownList>(view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All.genericPage>("Basic setup"));
				ComboBox units = unit.Controls.OfType<ComboBox>().Single();
				Assert.Equal(new object[] { "m", "ft" }, units.Items.Cast<object>());
				units.SelectedIndex = 1;
				((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
				Assert.Equal(44, view.Stored().GetVariable("AdjustmentUnit").ValueInt); // the unit code of ft
			}
		}

		/// <summary>039: the echo data page lists the echoes of the shot the echo curve page shows (here opened from an echo
		/// file): the position in the device's unit (m), the width in cm, the useful echo probability (tenths of %) in %, the level echo bold.</summary>
		[Fact]
		public void EchoDataPageListsTheEchoesOfTheShownCurve()
		{
			string dir = Path.Combine(Path.GetTempPath(), "echo" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			ZALVAREN.EddDtmSuite.Runtime.EchoFileV2 written = EchoTrendTankTests.NewEchoFile(dir, ZALVAREN.EddDtmSuite.Runtime.EchoFileBase.EchoCurveP2Ext, ZALVAREN.EddDtmSuite.Runtime.EchoFileBase.CurrentFileVersionP2);
			ZALVAREN.EddDtmSuite.Runtime.EchodatenType echos = new ZALVAREN.EddDtmSuite.Runtime.EchodatenType { Status = ZALVAREN.EddDtmSuite.Runtime.EchodatenType.CurveStates.valid, AnzahlEchos = 1 };
			echos.EchoDatenEK = new[] { new ZALVAREN.EddDtmSuite.Runtime.EchoDataElement { IdNr = 3, OrtKorr = 1234, Laenge = 61, AmpNorm = 40, Nutz = 875 } };
			ZALVAREN.EddDtmSuite.Runtime.EchoShot shot = new ZALVAREN.EddDtmSuite.Runtime.EchoShot();
			foreach (var item in new[] { Tuple.Create(ZALVAREN.EddDtmSuite.Runtime.EchoShot.EchoShotItems.Echos, echos.Serialize()), Tuple.Create(ZALVAREN.EddDtmSuite.Runtime.EchoShot.EchoShotItems.Echo_vermessen, "1"),
				Tuple.Create(ZALVAREN.EddDtmSuite.Runtime.EchoShot.EchoShotItems.Echos_vermessen_id, "3"), Tuple.Create(ZALVAREN.EddDtmSuite.Runtime.EchoShot.EchoShotItems.Echo_vermessen_2, "0"),
				Tuple.Create(ZALVAREN.EddDtmSuite.Runtime.EchoShot.EchoShotItems.Echos_vermessen_2_id, "0") })
				shot.Items[(int)item.Item1] = new ZALVAREN.EddDtmSuite.Runtime.EchoShotItem(item.Item1, item.Item2);
			Assert.True(written.AddShot(shot), written.LastError);
			written.Close();
			using (View view = new View())
			{
				Control curve = Find<Control>(view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.echoPage>("Echo curve"), c => c.GetType().Name == "CurveView");
				EchoTrendTankTests.AnswerFileDialog(Path.Combine(dir, "4711_Echo" + ZALVAREN.EddDtmSuite.Runtime.EchoFileBase.EchoCurveP2Ext), -1);
				((MenuItem)curve.GetType().GetField("miFileOpen", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(curve)).PerformClick();
				ListViewItem row = Assert.Single(Find<ListView>(view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.EchoDataPage>("Echo data")).Items.Cast<ListViewItem>());
				Assert.Equal(new[] { "3", "12.34", "40", "61", "87.5" }, row.SubItems.Cast<ListViewItem.ListViewSubItem>().Take(5).Select(c => c.Text));
				Assert.True(row.Font.Bold);
			}
			Directory.Delete(dir, true);
		}

		/// <summary>017: online, the example device's register access page reads the register the user names (a float in two
		/// input registers) from the device through the DTM.</summary>
		[Fact]
		public void RegisterAccessPageReadsTheRegisterNamedFromTheDevice()
		{
			using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.10.1"), 0))
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				device.SetRegister(false, 101, 0x0000); // 2.5 as a float, low word first (CDAB, the page's byte order at first)
				device.SetRegister(false, 102, 0x4020);
				using (View view = new View(null, (dtm, frame) => Assert.True(Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter()))))
				{
					ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Modbus.RegisterAccess page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Modbus.RegisterAccess>("Register access");
					ZALVAREN.EddDtmSuite.sgControls.sgTextBox number = Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(page, c => c.Name == "sgRegisterNo"), value = Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(page, c => c.Name == "sgRegisterValue");
					number.CurrentValue = "101";
					Button read = Find<Button>(Find<Control>(page, c => c.Name == "sgReadRegisterButton"));
					WaitFor(() => read.Enabled, 20);
					read.PerformClick();
					WaitFor(() => value.CurrentValue != "", 20);
					Assert.Equal("2.50", value.CurrentValue);
				}
			}
		}

		/// <summary>039: the documentation page of a P3 sensor: without the device, Apply documents the data set with the user's
		/// note (PDF) and writes the backup of the data set beside it to the service folder; online, the example device's backup
		/// page saves the device's data there as a backup record, and its page of service records for a support request lists
		/// the device's records there (zip files of its serial number), the one chosen attached to the request.</summary>
		[Fact]
		public void DocumentationBackupAndServiceRecordPagesWriteAndAttachTheirFiles()
		{
			ZALVAREN.EddDtmSuite.Runtime.DtmStartOptions options = new ZALVAREN.EddDtmSuite.Runtime.DtmStartOptions();
			options.Read("", "ZALVAREN");
			DateTime start = DateTime.Now.AddSeconds(-1);
			List<FileInfo> written = new List<FileInfo>();
			Func<string, FileInfo> newFile = pattern => new DirectoryInfo(options.ServiceRecordPath).GetFiles(pattern).FirstOrDefault(f => f.LastWriteTime >= start);
			try
			{
				using (View view = new View("Puls2x"))
				{
					ZALVAREN.EddDtmSuite.Runtime.GUI.DocumentationAssist docu = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.DocumentationAssist>("Documentation");
					Find<TextBox>(Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(docu, c => (string)c.Tag == "UserNote")).Text = "Tank 3 after cleaning";
					((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
					FileInfo pdf = new DirectoryInfo(options.ServiceRecordPath).GetFiles("0_Documentation_*.pdf").Where(f => f.LastWriteTime >= start).Single(f =>
					{
						var text = new System.Diagnostics.ProcessStartInfo("pdftotext", "\"" + f.FullName + "\" -") { UseShellExecute = false, RedirectStandardOutput = true };
						using (var process = System.Diagnostics.Process.Start(text))
							return process.StandardOutput.ReadToEnd().Contains("Tank 3 after cleaning");
					});
					written.Add(pdf);
					written.AddRange(new DirectoryInfo(options.ServiceRecordPath).GetFiles(pdf.Name.Replace("Documentation", "Backup").Replace(".pdf", ".*")));
					Assert.Contains(written.Skip(1), f => File.ReadAllText(f.FullName).Contains("Tank 3 after cleaning"));
				}
				using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.44.1"), 0))
				using (AssistantTests.View view = new AssistantTests.View(device))
				{
					TreeView tree = Find<TreeView>(view.Main);
					tree.SelectedNode = tree.Nodes.Cast<TreeNode>().First(n => n.Text == "Backup");
					Assert.True(AssistantTests.View.Wait(() => newFile("43215678_*.piv") != null, 1000), view.Log.ToString());
					written.Add(newFile("43215678_*.piv"));
					written.Add(newFile(Path.ChangeExtension(written.Last().Name, ".bakd")));
					Assert.Contains("43215678", File.ReadAllText(written[written.Count - 2].FullName));
					Assert.NotNull(written.Last());
					// the page tells where the backup is kept
					Assert.Equal("The device data are saved as a backup in the service folder " + options.ServiceRecordPath + ".",
						Find<ZALVAREN.EddDtmSuite.sgControls.sgLabel>(Find<ZALVAREN.EddDtmSuite.Runtime.GUI.BackupAssistPage>(view.Main)).Label);

					// the service records of the device offered to a support request: the one chosen is attached
					written.Add(new FileInfo(Path.Combine(options.ServiceRecordPath, "43215678_Support.zip")));
					File.WriteAllBytes(written.Last().FullName, new byte[22]);
					tree.SelectedNode = tree.Nodes.Cast<TreeNode>().First(n => n.Text == "Service records for the support");
					Application.DoEvents();
					GenericTableControl records = Find<GenericTableControl>(Find<ZALVAREN.EddDtmSuite.Runtime.GUI.ServiceSupportAttachmentPage>(view.Main));
					int row = Enumerable.Range(0, records.TableItemsCount).Single(r => records.GetTableValue(0, r) == "43215678_Support.zip");
					Find<ListView>(records).Items[row].Selected = true;
					view.Apply.PerformClick();
					Assert.Equal(written.Last().FullName, new FileInfo(InstanceVariables.DeSerialize(view.Dtm.CallbackMessageString("GetOfflineData", "")).GetVariable("ServiceSupportServiceRecordList").ValueStr).FullName);
				}
			}
			finally
			{
				foreach (FileInfo file in written.Where(f => f != null))
					file.Delete();
			}
		}

		/// <summary>039: online (the frame asked the device status first), Apply on the documentation page of a P3 sensor runs
		/// its job (docuAssist) through the DTM: the data set read from the device, named by its serial number and showing it, documented with
		/// the user's note.</summary>
		[Fact]
		public void DocumentationPageOnlineDocumentsTheDataReadFromTheDevice()
		{
			ZALVAREN.EddDtmSuite.Runtime.DtmStartOptions options = new ZALVAREN.EddDtmSuite.Runtime.DtmStartOptions();
			options.Read("", "ZALVAREN");
			DateTime start = DateTime.Now.AddSeconds(-1);
			Func<FileInfo[]> written = () => new DirectoryInfo(options.ServiceRecordPath).GetFiles("87654321_*").Where(f => f.LastWriteTime >= start).ToArray();
			try
			{
				using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.51.1"), 0) { DtmId = "11141", SerialNumber = 87654321 })
				{
					device.SetVvoIdentification();
					device.SetVvoParameters();
					using (View view = new View("Puls2x", (dtm, frame) =>
					{
						Assert.True(Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter()));
						Assert.Contains("statusFlag=\"ok\"", dtm.GetDeviceStatus());
					}))
					{
						ZALVAREN.EddDtmSuite.Runtime.GUI.DocumentationAssist docu = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.DocumentationAssist>("Documentation");
						Find<TextBox>(Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(docu, c => (string)c.Tag == "UserNote")).Text = "Tank 4 online";
						view.Apply();
						WaitFor(() => written().Any(f => f.Name.Contains("_Documentation_")), 60);
						string text = DocumentationTests.Run("pdftotext", "\"" + written().Single(f => f.Name.Contains("_Documentation_")).FullName + "\" -");
						Assert.Contains("Tank 4 online", text);
						Assert.Contains("87654321", text);
						Assert.DoesNotContain("?", text);
						// the frame saw the job's steps, no error at the online start
						string[] progress = view.Log.ToString().Split('\n').Where(l => l.StartsWith("frame <- On")).ToArray();
						Assert.Contains(progress, l => l.StartsWith("frame <- OnProgress Reading the device data"));
						Assert.DoesNotContain(progress, l => l.Contains("?") || l.Contains("OnErrorMessage"));
					}
				}
			}
			finally
			{
				foreach (FileInfo file in written())
					file.Delete();
			}
		}

		/// <summary>039: online, the example device's support page sends the request with its note through the account client
		/// (the stand-in, where the installation's setting points) and reports it sent.</summary>
		[Fact]
		public void ServiceSupportPageSendsTheRequestThroughTheAccountClient()
		{
			// the request names the user's language and country (this machine's culture has none)
			System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
			try
			{
				using (AccountClient client = new AccountClient())
				using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.46.1"), 0))
				using (AssistantTests.View view = new AssistantTests.View(device))
				{
					TreeView tree = Find<TreeView>(view.Main);
					tree.SelectedNode = tree.Nodes.Cast<TreeNode>().First(n => n.Text == "Contact customer service");
					Application.DoEvents();
					ZALVAREN.EddDtmSuite.Runtime.GUI.ServiceSupportPage page = Find<ZALVAREN.EddDtmSuite.Runtime.GUI.ServiceSupportPage>(view.Main);
					Assert.Equal("43215678", Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(page, c => (string)c.Tag == "ServiceSupportSnr").CurrentValue);
					Find<TextBox>(Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(page, c => (string)c.Tag == "ServiceSupportNote")).Text = "No echo after cleaning";
					// without an e-mail address nothing is sent
					view.Apply.PerformClick();
					Assert.False(Directory.Exists(client.Sent) && Directory.GetFiles(client.Sent).Any());
					Find<TextBox>(Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(page, c => (string)c.Tag == "ServiceSupportEmail")).Text = "service@plant.example";
					view.Apply.PerformClick();
					Assert.True(AssistantTests.View.Wait(() => view.Messages.Contains("The support request was sent.")), string.Join("|", view.Messages));
					Assert.Contains("<SerialNumber>43215678</SerialNumber>", File.ReadAllText(Directory.GetFiles(client.Sent).Single()));
					Assert.Contains("No echo after cleaning", File.ReadAllText(Directory.GetFiles(client.Sent).Single()));
				}
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		/// <summary>039 and 006: the firmware update screen of an APL device, opened as the frame opens function 34, shows the
		/// serial number, versions and address its job reads from the device (VVO3); with the device's web server off its update
		/// button switches the device's HTTP protocol on, then opens the device's update page in the desktop's browser (where
		/// none is, the screen's message says so and is answered).</summary>
		[Fact]
		public void AplFirmwareUpdateShowsTheDeviceAndSwitchesItsWebServerOn()
		{
			Func<int, byte[]> vvo3 = index => new byte[] { 252, (byte)(index >> 8), (byte)index };
			// the account client (the stand-in) tells the screen the network is there
			using (new AccountClient())
			{
				using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.105.1"), 0) { DtmId = "18260" })
				{
					device.SetVvoIdentification();
					// on PROFINET (bus 10); the values of the description's transactions (tests/data/Apl.xml), texts of 20 characters:
					// versions, the network (host name, DHCP, IP address, subnet mask, gateway) and its protocols, all off
					Func<string, byte[]> text = t => System.Text.Encoding.ASCII.GetBytes(t.PadRight(20, '\0'));
					device.SetParameter(new byte[] { 0x10, 0x02, 29, 6 }, System.Text.Encoding.ASCII.GetBytes("10"));
					device.SetParameter(vvo3(1103), text("2.1.0"));
					device.SetParameter(vvo3(1104), text("1.3.0"));
					device.SetParameter(vvo3(1101), text("radar").Concat(new byte[1]).Concat(text("127.0.105.1")).Concat(text("255.0.0.0")).Concat(text("")).ToArray());
					device.SetParameter(vvo3(DeviceStandIn.FieldDevice.AplProtocolsIndex), new byte[14]);
					using (View view = new View("Apl", (dtm, frame) => Assert.True(Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter())), true, 34))
					{
						Assert.IsType<FdtControlFirmwareUpdateApl>(view.Screen);
						ZALVAREN.EddDtmSuite.sgControls.sgButton update = Find<ZALVAREN.EddDtmSuite.sgControls.sgButton>(view.Screen, c => c.Name == "sgButtonSwUpdate");
						WaitFor(() => update.Enabled, 30);
						Func<string, string> shown = name => Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(view.Screen, c => c.Name == name).CurrentValue;
						Assert.True(shown("sgTextBoxSerialNumberAscii") == "43215678", view.Log.ToString());
						Assert.Equal("2.1.0", shown("sgTextBoxSWRev"));
						Assert.Equal("1.3.0", shown("sgTextBoxHWRev"));
						Assert.Equal("127.0.105.1", shown("sgTextBoxIpAdress"));
						Find<Button>(update).PerformClick();
						// HTTP, the fifth of the protocols
						WaitFor(() => device.GetParameter(vvo3(DeviceStandIn.FieldDevice.AplProtocolsIndex))[4] == 1 && update.Enabled, 30);
						Assert.Equal(new byte[] { 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, device.GetParameter(vvo3(DeviceStandIn.FieldDevice.AplProtocolsIndex)));
					}
				}
			}
		}

		/// <summary>039: online, the example device's device trend status page shows the recording state and the memory used,
		/// read from the device; its button stops the recording in the device.</summary>
		[Fact]
		public void DeviceTrendStatusPageShowsTheRecordingAndStopsIt()
		{
			using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.34.2"), 0) { TrendCount = 15000 })
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				byte[] action = { 0x10, 0x02, 135, 0, 0 };
				device.SetParameter(action, System.Text.Encoding.ASCII.GetBytes("1"));
				// online as the example frame goes (its download leaves the recording and the values the device counts to the device)
				using (View view = new View(null, (dtm, frame) => Program.Online(dtm, frame, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter())))
				{
					ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.DeviceTrendStatus page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.DeviceTrendStatus>("Device trend status");
					ZALVAREN.EddDtmSuite.sgControls.sgButton button = Find<ZALVAREN.EddDtmSuite.sgControls.sgButton>(page);
					ZALVAREN.EddDtmSuite.sgControls.sgTextBox usage = Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(page, c => c.Name == "sgTxtUsage");
					WaitFor(() => button.Enabled && usage.CurrentValue == "15000 / 60000", 30);
					Assert.Equal("15000 / 60000", usage.CurrentValue);
					Assert.Equal("Curve active (running)", Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(page, c => c.Name == "sgTxtState").CurrentValue);
					// the recording period: the time interval (60 s) times the values the memory holds
					Assert.Equal("41d 16h 0min 0sec ", Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(page, c => c.Name == "sgTxtPeriod").CurrentValue);
					Find<Button>(button).PerformClick();
					WaitFor(() => System.Text.Encoding.ASCII.GetString(device.GetParameter(action)) == "0", 20);
					Assert.Equal("0", System.Text.Encoding.ASCII.GetString(device.GetParameter(action)));
				}
			}
		}

		/// <summary>039: online, the example device's device trend page offers to load the trend from the device once the device
		/// sent its measured values, also when the page is first shown; loading reads the trend the device recorded and shows it.</summary>
		[Fact]
		public void DeviceTrendPageLoadsTheTrendFromTheDevice()
		{
			using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.34.4"), 0) { TrendValues = new[] { 4.2f, 4.5f, 3.9f } })
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				string name = device.SerialNumber + "_trend" + ZALVAREN.EddDtmSuite.Runtime.TrendFileBase.DeviceTrendExt;
				File.Delete(Path.Combine(Path.GetTempPath(), name));
				try
				{
					using (View view = new View(null, (dtm, frame) => Program.Online(dtm, frame, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter())))
					{
						ZALVAREN.EddDtmSuite.Runtime.DeviceTrendManager manager = AssistantTests.field<ZALVAREN.EddDtmSuite.Runtime.DeviceTrendManager>(view.Main, "devTrendManager");
						WaitFor(() => manager.HasDynamicData(), 20);
						ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendView trend = Find<ZALVAREN.EddDtmSuite.Runtime.GUI.Util.TrendView>(view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All.TrendPage>("Device trend"));
						MenuItem load = AssistantTests.field<MenuItem>(trend, "miLoadFromDevice");
						Assert.True(load.Enabled);
						load.PerformClick();
						// as the user clicks it, once it takes clicks
						Button ok = Find<Button>(trend, b => b.Name == "btLoadOK");
						WaitFor(() => ok.CanSelect, 30);
						ok.PerformClick();
						Label file = Find<Label>(trend, l => l.Name == "lblFile");
						WaitFor(() => file.Text == name, 30);
						Assert.True(file.Text == name, string.Join("\n", view.Messages) + view.Log);
						ZALVAREN.EddDtmSuite.Runtime.TrendData data;
						Assert.True(manager.GetTrendCurve(out data));
						Assert.Equal(new[] { 4.2, 4.5, 3.9 }, Enumerable.Range(0, data.GetLength()).Select(i => Math.Round(data.GetCurveVal(0, i), 3)));
					}
				}
				finally
				{
					File.Delete(Path.Combine(Path.GetTempPath(), name));
				}
			}
		}

		/// <summary>The curve the P3 curve view of the page shows.</summary>
		private static short[] shownCurve(Control page)
		{
			ZALVAREN.EddDtmSuite.Runtime.EchoShot shot = AssistantTests.field<ZALVAREN.EddDtmSuite.Runtime.EchoShot>(Find<Control>(page, c => c.GetType().Name == "CurveViewP3"), "es");
			return shot == null ? null : ((ZALVAREN.EddDtmSuite.Runtime.CurveDataP3)shot.GetItemData((int)ZALVAREN.EddDtmSuite.Runtime.EchoShot.EchoShotItems.EchoCurveP3)).CurveData;
		}

		/// <summary>039: online, an FMCW radar's echo curve memory page stores the device's echo curve in its logbook; the stored
		/// echo curves page loads the curves stored in the device and shows the curve as it was when stored.</summary>
		[Fact]
		public void StoredEchoCurvesPageShowsTheCurveStoredInTheDevice()
		{
			using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.43.1"), 0) { DtmId = "11164" })
			using (View view = TracAndP3AssistantTests.online("Fmcw", device))
			{
				// after the upload the view loads the curves stored in the device: none yet
				WaitFor(() => AssistantTests.field<ZALVAREN.EddDtmSuite.Runtime.EchoManager>(view.Main, "echoManagerStorage").LastError != "", 20);
				byte[] stored = device.EchoCurve;
				TracAndP3AssistantTests.click(view, "Echo curve memory", "StoreEchoCurve");
				WaitFor(() => device.StoredCurves.Count == 1 && AssistantTests.field<object>(view.Main, "pendingCommJob") == null, 30);
				device.EchoCurve = stored.Select(b => (byte)(b / 2)).ToArray();
				ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.EchoCurveStoragePageP3 page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.EchoCurveStoragePageP3>("Stored echo curves");
				Find<Button>(page, b => b.Name == "btLoadFromDevice").PerformClick();
				WaitFor(() => shownCurve(page) != null, 30);
				Assert.Equal(stored.Select(b => (short)b), shownCurve(page));
			}
		}

		/// <summary>039: online, an FMCW radar's echo curve memory page stores the device's echo curve as its comparison curve
		/// and reads it back; the comparison echo curve page shows it.</summary>
		[Fact]
		public void ComparisonCurvePageShowsTheCurveStoredAsComparisonCurve()
		{
			using (DeviceStandIn.FieldDevice device = new DeviceStandIn.FieldDevice(System.Net.IPAddress.Parse("127.0.43.2"), 0) { DtmId = "11164" })
			using (View view = TracAndP3AssistantTests.online("Fmcw", device))
			{
				WaitFor(() => AssistantTests.field<ZALVAREN.EddDtmSuite.Runtime.EchoManager>(view.Main, "echoManagerStorage").LastError != "", 20);
				Assert.Null(shownCurve(view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ComparisonCurvePageP3>("Comparison echo curve")));
				byte[] stored = device.EchoCurve;
				TracAndP3AssistantTests.click(view, "Echo curve memory", "StoreComparisonCurve");
				// the view takes the curve read back into its data
				WaitFor(() => AssistantTests.field<InstanceVariables>(view.Main, "devData").GetVariable("ComparisonEchoCurve").ValueStr != "", 30);
				Assert.NotNull(device.ComparisonCurve);
				device.EchoCurve = stored.Select(b => (byte)(b / 2)).ToArray();
				Assert.Equal(stored.Select(b => (short)b), shownCurve(view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Plics.ComparisonCurvePageP3>("Comparison echo curve")));
			}
		}
	}
}
