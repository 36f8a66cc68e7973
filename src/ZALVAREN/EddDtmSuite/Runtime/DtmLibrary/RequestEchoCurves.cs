/*
 * Holds a request naming which echo-curve data to upload, together with the false-signal settings,
 * and exchanges it as XML through SerializeXml and DeSerializeXml. Each public property maps to an
 * attribute of the root element. IsInitialized is kept out of the XML and becomes true the first
 * time most of the boolean flags are set to true. Clone copies the fields directly, including that
 * mark, without going through the setters.
 */
using System;
using System.Web;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class RequestEchoCurves
    {
        private bool falseSignalUpload = false;
        private bool echoCurveUpload = false;
        private bool rwCurveUpload = false;
        private bool blpCurveUpload = false;
        private bool swCurveUpload = false;
        private bool rwLinCurveUpload = false;
        private bool echosUpload = false;
        private bool falseSignal = false;
        private int falseSignalMode = 0;
        private double falseSignalStart = 0;
        private double falseSignalEnd = 0;
        private bool falseSignalEdit = false;
        private bool falseSignalEditId = false;
        private double falseSignalEditStart = 0;
        private double falseSignalEditEnd = 0;
        private int falseSignalEditAmp = 0;
        private bool falseSignalDownload = false;
        /// <summary>
        /// Scan rate starts at 1 and NewEcholoader at true; all other values start false or 0.
        /// </summary>
        private int scanRate = 1;
        private bool optionExtendedRange = false;
        private bool optionLoadEchoData = false;
        private bool newEcholoader = true;
        /// <summary>
        /// Set by flag setters on a true value and never cleared by any setter; field initializers
        /// don't touch it, so a new instance starts uninitialized even though NewEcholoader is
        /// true.
        /// </summary>
        private bool bInitialized = false;

        /// <summary>
        /// Public parameterless constructor, which XmlSerializer needs to create instances.
        /// </summary>
        public RequestEchoCurves()
        {}

        [XmlAttribute]
        public bool FalseSignalUpload
        {
            get { return falseSignalUpload; }
            // Setting true marks the request initialized; setting false leaves the mark as it was.
            set { falseSignalUpload = value; if (value) bInitialized = true; }
        }
        [XmlAttribute]
        public bool EchoCurveUpload
        {
            get { return echoCurveUpload; }
            set { echoCurveUpload = value; if (value) bInitialized = true; }
        }
        [XmlAttribute]
        public bool EchosUpload
        {
            get { return echosUpload; }
            set { echosUpload = value; if (value) bInitialized = true; }
        }
        [XmlAttribute]
        public bool RwCurveUpload
        {
            get { return rwCurveUpload; }
            set { rwCurveUpload = value; if (value) bInitialized = true; }
        }
        [XmlAttribute]
        public bool BlpCurveUpload
        {
            get { return blpCurveUpload; }
            set { blpCurveUpload = value; if (value) bInitialized = true; }
        }
        [XmlAttribute]
        public bool SwCurveUpload
        {
            get { return swCurveUpload; }
            set { swCurveUpload = value; if (value) bInitialized = true; }
        }
        [XmlAttribute]
        public bool RwLinCurveUpload
        {
            get { return rwLinCurveUpload; }
            set { rwLinCurveUpload = value; if (value) bInitialized = true; }
        }
        [XmlAttribute]
        public bool FalseSignal
        {
            get { return falseSignal; }
            set { falseSignal = value; if (value) bInitialized = true; }
        }
        /// <summary>
        /// Numeric settings never change IsInitialized.
        /// </summary>
        [XmlAttribute]
        public int FalseSignalMode
        {
            get { return falseSignalMode; }
            set { falseSignalMode = value; }
        }
        [XmlAttribute]
        public double FalseSignalStart
        {
            get { return falseSignalStart; }
            set { falseSignalStart = value; }
        }
        [XmlAttribute]
        public double FalseSignalEnd
        {
            get { return falseSignalEnd; }
            set { falseSignalEnd = value; }
        }
        [XmlAttribute]
        public bool FalseSignalEdit
        {
            get { return falseSignalEdit; }
            set { falseSignalEdit = value; if (value) bInitialized = true; }
        }
        [XmlAttribute]
        public bool FalseSignalEditId
        {
            get { return falseSignalEditId; }
            set { falseSignalEditId = value; if (value) bInitialized = true; }
        }
        [XmlAttribute]
        public double FalseSignalEditStart
        {
            get { return falseSignalEditStart; }
            set { falseSignalEditStart = value; }
        }
        [XmlAttribute]
        public double FalseSignalEditEnd
        {
            get { return falseSignalEditEnd; }
            set { falseSignalEditEnd = value; }
        }
        [XmlAttribute]
        public int FalseSignalEditAmp
        {
            get { return falseSignalEditAmp; }
            set { falseSignalEditAmp = value; }
        }
        [XmlAttribute]
        public bool OptionExtendedRange
        {
            get { return optionExtendedRange; }
            set { optionExtendedRange = value; if (value) bInitialized = true; }
        }
        [XmlAttribute]
        public bool OptionLoadEchoData
        {
            get { return optionLoadEchoData; }
            set { optionLoadEchoData = value; if (value) bInitialized = true; }
        }
        [XmlAttribute]
        public int ScanRate
        {
            get { return scanRate; }
            set  { scanRate = value; }
        }
        [XmlAttribute]
        public bool NewEcholoader
        {
            get { return newEcholoader; }
            set { newEcholoader = value; if (value) bInitialized = true; }
        }
        /// <summary>
        /// Unlike the other boolean flags, setting this true does not mark the request initialized.
        /// </summary>
        [XmlAttribute]
        public bool FalseSignalDownload
        {
            get { return falseSignalDownload; }
            set { falseSignalDownload = value; }
        }

        /// <summary>
        /// Writes through a StringWriter, so the XML declaration names UTF-16. Attributes holding
        /// default values are written too, including NewEcholoader="true".
        /// </summary>
        public string SerializeXml()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(RequestEchoCurves));
            StringWriter sw = new StringWriter();

            serializer.Serialize(sw, this);

            return sw.ToString();

        }

        /// <summary>
        /// Malformed XML or an unexpected root element makes XmlSerializer throw
        /// InvalidOperationException. IsInitialized on the result comes from setters run while
        /// reading, so XML written by SerializeXml with NewEcholoader true comes back initialized.
        /// </summary>
        public static RequestEchoCurves DeSerializeXml(String content)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(RequestEchoCurves));
            StringReader reader = new StringReader(content);

            RequestEchoCurves requestEchoCurves = (RequestEchoCurves)deserializer.Deserialize(reader);

            return requestEchoCurves;
        }

        [XmlIgnore]
        public bool IsInitialized
        {
            get { return bInitialized; }
        }

        /// <summary>
        /// Field-by-field copy that bypasses the setters, so bInitialized is copied as it is
        /// instead of recomputed; any new field must be added here, or clones get its default.
        /// </summary>
        public RequestEchoCurves Clone()
        {
            RequestEchoCurves rec = new RequestEchoCurves();
            rec.falseSignalUpload = falseSignalUpload;
            rec.echoCurveUpload = echoCurveUpload;
            rec.rwCurveUpload = rwCurveUpload;
            rec.blpCurveUpload = blpCurveUpload;
            rec.swCurveUpload = swCurveUpload;
            rec.rwLinCurveUpload = rwLinCurveUpload;
            rec.echosUpload = echosUpload;
            rec.falseSignal = falseSignal;
            rec.falseSignalMode = falseSignalMode;
            rec.falseSignalStart = falseSignalStart;
            rec.falseSignalEnd = falseSignalEnd;
            rec.falseSignalEdit = falseSignalEdit;
            rec.falseSignalEditId = falseSignalEditId;
            rec.falseSignalEditStart = falseSignalEditStart;
            rec.falseSignalEditEnd = falseSignalEditEnd;
            rec.falseSignalEditAmp = falseSignalEditAmp;
            rec.falseSignalDownload = falseSignalDownload;
            rec.scanRate = scanRate;
            rec.optionExtendedRange = optionExtendedRange;
            rec.optionLoadEchoData = optionLoadEchoData;
            rec.newEcholoader = newEcholoader;
            rec.bInitialized = bInitialized;
            return rec;
        }
    }

}
