/*
 * Decodes a binary trend record into per-column details and per-point timestamps, values and
 * status codes for P3 devices. The buffer holds a seven-byte header, then one descriptor of
 * iRowDataSize bytes per column, then rows of fixed size. Column names, units and formats come
 * from the P3Functions set chosen by the context's FunctionNameSpace and from the recorded-values
 * bit mask read from devData. Rows are read until the stated point count, the buffer end, or a
 * zero timestamp after a non-zero one, and NumPts is lowered to the number of rows actually read.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class DeviceTrendEvaluator
    {
        /// <summary>
        /// Returns null after reporting through context.OnError when the column count is zero, the
        /// point count is negative, or the dataset version is neither 2 nor 3; otherwise every
        /// result property is set.
        /// </summary>
        public static DeviceTrendP3Data EvaluateDeviceTrendP3(byte[] curveData, DtmContext context, Variables.InstanceVariables devData)
        {
            DeviceTrendP3Data results = new DeviceTrendP3Data();
            byte[] buffer = curveData;
            // Header layout: byte 0 is the column count, bytes 1 to 4 the point count, byte 5 the
            // dataset version and byte 6 the descriptor size per column.
            int cNoCols = buffer[0];
            results.NumPts = (int) ByteArray.BytesToLongVVO2(buffer, 1, 4, false);
            DeviceTrendP3ColumnInfo[] infos = new DeviceTrendP3ColumnInfo[cNoCols];
            for (int i = 0; i < cNoCols; i++)
                infos[i] = new DeviceTrendP3ColumnInfo();

            if (cNoCols == 0 || results.NumPts < 0)
            {
                context.OnError("Invalid Data");
                return null;
            }

            byte cDataSetVersion = buffer[5];
            if (!(cDataSetVersion == 2 || cDataSetVersion == 3))
            {
                context.OnError("Unknown Dataset-Version");
                return null;
            }

            int iRowDataSize = buffer[6];

            // The buffer cannot hold more rows than its length allows; one extra slot is kept
            // so that the row loop detects the end of the data as before.
            long rowSize = 9 + (cDataSetVersion == 3 ? 0 : 1) + cNoCols * 5;
            long firstRowEnd = 7L + (long) cNoCols * iRowDataSize + 10 + cNoCols * 5;
            // Example: 2 columns, descriptor size 10 and version 3 give rowSize 19 and firstRowEnd
            // 47; a buffer of 85 bytes gives fittingRows (85-47-1)/19+1 = 2, so NumPts is capped
            // at 3.
            long fittingRows = buffer.Length > firstRowEnd ? (buffer.Length - firstRowEnd - 1) / rowSize + 1 : 0;
            if (results.NumPts > fittingRows + 1)
                results.NumPts = (int) (fittingRows + 1);

            ulong[] xval = new ulong[results.NumPts];
            float[,] yval = new float[cNoCols, results.NumPts];
            int[] devStat = new int[results.NumPts];
            int[,] valStat = new int[cNoCols, results.NumPts];
            int[] zalvarenStat = new int[results.NumPts];
            int[] namStat = new int[results.NumPts];
            P3Functions fx = (P3Functions) DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

            DtmMethodArgument arg = new DtmMethodArgument(devData, context, null);
            ZalvarenSubDeviceId zalvarenSubDevId = new ZalvarenSubDeviceId(context.DeviceTypeId);
            UnitList unitStringList = fx.GetUnitList(arg);

            // Each set bit of the recorded-values mask, taken from bit 0 upward, names the next
            // column in turn; descriptors beyond the set bits keep their defaults, and a mask of 0
            // fills none.
            int colMask = devData.GetVariableOrDefault(fx.GetParNameTrendRecordedValues(), 0).ValueInt;
            int iOffset = 0;
            int i2 = 0;
            for (int k = 0; k < 32; k++)
            {
                uint colMaskBit = 1U << k;
                if ((colMask & colMaskBit) != 0)
                {
                    iOffset = 7 + i2 * iRowDataSize;
                    infos[i2].NameId = fx.TrendRecordedValuesTextId(colMaskBit, arg);
                    // Descriptor layout: a 2-byte unit code at offset 0, kept as its decimal
                    // string and parsed back for the unit text and format lookup, then Min at +2
                    // and Max at +6.
                    infos[i2].Unit = ByteArray.BytesToLongVVO2(buffer, iOffset, 2, false).ToString();
                    infos[i2].UnitString = unitStringList.Unit(DtmMethodsBase.IntParse(infos[i2].Unit));
                    infos[i2].Min = ByteArray.BytesToFloatVVO2(buffer, iOffset + 2);
                    infos[i2].Max = ByteArray.BytesToFloatVVO2(buffer, iOffset + 6);
                    infos[i2].Format = fx.TrendRecordedValuesFormatInfo(arg, colMaskBit, DtmMethodsBase.IntParse(infos[i2].Unit));
                    i2++;
                    if (i2 >= cNoCols)
                        break;
                }
            }

            // Version 2 rows begin with one device-status byte that version 3 rows lack, so len
            // shifts every later field of the row by that byte.
            int len = cDataSetVersion == 3 ? 0 : 1;
            ulong lastTime = 0;
            for (int i = 0; i < results.NumPts; i++)
            {
                iOffset = 7 + cNoCols * iRowDataSize + i * (9 + len + cNoCols * 5);
                if (iOffset + 9 + len + cNoCols * 5 <= buffer.Length)
                {
                    // Row layout after that byte: a 6-byte timestamp, a status byte at +6 stored
                    // as NamurStat, a 2-byte status at +7, then 5 bytes per column holding a float
                    // value and one status byte.
                    int dev_stat = cDataSetVersion == 3 ? 0 : buffer[iOffset];
                    ulong tm = ByteArray.BytesToULong48VVO2(buffer, iOffset + len);
                    // A zero timestamp after a non-zero one marks the end of the recorded data.
                    // NumPts is set to i, the number of rows recorded before it.
                    if (lastTime > 0 && tm == 0)
                    {
                        results.NumPts = i;
                        break;
                    }
                    lastTime = tm;

                    int nam_stat = buffer[iOffset + 6 + len];
                    int zalvaren_stat = (int) ByteArray.BytesToLongVVO2(buffer, iOffset + 7 + len, 2, false);

                    devStat[i] = cDataSetVersion == 3 ? 0 : dev_stat;
                    namStat[i] = nam_stat;
                    zalvarenStat[i] = zalvaren_stat;

                    // Every column of a row shares the row timestamp; yval and valStat are indexed
                    // [column, point].
                    for (int j = 0; j < cNoCols; j++)
                    {
                        var rowTimeOffset = iOffset + 9 + len + j * 5;
                        xval[i] = tm;
                        float yv = ByteArray.BytesToFloatVVO2(buffer, rowTimeOffset);
                        yval[j, i] = yv;
                        valStat[j, i] = buffer[rowTimeOffset + 4];
                    }
                }
                else
                {
                    // Runs when the next row would reach past the buffer end; this sets
                    // NumPts to i, and the arrays keep their full length.
                    results.NumPts = i;
                    break;
                }
            }

            results.DeviceStat = devStat;
            results.NamurStat = namStat;
            results.ValueStat = valStat;
            results.ZalvarenStat = zalvarenStat;
            results.XVal = xval;
            results.YVal = yval;
            results.Columns = infos;

            return results;
        }
    }

    /// <summary>
    /// Result of EvaluateDeviceTrendP3: the arrays are sized for the capped point count, and only
    /// the first NumPts entries hold row data.
    /// </summary>
    public class DeviceTrendP3Data
    {
        public int NumPts { get; internal set; }

        public ulong[] XVal { get; internal set; }

        public float[,] YVal { get; internal set; }

        public int[,] ValueStat { get; internal set; }

        public int[] NamurStat { get; internal set; }

        public int[] ZalvarenStat { get; internal set; }

        public int[] DeviceStat { get; internal set; }

        public DeviceTrendP3ColumnInfo[] Columns { get; internal set; }
    }

    /// <summary>
    /// Describes one trend column; Format stays 3 and the strings stay empty when no descriptor is
    /// filled for the column.
    /// </summary>
    public class DeviceTrendP3ColumnInfo
    {
        public string NameId = "";
        public string Unit = "";
        public string UnitString = "";
        public double Min = 0;
        public double Max = 0;
        public int Format = 3;
    }
}
