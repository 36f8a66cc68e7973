/*
 * Defines the contract each bus handler fulfils: GetXmlTemplate supplies a BusInformation
 * fragment, GetParameters copies device variables into an FDT parameter document, and
 * SetParameters reads that document back into the variables and reports whether anything changed.
 * Subclasses share the type info and context given at construction, and can ask IsBluetoothParent,
 * which looks up the parent DTM and caches the answer.
 */
using System;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public abstract class BusinfoHandler
	{
		#region Protected Fields

		protected ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoDeviceTypeInfo typeInfo;
		protected DtmContext context;

		#endregion

		#region Abstract Functions

		public abstract string GetXmlTemplate();

		public abstract void GetParameters(ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument parameterDom,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData);

		/// <summary>
		/// Returns true when values were taken from the document, sets addressChanged when the
		/// target address moved, and can put an error text into result.
		/// </summary>
		public abstract bool SetParameters(ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML.FdtXmlDocument parameterDom,
			ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData, ref string result, ref bool addressChanged);

		#endregion

		#region Constructor

		public BusinfoHandler(ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.VvoDeviceTypeInfo typeInfo, DtmContext context)
		{
			this.typeInfo = typeInfo;
			this.context = context;
		}

		#endregion
		
		#region Helper Functions

		/// <summary>
		/// Null means not yet determined. It stays null when the parent tag is null or empty, so
		/// the next read queries again and reports false.
		/// </summary>
		private bool? isBluetoothParent = null;

		protected bool IsBluetoothParent
		{
			get
			{
				if (isBluetoothParent == null)
				{
					uint Revision, DeviceTypeId;
					string VendorString;
					string ParentDtmTag = ZALVAREN.EddDtmSuite.Runtime.FdtInterface.ParentDtm.GetParentDtmSystemTag(context);
					System.Diagnostics.Debug.WriteLine("Parent-parentDtmSystemTag " + ParentDtmTag);
					if ((ParentDtmTag != null) && (ParentDtmTag != ""))
					{
						try
						{
							ZALVAREN.EddDtmSuite.Runtime.FdtInterface.ParentDtm.GetParentDtmDeviceTypeId(context, ParentDtmTag,
								out Revision, out DeviceTypeId, out VendorString);
							// Without a vendor string the numeric type id is compared; otherwise
							// the vendor string alone decides.
							if (VendorString == null || VendorString == "")
							{
								isBluetoothParent = (DeviceTypeId == 260000);
							}
							else
							{
								isBluetoothParent = (VendorString == "260000");
							}
						}
						catch (System.Exception exp)
						{
							isBluetoothParent = false;
							System.Diagnostics.Debug.WriteLine("Error in GetParentDtmDeviceTypeId(): " + exp.Message + " in " + exp.Source);
						}
					}
				}
				return (isBluetoothParent == true);
			}
		}

		#endregion

		#region Virtual Functions

		public virtual string GetAdditionalSchemaDeclarations()
		{
			return ""; // by default no additional schema declarations
		}

		#endregion

	}
}
