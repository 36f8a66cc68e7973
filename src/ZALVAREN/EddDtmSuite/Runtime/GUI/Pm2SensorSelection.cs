/*
 * A wizard page that lists the child sensors the host reports as XML, lets the user pick exactly
 * one, and writes that choice into device variables. initPage reads the measuring point number
 * from the step, rebuilds the list through updateSensorList and preselects a lone entry. Selecting
 * a row sets selectedChild and at once runs ValidatePage, which stores the sensor type and
 * address, the navigator's SensorAddress and the value-selection entries. Host callbacks about
 * child changes or a finished scan start a one-second timer whose tick calls initPage again, so
 * the list is rebuilt from fresh data.
 */
#region Using-Directives
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.sgControls;
#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  /// <summary>
  /// Sensorselektion für 2te Messstelle (physical address 1).
  /// </summary>
  public class Pm2SensorSelection: AssistentPageBase
  {
    private System.Windows.Forms.Label labelInfo1;

    /// <summary>
    /// Index passed to every GetVariable call; the constructor sets 1 and initPage replaces it with
    /// the step's BlockNo.
    /// </summary>
    private int mstNo;
    private int eb = 0;
    /// <summary>
    /// Liste mit den erkannten Sensore.
    /// </summary>
    private System.Windows.Forms.ListView listSensor;
    private System.Windows.Forms.ColumnHeader columnType;
    private System.Windows.Forms.ColumnHeader columnTag;
    private System.Windows.Forms.ColumnHeader columnSnr;
    private System.Windows.Forms.ColumnHeader columnAddress;
    /// <summary>
    /// XML element of the chosen sensor, taken from a row's Tag; null means nothing is chosen, and
    /// ValidatePage then fails.
    /// </summary>
    private XmlElement selectedChild;
    private Panel panelHart;
    private PictureBox pictureBox1;
    private Panel panelDb;
    private Label labelInfoDb1;
    private Label labelInfoDb2;
    private PictureBox pictureAppl;
    private Button buttonSearch;
    private Timer timerRefresh;
    private System.ComponentModel.IContainer components;
    private PictureGenerator pictGen;
    /// <summary>
    /// Set when a scan request is accepted and cleared by OnScanFinished; while set, child-change
    /// callbacks do not replace the scan message.
    /// </summary>
    private bool scanRunning;

    /// <summary>
    /// Navigator's stored sensor address as text, compared as a string with each child's address
    /// attribute, so a stored 1 matches "1" but not "01".
    /// </summary>
    private string selAddr="";
    /// <summary>
    /// Raised by the selection handler so that its own Checked changes do not run the ItemCheck
    /// logic.
    /// </summary>
    private bool ignoreCheckEvent=false;
    /// <summary>
    /// default Konstruktor.
    /// </summary>
    public Pm2SensorSelection() 
    {
      InitializeComponent();
      mstNo = 1;
    }

    /// <summary>
    /// Entsorgt Code, der nicht explizit bereinigt wurde.
    /// </summary>
    /// <param name="disposing">Status, der angibt, ob verwaltete Ressourcen entsorgt werden sollen.</param>
    protected override void Dispose(bool disposing) {
      if (disposing) {
        if (components != null) {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }


    #region Vom Komponenten-Designer generierter Code

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.labelInfo1 = new System.Windows.Forms.Label();
      this.listSensor = new System.Windows.Forms.ListView();
      this.columnType = new System.Windows.Forms.ColumnHeader();
      this.columnTag = new System.Windows.Forms.ColumnHeader();
      this.columnAddress = new System.Windows.Forms.ColumnHeader();
      this.columnSnr = new System.Windows.Forms.ColumnHeader();
      this.panelHart = new System.Windows.Forms.Panel();
      this.buttonSearch = new System.Windows.Forms.Button();
      this.panelDb = new System.Windows.Forms.Panel();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.labelInfoDb2 = new System.Windows.Forms.Label();
      this.labelInfoDb1 = new System.Windows.Forms.Label();
      this.pictureAppl = new System.Windows.Forms.PictureBox();
      this.timerRefresh = new System.Windows.Forms.Timer(this.components);
      this.panelPicture.SuspendLayout();
      this.panelEdit.SuspendLayout();
      this.panelHart.SuspendLayout();
      this.panelDb.SuspendLayout();
      // 
      // panelPicture
      // 
      this.panelPicture.Controls.Add(this.labelInfo1);
      this.panelPicture.Controls.Add(this.pictureAppl);
      this.panelPicture.Controls.Add(this.panelDb);
      this.panelPicture.Name = "panelPicture";
      this.panelPicture.Size = new System.Drawing.Size(624, 200);
      this.panelPicture.Controls.SetChildIndex(this.panelDb, 0);
      this.panelPicture.Controls.SetChildIndex(this.pictureAppl, 0);
      this.panelPicture.Controls.SetChildIndex(this.labelInfo1, 0);
      this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
      // 
      // panelEdit
      // 
      this.panelEdit.Controls.Add(this.panelHart);
      this.panelEdit.Location = new System.Drawing.Point(0, 232);
      this.panelEdit.Name = "panelEdit";
      this.panelEdit.Size = new System.Drawing.Size(624, 216);
      // 
      // panelHeader
      // 
      this.panelHeader.Name = "panelHeader";
      this.panelHeader.Size = new System.Drawing.Size(624, 32);
      // 
      // labelHeader
      // 
      this.labelHeader.Name = "labelHeader";
      // 
      // lblHdInfo
      // 
      this.lblHdInfo.Name = "lblHdInfo";
      // 
      // vvoProgressBar1
      // 
      this.vvoProgressBar1.Name = "vvoProgressBar1";
      this.vvoProgressBar1.Size = new System.Drawing.Size(624, 36);
      // 
      // labelInfo1
      // 
      this.labelInfo1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.labelInfo1.Location = new System.Drawing.Point(16, 16);
      this.labelInfo1.Name = "labelInfo1";
      this.labelInfo1.Size = new System.Drawing.Size(304, 88);
      this.labelInfo1.TabIndex = 0;
      this.labelInfo1.Text = "Bitte ordnen Sie dem VEGAMET für die gewählte Anwendung die Sensoren zu.";
      // 
      // listSensor
      // 
      this.listSensor.CheckBoxes = true;
      this.listSensor.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                  this.columnType,
                                                                                  this.columnTag,
                                                                                  this.columnAddress,
                                                                                  this.columnSnr});
      this.listSensor.FullRowSelect = true;
      this.listSensor.GridLines = true;
      this.listSensor.Location = new System.Drawing.Point(8, 8);
      this.listSensor.MultiSelect = false;
      this.listSensor.Name = "listSensor";
      this.listSensor.Size = new System.Drawing.Size(584, 152);
      this.listSensor.TabIndex = 1;
      this.listSensor.View = System.Windows.Forms.View.Details;
      this.listSensor.SelectedIndexChanged += new System.EventHandler(this.listSensor_SelectedIndexChanged);
      this.listSensor.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listSensor_ItemCheck);
      // 
      // columnType
      // 
      this.columnType.Text = "Typ";
      this.columnType.Width = 200;
      // 
      // columnTag
      // 
      this.columnTag.Text = "TAG";
      this.columnTag.Width = 180;
      // 
      // columnAddress
      // 
      this.columnAddress.Text = "Adresse";
      this.columnAddress.Width = 80;
      // 
      // columnSnr
      // 
      this.columnSnr.Text = "Seriennummer";
      this.columnSnr.Width = 120;
      // 
      // panelHart
      // 
      this.panelHart.Controls.Add(this.listSensor);
      this.panelHart.Controls.Add(this.buttonSearch);
      this.panelHart.Location = new System.Drawing.Point(8, 8);
      this.panelHart.Name = "panelHart";
      this.panelHart.Size = new System.Drawing.Size(600, 200);
      this.panelHart.TabIndex = 5;
      // 
      // buttonSearch
      // 
      this.buttonSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonSearch.Location = new System.Drawing.Point(442, 168);
      this.buttonSearch.Name = "buttonSearch";
      this.buttonSearch.Size = new System.Drawing.Size(150, 24);
      this.buttonSearch.TabIndex = 6;
      this.buttonSearch.Text = "Sensorsuche";
      this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
      // 
      // panelDb
      // 
      this.panelDb.Controls.Add(this.pictureBox1);
      this.panelDb.Controls.Add(this.labelInfoDb2);
      this.panelDb.Controls.Add(this.labelInfoDb1);
      this.panelDb.Location = new System.Drawing.Point(328, 0);
      this.panelDb.Name = "panelDb";
      this.panelDb.Size = new System.Drawing.Size(280, 272);
      this.panelDb.TabIndex = 7;
      this.panelDb.Visible = false;
      // 
      // pictureBox1
      // 
      this.pictureBox1.Location = new System.Drawing.Point(8, 0);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(200, 192);
      this.pictureBox1.TabIndex = 5;
      this.pictureBox1.TabStop = false;
      // 
      // labelInfoDb2
      // 
      this.labelInfoDb2.BackColor = System.Drawing.Color.White;
      this.labelInfoDb2.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.labelInfoDb2.Location = new System.Drawing.Point(136, 173);
      this.labelInfoDb2.Name = "labelInfoDb2";
      this.labelInfoDb2.Size = new System.Drawing.Size(128, 16);
      this.labelInfoDb2.TabIndex = 8;
      this.labelInfoDb2.Text = "Gesamtdruck";
      // 
      // labelInfoDb1
      // 
      this.labelInfoDb1.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.labelInfoDb1.Location = new System.Drawing.Point(136, 8);
      this.labelInfoDb1.Name = "labelInfoDb1";
      this.labelInfoDb1.Size = new System.Drawing.Size(128, 16);
      this.labelInfoDb1.TabIndex = 6;
      this.labelInfoDb1.Text = "Überdruck";
      // 
      // pictureAppl
      // 
      this.pictureAppl.Location = new System.Drawing.Point(328, 0);
      this.pictureAppl.Name = "pictureAppl";
      this.pictureAppl.Size = new System.Drawing.Size(450, 190);
      this.pictureAppl.TabIndex = 8;
      this.pictureAppl.TabStop = false;
      // 
      // timerRefresh
      // 
      this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
      // 
      // MetSensorSelection
      // 
      this.Name = "MetSensorSelection";
      this.Size = new System.Drawing.Size(624, 448);
      this.Resize += new System.EventHandler(this.MetSensorSelection_Resize);
      this.panelPicture.ResumeLayout(false);
      this.panelEdit.ResumeLayout(false);
      this.panelHart.ResumeLayout(false);
      this.panelDb.ResumeLayout(false);
    }
    #endregion

    /// <summary>
    /// Returns false and shows an info box when no sensor is chosen; otherwise writes the choice
    /// and returns true.
    /// </summary>
    public override bool ValidatePage() {
      bool valid=true;

      string blockNo;
      blockNo = "EB";
      if (selectedChild!=null) {
        // Wir merken uns die gewählte Adresse im OperationModule
        int addr=int.Parse(selectedChild.GetAttribute("address"));
        int typ=int.Parse(selectedChild.GetAttribute("sensortyp"));
        string tag=selectedChild.GetAttribute("tag");
        int snr=0;
        // An empty snr or "---" becomes 0; any other value must parse as an integer.
        if (selectedChild.GetAttribute("snr")=="" || selectedChild.GetAttribute("snr")=="---") snr=0;
        else snr=int.Parse(selectedChild.GetAttribute("snr"));
        
        blockNo="FB";
        this.arg.Variables.GetVariable("FbSensorType",blockNo,this.mstNo).ValueInt=typ;
        this.arg.Variables.GetVariable("FbSensorType",blockNo,this.mstNo).SetOfflineChanged();

        this.arg.Variables.GetVariable("FbSensorAddress",blockNo,this.mstNo).ValueInt=addr;
        (this.navigator as Pm2ApplAssiNavigator).SensorAddress=addr;

        blockNo = "EB";
        Plicsmobile2Functions fct=DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(this.arg.Context.FunctionNameSpace) as Plicsmobile2Functions;

        // Wir schalten die Transfereinheiten mit dem Sensor durch
        if (fct.FbValueSelCheckSensorValueEnabled(this.arg)) {
          // When the EB sensor address reads 255, slots 0 to 3 get the new address. Otherwise only
          // slots 0 to 7 that hold neither 255 nor addr are retargeted. Example with addr 5: slots
          // 3, 255 and 5 become 5, 255 and 5, and only the first is marked changed.
          if (fct.GetEbSensorAddress(this.arg,this.mstNo)==255) {
            for (int i=0;i<4;i++) {
              this.arg.Variables.GetVariable("EbValueSel_"+i.ToString(),blockNo,this.mstNo).ValueInt=addr;
              this.arg.Variables.GetVariable("EbValueSel_"+i.ToString(),blockNo,this.mstNo).SetOfflineChanged();
            }
            // wir lesen jetzt einmal FB[].Sensor_Source aus damit FB[].Sensor_Adresse 
            // eine richtigen Wert enthält falls der Sensor in der "sensor_Source Liste" enthalten ist
            fct.GetFbSourceBlock(this.arg,mstNo);
          } else {
            for (int i=0;i<8;i++) {
              int fbAddr=this.arg.Variables.GetVariable("EbValueSel_"+i.ToString(),blockNo,this.mstNo).ValueInt;
              if (fbAddr!=255 && fbAddr!=addr) {
                this.arg.Variables.GetVariable("EbValueSel_"+i.ToString(),blockNo,this.mstNo).ValueInt=addr;
                this.arg.Variables.GetVariable("EbValueSel_"+i.ToString(),blockNo,this.mstNo).SetOfflineChanged();
              }
            }
          }
        } else {
          // With the check disabled, slots 0 to 3 are reset to 255, and the new address goes into
          // slot 7 or into the occupied slots 4 to 7.
          for (int i=0;i<4;i++) {
            this.arg.Variables.GetVariable("EbValueSel_"+i.ToString(),blockNo,this.mstNo).ValueInt=255;
            this.arg.Variables.GetVariable("EbValueSel_"+i.ToString(),blockNo,this.mstNo).SetOfflineChanged();
          }
          if (fct.GetEbSensorAddress(this.arg,this.mstNo)==255) {
            this.arg.Variables.GetVariable("EbValueSel_7",blockNo,this.mstNo).ValueInt=addr;
            this.arg.Variables.GetVariable("EbValueSel_7",blockNo,this.mstNo).SetOfflineChanged();
            // wir lesen jetzt einmal FB[].Sensor_Source aus damit FB[].Sensor_Adresse 
            // eine richtigen Wert enthält falls der Sensor in der "sensor_Source Liste" enthalten ist
            fct.GetFbSourceBlock(this.arg,mstNo);
          } else {
            for (int i=4;i<8;i++) {
              int fbAddr=this.arg.Variables.GetVariable("EbValueSel_"+i.ToString(),blockNo,this.mstNo).ValueInt;
              if (fbAddr!=255 && fbAddr!=addr) {
                this.arg.Variables.GetVariable("EbValueSel_"+i.ToString(),blockNo,this.mstNo).ValueInt=addr;
                this.arg.Variables.GetVariable("EbValueSel_"+i.ToString(),blockNo,this.mstNo).SetOfflineChanged();
              }
            }
          }
        }
        // wir machen das mit den Einheiten erstmal erst bei der Assistentenausführung, 
        // dann sind wenigstens auch alle Verbindungen online schon vorhanden.
        for (int i=0;i<8;i++) {
          // Values stay as they are and are only flagged, so they are written with the rest of the
          // changes.
          this.arg.Variables.GetVariable("EbUnitSel_"+i.ToString(),blockNo,this.mstNo).SetOfflineChanged();
        }
      } else {
        // Wir sind noch nicht fertig...
        this.arg.Context.SpecificFunctionContext.FdtInfoBox(this.arg.Dictionary.Text("6031"));
        valid=false;
      }
      return (valid);
    }

    /// <summary>
    /// Runs on page entry and again on every timer tick, so each step must be repeatable: column
    /// texts, the list and the button state are rebuilt each time.
    /// </summary>
    protected override bool initPage() {
      this.minimumSize=new Size(624,416);
      // BlockNo must be numeric, because int.Parse throws otherwise.
      this.mstNo = int.Parse(this.step.BlockNo);

      this.columnType.Text=this.arg.Dictionary.Text("4555");
      this.columnAddress.Text=this.arg.Dictionary.Text("40");
      this.columnTag.Text=this.arg.Dictionary.Text("3922");
      this.columnSnr.Text=this.arg.Dictionary.Text("1099");

      labelInfo1.Text=this.arg.Dictionary.Text("author_a_sId_288",this.mstNo.ToString());
      eb = mstNo;

      // showInfo runs before the list is rebuilt, so the picture follows the selectedChild of the
      // previous pass; on the first call that is null and no picture is set.
      this.showInfo();
      this.updateSensorList();
      if (selectedChild==null) {
        // A single listed sensor is selected automatically when none matched the stored address.
        if (this.listSensor.Items.Count==1) {
          this.listSensor.Items[0].Selected=true;
        }
      }

      // Re-evaluated on each refresh, which also re-enables the button after a scan disabled it.
      this.buttonSearch.Enabled=arg.Context.CommunicationPossible;
      this.buttonSearch.Text=arg.Dictionary.Text("author_b_sId_211");


      return(true);
    }

    /// <summary>
    /// Always answers "1", whatever the message type.
    /// </summary>
    public override string CallbackMessage(string messageType, object messageData) {
      switch (messageType) {
        case "OnAddChild":
        case "OnRemoveChild":
        case "OnChildAddressChanged":
          // A child change schedules a refresh in one second; since the tick disables the timer,
          // messages arriving before it share one refresh.
          this.timerRefresh.Interval=1000;
          this.timerRefresh.Enabled=true;
          if (!scanRunning) {
            this.showCommunication(this.arg.Dictionary.Text("2064"));
          }
          break;
        case "OnScanFinished":
          this.scanRunning=false;
          // The refresh is started only if a child change has not already started it.
          if (!timerRefresh.Enabled) {
            this.timerRefresh.Interval=1000;
            this.timerRefresh.Enabled=true;
          }
          break;
      }

      return ("1");
    }

    /// <summary>
    /// Übersetzungen setzen und Informationen über Child-Sensoren holen.
    /// </summary>
    private void updateSensorList() {
      
      this.listSensor.Items.Clear();
      System.Collections.ArrayList addrAr=new System.Collections.ArrayList();
      bool trans=true;
      this.selAddr=(this.navigator as Pm2ApplAssiNavigator).SensorAddress.ToString();

        this.selectedChild=null;
        // Get Child-Sensor informations
        string retVal="";
        this.onAction("GetChildList","",ref retVal);
        XmlDocument xmlDoc = new XmlDocument();
        try {
          xmlDoc.LoadXml(retVal);
        } catch (Exception ex) {
          // no valid xml data
          Debug.Write("Error in ChildList:"+ex.Message+"\n"+retVal,this.arg.Context.DtmSystemTag);
          return;
        }
        foreach (XmlNode node in xmlDoc.SelectNodes("Sensors/offline/*")) {
          XmlElement child=node as XmlElement;
          ListViewItem lItem=this.listSensor.Items.Add(new ListViewItem(child.GetAttribute("name")));
          lItem.Tag=child;
          lItem.SubItems.Add(child.GetAttribute("tag"));

          string addr=child.GetAttribute("address");
          string sType=child.GetAttribute("sensortyp");
          if (addrAr.Contains(addr)) {
            trans=false;
          } else addrAr.Add(addr);
          lItem.SubItems.Add(addr);

          lItem.SubItems.Add(child.GetAttribute("snr"));

          // The row matching the stored address is checked, selected and highlighted; if several
          // rows share that address, the last one becomes selectedChild.
          if (this.selAddr==addr) {
            this.selectedChild=child;
            lItem.Checked=true;
            lItem.Selected=true;
            lItem.BackColor=this.viewSettings.AddInfoAreaColor;
          }
        }
        // Wir konnten log. Addressen transferieren Meldung ausgeben.
        if (!trans) {
          this.arg.Context.SpecificFunctionContext.FdtInfoBox(this.arg.Dictionary.Text("6153"));
        }
    }

    /// <summary>
    /// Gets the generator by name and points it at the Bitmaps folder under DtmPath; the picture
    /// depends on the selected sensor's sensortyp, and with no selection the current image is kept.
    /// </summary>
    private void showInfo() {
      this.pictGen=PictureGenerator.GetPictureGenerator("PictureGeneratorMetSensorSel");
      this.pictGen.Initialize(this.arg.Context.DtmPath+"\\Bitmaps\\",this.viewSettings,arg.Variables,int.Parse(this.step.BlockNo),this.arg.Dictionary,this.arg.Context);
      
      if(this.selectedChild!=null) this.pictureAppl.Image=this.pictGen.GetPicture(this.selectedChild.GetAttribute("sensortyp"));
    }

    /// <summary>
    /// Each new selection writes variables through ValidatePage at once, ignoring its result, then
    /// clears every check mark so that only the selected row stays checked and highlighted. An
    /// emptied selection changes nothing but the picture.
    /// </summary>
    private void listSensor_SelectedIndexChanged(object sender, System.EventArgs e) {
      this.ignoreCheckEvent=true;
      if (this.listSensor.SelectedItems.Count > 0 ) {
        this.selectedChild=this.listSensor.SelectedItems[0].Tag as XmlElement;
        this.ValidatePage();
        foreach (ListViewItem lItem in this.listSensor.Items) {
          lItem.Checked=false;
          lItem.BackColor=Color.White;
        }
        this.listSensor.SelectedItems[0].Checked=true;
        this.listSensor.SelectedItems[0].BackColor=this.viewSettings.AddInfoAreaColor;
      }
      this.ignoreCheckEvent=false;
      this.showInfo();
    }

    /// <summary>
    /// The selected row cannot be unchecked; checking another row selects it, and the selection
    /// handler then moves the check mark there, so at most one row stays checked.
    /// </summary>
    private void listSensor_ItemCheck(object sender, ItemCheckEventArgs e) {
      if (this.ignoreCheckEvent) return;
      if (this.listSensor.Items[e.Index].Selected && e.NewValue!=CheckState.Checked) {
        e.NewValue=CheckState.Checked;
      }
      if (e.NewValue==CheckState.Checked) {
        this.listSensor.Items[e.Index].Selected=true;
      }
    }

    private void buttonSearch_Click(object sender, System.EventArgs e) {
      string retVal="";
      // Only an answer of "1" shows the scan message, sets scanRunning and disables the button
      // until a refresh runs initPage again.
      this.onAction("ZalvarenScanAndAddRequest","",ref retVal);
      if (retVal=="1") {
        this.showCommunication(this.arg.Dictionary.Text("6140"));
        this.scanRunning=true;
        this.buttonSearch.Enabled=false;
      }
    }

    private void timerRefresh_Tick(object sender, System.EventArgs e) {
      // The timer is stopped first, so each start gives exactly one refresh.
      timerRefresh.Enabled=false;
      this.hideCommunication();
      initPage();
    }

    private void MetSensorSelection_Resize(object sender, System.EventArgs e) {
    
      #region Korrekte Tabulatorenpositionen checken
      // Tabulatorposition bestimmen
      // Das passt nicht immer, da es hier auch um Anwendunsbilder geht deren 
      // Breite auf jeden Fall so ermittelt werden muss.
      int width=SpecialPage.EmbeddedControlWidth(this.Width);
      int tabPos=sgBaseControl.GetTabPositions(width,24)[1]+SpecialPage.FieldsMarginLeft; 
      #endregion

      // Places the sensor panel 8 pixels left of the second tab stop computed for the embedded
      // width plus the left field margin.
      this.panelHart.Left=tabPos - 8;
    }
  }
}
