/*
 * Defines an abstract linearization curve as paired X and Y arrays, with XML round-trips through a
 * serializer rooted at the base type. The XmlInclude list lets that serializer write and read each
 * listed subclass polymorphically. Serialize and DeSerialize work on strings, while
 * SaveObjectAsXml and ReadObjectFromXml work on files. Of the two readers, only DeSerialize calls
 * Initialize on the result. SimpleLinCurve keeps 34-slot arrays and uses Np to count how many
 * leading points are valid.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Newtonsoft.Json;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    [XmlInclude(typeof(SimpleLinCurve))]
    [XmlInclude(typeof(TankDefinitionBase))]
    [XmlInclude(typeof(TankDefinitionSt))]
    [XmlInclude(typeof(TankDefinitionLy))]
    [XmlInclude(typeof(TankDefinitionSphere))]
    [XmlInclude(typeof(TankDefinitionSegment))]
    [XmlInclude(typeof(TankDefinitionFormula))]
    [XmlInclude(typeof(TankDefinitionIsco))]
    [XmlInclude(typeof(TankDefinitionMcert))]
    public abstract class LinCurveDefinition
    {
        /// <summary>
        /// SimpleLinCurve sets this to ToString(). No class shown overrides ToString, so that gives
        /// the full type name.
        /// </summary>
        public string TypeId;

        /// <summary>
        /// DeSerialize calls this on each successfully read object; the base version does nothing.
        /// </summary>
        public virtual void Initialize()
        {

        }
        /// <summary>
        /// Xp, Yp and Np are marked XmlIgnore, so the serializer does not write the point data
        /// through these properties.
        /// </summary>
        [XmlIgnore]
        public abstract double[]  Xp {get; set;}
        [XmlIgnore]
        public abstract double[]  Yp {get; set;}
        [XmlIgnore]
        public abstract int Np { get;}

        public string Serialize()
        {
            // Because the serializer is typed to the base class, a subclass instance is written
            // with its type marked. A runtime type missing from the XmlInclude list makes
            // Serialize throw.
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(LinCurveDefinition));
            using (StringWriter textWriter = new StringWriter())
            {
                xmlSerializer.Serialize(textWriter, this);
                return textWriter.ToString();
            }
        }
        /// <summary>
        /// Any failure, such as malformed XML, an unknown type, or an exception thrown by
        /// Initialize, returns null instead of throwing.
        /// </summary>
        public static LinCurveDefinition DeSerialize(string content)
        {
            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(LinCurveDefinition));
                using (StringReader textReader = new StringReader(content))
                {
                    LinCurveDefinition tmp = (LinCurveDefinition)xmlSerializer.Deserialize(textReader);
                    tmp.Initialize();
                    return tmp;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static bool SaveObjectAsXml(LinCurveDefinition obj, string path)
        {
            // The writer is opened before the try block. A path that cannot be opened therefore
            // throws to the caller instead of returning false.
            TextWriter textWriter = new StreamWriter(path);
            try
            {
                XmlSerializer XmlSer = new XmlSerializer(typeof(LinCurveDefinition));

                XmlSer.Serialize(textWriter, obj);
                // Closing flushes the written XML to the file.
                textWriter.Close();

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static LinCurveDefinition ReadObjectFromXml(string path)
        {
            // As in SaveObjectAsXml, opening the file happens outside the try block. Unlike
            // DeSerialize, the result here does not get Initialize called.
            TextReader textReader = new StreamReader(path);
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(LinCurveDefinition));
            try
            {
                LinCurveDefinition ret = (LinCurveDefinition)xmlSerializer.Deserialize(textReader);
                textReader.Close();
                return ret;
            }
            catch (Exception)
            {
                return null;
            }
        }

       
    }

    public class SimpleLinCurve : LinCurveDefinition
    {
        public SimpleLinCurve()
        {
            TypeId = this.ToString();
            // Field initializers run before this body, so dMin is 0 and dMax is 100 here. Only
            // points (0,0) and (100,100) are set, and the other 32 slots stay 0.
            xp = new double[34];
            yp = new double[34];

            xp[0] = dMin;
            yp[0] = dMin;

            xp[1] = dMax;
            yp[1] = dMax;
        }

        private double[] xp;
        private double[] yp;

        [XmlIgnore]
        public override double[] Xp
        {
            get
            {
                return xp;
            }

            set
            {
                xp = value;
            }
        }

        [XmlIgnore]
        public override double[] Yp
        {
            get
            {
                return yp;
            }

            set
            {
                yp = value;
            }
        }

        [XmlIgnore]
        [JsonIgnore]
        public override int Np
        {
            get
            {
                // A trace with the constructor's defaults, xp = [0,100,0,...]: when not showing
                // all values, i=1 rounds to 100 >= dMax, so Np is 2 and the end point is included.
                // When showing all values, i=2 drops from 100 to 0, so Np is again 2. Rounding to
                // 6 places lets a value like 99.9999999 count as reaching the maximum.
                double prev = Double.MinValue;
                int np = xp.Length;
                for (int i = 0; i < xp.Length; i++)
                {
                    if (!bShowAllValues)
                    {
                        if (Math.Round(xp[i], 6) >= dMax)
                        {
                            np = i + 1;
                            break;
                        }
                    }

                    if (xp[i] < prev)
                    {
                        np = i;
                        break;
                    }
                    prev = xp[i];
                }
                return np;
            }
        }

        /// <summary>
        /// Setting Min or Max does not change the existing points. Max only moves the cutoff that
        /// Np uses.
        /// </summary>
        public double Min
        {
            set
            {
                dMin = value;
            }
        }

        public double Max
        {
            set
            {
                dMax = value;
            }
        }

        /// <summary>
        /// This starts at -1; the class only stores the value and never reads it itself.
        /// </summary>
        int iSelectedIndex = -1;

        public int SelectedIndex
        {
            get { return iSelectedIndex; }
            set { iSelectedIndex = value; }
        }

        double dMin = 0;
        double dMax = 100;

        bool bShowAllValues = false;

        public bool ShowAllValues
        {
            get { return bShowAllValues; }
            set { bShowAllValues = value; }
        }
    }
}
