using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
	/// <summary>The assistants of 049 (sensors) and 044 (controllers), started and stepped through as MainView runs them.</summary>
	public class AssistantTests
	{
		private static string dtmPath = Path.GetDirectoryName(Path.GetDirectoryName(typeof(AssistantTests).Assembly.Location));

		private static TextProvider texts()
		{
			TextProvider dictionary = new TextProvider(dtmPath + "\\language");
			dictionary.LoadTextStorage(1033);
			return dictionary;
		}

		/// <summary>The context of the shipped device type as DtmBo sets it at InitNew.</summary>
		private static DtmContext context(string functionNamespace = "plics", string deviceTypeId = "160600")
		{
			DtmContext context = new DtmContext();
			context.DtmPath = dtmPath;
			context.DtmFamily = "Type.Puls";
			context.DeviceTypeId = deviceTypeId;
			context.FunctionNameSpace = functionNamespace;
			context.FunctionCall = DtmMethodsBase.GetFunctionsByNamespace(functionNamespace);
			context.TypeData.UnitTableSelection = "HART";
			return context;
		}

		/// <summary>The instance data of a new instance of the shipped device with the assistant's variables added (name, value).</summary>
		private static InstanceVariables deviceData(DtmContext ctx, TextProvider dictionary, out Parameters parList, params object[] variables)
		{
			parList = VariableHandling.LoadParameterData("160600", ctx);
			InstanceVariables devData = null;
			VariableHandling.LoadDevData(parList, true, ctx, ref devData, dictionary);
			for (int i = 0; i < variables.Length; i += 2)
			{
				InstanceVariable v = new InstanceVariable((string)variables[i], variables[i + 1] is string ? InstanceVariables.InstanceDataTypes.Ascii
					: variables[i + 1] is double ? InstanceVariables.InstanceDataTypes.Real : InstanceVariables.InstanceDataTypes.Int);
				v.ValueStr = Convert.ToString(variables[i + 1], System.Globalization.CultureInfo.InvariantCulture);
				devData.Variables.Add(v);
				// its parameter in the plainest form, as the parameter file declares one
				Parameter definition = new Parameter();
				definition.Name = v.ID;
				definition.DtmDataType = v.DataType;
				definition.Valid = true;
				parList.Items.Add(definition);
			}
			return devData;
		}

		/// <summary>An assistant shown in a form the way MainView shows it in its page panel, with MainView's part of the events.</summary>
		private class Run : IDisposable
		{
			public readonly Form Form = new Form();
			public readonly Assistent2BaseControl Host;
			public readonly InstanceVariables DevData;
			public readonly List<string> Actions = new List<string>();
			public readonly List<JobRequestData> Jobs = new List<JobRequestData>();
			public bool? Success;
			public object Result;
			public AssiNavigator.DownloadRequestMode Download;
			public string ActionAnswer = "1";

			public Run(Assistent2BaseControl host, string type, DtmContext ctx, TextProvider dictionary, Parameters parList, InstanceVariables devData, int blockNo = 0)
			{
				Host = host;
				DevData = devData;
				host.OnAction += (object s, string id, string data, ref string result) => { Actions.Add(id + ":" + data); result = ActionAnswer; };
				host.OnStartCommJob += (object s, JobRequestData rd, ref string result) => { Jobs.Add(rd); result = "1"; };
				host.OnAssistentFinished += (s, success, result, download) => { Success = success; Result = result; Download = download; };
				Form.Size = new System.Drawing.Size(700, 500);
				Form.Show();
				Assert.True(host.Initialize(ctx, parList, devData, devData, new ViewSettings(), blockNo, dictionary, type, null, 0));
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

			public AssistentPageBase Page
			{
				get { return (AssistentPageBase)typeof(Assistent2BaseControl).GetField("page", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Host); }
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

			public void Forward() { click("cmdFwd"); }
			public void Back() { click("cmdBack"); }
			public void Cancel() { click("cmdCancel"); }

			/// <summary>A control of the current page by its field name.</summary>
			public T Control<T>(string name)
			{
				return (T)Page.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(Page);
			}

			public void Dispose()
			{
				Form.Dispose();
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

		#region sensor assistants (049)

		/// <summary>A HART radar sensor's sub device type (measuring code 1, bus code 1): the sensor functions tell the family by it.</summary>
		private const string sensorType = "11061";

		[Fact]
		public void DeviceTrendAssistantStartsTheTrendWithTheChosenSettings()
		{
			DtmContext ctx = context("plics", sensorType);
			TextProvider dictionary = texts();
			Parameters parList;
			InstanceVariables devData = deviceData(ctx, dictionary, out parList, trendVariables);
			using (Run run = new Run(new AssistentSensorControl(), "StartDeviceTrendAssistent", ctx, dictionary, parList, devData))
			{
				Assert.Equal("step1", run.Step);
				RadioButton[] values = run.Control<RadioButton[]>("rbMwSelect");
				Assert.True(values[0].Checked);
				values[1].Checked = true;
				run.Forward();
				Assert.Equal("step2", run.Step);
				run.Control<CheckBox>("checkDifference").Checked = true;
				run.Control<TextBox>("textDifference").Text = "0.5";
				run.Forward();
				Assert.Equal("step3", run.Step);
				run.Back();
				// the page shows again what was entered on it
				Assert.Equal("step2", run.Step);
				Assert.True(run.Control<CheckBox>("checkDifference").Checked);
				Assert.Equal(2, run.Data.GetVariable("TrendModeSel").ValueInt);
				run.Forward();
				run.Control<CheckBox>("checkStopFull").Checked = true;
				run.Forward();
				Assert.Equal("stepFinal", run.Step);
				Assert.Equal(1, run.Data.GetVariable("TrendStopIfFull").ValueInt);
				run.Forward();
				// the trend is started through MainView's "DeviceTrend" action (its comm job) with the settings
				Assert.Null(run.Success);
				string action = Assert.Single(run.Actions);
				Assert.StartsWith("DeviceTrend:<TBAction>", action);
				Assert.Contains("TrendModeSel=\"2\"", action);
				Assert.Contains("TrendStopIfFull=\"1\"", action);
				Assert.Contains("TrendValueSel=\"" + run.Data.GetVariable("TrendValueSel").ValueStr + "\"", action);
				run.Host.CallbackMessage("", jobResult(CommJob.JobTypes.deviceTrend, 1, "<deviceTrend modificationDate=\"2026-12-13\"/>"));
				Assert.True(run.Success);
				Assert.Equal("2026-12-13", ((InstanceVariables)run.Result).GetVariable("LastModificationDate").ValueStr);
				Assert.Equal(0, devData.GetVariable("TrendModeSel").ValueInt);
			}
		}

		#endregion
	}
}
