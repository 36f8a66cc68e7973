/*
 * Tests of the base GUI pieces, driven through real WinForms controls. Picture generators are
 * initialised on device data and asked for a bitmap or file name, the diagnosis list and generic
 * table sit in a Form and are driven by public calls, button clicks and reflection on protected
 * event methods, and the function list XML is parsed back into "name enabled" strings. Several
 * tests start from newDevice, which builds context, texts, parameters and instance data afresh for
 * each test, so no state is shared between tests. The helpers all and rowsOf walk nested controls
 * and scan one bitmap column.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.List;
using ZALVAREN.EddDtmSuite.Runtime.Controls.ExListControl.Page;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Table;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.GenericControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;

namespace EddDtmSuite.Tests
{
	/// <summary>Base GUI (058), picture generators (059), diagnosis lists (008) and the generic table (011).</summary>
	public class GuiBaseTests
	{
		/// <summary>Context, texts, parameters and a new data set of the shipped device type, as DtmBo's InitNew makes them.</summary>
		private static DtmMethodArgument newDevice()
		{
			DtmContext context = TestDtm.Context();
			TextProvider dictionary = TestDtm.Texts();
			Parameters parList;
			InstanceVariables devData = TestDtm.InstanceData(context, dictionary, out parList);
			return new DtmMethodArgument(devData, context, dictionary, 0, parList);
		}

		/// <summary>
		/// Depth-first walk that yields each control before its children, so controls nested in
		/// panels or user controls (a ListView, an sgTextBox) are found as well as direct children.
		/// </summary>
		private static IEnumerable<Control> all(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control child in all(c))
					yield return child;
			}
		}

		/// <summary>Rows of column x drawn in the given colour.</summary>
		private static List<int> rowsOf(Bitmap bmp, int x, Color color)
		{
			List<int> rows = new List<int>();
			// Scans the whole column top to bottom, so rows come out ascending; a colour that
			// never occurs gives an empty list. ToArgb is compared because Color equality also
			// compares how the colour was named.
			for (int y = 0; y < bmp.Height; y++)
				if (bmp.GetPixel(x, y).ToArgb() == color.ToArgb())
					rows.Add(y);
			return rows;
		}

		[Fact]
		public void LinearisationPictureDrawsTheUserTable()
		{
			DtmMethodArgument arg = newDevice();
			// Both values are set before the generator is initialised, so GetPicture draws from
			// this data rather than from the defaults of the new data set.
			arg.Variables.GetVariable("LinearisationTypeSel").ValueInt = 128;
			((InstanceVariableArray)arg.Variables.GetVariable("LinTabY")).Variables["LinTabY1"].ValueDbl = 20;

			PictureGenerator generator = PictureGenerator.GetPictureGenerator("Linearisierung");
			generator.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", new ViewSettings(), arg.Variables, 0, arg.Dictionary, arg.Context);
			Bitmap bmp = generator.GetPicture();

			// the plot (150 x 125 px from 50,35) gets the standard background; the curve runs from 0 % to 20 % at 100 %
			Assert.Equal(Color.FromArgb(255, 250, 210).ToArgb(), bmp.GetPixel(60, 45).ToArgb());
			// Column 125 lies halfway across the plot (50 + 150 / 2). A straight curve from 0 % to
			// 20 % is at 10 % there, so y = 35 + 125 - 0.1 * 125 = 147.5. The curve is several
			// pixels thick, so the test checks the average of its rows for 146 to 149.
			List<int> rows = rowsOf(bmp, 125, Color.FromArgb(228, 33, 33));
			Assert.NotEmpty(rows);
			Assert.InRange(rows.Average(), 146, 149);
		}

		/// <summary>The application picture of a controller's flow measuring point whose sensor type has no picture of its own
		/// (a PROFINET sensor), as MetTagAll's setup page draws it: the universal flow picture.</summary>
		[Fact]
		public void ControllerFlowPointWithAnotherSensorGetsTheUniversalFlowPicture()
		{
			DtmContext context = TestDtm.Context("MetScanPr", "160624");
			// The data is built by hand: one group "FB" holding block 1 with only the two
			// variables the generator reads.
			InstanceVariables data = new InstanceVariables();
			Block point = new Block(1);
			point.Variables.Add(new InstanceVariable("FbType", InstanceVariables.InstanceDataTypes.Int));
			point.Variables.Add(new InstanceVariable("FbSensorType", InstanceVariables.InstanceDataTypes.Int));
			data.Groups.Add(new BlockGroup("FB"));
			data.Groups["FB"].Blocks.Add(point);
			data.GetVariable("FbType", "FB", 1).ValueInt = 8;
			data.GetVariable("FbSensorType", "FB", 1).ValueInt = (int)BlockDefFB.SensorTypes.PROFINET;

			PictureGenerator generator = PictureGenerator.GetPictureGenerator("PictureGeneratorMetApplication");
			// Initialize gets 1, the block's number, where the other generators get 0; it is the
			// same number the variables were set under.
			generator.Initialize(context.DtmPath + "\\Bitmaps\\", new ViewSettings(), data, 1, TestDtm.Texts(), context);
			generator.GetPicture();

			// the picture it loaded (Mono's GDI+ loads no picture by a path with backslashes, so its pixels can't tell)
			Assert.Equal("PgMET6xx_App_Durchfluss_Universell.png", generator.GetPictureFilename());
		}

		[Fact]
		public void DiagnosisListShowsTheSelectedItemsPage()
		{
			DtmMethodArgument arg = newDevice();
			// The form gives the list room to lay out its rows and pages.
			using (Form form = new Form { Width = 800, Height = 400 })
			{
				// the way the device's diagnosis page fills its list: a status item with the error list, a block with its values
				ExList list = new ExList { Dock = DockStyle.Fill };
				form.Controls.Add(list);
				DiagListItemSensorStatus status = new DiagListItemSensorStatus { LabelText = "Status" };
				list.AddItem(status, "Status");
				ExListControl.DiagPageErrorList errorPage = new ExListControl.DiagPageErrorList();
				errorPage.SetLabels("Detail", "Reason", "Action");
				list.AddPage(errorPage, "Status");
				DiagListItemSensorStatus block = new DiagListItemSensorStatus { LabelText = "Measured values" };
				list.AddItem(block, "Values");
				DiagPageTableSg2 valuePage = new DiagPageTableSg2(arg.Dictionary);
				list.AddPage(valuePage, "Values");
				MvItemInfoList values = new MvItemInfoList("Values", "Measured values");
				values.Items.Add(new MvItemInfo("Distance", "Distance", MvItemInfo.ContolTypeSelection.text));
				values.Items.Add(new MvItemInfo("Damping", "Integration time", MvItemInfo.ContolTypeSelection.text));
				// false builds the table without online actions;
				// DiagnosisValuePageButtonsActOnlyOnline shows that its buttons stay disabled.
				valuePage.InitTable(values, false);
				list.ShowItems();
				// The first item is selected and the form shown before any content is checked;
				// DoEvents lets the layout run.
				list.SelectItem(0);
				form.Show();
				Application.DoEvents();

				// The list is filled after its page is visible: each label becomes a row's text
				// and IconId its image key.
				errorPage.SetErrorList(new List<ErrorInfo>
				{
					new ErrorInfo { Label = "F036 (No executable software)", IconId = "F", Reason = " - Update failed", Action = " - Repeat the update" },
					new ErrorInfo { Label = "S017 (Adjustment span too small)", IconId = "S", Reason = "", Action = "" }
				});
				// Single also checks that the error page holds exactly one ListView.
				ListView rows = all(errorPage).OfType<ListView>().Single();
				Assert.Equal(new[] { "F036 (No executable software)", "S017 (Adjustment span too small)" }, rows.Items.Cast<ListViewItem>().Select(i => i.Text));
				Assert.Equal(new[] { "F", "S" }, rows.Items.Cast<ListViewItem>().Select(i => i.ImageKey));
				Assert.True(errorPage.Visible);
				Assert.False(valuePage.Visible);

				// Selecting the second item swaps the visible page; only the selected item's page
				// is shown.
				list.SelectItem(1);
				// Row 0 is the first MvItemInfo ("Distance"), so the value lands in the first
				// sgTextBox of the page.
				valuePage.SetValue(0, "1.250 m");
				Assert.Equal("Values", list.SelectedPageId);
				Assert.True(valuePage.Visible);
				Assert.False(errorPage.Visible);
				Assert.Equal(2, valuePage.RowCount);
				Assert.Equal("1.250 m", valuePage.Controls.OfType<sgTextBox>().First().CurrentValue);
			}
		}

		[Fact]
		public void GenericTableShowsValuesAndReportsButtonsWithTheSelectedRow()
		{
			// Two columns of three rows each. Column 1 gets row * 50, which gives "0.00", "50.00",
			// "100.00", so GetTableValue(1, 1), column first, then row, reads "50.00".
			TableValues values = new TableValues(2, 3);
			values.TableCols[0].Header = "Point";
			values.TableCols[1].Header = "Level %";
			for (int row = 0; row < 3; row++)
			{
				values.TableCols[0].TableRows[row].Text = (row + 1).ToString();
				values.TableCols[1].TableRows[row].Text = (row * 50).ToString("0.00");
			}
			// Delete is declared disabled and must show as a disabled button.
			values.Buttons = new[] { new TableButton { Id = "Edit", Label = "Edit" }, new TableButton { Id = "Delete", Label = "Delete", Enabled = false } };

			using (Form form = new Form { Width = 700, Height = 400 })
			{
				GenericTableControl table = new GenericTableControl { Width = 600, Height = 250 };
				table.Init(TestDtm.Path + "\\Bitmaps");
				form.Controls.Add(table);
				form.Show();
				table.Show(values);
				List<string> clicks = new List<string>();
				List<int> selections = new List<int>();
				// Handlers are attached only after Show, so they record only what happens from
				// here on.
				table.ActionButtonClick += (id, index) => clicks.Add(id + ":" + index);
				table.SelectionChanged += selections.Add;

				Assert.Equal(3, table.TableItemsCount);
				Assert.Equal("50.00", table.GetTableValue(1, 1));
				ListView view = table.Controls.OfType<ListView>().Single();
				Assert.Equal(new[] { "Point", "Level %" }, view.Columns.Cast<ColumnHeader>().Select(c => c.Text));
				Button edit = table.Controls.OfType<Button>().Single(b => b.Text == "Edit");
				Assert.False(table.Controls.OfType<Button>().Single(b => b.Text == "Delete").Enabled);

				// A click with no row selected reports index -1. Selecting row 2 raises
				// SelectionChanged once with 2, and the next click reports 2.
				edit.PerformClick();
				view.Items[2].Selected = true;
				edit.PerformClick();
				Assert.Equal(new[] { 2 }, selections);
				Assert.Equal(new[] { "Edit:-1", "Edit:2" }, clicks);
			}
		}

		/// <summary>Functions of the list: "name enabled" for each StandardFunction and Function, in order.</summary>
		private static List<string> listed(string functionsXml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(functionsXml);
			// The XPath prefixes must be bound to the schema namespaces the function XML uses. The
			// name attribute lives in the FDT data types namespace; enabled sits on each
			// function's Status child.
			XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
			ns.AddNamespace("x", "x-schema:DTMFunctionsSchema.xml");
			ns.AddNamespace("fdt", "x-schema:FDTDataTypesSchema.xml");
			return doc.SelectNodes("//x:StandardFunction|//x:Function", ns).Cast<XmlElement>()
				.Select(f => f.GetAttribute("name", "x-schema:FDTDataTypesSchema.xml") + " " + ((XmlElement)f.SelectSingleNode("x:Status", ns)).GetAttribute("enabled")).ToList();
		}

		private static DtmFunctions deviceFunctions(DtmMethodArgument arg)
		{
			// the frame's user and the DTM state as Environment and the connection set them
			arg.Context.FdtUser = FdtTypes.FdtUsers.PlanningEngineer;
			// The state is set here but read again when the XML is built:
			// FunctionListOfTheDeviceTypeFollowsTheDtmState changes it after construction and gets
			// a different list.
			arg.Context.DtmState = FdtTypes.FdtStates.running;
			return new DtmFunctions(arg.Context, arg.Variables, "Wrapper.ProgId", "CLSID", "WrapperSmall.ProgId", "CLSID2");
		}

		[Fact]
		public void FunctionListOfTheDeviceTypeFollowsTheDtmState()
		{
			DtmMethodArgument arg = newDevice();
			DtmFunctions functions = deviceFunctions(arg);

			string offline = functions.GetFunctionsXML(arg.Dictionary, new UiClients());
			// While running, offline parameterization and About are enabled. Firmware update and
			// hardware exchange are listed but disabled until the state goes online.
			Assert.Equal(new[] { "OfflineParameterize 1", "FirmwareUpdate 0", "About 1", "HardwareExchange 0" }, listed(offline));
			Assert.Contains("label=\"Version information\" fdt:name=\"About\"", offline);

			arg.Context.DtmState = FdtTypes.FdtStates.online;
			Assert.Equal(new[] { "OfflineParameterize 0", "OnlineParameterize 1", "Diagnosis 1", "Observe 1", "FirmwareUpdate 1", "About 1", "HardwareExchange 1" },
				listed(functions.GetFunctionsXML(arg.Dictionary, new UiClients())));
		}

		[Fact]
		public void OpenFirmwareUpdateDisablesTheOtherFunctions()
		{
			DtmMethodArgument arg = newDevice();
			DtmFunctions functions = deviceFunctions(arg);
			arg.Context.DtmState = FdtTypes.FdtStates.online;
			// An open UI client whose AppId is the device update function's id marks the firmware
			// update as running.
			UiClients open = new UiClients { new uiClient { ID = "1", AppId = ((int)DtmFunctions.FunctionID.zalvarenDeviceUpdate).ToString() } };

			// With that client open, every listed function reports enabled 0.
			Assert.All(listed(functions.GetFunctionsXML(arg.Dictionary, open)), f => Assert.EndsWith(" 0", f));
		}

		[Fact]
		public void GenericTableSortsByTheClickedColumnAndTurnsTheOrder()
		{
			TableValues values = new TableValues(2, 3) { AllowSort = true };
			// Num makes column 1 compare as numbers. The first click sorts descending: 10, 9.5, -2
			// gives P1,P0,P2, and the second gives the reverse. As text, "9.5" > "10" > "-2" would
			// give P0,P1,P2 instead.
			values.TableCols[1].ValueType = TableCol.ValueTypes.Num;
			string[] levels = { "9.5", "10", "-2" };
			for (int row = 0; row < 3; row++)
			{
				values.TableCols[0].TableRows[row].Text = "P" + row;
				values.TableCols[1].TableRows[row].Text = levels[row];
			}
			using (Form form = new Form())
			{
				GenericTableControl table = new GenericTableControl();
				form.Controls.Add(table);
				table.Show(values);
				ListView view = table.Controls.OfType<ListView>().Single();
				// OnColumnClick is protected, so it is invoked by reflection to raise ColumnClick
				// the way a header click does.
				Action<int> clickHeader = col => typeof(ListView).GetMethod("OnColumnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(view, new object[] { new ColumnClickEventArgs(col) });
				// Reads column 0 row by row after sorting, so the result shows that GetTableValue
				// follows the displayed order.
				Func<string> order = () => string.Join(",", Enumerable.Range(0, 3).Select(r => table.GetTableValue(0, r)));

				clickHeader(1);
				Assert.Equal("P1,P0,P2", order());
				clickHeader(1);
				Assert.Equal("P2,P0,P1", order());
			}
		}

		[Fact]
		public void GenericTableSortedOnALaterColumnShowsATableWithFewerColumns()
		{
			TableValues wide = new TableValues(3, 2) { AllowSort = true };
			TableValues narrow = new TableValues(2, 2) { AllowSort = true };
			for (int row = 0; row < 2; row++)
			{
				for (int col = 0; col < 3; col++)
					wide.TableCols[col].TableRows[row].Text = "W" + col + row;
				narrow.TableCols[0].TableRows[row].Text = "P" + row;
				narrow.TableCols[1].TableRows[row].Text = row.ToString();
			}
			using (Form form = new Form())
			{
				GenericTableControl table = new GenericTableControl();
				form.Controls.Add(table);
				// Sorting the wide table on column 2 leaves a sort column that the narrow table,
				// with only columns 0 and 1, does not have.
				table.Show(wide);
				ListView view = table.Controls.OfType<ListView>().Single();
				typeof(ListView).GetMethod("OnColumnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
					.Invoke(view, new object[] { new ColumnClickEventArgs(2) });

				table.Show(narrow);

				// The narrow table still shows both of its rows, with P1 in row 1.
				Assert.Equal(2, table.TableItemsCount);
				Assert.Equal("P1", table.GetTableValue(0, 1));
			}
		}

		[Fact]
		public void DiagnosisListShownLeftPutsThePageBelowItsRow()
		{
			using (Form form = new Form { Width = 600, Height = 500 })
			{
				ExList list = new ExList { Dock = DockStyle.Fill };
				form.Controls.Add(list);
				DiagListItemSensorStatus first = new DiagListItemSensorStatus();
				DiagListItemSensorStatus second = new DiagListItemSensorStatus();
				list.AddItem(first, "A");
				list.AddItem(second, "B");
				ExListPageBase page = new ExListPageBase { Height = 100 };
				list.AddPage(page, "A");
				List<string> clicks = new List<string>();
				list.ItemClick += (s, id) => clicks.Add(id);
				// With ShowPageLeft the page opens in the list below its row, as wide as the list,
				// and the rows after it move down.
				list.ShowPageLeft = true;
				list.SelectItem(0);

				Assert.Equal(first.Bottom, page.Top);
				Assert.Equal(list.Width, page.Width);
				Assert.Equal(page.Bottom, second.Top);

				// a click on the open row keeps its page open
				typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(first, new object[] { EventArgs.Empty });
				// The click still raises ItemClick with the row's id while the row stays expanded
				// and its page selected.
				Assert.Equal(new[] { "A" }, clicks);
				Assert.True(first.Expanded);
				Assert.Equal("A", list.SelectedPageId);
			}
		}

		[Fact]
		public void DiagnosisValuePageButtonsActOnlyOnline()
		{
			DtmMethodArgument arg = newDevice();
			MvItemInfoList values = new MvItemInfoList("Block1", "Block 1");
			values.Items.Add(new MvItemInfo("Distance", "Distance", MvItemInfo.ContolTypeSelection.text));
			values.Items.Add(new MvItemInfo("ResetPeak", "Peak values", "Reset", MvItemInfo.ContolTypeSelection.bt));
			using (Form form = new Form())
			{
				// The same items are built twice, once without online actions and once with; only
				// the online table has a Name, and OnAction reports it.
				DiagPageTableSg2 offline = new DiagPageTableSg2(arg.Dictionary);
				offline.InitTable(values, false);
				DiagPageTableSg2 online = new DiagPageTableSg2(arg.Dictionary) { Name = "Block1" };
				online.InitTable(values, true);
				form.Controls.Add(offline);
				form.Controls.Add(online);
				form.Show();
				List<string> actions = new List<string>();
				online.OnAction += (table, action) => actions.Add(table + "/" + action);

				Assert.False(offline.Controls.OfType<sgButton>().Single().Enabled);
				// The button takes the MvItemInfo's id as its Name.
				sgButton reset = online.Controls.OfType<sgButton>().Single();
				Assert.Equal("ResetPeak", reset.Name);
				// sgButton wraps a standard Button, so the click goes to the inner one; OnAction
				// reports "table name/element id".
				reset.Controls.OfType<Button>().Single().PerformClick();
				Assert.Equal(new[] { "Block1/ResetPeak" }, actions);
			}
		}

		/// <summary>A generic page whose first element gets no control (a list without a parameter): the value function of
		/// the text box after it fills that text box, not the measured value's box after it.</summary>
		[Fact]
		public void GenericPageFillsTheValueFunctionsBoxBehindAnElementWithoutControl()
		{
			DtmMethodArgument arg = newDevice();
			// The page is read from inline XML with XmlSerializer. It has three elements: a
			// ListBox with no parameter, a TextBox whose value comes from the FlexVoltageOffset
			// function, and a measured value display for Distance.
			Page page = ((Pages)new System.Xml.Serialization.XmlSerializer(typeof(Pages)).Deserialize(new StringReader(
				"<Pages><Items><Page Name=\"Values\" HeaderId=\"rs6x_sId_12\" GenericPage=\"true\"><PageElements>" +
				"<PageElement ID=\"NoParameter\" Type=\"ListBox\" />" +
				"<PageElement ID=\"Offset\" Type=\"TextBox\"><PropertyList><ElementPropertyMethod Name=\"ValueFunction\" ReturnType=\"tString\" Function=\"FlexVoltageOffset\" /></PropertyList></PageElement>" +
				"<PageElement ID=\"Distance\" LabelId=\"rs6x_sId_34\" Type=\"Messwertanzeige\" />" +
				"</PageElements></Page></Items></Pages>"))).getPageByName("Values");
			using (Form form = new Form())
			{
				genericPage generic = new genericPage();
				form.Controls.Add(generic);
				form.Show();
				// InitPage must return true for a page with an element that gets no control.
				Assert.True(generic.InitPage(arg.Context, arg.ParameterList, page, new TestHost(), arg.Variables, new ViewSettings(), 0, arg.Dictionary));
				// The boxes are in control order, and the ListBox element adds none, so exactly
				// two sgTextBoxes are expected.
				List<sgTextBox> boxes = all(generic).OfType<sgTextBox>().ToList();
				Assert.Equal(new[] { "1.02", "---" }, boxes.Select(b => b.CurrentValue)); // the voltage offset of the example's functions
			}
		}
	}
}
