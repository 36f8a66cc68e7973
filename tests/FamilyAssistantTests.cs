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
		private static Assistent2BaseControl shown(SpecialPagesTests.View view)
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

		[Fact]
		public void DiagnosisAssistantReadsTheChosenFileFromTheController()
		{
			DtmContext ctx = controllerContext();
			TextProvider dictionary = TestDtm.Texts();
			Parameters parList;
			InstanceVariables devData = deviceData(ctx, dictionary, out parList);
			devData.GetVariable("Serialnumber").ValueStr = "98765";
			// the service user may read any file (a customer only the event log)
			ctx.DtmUser = DtmContext.DtmUsers.ServiceEbene1;
			using (Run run = new Run(new AssistentMetPrControl(), "StartMetDiagFilesAssistent", ctx, dictionary, parList, devData))
			{
				Assert.Equal("diagFilesFinal", run.Step);
				Assert.True(run.Navigator.CurrentStep.LastStep);
				Assert.Equal("100", run.Control<sgTextBox>("sgFileNo").CurrentValue);
				run.Choose("sgFileSel", "Debug.log");
				Assert.Equal("224", run.Control<sgTextBox>("sgFileNo").CurrentValue);
				run.Click("sgButtonLoad");
				JobRequestData job = Assert.Single(run.Jobs);
				Assert.Equal(CommJob.JobTypes.fileUpload, job.JobType);
				Assert.Equal("224", job.SpecificData);
				run.Callback(jobResult(CommJob.JobTypes.fileUpload, 1, "modem ready"));
				string shown = Path.Combine(Path.GetTempPath(), "98765_224.html");
				Assert.Contains("modem ready", File.ReadAllText(shown));
				File.Delete(shown);
				run.Forward();
				Assert.True(run.Success);
				Assert.Equal(AssiNavigator.DownloadRequestMode.no, run.Download);
			}
		}

		[Fact]
		public void SimCardAssistantSendsThePinsToTheCard()
		{
			DtmContext ctx = controllerContext();
			TextProvider dictionary = TestDtm.Texts();
			Parameters parList;
			InstanceVariables devData = deviceData(ctx, dictionary, out parList);
			using (Run run = new Run(new AssistentMetPrControl(), "StartPmSimCardAssistent", ctx, dictionary, parList, devData))
			{
				Assert.Equal("pinInput", run.Step);
				// the card's remaining tries are read first
				Assert.Equal(CsrSimCard.Modes.readTryPin, (CsrSimCard.DeSerialize(run.Jobs[0].SpecificData)).Mode);
				CsrSimCard info = new CsrSimCard(CsrSimCard.Modes.readTryPin);
				info.TryRemaining = 3;
				run.Callback(jobResult(CommJob.JobTypes.simCard, 1, info));
				run.Type("sgTextBoxPin", "1234");
				run.Forward();
				CsrSimCard pin = CsrSimCard.DeSerialize(run.Jobs[1].SpecificData);
				Assert.Equal(CsrSimCard.Modes.writePin, pin.Mode);
				Assert.Equal(1234, pin.Pin);
				CsrSimCard written = new CsrSimCard(CsrSimCard.Modes.writePin);
				written.WriteSuccess = true;
				run.Callback(jobResult(CommJob.JobTypes.simCard, 1, written));
				Assert.Equal("pinInputStep2", run.Step);
				run.Back();
				Assert.Equal("pinInput", run.Step);
				run.Callback(jobResult(CommJob.JobTypes.simCard, 1, info));
				run.Forward();
				run.Callback(jobResult(CommJob.JobTypes.simCard, 1, written));
				run.Check("sgCheckbox1", true);
				run.Type("sgTextBox1", "5678");
				run.Forward();
				Assert.Equal(5678, (CsrSimCard.DeSerialize(run.Jobs[4].SpecificData)).Pin);
				run.Callback(jobResult(CommJob.JobTypes.simCard, 1, written));
				Assert.True(run.Success);
			}
		}

		[Fact]
		public void ApplicationAssistantAssignsTheChosenSensorToTheMeasurementLoop()
		{
			DtmContext ctx = controllerContext();
			TextProvider dictionary = TestDtm.Texts();
			Parameters parList;
			InstanceVariables devData = deviceData(ctx, dictionary, out parList, "ApplicationSel", 0, "ApprovalWhg", 0);
			addBlock(devData, parList, "FB", 1, "FbSourceBlock", 1, "FbSourceType", 1, "FbType", 0, "FbTag", "Loop 1", "FbUnitSel", 0, "FbSensorType", 1,
				"FbAdjustFormat", 0, "FbValueSel", 0, "FbApplicationType", 0, "FbApprovalWhg", 0, "FbDensity", 1.0, "FbDensityUnitSel", 0,
				"FbAdjustMinPercent", 0.0, "FbAdjustMaxPercent", 100.0, "FbAdjustMinPhysical", 0.0, "FbAdjustMaxPhysical", 1.0);
			foreach (int eb in new[] { 1, 16 })
				addBlock(devData, parList, "EB", eb, "EbSensorAddress", 0, "EbSensorTypeSel", 0, "EbValueSel", 0, "EbType", 0, "EbSensorTypeId", 0,
					"EbSensorTag", "", "EbSensorSerialnumber", 0, "EbUnitSel", 0, "EbRangeMin", 0.0, "EbRangeMax", 1.0);
			// the display output of loop 1
			addBlock(devData, parList, "AB", 18, "AbValueSel", 1);
			// the sensors connected to the controller, as the frame's topology lists them for MainView
			Func<string, string, string> children = (id, data) => id == "GetChildList"
				? "<Sensors><offline><Sensor address=\"3\" sensortyp=\"1\" deviceTypeId=\"11061\" snr=\"12345\" tag=\"Sensor 3\"/></offline></Sensors>" : "1";
			using (Run run = new Run(new AssistentMetPrControl(), "StartAddressAssistent", ctx, dictionary, parList, devData, 1, children))
			{
				Assert.Equal("input1", run.Step);
				// the one sensor found is chosen
				Assert.Single(run.Control<ListView>("listSensor").Items);
				run.Forward();
				Assert.Equal("input1sv", run.Step);
				run.Back();
				Assert.Equal("input1", run.Step);
				run.Forward();
				run.ChooseAt("sgSensorValue", 1);
				int value = run.Control<sgDropdownList>("sgSensorValue").CurrentValueId;
				run.Forward();
				Assert.Equal("addrFinal", run.Step);
				run.Forward();
				Assert.True(run.Success);
				InstanceVariables result = (InstanceVariables)run.Result;
				Assert.Equal(value, result.GetVariable("EbValueSel", "EB", 1).ValueInt);
				Assert.Equal(3, result.GetVariable("EbSensorAddress", "EB", 1).ValueInt);
			}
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

		[Fact]
		public void EventAssistantSetsUpATimedMail()
		{
			DtmContext ctx = controllerContext();
			TextProvider dictionary = TestDtm.Texts();
			Parameters parList;
			InstanceVariables devData = mailData(ctx, dictionary, out parList);
			using (Run run = new Run(new AssistentMetPrControl(), "StartNewEventAssistent", ctx, dictionary, parList, devData, 1))
			{
				Assert.Equal("eventType", run.Step);
				// the controller is on the network: it sends e-mails
				run.Choose("sgTypeSelection", "E-Mail");
				run.Forward();
				Assert.Equal("address", run.Step);
				// an address already used by another event is offered
				ComboBox address = run.Control<ComboBox>("comboAddress");
				address.SelectedIndex = address.FindStringExact("service@example.org");
				run.Control<TextBox>("textSubject").Text = "Level report";
				run.Forward();
				Assert.Equal("mailTime", run.Step);
				run.Back();
				Assert.Equal("address", run.Step);
				run.Forward();
				run.Forward();
				Assert.Equal("mailContent", run.Step);
				run.Forward();
				Assert.Equal("mailFormat", run.Step);
				run.Forward();
				Assert.Equal("mailFinal", run.Step);
				run.Forward();
				Assert.True(run.Success);
				InstanceVariables result = (InstanceVariables)run.Result;
				Assert.Equal("service@example.org", result.GetVariable("MailAddress1").ValueStr);
				Assert.Equal("Level report", result.GetVariable("MailSubject1").ValueStr);
				Assert.Equal(0, result.GetVariable("MbFileType", "MB", 1).ValueInt);
			}
		}

		/// <summary>Cancel on the first page of each controller assistant: the instance data stays as it was.</summary>
		[Fact]
		public void CancelLeavesTheControllerDataUnchanged()
		{
			foreach (string type in new[] { "StartMetDiagFilesAssistent", "StartAccessProtectionAssistent", "StartPmSimCardAssistent", "StartAddressAssistent", "StartNewEventAssistent" })
			{
				DtmContext ctx = controllerContext();
				TextProvider dictionary = TestDtm.Texts();
				Parameters parList;
				InstanceVariables devData = mailData(ctx, dictionary, out parList);
				foreach (InstanceVariable v in deviceDataOf(parList, new object[] { "PinEnabled", 0, "Pin", 0, "ApprovalWhg", 0 }).Variables)
					devData.Variables.Add(v);
				addBlock(devData, parList, "FB", 1, "FbSourceBlock", 1, "FbSensorType", 1, "FbType", 0);
				addBlock(devData, parList, "EB", 1, "EbSensorAddress", 0, "EbSensorTypeSel", 0, "EbSensorTypeId", 0);
				string before = devData.Serialize();
				using (Run run = new Run(new AssistentMetPrControl(), type, ctx, dictionary, parList, devData, 1))
				{
					if (type == "StartNewEventAssistent")
					{
						run.Choose("sgTypeSelection", "E-Mail");
						run.Forward();
					}
					run.Cancel();
					Assert.False(run.Success, type);
					Assert.Null(run.Result);
					Assert.Equal(before, devData.Serialize());
				}
			}
		}

		/// <summary>A folder standing for the DTM's install folder with the controller's page definitions (name, elements of block FB).</summary>
		private static string pagesFolder(string deviceTypeId, params string[] pages)
		{
			string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(folder, "xml"));
			string items = "";
			for (int i = 0; i < pages.Length; i += 2)
				items += "<Page Name=\"" + pages[i] + "\" HeaderId=\"6123\" GenericPage=\"true\"><PageElements>" + pages[i + 1] + "</PageElements></Page>";
			File.WriteAllText(Path.Combine(folder, "xml", "Pages_" + deviceTypeId + ".xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?><Pages Version=\"1.0\"><Items>" + items + "</Items></Pages>");
			return folder;
		}

		/// <summary>A multi-channel controller with loop 1 on the four inputs of a sensor at address 1, its device description pages in a folder standing for the install folder.</summary>
		private static InstanceVariables c62Data(DtmContext ctx, TextProvider dictionary, out Parameters parList)
		{
			InstanceVariables devData = deviceData(ctx, dictionary, out parList, "ApplicationSel", 0, "MaxPbCount", 1);
			addBlock(devData, parList, "PB", 1, "PbSourceBlock", 1);
			addBlock(devData, parList, "FB", 1, "FbSourceBlock", 1, "FbType", 0, "FbTag", "Loop 1", "FbUnitSel", 0, "FbSensorType", 1, "FbAdjustFormat", 0);
			for (int eb = 1; eb <= 4; eb++)
				addBlock(devData, parList, "EB", eb, "EbSensorAddress", 1, "EbValueSel", eb, "EbSensorSerialnumber", 0, "EbSensorTypeSel", 1, "EbSensorTypeId", 0, "EbType", 4);
			addBlock(devData, parList, "AB", 18, "AbValueSel", 1);
			// the pages of the controller's device description the assistant shows: the input and the measurement loop's name
			ctx.DtmPath = pagesFolder("160693", "C62Input", "", "mst", "<PageElement ID=\"FbTag\" Indent=\"1\" EditSize=\"0\" LabelId=\"6055\" Type=\"TextBox\" Editable=\"true\" />");
			return devData;
		}

		[Fact]
		public void MeasurementLoopAssistantOfTheMultiChannelControllerSetsTheInputAddress()
		{
			DtmContext ctx = controllerContext();
			TextProvider dictionary = TestDtm.Texts();
			Parameters parList;
			InstanceVariables devData = c62Data(ctx, dictionary, out parList);
			try
			{
				using (Run run = new Run(new AssistentMetPrControl(), "StartEditC62MstAssistent", ctx, dictionary, parList, devData, 1, null, DtmMethodsBase.LoadPagesDefinition(ctx)))
				{
					Assert.Equal("inputSelection", run.Step);
					run.Choose("sgAddress", "5");
					run.Forward();
					Assert.Equal("tag", run.Step);
					run.Back();
					Assert.Equal("inputSelection", run.Step);
					Assert.Equal("5", run.Control<sgDropdownList>("sgAddress").CurrentValue);
					run.Forward();
					run.Forward();
					Assert.Equal("C662Final", run.Step);
					run.Forward();
					Assert.True(run.Success);
					InstanceVariables result = (InstanceVariables)run.Result;
					// the four inputs of the loop's sensor take the address
					for (int eb = 1; eb <= 4; eb++)
						Assert.Equal(5, result.GetVariable("EbSensorAddress", "EB", eb).ValueInt);
					Assert.Equal(1, devData.GetVariable("EbSensorAddress", "EB", 1).ValueInt);
				}
			}
			finally
			{
				Directory.Delete(ctx.DtmPath, true);
			}
		}

		/// <summary>A mobile controller with loop 1, its device description pages in a folder standing for the install folder.</summary>
		private static InstanceVariables pm2Data(DtmContext ctx, TextProvider dictionary, out Parameters parList)
		{
			InstanceVariables devData = deviceData(ctx, dictionary, out parList, "ApplicationSel", 0, "MaxPbCount", 0, "MaxMstCount", 1);
			addBlock(devData, parList, "FB", 1, "FbSourceBlock", 1, "FbType", 0, "FbTag", "Loop 1", "FbUnitSel", 0, "FbSensorType", 0, "FbSensorAddress", 0, "FbAdjustFormat", 0);
			List<object> inputs = new List<object> { "EbSensorAddress", 0, "EbSensorTypeSel", 0, "EbSensorTypeId", 0, "EbType", 4, "EbValueSel", 0 };
			for (int i = 0; i < 8; i++)
				inputs.AddRange(new object[] { "EbValueSel_" + i, 255, "EbUnitSel_" + i, 0 });
			addBlock(devData, parList, "EB", 1, inputs.ToArray());
			addBlock(devData, parList, "AB", 18, "AbValueSel", 1);
			ctx.DtmPath = pagesFolder("160763", "MstValueSelectionPM2", "<PageElement ID=\"FbTag\" Indent=\"1\" EditSize=\"0\" LabelId=\"6055\" Type=\"TextBox\" Editable=\"true\" />");
			return devData;
		}

		[Fact]
		public void MobileMeasurementLoopAssistantAssignsTheChosenSensor()
		{
			DtmContext ctx = context("plicsmobile2", "160763");
			TextProvider dictionary = TestDtm.Texts();
			Parameters parList;
			InstanceVariables devData = pm2Data(ctx, dictionary, out parList);
			// the sensor connected to the controller, as the frame's topology lists it for MainView
			Func<string, string, string> children = (id, data) => id == "GetChildList"
				? "<Sensors><offline><Sensor name=\"Radar\" address=\"7\" sensortyp=\"1\" deviceTypeId=\"11061\" snr=\"555\" tag=\"Sensor 7\"/></offline></Sensors>" : "1";
			try
			{
				using (Run run = new Run(new AssistentMetPrControl(), "StartEditPlicsMobile2MstAssistent", ctx, dictionary, parList, devData, 1, children, DtmMethodsBase.LoadPagesDefinition(ctx)))
				{
					Assert.Equal("inputSelection", run.Step);
					run.Forward();
					Assert.Equal("MstValueSelectionPM2", run.Step);
					run.Back();
					Assert.Equal("inputSelection", run.Step);
					run.Forward();
					run.Forward();
					Assert.Equal("inputFinal", run.Step);
					run.Forward();
					Assert.True(run.Success);
					Assert.Equal(AssiNavigator.DownloadRequestMode.newMst, run.Download);
					InstanceVariables result = (InstanceVariables)run.Result;
					Assert.Equal(7, result.GetVariable("FbSensorAddress", "FB", 1).ValueInt);
					Assert.Equal(1, result.GetVariable("FbSensorType", "FB", 1).ValueInt);
				}
			}
			finally
			{
				Directory.Delete(ctx.DtmPath, true);
			}
		}

		/// <summary>A single-channel controller with one loop of a radar sensor and four standard relays, its device description pages in a folder standing for the install folder.</summary>
		private static InstanceVariables setupData(DtmContext ctx, TextProvider dictionary, out Parameters parList)
		{
			InstanceVariables devData = deviceData(ctx, dictionary, out parList, "ApplicationSel", 0, "MaxPbCount", 0, "MaxRelaisCount", 0,
				"CommunicationHardwareSel", 0, "IpOptions", 0, "PppDirection", 0, "Rs232ProtocollSel", 0);
			addBlock(devData, parList, "FB", 1, "FbSourceBlock", 1, "FbType", 2, "FbTag", "Loop 1", "FbUnitSel", 45, "FbSensorType", 4, "FbAdjustFormat", 0,
				"FbAdjustMinPercent", 0.0, "FbAdjustMaxPercent", 100.0, "FbAdjustMinPhysical", 0.0, "FbAdjustMaxPhysical", 1.0, "FbDensity", 1.0, "FbDensityUnitSel", 0,
				"FbDkValue", 1.0, "FbLinearisationTypeSel", 0, "FbScalingUnitSel", 0, "FbScalingMin", 0.0, "FbScalingMax", 100.0);
			addBlock(devData, parList, "EB", 1, "EbSensorAddress", 0, "EbSensorTypeSel", 1, "EbSensorTypeId", 0, "EbType", 4, "EbValueSel", 0);
			// the four relays (blocks 8 to 11), none of them a pump relay
			for (int ab = 8; ab <= 11; ab++)
				addBlock(devData, parList, "AB", ab, "AbType", (int)BlockDefAB.AbTypes.RelaisStd, "AbRelaisModeSel", 0, "AbRelaisModeLocalSel", 0, "AbSourceBlock", 1);
			// the loop's name is text of up to 19 characters, as the parameter file declares the device's name
			parList.Items.GetItemByName("FbTag").PropertyList.AddRange(new ElementProperty[] {
				new ElementPropertyConst { Name = "Format", ReturnType = ZALVAREN.EddDtmSuite.Editor.KnownProperty.AttributeReturnTypes.tInt, ConstValue = "4" },
				new ElementPropertyConst { Name = "FormatInfo", ReturnType = ZALVAREN.EddDtmSuite.Editor.KnownProperty.AttributeReturnTypes.tInt, ConstValue = "19" } });
			ctx.DtmPath = pagesFolder("160391", "Ass391Tag", "<PageElement ID=\"FbTag\" Indent=\"1\" EditSize=\"0\" LabelId=\"6055\" Type=\"TextBox\" Editable=\"true\" />",
				"Abgleich", "", "LinearisierungAssistant", "", "Skalierung", "", "Msg", "", "Linearisierung", "", "Totalizer", "", "Totalizer2", "");
			return devData;
		}

		[Fact]
		public void SetupAssistantOfTheSingleChannelControllerRunsFromNameToSummary()
		{
			DtmContext ctx = context("MetV2", "160391");
			TextProvider dictionary = TestDtm.Texts();
			Parameters parList;
			InstanceVariables devData = setupData(ctx, dictionary, out parList);
			try
			{
				using (Run run = new Run(new AssistentMetPrControl(), "Start391SetupAssistent", ctx, dictionary, parList, devData, 1, null, DtmMethodsBase.LoadPagesDefinition(ctx)))
				{
					// the measurement loop's name on the page of the device description
					Assert.Equal("Ass391Tag", run.Step);
					Run.Inner<TextBox>(run.Field("FbTag"), "valueTextBox").Text = "Pump shaft";
					run.Forward();
					Assert.Equal("MeasFunction", run.Step);
					run.Back();
					Assert.Equal("Pump shaft", Run.Inner<TextBox>(run.Field("FbTag"), "valueTextBox").Text);
					run.Forward();
					run.Forward();
					Assert.Equal("Abgleich", run.Step);
					run.Forward();
					Assert.Equal("LinearisierungAssistant", run.Step);
					run.Forward();
					Assert.Equal("Skalierung", run.Step);
					run.Forward();
					Assert.Equal("Setup391StmRelais", run.Step);
					run.Forward();
					Assert.Equal("Setup391PumpRelais", run.Step);
					run.Forward();
					Assert.Equal("Setup391StdRelaisSel", run.Step);
					run.Forward();
					// the controller has no communication: the summary follows the relays
					Assert.Equal("setup391Final", run.Step);
					run.Forward();
					Assert.True(run.Success);
					Assert.Equal("Pump shaft", ((InstanceVariables)run.Result).GetVariable("FbTag", "FB", 1).ValueStr);
					Assert.Equal("Loop 1", devData.GetVariable("FbTag", "FB", 1).ValueStr);
				}
			}
			finally
			{
				Directory.Delete(ctx.DtmPath, true);
			}
		}

		/// <summary>Cancel after an edit on a page of the device description: the instance data stays as it was.</summary>
		[Fact]
		public void CancelAfterAnEditOnADeviceDescriptionPageLeavesTheDataUnchanged()
		{
			var cases = new[]
			{
				new { Type = "Start391SetupAssistent", Functions = "MetV2", Device = "160391", Data = (Func<DtmContext, TextProvider, Parameters[], InstanceVariables>)((c, d, p) => setupData(c, d, out p[0])), Forward = 0 },
				new { Type = "StartEditC62MstAssistent", Functions = "MetScanPr", Device = "160693", Data = (Func<DtmContext, TextProvider, Parameters[], InstanceVariables>)((c, d, p) => c62Data(c, d, out p[0])), Forward = 1 },
			};
			foreach (var c in cases)
			{
				DtmContext ctx = context(c.Functions, c.Device);
				TextProvider dictionary = TestDtm.Texts();
				Parameters[] parList = new Parameters[1];
				InstanceVariables devData = c.Data(ctx, dictionary, parList);
				string before = devData.Serialize();
				try
				{
					using (Run run = new Run(new AssistentMetPrControl(), c.Type, ctx, dictionary, parList[0], devData, 1, null, DtmMethodsBase.LoadPagesDefinition(ctx)))
					{
						for (int i = 0; i < c.Forward; i++)
							run.Forward();
						Run.Inner<TextBox>(run.Field("FbTag"), "valueTextBox").Text = "Pump shaft";
						Assert.Equal("Pump shaft", run.Data.GetVariable("FbTag", "FB", 1).ValueStr);
						run.Cancel();
						Assert.False(run.Success, c.Type);
						Assert.Equal(before, devData.Serialize());
					}
				}
				finally
				{
					Directory.Delete(ctx.DtmPath, true);
				}
			}
		}

		#endregion
	}
}