/*
 * Lists every measuring point with its input description and output name, and offers buttons to
 * set one up, edit it or deactivate it. A point counts as active when its bit in the "FbList"
 * bitfield is set. updateList reads that bit and the point's "EB" variables to fill the input
 * column and a changed/unchanged icon, and it runs at initialisation and on every parameter
 * change. The list selection decides which buttons are enabled. New and Change pass the selected
 * item number to an assistant. Delete deactivates the point and clears its relay alarm bits.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

// ReSharper disable CheckNamespace
namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
// ReSharper restore CheckNamespace
{
	public class C62MstPage : specialPagePict
	{
		#region Position

		private ListView listMst;
		private Label labelInfo1;
		private ColumnHeader columnMst;
		private ColumnHeader columnActive;
		private ImageList imageList1;
		private Label label1;
		private Button buttonNew;
		private Button buttonChange;
		private Button buttonDelete;
        private IContainer components;
        private ColumnHeader columnOutput;

		#endregion
		public C62MstPage()
		{
			InitializeComponent();   
            // All buttons stay disabled until a row is selected; listMst_SelectedIndexChanged then
            // enables them according to whether the point is active.
            buttonNew.Enabled = false;
            buttonChange.Enabled = false;
            buttonDelete.Enabled = false;
		}

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen
        /// </summary>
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
        }

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() 
		{
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(C62MstPage));
            this.listMst = new System.Windows.Forms.ListView();
            this.columnMst = new System.Windows.Forms.ColumnHeader();
            this.columnActive = new System.Windows.Forms.ColumnHeader();
            this.columnOutput = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.labelInfo1 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonNew = new System.Windows.Forms.Button();
            this.buttonChange = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.buttonDelete);
            this.panelParameter.Controls.Add(this.buttonChange);
            this.panelParameter.Controls.Add(this.buttonNew);
            this.panelParameter.Controls.Add(this.label1);
            this.panelParameter.Controls.Add(this.labelInfo1);
            this.panelParameter.Controls.Add(this.listMst);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(564, 160);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            this.pnlHd.Size = new System.Drawing.Size(564, 24);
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
            this.panelPict.Size = new System.Drawing.Size(564, 200);
            // 
            // pictureHeader
            // 
            this.pictureHeader.Name = "pictureHeader";
            this.pictureHeader.Size = new System.Drawing.Size(500, 200);
            // 
            // listMst
            // 
            this.listMst.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.listMst.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnMst,
            this.columnActive,
            this.columnOutput});
            this.listMst.FullRowSelect = true;
            this.listMst.GridLines = true;
            this.listMst.Location = new System.Drawing.Point(16, 32);
            this.listMst.MultiSelect = false;
            this.listMst.Name = "listMst";
            this.listMst.Size = new System.Drawing.Size(344, 112);
            this.listMst.SmallImageList = this.imageList1;
            this.listMst.TabIndex = 0;
            this.listMst.View = System.Windows.Forms.View.Details;
            this.listMst.SelectedIndexChanged += new System.EventHandler(this.listMst_SelectedIndexChanged);
            // 
            // columnMst
            // 
            this.columnMst.Text = "Messstelle";
            this.columnMst.Width = 102;
            // 
            // columnActive
            // 
            this.columnActive.Text = "Eingang";
            this.columnActive.Width = 140;
            // 
            // columnOutput
            // 
            this.columnOutput.Text = "Ausgang";
            this.columnOutput.Width = 95;
            // 
            // imageList1
            // 
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // labelInfo1
            // 
            this.labelInfo1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelInfo1.Location = new System.Drawing.Point(16, 12);
            this.labelInfo1.Name = "labelInfo1";
            this.labelInfo1.Size = new System.Drawing.Size(232, 16);
            this.labelInfo1.TabIndex = 1;
            this.labelInfo1.Text = "Messtellenübersicht";
            // 
            // label1
            // 
            this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.label1.Location = new System.Drawing.Point(384, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(162, 16);
            this.label1.TabIndex = 2;
            this.label1.Text = "Ausgewählte Messstelle";
            // 
            // buttonNew
            // 
            this.buttonNew.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonNew.Location = new System.Drawing.Point(384, 36);
            this.buttonNew.Name = "buttonNew";
            this.buttonNew.Size = new System.Drawing.Size(160, 24);
            this.buttonNew.TabIndex = 3;
            this.buttonNew.Text = "Einrichten";
            this.buttonNew.Click += new System.EventHandler(this.buttonNew_Click);
            // 
            // buttonChange
            // 
            this.buttonChange.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonChange.Location = new System.Drawing.Point(384, 78);
            this.buttonChange.Name = "buttonChange";
            this.buttonChange.Size = new System.Drawing.Size(160, 24);
            this.buttonChange.TabIndex = 4;
            this.buttonChange.Text = "Ändern";
            this.buttonChange.Click += new System.EventHandler(this.buttonChange_Click);
            // 
            // buttonDelete
            // 
            this.buttonDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonDelete.Location = new System.Drawing.Point(384, 120);
            this.buttonDelete.Name = "buttonDelete";
            this.buttonDelete.Size = new System.Drawing.Size(160, 24);
            this.buttonDelete.TabIndex = 5;
            this.buttonDelete.Text = "Deaktivieren";
            this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
            // 
            // C62MstPage
            // 
            this.Name = "C62MstPage";
            this.Size = new System.Drawing.Size(564, 384);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region Eventhandling

		#region Initialisation

		protected override bool AddInitialisation()
		{
			//--- Init Headerposition ---
			SetHeader(dictionary.Text(pg.HeaderId),dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
	
			//Init Pictureposition
			initPicture(pg);

			//Init Picturelist
			showPicture();

			
	 
			//--- Init Eigenschaften ---
			setHelpId(Controls);
				

			MetScanPrMethods functions = new MetScanPrMethods();

			labelInfo1.Text = dictionary.Text("6182");
			label1.Text = dictionary.Text("6183");
			buttonNew.Text = dictionary.Text("6184");
			buttonChange.Text = dictionary.Text("2088");
			buttonDelete.Text = dictionary.Text("6348");
			listMst.Columns[0].Text = dictionary.Text("6123");
			listMst.Columns[1].Text = dictionary.Text("4342");
            listMst.Columns[2].Text = dictionary.Text("11038");
            
            ByteArray list = new ByteArray(devData.GetVariable("FbList").ValueStr);

            // One row is added per item number from 1 to MaxMstCount, so row index = item number -
            // 1. updateList and the button handlers rely on this mapping.
            for (int m = 1; m <= devData.GetVariable("MaxMstCount").ValueInt; m++)
			{
                int mstno = functions.BlockNoFromItemNo(m, "FB", "mst", context.DeviceTypeId);          
				ListViewItem item = listMst.Items.Add(dictionary.Text("7142", m.ToString()));
				// Empty placeholder for the input column; updateList fills it.
				item.SubItems.Add("");
                string outputName = "";
                // Items 1 to 3 get text "6139" with 1 to 3, and items 4 to 6 get text "6126" with
                // 1 to 3. Any higher item gets an empty output name.
                if (m == 1)
                    outputName = dictionary.Text("6139", "1");
                if (m == 2)
                    outputName = dictionary.Text("6139", "2");
                if (m == 3)
                    outputName = dictionary.Text("6139", "3");
                if (m == 4)
                    outputName = dictionary.Text("6126", "1");
                if (m == 5)
                    outputName = dictionary.Text("6126", "2");
                if (m == 6)
                    outputName = dictionary.Text("6126", "3");
                item.SubItems.Add(outputName);
			}

			
			updateList();

			return true;

		}
		#endregion
      
		#region Update
        public override void OnParameterChanged()
        {
            updateList();
        }
        
        public override void OnParameterStatusChanged()
		{
			updateList();
		}
		#endregion        
        
        #region Logic
        private void updateList()
        {
            // Bit (block number - 1) of FbList marks a point active; for example, block 1 is bit
            // 0.
            ByteArray bits = new ByteArray(devData.GetVariable("FbList").ValueStr);
            MetScanPrMethods functions = new MetScanPrMethods();  
            PlicsRadioRTFunctions functions2 = new PlicsRadioRTFunctions(); 
            for (int m = 1; m <= devData.GetVariable("MaxMstCount").ValueInt; m++)
            {
                int mstno = functions.BlockNoFromItemNo(m, "FB", "mst", context.DeviceTypeId);                                         
                // Rows are created only in AddInitialisation with the same upper bound, so
                // MaxMstCount must not exceed the existing row count or this index throws.
                ListViewItem item = listMst.Items[m-1];
                if (bits.GetBit(mstno - 1))
                {
                    string address = devData.GetVariable("EbSensorAddress", "EB", mstno).ValueStr;
                    int sensorId = devData.GetVariable("EbValueSel", "EB", mstno).ValueInt;
                    // The sensor id is turned into an item number and shown after text "4342"; the
                    // result reads "T6x <text 40> <address> / <text 4342> <number>".
                    string sensorItemNo = dictionary.Text("4342") + " " + functions2.ItemNoFromBlockNo(sensorId, "FB", "170620").ToString(); 
                    string name = "T6x " + dictionary.Text("40") + " " + address + " / " + sensorItemNo;                                   
                    item.SubItems[1].Text = name;                    
                }
                else
                {
                    // Inactive points show text "156" instead of a sensor description.
                    item.SubItems[1].Text = dictionary.Text("156");
                }

                // Image 1 marks a point with modified FB variables, image 0 an unchanged one.
                if (checkChangedMst(mstno) == true)
                {
                    item.ImageIndex = 1;
                }
                else
                {
                    item.ImageIndex = 0;
                }
            }    
        }
               
        #region checkChanged
        /// <summary>
        /// ORs the Modified flags of four FB variables of the block. Variables that are absent are
        /// skipped, so a block with none of them counts as unchanged.
        /// </summary>
        private bool checkChangedMst(int mstNo) 
        { 
            bool tmpChanged = false; 
   
            if (devData.GetVariable("FbType", "FB", mstNo) != null) 
                tmpChanged |= (devData.GetVariable("FbType", "FB", mstNo).Modified == 1);
			
            if (devData.GetVariable("FbTag", "FB", mstNo) != null) 
                tmpChanged |= (devData.GetVariable("FbTag", "FB", mstNo).Modified == 1);
			
            if (devData.GetVariable("FbSensorType", "FB", mstNo) != null) 
                tmpChanged |= (devData.GetVariable("FbSensorType", "FB", mstNo).Modified == 1);
	
            if (devData.GetVariable("FbSourceBlock", "FB", mstNo) != null)
                tmpChanged |= (devData.GetVariable("FbSourceBlock", "FB", mstNo).Modified == 1); 
          
      
            return tmpChanged; 
        }
		#endregion
		#endregion
      
    	#region List

		private void buttonNew_Click(object sender, EventArgs e)
		{
			if (listMst.SelectedItems.Count == 0) 
				return;

			// Row index 0 maps to item number 1.
			int mstNo = listMst.SelectedItems[0].Index + 1;


			// The assistant receives the item number, not the block number.
			DoActions("StartAssistent", "StartNewC62MstAssistent", mstNo);
		}

		

		private void buttonChange_Click(object sender, EventArgs e)
		{
			if (listMst.SelectedItems.Count == 0) 
				return;

			int mstNo = listMst.SelectedItems[0].Index + 1;


			DoActions("StartAssistent", "StartEditC62MstAssistent", mstNo);
		}
		
		

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			if (listMst.SelectedItems.Count == 0) 
				return;
			
			int mstNo = listMst.SelectedItems[0].Index + 1;


			//get functions
            MetScanPrMethods functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
            // The block number is needed below for the FbType variable and the alarm bit
            // positions; DeActivateMst itself gets the item number.
            int mstBlockNo = functions.BlockNoFromItemNo(mstNo, "FB", "mst", context.DeviceTypeId);
                            
           DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, mstNo, paramList); 
            functions.DeActivateMst(arg);             
            // Marks FbType offline-changed after deactivation, so checkChangedMst reports the
            // point as changed.
            devData.GetVariable("FbType", "FB", mstBlockNo).SetOfflineChanged();



            // Alarm selection bitfield of AB block 1; the bits belonging to the removed point are
            // cleared here.
            ByteArray relayByte = new ByteArray(devData.GetVariable("AbAlarmSelection", "AB", 1).ValueStr);
            // Four bits are cleared below block 13 and one bit from block 13 on. For example,
            // block 5 clears bits 4 to 7 and block 13 clears bit 12.
            int index = 4; 
            if (mstBlockNo >= 13)
            {  
                index = 1; 
            }
            int m;
            for (m = 0; m < index; m++)
            {
                if (relayByte.GetBit(mstBlockNo + m - 1))
                {
                    relayByte.SetBit(mstBlockNo + m - 1, false);
                }
            }
            // The edited bitfield is written back as a string and flagged offline-changed before
            // the page is notified.
            devData.GetVariable("AbAlarmSelection", "AB", 1).ValueStr = relayByte.StringValue;
            devData.GetVariable("AbAlarmSelection", "AB", 1).SetOfflineChanged();
			OnParameterChanged(true);
		}

        private void listMst_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listMst.SelectedItems.Count == 0)
            {
                buttonNew.Enabled = false;
                buttonChange.Enabled = false;
                buttonDelete.Enabled = false;
            }
            else
            {
                MetScanPrMethods functions = new MetScanPrMethods();
                int mstNo = listMst.SelectedItems[0].Index + 1;
                ByteArray bits = new ByteArray(devData.GetVariable("FbList").ValueStr);
                int mstno = functions.BlockNoFromItemNo(mstNo, "FB", "mst", context.DeviceTypeId); 
                // An active point allows Change and Delete; an inactive one allows only New.
                if (bits.GetBit(mstno - 1))
                {
                    buttonNew.Enabled = false;
                    buttonChange.Enabled = true;
                    buttonDelete.Enabled = true;
                }
                else
                {
                    buttonNew.Enabled = true;
                    buttonChange.Enabled = false;
                    buttonDelete.Enabled = false;
                }
            }
        }
		#endregion
		#endregion
	}
}
