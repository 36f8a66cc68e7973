namespace ZALVAREN.EddDtmSuite.Runtime
{
    using System;
    using System.Collections.Generic;

    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

    using VvoCommWrapper;

    /// <summary>
    /// Hart communication Wrapper class to set and get values from COM layer
    /// </summary>
    /// <remarks>Description     : Wrapper class to get and set communication data from COM layer, and send and receive.</remarks>
    public class HartCommunication
    {
        /// <summary>
        /// The COM communication object
        /// </summary>
        /// <value>A com communication object instance</value>
        private HartCommObjWrapper comm;

        /// <summary>
        /// Initializes a new instance of the HartCommunication class.
        /// </summary>
        /// <param name="comm">A com communication object instance</param>
        public HartCommunication(HartCommObjWrapper comm)
        {
            this.comm = comm;
        }

        /// <summary>
        /// Gets the content of the communication data object of the COM layer
        /// </summary>
        /// <returns>The communication data</returns>
        public byte[] GetDataArray()
        {
            // The COM layer returns an untyped Array, so each element is unboxed and cast to byte
            // one by one; a null result is passed on as null rather than as an empty array.
            Array dataArry = this.comm.GetDataArray(1);
            if (dataArry != null)
            {
                byte[] result = new byte[dataArry.Length];
                for (int i = 0; i < dataArry.Length; i++)
                {
                    result[i] = (byte)dataArry.GetValue(i);                    
                }

                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Sets the content of the communication data object of the COM layer
        /// </summary>
        /// <param name="data">The communication data to set</param>
        public void SetDataArray(byte[] data)
        {
            // The COM signature takes a ref Array, so the byte array is passed through an Array
            // variable; a null data argument reaches the COM layer unchanged.
            Array dataArr = data;
            this.comm.SetDataArray(ref dataArr);
        }

        /// <summary>
        /// Converts the COM communication data to the framework communication data structure for specific tanslations.
        /// </summary>
        /// <param name="data">The framework communication data structure</param>
        /// <returns>Sucessful result</returns>
        public bool GetCommandData(ref CommPacket.VvoStructElement[] data)
        {
            // The COM data is fetched before the argument checks, so the COM call is made even
            // when data is null or empty.
            Array dataArry = this.comm.GetDataArray(1);
            if (data == null)
            {
                // A null structure counts as failure, while an empty one counts as success without
                // reading any bytes.
                return false;
            } 
            else if (data.Length == 0)
            {
                return true;
            }
            else if (dataArry != null)
            {
                byte[] dataBytes = new byte[dataArry.Length];
                for (int i = 0; i < dataArry.Length; i++)
                {
                    dataBytes[i] = (byte)dataArry.GetValue(i);
                }

                // Fields are decoded in array order from one running offset, so the element order
                // must match the byte layout of the command data exactly.
                int dataOffset = 0;
                for (int i = 0; i < data.Length; i++)
                {
                    if (data[i] == null)
                    {
                        // A null element consumes no bytes, so the fields after it are read from
                        // the same offset.
                        continue;
                    }

                    switch (data[i].Typ)
                    {
                        case "BYTE":
                            // Single bytes past the end of the received data read as zero and
                            // leave the offset unchanged, so a short response fills trailing byte
                            // fields with zero.
                            if (dataOffset < dataBytes.Length)
                            {
                                data[i].Data = unchecked((sbyte)dataBytes[dataOffset++]);
                            }
                            else
                            {
                                data[i].Data = (sbyte)0;
                            }

                            break;

                        case "UBYTE":
                            if (dataOffset < dataBytes.Length)
                            {
                                data[i].Data = dataBytes[dataOffset++];
                            }
                            else
                            {
                                data[i].Data = 0;
                            }

                            break;

                        case "WORD":
                            // Multi-byte fields always advance the offset by their full width, so
                            // every later field keeps its position even if the data ends early.
                            data[i].Data = ByteArray.BytesToLongVVO3(dataBytes, dataOffset, 2, true);
                            dataOffset += 2;
                            break;

                        case "UWORD":
                            data[i].Data = ByteArray.BytesToLongVVO3(dataBytes, dataOffset, 2, false);
                            dataOffset += 2;
                            break;

                        case "LONG":
                            data[i].Data = ByteArray.BytesToLongVVO3(dataBytes, dataOffset, 4, true);
                            dataOffset += 4;
                            break;

                        case "ULONG":
                            data[i].Data = ByteArray.BytesToLongVVO3(dataBytes, dataOffset, 4, false);
                            dataOffset += 4;
                            break;

                        case "FLOAT":
                            data[i].Data = ByteArray.BytesToFloatVVO3(dataBytes, dataOffset);
                            dataOffset += 4;
                            break;

                        case "ASCII":
                            // The ASCII case advances the offset by the packed byte length, so any
                            // field after an ASCII field starts after the ASCII bytes.
                            ByteArray bytesString = new ByteArray(dataBytes, dataOffset, data[i].ArrayLen); 
                            // Packed ASCII stores four characters in three bytes, so the character
                            // count is the byte length times four divided by three; for example, 6
                            // bytes give 8 characters and 9 bytes give 12.
                            short count = (short)(data[i].ArrayLen * 4 / 3);
                            data[i].Data = this.comm.CvtPackedASCIIhexToASCII(bytesString.StringValue, ref count);
                            dataOffset += data[i].ArrayLen;
                            break;
                    }
                }
                
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Converts the framework communication data structure to COM communication data for specific tanslations.
        /// </summary>
        /// <param name="data">The framework communication data structure</param>
        public void SetCommandData(ref CommPacket.VvoStructElement[] data)
        {
            // The packet is built in the same field order that GetCommandData reads, so a
            // structure written here decodes back field by field; a null data array throws here.
            List<byte> commPacket = new List<byte>();
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == null)
                {
                    continue;
                }

                switch (data[i].Typ)
                {
                    case "BYTE":
                        // The union reinterprets the signed value as its raw byte, so -1 is sent
                        // as 0xFF.
                        ByteArray.ConvertUnion u = new ByteArray.ConvertUnion { CompositeSByte = (sbyte)data[i].Data };
                        commPacket.Add(u.Byte0);
                        break;

                    case "UBYTE":
                        commPacket.Add((byte)data[i].Data);
                        break;

                    case "WORD":
                        // Signed and unsigned words share one encoder because only the low 16 bits
                        // are written, so for example 65535 and -1 give the same two bytes.
                        ByteArray.Int16ToBytesVVO3((long)data[i].Data, commPacket);
                        break;

                    case "UWORD":
                        ByteArray.Int16ToBytesVVO3((long)data[i].Data, commPacket);
                        break;

                    case "LONG":
                        ByteArray.Int32ToBytesVVO3((long)data[i].Data, commPacket);
                        break;

                    case "ULONG":
                        ByteArray.Int32ToBytesVVO3((long)data[i].Data, commPacket);
                        break;

                    case "FLOAT":
                        ByteArray.FloatToBytesVVO3((float)data[i].Data, commPacket);
                        break;

                    case "ASCII":
                        // The character count uses the same four-per-three rule as decoding, so 6
                        // packed bytes allow 8 characters.
                        short count = (short)(data[i].ArrayLen * 4 / 3);
                        string input = (string)data[i].Data;
                        byte[] parameterBytes = ByteArray.HexToBytes(this.comm.CvtASCIItoPackedASCIIhex(input, ref count));
                        for (int j = 0; j < parameterBytes.Length; j++)
                        {
                            commPacket.Add(parameterBytes[j]);
                        }

                        break;
                }
            }

            Array packet = commPacket.ToArray();
            this.comm.SetDataArray(ref packet);
        }

        /// <summary>
        /// Starts an asynchronous COM communication
        /// </summary>
        public void SendAsync()
        {
            this.comm.SendAsync();
        }

        /// <summary>
        /// Checks if the COM communication is finished
        /// </summary>
        /// <returns>Boolean result of the check.</returns>
        public bool PollAsync()
        {
            try
            {
                return this.comm.PollAsync();
            }
            catch (Exception e)
            {
                // A polling failure is reported as finished so the caller's wait loop ends; the
                // caller must then check the communication status to find out what went wrong.
                System.Diagnostics.Debug.Assert(false, "CommWrapper PollAsync Error:", e.Message);
                return true;
            }
        }

        /// <summary>
        /// Gets the status of the COM communication
        /// </summary>
        /// <returns>The status of the COM communication</returns>
        public int GetCommStatus()
        {
            return this.comm.GetCommStatus();
        }

        /// <summary>
        /// Gets the device status
        /// </summary>
        /// <returns>The device status</returns>
        public int GetDeviceStatus()
        {
            return this.comm.GetDeviceStatus();
        }

        /// <summary>
        /// Gets the communication response code
        /// </summary>
        /// <returns>The communication response code</returns>
        public int GetResponseCode()
        {
            return this.comm.GetResponseCode();
        }

        /// <summary>
        /// Gets the error text of the COM communication
        /// </summary>
        /// <returns>The error text of the COM communication</returns>
        public string GetErrorText()
        {
            return this.comm.GetErrDescriptor();
        }

        /// <summary>
        /// Sets the sub address of the COM communication object 
        /// </summary>
        /// <param name="addr">The sub address to set</param>
        public void SetSubAddr(string addr)
        {
            this.comm.SetSubAddr(addr);
        }

        /// <summary>
        /// Sets the retry limit
        /// </summary>
        /// <param name="retryLimit">The retry limit to set</param>
        public void SetRetryLimit(int retryLimit)
        {
            // The retry limit is narrowed to short, so values outside the short range wrap around.
            this.comm.SetRetryLimit((short)retryLimit);
        }

        /// <summary>
        /// Releases / stops the COM communication object
        /// </summary>
        public void Release()
        {
            if (this.comm != null)
            {
                // After Release the wrapped object is null, so any further call except Release
                // throws a NullReferenceException; calling Release twice does nothing.
                this.comm.Cancel();
                this.comm = null;
            }
        }

        /// <summary>
        /// Builds the data structure of a hart transaction and fills it with the communication data.
        /// </summary>
        /// <param name="tra">The hart transaction</param>
        /// <returns>The hart transaction parameters, or null if the data could not be read</returns>
        public CommPacket.VvoStructElement[] GetDataStructForHartTransaction(HartTransaction tra)
        {
            // One element is created for each transaction content entry, in content order, with no
            // data yet; GetCommandData then fills the data in that same order.
            CommPacket.VvoStructElement[] data = new CommPacket.VvoStructElement[tra.Content.Length];
            int i = 0;
            foreach (TransactionContent tc in tra.Content)
            {
                data[i++] = new CommPacket.VvoStructElement(tc.ParameterName, tc.DataType.ToString(), null, tc.ArrayLength);
            }

            if (this.GetCommandData(ref data))
            {
                return data;
            }

            return null;
        }
    }
}
