/*
 * Turns an Intel HEX firmware image into an update file made of a 16-byte little-endian header and
 * a payload. The public entry points compress_file and compress_file_ex take the instance lock and
 * have Hexbin write the hex records into a temporary binary image. They then check or pad that
 * image and call Encode or EncodeEx, which fill the header and pass the chosen byte range to
 * Compressor. Compressor either copies the bytes or runs an LZ77 search over a 4096-byte window,
 * emitting matches as nibble-packed byte pairs or through an adaptive Huffman tree. Mode flags,
 * sizes and both streams are instance fields that carry state from the entry point to the encode
 * step within one locked call. Progress and error text builds up in a bounded string that
 * get_debug_info hands out and clears.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Holds one conversion's state in instance fields; each public method locks the instance, so
    /// calls on the same object run one at a time.
    /// </summary>
    public class FlashCpr
    {
        /// <summary>
        /// Segment totals for the main-and-boot case in Encode: the boot segment count read from
        /// the image is subtracted from 7 (internal flash) or 13 (external flash) to give the main
        /// part's segment count.
        /// </summary>
        private const Byte NUM_SEG_P2I = 7;
        private const Byte NUM_SEG_P2E = 13;
        /// <summary>
        /// Image offsets of the headers the code reads: the main-part header for FOX50/CONNECT and
        /// WELL5X, and the boot header for Plattform2. The segment count is 2 bytes past each and
        /// the flag byte 13 bytes past. JMP_TABLE_MAIN_F50CON also serves as the 0x10000-byte
        /// segment size in Encode.
        /// </summary>
        private const uint JMP_TABLE_MAIN_F50CON = 0x10000;
        private const uint JMP_TABLE_MAIN_WELL5X = 0x110000;
        private const uint JMP_TABLE_BOOT_S_P2 = 0x0FC000;
		
       	/// <summary>
       	/// Numeric values match the TargetMode argument of compress_file; TM_VIA_CONTROLFILE is set
       	/// only by compress_file_ex, and compress_file rejects it as unknown.
       	/// </summary>
       	private enum E_TARGET_MODE {TM_FOX50_CONNECT = 0, TM_PLATTFORM2 = 1, TM_PLATTFORM2_MENU = 2, TM_WELL5X = 3, TM_VIA_CONTROLFILE = 4};
        /// <summary>
        /// EncodeEx writes this value unchanged into header byte 15, while Encode writes 1 there
        /// only for MD_UNCOMPRESSED and 0 otherwise.
        /// </summary>
        private enum E_COMPRESS_MODE : byte {MD_UNCOMPRESSED = 0, MD_LZHUF = 1, MD_LZ = 2};
        
        /// <summary>
        /// Set at the start of each public call and read by Encode; every switch on it throws
        /// ArgumentException for a value outside the known modes.
        /// </summary>
        private E_TARGET_MODE targetMode;
        private bool bMainAndLargeBootPart;
        /// <summary>
        /// Taken from bit 1 of the image flag byte; for Plattform2 it selects the fixed internal
        /// segment sizes and a main part start of 0xC0000 instead of 0x30000.
        /// </summary>
        private bool bIntFlashMode;
        private E_COMPRESS_MODE compressMode;
            
        /// <summary>
        /// Image offset where the bytes to compress begin; for FOX50/CONNECT and Plattform2 the
        /// header fields are also read relative to it.
        /// </summary>
        private uint mainPartBegin;
        /// <summary>
        /// insize is the number of image bytes given to the compressor and outsize the number of
        /// payload bytes it wrote; both go into the file header.
        /// </summary>
        private uint insize, outsize;
		
        /// <summary>
        /// Opened by the public entry point and closed and set to null before it returns; the
        /// temporary file is deleted in the finally block, the output file only on failure.
        /// </summary>
        private FileStream tmpFile = null;
        private FileStream outFile = null;

        /// <summary>
        /// Once the accumulated text exceeds this many characters, DebugInfoPrint replaces all of
        /// it with an overflow notice.
        /// </summary>
        private const uint MAX_DEBUG_INFO_LEN = 2000;
        private string sDebugInfo = "";

        /// <summary>
        /// Writes the data records of an Intel HEX file into a binary stream, placing absolute
        /// address A at stream offset A minus StartOffset. Bytes below StartOffset are dropped, and
        /// gaps ahead of the current end are filled with 0xFF.
        /// </summary>
        private class Hexbin
        {
            /// <summary>
            /// Only data, end, extended segment address (2) and extended linear address (4) records
            /// change state; types 3 and 5 fall into the default branch and are skipped.
            /// </summary>
            private enum RecordType : byte
            {
                RT_DATA = 0,
                RT_END = 1,
                RT_SEG_OFFSET = 2,
                RT_SEG_START = 3,
                RT_LIN_OFFSET = 4,
                RT_LIN_START = 5
            }

    
            private const UInt32 MAX_DATA_BYTES_PER_LINE = 0xFF; 
            /// <summary>
            /// Written into every forward address gap and by FillUpBinFile.
            /// </summary>
            private const Byte FILL_CHAR = 0xFF;
            /// <summary>
            /// One past the highest address written or padded so far; the next gap fill starts
            /// here.
            /// </summary>
            private UInt32 maxAddress;
            /// <summary>
            /// Base added to each data record's 16-bit offset; it stays 0 until a type 2 or type 4
            /// record sets it.
            /// </summary>
            private UInt32 segmentAddress;
            /// <summary>
            /// Tracks the stream position so that Seek is called only when the next byte does not
            /// follow the last one written.
            /// </summary>
            private UInt32 tmpFileIdx;
            private TextReader hexFile;
            private FileStream binFile;
            
            /// <summary>
            /// Absolute address that lands at stream offset 0; compress_file sets 0 and
            /// compress_file_ex sets the caller's start address.
            /// </summary>
            public UInt32 StartOffset = 0;
            
            /// <summary>
            /// Parses the two hex digits at offset as one byte; a non-hex pair throws the hex file
            /// error, and an offset past the line end throws from Substring.
            /// </summary>
            private Byte getValueFromHexLine(string sLine, int offset)
            {
                string sValue = sLine.Substring(offset, 2);
            
                Byte byteValue;
                if (!Byte.TryParse(sValue, NumberStyles.AllowHexSpecifier, null, out byteValue))
                    throw new Exception("Error in Intel hex file");
                return byteValue; 
            }
            
            /// <summary>
            /// Reads and applies one record and returns true only for the end record, so
            /// ReadIntelHexFile loops until one arrives. Running out of lines first makes ReadLine
            /// return null, which is reported as a hex file error, as is an empty line.
            /// </summary>
            private bool handleIntelHexLine()
            {
                string sLine = hexFile.ReadLine();
                
                if (string.IsNullOrEmpty(sLine))
                {
                    throw new Exception("Error in Intel hex file");
                }
                
                // 11 characters is the shortest possible record: colon, 2 count digits, 4 offset
                // digits, 2 type digits and 2 checksum digits.
                if (!sLine.StartsWith(":") || sLine.Length < 11)
                {
                    throw new Exception("Error in Intel hex file");
                }
                
                Byte bDataLength = getValueFromHexLine(sLine, 1);
                Byte type;
                // The load offset is big-endian: the pair at 3 is the high byte and the pair at 5
                // the low byte, so "0100" gives 0x0100.
                UInt16 recLoadOffset = (UInt16)((getValueFromHexLine(sLine, 3) << 8) 
                                                 | (getValueFromHexLine(sLine, 5)));

                type = getValueFromHexLine(sLine, 7);
                
                // The line must hold every declared data digit plus the checksum; a count of 0x10
                // needs at least 11 + 32 = 43 characters.
                if (sLine.Length < 11 + bDataLength * 2)
                {
                    throw new Exception("Error in Intel hex file");
                }
                if (bDataLength > MAX_DATA_BYTES_PER_LINE)
                {
                    throw new Exception("Error in Intel hex file");
                }
                
                // calc checksum:
                Byte checksum = 0;
                // The sum covers count, both offset bytes, type, the data and the checksum itself,
                // 4 + length + 1 bytes, and a valid record makes it 0 modulo 256. Example:
                // ":00000001FF" sums 0x00+0x00+0x00+0x01+0xFF = 0x100, which is 0 as a byte.
                UInt16 i = 0;
                for (; i < 4 + bDataLength + 1; ++i)
                {
                    checksum = (Byte)((checksum + getValueFromHexLine(sLine, 1 + i*2)) & 0xFF);
                }

                if (checksum != 0)
                {
                    // record corrupt
                    throw new Exception("Error in Intel hex file");
                }

                switch ((RecordType)type)
                {
                    case RecordType.RT_DATA:
                    {
                        #region handle data record
                        // Absolute address of the first data byte; a linear base of 0x110000 plus
                        // offset 0x0010 gives 0x110010.
                        UInt32 address = segmentAddress + recLoadOffset;
                        
                        // add space (FILL_CHAR) if gap between this line and previous data line:
                        if (address > maxAddress)
                        {
                            // Pads from the current end up to the record's address, writing only
                            // addresses that map into the stream. A record at or below maxAddress
                            // skips the padding and overwrites earlier bytes in place.
                            while (address != maxAddress)
                            {
                                if (maxAddress >= StartOffset)
                                {
                                    // Seeks again only when the tracked index disagrees, which
                                    // happens after bytes below StartOffset were skipped or after
                                    // a record went back to a lower address.
                                    if (tmpFileIdx != maxAddress - StartOffset)
                                    {
                                        tmpFileIdx = maxAddress - StartOffset;
                                        binFile.Seek(tmpFileIdx, System.IO.SeekOrigin.Begin);
                                    }
                                    try
                                    {
                                        binFile.WriteByte(FILL_CHAR);
                                    }
                                    catch (Exception)
                                    {
                                        throw new Exception("Can't write temporary output file");
                                    }
                                    ++tmpFileIdx;
                                }
                                ++maxAddress;
                            }
                        }

                        //load data:
                        i = 0;
                        // Bytes whose address is below StartOffset advance the address but are
                        // neither parsed nor written.
                        for (; i < bDataLength; ++i)
                        {
                            if (address >= StartOffset)
                            {
                                Byte b = getValueFromHexLine(sLine, 9 + i*2);
                                if (tmpFileIdx != address - StartOffset)
                                {
                                    tmpFileIdx = address - StartOffset;
                                    binFile.Seek(tmpFileIdx, System.IO.SeekOrigin.Begin);
                                }
                                try
                                {
                                    binFile.WriteByte(b);
                                }
                                catch (Exception)
                                {
                                    throw new Exception("Can't write temporary output file");
                                }
                                ++tmpFileIdx;
                            }
                            ++address;
                        }
               
                        // set maximum or file length:
                        if (maxAddress < address) maxAddress = address;
                        #endregion
                        break;
                    }
                    case RecordType.RT_SEG_OFFSET:
                    {
                        #region handle segment offset record
                        // A type 2 record carries a paragraph number: 0x1000 shifted left by 4
                        // gives a base of 0x10000.
                        segmentAddress = (UInt32)((getValueFromHexLine(sLine, 9) << 8) | (getValueFromHexLine(sLine, 11)));
                        segmentAddress <<= 4;
                        #endregion
                        break;
                    }
                    case RecordType.RT_LIN_OFFSET:
                    {
                        #region handle linear offset record
                        // A type 4 record carries the upper 16 address bits: 0x0011 shifted left
                        // by 16 gives a base of 0x110000.
                        segmentAddress = (UInt32)((getValueFromHexLine(sLine, 9) << 8) | (getValueFromHexLine(sLine, 11)));
                        segmentAddress <<= 16;
                        #endregion
                        break;
                    }
                    case RecordType.RT_END:
                    {
                        #region handle end record
                        // Ends reading; any lines after the end record are never read.
                        return true;
                        #endregion
                    }
                    default:
                    {
                        #region unhandled record type
                        // unknown record, ignored
                        #endregion
                        break;
                    }
                }
                // Every record other than the end record makes the caller read another line.
                return false;
            }

            /// <summary>
            /// Resets the address state and write position, then applies records until the end
            /// record. The reader is closed in finally and any exception is thrown again
            /// afterwards, so a malformed file leaves the stream partly written. BinFile is kept in
            /// binFile for a later FillUpBinFile.
            /// </summary>
            public void ReadIntelHexFile(FileStream BinFile, string sHexFile)
            {
                segmentAddress = 0;
                maxAddress = 0;
                binFile = BinFile;
                
                binFile.Seek(0, System.IO.SeekOrigin.Begin);
                tmpFileIdx = 0;
                
                Exception e = null;
                
                try
                {
                    // A missing or unreadable hex file throws here and is rethrown after the
                    // finally block.
                    hexFile = File.OpenText(sHexFile);
                    while (!handleIntelHexLine())
                    { 
                    }            
                }
                catch (Exception _e)
                {
                    e = _e;
                }
                finally
                {
                    if (hexFile != null)
                    {
                        hexFile.Close();
                        hexFile = null;
                    }
                }
                
                if (e != null) throw e;
            }

            /// <summary>
            /// Pads the image with 0xFF from the current end up to endAddr, so the stream becomes
            /// at least endAddr minus StartOffset bytes long. It writes through the stream stored
            /// by ReadIntelHexFile, so it must follow that call. Example: maxAddress 0x118000 and
            /// endAddr 0x120000 add 0x8000 bytes; an endAddr not above maxAddress writes nothing.
            /// </summary>
            public void FillUpBinFile(FileStream BinFile, UInt32 endAddr)
            {
                // One Seek is enough, because each padding byte directly follows the previous one.
                bool binFilePositionIsUpToDate = false;
                
                if (endAddr > maxAddress)
                {
                    while (endAddr != maxAddress)
                    {
                        if (maxAddress >= StartOffset)
                        {
                            if (!binFilePositionIsUpToDate)
                            {
                                tmpFileIdx = maxAddress - StartOffset;
                                binFile.Seek(tmpFileIdx, System.IO.SeekOrigin.Begin);
                                binFilePositionIsUpToDate = true;
                            }
                            try
                            {
                                binFile.WriteByte(FILL_CHAR);
                            }
                            catch (Exception)
                            {
                                throw new Exception("Can't write temporary output file");
                            }
                            ++tmpFileIdx;
                        }
                        ++maxAddress;
                    }
                }
            }
        }

        /// <summary>
        /// Compresses a given byte count from the current position of one stream to the current
        /// position of another. It can copy the bytes as they are, use LZ with one flag byte per
        /// eight items, or use LZ whose literals and length codes go through an adaptive Huffman
        /// tree while match positions use a fixed prefix code. Callers create a new instance for
        /// each encode.
        /// </summary>
        private class Compressor
        {
            /// <summary>
            /// One LZ group: a flag byte followed by up to eight items of one literal byte or two
            /// match bytes each, so at most 1 + 8 × 2 = 17 bytes.
            /// </summary>
            private byte[] code_buf = new byte[17];
            private FileStream infile, outfile;
            /// <summary>
            /// Count of input bytes read so far; reading stops when it reaches insize.
            /// </summary>
            private uint in_idx;
            private uint printcount;
            private uint insize, outsize;
            /// <summary>
            /// Three windows of N bytes. Indices 0 to 2N-1 form the circular buffer, and 2N to 3N-1
            /// mirror indices 0 to N-1, so backward scans and forward compares that cross the wrap
            /// point need no masking.
            /// </summary>
            private byte[] text_buf = new byte[12288];
            
            private E_COMPRESS_MODE compress_mode;
            

            /// <summary>
            /// Flag bit for the next LZ item; when shifting moves it out of the byte, the group is
            /// full and is flushed.
            /// </summary>
            private byte mask;
            private UInt16 code_buf_ptr;
            
            const byte PREFILL_VALUE = 32;
            /// <summary>
            /// Window size: matches reach back at most N bytes, their position fits in 12 bits, and
            /// the lookahead holds at most N bytes.
            /// </summary>
            const UInt16 N            = 4096;  
            const UInt16 NUM_SIZE_CODES_LZHUF = 58;
            const UInt16 NUM_SIZE_CODES_LZ = 16;
            /// <summary>
            /// Matches of THRESHOLD bytes or fewer are sent as literals.
            /// </summary>
            const UInt16 THRESHOLD    = 2;   
            const UInt16 NIL           = N;
            /// <summary>
            /// Longest length that has its own code: 40 for LZHUF and 8 for LZ; longer matches are
            /// rounded down to a table length.
            /// </summary>
            const Byte MAX_SIMPLE_SIZE_CODE_LZHUF = THRESHOLD + 1 + 37;
            const Byte MAX_SIMPLE_SIZE_CODE_LZ = THRESHOLD + 1 + 5;
            
            /// <summary>
            /// Huffman alphabet of 314 symbols: 256 literal bytes plus 58 length codes numbered 256
            /// to 313.
            /// </summary>
            const UInt16 N_CHAR       = (256 - THRESHOLD  + 60); 
            /// <summary>
            /// T = 627 tree nodes for 314 leaves, and R = 626 is the root index.
            /// </summary>
            const UInt16 T            = (N_CHAR * 2 - 1);
            const UInt16 R            = (T - 1);
            /// <summary>
            /// When the root count reaches this value, reconst halves all counts before the next
            /// increment.
            /// </summary>
            const UInt16 MAX_FREQ     = 0x8000;

            /// <summary>
            /// Bit lengths of the prefix code for the upper 6 bits of a match position, indexed by
            /// those bits; the 64 codes run from 3 to 8 bits.
            /// </summary>
            byte[] p_len = {
    0x03, 0x04, 0x04, 0x04, 0x05, 0x05, 0x05, 0x05,
	0x05, 0x05, 0x05, 0x05, 0x06, 0x06, 0x06, 0x06,
	0x06, 0x06, 0x06, 0x06, 0x06, 0x06, 0x06, 0x06,
	0x07, 0x07, 0x07, 0x07, 0x07, 0x07, 0x07, 0x07,
	0x07, 0x07, 0x07, 0x07, 0x07, 0x07, 0x07, 0x07,
	0x07, 0x07, 0x07, 0x07, 0x07, 0x07, 0x07, 0x07,
	0x08, 0x08, 0x08, 0x08, 0x08, 0x08, 0x08, 0x08,
	0x08, 0x08, 0x08, 0x08, 0x08, 0x08, 0x08, 0x08
};

/// <summary>
/// Codes matching p_len, left-aligned in a byte: the top p_len[i] bits are sent, so index 0 sends
/// 000 and index 1 sends 0010.
/// </summary>
byte[] p_code = {
    0x00, 0x20, 0x30, 0x40, 0x50, 0x58, 0x60, 0x68,
	0x70, 0x78, 0x80, 0x88, 0x90, 0x94, 0x98, 0x9C,
	0xA0, 0xA4, 0xA8, 0xAC, 0xB0, 0xB4, 0xB8, 0xBC,
	0xC0, 0xC2, 0xC4, 0xC6, 0xC8, 0xCA, 0xCC, 0xCE,
	0xD0, 0xD2, 0xD4, 0xD6, 0xD8, 0xDA, 0xDC, 0xDE,
	0xE0, 0xE2, 0xE4, 0xE6, 0xE8, 0xEA, 0xEC, 0xEE,
	0xF0, 0xF1, 0xF2, 0xF3, 0xF4, 0xF5, 0xF6, 0xF7,
	0xF8, 0xF9, 0xFA, 0xFB, 0xFC, 0xFD, 0xFE, 0xFF
};

            /// <summary>
            /// Node counts, kept in non-decreasing index order; freq[T] is a 0xFFFF sentinel that
            /// stops the sibling scan in update.
            /// </summary>
            UInt16[] freq = new UInt16[T + 1];
            /// <summary>
            /// Parent of each node at indices 0 to T-1; entry T+c gives the node that holds leaf
            /// symbol c.
            /// </summary>
            UInt16[] prnt = new UInt16[T + N_CHAR];
            /// <summary>
            /// Left child of each internal node, whose right child is the next index; a value of T
            /// or more marks a leaf holding symbol son - T.
            /// </summary>
            UInt16[] son = new UInt16[T];
            /// <summary>
            /// Pending output bits, left-aligned in 16 bits, of which putlen are valid.
            /// </summary>
            UInt16 putbuf;
            byte putlen;
            /// <summary>
            /// Holds full 16-bit chunks of Huffman codes longer than 16 bits until the shorter
            /// final chunk has been sent.
            /// </summary>
            UInt16[] bit_buffer = new UInt16[20];
            byte bit_buffer_idx;

			 /// <summary>
			 /// Match length for each LZHUF length code minus 256: indices 0 to 37 are the lengths
			 /// 3 to 40 one by one, followed by 20 coarser steps up to 4096.
			 /// </summary>
			 UInt16[] len_lookup_lzhuf = {
      3,   4,   5,   6,   7,   8,   9,  10,  11,  12,  13,  14,  15,  16,  17,  18,
     19,  20,  21,  22,  23,  24,  25,  26,  27,  28,  29,  30,  31,  32,  33,  34,
     35,  36,  37,  38,  39,  40,  42,  44,  46,  48,  50,  52,  54,  56,  58,  60,
     64,  68,  72,  80,  88,  96, 112, 128, 512, 4096
};
			 
			 /// <summary>
			 /// Match length for each 4-bit LZ length code: 0 to 5 are the lengths 3 to 8, followed
			 /// by ten coarser steps up to 4096.
			 /// </summary>
			 UInt16[] len_lookup_lz = {   
      3,   4,   5,   6,   7,   8,  10,  12,  16,  20,  24,  32,  48, 128, 512, 4096
};
			
        

#region Huffman Encoding
			
		/// <summary>
		/// Appends the top l bits of c to putbuf and writes each completed byte, at most two per
		/// call, counting them in outsize. Example: with 7 bits pending and a 16-bit code, the
		/// first byte gets the 7 pending bits plus one code bit and the second byte the next 8 code
		/// bits; the last 7 code bits stay pending.
		/// </summary>
		void Putcode(byte l, UInt16 c)
		{
		    putbuf = (UInt16)(putbuf | (c >> putlen));
		    if ((putlen = (byte)(putlen + l)) >= 8)
		    {
		        try
		        {
                    outfile.WriteByte((Byte)(putbuf >> 8));
                }
                catch (Exception)
                {
                    throw new Exception("Can't write output file");
                }
		        if ((putlen = (byte)(putlen - 8)) >= 8)
		        {
		            try
		            {
                        outfile.WriteByte((Byte)putbuf);
                    }
                    catch (Exception)
                    {
                        throw new Exception("Can't write output file");
                    }
		            outsize += 2;
		            putlen -= 8;
		            // Keeps the code bits not yet sent: of its l bits, the last putlen remain, and
		            // the shift moves them to the top.
		            putbuf = (UInt16)(c << (l - putlen));
		        }
		        else
		        {
		            putbuf = (UInt16)(putbuf << 8);
		            outsize++;
		        }
		    }
		}

		/* initialization of tree *******************************************/

		void StartHuff()
		{
		    // Builds the starting tree: every symbol count is 1, leaves sit at nodes 0 to 313, and
		    // each internal node from 314 to 626 joins the next two nodes in index order, so the
		    // counts start out sorted.
		    UInt16 i, j;

		    for (i = 0; i < N_CHAR; i++)
		    {
		        freq[i] = 1;
		        son[i] = (UInt16)(i + T);
		        prnt[i + T] = i;
		    }
		    i = 0;
                    j = N_CHAR;
                    while (j <= R) {
                        freq[j] = (UInt16)(freq[i] + freq[(i + 1)]);
                        son[j] = i;
                        prnt[i] = prnt[i + 1] = j;
                        i += 2;
                        j++;
                    }
                    // A sentinel larger than any count, plus a root parent of 0, which ends the
                    // climb in update.
                    freq[T] = 0xffff;
                    prnt[R] = 0;
             }
		


		/**********************************************************
		    reconstruction of tree
		**********************************************************/

		void reconst()
		{
		    // Called from update when the root count reaches MAX_FREQ. Leaves are packed at the
		    // low indices with counts halved and rounded up (5 becomes 3, and 1 stays 1, so no
		    // count reaches 0). Each rebuilt internal node is inserted where it keeps the counts
		    // sorted.
		    UInt16 i, j, k;
		    UInt16 f, l;

		    /* halven cumulative freq for leaf nodes */
		    j = 0;
		    for (i = 0; i < T; i++)
		    {
		        if (son[i] >= T)
		        {
		            freq[j] = (UInt16)((freq[i] + 1) / 2);
		            son[j] = son[i];
		            j++;
		        }
		    }
		    /* make a tree : first, connect children nodes */
		    i = 0;
		    j = N_CHAR;
		    while (j < T)
		    {
		        k = (UInt16)(i + 1);
		        freq[j] = f = (UInt16)(freq[i] + freq[k]);
		        // Finds the position after the last node whose count is not above f, so nodes with
		        // equal counts stay ahead of the new node.
		        for (k = (UInt16)(j - 1); f < freq[k]; k--) ;
		        k++;
		        l = (UInt16)(j - k);

		        // copy top down, the ranges overlap
		        for (short h = (short)(l-1); h >= 0; h--) freq[k + 1 + h] = freq[k + h];

		        freq[k] = f;
		        
		        for (short h = (short)(l - 1); h >= 0; h--) son[k + 1 + h] = son[k + h];
		        
		        son[k] = i;
		        i += 2;
		        j++;
		    }
		    /* connect parent nodes */
		    for (i = 0; i < T; i++)
		    {
		        // A leaf is found through prnt[T + symbol]; an internal node gives both of its
		        // children the same parent.
		        if ((k = son[i]) >= T)
		        {
		            prnt[k] = i;
		        }
		        else
		        {
		            prnt[k + 1] = prnt[k] = i;
		        }
		    }
		}

		/**********************************************************
		    increment frequency of given code by one,
		    and update tree
		**********************************************************/

		void update(UInt16 c)
		{
		    // Climbs from the symbol's leaf to the root, adding one to each count. When an
		    // increment would break the sorted order, the node is first swapped with the last node
		    // of smaller count, and relinking the children carries whole subtrees. The loop ends
		    // when the parent lookup returns 0, the value set as the root's parent.
		    UInt16 i, j, k, l;

		    // Halving happens before the increment, so no count goes past MAX_FREQ.
		    if (freq[R] == MAX_FREQ)
		    {
		        reconst();
		    }
		    c = prnt[c + T];
		    do
		    {
		        l = ++freq[c];

		        /* if the order is disturbed, exchange nodes */
		        if (l > freq[k = (UInt16)(c + 1)])
		        {
		            while (l > freq[++k]) ;
		            // k is now the highest index whose count is still below l; the sentinel
		            // freq[T] stops the scan.
		            k--;
		            freq[c] = freq[k];
		            freq[k] = l;

		            i = son[c];
		            prnt[i] = k;
		            // An internal node has two children, at i and i + 1, and both need the new
		            // parent.
		            if (i < T) prnt[i + 1] = k;

		            j = son[k];
		            son[k] = i;

		            prnt[j] = c;
		            if (j < T) prnt[j + 1] = c;
		            son[c] = j;

		            c = k;
		        }
		    } while ((c = prnt[c]) != 0); /* do it until reaching the root */
		}
#endregion

#region LZ compression & Huffman encoding
     
        //Outputs One Byte
        void FlushBuffer()
        {
         	// Writes the flag byte and every item of the current LZ group, then starts an empty
         	// group whose next flag bit is 1.
         	UInt16 i;
            for (i = 0; i < code_buf_ptr; i++)
            {
                try
                {
                    outfile.WriteByte(code_buf[i]);
                }
                catch (Exception)
                {
                    throw new Exception("Can't write output file");
                }
            }
            outsize += code_buf_ptr;
            code_buf[0] = 0;
            code_buf_ptr = mask = 1;
            return;
        }
        
        
        /// <summary>
        /// Sends a literal byte or, for LZHUF, a length code from 256 to 313. LZHUF collects one
        /// bit per tree level from the leaf upward, sends the bits root first and then updates the
        /// tree. LZ stores the byte in the group and sets its flag bit.
        /// </summary>
        void EncodeChar(UInt16 c)
        {
            UInt16 i;
			UInt16 j;
			UInt16 k;
            
         	switch (compress_mode)
            {
                case E_COMPRESS_MODE.MD_LZHUF:
 
                    /* travel from leaf to root */
                    i = 0;
                    j = 0;
                    // Starts at the node holding symbol c; the root adds no bit, so the walk stops
                    // once the parent is T - 1.
                    k = prnt[(UInt16)(c + T)];
                    do
                    {
                        // Each new bit enters at bit 15 while earlier bits move down, so after j
                        // steps the top j bits hold the path, with the bit nearest the root first.
                        i >>= 1;

                        /**
                          if node's address is odd-numbered, choose bigger brother node
                        **/
                        if ((k & 1) != 0) i += 0x8000;

                        // Every 16 bits the word is saved. These chunks lie nearer the leaf, so
                        // they are sent after the final partial word, in the reverse order of
                        // saving.
                        if (++j == 16)
                        {
                            bit_buffer[bit_buffer_idx++] = i;
                            i = j = 0;
                        }
                    } while ((k = prnt[k]) != T - 1);
                    // Example: a 20-bit path saves one 16-bit word and leaves j = 4, so those 4
                    // bits go out first, followed by the saved word.
                    if ((j = (UInt16)(j % 16)) != 0) Putcode((byte)j, i);
                    while (bit_buffer_idx > 0) Putcode(16, bit_buffer[--bit_buffer_idx]);
                    update(c);

                    break;
                // Flag bit 1 marks a literal; EncodeMatch leaves the bit at 0.
                case E_COMPRESS_MODE.MD_LZ:
                    code_buf[0] |= mask;
                    code_buf[code_buf_ptr++] = (byte)c;
                    mask = (byte)(mask << 1);
                    if (mask == 0) FlushBuffer();
                    break;
            }

        }

		/// <summary>
		/// Sends a distance minus 1 in the range 0 to 4095 in two parts. Example: 100 splits into
		/// upper part 1, sent as the 4 table bits 0010, and lower part 36, sent as 100100.
		/// </summary>
		void EncodePosition(UInt16 c)
		{
		    UInt16 i;

		    /* upper 6 bits via table */
		    i = (UInt16)(c >> 6);
		    Putcode(p_len[i], (UInt16)(p_code[i] << 8));

		    /* output lower 6 bits verbatim */
		    Putcode(6, (UInt16)((c & 0x3F) << 10));
		}

		/// <summary>
		/// Packs an LZ match into two bytes: the low 8 bits of the position, then its bits 8 to 11
		/// in the high nibble and the length code in the low nibble. Example: position 0x345 with
		/// code 6 gives 0x45 and 0x36.
		/// </summary>
		void EncodeMatch(UInt16 match_position, UInt16 match_length_code)
		{
            code_buf[code_buf_ptr++] = (byte) match_position;
            code_buf[code_buf_ptr++] = (byte) (((match_position >> 4) & 0xf0) |
                                              (match_length_code & 0xf));
            
            if ((mask <<= 1) == 0) FlushBuffer();
		}

        /// <summary>
        /// Prepares the chosen encoder before the first symbol: LZHUF builds a fresh tree, and LZ
        /// starts an empty group.
        /// </summary>
        void EncodeStart()
        {
            switch (compress_mode)
            {
                case E_COMPRESS_MODE.MD_LZHUF:
                    StartHuff();
                    break;
                case E_COMPRESS_MODE.MD_LZ:
                    code_buf[0] = 0;
                    code_buf_ptr = 1;
                    mask = 1;
                    break;
            }
        }

		/// <summary>
		/// Sends whatever is still buffered: LZHUF writes the last partly filled byte with its
		/// unused low bits at 0, and LZ writes the current group, which holds at least its flag
		/// byte.
		/// </summary>
		void EncodeEnd()
		{
            switch (compress_mode)
            {
                case E_COMPRESS_MODE.MD_LZHUF:
                    if (putlen != 0)
                    {
                        try
                        {
                            outfile.WriteByte((Byte)(putbuf >> 8));
                        }
                        catch (Exception)
                        {
                            throw new Exception("Can't write output file");
                        }
		                outsize++;
                    }
                    break;
                case E_COMPRESS_MODE.MD_LZ:
                    FlushBuffer();
                    break;
            }
		}

		/// <summary>
		/// Maps a match length to its code. When the length has no exact code, it lowers
		/// match_length to the longest table length not above it, so the caller advances only by
		/// what the code says. LZHUF: 3 to 40 give 256 + length - 3, and 45 stops the scan at 46,
		/// so it becomes 44 with code 295. LZ: 3 to 8 give 0 to 5, and 11 becomes 10 with code 6.
		/// </summary>
		UInt16 get_len_lookup_code(ref UInt16 match_length)
		{
			UInt16 i;
			UInt16 match_l = match_length;
			switch (compress_mode)
			{
				case E_COMPRESS_MODE.MD_LZHUF:
					if (match_l <= MAX_SIMPLE_SIZE_CODE_LZHUF) return (UInt16)(match_l + (256-(THRESHOLD + 1)));
					// The scan starts at the first table entry above the simple range (42 for
					// LZHUF, 10 for LZ). If no entry is larger, i ends at the table size and the
					// last entry, 4096, is used.
					for (i = MAX_SIMPLE_SIZE_CODE_LZHUF-2; i < NUM_SIZE_CODES_LZHUF; i++) if (match_l < len_lookup_lzhuf[i]) break;
					match_length = len_lookup_lzhuf[i-1];
					return (UInt16)(256+(i - 1));

				case E_COMPRESS_MODE.MD_LZ:
					if (match_l <= MAX_SIMPLE_SIZE_CODE_LZ) return (UInt16)(match_l - (THRESHOLD + 1));
					for (i = MAX_SIMPLE_SIZE_CODE_LZ-2; i < NUM_SIZE_CODES_LZ; i++) if (match_l < len_lookup_lz[i]) break;
					match_length = len_lookup_lz[i-1];
					return (UInt16)((i - 1));

			}
			return 0;
		}

        /// <summary>
        /// Reads InSize bytes from InFile's current position, writes the result at OutFile's
        /// current position and returns the written count in OutSize; input that ends early throws
        /// IOException. The compressed modes fill the window, then repeatedly find the longest
        /// earlier match for the bytes at r. Each round emits a literal or a length and position,
        /// advances r and tops the lookahead back up to N bytes.
        /// </summary>
        public void Encode_data(FileStream OutFile, FileStream InFile, out UInt32 OutSize, UInt32 InSize, E_COMPRESS_MODE CompressMode)
        {
            if (CompressMode == E_COMPRESS_MODE.MD_UNCOMPRESSED)
            { //EncodeUncompressed
                // Straight copy, so OutSize equals InSize.
                for (UInt32 i = 0; i < InSize; ++i)
                {
                    int b = InFile.ReadByte();
                    if (b < 0)
                    {
                        throw new IOException("Can't read input file");
                    }
                    try
                    {
                        OutFile.WriteByte((Byte)b);
                    }
                    catch (Exception)
                    {
                        throw new IOException("Can't write output file");
                    }
                }
                OutSize = InSize;
            }
            else
            { //Encode
                infile = InFile;
                outfile = OutFile;
                insize = InSize;
                compress_mode = CompressMode;
                outsize = 0;
                printcount = 0;
                in_idx = 0;

                putbuf = 0;
                putlen = 0;
                bit_buffer_idx = 0;

                EncodeStart();

                UInt16 i, r_buf_idx, r, c, len, dist, buf_idx, match_position, match_length;
                // Fills the N bytes before index 0 in the circular buffer with spaces; early
                // matches can point into them, so this value is part of the format.
                for (r = N; r < N*2; r++) text_buf[r] = PREFILL_VALUE;
                r = 0;

                // Loads up to N bytes of lookahead at indices 0 to N-1, along with their mirror
                // copies from 2N onward.
                for (; r < N && in_idx < insize; r++)
                {
                	int b = infile.ReadByte();
                	if (b < 0) throw new IOException("Can't read input file");	
                	Byte c2 = (byte)b;
                	in_idx++;
                	
                	text_buf[r] = c2;
                	text_buf[r + N*2] = c2;
                }
                
                // len is the count of lookahead bytes still to encode, and buf_idx the next write
                // index, right after the loaded bytes.
                len = buf_idx = r;
                r = 0;
                
                while (len != 0)
                {
				    match_length = 0;
				    match_position = 0;
				
				    c = text_buf[r];
				    // For r below N the scan starts in the mirror, so stepping back N bytes never
				    // leaves the array. For example, r = 5 starts at 8197 and can reach 4101,
				    // which is the wrapped-around window.
				    if (r < N)  
                        r_buf_idx = (UInt16)(r + N*2);
                    else
                        r_buf_idx = r;
				    
				    i = r_buf_idx;
				    // Finds the nearest earlier byte equal to c, with the distance counted from 1
				    // to N; i stays on it for the next search.
				    for (dist = 1; (dist <= N) && text_buf[--i] != c; dist++) ;
				    
			        while (dist <= N)
				    {
				        // Index of the candidate match start; the forward compare may run past
				        // 2N-1 into the mirror.
				        UInt16 k = (UInt16)((r - dist) & (N*2-1));
				        UInt16 j = r;
				        // r_buf_idx is reused as the match length: the first byte has already
				        // matched, and the length is capped at len.
				        for (r_buf_idx = 1; r_buf_idx < len; r_buf_idx++)
				        {
				            if (text_buf[++k] != text_buf[++j])
				            {
				                break;
				            }
				        }

				        // Only a strictly longer match replaces the best one, so among equal
				        // lengths the smallest distance wins; a match covering the whole lookahead
				        // ends the search.
				        if (r_buf_idx > match_length)
				        {
				            match_position = (UInt16)(dist - 1);
                            if ((match_length = r_buf_idx) == len)
                            {
                                break;
                            }
                        }

                        // Steps i back to the next occurrence of c, or lets dist pass N, which
                        // ends the search.
                        while (++dist <= N)
                        {
                            if (text_buf[--i] == c)
                            {
                                break;
                            }
                        }
                    }


					// With a match this short, only the byte at r is sent; setting match_length to
					// 1 makes r advance by one.
					if (match_length <= THRESHOLD)
				    {
				        match_length = 1;
						EncodeChar(text_buf[r]);
						
					}
				    else
				    {
				    	// May lower match_length; the bytes beyond the shortened length are
				    	// encoded in the next round.
				    	UInt16 len_code = get_len_lookup_code(ref match_length);
                        switch (compress_mode)
                        {
                            case E_COMPRESS_MODE.MD_LZHUF:
    					        EncodeChar(len_code);
    					        EncodePosition(match_position);
						        break;
					        case E_COMPRESS_MODE.MD_LZ:
					            EncodeMatch(match_position, len_code);
					            break;
					    }
				    }
				    
					// Wraps r inside the 2N buffer; the mask works because 2N is a power of two.
					r += match_length;
					r &= N * 2 - 1;
					len -= match_length;


                    // Refills the lookahead to N bytes. Each write lands at r + len, at most r + N
                    // - 1, which lies outside the N-byte window behind r.
                    while ((in_idx != insize) && (len < N))
                    {
                        int b = InFile.ReadByte();
                        if (b < 0)
                        {
                            throw new IOException("Can't read input file");
                        }

                        Byte c2 = (byte)b;
                        in_idx++;
                        text_buf[buf_idx] = c2;
                        // Only indices below N have mirror copies that must be kept in step.
                        if (buf_idx < N )
                        {
                            text_buf[buf_idx + N*2] = c2;
                        }
                        buf_idx++;
                        buf_idx &= N * 2 - 1;
                        len++;
                    }

                    if (in_idx > printcount)
                    {
                        printcount += 1024;
                    }
                }

                // Writes out the bits or the group still buffered, before OutSize is read.
                EncodeEnd();

                OutSize = outsize;
            }
        }
        
        
#endregion
    }
    
        /// <summary>
        /// Works out the header fields and payload range for compress_file's target mode from the
        /// loaded image. It writes header bytes 4 to 15, compresses insize bytes starting at
        /// mainPartBegin into offset 16, then writes the payload size into bytes 0 to 3. tmpFile
        /// and outFile must be open, and targetMode, compressMode, bIntFlashMode and mainPartBegin
        /// must already be set.
        /// </summary>
        private void Encode()
        {
            Byte numsegs;
            switch (targetMode)
            {
                case E_TARGET_MODE.TM_FOX50_CONNECT:
                case E_TARGET_MODE.TM_PLATTFORM2:
                    if (bMainAndLargeBootPart)
                    {
                        // The boot segment count is byte 2 of the boot header at 0xFC000; for
                        // example, 2 boot segments on external flash leave 13 - 2 = 11.
                        Byte bootSegs = readByteAtFilePosition(tmpFile, JMP_TABLE_BOOT_S_P2 + 2);
                        if (bIntFlashMode)
                        {
                            numsegs = (byte)(NUM_SEG_P2I - bootSegs);
                        }
                        else
                        {
                            numsegs = (byte)(NUM_SEG_P2E - bootSegs);
                        }
                    }
                    else
                    {
                        // Otherwise the segment count is byte 2 of the main-part header.
                        numsegs = readByteAtFilePosition(tmpFile, mainPartBegin + 2);
                    }
                    break;
                case E_TARGET_MODE.TM_PLATTFORM2_MENU:
                    // The menu target has no segment count, so 0 goes into the header.
                    numsegs = 0;
                    break;
                case E_TARGET_MODE.TM_WELL5X:
                    numsegs = readByteAtFilePosition(tmpFile, JMP_TABLE_MAIN_WELL5X + 2);
                    break;
                default:
                    throw new ArgumentException("Unknown target mode");
            }

            // The image length is one past the highest loaded or padded address, because
            // StartOffset is 0.
            UInt32 fileLen = (UInt32)tmpFile.Length;
            if (fileLen <= mainPartBegin)
            {
                throw new IOException("Too few data bytes");
            }

            switch (targetMode)
            {
                case E_TARGET_MODE.TM_FOX50_CONNECT:
                    // FOX50/CONNECT with numsegs 3: a 0x40000-byte image gives 0x30000 - 0x10000 =
                    // 0x20000 bytes, while a 0x28000-byte image gives 0x28000 - 0x10000 = 0x18000.
                    if (fileLen > (UInt32)(numsegs * 0x10000))
                    {
                        insize = numsegs * JMP_TABLE_MAIN_F50CON - JMP_TABLE_MAIN_F50CON;
                    }
                    else
                    {
                        insize = fileLen - JMP_TABLE_MAIN_F50CON;
                    }
                    break;
                case E_TARGET_MODE.TM_PLATTFORM2:
                    if (bIntFlashMode)
                    {
                        // Internal flash uses a fixed size for each segment count, and any count
                        // outside 1 to 6 is rejected.
                        switch (numsegs)
                        {
                            case 1:
                                insize = 0x10000;
                                break;
                            case 2:
                                insize = 0x20000;
                                break;
                            case 3:
                                insize = 0x30000;
                                break;
                            case 4:
                                insize = 0x38000;
                                break;
                            case 5:
                                insize = 0x3A000;
                                break;
                            case 6:
                                insize = 0x3C000;
                                break;
                            default:
                                throw new Exception("Bad project file (invalid NumErasePages)");
                        }
                    }
                    else
                    {
                        // External flash uses 0x10000 bytes per segment, so 11 segments give
                        // 0xB0000.
                        insize = numsegs * JMP_TABLE_MAIN_F50CON;
                    }
                    break;
                case E_TARGET_MODE.TM_PLATTFORM2_MENU:
                    insize = fileLen;
                    break;
                case E_TARGET_MODE.TM_WELL5X:
                    insize = numsegs * JMP_TABLE_MAIN_F50CON;
                    break;
                default:
                    throw new ArgumentException("Unknown target mode");
            }

            // The range to compress must lie inside the image; WELL5X relies on the padding done
            // in compress_file.
            if (mainPartBegin + insize > fileLen)
            {
                throw new Exception("Bad project file (invalid NumErasePages or too few data bytes)");
            }

            // Header bytes 4 to 7 hold the uncompressed size, little-endian.
            writeByteAtFilePosition(outFile, 4, (byte)(insize & 0xFF));
            writeByteAtFilePosition(outFile, 5, (byte)((insize >> 8) & 0xFF));
            writeByteAtFilePosition(outFile, 6, (byte)((insize >> 16) & 0xFF));
            writeByteAtFilePosition(outFile, 7, (byte)((insize >> 24) & 0xFF));

            UInt32 dstAddrBeg;
            switch (targetMode)
            {
                case E_TARGET_MODE.TM_FOX50_CONNECT:
                case E_TARGET_MODE.TM_PLATTFORM2:
                    // Load address taken from bytes 8 to 11 of the main-part header, assembled
                    // little-endian.
                    dstAddrBeg = readByteAtFilePosition(tmpFile, mainPartBegin + 8)
                                 | ((UInt32)readByteAtFilePosition(tmpFile, mainPartBegin + 9) << 8)
                                 | ((UInt32)readByteAtFilePosition(tmpFile, mainPartBegin + 10) << 16)
                                 | ((UInt32)readByteAtFilePosition(tmpFile, mainPartBegin + 11) << 24);
                    break;
                case E_TARGET_MODE.TM_PLATTFORM2_MENU:
                    dstAddrBeg = 0x10000;
                    break;
                case E_TARGET_MODE.TM_WELL5X:
                    dstAddrBeg = readByteAtFilePosition(tmpFile, JMP_TABLE_MAIN_WELL5X + 8)
                                 | ((UInt32)readByteAtFilePosition(tmpFile, JMP_TABLE_MAIN_WELL5X + 9) << 8)
                                 | ((UInt32)readByteAtFilePosition(tmpFile, JMP_TABLE_MAIN_WELL5X + 10) << 16)
                                 | ((UInt32)readByteAtFilePosition(tmpFile, JMP_TABLE_MAIN_WELL5X + 11) << 24);
                    break;
                default:
                    throw new ArgumentException("Unknown target mode");
            }
            // Header bytes 8 to 11 receive the load address, and byte 12 the segment count.
            writeByteAtFilePosition(outFile, 8, (byte)(dstAddrBeg & 0xFF));
            writeByteAtFilePosition(outFile, 9, (byte)((dstAddrBeg >> 8) & 0xFF));
            writeByteAtFilePosition(outFile, 10, (byte)((dstAddrBeg >> 16) & 0xFF));
            writeByteAtFilePosition(outFile, 11, (byte)((dstAddrBeg >> 24) & 0xFF));

            writeByteAtFilePosition(outFile, 12, numsegs);

            Byte numpart;
            switch (targetMode)
            {
                case E_TARGET_MODE.TM_FOX50_CONNECT:
                case E_TARGET_MODE.TM_PLATTFORM2:
                    // Byte 12 of the main-part header is copied into the output header.
                    numpart = readByteAtFilePosition(tmpFile, mainPartBegin + 12);
                    break;
                case E_TARGET_MODE.TM_PLATTFORM2_MENU:
                    numpart = 7;
                    break;
                case E_TARGET_MODE.TM_WELL5X:
                    numpart = readByteAtFilePosition(tmpFile, JMP_TABLE_MAIN_WELL5X + 12);
                    break;
                default:
                    throw new ArgumentException("Unknown target mode");
            }
            // NUM_SEG_P2E is 13, and here it serves as the header offset for this byte.
            writeByteAtFilePosition(outFile, NUM_SEG_P2E, numpart);

            Byte numhwver;
            switch (targetMode)
            {
                case E_TARGET_MODE.TM_FOX50_CONNECT:
                    // FOX50/CONNECT stores 1 for LZ and 0 for LZHUF; each other target stores its
                    // own fixed code.
                    numhwver = (byte)(compressMode == E_COMPRESS_MODE.MD_LZ ? 1 : 0);
                    break;
                case E_TARGET_MODE.TM_PLATTFORM2:
                    numhwver = 2;
                    break;
                case E_TARGET_MODE.TM_PLATTFORM2_MENU:
                    numhwver = 3;
                    break;
                case E_TARGET_MODE.TM_WELL5X:
                    numhwver = 4;
                    break;
                default:
                    throw new ArgumentException("Unknown target mode");
            }
            writeByteAtFilePosition(outFile, 14, numhwver);

            // Byte 15 is 1 only when the payload is stored uncompressed.
            writeByteAtFilePosition(outFile, 15, (byte)(compressMode == 0 ? 1 : 0));

            switch (targetMode)
            {
                case E_TARGET_MODE.TM_FOX50_CONNECT:
                    DebugInfoPrint("Compress mode: " + (compressMode == E_COMPRESS_MODE.MD_LZHUF ? "LzHuf (FOX_50)" : "Lz (CONNECT)") + "\r\n");
                    break;
                case E_TARGET_MODE.TM_PLATTFORM2:
                    DebugInfoPrint("Compress mode: " + (compressMode == 0 ? "uncompressed" : (compressMode == E_COMPRESS_MODE.MD_LZHUF ? "LzHuf" : "Lz"))
                                   + " (Plattform2, " + (bIntFlashMode ? "internal" : "external") + " Flash EPROM) "
                                   + (bMainAndLargeBootPart ? "Main and boot part" : "Only main part") + "\r\n");
                    break;
                case E_TARGET_MODE.TM_PLATTFORM2_MENU:
                    DebugInfoPrint("Compress mode: " + (compressMode == 0 ? "uncompressed" : (compressMode == E_COMPRESS_MODE.MD_LZHUF ? "LzHuf" : "Lz")) + " (Plattform2-Menu-EEPROM)\r\n");
                    break;
                case E_TARGET_MODE.TM_WELL5X:
                    DebugInfoPrint("Compress mode: " + (compressMode == 0 ? "uncompressed" : (compressMode == E_COMPRESS_MODE.MD_LZHUF ? "LzHuf" : "Lz")) + " (WELL5x Flash EPROM)\r\n");
                    break;
                default:
                    throw new ArgumentException("Unknown target mode");
            }

            // Both seeks are needed: the single-byte reads and writes above left the streams
            // elsewhere, and Encode_data works from the current positions.
            tmpFile.Seek(mainPartBegin, System.IO.SeekOrigin.Begin);
            outFile.Seek(16, System.IO.SeekOrigin.Begin);

            DebugInfoPrint("Compressing\r\n");

            Compressor compressor = new Compressor();
            compressor.Encode_data(outFile, tmpFile, out outsize, insize, compressMode);

            // The payload size is known only after compressing, so bytes 0 to 3 are written last.
            writeByteAtFilePosition(outFile, 0, (byte)(outsize & 0xFF));
            writeByteAtFilePosition(outFile, 1, (byte)((outsize >> 8) & 0xFF));
            writeByteAtFilePosition(outFile, 2, (byte)((outsize >> 16) & 0xFF));
            writeByteAtFilePosition(outFile, 3, (byte)((outsize >> 24) & 0xFF));

            DebugInfoPrint(string.Format("In:  {0} bytes\r\n", insize));
            DebugInfoPrint(string.Format("Out: {0} bytes\r\n", outsize));
            // Output-to-input ratio with three decimals in the current culture; 30000 / 65536
            // prints 0.458.
            string ratioStr = string.Format("{0:N3}", outsize/(double)insize);
            DebugInfoPrint("Out/In: " + ratioStr + "\r\n");
        }
        
        /// <summary>
        /// Converts sHexFile into sCprFile for one of the four fixed targets, treating each short
        /// flag as set when nonzero. The image is loaded with StartOffset 0, so file offsets equal
        /// hex addresses. A flag byte 13 bytes past the target's header then selects LZ (bit 0 set)
        /// or LZHUF, and internal flash (bit 1). Returns 0, or -1 with the message added to the
        /// debug text.
        /// </summary>
        public int compress_file(string sCprFile, string sHexFile, short TargetMode, short bMainAndLargeBootPart, short bUncompressedMode)
        {
            // Serializes calls on this instance, because the streams, modes and debug text are
            // shared fields.
            lock (this)
            {
                try
                {
                    DebugInfoPrintFileVersion();
                    
                    targetMode = (E_TARGET_MODE)TargetMode;
                    this.bMainAndLargeBootPart = (bMainAndLargeBootPart != 0);
                    switch (targetMode)
                    {
                        case E_TARGET_MODE.TM_FOX50_CONNECT:
                            // FOX50/CONNECT allows neither option, menu and WELL5X allow only the
                            // uncompressed one, and Plattform2 allows both.
                            if (bUncompressedMode != 0) throw new ArgumentException("Option 'UncompressedMode' not allowed in selected target mode");
                            if (bMainAndLargeBootPart != 0) throw new ArgumentException("Option 'MainAndLargeBootPart' not allowed in selected target mode");
                            break;
                        case E_TARGET_MODE.TM_PLATTFORM2:
                            break;
                        case E_TARGET_MODE.TM_PLATTFORM2_MENU:
                            if (bMainAndLargeBootPart != 0) throw new ArgumentException("Option 'MainAndLargeBootPart' not allowed in selected target mode");
                            break;
                        case E_TARGET_MODE.TM_WELL5X:
                            if (bMainAndLargeBootPart != 0) throw new ArgumentException("Option 'MainAndLargeBootPart' not allowed in selected target mode");
                            break;
                        default:
                            throw new ArgumentException("Unknown target mode");
                	}
                    
                    // GetTempFileName creates an empty file, which File.Create then reopens for
                    // reading and writing.
                    string sTmpFileName = Path.GetTempFileName();
                    tmpFile = File.Create(sTmpFileName);
                    
                    Hexbin hexbin = new Hexbin();
                    hexbin.StartOffset = 0;
                    
                    DebugInfoPrint("Loading '" + sHexFile + "'\r\n");
                    
                    hexbin.ReadIntelHexFile(tmpFile, sHexFile);
                    
                    Byte b;
                    switch (targetMode)
                    {
                        case E_TARGET_MODE.TM_FOX50_CONNECT:
                            // Reads the flag byte of the target's header; the menu target has none
                            // and uses 0, which means LZHUF and external flash.
                            b = readByteAtFilePosition(tmpFile, 0x10000 + 13);
                            break;
                        case E_TARGET_MODE.TM_PLATTFORM2:
                            b = readByteAtFilePosition(tmpFile, 0xFC000 + 13);
                            break;
                        case E_TARGET_MODE.TM_PLATTFORM2_MENU:
                            b = 0;
                            break;
                        case E_TARGET_MODE.TM_WELL5X:
                            b = readByteAtFilePosition(tmpFile, 0x110000 + 13);
                            break;
                        default:
                            throw new ArgumentException("Unknown target mode");
                	}
                    
                    // The uncompressed option overrides bit 0, while bit 1 is read either way.
                    if (bUncompressedMode != 0) compressMode = E_COMPRESS_MODE.MD_UNCOMPRESSED;
                    else compressMode = ((b & 1) != 0) ? E_COMPRESS_MODE.MD_LZ : E_COMPRESS_MODE.MD_LZHUF;
                    bIntFlashMode = ((b & 2) != 0);
                    
                    switch (targetMode)
                    {
                        case E_TARGET_MODE.TM_FOX50_CONNECT:
                            mainPartBegin = 0x10000;
                            break;
                        case E_TARGET_MODE.TM_PLATTFORM2:
                            if (bIntFlashMode)
                            {
                                // The Plattform2 main part starts at 0xC0000 on internal flash and
                                // at 0x30000 on external flash.
                                mainPartBegin = 0xC0000;
                            }
                            else
                            {
                                mainPartBegin = 0x30000;
                            }
                            break;
                        case E_TARGET_MODE.TM_PLATTFORM2_MENU:
                            mainPartBegin = 0;
                            break;
                        case E_TARGET_MODE.TM_WELL5X:
                            mainPartBegin = 0x110000;
                            break;
                        default:
                            throw new ArgumentException("Unknown target mode");
                	}
                    
                    bool bDataError = false;
                    UInt32 fileLen = (UInt32) tmpFile.Length;
                    switch (targetMode)
                    {
                        case E_TARGET_MODE.TM_FOX50_CONNECT:
                        case E_TARGET_MODE.TM_PLATTFORM2:
                            // The image must reach at least 8 bytes into the main part before its
                            // header is inspected.
                            if (fileLen < mainPartBegin + 8)
            				{
                                bDataError = true;
            				}
            				else
            				{
                    			byte[] bArr = new byte[4];
                    			tmpFile.Seek(mainPartBegin + 4, System.IO.SeekOrigin.Begin);
            					tmpFile.Read(bArr, 0, 4);
                    			byte[] bCmp = Encoding.Default.GetBytes("ZALVAREN");
            					
            					if (bArr.Length != bCmp.Length)
            					{
            	                    bDataError = true;
            	                }
            					else 
            					{
            						for (int i = 0; i < bArr.Length; i++)
            							if (bArr[i] != bCmp[i])
            							{
            		                        bDataError = true;
            		                        break;
            		                	}
            				    }
                            }
                            break;
                        case E_TARGET_MODE.TM_PLATTFORM2_MENU:
            				// The menu target only needs a non-empty image.
            				if (fileLen < 1)
            				{
                                bDataError = true;
            	            }
                            break;
                        case E_TARGET_MODE.TM_WELL5X:
                            // WELL5X needs the whole 16-byte header at 0x110000 to be present.
                            if (fileLen < 0x110000+16)
            				{
                                bDataError = true;
            				}
            				else
            				{
                    			byte[] bArr = new byte[4];
                    			tmpFile.Seek(0x110000+4, System.IO.SeekOrigin.Begin);
            					tmpFile.Read(bArr, 0, 4);
                    			byte[] bCmp = Encoding.Default.GetBytes("ZALVAREN");
            					
            					if (bArr.Length != bCmp.Length)
            					{
            	                    bDataError = true;
            	                }
            					else 
            					{
            						for (int i = 0; i < bArr.Length; i++)
            							if (bArr[i] != bCmp[i])
            							{
            		                        bDataError = true;
            		                        break;
            		                	}
            				    }
                            }
                            
                            // WELL5X also requires bit 4 of the flag byte to be set.
                            if ((b & 0x10) == 0) bDataError = true;
                            break;
                        default:
                            throw new ArgumentException("Unknown target mode");
                	}
                    if (bDataError)
                    {
                        throw new Exception("Bad project file");
                    }
                    
                    switch (targetMode)
                    {
                        case E_TARGET_MODE.TM_WELL5X:
                            // Pads the image to mainPartBegin + numsegs × 0x10000 so that Encode's
                            // range check can pass; 3 segments pad to 0x140000.
                            byte numsegs = readByteAtFilePosition(tmpFile, 0x110000+2);
                            /* Auffüllbereich für die Cpr */
                            hexbin.FillUpBinFile(tmpFile, mainPartBegin + numsegs * 0x10000u);
                            break;
                    }
                    
                    tmpFile.Seek(0, System.IO.SeekOrigin.Begin);
                    // The output is created only after every image check, so an error before this
                    // point leaves no output file.
                    outFile = File.Create(sCprFile);

                    Encode();
                    
                    outFile.Close();
                    outFile = null;
                    
                    DebugInfoPrint("Created '" + sCprFile + "'\r\n");
                    
                    return 0;
                }
                catch (Exception e)
                {
                    // Every error, including bad arguments, is reported through the debug text and
                    // the -1 result rather than thrown to the caller.
                    DebugInfoPrint(e.Message + "\r\n");
                    
                    // outFile is non-null only when the failure came after File.Create, so only
                    // then is a partial file removed.
                    if (outFile != null)
                    {
                        outFile.Close();
                        File.Delete(outFile.Name);
                        outFile = null;    
                    }
                    
                    return -1;
                }
                finally
                {
                    // Runs on success and on failure, so the temporary image is never kept.
                    if (tmpFile != null)
                    {
                        tmpFile.Close();
                        File.Delete(tmpFile.Name);
                        tmpFile = null;
                    }
                }
            }

        }
        
        /// <summary>
        /// Writes the header and payload for compress_file_ex, taking paramLength bytes from image
        /// offset 0. The header gets load address 0 and a segment count rounded up to 0x10000 units
        /// (0x18000 gives 2). It also gets part byte 0, version code 5, and the compress mode value
        /// in byte 15. The image must be at least paramLength bytes long, which the caller's
        /// FillUpBinFile provides.
        /// </summary>
        private void EncodeEx(UInt32 paramLength)
        {
    		insize = paramLength;
            
            writeByteAtFilePosition(outFile, 4, (byte)(insize & 0xFF));
            writeByteAtFilePosition(outFile, 5, (byte)((insize >> 8) & 0xFF));
            writeByteAtFilePosition(outFile, 6, (byte)((insize >> 16) & 0xFF));
            writeByteAtFilePosition(outFile, 7, (byte)((insize >> 24) & 0xFF));
            
            UInt32 dstAddrBeg = 0;
            writeByteAtFilePosition(outFile, 8, (byte)(dstAddrBeg & 0xFF));
            writeByteAtFilePosition(outFile, 9, (byte)((dstAddrBeg >> 8) & 0xFF));
            writeByteAtFilePosition(outFile, 10, (byte)((dstAddrBeg >> 16) & 0xFF));
            writeByteAtFilePosition(outFile, 11, (byte)((dstAddrBeg >> 24) & 0xFF));
            
            Byte numsegs = (byte)((paramLength + 0xFFFF) / 0x10000);
            writeByteAtFilePosition(outFile, 12, numsegs);
            
            Byte numpart = 0;
            writeByteAtFilePosition(outFile, NUM_SEG_P2E, numpart);
            

            Byte numhwver = 5;
            writeByteAtFilePosition(outFile, 14, numhwver);
            
            // Stores the mode number itself (0, 1 or 2), whereas Encode stores 1 only for
            // uncompressed.
            writeByteAtFilePosition(outFile, 15, (byte)compressMode);
            
            DebugInfoPrint("Compress mode: " + (compressMode == 0 ? "uncompressed" : (compressMode == E_COMPRESS_MODE.MD_LZHUF ? "LzHuf" : "Lz")) + "\r\n");

            // Compression starts at image offset 0, which corresponds to the caller's start
            // address.
            tmpFile.Seek(0, System.IO.SeekOrigin.Begin);
            outFile.Seek(16, System.IO.SeekOrigin.Begin);
            
            DebugInfoPrint("Compressing\r\n");
            
            Compressor compressor = new Compressor();
            compressor.Encode_data(outFile, tmpFile, out outsize, insize, compressMode);
            
            writeByteAtFilePosition(outFile, 0, (byte)(outsize & 0xFF));
            writeByteAtFilePosition(outFile, 1, (byte)((outsize >> 8) & 0xFF));
            writeByteAtFilePosition(outFile, 2, (byte)((outsize >> 16) & 0xFF));
            writeByteAtFilePosition(outFile, 3, (byte)((outsize >> 24) & 0xFF));
            
            DebugInfoPrint(string.Format("In:  {0} bytes\r\n", insize));
            DebugInfoPrint(string.Format("Out: {0} bytes\r\n", outsize));
            string ratioStr = string.Format("{0:N3}", outsize/(double)insize);
            DebugInfoPrint("Out/In: " + ratioStr + "\r\n");
        }
        
        /// <summary>
        /// Converts the hex records from paramStartAddress for paramLength bytes, with the compress
        /// mode given as its enum number. Bytes below the start address are dropped, and gaps plus
        /// the tail up to start + length are padded with 0xFF. Returns 0, or -1 with the message in
        /// the debug text, and cleans up its files as compress_file does.
        /// </summary>
        public int compress_file_ex(string sCprFile, string sHexFile, int paramStartAddress, int paramLength, int paramCompressMode, int paramReserved)
        {
        	lock (this)
            {
                try
                {
        			DebugInfoPrintFileVersion();
        		    targetMode = E_TARGET_MODE.TM_VIA_CONTROLFILE;
                    // The low byte selects the mode: 0 uncompressed, 1 LZHUF, 2 LZ.
                    compressMode = (E_COMPRESS_MODE)((Byte)paramCompressMode);
                    
                    string sTmpFileName = Path.GetTempFileName();
                    tmpFile = File.Create(sTmpFileName);
            		
            		Hexbin hexbin = new Hexbin();
                    // Image offset 0 corresponds to paramStartAddress.
                    hexbin.StartOffset = (UInt32)paramStartAddress;
                    
                    DebugInfoPrint("Loading '" + sHexFile + "'\r\n");
                    
                    hexbin.ReadIntelHexFile(tmpFile, sHexFile);        

			        /* Auffüllbereich für die Cpr */
			        hexbin.FillUpBinFile(tmpFile, (UInt32)(paramStartAddress + paramLength));

                    tmpFile.Seek(0, System.IO.SeekOrigin.Begin);
                    outFile = File.Create(sCprFile);
        
                    EncodeEx((UInt32)paramLength);
                    
                    outFile.Close();
                    outFile = null;
                    
                    DebugInfoPrint("Created '" + sCprFile + "'\r\n");
                    
                    return 0;
                }
                catch (Exception e)
                {
            		DebugInfoPrint(e.Message + "\r\n");
                    
                    if (outFile != null)
                    {
                        outFile.Close();
                        File.Delete(outFile.Name);
                        outFile = null;    
                    }
                    
                    return -1;
                }
                finally
                {
                    if (tmpFile != null)
                    {
                        tmpFile.Close();
                        File.Delete(tmpFile.Name);
                        tmpFile = null;
                    }
                }
            }
        }


        /// <summary>
        /// Reads one byte at an absolute offset and leaves the stream just after it. An offset at
        /// or past the end throws IOException, which makes a too-short image fail the call.
        /// </summary>
        private byte readByteAtFilePosition(FileStream fileStream, UInt32 pos)
		{
			fileStream.Seek(pos, System.IO.SeekOrigin.Begin);
			int b = fileStream.ReadByte();
				if (b < 0) throw new IOException("Can't read input file");	
			return (byte)b;
		}

		/// <summary>
		/// Writes one byte at an absolute offset, and an offset past the end lengthens the file;
		/// any write error becomes an IOException with a fixed message.
		/// </summary>
		private void writeByteAtFilePosition(FileStream fileStream, UInt32 pos, byte value) 
   		{
            fileStream.Seek(pos, System.IO.SeekOrigin.Begin);
            try
            {
		    	fileStream.WriteByte(value);
	    	}
	    	catch(Exception)
	    	{
    			throw new IOException("Can't write output file");
	    	}
   		}

        /// <summary>
        /// Appends text. Once the total passes MAX_DEBUG_INFO_LEN, everything gathered so far,
        /// including the new text, is replaced by an overflow notice, and later text is appended
        /// after it. The text carries over between calls until get_debug_info clears it.
        /// </summary>
        private void DebugInfoPrint(string sNewDebugInfo)
        {
            sDebugInfo += sNewDebugInfo;
            if (sDebugInfo.Length > MAX_DEBUG_INFO_LEN)
            {
                //cut DebugInfo
                sDebugInfo = "\r\n--> lost some info due to buffer overflow <--\r\n";
            }
        }
        
        /// <summary>
        /// Opens each call's log with a title and the process bitness: an IntPtr.Size of 4 prints
        /// x86, and 8 prints x64.
        /// </summary>
        private void DebugInfoPrintFileVersion()
        {
            DebugInfoPrint("ZALVAREN Firmware Update File Compressor (C# version)\r\n" +
                           "CPU run mode: " + (IntPtr.Size == 4 ? "x86" : "x" + IntPtr.Size * 8) + "\r\n");
        }

        /// <summary>
        /// Returns the accumulated text and clears it under the instance lock; the result is always
        /// 0.
        /// </summary>
        public int get_debug_info(out string sInfo)
        {
            lock (this)
            {
                sInfo = sDebugInfo;
                sDebugInfo = "";
                return 0;
            }
        }
    }
}
