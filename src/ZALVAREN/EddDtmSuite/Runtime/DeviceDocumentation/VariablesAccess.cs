/*
 * Static access to device variables and parameter labels for documentation output. SetEnv stores
 * the instance data, parameter list, DTM context and text provider in static fields that the other
 * methods read, so it must run before any lookup, and a later call replaces them for every caller.
 * Overloads without a block number pass -1, meaning a device-level lookup. The value, sync and
 * visibility helpers build on GetInstanceVariable and return defaults when a variable is missing.
 */
using System;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
    public class VariablesAccess
    {
        static private DtmContext context;
        static private InstanceVariables devData;
        static private TextProvider dictionary;
        static private Parameters paramList;

        public static void SetEnv(InstanceVariables dev, Parameters para, DtmContext cont, TextProvider dict)
        {
            context = cont;
            devData = dev;
            dictionary = dict;
            paramList = para;
        }

        /// <summary>
        /// Returns the translated text for the parameter's LabelId, or its raw Label when LabelId
        /// is empty. An unknown id or any exception gives an empty string.
        /// </summary>
        public static string GetName(string id)
        {
            string str = "";
            try
            {
                Parameter parameter = paramList.Items.GetItemByName(id);
                if (parameter != null)
                {
                    string label = (string)parameter.GetPropertyValue("LabelId", "");
                    if (label != "") str = dictionary.Text(label); else str = (string)parameter.GetPropertyValue("Label", "");
                }
            }
            catch
            {
            }
            return str;
        }

        /// <summary>
        /// Same lookup as GetName but without exception handling, so failures reach the caller.
        /// </summary>
        public static string GetText(string id)
        {
            string str = "";
            Parameter parameter = paramList.Items.GetItemByName(id);
            if (parameter != null)
            {
                string label = (string)parameter.GetPropertyValue("LabelId", "");
                if (label != "") str = dictionary.Text(label); else str = (string)parameter.GetPropertyValue("Label", "");
            }

            return str;
        }

        public static int GetIntValue(string id)
        {
            return GetIntValue(id, -1);
        }

        /// <summary>
        /// A missing variable yields 0, which callers cannot tell apart from a stored zero.
        /// </summary>
        public static int GetIntValue(string id, int BlockNo)
        {
			int iValue = 0;
            InstanceVariable var = GetInstanceVariable(id, BlockNo);
            if(var != null) iValue = var.ValueInt;
			return iValue;
        }

        public static double GetDblValue(string id)
        {
            return GetDblValue(id, -1);
        }

        /// <summary>
        /// As with GetIntValue, a missing variable yields 0.
        /// </summary>
        public static double GetDblValue(string id, int BlockNo)
        {
			double flValue = 0;
            InstanceVariable var = GetInstanceVariable(id, BlockNo);
			if(var != null) flValue = var.ValueDbl;
			return flValue;
        }

        public static string GetValue(string id)
        {
            return GetValue(id, -1);
        }

        /// <summary>
        /// Known parameters are formatted through DocumentationUtil. Ids absent from the parameter
        /// list fall back to the variable's raw ValueStr. An exception is traced under
        /// "VariablesAccess" and the result is an empty string.
        /// </summary>
        public static string GetValue(string id, int BlockNo)
        {
			string val = "";
			try
			{
				Parameter parameter = paramList.Items.GetItemByName(id);
				if(parameter != null)
				{
					val = DocumentationUtil.FormattedVariableValue(id, context, devData, parameter, dictionary, BlockNo);
				}
				else
				{
					InstanceVariable var = GetInstanceVariable(id, BlockNo);
					if(var != null) val = var.ValueStr;
				}
			}
			catch(Exception ex)
			{
				Trace.WriteLine("GetValue " + id + " Error: " + ex.Message, "VariablesAccess");
			}
            return val;
        }

        public static InstanceVariable GetInstanceVariable(string id)
        {
            return GetInstanceVariable(id, -1);
        }

        /// <summary>
        /// A negative BlockNo looks the id up at device level. Otherwise the parameter's BlockType
        /// property selects the block type, and ids not in the parameter list fall back to device
        /// level. Exceptions are swallowed and yield null.
        /// </summary>
        public static InstanceVariable GetInstanceVariable(string id, int BlockNo)
        {
            InstanceVariable var = null;
            try
            {
                if (BlockNo < 0)
                    var = devData.GetVariable(id);
                else
                {
					Parameter param = paramList.Items.GetItemByName(id);
					if(param != null)
					{
						string type = (string) param.GetPropertyValue("BlockType", "");
						var = devData.GetVariable(id, type, BlockNo);
					}
					else var = devData.GetVariable(id);
				}
            }
            catch
            {
            }
            return var;
        }

		public static bool IsSyncronized(string id)
		{
			return IsSyncronized(id, -1);
		}
		
		/// <summary>
		/// True only when the variable exists and its status is allDataLoaded.
		/// </summary>
		public static bool IsSyncronized(string id, int BlockNo)
		{
            InstanceVariable var = GetInstanceVariable(id, BlockNo);
			if(var != null)
			{
				if(var.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded) return true;
			}
			return false;
		}

        public static bool IsVisible(string id)
        {
            return IsVisible(id, -1);
        }

		/// <summary>
		/// Visible by default, including when the variable is missing or has no parameter entry.
		/// Otherwise the Visible property must hold, evaluated for the variable's block type with
		/// true as default. CheckVersion must also accept the device-level FirmwareVersion, which
		/// reads as 0 if absent.
		/// </summary>
		public static bool IsVisible(string id, int BlockNo)
		{
			bool isVisible = true;
            InstanceVariable var = GetInstanceVariable(id, BlockNo);
			if(var != null)
			{
				Parameter param = paramList.Items.GetItemByName(id);
				isVisible = param == null || (bool) param.GetPropertyValue("Visible", context, devData, dictionary, var.BlockType, BlockNo, true);
                int fv = GetIntValue("FirmwareVersion");
                isVisible &= param == null || param.CheckVersion(fv);
            }
			return isVisible;
		}
	}
}
