/*
 * Splits a device response into typed blocks and keeps the last decoded object of each kind in a
 * public field. Read walks the buffer: it takes a two-byte type word, picks the matching decoder,
 * lets that decoder advance the shared index by ref, and repeats until the buffer ends. The five
 * curve kinds all use CurveDataFmcw, while the echo list, additional data, overfilling detection
 * and SIL test data have their own readers. Callers can read the whole response, or use the
 * three-argument overload to read one block at a time from a given offset.
 */
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    /// <summary>
    /// Reads response data for echo curves.
    /// </summary>
    public class ResponseDataReaderFmcw
    {
        /// <summary>
        /// Holds the buffer passed to the latest Read call.
        /// </summary>
        private byte[] responseData;

        /// <summary>
        /// Contains EchoItemCurveData for RawEchoCurveData
        /// </summary>
        public CurveDataFmcw RawEchoCurve;

        /// <summary>
        /// Contains EchoItemCurveData for PullUpFilteredCurveData
        /// </summary>
        public CurveDataFmcw PullUpFilteredCurve;

        /// <summary>
        /// Contains EchoItemCurveData for DetectionCurveData
        /// </summary>
        public CurveDataFmcw DetectionCurve;

        /// <summary>
        /// Contains EchoItemCurveData for FalseSignalCurveData
        /// </summary>
        public CurveDataFmcw FalseSignalCurve;

        /// <summary>
        /// Contains EchoItemCurveData for Echo List
        /// </summary>
        public EchoDataFmcw EchoList;

        /// <summary>
        /// Contains EchoItemCurveData for Additional curve data
        /// </summary>
        public AdditionalInformationEchoCurveFmcw AddCurveData;

        /// <summary>
        /// Contains EchoItemCurveData for overfilling detection
        /// </summary>
        public OverfillingDetectionDataFmcw OverfillingDetection;

        /// <summary>
        /// Contains SIL Function Test Data
        /// </summary>
        public SilFunctionTestDataFmcw SilFunctionTestDataFmcw;

        /// <summary>
        /// Contains EchoItemCurveData for SIL Function Test Data
        /// </summary>
        public CurveDataFmcw SilFunctionTestCurve;
       
        /// <summary>
        /// Read all structured data from binary data.
        /// </summary>
        public bool Read(byte[] responseData)
        {
            // Reads the whole response from its start.
            int idx = 0;
            return Read(responseData, false, ref idx);
        }

        /// <summary>
        /// With readOneElement set, the loop stops after one block and leaves idx at the next type
        /// word, so a caller can step through the buffer block by block.
        /// </summary>
        public bool Read(byte[] responseData, bool readOneElement, ref int idx)
        {
            bool ret = true;
            this.responseData = responseData;

            //lese Anzahl und Inhalt der gesamten Block-Daten in den ResponseBuffer
            do
            {
                //Ermittle Typ des aktuellen Bloecke
                EchoDataItem.CurveTypes actualType = EchoDataItem.ReadNextType(responseData, idx);
                // Every block is prefixed by a two-byte type word, which is skipped before its
                // decoder runs.
                idx += 2;

                switch (actualType)
                {
                    case EchoDataItem.CurveTypes.DetectionCurve:
                        // A type seen twice replaces the earlier object in its field.
                        DetectionCurve = new CurveDataFmcw(actualType);
                        // A failing block aborts the whole read at once; fields filled by earlier
                        // blocks stay set, and idx stays where the decoder stopped.
                        if (!DetectionCurve.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    case EchoDataItem.CurveTypes.EchoList:
                        EchoList = new EchoDataFmcw(actualType);
                        if (!EchoList.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    case EchoDataItem.CurveTypes.PullUpFilteredCurve:
                        PullUpFilteredCurve = new CurveDataFmcw(actualType);
                        if (!PullUpFilteredCurve.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    case EchoDataItem.CurveTypes.RawEchoCurve:
                        RawEchoCurve = new CurveDataFmcw(actualType);
                        if (!RawEchoCurve.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    case EchoDataItem.CurveTypes.FalseSignalCurve:
                        FalseSignalCurve = new CurveDataFmcw(actualType);
                        if (!FalseSignalCurve.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    case EchoDataItem.CurveTypes.AddCurveData:
                        AddCurveData = new AdditionalInformationEchoCurveFmcw(actualType);
                        if (!AddCurveData.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    case EchoDataItem.CurveTypes.OverfillingDetectionData:
                        OverfillingDetection = new OverfillingDetectionDataFmcw(actualType);
                        if (!OverfillingDetection.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    case EchoDataItem.CurveTypes.SilFunctionTestCurve:
                        SilFunctionTestCurve = new CurveDataFmcw(actualType);
                        if (!SilFunctionTestCurve.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    case EchoDataItem.CurveTypes.SilFunctionTestData:
                        this.SilFunctionTestDataFmcw = new SilFunctionTestDataFmcw(actualType);
                        if (!this.SilFunctionTestDataFmcw.Read(responseData, ref idx))
                        {
                            return false;
                        }
                        break;
                    default:
                        // An unknown type cannot be sized, so the rest of the buffer is skipped
                        // and the loop ends.
                        idx = responseData.Length;
                        break;
                }
            } while ((idx < responseData.Length) && !readOneElement);
            // Reaching this point means every block decoded, or reading stopped at an unknown
            // type.
            return ret;
        }

    }
}
