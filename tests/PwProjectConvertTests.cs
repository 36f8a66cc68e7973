/*
 * Exercises PwProjectFileConverter on project files written to a fresh temp folder, first by
 * calling ConvertFiles directly and then through the PwProjectConverter window, whose file dialog
 * is filled in by a timer. ConvertFiles sorts every input file name into exactly one of three
 * lists: converted, given as "name to name_converted.ext"; notConverted; and corrupted. A
 * converted result is written beside its source with "_converted" inserted before the extension,
 * and the source file is left unchanged. WrongCase holds ProgIds in the wrong letter case and a
 * description suffix that the converter must correct, while Clean needs no change.
 */
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PwProjectConvert;
using Xunit;

namespace EddDtmSuite.Tests
{
	public class PwProjectConvertTests
	{
		static string Folder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "pw" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			return dir;
		}

		static string Write(string dir, string name, string content)
		{
			string path = Path.Combine(dir, name);
			File.WriteAllText(path, content);
			return path;
		}

		/// <summary>
		/// The first and third devices share one ProgId, so the replacement has to reach every
		/// occurrence and not just the first. The second device is written in upper case, but the
		/// converter is expected to produce mixed case.
		/// </summary>
		const string WrongCase = "<Project>\n  <Device ProgId=\"vegamet.cmet\" Description=\"VEGAWELL 5x HART\" />\n  <Device ProgId=\"VVODRUCKP2.CDRUCKP2DTM\" />\n  <Device ProgId=\"vegamet.cmet\" />\n</Project>";
		const string Clean = "<Project>\n  <Device ProgId=\"PlicsRadio.CPRAD\" Description=\"VEGAWELL 5x\" />\n</Project>";

		[Fact]
		public void XmlProjectsAreConvertedOrReportedUnchanged()
		{
			string dir = Folder();
			string plant = Write(dir, "plant.PW3", WrongCase);
			string clean = Write(dir, "clean.PW4", Clean);

			string[] converted, notConverted, corrupted;
			int result = new PwProjectFileConverter().ConvertFiles(new[] { plant, clean }, out converted, out notConverted, out corrupted);

			Assert.Equal(0, result);
			Assert.Equal(new[] { "plant.PW3 to plant_converted.PW3" }, converted);
			Assert.Equal(new[] { "clean.PW4" }, notConverted);
			Assert.Empty(corrupted);
			// The expected text is WrongCase with exactly these three replacements. Layout, line
			// breaks and every other attribute must therefore come through byte for byte.
			Assert.Equal(WrongCase.Replace("vegamet.cmet", "VEGAMET.CMET").Replace("VVODRUCKP2.CDRUCKP2DTM", "vvoDruckP2.CDruckP2DTM").Replace("5x HART", "5x"),
				File.ReadAllText(Path.Combine(dir, "plant_converted.PW3")));
			Assert.Equal(WrongCase, File.ReadAllText(plant));
			// A file that needs no change gets no _converted copy.
			Assert.False(File.Exists(Path.Combine(dir, "clean_converted.PW4")));
		}

		[Fact]
		public void ProjectThatCannotBeReadIsReportedCorrupted()
		{
			string dir = Folder();
			string plant = Write(dir, "plant.PW3", WrongCase);

			string[] converted, notConverted, corrupted;
			// Opening the file with FileShare.None holds an exclusive lock, so the converter's
			// read fails. The file must then be listed as corrupted, and no output may be written.
			using (new FileStream(plant, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				new PwProjectFileConverter().ConvertFiles(new[] { plant }, out converted, out notConverted, out corrupted);

			Assert.Empty(converted);
			Assert.Empty(notConverted);
			Assert.Equal(new[] { "plant.PW3" }, corrupted);
			Assert.False(File.Exists(Path.Combine(dir, "plant_converted.PW3")));
		}

		[Fact]
		public void AccessProjectIsConvertedThroughTheDatabase()
		{
			string dir = Folder();
			// The PARAMETER/TAG/DEVICENAME layout is a different project format from the
			// Device/ProgId one. Here only the DEVICENAME suffix changes, and other devices pass
			// through unchanged.
			string old = Write(dir, "old.PW", "<PwProject>\n  <PARAMETER><TAG>LT1</TAG><DEVICENAME>VEGAWELL 5x HART</DEVICENAME></PARAMETER>\n  <PARAMETER><TAG>LT2</TAG><DEVICENAME>Level Sensor</DEVICENAME></PARAMETER>\n</PwProject>");
			string clean = Write(dir, "clean.PW", "<PwProject>\n  <PARAMETER><TAG>LT2</TAG><DEVICENAME>Level Sensor</DEVICENAME></PARAMETER>\n</PwProject>");

			string[] converted, notConverted, corrupted;
			new PwProjectFileConverter().ConvertFiles(new[] { old, clean }, out converted, out notConverted, out corrupted);

			Assert.Equal(new[] { "old.PW to old_converted.PW" }, converted);
			Assert.Equal(new[] { "clean.PW" }, notConverted);
			Assert.Empty(corrupted);
			string result = File.ReadAllText(Path.Combine(dir, "old_converted.PW"));
			Assert.Contains("<DEVICENAME>VEGAWELL 5x</DEVICENAME>", result);
			Assert.Contains("<DEVICENAME>Level Sensor</DEVICENAME>", result);
			Assert.Contains("VEGAWELL 5x HART", File.ReadAllText(old));
		}

		/// <summary>
		/// Searches depth-first in Controls order and returns the first control that matches, or
		/// null if none does.
		/// </summary>
		static Control Find(Control parent, System.Func<Control, bool> match)
		{
			foreach (Control c in parent.Controls)
			{
				Control found = match(c) ? c : Find(c, match);
				if (found != null)
					return found;
			}
			return null;
		}

		[Fact]
		public void WindowListsTheResultsOfTheChosenFiles()
		{
			string dir = Folder();
			string plant = Write(dir, "plant.PW3", WrongCase);
			string clean = Write(dir, "clean.PW4", Clean);
			string text = null;

			// Windows Forms dialogs need an STA thread with a message loop. The timer ticks on
			// this thread's loop even while the modal file dialog blocks the call below.
			Thread ui = new Thread(() =>
			{
				// While the file dialog is open, type the two names into it and press its Open button.
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
				timer.Tick += (s, e) =>
				{
					// The file dialog is recognised as a visible form, other than the converter
					// window, that has an AcceptButton.
					Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is PwProjectConverter) && f.Visible && f.AcceptButton != null);
					// The editable combo box is the file-name field. Until it exists the handler
					// returns, so the timer keeps polling every 200 ms.
					Control name = dialog == null ? null : Find(dialog, c => c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown);
					if (name == null)
						return;
					timer.Stop();
					// Each path is quoted and the paths are separated by a space, which is how a
					// multi-selection is entered in the name field.
					name.Text = "\"" + plant + "\" \"" + clean + "\"";
					dialog.AcceptButton.PerformClick();
				};
				timer.Start();
				// The form is never shown, yet its RichTextBox already holds the report once the
				// constructor returns. The dialog and the conversion therefore run inside
				// construction.
				using (PwProjectConverter form = new PwProjectConverter())
					text = Find(form, c => c is RichTextBox).Text;
			});
			ui.SetApartmentState(ApartmentState.STA);
			// the runner's thread, on which the other tests drive their DTMs as a frame does on its window thread, gets its message
			// queue before a thread of this test's own uses Windows Forms: it has one from the start only where it is the first to
			// use them, and under Mono a timer started on a thread without one (a DTM's job timer) never ticks
			Application.DoEvents();
			ui.Start();
			// The 60-second limit makes a dialog that never closes fail the test instead of
			// hanging the run.
			Assert.True(ui.Join(60000));

			// This is the exact report: a header line, entries indented by two spaces, and a blank
			// line after each group. No group appears for corrupted files when there are none.
			Assert.Equal("Files converted:\n  plant.PW3 to plant_converted.PW3\n\nNo convertion required for:\n  clean.PW4\n\n", text);
			Assert.True(File.Exists(Path.Combine(dir, "plant_converted.PW3")));
		}
	}
}
