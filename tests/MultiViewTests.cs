using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
	/// <summary>
	/// 025 MultiView. Its Main refuses here (the licence check stays in force); the tests begin behind it, with what Main
	/// runs next: the Viewer with the files it was started on.
	/// </summary>
	public class MultiViewTests
	{
		static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		/// <summary>Runs the action; message boxes it shows are answered with their default button and their texts kept.</summary>
		static List<string> Answering(Action action)
		{
			List<string> shown = new List<string>();
			Timer timer = new Timer { Interval = 200 };
			timer.Tick += delegate
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToArray())
				{
					FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
					shown.Add((text == null ? "" : text.GetValue(box)) + "|" + box.Text);
					box.Close();
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Stop();
			}
			return shown;
		}

		/// <summary>Clicks the button; the file dialog it opens gets the file typed into its name box and is accepted.</summary>
		static void Choose(Button button, string file)
		{
			Timer timer = new Timer { Interval = 200 };
			timer.Tick += delegate
			{
				Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.AcceptButton != null && !(f is MultiView.Viewer) && f.GetType().Name != "MessageBoxForm");
				ComboBox name = dialog == null ? null : Controls(dialog).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
				if (name == null)
					return;
				timer.Stop();
				name.Text = file;
				dialog.AcceptButton.PerformClick();
			};
			timer.Start();
			button.PerformClick();
			timer.Stop();
		}

		static IEnumerable<Control> Controls(Control parent)
		{
			foreach (Control c in parent.Controls)
			{
				yield return c;
				foreach (Control d in Controls(c))
					yield return d;
			}
		}

		/// <summary>File/Exit: the viewer closes its windows, then itself.</summary>
		static void Exit(MultiView.Viewer viewer)
		{
			Field<MenuItem>(viewer, "miExit").PerformClick();
			Application.DoEvents();
			viewer.Dispose();
		}

		static string Folder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "mv" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		static string TrendFile(string dir)
		{
			DeviceTrendV1 file = new DeviceTrendV1();
			Assert.True(file.OpenFile(dir + Path.DirectorySeparatorChar, "tank1"));
			TrendSensorInfo sensor = new TrendSensorInfo();
			sensor.Tag = "Tank 1";
			sensor.DeviceTypeNo = "11061";
			Assert.True(file.SetValue(new[] { 0, 60, 120 }, new float[,] { { 1.5f, 2.5f, 2.0f } }, new[] { "0", "0", "0" }, new DeviceTrendInfo(), sensor));
			return Path.Combine(dir, "tank1" + TrendFileBase.DeviceTrendExt);
		}

		static string EchoFile(string dir)
		{
			EchoFileV2 file = new EchoFileV2();
			file.Filepath = dir;
			file.Filename = "tank1";
			file.Fileext = EchoFileBase.EchoCurveP2Ext;
			file.SensorInfo.Tag = "Tank 1";
			file.SensorInfo.DeviceTypeNo = "11061";
			// the adjustment and DTM version a recording carries
			file.SensorInfo.Min_abgleich = "0.5";
			file.SensorInfo.Max_abgleich = "10";
			file.SensorInfo.DtmVersion = "1.0.0";
			Assert.True(file.Create());
			foreach (string distance in new[] { "1.5", "1.6" })
			{
				EchoShot shot = new EchoShot();
				shot.DateValue = new DateTime(2026, 3, 1, 12, 0, 0).ToOADate();
				shot.Items[(int)EchoShot.EchoShotItems.Distanz] = new EchoShotItem(EchoShot.EchoShotItems.Distanz, distance);
				Assert.True(file.AddShot(shot));
			}
			file.Close();
			return Path.Combine(dir, "tank1" + EchoFileBase.EchoCurveP2Ext);
		}

		/// <summary>A device's dataset as the DTM exports it (instance data as UTF-8 XML, the family's extension).</summary>
		static string ExportFile(string dir, string name, string tag)
		{
			InstanceVariables data = new InstanceVariables();
			foreach (string variable in new[] { "SubDeviceType", "DtmVersionCreation", "DeviceTag", "Serialnumber" })
				data.Variables.Add(new InstanceVariable(variable, InstanceVariables.InstanceDataTypes.Ascii));
			data.Variables["SubDeviceType"].ValueStr = "11061";
			data.Variables["DtmVersionCreation"].ValueStr = "1.0.0";
			data.Variables["DeviceTag"].ValueStr = tag;
			data.Variables["Serialnumber"].ValueStr = "12345678";
			string file = Path.Combine(dir, name + ".pul2");
			File.WriteAllText(file, data.Serialize().Replace("encoding=\"utf-16\"", "encoding=\"utf-8\""));
			return file;
		}

		/// <summary>An event list as the DTM saves it: its status events (version 1) with the device's type.</summary>
		static string EventList(string dir)
		{
			EventHistory events = new EventHistory(2, 1, 0);
			events.DeviceTypeNo = "11061";
			events.DeviceTag = "Tank 1";
			for (int i = 0; i < 2; i++)
			{
				EventHistoryStatusItem item = new EventHistoryStatusItem();
				item.EventId = (uint)(i + 1);
				item.EventDate = (uint)(3600 * (i + 1));
				events[i] = item;
			}
			string file = Path.Combine(dir, "tank1" + VendorSpecifics.FileExtensions.EventListFileExtension);
			Assert.True(events.Serialize(file));
			return file;
		}

		[Fact]
		public void OpensATrendFileInTheTrendViewer()
		{
			string dir = Folder();
			try
			{
				string trend = TrendFile(dir);
				MultiView.Viewer viewer = null;
				List<string> shown = Answering(() => viewer = new MultiView.Viewer(new[] { trend }));
				try
				{
					Assert.Empty(shown);
					MultiView.TrendViewer child = Assert.IsType<MultiView.TrendViewer>(Assert.Single(viewer.MdiChildren));
					TrendData data;
					Field<TrendManagerBase>(child, "trendManager").GetTrendCurve(out data);
					Assert.Equal("Tank 1", data.trendSensorInfo.Tag.Trim());
					viewer.Show();
					Application.DoEvents();
				}
				finally
				{
					Exit(viewer);
				}
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}
	
		[Fact]
		public void OpensAnEchoFileInTheEchoViewer()
		{
			string dir = Folder();
			try
			{
				string echo = EchoFile(dir);
				// a first-format file without its measuring range: the raw curve (the echo curve of a P2 sensor), 300
				// points from 0.5 m to 10 m with an echo in the middle
				string curve = "1;0;1;0;45000.75;0.0317;0.5;10;" + string.Concat(Enumerable.Range(0, 300).Select(i => ((short)(20 + 50 * Math.Exp(-Math.Pow((i - 157) / 40.0, 2)))).ToString("X4"))) + ";;0";
				string first = EchoTrendTankTests.FirstFormatEchoFile(dir, new Dictionary<EchoShot.EchoShotItems, string> { { EchoShot.EchoShotItems.Rohwertkurve, curve } });
				MultiView.Viewer viewer = null;
				List<string> shown = Answering(() => viewer = new MultiView.Viewer(new[] { echo, first }));
				try
				{
					Assert.Empty(shown);
					Assert.Equal(2, viewer.MdiChildren.Length);
					MultiView.EchoViewer child = Assert.IsType<MultiView.EchoViewer>(viewer.MdiChildren.Single(c => c.Text == "tank1.cr2"));
					viewer.Show();
					Application.DoEvents();
					EchoManager manager = Field<EchoManager>(child, "echoManager");
					Assert.Equal(2, manager.GetNumberOfShots());
					Assert.Equal("Tank 1", manager.GetSensorInfo().Tag.Trim());

					// the curve is drawn over the range of its data: low at the start, the echo in the middle
					MultiView.EchoViewer firstView = Assert.IsType<MultiView.EchoViewer>(viewer.MdiChildren.Single(c => c.Text == "0815_Echo.crv"));
					firstView.WindowState = FormWindowState.Maximized;
					Application.DoEvents();
					System.Drawing.Bitmap picture = Field<System.Drawing.Bitmap>(Field<object>(firstView, "curve"), "img");
					int start = EchoTrendTankTests.RedRow(picture, picture.Width / 10), middle = EchoTrendTankTests.RedRow(picture, picture.Width / 2);
					Assert.True(start >= 0 && middle >= 0 && middle < start - 20, start + " " + middle);
				}
				finally
				{
					Exit(viewer);
				}
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}
	
		/// <summary>The echo viewer goes to the shot of a time (as the trend viewer's goto echo asks): a time after the
		/// recording, whose two shots share one time, ends on the last shot.</summary>
		[Fact]
		public void EchoViewerGoesToTheLastShotForATimeAfterTheRecording()
		{
			string dir = Folder();
			try
			{
				string echo = EchoFile(dir);
				MultiView.Viewer viewer = null;
				List<string> shown = Answering(() => viewer = new MultiView.Viewer(new[] { echo }));
				try
				{
					Assert.Empty(shown);
					MultiView.EchoViewer child = Assert.IsType<MultiView.EchoViewer>(Assert.Single(viewer.MdiChildren));
					viewer.Show();
					Application.DoEvents();
					child.SetEchoCurveTime(new DateTime(2026, 3, 1, 13, 0, 0).ToOADate());
					Assert.Equal(1, Field<EchoManager>(child, "echoManager").CurrentIndex);
				}
				finally
				{
					Exit(viewer);
				}
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}
	
		[Fact]
		public void TurnsAnExportFileIntoTheDocumentationPdf()
		{
			string dir = Folder();
			string[] before = Directory.GetFiles(Path.GetTempPath(), "PrintingDocument*.pdf");
			try
			{
				string export = ExportFile(dir, "tank1", "Tank 1");
				MultiView.Viewer viewer = null;
				List<string> shown = Answering(() => viewer = new MultiView.Viewer(new[] { export }));
				Exit(viewer);
				Assert.Empty(shown);
				// the documentation goes to the PdfGenerator, which saves the PDF beside its input
				string pdf = Assert.Single(Directory.GetFiles(Path.GetTempPath(), "PrintingDocument*.pdf").Except(before));
				string navigation = Path.ChangeExtension(pdf, ".xml");
				try
				{
					Assert.StartsWith("%PDF", File.ReadAllText(pdf).Substring(0, 4));
					// the device's pages with the exported values
					string document = File.ReadAllText(navigation);
					Assert.Contains("Tank 1", document);
					Assert.Contains("12345678", document);
				}
				finally
				{
					File.Delete(pdf);
					File.Delete(navigation);
				}
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}
	
		[Fact]
		public void OpensAnEventListInTheEventHistoryView()
		{
			string dir = Folder();
			try
			{
				string events = EventList(dir);
				MultiView.Viewer viewer = null;
				List<string> shown = Answering(() => viewer = new MultiView.Viewer(new[] { events }));
				try
				{
					Assert.Empty(shown);
					MultiView.EventHistoryView child = Assert.IsType<MultiView.EventHistoryView>(Assert.Single(viewer.MdiChildren));
					viewer.Show();
					Application.DoEvents();
					Assert.Equal("tank1.evl", child.Text);
					Assert.Equal(2, Field<ListView>(child, "lvEvents").Items.Count);
				}
				finally
				{
					Exit(viewer);
				}
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}
	
		[Fact]
		public void ComparesTwoExportFiles()
		{
			string dir = Folder();
			try
			{
				string first = ExportFile(dir, "tank1", "Tank 1"), second = ExportFile(dir, "tank2", "Tank 2");
				MultiView.Viewer viewer = new MultiView.Viewer();
				try
				{
					viewer.Show();
					Field<MenuItem>(viewer, "miCompare").PerformClick();
					MultiView.CompareExportData compare = Assert.IsType<MultiView.CompareExportData>(Assert.Single(viewer.MdiChildren));
					Choose(Field<Button>(compare, "btFile1"), first);
					Choose(Field<Button>(compare, "btFile2"), second);
					Button start = Field<Button>(compare, "btCompare");
					Assert.True(start.Enabled);
					List<string> shown = Answering(() => start.PerformClick());
					Assert.Empty(shown);
					// one row a value: the mark of a difference, its name, its value in the first file, in the second
					string[][] rows = Field<ListView>(compare, "listView1").Items.Cast<ListViewItem>()
						.Select(r => r.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(c => c.Text).ToArray()).ToArray();
					Assert.Contains("≠|Measurement loop name|Tank 1|Tank 2", rows.Select(r => string.Join("|", r.Select(c => c.Trim()))));
					Assert.Contains("|Serial number|12345678|12345678", rows.Select(r => string.Join("|", r.Select(c => c.Trim()))));
				}
				finally
				{
					Exit(viewer);
				}
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}
	}
}
