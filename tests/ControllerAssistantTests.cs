using System.IO;
using System.Linq;
using System.Windows.Forms;
using FdtFrame;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;

namespace EddDtmSuite.Tests
{
	/// <summary>The controller assistants of 044 that edit the controller's data set, each started from MainView on its
	/// family's description (tests/data) by the page or tree node that starts it; the result goes into the data set with Apply.</summary>
	public class ControllerAssistantTests
	{
		private static Control page(Assistent2BaseControl host)
		{
			return AssistantTests.field<Control>(host, "page") ?? AssistantTests.field<Control>(host, "devicePage");
		}

		private static void back(Assistent2BaseControl host)
		{
			AssistantTests.field<Button>(host, "cmdBack").PerformClick();
			Application.DoEvents();
		}

		/// <summary>040's measuring points page of the multi-channel controller: change on loop 1 starts the measurement loop
		/// assistant; the address chosen goes to the four inputs of the loop.</summary>
		[Fact]
		public void MeasurementLoopAssistantOfTheMultiChannelControllerSetsTheInputAddress()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("C693"))
			{
				C62MstPage list = view.Open<C62MstPage>("Measuring points");
				SpecialPagesTests.Find<ListView>(list).Items[0].Selected = true;
				AssistantTests.field<Button>(list, "buttonChange").PerformClick();
				Assistent2BaseControl host = FamilyAssistantTests.shown(view);
				Assert.Equal("inputSelection", AssistantTests.step(host));
				ComboBox address = AssistantTests.field<ComboBox>(AssistantTests.field<object>(page(host), "sgAddress"), "dropdownList");
				address.SelectedIndex = address.FindStringExact("5");
				AssistantTests.forward(host);
				Assert.Equal("tag", AssistantTests.step(host));
				back(host);
				Assert.Equal("5", AssistantTests.field<sgDropdownList>(page(host), "sgAddress").CurrentValue);
				AssistantTests.forward(host);
				AssistantTests.forward(host);
				Assert.Equal("C662Final", AssistantTests.step(host));
				AssistantTests.forward(host);
				Assert.True(host.IsDisposed);
				view.Apply();
				for (int eb = 1; eb <= 4; eb++)
					Assert.Equal(5, view.Stored().GetVariable("EbSensorAddress", "EB", eb).ValueInt);
			}
		}

		/// <summary>040's input page of the multi-channel controller starts the address assistant on loop 1: it offers the
		/// sensor the frame put below the controller's channel (the example device at address 3), the one found chosen; with
		/// the value chosen, the sensor's address and the value go to the loop's input with Apply.</summary>
		[Fact]
		public void AddressAssistantAssignsTheSensorBelowTheController()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("C693", (dtm, frame) => Program.AddChild(dtm, frame, "3", TextWriter.Null), true))
			{
				InputMetScan input = view.Open<InputMetScan>("Sensor");
				AssistantTests.field<Button>(AssistantTests.field<object>(input, "sgButton1"), "button").PerformClick();
				Assistent2BaseControl host = FamilyAssistantTests.shown(view);
				Assert.Equal("input1", AssistantTests.step(host));
				Assert.Equal("3", Assert.Single(AssistantTests.field<ListView>(page(host), "listSensor").Items.Cast<ListViewItem>()).SubItems[2].Text);
				AssistantTests.forward(host);
				Assert.Equal("input1sv", AssistantTests.step(host));
				ComboBox value = AssistantTests.field<ComboBox>(AssistantTests.field<object>(page(host), "sgSensorValue"), "dropdownList");
				value.SelectedIndex = 1;
				int chosen = AssistantTests.field<sgDropdownList>(page(host), "sgSensorValue").CurrentValueId;
				AssistantTests.forward(host);
				Assert.Equal("addrFinal", AssistantTests.step(host));
				AssistantTests.forward(host);
				Assert.True(host.IsDisposed);
				view.Apply();
				Assert.Equal(3, view.Stored().GetVariable("EbSensorAddress", "EB", 1).ValueInt);
				Assert.Equal(chosen, view.Stored().GetVariable("EbValueSel", "EB", 1).ValueInt);
			}
		}

		/// <summary>The controller of type 160662 also asks each sensor below its channel for the sensors below that one; the
		/// example device has none to give, and the child list its pages ask for still holds it (at address 3).</summary>
		[Fact]
		public void ControllerAskingItsSensorsForTheirOwnListsListsTheSensorBelowIt()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("C662", (dtm, frame) => Program.AddChild(dtm, frame, "3", TextWriter.Null), true))
			{
				System.Xml.XmlDocument list = new System.Xml.XmlDocument();
				list.LoadXml(view.Main.DoActions("GetChildList", ""));
				Assert.Equal("3", ((System.Xml.XmlElement)Assert.Single(list.SelectNodes("Sensors/offline/sensor").Cast<System.Xml.XmlNode>())).GetAttribute("address"));
			}
		}

		/// <summary>040's input page of a plicsmobile's measuring point (type 160761 with the functions of plicsmobile2) shows the
		/// sensor of the input block the point reads, no sensor assigned yet, so its value selection offers only that state; its
		/// button starts the address assistant of the point, which offers the sensor the frame put below the channel (address 3).</summary>
		[Fact]
		public void MobileInputPageStartsTheAddressAssistant()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("PM", (dtm, frame) => Program.AddChild(dtm, frame, "3", TextWriter.Null), true))
			{
				MstInputPM2 input = view.Open<MstInputPM2>("Sensor");
				Assert.Equal(new[] { "0", "---", "---", "---" }, new[] { "sgAddress", "sgSnr", "sgTag", "sgType" }.Select(n => AssistantTests.field<sgTextBox>(input, n).CurrentValue));
				sgDropdownList value = AssistantTests.field<sgDropdownList>(input, "sgSensorValue");
				Assert.Equal(-1, value.CurrentValueId);
				Assert.False(value.Enabled);
				AssistantTests.field<Button>(AssistantTests.field<object>(input, "sgButton1"), "button").PerformClick();
				Assistent2BaseControl host = FamilyAssistantTests.shown(view);
				Assert.Equal("input1", AssistantTests.step(host));
				Assert.Equal("3", Assert.Single(AssistantTests.field<ListView>(page(host), "listSensor").Items.Cast<ListViewItem>()).SubItems[2].Text);
			}
		}

		/// <summary>The input page of a point whose input holds a level sensor (a data set the address assistant filled): its values
		/// are offered, and choosing one stores it with the unit that value takes (BlockBuilder.SetEbDefaults).</summary>
		[Fact]
		public void MobileInputPageStoresTheChosenSensorValue()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("PM", (dtm, frame) =>
			{
				InstanceVariables stored = InstanceVariables.DeSerialize(dtm.CallbackMessageString("GetOfflineData", ""));
				stored.GetVariable("EbType", "EB", 1).ValueInt = 4;
				stored.GetVariable("EbSensorTypeSel", "EB", 1).ValueInt = (int)BlockDefFB.SensorTypes.Puls;
				dtm.CallbackMessageString("SetOfflineData", stored.Serialize());
			}, true))
			{
				InstanceVariables data = AssistantTests.field<InstanceVariables>(view.Main, "devData");
				sgDropdownList value = AssistantTests.field<sgDropdownList>(view.Open<MstInputPM2>("Sensor"), "sgSensorValue");
				Assert.True(value.Enabled);
				ComboBox list = AssistantTests.field<ComboBox>(value, "dropdownList");
				Assert.Equal(5, list.Items.Count);
				list.SelectedIndex = 4;
				Assert.Equal((int)BlockDefEB.SensorValues.Forth, data.GetVariable("EbValueSel", "EB", 1).ValueInt);
				Assert.Equal(251, data.GetVariable("EbUnitSel", "EB", 1).ValueInt);
			}
		}

		/// <summary>040's measuring points page of the plicsmobile: set up on point 1 (not active) starts its measuring point assistant,
		/// which offers the sensor the frame put below the plicsmobile's channel (at address 7), through the point's page of the
		/// description; the sensor's address and type go to the point with Apply.</summary>
		[Fact]
		public void MobileMeasuringPointAssistantAssignsTheSensorBelowTheController()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("PM2", (dtm, frame) => Program.AddChild(dtm, frame, "7", TextWriter.Null), true))
			{
				PlicsMobile2MstPage list = view.Open<PlicsMobile2MstPage>("Measuring points");
				SpecialPagesTests.Find<ListView>(list).Items[0].Selected = true;
				AssistantTests.field<Button>(list, "buttonNew").PerformClick();
				Assistent2BaseControl host = FamilyAssistantTests.shown(view);
				Assert.Equal("inputSelection", AssistantTests.step(host));
				Assert.Equal("7", Assert.Single(AssistantTests.field<ListView>(page(host), "listSensor").Items.Cast<ListViewItem>()).SubItems[2].Text);
				AssistantTests.forward(host);
				Assert.Equal("MstValueSelectionPM2", AssistantTests.step(host));
				back(host);
				Assert.Equal("inputSelection", AssistantTests.step(host));
				AssistantTests.forward(host);
				AssistantTests.forward(host);
				Assert.Equal("inputFinal", AssistantTests.step(host));
				AssistantTests.forward(host);
				Assert.True(host.IsDisposed);
				view.Apply();
				Assert.Equal(7, view.Stored().GetVariable("FbSensorAddress", "FB", 1).ValueInt);
				Assert.Equal(4, view.Stored().GetVariable("FbSensorType", "FB", 1).ValueInt);
			}
		}

		/// <summary>The text box of a page of the device description the assistant shows, for the element (its parameter's name).</summary>
		private static TextBox field(Assistent2BaseControl host, string element)
		{
			Control field = AssistantTests.field<Control[]>(page(host), "editFields").First(f => f != null && (string)f.Tag == element);
			return AssistantTests.field<TextBox>(field, "valueTextBox");
		}

		/// <summary>The setup page of the single-channel controller (a generic page of its description) starts the setup
		/// assistant with its button on measurement loop 1: the loop's name on the first page (a page of the description), through
		/// the application, sensor, adjustment, linearisation, scaling and relay pages to the summary.</summary>
		[Fact]
		public void SetupAssistantOfTheSingleChannelControllerRunsFromNameToSummary()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("Met391"))
			{
				Control setup = view.Open<genericPage>("Setup assistant");
				SpecialPagesTests.Find<Button>(setup).PerformClick();
				Assistent2BaseControl host = FamilyAssistantTests.shown(view);
				Assert.Equal("Ass391Tag", AssistantTests.step(host));
				field(host, "FbTag").Text = "Pump shaft";
				AssistantTests.forward(host);
				Assert.Equal("MeasFunction", AssistantTests.step(host));
				back(host);
				Assert.Equal("Pump shaft", field(host, "FbTag").Text);
				string steps = "";
				while (!host.IsDisposed)
				{
					AssistantTests.forward(host);
					steps += host.IsDisposed ? "" : " " + AssistantTests.step(host) + string.Join("", AssistantTests.texts(host).Where(t => t.Contains("?")));
				}
				// each page's texts known; the controller has no communication: the summary follows the relays
				Assert.Equal(" MeasFunction SensorCharacteristics SetupAdjust LinearisierungAssistant Skalierung Setup391StmRelais Setup391PumpRelais Setup391StdRelaisSel setup391Final", steps);
				Assert.Equal("TAG No. 1", view.Stored().GetVariable("FbTag", "FB", 1).ValueStr);
				view.Apply();
				Assert.Equal("Pump shaft", view.Stored().GetVariable("FbTag", "FB", 1).ValueStr);
			}
		}

		/// <summary>Cancel after an edit on a page of the device description in the assistant: the controller's data stays as
		/// it was, also after Apply.</summary>
		[Fact]
		public void CancelAfterAnEditOnADeviceDescriptionPageLeavesTheDataUnchanged()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("C693"))
			{
				C62MstPage list = view.Open<C62MstPage>("Measuring points");
				string before = view.Stored().Serialize();
				SpecialPagesTests.Find<ListView>(list).Items[0].Selected = true;
				AssistantTests.field<Button>(list, "buttonChange").PerformClick();
				Assistent2BaseControl host = FamilyAssistantTests.shown(view);
				AssistantTests.forward(host);
				Assert.Equal("tag", AssistantTests.step(host));
				field(host, "FbTag").Text = "Pump shaft";
				AssistantTests.field<Button>(host, "cmdCancel").PerformClick();
				Assert.True(host.IsDisposed);
				Assert.True(list.Visible);
				view.Apply();
				Assert.Equal(before, view.Stored().Serialize());
			}
		}
	}
}
