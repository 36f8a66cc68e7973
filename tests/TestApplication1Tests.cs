using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Tank;

namespace EddDtmSuite.Tests
{
	/// <summary>050 TestApplication1: the tank editor wizard in its host form, printed to the tank PDF.</summary>
	public class TestApplication1Tests
	{
		static T Field<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		[Fact]
		public void WizardStepsThroughTheTankAndPrintsItsPdf()
		{
			// Main runs the form; the test shows it, steps it with its Forward button and prints from the toolbar.
			TestApplication1.FrmTankedit form = new TestApplication1.FrmTankedit();
			try
			{
				form.Show();
				Application.DoEvents();
				TankEditMain editor = Field<TankEditMain>(form, "tankEditMain1");
				Button forward = Field<Button>(form, "cmdFwd");
				Assert.Equal("selection", editor.Navigator.CurrentStep.Name);
				Assert.IsType<TankDefinitionSt>(editor.TankData);

				string[] steps = { editor.Navigator.CurrentStep.Name };
				for (int i = 0; i < 10 && !editor.CurrentStepInfo.LastStep; i++)
				{
					// on the dimensions page Forward follows the diameter: off for "abc", on again once corrected
					object page = Field<object>(editor, "editPage");
					if (page is TankEditCenter)
					{
						TextBox diameter = Field<Control>(page, "txtDia").Controls.OfType<TextBox>().First();
						string value = diameter.Text;
						diameter.Text = "abc";
						Assert.False(forward.Enabled);
						diameter.Text = value;
					}
					Assert.True(forward.Enabled, "step " + editor.Navigator.CurrentStep.Name + " holds invalid data");
					forward.PerformClick();
					Application.DoEvents();
					steps = steps.Concat(new[] { editor.Navigator.CurrentStep.Name }).ToArray();
				}
				Assert.True(editor.CurrentStepInfo.LastStep);
				Assert.Equal("TankEditResult", editor.Navigator.CurrentStep.Control);
				Assert.False(forward.Enabled);
				Assert.True(Field<Button>(form, "cmdBack").Enabled);

				DtmContext context = Field<DtmContext>(form, "context");
				string dir = context.SpecificFunctionContext.StartOptions.ServiceRecordPath;
				string[] before = Directory.Exists(dir) ? Directory.GetFiles(dir, "Tank_*.pdf") : new string[0];
				ToolBar tools = editor.GetToolbar();
				ToolBarButton print = tools.Buttons.Cast<ToolBarButton>().First(b => (string)b.Tag == "print");
				Assert.True(print.Enabled);
				typeof(TankEditMain).GetMethod("tools_ButtonClick", BindingFlags.Instance | BindingFlags.NonPublic)
					.Invoke(editor, new object[] { tools, new ToolBarButtonClickEventArgs(print) });

				string pdf = Directory.GetFiles(dir, "Tank_*.pdf").Except(before).Single();
				try
				{
					Assert.StartsWith("%PDF", File.ReadAllText(pdf).Substring(0, 4));
				}
				finally
				{
					File.Delete(pdf);
				}
			}
			finally
			{
				// saved nothing: closing would ask; the test leaves without asking
				form.Dispose();
			}
		}
	}
}
