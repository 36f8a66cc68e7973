/*
 * Converts a braced hex class id string into its 16-byte binary layout, scans a file or reader for
 * that byte pattern, and reads a NUL-terminated name stored after the first hit. The string
 * overload of GetClsIdPositions passes GetClsId's bytes to the byte overload. That overload opens
 * the file and hands a BinaryReader to the scanning overload. GetDtmWrpName then reopens the file
 * by path using the returned offsets.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Globalization;

namespace Director
{
	public class ClassId
	{

		/// <summary>
		/// static function to get the binay format of a hex ClassId
		/// </summary>
		/// <param name="sClsId">ClassId number as String</param>
		/// <returns></returns>
		public static byte[] GetClsId(ref string sClsId)
		{
			// Braces are added when missing, and because the parameter is ref the caller sees the
			// normalised string. A wrong length or misplaced dash returns the empty array.
			byte[] result = new byte[0];

			if(!sClsId.StartsWith("{"))
				sClsId = sClsId.Insert(0,"{");

			if(!sClsId.EndsWith("}"))
				sClsId = sClsId + "}";

			if(sClsId.Length != 38)
				return result;
			if(sClsId[9] != '-' || sClsId[14] != '-' || sClsId[19] != '-' || sClsId[24] != '-')
				return result;

			result = new byte[16];

			// The first three groups are stored byte-reversed and the last two in order, so
			// "{00112233-4455-6677-8899-AABBCCDDEEFF}" yields 33 22 11 00 55 44 77 66 88 99 AA BB
			// CC DD EE FF; a non-hex digit makes byte.Parse throw.
			result[ 0] = byte.Parse(sClsId.Substring( 7,2),System.Globalization.NumberStyles.HexNumber);
			result[ 1] = byte.Parse(sClsId.Substring( 5,2),System.Globalization.NumberStyles.HexNumber);
			result[ 2] = byte.Parse(sClsId.Substring( 3,2),System.Globalization.NumberStyles.HexNumber);
			result[ 3] = byte.Parse(sClsId.Substring( 1,2),System.Globalization.NumberStyles.HexNumber);
			result[ 4] = byte.Parse(sClsId.Substring(12,2),System.Globalization.NumberStyles.HexNumber);
			result[ 5] = byte.Parse(sClsId.Substring(10,2),System.Globalization.NumberStyles.HexNumber);
			result[ 6] = byte.Parse(sClsId.Substring(17,2),System.Globalization.NumberStyles.HexNumber);
			result[ 7] = byte.Parse(sClsId.Substring(15,2),System.Globalization.NumberStyles.HexNumber);
			result[ 8] = byte.Parse(sClsId.Substring(20,2),System.Globalization.NumberStyles.HexNumber);
			result[ 9] = byte.Parse(sClsId.Substring(22,2),System.Globalization.NumberStyles.HexNumber);
			result[10] = byte.Parse(sClsId.Substring(25,2),System.Globalization.NumberStyles.HexNumber);
			result[11] = byte.Parse(sClsId.Substring(27,2),System.Globalization.NumberStyles.HexNumber);
			result[12] = byte.Parse(sClsId.Substring(29,2),System.Globalization.NumberStyles.HexNumber);
			result[13] = byte.Parse(sClsId.Substring(31,2),System.Globalization.NumberStyles.HexNumber);
			result[14] = byte.Parse(sClsId.Substring(33,2),System.Globalization.NumberStyles.HexNumber);
			result[15] = byte.Parse(sClsId.Substring(35,2),System.Globalization.NumberStyles.HexNumber);

			return result;
		}

		public static long[] GetClsIdPositions(string sFile, string sClsId)
		{
			return GetClsIdPositions(sFile,GetClsId(ref sClsId));
		}
		/// <summary>
		/// static methode to find the ClassId inside a file
		/// </summary>
		/// <param name="sFile">file to search inside</param>
		/// <param name="baClsId">binary ClassId</param>
		/// <returns></returns>
		public static long[] GetClsIdPositions(string sFile, byte[] baClsId)
		{
			long[] result;

			if(!File.Exists(sFile))
				return new long[0];

			FileInfo filInfo = new FileInfo(sFile);

			BinaryReader binStream = new BinaryReader(filInfo.OpenRead());

			result = GetClsIdPositions(binStream,baClsId);

			binStream.Close();

			return result;
		}
		
		public static long[] GetClsIdPositions(BinaryReader br, byte[] baClsId)
		{
			ArrayList indexList = new ArrayList();

			byte[] baRead;
			byte[] bufArray = new byte[16];

			// The 16-byte window starts at the reader's current position and slides forward 4
			// bytes per pass, so only matches at offsets that are multiples of 4 from that start
			// are found.
			baRead = bufArray = br.ReadBytes(16);
			long[] retVal;

			// into *.exe we can find much data:
			while(baRead.Length >= 4)
			{
				bool bIsMatch = true;
				for (int indexID = 0; indexID < 16; indexID++)
				{
					bIsMatch &= (bufArray[indexID] == baClsId[indexID]);
				}
				if(bIsMatch)
				{
					// After the first 16-byte read the position is 16 and the window covers 0 to
					// 15; each later 4-byte read adds 4 to both, so position minus 16 is the
					// window's start.
					long position = br.BaseStream.Position - 16;
					indexList.Add(position);
				}
				for(int i=0;i<12;i++)
					bufArray[i] = bufArray[i+4];

				// A read shorter than 4 bytes ends the loop at the next check, so that last padded
				// window is not compared.
				baRead = br.ReadBytes(4);

				for(int i=0;i<4;i++)
				{
					if(baRead.Length > i)
						bufArray[i+12] = baRead[i];
					else
						bufArray[i+12] = 0x0;
				}

			}
			if(indexList.Count > 0)
				retVal = (long[]) indexList.ToArray(typeof(long));
			else
				retVal = new long[0];

	
			return retVal;
		}

		public static string GetDtmWrpName(string sFile, long[] laClassIdPositions)
		{
			string sDtmWrpName = "";

			// With no positions nothing is opened and the empty string is returned.
			if(laClassIdPositions.Length >= 1)
			{
				FileInfo filInfo = new FileInfo(sFile);
				Stream fileStream = filInfo.OpenRead();
				BinaryReader br = new BinaryReader(fileStream);

				// Seeks 52 bytes past the first match, which is 36 bytes after the end of the
				// 16-byte id. From there it reads characters with the reader's default UTF-8
				// decoding until a NUL.
				fileStream.Seek(laClassIdPositions[0]+16+36, SeekOrigin.Begin);

				char ch = br.ReadChar();

				while( ch != 0x0 ) // zu findenden Wert mit Schleife vergleichen
				{
					sDtmWrpName += ch;
					ch = br.ReadChar();
				}

				br.Close();
			}


			return sDtmWrpName;
		}
	}
}
