/*
 * Reads an FMCW echo list: a version byte, a two-byte entry count, then that many Echo entries,
 * each reading itself and moving the shared index forward.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    public class EchoDataFmcw : EchoDataPuls
    {
        public EchoDataFmcw(EchoDataItem.CurveTypes curveType)
            : base(curveType)
        {
            // Starts with an empty list, so Items is not null before Read runs.
            Items = new Echo[0];
        }


        public override bool Read(byte[] data, ref int idx)
        {
            Version = data[idx++]; //PosCom15_9VersionEchoist
            EchoCount = (UInt16)ByteArray.BytesToLongVVO3(data, idx, 2, false); //PosCom15_9EchoListeEntryCount
            idx += 2;
            Items = new Echo[EchoCount];
            for (int i = 0; i < Items.Length; i++)
            {
                Echo itm = new Echo();
                itm.Read(data, ref idx);
                Items[i] = itm;
            }
            return true;
        }

    }
}
