/*
 * Holds a device's trend settings as plain fields. It maps them to a curve key string and converts
 * them to and from XML. GetCurveName parses the sub-device id and picks one of four private
 * mappers. Each mapper switches on trendMesswertAuswahl and then tests trendMesswertNr,
 * trendMesswertSelect and sometimes trendMerkmalMeh through isDruckMeh. The mappers share no state
 * beyond the fields, so the setters must run before GetCurveName or GetUnit for the result to
 * reflect them. Every field has a public get/set property, which is what XmlSerializer writes in
 * SerializeXml and reads back in DeSerializeXml.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// The attribute marks the class for runtime serialization. The XML path ignores it and relies
	/// instead on the public properties and the public parameterless constructor.
	/// </summary>
	[Serializable]
	public class DeviceTrendInfo
	{
		
		/// <summary>
		/// Stamped by the constructor. After DeSerializeXml it holds whatever the XML carried, or
		/// the constructor value if the element was absent.
		/// </summary>
		private string version;
		private string dtmVersion;
		private double density;
		private int trendMerkmalStart;
		private int trendMerkmalStop;
		/// <summary>
		/// A unit number, not a name. GetUnit turns it into text, and isDruckMeh and the cap branch
		/// compare it against numbers returned by UnitList.UnitNo.
		/// </summary>
		private int trendMerkmalMeh;
		private int trendOptionModus;
		private int trendOptionTemp;
		private int trendOptionStart;
		private int trendOptionStop;
		private double trendMerkmalRaster;
		private double trendMerkmalDifferenz;
		private double trendMerkmalStartVal;
		private double trendMerkmalStopVal;
		/// <summary>
		/// Selects the outer switch case in every curve mapper. A value with no matching case makes
		/// the mapper return the empty string.
		/// </summary>
		private int trendMesswertAuswahl;
		private int trendMesswertNr;
		private int trendMesswertSelect;
		private int trendOptionStopAuto;
		private int trendAktAnzahl;
		private double trendStartTime;
		private double trendLoadTime;
		private string trendMesswertTag;
		private int trendCurveNr;
		private int trendTriggerValue;
		private string trendTriggerTextId;
		private string trendValueTextId;
		private string trendTempTextId;
		private int trendValueFormat;
		private int trendTempFormat;
		
		
		/// <summary>
		/// XmlSerializer runs this constructor before applying the values it reads, so any element
		/// missing from the input keeps the defaults set here.
		/// </summary>
		public DeviceTrendInfo()
		{
			version = "0.92";
			dtmVersion = "0.001.001";
			density = 0;
			trendMerkmalStart = 0;
			trendMerkmalStop = 0;
			trendMerkmalMeh = 0;
			trendOptionModus = 0;
			trendOptionTemp = 0;
			trendOptionStart = 0;
			trendOptionStop = 0;
			trendMerkmalRaster = 0;
			trendMerkmalDifferenz = 0;
			trendMerkmalStartVal = 0;
			trendMerkmalStopVal = 0;
			trendMesswertAuswahl = 0;
			trendMesswertNr = 0;
			trendMesswertSelect = 0;
			trendOptionStopAuto = 0;
			trendAktAnzahl = 0;
			trendStartTime = 0;
			trendLoadTime = 0;
			// Strings start empty rather than null, so they are written as empty elements instead
			// of being left out of the XML.
			trendMesswertTag = "";
			trendCurveNr = 0;
			trendTriggerValue = 0;
			trendTriggerTextId = "";
			trendValueTextId = "";
			trendTempTextId = "";
			// These two are the only non-zero numeric defaults.
			trendValueFormat = 3;
			trendTempFormat = 1;
		}
		
		public int TrendMerkmalStart
		{
			get
			{
				return this.trendMerkmalStart;
			}
			set
			{
				this.trendMerkmalStart = value;
			}
		}
		public int TrendMerkmalStop
		{
			get { return trendMerkmalStop; }
			set { trendMerkmalStop = value; }
		}
		public int TrendMerkmalMeh
		{
			get { return trendMerkmalMeh; }
			set { trendMerkmalMeh = value; }
		}
		public int TrendOptionModus
		{
			get { return trendOptionModus; }
			set { trendOptionModus = value; }
		}
		public int TrendOptionTemp
		{
			get { return trendOptionTemp; }
			set { trendOptionTemp = value; }
		}
		public int TrendOptionStart
		{
			get { return trendOptionStart; }
			set { trendOptionStart = value; }
		}
		public int TrendOptionStop
		{
			get { return trendOptionStop; }
			set { trendOptionStop = value; }
		}
		public double TrendMerkmalRaster
		{
			get { return trendMerkmalRaster; }
			set { trendMerkmalRaster = value; }
		}
		public double TrendMerkmalDifferenz
		{
			get { return trendMerkmalDifferenz; }
			set { trendMerkmalDifferenz = value; }
		}
		public double TrendMerkmalStartVal
		{
			get { return trendMerkmalStartVal; }
			set { trendMerkmalStartVal = value; }
		}
		public double TrendMerkmalStopVal
		{
			get { return trendMerkmalStopVal; }
			set { trendMerkmalStopVal = value; }
		}
		public int TrendMesswertAuswahl
		{
			get { return trendMesswertAuswahl; }
			set { trendMesswertAuswahl = value; }
		}
		public int TrendMesswertNr
		{
			get { return trendMesswertNr; }
			set { trendMesswertNr = value; }
		}
		public int TrendMesswertSelect
		{
			get { return trendMesswertSelect; }
			set { trendMesswertSelect = value; }
		}
		public int TrendOptionStopAuto
		{
			get { return trendOptionStopAuto; }
			set { trendOptionStopAuto = value; }
		}
		public int TrendAktAnzahl
		{
			get { return trendAktAnzahl; }
			set { trendAktAnzahl = value; }
		}
		public double TrendStartTime
		{
			get { return trendStartTime; }
			set { trendStartTime = value; }
		}
		public double TrendLoadTime
		{
			get { return trendLoadTime; }
			set { trendLoadTime = value; }
		}
		public string Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}
		public string DtmVersion
		{
			get
			{
				return this.dtmVersion;
			}
			set
			{
				this.dtmVersion = value;
			}
		}
		public double Density
		{
			get
			{
				return this.density;
			}
			set
			{
				this.density = value;
			}
		}
		public string TrendValueTextId
		{
			get { return trendValueTextId; }
			set { trendValueTextId = value; }
		}
		public string TrendTempTextId
		{
			get { return trendTempTextId; }
			set { trendTempTextId = value; }
		}
		public int TrendValueFormat
		{
			get { return trendValueFormat; }
			set { trendValueFormat = value; }
		}
		public int TrendTempFormat
		{
			get { return trendTempFormat; }
			set { trendTempFormat = value; }
		}
		public string TrendMesswertTag
		{
			get { return trendMesswertTag; }
			set { trendMesswertTag = value; }
		}
		public int TrendCurveNr
		{
			get { return trendCurveNr; }
			set { trendCurveNr = value; }
		}
		public int TrendTriggerValue
		{
			get { return trendTriggerValue; }
			set { trendTriggerValue = value; }
		}
		public string TrendTriggerTextId
		{
			get { return trendTriggerTextId; }
			set { trendTriggerTextId = value; }
		}
		/// <summary>
		/// Builds a new UnitList(2) on every call and looks up the stored unit number. The class
		/// uses the same constructor argument everywhere, so the numbers compared in isDruckMeh
		/// refer to this same list.
		/// </summary>
		public string GetUnit() {
			UnitList unitList = new UnitList(2);
			return unitList.Unit(TrendMerkmalMeh);
		}
		/// <summary>
		/// The sub-device tests run in a fixed order: Met6xx by measuring type first, then HART or
		/// S-version regardless of bus, then Profibus, then FF. A device matching both Met6xx and
		/// HART therefore gets the MET mapping. One that matches none of the four returns the empty
		/// string.
		/// </summary>
		public string GetCurveName(string SubDeviceType) {
			string curveName = "";
			// Ermittlung des Characteristic-Names
			UnitList unitList = new UnitList(2);
			ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(SubDeviceType);
			// Only the selector matters for Met6xx, so the measured-value number and select fields
			// are not consulted on this path.
			if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx) {
				curveName = GetCurvesNameMET();
			} else if (subDevice.IsHartDevice() || subDevice.IsSVersion()) {
				curveName = GetCurvesNameHart(SubDeviceType);
			} else if (subDevice.BusType == ZalvarenSubDeviceId.BusTypes.pb) {
                curveName = GetCurvesNamePb(SubDeviceType);
            } else if (subDevice.BusType == ZalvarenSubDeviceId.BusTypes.ff) {
                curveName = GetCurvesNameFf(SubDeviceType);
            }
			return curveName;
		}
		/// <summary>
		/// Parses the sub-device id again from the string, so its measuring type drives the
		/// fallback keys in case 0 and the flex exceptions.
		/// </summary>
		private string GetCurvesNameHart(string SubDeviceType) {
			string curveName = "";
			ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(SubDeviceType);
			switch (trendMesswertAuswahl) {
				case 0: {
						// These (Nr, Select) pairs are checked before the measuring type, so they
						// win for every device. For example, Nr 2 with Select 2 yields "19" even
						// on a barDif device.
						if (trendMesswertNr == 2 && trendMesswertSelect == 2) {
							curveName = "19";
						} else if (trendMesswertNr == 2 && trendMesswertSelect == 3) {
							curveName = "18";
						} else if (trendMesswertNr == 3 && trendMesswertSelect == 2) {
							curveName = "128";
						} else {
							switch (subDevice.MeasType) {
								case ZalvarenSubDeviceId.MeasuringTypes.barRel:
								case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
									// barRel and barAbs devices get their own key only when the unit
									// is a pressure unit; any other unit falls back to the shared
									// key "2003".
									if (isDruckMeh(trendMerkmalMeh)) {
										curveName = "10144";
									} else {
										curveName = "2003";
									}
									break;
								// Same unit rule as barRel and barAbs, but a pressure unit
								// produces a different key.
								case ZalvarenSubDeviceId.MeasuringTypes.barDif:
									if (isDruckMeh(trendMerkmalMeh)) {
										curveName = "10139";
									} else {
										curveName = "2003";
									}
									break;
								// Only the exact number UnitList returns for "pF" yields "176".
								// Any other unit, including other capacitance units, yields
								// "2003".
								case ZalvarenSubDeviceId.MeasuringTypes.cap:
									UnitList unitList = new UnitList(2);
									if (trendMerkmalMeh == unitList.UnitNo("pF")) {
										curveName = "176";
									} else {
										curveName = "2003";
									}
									break;
								default:
									if(subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex && SubDeviceType.EndsWith("67")) {
                                    // Note: There is a TVT67 in XML File also with the StatusModel-Enum == 2, so this has to be treated as exception, the same was done for the trendMesswertAuswahl == 4
                                    // NOTE: be careful when using subDevice.IsTVT() --> that will include the TVT67 as well
										curveName = "130";
									} else {
										// Every measuring type without its own case lands here,
										// including flex devices whose id does not end in "67".
										curveName = "8";
									}
									break;
							}
						}
					}
					break;
				case 1: {
						// MODBUS-RTU
						if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif && trendMesswertSelect == 4) {
							curveName = "alpha_sId_124";
						} else {
							curveName = "9";
						}
					}
					break;
				case 2: {
						// MODBUS-ASCII
						if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif && trendMesswertSelect == 4 && (trendMesswertNr == 3 || trendMesswertNr == 10)) {
							curveName = "beta_sId_52";
						} else {
							curveName = "11";
						}
					}
					break;
				case 3: {
						// 4..20mA-Strom
						curveName = "10";
					}
					break;
				case 4: {
						// PFD-HART
						// Elektroniktemperatur
						if (trendMesswertNr == 3 && trendMesswertSelect == 2) {
							curveName = "129";
						}
						// Original Signal Linear
                        // Note: There is a TVT67 in XML File also with the StatusModel-Enum == 2, so this has to be treated as exception, the same was done for the rSetting_SubDeviceId == "TVT67"
						if (trendMesswertNr == 1 && trendMesswertSelect == 2) {
							if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex && SubDeviceType.EndsWith("67")) {
								curveName = "131";
							} else {
								curveName = "2003";
							}
						}
					}
					break;
                // Selectors 15 and 17 share one key without any further tests. Selectors 5 to 14,
                // 16 and above 17 fall through every case and return the empty string.
                case 15:
                case 17:
					curveName = "57";
					break;
			}
			return curveName;
		}
		/// <summary>
		/// Profibus variant. barRel, barAbs and barDif share one branch here, unlike the HART variant,
		/// which treats barDif separately.
		/// </summary>
		private string GetCurvesNamePb(string SubDeviceType) {
			string curveName = "";
			ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(SubDeviceType);
			// Same selector field as the HART mapper, but the cases map to different key sets.
			switch (trendMesswertAuswahl) {
				case 0: // MLM
					{
						// Unlike the HART mapper, there is no Nr 2 with Select 3 pair here. That
						// combination reaches the measuring-type switch below.
						if (trendMesswertNr==2 && trendMesswertSelect == 2) 
						{
						    curveName = "19";
                        }
						else if (trendMesswertNr==3 && trendMesswertSelect == 2) 
						{
						    curveName = "128";
                        }
						else {
							switch (subDevice.MeasType) 
							{
								case ZalvarenSubDeviceId.MeasuringTypes.barRel:
								case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
								case ZalvarenSubDeviceId.MeasuringTypes.barDif:
									// Pressure devices need a pressure unit to get "47". Any other
									// unit on them gives "2003".
									if (isDruckMeh(trendMerkmalMeh)) 
									{
                                        curveName = "47";
                                    }
									else
									{
									    curveName = "2003";
                                    }
                                    break;
								default:
                                    if(subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex && SubDeviceType.EndsWith("67")) {
                                    // Note: There is a TVT67 in XML File also with the StatusModel-Enum == 2, so this has to be treated as exception, the same was done for the trendMesswertAuswahl == 4
                                    // NOTE: be careful when using subDevice.IsTVT() --> that will include the TVT67 as well
                                        curveName = "130";
                                    } else {
                                        curveName = "46";
                                    }
                                    break;
							}
						}
					}
					break;
				// The keys are swapped relative to the case 0 fallback: pressure types get "46"
				// here and all other types get "47".
				case 1: // MLM-Temperatur
					switch (subDevice.MeasType) 
					{
						case ZalvarenSubDeviceId.MeasuringTypes.barRel:
						case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
						case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                            curveName = "46";
							break;
						default:
							curveName = "47";
							break;
					}
					break;
				case 2: // PFD
					curveName = "48";
					break;
				case 3: //TBM + Temperaturen Für PFD auf 48 gesetzt
					// The ifs run in sequence, so a later match would overwrite an earlier one.
					// The (Nr, Select) pairs are disjoint, so at most one assigns.
					if (trendMesswertNr==1 && trendMesswertSelect == 2) 
					{
						  curveName = "3741";
					}
					// Both branches apply the identical test, so Nr 3 with Select 2 yields "3800"
					// for any measuring type.
					switch (subDevice.MeasType) 
					{
						case ZalvarenSubDeviceId.MeasuringTypes.barRel:
						case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
						case ZalvarenSubDeviceId.MeasuringTypes.barDif:

							 if (trendMesswertNr==3 && trendMesswertSelect == 2) 
							 {
								curveName = "3800";
							 }

							 break;
						default:

							 if (trendMesswertNr==3 && trendMesswertSelect == 2) 
							 {
								curveName = "3800";
							 }
							break;
					}
					// Temperatur E-Box
					if (trendMesswertNr==18 && trendMesswertSelect == 3) 
					{
						curveName = "123";
					}
					break;
				case 4: // TVT-HART 
					// Elektroniktemperatur
					if (trendMesswertNr==3 && trendMesswertSelect == 2) 
					{
						curveName = "129";
					}
					// Original Signal Linear
                    // Note: There is a TVT67 in XML File also with the StatusModel-Enum == 2, so this has to be treated as exception, the same was done for the rSetting_SubDeviceId == "TVT67"
					if (trendMesswertNr==1 && trendMesswertSelect == 2) 
					{
						if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex && SubDeviceType.EndsWith("67")) {
							curveName = "131";
						} else {
							curveName = "2003";
						}
					}
					break;
			}
			return curveName;
		}
		/// <summary>
		/// FF variant. In case 0 it gives pressure devices "47" without the unit check that the
		/// HART and Profibus mappers apply.
		/// </summary>
		private string GetCurvesNameFf(string SubDeviceType) {
			string curveName = "";
			ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(SubDeviceType);
            switch (trendMesswertAuswahl) 
            {
				case 0: // MLM TBM
					if (trendMesswertNr==2 && trendMesswertSelect == 2) 
					{
						curveName = "19";
                    }
					else if (trendMesswertNr==3 && trendMesswertSelect == 2) 
					{
						curveName = "128";
                    }
					else 
					{
							switch (subDevice.MeasType) 
							{
								case ZalvarenSubDeviceId.MeasuringTypes.barRel:
								case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
								// No isDruckMeh test here, so a barDif device with any unit,
								// pressure or not, yields "47".
								case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                                    curveName = "47";
                                    break;
								default:
                                    if(subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex && SubDeviceType.EndsWith("67")) {
                                    // Note: There is a TVT67 in XML File also with the StatusModel-Enum == 2, so this has to be treated as exception, the same was done for the trendMesswertAuswahl == 4
                                    // NOTE: be careful when using subDevice.IsTVT() --> that will include the TVT67 as well
                                        curveName = "130";
                                    } else {
                                        curveName = "46";
                                    }
                                    break;
							}
					}
					break;
				case 1: // MLM Temperatur TBM Temperatur
					switch (subDevice.MeasType) 
					{
						case ZalvarenSubDeviceId.MeasuringTypes.barRel:
						case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
						case ZalvarenSubDeviceId.MeasuringTypes.barDif:
							curveName = "46";
							break;
						default:
							curveName = "47";
							break;
					}
					break;
				case 2: // PFD
					curveName = "48";
					break;
				// Four sequential ifs with disjoint pairs. For example, Nr 2 with Select 2 yields
				// "121" here, while the Profibus case 3 returns the empty string for that pair.
				case 3: //TBM + Temperaturen Für PFD auf 48 gesetzt
					if (trendMesswertNr==1 && trendMesswertSelect == 2) 
					{
						curveName = "120";
                    }
					if (trendMesswertNr==2 && trendMesswertSelect == 2) 
					{
						curveName = "121";
                    }
					if (trendMesswertNr==3 && trendMesswertSelect == 2) 
					{
						curveName = "122";
                    }
					// Temperatur E-Box
					if (trendMesswertNr==18 && trendMesswertSelect == 3) 
					{
						curveName = "123";
                    }
					break;
				case 4: // TVT-HART 
					// Elektroniktemperatur
					if (trendMesswertNr==3 && trendMesswertSelect == 2) 
					{
						curveName = "129";
                    }
					// Original Signal Linear
                    // Note: There is a TVT67 in XML File also with the StatusModel-Enum == 2, so this has to be treated as exception, the same was done for the rSetting_SubDeviceId == "TVT67"
					if (trendMesswertNr==1 && trendMesswertSelect == 2) 
					{
						if (subDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex && SubDeviceType.EndsWith("67")) {
							curveName = "131";
						} else {
							curveName = "2003";
						}
                    }
					break;
			}
			return curveName;
		}
		/// <summary>
		/// Depends only on trendMesswertAuswahl and ignores the sub-device id. Selectors outside 0
		/// to 3 return the empty string.
		/// </summary>
		private string GetCurvesNameMET() 
		{
			string curveName = "";
			switch (trendMesswertAuswahl) 
			{
				case 0: // LINEAR
					curveName = "3804";
					break;
				case 1: // MODBUS-RTU
					curveName = "9";
					break;
				case 2: // MODBUS-ASCII
					curveName = "11";
					break;
				case 3: // 4..20mA-Strom
					curveName = "10";
					break;
			}
			return curveName;
		}
		/// <summary>
		/// Returns true when the unit number equals the UnitNo result of any of the fourteen listed
		/// names. A new UnitList is built on each call, and every comparison runs even after a
		/// match. The names are passed exactly as written, including the superscript in the two
		/// per-square-centimetre units.
		/// </summary>
		private bool isDruckMeh(int iMeh) 
		{
			
			bool bIsp=false;
			UnitList unitList = new UnitList(2);
            if (iMeh == unitList.UnitNo("inH2O")) bIsp = true;
            if (iMeh == unitList.UnitNo("inHg")) bIsp = true;
            if (iMeh == unitList.UnitNo("ftH2O")) bIsp = true;
            if (iMeh == unitList.UnitNo("mmH2O")) bIsp = true;
			if (iMeh == unitList.UnitNo("mmHg")) bIsp = true;
			if (iMeh == unitList.UnitNo("psi")) bIsp = true;
			if (iMeh == unitList.UnitNo("bar")) bIsp = true;
			if (iMeh == unitList.UnitNo("mbar")) bIsp = true;
			if (iMeh == unitList.UnitNo("g/cm²")) bIsp = true;
			if (iMeh == unitList.UnitNo("kg/cm²")) bIsp = true;
			if (iMeh == unitList.UnitNo("Pa")) bIsp = true;
			if (iMeh == unitList.UnitNo("kPa")) bIsp = true;
			if (iMeh == unitList.UnitNo("torr")) bIsp = true;
			if (iMeh == unitList.UnitNo("ATM")) bIsp = true;
			return bIsp;

		}
		/// <summary>
		/// Writes every public read-write property into an in-memory string. Because a StringWriter
		/// is the target, the XML declaration names UTF-16 as the encoding.
		/// </summary>
		public string SerializeXml()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(DeviceTrendInfo));
			StringWriter textWriter = new StringWriter();
			serializer.Serialize(textWriter, this);
			return textWriter.ToString();
		}

		/// <summary>
		/// Reads a string produced by SerializeXml back into a new instance. A null argument fails
		/// in the StringReader constructor before any parsing.
		/// </summary>
		public static DeviceTrendInfo DeSerializeXml(string content)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(DeviceTrendInfo));
			StringReader textWriter = new StringReader(content);
			XmlReaderSettings settings = new XmlReaderSettings();
			// Input that contains a DOCTYPE fails to read rather than being expanded. With the
			// resolver set to null, no external resource is fetched while parsing.
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			XmlReader xmlReader = XmlReader.Create(textWriter, settings);
			// If the root element does not match this type or the XML is malformed, Deserialize
			// throws InvalidOperationException. Elements it does not recognise are skipped, and
			// missing ones keep the constructor defaults.
			DeviceTrendInfo backup = (DeviceTrendInfo)serializer.Deserialize(xmlReader);
			return backup;
		}
		
	}
}
