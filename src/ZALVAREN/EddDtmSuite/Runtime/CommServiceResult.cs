using System;
using System.IO;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Base-Class, All Communication-Result-Classes are derived from here.
    /// The CommServiceResult-Class is prepared to be used for serializing over pipes. 
    /// </summary>
    [Serializable()]
    public class CommServiceResult
    {
        /// <summary>
        ///  represents the jobstate which runs in the FrameApp side.
        /// </summary>
        [XmlAttribute]
        public String JobState;

        /// <summary>
        ///  represents the Id of FDTInvoke.
        /// </summary>
        [XmlAttribute]
        public String FdtInvokeId;

        /// <summary>
        ///  represents the Id of Communication Object which invoked FDTInvoke.
        /// </summary>
        [XmlAttribute]
        public String OwnerId;

        /// <summary>
        ///  represents the finished state which runs in the FrameApp.
        /// </summary>
        [XmlAttribute]
        public String Finished;

        /// <summary>
        ///  represents the Communication JobType which runs in the FrameApp.
        /// </summary>
        [XmlAttribute]
        public String JobType;
        /// <summary>
        /// Judge Whether the Job was processed successfully.    
        /// </summary>
        [XmlAttribute]
        public int Success;

        /// <summary>
        /// Judge Whether the Job is Canceled.
        /// </summary>
        [XmlAttribute]
        public int Canceled;

        /// <summary>
        /// defines Generic Object type define which objects are to be serialized(expected) in the xml Strucure.  
        /// </summary>
        [XmlElement(typeof(String))]
        [XmlElement(typeof(CsrDeviceIdent))]
        [XmlElement(typeof(CsrEqualCheck))]
        [XmlElement(typeof(CsrUpDownload))]
        [XmlElement(typeof(CsrSingleParameterUpload))]
        [XmlElement(typeof(CsrDynValues))]
        [XmlElement(typeof(CsrEchoLoader))]
        [XmlElement(typeof(CsrVvoPassword))]
        [XmlElement(typeof(CsrAuthentification))]
        [XmlElement(typeof(CsrAuthorization))]
        [XmlElement(typeof(CsrChangeSlaveAddress))]
        [XmlElement(typeof(CsrLocking))]
        [XmlElement(typeof(CsrHwExchange))]
        [XmlElement(typeof(CsrHwExchangeSil))]
        [XmlElement(typeof(CsrDeviceStatus))]
        [XmlElement(typeof(CsrSimCard))]
        [XmlElement(typeof(CsrPageUpload))]
        public object SpecificData;

        /// <summary>
        /// Null unless an error is attached; when null the serializer leaves out the ErrInfo
        /// element.
        /// </summary>
        public CsrErrorInfo ErrInfo = null;

        /// <summary>
        /// Parameter CommServiceResult-Constructor. Initializes class-variables
        /// </summary>
        public CommServiceResult()
        {
            // CommServiceResult-Object has no Comm-function, 
            // that's why they are initialized as empty String 
            JobState = String.Empty;
            // Empty strings rather than null, so each attribute is still written; XmlSerializer
            // omits attributes whose value is null.
            FdtInvokeId = String.Empty;
            Finished = String.Empty;
            JobType = String.Empty;
            OwnerId = String.Empty;
             // Initialization is with 0 , as there is no need to catch Success or Canceled yet.
            Success = 0;
            // 0 in both means neither success nor cancellation has been reported yet.
            Canceled = 0;

        }
        /// <summary>
        /// Converts the whole class into XML
        /// </summary>
        /// <returns>String with the serialized Class
        /// Example:
        /// <![CDATA[
        /// <CommServiceResult xmlns:xsd="http://www.w3.org/2001/XMLSchema" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance">
        /// <JobState />
        /// <FdtInvokeId />
        /// <OwnerId />
        /// <Finished />
        /// <JobType />
        /// <Success>0</Success>
        /// <Canceled>0</Canceled>
        /// </CommServiceResult>
        /// ]]>
        /// </returns>
        public String Serialize()
        {
            XmlSerializer xmls = new XmlSerializer(typeof(CommServiceResult));
            StringWriter sw = new StringWriter();

            xmls.Serialize(sw, this);

            return sw.ToString();
        }

        /// <summary>
        /// Never throws: on any parse failure it returns a default instance with empty strings and
        /// Success = 0, so callers cannot tell a failed parse from an empty result.
        /// </summary>
        public static CommServiceResult DeSerialize(String content)
        {
            XmlSerializer xmls = new XmlSerializer(typeof(CommServiceResult));
            StringReader sr = new StringReader(content);
            // Fallback value returned when deserializing fails.
            CommServiceResult csr = new CommServiceResult() ;
            try
            {
                csr = (CommServiceResult)xmls.Deserialize(sr);
            }
            catch (Exception e)
            {
                // The exception is swallowed; only its message is read into a local.
                String hallo = e.Message;
            }
            return csr;
        }
    }

    /// <summary>
    /// Class which holds a DD-Error-Object.
    /// </summary>
    [Serializable]
    public class CsrErrorInfo
    {
        /// <summary>
        /// saves the errorcode saved in DD.
        /// </summary>
        [XmlAttribute]
        public String Number;
        /// <summary>
        /// saves the errormesssage saved in DD.
        /// </summary>
        [XmlAttribute]
        public String Message;

        /// <summary>
        /// Parameterless constructor required by XmlSerializer.
        /// </summary>
        public CsrErrorInfo() { }
        public CsrErrorInfo(string number, string message)
        {
            Message = message;
            Number = number;
        }
    }


    /// <summary>
    /// Class which holds results of DeviceIdent-Job.
    /// </summary>
    [Serializable]
    public class CsrDeviceIdent
    {
        /// <summary>
        /// Filled with DeviceSerialnumber-value, otherwisw empty
        /// </summary>
        [XmlAttribute]
        public String Serialnumber = String.Empty;

        /// <summary>
        /// Has no default of its own apart from the empty string, like the other identity fields.
        /// </summary>
        [XmlAttribute]
        public String SerialnumberAscii = String.Empty;
        
        /// <summary>
        /// Filled with DeviceName-value, otherwisw empty
        /// </summary>
        [XmlAttribute]
        public String DeviceName = String.Empty;

        /// <summary>
        /// Filled with DeviceTypeNo-value, otherwisw empty
        /// </summary>
        [XmlAttribute]
        public String DeviceTypeNo = String.Empty;

        /// <summary>
        /// Filled with MeasType-value, otherwisw empty
        /// </summary>
        [XmlAttribute]
        public String MeasType = String.Empty;

        /// <summary>
        /// Filled with BusType-value, otherwisw empty
        /// </summary>
        [XmlAttribute]
        public String BusType = String.Empty;

        /// <summary>
        /// Filled with SubDeviceTypeId-value, otherwisw empty
        /// </summary>
        [XmlAttribute]
        public String SubDeviceTypeId = String.Empty;

        /// <summary>
        /// Filled with HartOn-value, otherwisw empty. This determines if Hart-Router is on or off
        /// </summary>
        [XmlAttribute]
        public String HartOn = String.Empty;

        /// <summary>
        /// Empty when not filled, so consumers must handle an empty version string.
        /// </summary>
        [XmlAttribute]
        public String Version = String.Empty;

        [XmlAttribute]
        public String HardwareVersion = String.Empty;

        /// <summary>
        /// Filled with LockState-value, otherwisw empty
        /// </summary>
        [XmlAttribute]
        public int LockState = 0;
    }

    /// <summary>
    /// Class which holds results of Equal-Check-Job.
    /// </summary>
    [Serializable]
    public class CsrEqualCheck
    {
        /// <summary>
        /// Filled with EqualData-value, otherwisw empty
        /// </summary>
        [XmlAttribute]
        public String EqualData = "0";

    }
    /// <summary>
    /// Class which holds results of Upload-Download-Job.
    /// </summary>
    [Serializable]
    public class CsrUpDownload
    {
        /// <summary>
        /// Filled with Devicename-value in case of Upload-Job, otherwisw empty
        /// </summary>
        [XmlAttribute]
        public String DeviceName = "";
    }
    /// <summary>
    /// Class which holds results of Page-Upload-Job.
    /// </summary>
    [Serializable]
    public class CsrPageUpload
    {
        /// <summary>
        /// Holds an XML string inside an attribute; the serializer escapes its markup, and it must
        /// be parsed again after deserializing.
        /// </summary>
        [XmlAttribute]
        public String ParameterXml = "";
    }
    /// <summary>
    /// Class which holds results of SingleParameterUpload-Job.
    /// </summary>
    [Serializable]
    public class CsrSingleParameterUpload
    {
        /// <summary>
        /// Filled with Status-value, otherwise empty
        /// </summary>
        [XmlAttribute]
        public String Status = "";

        /// <summary>
        /// Filled with Data-value, otherwisw empty
        /// </summary>
        [XmlAttribute]
        public String Data = "";
    }
    /// <summary>
    /// Class which holds results of DynValues-Job which represents the monitor-values in default-Dtm.
    /// </summary>
    [Serializable]
    public class CsrDynValues
    {
        /// <summary>
        /// Filled with Status-value, otherwise empty
        /// </summary>
        [XmlAttribute]
        public String Status = "";

        /// <summary>
        /// Filled with DynValue-Object. If not the Default empty String
        /// </summary>
        [XmlAttribute]
        public String XmlData = "";

        /// <summary>
        /// CsrDynValues-Constructor. Initializes the Xmldata to an empty DynValues-Object to avoid null exceptions. 
        /// </summary>
        public CsrDynValues()
        {
            // Makes sure GetDynValues can always parse something even if no data was filled in.
            XmlData = "<DynValues/>";
        }

        /// <summary>
        /// Converts the XmlData stored in the CsrDynValues-Object to an Xml-Object
        /// </summary>
        /// <returns>
        /// The converted DynValue-Object as System.Xml.XmlElement
        /// Example:
        /// <![CDATA[
        /// <DynValues>
        /// <Data>DevStatus={ highstatusbyte=5688?lowstatusbyte=192?measvalue=3056 }</Data>
        /// <DeviceStatus icon="0" text="OK" deviceImageType="NoImage"/>
        /// </DynValues>
        /// ]]>
        /// </returns>
        public System.Xml.XmlElement GetDynValues()
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // Null resolver stops LoadXml from fetching external DTDs or entities named in
            // XmlData.
            doc.XmlResolver = null;
            // Throws XmlException if XmlData was set to a string that is not well-formed XML,
            // including an empty string.
            doc.LoadXml(XmlData);
            return doc.DocumentElement;
        }
    }
    /// <summary>
    /// Class which holds results of EchoLoader-Job which represents the monitor-values in EchoLoader.
    /// </summary>
    [Serializable]
    public class CsrEchoLoader
    {
        /// <summary>
        /// Filled with Status-value, otherwise empty
        /// </summary>
        [XmlAttribute]
        public String Status = "";

        /// <summary>
        /// Filled with EchoLoader-XML-Object. If not the Default empty String
        /// For Example: the Process_Power for Nivobar in EchoLoader-Dtm is <?xml version="1.0" encoding="utf-16"?>[LF]<EchoLoader>[LF]<level_percent/>[LF]<Distance/>[LF]<Value1/>[LF]<Value2/>[LF]<Value4/>[LF]<Value5/>[LF]<Value7/>[LF]<echo_save/>[LF]<fixed_level_ref_point/>[LF]<Status/>[LF]<echobadge/>[LF]<valueTag/>[LF]<deviceImage iconNum="-1" text="Unknown" deviceImageType="NoImage"/>[LF]<deviceStatus iconNum="0" text="err_no_error" />[LF]<shortText/>[LF]<Backup/>[LF]<valbad/>[LF]<ProcTempUnit/>[LF]<Temperatur/>[LF]<HwTemperatur/>[LF]<EchoMem>[LF]<level/>[LF]<LinErrCnt/>[LF]<ContentChanged/>[LF]<Temperatur/>[LF]<Temp1/>[LF]<Temp2/>[LF]<Diagram/>[LF]</EchoMem>[LF]</EchoLoader>[LF]
        /// </summary>
        [XmlAttribute]
        public String XmlData = "";
    }

    /// <summary>
    /// Class which holds results of Vvo-Job which represents the Updated-Devicevariables in case of successful login.
    /// </summary>
    [Serializable]
    public class CsrVvoPassword
    {
        /// <summary>
        /// Filled with Devicename-value in case of login-Job, otherwisw empty
        /// </summary>
        [XmlAttribute]
        public String DeviceName = "";

        /// <summary>
        /// Filled with Devicetype-value in case of login-Job, otherwisw 0. Possible Devicetypes are 0-15
        /// </summary>
        [XmlAttribute]
        public int DeviceType = 0;

        /// <summary>
        /// Filled with OperatorPassword-value in case of login-Job, otherwisw 0. Possible Operatorpasswords are 0-9999
        /// </summary>
        [XmlAttribute]
        public int PwVvo = 0;

        /// <summary>
        /// Filled with ServicePassword-value in case of login-Job, otherwisw 0. Possible Servicepasswords are 0-9999
        /// </summary>
        [XmlAttribute]
        public int PwVv = 0;

        /// <summary>
        /// Filled with PreSetPassword-value in case of login-Job, otherwisw 0. Possible Presetpasswords are 0-9999
        /// </summary>
        [XmlAttribute]
        public String PwPsk = "";
    }
    /// <summary>
    /// Class which holds results of Login-Job in case of LocalAdjust.
    /// </summary>
    [Serializable]
    public class CsrAuthentification
    {
        /// <summary>
        /// Filled with BluetoothPassword-value in case of login-Job
        /// </summary>
        [XmlAttribute]
        public String PwBle = "";

        /// <summary>
        /// Filled with PresetPassword-value in case of login-Job
        /// </summary>
        [XmlAttribute]
        public String PwPsk = "";

        /// <summary>
        /// Filled with AuthorizationKey-value in case of login-Job
        /// </summary>
        [XmlAttribute]
        public String PwPin = "";

        /// <summary>
        /// Filled with PincodeMode-value in case of login-Job
        /// </summary>
        [XmlAttribute]
        public String PwPinMode = "";

        /// <summary>
        /// Filled with ChangeCounter-value in case of login-Job
        /// </summary>
        [XmlAttribute]
        public String ChangeCounterSb = "";
    }


    /// <summary>
    /// Class which holds results of Authorization-Job.
    /// </summary>
    [Serializable]
    public class CsrAuthorization
    {
        /// <summary>
        /// Filled with AuthorizationKey-value after login in case of authorization-job
        /// </summary>
        [XmlAttribute]
        public String PwPin = "";

        /// <summary>
        /// Filled with PincodeMode-value after login in case of authorization-job
        /// </summary>
        [XmlAttribute]
        public String PwPinMode = "";

        /// <summary>
        /// Filled with PasswLockState-value after login in case of authorization-job
        /// </summary>
        [XmlAttribute]
        public String PwLockState = "";

        /// <summary>
        /// Filled with ChangeCounter-value after login in case of authorization-job
        /// </summary>
        [XmlAttribute]
        public String ChangeCounterSb = "";

    }

    /// <summary>
    /// Class holding Csr-Datas for Ble-Pin.
    /// </summary>
    [Serializable]
    public class CsrBlePin
    {
        /// <summary>
        /// Devicename for Whom is BlePin displayed.
        /// </summary>
        [XmlAttribute]
        public String DeviceName = "";

        /// <summary>
        /// Not listed in CommServiceResult.SpecificData, so a CsrBlePin cannot travel inside a
        /// result; it is sent through its own Serialize and DeSerialize instead.
        /// </summary>
        [XmlAttribute]
        public String DeviceTag = "";

        [XmlAttribute]
        public String Serialnumber = "";

        [XmlAttribute]
        public String SerialnumberForDisplay = "";


        [XmlAttribute]
        public bool PairingFailed = false;

        [XmlAttribute]
        public bool PairingAccepted = false;

        [XmlAttribute]
        public int WaitTime = 0;

        /// <summary>
        /// Defaults to "Pin" when the sender leaves it unset.
        /// </summary>
        [XmlAttribute]
        public String Mode = "Pin";

        public String Serialize()
        {
            XmlSerializer xmls = new XmlSerializer(typeof(CsrBlePin));
            StringWriter sw = new StringWriter();

            xmls.Serialize(sw, this);

            return sw.ToString();
        }

        public static CsrBlePin DeSerialize(String content)
        {
            XmlSerializer xmls = new XmlSerializer(typeof(CsrBlePin));
            StringReader sr = new StringReader(content);

            CsrBlePin res = (CsrBlePin)xmls.Deserialize(sr);

            return res;
        }
    }

    /// <summary>
    /// Class which holds results of ChangeSlaveAddress-Job.
    /// </summary>
    [Serializable]
    public class CsrChangeSlaveAddress
    {
        /// <summary>
        /// storage for GuiState
        /// </summary>
        [XmlAttribute]
        public GuiStates GuiState;

        /// <summary>
        /// storage for OldAddress saved in Communication-Device
        /// </summary>
        [XmlAttribute]
        public String OldAddress = "";

        /// <summary>
        /// storage for newAddress which is going to be saved in Communication-Device
        /// </summary>
        [XmlAttribute]
        public String NewAddress = "";

        /// <summary>
        /// storage for HartVersion.
        /// </summary>
        [XmlAttribute]
        public int HartRev;

        /// <summary>
        /// determines if in LoopCurrent mode or not.
        /// </summary>
        [XmlAttribute]
        public bool LoopCurrentMode;

        /// <summary>
        /// storage for Longframe-Adress.
        /// </summary>
        [XmlAttribute]
        public String LongFrameAddr = "";

        /// <summary>
        /// storage for PlattformType.
        /// </summary>
        [XmlAttribute]
        public String PlattformType = "";

        /// <summary>
        /// storage for BustypeSensor.
        /// </summary>
        [XmlAttribute]
        public String BusTypeSensor = "";

        /// <summary>
        /// storage for WhetherAddressIsWritable.
        /// </summary>
        [XmlAttribute]
        public String AddressWritability = "";

        /// <summary>
        /// storage for ChannelSub-Adress in case of Multidrop.
        /// </summary>
        [XmlAttribute]
        public String ChannelSubAddress = "";

        /// <summary>
        /// Enum indicates the Step in which the ChangeSlaveAddress-Job is.
        /// </summary>
        public enum GuiStates
        {
            /// <summary>
            /// First member, so it is also the value of a field that has never been set.
            /// </summary>
            uninitialized,

            // start
            ready,
            /// <summary>
            /// Members are grouped by phase: start, then set address, then end; a new step belongs
            /// in its group, and the enum is written to XML by name.
            /// </summary>
            checkCommunicationPath,

            // set address
            identifySlave,
            checkOldAddrOccupied,
            checkNewAddrFree,
            changeAddress,

            // end        
            error,
        };

        /// <summary>
        /// Class-Constructor Initializes the GuiState with #uninitialized.
        /// </summary>
        public CsrChangeSlaveAddress()
        {
            // Same as the enum default, stated explicitly.
            GuiState = GuiStates.uninitialized;
        }

        public String Serialize()
        {
            XmlSerializer xmls = new XmlSerializer(typeof(CsrChangeSlaveAddress));
            StringWriter sw = new StringWriter();

            xmls.Serialize(sw, this);

            return sw.ToString();
        }

        public static CsrChangeSlaveAddress DeSerialize(String content)
        {
            XmlSerializer xmls = new XmlSerializer(typeof(CsrChangeSlaveAddress));
            StringReader sr = new StringReader(content);

            CsrChangeSlaveAddress res = (CsrChangeSlaveAddress)xmls.Deserialize(sr);

            return res;
        }


    }

    /// <summary>
    /// Class which holds results of TslLocking-Job.
    /// </summary>
    [Serializable]
    public class CsrLocking
    {

        /// <summary>
        /// Action to be performed by TSL-counterpart(Transmitter/Tablet).
        /// </summary>
        [XmlAttribute]
        public DtmLibrary.SilFunctions.Actions Action;

        /// <summary>
        /// Returns current state of locking procedure.
        /// </summary>
        [XmlAttribute]
        public DtmContext.DeviceLockStates State;

        /// <summary>
        /// Serialized as an attribute; bool and int fields are always written, even with their
        /// default value.
        /// </summary>
        [XmlAttribute]
        public bool Success = false;

        [XmlAttribute]
        public bool Automatic = false;

        [XmlAttribute]
        public int SilDevice = 0;

        [XmlAttribute]
        public string VerifySilConstant = "";

        [XmlAttribute]
        public String DeviceSnr = "";

        [XmlAttribute]
        public int FunctionCheckRequired = 0;

        [XmlAttribute]
        public string VerifySilCounts = "0";

        [XmlAttribute]
        public string VerifyCounts = "0";

        [XmlAttribute]
        public int WaitTime = 0;

        /// <summary>
        /// The Verify arrays work as parallel columns: index i in VerifyName, VerifyValue and
        /// VerifyId describes one entry, so all three must keep the same length and order.
        /// </summary>
        public string[] VerifyName = new string[0];

        public string[] VerifyValue = new string[0];

        public string[] VerifyId = new string[0];

        /// <summary>
        /// NoneSil arrays work the same way as the Verify arrays, index for index.
        /// </summary>
        public string[] NoneSilName = new string[0];

        public string[] NoneSilValue = new string[0];

        public string[] NoneSilId = new string[0];
    }

    /// <summary>
    /// Class which holds results of HwExchange-Job.
    /// </summary>
    [Serializable]
    public class CsrHwExchangeSil
    {

        /// <summary>
        /// Not listed on its own in SpecificData; it is carried inside CsrHwExchange as
        /// SilVerifyData.
        /// </summary>
        [XmlAttribute]
        public bool Success = false;

        [XmlAttribute]
        public string VerifySilConstant = "";

        [XmlAttribute]
        public String DeviceSnr = "";

        [XmlAttribute]
        public string VerifyFirmwareVersion = "";

        /// <summary>
        /// Parallel arrays: index i in Name, Value and Id belongs to the same entry.
        /// </summary>
        public string[] VerifyName = new string[0];

        public string[] VerifyValue = new string[0];

        public string[] VerifyId = new string[0];
    }

    /// <summary>
    /// Class which holds results of HwExchange-Job.
    /// </summary>
    [Serializable]
    public class CsrHwExchange
    {
        /// <summary>
        /// Filled with XmlRead which represents the Exchange-Device details .
        /// </summary>
        [XmlAttribute]
        public String XmlRead;
        ///<summary>
        ///Tells us TypeInfo has been changed (device has been changed)
        ///</summary>
        [XmlAttribute]
        public bool Download;
        /// <summary>
        /// TypeInfo describes device by MeasType and BusType
        /// </summary>
        public OnlineDeviceTypeInfo TypeInfo;

        /// <summary>
        /// Null unless it is set; in that case the serializer leaves the element out.
        /// </summary>
        public DeviceIdentData DeviceIdent;

        /// <summary>
        /// Null unless it is set, which means there is no SIL verification data.
        /// </summary>
        public CsrHwExchangeSil SilVerifyData;

        public CsrHwExchange()
        {
            XmlRead = "";
            // TypeInfo is created up front so readers can use it without a null check; DeviceIdent
            // and SilVerifyData are not created.
            TypeInfo = new OnlineDeviceTypeInfo();
            Download = false;
        }

        [Serializable]
        public class DeviceIdentData
        {
            /// <summary>
            /// Public fields are serialized as child elements because none of them carries
            /// XmlAttribute.
            /// </summary>
            public String measTypeId;
            public Int32 measTypeNo;
            public Int32 electronicsVariant;
            public Int32 busType;
            public Int32 fieldBusManufacturerId;
            public Int32 fieldBusDeviceType;
            /// <summary>
            /// Unsigned, so a serial number written into the XML must be a value from 0 to
            /// 4294967295.
            /// </summary>
            public UInt32 serialnumber;
            public String subDeviceTypeId;
        }
    }

    /// <summary>
    /// Class which holds results of Locking-Status-Job.
    /// </summary>
    [Serializable]
    public class CsrDeviceStatus
    {
        /// <summary>
        /// Filled with Namur-Status value.
        /// </summary>
        [XmlAttribute]
        public String NamurStatus = "-1";

        /// <summary>
        /// Keeps NamurStatus at "-1", which marks that no status has been set.
        /// </summary>
        public CsrDeviceStatus()
        {
        }

        public CsrDeviceStatus(string namurStatus)
        {
            NamurStatus = namurStatus;
        }
    }

    /// <summary>
    /// Class which holds results of SimCard-Jobs.
    /// </summary>
    [Serializable]
    public class CsrSimCard
    {
        /// <summary>
        /// Mode defines which mode is going to be executed.
        /// </summary>
        [XmlAttribute]
        public Modes Mode;

        /// <summary>
        /// Filled with Pin-Value. 
        /// </summary>
        [XmlAttribute]
        public int Pin;

        /// <summary>
        /// Filled with Puk-Value.
        /// </summary>
        [XmlAttribute]
        public int Puk;

        /// <summary>
        /// Filled with ActionResult-Value.
        /// </summary>
        [XmlAttribute]
        public int ActionResult;

        /// <summary>
        /// Filled with LogggedIn-Value.
        /// </summary>
        [XmlAttribute]
        public bool LoggedIn = false;

        /// <summary>
        /// Filled with TryRemaining-Value.
        /// </summary>
        [XmlAttribute]
        public int TryRemaining = -1;

        [XmlAttribute]
        public bool WriteSuccess = false;

        /// <summary>
        /// Defaults to true, unlike the other flags; a sender that does not set it reports the PIN
        /// as active.
        /// </summary>
        [XmlAttribute]
        public bool SimPinActive = true;

        /// <summary>
        /// Mode defaults to readTryPin, the first enum member.
        /// </summary>
        public CsrSimCard() { }

        public CsrSimCard(Modes mode)
        {
            Mode = mode;
        }

        public String Serialize()
        {
            XmlSerializer xmls = new XmlSerializer(typeof(CsrSimCard));
            StringWriter sw = new StringWriter();

            xmls.Serialize(sw, this);

            return sw.ToString();
        }

        public static CsrSimCard DeSerialize(String content)
        {
            XmlSerializer xmls = new XmlSerializer(typeof(CsrSimCard));
            StringReader sr = new StringReader(content);

            CsrSimCard res = (CsrSimCard)xmls.Deserialize(sr);

            return res;
        }

        /// <summary>
        /// Written to XML by member name, so renaming a member breaks exchange with the other side.
        /// </summary>
        public enum Modes
        {
            readTryPin,
            readTryPuk,
            loginPin,
            loginPuk,
            writePin
        }
    }
}
