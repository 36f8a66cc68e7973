/*
 * Describes one addressed transaction whose Index is a base address plus either a HART command
 * number or a block-relative index. DataLength sums the byte sizes of its Content entries, either
 * all of them or the single entry that SubIndex selects. Index, HartCommand, SubIndex and Version
 * are stored as XML attributes.
 */
using System;
using System.Xml.Serialization;
using System.Xml;

namespace ZALVAREN.Comtest
{
	[Serializable]
	public class Vvo3Transaction : Transaction
	{
		private int index;
		private int subIndex;
		private int version;
		private string hartCommand;
		private string blockType;
		private string commType;

		/// <summary>
		/// These limits split SubIndex into three ranges, and each range is mapped back to a
		/// zero-based Content position by subtracting its own offset.
		/// </summary>
		public const int IndexOffsetLimitMin = 70;
		public const int IndexOffsetLimitMax = 140;

		public Vvo3Transaction()
		{
			index = 0;
			subIndex = 0;
			hartCommand = "";
            blockType = "";
            commType = "";
		}

        public Vvo3Transaction(int index, XmlElement structure, string strVersion, XmlNode enumList)
            : base(structure, null, strVersion, enumList)
		{
            this.index = index;
            // strVersion must parse as an integer, or int.Parse throws; the same holds in the
            // other constructors.
            version = int.Parse(strVersion);
        }

        public Vvo3Transaction(string hartCommand, int baseVVO3AddressForHartCommands, XmlElement structure, XmlElement structureUploadRequest, string strVersion, XmlNode enumList)
            : base(structure, structureUploadRequest, strVersion, enumList)
        {
            // For example, hartCommand "3" with base 1000 yields Index 1003; CommType is then set
            // to "HART".
            int hartCommandInt = int.Parse(hartCommand);
            index = hartCommandInt + baseVVO3AddressForHartCommands;
            this.hartCommand = hartCommand;
            version = int.Parse(strVersion);
            commType = "HART";
        }

        public Vvo3Transaction(string commType, string blockType, int relIndex, int baseVVO3AddressForThisBlock, XmlElement structure, string strVersion, XmlNode enumList)
            : base(structure, null, strVersion, enumList)
        {
            // For example, relIndex 5 in a block based at 200 gives Index 205.
            index = relIndex + baseVVO3AddressForThisBlock;
            this.blockType = blockType;
            version = int.Parse(strVersion);
            this.commType = commType;
        }

		[XmlAttribute()]
		public int Index
		{
			get {return index;}
			set {index = value;}
		}

		[XmlAttribute()]
		public string HartCommand
		{
			get {return hartCommand;}
			set {hartCommand = value;}
		}

		[XmlAttribute()]
		public int SubIndex
		{
			get {return subIndex;}
			set {subIndex = value;}
		}

		[XmlAttribute()]
		public int Version
		{
			get {return version;}
			set {version = value;}
		}

        /// <summary>
        /// This element count is used when sizing a variable-size array, in place of
        /// NumberOfElements.
        /// </summary>
        public const int AdjustableArray_numberOfElements_standard = 32;

        public int DataLength
		{
			get
			{
				int length = 0;
                int startIndex, stopIndex;

                // SubIndex 0 sums every Content entry; any other value limits the loop to exactly
                // one entry.
                if (SubIndex == 0)
                {
                    startIndex = 0;
                    stopIndex = Content.Length - 1;
                }
                else
                {
                    int indexOffsetIndex;

                    // All three ranges address the same positions: SubIndex 5 gives entry 4,
                    // SubIndex 75 gives 75-1-70 = 4, and SubIndex 145 gives 145-1-140 = 4.
                    if (SubIndex < IndexOffsetLimitMin)
                    {
                        indexOffsetIndex = SubIndex - 1;
                    }
                    else if (SubIndex < IndexOffsetLimitMax)
                    {
                        indexOffsetIndex = SubIndex - 1 - IndexOffsetLimitMin;
                    }
                    else
                    {
                        indexOffsetIndex = SubIndex - 1 - IndexOffsetLimitMax;
                    }

                    startIndex = indexOffsetIndex;
                    stopIndex = indexOffsetIndex;
                }

                for (int i = startIndex; i <= stopIndex; i++)
				{
                    // A scalar counts as one element, so its type size is added once; an array
                    // multiplies the size by its fixed count, or by 32 when it is variable-size.
                    int numberOfArrayElements = 1;
                    if (Content[i] is TransactionContentArray)
                    {
                        if ((Content[i] as TransactionContentArray).IsVariableSizeArray)
                        {
                            numberOfArrayElements = AdjustableArray_numberOfElements_standard;
                        }
                        else
                        {
                            numberOfArrayElements = (Content[i] as TransactionContentArray).NumberOfElements;
                        }
                    }

                    // Sizes are 1 byte for 8-bit types, 2 for 16-bit and 4 for 32-bit and float;
                    // for example, a fixed VU16 array of 10 adds 20. Data types not listed add
                    // nothing.
                    switch(Content[i].DataType)
					{
						case Transaction.VVODataTypes.VU8:
						case Transaction.VVODataTypes.VS8:
							length += numberOfArrayElements;
							break;
						case Transaction.VVODataTypes.VU16:
						case Transaction.VVODataTypes.VS16:
							length += 2 * numberOfArrayElements;
							break;
						case Transaction.VVODataTypes.VU32:
						case Transaction.VVODataTypes.VS32:
						case Transaction.VVODataTypes.VFLT32:
							length += 4 * numberOfArrayElements;
							break;
						case Transaction.VVODataTypes.VCHAR:
						{
							// A string entry adds its Length, and any other VCHAR entry counts as
							// a single byte.
							if (Content[i] is TransactionContentString)
							{
								length += (Content[i] as TransactionContentString).Length;
							}
							else
							{
								length += 1;
							}
							break;
						}
					}
				}
                return length;
			}
		}
	}
}
