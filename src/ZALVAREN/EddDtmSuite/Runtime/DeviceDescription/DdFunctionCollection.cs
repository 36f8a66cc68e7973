using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
	/// <summary>
	/// Sammlung von DdFunction Daten
	/// </summary>
	public class DdFunctionCollection : List<DdFunction>
	{
		/// <summary>
		/// Für das Sammlung der DdFunction wir der indexer umdefiniert.
		/// </summary>
		public DdFunction this[string functionName, string fileName]
		{
			get
			{
				return GetItemByFunctionNameAndFile(functionName, fileName);
			}
			set
			{
				// Setter matches both names case-sensitively, while the getter ignores case on the
				// function name, so setting "abc" beside an existing "ABC" appends a second entry
				// that the getter may never return.
				for (int iCount = 0; iCount < this.Count; iCount++)
				{
					if (this[iCount].DtmDeviceFunctionName == functionName &&
						this[iCount].DtmDeviceFunctionFilename == fileName)
					{
						this[iCount] = value;
						return;
					}
				}
				// No match replaces, so the value is appended; setting a key that is absent never
				// throws.
				Add(value);

			}
		}

		/// <summary>
		/// Gibt das DdFunction mit den entsprechenden Namen von der Funktion und der Datei zurück.
		/// </summary>
		/// <param name="functionName">Name der Funktion für die DdFunction</param>
		/// <param name="fileName">Name der Datei für die DdFunction</param>
		/// <returns></returns>
		public DdFunction GetItemByFunctionNameAndFile(string functionName, string fileName)
		{
			for (int iCount = 0; iCount < this.Count; iCount++)
			{
				// Function name is compared case-insensitively, file name exactly; a null name on
				// either side throws.
				if (this[iCount].DtmDeviceFunctionName.ToUpper() == functionName.ToUpper() &&
					this[iCount].DtmDeviceFunctionFilename == fileName)
				{
					return this[iCount];
				}
			}
			return null;
		}

		/// <summary>
		/// Gibt das erste DdFunction mit dem entsprechenden Namen der Funktion zurück.
		/// </summary>
		/// <param name="functionName">Name der Funktion für die DdFunction</param>
		/// <returns></returns>
		public DdFunction GetItemByFunctionName(string functionName)
		{
			// Returns the first match in list order regardless of file, so duplicates under
			// different files are shadowed.
			for (int iCount = 0; iCount < this.Count; iCount++)
			{
				if (this[iCount].DtmDeviceFunctionName.ToUpper() == functionName.ToUpper())
				{
					return this[iCount] ;
				}
			}
			return null;
		}


		/// <summary>
		/// Gibt das DdFunction mit der entsprechenden ID zurück.
		/// </summary>
		/// <param name="ID">ID der gesuchten Funktion</param>
		/// <returns>Gefundene Funktion</returns>
		public DdFunction GetItemByID(string ID)
		{
			for (int iCount = 0; iCount < this.Count; iCount++)
			{
				// ID is compared by its string form, so the argument must be formatted the same
				// way ID.ToString() formats it.
				if (this[iCount].ID.ToString() == ID)
				{
					return this[iCount];
				}
			}
			return null;
		}
	}

}
