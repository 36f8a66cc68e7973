using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace EddDtmSuite.Tests
{
	/// <summary>What the job tests share: the DTM's install folder, its texts, a device type's context and a new instance's data.</summary>
	internal static class TestDtm
	{
		/// <summary>dtm/ where the DTM finds it: the parent of the assemblies' folder.</summary>
		public static readonly string Path = System.IO.Path.GetDirectoryName(System.IO.Path.GetDirectoryName(typeof(TestDtm).Assembly.Location));

		public static TextProvider Texts()
		{
			TextProvider dictionary = new TextProvider(Path + "\\language");
			dictionary.LoadTextStorage(1033);
			return dictionary;
		}

		/// <summary>The context of a device type (the shipped one by default), set the way DtmBo's InitNew sets it.</summary>
		public static DtmContext Context(string functionNamespace = "plics", string deviceTypeId = "11061")
		{
			DtmContext context = new DtmContext();
			context.DtmPath = Path;
			context.DtmFamily = "Type.Puls";
			context.DeviceTypeId = deviceTypeId;
			context.FunctionNameSpace = functionNamespace;
			context.FunctionCall = DtmMethodsBase.GetFunctionsByNamespace(functionNamespace);
			context.TypeData.UnitTableSelection = "HART";
			return context;
		}

		/// <summary>The instance data of a new instance: the type's parameter file loaded as InitNew loads it.</summary>
		public static InstanceVariables InstanceData(DtmContext context, TextProvider dictionary, out Parameters parList)
		{
			parList = VariableHandling.LoadParameterData(context.DeviceTypeId, context);
			InstanceVariables devData = null;
			VariableHandling.LoadDevData(parList, true, context, ref devData, dictionary);
			return devData;
		}
	}
}
