/*
 * Defines the contract every device connection keeps. An action method returns ok when it is done
 * at once and error when it failed. It returns busy when it goes on in later DoCyclicJobs calls,
 * and then it ends by raising CommActionFinished. Subclasses keep the last error, request,
 * response and status byte in the protected fields. The static helpers turn byte arrays into hex
 * text and back.
 */
using System;

namespace ZALVAREN.Comtest
{
    /// <summary>
    /// Common base of the ways to reach a device (vvocom32.dll or a DTM). Each action is started by
    /// one call and worked off by repeated DoCyclicJobs calls; its end is reported through
    /// CommActionFinished.
    /// </summary>
    public abstract class CommBase
    {
        /// <summary>
        /// ok means the action is done, busy means it goes on in DoCyclicJobs and ends with the
        /// event, and error means it failed, with the text in LastError.
        /// </summary>
        public enum ReturnCode
        {
            ok,
            busy,
            error
        }

        /// <summary>
        /// FormMain hands NextStep to this event, so the code given here decides whether the next
        /// queued step starts.
        /// </summary>
        public delegate void CommActionFinishedHandler(ReturnCode returnCode);
        public event CommActionFinishedHandler CommActionFinished;

        protected string lastError = "";
        protected byte[] lastRequest;
        protected byte[] lastResponse;
        protected string vvoStatusByte = "0";
        protected TransactionManager trManager;

        public string LastErrorStatus = "";

        public string LastError
        {
            get { return lastError; }
        }
        public string VvoStatusByte
        {
            get { return vvoStatusByte; }
        }
        public virtual byte[] LastRequest
        {
            get { return lastRequest; }
        }
        public virtual byte[] LastResponse
        {
            get { return lastResponse; }
        }

        public abstract ReturnCode InitConnection();
        public abstract ReturnCode GetLivelist();
        public abstract ReturnCode ConnectToDevice(string address);
        public abstract ReturnCode DisconnectDevice();
        public abstract bool IsReadyForTransaction();
        public abstract bool IsConnectionOnline();
        public abstract ReturnCode StartTransaction(TransactionManager trManager);
        public abstract ReturnCode DoCyclicJobs();
        public abstract void Close();
        public abstract void Cancel();

        /// <summary>
        /// C# lets only the declaring class raise an event, so subclasses report the end of a busy
        /// action through this method; with no subscriber the call does nothing.
        /// </summary>
        protected void SendCommActionFinished(ReturnCode returnCode)
        {
            if (CommActionFinished != null)
            {
                CommActionFinished(returnCode);
            }
        }

        /// <summary>
        /// {0x12, 0xAB} gives "12AB".
        /// </summary>
        public static string BytesToHex(byte[] data)
        {
            // Null gives an empty string; the bytes come out as upper-case pairs without
            // separators.
            return data == null ? "" : BitConverter.ToString(data).Replace("-", "");
        }

        /// <summary>
        /// The reverse of BytesToHex: "12ab" or "12AB" gives {0x12, 0xAB}. An odd last character is
        /// dropped, so "12A" gives {0x12}, and a pair that is not hex throws FormatException.
        /// </summary>
        public static byte[] HexToBytes(string hex)
        {
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
            }
            return data;
        }
    }
}
