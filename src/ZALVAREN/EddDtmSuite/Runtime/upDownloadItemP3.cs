/*
 * Builds and runs the per-transaction items that move device parameter values between instance
 * variables and a CommPacket. GetUploadItemListP3 picks the parameters eligible for exchange and
 * makes one item per distinct G3 transaction, giving each a consecutive comm slot. SetDownloadData
 * writes variable values into that slot, and SetVariables reads the slot back into the variables.
 * GetErrorInfo turns the slot's parameter status into user text. The subindex picks either one
 * content entry of the transaction (1-based) or, when 0, all of them. The content list grows with
 * every SetDownloadData call because no member shown here clears it.
 */
using System;
using System.Collections;
using System.Diagnostics;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Verwaltung der ParameterDaten-Uploads an das Gerät (Verallgemeinert).
    /// </summary>
    class upDownloadItemP3 : IComparer, IComparable{
        #region Internal Classes
        /// <summary>
        /// Pairs a parameter name with the value string that SetDownloadData put into the packet
        /// for it.
        /// </summary>
        internal class ContentInfo{
            public string ParameterName;
            public string Value;

            public ContentInfo(string parameterName, string val)
            {
                ParameterName = parameterName;
                Value = val;
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Alle im Upload enthaltenen Parameter & Werte.
        /// </summary>
        public ContentInfo[] ParameterContentInfo
        {
            get
            {
                // ArrayList.ToArray builds a new typed array on each access, so changing the
                // returned array does not change the stored list.
                return (ContentInfo[])parameterContentInfo.ToArray(typeof(ContentInfo));
            }
        }

        /// <summary>
        /// Ausführreihenfolge.
        /// </summary>
        public int Order { get => order; set => order = value; }

        /// <summary>
        /// Kommunikations-Node.
        /// </summary>
        public int CommIndex { get => commIndex; set => commIndex = value; }

        /// <summary>
        /// Zu dieser Position gehörige Transaction-Beschreibung.
        /// </summary>
        public DeviceDescription.VvoG3Transaction LinkedTransaction { get => ta; set => ta = value; }

        /// <summary>
        /// Ablesen des Downloadstatus.
        /// </summary>
        public string DownloadException { get => downloadException; set => downloadException = value; }

        /// <summary>
        /// Ablesen des Subindex.
        /// </summary>
        public byte SubIndex { get => subindex; }

        /// <summary>
        /// Ablesen der Firmware-Version.
        /// </summary>
        public int VvoParameterVersion { get => vvoParameterVersion; }
        /// <summary>
        /// Ablesen des CR-Flags.
        /// </summary>
        public bool CarriageReturnPossible { get => carriageReturnPossible; }
        #endregion
        #region Constructors
        /// <summary>
        /// Initialisiert den Upload auf Basis der übergebenen Settings.
        /// </summary>
        /// <param name="commIndex">Der Index des Parameter-Objektes im Kommunikations-Objekt.</param>
        /// <param name="ta">Die verknüpfte Tranasction-Referenz.</param>
        /// <param name="vvoIndex">Index des Gerätes (Normal null).</param>
        /// <param name="vvoParameterVersion">Parameterversion (Firmware-Version).</param>
        /// <param name="crPossible">Carriage return is possible (old firmware only).</param>
        public upDownloadItemP3(int commIndex, DeviceDescription.VvoG3Transaction ta, int[] vvoIndex, 
            int vvoParameterVersion, bool crPossible = false)
        {
            // This constructor leaves subindex at 0, so the item covers every content entry of the
            // transaction.
            this.commIndex = commIndex;
            this.ta = ta;
            valueStr = "";
            downloadException = "";
            this.parameterContentInfo = new ArrayList();
            this.vvoParameterVersion = vvoParameterVersion;
            // Only this constructor sets the flag; the other one leaves it false.
            carriageReturnPossible = crPossible;
            data = null;
            subindex = 0;
        }
        /// <summary>
        /// Initialisiert den Upload auf Basis der übergebenen Settings.
        /// </summary>
        /// <param name="commIndex">Der Index des Parameter-Objektes im Kommunikations-Objekt.</param>
        /// <param name="ta">Die verknüpfte Tranasction-Referenz.</param>
        /// <param name="vvoIndex">Index des Gerätes (Normal null).</param>
        /// <param name="vvoParameterVersion">Parameterversion (Firmware-Version).</param>
        /// <param name="parameterName">Softwarename des Parameters im EDD.</param>
        /// <param name="communicateSeparately">Markierung eines Uploads einzelner Parameter.</param>
        public upDownloadItemP3(int commIndex, DeviceDescription.VvoG3Transaction ta, int[] vvoIndex, 
            int vvoParameterVersion, string parameterName, bool communicateSeparately)
        {
            // Same setup as the first constructor, except that the carriage-return flag keeps its
            // default of false.
            this.commIndex = commIndex;
            this.ta = ta;
            valueStr = "";
            downloadException = "";
            this.parameterContentInfo = new ArrayList();
            this.vvoParameterVersion = vvoParameterVersion;
            data = null;
            subindex = 0;
            // Finds the 1-based position of the first content entry whose name matches. For
            // example, a match at i = 2 gives subindex 3, and the item then exchanges only that
            // entry.
            if (communicateSeparately)
            {
                for (int i = 0; i < ta.Content.Length; i++)
                    if (ta.Content[i].ParameterName == parameterName)
                    {
                        subindex = (Byte)(i + 1);
                        break;
                    }
                // Debug.Assert only fires in debug builds; in a release build a name that is not
                // found leaves subindex 0, and the item then covers the whole transaction.
                Debug.Assert(subindex > 0, "Error in Parameter Definition " + parameterName,
                    "Parameter not part of Transaction:" + ta.Name);
            }
        }

        /// <summary>
        /// Identifiziert einen Item aus der übergebenen Liste.
        /// </summary>
        /// <param name="tra">Transaktions-Objekt.</param>
        /// <param name="items">Liste der Upload-Items.</param>
        /// <returns>Upload-Item</returns>
        public static upDownloadItemP3 FindUiItem(DeviceDescription.VvoG3Transaction tra, ArrayList items)
        {
            // Linear search by transaction name that returns the first match or null. Every list
            // element is cast, so the list must hold only items of this class.
            for (int i = 0; i < items.Count; i++)
                if ((((upDownloadItemP3)items[i]).LinkedTransaction).Name == tra.Name)
                    return (upDownloadItemP3)items[i];
            return null;
        }

        #endregion
        #region public Methods

        /// <summary>
        /// Tragen der Variablenwerte in das Datenobjekt ein.
        /// </summary>
        /// <param name="comm">Kommunikations-Objekt.</param>
        /// <param name="devData">Variablen-Objekt.</param>
        public void SetDownloadData(CommPacket comm, InstanceVariables devData)
        {
            // Single-parameter mode, where subindex is the 1-based position in ta.Content.
            if (subindex > 0)
            {
                // The one-element array is created even when the version check below fails; then
                // its only element stays null and is still handed to the packet.
                data = new CommPacket.VvoStructElement[1];
                if (vvoParameterVersion >= ta.Content[subindex - 1].Version)
                {
                    TransactionContent tc = ta.Content[subindex - 1];
                    InstanceVariable v = devData.GetVariable(ta.Content[subindex - 1].ParameterName);
                    // A missing variable still produces an element, with a null value, but adds no
                    // entry to the content list.
                    if (v != null)
                    {
                        data[0] = new CommPacket.VvoStructElement(tc.ParameterName, tc.DataType.ToString(),
                            v.ValueStr, tc.ArrayLength);
                        parameterContentInfo.Add(new ContentInfo(ta.Content[subindex - 1].ParameterName, v.ValueStr));
                    }
                    else
                        data[0] = new CommPacket.VvoStructElement(tc.ParameterName, tc.DataType.ToString(), null, tc.ArrayLength);
                }
            }
            else
            {   // Alle Parameter...
                // Sized for all entries, including those the firmware version skips.
                data = new CommPacket.VvoStructElement[ta.Content.Length];
                int parCount = 0;
                foreach(TransactionContent tc in ta.Content)
                {
                    if (vvoParameterVersion >= tc.Version)
                    {
                        InstanceVariable v = devData.GetVariable(tc.ParameterName);
                        if (v != null)
                        {
                            parameterContentInfo.Add(new ContentInfo(tc.ParameterName, v.ValueStr));
                            // parCount advances only for parameters the firmware version supports,
                            // so later entries shift down and the array tail stays null; the
                            // version check and the name lookup use the foreach entry tc.
                            data[parCount++] = new CommPacket.VvoStructElement(tc.ParameterName, tc.DataType.ToString(),
                                v.ValueStr, tc.ArrayLength);
                        }
                        else
                            data[parCount++] = new CommPacket.VvoStructElement(tc.ParameterName,
                                tc.DataType.ToString(), null, tc.ArrayLength);
                    }
                }
            }
            // Passed by ref, so the packet may replace the array, and the field then holds
            // whatever comes back.
            comm.SetDataStructG3(commIndex, ref data);
        }

        /// <summary>
        /// Tragen der Variablenwerte in das Variablen-Objekt ein.
        /// </summary>
        /// <param name="comm">Kommunikations-Objekt.</param>
        /// <param name="devData">Variablen-Objekt.</param>
        /// <param name="context">Kontext im Framework</param>
        /// <param name="dictionary">Text-Objekt.</param>
        /// <param name="paramList">Parameterliste.</param>
        /// <param name="crPossible">Carriage return is possible (old firmware only).</param>
        public void SetVariables(CommPacket comm, InstanceVariables devData, DtmContext context, TextProvider dictionary,
            Parameters paramList, bool crPossible = false)
        {
            // Method set for the context's namespace. It receives every value change so that the
            // variable handling of that namespace runs.
            DtmMethodsBase f = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary);
            // The cause is set to Download before the loop. The UTC step below runs only while the
            // argument still carries this cause after each ChangeVariable call, which receives the
            // same argument.
            arg.Cause = DtmMethodArgument.MethodCause.Download;

            // Replaces data with the structure read for this slot, limited by version and
            // subindex. A null result ends the method without touching any variable status.
            data = comm.GetDataStructG3ForTransaction(commIndex, ta, vvoParameterVersion, subindex, crPossible);
            if (data == null)
            {
                return;
            }

            // Read once for the whole transaction. Status 0 applies the values; any other value
            // only marks each matching variable and records the status.
            int parStat = comm.GetParameterStatus(commIndex);
            foreach (CommPacket.VvoStructElement dt in data)
            {
                // Elements whose name has no instance variable are skipped entirely.
                InstanceVariable var = devData.GetVariable(dt.Name);
                if (var != null)
                {
                    if (parStat == 0)
                    {
                        // Byte arrays become a hex string; any other value uses its ToString text.
                        if (dt.Data is Byte[])
                            valueStr = ByteArray.BytesToHex((Byte[])dt.Data);
                        else
                            valueStr = dt.Data.ToString();
                        // The status is set before ChangeVariable, so the change is made on a
                        // variable already flagged as modified.
                        var.Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                        f.ChangeVariable(var.ID, "", 0, valueStr, arg, paramList);
                        if (arg.Cause == DtmMethodArgument.MethodCause.Download)
                        {   // Elementstruktur TimeSync
                            Parameter p = paramList.Items.GetItemByName(dt.Name);
                            // Only parameters that carry a "UTC-Time" constant property get the
                            // time conversion.
                            ElementPropertyConst utc = p.PropertyList.GetItemByName("UTC-Time") as ElementPropertyConst;
                            if (utc != null)
                            {
                                P3Functions p3fkt = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                                // Adds the ActualTimeDifference variable to the read time, using 0
                                // when that variable is missing. Its double value is cut to a
                                // long, so 3.9 becomes 3.
                                long l = p3fkt.SetTimeAddActualTimeDifference(var.ValueLong, (long)(arg.Variables.GetVariable("ActualTimeDifference")?.ValueDbl ?? 0));
                                // Overwrites the value that ChangeVariable set with the converted
                                // UTC text.
                                var.ValueStr = p3fkt.SetLocalTimeToUTC(l);
                            }
                        }
                        // After the loop, valueStr holds the string of the last variable applied
                        // with status 0.
                        valueStr = var.ValueStr;
                    }
                    else
                    {
                        var.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    }
                    // Stored in both branches, so each matching variable reflects the status of
                    // the last read.
                    var.ParameterStatus = parStat;
                }
            }
        }

        /// <summary>
        /// Liefert den vollständigen Fehlertext der Kommunikationskomponente in Klarschrift.
        /// </summary>
        /// <param name="comm">Kommunikationsobjekt</param>
        /// <param name="paramList">Im DTM vorhandene Parameter eines Frames.</param>
        /// <param name="context">Contextobjekt.</param>
        /// <param name="devData">Variabeln im DTM.</param>
        /// <param name="dictionary">Textprovider.</param>
        /// <param name="transactionsList">Liste der Transaktionsobjekte.</param>
        /// <returns>Fehlertext für Nutzer.</returns>
        public string GetErrorInfo(CommPacket comm, Parameters paramList, DtmContext context, 
            InstanceVariables devData, TextProvider dictionary, Transactions transactionsList)
        {
            string s = "";
            // An exception value of "2" always yields an empty text, before any status is checked.
            if (downloadException == "2")
                return s;

            P3Functions f = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, 0, paramList);

            EventListLabels label = VariableHandling.LoadEventListLabels(context);
            // Only these four status codes produce text; every other status returns the empty
            // string.
            if (comm.GetParameterStatus(commIndex) == (int)VvoErrorCodes.VvoErrorCode_Response_DataInvalid ||
               comm.GetParameterStatus(commIndex) == (int)VvoErrorCodes.VvoErrorCode_Response_TooMuchData ||
               comm.GetParameterStatus(commIndex) == (int)VvoErrorCodes.VvoErrorCode_MessageFragment_NotOk ||
               comm.GetParameterStatus(commIndex) == (int)VvoErrorCodes.VvoErrorCode_Message_notOk) 
            {
                string parameterInfo = "";
                // Collects quoted labels, all of them when subindex is 0 or only the matching
                // 1-based entry. Labels A and B give a newline, "A", a comma, a newline, then "B".
                for(int i=0; i < ta.Content.Length; i++)
                {
                    if (subindex == 0 || (i + 1) == subindex)
                        parameterInfo = parameterInfo + (parameterInfo == "" ? "" : ",") + "\n\"" +
                    f.GetEventListParameterLabel(arg, ta.Index, i+1, transactionsList, label) + "\"";
                }
                // The fragment status uses one text key, and the other three statuses share a
                // second key. The label list is the text's argument in both cases.
                if (comm.GetParameterStatus(commIndex) == (int)VvoErrorCodes.VvoErrorCode_MessageFragment_NotOk)
                {
                    s = "\n" + dictionary.Text("Alex_sId_131024_083305", parameterInfo);
                }
                else
                    s = "\n" + dictionary.Text("Alex_sId_131024_083351", parameterInfo);
            }
            return s;
        }

        /// <summary>
        /// Ermittelt die Upload-Items aller Parameter, die im laufenden Upload noch nicht verarbeitet sind.
        /// </summary>
        /// <param name="baseDataList">Liste aller Parameter-Namen.</param>
        /// <param name="devData">Variablen-Objekt.</param>
        /// <param name="context">DTM Contextobjekt.</param>
        /// <param name="parList">Parameterliste.</param>
        /// <param name="transactionsList">Transaktionslist.</param>
        /// <returns>Upload-Item-Liste.</returns>
        public static ArrayList GetUploadItemListP3(string[] baseDataList, InstanceVariables devData, DtmContext context,
                    Parameters parList, Transactions transactionsList)
        {
            // Only incremented when a new item is created, so the comm slots run from 0 to n-1 in
            // creation order.
            int index = 0;
            ArrayList itemList = new ArrayList();
            for (int j = 0; j < baseDataList.Length; j++)
            {
                bool ul = false;
                Parameter p = parList.Items.GetItemByName(baseDataList[j]);
                InstanceVariable v = devData.GetVariable(baseDataList[j]);
                if (p != null && v != null)
                {
                    // Eligible unless the variable is already marked invalidModified, for example
                    // after a SetVariables call with status 0.
                    if (v.Status != InstanceVariables.InstanceDataStatusTypes.invalidModified)
                        ul = true;
                    // A parameter the device firmware does not support is excluded even when its
                    // status allows it.
                    if (p.CheckVersion(context.OnlineInfo.FirmwareVersion) == false)
                        ul = false;
                    // Bereits im Device an Fehler nicht enthalten?
                    if (ul)
                    {
                        // The mere presence of an "UploadException" property excludes the
                        // parameter; its value is not read.
                        ElementPropertyConst exception = (ElementPropertyConst)p.PropertyList.GetItemByName("UploadException");
                        if (exception != null)
                            ul = false;
                    }
                    if (ul)
                    {
                        Transaction ta = transactionsList.Items.GetItemByName(p.TransactionName);
                        // Transactions that are not VvoG3Transaction are skipped without creating
                        // an item.
                        VvoG3Transaction ta3 = ta as DeviceDescription.VvoG3Transaction;
                        if (ta3 != null)
                        {
                            // Parameters of the same transaction share one item. For example, A
                            // and B in T1 and C in T2 give two items, T1 at slot 0 and T2 at slot
                            // 1.
                            upDownloadItemP3 item = upDownloadItemP3.FindUiItem(ta3, itemList);
                            if (item == null)
                            {   // Item nicht schon da...
                                // Built with subindex 0, so the item exchanges the whole
                                // transaction. Order is not set here and stays 0 until a caller
                                // assigns it.
                                item = new upDownloadItemP3(index, ta3, null, context.OnlineInfo.Vvo3ParameterVersion);
                                itemList.Add(item);
                                index++;
                            }
                        }
                    }
                }
            }
            return itemList;
        }
        #endregion

        #region IComparer Members

        /// <summary>
        /// Orders two items by the difference of their Order values and ignores the instance it is
        /// called on. A negative result puts a first.
        /// </summary>
        public int Compare(object a, object b)
        {
            // The as cast gives null for other types, and reading Order then throws
            // NullReferenceException.
            int ai = (a as upDownloadItemP3).Order ;
            int bi = (b as upDownloadItemP3).Order ;
            return ai - bi;
        }

        #endregion
        #region IComparable-Members 

        /// <summary>
        /// Same ordering as Compare, with this item as the left operand, so sorting gives ascending
        /// Order.
        /// </summary>
        public int CompareTo(object obj)
        {
            return this.order - (obj as upDownloadItemP3).Order;
        }

        #endregion
        #region Variables
        /// <summary>
        /// Slot of this item in the CommPacket; both the write and the read paths use it.
        /// </summary>
        protected int commIndex;
        protected DeviceDescription.VvoG3Transaction ta;
        protected int order;
        protected string valueStr;
        protected string downloadException;
        /// <summary>
        /// Device parameter version, compared against each content entry's Version to decide which
        /// entries are exchanged.
        /// </summary>
        int vvoParameterVersion;
        bool carriageReturnPossible;
        /// <summary>
        /// Last element array that was sent or read. SetDownloadData and SetVariables each
        /// overwrite it.
        /// </summary>
        CommPacket.VvoStructElement[] data;
        /// <summary>
        /// 0 means all content entries; 1 to n picks one entry by its 1-based position in
        /// ta.Content.
        /// </summary>
        Byte subindex;
        /// <summary>
        /// Name and value pairs added by SetDownloadData and exposed through ParameterContentInfo.
        /// </summary>
        ArrayList parameterContentInfo;
        #endregion 
    }
}
