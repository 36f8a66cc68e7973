using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using CommDtmStandIn;
using DeviceStandIn;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Modbus;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Trac;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
	/// <summary>Special pages and wizards of the device families (009 … 055), on instance data under Xvfb.</summary>
	public class PagesWizardsTests
	{
		/// <summary>Instance data of the named variables (real numbers; "Name[n]" an array of n).</summary>
		private static InstanceVariables variables(params string[] names)
		{
			InstanceVariables data = new InstanceVariables();
			foreach (string name in names)
			{
				int open = name.IndexOf('[');
				if (open > 0)
					data.Variables.Add(new InstanceVariableArray(name.Substring(0, open), InstanceVariables.InstanceDataTypes.Real, int.Parse(name.Substring(open + 1, name.Length - open - 2))));
				else
					data.Variables.Add(new InstanceVariable(name, InstanceVariables.InstanceDataTypes.Real));
			}
			return data;
		}

		/// <summary>
		/// Definitions of the named parameters as a device's parameter file holds them ("Name" a number, "Name:Ascii" a text,
		/// "Name=List" a number chosen from the list the device functions' List function gives), and a new instance of them.
		/// </summary>
		private static Parameters definitions(DtmContext ctx, out InstanceVariables data, params string[] specs)
		{
			System.Text.StringBuilder xml = new System.Text.StringBuilder("<Parameters><Items>");
			foreach (string spec in specs)
			{
				string[] parts = spec.Split('=');
				string[] nameType = parts[0].Split(':');
				xml.AppendFormat("<Parameter Name=\"{0}\" Valid=\"true\" DtmDataType=\"{1}\"><PropertyList>", nameType[0], nameType.Length > 1 ? nameType[1] : "Real");
				xml.AppendFormat("<ElementPropertyConst Name=\"Default\" ReturnType=\"tString\" ConstValue=\"{0}\" />", nameType.Length > 1 ? "" : "0");
				if (nameType.Length > 1)
					xml.Append("<ElementPropertyConst Name=\"Format\" ReturnType=\"tInt\" ConstValue=\"4\" /><ElementPropertyConst Name=\"FormatInfo\" ReturnType=\"tInt\" ConstValue=\"32\" />");
				if (parts.Length > 1)
					xml.AppendFormat("<ElementPropertyMethod Name=\"ListFunction\" ReturnType=\"tUndefined\" Function=\"{0}\" />", parts[1]);
				xml.Append("</PropertyList></Parameter>");
			}
			xml.Append("</Items></Parameters>");
			Parameters parList = (Parameters)new System.Xml.Serialization.XmlSerializer(typeof(Parameters)).Deserialize(new StringReader(xml.ToString()));
			data = null;
			VariableHandling.LoadDevData(parList, true, ctx, ref data, TestDtm.Texts());
			return parList;
		}

		/// <summary>Types a value into the named field of a page, as the user does.</summary>
		private static void setText(Control page, string field, string value)
		{
			Control box = find(page, c => c.Name == field);
			find(box, c => c is TextBox).Text = value;
		}

		private static double item(InstanceVariables data, string array, int index)
		{
			return ((InstanceVariableArray)data.GetVariable(array)).Variables[array + index].ValueDbl;
		}

		/// <summary>A host of special pages that records what they hand it.</summary>
		private static Control find(Control parent, Func<Control, bool> match)
		{
			foreach (Control c in parent.Controls)
			{
				Control found = match(c) ? c : find(c, match);
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>The comm server on the frame's Ethernet channel to the device, set up as DtmBo.SetCommunication does.</summary>
		internal static NetCommWrapper commServer(DtmContext ctx, InstanceVariables data, FieldDevice device)
		{
			if (data.GetVariable("TargetAddress") == null)
				data.Variables.Add(new InstanceVariable("TargetAddress", InstanceVariables.InstanceDataTypes.Ascii));
			data.GetVariable("TargetAddress").ValueStr = device.VvoEndPoint.ToString();
			NetCommWrapper server = new NetCommWrapper(ctx, "EN", data, "VVO", TestDtm.Texts());
			server.SetAddress(data);
			Assert.True(server.SetCommunication(new EthernetChannel(null)));
			return server;
		}

		/// <summary>Runs a comm job as DtmBo's job timer does and gives its result as DtmBo hands it to the screens.</summary>
		private static CommServiceResult runJob(CommJob job, int seconds = 20)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (job.JobState != CommJob.JobStates.done && DateTime.Now < end)
			{
				job.DoJob();
				Thread.Sleep(5);
			}
			Assert.Equal(CommJob.JobStates.done, job.JobState);
			CommServiceResult result = new CommServiceResult { JobState = job.JobState.ToString(), Finished = "1", JobType = job.JobType.ToString(), Success = job.Success ? 1 : 0 };
			job.GetSpecificData(ref result);
			return result;
		}

		/// <summary>Runs the action on a UI thread; a file dialog it opens gets the file name typed in and confirmed.</summary>
		private static void withFileDialog(string file, Action action)
		{
			Exception failure = null;
			Thread ui = new Thread(() =>
			{
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
				timer.Tick += (s, e) =>
				{
					Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.AcceptButton != null);
					Control name = dialog == null ? null : find(dialog, c => c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown);
					if (name == null)
						return;
					timer.Stop();
					name.Text = file;
					dialog.AcceptButton.PerformClick();
				};
				timer.Start();
				try { action(); }
				catch (Exception e) { failure = e; }
				timer.Dispose();
			});
			ui.SetApartmentState(ApartmentState.STA);
			// the runner's thread, on which the other tests drive their DTMs as a frame does on its window thread, gets its message
			// queue before a thread of this test's own uses Windows Forms: it has one from the start only where it is the first to
			// use them, and under Mono a timer started on a thread without one (a DTM's job timer) never ticks
			Application.DoEvents();
			ui.Start();
			Assert.True(ui.Join(60000));
			if (failure != null)
				throw new Exception("on the UI thread", failure);
		}

		/// <summary>Shows a navigator's pages in the assistant host, as a setup assistant screen does.</summary>
		private class NavigatorHost : Assistent2BaseControl
		{
			private readonly Func<DtmMethodArgument, string, AssiNavigator> create;
			public NavigatorHost(Func<DtmMethodArgument, string, AssiNavigator> create) { this.create = create; }
			protected override bool addInitialization(int blockNo)
			{
				navigator = create(new DtmMethodArgument(deviceData, context, dictionary, blockNo, paramList), assistentType);
				return true;
			}
		}

		/// <summary>Records and closes the message boxes the screens show, so that a test goes on past them.</summary>
		internal static System.Windows.Forms.Timer closeMessageBoxes(List<string> messages)
		{
			System.Windows.Forms.Timer boxes = new System.Windows.Forms.Timer { Interval = 300 };
			boxes.Tick += (s, e) =>
			{
				foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
				{
					messages.Add(box.Text + ": " + string.Join(" ", box.Controls.Cast<Control>().Select(c => c.Text)));
					box.Close();
				}
			};
			boxes.Start();
			return boxes;
		}

		/// <summary>
		/// Runs an assistant in its host on a form: each page shown gets the user's input (page, step name), then the
		/// forward button is pressed until the assistant finishes. The host's answers to the pages' actions come from onAction.
		/// Gives the data the assistant hands back (null when it ended without success or result).
		/// </summary>
		private static InstanceVariables runAssistant(Assistent2BaseControl host, DtmContext ctx, Parameters parList, InstanceVariables data, string assistantType,
			Action<Control, string> onPage, Func<string, string, string> onAction = null, List<string> steps = null, Pages pages = null)
		{
			TextProvider dictionary = TestDtm.Texts();
			InstanceVariables result = null;
			bool finished = false;
			host.OnAssistentFinished += (sender, success, res, download) => { finished = true; result = success ? res as InstanceVariables : null; };
			host.OnAction += (object sender, string requestId, string requestData, ref string resultData) => { if (onAction != null) resultData = onAction(requestId, requestData); };
			List<string> messages = new List<string>();
			using (closeMessageBoxes(messages))
			using (Form form = new Form { Size = new System.Drawing.Size(700, 500) })
			{
				form.Controls.Add(host);
				form.Show();
				// steps that show a page of the device description show it through the view, on its pages
				host.Host = new TestHost();
				Assert.True(host.Initialize(ctx, parList, data, data, new ViewSettings(), 0, dictionary, assistantType, pages, 0));
				steps = steps ?? new List<string>();
				for (int i = 0; i < 20 && !finished; i++)
				{
					Control page = find(host, c => c is IPageInterface);
					string step = page.GetType().Name;
					steps.Add(step);
					onPage(page, step);
					Application.DoEvents();
					Button forward = (Button)find(host, c => c is Button && (c.Text == dictionary.Text("6186") || c.Text.EndsWith(" >")));
					Assert.True(forward.Enabled, "forward on " + string.Join(", ", steps));
					forward.PerformClick();
					// the answers to actions the page started arrive as the DTM's callbacks do: later, on the screen's thread
					for (int k = 0; k < 5; k++)
					{
						Application.DoEvents();
						Thread.Sleep(10);
					}
				}
			}
			Assert.True(finished, "pages: " + string.Join(", ", steps) + "; messages: " + string.Join(" | ", messages));
			return result;
		}

		/// <summary>
		/// Puts the identification of a plics sensor (the example device type: radar, HART) into the device's table as it
		/// answers the identification (values as text): 93[0] 20 for a P2 device, escaped 29[1] its measuring principle,
		/// 29[6] its bus, 29[8] its HART address, 10[0,0..2] the boot version, 44[1,1] its HART configuration,
		/// 33[0,0,0] no WHG approval and 159[1,0,0] its fieldbus address.
		/// </summary>
		private static void plicsDevice(FieldDevice device)
		{
			device.SetVvoIdentification();
			Action<byte[], string> set = (address, value) => device.SetParameter(address, System.Text.Encoding.ASCII.GetBytes(value));
			set(new byte[] { 93, 0 }, "20");
			foreach (var p in new[] { new { Address = new byte[] { 29, 1 }, Value = "0" }, new { Address = new byte[] { 29, 6 }, Value = "3" },
				new { Address = new byte[] { 29, 8 }, Value = "0" }, new { Address = new byte[] { 10, 0, 0 }, Value = "1" }, new { Address = new byte[] { 10, 0, 1 }, Value = "0" },
				new { Address = new byte[] { 10, 0, 2 }, Value = "0" }, new { Address = new byte[] { 44, 1, 1 }, Value = "0" }, new { Address = new byte[] { 33, 0, 0, 0 }, Value = "0" },
				new { Address = new byte[] { 159, 1, 0, 0 }, Value = "0" } })
				set(new byte[] { 0x10, 0x02 }.Concat(p.Address).ToArray(), p.Value);
		}

		#region jobs

		/// <summary>015 and 045: the static belt scale calibration of a radiation sensor (P3 Trac, ProTrac) stores a calibration point from the counts and the weight.</summary>
		[Theory]
		[InlineData("P3Trac", "StartCalibrationAssistentTrac", "BeltScale_AdjustmentMode_Mode", "CalibrationInfoTrac", "CalibrationFinalTrac")]
		[InlineData("protrac", "StartCalibrationAssistent", "WeighCalibrationMode", "CalibrationInfo", "CalibrationFinal")]
		public void CalibrationAssistantStoresACalibrationPoint(string functions, string assistantType, string modeVariable, string infoPage, string finalPage)
		{
			InstanceVariables data = variables(modeVariable, "WeighCalibrationPoints", "Units_SpeedUnit_Unit", "Units_MassUnit_Unit", "WeighCalibrationUnit", "ProcessSpeedUnit",
				"Units_MassFlowUnit_Unit", "Measurement_Application_ApplicationSelect", "BeltScale_Configuration_InputSelect", "DataCollect_TimeBackground_Value",
				"DataCollect_Time_Value", "BeltScale_ConstantBeltSpeed_Value", "InpProcessSpeed", "ProcessSpeedPvConst", "ProcessSpeedPvMax", "WeighAdjustUnit", "ApplicationTypeSel", "WeighCalibrationPointCountRate[10]",
				"WeighCalibrationPointFlow[10]", "WeighCalibrationPointMass[10]", "WeighCalibrationPointSpeed[10]", "WeighCalibrationPointPeriod[10]",
				"WeighCalibrationPointActive[10]", "WeighCalibrationPointDate[10]");
			data.GetVariable("Measurement_Application_ApplicationSelect").ValueInt = (int)P3TracFunctions.Applications.weighScale;
			data.GetVariable("ApplicationTypeSel").ValueInt = 5; // ProTrac's belt scale
			data.GetVariable(modeVariable).ValueInt = 1; // static
			data.GetVariable("Units_MassUnit_Unit").ValueInt = 61; // kg
			data.GetVariable("WeighCalibrationUnit").ValueInt = 61;
			DtmContext ctx = TestDtm.Context(functions, "160600");
			AssistentSensorControl screen = new AssistentSensorControl();
			List<string> steps = new List<string>();

			InstanceVariables result = runAssistant(screen, ctx, new Parameters(), data, assistantType, (page, step) =>
			{
				if (step == "CalibrationGetCounts")
					((Button)find(page, c => c is Button && c.Visible)).PerformClick(); // one reading of the count rate
				if (step == "CalibrationWeightStatic")
				{
					setText(page, "sgTextBoxWeight", "25");
					setText(page, "sgTextBoxLength", "2");
				}
			}, (request, requestData) =>
			{
				// the DTM answers the reading with the counts the device collected
				if (request == "GetCountRateP3" || request == "GetCounts")
				{
					CommServiceResult collected = new CommServiceResult { JobType = CommJob.JobTypes.dataCollect.ToString(), Success = 1,
						SpecificData = "<DataCollect PageName=\"CalibrationGetCountsStatic\" CollectedCounts=\"1234\"/>" };
					screen.BeginInvoke((Action)(() => screen.CallbackMessage("", collected)));
				}
				return "1";
			}, steps);

			Assert.Equal(new[] { infoPage, "CalibrationGetCounts", "CalibrationWeightStatic", finalPage }, steps);
			Assert.Equal(1, result.GetVariable("WeighCalibrationPoints").ValueInt);
			Assert.Equal(1234.0, item(result, "WeighCalibrationPointCountRate", 0), 3);
			// the mass column holds the load of the belt: 25 kg on 2 m
			Assert.Equal(12.5, item(result, "WeighCalibrationPointMass", 0), 3);
			Assert.Equal(1, ((InstanceVariableArray)result.GetVariable("WeighCalibrationPointActive")).Variables[0].ValueInt);
		}

		/// <summary>A quick setup assistant: its functions, device type, navigator, parameters, the user's input (page, field, value) and the values it must hand back.</summary>
		private class SetupCase
		{
			public string Functions, DeviceTypeId;
			public Func<DtmMethodArgument, string, AssiNavigator> Navigator;
			public string[] Parameters, Pages;
			public string[][] Input;
			public Dictionary<string, string> Expected;
		}

		private static SetupCase setupCase(string name)
		{
			switch (name)
			{
				case "Bar80":
					return new SetupCase { Functions = "P3Bar", DeviceTypeId = "40081", Navigator = (arg, type) => new SetupAssiNavigatorBar80(arg, type),
						Parameters = new[] { "AdjustmentDataZeroSpan_SpanPhysicalValue", "AdjustmentDataZeroSpan_ZeroPhysicalValue",
				"AdjustmentData_MaxPercentValue", "AdjustmentData_MaxPhysicalValue", "AdjustmentData_MinPercentValue", "AdjustmentData_MinPhysicalValue",
				"AnalogChannel1_AdjustmentConfig_MaxRange", "AnalogChannel1_AdjustmentConfig_MinRange", "AnalogChannel2_AdjustmentConfig_MaxRange",
				"AnalogChannel2_AdjustmentConfig_MinRange", "AnalogChannel2_CurrentOutputData_ErrorCurrentType", "AnalogChannel2_CurrentOutputData_MaxCurrent",
				"AnalogChannel2_CurrentOutputData_MinCurrent", "ApplicationConfigPressure_ActiveApplication=DeviceApplicationList", "BackupSource:Ascii",
				"ConfigDensityMeasuring_DistanceBetweenSensors", "ConfigInterfaceMeasuring_DensityLowerMedium", "ConfigInterfaceMeasuring_DensityUpperMedium",
				"ConfigInterfaceMeasuring_DistanceBetweenSensors", "ConfigLevelMeasuring_DensityConfigValue", "DeviceConfig_AdditionalElectronicsType",
				"DeviceDetailsColA:Ascii", "DeviceDetailsColB:Ascii", "DeviceName:Ascii", "DeviceTag:Ascii", "DeviceUnits_DensityUnit=DensityUnitList",
				"DeviceUnits_PhysicalValueUnit=PhysicalUnitList", "DeviceUnits_PressureUnit=PhysicalUnitList", "ExportTime:Ascii", "FirmwareVersion",
				"HartDynamicVariableChannel_DeviceVariableCodeForPV", "HartDynamicVariableChannel_DeviceVariableCodeForQV",
				"HartDynamicVariableChannel_DeviceVariableCodeForSV=DeviceVariableCodeListSV", "HartDynamicVariableChannel_DeviceVariableCodeForTV", "LoopCurrentMode",
				"MainCurrentOutput_Configuration_ErrorCurrentType=ErrorCurrentTypeList", "MainCurrentOutput_Configuration_GradientType", "MainCurrentOutput_Configuration_MaxCurrent",
				"MainCurrentOutput_Configuration_MinCurrent", "OffsetCustomerInPressureUnit_Value", "OffsetCustomer_Value", "OffsetStaticPressure_Value",
				"PA_FB1_Channel_Channel", "PA_FB1_OutScale_HiScale", "PA_FB1_OutScale_LoScale", "PA_FB1_OutScale_UnitCode", "PA_FB1_PVScale_HiScale",
				"PA_FB1_PVScale_LoScale", "PA_PB_DeviceAddressWritability_Data", "PA_PB_DeviceAddress_Data", "SensorSystemConfig_IsSlaveActive",
				"SensorSystemElectronicDifEnabled_Enable", "SensorSystemInfoMaster_MeasuringPrinciple", "SensorSystemTopology_IsBarometerConnected",
				"Serialnumber:Ascii", "UserDefinedUnitPressure_BaseFactor", "UserDefinedUnitPressure_BaseUnit=PhysicalUnitList", "UserDefinedUnitPressure_UnitName:Ascii",
				"SubDeviceType:Ascii", "UserDefinedUnitFlow_UnitName:Ascii", "DeviceUnit", "Pin", "SensorSystemInfoMaster_Type", "SensorSystemInfoSlave_Type" },
						Pages = new[] { "DeviceDataPageBar80", "ApplicationPageBar80", "SensorMountingCorrectionBar80", "AdjustmentPageBar80", "AdditionalPageBar80" },
						Input = new[] { new[] { "DeviceDataPageBar80", "sgTextBoxTAG", "Tank 7" }, new[] { "AdjustmentPageBar80", "sgTextBoxLevelCorMin", "0.5" },
							new[] { "AdjustmentPageBar80", "sgTextBoxLevelCorMax", "4.5" } },
						Expected = new Dictionary<string, string> { { "DeviceTag", "Tank 7" }, { "AdjustmentData_MinPhysicalValue", "0.5" }, { "AdjustmentData_MaxPhysicalValue", "4.5" } } };
				case "Fmcw":
					return new SetupCase { Functions = "P3FMCW", DeviceTypeId = "10169", Navigator = (arg, type) => new SetupAssiNavigatorFmcw(arg, type),
						Parameters = new[] {
					"AnalogChannel1_AdjustmentConfig_MaxRange", "AnalogChannel1_AdjustmentConfig_MinRange", "ApplicationLocked",
					"Application_ApplicationTypeLiquids=ApplicationTypeLiquids", "Application_ApplicationTypeSolids=ApplicationTypeSolids",
					"Application_MediumLiquids=MediumLiquids", "Application_MediumSolids=MediumSolids", "Application_VesselBottomLiquids=VesselBottomLiquids",
					"Application_VesselBottomSolids=VesselBottomSolids", "Application_VesselHeight_MeasureEnd", "Application_VesselTopLiquids=VesselTopLiquids",
					"BackupSource:Ascii", "DeviceDetailsColA:Ascii", "DeviceDetailsColB:Ascii", "DeviceName:Ascii", "DeviceTag:Ascii", "DeviceVariableCodeForPV",
					"ExportTime:Ascii", "HartDynamicVariableChannel_DeviceVariableCodeForPV", "Level_AdjustmentData_MaxPercentValue",
					"Level_AdjustmentData_MaxPhysicalValue", "Level_AdjustmentData_MinPercentValue", "Level_AdjustmentData_MinPhysicalValue",
					"MainCurrentOutput_Configuration_ErrorCurrentType=ErrorCurrentTypeList", "MainCurrentOutput_Configuration_GradientType",
					"PA_FB1_Channel_Channel=ChannelList", "PA_FB1_OutScale_HiScale", "PA_FB1_OutScale_LoScale", "PA_FB1_OutScale_UnitCode=PaOutscaleUnitList",
					"PA_FB1_PVScale_HiScale", "PA_FB1_PVScale_LoScale", "PA_PB_DeviceAddressWritability_Data", "PA_PB_DeviceAddress_Data", "Serialnumber:Ascii",
					"SubDeviceType:Ascii", "FirmwareVersion", "DeviceUnit", "Pin", "Application_MediumType" },
						Pages = new[] { "DeviceDataPageFmcw", "ApplicationPageFmcw", "AdjustmentPageFmcw", "AdditionalPageFmcw" },
						Input = new[] { new[] { "DeviceDataPageFmcw", "sgTextBoxTAG", "Silo 3" }, new[] { "AdjustmentPageFmcw", "sgTextBoxLevelCorMin", "12" } },
						Expected = new Dictionary<string, string> { { "DeviceTag", "Silo 3" }, { "Level_AdjustmentData_MinPhysicalValue", "12" } } };
				case "Dis82":
					return new SetupCase { Functions = "Dis", DeviceTypeId = "160600", Navigator = (arg, type) => new SetupAssiNavigatorDis82(arg, type),
						Parameters = new[] { "BacklightSel=BacklightList", "BackupSource:Ascii", "DeviceDetailsColA:Ascii", "DeviceDetailsColB:Ascii", "DeviceName:Ascii",
							"DeviceTag:Ascii", "DisplayedValue1Sel=DisplayValueList", "DisplayedValue2Sel=DisplayValueList", "DisplayedValue3Sel=DisplayValueList",
							"DisplayedValue4Sel=DisplayValueList", "ExportTime:Ascii", "HartCommunication", "HartMasterModeSel=HartMasterModeList",
							"MenuLanguageSel=DisplayLanguage", "PlicscomPageIdSel=DisplayView", "ScalingFormatSel", "ScalingMax", "ScalingMin",
							"ScalingPreselection=ScalingPreselectionList", "ScalingUnitSel=ScalingUnitList", "SensorAddressSel=HartAddressList", "Serialnumber:Ascii",
							"UserDefinedUnit:Ascii", "SubDeviceType:Ascii", "FirmwareVersion" },
						Pages = new[] { "DeviceDataPageDis82", "DisplayPageDis82", "AdditionalPageDis82" },
						Input = new[] { new[] { "DeviceDataPageDis82", "sgTextBoxTAG", "Display 1" } },
						Expected = new Dictionary<string, string> { { "DeviceTag", "Display 1" } } };
				case "Radar":
					return new SetupCase { Functions = "P3", DeviceTypeId = "10062", Navigator = (arg, type) => new SetupAssiNavigator(arg, type),
						Parameters = new[] {
					"AnalogChannel1_AdjustmentConfig_MaxRange", "AnalogChannel1_AdjustmentConfig_MinRange", "AnalogChannel2_AdjustmentConfig_MaxRange",
					"AnalogChannel2_AdjustmentConfig_MinRange", "ApplicationLocked", "ApplicationTypeLiquids=ApplicationTypeLiquids",
					"ApplicationTypeSolids=ApplicationTypeSolids", "CommonAdjustment_CommonAdjustment", "DeviceConfig_AdditionalElectronicsType",
					"DeviceName:Ascii", "DeviceTag:Ascii", "DeviceUnit", "DeviceVariableCodeForPV", "DeviceVariableCodeForSV",
					"ERCharacteristics=ERCharacteristicsList", "ERDistanceValue", "ERValue", "EndOfProbeErConfig_Er", "FirmwareVersion",
					"Interface_AdjustmentData_MaxPercentValue", "Interface_AdjustmentData_MaxPhysicalValue", "Interface_AdjustmentData_MinPercentValue",
					"Interface_AdjustmentData_MinPhysicalValue", "Level_AdjustmentData_MaxPercentValue", "Level_AdjustmentData_MaxPhysicalValue",
					"Level_AdjustmentData_MinPercentValue", "Level_AdjustmentData_MinPhysicalValue", "Level_PhysicalDistanceAndHeightValues_Status1",
					"Level_PhysicalDistanceAndHeightValues_Value1", "LinarizationCurve_SensorZeroToVesselTopDistance", "LinarizationCurve_VesselHeight",
					"LinearisationTypeSel=Linearisierung", "MainCurrentOutput_Configuration_ErrorCurrentType=ErrorCurrentTypeList",
					"MainCurrentOutput_Configuration_GradientType", "MediumLiquids=MediumLiquids", "MediumSolids=MediumSolids", "MediumType=MediumType",
					"Modbus_DeviceVariableCodeForPV", "Modbus_DeviceVariableCodeForSV", "OverlappedGasPhase=YesNoList", "PA_FB1_Channel_Data",
					"PA_FB1_PVscale_HiScale", "PA_FB1_PVscale_LoScale", "PA_FB2_Channel_Data", "PA_FB2_PVscale_HiScale", "PA_FB2_PVscale_LoScale",
					"PA_FB3_Channel_Data", "PA_PB_DeviceAddressWritability_Data", "PA_PB_DeviceAddress_Data", "PipeDiameter", "ProbeFlex_Length",
					"ProfileStatus_Length", "ProfileStatus_Mode", "Serialnumber:Ascii", "SubDeviceType:Ascii", "MbModeSel", "MbSourceBlock", "ProbeFlex_Type", "ServiceFlag", "ApplicationTypeSel", "ApprovalSil", "ApprovalWhg", "ProbetypePulsRadar", "VesselLiquidSel", "VesselSolidSel" },
						Pages = new[] { "DeviceDataPage", "ApplicationPage", "AdjustmentInterfacePage", "FalseSignalPage", "LinearisationPage" },
						Input = new[] { new[] { "DeviceDataPage", "sgTextBoxTAG", "Basin 2" }, new[] { "AdjustmentInterfacePage", "sgTextBoxLevelCorMax", "1.25" } },
						Expected = new Dictionary<string, string> { { "DeviceTag", "Basin 2" }, { "Level_AdjustmentData_MaxPhysicalValue", "1.25" } } };
			}
			return null;
		}

		/// <summary>012, 019, 054, 041: the quick setup assistants step through their pages and hand back the values entered.</summary>
		[Theory]
		[InlineData("Bar80")]
		[InlineData("Fmcw")]
		[InlineData("Dis82")]
		[InlineData("Radar")]
		public void SetupAssistantWritesItsValues(string assistant)
		{
			SetupCase setup = setupCase(assistant);
			DtmContext ctx = TestDtm.Context(setup.Functions, setup.DeviceTypeId);
			InstanceVariables data;
			Parameters parList = definitions(ctx, out data, setup.Parameters);
			data.GetVariable("SubDeviceType").ValueStr = ctx.DeviceTypeId;
			List<string> steps = new List<string>();

			InstanceVariables result = runAssistant(new NavigatorHost(setup.Navigator), ctx, parList, data, "StartSetupAssistent", (page, step) =>
			{
				foreach (string[] input in setup.Input)
					if (input[0] == step)
						setText(page, input[1], input[2]);
			}, null, steps);

			Assert.Equal(setup.Pages, steps);
			foreach (KeyValuePair<string, string> expected in setup.Expected)
				Assert.Equal(expected.Value, result.GetVariable(expected.Key).ValueStr);
		}

		/// <summary>
		/// 054: online, the device refuses the write of the display page of the Dis82 quick setup: the page reports it
		/// and the user writes again with forward; the second write goes through and the assistant goes on to its last page.
		/// </summary>
		[Fact]
		public void Dis82SetupAssistantWritesAgainAfterAFailedWrite()
		{
			SetupCase setup = setupCase("Dis82");
			DtmContext ctx = TestDtm.Context(setup.Functions, setup.DeviceTypeId);
			ctx.DtmState = ZALVAREN.EddDtmSuite.Runtime.FdtInterface.FdtTypes.FdtStates.online;
			InstanceVariables data;
			Parameters parList = definitions(ctx, out data, setup.Parameters);
			data.GetVariable("SubDeviceType").ValueStr = ctx.DeviceTypeId;
			List<string> steps = new List<string>();
			int writes = 0;
			NavigatorHost screen = new NavigatorHost(setup.Navigator);

			runAssistant(screen, ctx, parList, data, "StartSetupAssistent", (page, step) =>
			{
				if (step == "DisplayPageDis82")
					((ComboBox)find(find(page, c => c.Name == "sgDropdownListLight"), c => c is ComboBox)).SelectedIndex = 1; // backlight on
			}, (action, xml) =>
			{
				// the DTM reads the device's data and writes the changes; the device refuses the first write
				if (action != "UploadNonSync" && action != "Download")
					return "";
				CommServiceResult done = action == "UploadNonSync"
					? new CommServiceResult { JobType = CommJob.JobTypes.uploadGuiNonSync.ToString(), Success = 1 }
					: new CommServiceResult { JobType = CommJob.JobTypes.downloadGui.ToString(), Success = ++writes == 1 ? 0 : 1 };
				screen.BeginInvoke((Action)(() => screen.CallbackMessage("", done)));
				return "1";
			}, steps);

			Assert.Equal(new[] { "DeviceDataPageDis82", "DisplayPageDis82", "DisplayPageDis82", "AdditionalPageDis82" }, steps);
			Assert.Equal(2, writes);
		}

		/// <summary>054: the backup on the last page of the Dis82 quick setup fails to read the device: the page reports it and lets the user end the assistant.</summary>
		[Fact]
		public void Dis82SetupAssistantEndsAfterAFailedBackup()
		{
			SetupCase setup = setupCase("Dis82");
			DtmContext ctx = TestDtm.Context(setup.Functions, setup.DeviceTypeId);
			ctx.PrivateDialogEnabled = true;
			InstanceVariables data;
			Parameters parList = definitions(ctx, out data, setup.Parameters);
			data.GetVariable("SubDeviceType").ValueStr = ctx.DeviceTypeId;
			List<string> steps = new List<string>();
			NavigatorHost screen = new NavigatorHost(setup.Navigator);

			runAssistant(screen, ctx, parList, data, "StartSetupAssistent", (page, step) =>
			{
				if (step == "AdditionalPageDis82")
					((Button)find(find(page, c => c.Name == "sgButtonParam"), c => c is Button)).PerformClick();
			}, (action, xml) =>
			{
				// the DTM's reading of the device for the backup fails
				CommServiceResult failed = new CommServiceResult { JobType = CommJob.JobTypes.uploadGui.ToString(), Success = 0 };
				if (action == "Upload")
					screen.BeginInvoke((Action)(() => screen.CallbackMessage("", failed)));
				return "1";
			}, steps);

			Assert.Equal(setup.Pages, steps);
		}

		/// <summary>
		/// Runs the P3 lock assistant on an open device whose PIN is 4711, the user typing the PINs one after the other on
		/// the PIN page; gives the pages shown, the lock job results and the device's lock state after each job.
		/// </summary>
		private static List<string> lockDevice(string[] pins, List<CsrLocking> results, List<int> deviceStates)
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.77"), 0) { UserPin = 4711 })
			{
				DtmContext ctx = TestDtm.Context("P3Bar", "40081");
				ctx.Plattform = "P3";
				ctx.OnlineInfo.LockState = DtmContext.DeviceLockStates.parameterizationNotSIL;
				InstanceVariables data = variables("Serialnumber");
				NetCommWrapper server = commServer(ctx, data, device);
				TextProvider dictionary = TestDtm.Texts();
				AssistentSensorControl screen = new AssistentSensorControl();
				List<string> steps = new List<string>();

				runAssistant(screen, ctx, new Parameters(), data, "StartLockP3Assistent", (page, step) =>
				{
					if (step == "LockUnlockPinP3")
						setText(page, "sgTextBoxPin", pins[Math.Min(results.Count, pins.Length - 1)]);
				}, (action, xml) =>
				{
					// the DTM runs the lock job on the device and hands its result to the screen
					JobRequestData request = new JobRequestData { JobType = CommJob.JobTypes.lockingP3, SpecificData = xml };
					CommServiceResult result = runJob(new CommJobLockingP3(request, server, ctx, data, new Parameters(), new Transactions(), dictionary));
					results.Add(result.SpecificData as CsrLocking);
					deviceStates.Add(device.LockState);
					screen.BeginInvoke((Action)(() => screen.CallbackMessage("", result)));
					return "1";
				}, steps);
				return steps;
			}
		}

		/// <summary>035: the lock assistant of a P3 device locks it for verification through the device with the PIN entered.</summary>
		[Fact]
		public void LockAssistantLocksTheDevice()
		{
			List<CsrLocking> results = new List<CsrLocking>();
			List<int> deviceStates = new List<int>();

			Assert.Equal(new[] { "LockUnlockPinP3" }, lockDevice(new[] { "4711" }, results, deviceStates));

			Assert.Equal(new[] { 3 }, deviceStates); // locked for verification
			Assert.True(results[0].Success);
			Assert.Equal(DtmContext.DeviceLockStates.verifySIL, results[0].State);
		}

		/// <summary>A wrong PIN is refused by the device: the lock job reports it, the device stays open and the assistant stays on the PIN page.</summary>
		[Fact]
		public void LockAssistantStaysOnThePinPageWhenTheDeviceRefusesThePin()
		{
			List<CsrLocking> results = new List<CsrLocking>();
			List<int> deviceStates = new List<int>();

			Assert.Equal(new[] { "LockUnlockPinP3", "LockUnlockPinP3" }, lockDevice(new[] { "1234", "4711" }, results, deviceStates));

			Assert.False(results[0].Success);
			Assert.Equal(DtmContext.DeviceLockStates.parameterizationNotSIL, results[0].State);
			Assert.Equal(new[] { 0, 3 }, deviceStates);
		}

		/// <summary>A lock job that is released before it has locked the device reports no success, and the device stays open.</summary>
		[Fact]
		public void LockJobReleasedBeforeItEndsReportsNoSuccess()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.93"), 0) { UserPin = 4711 })
			{
				DtmContext ctx = TestDtm.Context("P3Bar", "40081");
				ctx.Plattform = "P3";
				InstanceVariables data = variables("Serialnumber");
				JobRequestData request = new JobRequestData { JobType = CommJob.JobTypes.lockingP3, SpecificData = "<req action=\"5\" pin=\"4711\"/>" };
				CommJobLockingP3 job = new CommJobLockingP3(request, commServer(ctx, data, device), ctx, data, new Parameters(), new Transactions(), TestDtm.Texts());
				job.PrepareToRelease();

				CommServiceResult result = runJob(job);

				Assert.Equal(0, result.Success);
				Assert.Equal(0, device.LockState);
			}
		}

		/// <summary>
		/// A new PIN downloaded with the protection switched on (mode 1) ends as failed when the lock that follows fails (the
		/// device holds no wait time to the next unlock), though the device took the mode and the PIN's hash.
		/// </summary>
		[Fact]
		public void PinDownloadEndsAsFailedWhenTheDeviceIsNotLockedAfterIt()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.95"), 0))
			{
				device.SetParameter(new byte[] { 252, 2, 19 }, new byte[32]); // salt, VVO3 531
				device.SetParameter(new byte[] { 252, 1, 245 }, new byte[] { (byte)'1' }); // active mode, VVO3 501
				DtmContext ctx = TestDtm.Context("P3Bar", "40081");
				InstanceVariables data = variables("AccessProtection_ActiveMode_Mode");
				// name, VVO3 index, type and length of the device's access protection records
				string[] records = { "SetMode:530:UBYTE:0", "Salt:531:BYTEARRAY:32", "SetHashTemp1:532:BYTEARRAY:16", "SetHashTemp2:533:BYTEARRAY:16", "ActiveMode:501:UBYTE:0", "WaitTime:534:ULONG:0" };
				Transactions transactions = (Transactions)new System.Xml.Serialization.XmlSerializer(typeof(Transactions)).Deserialize(new StringReader("<Transactions><Items>" +
					string.Concat(records.Select(r => r.Split(':')).Select(r => string.Format("<VvoG3Transaction Name=\"AccessProtection_{0}\" Protocol=\"vvo3\" IsCommand=\"false\" Index=\"{1}\"><Content>" +
						"<TransactionContent ParameterName=\"AccessProtection_{0}\" DataType=\"{2}\" ArrayLength=\"{3}\" /></Content></VvoG3Transaction>", r))) + "</Items></Transactions>"));
				JobRequestData request = new JobRequestData { JobType = CommJob.JobTypes.authorizationP3V2, SpecificData = "<req mode=\"downloadPin\" newPinPw=\"4711\" newPinMode=\"1\"/>" };

				CommServiceResult result = runJob(new CommJobAuthorizationP3V2(request, commServer(ctx, data, device), ctx, data, new Parameters(), transactions, TestDtm.Texts()));

				Assert.NotNull(device.GetParameter(new byte[] { 252, 2, 20 }));
				Assert.Equal(0, result.Success);
			}
		}

		/// <summary>
		/// The context of a ProTrac; its DTM folder holds the device description's pages the ProTrac assistants look up
		/// (given as "Name:Parameter" of their one text field, or "Name" of a special page), beside the DTM's own data.
		/// </summary>
		private static DtmContext proTrac(params string[] pages)
		{
			DtmContext ctx = TestDtm.Context("protrac", "71180");
			ctx.DtmPath = Path.Combine(Path.GetTempPath(), "protrac-dtm");
			Directory.CreateDirectory(Path.Combine(ctx.DtmPath, "xml"));
			File.WriteAllText(Path.Combine(ctx.DtmPath, "xml", "Pages_71180.xml"), "<Pages><Items>" + string.Concat(pages.Select(p => p.Split(':')).Select(p => p.Length == 1 ? string.Format("<Page Name=\"{0}\" />", p[0]) :
				string.Format("<Page Name=\"{0}\" GenericPage=\"true\"><PageElements><PageElement ID=\"{1}\" Type=\"TextBox\" LabelId=\"2224\" /></PageElements></Page>", p[0], p[1]))) + "</Items></Pages>");
			return ctx;
		}

		/// <summary>009: the summation input assistant of a ProTrac takes the sensors the user checks in the list of its slaves as its summation inputs.</summary>
		[Fact]
		public void ProTracInputAssistantTakesTheCheckedSensorsAsInputs()
		{
			InstanceVariables data = variables("ApprovalSil", "ApplicationTypeSel", "OptSummation", "OptXRay", "OptVaporcomp", "OptAutostandardize",
				"InpAutostandardizeDig", "OptNormCompensation", "InpSummationAddr[4]");
			data.GetVariable("ApplicationTypeSel").ValueInt = 1; // summation
			data.Variables.Add(new InstanceVariable("SubDeviceType", InstanceVariables.InstanceDataTypes.Ascii) { ValueStr = "71180" });
			DtmContext ctx = proTrac();
			string children = "<Sensors><offline><Sensor address=\"2\" tag=\"Belt A\" name=\"Sensor\" snr=\"11\"/>"
				+ "<Sensor address=\"5\" tag=\"Belt B\" name=\"Sensor\" snr=\"12\"/><Sensor address=\"7\" tag=\"Belt C\" name=\"Sensor\" snr=\"13\"/></offline></Sensors>";

			InstanceVariables result = runAssistant(new AssistentProtracControl(), ctx, new Parameters(), data, "StartProtracInputAssistentSumm", (page, step) =>
			{
				ListView sensors = (ListView)find(page, c => c is ListView);
				Assert.Equal(new[] { "2", "5", "7" }, sensors.Items.Cast<ListViewItem>().Select(i => i.Text));
				sensors.Items[0].Checked = true;
				sensors.Items[2].Checked = true;
			}, (action, xml) => action == "GetChildList" ? children : "");

			Assert.Equal(2, result.GetVariable("OptSummation").ValueInt);
			Assert.Equal(2.0, item(result, "InpSummationAddr", 0), 3);
			Assert.Equal(7.0, item(result, "InpSummationAddr", 1), 3);
		}

		/// <summary>009: the setup assistant of a ProTrac steps from the application through the source, adjustment and output pages to its end and hands back the values entered.</summary>
		[Fact]
		public void ProTracSetupAssistantWritesTheApplicationAndItsValues()
		{
			DtmContext ctx = proTrac("SourceType", "Adjustment:LevelAdjustOutMax", "AdjLinearization", "Integ:DampingFilterType", "Stromausgang:CurrentOutputActive",
				"Relay:RelayPvMax");
			InstanceVariables data;
			Parameters parList = definitions(ctx, out data, "ApplicationTypeSel", "ApprovalSil", "MgcAddress", "SubDeviceType:Ascii", "DeviceUnit", "LevelAdjustUnit",
				"DensityAdjustUnit", "WeighAdjustUnit", "OptTempcomp", "OptSummation", "OptXRay", "OptVaporcomp", "OptAutostandardize", "InpXRayDig",
				"InpAutostandardizeDig", "OptNormCompensation", "OptAutoNullrate", "OptMoistcomp", "OptXRaySuppression", "InpFlow", "InpMoist",
				"LevelAdjustOutMax", "DampingFilterType", "CurrentOutputActive", "RelayPvMax", "SourceTypeSel", "DecayCompensationDate:Ascii", "BackgroundRadiation");
			foreach (string list in new[] { "InpXRayAddr", "InpVaporcompAddr", "InpAutostandardizeAddr", "InpSummationAddr", "InpNormCompAddr" })
				data.Variables.Add(new InstanceVariableArray(list, InstanceVariables.InstanceDataTypes.Int, 4));
			data.GetVariable("SubDeviceType").ValueStr = ctx.DeviceTypeId;
			data.GetVariable("ApplicationTypeSel").ValueInt = (int)ProTracFunctions.Applications.level;
			List<string> steps = new List<string>();
			NavigatorHost screen = new NavigatorHost((arg, type) => new SetupAssistentNavigatorProTrac(arg, type));

			InstanceVariables result = runAssistant(screen, ctx, parList, data, "StartSetupAssistent", (page, step) =>
			{
				if (step == "AssApplicationSel")
					Assert.Equal((int)ProTracFunctions.Applications.level, ((ZALVAREN.EddDtmSuite.sgControls.sgDropdownList)find(page, c => c.Name == "sgAppl")).CurrentValueId);
				if (step == "AssBackgroundRadiationPage")
					((Button)find(find(page, c => c.Name == "sgButtonModify"), c => c is Button)).PerformClick(); // reads the radiation now
				Control field = find(page, c => "LevelAdjustOutMax".Equals(c.Tag));
				if (field != null)
					find(field, c => c is TextBox).Text = "3.5";
			}, (action, xml) =>
			{
				// the DTM answers the reading with the counts collected and the download of the radiation with its end
				CommServiceResult done = action == "GetCounts"
					? new CommServiceResult { JobType = CommJob.JobTypes.dataCollect.ToString(), Success = 1, SpecificData = "<DataCollect PageName=\"BackgroundRadiation\" CollectedCounts=\"42\"/>" }
					: new CommServiceResult { JobType = CommJob.JobTypes.downloadGui.ToString(), Success = 1 };
				if (action == "GetCounts" || action == "Download")
					screen.BeginInvoke((Action)(() => screen.CallbackMessage("", done)));
				return "1";
			}, steps, DtmMethodsBase.LoadPagesDefinition(ctx));

			// application, inputs, source, background radiation, adjustment, linearization, damping, current output, relay
			Assert.Equal(new[] { "AssApplicationSel", "AssInputOptions", "SourceType", "AssBackgroundRadiationPage", "genericPage", "AdjLinearizationPage",
				"genericPage", "genericPage", "genericPage", "SetupAssFinal" }, steps);
			Assert.Equal(42.0, result.GetVariable("BackgroundRadiation").ValueDbl, 3);
			Assert.Equal(3.5, result.GetVariable("LevelAdjustOutMax").ValueDbl, 3);
		}

		/// <summary>055: the lock assistant of an open ProTrac makes the PIN entered the device's PIN and locks the device with it, through the device.</summary>
		[Fact]
		public void ProTracLockAssistantLocksTheDeviceWithTheNewPin()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.78"), 0) { UserPin = 1, ProTracLockState = 2 })
			{
				DtmContext ctx = proTrac();
				ctx.OnlineInfo.LockState = DtmContext.DeviceLockStates.parameterizationNotSIL;
				InstanceVariables data = variables("ApprovalSil");
				data.Variables.Add(new InstanceVariable("Serialnumber", InstanceVariables.InstanceDataTypes.Ascii) { ValueStr = "43215678" });
				NetCommWrapper server = commServer(ctx, data, device);
				AssistentSensorControl screen = new AssistentSensorControl();
				List<string> steps = new List<string>();
				List<CsrLocking> results = new List<CsrLocking>();

				runAssistant(screen, ctx, new Parameters(), data, "StartLockAssistent", (page, step) => setText(page, "sgPin", "1234"), (action, xml) =>
				{
					// the DTM runs the lock job on the device and hands its result to the screen
					JobRequestData request = new JobRequestData { JobType = CommJob.JobTypes.lockingProTrac, SpecificData = xml };
					CommServiceResult result = runJob(new CommJobLockingProTrac(request, server, ctx, data, new Parameters(), new Transactions(), TestDtm.Texts()));
					results.Add((CsrLocking)result.SpecificData);
					screen.BeginInvoke((Action)(() => screen.CallbackMessage("", result)));
					return "1";
				}, steps);

				Assert.Equal(new[] { "LockUnlockPinProTrac" }, steps);
				Assert.Equal(1, device.ProTracLockState); // locked
				Assert.Equal(1234, device.UserPin);
				Assert.True(results.Single().Success);
				Assert.Equal(DtmContext.DeviceLockStates.lockedNotSIL, results[0].State);
			}
		}

		/// <summary>
		/// 055: the unlock assistant of a locked ProTrac unlocks it with its PIN on the PIN page, its last page, through the device.
		/// </summary>
		[Fact]
		public void ProTracUnlockAssistantUnlocksTheLockedDevice()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.0.81"), 0) { UserPin = 1234, ProTracLockState = 1 })
			{
				DtmContext ctx = proTrac();
				ctx.OnlineInfo.LockState = DtmContext.DeviceLockStates.lockedNotSIL;
				InstanceVariables data = variables("ApprovalSil");
				data.Variables.Add(new InstanceVariable("Serialnumber", InstanceVariables.InstanceDataTypes.Ascii) { ValueStr = "43215678" });
				NetCommWrapper server = commServer(ctx, data, device);
				AssistentSensorControl screen = new AssistentSensorControl();
				List<string> steps = new List<string>();
				List<int> deviceStates = new List<int>();

				runAssistant(screen, ctx, new Parameters(), data, "StartUnlockAssistent", (page, step) =>
				{
					if (step == "LockUnlockPinProTrac")
						setText(page, "sgPin", "1234");
				}, (action, xml) =>
				{
					JobRequestData request = new JobRequestData { JobType = CommJob.JobTypes.lockingProTrac, SpecificData = xml };
					CommServiceResult result = runJob(new CommJobLockingProTrac(request, server, ctx, data, new Parameters(), new Transactions(), TestDtm.Texts()));
					deviceStates.Add(device.ProTracLockState);
					screen.BeginInvoke((Action)(() => screen.CallbackMessage("", result)));
					return "1";
				}, steps);

				Assert.Equal(new[] { "LockUnlockPinProTrac" }, steps);
				Assert.Equal(new[] { 2 }, deviceStates); // open
			}
		}

		/// <summary>
		/// 055: a ProTrac whose lock state stays unsettled (4) while the verification waits for it: the lock job ends when
		/// its 60 seconds are over and reports no success.
		/// </summary>
		[Fact]
		public void ProTracVerificationEndsWhenTheLockStateDoesNotSettle()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.65.2"), 0) { ProTracLockState = 4 })
			{
				DtmContext ctx = proTrac();
				ctx.OnlineInfo.LockState = DtmContext.DeviceLockStates.verifySIL;
				InstanceVariables data = variables("ApprovalSil");
				JobRequestData request = new JobRequestData { JobType = CommJob.JobTypes.lockingProTrac, SpecificData = "<req action=\"7\" pin=\"1234\"/>" };

				CommServiceResult result = runJob(new CommJobLockingProTrac(request, commServer(ctx, data, device), ctx, data, new Parameters(), new Transactions(), TestDtm.Texts()), 90);

				Assert.Equal(0, result.Success);
				Assert.Equal(4, device.ProTracLockState);
			}
		}

		/// <summary>
		/// The lock job of a Dis82 whose PIN the device takes but whose lock it does not confirm (its lock state reads open, or
		/// its read fails until the job's 60 seconds are over) reports no success.
		/// </summary>
		[Theory]
		[InlineData("0")]
		[InlineData(null)]
		public void Dis82LockJobReportsNoSuccessWhenTheDeviceDoesNotConfirmTheLock(string lockState)
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.65.1"), 0))
			{
				if (lockState != null)
					device.SetParameter(new byte[] { 0x10, 0x02, 0x89, 0, 0 }, System.Text.Encoding.ASCII.GetBytes(lockState));
				DtmContext ctx = TestDtm.Context("plics", "11061");
				ctx.OnlineInfo.LockState = DtmContext.DeviceLockStates.parameterizationNotSIL;
				InstanceVariables data = variables("Serialnumber");
				JobRequestData request = new JobRequestData { JobType = CommJob.JobTypes.lockingDis82, SpecificData = "<req action=\"9\" pin=\"4711\"/>" };

				CommServiceResult result = runJob(new CommJobLockingDis82(request, commServer(ctx, data, device), ctx, data, new Parameters(), new Transactions(), TestDtm.Texts()), 90);

				Assert.Equal(0, result.Success);
				Assert.False(((CsrLocking)result.SpecificData).Success);
			}
		}

		/// <summary>
		/// 033: the hardware exchange of the example device (plics radar, P2) reads the new electronics, takes the file the
		/// hardware exchange wrote from the old one and writes its values to the new electronics, through the device.
		/// </summary>
		[Fact]
		public void HardwareExchangeRestoresTheDataOfAServiceFile()
		{
			using (FieldDevice oldDevice = new FieldDevice(IPAddress.Parse("127.0.0.79"), 0))
			using (FieldDevice newDevice = new FieldDevice(IPAddress.Parse("127.0.0.80"), 0))
			{
				Func<string, byte[]> text = v => System.Text.Encoding.ASCII.GetBytes(v);
				byte[] tag = { 0x10, 0x02, 3, 0 }, adjustment = { 0x10, 0x02, 20, 0 };
				plicsDevice(oldDevice);
				oldDevice.SetParameter(tag, text("Tank 1"));
				oldDevice.SetParameter(adjustment, text("1.5"));
				plicsDevice(newDevice);
				newDevice.SetParameter(tag, text("Sensor"));
				newDevice.SetParameter(adjustment, text("0"));
				DtmContext ctx = TestDtm.Context("plics", "11061");
				ctx.DtmState = ZALVAREN.EddDtmSuite.Runtime.FdtInterface.FdtTypes.FdtStates.online;
				ctx.PrivateDialogEnabled = true;
				Parameters parList = VariableHandling.LoadParameterData(ctx.DeviceTypeId, ctx);
				InstanceVariables data = null;
				VariableHandling.LoadDevData(parList, true, ctx, ref data, TestDtm.Texts());
				Func<FieldDevice, string, CommServiceResult> hwExchange = (device, xml) => runJob(new CommJobHwExchangeP2(
					new JobRequestData { JobType = CommJob.JobTypes.hardwareExchangeP2, SpecificData = xml }, commServer(ctx, data, device), data, parList, new Transactions(), ctx, TestDtm.Texts()));
				// the service file of the old electronics, as the hardware exchange reads it
				string file = Path.Combine(Path.GetTempPath(), "hwex-service.xml");
				File.WriteAllText(file, ((CsrHwExchange)hwExchange(oldDevice, "read").SpecificData).XmlRead);
				AssistentSensorControl screen = new AssistentSensorControl();
				List<string> steps = new List<string>();

				withFileDialog(file, () => runAssistant(screen, ctx, parList, data, "StartHwExchangeAssistent", (page, step) =>
				{
					if (step == "SelectionPage")
						((RadioButton)find(page, c => c.Name == "rbFile")).Checked = true;
					if (step == "FilePage")
						((Button)find(page, c => c.Name == "buttonOpen")).PerformClick();
				}, (action, xml) =>
				{
					// the DTM runs the hardware exchange on the new electronics and hands its result to the screen
					if (action != "HwExchange")
						return "";
					CommServiceResult result = hwExchange(newDevice, xml);
					screen.BeginInvoke((Action)(() => screen.CallbackMessage("", result)));
					return "1";
				}, steps));

				Assert.Equal(new[] { "IntroPage", "SelectionPage", "FilePage", "RestoreDataPage", "NoDownloadPage", "FinalPage" }, steps);
				Assert.Equal("Tank 1", System.Text.Encoding.ASCII.GetString(newDevice.GetParameter(tag)));
				Assert.Equal("1.5", System.Text.Encoding.ASCII.GetString(newDevice.GetParameter(adjustment)));
			}
		}

		/// <summary>
		/// 033: the hardware exchange of the example device whose restore of the DTM's data fails: the restore page takes the
		/// failure, and the user goes on without restoring the data.
		/// </summary>
		[Fact]
		public void HardwareExchangeGoesOnAfterTheRestoreOfTheDataFailed()
		{
			using (FieldDevice device = new FieldDevice(IPAddress.Parse("127.0.57.5"), 0))
			{
				plicsDevice(device);
				DtmContext ctx = TestDtm.Context("plics", "11061");
				ctx.DtmState = ZALVAREN.EddDtmSuite.Runtime.FdtInterface.FdtTypes.FdtStates.online;
				ctx.PrivateDialogEnabled = true;
				Parameters parList = VariableHandling.LoadParameterData(ctx.DeviceTypeId, ctx);
				InstanceVariables data = null;
				VariableHandling.LoadDevData(parList, true, ctx, ref data, TestDtm.Texts());
				// the DTM's data read from the old electronics: the data the restore page offers to write back
				data.GetVariable("DeviceName").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
				data.GetVariable("Serialnumber").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
				Func<string, CommServiceResult> hwExchange = xml => runJob(new CommJobHwExchangeP2(
					new JobRequestData { JobType = CommJob.JobTypes.hardwareExchangeP2, SpecificData = xml }, commServer(ctx, data, device), data, parList, new Transactions(), ctx, TestDtm.Texts()));
				string file = Path.Combine(Path.GetTempPath(), "hwex-restore.xml");
				File.WriteAllText(file, ((CsrHwExchange)hwExchange("read").SpecificData).XmlRead);
				AssistentSensorControl screen = new AssistentSensorControl();
				List<string> steps = new List<string>();

				withFileDialog(file, () => runAssistant(screen, ctx, parList, data, "StartHwExchangeAssistent", (page, step) =>
				{
					if (step == "SelectionPage")
						((RadioButton)find(page, c => c.Name == "rbFile")).Checked = true;
					if (step == "FilePage")
						((Button)find(page, c => c.Name == "buttonOpen")).PerformClick();
					// back on the restore page after the download failed, the user restores nothing
					if (step == "RestoreDataPage" && steps.Count(s => s == step) == 2)
						((RadioButton)find(page, c => c.Name == "rbNone")).Checked = true;
				}, (action, xml) =>
				{
					// the device refuses the download of the DTM's data
					CommServiceResult result = action == "HwExchange" ? hwExchange(xml)
						: action == "Download" ? new CommServiceResult { JobType = CommJob.JobTypes.downloadGui.ToString(), Success = 0 } : null;
					if (result == null)
						return "";
					screen.BeginInvoke((Action)(() => screen.CallbackMessage("", result)));
					return "1";
				}, steps));

				Assert.Equal(new[] { "IntroPage", "SelectionPage", "FilePage", "RestoreDataPage", "RestoreDataPage", "NoDownloadPage", "FinalPage" }, steps);
			}
		}

		#endregion
	}
}
