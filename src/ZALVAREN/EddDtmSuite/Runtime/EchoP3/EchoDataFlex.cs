/*
 * Parses an echo list record. It reads a version byte and a 16-bit echo count, then reads that
 * many fixed-layout echo entries one after another from the shared index.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.EchoP3
{
	public class EchoDataFlex : EchoDataItem
	{
		public int EchoCount;
		public EchoFlex[] Items;


		public EchoDataFlex(CurveTypes curveType)
			: base(curveType)
		{
			Items = new EchoFlex[0];
		}

		public override bool Read(byte[] data, ref int idx)
		{
			Version = data[idx++];
			// Versions above 2 leave an empty list and report failure. The index has then moved
			// past the version byte only.
			if (Version > 2)
			{
				EchoCount = 0;
				Items = new EchoFlex[0];
				return false;
			}
			EchoCount = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
			idx += 2;
			// The count comes from 16 bits, so the list holds 0 to 65535 entries.
			Items = new EchoFlex[EchoCount];
			for (int i = 0; i < Items.Length; i++)
			{
				EchoFlex item = new EchoFlex();
				item.Read(data, ref idx, Version);
				Items[i] = item;
			}
			return true;
		}

		public class EchoFlex
		{
			public ushort Id;
			public float Distance;
			public float Start;
			public float Length;
			public float Amplitude;
			public float SignalReliability;
			public float Mobility;
			public float LevelEchoProbability;
			public float InterfaceEchoProbability;

			internal bool Read(byte[] data, ref int idx, int version)
			{
				if ((idx + 18) >= data.Length)
					return false;
				Id = (ushort)ByteArray.BytesToLongVVO3(data, idx, 2);
				idx += 2;
				Distance = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;
				Start = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;
				Length = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;
				Amplitude = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;
				SignalReliability = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;
				Mobility = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;
				LevelEchoProbability = ByteArray.BytesToFloatVVO3(data, idx);
				idx += 4;

				// An entry is a 2-byte id plus seven floats, which is 30 bytes. From version 2 on,
				// an extra float makes it 34 bytes, so versions 0 and 1 share the short layout.
				if (version >= 2)
				{
					InterfaceEchoProbability = ByteArray.BytesToFloatVVO3(data, idx);
					idx += 4;
				}
				return true;
			}
		}
	}

}
