/*
 * Carries a QH linearization setting (offset, distance-measurement flag, QhOffset, two fade-out
 * heights and a unit code) between the LinAssist_* variables and a byte record with id 11, without
 * a point table. ReadFromVariables and WriteToVariables both force the fade-out heights to 0.
 * WriteToVariables finishes by calling CopyLinearisationDataToLinAssist. AdjustValues rescales the
 * length values on a unit change, as in the table record. GetVolPercentLinTable reads the shared
 * LinAssist table string and scales it to percent.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Json;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public class LinQhTabelleDataStorageV2 : IAdjustLinearizationUnit
    {
        /// <summary>
        /// Static and shared by all instances. It is always written as 2, so every record this
        /// class writes carries the unit byte.
        /// </summary>
        private static byte recordVersion = 2;
        public double Offset = 0;
        public byte IsDistanceMeasurement = 0;
        public double QhOffset;
        public int UnitCode = 0;
        public double FadingOutH1;
        public double FadingOutH2;


        /// <summary>
        /// Returns null if any variable lookup fails. The fade-out heights are set to 0 here,
        /// whatever the variables hold.
        /// </summary>
        public static LinQhTabelleDataStorageV2 ReadFromVariables(DtmMethodArgument arg)
        {
            try
            {
                LinQhTabelleDataStorageV2 data = new LinQhTabelleDataStorageV2();
                data.IsDistanceMeasurement = (byte)arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt;
                if (data.IsDistanceMeasurement == 1)
                    data.Offset = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl;
                else
                    data.Offset = arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl;

                data.FadingOutH1 = 0;
                data.FadingOutH2 = 0;

                data.QhOffset = arg.Variables.GetVariable("LinAssist_QhOffset").ValueDbl;
                data.UnitCode = arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt;
                return data;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Fixed 20-byte layout: id 11, version, Offset, flag byte, QhOffset, FadingOutH1,
        /// FadingOutH2 (4 bytes each as float), then the unit byte.
        /// </summary>
        public List<byte> GetBytesForLinearizationDocu(DtmMethodArgument arg)
        {
            LinQhTabelleDataStorageV2 data = this;
            List<byte> b = new List<byte>();
            b.Add(11); b.Add(recordVersion); // Id=11 QH-Tabelle

            ByteArray.FloatToBytesVVO3((float)data.Offset, b);// 4 Byte
            b.Add(IsDistanceMeasurement);// 1 Byte
            ByteArray.FloatToBytesVVO3((float)data.QhOffset, b);// 4 Byte
            ByteArray.FloatToBytesVVO3((float)data.FadingOutH1, b);// 4 Byte
            ByteArray.FloatToBytesVVO3((float)data.FadingOutH2, b);// 4 Byte
            b.Add((byte)this.UnitCode);// 1 Byte
            return b;
        }

        /// <summary>
        /// Reads the version from byte 1 and the fields from byte 2 onward. Version-1 records leave
        /// UnitCode at 0. A record that is too short yields a default instance, not null.
        /// </summary>
        public static LinQhTabelleDataStorageV2 ReadFromLinearizationDocu(DtmMethodArgument arg, byte[] bytes)
        {
            // record ID already checked before (Caller)
            LinQhTabelleDataStorageV2 data = new LinQhTabelleDataStorageV2();
            int p = 2;
            try
            {
                // read v2 data
                byte recordVersion = bytes[1];
                data.Offset = ByteArray.BytesToFloatVVO3(bytes, p); p += 4; //float
                data.IsDistanceMeasurement = bytes[p]; p++; //byte
                data.QhOffset = ByteArray.BytesToFloatVVO3(bytes, p); p += 4; //float;
                data.FadingOutH1 = ByteArray.BytesToFloatVVO3(bytes, p); p += 4; //float;
                data.FadingOutH2 = ByteArray.BytesToFloatVVO3(bytes, p); p += 4; //float;
                if (recordVersion >= 2)
                {
                    data.UnitCode = bytes[p]; p++; //byte;
                }
            }
            catch
            {
                data = new LinQhTabelleDataStorageV2();
            }
            return data;
        }

        /// <summary>
        /// Returns a fixed 38 for Met8xx. Otherwise it returns the LinearizationDocu string length
        /// minus 64, so a 100-character string gives 36.
        /// </summary>
        public static int GetStartPositionHashValue(DtmMethodArgument arg)
        {
            DtmMethodsBase dtmFunctions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            if (dtmFunctions.IsMet8xx(arg))
                return 38;
            else
                return arg.Variables.GetVariable("LinearizationDocu").ValueStr.Length - 64;

        }

        public void WriteToVariables(DtmMethodArgument arg)
        {
            LinQhTabelleDataStorageV2 data = this;
            if (data.IsDistanceMeasurement == 1)
                arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = data.Offset;
            else
            {
                arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = data.Offset;
            }
            arg.Variables.GetVariable("LinAssist_IsDistanceMeasurement").ValueInt = data.IsDistanceMeasurement;

            DtmMethodsBase dtmFunctions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            dtmFunctions.SetLinAssistVesselTypeUnit(arg);

            // The fade-out variables are cleared to 0 regardless of the stored fields.
            arg.Variables.GetVariable("LinAssist_QhOffset").ValueDbl = data.QhOffset;
            arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = 0;
            arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = 0;

            if (data.UnitCode > 0)
            {
                arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt = UnitList.GetUnitCodeFromHart(data.UnitCode, arg.Context);
            }
            // Runs last, after the offset, unit and QH values have been written.
            dtmFunctions.CopyLinearisationDataToLinAssist(arg);
        }

        // returns values 0 to 100% 
        public static void GetVolPercentLinTable(DtmMethodArgument arg, double[] x, double[] y)
        {
            // Same scaling as the table class's percent mode, but it fills 32 slots (0 to 31) and
            // returns no point count. An empty string leaves x and y untouched.
            double xMin = 99999999, xMax = 0;
            double yMin = 99999999, yMax = 0;
            string s = "";
            DtmMethodsBase dtmFunctions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            if (dtmFunctions.IsMet8xx(arg))
                s = arg.Variables.GetVariable("LinAssist_TabVolume_" + arg.BlockNo.ToString("00")).ValueStr;
            else
                s = arg.Variables.GetVariable("LinAssist_TabVolume_01").ValueStr;
            if (s != "")
            {
                string[] words = s.Split(';');
                int numPoints = words.Length / 2;
                if (words.Length >= 2)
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

                    for (int i = 0; i < 32; i++)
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
            }
        }

        /// <summary>
        /// Same rule as the table class. Here the factor scales Offset, both fade-out heights and
        /// QhOffset.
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
                this.QhOffset = this.QhOffset * factor;
                UnitCode = adjustmentUnitCode;
            }
        }
    }
}
