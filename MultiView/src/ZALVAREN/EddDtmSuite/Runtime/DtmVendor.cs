using System;
using System.Reflection;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Applied to the DTM Assembly to apply the vendor Id.<br>
	/// Is optional but without, default value "ZALVAREN" will be set.
	/// </summary>
	/// <remarks>
	/// Use this .NET attribute in the .NET Assembly to set the DTM Vendor Id:
	/// <example>
	/// <code>
	/// [assembly: ZALVAREN.EddDtmSuite.Runtime.DtmVendor("Realm/Vendor/Identifier")]
	/// or 
	/// [assembly: ZALVAREN.EddDtmSuite.Runtime.DtmVendor("MyVendor ID")]
	/// </code>
	/// </example>
	/// </remarks>
	public class DtmVendor : System.Attribute
	{
		private string id;

		/// <summary>
		/// Initilaize a new instance of the <see cref="DtmVendor"/> class.
		/// </summary>
		/// <param name="id">The Vendor string.</param>
		public DtmVendor(string id)
		{
			this.id = id;
		}
		
		/// <summary>
		/// Returns the current DTM Vendor Id.
		/// </summary>
		/// <returns>The string with the Vendor id.</returns>
		public string GetId()
		{
			return this.id;

		}

		/// <summary>
		/// Gets the vendor ID of the framework.
		/// </summary>
		public static string Id
		{
			get
			{
				// Default returned when the assembly carries no DtmVendor attribute.
				string id = "ZALVAREN";
				// Only the assembly holding this getter is searched, and its inherit flag is
				// false. Without an AttributeUsage, the attribute is single-use, so at most one
				// instance is found.
				Object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(DtmVendor), false);
				if (attributes.Length > 0)
				{
					DtmVendor vendorId = attributes[0] as DtmVendor;
					if (vendorId != null)
					{
						// A null passed to the constructor comes back as null here; the default
						// applies only when no attribute is present.
						id = vendorId.GetId();
					}
				}
				return id;
			}
		}
	}

}
