/*
 * Builds the custom input controls without showing them and works them the way a user would, by
 * setting the text of the inner text box. It checks which edits raise change events and what each
 * format accepts. It also checks how a unit name maps to its id and how the error expander changes
 * its height.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZALVAREN.EddDtmSuite.sgControls;

namespace EddDtmSuite.Tests
{
	public class SgControlsTests
	{
		// What the user types goes into the text box inside the control.
		static void Type(Control control, string text)
		{
			// Single throws unless the control holds exactly one TextBox, so the test fails if the
			// layout changes.
			control.Controls.OfType<TextBox>().Single().Text = text;
		}

		[Fact]
		public void PinBoxReportsTypedValueAndChecksIt()
		{
			sgTextBox pin = new sgTextBox(Format.PIN_Entry_4_Digits, 4);
			int changes = 0;
			pin.ValueChanged += (s, e) => changes++;

			// Setting CurrentValue in code raises no ValueChanged. Only typed text counts, which
			// is why the count is still 0.
			pin.CurrentValue = "0000";
			Assert.Equal(0, changes);
			Assert.True(pin.ValidateInputFormat());

			// With a four-digit PIN format, "12" fails because it is too short and "12a4" fails
			// because of the letter. After three typed values the count reaches 3.
			Type(pin, "12");
			Assert.Equal(1, changes);
			Assert.Equal("12", pin.CurrentValue);
			Assert.False(pin.ValidateInputFormat());

			Type(pin, "12a4");
			Assert.False(pin.ValidateInputFormat());
			Type(pin, "1234");
			Assert.True(pin.ValidateInputFormat());
			Assert.Equal(3, changes);
		}

		/// <summary>
		/// Float accepts a comma as its single decimal separator but not a second separator.
		/// Integer rejects any fraction, STRING with 4 rejects five characters, and
		/// AlphaNumericUpper rejects the dash.
		/// </summary>
		[Theory]
		[InlineData(Format.Float, 3, "1,25", true)]
		[InlineData(Format.Float, 3, "1.2.5", false)]
		[InlineData(Format.Integer, 0, "1.5", false)]
		[InlineData(Format.STRING, 4, "abcde", false)]
		[InlineData(Format.AlphaNumericUpper, 6, "AB-12", false)]
		public void FormatRules(Format format, int formatInfo, string typed, bool valid)
		{
			sgTextBox box = new sgTextBox(format, formatInfo);
			Type(box, typed);
			Assert.Equal(valid, box.ValidateInputFormat());
		}

		[Fact]
		public void UnitListGivesSelectedUnitId()
		{
			sgTextBox box = new sgTextBox(Format.Float, 3);
			box.UnitAdd(45, "m");
			box.UnitAdd(47, "ft");
			Assert.Equal(-1, box.CurrentUnitId());

			// Before any selection the id is -1. A unit name not in the list, "mm", keeps the last
			// selection, so the id stays 47.
			box.CurrentUnit = "ft";
			Assert.Equal(47, box.CurrentUnitId());
			box.CurrentUnit = "mm";
			Assert.Equal(47, box.CurrentUnitId());
		}

		[Fact]
		public void ExpanderGrowsWithDetailsAndCollapsesWithoutThem()
		{
			sgExpanderTextBox expander = new sgExpanderTextBox();
			expander.SetLabels("Detail", "Reason", "Action");
			int changes = 0;
			expander.ExpandedChanged += (s, e) => changes++;

			expander.SetValue(new ErrorInfo("F036", "- reason", "- action", true));
			int collapsed = expander.RequiredHeight;
			// Clicking the single button expands the control. Setting an error with the last flag
			// false collapses it again, which counts as a second change, and the height returns to
			// its collapsed value.
			expander.Controls.OfType<Button>().Single().PerformClick();
			Assert.Equal(1, changes);
			Assert.True(expander.RequiredHeight > collapsed);

			expander.SetValue(new ErrorInfo("OK", "", "", false));
			Assert.Equal(2, changes);
			Assert.Equal(collapsed, expander.RequiredHeight);
			Assert.Equal("OK", expander.Controls.OfType<TextBox>().Single().Text);
		}
	}
}
