using System;
using System.IO;
using System.Windows.Forms;
using Jigfdt.Fdt100;
using VVO.EddDtmSuite.Runtime;
using VeTestCsDtm;

namespace FdtFrame
{
	/// <summary>
	/// The FDT frame's part: creates the DTM of dtm/ through DtmMainProxy and drives its start,
	/// printing what the DTM answers.
	/// </summary>
	public static class Program
	{
		public const string ProgId = "ZALVAREN.EddDtmSuite.Puls";
		public const string SystemTag = "FdtFrame_1";

		/// <summary>The FDT init document naming the device type of dtm/ (manufacturer 98, type 160600).</summary>
		public const string DeviceType =
			"<FDT xmlns=\"x-schema:DTMInitSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\">" +
			"<fdt:DtmDeviceType manufacturerId=\"98\" deviceTypeId=\"160600\" subDeviceType=\"160600\" />" +
			"</FDT>";

		/// <summary>The FDT function call for function 1 (offline parameterization).</summary>
		public const string FunctionCall =
			"<FDT xmlns=\"x-schema:DTMFunctionCallSchema.xml\" xmlns:func=\"x-schema:DTMFunctionsSchema.xml\">" +
			"<FDTFunctionCall func:functionId=\"1\" />" +
			"</FDT>";

		/// <summary>Creates the DTM and runs it from Init to its information; returns the proxy.</summary>
		public static DtmMainProxy Start(Frame frame, TextWriter log)
		{
			DtmMainProxy dtm = new DtmMainProxy();
			((IDtmBo)dtm).Init(ProgId);
			dtm.InitNew();
			log.WriteLine("Environment: " + dtm.Environment(SystemTag, frame));
			log.WriteLine("InitNew: " + dtm.InitNew(DeviceType));
			log.WriteLine("Config: " + dtm.Config("<FDT xmlns=\"x-schema:FDTUserInformationSchema.xml\"><FDTUserInformation userLevel=\"maintenance\" userName=\"frame\" /></FDT>"));
			log.WriteLine("SetLanguage: " + dtm.SetLanguage(1033));
			log.WriteLine("GetFunctions: " + dtm.GetFunctions("<FDT xmlns=\"x-schema:FDTOperationPhaseSchema.xml\" operationPhase=\"engineering\" />"));
			log.WriteLine("GetInformation: " + dtm.GetInformation());
			return dtm;
		}

		[STAThread]
		public static int Main(string[] args)
		{
			Frame frame = new Frame(Console.Out, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schemas"));
			DtmMainProxy dtm = Start(frame, Console.Out);

			// The frame creates the ActiveX the DTM names for the function and shows it in a window.
			Console.WriteLine("GetActiveXGuid: " + dtm.GetActiveXGuid(FunctionCall));
			string progId = dtm.GetActiveXProgId(FunctionCall);
			Console.WriteLine("GetActiveXProgId: " + progId);
			Type controlType = typeof(DtmMainProxy).Assembly.GetType(progId);
			if (controlType == null)
			{
				Console.WriteLine("PrepareToRelease: " + dtm.PrepareToRelease());
				return 1;
			}
			Control control = (Control)Activator.CreateInstance(controlType);
			IDtmActiveXControl activeX = (IDtmActiveXControl)control;
			Form form = new Form();
			form.Text = "FdtFrame - " + SystemTag;
			form.ClientSize = control.Size;
			control.Dock = DockStyle.Fill;
			form.Controls.Add(control);
			Console.WriteLine("ActiveX Init: " + activeX.Init("FdtFrame_invoke_1", FunctionCall, dtm));
			form.FormClosed += delegate
			{
				Console.WriteLine("ActiveX PrepareToRelease: " + activeX.PrepareToRelease());
				Console.WriteLine("PrepareToRelease: " + dtm.PrepareToRelease());
			};
			Application.Run(form);
			return 0;
		}
	}
}
