using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr;
using ZALVAREN.EddDtmSuite.sgControls;

namespace EddDtmSuite.Tests
{
	/// <summary>The controller assistants of 044 that edit the controller's data set, each started from MainView on its
	/// family's description (tests/data) by the page or tree node that starts it; the result goes into the data set with Apply.</summary>
	public class ControllerAssistantTests
	{
		/// <summary>The assistant the view shows in place of its page, all its texts known.</summary>
		private static Assistent2BaseControl shown(SpecialPagesTests.View view)
		{
			Application.DoEvents();
			Assistent2BaseControl host = SpecialPagesTests.Find<Assistent2BaseControl>(view.Main);
			Assert.True(host != null, view.Log.ToString());
			string[] missing = AssistantTests.texts(view.Main).Where(t => t.Contains("?")).ToArray();
			Assert.True(missing.Length == 0, string.Join(" ", missing));
			return host;
		}

		private static Control page(Assistent2BaseControl host)
		{
			return AssistantTests.field<Control>(host, "page") ?? AssistantTests.field<Control>(host, "devicePage");
		}

		private static void back(Assistent2BaseControl host)
		{
			AssistantTests.field<Button>(host, "cmdBack").PerformClick();
			Application.DoEvents();
		}

		private static void apply(SpecialPagesTests.View view)
		{
			((Button)view.Main.Controls.Find("cmdApply", true)[0]).PerformClick();
		}

		/// <summary>040's measuring points page of the multi-channel controller: change on loop 1 starts the measurement loop
		/// assistant; the address chosen goes to the four inputs of the loop.</summary>
		[Fact]
		public void MeasurementLoopAssistantOfTheMultiChannelControllerSetsTheInputAddress()
		{
			using (SpecialPagesTests.View view = new SpecialPagesTests.View("C62"))
			{
				C62MstPage list = view.Open<C62MstPage>("Measuring points");
				SpecialPagesTests.Find<ListView>(list).Items[0].Selected = true;
				AssistantTests.field<Button>(list, "buttonChange").PerformClick();
				Assistent2BaseControl host = shown(view);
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
				apply(view);
				for (int eb = 1; eb <= 4; eb++)
					Assert.Equal(5, view.Stored().GetVariable("EbSensorAddress", "EB", eb).ValueInt);
			}
		}
	}
}
