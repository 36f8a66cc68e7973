/*
 * Lets the user move relay, current and Pb outputs between a list of available outputs and a list
 * assigned to the measuring point of this page's block number. AddInitialisation sets captions and
 * calls fillListA, which builds both lists through fillListAType by reading each output's
 * SourceBlock variable and comparing its FB item number with the page's own. Adding writes blockNo
 * into SourceBlock and 2 into SourceType, and removing writes 0 into SourceBlock. Both then
 * rebuild the lists, refresh the changed marker and report the change. Each list row carries an
 * outputInfo in its Tag.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
   /// <summary>
   /// Page for assigning outputs to a measuring point.
   /// </summary>
   public class OutputsMetScan : specialPagePict
   {
      private Label labelHdrA;
      private Label labelHdrS;
      private Button buttonRemove;
      private Button buttonAdd;
      /// <summary>
      /// Three columns: type, item number and measuring point. The third is filled only for outputs
      /// held by another active measuring point.
      /// </summary>
      private ListView listViewAll;
      private ColumnHeader columnType;
      private ColumnHeader columnNo;
      private ColumnHeader columnMst;
      /// <summary>
      /// Shared by both lists. Row icons use index 0 for WHG and index 1 for SIL.
      /// </summary>
      private ImageList imageList1;
      /// <summary>
      /// Unlike listViewAll this list has no FullRowSelect, so a row is selected by clicking its
      /// first column.
      /// </summary>
      private ListView listViewAssigned;
      private ColumnHeader columnTypeB;
      private ColumnHeader columnNoB;
      /// <summary>
      /// Hidden at start and shown only while GetChangedStatusForPage reports the page as changed.
      /// </summary>
      private PictureBox pictureChanged;
      private System.ComponentModel.IContainer components;
      
      /// <summary>
      /// Only builds the controls and wires the button handlers. The lists stay empty until
      /// AddInitialisation runs.
      /// </summary>
      public OutputsMetScan()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         if( disposing )
         {
            // components owns imageList1, which is created with this container, so disposing it
            // releases the image list.
            if (components != null)
            {
               components.Dispose();
            }
         }

         base.Dispose( disposing );
      }

      #region Windows Form Designer generated code
      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(OutputsMetScan));
         this.labelHdrA = new System.Windows.Forms.Label();
         this.labelHdrS = new System.Windows.Forms.Label();
         this.buttonRemove = new System.Windows.Forms.Button();
         this.buttonAdd = new System.Windows.Forms.Button();
         this.listViewAll = new System.Windows.Forms.ListView();
         this.columnType = new System.Windows.Forms.ColumnHeader();
         this.columnNo = new System.Windows.Forms.ColumnHeader();
         this.columnMst = new System.Windows.Forms.ColumnHeader();
         this.imageList1 = new System.Windows.Forms.ImageList(this.components);
         this.listViewAssigned = new System.Windows.Forms.ListView();
         this.columnTypeB = new System.Windows.Forms.ColumnHeader();
         this.columnNoB = new System.Windows.Forms.ColumnHeader();
         this.pictureChanged = new System.Windows.Forms.PictureBox();
         this.panelParameter.SuspendLayout();
         this.pnlHd.SuspendLayout();
         this.panelPict.SuspendLayout();
         this.SuspendLayout();
         // 
         // panelParameter
         // 
         this.panelParameter.Controls.Add(this.pictureChanged);
         this.panelParameter.Controls.Add(this.listViewAssigned);
         this.panelParameter.Controls.Add(this.listViewAll);
         this.panelParameter.Controls.Add(this.buttonRemove);
         this.panelParameter.Controls.Add(this.buttonAdd);
         this.panelParameter.Controls.Add(this.labelHdrA);
         this.panelParameter.Controls.Add(this.labelHdrS);
         this.panelParameter.Name = "panelParameter";
         // 
         // pnlHd
         // 
         this.pnlHd.Name = "pnlHd";
         // 
         // lblHdInfo
         // 
         this.lblHdInfo.Name = "lblHdInfo";
         // 
         // lblHd
         // 
         this.lblHd.Name = "lblHd";
         // 
         // panelPict
         // 
         this.panelPict.Name = "panelPict";
         // 
         // pictureHeader
         // 
         this.pictureHeader.Name = "pictureHeader";
         // 
         // labelHdrA
         // 
         this.labelHdrA.FlatStyle = System.Windows.Forms.FlatStyle.System;
         this.labelHdrA.Location = new System.Drawing.Point(8, 8);
         this.labelHdrA.Name = "labelHdrA";
         this.labelHdrA.Size = new System.Drawing.Size(216, 16);
         this.labelHdrA.TabIndex = 5;
         this.labelHdrA.Text = "Verfügbare Ausgänge";
         // 
         // labelHdrS
         // 
         this.labelHdrS.AutoSize = true;
         this.labelHdrS.FlatStyle = System.Windows.Forms.FlatStyle.System;
         this.labelHdrS.Location = new System.Drawing.Point(336, 8);
         this.labelHdrS.Name = "labelHdrS";
         this.labelHdrS.Size = new System.Drawing.Size(122, 16);
         this.labelHdrS.TabIndex = 4;
         this.labelHdrS.Text = "Zugeordnete Ausgänge";
         // 
         // buttonRemove
         // 
         this.buttonRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
         this.buttonRemove.Location = new System.Drawing.Point(288, 104);
         this.buttonRemove.Name = "buttonRemove";
         this.buttonRemove.Size = new System.Drawing.Size(32, 24);
         this.buttonRemove.TabIndex = 9;
         this.buttonRemove.Text = "<";
         this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
         // 
         // buttonAdd
         // 
         this.buttonAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
         this.buttonAdd.Location = new System.Drawing.Point(288, 64);
         this.buttonAdd.Name = "buttonAdd";
         this.buttonAdd.Size = new System.Drawing.Size(32, 24);
         this.buttonAdd.TabIndex = 8;
         this.buttonAdd.Text = ">";
         this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
         // 
         // listViewAll
         // 
         this.listViewAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left));
         this.listViewAll.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnType,
            this.columnNo,
            this.columnMst});
         this.listViewAll.FullRowSelect = true;
         this.listViewAll.GridLines = true;
         this.listViewAll.Location = new System.Drawing.Point(8, 24);
         this.listViewAll.Name = "listViewAll";
         this.listViewAll.Size = new System.Drawing.Size(264, 128);
         this.listViewAll.SmallImageList = this.imageList1;
         this.listViewAll.TabIndex = 10;
         this.listViewAll.View = System.Windows.Forms.View.Details;
         // 
         // columnType
         // 
         this.columnType.Text = "Ausgangstyp";
         this.columnType.Width = 107;
         // 
         // columnNo
         // 
         this.columnNo.Text = "Nr.";
         this.columnNo.Width = 34;
         // 
         // columnMst
         // 
         this.columnMst.Text = "Messstelle";
         this.columnMst.Width = 99;
         // 
         // imageList1
         // 
         this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
         this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
         this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
         // 
         // listViewAssigned
         // 
         this.listViewAssigned.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left));
         this.listViewAssigned.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnTypeB,
            this.columnNoB});
         this.listViewAssigned.GridLines = true;
         this.listViewAssigned.Location = new System.Drawing.Point(336, 24);
         this.listViewAssigned.Name = "listViewAssigned";
         this.listViewAssigned.Size = new System.Drawing.Size(168, 128);
         this.listViewAssigned.SmallImageList = this.imageList1;
         this.listViewAssigned.TabIndex = 11;
         this.listViewAssigned.View = System.Windows.Forms.View.Details;
         // 
         // columnTypeB
         // 
         this.columnTypeB.Text = "Ausgangstyp";
         this.columnTypeB.Width = 125;
         // 
         // columnNoB
         // 
         this.columnNoB.Text = "Nr.";
         this.columnNoB.Width = 38;
         // 
         // pictureChanged
         // 
         this.pictureChanged.Image = ((System.Drawing.Image)(resources.GetObject("pictureChanged.Image")));
         this.pictureChanged.Location = new System.Drawing.Point(296, 8);
         this.pictureChanged.Name = "pictureChanged";
         this.pictureChanged.Size = new System.Drawing.Size(20, 20);
         this.pictureChanged.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
         this.pictureChanged.TabIndex = 12;
         this.pictureChanged.TabStop = false;
         this.pictureChanged.Visible = false;
         // 
         // OutputsMetScan
         // 
         this.Name = "OutputsMetScan";
         this.panelParameter.ResumeLayout(false);
         this.pnlHd.ResumeLayout(false);
         this.panelPict.ResumeLayout(false);
         this.ResumeLayout(false);

      }
      #endregion


      /// <summary>
      /// Always returns true. Lists and the changed marker are set up here rather than in the
      /// constructor.
      /// </summary>
      protected override bool AddInitialisation()
      {
         // Smallest size at which both lists and the move buttons stay usable.
         minimalSize = new Size(512, 384);

         // Set Header Information and Picture
         SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
         initPicture(pg);
         showPicture();
         setHelpId(Controls);

         // Dictionary texts replace the German captions set in InitializeComponent.
         labelHdrA.Text = dictionary.Text("userA_sId_164");
         labelHdrS.Text = dictionary.Text("6138");
			// Column indexes follow the AddRange order in InitializeComponent. The assigned list
			// has no measuring point column, so it has only two indexes.
			listViewAll.Columns[0].Text = dictionary.Text( "userB_sId_1" );
			listViewAll.Columns[1].Text = dictionary.Text("15");
			listViewAll.Columns[2].Text = dictionary.Text("6123");
         listViewAssigned.Columns[0].Text = dictionary.Text("userB_sId_1");
			listViewAssigned.Columns[1].Text = dictionary.Text("15");
         pictureChanged.Visible = false;

         // Lists are filled before the status check, so the changed marker reflects the loaded
         // data.
         fillListA();
         OnParameterStatusChanged();
         return true;
      }

      public override void OnParameterStatusChanged()
      {
         // The method set is looked up through the context's function namespace and cast to
         // MetScanPrMethods.
         MetScanPrMethods funcs = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

         bool changed = false;
         bool valid = false;
         // Only the changed flag is used here. The valid result is ignored on this page.
         funcs.GetChangedStatusForPage(ref changed, ref valid, pg, devData, context, paramList, blockNo);
         pictureChanged.Visible = changed;
      }

      private void fillListA()
      {
         // Both lists are cleared first, so rebuilding after an add or remove does not duplicate
         // rows.
         listViewAll.Items.Clear();
         listViewAssigned.Items.Clear();
         // For device type 160662, relay and current outputs are left out of the available list
         // but still appear in the assigned list. buttonRemove skips them for that type.
         if (context.DeviceTypeId != "160662")
         {
            fillListAType(devData.GetVariable("MaxRelaisCount").ValueInt, dictionary.Text("6075"), "relais", "Ab", listViewAll, false);
            fillListAType(devData.GetVariable("MaxStromCount").ValueInt, dictionary.Text("3502"), "current", "Ab", listViewAll, false);
         }
         // Pb outputs go into the available list for every device type.
         fillListAType(devData.GetVariable("MaxPbCount").ValueInt, dictionary.Text("6074"), "", "Pb", listViewAll, false);

         // The assigned list is built from the same three counts as the available list, with
         // assigned set to true.
         fillListAType(devData.GetVariable("MaxRelaisCount").ValueInt, dictionary.Text("6075"), "relais", "Ab", listViewAssigned, true);
         fillListAType(devData.GetVariable("MaxStromCount").ValueInt, dictionary.Text("3502"), "current", "Ab", listViewAssigned, true);
         fillListAType(devData.GetVariable("MaxPbCount").ValueInt, dictionary.Text("6074"), "", "Pb", listViewAssigned, true);
     } 


      /// <summary>
      /// Reads, for each item number 1..maxItems, the output's SourceBlock and ApprovalWhg
      /// variables by block number, and adds a row when ownership matches the assigned flag. For
      /// example, with maxItems 2 and blockType "Ab", items 1 and 2 are mapped to their AB block
      /// numbers and read as "AbSourceBlock".
      /// </summary>
      private void fillListAType(int maxItems, string typeText, string typeKey, string blockType, ListView listView, bool assigned)
      {
         MetScanPrMethods funcs = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
         int fktNo = blockNo;
         // Ownership is compared by FB item number, not by raw block number, on both sides of the
         // test below.
         int fbTagNo = funcs.ItemNoFromBlockNo(fktNo, "FB", context.DeviceTypeId);

         // Items are numbered from 1. A count of zero or less adds nothing.
         for (int i = 1; i <= maxItems; i++)
         {
            // The uppercased block type ("AB" or "PB") is used as the block class both here and in
            // GetVariable.
            int abNo = funcs.BlockNoFromItemNo(i, blockType.ToUpper(), typeKey, context.DeviceTypeId);
				// An output without a SourceBlock variable is skipped, so it shows in neither
				// list.
				InstanceVariable variable = devData.GetVariable(blockType + "SourceBlock", blockType.ToUpper(), abNo);
            InstanceVariable variable1 = devData.GetVariable(blockType + "ApprovalWhg", blockType.ToUpper(), abNo);
            if (variable != null)
            {
               int tagNo = funcs.ItemNoFromBlockNo(variable.ValueInt, "FB", context.DeviceTypeId);
               // Each output goes into exactly one list: the assigned list when its source block
               // maps to this page's FB item number, otherwise the available list, which includes
               // free outputs (source 0) and those held by other measuring points.
               if ((assigned && tagNo == fbTagNo) || (!assigned && tagNo != fbTagNo))
               {
                  outputInfo info = new outputInfo();
                  info.abNo = abNo;
                  info.itemNo = i;
                  info.name = typeText + " " + i;
                  info.blockType = blockType;

                  // The first column holds the type text and the second holds the 1-based item
                  // number. A third subitem is added only further down.
                  ListViewItem item = listView.Items.Add(new ListViewItem(typeText));
                  item.SubItems.Add(i.ToString());
                  item.Tag = info;
                  if ( variable1 != null)
                  {
                     if (variable1.ValueInt == 1)
                     {
                        item.ImageIndex = 0;
                        info.whg = 1;
                     }
                  }
                  
                  DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, abNo);
                  // Checked after the WHG flag, so an output that is both shows the SIL icon
                  // (index 1) but keeps both flags.
                  if (funcs.IsSilAB(arg))
                  {
                     info.sil = 1;
                     item.ImageIndex = 1;
                  }
						
                  // The measuring point column and fbNo are filled only for outputs held by
                  // another active measuring point. buttonAdd asks for confirmation only when fbNo
                  // is non-zero, so outputs held by inactive points move without a prompt.
                  if (variable.ValueInt != 0 && !assigned)  
                  {
                     // This fbNo is the owner's FB block number, used only to read its FbTag.
                     // info.fbNo below instead keeps the raw SourceBlock value.
                     int fbNo = funcs.BlockNoFromItemNo(tagNo, "FB", "", context.DeviceTypeId);
                     if (funcs.IsMstActive(new DtmMethodArgument(devData, context, dictionary, tagNo)))
                     {
                        InstanceVariable varFbTag = devData.GetVariable("FbTag", "FB", fbNo);
                        if (varFbTag != null)
                        {
                           item.SubItems.Add(varFbTag.ValueStr);
                           info.fbNo = variable.ValueInt;
                           info.mstTag = varFbTag.ValueStr;
                        }
                     }
                  }
               }
            }
         }
      }

      private void buttonAdd_Click(object sender, EventArgs e)
      {
         MetScanPrMethods funcs = new MetScanPrMethods();

         // An empty selection only shows a message and changes nothing.
         if (listViewAll.SelectedItems.Count == 0)
         {
            context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("userA_sId_52"));
            return;
         }
         // All confirmations are asked before anything is written, so a Cancel leaves every
         // selected output unchanged.
         foreach (ListViewItem item in listViewAll.SelectedItems)
         {
            outputInfo info = item.Tag as outputInfo;
            if (info.fbNo != 0)
            {
               // The confirmation text includes this page's FB item number, the same value that
               // ownership is compared by.
               string no = funcs.ItemNoFromBlockNo(blockNo, "FB", context.DeviceTypeId).ToString();
               DialogResult result = context.SpecificFunctionContext.FdtQuestionBox(dictionary.Text("6045") + "\n" + dictionary.Text("6047", no), MessageBoxButtons.OKCancel);
               if (result == DialogResult.Cancel)
                  return;
            }
         }
         foreach (ListViewItem item in listViewAll.SelectedItems)
         {
            outputInfo info = item.Tag as outputInfo;
            // A WHG-locked output is reported and skipped. The remaining selected outputs are
            // still assigned.
            if (info.whg == 1)
            {
               context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("6160", info.name));
               continue;
            }
				// SourceBlock and SourceType are looked up by the block type and block number kept
				// in the row's outputInfo.
				InstanceVariable variable = devData.GetVariable(info.blockType + "SourceBlock", info.blockType.ToUpper(), info.abNo);
            if (variable != null)
            {
               // The raw block number is stored. fillListA later maps it to an FB item number to
               // decide which list shows the output.
               variable.ValueInt = blockNo;
               variable.SetOfflineChanged();
            }
           // SourceType is written only on add. buttonRemove clears SourceBlock and leaves
           // SourceType as it is.
           variable = devData.GetVariable(info.blockType + "SourceType", info.blockType.ToUpper(), info.abNo);
            if (variable != null)
            {
               // Every added output gets SourceType 2, whatever its type.
               variable.ValueInt = 2;
               variable.SetOfflineChanged();
            }

         }
         // Refreshes the changed marker before the change is reported to the base page.
         fillListA();
         OnParameterStatusChanged();
         OnParameterChanged(true);
      }

      /// <summary>
      /// Unlike buttonAdd, this asks for no confirmation, and it clears SourceBlock only.
      /// </summary>
      private void buttonRemove_Click(object sender, EventArgs e)
      {
         if (listViewAssigned.SelectedItems.Count == 0)
         {
            context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("userA_sId_52"));
            return;
         }
         foreach (ListViewItem item in listViewAssigned.SelectedItems)
         {
            // The Tag was set by fillListAType, so every row here carries an outputInfo.
            outputInfo info = item.Tag as outputInfo;
            // For device type 160662, only Pb outputs can be removed here. Others are skipped
            // silently.
            if (info.blockType != "Pb" && context.DeviceTypeId == "160662")
               continue;
            // A WHG or SIL output stops the whole loop. Outputs earlier in the selection stay
            // cleared, and later ones stay assigned.
            if (info.whg == 1)
            {
               context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("6160", info.name));
               return;
            }
            if (info.sil == 1)
            {
               context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("userC_sId_467", info.name));
               return;
            }
            InstanceVariable variable = devData.GetVariable(info.blockType + "SourceBlock", info.blockType.ToUpper(), info.abNo);
            if (variable != null)
            {
               // Zero makes the output free, so the rebuild below lists it as available.
               variable.ValueInt = 0;
               variable.SetOfflineChanged();
            }

         }
         // Rebuilding the lists, refreshing the marker and reporting the change run even when the
         // loop skipped every selected output.
         fillListA();
         OnParameterStatusChanged();
         OnParameterChanged(true);
      }
   }

   /// <summary>
   /// Per-row data kept in ListViewItem.Tag and read back by both button handlers. whg and sil are
   /// 0/1 flags that block moving the output.
   /// </summary>
   class outputInfo
   {
      /// <summary>
      /// Raw SourceBlock of another active measuring point. It stays 0 otherwise, and buttonAdd
      /// asks for confirmation only when it is non-zero.
      /// </summary>
      public int fbNo = 0;
      /// <summary>
      /// 1-based number shown in the second column.
      /// </summary>
      public int itemNo = 0;
      /// <summary>
      /// Block number used as the instance index in GetVariable.
      /// </summary>
      public int abNo = 0;
      /// <summary>
      /// Type text plus item number, used in the WHG and SIL messages.
      /// </summary>
      public string name = "";
      public int whg = 0;
      public int sil = 0;
      /// <summary>
      /// FbTag of the other active measuring point that holds the output, as shown in the third
      /// column.
      /// </summary>
      public string mstTag = "";
      /// <summary>
      /// "Ab" or "Pb". It is used as a variable name prefix and, uppercased, as the block class.
      /// </summary>
      public string blockType = "";

   }
}
