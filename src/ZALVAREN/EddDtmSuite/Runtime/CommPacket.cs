using System;
using System.Collections;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{

	/// <summary>
	/// Wrapper class around the Communication libary VVOCOM.DLL 
	/// </summary>
	
	public class CommPacket
	{
		private VvoCommWrapper.CommObjWrapper comm;
        private int parameterCnt;
        private ArrayList vvo3StructList = null;

        /// <summary>VVO parameter numbers of the date/time record (index "0,n,1,0"), its status and the frozen measured-value record.</summary>
        public const int StructDataYear = 68;
        public const int StructDataStatus = 69;
        public const int StructDataNewMstStatus = 172;

        /// <summary>VVO parameter numbers read in the cyclic values of the mobile devices.</summary>
        public static class vvo
        {
            public const int StatusInformation = 8;
            public const int SystemTimeFormat = 34;
            public const int ParameterStatus = 42;
            public const int MeasuredValue = 48;
            public const int PMobile2EvaModifierStatus = 72;
            public const int SimCardIccid = 151;
            // numbers not in the code: next free after the highest VVO parameter used (260; 261..266 in DtmConstants)
            public const int IpAddress = 267;
            public const int ParamModifStorageStatus = 268;
            public const int NetConnectionType = 269;
        }

		public CommPacket(VvoCommWrapper.CommObjWrapper comm)
		{
			this.comm = comm;
            this.parameterCnt = 0;
		}

        /// <summary>
        /// Add a parameter to the upload request of the current command packet
        /// </summary>
        /// <param name="key">Key value for identification</param>
        /// <param name="parameterNr">Parameter number in the device</param>
        /// <param name="escape">if true, this parameter is framed with DLE STX and DLE ETX</param>
        /// <param name="index">Value for the indexfields. The indexfields exists of 1 up to 7 index fields.</param>
        public void AddParameter(int key, int parameterNr, bool escape, int[] index)
        {
            // Unused index slots stay at -1. Only the first seven entries of index are copied and
            // any extra ones are dropped. Each value is cast to short, so values outside the Int16
            // range wrap.
            short[] arrIndex = new Int16[7] { -1, -1, -1, -1, -1, -1, -1 };
            for (int i = 0; i < index.Length && i < arrIndex.Length; i++) arrIndex[i] = (short)index[i];
            comm.AddParameter((short)(key + 1), (short)parameterNr, escape, arrIndex[0], arrIndex[1], arrIndex[2], arrIndex[3], arrIndex[4], arrIndex[5], arrIndex[6]);
            // This counter only ever increases in this class. Nothing shown resets it after
            // SendAsync, so ParameterCount covers every parameter added since this packet was
            // created.
            parameterCnt++;
        }

        /// <summary>
        /// Send asynchron.
        /// </summary>
        public void SendAsync()
        {
            comm.SendAsync();
        }

        /// <summary>
        /// Polling for uploading parameters.
        /// </summary>
        /// <returns>Upload OK (true/false).</returns>
        public bool PollAsync()
        {
            // With no parameters added, polling reports completion at once and the comm object is
            // not asked.
            if (parameterCnt == 0) return true;
            try
            {
                // A call that throws is logged and treated as finished (true), so a polling loop
                // never hangs on a failing comm object. The caller must check the status getters
                // to see whether it failed.
                return comm.PollAsync();
            }
            catch (Exception e)
            {
                Debug.WriteLine("CommWrapper PollAsync Error:", e.Message);
                return true;
            }
        }

        /// <summary>
        /// Read Comm-Object Status.
        /// </summary>
        /// <returns>Status (s. Table 2 in Documentation)</returns>
        public int GetCommStatus()
        {
            return comm.GetCommStatus();
        }

        /// <summary>
        /// Ask for PARAMETER-Status (Device returned OK or Error)
        /// </summary>
        /// <param name="idx">Key value for identification.</param>
        /// <returns>Status (s. Table 3 in Documentation)</returns>
        public int GetParameterStatus(int idx)
        {
            return comm.GetParameterStatus((short)(idx + 1));
        }

        /// <summary>
        /// Ask for PARAMETER as string
        /// </summary>
        /// <param name="idx">Key value for identification.</param>
        /// <returns>Parameter; if the parameter is invalid, an empty string is returned.</returns>
        public string GetDataString(int idx)
        {
            return comm.GetData((short)(idx + 1));
        }

        /// <summary>
        /// Ask for a PARAMETER struct item as string.
        /// </summary>
        /// <param name="idx">Key to identify the parameter.</param>
        /// <param name="itemNo">Number of the item in the parameter struct (starting at 0).</param>
        public string GetStructDataString(int idx, int itemNo)
        {
            return comm.GetStructData((short)(idx + 1), (short)(itemNo + 1));
        }

        /// <summary>
        /// Ask for PARAMETER as int
        /// </summary>
        /// <param name="idx">Key value for identification.</param>
        /// <returns>Parameter</returns>
        public int GetDataInt(int idx)
        {
            try
            {
                // A missing or non-numeric value makes Int32.Parse throw, and 0 is returned in
                // that case. Debug.Assert(true, ...) never fires, so the conversion failure is
                // only visible as the 0 result.
                return Int32.Parse(comm.GetData((short)(idx + 1)));
            }
            catch (Exception e)
            {
                Debug.Assert(true, "Incorrect upload type conversion:" + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Ask for PARAMETER as float
        /// </summary>
        /// <param name="idx">Key value for identification.</param>
        /// <returns>Parameter</returns>
        public double GetDataFloat(int idx)
        {
            try
            {
                // Double.Parse uses the current culture, so the decimal separator the component
                // returns must match it. On failure this returns 0, the same as GetDataInt.
                return Double.Parse(comm.GetData((short)(idx + 1)));
            }
            catch (Exception e)
            {
                Debug.Assert(true, "Incorrect upload type conversion:" + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Ask for PARAMETER as byte array
        /// </summary>
        /// <param name="idx">Key value for identification.</param>
        /// <returns>Byte array</returns>	
        public byte[] GetDataArray(int idx)
        {
            Array ret = comm.GetDataArray((short)(idx + 1));
            if (ret != null)
            {
                byte[] retBytes = new byte[ret.Length];
                // Each element is unboxed with a direct (byte) cast, so the array from the
                // component must hold byte elements. Any other element type throws
                // InvalidCastException.
                for (int j = 0; j < ret.Length; j++) retBytes[j] = (byte)ret.GetValue(j);
                return retBytes;
            }
            else return null;
        }

        /// <summary>
        /// Request for the error description of a PARAMETER
        /// </summary>
        /// <returns>Error description of a PARAMETER</returns>
        public string GetErrorText()
        {
            return comm.GetErrDescriptor();
        }

        /// <summary>
        /// Set a PARAMETER as string.
        /// </summary>
        /// <param name="idx">Key value for identification.</param>
        /// <param name="data">Parameter</param>
        public void SetData(int idx, string data)
        {
            comm.SetData(data, (short)(idx + 1));
        }

        /// <summary>
        /// Set a PARAMETER as string.
        /// </summary>
        /// <param name="idx">Key value for identification.</param>
        /// <param name="data">Parameter</param>
        public void SetData(int idx, object data)
        {
            // The object is sent through ToString(), so a null data throws here. The text form of
            // a float follows the current culture.
            comm.SetData(data.ToString(), (short)(idx + 1));
        }

        /// <summary>
        /// Set the parameter of a item in a struct parameter as string.
        /// </summary>
        /// <param name="idx">Key for identification of the parameter.</param>
        /// <param name="itemNo">Number of the item in the parameter struct (starting at 0).</param>
        /// <param name="data">Parameter data.</param>
        public void SetStructData(int idx, int itemNo, string data)
        {
            comm.SetStructData(data, (short)(idx + 1), (short)(itemNo + 1));
        }


        /// <summary>
        /// Sets a PARAMETER as byte array
        /// </summary>
        /// <param name="idx">Key value for identification.</param>
        /// <param name="data">Parameter</param>
        public void SetDataArray(int idx, byte[] data)
        {
            Array arrData = data;
            comm.SetDataArray(ref arrData, (short)(idx + 1));


        }
        
        /// <summary>
        /// Sets a PARAMETER as byte array
        /// </summary>
        /// <param name="idx">Key value for identification.</param>
        /// <param name="data">Parameter</param>
        public void SetDataAsByteArray(int idx, byte[] data)
        {
            Array arrData = data;
            comm.SetDataAsByteArray(ref arrData, (short)(idx + 1));
        }

        /// <summary>
        /// Release the Comm-Object
        /// </summary>
        public void Release()
        {
            
            if (comm != null) 
            {
                // The transfer is cancelled before the reference is dropped. After Release, every
                // other member dereferences a null comm and throws, so this packet cannot be
                // reused.
                comm.Cancel();
                comm = null;
            }
        }

        /// <summary>
        /// Get the progress of the transmissions since last call of SendAsync / PollAsync
        /// Example: if 3 params being loaded and the first one has completed, then GetProgress will return 1/3 or 33%
        /// </summary>
        /// <returns>Upload progress in percent</returns>
        public double GetProgress()
        {
            try
            {
                return comm.GetProgress(); 
            }
            catch (Exception e)
            {
                Debug.Write("CommPacket GetProgress: " + e.Message);
                // On failure the progress reads as 0 rather than throwing.
                return 0;
            }
            
        }

        /// <summary>
        /// Sets the Number of retries due a communication failure
        /// (default value = 0, this means there are no retries)
        /// </summary>
        /// <param name="retryLimit">Retry Limit must be between 0-254, a higher valuefor retryLimit will be rounded down to 254.</param>
        public void SetRetryLimit(int retryLimit)
        {
            // The int is cast to short, so values above 32767 wrap to negative numbers before the
            // component applies its own limit.
            comm.SetRetryLimit((short)retryLimit);
        }

        /// <summary>
        /// Sets the timeout for the device response in ms
        /// </summary>
        /// <param name="responseTimeout">Response timeout in ms</param>
        public void SetResponseTimeout(int responseTimeout)
        {
            // The cast to short limits usable timeouts to 32767 ms. Larger values wrap to negative
            // numbers.
            comm.SetResponseTimeout((short)responseTimeout);
        }

        /// <summary>
        /// Haendisch sehr oft eingabe und keine Vorgabe im BaseDevice seitens DDD bekannt.
        /// Falls im gleichen Telegramm mehrere 1_Value Parameter verwendet werden, innerhalb der Liste
        /// nur den ersten Param laden
        /// </summary>
        public void SetOneParamPerTel(bool bOneParamPerTel)
        {
            // Each key is passed to the comm object as key + 1, so callers use zero-based keys and
            // the component sees one-based keys. Every getter and setter below applies the same
            // shift, so a key added here must be read back with the same unshifted value.
            comm.SetOneParamPerTel(bOneParamPerTel);
        }

        /// <summary>
        /// Sets the sub address
        /// </summary>
        /// <param name="addr">Sub address</param>
        public void SetSubAddr(string addr)
        {
            comm.SetSubAddr(addr);
        }


        /// <summary>
        /// Returns the number of added parameters since the last SendAsync()
        /// </summary>
        public int ParameterCount
        {
            get { return parameterCnt; }
        }


        #region Add Parameter G3

        /// <summary>
        /// Add a parameter to the upload request of the current command packet
        /// </summary>
        /// <param name="key">Key value for identification</param>
        /// <param name="indexNr">Parameter/Index number in the device</param>
        public void AddParameterG3(int key, int indexNr)
        {
            short[] arrIndex = new Int16[7] { -1, -1, -1, -1, -1, -1, -1 };
            // The index number is split into a high byte (slot 0) and a low byte (slot 1). For
            // example, 1000 gives slot 0 = 3 and slot 1 = 232. Index numbers of 65536 and above
            // give a high part over 255.
            arrIndex[1] = (short)(indexNr % 256);
            arrIndex[0] = (short)(indexNr / 256);
            // Parameter number 252 marks the request as a G3 index access. The escape framing is
            // always off here.
            comm.AddParameter((short)(key + 1), 252, false, arrIndex[0], arrIndex[1], arrIndex[2], arrIndex[3], arrIndex[4], arrIndex[5], arrIndex[6]);
            parameterCnt++;
        }
        /// <summary>
        /// Add a parameter to the upload request of the current command packet
        /// </summary>
        /// <param name="key">Key value for identification</param>
        /// <param name="indexNr">Parameter/Index number in the device</param>
        /// <param name="subIndexNr">Sub index number in the device</param>
        public void AddParameterG3(int key, int indexNr, byte subIndexNr)
        {
            short[] arrIndex = new Int16[7] { -1, -1, -1, -1, -1, -1, -1 };
            arrIndex[1] = (short)(indexNr % 256);
            arrIndex[0] = (short)(indexNr / 256);
            // A sub index of 0 leaves slot 2 at -1, so 0 means "no sub index" and cannot be sent
            // as a literal value.
            if (subIndexNr > 0) arrIndex[2] = subIndexNr;
            comm.AddParameter((short)(key + 1), 252, false, arrIndex[0], arrIndex[1], arrIndex[2], arrIndex[3], arrIndex[4], arrIndex[5], arrIndex[6]);
            parameterCnt++;
        }

		/// <summary>
		/// Add a struct parameter for a telegram transaction of the current command packet
		/// </summary>
		/// <param name="key">Key value for identification</param>
		/// <param name="indexNr">Parameter/Index number in the device</param>
		/// <param name="traList">Transaction list to get the parameter structure</param>
		/// <param name="version">Transaction version</param>
		/// <param name="data">Parameter list</param>
		public void AddParameterG3(int key, int indexNr, Transactions traList, int version, params object[] data)
		{
			short[] arrIndex = new Int16[7] { -1, -1, -1, -1, -1, -1, -1 };
			arrIndex[1] = (short)(indexNr % 256);
			arrIndex[0] = (short)(indexNr / 256);
			comm.AddParameter((short)(key + 1), 252, false, arrIndex[0], arrIndex[1], arrIndex[2], arrIndex[3], arrIndex[4], arrIndex[5], arrIndex[6]);
			parameterCnt++;
			// The struct list is only created by the G3 struct overloads. ReadDataStructG3 needs
			// at least one of these calls first.
			if(vvo3StructList == null) vvo3StructList = new ArrayList();
			Vvo3Struct vvo3Struct = new Vvo3Struct(indexNr, traList, version, data);
			vvo3Struct.Key = key;
			vvo3StructList.Add(vvo3Struct);
			VvoStructElement[] structElement = vvo3Struct.Element;
			// The element values are encoded straight away and stored as this key's download data.
			// This happens after AddParameter, so the comm object already knows the key.
			SetDataStructG3(key, ref structElement);
		}

		/// <summary>
		/// Add a struct parameter for a telegram transaction of the current command packet
		/// </summary>
		/// <param name="key">Key value for identification</param>
		/// <param name="transactionName">Name of the transaction</param>
		/// <param name="traList">Transaction list to get the parameter structure</param>
		/// <param name="version">Transaction version</param>
		/// <param name="data">ArrayList for input and output parameters</param>
		public void AddParameterG3(int key, string transactionName, Transactions traList, int version, params object[] data)
		{
			short[] arrIndex = new Int16[7] {-1,-1,-1,-1,-1,-1,-1};
			VvoG3Transaction traG3 = traList.Items.GetItemByName(transactionName) as VvoG3Transaction;
			Debug.Assert(traG3 != null, "CommPacket.AddParameterG3: Transaction not found", transactionName);
			// An unknown transaction name only asserts in debug builds. In release builds nothing
			// is added and parameterCnt is left unchanged.
			if(traG3 == null) return;
			int indexNr = traG3.Index;
			arrIndex[1] = (short)(indexNr % 256);
			arrIndex[0] = (short)(indexNr / 256);
			comm.AddParameter((short)(key+1), 252, false, arrIndex[0], arrIndex[1], arrIndex[2], arrIndex[3], arrIndex[4], arrIndex[5], arrIndex[6]);
			parameterCnt++; 
			if(vvo3StructList == null) vvo3StructList = new ArrayList();
			Vvo3Struct vvo3Struct = new Vvo3Struct(indexNr, traList, version, data);
			vvo3Struct.Key = key;
			vvo3StructList.Add(vvo3Struct);
			VvoStructElement[] structElement = vvo3Struct.Element;
			SetDataStructG3(key, ref structElement);
		}

		/// <summary>
		/// Request for the result value of struct upload
		/// </summary>
		/// <param name="idx">Key value for identification</param>
		/// <returns>Requested value</returns>
		public VvoStructElement[] ReadDataStructG3(int idx)
		{
			Vvo3Struct vvo3Struct = null;
			// The search is linear, and the first struct with a matching key wins, so duplicate
			// keys shadow later entries. A null list throws here.
			for(int i=0;i<vvo3StructList.Count;i++)
			{
				vvo3Struct = vvo3StructList[i] as Vvo3Struct;
				if(vvo3Struct.Key == idx)
				{
					break;
				}
				vvo3Struct = null;
			}
			Debug.Assert(vvo3Struct != null, "CommPacket: Undefined item " + idx.ToString() );
			// If no key matched, vvo3Struct is null at this point and this line throws
			// NullReferenceException. Elements are decoded in place into the stored struct, so its
			// Data values are overwritten.
			VvoStructElement[] sElement = vvo3Struct.Element;
			GetDataStructG3(idx, ref sElement);
			return sElement;
		}

		/// <summary>
		/// Request for the result value of struct upload
		/// </summary>
		/// <param name="idx">Key value for identification</param>
		/// <param name="tra">Transaction to get the parameter structure</param>
		/// <returns>Requested value</returns>
        public VvoStructElement[] GetDataStructG3ForTransaction(int idx, VvoG3Transaction tra)
        {
            return GetDataStructG3ForTransaction(idx, tra, 0);
        }

        /// <summary>
        /// Request for the result value of struct upload
        /// </summary>
        /// <param name="idx">Key value for identification</param>
        /// <param name="tra">Transaction to get the parameter structure</param>
        /// <param name="version">Transaction version</param>
        /// <returns>Requested value</returns>
        public VvoStructElement[] GetDataStructG3ForTransaction(int idx, VvoG3Transaction tra, int version)
        {
            return GetDataStructG3ForTransaction(idx, tra, version, 0);
        }
	    /// <summary>
        /// Request for the result value of struct upload
        /// </summary>
        /// <param name="idx">Identifier</param>
        /// <param name="tra">Transaction to get the parameter structure</param>
        /// <param name="version">Transaction version</param>
        /// <param name="subindex">Sub index of the requested item (0 = all items)</param>
        /// <param name="crPossible"> true, if control characters are to use instead od blanks </param> 
        /// <returns>Requested value</returns>
        
        public VvoStructElement[] GetDataStructG3ForTransaction(int idx, VvoG3Transaction tra, int version, int subindex, bool crPossible = false)
        {
            // get the transaction and prepare the input list
            ArrayList reqOrRspParams = new ArrayList();
            for (int vvoIdx = 0; vvoIdx < tra.Content.Length; vvoIdx++)
            {
                TransactionContent transactionPart = tra.Content[vvoIdx];
                // A version of 0 takes every content entry. Otherwise only entries whose Version
                // is at or below the requested version are taken.
                if (version == 0 || version >= transactionPart.Version)
                {
                    // A subindex is one-based against the full content list, not the
                    // version-filtered one. 0 selects every entry.
                    if (subindex == 0 || subindex == vvoIdx + 1)
                    {
                        reqOrRspParams.Add(new VvoStructElement(transactionPart.ParameterName, transactionPart.DataType.ToString(), null, transactionPart.ArrayLength));
                    }
                }
            }
            VvoStructElement[] data = new VvoStructElement[reqOrRspParams.Count];
            reqOrRspParams.CopyTo(data);

            // copy the response
            if (GetDataStructG3(idx, ref data, crPossible)) return data;

            return null;
        }

		/// <summary>
		/// Set the parameter of a item in a struct parameter as a structure
		/// </summary>
		/// <param name="idx">Key value for identification of the parameter</param>
		/// <param name="data">Parameter data.</param>
		public void SetDataStructG3(int idx, ref VvoStructElement[] data)
		{
			System.Collections.Generic.List<byte> blist = new System.Collections.Generic.List<byte>();
			long lElement = 0;
			float fElement = 0;
			byte bElement = 0;
			for(int i=0;i<data.Length;i++)
			{
				// Null entries are skipped and add no bytes, so later fields move forward in the
				// stream.
				if(data[i] == null) continue;
				switch(data[i].Typ)
				{
					case "BYTE":
						try
						{
							// A signed value is parsed and mapped to its byte form. If parsing
							// fails, the previously encoded byte is added again (0 if there was
							// none), so the field keeps its width.
							bElement = ByteArray.SByteToByte(SByte.Parse(data[i].Data.ToString()));
							blist.Add(bElement);
						}
						catch 
						{
							blist.Add(bElement);
                            // A null Data here throws from ToString inside the catch, and that
                            // exception is not handled.
                            Debug.WriteLine(string.Format("ungültiger Download-Wert: '{0}:{1}' = {2}", data[i].Name, i.ToString(), data[i].Data.ToString()), "CommWrapper:SetDataStructG3");
						}
						break;
					case "UBYTE":
						try
						{
							bElement = Byte.Parse(data[i].Data.ToString());
							blist.Add(bElement);
						}
						catch 
						{
							blist.Add(bElement);
                            Debug.WriteLine(string.Format("ungültiger Download-Wert: '{0}:{1}' = {2}", data[i].Name, i.ToString(), data[i].Data.ToString()), "CommWrapper:SetDataStructG3");
						}
						break;
					case "WORD":
						try
						{
							// Values are parsed as Int64 and handed to the VVO3 encoder, which
							// decides how out-of-range values are reduced to two bytes. On
							// failure, two zero bytes keep the layout aligned.
							lElement = Int64.Parse(data[i].Data.ToString());
							ByteArray.Int16ToBytesVVO3(lElement, blist);
						}
						catch 
						{
							blist.Add(0);
							blist.Add(0);
                            Debug.WriteLine(string.Format("ungültiger Download-Wert: '{0}:{1}' = {2}", data[i].Name, i.ToString(), data[i].Data.ToString()), "CommWrapper:SetDataStructG3");
						}
						break;
					case "UWORD":
						try
						{
							lElement = Int64.Parse(data[i].Data.ToString());
							ByteArray.Int16ToBytesVVO3(lElement, blist);
						}
						catch 
						{
							blist.Add(0);
							blist.Add(0);
                            Debug.WriteLine(string.Format("ungültiger Download-Wert: '{0}:{1}' = {2}", data[i].Name, i.ToString(), data[i].Data.ToString()), "CommWrapper:SetDataStructG3");
						}
						break;
					case "LONG":
						try
						{
							// On failure, four zero bytes are written so that later fields stay at
							// their expected offsets.
							lElement = Int64.Parse(data[i].Data.ToString());
							ByteArray.Int32ToBytesVVO3(lElement, blist);
						}
						catch 
						{
							blist.Add(0);
							blist.Add(0);
							blist.Add(0);
							blist.Add(0);
                            Debug.WriteLine(string.Format("ungültiger Download-Wert: '{0}:{1}' = {2}", data[i].Name, i.ToString(), data[i].Data.ToString()), "CommWrapper:SetDataStructG3");
						}
						break;
					case "ULONG":
						try
						{
							lElement = Int64.Parse(data[i].Data.ToString());
							ByteArray.Int32ToBytesVVO3(lElement, blist);
						}
						catch 
						{
							blist.Add(0);
							blist.Add(0);
							blist.Add(0);
							blist.Add(0);
                            Debug.WriteLine(string.Format("ungültiger Download-Wert: '{0}:{1}' = {2}", data[i].Name, i.ToString(), data[i].Data.ToString()), "CommWrapper:SetDataStructG3");
						}
						break;
					case "FLOAT":
						try
						{
							// Single.Parse is culture-sensitive, and a failed parse writes 4 zero
							// bytes.
							fElement = Single.Parse(data[i].Data.ToString());
							ByteArray.FloatToBytesVVO3(fElement, blist);
						}
						catch 
						{
							blist.Add(0);
							blist.Add(0);
							blist.Add(0);
							blist.Add(0);
                            Debug.WriteLine(string.Format("ungültiger Download-Wert: '{0}:{1}' = {2}", data[i].Name, i.ToString(), data[i].Data.ToString()), "CommWrapper:SetDataStructG3");
						}
						break;
					case "ASCII":
						 // Text is cut or zero-padded to exactly ArrayLen bytes. For example, "AB"
						 // with ArrayLen 4 gives 'A', 'B', 0, 0. Each char is cast to byte, so any
						 // char above 0xFF loses its high bits. An ArrayLen of 0 writes nothing.
						 char[] txt = ((string)data[i].Data).ToCharArray();
                         for (int si = 0; si < data[i].ArrayLen; si++)
						 {
						     if (si < txt.Length) blist.Add((byte)txt[si]);
						     else blist.Add(0);
						 }
						 break;
					case "BYTEARRAY":
						// this is just for the sake of completeness
						// we never thought that parameter struct is used to communicate a byte array
						// use SetDataArray instead!!!
						byte[] b = data[i].Data as byte[];
						// The bytes are written with no length prefix. A null or non-byte[] Data
						// throws here.
						for(int si=0;si<b.Length;si++)
						{
							blist.Add(b[si]);
						}
						break;
				}			
			}
			Array output = blist.ToArray();
			comm.SetDataArray(ref output, (short)(idx+1));
		}



		/// <summary>
		/// Ask for PARAMETER as byte array
		/// </summary>
		/// <param name="idx">Key value for identification.</param>
		public bool GetDataStructG3(int idx, ref VvoStructElement[] data, bool crPossible = false)
		{
			// The response is fetched before the argument checks. An empty data array reports
			// success even when the component has nothing for the key.
			Array ret = comm.GetDataArray((short)(idx + 1));
			if(data == null) return false;
            if (data.Length == 0) return true;
			if(ret != null)
			{
				byte[] retBytes = new byte[ret.Length];
				for(int j=0;j<ret.Length;j++) retBytes[j] = (byte)ret.GetValue(j);

				int inStreamIdx = 0;
				for(int itemIdx=0; itemIdx<data.Length; itemIdx++)
				{
					if(data[itemIdx] == null) continue;
					// Running past the end is only logged. The byte cases then fall back to 0, but
					// the multi-byte cases call the decoders with an offset past the end, and how
					// that behaves is up to ByteArray.
					if(inStreamIdx >= retBytes.Length) Debug.WriteLine("Antwort enthält zu wenige Daten", "Parameter:" + data[itemIdx].Name + " ->Bytes="+retBytes.ToString() );
					switch(data[itemIdx].Typ)
					{
						case "BYTE":
							if(inStreamIdx < retBytes.Length) data[itemIdx].Data = ByteArray.ByteToSByte(retBytes[inStreamIdx++]);
							else 
							{
								data[itemIdx].Data = 0;
							}
							break;
						case "UBYTE":
							if(inStreamIdx < retBytes.Length) data[itemIdx].Data = retBytes[inStreamIdx++];
							else 
							{
								data[itemIdx].Data = 0;
							}
							break;
						case "WORD":
							// The offset always advances by the field width, even when the stream
							// was too short.
							data[itemIdx].Data = ByteArray.BytesToLongVVO3(retBytes, inStreamIdx, 2, true);
							inStreamIdx += 2;
							break;
						case "UWORD":
							data[itemIdx].Data = ByteArray.BytesToLongVVO3(retBytes, inStreamIdx, 2, false);
							inStreamIdx += 2;
							break;
						case "LONG":
							data[itemIdx].Data = ByteArray.BytesToLongVVO3(retBytes, inStreamIdx, 4, true);
							inStreamIdx += 4;
							break;
						case "ULONG":
							data[itemIdx].Data = ByteArray.BytesToLongVVO3(retBytes, inStreamIdx, 4, false);
							inStreamIdx += 4;
							break;
						case "FLOAT":
							data[itemIdx].Data = ByteArray.BytesToFloatVVO3(retBytes, inStreamIdx);
							inStreamIdx += 4;
							break;
						case "ASCII":
							string val = string.Empty;
							byte[] bytes;
							// With ArrayLen 0, the text takes every remaining byte, so such a
							// field only works as the last one. A fixed ArrayLen longer than what
							// remains throws IndexOutOfRangeException.
							if (data[itemIdx].ArrayLen > 0) bytes = new Byte[data[itemIdx].ArrayLen];
                            else bytes = new Byte[retBytes.Length - inStreamIdx];
						    for(int j=0;j<bytes.Length;j++)
						    {
							  bytes[j] =  retBytes[inStreamIdx++];
						    }
						    for(int j=0;j<bytes.Length;j++)
						    {
							    // The first NUL ends the string. The bytes after it were still
							    // consumed by the copy above, so the offset stays correct.
							    if(bytes[j] == 0) break;
                                if ((bytes[j] > 0) && (bytes[j] < 0x20))
							    {
                                    // Control characters become blanks. When crPossible is set, LF
                                    // (0x0A) and CR (0x0D) are kept.
                                    if ((crPossible && (bytes[j] != 0xa) && (bytes[j] != 0xd)) || (!(crPossible))) bytes[j] = (byte)' ';
							    }
							    val += (char)bytes[j];
						    }
							data[itemIdx].Data = val;
							break;
						case "BYTEARRAY":
							byte[] outBytes;
							// As with ASCII, ArrayLen 0 takes the rest of the stream.
							if (data[itemIdx].ArrayLen > 0) outBytes = new byte[data[itemIdx].ArrayLen];
							else outBytes = new byte[retBytes.Length - inStreamIdx];
							for (int j = 0; j < outBytes.Length; j++)
							{
								outBytes[j] = retBytes[inStreamIdx++];
							}
							data[itemIdx].Data = outBytes;
							break;
					}
				}			
                // Returns true even when the response was shorter than the layout. Only the debug
                // log above reports that case.
                return true;
			}
			else return false;
		}
		#endregion

		#region internal classes
		/// <summary>
		/// A VvoStructElement defines a parameter inside a parameter struct
		/// </summary>
		public class VvoStructElement
		{
			public string Name;
			public string Typ;
			public object Data;
			public int ArrayLen;

			public VvoStructElement(string name, string typ)
			{
				init(name, typ, null, 0);
			}

			public VvoStructElement(string name, string typ, object data)
			{
				init(name, typ, data, 0);
			}

			public VvoStructElement(string name, string typ, object data, int len)
			{
				init(name, typ, data, len);
			}

			public byte GetDataByte
			{
				get
				{
					// The Data text is converted by LongToBytesVVO2 and the low byte is taken. The
					// code assumes index 0 is the least significant byte.
					byte[] dat = ByteArray.LongToBytesVVO2( Data.ToString() );
					return dat[0];
				}
			}

            public ushort GetDataUInt16
			{
				get
				{
					byte[] dat = ByteArray.LongToBytesVVO2( Data.ToString() );
                    // This combines the two lowest bytes as little-endian. For example, bytes
                    // 0x34, 0x12 give 0x1234 = 4660.
                    return (ushort)(dat[0] + dat[1] * 256);
				}
			}

			public uint GetDataUInt32
			{
				get
				{
					byte[] dat = ByteArray.LongToBytesVVO2( Data.ToString() );
                    // This is a four-byte little-endian combination: b0 + b1·256 + b2·65536 +
                    // b3·16777216.
                    return dat[0] + dat[1] * 256u + dat[2] * 65536u + dat[3] * 16777216u;
				}
			}

			public float GetDataFloat
			{
				get
				{
					// Anything that is neither a float nor a string, such as a boxed int, reads as
					// 0.
					if(Data is float) return (float)Data;
					if(Data is string) return (float)DtmMethodsBase.DoubleParse((string)Data);
					return 0.0f;
				}
			}

			private void init(string name, string typ, object data, int len)
			{
				// A null value gets a type default, so encoding never meets a null for known
				// types. An unknown type name keeps null.
				if(data == null) 
				{
					switch(typ)
					{
						case "BYTE":
						case "UBYTE":
						case "WORD":
						case "UWORD":
						case "LONG":
						case "ULONG":
							data = 0;
							break;
						case "FLOAT":
							data = 0.0f;
							break;
						case "ASCII":
							data = string.Empty;
							break;
						case "BYTEARRAY":
							data = new byte[0];
							break;
					}
				}
				if(data is string)
				{
					switch(typ)
					{
						case "BYTE":
						case "UBYTE":
						case "WORD":
						case "UWORD":
						case "LONG":
						case "ULONG":
							// Numeric text goes through a double parse and is truncated to int.
							// For example, "12.9" gives 12. ULONG values above Int32.MaxValue do
							// not fit an int.
							Data = (int)DtmMethodsBase.DoubleParse(data.ToString());
							break;
						case "FLOAT":
							Data = (float)DtmMethodsBase.DoubleParse(data.ToString());
							break;
						case "ASCII":
							Data = data;
							break;
						case "BYTEARRAY":
							// For BYTEARRAY, a string value is taken as hex text and converted to
							// bytes.
							Data = ByteArray.HexToBytes(data.ToString());
							break;
					}
				}
				else Data = data;
				Name = name;
				Typ = typ;
				ArrayLen = len;
			}

			public static string Vvo2DatatypeName(string vvo3DatatypeName)
			{
				// Unknown type names fall back to UBYTE. Any name starting with VCHAR, whatever
				// its length suffix, maps to ASCII.
				string ret = "UBYTE";
				if(vvo3DatatypeName.StartsWith("VCHAR"))
				{
					ret = "ASCII";
				}
				else
				{
					switch(vvo3DatatypeName)
					{
						case "VS8":
							ret = "BYTE";
							break;
						case "VU8":
							ret = "UBYTE";
							break;
						case "VS16":
							ret = "WORD";
							break;
						case "VU16":
							ret = "UWORD";
							break;
						case "VS32":
							ret= "LONG";
							break;
						case "VU32":
							ret = "ULONG";
							break;
						case "VFLT32":
							ret = "FLOAT";
							break;
					}
				}
				return ret;
			}
            public bool ValueEqualTo(VvoStructElement obj)
            {
                if(Data == null) return false;
                if(obj.Data == null) return false;
                // The comparison goes by obj's type, not this element's. For FLOAT and ASCII, Data
                // must actually hold float or string, or the casts throw.
                switch(obj.Typ)
				{
					case "BYTE":
					case "UBYTE":
					case "WORD":
					case "UWORD":
					case "LONG":
					case "ULONG":
						// Integer types are compared by their text form, so a boxed 5 and the
						// string "5" count as equal.
						return Data.ToString() == obj.Data.ToString();
					case "FLOAT":
						return (float)Data == (float)obj.Data;
					case "ASCII":
						return ((string)Data == (string)obj.Data);
					case "BYTEARRAY":
						return (ByteArray.BytesToHex((byte[])Data) == ByteArray.BytesToHex((byte[])obj.Data));
				}
                return false;
            }
		}

		/// <summary>
		/// An OBJ defines a parameter object= byte array containing parameter structs.
		/// </summary>
        public class Vvo3Struct
		{
			private VvoStructElement[] element;
			private int key;
			public VvoStructElement[] Element
			{
				get {return element;}
			}

			public int Key
			{
				get {return key;}
				set {key = value;}
			}

			public Vvo3Struct(int idx, Transactions traList, int version, params object[] data)
			{
				// A missing transaction only asserts in debug builds. The following loop then
				// throws on the null.
				Transaction tra = traList.Items.GetVVO3TransactionByAdress(idx);
				Debug.Assert(tra != null, "Vvo3Struct Transaction missing:"+idx.ToString());
				ArrayList sElements = new ArrayList();
				for(int i=0;i<tra.Content.Length;i++)
				{
					TransactionContent tc = tra.Content[i];
					if(version == 0 || version >= tc.Version)
					{
						if(data == null || data.Length == 0)
							sElements.Add(new VvoStructElement(tc.ParameterName, tc.DataType.ToString(),null,tc.ArrayLength));
						else
							sElements.Add(new VvoStructElement(tc.ParameterName, tc.DataType.ToString(),data[i],tc.ArrayLength));
					}
				}
				element = new VvoStructElement[sElements.Count];
				sElements.CopyTo(element);
			}
		}
		#endregion
	}
}
