/*
 * Builds a Navigation graph in code, serializes it with XmlSerializer to an XML file, and runs the
 * generator's Main on it as a command line would. The first test checks the exit code, the text of
 * the first three PDF pages as read by pdftotext, and an image object in the raw file. The second
 * test gives a picture reference with no matching Picture entry and expects exit code 1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using SkiaSharp;
using Xunit;
using ZALVAREN.Documentation.Contracts;

namespace EddDtmSuite.Tests
{
	public class PdfGeneratorTests
	{
		// The text of one page of the PDF, as poppler's pdftotext reads it.
		static string PageText(string pdf, int page)
		{
			// Passing the same page to -f and -l extracts one page, and "-" sends the text to
			// standard output. The path is quoted because the temp folder may contain spaces. This
			// needs pdftotext on the PATH.
			var info = new ProcessStartInfo("pdftotext", "-f " + page + " -l " + page + " \"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
			using (var process = Process.Start(info))
			{
				// Standard output is read to the end before WaitForExit, so a full pipe buffer
				// cannot block the child process.
				var text = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return text;
			}
		}

		[Fact]
		public void TurnsNavigationXmlIntoPdfWithCoverContentsTextsTablesAndPicture()
		{
			// A random folder name keeps each run's files apart.
			string dir = Path.Combine(Path.GetTempPath(), "pdfgen" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			string xml = Path.Combine(dir, "Printing Document.xml");
			string pdf = Path.Combine(dir, "out", "Sensor.pdf");
			Directory.CreateDirectory(Path.GetDirectoryName(pdf));

			var navigation = new Navigation();
			// These hidden entries set the headline, cover, page label, contents title, device
			// tag, serial number and device data heading; the assertions below look for their
			// values in the PDF.
			foreach (var value in new[] { new[] { "Headline", "Tank 1 level" }, new[] { "Cover", "1" }, new[] { "Page", "Page" },
				new[] { "TableOfContent", "Contents" }, new[] { "DeviceTag", "LT-101" }, new[] { "Serialnumber", "4711" }, new[] { "DeviceData", "Device data" } })
				navigation.DeviceData.Add(new ElementResult(value[0], "", value[1]) { Visible = false });
			navigation.DeviceData.Add(new ElementResult("Sw", "Software version", "4.5.1"));
			var page = new NavPage { Name = "Setup", Text = "Setup" };
			page.Items.Add(new ElementResult("Min", "Min. adjustment", "0.500 m") { Synchronized = true });
			var column = new ArrayColumn("Lvl", "Level (m)");
			column.Rows.Add(new ElementResult { Value = "12.75" });
			// A table element with one column holding one row; the body must show both "Level (m)"
			// and "12.75".
			page.Items.Add(new ElementResult { Name = "Lin", Text = "Linearisation table", ArrayElements = new List<ArrayColumn> { column } });
			page.Items.Add(new ElementResult { Name = "Echo", Text = "Echo curve", Picture = "EchoPng" });
			navigation.Items.Add(page);
			// A blank 40×20 bitmap is encoded as PNG, then base64 to match Encoding = "base64",
			// under the name that the Echo item references.
			using (var bitmap = new SKBitmap(40, 20))
			using (var image = SKImage.FromBitmap(bitmap))
			using (var png = image.Encode())
				navigation.Pictures.Add(new Picture { Name = "EchoPng", Encoding = "base64", PictureAsBytes = Convert.ToBase64String(png.ToArray()) });
			using (var stream = File.Create(xml))
				new XmlSerializer(typeof(Navigation)).Serialize(stream, navigation);

			// As 007 starts it: "<xml>" /dontshow /save "<pdf>".
			Assert.Equal(0, ZALVAREN.Documentation.Generator.Program.Main(new[] { xml, "/dontshow", "/save", pdf }));

			string cover = PageText(pdf, 1), contents = PageText(pdf, 2), body = PageText(pdf, 3);
			Assert.Contains("Tank 1 level", cover);
			Assert.Contains("- Setup", cover);
			Assert.Contains("2 Setup", contents);
			// The contents page is numbered 2, between the cover (1) and the first section (3).
			Assert.Contains("Page 2", contents);
			Assert.Contains("Page 3", body);
			// The tag and the serial number appear together, joined as "LT-101 / 4711".
			Assert.Contains("LT-101 / 4711", body);
			foreach (var text in new[] { "1 Device data", "Software version", "4.5.1", "Min. adjustment", "0.500 m", "Level (m)", "12.75", "Echo curve" })
				Assert.Contains(text, body);
			// ISO-8859-1 maps each byte to one char, so the binary PDF reads without loss.
			// Removing spaces lets "/Subtype /Image" match too.
			Assert.Contains("/Subtype/Image", File.ReadAllText(pdf, Encoding.GetEncoding("ISO-8859-1")).Replace(" ", ""));
		}

		[Fact]
		public void LayoutErrorIsReportedAsFailure()
		{
			string dir = Path.Combine(Path.GetTempPath(), "pdfgen" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			string xml = Path.Combine(dir, "Printing Document.xml");
			var navigation = new Navigation();
			var page = new NavPage { Name = "Setup", Text = "Setup" };
			// The picture named here is not in the list of pictures.
			page.Items.Add(new ElementResult { Name = "Echo", Text = "Echo curve", Picture = "Missing" });
			page.Items.Add(new ElementResult("Min", "Min. adjustment", "0.500 m"));
			navigation.Items.Add(page);
			using (var stream = File.Create(xml))
				new XmlSerializer(typeof(Navigation)).Serialize(stream, navigation);

			Assert.Equal(1, ZALVAREN.Documentation.Generator.Program.Main(new[] { xml, "/dontshow", "/save", Path.Combine(dir, "Sensor.pdf") }));
		}
	}
}
