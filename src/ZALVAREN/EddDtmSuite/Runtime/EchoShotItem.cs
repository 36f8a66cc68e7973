/*
 * Holds one element of an echo record as an item type plus its text form, and the text is the only
 * form it stores. The Data setter turns a typed value into that text according to the current item
 * type, and EchoShot.GetItemData parses it back. XmlSerializer stores both parts as attributes.
 */
using System;
using System.Globalization;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Datenstruktur für das Element eines Datensatzes
    /// </summary>
    [Serializable]
	public class EchoShotItem
	{
        EchoShot.EchoShotItems itemType;
        string serializedData;

		// Eigenschaften

        [System.Xml.Serialization.XmlAttribute()]
        public EchoShot.EchoShotItems ItemType
        {
            get { return itemType; }
            set { itemType = value; }
        }

        [System.Xml.Serialization.XmlAttribute()]
        public string SerializedData
        {
            get { return serializedData; }
            set { serializedData = value; }
        }

        [System.Xml.Serialization.XmlIgnore()]
        public object Data
        {
            set
            {
				// The conversion follows itemType as it is already set, so ItemType must be
				// assigned before Data. For the listed curve and data items, value must be of the
				// matching class; any other object, or null, makes the as-cast yield null, and the
				// Serialize call then throws NullReferenceException.
				switch (itemType)
				{
                    case EchoShot.EchoShotItems.Echokurve:
                    case EchoShot.EchoShotItems.Rohwertkurve:
                    case EchoShot.EchoShotItems.Stoerechokurve:
                    case EchoShot.EchoShotItems.log_Echokurve:
                    case EchoShot.EchoShotItems.B_Leerprofil:
                        {
                            serializedData = (value as EchoKurveData).Serialize();
                            break;
                        }
					case EchoShot.EchoShotItems.DetectionCurveP3:
					case EchoShot.EchoShotItems.EchoCurveP3:
					case EchoShot.EchoShotItems.RawCurveP3:
					case EchoShot.EchoShotItems.FalseSignalCurveP3:
                    case EchoShot.EchoShotItems.EchoCurveComparisonP3:
                    case EchoShot.EchoShotItems.SilFunctionTestCurve:
						{
							serializedData = (value as CurveDataP3).Serialize();
							break;
						}
					case EchoShot.EchoShotItems.OverfillingDetectionDataP3:
						{
							serializedData = (value as OverfillingDetectionDataP3).Serialize();
							break;
						}
                    case EchoShot.EchoShotItems.AbgleichInfoP2:
                        {
                            serializedData = (value as AbgleichInformationen).Serialize();
                            break;
                        }
					case EchoShot.EchoShotItems.SilFunctionTestData:
						{
							serializedData = (value as SilFunctionTestData).Serialize();
							break;
						}
					default:
						// Numbers use the invariant culture, so 2.5 becomes "2.5" rather than
						// "2,5". Other values fall back to ToString, and null throws.
						if (value is Double)
							serializedData = ((Double)value).ToString(CultureInfo.InvariantCulture);
						else if (value is float)
							serializedData = ((float)value).ToString(CultureInfo.InvariantCulture);
						else if (value is DateTime)
							serializedData = ((DateTime)value).ToString(CultureInfo.InvariantCulture);
						else serializedData = value.ToString();
						break;
                }
            }
        }
		// Konstruktoren
        public EchoShotItem()
        {
            // XmlSerializer needs this parameterless constructor, which defaults to Echokurve with
            // empty text.
            serializedData = "";
            itemType = EchoShot.EchoShotItems.Echokurve;
        }

        public EchoShotItem(EchoShot.EchoShotItems itemType)
        {
            this.itemType = itemType;
            serializedData = "";
        }

        public EchoShotItem(EchoShot.EchoShotItems itemType, string stringData)
        {
            this.itemType = itemType;
            serializedData = stringData;
        }
	}
}
