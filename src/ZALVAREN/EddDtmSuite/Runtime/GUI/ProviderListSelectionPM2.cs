/*
 * Shows a wizard page listing mobile network providers with check boxes, and keeps at most one
 * provider checked. initPage sets the texts, requests the provider list through onAction and
 * blocks stepping forward. The list arrives in CallbackMessage as a providerListPM2 result, and
 * updateProviderList parses it into rows. Checking a row stores its name and id in ProviderTag and
 * ProviderId and allows stepping forward. The refresh button repeats the request and stays
 * disabled until a successful result comes back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  /// <summary>
  /// Summary description for ProviderListSelectionPM2.
  /// </summary>
  public class ProviderListSelectionPM2 : AssistentPageBase
  {
    private System.Windows.Forms.PictureBox pictureHd;
    private System.ComponentModel.Container components = null;
    private System.Windows.Forms.ListView listProvider;
    private System.Windows.Forms.ColumnHeader columnProvider;
    private System.Windows.Forms.ColumnHeader columnId;
    private System.Windows.Forms.ColumnHeader columnSignal;
    private System.Windows.Forms.ColumnHeader columnNet;
    private System.Windows.Forms.Button buttonSearch;
    /// <summary>
    /// While true, listProvider_ItemCheck returns at once; only listProvider_SelectedIndexChanged
    /// sets it, around its own check changes.
    /// </summary>
    private bool ignoreCheckEvent = false;

    public ProviderListSelectionPM2()
    {
      InitializeComponent();
    }

    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.pictureHd = new System.Windows.Forms.PictureBox();
      this.listProvider = new System.Windows.Forms.ListView();
      this.columnProvider = new System.Windows.Forms.ColumnHeader();
      this.columnId = new System.Windows.Forms.ColumnHeader();
      this.columnSignal = new System.Windows.Forms.ColumnHeader();
      this.columnNet = new System.Windows.Forms.ColumnHeader();
      this.buttonSearch = new System.Windows.Forms.Button();
      this.panelPicture.SuspendLayout();
      this.panelEdit.SuspendLayout();
      this.panelHeader.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureHd)).BeginInit();
      this.SuspendLayout();
      // 
      // panelPicture
      // 
      this.panelPicture.Controls.Add(this.pictureHd);
      this.panelPicture.Size = new System.Drawing.Size(759, 200);
      this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
      this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
      // 
      // panelEdit
      // 
      this.panelEdit.Controls.Add(this.buttonSearch);
      this.panelEdit.Controls.Add(this.listProvider);
      this.panelEdit.Location = new System.Drawing.Point(0, 232);
      this.panelEdit.Size = new System.Drawing.Size(759, 307);
      // 
      // panelHeader
      // 
      this.panelHeader.Size = new System.Drawing.Size(759, 32);
      // 
      // vvoProgressBar1
      // 
      this.vvoProgressBar1.Size = new System.Drawing.Size(759, 36);
      // 
      // pictureHd
      // 
      this.pictureHd.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pictureHd.Location = new System.Drawing.Point(0, 36);
      this.pictureHd.Name = "pictureHd";
      this.pictureHd.Size = new System.Drawing.Size(759, 164);
      this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
      this.pictureHd.TabIndex = 2;
      this.pictureHd.TabStop = false;
      // 
      // listProvider
      // 
      this.listProvider.CheckBoxes = true;
      this.listProvider.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                    this.columnProvider,
                                                                                    this.columnId,
                                                                                    this.columnSignal,
                                                                                    this.columnNet});
      this.listProvider.FullRowSelect = true;
      this.listProvider.GridLines = true;
      this.listProvider.HideSelection = false;
      this.listProvider.Location = new System.Drawing.Point(69, 56);
      this.listProvider.MultiSelect = false;
      this.listProvider.Name = "listProvider";
      this.listProvider.Size = new System.Drawing.Size(604, 152);
      this.listProvider.TabIndex = 2;
      this.listProvider.UseCompatibleStateImageBehavior = false;
      this.listProvider.View = System.Windows.Forms.View.Details;
      this.listProvider.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.listProvider_ItemCheck);
      this.listProvider.SelectedIndexChanged += new System.EventHandler(this.listProvider_SelectedIndexChanged);
      // 
      // columnProvider
      // 
      this.columnProvider.Text = "Provider";
      this.columnProvider.Width = 200;
      // 
      // columnId
      // 
      this.columnId.Text = "id";
      this.columnId.Width = 120;
      // 
      // columnSignal
      // 
      this.columnSignal.Text = "signalstärke";
      this.columnSignal.Width = 80;
      // 
      // columnNet
      // 
      this.columnNet.Text = "2g/3g/4g";
      this.columnNet.Width = 200;
      // 
      // buttonSearch
      // 
      this.buttonSearch.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.buttonSearch.Location = new System.Drawing.Point(470, 239);
      this.buttonSearch.Name = "buttonSearch";
      this.buttonSearch.Size = new System.Drawing.Size(183, 24);
      this.buttonSearch.TabIndex = 7;
      this.buttonSearch.Text = "aktualisieren";
      this.buttonSearch.Click += new System.EventHandler(this.buttonSearch_Click);
      // 
      // ProviderListSelectionPM2
      // 
      this.Name = "ProviderListSelectionPM2";
      this.Size = new System.Drawing.Size(759, 539);
      this.panelPicture.ResumeLayout(false);
      this.panelEdit.ResumeLayout(false);
      this.panelHeader.ResumeLayout(false);
      this.panelHeader.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureHd)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// Always reports the page as valid.
    /// </summary>
    public override bool  ValidatePage()
    {
      bool result = true;
      return result;
    }

    protected override bool initPage()
    {
       minimumSize = new Size(600,560);

      // header text
      // "Ausgewählter Anschluss"
      ShowHeader(arg.Dictionary.Text("FentaTia_sId_200724_143115"));

      pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgPMOBILE2_SIM.png");

      columnProvider.Text = arg.Dictionary.Text("6403"); // Provider
      columnId.Text = arg.Dictionary.Text("2709"); // KenNummer 
      columnSignal.Text = arg.Dictionary.Text("7306"); // Signalstärke
      columnNet.Text = arg.Dictionary.Text("FentaTia_sId_200806_102519"); // Netz 2G/3G/4G

      buttonSearch.Text = arg.Dictionary.Text("FentaTia_sId_200724_143142"); // aktualisieren
      // The refresh button starts enabled only when communication is possible.
      buttonSearch.Enabled = this.arg.Context.CommunicationPossible;

      // call function to read ProviderList
      string result = "";
      // The list itself is only filled in CallbackMessage, once the providerListPM2 result is
      // received.
      onAction("GetProviderList", "", ref result);

       // Stepping forward stays blocked until a provider gets checked in listProvider_ItemCheck.
       navigator.BlockStepForward = true;
      onDataChanged();

      return true;
    }

    public override string CallbackMessage(string messageType, object messageData)
    {
      if(messageData is CommServiceResult)
      {
        CommServiceResult res = messageData as CommServiceResult;
        // Only providerListPM2 results are handled; every message gets "1" back.
        if (res.JobType == CommJob.JobTypes.providerListPM2.ToString())
        {
          if(res.Success == 1)
          {
            this.updateProviderList(res.SpecificData as string);
            buttonSearch.Enabled = true;
          }
          else
          {
            // On failure a message box is shown and the refresh button stays as it was.
            arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("torberio_sId_248"));
          }
        }
      }
      return "1";
    }

    private void updateProviderList(string ProviderListManually)     
    { 
      //extract data from ProviderList 
      //Example String <Provider1>: "1,E-Plus,2,900-01,1,0,71" 
      //From left to right: <Bearer>, <PLMN long>, <AcT>, <PLMN code>, <Operator Code Type>, <Forbidden>, <Signalstrength> 
      ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.Plicsmobile2Functions fkt = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as Plicsmobile2Functions;

      listProvider.Items.Clear();
      string take = ""; 
      XmlDocument doca = new XmlDocument(); 
      doca.LoadXml(ProviderListManually); 
     
      // Reads attributes Provider1 to Provider10; a missing attribute gives "" and is skipped, so
      // gaps are allowed.
      for(int i =1;i<=10;i++) 
      { 
        take = doca.DocumentElement.GetAttribute("Provider"+i.ToString()); 
        if(take != "") 
        { 
          // Each entry needs at least seven comma fields. Field 1 is the name column, field 3 is
          // the id, field 6 is the signal strength and field 2 is the technology code.
          string[] parts = take.Split(','); 
          ListViewItem item = listProvider.Items.Add(new ListViewItem(parts[1])); 
          // The whole entry is kept in Tag so listProvider_ItemCheck can split it again.
          item.Tag = take;
          item.SubItems.Add(parts[3]); // Id
          item.SubItems.Add(parts[6]); // signalstrength
          item.SubItems.Add(fkt.GetManProviderTechnology(this.arg, parts[2])); //Technology

          // select the last provider selected
          if (parts[3] == this.arg.Variables.GetVariable("ProviderId").ValueStr)
          {
            // Setting Checked raises listProvider_ItemCheck, which selects the row, stores its
            // values again and unblocks stepping forward.
            item.Checked = true;
          }
        } 
      }
    }

    private void listProvider_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      // Without this flag, the uncheck loop below would run listProvider_ItemCheck for every row.
      ignoreCheckEvent = true;
      if (listProvider.SelectedItems.Count > 0)
      {
        ValidatePage();

        // Clears all checks and highlights, then checks and highlights only the selected row,
        // which gives single-choice behaviour.
        foreach (ListViewItem item in listProvider.Items)
        {
          item.Checked = false;
          item.BackColor = Color.White;
        }

        listProvider.SelectedItems[0].Checked = true;
        listProvider.SelectedItems[0].BackColor = viewSettings.AddInfoAreaColor;
      }
      ignoreCheckEvent = false;
    }

    private void listProvider_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      if (true == ignoreCheckEvent)
        return;

      // A selected row cannot be unchecked; the change is turned back into Checked.
      if(listProvider.Items[e.Index].Selected && !(e.NewValue == CheckState.Checked))
      {
        e.NewValue = CheckState.Checked;
      }
      if(e.NewValue == CheckState.Checked)
      {
        // Checking a row also selects it, which lets listProvider_SelectedIndexChanged uncheck the
        // other rows.
        listProvider.Items[e.Index].Selected = true;

        string Provider = (string)listProvider.Items[e.Index].Tag;
        string[] parts = Provider.Split(',');
        // Field 1 (name) and field 3 (id) of the stored entry are saved as offline values.
        this.arg.Variables.GetVariable("ProviderTag").SetOfflineValue(parts[1]);
        this.arg.Variables.GetVariable("ProviderId").SetOfflineValue(parts[3]);
        navigator.BlockStepForward = false;
        onDataChanged();
      }
    }

    private void buttonSearch_Click(object sender, System.EventArgs e)
    {
      // call function to read ProviderList
      string result = "";
      this.onAction("GetProviderList", "", ref result);
      // Re-enabled only by a successful result in CallbackMessage.
      buttonSearch.Enabled = false;

      // Forward stays blocked until a provider from the new list is checked.
      navigator.BlockStepForward = true;
      this.onDataChanged();
    }

  }
}
