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
			public readonly DtmMainProxy Dtm;
			public readonly StringWriter Log = new StringWriter();
			private readonly Form form = new Form();
			private readonly List<string> written = new List<string>();
			private string typeInfo, typeInfoText;

			/// <param name="function">the DTM function to open offline in place of the offline parameterization (1)</param>
			public View(string family = null, Action<DtmMainProxy, Frame> online = null, int function = 1)
			{
				try
				{
					string deviceType = Program.DeviceType;
					if (family != null)
						deviceType = install(family);
					Frame frame = new Frame(Log, Path.GetTempPath());
					Dtm = Program.Start(frame, Log, deviceType);
					online?.Invoke(Dtm, frame);
					GenericControl control = new GenericControl();
					form.ClientSize = new System.Drawing.Size(900, 650);
					control.Dock = DockStyle.Fill;
					form.Controls.Add(control);
					form.Show();
					string call = Program.FunctionCall.Replace("functionId=\"1\"", "functionId=\"" + (online == null ? function : 12) + "\"");
					Assert.True(control.Init("FdtFrame_invoke_1", call, Dtm), Log.ToString());
					Main = (MainView)control.Controls["child"];
					Button apply = (Button)Main.Controls.Find("cmdApply", true)[0];
					WaitFor(() => apply.Enabled, online == null ? 10 : 30);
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
				// the family's type: the example device's entry with the family's attributes
				typeInfo = Path.Combine(xml, "TypeInfo_Type.Puls.xml");
				typeInfoText = File.ReadAllText(typeInfo);
				XmlDocument types = new XmlDocument();
				types.LoadXml(typeInfoText);
				XmlElement example = (XmlElement)types.GetElementsByTagName("DeviceTypeInfo")[0], type = (XmlElement)example.CloneNode(true);
				foreach (XmlAttribute a in info.Attributes)
					type.SetAttribute(a.Name, a.Value);
				example.ParentNode.InsertBefore(type, example);
				types.Save(typeInfo);
				Action<string, string> write = (name, text) =>
				{
					written.Add(Path.Combine(xml, name + "_" + id + ".xml"));
					File.WriteAllText(written.Last(), text);
				};
				write("Parameter", File.ReadAllText(Path.Combine(xml, "Parameter_11061.xml")).Replace("</Items>", doc.DocumentElement["Parameters"].InnerXml + "</Items>"));
				write("Transaction", File.ReadAllText(Path.Combine(xml, "Transaction_11061.xml")));
				write("Pages", doc.DocumentElement["Pages"].OuterXml);
				write("Navigation", doc.DocumentElement["Treenodes"].OuterXml);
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
				form.Close();
				Dtm?.PrepareToRelease();
				foreach (string file in written)
					File.Delete(file);
				if (typeInfo != null)
					File.WriteAllText(typeInfo, typeInfoText);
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

		/// <summary>The example device (plics): its linearisation table page takes a table from a text file and writes it
		/// to one; Apply stores the imported table in the DTM's data set.</summary>
		[Fact]
		public void ExampleLinearisationTableIsImportedAndExported()
		{
			string dir = Path.Combine(Path.GetTempPath(), "lin" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			string import = Path.Combine(dir, "table.txt"), export = Path.Combine(dir, "saved.txt");
			File.WriteAllLines(import, new[] { "* level volume", "0;20", "100\t100" });
			using (View view = new View())
			{
				GenericTableControl table = view.Open<GenericTableControl>("Linearisation table");
				Assert.Equal("0.00", table.GetTableValue(2, 0));
				EchoTrendTankTests.AnswerFileDialog(import, -1);
				table.Controls.OfType<Button>().Single(b => b.Text == "Import table").PerformClick();
				Assert.Equal("20.00", table.GetTableValue(2, 0));
				((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
				Assert.Equal(20.0, ((InstanceVariableArray)view.Stored().GetVariable("LinTabY")).Variables["LinTabY0"].ValueDbl);

				EchoTrendTankTests.AnswerFileDialog(export, -1);
				table.Controls.OfType<Button>().Single(b => b.Text == "Export table").PerformClick();
				Assert.Equal(new[] { "0.00          20.00", "100.00        100.00" }, File.ReadAllLines(export));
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

		private static IEnumerable<string> texts(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				if (c.Visible && !string.IsNullOrEmpty(c.Text)) yield return c.Text;
				foreach (string t in texts(c)) yield return t;
			}
		}

		/// <summary>The pages of the device families (029, 039, 040) open from the tree of their family's DTM and show its data.</summary>
		[Theory]
		[InlineData("Dis", "Options", "ConfigurationPageDis", "HART communication")]
		[InlineData("Dis", "Measured value", "MeasValuePageDis", "Current")]
		[InlineData("Dis", "Diagnosis", "DiagnosePageDis", "Device status")]
		[InlineData("Point", "Options", "ConfigurationPagePoint", "VEGAPOINT 21/23/31")]
		[InlineData("Met", "Diagnosis", "DiagPageMet", "(Online)")]
		[InlineData("Met", "Options", "ConfigurationPageMet", "Selected hardware")]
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
	}
}
