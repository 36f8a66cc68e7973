/*
 * Carries a linearization table of x/y point pairs, together with an offset, a
 * distance-measurement flag, two fade-out heights and a volume unit code, between the LinAssist_*
 * method variables and a compact byte record. ReadFromVariables builds an instance from the
 * variables and the semicolon-separated table string, and GetBytesForLinearizationDocu turns it
 * into a record with id 9. ReadFromLinearizationDocu parses such a record back, and
 * WriteToVariables pushes the values into the variables again. AdjustValues rescales the length
 * values when the unit changes. GetLinAssistTableValues is the shared parser for the table string,
 * with optional scaling to percent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class LinPeiltabelleDataStorageV2 : IAdjustLinearizationUnit
    {
        /// <summary>
        /// Instance field, not a constant: GetBytesForLinearizationDocu lowers it to 1 for Met8xx,
        /// and it then stays 1 for every later call on the same instance.
        /// </summary>
        private byte recordVersion= 3; // Version 2 until V 2.9.14, Version 3 since V 2.9.15
        public double Offset = 0;
        public byte IsDistanceMeasurement = 0;
        /// <summary>
        /// Zero means no unit is recorded: WriteToVariables then leaves LinAssist_AdjustUnit alone,
        /// and AdjustValues adopts the new unit without scaling.
        /// </summary>
        public int UnitCode = 0;  // haertcode of volume unit in the table: dm3, INT, gal, GPLM, BRL, Ft3  
        public double FadingOutH1;
        public double FadingOutH2;

        /// <summary>
        /// XValues and YValues are parallel arrays of equal length and stay null until filled. The
        /// record stores their count in a single byte.
        /// </summary>
        public float[] XValues;
        public float[] YValues;

        /// <summary>
        /// Returns null instead of throwing if any variable lookup fails, so callers must check the
        /// result. An IsDistanceMeasurement of exactly 1 takes the offset from
        /// LinAssist_EmptyDistance, and any other value takes it from LinAssist_SocketCorrection.
        /// </summary>
        public static LinPeiltabelleDataStorageV2 ReadFromVariables(DtmMethodArgument arg)
        {
            try
            {
                LinPeiltabelleDataStorageV2 data = new LinPeiltabelleDataStorageV2();
                data.IsDistanceMeasurement = (byte)arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt;
                if (data.IsDistanceMeasurement == 1)
                    data.Offset = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;
                else
                    data.Offset = arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl;
                data.FadingOutH1 = arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl;
                data.FadingOutH2 = arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl;

                // UnitCode is unit selected for 0% to 100% plausibility in linearization dialog (before touching any field!)
                UnitList unitlist = new UnitList(arg.Context.TypeData.UnitTableSelection);
                // Maps the dialog's selected unit index to a HART unit code through a UnitList
                // built for the context's unit table selection.
                data.UnitCode = unitlist.GetHartUnit(arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt);

                // The 33-slot buffers match the slot count GetLinAssistTableValues writes. In raw
                // mode only the first numPoints slots get values.
                double[] linResXVolPercent = new double[33];
                double[] linResYLevelPercent = new double[33];
                // false asks for the stored table values as they are, not scaled to 0..100 %.
                int numPoints = GetLinAssistTableValues(arg, linResXVolPercent, linResYLevelPercent, false);
                data.XValues = new float[numPoints];
                data.YValues = new float[numPoints];
                for (int cnt = 0; cnt < numPoints; cnt++)
                {
                    data.XValues[cnt] = (float)linResXVolPercent[cnt];
                    data.YValues[cnt] = (float)linResYLevelPercent[cnt];
                }

                return data;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Record layout: id 9, version byte, Offset, flag byte, FadingOutH1, FadingOutH2, then a
        /// point-count byte, then that many X/Y float pairs, then a unit byte. Each float takes 4
        /// bytes, as the reader's offsets show. For example, a version-3 record with 2 points is
        /// 2+4+1+4+4+1+16+1 = 33 bytes.
        /// </summary>
        public List<byte> GetBytesForLinearizationDocu(DtmMethodArgument arg)
        {
            DtmMethodsBase dtmFunctions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // Version 1 records carry only a zero point count, with no table and no unit byte.
            if (dtmFunctions.IsMet8xx(arg))
                recordVersion = 1;  // write version V1 for Met8xx

            LinPeiltabelleDataStorageV2 data = this;
            List<byte> b = new List<byte>();
            b.Add(9);  b.Add(recordVersion); // id = 9 fuer V2 Peiltabelle

            ByteArray.FloatToBytesVVO3((float)data.Offset, b);
            b.Add(IsDistanceMeasurement);
            ByteArray.FloatToBytesVVO3((float)data.FadingOutH1, b);
            ByteArray.FloatToBytesVVO3((float)data.FadingOutH2, b);

            if (XValues != null && recordVersion > 1)
            {
                // The count is cast to a byte, and YValues is indexed with the XValues length, so
                // both arrays must have the same size.
                b.Add((byte)XValues.Length);
                for (int cnt = 0; cnt < data.XValues.Length; cnt++)
                {
                    ByteArray.FloatToBytesVVO3(data.XValues[cnt], b);
                    ByteArray.FloatToBytesVVO3(data.YValues[cnt], b);
                }
                b.Add((byte)UnitCode);
            }
            else
            {
                // Written whenever there is no table or the version is 1, so that the reader
                // always finds a count byte at this position.
                b.Add(0);  // table length = 0 for version 1 
                if (recordVersion >= 3)
                    b.Add((byte)UnitCode);
            }

            return b;
        }

        /// <summary>
        /// Starts at index 1 and skips the record id in byte 0, which is not checked here. If the
        /// record is too short, all fields are discarded and a default instance is returned instead
        /// of null. A version-1 record leaves XValues and YValues null, and any version below 3
        /// leaves UnitCode at 0.
        /// </summary>
        public static LinPeiltabelleDataStorageV2 ReadFromLinearizationDocu(byte[] bytes)
        {
            LinPeiltabelleDataStorageV2 data = new LinPeiltabelleDataStorageV2();
            int p = 1;
            try
            {
                byte recordVersion = bytes[p]; p++;
                data.Offset = ByteArray.BytesToFloatVVO3(bytes, p); p += 4;
                data.IsDistanceMeasurement = bytes[p]; p++;
                data.FadingOutH1 = ByteArray.BytesToFloatVVO3(bytes, p); p += 4;
                data.FadingOutH2 = ByteArray.BytesToFloatVVO3(bytes, p); p += 4;

                if (recordVersion > 1)
                {
                    byte points = bytes[p]; p++;
                    data.XValues = new float[points];
                    data.YValues = new float[points];
                    for (int cnt = 0; cnt < points; cnt++)
                    {
                        data.XValues[cnt] = ByteArray.BytesToFloatVVO3(bytes, p); p += 4;
                        data.YValues[cnt] = ByteArray.BytesToFloatVVO3(bytes, p); p += 4;
                    }
                }
                if (recordVersion >= 3)
                {
                    data.UnitCode = bytes[p]; p++;
                }
            }
            catch
            {
                data = new LinPeiltabelleDataStorageV2();
            }
            return data;
        }

        /// <summary>
        /// The offset goes to one of two variables, chosen by the flag. The flag is written before
        /// SetLinAssistVesselTypeUnit runs.
        /// </summary>
        public void WriteToVariables(DtmMethodArgument arg)
        {
            LinPeiltabelleDataStorageV2 data = this;
            if (data.IsDistanceMeasurement == 1)
                arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = data.Offset;
            else
                arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = data.Offset;
            arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt = data.IsDistanceMeasurement;

            DtmMethodsBase dtmFunctions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            dtmFunctions.SetLinAssistVesselTypeUnit(arg);

            arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = data.FadingOutH1;
            arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = data.FadingOutH2;
            // UnitCode = linearisation table volume unit 
            if (data.UnitCode > 0)
            {
                // Converts the stored HART code back to the dialog's unit index, the reverse of
                // the mapping in ReadFromVariables.
                arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt = UnitList.GetUnitCodeFromHart(data.UnitCode, arg.Context);
            }
            // A null or empty table leaves the table variable unchanged. Otherwise it is rebuilt
            // as "x;y;x;y…", the format GetLinAssistTableValues splits.
            if (data.XValues != null)
            {
                if (data.XValues.Length > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    for (int cnt = 0; cnt < data.XValues.Length; cnt++)
                    {
                        if (cnt > 0)
                            sb.Append(";");
                        sb.Append(String.Format("{0};{1}", data.XValues[cnt], data.YValues[cnt]));
                    }
                    // Met8xx keeps one table per block: block 3 uses LinAssist_TabVolume_03. All
                    // other devices use LinAssist_TabVolume_01.
                    if (dtmFunctions.IsMet8xx(arg))
                        arg.Variables.GetVariable("LinAssist_TabVolume_" + arg.BlockNo.ToString("00")).ValueStr = sb.ToString();
                    else
                        arg.Variables.GetVariable("LinAssist_TabVolume_01").ValueStr = sb.ToString();
                }
            }
        }

        // returns values 0 to 100% (only existent points are returned)
        public static void GetVolPercentLinTable(DtmMethodArgument arg, double[] x, double[] y)
        {
            LinPeiltabelleDataStorageV2.GetLinAssistTableValues(arg, x, y, true);
        }

        /// <summary>
        /// Splits the table string on ';' and counts whole pairs, so 5 words give 2 points and the
        /// odd word is ignored. An empty string returns 0 and leaves x and y untouched. Both arrays
        /// need at least 33 slots. The returned count is words/2 even when it exceeds the 33 slots
        /// that get filled.
        /// </summary>
        public static int GetLinAssistTableValues(DtmMethodArgument arg, double[] x, double[] y, bool scaleToPercent)
        {
            double xMin = 99999999, xMax = 0;
            double yMin = 99999999, yMax = 0;
            string s = "";
            int numPoints = 0;
            DtmMethodsBase dtmFunctions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            if (dtmFunctions.IsMet8xx(arg))
                s = arg.Variables.GetVariable("LinAssist_TabVolume_" + arg.BlockNo.ToString("00")).ValueStr;
            else
                s = arg.Variables.GetVariable("LinAssist_TabVolume_01").ValueStr;
            if (s != "")
            {
                string[] words = s.Split(';');
                numPoints = words.Length / 2;
                if (words.Length >= 2)
                {
                    // Scaling maps each axis linearly between its minimum and maximum. For
                    // example, x values 0, 50 and 200 become 0, 25 and 100. Slots past the last
                    // point are filled with 100.
                    if (scaleToPercent)
                    {
                        // find lower and upper x-values to convert x-values and y-values to 0 and 100% (plausibility dialog table)
                        for (int i = 0; i < numPoints; i++)
                        {
                            float tempX = DtmMethodsBase.FloatParse(words[i * 2]);
                            float tempY = DtmMethodsBase.FloatParse(words[i * 2 + 1]);
                            if (tempX > xMax) xMax = tempX;
                            if (tempX < xMin) xMin = tempX;
                            if (tempY > yMax) yMax = tempY;
                            if (tempY < yMin) yMin = tempY;
                        }

                        for (int i = 0; i < 33; i++)
                        {
                            if (i < numPoints)
                            {
                                float tmpX = DtmMethodsBase.FloatParse(words[i * 2]);
                                float tmpY = DtmMethodsBase.FloatParse(words[i * 2 + 1]);
                                x[i] = (tmpX - xMin) / (xMax - xMin) * 100;
                                y[i] = (tmpY - yMin) / (yMax - yMin) * 100;
                            }
                            else
                            {
                                x[i] = 100;
                                y[i] = 100;
                            }
                        }
                    }
                    else
                    {
                        // In raw mode, slots past numPoints keep whatever the caller put there.
                        for (int i = 0; i < 33; i++)
                        {
                            if (i < numPoints)
                            {
                                x[i] = DtmMethodsBase.FloatParse(words[i * 2]);
                                y[i] = DtmMethodsBase.FloatParse(words[i * 2 + 1]);
                            }
                        }
                    }
                }
            }
            return numPoints;
        }
        /// <summary>
        /// Unit 0 adopts the new code without scaling, and the same code returns at once. Otherwise
        /// one unit of the old code is converted to the new code to get a factor. Offset, both
        /// fade-out heights and every X value are multiplied by it, and YValues are not. For
        /// example, a factor of 10 turns an Offset of 1.5 into 15. This branch expects XValues to
        /// be set.
        /// </summary>
        public void AdjustValues(int adjustmentUnitCode)
        {
            if (UnitCode == 0)
            {
                UnitCode = adjustmentUnitCode;
            }
            else if (UnitCode == adjustmentUnitCode)
            {
                return;
            }
            else
            {
                UnitList unitlist = new UnitList(UnitList.Table.HART);
                float factor = (float)unitlist.ConvertUnit(1, UnitCode, adjustmentUnitCode, 1);
                this.Offset = this.Offset * factor;
                this.FadingOutH1 = this.FadingOutH1 * factor;
                this.FadingOutH2 = this.FadingOutH2 * factor;
                for (int i = 0; i < this.XValues.Length; i++)
                {
                    this.XValues[i] = this.XValues[i] * factor;
                }
                UnitCode = adjustmentUnitCode;
            }
        }
    }
}
