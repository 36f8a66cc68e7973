/*
 * Describes bus transactions as typed parameter lists and converts them between XML definitions,
 * user text and byte buffers. A Transaction constructor reads a structure element, and optionally
 * an upload-request element, and builds one TransactionContent per child element. Each child
 * becomes a plain value, a fixed or variable array, a fixed-length string, or an enum resolved
 * against an enum list. Each content item turns text into Data with ParseContent, appends Data to
 * an outgoing buffer with AddRequestData, reads a response with ReadResponseData while advancing a
 * shared index, and shows Data through FormattedData. Multi-value data travels in DataArray, and
 * byte buffers grow through ArrayFunctions.AddArray.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace ZALVAREN.Comtest
{
	/* ------instance and selectedTransaction  pair of object ----------*/


	[Serializable]
	public class StructureSelection
	{
		[XmlAttribute]
		public string InstanceName;

		/// <summary>
		/// a copy of the source transaction which can hold the input parameter values
		/// </summary>
		public Vvo3Transaction SelectedTransaction;

		/// <summary>
		/// Parameterless constructor needed by XmlSerializer; it starts with an empty name and an
		/// empty transaction so neither field is null.
		/// </summary>
		public StructureSelection()
		{
			InstanceName = "";
			SelectedTransaction = new Vvo3Transaction();
		}

		public StructureSelection(string showName, Vvo3Transaction selTransaction )
		{
			InstanceName = showName;
			SelectedTransaction = selTransaction;
		}
		public StructureSelection Clone()
		{
			// MemberwiseClone copies only the SelectedTransaction reference, so it is replaced
			// with that transaction's Clone; input values edited on the copy then stay off the
			// original. SelectedTransaction must not be null here.
			StructureSelection res =  this.MemberwiseClone() as StructureSelection;
			res.SelectedTransaction = res.SelectedTransaction.Clone() as Vvo3Transaction;
			return res;
		}
		public override string ToString()
		{
			return InstanceName;
		}
	}


	/// <summary>
	/// Holds transaction definitions in one list; the XmlArrayItem attributes let XmlSerializer
	/// write and read the derived Vvo1 and Vvo3 types as well as the base type.
	/// </summary>
	public class Transactions
	{
		// make it xml serializable
		[XmlArrayItem(typeof(Transaction))]
		[XmlArrayItem(typeof(Vvo3Transaction))]
		[XmlArrayItem(typeof(Vvo1Transaction))]
		public System.Collections.Generic.List<Transaction> Items;

		public Transactions()
		{
			Items = new System.Collections.Generic.List<Transaction>();
		}

		/// <summary>
		/// gets a Transaction instance by using the name of the item
		/// </summary>
		/// <param name="name">name of the Transaction object</param>
		/// <returns> a Transaction object with the given number or null if there is no item with this number</returns>
		public Transaction Item(string name)
		{
			// Linear search with exact, case-sensitive comparison; when names repeat the first
			// match wins, and null comes back when none match or the list is empty.
			for (int i=0; i<Items.Count; i++) 
			{
				if (Items[i].Name == name) 
				{
					return Items[i];
				}
			}
			return null;
		}
	}

	[Serializable]
	public class Transaction
	{
		/// <summary>
		/// Wire data types: SizeOfType gives 1, 2 or 4 bytes for the 8, 16 and 32 variants,
		/// ReadResponseData reads VSn as signed and VUn as unsigned, VFLT32 is a 4-byte float and
		/// VCHAR one byte per character.
		/// </summary>
		public enum VVODataTypes 
		{
			VS8,
			VU8,
			VS16,
			VU16,
			VS32,
			VU32,
			VFLT32,
			VCHAR,
			BYTEARRAY
		}
		/// <summary>
		/// Maps the DataType attribute text to the enum; any other text, including "BYTEARRAY",
		/// null, empty or differently cased names, falls back to VU8.
		/// </summary>
		public static VVODataTypes StringToTypeEnum(string sType)
		{
			switch(sType)
			{
				case "VS8":
					return VVODataTypes.VS8;
				case "VU8":
					return VVODataTypes.VU8;
				case "VS16":
					return VVODataTypes.VS16;
				case "VU16":
					return VVODataTypes.VU16;
				case "VS32":
					return VVODataTypes.VS32;
				case "VU32":
					return VVODataTypes.VU32;
				case "VFLT32": 
					return VVODataTypes.VFLT32;
				case "VCHAR":
					return VVODataTypes.VCHAR;
			}
			return VVODataTypes.VU8;
		}
		private string name;
		private string protocol;
		private string lastError;
		public string Name 
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}
		public string Protocol 
		{
			get
			{
				return protocol;
			}
			set
			{
				protocol = value;
			}
		}
		public string LastError 
		{
			get
			{
				return lastError;
			}
		}

		/// <summary>
		/// Element names for each derived content type, so XmlSerializer keeps the concrete type of
		/// each entry.
		/// </summary>
		[XmlArrayItem(typeof(TransactionContent))]
		[XmlArrayItem(typeof(TransactionContentArray))]
		[XmlArrayItem(typeof(TransactionContentEnum))]
		[XmlArrayItem(typeof(TransactionContentString))]
		public TransactionContent[] Content;
		
		/// <summary>
		/// Built only from the optional upload-request structure; unlike Content, its entries may
		/// carry preset Data from DataValue attributes. It stays empty when no such structure is
		/// given.
		/// </summary>
		public TransactionContent[] ContentUploadRequest;

		/// <summary>
		/// constructor for XMLSerialization, pls don't use
		/// </summary>
		public Transaction()
		{
			this.lastError = "";
			this.name = "";
			this.protocol = "";
			this.Content = new TransactionContent[0];
			this.ContentUploadRequest = new TransactionContent[0];
		}
		/// <summary>
		/// Builds Content from the children of the version-matched Elements nodes in structure,
		/// then ContentUploadRequest from structureUploadRequest in the same way. On an unknown
		/// element or a missing enum type it sets LastError and returns at once, leaving later
		/// array slots null and any later part unbuilt.
		/// </summary>
		public Transaction(XmlElement structure, XmlElement structureUploadRequest, string strVersion, XmlNode enumList )
		{
			string strElementSelect;
			
			if (strVersion == "0")
				strElementSelect = "Elements/*";
			else 
            {
				strElementSelect = "Elements" + "[@Version=\"1\"";
				for (int i=2; i<=int.Parse(strVersion); i++)
				{
					strElementSelect += " or @Version=\"" + i.ToString() + "\"";
				}
				strElementSelect += "]/*";
			}
			
			lastError = "";
			this.Content = new TransactionContent[structure.SelectNodes(strElementSelect).Count ]; 
			
			int index =0;
			foreach (XmlNode elem in structure.SelectNodes(strElementSelect))
			{
				TransactionContent content ;
				switch(elem.Name)
				{
					case "Element":
						// no array
						string sType1 = elem.Attributes.GetNamedItem("DataType").Value ;
						content = new TransactionContent(); 
						content.DataType = StringToTypeEnum(sType1);
						content.ParameterName = elem.Attributes.GetNamedItem("Name").Value;

						this.Content[index] = content;
						index++;
						break;

					case "ElementArray":
					case "ElementAdjustableArray":
						// A missing NumberOfElements leaves length 0, which
						// TransactionContentArray treats as a variable-size array sized from the
						// data.
						int length = 0;
						string sType2 = elem.Attributes.GetNamedItem("DataType").Value ;
						if (elem.Attributes.GetNamedItem("NumberOfElements") != null)
						{
							length = Int32.Parse(elem.Attributes.GetNamedItem("NumberOfElements").Value) ;
						}

						// VCHAR arrays become fixed-length strings of length characters; every
						// other type becomes a TransactionContentArray.
						if (sType2 == "VCHAR")
						{
							content = new TransactionContentString(length); 
						}
						else
						{
							content = new TransactionContentArray(length); 
						}

						content.DataType = StringToTypeEnum(sType2);
						content.ParameterName = elem.Attributes.GetNamedItem("Name").Value;

						this.Content[index] = content;
						index++;
						break;

					case "ElementEnum":
					case "ElementBitEnum":
						string sEnumTypeName = elem.Attributes.GetNamedItem("EnumType").Value;
						
						// Looks up a direct child of enumList whose Name attribute equals
						// EnumType; the value type comes from that definition, not from the
						// element.
						XmlElement enumItem = enumList.SelectSingleNode("*[@Name=\"" + sEnumTypeName + "\"]") as XmlElement;
						if (enumItem == null) 
						{
							lastError = "VVO3enum nicht vorhanden:" + sEnumTypeName;
							return;
						}

						TransactionContentEnum contentEnum = new TransactionContentEnum();
						contentEnum.IsBitEnum = elem.Name == "ElementBitEnum";
						contentEnum.DataType = StringToTypeEnum(enumItem.GetAttribute("DataType"));
						contentEnum.ParameterName = elem.Attributes.GetNamedItem("Name").Value ;

						// Two passes over the definition: the first counts element children so
						// Items gets the exact size, and the second fills it, skipping comments
						// and whitespace. Each item needs an integer Value and a String attribute.
						int itemCount=0;
						foreach (XmlNode enumitem1 in enumItem.ChildNodes)
						{
							if (enumitem1.NodeType == XmlNodeType.Element)
							{
								itemCount ++;
							}
						}
						contentEnum.Items = new TransactionContentEnumItem[itemCount];

						int itemIndex=0;
						foreach (XmlNode enumitem in enumItem.ChildNodes)
						{
							if (enumitem.NodeType == XmlNodeType.Element)
							{
								contentEnum.Items[itemIndex++] = new TransactionContentEnumItem(long.Parse(enumitem.Attributes.GetNamedItem("Value").Value),
																				enumitem.Attributes.GetNamedItem("String").Value);
							}
						}
						this.Content[index] = contentEnum; 
						index++;
						break;

					default :
						lastError = "unbekanntes Element in VVO3structure:" + structure.GetAttribute("Name") + "/"  + elem.Name;
						return;
				}
			}

			// Same decoding as the loop above, plus an optional DataValue attribute read through
			// ParseContent. ParseContent throws on text that does not fit the type, and that
			// exception leaves the constructor.
			if (structureUploadRequest != null)
			{
				this.ContentUploadRequest = new TransactionContent[structureUploadRequest.SelectNodes(strElementSelect).Count ]; 
			
				index =0;
				foreach (XmlNode elem in structureUploadRequest.SelectNodes(strElementSelect))
				{
					TransactionContent content ;
					switch(elem.Name)
					{
						case "Element":
							// no array
							string sType1 = elem.Attributes.GetNamedItem("DataType").Value ;
							content = new TransactionContent(); 
							content.DataType = StringToTypeEnum(sType1);
							content.ParameterName = elem.Attributes.GetNamedItem("Name").Value;
							if (elem.Attributes.GetNamedItem("DataValue") != null)
							{
								content.Data = content.ParseContent(elem.Attributes.GetNamedItem("DataValue").Value);
							}
							this.ContentUploadRequest[index] = content;
							index++;
							break;

						case "ElementArray":
						case "ElementAdjustableArray":
							int length = 0;
							string sType2 = elem.Attributes.GetNamedItem("DataType").Value ;
							if (elem.Attributes.GetNamedItem("NumberOfElements") != null)
							{
								length = Int32.Parse(elem.Attributes.GetNamedItem("NumberOfElements").Value) ;
							}

							if (sType2 == "VCHAR")
							{
								content = new TransactionContentString(length); 
							}
							else
							{
								content = new TransactionContentArray(length); 
							}

							content.DataType = StringToTypeEnum(sType2);
							content.ParameterName = elem.Attributes.GetNamedItem("Name").Value;
							if (elem.Attributes.GetNamedItem("DataValue") != null)
							{
								content.Data = content.ParseContent(elem.Attributes.GetNamedItem("DataValue").Value);
							}
							this.ContentUploadRequest[index] = content;
							index++;
							break;

						case "ElementEnum":
						case "ElementBitEnum":
							string sEnumTypeName = elem.Attributes.GetNamedItem("EnumType").Value;
						
							XmlElement enumItem = enumList.SelectSingleNode("*[@Name=\"" + sEnumTypeName + "\"]") as XmlElement;
							if (enumItem == null) 
							{
								lastError = "VVO3enum nicht vorhanden:" + sEnumTypeName;
								return;
							}

							TransactionContentEnum contentEnum = new TransactionContentEnum();
							contentEnum.IsBitEnum = elem.Name == "ElementBitEnum";
							contentEnum.DataType = StringToTypeEnum(enumItem.GetAttribute("DataType"));
							contentEnum.ParameterName = elem.Attributes.GetNamedItem("Name").Value ;

							int itemCount=0;
							foreach (XmlNode enumitem1 in enumItem.ChildNodes)
							{
								if (enumitem1.NodeType == XmlNodeType.Element)
								{
									itemCount ++;
								}
							}
							contentEnum.Items = new TransactionContentEnumItem[itemCount];

							int itemIndex=0;
							foreach (XmlNode enumitem in enumItem.ChildNodes)
							{
								if (enumitem.NodeType == XmlNodeType.Element)
								{
									contentEnum.Items[itemIndex++] = new TransactionContentEnumItem(long.Parse(enumitem.Attributes.GetNamedItem("Value").Value),
										enumitem.Attributes.GetNamedItem("String").Value);
								}
							}
							if (elem.Attributes.GetNamedItem("DataValue") != null)
							{
								contentEnum.Data = contentEnum.ParseContent(elem.Attributes.GetNamedItem("DataValue").Value);
							}
							this.ContentUploadRequest[index] = contentEnum; 
							index++;
							break;

						default :
							lastError = "unbekanntes Element in VVO3structure:" + structureUploadRequest.GetAttribute("Name") + "/"  + elem.Name;
							return;
					}
				}
			}
		}

		/// <summary>
		/// Each Content entry gets its own memberwise copy, but its Data reference is still shared
		/// with the original. ContentUploadRequest is not copied, so the clone refers to the same
		/// array.
		/// </summary>
		public Transaction Clone()
		{	
			Transaction res = this.MemberwiseClone() as Transaction;
			TransactionContent[] conts = new TransactionContent[res.Content.Length];
			for (int i=0; i<res.Content.Length; i++)
			{
				conts[i] = res.Content[i].Clone();
			}
			res.Content=conts;
			return res;
		}

	}

	[Serializable]
	public class TransactionContent
	{
		protected string parameterName;
		protected Transaction.VVODataTypes vvoDataType;
		[XmlAttribute]
		public string status = "";
		
		/// <summary>
		/// Last parsed or assigned value: a boxed number or string for plain types, a DataArray for
		/// arrays; null until set.
		/// </summary>
		public object Data;

		/// <summary>
		/// Byte width used for the bounds check in ReadResponseData and for sizing variable arrays.
		/// </summary>
		protected int sizeOfType
		{
			get
			{
				return SizeOfType();
			}
		}

		public TransactionContent()
		{
			parameterName = "";
		}

		public TransactionContent Clone()
		{	
			return this.MemberwiseClone() as TransactionContent;
		}

		[XmlAttribute]
		public string ParameterName 
		{
			set
			{
				parameterName = value;
			}
			get
			{
				return parameterName;
			}
		}


		[XmlAttribute]
		public Transaction.VVODataTypes DataType 
		{
			set
			{
				this.vvoDataType = value;
			}
			get
			{
				return this.vvoDataType;
			}
		}

		/// <summary>
		/// Width of one value on the wire: 4, 2 or 1 bytes, the full Length for a VCHAR string, and
		/// 0 for BYTEARRAY or any other value.
		/// </summary>
		private int SizeOfType()
		{
			int size = 0;
			switch (DataType)
			{
				case Transaction.VVODataTypes.VS32:
				case Transaction.VVODataTypes.VU32:
				case Transaction.VVODataTypes.VFLT32:
					size = 4;
					break;
				case Transaction.VVODataTypes.VS16:
				case Transaction.VVODataTypes.VU16:
					size = 2;
					break;
				case Transaction.VVODataTypes.VS8:
				case Transaction.VVODataTypes.VU8:
					size = 1;
					break;
				case Transaction.VVODataTypes.VCHAR:
					if (this is TransactionContentString)
					size = (this as TransactionContentString).Length;
					else 
					size = 1; 
					break;
				default :
					// bad datatype
					break;
			}
			return size;
		}

		/// <summary>
		/// Decodes one value at data[idx] and moves idx past it, so the caller can read the next
		/// content item from the same buffer. If fewer than sizeOfType bytes remain, it returns
		/// null and leaves idx unchanged.
		/// </summary>
		public virtual object ReadResponseData(byte[] data, ref int idx)
		{
			object res=null;
			if (idx + sizeOfType > data.Length) 
			{
				return res;
			}
			switch(vvoDataType) 
			{
				case Transaction.VVODataTypes.VS8:
					res = (sbyte)data[idx++];
					break;
				case Transaction.VVODataTypes.VU8:
					res = data[idx++];
					break;
				case Transaction.VVODataTypes.VFLT32:
					res = CopyOperations.BusBytesToFloat(data, idx);
					idx += 4;
					break;
				case Transaction.VVODataTypes.VS32:
					res = CopyOperations.BusBytesToLong(data,idx);
					idx += 4;
					break;
				case Transaction.VVODataTypes.VU32:
					res = CopyOperations.BusBytesToULong(data, idx);
					idx += 4;
					break;
				case Transaction.VVODataTypes.VU16:
					res = CopyOperations.BusBytesToUWord(data,idx);
					idx += 2;
					break;
				case Transaction.VVODataTypes.VS16:
					res = CopyOperations.BusBytesToWord(data, idx);
					idx += 2;
					break;
				case Transaction.VVODataTypes.VCHAR:
					// A string reads up to Length bytes but stops at the first zero byte, while
					// idx always moves by the full Length. For example, Length 8 with bytes
					// 'A','B',0,... yields "AB" and idx += 8.
					if (this is TransactionContentString)
					{
						string s = string.Empty; 
						for (int i=idx; i<idx + (this as TransactionContentString).Length; i++)
						{
							if (data[i] <= 0)
								break;
							char c = (char)data[i];
							s += c.ToString();
						}
						idx += (this as TransactionContentString).Length;
						res = s;
					}
					else
					{
						res = ((char)data[idx]).ToString();
						idx ++;
					}
					break;
			}
			return res;
		}

		/// <summary>
		/// Returns a new buffer with requestData appended in wire form, so the caller must keep the
		/// returned array. requestData must be boxed as the exact type cast here (sbyte, byte,
		/// float, int, uint, ushort, short or string), as ParseContent produces, or the unboxing
		/// cast throws.
		/// </summary>
		public virtual byte[] AddRequestData(byte[] data, object requestData)
		{
			switch(vvoDataType) 
			{
				case Transaction.VVODataTypes.VS8:
					data = ArrayFunctions.AddArray(data, CopyOperations.SByteToBusBytes((sbyte)requestData));
					break;
				case Transaction.VVODataTypes.VU8:
					data = ArrayFunctions.AddArray(data, (byte)requestData);
					break;
				case Transaction.VVODataTypes.VFLT32:
					data = ArrayFunctions.AddArray(data, CopyOperations.FloatToBusBytes((float)requestData));
					break;
				case Transaction.VVODataTypes.VS32:
					data = ArrayFunctions.AddArray(data, CopyOperations.LongToBusBytes((int)requestData));
					break;
				case Transaction.VVODataTypes.VU32:
					data = ArrayFunctions.AddArray(data, CopyOperations.ULongToBusBytes((uint)requestData));
					break;
				case Transaction.VVODataTypes.VU16:
					data = ArrayFunctions.AddArray(data, CopyOperations.UWordToBusBytes((ushort)requestData));
					break;
				case Transaction.VVODataTypes.VS16:
					data = ArrayFunctions.AddArray(data, CopyOperations.WordToBusBytes((short)requestData));
					break;
				case Transaction.VVODataTypes.VCHAR:
					if (this is TransactionContentString)
					{
						// Pads with zero bytes to Length and forces the last byte to 0, so at most
						// Length-1 characters are sent. For example, Length 4 and "ABCDE" give
						// 'A','B','C',0. Each char keeps only its low 8 bits.
						char[] ch = (requestData as string).ToCharArray();
						byte[] b = new byte[(this as TransactionContentString).Length];
						for (int i=0; i<b.Length; i++)
						{
							if (i < ch.Length)
							{
								b[i] = (byte)ch[i];
							}
							else
							{
								b[i] = 0;
							}
						}
						b[b.Length -1] = 0;
						data = ArrayFunctions.AddArray(data, b);
					}
					else
					{
						// A single VCHAR sends only the first character of the string.
						byte b = (byte)(requestData as string).ToCharArray()[0];
						data = ArrayFunctions.AddArray(data, b);
					}
					break;
			}
			return data;
		}

		/// <summary>
		/// Converts user text to a typed value, stores it in Data and returns it. On failure it
		/// throws with the parameter name in the message and leaves Data unchanged.
		/// </summary>
		public virtual object ParseContent(string input)
		{
			object res = null;
			string errorString = "";
			switch (this.DataType) 
			{
				case Transaction.VVODataTypes.VS8 :
				case Transaction.VVODataTypes.VU8 :
				case Transaction.VVODataTypes.VS16 :
				case Transaction.VVODataTypes.VU16 :
				case Transaction.VVODataTypes.VS32 :
				case Transaction.VVODataTypes.VU32 :
					// Integer types keep only the text before the first space, so a display form
					// such as "5 (On)" from TransactionContentEnumItem.ToString parses back as 5.
					string ss1 = input.Trim();
					int i = ss1.IndexOf(' ');
					if (i > 0) 
					{
						input = ss1.Substring(0, i);
					}
					break;
			}
			try 
			{
				switch (vvoDataType) 
				{
					case Transaction.VVODataTypes.VCHAR:
						// Length checks only record a message, so an over-long value is not stored
						// and the exception is thrown after the try. A string exactly Length long
						// is accepted.
						if (this is TransactionContentString)
						{
							if (input.Length > (this as TransactionContentString).Length)
							{
								errorString = "String too long in <" + parameterName + "> Max-Len=" + (this as TransactionContentString).Length.ToString();
							}
							res = input;
						}
						else
						{
							if (input.Length != 1)
							{
								errorString = "Bad string length in <" + parameterName + "> Length must be 1";								
							}
							res = input;
						}
						break;
					case Transaction.VVODataTypes.VS8:
						res = SByte.Parse(input);
						break;
					case Transaction.VVODataTypes.VU8:
						res = Byte.Parse(input);
						break;
					case Transaction.VVODataTypes.VFLT32:
						// Both '.' and ',' become the current culture's decimal separator, so
						// "1.5" and "1,5" both give 1.5 under any culture; digit grouping marks
						// cannot be used.
						string s = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;
						res = Single.Parse(input.Replace(".", s).Replace(",", s));
						break;
					case Transaction.VVODataTypes.VS32:
						res = Int32.Parse(input);
						break;
					case Transaction.VVODataTypes.VU32:
						res = UInt32.Parse(input);
						break;
					case Transaction.VVODataTypes.VU16:
						res = UInt16.Parse(input);
						break;
					case Transaction.VVODataTypes.VS16:
						res = Int16.Parse(input);
						break;
				}
			}
			catch
			{
				// Any parse failure, including overflow such as 300 for VU8 or an empty string, is
				// reported with this single message.
				errorString = "Invalid value in <" + parameterName + ">";
			}
				
			if (errorString != "") 
			{
				throw new Exception(errorString);
			}

			Data = res;

			return res;
		}

		public virtual string FormattedData 
		{
			get
			{
				if (Data == null) 
				{
					return "";
				}
				return Data.ToString();
			}
		}
	}

	/// <summary>
	/// Array of one numeric type whose values travel in a DataArray; NumberOfElements 0 marks a
	/// variable-size array.
	/// </summary>
	[Serializable]
	public class TransactionContentArray: TransactionContent
	{
		private int numberOfElements;
		private bool variable;
		[XmlAttribute]
		public int NumberOfElements 
		{
			set
			{
				numberOfElements = value;
				// variable is derived here because XmlSerializer does not write get-only
				// properties such as IsVariableSizeArray; deserializing NumberOfElements restores
				// it.
				variable = (numberOfElements == 0);
			}
			get
			{
				return numberOfElements;
			}
		}
		[XmlAttribute]
		public bool IsVariableSizeArray 
		{
			get
			{
				return variable;
			}
		}
		public TransactionContentArray()
		{
			numberOfElements = 0; // means variable length array!
		}
		public TransactionContentArray(int numberOfElements)
		{
			this.numberOfElements = numberOfElements;
			variable = (numberOfElements == 0);
		}
		/// <summary>
		/// A variable array takes its count from the remaining bytes, e.g. 10 bytes of VU16 left
		/// gives 5 elements. That count is stored in numberOfElements until the next read or parse
		/// recomputes it. Reading stops early when the buffer ends, leaving later slots at their
		/// initial value.
		/// </summary>
		public override object ReadResponseData(byte[] data, ref int idx)
		{
			if (variable) 
			{
				this.numberOfElements = ((data.Length - idx)/sizeOfType) ;
			}

			DataArray res = new DataArray(vvoDataType, numberOfElements);
			for (int i=0; i<numberOfElements; i++)
			{
				if (idx >= data.Length) 
				{
					return res;
				}
				switch(vvoDataType) 
				{
					case Transaction.VVODataTypes.VCHAR:
						break;
					case Transaction.VVODataTypes.VS8:
						res.SetValue(i, (sbyte)data[idx++]);
						break;
					case Transaction.VVODataTypes.VU8:
						res.SetValue(i, data[idx++]);
						break;
					case Transaction.VVODataTypes.VFLT32:
						res.SetValue(i, CopyOperations.BusBytesToFloat(data, idx));
						idx += 4;
						break;
					case Transaction.VVODataTypes.VS32:
						res.SetValue(i, CopyOperations.BusBytesToLong(data,idx));
						idx += 4;
						break;
					case Transaction.VVODataTypes.VU32:
						res.SetValue(i, CopyOperations.BusBytesToULong(data, idx));
						idx += 4;
						break;
					case Transaction.VVODataTypes.VU16:
						res.SetValue(i, CopyOperations.BusBytesToUWord(data,idx));
						idx += 2;
						break;
					case Transaction.VVODataTypes.VS16:
						res.SetValue(i, CopyOperations.BusBytesToWord(data, idx));
						idx += 2;
						break;
				}
			}
			return res;
		}

		/// <summary>
		/// Appends numberOfElements values in order. Each DataArray slot must hold the exact type
		/// for vvoDataType, because GetValue unboxes with that type.
		/// </summary>
		public override byte[] AddRequestData(byte[] data, object requestDataObj)
		{
			if (!(requestDataObj is DataArray)) 
				throw new Exception("wrong data type in <" + parameterName + ">");

			DataArray requestData = requestDataObj as DataArray;
			for (int i=0; i<numberOfElements; i++)
			{
				switch(vvoDataType) 
				{
					case Transaction.VVODataTypes.VCHAR:
						break;
					case Transaction.VVODataTypes.VS8:
						data = ArrayFunctions.AddArray(data, CopyOperations.SByteToBusBytes((sbyte)requestData.GetValue(i)));
						break;
					case Transaction.VVODataTypes.VU8:
						data = ArrayFunctions.AddArray(data, (byte)requestData.GetValue(i));
						break;
					case Transaction.VVODataTypes.VFLT32:
						data = ArrayFunctions.AddArray(data, CopyOperations.FloatToBusBytes((float)requestData.GetValue(i)));
						break;
					case Transaction.VVODataTypes.VS32:
						data = ArrayFunctions.AddArray(data, CopyOperations.LongToBusBytes((int)requestData.GetValue(i)));
						break;
					case Transaction.VVODataTypes.VU32:
						data = ArrayFunctions.AddArray(data, CopyOperations.ULongToBusBytes((uint)requestData.GetValue(i)));
						break;
					case Transaction.VVODataTypes.VU16:
						data = ArrayFunctions.AddArray(data, CopyOperations.UWordToBusBytes((ushort)requestData.GetValue(i)));
						break;
					case Transaction.VVODataTypes.VS16:
						data = ArrayFunctions.AddArray(data, CopyOperations.WordToBusBytes((short)requestData.GetValue(i)));
						break;
				}
			}
			return data;
		}

		public override object ParseContent(string input)
		{		
			
			// Values are separated by ';', the format GetValueString writes, so FormattedData text
			// parses back. A variable array adopts the count, e.g. "1;2;3" gives 3 elements; a
			// fixed array must match its count exactly or it throws.
			string[] sInput = input.Split(new Char[]{';'});
			if (variable)
			{
				numberOfElements = sInput.Length;
				if (numberOfElements == 0) 
				{
					throw new Exception("Not enough input data in <" + ParameterName + ">");
				}
			}
			else
			{
				if (numberOfElements > sInput.Length)
				{
					throw new Exception("Not enough input data in <" + ParameterName + ">");
				}
				if (numberOfElements < sInput.Length)
				{
					throw new Exception("Too many input data in <" + ParameterName + ">");				
				}
			}
			DataArray res = new DataArray(vvoDataType, numberOfElements);
			for (int i=0; i< numberOfElements; i++)
			{
				try
				{
					switch(vvoDataType) 
					{
						case Transaction.VVODataTypes.VS8:
							res.SetValue(i, SByte.Parse(sInput[i]));
							break;
						case Transaction.VVODataTypes.VU8:
						// VCHAR entries are parsed as byte numbers, not as characters.
						case Transaction.VVODataTypes.VCHAR:
							res.SetValue(i, Byte.Parse(sInput[i]));
							break;
						case Transaction.VVODataTypes.VFLT32:
							string s = System.Windows.Forms.Application.CurrentCulture.NumberFormat.NumberDecimalSeparator;
							string r = sInput[i];
							r = r.Replace(".", s);
							r = r.Replace(",", s);
							res.SetValue(i, Single.Parse(r));
							break;
						case Transaction.VVODataTypes.VS32:
							res.SetValue(i, Int32.Parse(sInput[i]));
							break;
						case Transaction.VVODataTypes.VU32:
							res.SetValue(i, UInt32.Parse(sInput[i]));
							break;
						case Transaction.VVODataTypes.VU16:
							res.SetValue(i, UInt16.Parse(sInput[i]));
							break;
						case Transaction.VVODataTypes.VS16:
							res.SetValue(i, Int16.Parse(sInput[i]));
							break;
					}
				}
				catch
				{
					// The index in the message counts from 1.
					throw new Exception("Invalid value in <" + parameterName + "[" + (i + 1) + "]>");
				}
			}

			Data = res;
			return res;
		}

		public string FormatContent(object data)
		{
			if (!(data is DataArray)) 
				throw new Exception("wrong data type in <" + parameterName + ">");

			// Joins the values with ';', matching what ParseContent splits on.
			return (data as DataArray).GetValueString();
		}

		public override string FormattedData 
		{
			get
			{
				string s = "";
				if (Data == null) 
				{
					s = "";
				}
				else
				{
					s = FormatContent(Data);
				}
				return s;
			}
		}
	}

	/// <summary>
	/// Fixed-length character field; Length is the byte count on the wire and drives SizeOfType,
	/// ReadResponseData, AddRequestData and the ParseContent length check.
	/// </summary>
	[Serializable]
	public class TransactionContentString: TransactionContent
	{
		private int length;
		public TransactionContentString()
		{
			// Default used by XmlSerializer; a deserialized Length attribute overwrites it.
			length = 16;
		}
		public TransactionContentString(int length)
		{
			this.length = length;
		}

		[XmlAttribute]
		public int Length 
		{
			get
			{
				return length;
			}
			set
			{
				length = value;
			}
		}
	}

	/// <summary>
	/// Numeric value with named items; IsBitEnum switches the display to the names of the set bits.
	/// </summary>
	[Serializable]
	public class TransactionContentEnum: TransactionContent
	{
		[XmlArrayItem(typeof(TransactionContentEnumItem))]
		public TransactionContentEnumItem[] Items;
		public bool IsBitEnum;

		public TransactionContentEnum()
		{
			this.Items = new TransactionContentEnumItem[]{};
		}

		public override string FormattedData // string is enough
		{
			get
			{
				string res = "";
				if (Data == null) 
				{
					res = "";
					return res;
				}
				string s = this.Data.ToString();
				// Lists every item that shares any bit with the value, and appends "..." when the
				// union of the listed item values differs from the value. With items A=1 and B=4,
				// 5 gives "5 (A | B)", 7 gives "7 (A | B | ...)", and 0 gives "0 (0x00)" for an
				// 8-bit type. Data must read as an unsigned integer or UInt32.Parse throws.
				if (IsBitEnum)
				{
					res = s;
					uint value = UInt32.Parse(s);
					uint val = 0;
					string ss = "(";
					foreach (TransactionContentEnumItem item in Items)
					{
						if ((item.Value & value) != 0)
						{
							if (ss != "(")
							{
								ss += " | ";
							}
							ss += item.Name;
							val |= (uint)item.Value;
						}
					}
					if (val != value)
					{
						if (ss != "(")
						{
							ss += " | ";
						}
						ss += "...";
					}
					ss += ")";
					if (ss != "()")
					{
						res += " " + ss;
					}
					else
					{
						switch(DataType)
						{
							case Transaction.VVODataTypes.VS8:
							case Transaction.VVODataTypes.VU8:
								res += " (0x00)";
								break;
							case Transaction.VVODataTypes.VS16:
							case Transaction.VVODataTypes.VU16:
								res += " (0x0000)";
								break;
							case Transaction.VVODataTypes.VS32:
							case Transaction.VVODataTypes.VU32:
								res += " (0x00000000)";
								break;
						}
					}
				}
				else
				{
					// Plain enum: the text becomes "value (name)" of the first item whose value
					// prints the same, otherwise the raw number is kept.
					res = s;
					foreach (TransactionContentEnumItem item in Items)
					{
						if (item.Value.ToString() == s)
						{
							res = item.ToString();
							break;
						}				
					}				
				}
				return res;
			}
		}
	}

	[Serializable]
	public class TransactionContentEnumItem
	{
		private long value;
		private string name;

		public TransactionContentEnumItem()
		{
			value=0;
			name=string.Empty;
		}

		public TransactionContentEnumItem(long val, string name)
		{
			this.value = val;
			this.name = name;
		}

		[XmlAttribute]
		public long Value 
		{
			get
			{
				return value;
			}
			set
			{
				this.value = value;
			}
		}

		[XmlAttribute]
		public string Name 
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		/// <summary>
		/// This "value (name)" form is what the enum displays, and the integer branch of
		/// ParseContent reads it back by dropping the part after the space.
		/// </summary>
		public override string ToString()
		{
			return value.ToString() + " (" + name + ")";
		}
	}

	/// <summary>
	/// Holds the values of one array as boxed objects, tagged with the wire type that GetValue uses
	/// to unbox them.
	/// </summary>
	[Serializable]
	public class DataArray
	{
		private Transaction.VVODataTypes vvoDataType;
		private object[] data;

		public int Count 
		{
			get
			{
				return data.Length;
			}
		}

		public DataArray(Transaction.VVODataTypes vvoDataType, int length)
		{
			this.vvoDataType = vvoDataType;
			data = new object[length];
			object initialValue;
			// Slots start as boxed 0.0f for VFLT32 and as boxed long 0 for every other type.
			if (vvoDataType == Transaction.VVODataTypes.VFLT32)
				initialValue = 0.0f;
			else
				initialValue = (long)0;

			for (int i=0; i<length; i++)
			{
				data[i] = initialValue;
			}
		}

		/// <summary>
		/// Unboxes to the exact type for vvoDataType (sbyte, byte, float, int, uint, ushort or
		/// short). A slot holding any other boxed type throws InvalidCastException, and BYTEARRAY
		/// returns null.
		/// </summary>
		public object GetValue(int index)
		{
			object res = null;
			switch(vvoDataType) 
			{
				case Transaction.VVODataTypes.VS8:
					res = (sbyte)(data[index]);
					break;
				case Transaction.VVODataTypes.VU8:
				case Transaction.VVODataTypes.VCHAR:
					res = (byte)(data[index]);
					break;
				case Transaction.VVODataTypes.VFLT32:
					res = (float)(data[index]);
					break;
				case Transaction.VVODataTypes.VS32:
					res = (int)(data[index]);
					break;
				case Transaction.VVODataTypes.VU32:
					res = (uint)(data[index]);
					break;
				case Transaction.VVODataTypes.VU16:
					res = (ushort)(data[index]);
					break;
				case Transaction.VVODataTypes.VS16:
					res = (short)(data[index]);
					break;
			}
			return res;
		}

		/// <summary>
		/// Typed overloads keep the boxed type equal to the argument type, which the unboxing in
		/// GetValue depends on.
		/// </summary>
		public void SetValue(int index, sbyte v)
		{
			this.data[index] = v;
		}
	
		public void SetValue(int index, byte v)
		{
			this.data[index] = v;
		}

		public void SetValue(int index, float v)
		{
			this.data[index] = v;
		}

		public void SetValue(int index, int v)
		{
			this.data[index] = v;
		}

		public void SetValue(int index, uint v)
		{
			this.data[index] = v;
		}

		public void SetValue(int index, short v)
		{
			this.data[index] = v;
		}

		public void SetValue(int index, ushort v)
		{
			this.data[index] = v;
		}

		/// <summary>
		/// Joins values with ';', e.g. "1;2;3"; an empty array gives an empty string.
		/// </summary>
		public string GetValueString()
		{
			string res = string.Empty; 
			for (int i=0; i<data.Length; i++)
			{
				if (i > 0)
				{
					res += ";";
				}
				res +=  data[i].ToString();
			}
			return res;
		}
	}

	/// <summary>
	/// Both overloads return a new array and leave their inputs unchanged, so each append copies
	/// the whole buffer.
	/// </summary>
	public class ArrayFunctions 
	{
		public static byte[] AddArray(byte[] a, byte[] b)
		{
			byte[] result = new byte[a.Length + b.Length];
			a.CopyTo(result, 0);
			b.CopyTo(result, a.Length);
			return result;
		}		

		public static byte[] AddArray(byte[] a, byte b)
		{
			byte[] result = new byte[a.Length + 1];
			a.CopyTo(result, 0);
			result[a.Length] = b;
			return result;
		}
		
	}

}
