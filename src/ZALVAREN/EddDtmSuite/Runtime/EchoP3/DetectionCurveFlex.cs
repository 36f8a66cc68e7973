/*
 * Decodes a Flex detection-curve block into two threshold curves, a positive and a negative one,
 * each held as parallel X and Y float arrays. Read sizes all four arrays from the header length
 * and fills them only for versions 1 and 2. On success the index is left at the declared block
 * end.
 */
using System;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    public class DetectionCurveFlex : EchoDataItem
    {
        public float[] SchwellwertX_positiv;
        public float[] SchwellwertY_positiv;
        public float[] SchwellwertX_negativ;
        public float[] SchwellwertY_negativ;

        public DetectionCurveFlex(CurveTypes curveType)
            : base(curveType)
        {
            SchwellwertX_positiv = null;
            SchwellwertY_positiv = null;
            SchwellwertX_negativ = null;
            SchwellwertY_negativ = null;
        }

        public override bool Read(byte[] data, ref int idx)
        {
            // Asks for more than 64 bytes beyond idx.
            if (idx + 64 >= data.Length)
            {
                return false;
            }

            Version = data[idx++];
            byte headerLength = data[idx++];
            // Each point index holds four floats, an X and a Y for each sign, so one point takes
            // 16 bytes; e.g. headerLength 80 gives 5 points. The integer division drops any
            // remainder.
            byte measurementLength = (byte)(headerLength / 16);
            int afterHeader = idx + headerLength;

            SchwellwertX_positiv = new float[measurementLength];
            SchwellwertX_negativ = new float[measurementLength];
            SchwellwertY_positiv = new float[measurementLength];
            SchwellwertY_negativ = new float[measurementLength];

            // For other versions the arrays keep their zero values and the block is only skipped.
            if ((Version == 1) || (Version == 2))
            {
                try
                {
                    for (int i = 0; i < measurementLength; i++)
                    {
                        SchwellwertX_positiv[i] = ByteArray.BytesToFloatVVO3(data, idx);
                        idx += 4;
                        SchwellwertY_positiv[i] = ByteArray.BytesToFloatVVO3(data, idx);
                        idx += 4;
                    }

                    for (int i = 0; i < measurementLength; i++)
                    {
                        SchwellwertX_negativ[i] = ByteArray.BytesToFloatVVO3(data, idx);
                        idx += 4;
                        SchwellwertY_negativ[i] = ByteArray.BytesToFloatVVO3(data, idx);
                        idx += 4;
                    }
                }
                catch (Exception xe)
                {
                    // Any exception raised while reading is written to debug output and turned
                    // into a false result; idx is then left where reading stopped.
                    Debug.WriteLine("Error in DetectionCurveFlex " + xe.Message);
                    return false;
                }
            }
            idx = afterHeader;
            return true;
        }
    }
}
