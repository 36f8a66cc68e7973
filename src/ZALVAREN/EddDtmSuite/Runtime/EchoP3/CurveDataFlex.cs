/*
 * Parses one compressed curve record out of a response buffer and expands it into 16-bit samples.
 * Read takes a version byte, a header-length byte, four scale and offset floats and three 16-bit
 * counts. It then copies the compressed block that starts where the header ends and passes it to
 * UncompressFlex. UncompressFlex expands the block into bits and runs a prefix, sign and magnitude
 * state machine that adds each signed delta to a running value. Read finally moves the caller's
 * index past the compressed block, so the next record can be parsed from there.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
	public class CurveDataFlex : EchoDataItem
	{
		public byte HeaderLength;
		public float XScale;
		public float XOffset;
		public float YScale;
		public float YOffset;
		ushort CompressedBytesCount;
		ushort UncompressedBytesCount;
		public ushort ChangeCounter;
		byte[] CompressedBytes;

		public short[] Uncompressed;

		public CurveDataFlex(CurveTypes curveType)
			: base(curveType)
		{
		}

		public override bool Read(byte[] data, ref int idx)
		{
			// Returns false before changing any field when fewer than 23 bytes remain from idx.
			if ((idx + 22) >= data.Length)
				return false;
			Version = data[idx++];
			HeaderLength = data[idx++];
			// HeaderLength is counted from the header-length byte itself. With that byte at
			// position p and HeaderLength 23, the compressed data starts at p + 23, right after
			// ChangeCounter. A larger value leaves the extra header bytes unread.
			var idxNextElement = idx + HeaderLength - 1;

			XScale = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			XOffset = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			YScale = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			YOffset = ByteArray.BytesToFloatVVO3(data, idx);
			idx += 4;
			CompressedBytesCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
			idx += 2;
			UncompressedBytesCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
			idx += 2;
			ChangeCounter = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
			idx += 2;

			// Each copied byte is bounds-checked. A truncated buffer returns false with the header
			// fields already overwritten and Uncompressed still holding its old value.
			CompressedBytes = new byte[CompressedBytesCount];
			for (int i = 0; i < CompressedBytesCount; i++)
			{
				if ((i + idxNextElement) >= data.Length)
					return false;
				CompressedBytes[i] = data[i + idxNextElement];
			}

			var uncompressedTmp = UncompressFlex(CompressedBytes, UncompressedBytesCount);
			// Set all values as short
			var curveArrayLength = UncompressedBytesCount / 2;
			// The sample count is half the byte count, so 1000 bytes give 500 shorts. Positions
			// the decoder did not reach keep the zeros the decoder left there.
			Uncompressed = new short[curveArrayLength];
			for (int i = 0; i < curveArrayLength; i++)
			{
				if (i < uncompressedTmp.Length)
					Uncompressed[i] = uncompressedTmp[i];
				else
					Uncompressed[i] = 0;
			}
			// The next element starts right after the compressed block, however many header fields
			// were actually parsed.
			idx = idxNextElement + CompressedBytesCount;
			return true;
		}

		/// <summary>
		/// Works on a 16-bit absolute start value followed by a bit stream of delta codes, read
		/// from the most significant bit first. Each code is a two-bit prefix, a sign bit and a
		/// magnitude whose width and offset the prefix selects. Values run in int and are clamped
		/// to the short range only at the end. The result always has uncompressedCount entries.
		/// </summary>
		internal static short[] UncompressFlex(byte[] cCurve, ushort uncompressedCount)
		{
			int WERTEZAEHLER, BYTEZAEHLER = 0, BIN;
			int MESSWERT;
			int WERT = 0;
			int EXTRA = 0;
			byte BITZAHL;
			int plus_ausgabe;

			List<int> KURVENDATEN_ARRAY = new List<int>();

			// The first two bytes are the absolute value of the first sample. Every later sample
			// is this value plus the sum of the decoded deltas so far.
			MESSWERT = (int)ByteArray.BytesToLongVVO3(cCurve, 0, 2, true);
			KURVENDATEN_ARRAY.Add(MESSWERT);

			// Expands every byte into eight flags, most significant bit first, so bit 0 of the
			// stream is the top bit of cCurve[0].
			bool[] BINAER = new bool[cCurve.Length * 8];
			byte[] zweierpotenz = { 128, 64, 32, 16, 8, 4, 2, 1 };

			bool q;

			for (WERTEZAEHLER = 0; WERTEZAEHLER < cCurve.Length; WERTEZAEHLER++)
			{
				var bytes = cCurve[WERTEZAEHLER];
				for (plus_ausgabe = 0; plus_ausgabe < 8; plus_ausgabe++)
				{
					q = (bytes & zweierpotenz[plus_ausgabe]) != 0;
					BINAER[WERTEZAEHLER * 8 + plus_ausgabe] = q;
				}
			}

			const byte fstPfx = 0;
			const byte scndPfx = 1;
			const byte sign = 2;
			const byte pdiff = 3;
			const byte ndiff = 4;

			byte CompRefZ = fstPfx;

			BITZAHL = 0;
			// Starts at bit 16 to skip the start value. Bits at the end that do not complete a
			// code add no sample.
			for (BIN = 16; BIN < BINAER.Length; BIN++)
			{
				switch (CompRefZ)
				{
					// The first prefix bit is worth 2 and the second is worth 1, so BITZAHL ends
					// as 0 to 3 for the prefixes 00, 01, 10 and 11.
					case fstPfx:
						WERT = 0;
						BITZAHL = 0;
						if (BINAER[BIN])
						{//Praefix = 1
							BITZAHL = 2;
						}

						CompRefZ = scndPfx;

						break;   // end of case "fstPfx"

					case scndPfx:

						if (BINAER[BIN])
						{//Praefix = 11
							BITZAHL++;
						}
						// BYTEZAEHLER is the top bit weight, so the magnitude has BYTEZAEHLER + 1
						// bits, and EXTRA is added to it. Positive deltas cover 0..3 for prefix
						// 00, 4..19 for 01, 20..147 for 10 and 148..32915 for 11, so the ranges do
						// not overlap.
						if (BITZAHL == 3)
						{
							BYTEZAEHLER = 14;
							EXTRA = 148;
						}
						else if (BITZAHL == 2)
						{//Praefix = 10
							BYTEZAEHLER = 6;
							EXTRA = 20;
						}
						else if (BITZAHL == 1)
						{//Praefix = 01
							BYTEZAEHLER = 3;
							EXTRA = 4;
						}
						else if (BITZAHL == 0)
						{//Praefix = 00
							BYTEZAEHLER = 1;
							EXTRA = 0;
						}

						CompRefZ = sign;

						break;   // end of case "scndPfx"

					// A set sign bit chooses the negative branch, which reads the magnitude with
					// inverted bits.
					case sign:
						if (BINAER[BIN])
						{//Vorzeichen -
							CompRefZ = ndiff;
						}
						else
						{//Vorzeichen +
							CompRefZ = pdiff;
						}
						break;   // end of case "sign"

					// Adds weights from 2^BYTEZAEHLER down to 2^0 and stores the sample after the
					// bit of weight 1. For example, prefix 01, sign 0 and bits 0011 give WERT 3
					// and a delta of +7.
					case pdiff:
						if (BINAER[BIN])
						{
							WERT += (1 << BYTEZAEHLER);
						}
						if ((BYTEZAEHLER--) == 0)
						{//Berechnung von MESSWERT(Additive)
							CompRefZ = fstPfx;
							MESSWERT += WERT + EXTRA;
							KURVENDATEN_ARRAY.Add(MESSWERT);
						}

						break;   // end of case "pdiff"

					// Sums the weights of the zero bits and subtracts an extra 1, so negative
					// deltas start at -1. With prefix 00, bits 11 give -1 and bits 00 give -(3 +
					// 1) = -4.
					case ndiff:
						if (!BINAER[BIN])
						{
							WERT += 1 << BYTEZAEHLER;
						}
						if ((BYTEZAEHLER--) == 0)
						{//Berechnung von MESSWERT(Subtraktive)
							CompRefZ = fstPfx;
							MESSWERT -= WERT + 1 + EXTRA;
							KURVENDATEN_ARRAY.Add(MESSWERT);
						}

						break;   // end of case "ndiff"
				}       // end of switch case
			}

			// Samples beyond uncompressedCount are dropped, and unfilled positions stay 0. Values
			// outside -32768..32767 are saturated rather than wrapped.
			var result = new short[uncompressedCount];
			for (int i = 0; i < result.Length && i < KURVENDATEN_ARRAY.Count; i++)
			{
				var v = KURVENDATEN_ARRAY[i];
				if (v > short.MaxValue)
					result[i] = short.MaxValue;
				else if (v < short.MinValue)
					result[i] = short.MinValue;
				else
					result[i] = (short)v;
			}
			return result;
		}
	}
}
