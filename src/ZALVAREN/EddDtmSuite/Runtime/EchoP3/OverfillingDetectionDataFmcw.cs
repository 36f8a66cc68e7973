/*
 * Decodes an FMCW overfilling-detection block: a 27-byte header with a change counter, a limit, a
 * trigger flag, scaling and point counters, followed by a compressed curve. The curve uses the
 * same bit-packed difference coding as CurveDataFmcw and is decoded by its UncompressFlex, which
 * keeps the first UncompressedBytesCount / 2 values. The index ends just after the compressed
 * bytes.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    //Instanzen dieser Klasse speichern die im Datenblock uebermittelten Kurven-Informationen
    public class OverfillingDetectionDataFmcw: OverfillingDetectionData
    {
        public OverfillingDetectionDataFmcw(EchoDataItem.CurveTypes curveType)
            : base(curveType)
        {
        }


        public override bool Read(byte[] data, ref int idx)
        {
            // Asks for more than 26 bytes beyond idx, enough for the 27 header bytes parsed below.
            if (idx + 26 >= data.Length)
            {
                return false;
            }
            //PosCom15_24Version
            Version = data[idx++];
            //PosCom15_24HeaderLength
            HeaderLength = data[idx++];
            // As in CurveDataFmcw, the length is counted from the header-length byte itself, so
            // the compressed bytes begin HeaderLength bytes after that byte.
            int afterHeader = idx + HeaderLength - 1;

            //PosCom15_24ChangeCounter
            ChangeCounter = (UInt16)ByteArray.BytesToLongVVO3(data, idx, 2, false);
            idx += 2;

            //PosCom15_24OverflowLimit
            OverfillLimit = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            //PosCom15_24OverflowTrigger
            Overfilled = data[idx++] != 0;

            //PosCom15_24OverflowDistanceXScaling
            XScale = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            //PosCom15_24OverflowDistanceXOffset
            XOffset = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            //PosCom15_24OverflowConductorLevelYScaling
            YScale = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;

            //PosCom15_24LastActualizedPoint
            LastActualizedPoint = (UInt16)ByteArray.BytesToLongVVO3(data, idx, 2, false);
            idx += 2;

            //PosCom15_24CompressedCurveBytesCount
            CompressedBytesCount = (UInt16)ByteArray.BytesToLongVVO3(data, idx, 2, false);
            idx += 2;
            //PosCom15_24UncompressedCurveBytesCount
            UncompressedBytesCount = (UInt16)ByteArray.BytesToLongVVO3(data, idx, 2, false);
            idx += 2;

            //komprimierten Block in Puffer kopieren
            CompressedBytes = new byte[CompressedBytesCount];//PosCom15_24CompressedCurveValueArray[]
            // Copying from afterHeader skips any header bytes beyond those parsed; a truncated
            // block makes Read fail.
            for (int i = 0; i < CompressedBytesCount; i++)
            {
                //zu kopierende Daten sind auch im ResponseBuffer?
                if (i + afterHeader >= data.Length)
                {
                    return false;
                }                
                CompressedBytes[i] = data[i + afterHeader];
            }
            
            /*** Daten dekomprimieren ***/
            short[] unCompFlex = CurveDataFmcw.UncompressFlex(CompressedBytes, UncompressedBytesCount);

            //assemble Difference coded X coordinates of EddCurve
            int uncompValueCount = UncompressedBytesCount / 2;
            // The counts are in bytes at two per value, so 400 uncompressed bytes give 200
            // samples.
            this.Uncompressed = new short[uncompValueCount];
            for (int i = 0; i < uncompValueCount; i++)
            {
                if (i < unCompFlex.Length)
                    this.Uncompressed[i] = unCompFlex[i];
                else
                    this.Uncompressed[i] = 0;
            }

            // The index moves past the compressed data to the next block's type word.
            idx = afterHeader + CompressedBytesCount;
            return true;
        }
    }
}
