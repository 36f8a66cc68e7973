/*
 * Defines typed request and response wrappers for FF read, write and GETOD transactions and for
 * the slot-addressed reads and writes of the Profibus and Profinet classes. Each wrapper keeps its
 * fields as key/value parameters on its generic transaction base type. Each constructor writes a
 * fixed operation string and its fields through SetParameter, and each getter reads a field back
 * by the same key, cast to the type the constructor stored. The static Cast methods work the other
 * way: they pull every field out of a generic transaction with CommunicationParameter, check the
 * operation string against the one the class expects, and build a new typed instance. Keys such as
 * OPERATION, INDEX and ServiceError are spelled the same in several classes, so parameters written
 * by one class can be read by another whose operation matches.
 */
using System;
using Fenvaza.Postal.Xdd2;

namespace Fenvaza.DeviceModelServices.Managed {
    namespace Communication {
        /// <summary>
        /// Response of a read operation on a device present in a Foundation fieldbus network
        /// </summary>
        public class FFReadResponse : TransactionResponse {
            /// <summary>
            /// Rebuilds a typed read response from a generic transaction. Each field is fetched by
            /// its key, the operation string is checked, and a new instance is built from the
            /// values, so the argument itself is neither returned nor changed. Sub index and error
            /// info are fetched with an extra true argument, unlike the other fields.
            /// </summary>
            public static FFReadResponse Cast(TransactionRequest genericTransaction) {
                // The transaction id key and the error info key are not declared in this class;
                // they come from the base types and are used by every Cast in this namespace.
                string transactionId = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyTransactionId), ParamKeyTransactionId);
                string operation = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyOperation), ParamKeyOperation);
                UInt32 index = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeyIndex), ParamKeyIndex);
                UInt32 subIndex = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeySubIndex), ParamKeySubIndex, true);
                byte[] readData = CommunicationParameter<byte[]>.Get(genericTransaction.GetParameter(ParamKeyReadData), ParamKeyReadData);
                int serviceError = CommunicationParameter<int>.Get(genericTransaction.GetParameter(ParamKeyServiceError), ParamKeyServiceError);
                CommunicationError errorInfo = CommunicationParameter<CommunicationError>.Get(genericTransaction.GetParameter(ParamKeyErrorInfo), ParamKeyErrorInfo, true);

                // The operation check runs after all fields have been fetched. For example, a
                // generic transaction whose OPERATION is "WRITE" fails here with "Communication
                // parameter 'OPERATION' has invalid value 'WRITE' (expected 'READ')". A null
                // operation also fails, and String.Format prints it as empty text.
                if (operation != "READ") {
                    throw new System.ArgumentException(System.String.Format("Communication parameter '{0}' has invalid value '{1}' (expected '{2}')", ParamKeyOperation, operation, "READ"));
                }
                // The operation value checked above is not passed on, because the constructor
                // writes "READ" itself. Only the addressing, the data, the service error and the
                // error info reach the new instance.
                return new FFReadResponse(transactionId, index, subIndex, readData, serviceError, errorInfo);
            }
            /// <summary>
            /// FFReadResponse constructor
            /// Initialises a new instance of the FFReadResponse class with transaction ID, Index.
            /// </summary>
            /// <param name="transactionId">Specify the transaction Id to be added</param>
            /// <param name="index">Specify the index value to be added</param>   
            /// <param name="readData">Specify the readdata value to be added</param>
            /// <param name="serviceError">Specify the response code from the communication device</param>
            /// <param name="errorInfo">Specify the CommunicationError</param>
            public FFReadResponse(String transactionId, UInt32 index,  byte[] readData,  Int32 serviceError, CommunicationError errorInfo)
                : this(transactionId, index, 0, readData, serviceError, errorInfo)
            {
            }

            /// <summary>
            /// Main constructor that the five-argument overload chains into. The error info goes to
            /// the base constructor together with the FF protocol tag, and the other values become
            /// parameters. A sub index of 0 is stored as given and later reads as "no sub index" in
            /// IsSubIndexValid; the shorter overload passes exactly that 0.
            /// </summary>
            public FFReadResponse(String transactionId, UInt32 index, UInt32 subIndex, byte[] readData, Int32 serviceError, CommunicationError errorInfo)
                : base(transactionId, CommunicationProtocol.FF, errorInfo) {
                // This string is what Cast compares against. If it is changed here and not in
                // Cast, a response rebuilt from these parameters would be rejected.
                SetParameter(ParamKeyOperation, "READ");
                SetParameter(ParamKeyIndex, index);
                // The sub index is set even when it is 0, so GetSubIndex always finds a boxed
                // UInt32 for instances built here.
                SetParameter(ParamKeySubIndex, subIndex);
                SetParameter(ParamKeyReadData, readData);
                SetParameter(ParamKeyServiceError, serviceError);

            }

            /// <summary>
            /// Gets the operation
            /// </summary> 
            /// <returns>The operation used when reading from the network</returns>
            public String GetOperation() {
                return (String)(GetParameter(ParamKeyOperation));
            }
            /// <summary>
            /// Gets the index
            /// </summary> 
            /// <returns>The index that was read</returns>
            public UInt32 GetIndex() {
                // The cast unboxes, so it succeeds only when the stored value is exactly a UInt32.
                // The constructor guarantees this for the value it set.
                return (UInt32)(GetParameter(ParamKeyIndex));
            }
            /// <summary>
            /// Gets the sub index
            /// </summary> 
            /// <returns>The sub index that was read</returns>
            public UInt32 GetSubIndex() {
                return (UInt32)(GetParameter(ParamKeySubIndex));
            }
            /// <summary>
            /// Treats 0 as "no sub index". Example: new FFReadResponse("t1", 5, data, 0, null)
            /// chains with sub index 0, so this returns false; passing 3 as the sub index to the
            /// six-argument constructor makes it return true. A genuine sub index of 0 therefore
            /// cannot be told apart from none.
            /// </summary>
            public bool IsSubIndexValid() {
                return (UInt32)(GetParameter(ParamKeySubIndex)) != 0;
            }
            /// <summary>
            ///Gets the data. 
            /// </summary> 
            /// <returns>The data read from the device</returns>
            public byte[] GetReadData() {
                // This getter makes no copy; whatever array GetParameter returns is passed
                // straight to the caller.
                return (byte[])GetParameter(ParamKeyReadData);
            }
            /// <summary>
            /// Gets the service error
            /// </summary>
            /// <returns>The response code from the communication device</returns>
            public Int32 GetServiceError() {
                // Cast reads this key as CommunicationParameter<int> and the constructor stores an
                // Int32, so both sides agree on the boxed type this cast expects.
                return (Int32)(GetParameter(ParamKeyServiceError));
            }
            /// <summary>
            /// These keys are per-class statics. The same strings appear in the other classes of
            /// this namespace, which is what lets OPERATION, INDEX, SUB_INDEX and ServiceError be
            /// read across types. Renaming one here but not in the other classes would break that.
            /// </summary>
            private static string ParamKeyOperation = "OPERATION";
            private static string ParamKeyIndex = "INDEX";
            private static string ParamKeySubIndex = "SUB_INDEX";
            /// <summary>
            /// Must stay the same as the read data key in FFGetODResponse, because both classes
            /// store their returned bytes under this name.
            /// </summary>
            private static string ParamKeyReadData = "ReadData";
            private static string ParamKeyServiceError = "ServiceError";
        }
        /// <summary>
        /// Request to write bytes to an FF index and optional sub index, with optional block
        /// information. It is the only FF class here that carries block info.
        /// </summary>
        public class FFWriteRequest : TransactionRequest {
            /// <summary>
            /// Follows the same extraction pattern as the responses but reads no service error or
            /// error info. Sub index and block info use the extra true argument. The request is
            /// rebuilt through the five-argument constructor, so a block info that comes back null
            /// is passed on as null.
            /// </summary>
            public static FFWriteRequest Cast(TransactionRequest genericTransaction) {
                string transactionId = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyTransactionId), ParamKeyTransactionId);
                string operation = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyOperation), ParamKeyOperation);
                UInt32 index = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeyIndex), ParamKeyIndex);
                UInt32 subIndex = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeySubIndex), ParamKeySubIndex, true);
                byte[] writeData = CommunicationParameter<byte[]>.Get(genericTransaction.GetParameter(ParamKeyWriteData), ParamKeyWriteData);
                FFBlockInformation blockInfo = CommunicationParameter<FFBlockInformation>.Get(genericTransaction.GetParameter(ParamKeyBlockInfo), ParamKeyBlockInfo, true);

                // Only "WRITE" passes. A transaction marked "READ" raises an ArgumentException
                // that names OPERATION, the value found and the value expected.
                if (operation != "WRITE")
                {
                    throw new System.ArgumentException(System.String.Format("Communication parameter '{0}' has invalid value '{1}' (expected '{2}')", ParamKeyOperation, operation, "WRITE"));
                }
                return new FFWriteRequest(transactionId, index, subIndex, writeData,blockInfo);
            }
            /// <summary>
            /// Shortest overload: sub index 0 and no block info. All four overloads end in the
            /// five-argument constructor, so every instance has all five parameters set.
            /// </summary>
            public FFWriteRequest(String transactionId, UInt32 index, byte[] writeData)
                : this(transactionId, index, 0, writeData, null)
            {
            }
            /// <summary>
            /// Requests pass no error info to the base constructor; only the response classes hand
            /// one over.
            /// </summary>
            public FFWriteRequest(String transactionId, UInt32 index, UInt32 subIndex, byte[] writeData, FFBlockInformation blockInfo)
                : base(transactionId, CommunicationProtocol.FF) 
            {
                SetParameter(ParamKeyOperation, "WRITE");
                SetParameter(ParamKeyIndex, index);
                SetParameter(ParamKeySubIndex, subIndex);
                SetParameter(ParamKeyWriteData, writeData);
                // Block info is stored even when null. GetBlockInfo reads it with as, so a null
                // value comes back as null instead of throwing.
                SetParameter(ParamKeyBlockInfo, blockInfo);
            }
            /// <summary>
            /// Overload with a sub index but without block info; the block info parameter is stored
            /// as null.
            /// </summary>
            public FFWriteRequest(String transactionId, UInt32 index, UInt32 subIndex, byte[] writeData)
                : this(transactionId, index,subIndex,writeData, null)
            {
            }
            /// <summary>
            /// Overload with block info but without a sub index; the stored 0 makes IsSubIndexValid
            /// return false.
            /// </summary>
            public FFWriteRequest(String transactionId, UInt32 index, byte[] writeData, FFBlockInformation blockInfo)
                : this(transactionId, index,0,writeData, blockInfo)
            {
            }
            public String GetOperation()
            {
                return (String)(GetParameter(ParamKeyOperation));
            }
            public UInt32 GetIndex() {
                return (UInt32)(GetParameter(ParamKeyIndex));
            }
            public UInt32 GetSubIndex() {
                return (UInt32)(GetParameter(ParamKeySubIndex));
            }
            /// <summary>
            /// Uses the same zero rule. For example, new FFWriteRequest("t", 7, bytes) stores sub
            /// index 0, so this returns false.
            /// </summary>
            public bool IsSubIndexValid() {
                return (UInt32)(GetParameter(ParamKeySubIndex)) != 0;
            }
            /// <summary>
            /// Neither the constructors nor this getter check the data for null or zero length; the
            /// array is carried as it was given.
            /// </summary>
            public byte[] GetWriteData()
            {
                return (byte[])GetParameter(ParamKeyWriteData);

            }
            public FFBlockInformation GetBlockInfo()
            {
              // Uses as rather than a cast. When the stored value is null or not an
              // FFBlockInformation, the result is null instead of an InvalidCastException. Callers
              // must handle null, which the overloads without block info always produce.
              return GetParameter(ParamKeyBlockInfo) as FFBlockInformation;
            }
            private static String ParamKeyOperation = "OPERATION";
            private static String ParamKeyIndex = "INDEX";
            private static String ParamKeySubIndex = "SUB_INDEX";
            /// <summary>
            /// WriteData and BLOCKINFO appear only in this class. The Profibus and Profinet write
            /// requests store their data under REQUEST instead.
            /// </summary>
            private static String ParamKeyWriteData = "WriteData";
            private static String ParamKeyBlockInfo = "BLOCKINFO";
        }
        /// <summary>
        /// Result of an FF write. It echoes the index and sub index and carries the device's
        /// service error plus an error info handed to the base. It has no data payload.
        /// </summary>
        public class FFWriteResponse : TransactionResponse {
            /// <summary>
            /// The parameter is typed TransactionRequest, as in the other FF Cast methods, while
            /// the Profibus and Profinet response Cast methods take a TransactionResponse.
            /// ServiceError is fetched like the index, and error info gets the extra true argument.
            /// </summary>
            public static FFWriteResponse Cast(TransactionRequest genericTransaction) {
                String transactionId = CommunicationParameter<String>.Get(genericTransaction.GetParameter(ParamKeyTransactionId), ParamKeyTransactionId);
                String operation = CommunicationParameter<String>.Get(genericTransaction.GetParameter(ParamKeyOperation), ParamKeyOperation);
                // This line writes the full namespace, but it names the same
                // CommunicationParameter type imported at the top, so it behaves like the
                // neighboring lines.
                UInt32 index = Fenvaza.Postal.Xdd2.CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeyIndex), ParamKeyIndex);
                UInt32 subIndex = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeySubIndex), ParamKeySubIndex, true);
                Int32 serviceError = CommunicationParameter<Int32>.Get(genericTransaction.GetParameter(ParamKeyServiceError), ParamKeyServiceError);
                CommunicationError errorInfo = CommunicationParameter<CommunicationError>.Get(genericTransaction.GetParameter(ParamKeyErrorInfo), ParamKeyErrorInfo, true);

                // The comparison is an ordinary string inequality, so it is case-sensitive; for
                // example, "write" is rejected here.
                if (operation != "WRITE")
                {
                    throw new System.ArgumentException(System.String.Format("Communication parameter '{0}' has invalid value '{1}' (expected '{2}')", ParamKeyOperation, operation, "WRITE"));
                }
                // Rebuilding through the five-argument constructor keeps the sub index exactly as
                // fetched, including 0.
                return new FFWriteResponse(transactionId, index, subIndex, serviceError, errorInfo);
            }
            /// <summary>
            /// Overload without a sub index; it stores 0, which IsSubIndexValid reports as false.
            /// </summary>
            public FFWriteResponse(String transactionId, UInt32 index, Int32 serviceError, CommunicationError errorInfo)
                : this(transactionId, index,0, serviceError, errorInfo)
            {
            }
            /// <summary>
            /// Stores four parameters plus the base-held error info. There is no data key, so this
            /// class offers no data getter.
            /// </summary>
            public FFWriteResponse(String transactionId, UInt32 index, UInt32 subIndex, Int32 serviceError, CommunicationError errorInfo)
                 : base(transactionId, CommunicationProtocol.FF, errorInfo)
            {
                SetParameter(ParamKeyOperation, "WRITE");
                SetParameter(ParamKeyIndex, index);
                SetParameter(ParamKeySubIndex, subIndex);
                SetParameter(ParamKeyServiceError, serviceError);

            }
            public String GetOperation() {
                return (String)(GetParameter(ParamKeyOperation));
            }
            public UInt32 GetIndex() {
                return (UInt32)(GetParameter(ParamKeyIndex));
            }
            public UInt32 GetSubIndex() {
                return (UInt32)(GetParameter(ParamKeySubIndex));
            }
            /// <summary>
            /// Returns true only for a nonzero sub index, as in the other FF classes.
            /// </summary>
            public bool IsSubIndexValid() {
                return (UInt32)(GetParameter(ParamKeySubIndex)) != 0;
            }
            /// <summary>
            /// This unboxing matches the Int32 that both the constructor and Cast use for the
            /// service error.
            /// </summary>
            public Int32 GetServiceError() {
                return (Int32)(GetParameter(ParamKeyServiceError));
            }
            /// <summary>
            /// These keys are spelled like FFWriteRequest's OPERATION, INDEX and SUB_INDEX and like
            /// FFReadResponse's ServiceError, so the same parameter names serve the request and
            /// both responses.
            /// </summary>
            private static String ParamKeyOperation = "OPERATION";
            private static String ParamKeyIndex = "INDEX";
            private static String ParamKeySubIndex = "SUB_INDEX";
            private static String ParamKeyServiceError = "ServiceError";
        }
        /// <summary>
        /// Request for the GETOD operation, addressed by an index alone. It carries no sub index,
        /// data or block info.
        /// </summary>
        public class FFGetODRequest : TransactionRequest {
            /// <summary>
            /// Reads only the transaction id, the operation and the index; any other parameters on
            /// the generic transaction are ignored.
            /// </summary>
            public static FFGetODRequest Cast(TransactionRequest genericTransaction) {
                String transactionId = CommunicationParameter<String>.Get(genericTransaction.GetParameter(ParamKeyTransactionId), ParamKeyTransactionId);
                String operation = CommunicationParameter<String>.Get(genericTransaction.GetParameter(ParamKeyOperation), ParamKeyOperation);
                UInt32 index = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeyIndex), ParamKeyIndex);

                // The check needs exactly "GETOD", the string the constructor writes. Because the
                // comparison is case-sensitive, "GetOD" is rejected with an ArgumentException.
                if (operation != "GETOD") {
                    throw new System.ArgumentException(System.String.Format("Communication parameter '{0}' has invalid value '{1}' (expected '{2}')", ParamKeyOperation, operation, "GETOD"));
                }
                return new FFGetODRequest(transactionId, index);
            }
            /// <summary>
            /// Sets only two parameters, so GetIndex and GetOperation are the only values this
            /// request exposes beyond the base.
            /// </summary>
            public FFGetODRequest(String transactionId, UInt32 index)
                : base(transactionId, CommunicationProtocol.FF) 
            {
                SetParameter(ParamKeyOperation, "GETOD");
                SetParameter(ParamKeyIndex, index);
            }
            public String GetOperation() {
                return (String)(GetParameter(ParamKeyOperation));
            }
            /// <summary>
            /// The cast unboxes the UInt32 written by the constructor.
            /// </summary>
            public UInt32 GetIndex() {
                return (UInt32)(GetParameter(ParamKeyIndex));
            }
            private static String ParamKeyOperation = "OPERATION";
            private static String ParamKeyIndex = "INDEX";
        }
        /// <summary>
        /// Answer to GETOD: the index plus the returned bytes and an error info held by the base.
        /// Unlike the FF read response, it has no service error and no sub index.
        /// </summary>
        public class FFGetODResponse : TransactionResponse {
            public static FFGetODResponse Cast(TransactionRequest genericTransaction) {
                String transactionId = CommunicationParameter<String>.Get(genericTransaction.GetParameter(ParamKeyTransactionId), ParamKeyTransactionId);
                String operation = CommunicationParameter<String>.Get(genericTransaction.GetParameter(ParamKeyOperation), ParamKeyOperation);
                UInt32 index = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeyIndex), ParamKeyIndex);
                // The read data is fetched without the extra true argument, like the index,
                // whereas the error info is fetched with it.
                byte[] readData = CommunicationParameter<byte[]>.Get(genericTransaction.GetParameter(ParamKeyReadData), ParamKeyReadData);
                CommunicationError errorInfo = CommunicationParameter<CommunicationError>.Get(genericTransaction.GetParameter(ParamKeyErrorInfo), ParamKeyErrorInfo, true);

                if (operation != "GETOD") {

                    throw new System.ArgumentException(System.String.Format("Communication parameter '{0}' has invalid value '{1}' (expected '{2}')", ParamKeyOperation, operation, "GETOD"));
                }
                // The argument order is transaction id, index, data, error info. This matches the
                // constructor below, which has no sub index slot.
                return new FFGetODResponse(transactionId, index, readData, errorInfo);
            }
            /// <summary>
            /// The error info goes to the base together with the FF protocol tag, in the same way
            /// as the other FF responses.
            /// </summary>
            public FFGetODResponse(String transactionId, UInt32 index, byte[] readData, CommunicationError errorInfo)
                : base(transactionId, CommunicationProtocol.FF, errorInfo) {
                SetParameter(ParamKeyOperation, "GETOD");
                SetParameter(ParamKeyIndex, index);
                // Stored under the same ReadData key as in FFReadResponse.
                SetParameter(ParamKeyReadData, readData);

            }
            public String GetOperation() {
                return (String)(GetParameter(ParamKeyOperation));
            }
            public UInt32 GetIndex() {
                return (UInt32)(GetParameter(ParamKeyIndex));
            }
            /// <summary>
            /// The array comes back exactly as GetParameter returns it; this class performs no
            /// length or null check.
            /// </summary>
            public byte[] GetReadData() {
                return (byte[])GetParameter(ParamKeyReadData);
            }
            private static String ParamKeyOperation = "OPERATION";
            private static String ParamKeyIndex = "INDEX";
            private static string ParamKeyReadData = "ReadData";
        }
        /// <summary>
        /// Read request addressed by a slot and an index, both single bytes, so each lies in 0–255.
        /// There is no sub index and no data.
        /// </summary>
        public class ProfibusReadRequest : TransactionRequest {
            public static ProfibusReadRequest Cast(TransactionRequest genericTransaction) {
                string transactionId = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyTransactionId), ParamKeyTransactionId);
                string operation = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyOperation), ParamKeyOperation);
                // The slot and index are fetched as byte, matching the type the constructor
                // stores, so the getters' byte casts succeed on rebuilt instances.
                byte slot = CommunicationParameter<byte>.Get(genericTransaction.GetParameter(ParamKeySlot), ParamKeySlot);
                byte index = CommunicationParameter<byte>.Get(genericTransaction.GetParameter(ParamKeyIndex), ParamKeyIndex);

                // Only "READ" passes; any other operation, including null, raises an
                // ArgumentException.
                if (operation != "READ")
                {
                    throw new System.ArgumentException(System.String.Format("Communication parameter '{0}' has invalid value '{1}' (expected '{2}')", ParamKeyOperation, operation, "READ"));
                }
                // Argument order is slot, then index. Both are bytes, so swapping them would still
                // compile.
                return new ProfibusReadRequest(transactionId,slot,index);
            }
            /// <summary>
            /// Tags the transaction with CommunicationProtocol.PROFIBUS. Requests pass no error
            /// info to the base.
            /// </summary>
            public ProfibusReadRequest(string transactionId, byte slot, byte index)
                : base(transactionId, CommunicationProtocol.PROFIBUS)
            {
                SetParameter(ParamKeyOperation,"READ");
                SetParameter(ParamKeySlot,slot);
                SetParameter(ParamKeyIndex, index);
            }
            public String GetOperation() {
                return (String)(GetParameter(ParamKeyOperation));
            }
            /// <summary>
            /// The cast unboxes a byte. A value stored under SLOT as any other type, for example an
            /// int, would make this throw InvalidCastException; instances built by the constructor
            /// hold a byte.
            /// </summary>
            public byte GetSlot() {
                return (byte)(GetParameter(ParamKeySlot));
            }
            public byte GetIndex() {
                return (byte)(GetParameter(ParamKeyIndex));
            }
            private static String ParamKeyOperation = "OPERATION";
            private static String ParamKeySlot = "SLOT";
            private static String ParamKeyIndex = "INDEX";
        }
        /// <summary>
        /// Answer to a Profibus read. It carries the reply bytes and a separate byte array of
        /// response codes, alongside an int service error and the error info held by the base.
        /// </summary>
        public class ProfibusReadResponse : TransactionResponse {
            /// <summary>
            /// Fetches eight values from the generic response; only the error info uses the extra
            /// true argument, so the reply data and the response codes are fetched the same way as
            /// the addressing fields.
            /// </summary>
            public static ProfibusReadResponse Cast(TransactionResponse genericTransaction) {
                string transactionId = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyTransactionId), ParamKeyTransactionId);
                string operation = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyOperation), ParamKeyOperation);
                byte slot = CommunicationParameter<byte>.Get(genericTransaction.GetParameter(ParamKeySlot), ParamKeySlot);
                byte index = CommunicationParameter<byte>.Get(genericTransaction.GetParameter(ParamKeyIndex), ParamKeyIndex);
                byte[] replyData = CommunicationParameter<byte[]>.Get(genericTransaction.GetParameter(ParamKeyReplyData), ParamKeyReplyData);
                // The response codes arrive as a byte array rather than a single value; this class
                // stores and returns them without interpreting any entry.
                byte[] responseCodes = CommunicationParameter<byte[]>.Get(genericTransaction.GetParameter(ParamKeyResponseCodes), ParamKeyResponseCodes);
                int serviceError = CommunicationParameter<int>.Get(genericTransaction.GetParameter(ParamKeyServiceError), ParamKeyServiceError);
                CommunicationError errorInfo = CommunicationParameter<CommunicationError>.Get(genericTransaction.GetParameter(ParamKeyErrorInfo), ParamKeyErrorInfo, true);


                if (operation != "READ")
                {
                    throw new System.ArgumentException(System.String.Format("Communication parameter '{0}' has invalid value '{1}' (expected '{2}')", ParamKeyOperation, operation, "READ"));
                }
                // Reply data comes before response codes. Both are byte[], so swapping them would
                // compile without warning and silently exchange the two getters' results.
                return new ProfibusReadResponse(transactionId,slot,index,replyData,responseCodes,serviceError, errorInfo);
            }
            /// <summary>
            /// Sets six parameters and passes the error info to the base with the PROFIBUS tag.
            /// </summary>
            public ProfibusReadResponse(string transactionId, byte slot, byte index, byte[] replyData, byte[] responseCodes, int serviceError, CommunicationError errorInfo)
                : base(transactionId, CommunicationProtocol.PROFIBUS, errorInfo) 
            {
                SetParameter(ParamKeyOperation, "READ");	
                SetParameter(ParamKeySlot, slot);
                SetParameter(ParamKeyIndex, index);
                SetParameter(ParamKeyReplyData, replyData); 
                SetParameter(ParamKeyResponseCodes, responseCodes);
                // The int service error is stored under the same ServiceError key as in the FF
                // responses.
                SetParameter(ParamKeyServiceError, serviceError);	
                
		    }
            public String GetOperation() {
                return (String)(GetParameter(ParamKeyOperation));
            }
            public byte GetSlot() {
                return (byte)(GetParameter(ParamKeySlot));
            }
            public byte GetIndex() {
                return (byte)(GetParameter(ParamKeyIndex));
            }
            /// <summary>
            /// The reply bytes are returned as stored under REPLY; no length is checked here.
            /// </summary>
            public byte[] GetReplyData() {
                return (byte[])(GetParameter(ParamKeyReplyData));
            }
            /// <summary>
            /// The response codes are returned as stored, separately from the reply data.
            /// </summary>
            public byte[] GetResponseCodes() {
                return (byte[])(GetParameter(ParamKeyResponseCodes));
            }
            public int GetServiceError() {
                return (int)(GetParameter(ParamKeyServiceError));
            }
            private static String ParamKeyOperation = "OPERATION";
            private static String ParamKeySlot = "SLOT";
            private static String ParamKeyIndex = "INDEX";
            /// <summary>
            /// REPLY and RESPONSE_CODES are spelled the same in ProfinetReadResponse, so both read
            /// responses store their payload under matching names.
            /// </summary>
            private static String ParamKeyReplyData = "REPLY";
            private static String ParamKeyResponseCodes = "RESPONSE_CODES";
            private static String ParamKeyServiceError = "ServiceError";
        }
        /// <summary>
        /// Write request that sends requestData to a byte slot and index. The data is stored under
        /// REQUEST rather than the FF WriteData key, so the FF and Profibus write requests do not
        /// share a data parameter.
        /// </summary>
        public class ProfibusWriteRequest : TransactionRequest {
            public static ProfibusWriteRequest Cast(TransactionRequest genericTransaction) {
                string transactionId = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyTransactionId), ParamKeyTransactionId);
                string operation = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyOperation), ParamKeyOperation);
                byte slot = CommunicationParameter<byte>.Get(genericTransaction.GetParameter(ParamKeySlot), ParamKeySlot);
                byte index = CommunicationParameter<byte>.Get(genericTransaction.GetParameter(ParamKeyIndex), ParamKeyIndex);
                // The request data is fetched without the extra true argument, like the slot and
                // index.
                byte[] requestData = CommunicationParameter<byte[]>.Get(genericTransaction.GetParameter(ParamKeyRequestData), ParamKeyRequestData);

                // Only "WRITE" passes the check, and the comparison is case-sensitive.
                if (operation != "WRITE")
                {
                    throw new System.ArgumentException(System.String.Format("Communication parameter '{0}' has invalid value '{1}' (expected '{2}')", ParamKeyOperation, operation, "WRITE"));
                }
                // Argument order is slot, index, data, which matches the constructor below.
                return new ProfibusWriteRequest(transactionId,slot,index,requestData);
            }
            /// <summary>
            /// Sets four parameters under the PROFIBUS tag; a request carries no error info.
            /// </summary>
            public ProfibusWriteRequest(string transactionId, byte slot, byte index, byte[] requestData)
                : base(transactionId, CommunicationProtocol.PROFIBUS)
            {
                SetParameter(ParamKeyOperation, "WRITE");
                SetParameter(ParamKeySlot, slot);
                SetParameter(ParamKeyIndex, index);
                SetParameter(ParamKeyRequestData, requestData);
            }
            public String GetOperation() {
                return (String)(GetParameter(ParamKeyOperation));
            }
            /// <summary>
            /// The data comes back as stored; this class does not check it for null or zero length.
            /// </summary>
            public byte[] GetRequestData() {
                return (byte[])(GetParameter(ParamKeyRequestData));
            }
            /// <summary>
            /// The byte unboxing matches the byte slot the constructor stores.
            /// </summary>
            public byte GetSlot() {
                return (byte)(GetParameter(ParamKeySlot));
            }
            public byte GetIndex() {
                return (byte)(GetParameter(ParamKeyIndex));
            }
            private static String ParamKeyOperation = "OPERATION";
            private static String ParamKeySlot = "SLOT";
            private static String ParamKeyIndex = "INDEX";
            /// <summary>
            /// REQUEST is also the data key in ProfinetWriteRequest.
            /// </summary>
            private static String ParamKeyRequestData = "REQUEST";
        }
        /// <summary>
        /// Answer to a Profibus write: slot, index, response codes and service error, with the
        /// error info held by the base. Unlike the read response, it has no reply data.
        /// </summary>
        public class ProfibusWriteResponse : TransactionResponse {
            /// <summary>
            /// Fetches seven values; only the error info uses the extra true argument.
            /// </summary>
            public static ProfibusWriteResponse Cast(TransactionResponse genericTransaction) {
                string transactionId = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyTransactionId), ParamKeyTransactionId);
                string operation = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyOperation), ParamKeyOperation);
                byte slot = CommunicationParameter<byte>.Get(genericTransaction.GetParameter(ParamKeySlot), ParamKeySlot);
                byte index = CommunicationParameter<byte>.Get(genericTransaction.GetParameter(ParamKeyIndex), ParamKeyIndex);
                byte[] responseCodes = CommunicationParameter<byte[]>.Get(genericTransaction.GetParameter(ParamKeyResponseCodes), ParamKeyResponseCodes);
                int serviceError = CommunicationParameter<int>.Get(genericTransaction.GetParameter(ParamKeyServiceError), ParamKeyServiceError);
                CommunicationError errorInfo = CommunicationParameter<CommunicationError>.Get(genericTransaction.GetParameter(ParamKeyErrorInfo), ParamKeyErrorInfo, true);

                // A response marked "READ" is rejected here even if all other fields are present.
                if (operation != "WRITE")
                {
                    throw new System.ArgumentException(System.String.Format("Communication parameter '{0}' has invalid value '{1}' (expected '{2}')", ParamKeyOperation, operation, "WRITE"));
                }
                // The six arguments are passed in constructor order, with the response codes
                // before the service error.
                return new ProfibusWriteResponse(transactionId,slot,index,responseCodes,serviceError, errorInfo);
            }
            /// <summary>
            /// Passes the error info and the PROFIBUS tag to the base, then stores five parameters.
            /// </summary>
            public ProfibusWriteResponse(String transactionId, byte slot, byte index, byte[] responseCodes, int serviceError, CommunicationError errorInfo)
                
                : base(transactionId, CommunicationProtocol.PROFIBUS, errorInfo) 
            {
                SetParameter(ParamKeyOperation, "WRITE");
                SetParameter(ParamKeySlot, slot);
                SetParameter(ParamKeyIndex, index); 
                SetParameter(ParamKeyResponseCodes, responseCodes); 
                SetParameter(ParamKeyServiceError, serviceError);
                
	        }
            public String GetOperation() {
                return (String)(GetParameter(ParamKeyOperation));
            }
            public byte GetSlot() {
                return (byte)(GetParameter(ParamKeySlot));
            }
            public byte GetIndex() {
                return (byte)(GetParameter(ParamKeyIndex));
            }
            /// <summary>
            /// The response codes are returned as stored; their entries are not checked here.
            /// </summary>
            public byte[] GetResponseCodes() {
                return (byte[])(GetParameter(ParamKeyResponseCodes));
            }
            /// <summary>
            /// The int unboxing matches the int service error the constructor stores.
            /// </summary>
            public int GetServiceError() {
                return (int)(GetParameter(ParamKeyServiceError));
            }
            private static String ParamKeyOperation = "OPERATION";
            private static String ParamKeySlot = "SLOT";
            private static String ParamKeyIndex = "INDEX";
            /// <summary>
            /// These keys match ProfibusReadResponse's RESPONSE_CODES and ServiceError.
            /// </summary>
            private static String ParamKeyResponseCodes = "RESPONSE_CODES";
            private static String ParamKeyServiceError = "ServiceError";
        }
        /// <summary>
        /// Read request addressed by four UInt32 values: slot, sub slot, index and api. It carries
        /// no data. SLOT and INDEX share their spelling with the Profibus classes but hold UInt32
        /// here instead of byte.
        /// </summary>
        public class ProfinetReadRequest : TransactionRequest {
            /// <summary>
            /// All four address fields are fetched without the extra true argument, unlike the FF
            /// sub index.
            /// </summary>
            public static ProfinetReadRequest Cast(TransactionRequest genericTransaction) {
                string transactionId = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyTransactionId), ParamKeyTransactionId);
                string operation = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyOperation), ParamKeyOperation);
                UInt32 slot = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeySlot), ParamKeySlot);
                UInt32 subSlot = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeySubSlot), ParamKeySubSlot);
                UInt32 index = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeyIndex), ParamKeyIndex);
                UInt32 api = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeyApi), ParamKeyApi);

                if (operation != "READ")
                {
                    throw new System.ArgumentException(System.String.Format("Communication parameter '{0}' has invalid value '{1}' (expected '{2}')", ParamKeyOperation, operation, "READ"));
                }
                // Slot, sub slot, index and api are all UInt32, so any swap of these four
                // arguments compiles without warning.
                return new ProfinetReadRequest(transactionId,slot,subSlot,index,api);
            }
            /// <summary>
            /// Passes CommunicationProtocol.PROFIBUS to the base, the same value the Profibus
            /// classes pass. The SUBSLOT and API parameters are set only by the Profinet classes.
            /// </summary>
            public ProfinetReadRequest(string transactionId, UInt32 slot, UInt32 subSlot, UInt32 index, UInt32 api)
                : base(transactionId, CommunicationProtocol.PROFIBUS)
            {
                SetParameter(ParamKeyOperation, "READ");
                SetParameter(ParamKeySlot, slot);
                SetParameter(ParamKeySubSlot, subSlot);
                SetParameter(ParamKeyIndex, index);
                SetParameter(ParamKeyApi, api);
            }
            public String GetOperation() {
                return (String)(GetParameter(ParamKeyOperation));
            }
            /// <summary>
            /// The cast unboxes a UInt32 here, whereas the Profibus classes read a byte under the
            /// same SLOT key.
            /// </summary>
            public UInt32 GetSlot() {
                return (UInt32)(GetParameter(ParamKeySlot));
            }
            public UInt32 GetSubSlot() {
                return (UInt32)(GetParameter(ParamKeySubSlot));
            }
            public UInt32 GetIndex() {
                return (UInt32)(GetParameter(ParamKeyIndex));
            }
            /// <summary>
            /// Returns the api value stored under API, a key used only by the Profinet classes.
            /// </summary>
            public UInt32 GetApi() {
                return (UInt32)(GetParameter(ParamKeyApi));
            }
            private static String ParamKeyOperation = "OPERATION";
            private static String ParamKeySlot = "SLOT";
            private static String ParamKeySubSlot = "SUBSLOT";
            private static String ParamKeyIndex = "INDEX";
            private static String ParamKeyApi = "API";
        }
        /// <summary>
        /// Answer to a Profinet read. It combines the four-part address with reply bytes, response
        /// codes, an int service error and the base-held error info.
        /// </summary>
        public class ProfinetReadResponse : TransactionResponse {
            /// <summary>
            /// Fetches ten values from the generic response; only the error info uses the extra
            /// true argument.
            /// </summary>
            public static ProfinetReadResponse Cast(TransactionResponse genericTransaction) {
                string transactionId = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyTransactionId), ParamKeyTransactionId);
                string operation = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyOperation), ParamKeyOperation);
                UInt32 slot = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeySlot), ParamKeySlot);
                UInt32 subSlot = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeySubSlot), ParamKeySubSlot);
                UInt32 index = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeyIndex), ParamKeyIndex);
                UInt32 api = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeyApi), ParamKeyApi);
                byte[] replyData = CommunicationParameter<byte[]>.Get(genericTransaction.GetParameter(ParamKeyReplyData), ParamKeyReplyData);
                byte[] responseCodes = CommunicationParameter<byte[]>.Get(genericTransaction.GetParameter(ParamKeyResponseCodes), ParamKeyResponseCodes);
                int serviceError = CommunicationParameter<int>.Get(genericTransaction.GetParameter(ParamKeyServiceError), ParamKeyServiceError);
                CommunicationError errorInfo = CommunicationParameter<CommunicationError>.Get(genericTransaction.GetParameter(ParamKeyErrorInfo), ParamKeyErrorInfo, true);


                // Only "READ" passes; the message names OPERATION and the value found.
                if (operation != "READ")
                {
                    throw new System.ArgumentException(System.String.Format("Communication parameter '{0}' has invalid value '{1}' (expected '{2}')", ParamKeyOperation, operation, "READ"));
                }
                // The four UInt32 address values come first and the two byte[] payloads after
                // them, in constructor order; a swap within either group would still compile.
                return new ProfinetReadResponse(transactionId,slot,subSlot,index,api, replyData,responseCodes,serviceError, errorInfo);
            }
            /// <summary>
            /// Sets eight parameters and hands the error info and the PROFIBUS tag to the base.
            /// </summary>
            public ProfinetReadResponse(string transactionId, UInt32 slot, UInt32 subSlot, UInt32 index, UInt32 api, byte[] replyData, byte[] responseCodes, int serviceError, CommunicationError errorInfo)
                : base(transactionId, CommunicationProtocol.PROFIBUS, errorInfo) {
                SetParameter(ParamKeyOperation, "READ");
                SetParameter(ParamKeySlot, slot);
                SetParameter(ParamKeySubSlot, subSlot);
                SetParameter(ParamKeyIndex, index);
                SetParameter(ParamKeyApi, api);
                SetParameter(ParamKeyReplyData, replyData);
                SetParameter(ParamKeyResponseCodes, responseCodes);
                SetParameter(ParamKeyServiceError, serviceError);

            }
            public String GetOperation() {
                return (String)(GetParameter(ParamKeyOperation));
            }
            public UInt32 GetSlot() {
                return (UInt32)(GetParameter(ParamKeySlot));
            }
            public UInt32 GetSubSlot() {
                return (UInt32)(GetParameter(ParamKeySubSlot));
            }
            public UInt32 GetIndex() {
                return (UInt32)(GetParameter(ParamKeyIndex));
            }
            public UInt32 GetApi() {
                return (UInt32)(GetParameter(ParamKeyApi));
            }
            /// <summary>
            /// The reply bytes are returned as stored under REPLY.
            /// </summary>
            public byte[] GetReplyData() {
                return (byte[])(GetParameter(ParamKeyReplyData));
            }
            /// <summary>
            /// The response codes are kept separate from the reply data, as in
            /// ProfibusReadResponse.
            /// </summary>
            public byte[] GetResponseCodes() {
                return (byte[])(GetParameter(ParamKeyResponseCodes));
            }
            public int GetServiceError() {
                return (int)(GetParameter(ParamKeyServiceError));
            }
            /// <summary>
            /// These keys repeat the spelling used by ProfinetReadRequest and ProfibusReadResponse,
            /// so each field keeps one name across those classes.
            /// </summary>
            private static String ParamKeyOperation = "OPERATION";
            private static String ParamKeySlot = "SLOT";
            private static String ParamKeySubSlot = "SUBSLOT";
            private static String ParamKeyIndex = "INDEX";
            private static String ParamKeyApi = "API";
            private static String ParamKeyReplyData = "REPLY";
            private static String ParamKeyResponseCodes = "RESPONSE_CODES";
            private static String ParamKeyServiceError = "ServiceError";
        }
        /// <summary>
        /// Write request carrying the four-part UInt32 address plus the bytes to write, with the
        /// data stored under REQUEST as in the Profibus write request.
        /// </summary>
        public class ProfinetWriteRequest : TransactionRequest {
            /// <summary>
            /// Fetches seven values; none of them uses the extra true argument.
            /// </summary>
            public static ProfinetWriteRequest Cast(TransactionRequest genericTransaction) {
                string transactionId = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyTransactionId), ParamKeyTransactionId);
                string operation = CommunicationParameter<string>.Get(genericTransaction.GetParameter(ParamKeyOperation), ParamKeyOperation);
                UInt32 slot = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeySlot), ParamKeySlot);
                UInt32 subSlot = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeySubSlot), ParamKeySubSlot);
                UInt32 index = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeyIndex), ParamKeyIndex);
                UInt32 api = CommunicationParameter<UInt32>.Get(genericTransaction.GetParameter(ParamKeyApi), ParamKeyApi);
                byte[] requestData = CommunicationParameter<byte[]>.Get(genericTransaction.GetParameter(ParamKeyRequestData), ParamKeyRequestData);

                // Only "WRITE" passes; a "READ" transaction raises an ArgumentException.
                if (operation != "WRITE")
                {
                    throw new System.ArgumentException(System.String.Format("Communication parameter '{0}' has invalid value '{1}' (expected '{2}')", ParamKeyOperation, operation, "WRITE"));
                }
                // The address values come in the order slot, sub slot, index, api and are followed
                // by the data, matching the constructor.
                return new ProfinetWriteRequest(transactionId,slot,subSlot,index,api,requestData);
            }
            /// <summary>
            /// Sets six parameters under the PROFIBUS tag; requests pass no error info to the base.
            /// </summary>
            public ProfinetWriteRequest(string transactionId, UInt32 slot, UInt32 subSlot, UInt32 index, UInt32 api, byte[] requestData)
                : base(transactionId, CommunicationProtocol.PROFIBUS)
            {
                SetParameter(ParamKeyOperation, "WRITE");
                SetParameter(ParamKeySlot, slot);
                SetParameter(ParamKeySubSlot, subSlot);
                SetParameter(ParamKeyIndex, index);
                SetParameter(ParamKeyApi, api);
                SetParameter(ParamKeyRequestData, requestData);
            }
            public String GetOperation() {
                return (String)(GetParameter(ParamKeyOperation));
            }
            /// <summary>
            /// The data comes back as stored; this class does not check it for null or zero length.
            /// </summary>
            public byte[] GetRequestData() {
                return (byte[])(GetParameter(ParamKeyRequestData));
            }
            public UInt32 GetSlot() {
                return (UInt32)(GetParameter(ParamKeySlot));
            }
            public UInt32 GetSubSlot() {
                return (UInt32)(GetParameter(ParamKeySubSlot));
            }
            public UInt32 GetIndex() {
                return (UInt32)(GetParameter(ParamKeyIndex));
            }
            public UInt32 GetApi() {
                return (UInt32)(GetParameter(ParamKeyApi));
            }
            /// <summary>
            /// Each key here is also used by ProfinetReadRequest except REQUEST, which is used by
            /// ProfibusWriteRequest.
            /// </summary>
            private static String ParamKeyOperation = "OPERATION";
            private static String ParamKeySlot = "SLOT";
            private static String ParamKeySubSlot = "SUBSLOT";
            private static String ParamKeyIndex = "INDEX";
            private static String ParamKeyApi = "API";
            private static String ParamKeyRequestData = "REQUEST";
        }
    }
}
