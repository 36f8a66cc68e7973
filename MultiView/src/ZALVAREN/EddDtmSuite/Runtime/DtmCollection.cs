using System;
using System.Reflection;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Applied to the DTM Assembly to apply the collection Id.<br>
	/// Is optional but without, default value "12/2010" will be set.
	/// </summary>
	/// <remarks>
	/// Use this .NET atribute in the .NET Assembly to set the DTM Collection Id:
	/// <example>
	/// <code>
	/// [assembly: ZALVAREN.EddDtmSuite.Runtime.DtmCollection("DTM_12_2010")]
	/// </code>
	/// </example>
	/// </remarks>
	public class DtmCollection : System.Attribute
	{
		private string id;

		/// <summary>
		/// Initilaize a new instance of the <see cref="DtmCollection"/> class.
		/// </summary>
		/// <param name="id">The Collection string.</param>
		public DtmCollection(string id)
		{
			this.id = id;
		}

		/// <summary>
		/// Returns the current DTM Collection Id.
		/// </summary>
		/// <returns>The string with the Collection id.</returns>
		public string GetId()
		{
			return this.id;

		}

		/// <summary>
		/// Gets the collection ID of the framework.
		/// </summary>
		public static string Id
		{
			get
			{
				// Returned unchanged when no DtmCollection attribute is applied.
				string id = "12/2010";
				// The assembly holding this getter is searched, not the caller's. Single-use by
				// default, so element zero is the only candidate.
				Object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(DtmCollection), false);
				if (attributes.Length > 0)
				{
					DtmCollection collectionId = attributes[0] as DtmCollection;
					if (collectionId != null)
					{
						// A null constructor argument replaces the default with null.
						id = collectionId.GetId();
					}
				}
				return id;
			}
		}
	}
}
