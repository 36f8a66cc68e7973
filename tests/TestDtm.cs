using System;
using System.Collections.Generic;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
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
	/// <summary>The view's part for a page or manager under test: records the comm jobs and parameter changes, answers
	/// page actions through Actions; while Busy it refuses jobs.</summary>
	internal class TestHost : IHostInterface
	{
		public readonly List<JobRequestData> Jobs = new List<JobRequestData>();
		public readonly List<bool> Changes = new List<bool>();
		public bool Busy;
		/// <summary>The DTM's handling of a page action (type, data): its answer.</summary>
		public Func<string, string, string> Actions;
		public string DoActions(string actionType, string actionData) { return Actions != null ? Actions(actionType, actionData) : ""; }
		public string DoActions(string actionType, string actionData, int blockNo) { return ""; }
		public bool StartCommJob(JobRequestData rd)
		{
			if (Busy) return false;
			Jobs.Add(rd);
			return true;
		}
		public InstanceVariables GetOnlineDeviceData() { return null; }
		public void OnParameterChanged(bool treeUpdateRequired) { Changes.Add(treeUpdateRequired); }
		public void OnMinimalSizeChanged() { }
		public bool AssistantMode() { return false; }
		public string AssistantType() { return ""; }
		public void ActionFunction(string function, DtmContext context, TextProvider dictionary, Parameters paramList, XmlElement dynInfo, string pageName, InstanceVariables devData, int blockNo) { }
		public void ShowPage(string pageId) { }
		public int FdtAppId() { return 0; }
	}
}
