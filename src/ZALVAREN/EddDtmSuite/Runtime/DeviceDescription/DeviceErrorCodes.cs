/*
 * Holds a device's error-code catalogue for XML serialization. DeviceErrorCodes carries a version
 * and a list of DeviceErrorCode entries. Each entry has a category, a numeric code, a label,
 * ordered lists of reason and removal texts, and one bit-mapping string per fieldbus. Entries can
 * be looked up by code, deep-copied with Clone, compared field by field with
 * CompareTo(DeviceErrorCode), and sorted most severe first through IComparable. Severity and
 * GetDeviceErrorCode map categories to the numbers 4 down to 0 and back.
 */
using System.Xml.Serialization;
using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
	// Geräte-Fehler
	public class DeviceErrorCodes
	{
		private String version;

		public DeviceErrorCodes()
		{
			// Items starts as an empty list and Version as "0.0.0", so a freshly created catalogue
			// can take entries without a null check and serializes with both present.
			Items = new DeviceErrorCodeCollection();
			version = "0.0.0";
		}

		[XmlArrayItem(typeof(DeviceErrorCode))]
		public DeviceErrorCodeCollection Items;

		[XmlAttribute]
		public String Version
		{
			get { return version; }
			set { version = value; }
		}
	}

	public class ErrorTextContext
	{
		private String labelId;
		private String label;

		[XmlAttribute]
		public String LabelId
		{
			get { return labelId; }
			set { labelId = value; }
		}

		[XmlAttribute]
		public String Label
		{
			get { return label; }
			set { label = value; }
		}

		public ErrorTextContext()
		{
			labelId = String.Empty;
			label = String.Empty;
		}

		/// <summary>
		/// Equal only when both LabelId and Label match with ordinal string equality; obj must not
		/// be null, since its properties are read directly.
		/// </summary>
		public bool CompareTo(ErrorTextContext obj)
		{
			if (this.LabelId != obj.LabelId) return false;
			if (this.Label != obj.Label) return false;
			return true;
		}
	}

	public class DeviceErrorCode : IComparable
	{
		private DeviceErrorCode.enErrorCategories category;
		private int errorCode;
		private String labelId;
		private String label;
		private ErrorTextKontextCollection reasonTexte;		// neue Struktur für die Fehlermeldungen
		private ErrorTextKontextCollection removalTexte;	// neue Struktur für die Fehlermeldungen
		private String busSpecificBitMapping_VVO;
		private String busSpecificBitMapping_HART;
		private String busSpecificBitMapping_Profibus; 
        private String busSpecificBitMapping_Profinet; 
		private String busSpecificBitMapping_FF;
		private String note;

		public enum enErrorCategories
		{
			None = 0x00,
			Failure = 0x01,
			FunctionCheck = 0x02,
			OutOfSpecification = 0x03,
			Maintanance = 0x04,
			Events = 0x05
		}


		/// <summary>
		/// All strings start empty and both text lists start empty, so CompareTo and Clone see no
		/// null fields on an object built this way.
		/// </summary>
		public DeviceErrorCode()
		{
			category = DeviceErrorCode.enErrorCategories.None;
			errorCode = 0;
			labelId = String.Empty;
			label = String.Empty;
			reasonTexte = new ErrorTextKontextCollection ();
            removalTexte = new ErrorTextKontextCollection ();
			busSpecificBitMapping_VVO = string.Empty;
			busSpecificBitMapping_HART = string.Empty;
            busSpecificBitMapping_Profibus = string.Empty;
            busSpecificBitMapping_Profinet = string.Empty;
			busSpecificBitMapping_FF = string.Empty;
			note = string.Empty;
		}

		/// <summary>
		/// Only category, code, labels and the two text lists are set here; the bus mappings and
		/// Note keep their default null, so CompareTo against an entry from the parameterless
		/// constructor returns false even when both look blank.
		/// </summary>
		public DeviceErrorCode(DeviceErrorCode.enErrorCategories category, int errorCode, String labelId, String label)
		{
			this.category = category;
			this.errorCode = errorCode;
			this.labelId = labelId;
			this.label = label;
			reasonTexte = new ErrorTextKontextCollection();
			removalTexte = new ErrorTextKontextCollection();
		}

		/// <summary>
		/// Field-by-field equality, separate from the IComparable ordering below. The text lists
		/// must have the same length and match pairwise in order, so the same texts in a different
		/// order count as different.
		/// </summary>
		public bool CompareTo(DeviceErrorCode obj)
		{
			if (this.Category.ToString () != obj.Category. ToString ())
				return false;
			if (errorCode != obj.ErrorCode)
				return false;
			if (this.LabelId != obj.LabelId)
				return false;
			if (this.Label != obj.Label)
				return false;
			if (reasonTexte.Count != obj.ReasonTexte.Count)
				return false;
			for (int i = 0; i < reasonTexte.Count; i++)
			{
				if (reasonTexte[i].LabelId != obj.ReasonTexte[i].LabelId)
					return false;
				if (reasonTexte[i].Label != obj.ReasonTexte[i].Label)
					return false;
			}
			if (removalTexte.Count != obj.RemovalTexte.Count)
				return false;
			for (int i = 0; i < removalTexte.Count; i++)
			{
				if (removalTexte[i].LabelId != obj.removalTexte[i].LabelId)
					return false;
				if (removalTexte[i].Label != obj.removalTexte[i].Label)
					return false;
			}
			if (busSpecificBitMapping_VVO != obj.BusSpecificBitMapping_VVO)
				return false;
			if (busSpecificBitMapping_HART != obj.BusSpecificBitMapping_HART)
				return false;			
			if (busSpecificBitMapping_Profibus != obj.BusSpecificBitMapping_Profibus)
				return false;
            if (busSpecificBitMapping_Profinet != obj.BusSpecificBitMapping_Profinet)
                return false;
			if (busSpecificBitMapping_FF != obj.BusSpecificBitMapping_FF)
				return false;
			if (note != obj.Note)
				return false;
			return true;
		}

		#region Properties für XML Serialisierung
		[XmlAttribute]
		public DeviceErrorCode.enErrorCategories Category
		{
			get { return category; }
			set { category = value; }
		}

		[XmlAttribute]
		public int ErrorCode
		{
			get { return errorCode; }
			set { errorCode = value; }
		}

		[XmlAttribute]
		public String LabelId
		{
			get { return this.labelId; }
			set { this.labelId = value; }
		}

		[XmlAttribute]
		public String Label
		{
			get { return this.label; }
			set { this.label = value; }
		}

		[XmlArrayItem(typeof(ErrorTextContext))]
		public ErrorTextKontextCollection ReasonTexte
		{
			get { return reasonTexte; }
			set { reasonTexte = value; }
		}
		[XmlArrayItem(typeof(ErrorTextContext))]
		public ErrorTextKontextCollection RemovalTexte
		{
			get { return removalTexte; }
			set { removalTexte = value; }
		}

		/// <summary>Bit-Nr 16 (Global-Error) bis 31 (Local error)</summary>
		[XmlAttribute]
		public string BusSpecificBitMapping_VVO
		{
			get { return busSpecificBitMapping_VVO; }
			set { busSpecificBitMapping_VVO = value; }
		}

		[XmlAttribute]
		public string BusSpecificBitMapping_HART
		{
			get { return busSpecificBitMapping_HART; }
			set { busSpecificBitMapping_HART = value; }
		}
		[XmlAttribute]
		public string BusSpecificBitMapping_Profibus
		{
			get { return busSpecificBitMapping_Profibus; }
			set { busSpecificBitMapping_Profibus = value; }
		}
        [XmlAttribute]
        public string BusSpecificBitMapping_Profinet
        {
            get { return busSpecificBitMapping_Profinet; }
            set { busSpecificBitMapping_Profinet = value; }
        }
		[XmlAttribute]
		public string BusSpecificBitMapping_FF
		{
			get { return busSpecificBitMapping_FF; }
			set { busSpecificBitMapping_FF = value; }
		}

		[XmlAttribute]
		public string Note
		{
			get { return note; }
			set { note = value; }
		}

		#endregion //  Properties für XML Serialisierung

		/// <summary>
		/// Kennbuchstabe der Kategorie (F, C, M, S), null für alle übrigen Kategorien.
		/// </summary>
		public string CategoryId
		{
			get
			{
				// Events and None fall to the default and give null, so callers must handle a
				// missing letter.
				switch (this.Category)
				{
					case DeviceErrorCode.enErrorCategories.Failure:
						return "F";
						
					case DeviceErrorCode.enErrorCategories.FunctionCheck:
						return "C";
						
					case DeviceErrorCode.enErrorCategories.Maintanance:
						return "M";
						
					case DeviceErrorCode.enErrorCategories.OutOfSpecification:
						return "S";
						
					default:
						return null;
				}

			}
		}

		/// <summary>
		/// Reason and removal texts are copied entry by entry through
		/// ErrorTextKontextCollection.Clone, so editing the clone's lists leaves this entry
		/// untouched; the string fields share references to immutable strings.
		/// </summary>
		public DeviceErrorCode Clone()
		{
			DeviceErrorCode deviceErrorCode = new DeviceErrorCode();
			deviceErrorCode.Category = this.category;
			deviceErrorCode.ErrorCode = this.errorCode;
			deviceErrorCode.LabelId = this.labelId;
			deviceErrorCode.Label = this.label;
			deviceErrorCode.ReasonTexte = this.reasonTexte.Clone();
			deviceErrorCode.RemovalTexte = this.removalTexte.Clone();
			deviceErrorCode.BusSpecificBitMapping_VVO = this.busSpecificBitMapping_VVO;
			deviceErrorCode.BusSpecificBitMapping_HART = this.busSpecificBitMapping_HART;
			deviceErrorCode.BusSpecificBitMapping_Profibus = this.busSpecificBitMapping_Profibus;
            deviceErrorCode.BusSpecificBitMapping_Profinet = this.busSpecificBitMapping_Profinet;
			deviceErrorCode.BusSpecificBitMapping_FF = this.busSpecificBitMapping_FF;
			deviceErrorCode.Note = this.note;
			return deviceErrorCode;
		}

		/// <summary>
		/// Ermittelt numerischen Wert zur Kategorie (je höher der Wert, desto schwerwiegender)
		/// </summary>
		/// <param name="code">Device-Error-Code</param>
		/// <returns></returns>
		private int Severity(DeviceErrorCode code)
		{
			// Events and None both fall to 0, so they rank below Maintanance and tie with each
			// other when sorting.
			switch (code.Category)
			{
				case DeviceErrorCode.enErrorCategories.Failure:
					return (4);

				case DeviceErrorCode.enErrorCategories.FunctionCheck:
					return (3);

				case DeviceErrorCode.enErrorCategories.OutOfSpecification:
					return (2);

				case DeviceErrorCode.enErrorCategories.Maintanance:
					return (1);

				default:
					return (0);
			}
		}

		/// <summary>
		/// Ermitteln der Device-Error-Kategorie zur passenden Severity
		/// </summary>
		/// <param name="code"></param>
		/// <returns></returns>
		public static enErrorCategories GetDeviceErrorCode(int code)
		{
			// Inverse of Severity for 1 to 4; any other number gives None, so an Events entry
			// mapped through Severity (0) and back yields None, not Events.
			switch (code)
			{
				case 4:
					return DeviceErrorCode.enErrorCategories.Failure;

				case 3:
					return DeviceErrorCode.enErrorCategories.FunctionCheck;

				case 2:
					return DeviceErrorCode.enErrorCategories.OutOfSpecification;

				case 1:
					return DeviceErrorCode.enErrorCategories.Maintanance;

				default:
					return DeviceErrorCode.enErrorCategories.None;
			}
		}

		#region IComparable Members

		/// <summary>
		/// Vergleichsmethode um die Geräteereignisse in absteigender Reihenfolge 
		/// nach der Wichtigkeit zu sortieren.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public int CompareTo(Object obj)
		{
			// The argument's severity is compared with this one's, reversing the usual order. For
			// this Failure (4) and obj Maintanance (1), 1.CompareTo(4) is negative, so this sorts
			// first. A non-DeviceErrorCode argument throws on the cast, and null throws inside
			// Severity.
			return (Severity((DeviceErrorCode)obj).CompareTo(Severity(this)));
		}
		#endregion
	}

	public class DeviceErrorCodeCollection : List<DeviceErrorCode>
	{
		/// <summary>
		/// Gibt den ErrorCode mit den entsprechenden ErrorCode zurueck.
		/// </summary>
		/// <param name="errorCode">Gesuchter Fehlercode</param>
		/// <returns></returns>
		public DeviceErrorCode GetItemByErrorCode(int errorCode)
		{
			// Linear scan that returns the first entry with the code, so later duplicates are
			// never found; null when none matches.
			for (int i = 0; i < this.Count; i++)
			{
				if (this[i].ErrorCode == errorCode)
				{
					return this[i];
				}
			}
			return null;
		}
	}
	public class ErrorTextKontextCollection : List<ErrorTextContext>
	{
		/// <summary>
		/// Returns the first context whose LabelId matches exactly (case-sensitive), or null.
		/// </summary>
		public ErrorTextContext GetItemByLabelId(String labelID)
		{
			for (int iCount = 0; iCount < this.Count; iCount++)
			{
				if (this[iCount].LabelId == labelID)
				{
					return this[iCount];
				}
			}
			return null;
		}

		/// <summary>
		/// Builds new ErrorTextContext objects instead of copying references, which
		/// DeviceErrorCode.Clone relies on for an independent copy.
		/// </summary>
		public ErrorTextKontextCollection Clone()
		{
			ErrorTextKontextCollection erronTextKontexte = new ErrorTextKontextCollection();
			foreach (ErrorTextContext erronTextKontext in this)
			{
				ErrorTextContext newErrontTextContext = new ErrorTextContext();
				newErrontTextContext.LabelId = erronTextKontext.LabelId;
				newErrontTextContext.Label = erronTextKontext.Label;
				erronTextKontexte.Add(newErrontTextContext);
			}
			return erronTextKontexte;
		}

	}
}
