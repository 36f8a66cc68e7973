namespace ZALVAREN.EddDtmSuite.Runtime
{
    using System;

    using VvoCommWrapper;

    /// <summary>
    /// Modbus communication Wrapper class to set and get values from COM layer
    /// </summary>
    /// <remarks>Description     : Wrapper class to get and set communication data from COM layer, and send and receive.</remarks>
    public class ModbusCommunication
    {
        /// <summary>
        /// Codes for modbus function codes
        /// </summary>
        public enum FunctionCodes
        {
            /// <summary>
            /// These values are the standard Modbus function codes and go out on the wire as they
            /// are, so they must not be renumbered.
            /// </summary>
            ReadInputRegisters = 4,
            ReadHoldingRegisters = 3,
            WriteSingleRegister = 6,
            WriteMultipleRegisters = 16
        }

        /// <summary>
        /// The COM communication object
        /// </summary>
        /// <value>A com communication object instance</value>
        private ModbusCommObjWrapper comm;

        /// <summary>
        /// Initializes a new instance of the ModbusCommunication class.
        /// </summary>
        /// <param name="comm">A com communication object instance</param>
        public ModbusCommunication(ModbusCommObjWrapper comm)
        {
            this.comm = comm;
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
                // A polling failure is reported as finished so waiting loops stop; the
                // communication status and error text then carry the outcome.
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
        /// Gets the error text of the COM communication
        /// </summary>
        /// <returns>The error text of the COM communication</returns>
        public string GetErrDescriptor()
        {
            return this.comm.GetErrDescriptor();
        }

        /// <summary>
        /// Gets the error tag of the COM communication
        /// </summary>
        /// <returns>The error tag of the COM communication</returns>
        public string GetErrTag()
        {
            return this.comm.GetErrTag();
        }

        /// <summary>
        /// Gets the exception code of the response for the COM communication
        /// </summary>
        /// <returns>The exception code of the COM communication</returns>
        public int GetRespExceptionCode()
        {
            return this.comm.GetRespExceptionCode();
        }

        /// <summary>
        /// Sets a float value in the request data
        /// </summary>
        /// <param name="registerOffset">The offset the request value is at</param>
        /// <param name="data">The data to be set</param>
        /// <param name="byteOrder">The byte order the data should be converted to for a modbus request</param>
        public void SetReqDataFloat(short registerOffset, float data, string byteOrder)
        {
            this.comm.SetReqDataFloatSpecialByteOrder(registerOffset, data, byteOrder);
        }

        /// <summary>
        /// Converts and sets a signed int16 value in the request data
        /// </summary>
        /// <param name="registerOffset">The offset the request value is at</param>
        /// <param name="data">The data to be set</param>
        /// <param name="byteOrder">The byte order the data should be converted to for a modbus request</param>
        public void SetReqDataInt16(short registerOffset, short data, string byteOrder)
        {
            this.comm.SetReqDataInt16SpecialByteOrder(registerOffset, data, byteOrder);
        }

        /// <summary>
        /// Converts and sets a unsigned int16 value in the request data
        /// </summary>
        /// <param name="registerOffset">The offset the request value is at</param>
        /// <param name="data">The data to be set</param>
        /// <param name="byteOrder">The byte order the data should be converted to for a modbus request</param>
        public void SetReqDataUInt16(short registerOffset, ushort data, string byteOrder)
        {
            short dataVal;
            // The COM layer only accepts a signed int16, so values of 32768 and above are mapped
            // to the same bit pattern as a negative number; for example, 65535 becomes -1 and
            // 32768 becomes -32768.
            if (data >= short.MaxValue + 1)
                dataVal = (short)(data - ushort.MaxValue - 1);
            else
                dataVal = (short)data;
            this.comm.SetReqDataInt16SpecialByteOrder(registerOffset, dataVal, byteOrder);
        }

        /// <summary>
        /// Converts and sets a signed int32 value in the request data
        /// </summary>
        /// <param name="registerOffset">The offset the request value is at</param>
        /// <param name="data">The data to be set</param>
        /// <param name="byteOrder">The byte order the data should be converted to for a modbus request</param>
        public void SetReqDataInt32(short registerOffset, int data, string byteOrder)
        {
            this.comm.SetReqDataInt32SpecialByteOrder(registerOffset, data, byteOrder);
        }

        /// <summary>
        /// Converts and sets a unsigned int32 value in the request data
        /// </summary>
        /// <param name="registerOffset">The offset the request value is at</param>
        /// <param name="data">The data to be set</param>
        /// <param name="byteOrder">The byte order the data should be converted to for a modbus request</param>
        public void SetReqDataUInt32(short registerOffset, uint data, string byteOrder)
        {
            int dataVal;
            // The unsigned value is mapped to the signed value with the same 32 bits; for example,
            // 4294967295 becomes -1 and 2147483648 becomes int.MinValue. The subtraction is done
            // in long so it cannot overflow.
            if (data >= ((uint)int.MaxValue + 1))
                dataVal = (int)(data - ((long)uint.MaxValue + 1));
            else
                dataVal = (int)data;
            this.comm.SetReqDataInt32SpecialByteOrder(registerOffset, dataVal, byteOrder);
        }
        
        /// <summary>
        /// Sets a byte array in the request data
        /// </summary>
        /// <param name="data">The data to be set</param>
        public void SetReqDataArray(byte[] data)
        {
            // The COM signature needs a ref Array, so the byte array is passed through an Array
            // variable.
            Array dataArr = data;
            this.comm.SetReqDataArray(ref dataArr);
        }

        /// <summary>
        /// Checks if the request data is ok
        /// </summary>
        /// <returns>Boolen result if the check is positive or negative</returns>
        public bool CheckReqDataOK()
        {
            bool check = this.comm.CheckReqDataOK();
            return check;
        }

        /// <summary>
        /// Gets a converted float value in the response data
        /// </summary>
        /// <param name="registerOffset">The offset the response value is at</param>
        /// <param name="byteOrder">The byte order the response data should be converted from</param>
        /// <returns>The converted float value</returns>
        public float GetRespDataFloat(short registerOffset, string byteOrder)
        {
            float result = this.comm.GetRespDataFloatSpecialByteOrder(registerOffset, byteOrder);
            return result;
        }

        /// <summary>
        /// Gets a converted signed int16 value in the response data
        /// </summary>
        /// <param name="registerOffset">The offset the response value is at</param>
        /// <param name="byteOrder">The byte order the response data should be converted from</param>
        /// <returns>The converted signed int16 value</returns>
        public short GetRespDataInt16(short registerOffset, string byteOrder)
        {
            short result = this.comm.GetRespDataInt16SpecialByteOrder(registerOffset, byteOrder);
            return result;
        }

        /// <summary>
        /// Gets a converted unsigned int16 value in the response data
        /// </summary>
        /// <param name="registerOffset">The offset the response value is at</param>
        /// <param name="byteOrder">The byte order the response data should be converted from</param>
        /// <returns>The converted unsigned int16 value</returns>
        public ushort GetRespDataUInt16(short registerOffset, string byteOrder)
        {
            short data = this.comm.GetRespDataInt16SpecialByteOrder(registerOffset, byteOrder);
            ushort result;
            // This undoes the signed read by adding 65536 to negative values, so -1 becomes 65535
            // and -32768 becomes 32768.
            if (data < 0)
                result = (ushort)(data + ushort.MaxValue + 1);
            else
                result = (ushort)data;
            return result;
        }

        /// <summary>
        /// Gets a converted unsigned int16 value in the response data for the AB byte order
        /// </summary>
        /// <param name="registerOffset">The offset the response value is at</param>
        /// <returns>The converted unsigned int16 value</returns>
        public ushort GetRespDataUInt16(short registerOffset)
        {
            // Callers without a byte order get "AB", the order passed through to the COM
            // conversion.
            return this.GetRespDataUInt16(registerOffset, "AB");
        }

        /// <summary>
        /// Gets a converted signed int32 value in the response data
        /// </summary>
        /// <param name="registerOffset">The offset the response value is at</param>
        /// <param name="byteOrder">The byte order the response data should be converted from</param>
        /// <returns>The converted signed int32 value</returns>
        public int GetRespDataInt32(short registerOffset, string byteOrder)
        {
            int result = this.comm.GetRespDataInt32SpecialByteOrder(registerOffset, byteOrder);
            return result;
        }

        /// <summary>
        /// Gets a converted unsigned int32 value in the response data
        /// </summary>
        /// <param name="registerOffset">The offset the response value is at</param>
        /// <param name="byteOrder">The byte order the response data should be converted from</param>
        /// <returns>The converted unsigned int32 value</returns>
        public uint GetRespDataUInt32(short registerOffset, string byteOrder)
        {
            int data = this.comm.GetRespDataInt32SpecialByteOrder(registerOffset, byteOrder);
            uint result;
            // Negative values are shifted by 2^32 in long arithmetic, so -1 becomes 4294967295
            // without overflow.
            if (data < 0)
                result = (uint)(data + ((long)uint.MaxValue + 1));
            else
                result = (uint)data;
            return result;
        }

        /// <summary>
        /// Gets the unconverted byte array from response data
        /// </summary>
        /// <returns>The byte array from the response data</returns>
        public byte[] GetRespDataArray()
        {
            // Each element of the untyped COM array is unboxed to a byte; a missing response is
            // returned as null, not as an empty array.
            Array dataArry = this.comm.GetRespDataArray();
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
        /// Releases / stops the COM communication object
        /// </summary>
        public void Release()
        {
            if (this.comm != null)
            {
                // The reference is cleared after Cancel, so later calls on this instance throw,
                // while a repeated Release does nothing.
                this.comm.Cancel();
                this.comm = null;
            }
        }
    }
}
