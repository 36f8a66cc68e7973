/*
 * Defines XML-serializable data holders for password and access-code prompts, firmware-update
 * device and file parameters, APL device parameters and progress details; each of these serializes
 * to or from an XML string through XmlSerializer. JobManager keeps a collection of communication
 * jobs and a current index: Add queues a job, SelectNextJob picks the earliest due waiting job
 * only while no job is selected, DoJobs runs one step of it, and Remove, Suspend or a cancel
 * clears the selection again. MetScanPradCommFunctions decodes a packed measured-value response
 * into attributes of child elements of an XML block. The two statistics classes keep state between
 * calls: the first call builds one upload request from the STATISTIK nodes of a document, and
 * later calls poll it and copy the results back into those nodes.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Diagnostics;
using System.Resources;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.HartCommunication;
using ZALVAREN.EddDtmSuite.Runtime.Text;

// -----------------------------------------------------------------------------
namespace ZALVAREN.EddDtmSuite.Runtime
{
/// <summary>
/// Prompt data for an authentication dialog; every field is written as an attribute of the root
/// element, and the field initializers give Serialnumber and WaitTime their values when an XML
/// string leaves them out, because XmlSerializer builds the object through the public parameterless
/// constructor.
/// </summary>
[Serializable]
public class CsrPasswordPsk
{
   [XmlAttribute] public string MessageText;
   [XmlAttribute] public string DefaultValue;
   /// <summary>
   /// Serialized as the name of the enum member, so the XML carries text such as Method="PSK"
   /// rather than a number.
   /// </summary>
   [XmlAttribute] public AutentificateionMethod Method;
   [XmlAttribute] public string Serialnumber = "";
   [XmlAttribute] public int WaitTime = 0;

   public enum AutentificateionMethod
   {
      PSK
   ,  NetworkAccessCode
   ,  NetworkEmergencyCode
   }
   
   // Instance Ctor
   public CsrPasswordPsk()
   {
   }

   /// <summary>
   /// Returns a complete XML document string; since StringWriter reports UTF-16, the XML
   /// declaration names utf-16 even though the result is just a .NET string.
   /// </summary>
   public string Serialize()
   {
      XmlSerializer serializer = new XmlSerializer(typeof (CsrPasswordPsk));
      StringWriter sw = new StringWriter();
      serializer.Serialize(sw, this);
      string xmlSeg = sw.ToString();
      return xmlSeg;
   }

   /// <summary>
   /// Throws InvalidOperationException when content is not well-formed XML or its root element does
   /// not match this type; attributes missing from content keep their constructor defaults.
   /// </summary>
   public static CsrPasswordPsk DeSerialize(string content)
   {
      XmlSerializer deserializer = new XmlSerializer(typeof (CsrPasswordPsk));
      StringReader sr = new StringReader(content);
      CsrPasswordPsk deserializedObj = (CsrPasswordPsk) deserializer.Deserialize(sr);
      return deserializedObj;
   }
}

/// <summary>
/// Same shape and serialization as CsrPasswordPsk but without an authentication method choice.
/// </summary>
[Serializable]
public class CsrNetworkAccessCode
{
   [XmlAttribute] public string MessageText;
   [XmlAttribute] public string DefaultValue;
   [XmlAttribute] public string Serialnumber = "";
   [XmlAttribute] public int WaitTime = 0;
   

   // Instance Ctor
   public CsrNetworkAccessCode()
   {
   }
   public string Serialize()
   {
      XmlSerializer serializer = new XmlSerializer(typeof (CsrNetworkAccessCode));
      StringWriter sw = new StringWriter();
      serializer.Serialize(sw, this);
      string xmlSeg = sw.ToString();
      return xmlSeg;
   }

   public static CsrNetworkAccessCode DeSerialize(string content)
   {
      XmlSerializer deserializer = new XmlSerializer(typeof (CsrNetworkAccessCode));
      StringReader sr = new StringReader(content);
      CsrNetworkAccessCode deserializedObj = (CsrNetworkAccessCode) deserializer.Deserialize(sr);
      return deserializedObj;
   }
}

/// <summary>
/// A text value paired with a validity flag; a new instance is empty and invalid, so readers are
/// meant to test bValid before using Value.
/// </summary>
[Serializable]
public class FirmwareUpdateASCIIParameter
{
   [XmlAttribute] public string Value;
   [XmlAttribute] public bool bValid;

   // Ctor
   public FirmwareUpdateASCIIParameter()
   {
      Value = string.Empty;
      bValid = false;
   }
}

/// <summary>
/// Numeric counterpart of the text parameter; a value of 0 with bValid false means nothing was
/// read.
/// </summary>
[Serializable]
public class FirmwareUpdateNumericParameter
{
   [XmlAttribute] public int Value;
   [XmlAttribute] public bool bValid;

   // Ctor
   public FirmwareUpdateNumericParameter()
   {
      Value = 0;
      bValid = false;
   }
}

/// <summary>
/// Boolean counterpart; Value false is only meaningful when bValid is true.
/// </summary>
[Serializable]
public class FirmwareUpdateBooleanParameter
{
   [XmlAttribute] public bool Value;
   [XmlAttribute] public bool bValid;

   // Ctor
   public FirmwareUpdateBooleanParameter()
   {
      Value = false;
      bValid = false;
   }
}

/// <summary>
/// Adds a numeric form of the software revision next to the inherited text form; both start empty
/// or zero and invalid.
/// </summary>
[Serializable]
public class FirmwareUpdateSWRevParameter : FirmwareUpdateASCIIParameter
{
   [XmlAttribute] public UInt32 RevisionLong;

   // Ctor
   public FirmwareUpdateSWRevParameter()
      : base()
   {
      RevisionLong = 0;
   }
}

[Serializable]
public class FirmwareUpdateHWRevParameter : FirmwareUpdateASCIIParameter
{
   /// <summary>
   /// XmlSerializer writes a byte array attribute as base64 text; after deserialization the array
   /// is the decoded one, so its length follows the XML and is not fixed at four.
   /// </summary>
   [XmlAttribute] public byte[] RevisionByte = new byte[4]; // [0]:Device Revision
                                                            // [1]:Software Revision
                                                            // [2]:Hardware Revision
                                                            // [3]:Flag Number

   // Ctor
   public FirmwareUpdateHWRevParameter()
      : base()
   {
      RevisionByte[0] = 0;
      RevisionByte[1] = 0;
      RevisionByte[2] = 0;
      RevisionByte[3] = 0;
   }
}

/// <summary>
/// Collects every value a firmware update needs: the device values read from the device, the chosen
/// firmware file, control flags and the final result. Nested objects are written as child elements
/// and the fields marked XmlAttribute as attributes.
/// </summary>
[Serializable]
public class FirmwareUpdateParameters
{
   // DtmFirmwareUpdateInformation contains all device parameters
   public FirmwareUpdateState_e FirmwareUpdateState;
   /// <summary>
   /// Starts as dtUnknown in the constructor.
   /// </summary>
   public FirmwareUpdateAlgorithmType_e FirmwareUpdateAlgorithmType;
   public FirmwareUpdateASCIIParameter DeviceName;
   public FirmwareUpdateASCIIParameter DeviceTag;
   public FirmwareUpdateASCIIParameter PDTag;
   public FirmwareUpdateASCIIParameter SerialNumber;
   public FirmwareUpdateNumericParameter DeviceType;
   public FirmwareUpdateNumericParameter DeviceTypeNumber;
   public FirmwareUpdateNumericParameter BusType;
   public FirmwareUpdateNumericParameter HARTShortFrameAddr;
   public FirmwareUpdateBooleanParameter bFixedCurrentMode; // For HART
   public FirmwareUpdateBooleanParameter bIsLAS; // FirmwareUpdate only allowed if DeviceType is not LAS
   public FirmwareUpdateBooleanParameter bIsWriteProtected; // FirmwareUpdate only allowed if WriteProtection of Device is OFF or Unknown
   public FirmwareUpdateBooleanParameter bFirmwareReadyForActivation; // In some cases Firmware[Update]ApplyButton has to be setactive, but device has no BootMode activated yet
   public FirmwareUpdateBooleanParameter bUpdateAlreadyInProgress; // OEM command set only supports writing of csvRev so far. If update was already in progress, disable FirmwareUpdate button.
   public FirmwareUpdateSWRevParameter SoftwareVersionI2CBootpart;
   public FirmwareUpdateSWRevParameter SoftwareVersionCommBootpart; 
   public FirmwareUpdateSWRevParameter SoftwareVersionMainpart; 
   public FirmwareUpdateHWRevParameter HardwareRevision;
   /// <summary>
   /// Starts false and is reset by ClearDeviceParameters together with the device values.
   /// </summary>
   public bool bSWRevConsistsOf4Parts; // Some devices (MVS-300) require a different HW-Rev command. For these devices SWREV consists of 4 byte


   public uint ExpectedDtmDeviceTypeId;
   //This parameter is not suitable for documentation purpose 
   //because each software dtm needs a different value
   
   public string FirmwareFilenameSelectedByUser;
   /// <summary>
   /// Both file names start empty; the constructor keeps them apart from the device values, so
   /// ClearDeviceParameters leaves them alone.
   /// </summary>
   public string FirmwareFilenameActual;
   public string FileFilter;

   /// <summary>
   /// Describes the selected firmware file rather than the device; like the device revisions it
   /// starts empty and invalid.
   /// </summary>
   public FirmwareUpdateSWRevParameter SoftwareVersionFirmwareFile;
   public FirmwareUpdateASCIIParameter SupportedDeviceSeriesFirmwareFile;

   public string BusTypeParent;
   public bool bUpdateBootAndMainpart;  // special feature for products with self programming bootloader
   public bool bUpdateBootAndMainpartAllowed; // special feature for products with self programming bootloader
   public bool bBootpartWasUpdated;

   public bool bAnythingUpdated;

   public bool bUpdateAlgorithmV3;

   public bool bEncryptionSuppression;

   public bool bPerformOnlyNonUserQueryPostActions;

   public bool bDebugMode;

   // For final resultView
   public bool bSuccess;
   /// <summary>
   /// ResultText is written as an attribute, while bSuccess next to it is written as a child
   /// element.
   /// </summary>
   [XmlAttribute] public string ResultText;

      

   // controlFile handling    
   [XmlAttribute] public string controlFileXml;  //ControlFile


   // Ctor
   public FirmwareUpdateParameters()
   {
      FirmwareUpdateState = FirmwareUpdateState_e.uninitialized;
      FirmwareUpdateAlgorithmType = FirmwareUpdateAlgorithmType_e.dtUnknown;
      // Called before the other fields are set so that no device parameter object is ever null
      // after construction.
      ClearDeviceParameters();
      ExpectedDtmDeviceTypeId = 0; // No valid expected devTypId
      FirmwareFilenameSelectedByUser = string.Empty;
      FirmwareFilenameActual = string.Empty;
      FileFilter = string.Empty;
      SoftwareVersionFirmwareFile = new FirmwareUpdateSWRevParameter();
      SupportedDeviceSeriesFirmwareFile = new FirmwareUpdateASCIIParameter();
      BusTypeParent = string.Empty;
      bUpdateBootAndMainpart = false;
      bUpdateBootAndMainpartAllowed = false;
      
      // schnittstelle mit der FirmwareUpdate.tm.xml
       controlFileXml = string.Empty;

         bUpdateAlgorithmV3 = false;

      bEncryptionSuppression = false;
      bPerformOnlyNonUserQueryPostActions = false;
      bDebugMode = false;

      bSuccess = false;
      ResultText = string.Empty;
   }

   /// <summary>
   /// Replaces each device-read value with a fresh, invalid instance and resets
   /// bSWRevConsistsOf4Parts; the state, file names, flags and result are left as they are, so the
   /// object can be refilled from a new device read without losing the user's file choice.
   /// </summary>
   public void ClearDeviceParameters()
   {
      DeviceName = new FirmwareUpdateASCIIParameter();
      DeviceTag = new FirmwareUpdateASCIIParameter();
      PDTag = new FirmwareUpdateASCIIParameter();
      SerialNumber = new FirmwareUpdateASCIIParameter();
      DeviceType = new FirmwareUpdateNumericParameter();
      DeviceTypeNumber = new FirmwareUpdateNumericParameter();
      BusType = new FirmwareUpdateNumericParameter();
      HARTShortFrameAddr = new FirmwareUpdateNumericParameter();
      bFixedCurrentMode = new FirmwareUpdateBooleanParameter();
      bIsLAS = new FirmwareUpdateBooleanParameter();
      bIsWriteProtected = new FirmwareUpdateBooleanParameter();
      bFirmwareReadyForActivation = new FirmwareUpdateBooleanParameter();
      bUpdateAlreadyInProgress = new FirmwareUpdateBooleanParameter();
      SoftwareVersionI2CBootpart = new FirmwareUpdateSWRevParameter();
      SoftwareVersionCommBootpart = new FirmwareUpdateSWRevParameter(); 
      SoftwareVersionMainpart = new FirmwareUpdateSWRevParameter(); 
      HardwareRevision = new FirmwareUpdateHWRevParameter();
      bSWRevConsistsOf4Parts = false;
   }

   /// <summary>
   /// Same round trip as the other classes: an XML string with a UTF-16 declaration out, a new
   /// object back from DeSerialize.
   /// </summary>
   public string Serialize()
   {
      XmlSerializer serializer = new XmlSerializer(typeof(FirmwareUpdateParameters));
      StringWriter sw = new StringWriter();
      serializer.Serialize(sw, this);
      string xmlSeg = sw.ToString();
      return xmlSeg;
   }
   public static FirmwareUpdateParameters DeSerialize(string content)
   {
      XmlSerializer deserializer = new XmlSerializer(typeof(FirmwareUpdateParameters));
      StringReader sr = new StringReader(content);
      FirmwareUpdateParameters deserializedObj = (FirmwareUpdateParameters)
         deserializer.Deserialize(sr);
      return deserializedObj;
   }
}

/// <summary>
/// Smaller parameter set for the APL path with its own state enum; the constructor sets the state
/// to uninitialized and creates every parameter object invalid.
/// </summary>
[Serializable]
public class FirmwareUpdateAplParameters
{
   // DtmFirmwareUpdateInformation contains all device parameters
   public FirmwareUpdateState_Apl FirmwareUpdateState;
   public FirmwareUpdateASCIIParameter DeviceName;
   public FirmwareUpdateASCIIParameter DeviceTag;
   public FirmwareUpdateASCIIParameter SerialNumber;
   public FirmwareUpdateASCIIParameter SerialNumberAscii;
   public FirmwareUpdateASCIIParameter SoftwareVersionAscii; 
   public FirmwareUpdateASCIIParameter HardwareVersionAscii; 
   public FirmwareUpdateNumericParameter AplProtocolsHttp;
   public FirmwareUpdateASCIIParameter AplNetIpAddress;


   // Ctor
   public FirmwareUpdateAplParameters()
   {
      FirmwareUpdateState = FirmwareUpdateState_Apl.uninitialized;
      ClearDeviceParameters();
   }

   /// <summary>
   /// Recreates every parameter as empty and invalid; the state is not touched.
   /// </summary>
   public void ClearDeviceParameters()
   {
      DeviceName = new FirmwareUpdateASCIIParameter();
      DeviceTag = new FirmwareUpdateASCIIParameter();
      SerialNumber = new FirmwareUpdateASCIIParameter();
      SerialNumberAscii = new FirmwareUpdateASCIIParameter();
      // Two assignments share this line; both parameters are reset the same way as the others.
      SoftwareVersionAscii = new FirmwareUpdateASCIIParameter(); HardwareVersionAscii = new FirmwareUpdateASCIIParameter();
      AplProtocolsHttp = new FirmwareUpdateNumericParameter();
      AplNetIpAddress = new FirmwareUpdateASCIIParameter();
   }

   public string Serialize()
   {
      XmlSerializer serializer = new XmlSerializer(typeof(FirmwareUpdateAplParameters));
      StringWriter sw = new StringWriter();
      serializer.Serialize(sw, this);
      string xmlSeg = sw.ToString();
      return xmlSeg;
   }
   public static FirmwareUpdateAplParameters DeSerialize(string content)
   {
      XmlSerializer deserializer = new XmlSerializer(typeof(FirmwareUpdateAplParameters));
      StringReader sr = new StringReader(content);
      FirmwareUpdateAplParameters deserializedObj = (FirmwareUpdateAplParameters)
         deserializer.Deserialize(sr);
      return deserializedObj;
   }
}

/// <summary>
/// Progress details carried as plain strings, all empty at first, so a consumer must parse any
/// numbers itself.
/// </summary>
[Serializable]
public class FirmwareUpdateAdditionalProgressInfo
{
   // Additional Progress Information
   [XmlAttribute] public string remainingTime;
   [XmlAttribute] public string updateState;

   [XmlAttribute] public string codeCnt;
   [XmlAttribute] public string dllDebugInfo;

   // Ctor
   public FirmwareUpdateAdditionalProgressInfo()
   {
      remainingTime = string.Empty;
      updateState = string.Empty;
      codeCnt = string.Empty;
      dllDebugInfo = string.Empty;
   }

  public string Serialize()
   {
      XmlSerializer serializer = new XmlSerializer(typeof(FirmwareUpdateAdditionalProgressInfo));
      StringWriter sw = new StringWriter();
      serializer.Serialize(sw, this);
      string xmlSeg = sw.ToString();
      return xmlSeg;
   }
   public static FirmwareUpdateAdditionalProgressInfo DeSerialize(string content)
   {
      XmlSerializer deserializer = new XmlSerializer(typeof(FirmwareUpdateAdditionalProgressInfo));
      StringReader sr = new StringReader(content);
      FirmwareUpdateAdditionalProgressInfo deserializedObj = (FirmwareUpdateAdditionalProgressInfo)
         deserializer.Deserialize(sr);
      return deserializedObj;
   }
}

/// <summary>
/// Schedules communication jobs held in a CommJobCollection; the current index is -1 while no job
/// is selected, and the state field mirrors that together with whether the collection is empty.
/// </summary>
public class JobManager
{
   /// <summary>
   /// noJobs means the collection is empty, noJobSelected that jobs exist but the index is -1,
   /// jobSelected that SelectNextJob chose one, and jobDone that DoJobs saw the current job report
   /// done.
   /// </summary>
   public enum JobManagerStates
   {
      noJobs
   ,  noJobSelected
   ,  jobSelected
   ,  jobDone
   }

   // members
   private int currentJobIndex;
   private CommJobCollection items;
   private JobManagerStates state;
   /// <summary>
   /// Starts true; when false, PauseRequest does nothing.
   /// </summary>
   private bool pauseRequestAllowed;

   public JobManager()
   {
      items = new CommJobCollection();
      currentJobIndex = -1;
      state = JobManagerStates.noJobs;
      pauseRequestAllowed = true;
   }

   public JobManagerStates State
   {
      get {return state;}
   }

   public CommJobCollection Items
   {
      get {return items;}
   }

   public bool PauseRequestAllowed
   {
      get { return pauseRequestAllowed;}
      set { pauseRequestAllowed = value;}
   }

   /// <summary>
   /// Returns null only for index -1; the upper bound is not checked here.
   /// </summary>
   public CommJob CurrentJob
   {
      get {
         if (currentJobIndex >=0)
            return items[currentJobIndex];
         else
            return null;
      }
   }
   public int CurrentJobIndex
   {
      get {
         return currentJobIndex;
      }
   }
   
   // methods

   public bool Add(CommJob newJob)
   {
      // A start time of 0 means start now, so the job becomes due on the next selection;
      // duplicates are not checked and the result is always true.
      if (newJob.NextStartTime == 0)
         newJob.NextStartTime = DateTime.Now.Ticks;

      items.Add(newJob);
      if (state == JobManagerStates.noJobs)
         state = JobManagerStates.noJobSelected;
      return true;
   }

   /// <summary>
   /// Applies PrepareToRelease to every index in order, leaving the collection and the selection
   /// unchanged.
   /// </summary>
   public void PrepareToReleaseAll()
   {
      for (int ii = 0; ii < items.Count; ii++)
      {
         PrepareToRelease(ii);
      }
   }

   /// <summary>
   /// Indexes outside 0..Count-1 are ignored; the job gets priority 0 and a start time of now, so
   /// the time test in nextJobByTime no longer holds it back.
   /// </summary>
   public void PrepareToRelease(int index)
   {
      if (index >= 0 && index < items.Count)
      {
         CommJob job = items[index];
         if (job != null)
         {
            job.PrepareToRelease();
            job.Priority = 0;
            job.NextStartTime = DateTime.Now.Ticks;
         }
      }
   }
   /// <summary>
   /// Releases the job before taking it out of the collection and resets the index to -1; without a
   /// valid index only the state is recomputed, becoming noJobs if the collection is empty.
   /// </summary>
   public void Remove()
   {
      if (currentJobIndex >= 0 && currentJobIndex < items.Count)
      {
         CommJob job = items[currentJobIndex];
         if (job != null)
         {
            job.Release();
            items.Remove(job);
            state = JobManagerStates.noJobSelected;
            currentJobIndex = -1;
            if (items.Count == 0)  state = JobManagerStates.noJobs;
         }
      }
      else
      {
         state = JobManagerStates.noJobSelected;
         currentJobIndex = -1;
         if (items.Count == 0) state = JobManagerStates.noJobs;
      }
   }   
   
   /// <summary>
   /// Hands startTime to the current job; if the job refuses, the selection stays and the result is
   /// false. Without a valid index the selection is cleared and the result is true.
   /// </summary>
   public bool Suspend(long startTime)
   {
      if (currentJobIndex >= 0 && currentJobIndex < items.Count)
      {
         CommJob job = items[currentJobIndex];
         if (job != null)
         {
            if (job.Suspend(startTime))
            {
               state = JobManagerStates.noJobSelected;
               currentJobIndex = -1;
               return true;
            }
            else
               return false;
         }
      }
      else
      {
         state = JobManagerStates.noJobSelected;
         currentJobIndex = -1;
         if (items.Count == 0) state = JobManagerStates.noJobs;
      }
      return true;

   }

   /// <summary>
   /// Only cyclic jobs get the flag; other job modes, an invalid index or a disallowed request
   /// leave everything unchanged.
   /// </summary>
   public void PauseRequest()
   {
      if (pauseRequestAllowed && currentJobIndex >= 0 && currentJobIndex < items.Count)
      {
         CommJob job = items[currentJobIndex];
         if (job != null)
         {
            if (job.JobMode == CommJob.JobModes.cyclic)
               job.PauseRequest = true;
         }
      }
   }
   /// <summary>
   /// Marks every job with this invoke id as canceled and abort-requested but keeps it in the
   /// collection and keeps the selection; the result is true if at least one job matched.
   /// </summary>
   public bool FdtAbort(string invokeId)
   {
      bool result = false;
      for (int ii = 0; ii < items.Count; ii++)
      {
         CommJob job = items[ii];
         if (job.FdtInvokeId == invokeId)
         {
            job.Canceled = true;
            job.FdtAbortRequest = true;
            job.PrepareToRelease();
            result = true;
         }
      }
      return result;
   }
   /** Cancel all Jobs, the queues are empty after this call
   */
   public void CancelAll()
   {
      // Each job is canceled and released before the collection is cleared; the state field is not
      // changed here, so the next DoJobs or SelectNextJob sets it to noJobs.
      foreach (CommJob job in items)
      {
         job.Canceled = true;
         job.Release();
      }
      items.Clear();
      currentJobIndex = -1;
   }
   /* Cancel all Jobs of which the FdtInvoke id == invokeID (string)
   *  the current job will be deactivate after the call of DoJob
   */
   public void Cancel(string invokeId)
   {
      // Matches are collected first and removed afterwards, because removing inside the index loop
      // would shift later entries and skip some of them.
      ArrayList el = new ArrayList();
      for (int ii = 0; ii < items.Count; ii++)
      {
         if (items[ii].FdtInvokeId == invokeId)
         {
            if (ii == currentJobIndex)
               currentJobIndex = -1;
            el.Add(items[ii]);
         }
      }

      // The current job is remembered by reference because removals shift indexes; for example
      // with jobs A, B, C and C current at 2, canceling B leaves A, C and the loop below sets the
      // index to 1.
      CommJob currentJob = null;
      if (currentJobIndex >= 0)
      {
         currentJob = items[currentJobIndex];
      }

      for (int ii = 0; ii < el.Count; ii++)
      {
         CommJob job = el[ii] as CommJob;
         job.Canceled = true;
         job.Release();
         items.Remove(job);
      }
      if (currentJob != null)
      {
         for (int ii = 0; ii < items.Count; ii++)
         {
            if (items[ii] == currentJob)
            {
               currentJobIndex = ii;
            }
         }
      }
   }

   /// <summary>
   /// Nothing is removed when index is not below Count; the current job is tracked by reference as
   /// in the string overload, so with job 3 current, canceling job 1 moves the index to 2.
   /// </summary>
   public void Cancel(int index)
   {
      CommJob currentJob = null;

      if (currentJobIndex >= 0 && !(index==currentJobIndex) )
      {
         currentJob = items[currentJobIndex];
      }
      if (items.Count > index)
      {
         if (index == currentJobIndex)
            currentJobIndex = -1;
         CommJob job = items[index];
         job.Canceled = true;
         job.Release();
         items.Remove(job);
      }
      if (currentJob != null)
      {
         for (int ii = 0; ii < items.Count; ii++)
         {
            if (items[ii] == currentJob)
            {
               currentJobIndex = ii;
            }
         }
      }
   }
   
   /// <summary>
   /// Jobs that report NoLongerNeeded are canceled and get a start time of 0, which is earlier than
   /// any other, so nextJobByTime picks them first once they are waiting; they stay in the
   /// collection.
   /// </summary>
   public void PrepareToReleaseUnusedJobs()
   {
      for (int ii = 0; ii < items.Count; ii++)
      {
         CommJob job = items[ii];
         if (job.NoLongerNeeded)
         {
            job.Canceled = true;
            job.PrepareToRelease();
            job.NextStartTime = 0;
         }
      }
   }

   /// <summary>
   /// Runs one step of the current job per call; when it reports done the state becomes jobDone but
   /// the job stays selected and in the collection until it is removed or suspended.
   /// </summary>
   public void DoJobs()
   {
      if (currentJobIndex >= 0)
      {
         CommJob job = items[currentJobIndex];
         job.DoJob();
         if (job.JobState == CommJob.JobStates.done)
            state = JobManagerStates.jobDone;
      }
      else
      {
         state = JobManagerStates.noJobSelected;
         if (items.Count == 0) state = JobManagerStates.noJobs;
      }

   }

   /// <summary>
   /// Chooses a new job only in state noJobSelected, so a selected or done job keeps its index;
   /// returns the index, or -1 while nothing is due.
   /// </summary>
   public int SelectNextJob()
   {
      if (state == JobManagerStates.noJobSelected)
      {
         currentJobIndex = nextJobByTime();
      }
      if (currentJobIndex < 0)
      {
         state = JobManagerStates.noJobSelected;
         if (items.Count == 0) state = JobManagerStates.noJobs;
      }
      else
      {
         state = JobManagerStates.jobSelected;
      }
      return currentJobIndex;
   }

   /// <summary>
   /// Builds a result record for one job and returns it as XML; Finished is always "1", Success is
   /// 1 or 0, and the job adds its own fields through GetSpecificData before serialization.
   /// </summary>
   public string GetServiceCallbackXml(int jobIndex)
   {

      // called from GridCtrl in order to refresh Results grid
      if (items[jobIndex] == null)
      {
         Debug.WriteLine("DtmBo.JobManager.GetServiceCallbackXml unknown jobIndex:"+jobIndex.ToString());
         return "";
      }
      else
      {
         CommJob job = items[jobIndex];
         CommServiceResult serviceResult = new CommServiceResult();

         serviceResult.JobState = job.JobState.ToString();
         serviceResult.FdtInvokeId = job.FdtInvokeId;
         serviceResult.Finished = "1";

         // The job type is whatever the job's ToString returns.
         serviceResult.JobType = job.ToString();
         serviceResult.OwnerId = job.OwnerId;

         if (job.Success) serviceResult.Success = +1; else serviceResult.Success = 0;

         job.GetSpecificData(ref serviceResult);

         // serialize and return
         return serviceResult.Serialize();
      }
   }
   /// <summary>
   /// With no current job an empty ProgressInfo is returned, so callers never get null.
   /// </summary>
   public ProgressInfo Progress
   {
      get {
         if (currentJobIndex >= 0)
            return items[currentJobIndex].Progress;
         else
            return new ProgressInfo();
      }
   }

   /// <summary>
   /// Forwards the GUI invoke id to every job; jobs added later are not registered by this call.
   /// </summary>
   public void RegisterGui(string guiInvokeId)
   {
      for (int ii = 0; ii < items.Count; ii++)
      {
         CommJob job = items[ii];
         job.RegisterGui(guiInvokeId);
      }
   }
   public void UnRegisterGui(string guiInvokeId)
   {
      for (int ii = 0; ii < items.Count; ii++)
      {
         CommJob job = items[ii];
         job.UnRegisterGui(guiInvokeId);
      }
   }

   // privates

   private int nextJobByTime()
   {
      long actTime = DateTime.Now.Ticks;
      int selectedIndex = -1;
      // finde job, startTime <= actTime und jobState == waiting
      for (int ii = 0; ii < items.Count; ii++)
      {
         CommJob job = items[ii];
         if (job.NextStartTime <= actTime && job.JobState == CommJob.JobStates.waiting)
         {
            actTime = job.NextStartTime;
            selectedIndex = ii;
         }  
      }
      return selectedIndex;
   }
}

public class MetScanPradCommFunctions
{  
   public MetScanPradCommFunctions()
   {
   }

   /// <summary>
   /// Decodes a response whose byte 4 holds flag bits; after it come records in a fixed order:
   /// linear percent and percent (1 status byte and a 4-byte float), physical and scaled (status,
   /// unit code, format byte and a float, 7 bytes), and the switch output (status and state, 2
   /// bytes). With flags 0x05 the linear record is read at 5 and the physical record at 10.
   /// </summary>
   public static bool ReadPar183(int idx, System.Xml.XmlElement block, CommPacket comm, ZALVAREN.EddDtmSuite.Runtime.Text.TextProvider dictionary)
   { 
      // Marking every child as failed first means that children whose flag bit is clear keep "---"
      // after a successful decode.
      SetBlockError(block, comm.GetParameterStatus(idx));
      if (comm.GetParameterStatus(idx) != 0)
      {
         return false;
      }

      XmlElement node;

      UnitList units = new UnitList(2);
      byte[] vvo = comm.GetDataArray(idx);

      // Byte 4 holds the flags, so at least five bytes are needed before any record can be read.
      if (vvo.Length < 5)     // V0.5 RenesasMEMS device has unused zero value
      {                       // only hold on last status from former command
         SetBlockError(block, comm.GetParameterStatus(idx));
         return false;
      }

      // 4 status, reserved, reserved, variable flags
      //     fill in status descriptions
      //     evaluate # of valid pv’s (dependent of variable flags)
      //     fill in pv-data  (lin proz, proz, phys, skal
 
      // avg count: vvo[1]
      // TS time base: vvo[2]
      byte bitLinProz = 0x01;
      byte bitProz = 0x02;
      byte bitPhys = 0x04;
      byte bitSkal = 0x08;
      byte bitSchalt = 0x10;

      byte varFlag = vvo[4];
      int idx_vvo= 5;
      // Reading past the end of the array or an unparsable formatInfo lands in the catch below,
      // which marks the whole block as failed and returns false.
      try
      {
         //*** lin ***
         if ((varFlag & bitLinProz) != 0)
         {
            node = block.SelectSingleNode("MW_linproz") as XmlElement;
            if (node != null)
            {
               // Bytes are consumed only inside this branch, that is only when the matching child
               // element exists.
               byte val_stat = vvo[idx_vvo++];
               
               // status
               node.SetAttribute("status", val_stat.ToString());
               // value
               float val = ByteArray.BytesToFloatVVO2(vvo, idx_vvo);
               idx_vvo += 4;
               node.SetAttribute("valueStr", val.ToString());
               // stats
               string valueStr = "---";
               // Only status 0 or 29 gets a formatted value; any other status shows "---" while
               // valueStr still holds the raw number.
               if (val_stat == 0 || val_stat == 29)
               {
                  // For the percent records formatInfo comes from the attribute already on the
                  // element; the response carries none for them.
                  valueStr = DocumentationUtil.FormattedValue(val, Int32.Parse(node.GetAttribute("formatInfo")));
               }
               node.SetAttribute("valueStrFm", valueStr);
            }
         }
         //*** proz ***
         if ((varFlag & bitProz) != 0)
         {
            node = block.SelectSingleNode("MW_proz") as XmlElement;
            if (node != null)
            {
               byte val_stat = vvo[idx_vvo++];
               
               // status
               node.SetAttribute("status", val_stat.ToString());
               // value
               float val = ByteArray.BytesToFloatVVO2(vvo, idx_vvo);
               idx_vvo += 4;
               node.SetAttribute("valueStr", val.ToString());
               // stats
               string valueStr = "---";
               if (val_stat == 0 || val_stat == 29)
               {
                  valueStr = DocumentationUtil.FormattedValue(val, Int32.Parse(node.GetAttribute("formatInfo")));
               }
               node.SetAttribute("valueStrFm", valueStr);
            }
         }
         //*** phys ***
         if ((varFlag & bitPhys) != 0)
         {
            node = block.SelectSingleNode("MW_phys") as XmlElement;
            if (node != null)
            {
               byte val_stat = vvo[idx_vvo++];
               //Phys unit
               int val_unitCode = vvo[idx_vvo++];

               // status
               node.SetAttribute("status", val_stat.ToString());
               // unitCode
               node.SetAttribute("unitCode", val_unitCode.ToString());
               // unitString
               node.SetAttribute("unitStr", units.Unit(val_unitCode));
               // formatInfo
               node.SetAttribute("formatInfo", vvo[idx_vvo++].ToString());
               // value
               float val = ByteArray.BytesToFloatVVO2(vvo, idx_vvo);
               idx_vvo += 4;
               node.SetAttribute("valueStr", val.ToString());
               // stats
               string valueStr = "---";
               if (val_stat == 0 || val_stat == 29)
               {
                  valueStr = DocumentationUtil.FormattedValue(val, Int32.Parse(node.GetAttribute("formatInfo")));
               }
               node.SetAttribute("valueStrFm", valueStr);
            }
         }
         //*** skal ***
         if ((varFlag & bitSkal) != 0)
         {
            node = block.SelectSingleNode("MW_skal") as XmlElement;
            if (node != null)
            {
               byte val_stat = vvo[idx_vvo++];
               //Scaling
               int val_unitCode = vvo[idx_vvo++];

               // status
               node.SetAttribute("status", val_stat.ToString());
               // unitCode
               node.SetAttribute("unitCode", val_unitCode.ToString());
               // unitString
               node.SetAttribute("unitStr", units.Unit(val_unitCode));
               // formatInfo
               node.SetAttribute("formatInfo", vvo[idx_vvo++].ToString());
               // value
               float val = ByteArray.BytesToFloatVVO2(vvo, idx_vvo);
               idx_vvo += 4;
               node.SetAttribute("valueStr", val.ToString());
               // stats
               string valueStr = "---";
               if (val_stat == 0 || val_stat == 29)
               {
                  valueStr = DocumentationUtil.FormattedValue(val, Int32.Parse(node.GetAttribute("formatInfo")));
               }
               node.SetAttribute("valueStrFm", valueStr);
            }
         }

         //*** schaltausgang ***
         if ((varFlag & bitSchalt) != 0)
         {
           
            node = block.SelectSingleNode("MW_schalt") as XmlElement;
            if (node != null)
            {
               // The switch output has no float, only a state byte; here only status 0 gives a
               // text, and status 29 also shows "---".
               byte val_stat = vvo[idx_vvo++];
               byte val_schalt_state = vvo[idx_vvo++];

               // status
               node.SetAttribute("status", val_stat.ToString());
               // value
               node.SetAttribute("valueStr", val_schalt_state.ToString());
               // stats
               if (val_stat == 0)
               {
                  // A state of zero and any other state map to two different dictionary texts.
                  if(val_schalt_state==0)
                     node.SetAttribute("valueStrFm", dictionary.Text("7337"));
                  else
                     node.SetAttribute("valueStrFm", dictionary.Text("7338"));

               }
               else
                  node.SetAttribute("valueStrFm", "---");
            }
         }
      }
      catch
      {
         SetBlockError(block, comm.GetParameterStatus(idx));
         return false;
      }
      return true; 
   }
   /// <summary>
   /// Sets valueStrFm to "---" and status to the given code on every child that already has those
   /// attributes; missing attributes are not created.
   /// </summary>
   public static void SetBlockError(XmlElement block, int status)
   {
      foreach (XmlNode param in block.ChildNodes)
      {
         XmlAttribute attr;

         attr = param.Attributes.GetNamedItem("valueStrFm") as XmlAttribute;
         if (attr != null)
         {
            attr.Value = "---";
         }
         attr = param.Attributes.GetNamedItem("status") as XmlAttribute;
         if (attr != null)
         {
            attr.Value = status.ToString();
         }
      }   
   }
}

/// <summary>
/// Reads statistics values in two phases over repeated calls; the packet built on the first call is
/// kept in a field and polled by later calls.
/// </summary>
public class EbStatistics
{
   private NetCommWrapper commServer;
   private Variables.InstanceVariables devData;
   private DtmContext context;
   private CommPacket comm;

   public bool StateInitialized;
   public int CommStatus;

   public EbStatistics(NetCommWrapper commServer, DtmContext context, Variables.InstanceVariables devData)
   {
      this.context = context;
      this.commServer = commServer; 
      this.devData = devData;
      StateInitialized = false;
      CommStatus = 0;
   }

   /// <summary>
   /// Returns false while work is pending and true when finished or when there is nothing to do;
   /// CommStatus holds the result of the last completed poll.
   /// </summary>
   public bool CommStatistics(System.Xml.XmlDocument dynVarList)
   {
      if (!StateInitialized)
      {
         MetScanPrMethods mspr = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
         // An incompatible device version returns true without setting StateInitialized, so each
         // later call checks again.
         if ( !mspr.IsCompatibleVersion("B", devData) )
         {
            return true;
         }

         int par;

         par = 0;
         comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
        
         foreach (XmlNode node in dynVarList.SelectNodes("DynValues/*/STATISTIK"))
         {
            // The variable number is the last three characters of the parent element name; a
            // parent name ending in 012 gives 12 and index bytes "8,0,12,1". Shorter names or
            // non-digits throw.
            int varnumber =  Int32.Parse(node.ParentNode.Name.Substring(node.ParentNode.Name.Length-3));

            // The idx attribute has to exist already; it is overwritten, not created, and links
            // each node to its parameter slot in the packet.
            node.Attributes.GetNamedItem("idx").Value = par.ToString();

            // par is incremented after use, so slots are numbered 0, 1, 2 in document order.
            comm.AddParameter(
               par++,
               48,
               true,
               CommJob.IndexBytes("8,0,"+varnumber.ToString()+",1")
               );
         }
         // false tells the caller to call again so the packet gets polled; with no STATISTIK nodes
         // the class stays uninitialized and reports that nothing needs doing.
         if (par != 0)
         {
            StateInitialized = true;
            return false;
         }
         else
            return true;  // nothing to do.
      }
      else
      {
         // PollAsync returning true means the exchange finished; on a nonzero CommStatus no values
         // are written but the call still reports completion.
         if (comm.PollAsync())
         {
            CommStatus = comm.GetCommStatus();
            if (CommStatus == 0) 
            {
               foreach (XmlNode node in dynVarList.SelectNodes("DynValues/*/STATISTIK"))
               {
                  int varnumber =  Int32.Parse(node.ParentNode.Name.Substring(node.ParentNode.Name.Length-3));

                  // Nodes with an empty idx got no slot on the first call and are skipped.
                  if (node.Attributes.GetNamedItem("idx").Value != "")
                  {
                     int par =  Int32.Parse(node.Attributes.GetNamedItem("idx").Value);
                     node.Attributes.GetNamedItem("valueStr").Value = comm.GetDataString(par);
                  }
               }            
            }
            return true;
         }
         else
            return false;
      }
   }
}

/// <summary>
/// Same two-phase statistics read as EbStatistics, but without the device version check, so the
/// request is built for every device version.
/// </summary>
public class EbStatisticsMetV2
{
   private NetCommWrapper commServer;
   private Variables.InstanceVariables devData;
   private DtmContext context;
   private CommPacket comm;

   public bool StateInitialized;
   public int CommStatus;

   public EbStatisticsMetV2(NetCommWrapper commServer, DtmContext context, Variables.InstanceVariables devData)
   {
      this.context = context;
      this.commServer = commServer; 
      this.devData = devData;
      StateInitialized = false;
      CommStatus = 0;
   }

   /// <summary>
   /// Returns the same way as EbStatistics.CommStatistics: false while the packet is still pending,
   /// true when it finished or when no STATISTIK nodes exist.
   /// </summary>
   public bool CommStatistics(System.Xml.XmlDocument dynVarList)
   {
      if (!StateInitialized)
      {
         MetScanPrMethods mspr = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

         // Diese Variablen können für alle Versionen ausgelesen werden

         int par;

         par = 0;
         comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
        
         foreach (XmlNode node in dynVarList.SelectNodes("DynValues/*/STATISTIK"))
         {
            int varnumber =  Int32.Parse(node.ParentNode.Name.Substring(node.ParentNode.Name.Length-3));

            node.Attributes.GetNamedItem("idx").Value = par.ToString();

            comm.AddParameter(
               par++,
               48,
               true,
               CommJob.IndexBytes("8,0,"+varnumber.ToString()+",1")
               );
         }
         if (par != 0)
         {
            StateInitialized = true;
            return false;
         }
         else
            return true;  // nothing to do.
      }
      else
      {
         // Each later call polls the packet built on the first call; values are copied back only
         // when the finished exchange reports status 0.
         if (comm.PollAsync())
         {
            CommStatus = comm.GetCommStatus();
            if (CommStatus == 0) 
            {
               foreach (XmlNode node in dynVarList.SelectNodes("DynValues/*/STATISTIK"))
               {
                  int varnumber =  Int32.Parse(node.ParentNode.Name.Substring(node.ParentNode.Name.Length-3));

                  if (node.Attributes.GetNamedItem("idx").Value != "")
                  {
                     int par =  Int32.Parse(node.Attributes.GetNamedItem("idx").Value);
                     node.Attributes.GetNamedItem("valueStr").Value = comm.GetDataString(par);
                  }
               }            
            }
            return true;
         }
         else
            return false;
      }
   }
}
}
