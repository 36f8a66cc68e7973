/*
 * Handles devices without a bus-specific address block. The template is empty and GetParameters
 * writes nothing. SetParameters only picks up a target address exported under
 * "set_target_address".
 */
namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class BusinfoHandlerDummy : BusinfoHandler
	{
		#region Constructor

		public BusinfoHandlerDummy(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoDeviceTypeInfo typeInfo, DtmContext context)
			: base(typeInfo, context)
		{
		}

		#endregion

		#region Implementation of abstract functions of baseclass

		public override string GetXmlTemplate()
		{
			return "";
		}

		public override void GetParameters(ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument parameterDom,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData)
		{
			// nothing to do
		}

		public override bool SetParameters(ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument parameterDom,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData, ref string result, ref bool addressChanged)
		{
			// Stays true when there is no TargetAddress variable or no exported value, so both
			// cases report a change to the caller.
			bool newValuesFound = true;

			if (deviceData.GetVariable("TargetAddress") != null)
			{
				string newTargetAddress = deviceData.GetVariable("TargetAddress").ValueStr;

				// for VvoLib
				string exportedVariable = FdtVariablesHandler.GetExportedVariable(parameterDom, "set_target_address");
				// A null result means the document exports no such variable, and TargetAddress is
				// left as it is.
				if (exportedVariable != null)
				{
					if (newTargetAddress != exportedVariable)
					{
						System.Diagnostics.Debug.WriteLine("SetParameters: set_target_address " + exportedVariable);
						deviceData.GetVariable("TargetAddress").ValueStr = exportedVariable;
						addressChanged = true;
						newValuesFound = true;
					}
					else
						newValuesFound = false;
				}
			}

			return newValuesFound;
		}
		#endregion
		
	}
}
