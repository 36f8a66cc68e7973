using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;

namespace EddDtmSuite.Tests
{
	/// <summary>The assistants of the other device families (a P3 radar, a ProTrac, the controllers of 044): those of the first
	/// region started from MainView on the family's data (tests/data), the others still stepped through with MainView's part
	/// played here; those of the example device run from MainView in AssistantTests.</summary>
	public class FamilyAssistantTests
	{
		/// <summary>The context of a device type (the shipped one by default) as DtmBo sets it at InitNew, with the frame answering messages.</summary>
		private static DtmContext context(string functionNamespace = "plics", string deviceTypeId = "11061")
		{
			DtmContext context = TestDtm.Context(functionNamespace, deviceTypeId);
			context.SpecificFunctionContext.FdtContainer = new Frame();
			return context;
		}

		private static Frame frame(DtmContext ctx)
		{
			return (Frame)ctx.SpecificFunctionContext.FdtContainer;
		}

		private static ProgressInfo progress(CommJob.JobTypes type, string information)
		{
			ProgressInfo info = new ProgressInfo(type, "", 0, true);
			info.AdditionalInformation = information;
			return info;
		}

		/// <summary>The instance data of a new instance of the shipped device with the assistant's variables added (name, value).</summary>
		private static InstanceVariables deviceData(DtmContext ctx, TextProvider dictionary, out Parameters parList, params object[] variables)
		{
			parList = VariableHandling.LoadParameterData("11061", ctx);
			InstanceVariables devData = null;
			VariableHandling.LoadDevData(parList, true, ctx, ref devData, dictionary);
			foreach (InstanceVariable v in deviceDataOf(parList, variables).Variables)
				devData.Variables.Add(v);
			return devData;
		}

		/// <summary>Variables (name, value) with their parameters in the plainest form, as the parameter file declares them.</summary>
		private static InstanceVariables deviceDataOf(Parameters parList, object[] variables)
		{
			InstanceVariables devData = new InstanceVariables();
			for (int i = 0; i < variables.Length; i += 2)
			{
				object value = variables[i + 1] is Array ? ((Array)variables[i + 1]).GetValue(0) : variables[i + 1];
				InstanceVariables.InstanceDataTypes type = value is string ? InstanceVariables.InstanceDataTypes.Ascii
					: value is double ? InstanceVariables.InstanceDataTypes.Real : InstanceVariables.InstanceDataTypes.Int;
				// an array of n values stands for an array variable of n elements
				InstanceVariable v = variables[i + 1] is Array ? new InstanceVariableArray((string)variables[i], type, ((Array)variables[i + 1]).Length)
					: new InstanceVariable((string)variables[i], type);
				if (!(variables[i + 1] is Array))
					v.ValueStr = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
				devData.Variables.Add(v);
				if (parList.Items.GetItemByName(v.ID) != null)
					continue;
				Parameter definition = new Parameter();
				definition.Name = v.ID;
				definition.DtmDataType = v.DataType;
				definition.Valid = true;
				parList.Items.Add(definition);
			}
			return devData;
		}

		/// <summary>An assistant shown in a form the way MainView shows it in its page panel, with MainView's part of the events.</summary>
		private class Run : IDisposable, IHostInterface
		{
			public readonly Form Form = new Form();
			public readonly Assistent2BaseControl Host;
			public readonly InstanceVariables DevData;
			public readonly List<string> Actions = new List<string>();
			public readonly List<JobRequestData> Jobs = new List<JobRequestData>();
			public bool? Success;
			public object Result;
			public AssiNavigator.DownloadRequestMode Download;
			/// <summary>MainView's answer to an action of the assistant (id, data): "1" for a started job.</summary>
			public Func<string, string, string> Answer = (id, data) => "1";

			public Run(Assistent2BaseControl host, string type, DtmContext ctx, TextProvider dictionary, Parameters parList, InstanceVariables devData, int blockNo = 0, Func<string, string, string> answer = null, Pages pages = null)
			{
				Host = host;
				if (answer != null)
					Answer = answer;
				DevData = devData;
				host.OnAction += (object s, string id, string data, ref string result) => { Actions.Add(id + ":" + data); result = Answer(id, data); };
				host.OnStartCommJob += (object s, JobRequestData rd, ref string result) => { Jobs.Add(rd); result = "1"; };
				host.OnAssistentFinished += (s, success, result, download) => { Success = success; Result = result; Download = download; };
				host.Host = this;
				Form.Size = new System.Drawing.Size(700, 500);
				Form.Show();
				this.type = type;
				Assert.True(host.Initialize(ctx, parList, devData, devData, new ViewSettings(), blockNo, dictionary, type, pages, 0));
				host.Dock = DockStyle.Fill;
				Form.Controls.Add(host);
				Application.DoEvents();
			}

			private Button button(string name)
			{
				return (Button)typeof(Assistent2BaseControl).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Host);
			}

			public AssiNavigator Navigator
			{
				get { return (AssiNavigator)typeof(Assistent2BaseControl).GetField("navigator", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Host); }
			}

			/// <summary>The page shown: an assistant page or a page of the device description.</summary>
			public Control Page
			{
				get
				{
					return (Control)typeof(Assistent2BaseControl).GetField("page", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Host)
						?? (Control)typeof(Assistent2BaseControl).GetField("devicePage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Host);
				}
			}

			/// <summary>The assistant's copy of the instance data, which its pages edit.</summary>
			public InstanceVariables Data
			{
				get { return (InstanceVariables)typeof(Assistent2BaseControl).GetField("deviceData", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Host); }
			}

			public string Step { get { return Navigator.CurrentStep.Name; } }

			private void click(string name)
			{
				Button b = button(name);
				Assert.True(b.Enabled, name + " is disabled on " + Step);
				b.PerformClick();
				Application.DoEvents();
			}

			/// <summary>A callback of the running job, handed on by MainView to the assistant.</summary>
			public void Callback(object message)
			{
				Host.CallbackMessage("ServiceCallback", message);
				Application.DoEvents();
			}

			public bool CanGoBack { get { return button("cmdBack").Enabled; } }
			public bool CanGoForward { get { return button("cmdFwd").Enabled; } }
			public bool CanCancel { get { return button("cmdCancel").Enabled; } }

			public void Forward() { click("cmdFwd"); }
			public void Back() { click("cmdBack"); }
			public void Cancel() { click("cmdCancel"); }

			/// <summary>A control of the current page by its field name.</summary>
			public T Control<T>(string name)
			{
				return (T)Page.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(Page);
			}

			/// <summary>A control inside a control of the page, as the user reaches it.</summary>
			public static T Inner<T>(object control, string name)
			{
				for (Type type = control.GetType(); type != null; type = type.BaseType)
				{
					FieldInfo field = type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public);
					if (field != null)
						return (T)field.GetValue(control);
				}
				throw new MissingFieldException(control.GetType().Name, name);
			}

			/// <summary>Types the text into a text box of the page as the user does.</summary>
			public void Type(string box, string text)
			{
				Inner<TextBox>(Control<object>(box), "valueTextBox").Text = text;
				Application.DoEvents();
			}

			/// <summary>The field of a page of the device description that shows the element (its parameter's name).</summary>
			public Control Field(string element)
			{
				foreach (Control field in Inner<Control[]>(Page, "editFields"))
					if (field != null && (string)field.Tag == element)
						return field;
				throw new ArgumentException(element);
			}

			/// <summary>Ticks or clears a check box of the page as the user does.</summary>
			public void Check(string box, bool value)
			{
				Inner<CheckBox>(Control<object>(box), "checkBox").Checked = value;
				Application.DoEvents();
			}

			/// <summary>Chooses the entry of the given text in a list of the page as the user does.</summary>
			public void Choose(string list, string entry)
			{
				Assert.True(Control<Control>(list).Enabled, list + " is disabled");
				ComboBox combo = Inner<ComboBox>(Control<object>(list), "dropdownList");
				combo.SelectedIndex = combo.FindStringExact(entry);
				Application.DoEvents();
			}

			/// <summary>Chooses the entry at the index in a list of the page as the user does.</summary>
			public void ChooseAt(string list, int index)
			{
				Assert.True(Control<Control>(list).Enabled, list + " is disabled");
				Inner<ComboBox>(Control<object>(list), "dropdownList").SelectedIndex = index;
				Application.DoEvents();
			}

			/// <summary>Clicks a button of the page.</summary>
			public void Click(string button)
			{
				object control = Control<object>(button);
				(control as Button ?? Inner<Button>(control, "button")).PerformClick();
				Application.DoEvents();
			}

			public void Dispose()
			{
				Form.Dispose();
			}

			#region MainView as the host of the device description's pages in the assistant
			private string type;
			public string DoActions(string actionType, string actionData) { return DoActions(actionType, actionData, 0); }
			public string DoActions(string actionType, string actionData, int blockNo) { Actions.Add(actionType + ":" + actionData); return Answer(actionType, actionData); }
			public bool StartCommJob(JobRequestData rd) { Jobs.Add(rd); return true; }
			public InstanceVariables GetOnlineDeviceData() { return null; }
			public void OnParameterChanged(bool treeUpdateRequired) { }
			public void OnMinimalSizeChanged() { }
			public bool AssistantMode() { return true; }
			public string AssistantType() { return type; }
			public void ActionFunction(string function, DtmContext context, TextProvider dictionary, Parameters paramList, System.Xml.XmlElement dynInfo, string pageName, InstanceVariables devData, int blockNo) { Actions.Add("ActionFunction:" + function); }
			public void ShowPage(string pageId) { }
			public int FdtAppId() { return 0; }
			#endregion
		}

		/// <summary>The frame's part of the messages the assistants show: each is logged and answered with the given button.</summary>
		private class Frame : IFdtContainer, IFdtDialog
		{
			public readonly List<string> Messages = new List<string>();
			public string Answer = "buttonOk";
			public string GetXmlSchemaPath() { return ""; }
			public bool LockDataSet(string systemTag) { return true; }
			public bool SaveRequest(string systemTag) { return true; }
			public bool UnlockDataSet(string systemTag) { return true; }
			public string UserDialog(string systemTag, string userMessage)
			{
				Messages.Add(userMessage);
				return userMessage.Replace(" title=", " resultMessage=\"" + Answer + "\" title=");
			}
		}

		private static CommServiceResult jobResult(CommJob.JobTypes type, int success, object data)
		{
			CommServiceResult result = new CommServiceResult();
			result.JobType = type.ToString();
			result.Success = success;
			result.SpecificData = data;
			return result;
		}

		private static readonly object[] trendVariables =
		{
			"TrendValueSel", 0, "TrendMeasValNr", 0, "TrendMeasValSelect", 0, "TrendValueUnit", 0, "TrendTemperatureRecording", 0,
			"TrendTriggerDifferenceShow", 0.0, "TrendTriggerDifference", 0.0, "TrendSamplerateSel", 0, "TrendModeSel", 0,
			"TrendStopIfFull", 0, "TrendStopConditionEnabled", 0, "TrendStartConditionEnabled", 0, "TrendStartConditionSel", 0,
			"TrendStopConditionSel", 0, "TrendStartConditionThresholdShow", 0.0, "TrendStartConditionThreshold", 0.0,
			"TrendStopConditionThresholdShow", 0.0, "TrendStopConditionThreshold", 0.0, "LastModificationDate", "",
			"DeviceUnit", 45,
		};

		private static readonly object[] calibrationVariables =
		{
			"WeighCalibrationMode", 1, "WeighCalibrationPoints", 0, "WeighCalibrationUnit", 61, "BeltScale_AdjustmentMode_Mode", 1,
			"Units_SpeedUnit_Unit", 21, "Units_MassUnit_Unit", 61, "ProcessSpeedUnit", 21, "DataCollect_TimeBackground_Value", 60, "DataCollect_Time_Value", 30,
			"BeltScale_BeltSpeedLimits_High", 2.0, "BeltScale_Configuration_InputSelect", 0, "BeltScale_ConstantBeltSpeed_Value", 1.5, "Density_AdditionalInputOutput_Function", 0,
			"Measurement_Application_ApplicationSelect", 0, "MultiIo_TemperatureMeasurement_Mode", 0, "ApplicationTypeSel", 0, "InpProcessSpeed", 0,
			"ProcessSpeedPvConst", 1.5, "ProcessSpeedPvMax", 2.0, "WeighAdjustUnit", 0,
			"WeighCalibrationPointCountRate", new double[10], "WeighCalibrationPointFlow", new double[10], "WeighCalibrationPointMass", new double[10],
			"WeighCalibrationPointSpeed", new double[10], "WeighCalibrationPointPeriod", new double[10], "WeighCalibrationPointActive", new int[10],
			"WeighCalibrationPointDate", new double[10],
		};

		#region through MainView on the family's instance data (tests/data)

		/// <summary>The assistant the view shows in place of its page.</summary>
		internal static Assistent2BaseControl shown(SpecialPagesTests.View view)
		{
			Application.DoEvents();
			Assistent2BaseControl host = SpecialPagesTests.Find<Assistent2BaseControl>(view.Main);
			Assert.True(host != null, view.Log.ToString());
			string[] missing = AssistantTests.texts(view.Main).Where(t => t.Contains("?")).ToArray();
			Assert.True(missing.Length == 0, string.Join(" ", missing));
			return host;
		}

		/// <summary>040's access protection page of the controller starts the assistant of the chosen protection (1, the PIN);
		/// its result goes into the data set with Apply.</summary>
		[Fact]
		public void AccessProtectionAssistantSetsThePinLock()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("Met"))
			{
				Control page = view.Open<ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr.AccessProtection>("Access protection");
				SpecialPagesTests.Find<ListView>(page).Items[0].Selected = true;
				AssistantTests.field<Button>(page, "buttonChange").PerformClick();
				Assistent2BaseControl host = shown(view);
				Assert.Equal("pin", AssistantTests.step(host));
				Control pin = AssistantTests.field<Control>(host, "page");
				Assert.False(AssistantTests.field<Control>(pin, "sgTextBoxPin").Enabled);
				AssistantTests.field<CheckBox>(AssistantTests.field<object>(pin, "sgCheckboxPin"), "checkBox").Checked = true;
				AssistantTests.type(host, "sgTextBoxPin", "4321");
				AssistantTests.forward(host);
				Assert.True(host.IsDisposed);
				Assert.Equal(0, view.Stored().GetVariable("PinEnabled").ValueInt);
				((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
				Assert.Equal(1, view.Stored().GetVariable("PinEnabled").ValueInt);
				Assert.Equal(4321, view.Stored().GetVariable("Pin").ValueInt);
			}
		}

		/// <summary>The setup assistant function (29) of a guided radar opens MainView with 041's quick setup on its device
		/// data page; cancel goes back to the pages.</summary>
		[Fact]
		public void SetupAssistantOfTheGuidedRadarStartsOnTheDeviceDataPage()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("GuidedRadar", function: 29))
			{
				Assistent2BaseControl host = shown(view);
				Assert.Equal("deviceData", AssistantTests.step(host));
				Assert.IsType<DeviceDataPage>(AssistantTests.field<Control>(host, "page"));
				AssistantTests.field<Button>(host, "cmdCancel").PerformClick();
				Assert.True(host.IsDisposed);
			}
		}

		#endregion

		#region sensor assistants of the other families (049)

		/// <summary>A HART radar sensor's sub device type (measuring code 1, bus code 1): the sensor functions tell the family by it.</summary>
		private const string sensorType = "11061";

		/// <summary>Cancel, after a step forward where the assistant has one without the device: the instance data stays as it was.</summary>
		[Fact]
		public void CalibrationAssistantAddsTheWeighedPointToTheCalibrationTable()
		{
			DtmContext ctx = context("protrac", "71180");
			TextProvider dictionary = TestDtm.Texts();
			Parameters parList;
			InstanceVariables devData = deviceData(ctx, dictionary, out parList, calibrationVariables);
			using (Run run = new Run(new AssistentSensorControl(), "StartCalibrationAssistent", ctx, dictionary, parList, devData))
			{
				Assert.Equal("stepCalInfo", run.Step);
				run.Forward();
				Assert.Equal("stepGetCounts", run.Step);
				// forward waits for a count rate from the device
				Assert.False(run.CanGoForward);
				run.Control<Button>("btnStart").PerformClick();
				Assert.StartsWith("GetCountRateP3:", Assert.Single(run.Actions));
				run.Callback(jobResult(CommJob.JobTypes.dataCollect, 1, "<DataCollect PageName=\"CalibrationGetCountsStatic\" CollectedCounts=\"120\"/>"));
				Assert.True(run.CanGoForward);
				run.Forward();
				Assert.Equal("stepCalGetWeightStatic", run.Step);
				Assert.Equal("120", run.Control<sgTextBox>("sgTextBoxCounts").CurrentValue);
				run.Control<sgTextBox>("sgTextBoxWeight").CurrentValue = "50";
				run.Forward();
				Assert.Equal("stepCalInfoFinal", run.Step);
				run.Forward();
				Assert.True(run.Success);
				InstanceVariables result = (InstanceVariables)run.Result;
				Assert.Equal(1, result.GetVariable("WeighCalibrationPoints").ValueInt);
				Assert.Equal(120.0, ((InstanceVariableArray)result.GetVariable("WeighCalibrationPointCountRate")).Variables[0].ValueDbl);
				Assert.Equal(1, ((InstanceVariableArray)result.GetVariable("WeighCalibrationPointActive")).Variables[0].ValueInt);
				Assert.Equal(0, devData.GetVariable("WeighCalibrationPoints").ValueInt);
			}
		}

		/// <summary>MainView offers the type to each host in turn: a host that knows no navigator for it refuses it.</summary>
		[Fact]
		public void AHostRefusesAnAssistantTypeItDoesNotKnow()
		{
			DtmContext ctx = context("plics", sensorType);
			TextProvider dictionary = TestDtm.Texts();
			Parameters parList;
			InstanceVariables devData = deviceData(ctx, dictionary, out parList, trendVariables);
			Assert.False(new AssistentMetPrControl().Initialize(ctx, parList, devData, devData, new ViewSettings(), 0, dictionary, "StartDeviceTrendAssistent", null, 0));
			Assert.False(new AssistentSensorControl().Initialize(ctx, parList, devData, devData, new ViewSettings(), 0, dictionary, "StartMetDiagFilesAssistent", null, 0));
		}

		/// <summary>A page whose device action fails keeps the assistant on it, with forward open again for another try.</summary>
		#endregion

		#region controller assistants (044)

		/// <summary>A controller of the family the controller functions know (dtm/ ships a sensor only) with the controller functions.</summary>
		private static DtmContext controllerContext()
		{
			DtmContext ctx = context("MetScanPr", "160693");
			ctx.ConnectionState = DtmContext.ConnectionStates.onlineChecked;
			return ctx;
		}

		/// <summary>A block of the controller's data (type, number) with its variables (name, value).</summary>
		private static void addBlock(InstanceVariables devData, Parameters parList, string type, int no, params object[] variables)
		{
			if (devData.Groups.GetItemByType(type) == null)
				devData.Groups.Add(new BlockGroup(type));
			Block block = new Block(no);
			block.BlockType = type;
			InstanceVariables values = deviceDataOf(parList, variables);
			foreach (InstanceVariable v in values.Variables)
			{
				// the parameter names its block type, as the pages look the variable up by it
				Parameter definition = parList.Items.GetItemByName(v.ID);
				if (definition.PropertyList.GetItemByName("BlockType") == null)
					definition.PropertyList.Add(new ElementPropertyConst { Name = "BlockType", ConstValue = type });
				v.BlockType = type;
				v.BlockNo = no;
				block.Variables.Add(v);
			}
			devData.Groups.GetItemByType(type).Blocks.Add(block);
		}

		/// <summary>A controller's data with one event (block MB 1): an e-mail sent at a time.</summary>
		private static InstanceVariables mailData(DtmContext ctx, TextProvider dictionary, out Parameters parList)
		{
			List<object> globals = new List<object> { "MbList", "01000000", "PmContinous", 0, "MaxMstCount", 3, "MaxMbCount", 1, "MaxPbCount", 0, "MaxTbCount", 0,
				"MaxRelaisCount", 0, "ApplicationSel", 0, "LucomRouterActive", 0, "LucomRouterUserName", "", "LucomRouterPassword", "", "LucomRouterPostReplace", "",
				"LucomRouterFailure", 0, "LucomRoutePreDial", "", "IpOptions", 0, "CommunicationHardwareSel", 12, "PppDirection", 0, "Rs232ProtocollSel", 0 };
			for (int i = 1; i <= 15; i++)
				globals.AddRange(new object[] { "MailAddress" + i, i == 2 ? "service@example.org" : "", "MailSubject" + i, "" });
			InstanceVariables devData = deviceData(ctx, dictionary, out parList, globals.ToArray());
			addBlock(devData, parList, "MB", 1, "MbType", 1, "MbFileType", 0, "MbPbAssignment", "01000000", "MbSubject", 0, "MbAddress", 0,
				"MbInterval", 0, "MbWeekday", "7F", "MbModeSel", 0, "MbStartTimeH", 8, "MbStartTimeM", 0, "MbStopTimeH", 18, "MbStopTimeM", 0,
				"MbTriggerTimeH", 12, "MbTriggerTimeM", 0, "MbTriggerTimeS", 0, "MbSeparatorField", 0, "MbSeparatorDp", 0, "MbSourceBlock", 1,
				"MbCbAssignment", "00000000", "MbMinTimeIntervall", 0);
			return devData;
		}

		#endregion
	}
}