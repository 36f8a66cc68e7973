/*
 * Drives a DTM started through the test frame from edited instance data to a finished PDF. It
 * changes the DTM's offline data through its callback messages, then rebuilds the context,
 * dictionary and parameter list a screen would use and hands them to the documentation generator.
 * pdftotext turns the PDF back into text, so the test can check that entered values, headings and
 * the fixed timestamp appear in it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using FdtFrame;
using VVO.EddDtmSuite.Runtime;
using VeTestCsDtm;
using Xunit;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
	/// <summary>The device report (030) of a DTM instance, made into a PDF by 005's PdfGenerator.exe.</summary>
	public class DocumentationTests
	{
		/// <summary>
		/// Runs without the shell so standard output can be redirected as UTF-8; all output is read
		/// before waiting for exit, so the child cannot block on a full output pipe.
		/// </summary>
		internal static string Run(string file, string args)
		{
			var info = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, StandardOutputEncoding = Encoding.UTF8 };
			using (var process = Process.Start(info))
			{
				var text = process.StandardOutput.ReadToEnd();
				process.WaitForExit();
				return text;
			}
		}

		[Fact]
		public void DeviceReportOfTheInstanceBecomesAPdfHoldingItsValues()
		{
			// One random temp folder serves as the frame's working folder and as the service
			// record path, so the PDF lands where the test looks and goes away in finally.
			string dir = Path.Combine(Path.GetTempPath(), "docu" + Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			StringWriter log = new StringWriter();
			Frame frame = new Frame(log, dir);
			DtmMainProxy dtm = Program.Start(frame, log);
			try
			{
				// The instance as a screen of the DTM sees it, with the values the user entered.
				IDtmBo bo = dtm;
				// Values are changed on a deserialized copy and reach the DTM only when
				// SetOfflineData sends the serialized copy back; the GetOfflineData after it reads
				// what the DTM now holds.
				InstanceVariables edited = InstanceVariables.DeSerialize(bo.CallbackMessageString("GetOfflineData", ""));
				edited.GetVariable("DeviceTag").ValueStr = "Tank 7";
				edited.GetVariable("AdjustMinPhysical").ValueDbl = 12.5;
				edited.GetVariable("Serialnumber").ValueInt = 4711;
				bo.CallbackMessageString("SetOfflineData", edited.Serialize());
				InstanceVariables devData = InstanceVariables.DeSerialize(bo.CallbackMessageString("GetOfflineData", ""));
				DtmContext context = DtmContext.DeSerialize(bo.CallbackMessageString("GetContext", ""));
				// The function table, container and record path are set on the deserialized
				// context so that the generator works through this frame and writes into dir.
				context.FunctionCall = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
				context.SpecificFunctionContext.FdtContainer = frame;
				context.SpecificFunctionContext.StartOptions.ServiceRecordPath = dir;
				// The installation's viewer folder holds PdfGenerator.exe.
				context.ViewerPath = Path.GetDirectoryName(typeof(ZALVAREN.Documentation.Generator.Program).Assembly.Location);
				TextProvider dictionary = new TextProvider(context.DtmPath + "\\language");
				dictionary.LoadTextStorage(1033);
				Parameters paramList = VariableHandling.LoadParameterData(context.DeviceTypeId, context);

				// A fixed timestamp makes both the output file name and the date printed in the
				// report predictable for the asserts below.
				DocumentationGenerator.CreateDocumentation(new DtmMethodArgument(devData, context, dictionary, 0, paramList), new DateTime(2026, 3, 5, 14, 7, 9));

				Assert.DoesNotContain("UserDialog", log.ToString());
				// The name joins the serial number 4711 set above with the timestamp passed to the
				// generator.
				string pdf = Path.Combine(dir, "4711_Documentation_2026-03-05_14-07-09.pdf");
				string text = Run("pdftotext", "-layout \"" + pdf + "\" -");
				foreach (string value in new[] { "Sensor documentation", "Tank 7", "03/05/2026 14:07:09", "2.2 Basic setup", "Min. adjustment (distance)", "12.500 m", "Radar Sensor 6X" })
					Assert.Contains(value, text);
				// -layout keeps columns, so a label and its value may be split by any run of
				// spaces; a regex allows for that.
				Assert.Matches(@"Serial number\s+4711", text);
			}
			finally
			{
				// The DTM is released before its working folder is deleted.
				dtm.PrepareToRelease();
				Directory.Delete(dir, true);
			}
		}
	}
}
