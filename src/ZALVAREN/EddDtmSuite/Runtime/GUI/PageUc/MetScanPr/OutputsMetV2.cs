/*
 * Shows the device's relay and current outputs in a grid and lets the user assign each one to mst
 * 1–3 or to the free entry "-". AddInitialisation builds the combo choices from the mst numbers
 * that CreateMstLabel accepts, fills one OutputInfo row per output block that has a SourceBlock
 * variable, and binds the rows to the grid. A combo edit is committed at once, so the row's Mst
 * setter calls OnOutputChanged. That method writes the device variables or rebuilds a default
 * block, then refreshes the changed marker. columnMstDataEnum turns the chosen label back into its
 * mst number, with 0 for "-".
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
    public class OutputsMetV2 : specialPagePict
	{
        private Label labelHdrA;
        private ImageList imageList1;
        private PictureBox pictureChanged;
        private DataGridView outputTable;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Rows bound to the grid: relay rows first, then current rows, in item order.
        /// </summary>
        List<OutputInfo> bindingObjects;
        /// <summary>
        /// Maps each combo label to its mst number; "-" maps to 0, which OnOutputChanged treats as
        /// releasing the output.
        /// </summary>
        Dictionary<string, int> columnMstDataEnum;
        string freeOutputLabel;

        public OutputsMetV2()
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
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputsMetV2));
			this.labelHdrA = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.pictureChanged = new System.Windows.Forms.PictureBox();
			this.outputTable = new System.Windows.Forms.DataGridView();
			this.panelParameter.SuspendLayout();
			this.pnlHd.SuspendLayout();
			this.panelPict.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureChanged)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.outputTable)).BeginInit();
			this.SuspendLayout();
			// 
			// panelParameter
			// 
			this.panelParameter.Controls.Add(this.outputTable);
			this.panelParameter.Controls.Add(this.pictureChanged);
			this.panelParameter.Controls.Add(this.labelHdrA);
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
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "");
			this.imageList1.Images.SetKeyName(1, "");
			// 
			// pictureChanged
			// 
			this.pictureChanged.Image = ((System.Drawing.Image)(resources.GetObject("pictureChanged.Image")));
			this.pictureChanged.Location = new System.Drawing.Point(11, 38);
			this.pictureChanged.Name = "pictureChanged";
			this.pictureChanged.Size = new System.Drawing.Size(20, 20);
			this.pictureChanged.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureChanged.TabIndex = 12;
			this.pictureChanged.TabStop = false;
			this.pictureChanged.Visible = false;
			// 
			// outputTable
			// 
			this.outputTable.AllowUserToAddRows = false;
			this.outputTable.AllowUserToDeleteRows = false;
			this.outputTable.AllowUserToOrderColumns = true;
			this.outputTable.AllowUserToResizeRows = false;
			this.outputTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.outputTable.BackgroundColor = System.Drawing.SystemColors.Control;
			this.outputTable.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.outputTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.outputTable.Location = new System.Drawing.Point(37, 38);
			this.outputTable.MultiSelect = false;
			this.outputTable.Name = "outputTable";
			this.outputTable.RowHeadersVisible = false;
			this.outputTable.Size = new System.Drawing.Size(392, 114);
			this.outputTable.TabIndex = 13;
			this.outputTable.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.outputTable_CellValueChanged);
			this.outputTable.CurrentCellDirtyStateChanged += new System.EventHandler(this.outputTable_CurrentCellDirtyStateChanged);
			// 
			// OutputsMetV2
			// 
			this.Name = "OutputsMetV2";
			this.panelParameter.ResumeLayout(false);
			this.panelParameter.PerformLayout();
			this.pnlHd.ResumeLayout(false);
			this.pnlHd.PerformLayout();
			this.panelPict.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureHeader)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureChanged)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.outputTable)).EndInit();
			this.ResumeLayout(false);
		}

        protected override bool AddInitialisation()
        {
            minimalSize = new System.Drawing.Size(512, 384);
            SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));

            initPicture(pg);
            showPicture();

            //Page help
            setHelpId(Controls);

            labelHdrA.Text = dictionary.Text("DoeJ_sId_210302_142659"); // Frei verfügbare Ausgänge
            // Must be set before the loop and before fillListAType, which both use it as a label
            // and as a key.
            freeOutputLabel = "-";

            List<string> dataSource = new List<string>();
            columnMstDataEnum = new Dictionary<string, int>();

            // Only active mst numbers that have an FbTag variable become choices, so an output
            // whose stored mst is inactive is shown as "-".
            for (int i = 1; i <= 3; i++)
            {
                if(CreateMstLabel(i, out string mstLabel))
                {
                    columnMstDataEnum.Add(mstLabel, i);
                    dataSource.Add(mstLabel);
                }

            }

            // "-" is added last, so it is the last entry in the combo.
            columnMstDataEnum.Add(freeOutputLabel, 0);
            dataSource.Add(freeOutputLabel);
            bindingObjects = new List<OutputInfo>();


            DataGridViewTextBoxColumn colOutputType = new DataGridViewTextBoxColumn();
            colOutputType.HeaderText = dictionary.Text("sam_sId_1"); // Ausgangstyp
            colOutputType.DataPropertyName = "OutputType";
            colOutputType.ReadOnly = true;
            colOutputType.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colOutputType.DefaultCellStyle.Padding = new Padding(10, 2, 2, 2);

            DataGridViewTextBoxColumn colOutputNo = new DataGridViewTextBoxColumn();
            colOutputNo.HeaderText = dictionary.Text("15"); // Nr.
            colOutputNo.DataPropertyName = "OutputNo";
            colOutputNo.ReadOnly = true;
            colOutputNo.Width = 30;
            colOutputNo.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // The cell value is bound to OutputInfo.Mst, so it must equal one of the dataSource
            // strings; fillListAType builds its labels with the same CreateMstLabel for this
            // reason.
            DataGridViewComboBoxColumn colMst = new DataGridViewComboBoxColumn();
            colMst.DataSource = dataSource;
            colMst.HeaderText = dictionary.Text("6123"); // Messstelle
            colMst.DataPropertyName = "Mst";
            colMst.FlatStyle = FlatStyle.Popup;
            colMst.MinimumWidth = 100;
            colMst.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colMst.DefaultCellStyle.Padding = new Padding(10, 1, 1, 2);

            outputTable.Columns.Add(colOutputType);
            outputTable.Columns.Add(colOutputNo);
            outputTable.Columns.Add(colMst);

            outputTable.EditMode = DataGridViewEditMode.EditOnEnter;
            outputTable.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            pictureChanged.Visible = false;

            // Relay rows are added before current rows, and this sets the row order in the grid.
            fillListAType(devData.GetVariable("MaxRelaisCount").ValueInt, dictionary.Text("6075"), "relais", "Ab"); // Standard relay
            fillListAType(devData.GetVariable("MaxStromCount").ValueInt, dictionary.Text("3502"), "current", "Ab"); // Current output

            // The data source is bound only after filling, because a plain List does not tell the
            // grid about later additions.
            outputTable.DataSource = bindingObjects;

            OnParameterStatusChanged();

            // Clears the row selection the grid makes when it binds, so no row starts out
            // highlighted.
            if (outputTable.SelectedRows.Count > 0)
                outputTable.SelectedRows[0].Selected = false;

			return true;
        }

        private void outputTable_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Commits each combo pick at once, so CellValueChanged and the Mst setter run before
            // the cell is left.
            if (outputTable.IsCurrentCellDirty)
            {
                outputTable.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void outputTable_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Reads cell index 2 (the mst column) whatever column changed; column reordering by
            // the user changes only the display order, not this index.
            var cellValue = (DataGridViewComboBoxCell)outputTable.Rows[e.RowIndex].Cells[2];
            if (cellValue.Value != null)
            {
                
                System.Diagnostics.Debug.WriteLine("dataGridView1_CellValueChanged " + cellValue.Value.ToString());

                outputTable.Invalidate();
            }
        }


        /// <summary>
        /// Page action search entry
        /// </summary>
        public override void OnParameterStatusChanged()
        {
            DtmLibrary.MetV2Functions func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetV2Functions;

            bool parametrized = false;
            bool adjusted = false;

            // Only the parametrized result drives the changed marker.
            func.GetChangedStatusForPage(ref parametrized, ref adjusted, pg, devData, context, paramList, blockNo);

            pictureChanged.Visible = parametrized;
        }

        /// <summary>
        /// Fill the lists of anschluss blocks
        /// </summary>
        /// <param name="maxItems">Anschluss count</param>
        /// <param name="typeText">Output name</param>
        /// <param name="typeKey">Output type</param>
        /// <param name="blockType">Block Suffix</param>
        private void fillListAType(int maxItems, string typeText, string typeKey, string blockType)
        {
            DtmLibrary.MetV2Functions func = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as DtmLibrary.MetV2Functions;

            // Item numbers run from 1 to maxItems; a count of zero or less adds no rows.
            for (int i = 1; i <= maxItems; i++)
            {
                int blockNo = func.BlockNoFromItemNo(i, blockType.ToUpper(), typeKey, context.DeviceTypeId);
                InstanceVariable varAnschl = devData.GetVariable(blockType + "SourceBlock", blockType.ToUpper(), blockNo);

                // Outputs whose block has no SourceBlock variable get no row.
                if (varAnschl == null)
                    continue;

                int mst = varAnschl.ValueInt;
                OutputInfo info = new OutputInfo(blockNo, i, blockType, typeText, OnOutputChanged);
                // A stored value of 1–3 with an active mst shows that label and records FbNo. Any
                // other value, such as 0, shows "-" and leaves FbNo at 0.
                if (CreateMstLabel(mst, out string mstLabel))
                {
                    info.FbNo = varAnschl.ValueInt;
                    // SetMstLabel bypasses the Mst setter, so loading rows does not call
                    // OnOutputChanged.
                    info.SetMstLabel(mstLabel);
                }
                else
                {
                    info.SetMstLabel(freeOutputLabel);
                }

                bindingObjects.Add(info);
            }
        }

        private void OnOutputChanged(OutputInfo oi)
        {
            // The combo offers only keys of this dictionary, so the lookup finds the label the
            // grid wrote.
            int selectedFbNo = columnMstDataEnum[oi.Mst];

            // The user selected mst = "-"
            if (selectedFbNo == 0)
            {
                // Uses AbNo, the block number from BlockNoFromItemNo, not the item number shown in
                // the grid.
                InstanceVariable outputSource = devData.GetVariable(oi.BlockType + "SourceBlock", oi.BlockType.ToUpper(), oi.AbNo);
                if (outputSource != null)
                {
                    outputSource.ValueInt = 0;
                    outputSource.SetOfflineChanged();
                    oi.FbNo = 0;
                }

                DtmLibrary.BlockBuilder bb = new DtmLibrary.BlockBuilder(devData, paramList);


                // Block numbers 2–4 are rebuilt as standard current blocks and 8–13 as standard
                // relay blocks; any other number only gets its source cleared.
                switch (oi.AbNo)
                {
                    // Current
                    case 2:
                    case 3:
                    case 4:
                        {
                            // Example: with MaxStromCount 2, 2 + 1 = 3, so blocks 2 and 3 are
                            // rebuilt but block 4 is not.
                            if (devData.GetVariable("MaxStromCount").ValueInt + 1 >= oi.AbNo)
                                bb.CreateBlock(oi.AbNo, new BlockDefAbStromStd("0"));

                            break;
                        }

                    // Relay
                    case 8:
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                    case 13:
                        {
                            // Example: with MaxRelaisCount 3, 3 + 7 = 10, so blocks 8 to 10 are
                            // rebuilt.
                            if (devData.GetVariable("MaxRelaisCount").ValueInt + 7 >= oi.AbNo)
                                bb.CreateBlock(oi.AbNo, new BlockDefAbStandardRelais("0"));

                            break;
                        }
                }

            }
            // The user selects an mst
            else
            {

                // Writes the mst number into SourceBlock and 2 into SourceType; each missing
                // variable is skipped, but oi.FbNo is updated anyway.
                InstanceVariable varStromAnschBl = devData.GetVariable(oi.BlockType + "SourceBlock", oi.BlockType.ToUpper(), oi.AbNo);
                if (varStromAnschBl != null)
                {
                    varStromAnschBl.ValueInt = selectedFbNo;
                    varStromAnschBl.SetOfflineChanged();
                }

                varStromAnschBl = devData.GetVariable(oi.BlockType + "SourceType", oi.BlockType.ToUpper(), oi.AbNo);
                if (varStromAnschBl != null)
                {
                    varStromAnschBl.ValueInt = 2;
                    varStromAnschBl.SetOfflineChanged();
                }

                oi.FbNo = selectedFbNo;
            }

            // Refreshes the changed marker first, then reports the change to the base page.
            OnParameterStatusChanged();
            OnParameterChanged(true);
        }

        private bool CreateMstLabel(int mstNo, out string label)
        {
            // Stays null on every false return.
            label = null;

            // Only mst numbers 1 to 3 give a label.
            if (mstNo < 1 || mstNo > 3)
                return false;

            MetV2Functions func = new MetV2Functions();
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, mstNo);
            if (func.IsMstActive(arg))
            {
                InstanceVariable varTag = devData.GetVariable("FbTag", "FB", mstNo);
                if (varTag != null)
                {
                    // The label is dictionary text "7142" with the number, then the block tag in
                    // brackets, so each label includes its mst number.
                    label = dictionary.Text("7142", mstNo.ToString()) + " (" + varTag.ValueStr + ")";
                    return true;
                }
            }

            return false;
        }

        private class OutputInfo
        {
            string _mst;
            Action<OutputInfo> _OnOutputChanged;

            public OutputInfo(int abNo, int itemNo, string blockType, string outputType, Action<OutputInfo> onOutputChanged)
            {
                _OnOutputChanged = onOutputChanged;


                AbNo = abNo;
                ItemNo = itemNo;
                BlockType = blockType;
                OutputType = outputType;
            }

            public string OutputType { get; private set; }
            public string OutputNo { get => ItemNo.ToString(); }
            /// <summary>
            /// The grid writes through this setter; the callback fires only when the label really
            /// changes, so picking the same entry again does nothing.
            /// </summary>
            public string Mst
            {
                get => _mst;
                set
                {
                    if (_mst != value)
                    {
                        _mst = value;
                        _OnOutputChanged?.Invoke(this);
                        
                    }
                }
            }

            [Browsable(false)]
            public int FbNo { get; set; }

            [Browsable(false)]
            public int ItemNo { get; private set; }

            [Browsable(false)]
            public int AbNo { get; private set; }

            [Browsable(false)]
            public string BlockType { get; private set; }

            /// <summary>
            /// Sets the label without the callback, for the initial load in fillListAType.
            /// </summary>
            internal void SetMstLabel(string label)
            {
                _mst = label;
            }
        }
    }
}
