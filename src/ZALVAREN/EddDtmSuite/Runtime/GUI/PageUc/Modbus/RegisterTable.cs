/*
 * Shows the Modbus registers of one selected register area in a list view and reads their values
 * from the device. On initialisation the register description XML is loaded into domRegisters, its
 * visible areas fill the dropdown, and the list is built for the chosen area. A read, started by
 * the button or once by the timer after an online start, sends the whole document with
 * action="read" through DoActions. ServiceCallback then replaces domRegisters with the returned
 * XML and rebuilds the list, which then shows unit, value and hex value where the XML has them.
 */
#region Using directives

using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.sgControls;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.Modbus
{
  /// <summary>
  /// Register table for Modbus DTMs.
  /// </summary>
  public partial class RegisterTable : specialPagePict
  {
    /// <summary>
    /// Set on the first AddInitialisation; it limits the online check and timer start to one run,
    /// and it keeps the resize handler from sizing columns before any exist.
    /// </summary>
    private bool bInitialized = false;

    #region Construction and Destruction

    public RegisterTable ()
    {
      // This call is required by the Windows Form Designer.
      this.InitializeComponent ();
    }

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose (bool disposing)
    {
			  if (disposing)
			  {
			    if (this.components != null) 
			    {
				    this.components.Dispose ();
			    }
			  }
			  base.Dispose (disposing);
    }

    #endregion


    #region Initialisation

    protected override bool AddInitialisation ()
    {
      minimalSize = new System.Drawing.Size (512, 384);

      // Setzen des Textes für den Header
      this.SetHeader( dictionary.Text(pg.HeaderId), 
                      dictionary.Text(pg.HeaderInfoId, blockNo.ToString()) );

      // Anzeigen des Image
      this.initPicture (pg);
      this.showPicture ();

      // Hilfekontext setzen
      this.setHelpId (Controls);

      domRegisters = new XmlDocument ();
      // Loads into this document do not resolve external resources, both for the file and for the
      // XML returned by a read.
      domRegisters.XmlResolver = null;
      // Must run before UpdateRegisterList, which queries this document using the dropdown
      // selection set here.
      OpenRegisterList ();

      sgRegisterRange.Label = dictionary.Text("editor_sId_110715_132109");
      sgButtonRefresh.ButtonText = dictionary.Text("editor_sId_110715_115314");

      this.listRegister.Columns.Add( dictionary.Text("editor_sId_110715_132244"), 100, HorizontalAlignment.Left);
      this.listRegister.Columns.Add( dictionary.Text("editor_sId_110715_132429"), 200, HorizontalAlignment.Left);
      // The five columns match the sub-items UpdateRegisterList adds: number, text, unit, value
      // and hex value; the unit column has width zero, so it is not visible.
      this.listRegister.Columns.Add(dictionary.Text("2604"), 0, HorizontalAlignment.Left);
      this.listRegister.Columns.Add( dictionary.Text("5327"), 142, HorizontalAlignment.Left);
      this.listRegister.Columns.Add( dictionary.Text("editor_sId_110921_082150"), 141, HorizontalAlignment.Left);

      UpdateRegisterList ();

      SizeLastColumn (listRegister);

      if (bInitialized == false)
      {
        bInitialized = true;

        if ( context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
        {
          sgButtonRefresh.Enabled = true;
          // The timer fires after 500 ms, and its Tick handler disables it before reading, so only
          // one read starts.
          timerDelayedJobStart.Enabled = true;
        }
        else
        {
          sgButtonRefresh.Enabled = false;
        }
      }
      return true;
    }

    private void OpenRegisterList ()
    {
      string filename = System.IO.Path.Combine (context.DtmPath, "xml\\ModbusRegister.xml");
      FileInfo fileRegister = new FileInfo (filename);

      // Without the file, the dropdown and the document stay empty, and later queries find no
      // registers.
      if (fileRegister.Exists)
      {
        domRegisters.Load (filename);
        if (domRegisters.DocumentElement != null)
        {
          // i counts only visible areas, so their labels are numbered 1, 2, 3 without gaps.
          int i = 1;
          sgRegisterRange.Clear ();
          foreach (XmlElement domRegisterArea in domRegisters.SelectNodes ("/ModbusRegister/RegisterTypes/RegisterType/RegisterAreas/RegisterArea"))
          {
            // Sichtbare Registerbereiche
            if (domRegisterArea.GetAttribute ("visible") != "0")
            {
              string textRegisterArea = dictionary.Text ("editor_sId_110921_081335", i.ToString() + " " + domRegisterArea.GetAttribute ("name"));
              // int.Parse throws if an id attribute is missing or not numeric; a missing visible
              // attribute reads as empty and counts as visible.
              int registerAreaId = int.Parse (domRegisterArea.GetAttribute ("id"));
              int registerTypeId = int.Parse ((domRegisterArea.ParentNode.ParentNode as XmlElement).GetAttribute ("id"));

              // Erstellen eines eindeutigen Registerbereich ID
              int nTotal = (registerTypeId << 16) | registerAreaId;
              // The type goes into the upper 16 bits and the area into the lower 16, e.g. type 3,
              // area 5 gives (3 << 16) | 5 = 196613; area ids above 65535 would spill into the
              // type bits.
              sgRegisterRange.Add (nTotal, textRegisterArea);
              i++;
            }
          }

          int RecommendedRegisterSelection = 131073;
          sgRegisterRange.CurrentValueId = RecommendedRegisterSelection;
        }
      } // if (fileRegister.Exists)
    }


    private void UpdateRegisterList ()
    {
      string textRegister = "";
      string registerNo = "";

      int selectedRegisterRangeId = sgRegisterRange.CurrentValueId;
      // Reverses the packing from OpenRegisterList. With no selection (-1), both parts come out as
      // 65535, which matches no area unless the file uses that id.
      int registerType = (int)((selectedRegisterRangeId & 0xffff0000) >> 16);
      int registerArea = selectedRegisterRangeId & 0x0000ffff;

      listRegister.Items.Clear ();

      int i = 0;
      foreach (XmlElement register in domRegisters.SelectNodes ("/ModbusRegister/RegisterTypes/RegisterType[@id=\"" + registerType.ToString () + "\"]/RegisterAreas/RegisterArea[@id=\"" + registerArea.ToString () + "\"]/Register"))
      {
        // Übernahme der Attribute auf das TreeView
        if (register.GetAttribute ("textId") != "")
          textRegister = dictionary.Text (register.GetAttribute ("textId"));
        else
          textRegister = register.GetAttribute ("name");
        registerNo = register.GetAttribute ("registerNo");

        ListViewItem listviewitem;
        listviewitem = this.listRegister.Items.Add (registerNo.ToString());
        // The tag holds the row's position within the selected area.
        listviewitem.Tag = i.ToString ();
        listviewitem.SubItems.Add (textRegister);

        // falls in der xml Datei ein "value" enthalten ist, wurden die Register bereits abgefragt.
        System.Xml.XmlNode valueNode = register.Attributes.GetNamedItem ("value");
        // Unit and value are only shown once a value attribute exists; before a read, a row has
        // only its number and text.
        if (valueNode != null)
        {
          string registerUnit = register.GetAttribute ("unit");
          listviewitem.SubItems.Add (registerUnit);

          string registerValue = valueNode.Value;
          listviewitem.SubItems.Add (registerValue);

          System.Xml.XmlNode valueHexNode = register.Attributes.GetNamedItem ("valueHex");
          if (valueHexNode != null)
          {
            string registerHexValue = valueHexNode.Value;
            listviewitem.SubItems.Add (registerHexValue);
          }
        }
        i++;
      }
    }

    private void sgRegisterRange_ValueChanged (object sender, System.EventArgs e)
    {
      UpdateRegisterList ();
    }

    private void startRegisterReadJob ()
    {
      XmlElement domRoot = domRegisters.SelectSingleNode ("/ModbusRegister") as XmlElement;
      if (domRoot == null)
        return;
      // The attribute stays in domRegisters after the call.
      domRoot.SetAttribute ("action", "read");
      string outputXml = domRegisters.InnerXml.ToString ();
      this.DoActions ("ModbusRegister", outputXml);
    }

    #endregion


    #region Comm callbacks

    public override string ServiceCallback (string messageType, CommServiceResult messageData)
    {
      if (messageData.JobType == CommJob.JobTypes.modbusRegister.ToString ())
      {
        // On success, the returned XML replaces the whole document and the list is rebuilt for the
        // current selection; the dropdown is not refilled.
        if (messageData.Success != 0)
        {
          // gelesene Register in DOM einlesen
          domRegisters.LoadXml (messageData.SpecificData as string);
          UpdateRegisterList ();
        }
        else 
        {
          context.SpecificFunctionContext.FdtExclamationBox (messageData.ErrInfo.Message);
        }
      }
      // Returns "1" in every case, including failures and other job types.
      return "1";
    }

    #endregion


    #region Optical Layout

    private void SizeLastColumn (ListView lv)
    {
      // A width of -2 sizes the last column to fill the remaining width of the list.
      lv.Columns[lv.Columns.Count - 1].Width = -2;
    }

    #endregion

    #region Event handling

    private void buttonRefresh_Click (object sender, System.EventArgs e)
    {
      startRegisterReadJob ();
    }

    private void timerDelayedJobStart_Tick (object sender, System.EventArgs e)
    {
      // Re-checks Enabled so that a tick arriving after the timer was switched off starts no
      // second read.
      if (timerDelayedJobStart.Enabled)
      {
        timerDelayedJobStart.Enabled = false;
        startRegisterReadJob ();
      }
    }

    private void listRegister_Resize (object sender, System.EventArgs e)
    {
      if (bInitialized)
        SizeLastColumn (sender as ListView);
    }
    #endregion
  }
}
