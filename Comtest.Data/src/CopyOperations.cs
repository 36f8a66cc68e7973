using System;

/*
This is a general core library,
It provides some useful static functions about bytes operations.
*/

namespace ZALVAREN.Comtest
{
	public unsafe class CopyOperations
	{
		#region For ZALVAREN
		//ZALVAREN Received data
		public static float VvoBytesToFloat(byte[] data, int startIndex)
		{
			// A buffer too short for four bytes from startIndex returns 0f. Callers cannot tell
			// this apart from a received zero.
			if (data.Length < 4 + startIndex)
				return 0f;

			float value = 0;
			// The bytes are copied in memory order, so the result uses this machine's native byte
			// order. The bits are copied unchanged, so NaN and infinity patterns pass through as
			// they are.
			fixed (byte* b = &data[0 + startIndex])
			{
				*((byte*)(&value)) = *(b); // convert the first byte of received data
			}
			fixed (byte* b = &data[1 + startIndex])
			{
				*((byte*)(&value) + 1) = *(b); // convert the second byte of received data
			}
			fixed (byte* b = &data[2 + startIndex])
			{
				*((byte*)(&value) + 2) = *(b); // convert the third byte of received data
			}
			fixed (byte* b = &data[3 + startIndex])
			{
				*((byte*)(&value) + 3) = *(b); // convert the fourth byte of received data
			}
			return value;
		}

		//ZALVAREN custom the data to be sent
		public static byte[] FloatToVvoBytes(float f)
		{
			byte[] bRet = new byte[4];
			fixed (byte* b = &bRet[0])
			{
				*(b) = *((byte*)(&f)); // convert the first byte of received data
			}
			fixed (byte* b = &bRet[1])
			{
				*(b) = *((byte*)(&f) + 1); // convert the second byte of received data
			}
			fixed (byte* b = &bRet[2])
			{
				*(b) = *((byte*)(&f) + 2); // convert the third byte of received data
			}
			fixed (byte* b = &bRet[3])
			{
				*(b) = *((byte*)(&f) + 3); // convert the fourth byte of received data
			}
			return bRet;
		}

		/// <summary>
		/// This reads only the first four bytes and takes no start offset. Any other position must
		/// be sliced out beforehand.
		/// </summary>
		public static int VvoBytesToVvoLong(byte[] data)
		{
			// Short input returns 0 rather than throwing.
			if (data.Length < 4)
				return 0;

			int value = 0;
			fixed (byte* b = &data[0])
			{
				*((byte*)(&value)) = *(b); // convert the first byte of received data
			}
			fixed (byte* b = &data[1])
			{
				*((byte*)(&value) + 1) = *(b); // convert the second byte of received data
			}
			fixed (byte* b = &data[2])
			{
				*((byte*)(&value) + 2) = *(b); // convert the third byte of received data
			}
			fixed (byte* b = &data[3])
			{
				*((byte*)(&value) + 3) = *(b); // convert the fourth byte of received data
			}
			return value;
		}

		//ZALVAREN custom the data to be sent
		public static byte[] VvoLongToVvoBytes(int f)
		{
			// This is the native-order inverse of VvoBytesToVvoLong, and the round trip gives back
			// the same value.
			byte[] bRet = new byte[4];
			fixed (byte* b = &bRet[0])
			{
				*(b) = *((byte*)(&f)); // convert the first byte of received data
			}
			fixed (byte* b = &bRet[1])
			{
				*(b) = *((byte*)(&f) + 1); // convert the second byte of received data
			}
			fixed (byte* b = &bRet[2])
			{
				*(b) = *((byte*)(&f) + 2); // convert the third byte of received data
			}
			fixed (byte* b = &bRet[3])
			{
				*(b) = *((byte*)(&f) + 3); // convert the fourth byte of received data
			}
			return bRet;
		}

		//ZALVAREN Received data
		public static short VvoBytesToVvoInt(byte[] data)
		{
			// Input shorter than two bytes returns 0.
			if (data.Length < 2)
				return 0;

			short value = 0;
			fixed (byte* b = &data[0])
			{
				*((byte*)(&value)) = *(b); // convert the first byte of received data
			}
			fixed (byte* b = &data[1])
			{
				*((byte*)(&value) + 1) = *(b); // convert the second byte of received data
			}
			return value;
		}

		//ZALVAREN custom the data to be sent
		public static byte[] VvoIntToVvoBytes(short f)
		{
			// The output matches the input layout of VvoBytesToVvoInt.
			byte[] bRet = new byte[2];
			fixed (byte* b = &bRet[0])
			{
				*(b) = *((byte*)(&f)); // convert the first byte of received data
			}
			fixed (byte* b = &bRet[1])
			{
				*(b) = *((byte*)(&f) + 1); // convert the second byte of received data
			}
			return bRet;
		}
		#endregion

		#region For ZALVAREN support

		//ZALVAREN Received data
		public static float BusBytesToFloat(byte[] data, int startIndex)
		{
			if (data.Length < 4 + startIndex)
				return 0f;

			float value = 0;
			// Bytes are placed in reverse of their order in memory. That is big-endian only when
			// the host is little-endian; a big-endian host would get the reverse of the wire
			// order.
			fixed (byte* b = &data[0 + startIndex])
			{
				*((byte*)(&value) + 3) = *(b); // convert the first byte of received data
			}
			fixed (byte* b = &data[1 + startIndex])
			{
				*((byte*)(&value) + 2) = *(b); // convert the second byte of received data
			}
			fixed (byte* b = &data[2 + startIndex])
			{
				*((byte*)(&value) + 1) = *(b); // convert the third byte of received data
			}
			fixed (byte* b = &data[3 + startIndex])
			{
				*((byte*)(&value) + 0) = *(b); // convert the fourth byte of received data
			}
			return value;
		}

		//ZALVAREN custom the data to be sent
		public static byte[] FloatToBusBytes(float f)
		{
			// The result is always four bytes in the reverse of native memory order, matching what
			// BusBytesToFloat expects.
			byte[] bRet = new byte[4];
			fixed (byte* b = &bRet[3])
			{
				*(b) = *((byte*)(&f)); // convert the first byte of received data
			}
			fixed (byte* b = &bRet[2])
			{
				*(b) = *((byte*)(&f) + 1); // convert the second byte of received data
			}
			fixed (byte* b = &bRet[1])
			{
				*(b) = *((byte*)(&f) + 2); // convert the third byte of received data
			}
			fixed (byte* b = &bRet[0])
			{
				*(b) = *((byte*)(&f) + 3); // convert the fourth byte of received data
			}
			return bRet;
		}
		#endregion

		#region For Long
		//ZALVAREN Received data
		public static int BusBytesToLong(byte[] data, int startIndex)
		{
			// The first received byte lands in the highest byte of the int, so on a little-endian
			// machine the data is read as big-endian. For example, bytes 01 02 03 04 give
			// 0x01020304.
			if (data.Length < 4 + startIndex)
				return 0;

			int value = 0;
			fixed (byte* b = &data[0 + startIndex])
			{
				*((byte*)(&value) + 3) = *(b); // convert the first byte of received data
			}
			fixed (byte* b = &data[1 + startIndex])
			{
				*((byte*)(&value) + 2) = *(b); // convert the second byte of received data
			}
			fixed (byte* b = &data[2 + startIndex])
			{
				*((byte*)(&value) + 1) = *(b); // convert the third byte of received data
			}
			fixed (byte* b = &data[3 + startIndex])
			{
				*((byte*)(&value) + 0) = *(b); // convert the fourth byte of received data
			}
			return value;
		}

		//ZALVAREN Received data
		public static UInt32 BusBytesToULong(byte[] data, int startIndex)
		{
			// This uses the same order as BusBytesToLong but keeps the value unsigned. Bytes FF FF
			// FF FF give 4294967295 here but -1 from the signed version.
			if (data.Length < 4 + startIndex)
				return 0;

			UInt32 value = 0;
			fixed (byte* b = &data[0 + startIndex])
			{
				*((byte*)(&value) + 3) = *(b); // convert the first byte of received data
			}
			fixed (byte* b = &data[1 + startIndex])
			{
				*((byte*)(&value) + 2) = *(b); // convert the second byte of received data
			}
			fixed (byte* b = &data[2 + startIndex])
			{
				*((byte*)(&value) + 1) = *(b); // convert the third byte of received data
			}
			fixed (byte* b = &data[3 + startIndex])
			{
				*((byte*)(&value) + 0) = *(b); // convert the fourth byte of received data
			}
			return value;
		}

		//ZALVAREN custom the data to be sent
		public static byte[] LongToBusBytes(int f)
		{
			byte[] bRet = new byte[4];
			// The lowest byte in memory goes to the last array slot, so on a little-endian machine
			// 0x01020304 becomes 01 02 03 04. This mirrors BusBytesToLong, and the two must keep
			// the same order.
			fixed (byte* b = &bRet[3])
			{
				*(b) = *((byte*)(&f)); // convert the first byte of received data
			}
			fixed (byte* b = &bRet[2])
			{
				*(b) = *((byte*)(&f) + 1); // convert the second byte of received data
			}
			fixed (byte* b = &bRet[1])
			{
				*(b) = *((byte*)(&f) + 2); // convert the third byte of received data
			}
			fixed (byte* b = &bRet[0])
			{
				*(b) = *((byte*)(&f) + 3); // convert the fourth byte of received data
			}
			return bRet;
		}

		//ZALVAREN custom the data to be sent
		public static byte[] SByteToBusBytes(sbyte b)
		{
			// A single byte needs no reordering. -1 is sent as 0xFF.
			byte[] bRet = new byte[1];
			fixed (byte* ptr_bRet = &bRet[0])
			{
				*(ptr_bRet) = *((byte*)(&b)); 
			}
		
			return bRet;
		}

		//ZALVAREN custom the data to be sent
		public static byte[] ULongToBusBytes(UInt32 f)
		{
			// The byte layout is identical to LongToBusBytes. Only the range of the argument
			// differs.
			byte[] bRet = new byte[4];
			fixed (byte* b = &bRet[3])
			{
				*(b) = *((byte*)(&f)); // convert the first byte of received data
			}
			fixed (byte* b = &bRet[2])
			{
				*(b) = *((byte*)(&f) + 1); // convert the second byte of received data
			}
			fixed (byte* b = &bRet[1])
			{
				*(b) = *((byte*)(&f) + 2); // convert the third byte of received data
			}
			fixed (byte* b = &bRet[0])
			{
				*(b) = *((byte*)(&f) + 3); // convert the fourth byte of received data
			}
			return bRet;
		}
		#endregion

		#region For SHORT
		//ZALVAREN Received data
		public static short BusBytesToWord(byte[] data, int startIndex)
		{
			// A two-byte field needs startIndex + 2 bytes, and anything shorter returns 0.
			if (data.Length < 2 + startIndex)
				return 0;

			short value = 0;
			// The first byte becomes the high byte, so on a little-endian host 12 34 gives 0x1234.
			fixed (byte* b = &data[0 + startIndex])
			{
				*((byte*)(&value) + 1) = *(b); // convert the first byte of received data
			}
			fixed (byte* b = &data[1 + startIndex])
			{
				*((byte*)(&value) + 0) = *(b); // convert the second byte of received data
			}
			return value;
		}

		//ZALVAREN Received data
		public static UInt16 BusBytesToUWord(byte[] data, int startIndex)
		{
			if (data.Length < 2 + startIndex)
				return 0;

			// This uses the same order as BusBytesToWord. Bytes FF FF give 65535 here but -1
			// there.
			UInt16 value = 0;
			fixed (byte* b = &data[0 + startIndex])
			{
				*((byte*)(&value) + 1) = *(b); // convert the first byte of received data
			}
			fixed (byte* b = &data[1 + startIndex])
			{
				*((byte*)(&value) + 0) = *(b); // convert the second byte of received data
			}
			return value;
		}


		//ZALVAREN custom the data to be sent
		public static byte[] WordToBusBytes(short f)
		{
			// The high byte is written first, which is the inverse of BusBytesToWord.
			byte[] bRet = new byte[2];
			fixed (byte* b = &bRet[1])
			{
				*(b) = *((byte*)(&f)); // convert the first byte of received data
			}
			fixed (byte* b = &bRet[0])
			{
				*(b) = *((byte*)(&f) + 1); // convert the second byte of received data
			}
			return bRet;
		}

		//ZALVAREN custom the data to be sent
		public static byte[] UWordToBusBytes(UInt16 f)
		{
			// This mirrors BusBytesToUWord.
			byte[] bRet = new byte[2];
			fixed (byte* b = &bRet[1])
			{
				*(b) = *((byte*)(&f)); // convert the first byte of received data
			}
			fixed (byte* b = &bRet[0])
			{
				*(b) = *((byte*)(&f) + 1); // convert the second byte of received data
			}
			return bRet;
		}
		#endregion
	}
}
