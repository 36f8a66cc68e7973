using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    //Instanzen dieser Klasse speichern die im Datenblock uebermittelten Informationen
    public class AdditionalInformationEchoCurveFmcw : AdditionalInformationEchoCurvePuls
    {
        public AdditionalInformationEchoCurveFmcw(EchoDataItem.CurveTypes curveType)
            : base(curveType)
        {
        }

        //im Array data, welches ab Index idx den Block enthaelt, 
        //werden die interessierenden Informationen gelesen.
        //der Index 'idx' zeigt im Anschluss auf die der aufrufenden Routine uebergeordnete Struktur
        //hier muss also der interessierende Block(Puffer) komplett gelesen werden.
        public override bool Read(byte[] data, ref int idx)
        {
            // The fixed fields read before the optional range need more than 29 bytes beyond idx.
            if (idx + 29 >= data.Length)
            {
                return false;
            }   
            
            this.Version = data[idx++];
            byte headerLength = data[idx++];
            // Here the header length counts from the byte after itself, so afterHeader is the
            // exact end of the block.
            int afterHeader = idx + headerLength;

            this.MinAdjustment = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            this.MaxAdjustment = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            this.VesselHeight = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;

            this.LevelEchoId = (UInt16)ByteArray.BytesToLongVVO3(data, idx, 2, false);
            idx += 2;
            this.LevelEchoStatus = data[idx];
            idx += 1;

            this.FocusRangeStart = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            this.FocusRangeEnd = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;

            this.Distance = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            this.DistanceStatus = data[idx];
            idx += 1;

            // The range field is read only if the header length leaves room for it.
            if (idx + 4 <= afterHeader)
            {
                AddRange = ByteArray.BytesToFloatVVO3(data, idx);
                idx += 4;
            }
            else //fuer alte Versionen annehmen, dass die Messung eindeutig ist
            {
                // Without the range field the measurement is taken as unambiguous.
                AddRange = 1;
            }
            // Skips any newer trailing fields so the next block stays aligned.
            idx = afterHeader;
            return true;
        }

    }
}
