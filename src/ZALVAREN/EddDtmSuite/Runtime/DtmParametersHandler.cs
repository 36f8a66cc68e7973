/*
 * Builds and parses the FDT parameter XML of one device instance and answers single item read and
 * write requests. GetParameters builds the XML template only when reInitialize is set, then fills
 * in the tag, the bus info, the variables and the storage and data-set attributes from deviceData
 * on every call. The constructors, ChangeLanguage and ChannelConfigChanged set reInitialize, so
 * language and channel changes force a full rebuild. SetParameters and Write wrap their changes in
 * OnStartEdit/OnEndEdit, and the start handler decides through ref success whether editing may go
 * ahead. GetItemList, Read and Write use singleInstanceParameter, which must be assigned through
 * its property first.
 */
using Jigfdt.Fdt100;
using System.IO;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;

namespace ZALVAREN.EddDtmSuite.Runtime 
{
  /// <summary>
  /// Datencontainer Instanzvariablen
  /// </summary>
  public class DtmParametersHandler
  {
    #region delegates/events

    /// <summary>
    /// The handler gets success and message by ref. SetParameters refuses to run without a handler,
    /// whereas Write then proceeds without a lock.
    /// </summary>
    public event StartVariableEditEventDelegate OnStartEdit;
    /// <summary>
    /// Raised with a flag that tells whether anything changed.
    /// </summary>
    public event EndVariableEditEventDelegate   OnEndEdit;
    #endregion



    #region fields

    /// <summary>
    /// Parses item requests, checks values and builds the response XML for Read and Write.
    /// ChangeLanguage also uses it.
    /// </summary>
    private FdtSingleDeviceParameter singleInstanceParameter;

    /// <summary>
    /// Template neu erstellen
    /// </summary>
    private bool reInitialize;

    /// <summary>
    /// Parametertyp-XML
    /// </summary>
    private string typeXml;

    /// <summary>
    /// Parameter-XML 
    /// </summary>
    private FdtXmlDocument parameterDom;

    /// <summary>
    /// A text id; createNewTemplate resolves it through the dictionary into the VersionInformation
    /// descriptor attribute.
    /// </summary>
    private string descriptorId;
    /// <summary>
    /// A file name relative to DtmPath\gsd. When it is empty or null, no GSD content is added to
    /// the template.
    /// </summary>
    private string gsdFile;

    private BusinfoHandler busInfo;

    private ChannelHandler channelInfo;
    /// <summary>
    /// Optional; it is null until the property is set, and createNewTemplate and SetInstanceData
    /// skip it while null.
    /// </summary>
    private ChannelHandler vvoChannelInfo;
    private ChannelHandlerCommunication commChannel;

    private FdtVariablesHandler variables;

    private TextProvider dictionary;

    private DtmContext context;

    /// <summary>
    /// Replaced by SetInstanceData. It is the source for every tag, variable and status read here.
    /// </summary>
    private ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData;

    private Parameters parameterList;


    #endregion



    #region properties

    #region properties/read and write

    #region property/typeXml
    /// <summary>
    /// Goes into the template right after the FDT opening tag. Setting it does not mark the
    /// template for a rebuild, so it takes effect the next time createNewTemplate runs.
    /// </summary>
    public string TypeXml
    {
      get { return typeXml; }
      set { typeXml = value; }
    }
    #endregion

    #region property/descriptorId
    /// <summary>
    /// Like TypeXml, a change here reaches the XML only at the next template rebuild.
    /// </summary>
    public string DescriptorId
    {
      get { return descriptorId; }
      set { descriptorId = value; }
    }
    #endregion

    #region property/gsdFile
    public string GsdFile
    {
      get { return gsdFile; }
      set { gsdFile = value; }
    }
    #endregion

    #region property/BusInfo
    public BusinfoHandler BusInfo
    {
      get { return busInfo; }
      set { busInfo = value; }
    }
    #endregion



    #region property/ChannelInfo
    /// <summary>
    /// Read-only; only the constructors set it.
    /// </summary>
    public ChannelHandler ChannelInfo
    {
      get { return channelInfo; }
    }
    #endregion

    #region property/VvoChannelInfo
    /// <summary>
    /// Setting this does not mark the template for a rebuild, so its channel references appear only
    /// after the next rebuild.
    /// </summary>
    public ChannelHandler VvoChannelInfo
    {
      get { return vvoChannelInfo; }
      set { vvoChannelInfo = value; }
    }
    #endregion

    #region property/CommChannel
    public ChannelHandlerCommunication CommChannel
    {
      get { return commChannel; }
      set { commChannel = value; }
    }
    #endregion



    #region property/variables
    public FdtVariablesHandler VariablesHandler
    {
      get
      {
        return variables;
      }
    }
    #endregion

    #region property/singleInstanceDataAccess
    /// <summary>
    /// Must be set before GetItemList, Read, Write or ChangeLanguage is called, because they use it
    /// without a null check.
    /// </summary>
    public FdtSingleDeviceParameter SingleInstanceParameter
    {
      get
      {
        return singleInstanceParameter;
      }
      set
      {
        singleInstanceParameter = value;
      }
    }
    #endregion



    #endregion

    #endregion



    #region constructors

    /// <summary>
    /// Constructor
    /// </summary>
    public DtmParametersHandler(TextProvider dictionary, DtmContext context, Parameters parameterList, Variables.InstanceVariables deviceData, BusinfoHandler busInfo, FdtVariablesHandler variables, ChannelHandler channelInfo)
    {
      // reInitialize starts as true, so the first GetParameters call builds the template.
      reInitialize = true;
      this.context = context;
      this.dictionary = dictionary;
      
      this.busInfo = busInfo;
      this.variables = variables;
      this.channelInfo = channelInfo;
      this.parameterList = parameterList;
      this.dictionary = dictionary;
      parameterDom = new FdtXmlDocument();
      this.deviceData = deviceData;
      commChannel = null;
    }

    public DtmParametersHandler(TextProvider dictionary, DtmContext context, Parameters parameterList, Variables.InstanceVariables deviceData, BusinfoHandler busInfo, FdtVariablesHandler variables, ChannelHandler channelInfo, ChannelHandlerCommunication commChannel)
    {
      // Same as the first constructor, but also takes the communication channel, which
      // createNewTemplate then adds to the channel references.
      reInitialize = true;
      this.context = context;
      this.dictionary = dictionary;
      
      this.busInfo = busInfo;
      this.variables = variables;
      this.parameterList = parameterList;
      this.channelInfo = channelInfo;
      parameterDom = new FdtXmlDocument();
      this.deviceData = deviceData;
      this.commChannel = commChannel;
    }

    #endregion



    #region methods

    /// <summary>
    /// Update language
    /// </summary>
    /// <param name="dictionary"></param>
    public void ChangeLanguage(TextProvider dictionary)
    {
      // The template is rebuilt because the descriptor text and the variable labels are resolved
      // through the dictionary inside createNewTemplate.
      this.dictionary = dictionary;
      singleInstanceParameter.ChangeLanguage(dictionary);
       reInitialize = true;
    }



    /// <summary>
    /// Channel references and the topology are part of the template, so they are rebuilt on the
    /// next GetParameters call.
    /// </summary>
    public void ChannelConfigChanged()
    {
      reInitialize = true;
    }



    public void SetInstanceData(ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables newInstData)
    {
      // The channel handlers get the same object, so they and this handler work on the same data
      // afterwards.
      deviceData = newInstData;
      if (channelInfo != null) channelInfo.SetInstanceData(newInstData);
      if (commChannel != null) commChannel.SetInstanceData(newInstData);
      if (vvoChannelInfo != null) vvoChannelInfo.SetInstanceData(newInstData);
    }
    #region getParameterXml / setParameterXml

    /// <summary>
    /// zum Lesen des Parameterdokumentes
    /// </summary>
    /// <returns></returns>
    public string GetParameters()
    {
      // The template is cached. Only the values below are refreshed on each call.
      if (reInitialize) createNewTemplate();

      getTag(parameterDom, deviceData);
      busInfo.GetParameters(parameterDom, deviceData);
      variables.GetParameters(parameterDom, deviceData, dictionary);

      // For example, Persistent 0 gives "transient" and any other value gives "persistent".
      string sStorage = "persistent";
      if (deviceData.Persistent == 0)
      {
        sStorage = "transient";
      }

      FdtXmlElement aFdtX = parameterDom.SelectSingleElement("x:FDT");
      aFdtX.SetAttribute("fdt:storageState", sStorage);
      // DataSetState is used as an index: 1 gives "default", 2 "validModified", 3 "allDataLoaded",
      // 4 "invalidModified", and 0 an empty string.
      string[] dss = { "", "default", "validModified", "allDataLoaded", "invalidModified" };
      aFdtX.SetAttribute("fdt:dataSetState", dss[deviceData.DataSetState]);

      // modifiedInDevice is written only for an FDT 1.2.1 frame, the only case in which the
      // template declares that attribute.
      if(context.Fdt121Frame)
      {
        aFdtX.SetAttribute("fdt:modifiedInDevice", deviceData.ModifiedInDevice.ToString());
      }


      return parameterDom.Document.OuterXml;
    }



    /// <summary>
    /// zum Schreiben des Parameterdokumentes
    /// </summary>
    /// <param name="parameterXml"></param>
    public void SetParameters(string parameterXml, ref string result, ref bool addressChanged)
    {
      bool changes = false;

      // A parse error stops processing before any edit starts, so deviceData stays unchanged and
      // result holds the parser message.
      FdtXmlDocument newParameterDom = new FdtXmlDocument(parameterXml);
      if (newParameterDom.ParseError != "")
      {
        result = "Error in SetParameterXML: " + newParameterDom.ParseError;
        changes = false;
      }
      else
      {
        bool success = false;
        string tmpErrorMessage = "";

        //Beginn Schreiben
        if (OnStartEdit==null)
        {
          // Without a start handler, no lock can be taken, so nothing is written.
          result = "Error in SetParameter";
          return;
        }
        OnStartEdit(this, ref success, ref tmpErrorMessage);
        if (success)
        {
          // Only setTag and busInfo.SetParameters read from the new document here. The |= form
          // always calls busInfo.SetParameters, even when the tag has already changed.
          changes = setTag(newParameterDom, deviceData, ref result);
          changes |= busInfo.SetParameters(newParameterDom, deviceData, ref result, ref addressChanged);
          // OnEndEdit is raised only when the start handler granted the edit, so each successful
          // start is paired with an end.
          OnEndEdit(this, changes);
        }
        else
        {
          // A refused start reports the handler's message as the result, and the document is
          // ignored.
          result = tmpErrorMessage;
        }
      }
    }

    #endregion


    /// <summary>
    /// Erstellung der Parameter-XML-Vorlage
    /// </summary>
    private void createNewTemplate()
    {
      // Bus-specific schema declarations are placed into the FDT root element together with the
      // fixed schema namespaces.
      string addSchemaDecl = busInfo.GetAdditionalSchemaDeclarations();
      string template;

      // Initialwerte für "storageState" ("Persistent"-Attribut in der DeviceDataSet-Note im Parameterschema) und "dataSetState" ("deviceDataState"-Attribut im Parameterschema im DeviceDataSet-Element (InstanceSet))
      if (context.Fdt121Frame)
      {
        // Every new template starts as "transient" and "default". GetParameters overwrites both on
        // each call.
        template = "<FDT xmlns=\"x-schema:DTMParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" " + addSchemaDecl + " fdt:storageState=\"transient\" fdt:dataSetState=\"default\" fdt:modifiedInDevice=\"0\">\n";
      }
      else
      {
        template = "<FDT xmlns=\"x-schema:DTMParameterSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\" " + addSchemaDecl + " fdt:storageState=\"transient\" fdt:dataSetState=\"default\">\n";
      }

      
     
      template += typeXml;

      // ermittle das Template für die Instanzvariablen
      SXmlElement e = new SXmlElement("DtmDevice");
      // The tag starts empty; getTag fills it from DeviceTag on every GetParameters call.
      e.AddAttribute("fdt:tag", "");


      // Each channel handler that is present adds its references. The ChannelReferences element is
      // added only when at least one handler wrote something into it.
      SXmlElement ChannelRefElement = new SXmlElement("fdt:ChannelReferences");

      if (channelInfo != null)
      {
        channelInfo.AddChannelRefXmlTemplate(ChannelRefElement);
      }

      if (vvoChannelInfo != null)
      {
        vvoChannelInfo.AddChannelRefXmlTemplate(ChannelRefElement);
      }

      if (commChannel != null)
      {
        commChannel.AddChannelRefXmlTemplate(ChannelRefElement);
      }

      if (ChannelRefElement.Length > 0) e.AddElement(ChannelRefElement);



      // Empty templates from the bus info or the internal topology are left out, so no empty
      // elements appear.
      string busInfoXml = busInfo.GetXmlTemplate();
      if (busInfoXml != "") e.AddElement(busInfoXml);

      if (channelInfo != null)
      {
        string channelInfoXml = channelInfo.GetInternalTopologyXmlTemplate();
        if (channelInfoXml != "") e.AddElement(channelInfoXml);

      }

      e.AddElement(variables.GetXmlTemplate());
      // The whole document is parsed again from text, which replaces the previous DOM.
      parameterDom.LoadXml(template + e.XML + "\n</FDT>");




      {
        // VersionInformation is looked up under DtmDeviceType, so typeXml must contain that
        // element for the descriptor and GSD steps below.
        FdtXmlElement s = parameterDom.SelectSingleElement("x:FDT/fdt:DtmDeviceType/fdt:VersionInformation");
        s.SetAttribute("descriptor", dictionary.Text(descriptorId));
        variables.SetLabels(parameterDom, dictionary);

        if (gsdFile != "" && gsdFile != null)
        {
          // For example, gsdFile "a.gsd" gives DtmPath\gsd\a.gsd.
          string gsdFileFull = Path.Combine(context.DtmPath, @"gsd\" + gsdFile);
          // When the file is missing or cannot be read, this text stays as the
          // deviceTypeInformation value.
          string gsdText = "GSD File missing:" + gsdFileFull;
          if (File.Exists(gsdFileFull))
          {
            try
            {
              StreamReader sr = File.OpenText(gsdFileFull);
              gsdText = sr.ReadToEnd();
              sr.Close();
            }
            catch
            {
              System.Diagnostics.Debug.Write("GSD File missing:" + gsdFileFull);
            }
          }
          // The GSD content goes into the deviceTypeInformation attribute of VersionInformation's
          // parent. The path attribute is updated only if the type XML already has it.
          s.Element.ParentNode.Attributes.GetNamedItem("deviceTypeInformation").Value = gsdText;
          if (s.Element.ParentNode.Attributes.GetNamedItem("deviceTypeInformationPath") != null)
          {
            s.Element.ParentNode.Attributes.GetNamedItem("deviceTypeInformationPath").Value = Path.Combine(context.DtmPath, @"gsd\" + gsdFile);
          }
        }
      }

      // This is reached only after every step succeeded. If a step throws, the flag stays set and
      // the next call builds the template again.
      reInitialize = false;
    }



    /// <summary>
    /// Passt den Dom Tag an. 
    /// </summary>
    /// <param name="parameterDom"></param>
    /// <param name="deviceData"></param>
    private void getTag(FdtXmlDocument parameterDom, ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables deviceData)
    {

      // Copies the current DeviceTag value into the fdt:tag attribute of DtmDevice.
      FdtXmlElement deviceNode = parameterDom.SelectSingleElement("x:FDT/x:DtmDevice");
      deviceNode.SetAttribute("fdt:tag", deviceData.GetVariable("DeviceTag").ValueStr);
    }


    /// <summary>
    /// Softwaretag in den DeviceData übertragen
    /// </summary>
    /// <param name="parameterDom"></param>
    /// <param name="deviceData"></param>
    /// <param name="result"></param>
    private bool setTag(FdtXmlDocument parameterDom, Variables.InstanceVariables deviceData, ref string result)
    {

      FdtXmlElement deviceNode = parameterDom.SelectSingleElement("x:FDT/x:DtmDevice");
      string sOldTag = deviceData.GetVariable("DeviceTag").ValueStr;
      string sNewTag = deviceNode.GetAttribute("fdt:tag");

      // Only a real difference updates the tag and marks it validModified. The return value tells
      // SetParameters whether anything changed.
      if (sOldTag != sNewTag)
      {
        deviceData.GetVariable("DeviceTag").ValueStr = sNewTag;
        deviceData.GetVariable("DeviceTag").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
        return true;
      }
      else return false;
    }

    #region newer methods
    
    public string GetItemList()
    {
      return singleInstanceParameter.GetItemList();
    }


    public string Read(string itemSelectionList)
    {
      // GetItemsFromRequest takes the request type by ref, and the response is built with the
      // value it leaves there.
      FdtSingleDeviceParameter.RequestType readOrRead = FdtSingleDeviceParameter.RequestType.read;
      DtmItemListItem[] itemList = singleInstanceParameter.GetItemsFromRequest(itemSelectionList, ref readOrRead);
      foreach (DtmItemListItem item in itemList)
      {

        // A known item gets the variable's value and is flagged invalid if the variable is in
        // invalidModified status. An unknown id is only flagged and keeps no value.
        InstanceVariable variable = deviceData.GetVariable(item.Id);
        if (variable != null)
        {
          item.Value = variable.ValueStr;
          if (variable.Status == ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
          {
            item.InvalidValue = true;
          } 
        }
        else
        {
          item.UnknownItem = true;
        }
      }

      return singleInstanceParameter.GetResponseXml(itemList, readOrRead, "");
    }


    public string Write(string itemList)
    {
      // As in Read, the request type may be changed by GetItemsFromRequest before the response is
      // built.
      FdtSingleDeviceParameter.RequestType readOrWrite = FdtSingleDeviceParameter.RequestType.write;
      DtmItemListItem[] itemListItems = singleInstanceParameter.GetItemsFromRequest(itemList, ref readOrWrite);

      bool success = true;
      string tmpErrorMessage = "";
      // success starts as true, so with no start handler the items are written without a lock.
      if (OnStartEdit != null) OnStartEdit(this, ref success, ref tmpErrorMessage);

      DtmMethodsBase methods = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);

      foreach (DtmItemListItem item in itemListItems)
      {
        // When the lock was refused, every item is marked NoLock and no variable is touched.
        if (!success)
        {
          item.NoLock = true;
        }
        else
        {
          InstanceVariable variable = deviceData.GetVariable(item.Id);
          if (variable != null)
          {
            string defaultValue = "";
            string protection="";
            string type="";
            singleInstanceParameter.GetItemProperties(item.Id, ref type, ref protection, ref defaultValue);
            // A protection value of "0" marks the item write-protected. Its value is not checked
            // or changed.
            if (protection == "0")
            {
              item.InvalidValue = true;
              item.ErrorDescription = "Write Protected";
            }
            else
            {
              // The value before the write is kept in OriginalValue, so the response can report
              // both values.
              item.OriginalValue = variable.ValueStr;
              if (!singleInstanceParameter.CheckValue(item))
              {
                item.InvalidValue = true;
              }
              else
              {
                // The change goes through the namespace-specific ChangeVariable, which can refuse
                // it. A refusal is reported as an invalid value.
                DtmMethodArgument arg = new DtmMethodArgument(deviceData, context, dictionary, 0, parameterList);
                if (!methods.ChangeVariable(item.Id, item.Value, arg, parameterList))
                {
                  item.InvalidValue = true;
                }
              }
            }
            // The item is given the value that is now stored, so the response shows what
            // deviceData holds, whether the write was accepted or not.
            item.Value = deviceData.GetVariable(item.Id).ValueStr;
          }
          else
          {
            item.UnknownItem = true;
          }
        }
      }

      // OnEndEdit reports a change whenever the lock was taken, even when every item failed.
      if (success && OnEndEdit != null) OnEndEdit(this, true);
      // Built from the items as marked above, with the same request type as returned by
      // GetItemsFromRequest.
      return singleInstanceParameter.GetResponseXml(itemListItems, readOrWrite, "");
    }

    public string ErrorResponse(string itemList)
    {
      return "";
    }


    #endregion

    #endregion
  }

}
