/*
 * Decodes one additional-information block for a Flex echo curve from a byte buffer into public
 * fields. Read takes a version byte and a header-length byte, then 57 bytes of fixed fields in a
 * set order: a Gesamtfuellstand group with its Fokussierbereich range, a matching Trennschicht
 * group and range, then the probe values and the TrennschichtAktiv flag. Version 2 and later add
 * one more float. The caller's index is moved by ref to the end of the header, so the block's
 * declared length, not the count of bytes read, decides where the next block starts.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
    public class AdditionalInformationEchoCurveFlex : EchoDataItem
    {
        public float AbgleichMinGesamtfuellstand;
        public float AbgleichMaxGesamtfuellstand;
        public byte EchoStatusGesamtfuellstand;
        public UInt16 EchoIDGesamtfuellstand;
        public float MesswertGesamtfuellstand;
        public byte MesswertstatusGesamtfuellstand;
        public float FokussierbereichAnfang;
        public float FokussierbereichEnde;
        public float AbgleichMinTrennschicht;
        public float AbgleichMaxTrennschicht;
        public byte EchoStatusTrennschicht;
        public UInt16 EchoIDTrennschicht;
        public float MesswertTrennschicht;
        public byte MesswertstatusTrennschicht;
        public float FokussierbereichTrennschichtAnfang;
        public float FokussierbereichTrennschichtEnde;
        public float SicherheitAmSondenende;
        public float SondenLaenge;
        public bool TrennschichtAktiv;
        public float EndeWirksameStoersignalausblendung;

        public AdditionalInformationEchoCurveFlex(CurveTypes curveType)
            : base(curveType)
        {
        }

        public override bool Read(byte[] data, ref int idx)
        {
            // The version and header-length bytes must both exist; the test asks for at least
            // three bytes from idx.
            if (idx + 2 >= data.Length)
            {
                return false;
            }

            this.Version = data[idx++];
            byte headerLength = data[idx++];
            // The block end is counted from the byte after the header-length byte; e.g. the
            // version byte at 10 and headerLength 61 leave idx at 12 and give afterHeader 73.
            int afterHeader = idx + headerLength;
            // Asks for more than 56 bytes beyond idx, which covers the 57 bytes of fixed fields
            // that follow: two 24-byte groups, then two floats and a flag byte.
            if (idx + 56 >= data.Length)
            {
                return false;
            }
            this.AbgleichMinGesamtfuellstand = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            this.AbgleichMaxGesamtfuellstand = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            this.EchoStatusGesamtfuellstand = data[idx];
            idx += 1;
            this.EchoIDGesamtfuellstand = ByteArray.BytesToUInt16VVO3(data, idx);
            idx += 2;
            this.MesswertGesamtfuellstand = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            this.MesswertstatusGesamtfuellstand = data[idx];
            idx += 1;

            this.FokussierbereichAnfang = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            this.FokussierbereichEnde = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;

            this.AbgleichMinTrennschicht = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            this.AbgleichMaxTrennschicht = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            this.EchoStatusTrennschicht = data[idx];
            idx += 1;
            this.EchoIDTrennschicht = ByteArray.BytesToUInt16VVO3(data, idx);
            idx += 2;
            this.MesswertTrennschicht = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            this.MesswertstatusTrennschicht = data[idx];
            idx += 1;

            this.FokussierbereichTrennschichtAnfang = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            this.FokussierbereichTrennschichtEnde = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;

            this.SicherheitAmSondenende = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            this.SondenLaenge = ByteArray.BytesToFloatVVO3(data, idx);
            idx += 4;
            this.TrennschichtAktiv = data[idx] != 0;
            idx += 1;
            // Version 1 blocks carry no such float, so EndeWirksameStoersignalausblendung is left
            // untouched for them.
            if (this.Version >= 2)
            {
                if (idx + 4 >= data.Length)
                {
                    return false;
                }
                EndeWirksameStoersignalausblendung = ByteArray.BytesToFloatVVO3(data, idx);
                idx += 4;
            }
            // The index is set from the declared length, whatever number of bytes the fields above
            // consumed.
            idx = afterHeader;
            return true;
        }
    }
}
