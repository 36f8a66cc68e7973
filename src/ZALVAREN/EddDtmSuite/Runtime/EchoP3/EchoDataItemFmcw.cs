using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    //Instanzen dieser Klasse speichern die im Datenblock uebermittelten Informationen
    public class EchoDataItemFmcw
    {
        /// <summary>
        /// Values are single bits so that several block types can be combined into one request
        /// mask.
        /// </summary>
        public enum CurveTypes
        {
            undefined = 0,
            RawEchoCurve = 1,
            PullUpFilteredCurve = 2,
            DetectionCurve = 0x04,
            EchoList = 0x08,
            FalseSignalCurve = 0x10,
            AddCurveData = 0x40,
            OverfillingDetectionData = 0x80,
            Baseline = 0x100,
            DifferenceBaseline = 0x200,
            DetectionCurveInfo = 0x0400
        }
        private CurveTypes curveType;
        public byte Version;

        public EchoDataItemFmcw(CurveTypes curveType)
        {
            this.curveType = curveType;
        }

        public CurveTypes CurveType
        {
            get { return curveType; }
        }

        //Helper fuer lesen des Typs
        public static CurveTypes ReadNextType(byte[] data, int idx)
        {
            long t = ByteArray.BytesToLongVVO3(data, idx, 2, false);
            // Any value that is not a member is kept as it is and reaches the default branch of
            // the reader.
            CurveTypes res = (CurveTypes)(int)t;
            return res;
        }

        //es koennen nur Typen aufgerufen werden, welche tatsaechlich in der Response enthalten sind.
        //alle anderen werden bei der Analyse der Response zu 'undefiniert'
        public virtual bool Read(byte[] data, ref int idx)
        {
            return true;
        }
    }
}
