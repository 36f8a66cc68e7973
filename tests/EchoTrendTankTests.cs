using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.EchoP3;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
	/// <summary>Echo and impedance curve files (038), trend files (051) and the tank editor (042).</summary>
	public class EchoTrendTankTests
	{
		/// <summary>The trend view with the picture of its curves at hand.</summary>
		class ShownTrendView : TrendView
		{
			public Bitmap Curves { get { return bmpCurves; } }
		}

		static string NewDir()
		{
			string dir = Path.Combine(Path.GetTempPath(), "ett" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>The topmost row of the column where the picture is red, -1 for none.</summary>
		internal static int RedRow(Bitmap picture, int x)
		{
			for (int y = 0; y < picture.Height; y++)
			{
				Color c = picture.GetPixel(x, y);
				if (c.R > 200 && c.G < 80 && c.B < 80)
					return y;
			}
			return -1;
		}

		static string EchoCurve(params short[] values)
		{
			CurveDataP3 curve = new CurveDataP3(CurveDataP3.CurveTypesP3.echo);
			curve.XScale = 0.01;
			curve.CurveData = values;
			curve.Status = CurveDataP3.CurveStates.valid;
			return curve.Serialize();
		}

		[Fact]
		public void EchoFilesOfBothFormatsOpenInTheEchoView()
		{
			string dir = NewDir();
			try
			{
				// V2 (P3), written as the DTM writes the device's last curves beside its report.
				EchoFileV2 written = NewEchoFile(dir, EchoFileBase.EchoCurveP3Ext, EchoFileBase.CurrentFileVersionP3);
				foreach (double date in new[] { 45000.25, 45000.5 })
				{
					EchoShot shot = new EchoShot();
					shot.DateValue = date;
					shot.Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(EchoShot.EchoShotItems.Distanz, "2.5");
					shot.Items[(int)EchoShot.EchoShotItems.EchoCurveP3] = new EchoShotItem(EchoShot.EchoShotItems.EchoCurveP3, EchoCurve(100, 102, 101, 111));
					Assert.True(written.AddShot(shot), written.LastError);
				}
				written.Close();

				EchoManager view = new EchoManager();
				Assert.True(view.Open(Path.Combine(dir, "4711_Echo" + EchoFileBase.EchoCurveP3Ext)), view.LastError);
				Assert.Equal(2, view.GetNumberOfShots());
				Assert.Equal("Tank 7", view.GetSensorInfo().Tag);
				view.CurrentIndex = 1;
				EchoShot read = view.GetShot();
				Assert.Equal(45000.5, read.DateValue);
				Assert.Equal("2.5", read.Items[(int)EchoShot.EchoShotItems.Distanz].SerializedData);
				Assert.Equal(new short[] { 100, 102, 101, 111 }, new CurveDataP3(read.Items[(int)EchoShot.EchoShotItems.EchoCurveP3].SerializedData).CurveData);
				view.Close();

				// V1: an index (.xml) and the curve data (.crv) of older devices.
				FirstFormatEchoFile(dir, new Dictionary<EchoShot.EchoShotItems, string> {
					{ EchoShot.EchoShotItems.Echokurve, "1;1;1;0;45000.75;0.01;0.5;10;0064006600650070;;0" }, { EchoShot.EchoShotItems.Distanz, "3.25" } });
				Assert.True(view.Open(Path.Combine(dir, "0815_Echo" + EchoFileBase.EchoCurveExt)), view.LastError);
				Assert.Equal(1, view.GetNumberOfShots());
				Assert.Equal("Silo 2", view.GetSensorInfo().Tag);
				read = view.GetShot();
				Assert.Equal("3.25", read.Items[(int)EchoShot.EchoShotItems.Distanz].SerializedData);
				EchoKurveData echo = new EchoKurveData(read.Items[(int)EchoShot.EchoShotItems.Echokurve].SerializedData, 1);
				Assert.Equal(new short[] { 100, 102, 101, 112 }, echo.CurveData);
				view.Close();
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void SensorDataEditedOnAClosedEchoFileAreSavedWithItsNewName()
		{
			string dir = NewDir();
			try
			{
				EchoFileV2 written = NewEchoFile(dir, EchoFileBase.EchoCurveP3Ext, EchoFileBase.CurrentFileVersionP3);
				written.Close();
				written.SensorInfo.Tag = "Tank 8";
				string copy = Path.Combine(dir, "4711_Copy" + EchoFileBase.EchoCurveP3Ext);
				Assert.True(written.SaveAs(copy), written.LastError);
				Assert.Equal("Tank 8", written.SensorInfo.Tag);

				EchoManager view = new EchoManager();
				Assert.True(view.Open(copy), view.LastError);
				Assert.Equal("Tank 8", view.GetSensorInfo().Tag);
				view.Close();
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void ShotAddedAfterTheEchoFileWasClosedIsSavedAsTheNextShot()
		{
			string dir = NewDir();
			try
			{
				EchoFileV2 written = NewEchoFile(dir, EchoFileBase.EchoCurveP3Ext, EchoFileBase.CurrentFileVersionP3);
				foreach (string distance in new[] { "2.5", "3.5" })
				{
					EchoShot shot = new EchoShot();
					shot.Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(EchoShot.EchoShotItems.Distanz, distance);
					Assert.True(written.AddShot(shot), written.LastError);
					// Closed between curves, as the echo view does around reading (EchoManager.Open(false)).
					written.Close();
				}

				EchoManager view = new EchoManager();
				Assert.True(view.Open(Path.Combine(dir, "4711_Echo" + EchoFileBase.EchoCurveP3Ext)), view.LastError);
				Assert.Equal(2, view.GetNumberOfShots());
				view.CurrentIndex = 1;
				Assert.Equal("3.5", view.GetShot().Items[(int)EchoShot.EchoShotItems.Distanz].SerializedData);
				view.Close();
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void OnlineEchoRecordingIsSavedAndOpenedAgain()
		{
			string serial = "T" + Guid.NewGuid().ToString("N");
			InstanceVariables devData = new InstanceVariables();
			foreach (string name in new[] { "DeviceTag", "Serialnumber", "DeviceName", "SubDeviceType" })
				devData.Variables.Add(new InstanceVariable(name, InstanceVariables.InstanceDataTypes.Ascii));
			devData.Variables["Serialnumber"].ValueStr = serial;
			devData.Variables["DeviceTag"].ValueStr = "Tank 7";
			devData.Variables["DeviceName"].ValueStr = "Radar Sensor 6X";
			devData.Variables["SubDeviceType"].ValueStr = "11061";
			// The adjustment: 10 m at 0 %, 1 m at 100 %.
			foreach (string name in new[] { "AdjustMinPhysical", "AdjustMaxPhysical", "AdjustMinPercent", "AdjustMaxPercent" })
				devData.Variables.Add(new InstanceVariable(name, InstanceVariables.InstanceDataTypes.Real));
			devData.Variables["AdjustMinPhysical"].ValueDbl = 10;
			devData.Variables["AdjustMaxPhysical"].ValueDbl = 1;
			devData.Variables["AdjustMaxPercent"].ValueDbl = 100;
			DtmContext context = new DtmContext();
			context.Plattform = "P3";
			context.DtmVersion = "01.00.0000";
			EchoManager manager = new EchoManager();
			manager.SetEnv(devData, context, null);
			manager.InitNew(context);
			Assert.Equal(EchoManager.States.Idle, manager.State);

			// A curve as the device's curve job hands it on: the shot as XML.
			EchoShot shot = new EchoShot();
			shot.DateValue = 45000.25;
			shot.Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(EchoShot.EchoShotItems.Distanz, "2.5");
			shot.Items[(int)EchoShot.EchoShotItems.EchoCurveP3] = new EchoShotItem(EchoShot.EchoShotItems.EchoCurveP3, EchoCurve(100, 102, 101, 111));
			CommServiceResult result = new CommServiceResult();
			result.JobType = CommJob.JobTypes.deviceCurves.ToString();
			result.Success = 1;
			result.SpecificData = shot.SerializeXml();
			manager.ServiceCallback("", result);
			Assert.Equal(1, manager.GetNumberOfShots());

			string dir = NewDir();
			string online = manager.GetFileName();
			try
			{
				// "Save as" in the echo view.
				string saved = Path.Combine(dir, "silo" + EchoFileBase.EchoCurveP3Ext);
				AnswerFileDialog(saved, -1);
				Assert.Equal(saved, manager.SaveFile());
				manager.Close();

				EchoManager view = new EchoManager();
				Assert.True(view.Open(saved), view.LastError);
				Assert.Equal(1, view.GetNumberOfShots());
				Assert.Equal("Tank 7", view.GetSensorInfo().Tag);
				Assert.Equal(serial, view.GetSensorInfo().SerialNumber);
				Assert.Equal("1.0.0", view.GetSensorInfo().DtmVersion);
				Assert.Equal("10", view.GetSensorInfo().Min_abgleich);
				Assert.Equal("1", view.GetSensorInfo().Max_abgleich);
				Assert.Equal(new short[] { 100, 102, 101, 111 }, new CurveDataP3(view.GetShot().Items[(int)EchoShot.EchoShotItems.EchoCurveP3].SerializedData).CurveData);
				view.Close();
			}
			finally
			{
				Directory.Delete(dir, true);
				File.Delete(online);
			}
		}

		[Fact]
		public void ImpedanceCurvesOfTheDeviceAreReadBackFromTheirFile()
		{
			string serial = "T" + Guid.NewGuid().ToString("N");
			InstanceVariables devData = new InstanceVariables();
			foreach (string name in new[] { "DeviceTag", "Serialnumber" })
				devData.Variables.Add(new InstanceVariable(name, InstanceVariables.InstanceDataTypes.Ascii));
			devData.Variables["Serialnumber"].ValueStr = serial;
			devData.Variables["DeviceTag"].ValueStr = "Tank 7";
			DtmContext context = new DtmContext();
			ImpedanceCurveManager manager = new ImpedanceCurveManager();
			manager.SetEnv(devData, context, null);
			manager.InitNew(context);
			foreach (float y in new[] { 1.5f, 2.5f })
			{
				ImpedanceCurveShot shot = new ImpedanceCurveShot();
				shot.AddCurvePoint(0, y);
				shot.AddCurvePoint(1, y + 1);
				CommServiceResult result = new CommServiceResult();
				result.JobType = CommJob.JobTypes.deviceCurves.ToString();
				result.Success = 1;
				result.SpecificData = shot.SerializeXml();
				manager.ServiceCallback("", result);
			}
			manager.Close();

			string file = Path.Combine(Path.GetTempPath(), serial + "_Impedance" + ImpedanceCurveFile.CurveExt);
			try
			{
				ImpedanceCurveFile read = new ImpedanceCurveFile();
				read.Filepath = Path.GetTempPath();
				read.Filename = serial + "_Impedance";
				Assert.True(read.Open(), read.LastError);
				Assert.Equal(2, read.NumberOfShots);
				Assert.Equal("Tank 7", read.SensorInfo.Tag);
				Assert.Equal(serial, read.SensorInfo.SerialNumber);
				read.Close();
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void EchoCurveResponseOfADeviceIsUncompressed()
		{
			// Section "pull-up filtered curve" (0x0002): version 1, header length 25, x scale 0.01,
			// x offset -0.5, y scale 0.1, y offset 0, 4 compressed and 8 uncompressed bytes,
			// reference echo at 1.25; then the curve: start value 100, deltas +2, -1, +10.
			byte[] response = {
				0x00, 0x02, 0x01, 25,
				0x3C, 0x23, 0xD7, 0x0A, 0xBF, 0x00, 0x00, 0x00, 0x3D, 0xCC, 0xCC, 0xCD, 0x00, 0x00, 0x00, 0x00,
				0x00, 0x04, 0x00, 0x08, 0x3F, 0xA0, 0x00, 0x00,
				0x00, 0x64, 0x27, 0x8C };
			ResponseDataReaderPuls reader = new ResponseDataReaderPuls();
			Assert.True(reader.Read(response));
			Assert.Null(reader.RawEchoCurve);
			Assert.Equal(new short[] { 100, 102, 101, 111 }, reader.PullUpFilteredCurve.Uncompressed);
			Assert.Equal(0.01f, reader.PullUpFilteredCurve.XScale);
			Assert.Equal(-0.5f, reader.PullUpFilteredCurve.XOffset);
			Assert.Equal(1.25f, reader.PullUpFilteredCurve.ReferenceEchoPosition);
		}
			[Fact]
		public void TrendFileOpenedInTheTrendViewIsDrawn()
		{
			string dir = NewDir();
			try
			{
				// A device trend as the device's trend job writes it (status bits, lowest first: a
				// measured value): a level falling over an hour.
				DeviceTrendV1 file = new DeviceTrendV1();
				Assert.True(file.OpenFile(dir + Path.DirectorySeparatorChar, "4711_trend"));
				TrendSensorInfo sensor = new TrendSensorInfo();
				sensor.Tag = "Tank 7";
				DeviceTrendInfo info = new DeviceTrendInfo();
				info.TrendAktAnzahl = 4;
				info.TrendMerkmalRaster = 1200;
				info.TrendStartTime = new DateTime(2026, 3, 5, 12, 0, 0).ToOADate();
				Assert.True(file.SetValue(new[] { 0, 1200, 2400, 3600 }, new float[,] { { 8f, 6f, 5f, 2f } }, new[] { "10000000", "10000000", "10000000", "10000000" }, info, sensor));

				TextProvider dictionary = new TextProvider(Path.GetDirectoryName(typeof(EchoTrendTankTests).Assembly.Location) + "\\language");
				dictionary.LoadTextStorage(1033);
				DtmContext context = new DtmContext();
				// As the trend viewer opens a file.
				TrendManagerOpenFile opener = new TrendManagerOpenFile();
				opener.SetEnv(null, null, context, dictionary);
				opener.OpenFile(Path.Combine(dir, "4711_trend" + TrendFileBase.DeviceTrendExt));
				TrendData data;
				opener.NewManager.GetTrendCurve(out data);
				Assert.Equal(4, data.GetLength());

				using (Form form = new Form())
				{
					form.ClientSize = new Size(800, 500);
					ShownTrendView view = new ShownTrendView();
					view.AddInit();
					view.CurveViewer = new TrendCurveViewer();
					view.Dock = DockStyle.Fill;
					form.Controls.Add(view);
					view.SetEnv(null, null, context, dictionary);
					form.Show();
					view.TrendManager = opener.NewManager;
					view.NewTrendData(data);
					Application.DoEvents();
					// The level curve (red) runs across the picture and falls from left to right.
					Bitmap curves = view.Curves;
					int left = RedRow(curves, curves.Width / 6), middle = RedRow(curves, curves.Width / 2), right = RedRow(curves, curves.Width * 5 / 6);
					Assert.True(left >= 0 && left < middle && middle < right, left + " " + middle + " " + right);

					// In zoom mode the user drags a rectangle over the middle of the picture with the left button:
					// both value axes then show the middle half of what they showed, and the curve stays in sight.
					Panel panel = AssistantTests.field<Panel>(view, "panelBitmap");
					Func<string, double> span = axis => AssistantTests.field<double>(view, "dEnd" + axis + "Show") - AssistantTests.field<double>(view, "dStart" + axis + "Show");
					double[] spans = new[] { span("Y"), span("Y2") };
					int w = panel.ClientSize.Width, h = panel.ClientSize.Height;
					foreach (var ev in new[] { Tuple.Create("OnMouseDown", w / 4, h / 4), Tuple.Create("OnMouseMove", w * 3 / 4, h * 3 / 4), Tuple.Create("OnMouseUp", w * 3 / 4, h * 3 / 4) })
						typeof(Control).GetMethod(ev.Item1, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, new object[] { new MouseEventArgs(MouseButtons.Left, 1, ev.Item2, ev.Item3, 0) });
					Assert.Equal(new[] { 0.5, 0.5 }, new[] { Math.Round(span("Y") / spans[0], 2), Math.Round(span("Y2") / spans[1], 2) });
					Assert.True(RedRow(view.Curves, view.Curves.Width / 2) >= 0);
				}
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		/// <summary>A DTM trend file whose menu has no type numbers (not every device generation has them) is read back.</summary>
		[Fact]
		public void DtmTrendFileWithoutTypeNumbersIsReadBack()
		{
			string dir = NewDir();
			try
			{
				DtmTrendV1 file = new DtmTrendV1();
				Assert.True(file.OpenFile(dir + Path.DirectorySeparatorChar, "4711_trend"));
				file.NewFile();
				TrendData data;
				file.GetValue(out data);
				DtmTrendData trend = (DtmTrendData)data;
				// one value column and its menu entry, "Distance" (text 2003)
				trend.MenuEntry.alParentPosition.Add(-1);
				trend.MenuEntry.alIsParent.Add(false);
				trend.MenuEntry.alValueId.Add("1");
				trend.MenuEntry.alTextId.Add("2003");
				trend.MenuEntry.alMstNr.Add("");
				foreach (System.Collections.ArrayList column in new[] { trend.ColEntry.alColType, trend.ColEntry.alVisibleUnit, trend.ColEntry.alStorageUnit, trend.ColEntry.alUnitString, trend.ColEntry.alScaleMin, trend.ColEntry.alScaleMax })
					column.Add(column == trend.ColEntry.alColType ? "value" : column == trend.ColEntry.alScaleMax ? "10" : "0");
				trend.ColEntry.alId.Add("1");
				Assert.True(file.CreateFileHeader());

				DtmTrendV1 read = new DtmTrendV1();
				Assert.True(read.OpenFile(dir + Path.DirectorySeparatorChar, "4711_trend"));
				read.ReadFile();
				read.GetValue(out data);
				Assert.Equal(new object[] { "2003" }, data.alValueName.ToArray());
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void TrendCurveOfAFewValuesAPixelShowsEachValue()
		{
			// 2400 values a second apart across a curve 800 pixels wide and 100 high: three a pixel, none to be left out,
			// so the one peak among them is drawn.
			DtmTrendData data = new DtmTrendData();
			data.alValueName.Add("Level");
			DateTime start = new DateTime(2026, 3, 5, 12, 0, 0);
			for (int i = 0; i < 2400; i++)
				data.AddData(start.AddSeconds(i), new[] { i == 1001 ? 9.0 : 1.0 }, 0);
			Rectangle area = new Rectangle(0, 0, 800, 100);
			TrendXAxis x = new TrendXAxis();
			x.Initialize(start.ToOADate(), start.AddSeconds(2399).ToOADate(), area);
			TrendYAxis y = new TrendYAxis();
			y.Initialize(0, 10, area);
			TrendCurve curve = new TrendCurve(data, x, y, area, 0);
			Assert.Contains(y.PixelPos(9), AssistantTests.field<System.Collections.ArrayList>(curve, "alCurveValue").Cast<int>());
		}

		/// <summary>
		/// A first-format echo file of device 815 ("Silo 2", a 11061) with one shot of these items: an index (.xml) and the
		/// data (.crv), each entry its length (five digits, counted with them), one byte and the item's text.
		/// </summary>
		internal static string FirstFormatEchoFile(string dir, Dictionary<EchoShot.EchoShotItems, string> items)
		{
			StringBuilder data = new StringBuilder();
			string[] offsets = Enumerable.Repeat("0", 39).ToArray();
			foreach (KeyValuePair<EchoShot.EchoShotItems, string> item in items)
			{
				offsets[(int)item.Key] = (data.Length + 1).ToString();
				data.AppendFormat("{0:00000}x{1}", item.Value.Length + 6, item.Value);
			}
			File.WriteAllText(Path.Combine(dir, "0815_Echo" + EchoFileBase.EchoCurveExt), data.ToString(), Encoding.ASCII);
			File.WriteAllText(Path.Combine(dir, "0815_Echo.xml"),
				"<echofile version=\"1.0\" lastindex=\"1\" snr=\"815\" sensortag=\"Silo 2\" geraetename=\"Radar Sensor 6X\" device_type_id=\"11061\" min_abgleich=\"10\" max_abgleich=\"1\">" +
				"<curveheader datedouble=\"45000.75\" curvenindex=\"" + string.Join(";", offsets) + "\"/></echofile>");
			return Path.Combine(dir, "0815_Echo" + EchoFileBase.EchoCurveExt);
		}

		/// <summary>An echo file of device 4711 ("Tank 7", adjustment 10 m / 1 m) created in dir, as the DTM starts one.</summary>
		internal static EchoFileV2 NewEchoFile(string dir, string ext, int version)
		{
			EchoFileV2 written = new EchoFileV2();
			written.Filepath = dir;
			written.Filename = "4711_Echo";
			written.Fileext = ext;
			written.Version = version;
			written.SensorInfo.Tag = "Tank 7";
			written.SensorInfo.SerialNumber = "4711";
			written.SensorInfo.Min_abgleich = "10";
			written.SensorInfo.Max_abgleich = "1";
			written.SensorInfo.DtmVersion = "1.0.0";
			Assert.True(written.Create(), written.LastError);
			return written;
		}

		/// <summary>
		/// Answers the next file dialog as a user does: the file name typed in (and, for a type,
		/// the file type chosen), then Save or Open.
		/// </summary>
		internal static void AnswerFileDialog(string file, int typeIndex)
		{
			Timer timer = new Timer { Interval = 200 };
			timer.Tick += (sender, e) =>
			{
				foreach (Form dialog in new System.Collections.ArrayList(Application.OpenForms))
				{
					if (!dialog.GetType().FullName.Contains("DialogForm"))
						continue;
					timer.Stop();
					foreach (Control control in dialog.Controls)
					{
						ComboBox box = control.GetType() == typeof(ComboBox) ? (ComboBox)control : null;
						if (box != null && box.DropDownStyle == ComboBoxStyle.DropDownList && typeIndex >= 0)
							box.SelectedIndex = typeIndex;
						else if (box != null && box.DropDownStyle == ComboBoxStyle.DropDown)
							box.Text = file;
					}
					foreach (Control control in dialog.Controls)
						if (control is Button && (control.Text == "Save" || control.Text == "Open"))
							((Button)control).PerformClick();
					timer.Dispose();
					return;
				}
			};
			timer.Start();
		}

		[Fact]
		public void TankEditorComputesTheLinTableSavesOpensAndExportsIt()
		{
			string dir = NewDir();
			string dtmPath = Path.GetDirectoryName(Path.GetDirectoryName(typeof(EchoTrendTankTests).Assembly.Location));
			TextProvider dictionary = new TextProvider(dtmPath + "\\language");
			dictionary.LoadTextStorage(1033);
			DtmContext context = new DtmContext();
			context.DtmPath = dtmPath;
			context.PrivateDialogEnabled = true;
			try
			{
				using (Form form = new Form())
				{
					// As the tank editor's host starts it with a standing cylinder (2 m wide, 3 m
					// high, dished ends) and steps through it with "Next".
					TankEditMain editor = new TankEditMain();
					editor.Dock = DockStyle.Fill;
					form.ClientSize = new Size(700, 420);
					form.Controls.Add(editor);
					editor.Initialize(context, dictionary);
					form.Controls.Add(editor.GetToolbar());
					form.Show();
					TankDefinitionSt cylinder = new TankDefinitionSt();
					cylinder.InnerDia = 2000;
					cylinder.TotalHeight = 3000;
					editor.SetTankData(cylinder);
					while (!editor.CurrentStepInfo.LastStep)
						editor.NextStep();
					Assert.Equal("result", editor.CurrentStepInfo.Name);

					// The lin table: level against volume in percent, rising from 0 to 100; with the
					// same end at the bottom and the top the upper half mirrors the lower one.
					LinCurveDefinition table = editor.TankData;
					Assert.True(table.Np > 10);
					Assert.Equal(0, table.Yp[0]);
					Assert.Equal(100, table.Yp[table.Np - 1], 6);
					for (int i = 1; i < table.Np; i++)
					{
						Assert.True(table.Yp[i] > table.Yp[i - 1]);
						Assert.Equal(100, table.Yp[i] + table.Yp[table.Np - 1 - i], 6);
					}
					Assert.True(table.Yp[1] < table.Xp[1]);
					int middle = table.Np / 2;

					// File > Save as: the tank file, then the table as text.
					ContextMenu fileMenu = null;
					foreach (ToolBarButton button in editor.GetToolbar().Buttons)
						if ("file".Equals(button.Tag))
							fileMenu = (ContextMenu)button.DropDownMenu;
					string tankFile = Path.Combine(dir, "silo.tank");
					AnswerFileDialog(tankFile, 0);
					fileMenu.MenuItems[2].PerformClick();
					Assert.Contains("InnerDia=\"2000\"", File.ReadAllText(tankFile));

					string textFile = Path.Combine(dir, "silo.txt");
					AnswerFileDialog(textFile, 1);
					fileMenu.MenuItems[2].PerformClick();
					string[] lines = File.ReadAllLines(textFile);
					Assert.Equal(table.Np, lines.Length);
					Assert.Equal(table.Xp[middle].ToString("0.000", System.Globalization.CultureInfo.InvariantCulture).PadRight(13) + " " + table.Yp[middle].ToString("0.000", System.Globalization.CultureInfo.InvariantCulture), lines[middle]);

					// A new tank, then File > Open of the saved one.
					editor.SetTankData(new TankDefinitionSt());
					AnswerFileDialog(tankFile, -1);
					fileMenu.MenuItems[0].PerformClick();
					Assert.Equal(2000, ((TankDefinitionSt)editor.TankData).InnerDia);
					Assert.Equal("selection", editor.CurrentStepInfo.Name);
				}
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void LyingTankKeepsItsShapeWhenItsUnitChanges()
		{
			// A lying cylinder in mm with a dished end (100 mm flange) and a spheric end 300 mm deep, then the unit m as the selection page sets it.
			TankDefinitionLy tank = new TankDefinitionLy();
			tank.Unit = "mm";
			((TankEndRounded)tank.top).H1 = 100;
			tank.bottom = new TankEndSpheric();
			tank.bottom.Height = 300;
			tank.HorizontalSensorPosition = 500;
			Assert.True(tank.Calculate());
			double volume = tank.Vol_100;

			tank.Unit = "m";
			Assert.True(tank.Calculate());
			Assert.Equal(volume / 1e9, tank.Vol_100, 9);
			Assert.Equal(0.5, tank.HorizontalSensorPosition, 9);
		}
	}
}
