using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
	/// <summary>The assistants of the other device families started from MainView on the family's data (tests/data), and the
	/// hosts' refusal of a type they do not know; those of the example device run from MainView in AssistantTests, the P3 and
	/// ProTrac ones in TracAndP3AssistantTests.</summary>
	public class FamilyAssistantTests
	{
		/// <summary>The context of a device type (the shipped one by default) as DtmBo sets it at InitNew, with the frame answering messages.</summary>
		private static DtmContext context(string functionNamespace = "plics", string deviceTypeId = "11061")
		{
			DtmContext context = TestDtm.Context(functionNamespace, deviceTypeId);
			context.SpecificFunctionContext.FdtContainer = new Frame();
			return context;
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

		private static readonly object[] trendVariables =
		{
			"TrendValueSel", 0, "TrendMeasValNr", 0, "TrendMeasValSelect", 0, "TrendValueUnit", 0, "TrendTemperatureRecording", 0,
			"TrendTriggerDifferenceShow", 0.0, "TrendTriggerDifference", 0.0, "TrendSamplerateSel", 0, "TrendModeSel", 0,
			"TrendStopIfFull", 0, "TrendStopConditionEnabled", 0, "TrendStartConditionEnabled", 0, "TrendStartConditionSel", 0,
			"TrendStopConditionSel", 0, "TrendStartConditionThresholdShow", 0.0, "TrendStartConditionThreshold", 0.0,
			"TrendStopConditionThresholdShow", 0.0, "TrendStopConditionThreshold", 0.0, "LastModificationDate", "",
			"DeviceUnit", 45,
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
				view.Apply();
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
	}
}