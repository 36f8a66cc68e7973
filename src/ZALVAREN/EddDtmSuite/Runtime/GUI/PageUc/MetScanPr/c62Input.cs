/*
 * Edits the sensor address and input selection of one measuring point, shown as two dropdowns
 * whose values are read from and written to the device data of "EB" blocks. AddInitialisation
 * fills both lists and loads the stored values while initFlag is set, so the ValueChanged handlers
 * ignore these programmatic changes. Later user changes go through readData, which writes the
 * values to one or four consecutive blocks depending on the block number. After that,
 * OnParameterStatusChanged marks each dropdown Modified or Normal.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
	public class C62Input : specialPagePict
	{
        #region "Variables"

        /// <summary>
        /// True from construction until the end of AddInitialisation; while it is set, both
        /// ValueChanged handlers return at once, so filling the dropdowns and setting their current
        /// values writes nothing back to the device data.
        /// </summary>
        private bool initFlag;
        /// <summary>
        /// Item number derived from blockNo in AddInitialisation; readData converts it back to a
        /// block number before writing.
        /// </summary>
        private int mstNo;
        #endregion

        #region Position

        private sgDropdownList sgInput;
        private sgDropdownList sgAddress;
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion
        public C62Input()
        {
            InitializeComponent();
            initFlag = true;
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
            this.sgInput = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgAddress = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgInput);
            this.panelParameter.Controls.Add(this.sgAddress);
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
            // sgInput
            // 
            this.sgInput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgInput.CurrentValue = null;
            this.sgInput.CurrentValueId = -1;
            this.sgInput.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgInput.HelpLink = null;
            this.sgInput.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
            this.sgInput.Label = "Eingang des T6x";
            this.sgInput.Location = new System.Drawing.Point(0, 60);
            this.sgInput.Name = "sgInput";
            this.sgInput.Size = new System.Drawing.Size(510, 24);
            this.sgInput.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgInput.TabIndex = 3;
            this.sgInput.ToolTip = null;
            this.sgInput.ToolTipStatus = null;
            this.sgInput.ValueChanged += new System.EventHandler(this.sgInput_ValueChanged);
            // 
            // sgAddress
            // 
            this.sgAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgAddress.CurrentValue = null;
            this.sgAddress.CurrentValueId = -1;
            this.sgAddress.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Normal;
            this.sgAddress.HelpLink = null;
            this.sgAddress.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Normal;
            this.sgAddress.Label = "T6x Adresse";
            this.sgAddress.Location = new System.Drawing.Point(0, 24);
            this.sgAddress.Name = "sgAddress";
            this.sgAddress.Size = new System.Drawing.Size(510, 24);
            this.sgAddress.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgAddress.TabIndex = 2;
            this.sgAddress.ToolTip = null;
            this.sgAddress.ToolTipStatus = null;
            this.sgAddress.ValueChanged += new System.EventHandler(this.sgAddress_ValueChanged);
            // 
            // C62Input
            // 
            this.Name = "C62Input";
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
            //get functions
            MetScanPrMethods functions = new MetScanPrMethods();
            mstNo = functions.ItemNoFromBlockNo(blockNo, "FB", context.DeviceTypeId);

            //--- Init Headerposition ---
            SetHeader(
                dictionary.Text(pg.HeaderId),
                dictionary.Text(pg.HeaderInfoId, mstNo.ToString()));

            //Init Pictureposition
            initPicture(pg);

            //Init Picturelist
            showPicture();

           
            
            //--- Init Eigenschaften ---
            setHelpId(Controls);
				

            //Beschriftungen Control
            sgAddress.Label = dictionary.Text("dev_sId_94"); // T6x-Adresse"
            sgInput.Label = dictionary.Text("dev_sId_95"); // T6x-Eingang"

           
            int mst = blockNo;
            int index;
            for (int i = 1; i <= 6; i++) 
            {
                // Entries carry id i and the text i, so the address list holds "1" to "6".
                sgAddress.Add(i, i.ToString());
            }

            index = devData.GetVariable("EbSensorAddress", "EB", mst).ValueInt;
            // The stored integer selects the address entry by its text, so it must be between 1
            // and 6 to match an entry.
            sgAddress.CurrentValue = index.ToString();
            // The stored input selection is kept in index and applied only after sgInput has its
            // entries.
            index = devData.GetVariable("EbValueSel", "EB", mst).ValueInt; 

            // Blocks 13 and up offer ids 14 and 15, labelled with 4 and 5. Lower blocks offer ids
            // (i - 1) * 4 + 1, that is 1, 5 and 9, each starting a group of four selection values.
            if (mst >= 13) 
            {          
                for (int i = 4; i <= 5; i++) 
                {
                    sgInput.Add(i + 10, dictionary.Text("dev_sId_119", i.ToString()));
                } 
            }
            else
            {
                for (int i = 1; i <= 3; i++)
                {
                    sgInput.Add((i - 1) * 4 + 1, dictionary.Text("dev_sId_119", i.ToString()));
                }
            }
            sgInput.CurrentValueId = index;
				
            OnParameterStatusChanged();
            initFlag = false;
            return true;
        }
        #endregion

		#region Update  

        public override void OnParameterStatusChanged()
        {
            int mst = blockNo;
            // In assistant mode the method returns early, so both dropdowns keep their current
            // state.
            if (host.AssistantMode())
                return;

            if (devData.GetVariable("EbValueSel", "EB", mst).Modified == 1)
                sgInput.State = State.Modified;
            else
                sgInput.State = State.Normal;
                
            if (devData.GetVariable("EbSensorAddress", "EB", mst).Modified == 1)
                sgAddress.State = State.Modified;
            else
                sgAddress.State = State.Normal;
        }
        #endregion

	    #region write data
        private bool readData()
        {
            //get functions
            MetScanPrMethods functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
			
            
            // The item number is mapped back with an empty category string, unlike the "mst"
            // category used by the overview page.
            int mstno = functions.BlockNoFromItemNo(mstNo, "FB", "", context.DeviceTypeId);
            int index;
            
            bool ok = true;

            
            index = int.Parse(sgAddress.CurrentValue);
            int m;
            // i is the number of consecutive blocks that share the address: 4 below block 13,
            // otherwise 1. For example, mstno 5 writes the address to blocks 5 to 8.
            int i = 4;
            if (mstno >= 13) 
            {  
                i = 1; 
            }

            for (m = 0; m < i; m++)
            {
                devData.GetVariable("EbSensorAddress", "EB", mstno + m).ValueInt = index;
                devData.GetVariable("EbSensorAddress", "EB", mstno + m).SetOfflineChanged();
            }


            
            index = sgInput.CurrentValueId;
            
            // Block 13 and up stores the chosen id as it is in a single block.
            if (mstno >= 13)
            {        
                devData.GetVariable("EbValueSel", "EB", mstno).ValueInt = index ;
                devData.GetVariable("EbValueSel", "EB", mstno).SetOfflineChanged();
                
            }
            else
            {
                // The four blocks get consecutive selections starting at the chosen id. For
                // example, id 5 puts 5, 6, 7 and 8 into blocks mstno to mstno + 3, and each
                // block's sensor serial number is reset to 0.
                for (m = 0; m < 4; m++) 
                {
                    devData.GetVariable("EbValueSel", "EB", mstno + m).ValueInt = index + m;
                    devData.GetVariable("EbValueSel", "EB", mstno + m).SetOfflineChanged();
                    devData.GetVariable("EbSensorSerialnumber", "EB", mstno + m).ValueInt = 0;
                    devData.GetVariable("EbSensorSerialnumber", "EB", mstno + m).SetOfflineChanged();
                }
            }
                      
            OnParameterChanged(false);
            return ok;
        }

	    #endregion
        private void sgAddress_ValueChanged(object sender, System.EventArgs e)
        {
            // Ignored during initialisation. Otherwise the new value is written first and the
            // Modified states are refreshed afterwards, so they reflect the write.
            if (initFlag)
                return;
			
            readData();
            OnParameterStatusChanged();
        }

        private void sgInput_ValueChanged(object sender, System.EventArgs e)
        {
            if (initFlag)
                return;
			
            readData();
            OnParameterStatusChanged();
        }
				#endregion
	}
}
