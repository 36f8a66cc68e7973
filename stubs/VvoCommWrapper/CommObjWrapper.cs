// Stands in for the native comm server's comm objects (VvoCommWrapper.CommObjWrapper, HartCommObjWrapper,
// ModbusCommObjWrapper): each builds its request telegram(s), sends them through the cWrapperClass link and reads the
// device's answer.
//  VVO (command 75 upload, 74 download): data [count] then per parameter [recLen][adrLen][address][value], address =
//    [parameter number][indexes other than -1] (an escaped parameter number is preceded by DLE STX, 0x10 0x02), value
//    only on a download, recLen counting all bytes of the record; answer per parameter [recLen][status][data].
//    A value travels as its text (ISO-8859-1) through SetData/GetData and as raw bytes through the *DataArray calls.
//  HART (command = HART command number): data = request data; answer [response code][device status][data].
//  Modbus (command = function code): data = the Modbus PDU from the function code on; answer = the response PDU.
using System;
using System.Collections.Generic;
using System.Text;

namespace VvoCommWrapper
{
    /// <summary>What the three comm objects share: their telegrams, overall status, retries and timeout.</summary>
    public abstract class CommObjBase
    {
        internal readonly cWrapperClass server;
        internal readonly List<Telegram> telegrams = new List<Telegram>();
        internal string subAddr = "";
        internal short retryLimit;
        internal int responseTimeout;

        internal CommObjBase(cWrapperClass server)
        {
            this.server = server;
            responseTimeout = server.ResponseTimeout;
        }

        internal Telegram Send(int command, byte[] data, Action<Telegram> finished)
        {
            Telegram telegram = new Telegram(command, subAddr, data, responseTimeout, retryLimit) { Finished = finished };
            telegrams.Add(telegram);
            server.Send(telegram);
            return telegram;
        }

        public bool PollAsync()
        {
            bool done = true;
            foreach (Telegram t in telegrams.ToArray())
            {
                server.CheckTimeout(t);
                done &= t.Done;
            }
            return done;
        }

        public virtual int GetCommStatus()
        {
            if (!PollAsync())
                return (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusBusy;
            foreach (Telegram t in telegrams)
            {
                if (t.Status != (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusOk)
                    return t.Status;
            }
            return (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusOk;
        }

        public virtual string GetErrDescriptor()
        {
            foreach (Telegram t in telegrams)
            {
                if (t.Error != "")
                    return t.Error;
            }
            return "";
        }

        public string GetErrTag()
        {
            foreach (Telegram t in telegrams)
            {
                if (t.ErrorTag != "")
                    return t.ErrorTag;
            }
            return "";
        }

        public void SetSubAddr(string addr)
        {
            subAddr = addr;
        }

        public void SetRetryLimit(short retryLimit)
        {
            this.retryLimit = Math.Min(retryLimit, (short)254);
        }

        public void Cancel()
        {
            foreach (Telegram t in telegrams)
                server.Cancel(t);
        }
    }

    public class CommObjWrapper : CommObjBase
    {
        private class Parameter
        {
            public short Key;
            public byte[] Address;
            public byte[] Value = new byte[0];
            public Telegram Telegram;
            public int Status = (int)VvoCommWrapperDefines.VvoCommParameterStatusDefines.VvoCommparameterstatusNoResp;
            public byte[] Data;
        }

        private static readonly Encoding Text = Encoding.GetEncoding("ISO-8859-1");
        private readonly short command;
        private readonly List<Parameter> parameters = new List<Parameter>();
        private bool oneParamPerTel;

        internal CommObjWrapper(cWrapperClass server, short command) : base(server)
        {
            this.command = command;
        }

        public void AddParameter(short key, short parameterNr, bool escape, short index1, short index2, short index3, short index4, short index5, short index6, short index7)
        {
            List<byte> address = new List<byte>();
            if (escape)
                address.AddRange(new byte[] { 0x10, 0x02 });
            address.Add((byte)parameterNr);
            foreach (short index in new[] { index1, index2, index3, index4, index5, index6, index7 })
            {
                if (index != -1)
                    address.Add((byte)index);
            }
            parameters.Add(new Parameter { Key = key, Address = address.ToArray() });
        }

        private Parameter Get(short key)
        {
            return parameters.Find(p => p.Key == key);
        }

        public void SetOneParamPerTel(bool oneParamPerTel)
        {
            this.oneParamPerTel = oneParamPerTel;
        }

        public void SetResponseTimeout(short responseTimeout)
        {
            this.responseTimeout = responseTimeout;
        }

        /// <summary>Like the comm server, the first poll after parameters were added sends them (the jobs only poll).</summary>
        public new bool PollAsync()
        {
            if (parameters.Exists(p => p.Telegram == null))
                SendAsync();
            return base.PollAsync();
        }

        /// <summary>Packs the parameters into as few telegrams as the request length (and one-parameter rule) allows.</summary>
        public void SendAsync()
        {
            telegrams.Clear();
            List<Parameter> batch = new List<Parameter>();
            List<byte> data = new List<byte> { 0 };
            foreach (Parameter p in parameters)
            {
                p.Status = (int)VvoCommWrapperDefines.VvoCommParameterStatusDefines.VvoCommparameterstatusNoResp;
                p.Data = null;
                byte[] record = Record(p);
                if (batch.Count > 0 && (oneParamPerTel || server.OneParamPerTel || data.Count + record.Length > server.MaxRequestData))
                {
                    Flush(batch, data);
                    batch = new List<Parameter>();
                    data = new List<byte> { 0 };
                }
                batch.Add(p);
                data.AddRange(record);
            }
            if (batch.Count > 0)
                Flush(batch, data);
        }

        private byte[] Record(Parameter p)
        {
            byte[] value = command == 74 ? p.Value : new byte[0];
            List<byte> record = new List<byte> { (byte)(2 + p.Address.Length + value.Length), (byte)p.Address.Length };
            record.AddRange(p.Address);
            record.AddRange(value);
            return record.ToArray();
        }

        private void Flush(List<Parameter> batch, List<byte> data)
        {
            data[0] = (byte)batch.Count;
            Parameter[] inTelegram = batch.ToArray();
            Telegram telegram = Send(command, data.ToArray(), t => ReadAnswer(t, inTelegram));
            foreach (Parameter p in inTelegram)
                p.Telegram = telegram;
        }

        private static void ReadAnswer(Telegram t, Parameter[] inTelegram)
        {
            if (t.Response == null)
                return;
            int pos = 0;
            foreach (Parameter p in inTelegram)
            {
                if (pos + 2 > t.Response.Length || t.Response[pos] < 2 || pos + t.Response[pos] > t.Response.Length)
                {
                    t.Status = (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusRespFormat;
                    t.Error = "response too short";
                    return;
                }
                p.Status = t.Response[pos + 1];
                p.Data = new byte[t.Response[pos] - 2];
                Array.Copy(t.Response, pos + 2, p.Data, 0, p.Data.Length);
                pos += t.Response[pos];
            }
        }

        /// <summary>OK, or VvoCommstatusErr when single parameters came back with an error status.</summary>
        public override int GetCommStatus()
        {
            int status = base.GetCommStatus();
            if (status == (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusOk
                && parameters.Exists(p => p.Status != (int)VvoCommWrapperDefines.VvoCommParameterStatusDefines.VvoCommparameterstatusOk))
                return (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusErr;
            return status;
        }

        public override string GetErrDescriptor()
        {
            string error = base.GetErrDescriptor();
            if (error == "")
            {
                Parameter failed = parameters.Find(p => p.Status > 0);
                if (failed != null)
                    error = "parameter " + failed.Address[failed.Address.Length > 2 && failed.Address[0] == 0x10 ? 2 : 0] + ": device status " + failed.Status;
            }
            return error;
        }

        /// <summary>Share of the parameters answered so far (0..1).</summary>
        public double GetProgress()
        {
            if (parameters.Count == 0)
                return 0;
            return (double)parameters.FindAll(p => p.Telegram != null && p.Telegram.Done).Count / parameters.Count;
        }

        public short GetParameterStatus(short key)
        {
            Parameter p = Get(key);
            return (short)(p == null ? (int)VvoCommWrapperDefines.VvoCommParameterStatusDefines.VvoCommparameterstatusNoResp : p.Status);
        }

        public string GetData(short key)
        {
            Parameter p = Get(key);
            if (p == null || p.Data == null || p.Status != 0)
                return "";
            return Text.GetString(p.Data);
        }

        /// <summary>Item of a struct parameter (1-based); the items of a struct value are separated by ';'.</summary>
        public string GetStructData(short key, short item)
        {
            string[] items = GetData(key).Split(';');
            return item >= 1 && item <= items.Length ? items[item - 1] : "";
        }

        public Array GetDataArray(short key)
        {
            Parameter p = Get(key);
            return (p == null || p.Data == null || p.Status != 0) ? null : (byte[])p.Data.Clone();
        }

        public void SetData(string data, short key)
        {
            Parameter p = Get(key);
            if (p != null)
                p.Value = Text.GetBytes(data);
        }

        public void SetStructData(string data, short key, short item)
        {
            Parameter p = Get(key);
            if (p == null || item < 1)
                return;
            List<string> items = new List<string>(Text.GetString(p.Value).Split(';'));
            if (p.Value.Length == 0)
                items.Clear();
            while (items.Count < item)
                items.Add("");
            items[item - 1] = data;
            p.Value = Text.GetBytes(string.Join(";", items));
        }

        public void SetDataArray(ref Array data, short key)
        {
            Parameter p = Get(key);
            if (p != null)
                p.Value = ToBytes(data);
        }

        public void SetDataAsByteArray(ref Array data, short key)
        {
            SetDataArray(ref data, key);
        }

        internal static byte[] ToBytes(Array data)
        {
            byte[] bytes = new byte[data == null ? 0 : data.Length];
            for (int i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(data.GetValue(i));
            return bytes;
        }
    }

    public class HartCommObjWrapper : CommObjBase
    {
        private readonly short command;
        private byte[] request = new byte[0];

        internal HartCommObjWrapper(cWrapperClass server, short command) : base(server)
        {
            this.command = command;
        }

        public void SetDataArray(ref Array data)
        {
            request = CommObjWrapper.ToBytes(data);
        }

        public void SendAsync()
        {
            telegrams.Clear();
            Send(command, request, null);
        }

        private byte[] Answer
        {
            get { return (telegrams.Count == 1 && telegrams[0].Response != null && telegrams[0].Response.Length >= 2) ? telegrams[0].Response : null; }
        }

        /// <summary>The response data after the two status bytes (the object holds one data block).</summary>
        public Array GetDataArray(short block)
        {
            byte[] answer = Answer;
            if (answer == null)
                return null;
            byte[] data = new byte[answer.Length - 2];
            Array.Copy(answer, 2, data, 0, data.Length);
            return data;
        }

        public int GetResponseCode()
        {
            return Answer == null ? 0 : Answer[0];
        }

        public int GetDeviceStatus()
        {
            return Answer == null ? 0 : Answer[1];
        }

        /// <summary>A response code other than 0 counts as an error of the command.</summary>
        public override int GetCommStatus()
        {
            int status = base.GetCommStatus();
            if (status == (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusOk && Answer == null)
                return (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusRespFormat;
            if (status == (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusOk && GetResponseCode() != 0)
                return (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusErr;
            return status;
        }

        /// <summary>HART packed ASCII: four 6-bit characters in three bytes; hex text in, count characters out.</summary>
        public string CvtPackedASCIIhexToASCII(string packedHex, ref short count)
        {
            byte[] packed = cWrapperClass.Bytes(packedHex);
            StringBuilder text = new StringBuilder();
            for (int i = 0; i < count && (i * 6) / 8 < packed.Length; i++)
            {
                int bit = i * 6, b = bit / 8;
                int word = (packed[b] << 8) | (b + 1 < packed.Length ? packed[b + 1] : 0);
                int c = (word >> (10 - bit % 8)) & 0x3F;
                text.Append((char)(c < 0x20 ? c + 0x40 : c));
            }
            return text.ToString();
        }

        public string CvtASCIItoPackedASCIIhex(string text, ref short count)
        {
            string padded = (text ?? "").ToUpperInvariant().PadRight(count).Substring(0, count);
            byte[] packed = new byte[(count * 6 + 7) / 8];
            for (int i = 0; i < count; i++)
            {
                int c = padded[i] & 0x3F, bit = i * 6, b = bit / 8, shift = 10 - bit % 8;
                int word = c << shift;
                packed[b] |= (byte)(word >> 8);
                if (b + 1 < packed.Length)
                    packed[b + 1] |= (byte)word;
            }
            return cWrapperClass.Hex(packed);
        }
    }

    public class ModbusCommObjWrapper : CommObjBase
    {
        private readonly short functionCode;
        private readonly int startRegister;
        private readonly short numRegisters;
        private readonly byte[] request;
        private readonly bool[] registerSet;

        internal ModbusCommObjWrapper(cWrapperClass server, short functionCode, int startRegister, short numRegisters) : base(server)
        {
            this.functionCode = functionCode;
            this.startRegister = startRegister;
            this.numRegisters = numRegisters;
            request = new byte[numRegisters * 2];
            registerSet = new bool[numRegisters];
        }

        private bool IsWrite
        {
            get { return functionCode == 6 || functionCode == 16; }
        }

        public void SendAsync()
        {
            List<byte> pdu = new List<byte> { (byte)functionCode, (byte)(startRegister >> 8), (byte)startRegister };
            if (functionCode == 6)
                pdu.AddRange(new[] { request[0], request[1] });
            else
            {
                pdu.Add((byte)(numRegisters >> 8));
                pdu.Add((byte)numRegisters);
                if (functionCode == 16)
                {
                    pdu.Add((byte)request.Length);
                    pdu.AddRange(request);
                }
            }
            telegrams.Clear();
            Send(functionCode, pdu.ToArray(), null);
        }

        private byte[] Answer
        {
            get { return (telegrams.Count == 1 && telegrams[0].Response != null && telegrams[0].Response.Length >= 2) ? telegrams[0].Response : null; }
        }

        /// <summary>The exception code of an exception response (function code with bit 7 set), else 0.</summary>
        public int GetRespExceptionCode()
        {
            byte[] answer = Answer;
            return (answer != null && (answer[0] & 0x80) != 0) ? answer[1] : 0;
        }

        public override int GetCommStatus()
        {
            int status = base.GetCommStatus();
            if (status == (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusOk && Answer == null)
                return (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusRespFormat;
            if (status == (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusOk && GetRespExceptionCode() != 0)
                return (int)VvoCommWrapperDefines.VvoCommCommStatusDefines.VvoCommstatusErr;
            return status;
        }

        public override string GetErrDescriptor()
        {
            int exception = GetRespExceptionCode();
            return exception != 0 ? "Modbus exception " + exception : base.GetErrDescriptor();
        }

        /// <summary>All registers of a write request have been given a value.</summary>
        public bool CheckReqDataOK()
        {
            return !IsWrite || Array.TrueForAll(registerSet, set => set);
        }

        public void SetReqDataArray(ref Array data)
        {
            byte[] bytes = CommObjWrapper.ToBytes(data);
            Array.Copy(bytes, request, Math.Min(bytes.Length, request.Length));
            for (int r = 0; r < registerSet.Length && r * 2 + 1 < bytes.Length; r++)
                registerSet[r] = true;
        }

        public void SetReqDataInt16SpecialByteOrder(short registerOffset, short data, string byteOrder)
        {
            SetRegisters(registerOffset, Order(new[] { (byte)(data >> 8), (byte)data }, byteOrder, true));
        }

        public void SetReqDataInt32SpecialByteOrder(short registerOffset, int data, string byteOrder)
        {
            SetRegisters(registerOffset, Order(new[] { (byte)(data >> 24), (byte)(data >> 16), (byte)(data >> 8), (byte)data }, byteOrder, true));
        }

        public void SetReqDataFloatSpecialByteOrder(short registerOffset, float data, string byteOrder)
        {
            SetReqDataInt32SpecialByteOrder(registerOffset, BitConverter.ToInt32(BitConverter.GetBytes(data), 0), byteOrder);
        }

        private void SetRegisters(short registerOffset, byte[] bytes)
        {
            Array.Copy(bytes, 0, request, registerOffset * 2, bytes.Length);
            for (int r = 0; r < bytes.Length / 2; r++)
                registerSet[registerOffset + r] = true;
        }

        /// <summary>Register data of a read response (after the byte count).</summary>
        public Array GetRespDataArray()
        {
            byte[] answer = Answer;
            if (answer == null || IsWrite || GetRespExceptionCode() != 0)
                return null;
            byte[] data = new byte[Math.Min(answer[1], answer.Length - 2)];
            Array.Copy(answer, 2, data, 0, data.Length);
            return data;
        }

        public short GetRespDataInt16SpecialByteOrder(short registerOffset, string byteOrder)
        {
            byte[] b = Order(RespBytes(registerOffset, 2), byteOrder, false);
            return (short)((b[0] << 8) | b[1]);
        }

        public int GetRespDataInt32SpecialByteOrder(short registerOffset, string byteOrder)
        {
            byte[] b = Order(RespBytes(registerOffset, 4), byteOrder, false);
            return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
        }

        public float GetRespDataFloatSpecialByteOrder(short registerOffset, string byteOrder)
        {
            return BitConverter.ToSingle(BitConverter.GetBytes(GetRespDataInt32SpecialByteOrder(registerOffset, byteOrder)), 0);
        }

        private byte[] RespBytes(short registerOffset, int count)
        {
            byte[] data = (byte[])GetRespDataArray() ?? new byte[0];
            byte[] bytes = new byte[count];
            for (int i = 0; i < count && registerOffset * 2 + i < data.Length; i++)
                bytes[i] = data[registerOffset * 2 + i];
            return bytes;
        }

        /// <summary>
        /// Byte order as letters of the value's bytes from the most significant one (A) on, in the order they
        /// stand in the registers: "AB"/"ABCD" is the Modbus order, "BA", "CDAB", "BADC", "DCBA" the others.
        /// </summary>
        private static byte[] Order(byte[] bytes, string byteOrder, bool toRegisters)
        {
            if (string.IsNullOrEmpty(byteOrder) || byteOrder.Length != bytes.Length)
                return bytes;
            byte[] ordered = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                int letter = char.ToUpperInvariant(byteOrder[i]) - 'A';
                if (toRegisters)
                    ordered[i] = bytes[letter];
                else
                    ordered[letter] = bytes[i];
            }
            return ordered;
        }
    }
}
