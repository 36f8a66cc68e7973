/*
 * Shows, edits and fetches one device variable, InpVaporRefCounts, on a picture page.
 * AddInitialisation fills the texts, loads the stored value into sgRefCounts and enables the fetch
 * button only while the device is online. A manual edit in sgRefCounts writes the parsed number
 * back to the variable and flags it as changed offline. The button sends a DataCollect XML request
 * tagged with this page's name through DoActions("GetCounts"). The reply arrives in
 * ServiceCallback, which matches the page name, stores the collected counts the same way as a
 * manual edit and re-enables the button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

using ZALVAREN.EddDtmSuite.sgControls;

using System.Xml;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
   public partial class VaporCompRefPulsPage : specialPagePict
   {
      #region Function
      public VaporCompRefPulsPage()
      {
         InitializeComponent();
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }

         base.Dispose(disposing);
      }  // Dispose()
      #endregion

      #region Override
      protected override bool AddInitialisation()
      {
         minimalSize = new Size(450, 540);

         // Only used for the online check that enables or disables sgButtonGetCounts.
         DtmMethodArgument dMA         = new DtmMethodArgument(devData, context, dictionary);
         ProTracFunctions  proTracFunc = new ProTracFunctions();

         // Set Header
         base.SetHeader(dictionary.Text(pg.HeaderId, blockNo.ToString()), 
                        dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));

         // Unterelemente aktivieren
         base.initPicture(pg);
         base.showPicture();


         // Helplink am NetConnect einfügen.
         this.setHelpId(Controls);


         // GUI - Controls
         UnitList unitlist   = new UnitList(UnitList.UnitGroup.Frequency);
         string unit         = unitlist.Unit(240); // Hz

         // Controls mit Texten füllen
         sgInfoHd.Label        = dictionary.Text("editor_sId_121206_131558");
         sgNoteInfo.Label      = dictionary.Text("editor_sId_121206_111409");
         sgButtonGetCounts.ButtonText = dictionary.Text("editor_sId_297");
         sgRefCounts.Label     = dictionary.Text("7657");   // Hz
         sgRefCounts.CurrentUnit = unit;
         // Shows the stored value as text before any fetch, so the page opens with the current
         // device data.
         sgRefCounts.CurrentValue = devData.GetVariable("InpVaporRefCounts").ValueStr;
         sgInfoRefPuls.Label   = dictionary.Text("editor_sId_121206_111505");
         sgNoteRefPuls.Label   = dictionary.Text("editor_sId_121206_111757");

         // Controls mit Daten füllen
         if (DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace).IsOnline(dMA))
            sgButtonGetCounts.Enabled = true;
         else
            sgButtonGetCounts.Enabled = false;

         // Wert vorhanden?
         InstanceVariables.InstanceDataStatusTypes state = devData.GetVariable("InpVaporRefCounts").Status;
         // User-set (validModified) or default values are shown as Normal; any other status keeps the state set in
         // the designer.
         if ((state == InstanceVariables.InstanceDataStatusTypes.validModified) ||
             (state == InstanceVariables.InstanceDataStatusTypes.defaultData))
            sgRefCounts.State = State.Normal;


         return true;
      }  // AddInitialisation()



      /// <summary>
      /// Only dataCollect replies are handled; every path, whether handled, ignored or for another
      /// page, returns "1".
      /// </summary>
      public override string ServiceCallback(string messageType, CommServiceResult messageData)
      {
         if (messageData.JobType == CommJob.JobTypes.dataCollect.ToString())
         {
            switch (messageData)
            {
               case null:
                  break;

               default:
                  // Read-Action with success
                  if (messageData.Success == 1)
                  {
                     XmlDocument xmldoc = new XmlDocument();
                     // With no resolver, the reply document loads no external resources while
                     // being parsed.
                     xmldoc.XmlResolver = null;
                     xmldoc.LoadXml(messageData.SpecificData as string);
                     // The root element of the reply; the same element also carries MgcError and
                     // CollectedCounts.
                     XmlElement node = (XmlElement)xmldoc.SelectSingleNode("DataCollect");

                     string recPageName = node.GetAttribute("PageName");
                     // The reply carries back the PageName sent in sgButtonGetCounts_Click, so a
                     // reply for another page returns here without touching this page's value or
                     // its button.
                     if (recPageName != pg.Name.ToString())
                        return "1";

                     // Fehler beim Ermitteln der Referenzpulsrate aufgetreten
                     if (xmldoc.DocumentElement.GetAttribute("MgcError") == "true")
                     {
                        context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("editor_sId_120620_112238"));
                     }

                     // Alles o.k., Referenzpulsrate kann ausgelesen werden
                     else
                     {
                        // The collected text is shown first and then parsed, so the control and
                        // the device variable hold the same value.
                        sgRefCounts.CurrentValue = node.GetAttribute("CollectedCounts");
                        devData.GetVariable("InpVaporRefCounts").ValueDbl = DtmMethodsBase.DoubleParse(sgRefCounts.CurrentValue);
                        devData.GetVariable("InpVaporRefCounts").SetOfflineChanged();
                        sgRefCounts.State = State.Changed;
                     }

                     // Runs after both outcomes of a successful read, including a reported
                     // MgcError.
                     OnParameterChanged(false);
                  }
                  // Read-Action with error and messagebox
                  else
                  {
                     // A reply whose Success is not 1 gives a generic read-failure message and
                     // leaves the stored value unchanged.
                     context.SpecificFunctionContext.FdtInfoBox(dictionary.Text("editor_sId_110902_161110"));
                  }

                  // Button wird wieder aktiviert
                  sgButtonGetCounts.Enabled = true;

                  break;
            }  // switch()

         }  // if()
         return "1";
      }  // ServiceCallback()



      void sgRefCounts_ValueChanged(object sender, EventArgs e)
      {
         // An empty text box is skipped, so clearing the field never overwrites the stored value.
         if (sgRefCounts.CurrentValue != "")
         {
            devData.GetVariable("InpVaporRefCounts").ValueDbl = DtmMethodsBase.DoubleParse(sgRefCounts.CurrentValue);
            devData.GetVariable("InpVaporRefCounts").SetOfflineChanged();
            sgRefCounts.State = State.Changed;
            OnParameterChanged(false);
         }
      }



      void sgButtonGetCounts_Click(object sender, EventArgs e)
      {
         string pageName   = pg.Name.ToString();

         // XML-Doc befüllen
         XmlDocument xmldoc = new XmlDocument();
         // For a page named X the request becomes <DataCollect PageName="X"/>, which is echoed
         // back in the reply and checked in ServiceCallback.
         xmldoc.LoadXml("<DataCollect/>");
         XmlElement node = (XmlElement)xmldoc.SelectSingleNode("DataCollect");
         node.SetAttribute("PageName",   pageName);

         string sendStr = xmldoc.InnerXml.ToString();

         // Starte Action
         DoActions("GetCounts", sendStr);

      }      // sgButtonGetCounts_Click()
      #endregion
   }  // class VaporCompRefPulsPage
}  // namespace
