/*
 * Holds one impedance curve shot (a timestamp, status and selection codes, application and output
 * modes, three sets of switch-point and threshold adjustments, a single impedance point, two
 * switching states, a covered state and a list of curve points) and converts it to and from two
 * flat formats. SerializeXml and DeSerializeXml use one semicolon-separated string. Serialize and
 * DeSerialize instead write and read a run of length-prefixed strings on a stream, opened by a
 * five-digit record length that Serialize back-patches. Both formats keep the same field order and
 * scale fractional values by 100 into integers, so every writer and its reader must change
 * together. PositinOfNextImpedanceCurveShot uses the length field to step over a stream record
 * without parsing it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using System.Diagnostics;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Filled either through its properties or by the two static readers, which assign the nested
    /// objects' fields directly. The writers and readers therefore expect every nested object to
    /// exist unless a setter has replaced it.
    /// </summary>
    [Serializable()]
    public class ImpedanceCurveShot
    {
        #region Private data
        /// <summary>
        /// OLE Automation date value, the double form that DateTime.FromOADate reads in DateStr.
        /// </summary>
        private double date;
        /// <summary>
        /// Byte length of the last stream record written by Serialize or read by DeSerialize,
        /// counting the length field itself and the closing line break. The text format neither
        /// writes nor reads it.
        /// </summary>
        private int shotDataLenght = 0;
        private bool error;
        private BitEnumImpedanceCurveSelection curveSelection;
        /// <summary>
        /// Both writers cast this to byte, so only values 0 to 255 survive a round trip.
        /// </summary>
        private int status;

        /// <summary>
        /// Created with the shot because the readers assign fields such as application.Application
        /// without creating the objects first.
        /// </summary>
        private ImpedanceApplication application = new ImpedanceApplication();
        private ImpedanceAdjustment emtpyAdjustment = new ImpedanceAdjustment();
        private ImpedanceAdjustment switch1Adjustment = new ImpedanceAdjustment();
        private ImpedanceAdjustment switch2Adjustment = new ImpedanceAdjustment();

        /// <summary>
        /// Single point kept apart from the curve. Both formats store its coordinates as Int16
        /// hundredths, which limits them to the range -327.68 to 327.67.
        /// </summary>
        private ImpedanceCurvePoint impedancePoint = new ImpedanceCurvePoint();
        private ImpedanceSwitchingState switchingState1 = new ImpedanceSwitchingState();
        private ImpedanceSwitchingState switchingState2 = new ImpedanceSwitchingState();
        private ImpedanceCoveredState coveredState = new ImpedanceCoveredState();
        /// <summary>
        /// The accessors below tolerate this being set to null, but both writers read its Count
        /// directly and so need a non-null list.
        /// </summary>
        private ImpedanceCurvePointCollection impedanceCurvePoints = new ImpedanceCurvePointCollection();
        /// <summary>
        /// New shots start as OnlyYValues. The readers overwrite this from the record, or with
        /// XAndYValues for version-1 records, which have no type field.
        /// </summary>
        private EnumPointArrayType impedanceCurvePointType = EnumPointArrayType.OnlyYValues;
        #endregion

        #region Constructor
        public ImpedanceCurveShot()
        {
        }
        #endregion

        #region ImpedanceCurveShot data access methods
        [XmlIgnore]
        public double DateValue
        {
            get { return date; }
            set { date = value; }
        }

        [XmlIgnore]
        public string DateStr
        {
            get
            {
                try
                {
                    // FromOADate returns a value of Unspecified kind, and ToLocalTime treats
                    // Unspecified as UTC, so the displayed time is the stored value shifted by the
                    // local offset and formatted with the current culture.
                    DateTime dt = DateTime.FromOADate(date);
                   
                    dt = dt.ToLocalTime();
                    return dt.ToString();
                }
                catch (Exception exc)
                {
                    // An out-of-range date makes FromOADate throw, and the getter then returns the
                    // exception message as its text in place of a date.
                    System.Diagnostics.Debug.WriteLine("EchoShot::DateStr Error " + exc.Message); 
                    return exc.Message;
                }
            }
        }

        [XmlIgnore]
        public int ShotDataLenght
        {
            get { return shotDataLenght; }
            set { shotDataLenght = value; }
        }

        [XmlIgnore]
        public bool Error
        {
            get { return error; }
            set { error = value; }
        }

        [XmlIgnore]
        public int Status
        {
            get { return status; }
            set { status = value; }
        }

        [XmlIgnore]
        public BitEnumImpedanceCurveSelection CurveSelection
        {
            get { return curveSelection; }
            set { curveSelection = value; }
        }

        /// <summary>
        /// Integer view of CurveSelection used by both formats. The enum cast accepts any int,
        /// including values that are not named members, and stores it unchanged.
        /// </summary>
        [XmlIgnore]
        public int CurveSelectionForSerialize
        {
            get { return (int)CurveSelection; }
            set { CurveSelection = (BitEnumImpedanceCurveSelection)value; }
        }

        [XmlIgnore]
        public ImpedanceApplication Application
        {
            get { return application; }
            set { application = value; }
        }

        [XmlIgnore]
        public ImpedanceAdjustment EmtpyAdjustment
        {
            get { return emtpyAdjustment; }
            set { emtpyAdjustment = value; }
        }

        [XmlIgnore]
        public ImpedanceAdjustment Switch1Adjustment
        {
            get { return switch1Adjustment; }
            set { switch1Adjustment = value; }
        }

        [XmlIgnore]
        public ImpedanceAdjustment Switch2Adjustment
        {
            get { return switch2Adjustment; }
            set { switch2Adjustment = value; }
        }

        [XmlIgnore]
        public ImpedanceCurvePoint ImpedancePoint
        {
            get { return impedancePoint; }
            set { impedancePoint = value; }
        }

        [XmlIgnore]
        public ImpedanceSwitchingState SwitchingState1
        {
            get { return switchingState1; }
            set { switchingState1 = value; }
        }

        [XmlIgnore]
        public ImpedanceSwitchingState SwitchingState2
        {
            get { return switchingState2; }
            set { switchingState2 = value; }
        }

         [XmlIgnore]
        public ImpedanceCoveredState CoveredState
        {
            get { return coveredState; }
            set { coveredState = value; }
        }

        [XmlIgnore]
        public EnumPointArrayType ImpedanceCurvePointType
        {
            get { return impedanceCurvePointType; }
            set { impedanceCurvePointType = value; }
        }

        /// <summary>
        /// A value other than the two defined members is stored as is, and the writers then emit
        /// neither X nor Y for the points while still writing the count.
        /// </summary>
        [XmlIgnore]
        public int ImpedanceCurvePointTypeForSerialize
        {
            get { return (int)impedanceCurvePointType; }
            set { impedanceCurvePointType = (EnumPointArrayType)value; }
        }
        
        /// <summary>
        /// The only property not marked XmlIgnore, so an XmlSerializer pass over this class would
        /// carry just the curve points. The semicolon format of SerializeXml does not depend on
        /// these attributes.
        /// </summary>
        [XmlArray()]
        public ImpedanceCurvePointCollection ImpedanceCurvePoints
        {
            get { return impedanceCurvePoints; }
            set { impedanceCurvePoints = value; }
        }

         

        /// <summary>
        /// Returns null when the list is null or when index is at or past Count. A negative index
        /// passes the check and reaches the List indexer, which throws ArgumentOutOfRangeException.
        /// </summary>
        public ImpedanceCurvePoint GetPointAtIndex(int index)
        {
            if (ImpedanceCurvePoints != null)
            {
                if (ImpedanceCurvePoints.Count > index)
                {
                    return ImpedanceCurvePoints[index];
                }
            }
            return null;
        }

        /// <summary>
        /// Reports 0 for a null list as well as an empty one.
        /// </summary>
        public int GetPointCount()
        {
            
                if (ImpedanceCurvePoints != null) 
                { 
                    return ImpedanceCurvePoints.Count; 
                } 
            return 0;


        }

        /// <summary>
        /// Does nothing when the list has been set to null, so the point is dropped without any
        /// signal to the caller.
        /// </summary>
        public void AddCurvePoint(ImpedanceCurvePoint point)
        {
            if (ImpedanceCurvePoints != null)
            {
                ImpedanceCurvePoints.Add(point);
            }
        }

        /// <summary>
        /// Both readers use this overload to rebuild the curve one decoded point at a time.
        /// </summary>
        public void AddCurvePoint(float  x, float y)
        {
            if (ImpedanceCurvePoints != null)
            {
                ImpedanceCurvePoints.Add(new ImpedanceCurvePoint(x, y));
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Builds the text form of the shot. Every field, each curve value included, is followed by
        /// ';', so splitting the result yields a trailing empty element that DeSerializeXml never
        /// reads. Despite the method name, no XML is produced.
        /// </summary>
        public string SerializeXml()
        {
            // Writers always emit the version-3 layout. DeSerializeXml reads this first field to
            // decide which optional fields to expect, so a layout change needs a new number here
            // and a matching gate in the reader.
            int actVersion = 3;
            StringWriter sw = new StringWriter();
            sw.Write(actVersion.ToString(CultureInfo.InvariantCulture)); // Shot version
            sw.Write(';');
            // Invariant culture keeps '.' as the decimal separator whatever the machine's locale,
            // so the reader parses the same text everywhere.
            sw.Write(DateValue.ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(this.CurveSelectionForSerialize.ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((byte)this.Status).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
           
            // The application value and both output modes are cast to byte, which limits each to 0
            // to 255 in the record.
            sw.Write(((byte)Application.Application).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((byte)Application.OutputMode1).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((byte)Application.OutputMode2).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            

            // Fixed-point encoding: the value times 100, plus 0.5, truncated to Int16. For
            // example, 12.34 times 100 gives about 1234.0 (float error may give 1233.9999), adding
            // 0.5 and truncating gives 1234, and the reader divides by 100 to get 12.34 back.
            // Non-negative values thus round to the nearest hundredth and must stay below 327.68.
            sw.Write(((Int16)(this.EmtpyAdjustment.SwitchPoint1 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((Int16)(this.EmtpyAdjustment.AmplitudeThresholdLeft * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((Int16)(this.EmtpyAdjustment.SwitchPoint2 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((Int16)(this.EmtpyAdjustment.AmplitudeThresholdRight * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');

            // The switch-1 and switch-2 sets use the same encoding and the same order,
            // SwitchPoint1, AmplitudeThresholdLeft, SwitchPoint2, AmplitudeThresholdRight, which
            // the readers consume positionally.
            sw.Write(((Int16)(this.Switch1Adjustment.SwitchPoint1 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((Int16)(this.Switch1Adjustment.AmplitudeThresholdLeft * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((Int16)(this.Switch1Adjustment.SwitchPoint2 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((Int16)(this.Switch1Adjustment.AmplitudeThresholdRight * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');

            sw.Write(((Int16)(this.Switch2Adjustment.SwitchPoint1 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((Int16)(this.Switch2Adjustment.AmplitudeThresholdLeft * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((Int16)(this.Switch2Adjustment.SwitchPoint2 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((Int16)(this.Switch2Adjustment.AmplitudeThresholdRight * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');


            sw.Write(((Int16)(this.ImpedancePoint.ValueX * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((Int16)(this.ImpedancePoint.ValueY * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');

            // Written as bytes: state before status, first for switch 1 and then for switch 2, the
            // order both readers expect.
            sw.Write(((byte)this.SwitchingState1.SwitchingState).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((byte)this.SwitchingState1.SwitchingStatus).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((byte)this.SwitchingState2.SwitchingState).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((byte)this.SwitchingState2.SwitchingStatus).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
             
            // Version-2 field; readers of version-1 records skip it and leave the covered state at
            // 0.
            sw.Write(((byte)this.CoveredState.CoveredState).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            
            // The point type and count precede the points so the reader knows how many values to
            // take and whether each point carries an X.
            sw.Write(ImpedanceCurvePointTypeForSerialize.ToString(CultureInfo.InvariantCulture));
            sw.Write(';');
            sw.Write(((UInt32)ImpedanceCurvePoints.Count).ToString(CultureInfo.InvariantCulture));
            sw.Write(';');

            // OnlyYValues writes one value per point and XAndYValues writes two, X first. Points
            // use UInt16 hundredths, so coordinates must lie between 0 and 655.35. For example, a
            // Y of 42.5 becomes 4250.5 before truncation and is written as 4250.
            foreach (ImpedanceCurvePoint ec in ImpedanceCurvePoints)
            {
                if (ImpedanceCurvePointType == EnumPointArrayType.XAndYValues)
                {
                    sw.Write(((UInt16)(ec.ValueX * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
                    sw.Write(';');
                }
                if (ImpedanceCurvePointType == EnumPointArrayType.XAndYValues || ImpedanceCurvePointType == EnumPointArrayType.OnlyYValues)
                {
                    sw.Write(((UInt16)(ec.ValueY * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
                    sw.Write(';');
                }
            }

            return sw.ToString();
        }

        /// <summary>
        /// Parses text in the format of SerializeXml, and also older layouts chosen by the leading
        /// version number. A string with no ';', the empty string included, yields null. A string
        /// whose version is below 1 yields a shot with default values. Fields are consumed strictly
        /// left to right through arrayIndex, so a string with too few fields ends in an
        /// IndexOutOfRangeException from the array.
        /// </summary>
        public static ImpedanceCurveShot DeSerializeXml(string content)
        {
            ImpedanceCurveShot impedanceCurveShot = null;
            string[] splitArray = content.Split(';');
            if (splitArray.Length > 1)
            {
                impedanceCurveShot = new ImpedanceCurveShot();
                int arrayIndex = 0;
                // Version 1 holds the date, the application value, one output mode, the twelve
                // adjustment values, the impedance point, the four switching values, the count and
                // then X and Y per point. Version 2 adds curve selection and status after the
                // date, and covered state and point type before the count. Version 3 adds the
                // second output mode.
                int shotVersion = DtmMethodsBase.IntParse(splitArray[arrayIndex++]);
                if (shotVersion >= 1)
                {
                    impedanceCurveShot.DateValue = DtmMethodsBase.DoubleParse(splitArray[arrayIndex++]);
                    if (shotVersion >= 2)
                    {
                        impedanceCurveShot.CurveSelectionForSerialize = DtmMethodsBase.IntParse(splitArray[arrayIndex++]);
                        impedanceCurveShot.Status = DtmMethodsBase.IntParse(splitArray[arrayIndex++]);
                    }
                    impedanceCurveShot.application.Application = DtmMethodsBase.IntParse(splitArray[arrayIndex++]);
                    // Both branches read the same OutputMode1 field. Only version 3 and later
                    // follow it with OutputMode2, which otherwise stays 0.
                    if (shotVersion < 3)
                    {
                        impedanceCurveShot.application.OutputMode1 = DtmMethodsBase.IntParse(splitArray[arrayIndex++]);
                    }
                    if (shotVersion >=3)
                    {
                        impedanceCurveShot.application.OutputMode1 = DtmMethodsBase.IntParse(splitArray[arrayIndex++]);
                        impedanceCurveShot.application.OutputMode2 = DtmMethodsBase.IntParse(splitArray[arrayIndex++]);
                    }
                

                    // Stored hundredths are divided by 100f, so 1234 becomes 12.34. The order must
                    // match the writer's, with the left threshold between the two switch points.
                    impedanceCurveShot.emtpyAdjustment.SwitchPoint1 = DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f;
                    impedanceCurveShot.emtpyAdjustment.AmplitudeThresholdLeft = DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f;
                    impedanceCurveShot.emtpyAdjustment.SwitchPoint2 = DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f;
                    impedanceCurveShot.emtpyAdjustment.AmplitudeThresholdRight = DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f;

                    impedanceCurveShot.switch1Adjustment.SwitchPoint1 = DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f;
                    impedanceCurveShot.switch1Adjustment.AmplitudeThresholdLeft = DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f;
                    impedanceCurveShot.switch1Adjustment.SwitchPoint2 = DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f;
                    impedanceCurveShot.switch1Adjustment.AmplitudeThresholdRight = DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f;

                    impedanceCurveShot.switch2Adjustment.SwitchPoint1 = DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f;
                    impedanceCurveShot.switch2Adjustment.AmplitudeThresholdLeft = DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f;
                    impedanceCurveShot.switch2Adjustment.SwitchPoint2 = DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f;
                    impedanceCurveShot.switch2Adjustment.AmplitudeThresholdRight = DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f;



                
                    impedanceCurveShot.impedancePoint.ValueX = DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f;
                    impedanceCurveShot.impedancePoint.ValueY = DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f;

                    impedanceCurveShot.switchingState1.SwitchingState = DtmMethodsBase.IntParse(splitArray[arrayIndex++]);
                    impedanceCurveShot.switchingState1.SwitchingStatus = DtmMethodsBase.IntParse(splitArray[arrayIndex++]);
                    impedanceCurveShot.switchingState2.SwitchingState = DtmMethodsBase.IntParse(splitArray[arrayIndex++]);
                    impedanceCurveShot.switchingState2.SwitchingStatus = DtmMethodsBase.IntParse(splitArray[arrayIndex++]);

                    if (shotVersion >= 2)
                    {
                        impedanceCurveShot.CoveredState.CoveredState = DtmMethodsBase.IntParse(splitArray[arrayIndex++]);
                        impedanceCurveShot.ImpedanceCurvePointTypeForSerialize = DtmMethodsBase.IntParse(splitArray[arrayIndex++]);
                    }
                    else
                    {
                        // Version-1 records have no type field and always store X and Y for each
                        // point.
                        impedanceCurveShot.ImpedanceCurvePointType = EnumPointArrayType.XAndYValues;
                    }
                    int count = DtmMethodsBase.IntParse(splitArray[arrayIndex++]);
                    for (int pointIndex = 0; pointIndex < count; pointIndex++)
                    {
                        // The default X spreads the points evenly from 0 to 100 for records that
                        // store only Y. With count 5, the X values are 0, 25, 50, 75 and 100. For
                        // XAndYValues the stored X replaces this value.
                        float pointX = 100 * pointIndex / (float)(count - 1);
                        if (impedanceCurveShot.ImpedanceCurvePointType == EnumPointArrayType.XAndYValues)
                        {
                            pointX = (float)(DtmMethodsBase.IntParse(splitArray[arrayIndex++]) / 100f);
                        }
                        float pointY = (float)(DtmMethodsBase.IntParse(splitArray[arrayIndex++])/100f);
                        impedanceCurveShot.AddCurvePoint(pointX, pointY);
                    }
                }
            }
            return impedanceCurveShot;

        }

        /// <summary>
        /// Writes the same fields as SerializeXml, in the same order and with the same scaling, but
        /// each one as a BinaryWriter length-prefixed string (a 7-bit-encoded byte count followed
        /// by UTF-8 text), with no separators and no version field. The stream must be seekable
        /// because the length field is patched afterwards. The writer is not disposed, which leaves
        /// the caller's stream open for further records.
        /// </summary>
        public bool Serialize(Stream stm)
        {
            BinaryWriter writer = new BinaryWriter(stm);
            long shotPositionStart = stm.Position;
            // Placeholder length of five '0' characters, which takes one prefix byte plus five
            // text bytes, reserved so the real length can overwrite it in place.
            writer.Write(((UInt32)0).ToString("00000", CultureInfo.InvariantCulture));
             
            writer.Write(DateValue.ToString(CultureInfo.InvariantCulture));
            writer.Write(this.CurveSelectionForSerialize.ToString(CultureInfo.InvariantCulture));
            writer.Write(((byte)this.Status).ToString(CultureInfo.InvariantCulture));
            
            writer.Write(((byte)Application.Application).ToString(CultureInfo.InvariantCulture));
            writer.Write(((byte)Application.OutputMode1).ToString(CultureInfo.InvariantCulture));
            writer.Write(((byte)Application.OutputMode2).ToString(CultureInfo.InvariantCulture));

            writer.Write(((Int16)(this.EmtpyAdjustment.SwitchPoint1 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            writer.Write(((Int16)(this.EmtpyAdjustment.AmplitudeThresholdLeft * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            writer.Write(((Int16)(this.EmtpyAdjustment.SwitchPoint2 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            writer.Write(((Int16)(this.EmtpyAdjustment.AmplitudeThresholdRight * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));

            writer.Write(((Int16)(this.Switch1Adjustment.SwitchPoint1 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            writer.Write(((Int16)(this.Switch1Adjustment.AmplitudeThresholdLeft * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            writer.Write(((Int16)(this.Switch1Adjustment.SwitchPoint2 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            writer.Write(((Int16)(this.Switch1Adjustment.AmplitudeThresholdRight * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));

            writer.Write(((Int16)(this.Switch2Adjustment.SwitchPoint1 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            writer.Write(((Int16)(this.Switch2Adjustment.AmplitudeThresholdLeft * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            writer.Write(((Int16)(this.Switch2Adjustment.SwitchPoint2 * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            writer.Write(((Int16)(this.Switch2Adjustment.AmplitudeThresholdRight * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));


            writer.Write(((Int16)(this.ImpedancePoint.ValueX * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
            writer.Write(((Int16)(this.ImpedancePoint.ValueY * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));

            writer.Write(((byte)this.SwitchingState1.SwitchingState).ToString(CultureInfo.InvariantCulture));
            writer.Write(((byte)this.SwitchingState1.SwitchingStatus).ToString(CultureInfo.InvariantCulture));
            writer.Write(((byte)this.SwitchingState2.SwitchingState).ToString(CultureInfo.InvariantCulture));
            writer.Write(((byte)this.SwitchingState2.SwitchingStatus).ToString(CultureInfo.InvariantCulture));
            
            writer.Write(((byte)this.CoveredState.CoveredState).ToString(CultureInfo.InvariantCulture));

            writer.Write(ImpedanceCurvePointTypeForSerialize.ToString(CultureInfo.InvariantCulture));
            writer.Write(((UInt32)ImpedanceCurvePoints.Count).ToString(CultureInfo.InvariantCulture));

            foreach (ImpedanceCurvePoint ec in ImpedanceCurvePoints)
            { 
                if (ImpedanceCurvePointType == EnumPointArrayType.XAndYValues)
                {
                    writer.Write(((UInt16)(ec.ValueX * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
                }
                if (ImpedanceCurvePointType == EnumPointArrayType.XAndYValues || ImpedanceCurvePointType == EnumPointArrayType.OnlyYValues)
                {
                    writer.Write(((UInt16)(ec.ValueY * 100 + 0.5f)).ToString(CultureInfo.InvariantCulture));
                }
            }

            // The closing line break is written as its own length-prefixed string, and DeSerialize
            // reads it off so the stream ends at the next record.
            writer.Write("\r\n");

            // The length spans the whole record, from the placeholder through the closing line
            // break. For example, a record ending 187 bytes after its start is patched to "00187".
            // The patch fits the placeholder's six bytes only while the length stays below 100000
            // and so still formats to five digits.
            long shotPositionEnd = stm.Position;
            ShotDataLenght = (int)(shotPositionEnd - shotPositionStart);
            // Seeks back, overwrites the placeholder, then returns to the end so the next record
            // is appended after this one.
            stm.Position = shotPositionStart;
            writer.Write(ShotDataLenght.ToString("00000", CultureInfo.InvariantCulture));
            stm.Position = shotPositionEnd;
            stm.Flush();
            // No other return path exists; failures surface only as exceptions from the stream or
            // the writer.
            return true;
        }

        /// <summary>
        /// Expects the stream to be positioned at the start of a record written by Serialize.
        /// fileVersion plays the same role as the version field in the text format, because the
        /// binary record carries no version of its own. A fileVersion below 1, or the end of the
        /// stream, reads nothing and returns null.
        /// </summary>
        public static ImpedanceCurveShot DeSerialize(Stream stm, Int16 fileVersion)
        {
            ImpedanceCurveShot impedanceCurveShot = null;
            if (fileVersion >= 1 && stm.Position < stm.Length)
            {
                impedanceCurveShot = new ImpedanceCurveShot();
                // The reader is not disposed, so the stream stays open and positioned for the next
                // record.
                BinaryReader reader = new BinaryReader(stm);
                // The stored length is kept in ShotDataLenght but does not bound the reading; the
                // fields are consumed one string at a time in the writer's order.
                impedanceCurveShot.ShotDataLenght = DtmMethodsBase.IntParse(reader.ReadString());
                
                impedanceCurveShot.DateValue = DtmMethodsBase.DoubleParse(reader.ReadString());
                if (fileVersion >= 2)
                {
                    impedanceCurveShot.CurveSelectionForSerialize = DtmMethodsBase.IntParse(reader.ReadString());
                    impedanceCurveShot.Status = DtmMethodsBase.IntParse(reader.ReadString());
                }
                impedanceCurveShot.application.Application = DtmMethodsBase.IntParse(reader.ReadString());
                // As in DeSerializeXml, both branches read OutputMode1, and only version 3 and
                // later read OutputMode2.
                if (fileVersion < 3)
                {
                    impedanceCurveShot.application.OutputMode1 = DtmMethodsBase.IntParse(reader.ReadString());
                }
                if (fileVersion >= 3)
                {
                    impedanceCurveShot.application.OutputMode1 = DtmMethodsBase.IntParse(reader.ReadString());
                    impedanceCurveShot.application.OutputMode2 = DtmMethodsBase.IntParse(reader.ReadString());
                }

                impedanceCurveShot.emtpyAdjustment.SwitchPoint1 = DtmMethodsBase.IntParse(reader.ReadString()) / 100f;
                impedanceCurveShot.emtpyAdjustment.AmplitudeThresholdLeft = DtmMethodsBase.IntParse(reader.ReadString()) / 100f;
                impedanceCurveShot.emtpyAdjustment.SwitchPoint2 = DtmMethodsBase.IntParse(reader.ReadString()) / 100f;
                impedanceCurveShot.emtpyAdjustment.AmplitudeThresholdRight = DtmMethodsBase.IntParse(reader.ReadString()) / 100f;

                impedanceCurveShot.switch1Adjustment.SwitchPoint1 = DtmMethodsBase.IntParse(reader.ReadString()) / 100f;
                impedanceCurveShot.switch1Adjustment.AmplitudeThresholdLeft = DtmMethodsBase.IntParse(reader.ReadString()) / 100f;
                impedanceCurveShot.switch1Adjustment.SwitchPoint2 = DtmMethodsBase.IntParse(reader.ReadString()) / 100f;
                impedanceCurveShot.switch1Adjustment.AmplitudeThresholdRight = DtmMethodsBase.IntParse(reader.ReadString()) / 100f;

                impedanceCurveShot.switch2Adjustment.SwitchPoint1 = DtmMethodsBase.IntParse(reader.ReadString()) / 100f;
                impedanceCurveShot.switch2Adjustment.AmplitudeThresholdLeft = DtmMethodsBase.IntParse(reader.ReadString()) / 100f;
                impedanceCurveShot.switch2Adjustment.SwitchPoint2 = DtmMethodsBase.IntParse(reader.ReadString()) / 100f;
                impedanceCurveShot.switch2Adjustment.AmplitudeThresholdRight = DtmMethodsBase.IntParse(reader.ReadString()) / 100f;


                impedanceCurveShot.impedancePoint.ValueX = DtmMethodsBase.IntParse(reader.ReadString()) / 100f;
                impedanceCurveShot.impedancePoint.ValueY = DtmMethodsBase.IntParse(reader.ReadString()) / 100f;

                impedanceCurveShot.switchingState1.SwitchingState = DtmMethodsBase.IntParse(reader.ReadString());
                impedanceCurveShot.switchingState1.SwitchingStatus = DtmMethodsBase.IntParse(reader.ReadString());
                impedanceCurveShot.switchingState2.SwitchingState = DtmMethodsBase.IntParse(reader.ReadString());
                impedanceCurveShot.switchingState2.SwitchingStatus = DtmMethodsBase.IntParse(reader.ReadString());
                if (fileVersion >= 2)
                {
                    impedanceCurveShot.CoveredState.CoveredState = DtmMethodsBase.IntParse(reader.ReadString());
                    impedanceCurveShot.ImpedanceCurvePointTypeForSerialize = DtmMethodsBase.IntParse(reader.ReadString());
                }
                else
                {
                    impedanceCurveShot.ImpedanceCurvePointType = EnumPointArrayType.XAndYValues; ;
                }
                int count = DtmMethodsBase.IntParse(reader.ReadString());
                for (int pointIndex = 0; pointIndex < count; pointIndex++)
                {
                    // Uses the same evenly spaced default X as DeSerializeXml, replaced by the
                    // stored X for XAndYValues records.
                    float pointX = 100 * pointIndex / (float)(count - 1);
                    if (impedanceCurveShot.ImpedanceCurvePointType == EnumPointArrayType.XAndYValues)
                    {
                        pointX = (float)(DtmMethodsBase.IntParse(reader.ReadString()) / 100f);
                    }
                    float pointY = (float)(DtmMethodsBase.IntParse(reader.ReadString()) / 100f);
                    impedanceCurveShot.AddCurvePoint(pointX, pointY);
                }
                // the "\r\n" that ends the record
                reader.ReadString();
            }
            return impedanceCurveShot;
        }
        
        /// <summary>
        /// Reads the record length that Serialize writes as a length-prefixed five-character
        /// string. The length counts from the record start, so the seek targets that start plus
        /// the length. The method returns true when that target lies within the stream, and false
        /// when fileVersion is below 1 or the target lies beyond the stream end.
        /// </summary>
        public static bool PositinOfNextImpedanceCurveShot(FileStream stm, Int16 fileVersion)
        {
            if (fileVersion >= 1)
            {
                long shotPositionStart = stm.Position;
                BinaryReader reader = new BinaryReader(stm);
                // ReadString consumes the prefix byte and the five digits, so a false result from
                // the bounds check leaves the stream just past the length field rather than at the
                // record start.
                Int32 lenght = DtmMethodsBase.IntParse(reader.ReadString());

                // A record ending exactly at the stream end still returns true and leaves the
                // stream at its end, where DeSerialize then returns null.
                if (stm.Length >= (shotPositionStart + lenght))
                {
                    stm.Seek(shotPositionStart + lenght, SeekOrigin.Begin);
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region Internal classes
        /// <summary>
        /// Both formats store each coordinate as an integer count of hundredths.
        /// </summary>
        public class ImpedanceCurvePoint
        {
            public float ValueX;
            public float ValueY;
            public ImpedanceCurvePoint()
            {
            }

            public ImpedanceCurvePoint(float X, float Y)
            {
                ValueX = X;
                ValueY = Y;
            }
        }

        /// <summary>
        /// Adds no members of its own; it gives the ImpedanceCurvePoints property a named
        /// collection type.
        /// </summary>
        [Serializable()]
        public class ImpedanceCurvePointCollection : List<ImpedanceCurvePoint>
        {
            public ImpedanceCurvePointCollection()
                : base()
            {
            }
        }

        /// <summary>
        /// Both formats store each of these three values as one byte.
        /// </summary>
        public class ImpedanceApplication
        {
            public int Application;
            public int OutputMode1;
            public int OutputMode2;

            public ImpedanceApplication()
            {
            }
        }

        /// <summary>
        /// Declared as SwitchPoint1, SwitchPoint2, then the two thresholds, but both formats write
        /// and read them as SwitchPoint1, AmplitudeThresholdLeft, SwitchPoint2,
        /// AmplitudeThresholdRight.
        /// </summary>
        public class ImpedanceAdjustment
        {
            public float SwitchPoint1;
            public float SwitchPoint2;
            public float AmplitudeThresholdLeft;
            public float AmplitudeThresholdRight;

            public ImpedanceAdjustment()
            {
            }
        }

        /// <summary>
        /// Both fields are written as bytes, state before status.
        /// </summary>
        public class ImpedanceSwitchingState
        {
            public int SwitchingState;
            public int SwitchingStatus;

            public ImpedanceSwitchingState()
            {
            }
        }

        /// <summary>
        /// Written as a byte and read only from version-2 records and later, so older records leave
        /// it 0.
        /// </summary>
        public class ImpedanceCoveredState
        {
            public int CoveredState;
          
            public ImpedanceCoveredState()
            {
            }
        }



        #endregion

        #region Enums
        /// <summary>
        /// Has a single member with value 1. A new shot holds 0 here, which is not a named member,
        /// and CurveSelectionForSerialize passes any int through.
        /// </summary>
        public enum BitEnumImpedanceCurveSelection
        {
            NormalizedImpedanceCurve = 1,
        }

        /// <summary>
        /// These numeric values are what ImpedanceCurvePointTypeForSerialize writes into both
        /// formats, so changing them changes how stored records are read.
        /// </summary>
        public enum EnumPointArrayType
        {
            XAndYValues = 0,
            OnlyYValues = 1,
        }
        #endregion
    }
}
