using System;
using System.Collections.Generic;

namespace ZALVAREN.Comtest
{
    /// <summary>
    /// The transactions of one run, worked through by a CommBase from CurrentTransactionIndex on.
    /// </summary>
    public class TransactionManager
    {
        public List<TransactionItem> Items = new List<TransactionItem>();
        public int CurrentTransactionIndex;
    }

    /// <summary>
    /// One read (upload) or write (download) of a VVO1/2 or VVO3 transaction definition, with the
    /// outcome of its run.
    /// </summary>
    public class TransactionItem
    {
        public enum Operations
        {
            upload,
            download
        }

        /// <summary>
        /// What CommViaVvoCom32Dll keeps for the item while telegrams are combined.
        /// </summary>
        public class VVOCom32DllStuff
        {
            public enum WorkState
            {
                unfinished,
                inWork,
                finished
            }
            public WorkState workState = WorkState.unfinished;
            public string curTelCommMode = "";
            public string sRequestBuffer = "";
            public int telPartLengthReq;
            public int telPartLengthRsp;
        }

        public Transaction TransactionDefinition;
        public Operations Operation;
        public VVOCom32DllStuff vvoCom32DllStuff = new VVOCom32DllStuff();
        public bool ValidResponse;
        public int ResponseState;
        public byte[] ResponseData;
        public bool ClearDataFieldsIfNoResponseData;
        public string lastError = "";

        public TransactionItem(Transaction transactionDefinition, Operations operation)
        {
            TransactionDefinition = transactionDefinition;
            Operation = operation;
        }

        public Vvo1Transaction TransactionDefinitionVVO1
        {
            get { return TransactionDefinition as Vvo1Transaction; }
        }

        public Vvo3Transaction TransactionDefinitionVVO3
        {
            get { return TransactionDefinition as Vvo3Transaction; }
        }

        /// <summary>
        /// All contents for SubIndex 0, else the one SubIndex selects (the bands from 70 and 140 on
        /// select the same positions as 1 on).
        /// </summary>
        private TransactionContent[] SelectedContent()
        {
            int subIndex = TransactionDefinitionVVO3.SubIndex;
            if (subIndex == 0)
            {
                return TransactionDefinitionVVO3.Content;
            }
            int i = subIndex - 1;
            if (subIndex >= Vvo3Transaction.IndexOffsetLimitMax)
            {
                i -= Vvo3Transaction.IndexOffsetLimitMax;
            }
            else if (subIndex >= Vvo3Transaction.IndexOffsetLimitMin)
            {
                i -= Vvo3Transaction.IndexOffsetLimitMin;
            }
            return new TransactionContent[] { TransactionDefinitionVVO3.Content[i] };
        }

        private static byte[] Encode(TransactionContent[] contents)
        {
            byte[] data = new byte[0];
            foreach (TransactionContent content in contents)
            {
                data = content.AddRequestData(data, content.Data);
            }
            return data;
        }

        /// <summary>
        /// The VVO3 values to write, in bus order.
        /// </summary>
        public byte[] GetRequestData()
        {
            return Encode(SelectedContent());
        }

        public byte[] GetUploadRequestData()
        {
            return Encode(TransactionDefinitionVVO3.ContentUploadRequest);
        }

        /// <summary>
        /// Decodes the response into the definition's values; false (lastError set) when the data
        /// are too short.
        /// </summary>
        public bool SetResponseData(byte[] data)
        {
            ResponseData = data;
            int idx = 0;
            if (TransactionDefinitionVVO3 != null)
            {
                foreach (TransactionContent content in SelectedContent())
                {
                    object value = content.ReadResponseData(data, ref idx);
                    if (value == null)
                    {
                        lastError = "Response too short for <" + content.ParameterName + ">";
                        return false;
                    }
                    content.Data = value;
                }
                return true;
            }
            Vvo1Transaction vvo1 = TransactionDefinitionVVO1;
            string[] dataPart = new string[vvo1.dataType.Length];
            for (int i = 0; i < dataPart.Length; i++)
            {
                Transaction.VVODataTypes type = vvo1.dataType[i].baseDataType;
                string[] values = new string[vvo1.dataType[i].multiplier];
                for (int j = 0; j < values.Length; j++)
                {
                    if (idx + VvoParameterG12.SizeOf(type) > data.Length)
                    {
                        lastError = "Response too short for " + vvo1.Name;
                        return false;
                    }
                    values[j] = VvoParameterG12.FromVvoBytes(type, data, idx);
                    idx += VvoParameterG12.SizeOf(type);
                }
                dataPart[i] = string.Join(";", values);
            }
            vvo1.ContentVVO1.dataPart = dataPart;
            return true;
        }
    }
}
