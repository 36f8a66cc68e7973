using System.IO;
using System.Linq;
using System.Windows.Forms;
using FdtFrame;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using static EddDtmSuite.Tests.SpecialPagesTests;
using View = EddDtmSuite.Tests.SpecialPagesTests.View;

namespace EddDtmSuite.Tests
{
	/// <summary>The proof tests of MainView's print menu, run on the device through the DTM.</summary>
	public class ProofTestTests
	{
		/// <summary>049: online, the WHG proof test of a point level switch, started from the print menu, simulates its switching
		/// output on the device (the switch then reports the simulated state), reads its state and tests it; the result shows
		/// each part.</summary>
		[Fact]
		public void PointSwitchProofTestSimulatesTheOutputAndShowsTheResult()
		{
			using (DeviceStandIn.FieldDevice device = SpecialPagesTests.PointSwitch("127.0.25.1"))
			{
				device.SetParameter(new byte[] { 0x10, 0x02, 33, 0, 0, 0 }, System.Text.Encoding.ASCII.GetBytes("1")); // WHG approval
				using (View view = new View("Point", (dtm, frame) => Assert.True(Program.SetCommunication(dtm, new CommDtmStandIn.EthernetChannel(frame), device.VvoEndPoint.ToString(), new StringWriter()))))
				{
					MenuItem test = PrintMenu(view, "menuItemExecuteWhgTest");
					Assert.True(test.Visible);
					test.PerformClick();
					Assistent2BaseControl host = Find<Assistent2BaseControl>(view.Main);
					Button forward = AssistantTests.field<Button>(host, "cmdFwd");
					MetrologyAssistentSimuOutputPoint simulation = Find<MetrologyAssistentSimuOutputPoint>(host);
					ZALVAREN.EddDtmSuite.sgControls.sgTextBox output = Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(simulation, c => c.Name == "sgTextMwOutput");
					WaitFor(() => output.CurrentValue == "Off", 30);
					Assert.Equal("Off", output.CurrentValue);
					Find<Button>(Find<Control>(simulation, c => c.Name == "sgCmdActivate")).PerformClick();
					WaitFor(() => output.CurrentValue == "On", 30);
					Assert.Equal("On", output.CurrentValue);
					Assert.Empty(AssistantTests.texts(host).Where(t => System.Text.RegularExpressions.Regex.IsMatch(t, @"\?\S+\?"))); // no text id without its text
					Find<RadioButton>(simulation, c => c.Name == "radioYes").Checked = true;
					forward.PerformClick();
					WaitFor(() => device.GetParameter(new byte[] { 252, 0, 172 })[0] == 0, 30);
					Assert.Equal(0, device.GetParameter(new byte[] { 252, 0, 172 })[0]); // the simulation is off again
					ZALVAREN.EddDtmSuite.sgControls.sgTextBox state = Find<ZALVAREN.EddDtmSuite.sgControls.sgTextBox>(Find<MetrologyAssistentDeviceStatePoint>(host), c => c.Name == "sgTextMwState");
					WaitFor(() => state.CurrentValue != "---", 30);
					Assert.Empty(AssistantTests.texts(host).Where(t => System.Text.RegularExpressions.Regex.IsMatch(t, @"\?\S+\?"))); // no text id without its text
					forward.PerformClick();
					MetrologyAssistentOnlineDiagnostic page = null;
					WaitFor(() => (page = Find<MetrologyAssistentOnlineDiagnostic>(host)) != null, 10);
					RichTextBox result = Find<RichTextBox>(Find<ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox>(page));
					WaitFor(() => result.Text.Contains("Function tests"), 30);
					Assert.Equal(new[] { "WHG proof test", "Device test passed", "Function tests:", "OK Switching output 1", "OK Device test", "OK Device state" },
						result.Lines.Select(l => l.Trim()).Where(l => l != "").ToArray());
				}
			}
		}
	}
}
