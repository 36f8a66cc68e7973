using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using DeviceStandIn;
using FdtFrame;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;

namespace EddDtmSuite.Tests
{
	/// <summary>
	/// 009: the special pages of a ProTrac (tests/data/ProTrac.xml) opened from MainView's tree under the names its functions
	/// and jobs know them by: the input pages, the vapour density compensation and the adjustment pages.
	/// </summary>
	public class ProTracPagesTests
	{
		/// <summary>MainView (offline parameterization) of the ProTrac with its device reachable: the frame asks for the device's
		/// status, the DTM goes online, its pages offer their measurements.</summary>
		private static SpecialPagesTests.View online(FieldDevice device)
		{
			SpecialPagesTests.View view = new SpecialPagesTests.View("ProTrac", (dtm, frame) =>
			{
				Assert.True(Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter()));
				dtm.GetDeviceStatus();
			}, true);
			try
			{
				SpecialPagesTests.WaitFor(() => AssistantTests.field<ZALVAREN.EddDtmSuite.Runtime.DtmContext>(view.Main, "context").ConnectionState == ZALVAREN.EddDtmSuite.Runtime.DtmContext.ConnectionStates.onlineChecked, 20);
			}
			catch
			{
				// the view's Dispose puts the DTM's folder back
				view.Dispose();
				throw;
			}
			return view;
		}

		/// <summary>An input page shows the address of the sensor at its input (the summation inputs list them); its
		/// button starts the input assistant of its use in place of the page.</summary>
		[Theory]
		[InlineData("Input of the vapour density compensation", "InputVaporCompPage", "InpVaporcompAddr")]
		[InlineData("Input of the standardisation", "InputStandardizePage", "InpAutostandardizeAddr")]
		[InlineData("Input of the X-ray alarm", "InputXRayAlarmPage", "InpXRayAddr")]
		[InlineData("Summation inputs", "SummationInputsPage", "InpSummationAddr")]
		[InlineData("Inputs of the norm compensation", "SummationInputsPage", "InpNormCompAddr")]
		public void InputPageShowsItsSensorAndStartsTheInputAssistant(string node, string pageClass, string addresses)
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("ProTrac"))
			{
				Control page = view.Open<Control>(node);
				Assert.Equal(pageClass, page.GetType().Name);
				Assert.Contains(view.Stored().GetVariable(addresses, "", 0, 0).ValueStr, SpecialPagesTests.texts(page));
				Assert.DoesNotContain(SpecialPagesTests.texts(page), t => t.StartsWith("?"));
				SpecialPagesTests.Find<Button>(page, b => b.Text == "Change").PerformClick();
				Application.DoEvents();
				Assistent2BaseControl host = SpecialPagesTests.Find<Assistent2BaseControl>(view.Main);
				Assert.True(host != null, view.Log.ToString());
				Assert.IsType<AssInputSelNavigator>(AssistantTests.field<object>(host, "navigator"));
			}
		}

		/// <summary>With the device reachable, the button of a page measures the count rate through the DTM's data collection on
		/// the device (a firmware before version A collects it): the reference count rate of the vapour density compensation,
		/// the count rate of the point level and of the background radiation of the X-ray alarm; the page shows it, Apply stores it.</summary>
		[Theory]
		[InlineData("Reference count rate", "sgButtonGetCounts", "sgRefCounts", "InpVaporRefCounts")]
		[InlineData("Point level adjustment", "cmdGetMaxCounts", "sgCountsMax", "PointLevelCountRateMin")]
		[InlineData("X-ray alarm adjustment", "cmdGetMinCounts", "sgBackgroundCountsMin", "XRayAdjustCountRateMin")]
		public void PageTakesTheCountRateOfTheDevice(string node, string button, string field, string variable)
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.39.1"), 0) { DtmId = "71180", MeasuringPrinciple = 9, CountRate = 120 })
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				using (SpecialPagesTests.View view = online(device))
				{
					// the point level adjustment is the page of a point level measurement
					AssistantTests.field<InstanceVariables>(view.Main, "devData").GetVariable("ApplicationTypeSel").ValueInt = 3;
					Control page = view.Open<Control>(node);
					Control named = SpecialPagesTests.Find<Control>(page, c => c.Name == button);
					Button start = named as Button ?? SpecialPagesTests.Find<Button>(named);
					Assert.True(start.Enabled);
					start.PerformClick();
					sgTextBox shown = SpecialPagesTests.Find<sgTextBox>(page, c => c.Name == field);
					SpecialPagesTests.WaitFor(() => shown.CurrentValue == "120", 30);
					Assert.Equal("120", shown.CurrentValue);
					view.Apply();
					Assert.Equal(120.0, view.Stored().GetVariable(variable).ValueDbl);
				}
			}
		}

		/// <summary>With the device reachable, the vapour correction sends the reference count rate and the actual process value
		/// entered to the device; the page shows the correction factor the device then holds (its message closed), Apply stores it.</summary>
		[Fact]
		public void VapourCorrectionTakesTheFactorOfTheDevice()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.39.2"), 0) { DtmId = "71180", MeasuringPrinciple = 9 })
			{
				device.SetVvoIdentification();
				device.SetVvoParameters();
				device.SetParameter(new byte[] { 0x10, 0x02, 177, 180, 1, 251 }, System.Text.Encoding.ASCII.GetBytes("1.25"));
				device.SetParameter(new byte[] { 0x10, 0x02, 176, 4, 16, 57 }, System.Text.Encoding.ASCII.GetBytes("100"));
				List<string> messages = new List<string>();
				using (SpecialPagesTests.View view = online(device))
				using (PagesWizardsTests.closeMessageBoxes(messages))
				{
					Control page = view.Open<Control>("Correction of the vapour density compensation");
					AssistantTests.field<TextBox>(SpecialPagesTests.Find<sgTextBox>(page, c => c.Name == "sgActualValue"), "valueTextBox").Text = "2.5";
					Application.DoEvents();
					Button start = SpecialPagesTests.Find<Button>(SpecialPagesTests.Find<Control>(page, c => c.Name == "sgButtonCalculate"));
					Assert.True(start.Enabled);
					start.PerformClick();
					sgTextBox factor = SpecialPagesTests.Find<sgTextBox>(page, c => c.Name == "sgTextBoxCalcFactor");
					SpecialPagesTests.WaitFor(() => factor.CurrentValue == "1.25", 30);
					Assert.Equal("1.25", factor.CurrentValue);
					Assert.Equal("350", System.Text.Encoding.ASCII.GetString(device.GetParameter(new byte[] { 0x10, 0x02, 177, 246, 0, 240 })));
					Assert.Equal("2.5", System.Text.Encoding.ASCII.GetString(device.GetParameter(new byte[] { 0x10, 0x02, 176, 160, 16, 45 })));
					view.Apply();
					Assert.Equal(1.25, view.Stored().GetVariable("VaporCorrectionFactor").ValueDbl);
				}
			}
		}

		/// <summary>The point level adjustment: the plant monitored mode (0) takes the second count rate from the count rate of the
		/// switching point and the switching margin (20 %); the process event mode (1) keeps the one entered (1000).</summary>
		[Theory]
		[InlineData(1, 0, 100.0, 80.0)]
		[InlineData(1, 0, 1234.5, 987.6)]
		[InlineData(0, 1, 100.0, 1000.0)]
		public void PointLevelAdjustmentTakesTheSecondCountRateOnlyInMarginMode(int mode, int chosen, double point, double second)
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("ProTrac"))
			{
				InstanceVariables data = AssistantTests.field<InstanceVariables>(view.Main, "devData");
				data.GetVariable("ApplicationTypeSel").ValueInt = 3;
				data.GetVariable("PointLevelAdjustMode").ValueInt = mode;
				data.GetVariable("PointLevelCountRateMin").ValueDbl = point;
				Control page = view.Open<Control>("Point level adjustment");
				SpecialPagesTests.Find<sgDropdownList>(page, c => c.Name == "sgTypeList").Controls.OfType<ComboBox>().Single().SelectedIndex = chosen;
				view.Apply();
				Assert.Equal(chosen, view.Stored().GetVariable("PointLevelAdjustMode").ValueInt);
				Assert.Equal(second, view.Stored().GetVariable("PointLevelCountRateMax").ValueDbl);
			}
		}

		/// <summary>The point level adjustment: a switching margin typed with decimals (12.5) is not taken, so choosing the plant
		/// monitored mode (0) again takes the second count rate from the switching point (100) and the margin stored (20 %).</summary>
		[Fact]
		public void PointLevelAdjustmentKeepsTheStoredMarginForADecimalText()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("ProTrac"))
			{
				InstanceVariables data = AssistantTests.field<InstanceVariables>(view.Main, "devData");
				data.GetVariable("ApplicationTypeSel").ValueInt = 3;
				data.GetVariable("PointLevelAdjustMode").ValueInt = 0;
				data.GetVariable("PointLevelCountRateMin").ValueDbl = 100;
				Control page = view.Open<Control>("Point level adjustment");
				AssistantTests.field<TextBox>(SpecialPagesTests.Find<sgTextBox>(page, c => c.Name == "sgPLDeltaI"), "valueTextBox").Text = "12.5";
				ComboBox modes = SpecialPagesTests.Find<sgDropdownList>(page, c => c.Name == "sgTypeList").Controls.OfType<ComboBox>().Single();
				modes.SelectedIndex = 1;
				modes.SelectedIndex = 0;
				view.Apply();
				Assert.Equal(80.0, view.Stored().GetVariable("PointLevelCountRateMax").ValueDbl);
			}
		}

		/// <summary>The input page of the vapour density compensation stores the count rate a data collection for it brings as
		/// the reference count rate; Apply stores it.</summary>
		[Fact]
		public void InputVaporCompPageStoresTheCollectedCounts()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("ProTrac"))
			{
				ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac.InputVaporCompPage page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac.InputVaporCompPage>("Input of the vapour density compensation");
				page.ServiceCallback("", new ZALVAREN.EddDtmSuite.Runtime.CommServiceResult { JobType = ZALVAREN.EddDtmSuite.Runtime.CommJob.JobTypes.dataCollect.ToString(), SpecificData = "<DataCollect PageName=\"InputVaporComp\" CollectedCounts=\"420\"/>" });
				view.Apply();
				Assert.Equal(420.0, view.Stored().GetVariable("InpVaporRefCounts").ValueDbl);
			}
		}

		/// <summary>The calibration table of a density measurement: a count rate entered, Apply stores the point.</summary>
		[Fact]
		public void LinearisationPageStoresTheEditedPoint()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("ProTrac"))
			{
				DataGridView grid = SpecialPagesTests.Find<DataGridView>(view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac.AdjLinearizationPage>("Linearisation table"));
				Assert.Equal(new object[] { true, "900", "1" }, grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
				grid.Rows[0].Cells[1].Value = "1250";
				view.Apply();
				Assert.Equal(1250.0, ((InstanceVariableArray)view.Stored().GetVariable("DensityCalibrationPointX")).Variables[0].ValueDbl);
			}
		}

		/// <summary>The source type page of a ProTrac whose stored decay compensation date is no date (month 13) opens with
		/// today's date in its place.</summary>
		[Fact]
		public void SourceTypePageTakesTodayForAnInvalidDate()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("ProTrac"))
			{
				AssistantTests.field<InstanceVariables>(view.Main, "devData").GetVariable("DecayCompensationDate").ValueStr = "1A0D01000000";
				// the source type page is the first one shown: it is built anew when chosen again
				view.Open<Control>("Temperature compensation");
				Control page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac.SourceType>("Source type");
				Assert.Equal(System.DateTime.Today, SpecialPagesTests.Find<DateTimePicker>(page).Value.Date);
			}
		}
	}
}
