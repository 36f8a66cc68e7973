/*
 * A wizard page that sets, for each active measuring point, whether it is assigned, which measured
 * value it watches and the threshold that triggers sending. It also sets a minimum sending
 * interval. initPage reads the block number and the file-type flags, then initStepContent loads
 * device variables into a DataTable bound to c1FlexGrid1, with one row per active point and a
 * per-row combo list of the selectable values. The edit handlers keep the unit column in step with
 * the chosen value and check thresholds. ValidatePage validates again, then walks the points in
 * the same order so that grid row n maps to the n-th active point, and writes the values back.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

using DtmMethods = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.MetScanPrMethods;

using ErrorType = ZALVAREN.EddDtmSuite.sgControls.ErrorType;
using MeasValueStatusSymbol = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol;
using State = ZALVAREN.EddDtmSuite.sgControls.State;
using EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize;
using Indent = ZALVAREN.EddDtmSuite.sgControls.Indent;
using Plicsmobile2Functions = ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.Plicsmobile2Functions;
using System.Data;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	
	/// <summary>
	/// Grid row 0 is the header, so grid row n holds the n-th active measuring point in ascending
	/// point-number order.
	/// </summary>
	public class MailMeasValDiffPM2 : AssistentPageBase
	{
        /// <summary>
        /// Backs c1FlexGrid1 and is built in initStepContent; it holds rows only for active points.
        /// </summary>
        DataTable m_dtDataTable = null;

        /// <summary>
        /// Indices within m_dtDataTable. The grid has one fixed column in front, so every grid
        /// access adds 1; for example, Activ at index 0 is grid column 1.
        /// </summary>
        int m_iColActiv = 0;
        int m_iColMst = 0;
        int m_iColMeasVal = 0;
        int m_iColMeasDiff = 0;
        int m_iColMeasUnit  = 0;
        int m_iColMstNo = 0;

        /// <summary>
        /// Localized captions for value selections 0 to 7. GetValueSel maps a caption back to its
        /// number by comparing it against these in order, so if two captions are equal the lower
        /// number wins.
        /// </summary>
        string m_strColValueSel_0 = "";        
        string m_strColValueSel_1 = "";
        string m_strColValueSel_2 = "";        
        string m_strColValueSel_3 = "";        
        string m_strColValueSel_4 = "";        
        string m_strColValueSel_5 = "";        
        string m_strColValueSel_6 = "";        
        string m_strColValueSel_7 = "";        

        /// <summary>
        /// Parsed from step.BlockNo in initPage and used as the index for every MB variable on this
        /// page.
        /// </summary>
        int mbNo = 0;
        /// <summary>
        /// Filled by MailFileType from the MbFileType variable in initPage.
        /// </summary>
        bool isEmail = false;
        bool isSMS = false;
        bool isWebVV = false;

		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.PictureBox pictureHd;
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNote1;  
        private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgDropdownListMinIntervall;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid1;
        /// <summary>
        /// Set by CallbackMessage when a dynamic-values job result arrives.
        /// </summary>
        private XmlElement dynInfo = null;
        /// <summary>
        /// Obtained with an as cast, so it is null if the context namespace yields functions of
        /// another type.
        /// </summary>
        private Plicsmobile2Functions func;
        private Label lblPicInfo;
        /// <summary>
        /// Set while c1FlexGrid1_Resize runs so the handler does nothing if it is entered again.
        /// </summary>
        private bool flexGrid1Resize = false;


        public MailMeasValDiffPM2()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the designer container only on explicit disposal, then lets the base class
		/// release the rest.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer layout: it places the picture and info label in panelPicture and the grid,
		/// dropdown and note in panelEdit, and wires the grid's Resize, AfterEdit and ValidateEdit
		/// handlers and the page's Resize handler.
		/// </summary>
		private void InitializeComponent()
		{
            this.pictureHd = new System.Windows.Forms.PictureBox();
            this.sgNote1 = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgDropdownListMinIntervall = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.c1FlexGrid1 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.lblPicInfo = new System.Windows.Forms.Label();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).BeginInit();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.lblPicInfo);
            this.panelPicture.Controls.Add(this.pictureHd);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Controls.SetChildIndex(this.pictureHd, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.c1FlexGrid1);
            this.panelEdit.Controls.Add(this.sgDropdownListMinIntervall);
            this.panelEdit.Controls.Add(this.sgNote1);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 280);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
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
            // 
            // pictureHd
            // 
            this.pictureHd.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureHd.Location = new System.Drawing.Point(0, 0);
            this.pictureHd.Name = "pictureHd";
            this.pictureHd.Size = new System.Drawing.Size(592, 200);
            this.pictureHd.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureHd.TabIndex = 2;
            this.pictureHd.TabStop = false;
            // 
            // sgNote1
            // 
            this.sgNote1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgNote1.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.NoError;
            this.sgNote1.HelpLink = null;
            this.sgNote1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Standard;
            this.sgNote1.Label = null;
            this.sgNote1.Location = new System.Drawing.Point(0, 1504);
            this.sgNote1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNote1.MeasValueStatusSymbolInfo = "";
            this.sgNote1.Name = "sgNote1";
            this.sgNote1.Size = new System.Drawing.Size(504, 40);
            this.sgNote1.State = ZALVAREN.EddDtmSuite.sgControls.State.ReadWrite;
            this.sgNote1.TabIndex = 4;
            this.sgNote1.ToolTip = null;
            this.sgNote1.ToolTipStatus = null;
            // 
            // sgDropdownListMinIntervall
            // 
            this.sgDropdownListMinIntervall.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.sgDropdownListMinIntervall.CurrentValue = null;
            this.sgDropdownListMinIntervall.CurrentValueId = -1;
            this.sgDropdownListMinIntervall.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Small;
            this.sgDropdownListMinIntervall.HelpLink = null;
            this.sgDropdownListMinIntervall.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Tab;
            this.sgDropdownListMinIntervall.Label = null;
            this.sgDropdownListMinIntervall.Location = new System.Drawing.Point(0, 152);
            this.sgDropdownListMinIntervall.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListMinIntervall.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListMinIntervall.Name = "sgDropdownListMinIntervall";
            this.sgDropdownListMinIntervall.Size = new System.Drawing.Size(336, 24);
            this.sgDropdownListMinIntervall.Sorted = false;
            this.sgDropdownListMinIntervall.State = ZALVAREN.EddDtmSuite.sgControls.State.ReadWrite;
            this.sgDropdownListMinIntervall.TabIndex = 5;
            this.sgDropdownListMinIntervall.ToolTip = null;
            this.sgDropdownListMinIntervall.ToolTipStatus = null;
            // 
            // c1FlexGrid1
            // 
            this.c1FlexGrid1.AllowDelete = true;
            this.c1FlexGrid1.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.c1FlexGrid1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.c1FlexGrid1.AutoResize = false;
            this.c1FlexGrid1.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;
            this.c1FlexGrid1.ColumnInfo = "1,1,0,0,0,85,Columns:0{Width:20;AllowSorting:False;AllowDragging:False;AllowResizi" +
                "ng:False;AllowEditing:False;Style:\"TextAlign:GeneralCenter;ImageAlign:CenterCen" +
                "ter;\";}\t";
            this.c1FlexGrid1.ExtendLastCol = true;
            this.c1FlexGrid1.KeyActionEnter = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.c1FlexGrid1.KeyActionTab = C1.Win.C1FlexGrid.KeyActionEnum.MoveAcross;
            this.c1FlexGrid1.Location = new System.Drawing.Point(0, 24);
            this.c1FlexGrid1.Name = "c1FlexGrid1";
            this.c1FlexGrid1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.c1FlexGrid1.Rows.Count = 1;
            this.c1FlexGrid1.Rows.DefaultSize = 17;
            this.c1FlexGrid1.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.ListBox;
            this.c1FlexGrid1.ShowCellLabels = true;
            this.c1FlexGrid1.Size = new System.Drawing.Size(466, 112);
            this.c1FlexGrid1.TabIndex = 18;
            this.c1FlexGrid1.Resize += new System.EventHandler(this.c1FlexGrid1_Resize);
            this.c1FlexGrid1.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FlexGrid1_AfterEdit);
            this.c1FlexGrid1.ValidateEdit += new C1.Win.C1FlexGrid.ValidateEditEventHandler(this.c1FlexGrid1_ValidateEdit);
            // 
            // lblPicInfo
            // 
            this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
            this.lblPicInfo.Name = "lblPicInfo";
            this.lblPicInfo.Size = new System.Drawing.Size(592, 32);
            this.lblPicInfo.TabIndex = 4;
            this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // MailMeasValDiff
            // 
            this.Name = "MailMeasValDiff";
            this.Size = new System.Drawing.Size(592, 512);
            this.Resize += new System.EventHandler(this.MailMeasValDiff_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).EndInit();

        }

        #region implementation of base class members

        /// <summary>
        /// Returns false without writing anything when inputValidation rejects a threshold;
        /// otherwise it writes the interval, the assignment bitmask and the per-point CB variables,
        /// then returns true.
        /// </summary>
        public override bool ValidatePage()
		{
            bool bRet = inputValidation();

            if (bRet)
            {
                // The dropdown ids are seconds (i * 60), so selecting "5 min" stores 300.
                arg.Variables.GetVariable("MbMinTimeIntervall", "MB", mbNo).ValueInt = sgDropdownListMinIntervall.CurrentValueId;
                arg.Variables.GetVariable("MbMinTimeIntervall", "MB", mbNo).SetOfflineChanged();

                // $CB_ASSIGN
                ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray baCbAssign = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray(arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo).ValueStr);

                // Ziel Array $CB_ASSIGN initialisieren
                int iCbAssignIdx = 0;
                // Counts active points only, so it equals the grid row of the current point.
                int iRowCount = 0;

                // For device type id 160662 the count is fixed at 3; for every other type it comes
                // from MaxMstCount.
                int iNumOfItems = 0;
                // MAX_MST_COUNT holen
                if (arg.Context.DeviceTypeId == "160662")
                {
                    iNumOfItems = 3;
                }
                else
                {
                    iNumOfItems = arg.Variables.GetVariable("MaxMstCount").ValueInt;
                }

                // 1. Alle aktiven MSTs durchlaufen
                for (int i = 1; i <= iNumOfItems; i++)
                {
                    // Runs 1..iNumOfItems in step with i, so the CB index is the point number and
                    // the bit index is one less; for example, point 3 uses CB index 3 and bit 2.
                    iCbAssignIdx++;

                    // Uses the same activity test as initStepContent, so the rows read here line
                    // up with the rows created there.
                    if (func.IsMstActive(new DtmLibrary.DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i)))
                    {
                        // 1.1.1 Messwert zugeordnet? (alle MST's werden geprüft)
                        iRowCount++;
                        // The Activ column is typed bool, so the cell unboxes directly to the bit
                        // value.
                        baCbAssign.SetBit(iCbAssignIdx - 1, (bool)c1FlexGrid1[iRowCount, m_iColActiv + 1]);

                        // CbType is written only for checked rows; for an unchecked row it keeps
                        // its previous value.
                        if ((bool)this.c1FlexGrid1[iRowCount, m_iColActiv + 1])
                        {
                            // Typ merken auf = Messwert
                            arg.Variables.GetVariable("CbType", "CB", iCbAssignIdx).ValueInt = 1;
                            arg.Variables.GetVariable("CbType", "CB", iCbAssignIdx).SetOfflineChanged();
                        }

                        // 1.1.3 Wert ab dem ein SMS/Mail gesendet wird
                        // $Cbx.THRESHOLD
                        arg.Variables.GetVariable("CbThreshold", "CB", iCbAssignIdx).ValueDbl = DtmLibrary.DtmMethodsBase.DoubleParse(this.c1FlexGrid1[iRowCount, m_iColMeasDiff + 1].ToString());
                        // DoubleParse turns the grid's float cell text back into the CB threshold.
                        arg.Variables.GetVariable("CbThreshold", "CB", iCbAssignIdx).SetOfflineChanged();


                        // 1.1.4 E-Bloque, Werte & Werte-Typ
                        if (arg.Context.DeviceTypeId == "160662" || func.IsPlicsMobile(arg))
                        {
                            // $Cbx.SOURCE_BLOCK & $Cbx.VALUE_SEL
                            int iMstNo = DtmLibrary.DtmMethodsBase.IntParse(this.c1FlexGrid1[iRowCount, m_iColMstNo + 1].ToString());
                            // The hidden MstNo column supplies the point number, and the caption
                            // in MeasVal is turned back into its selection number.
                            int iValSel = GetValueSel(this.c1FlexGrid1[iRowCount, m_iColMeasVal + 1].ToString());

                            // $Cbx.SOURCE_BLOCK 
                            arg.Variables.GetVariable("CbSourceBlock", "CB", iCbAssignIdx).ValueInt = func.CBSourceBlockC62andPLICSMOBILE(iMstNo, iValSel);                            
                        }
                        else
                        {
                            // $Cbx.SOURCE_BLOCK 
                            arg.Variables.GetVariable("CbSourceBlock", "CB", iCbAssignIdx).ValueInt = DtmLibrary.DtmMethodsBase.IntParse(this.c1FlexGrid1[iRowCount, m_iColMstNo + 1].ToString());
                        }

                        // For the other device types the source block is simply the point number
                        // from the hidden column.
                        arg.Variables.GetVariable("CbSourceBlock", "CB", iCbAssignIdx).SetOfflineChanged();
                        
                        // Der Wert-Typ wird gefiltert aus dem Anzeigewert des Messwertes die Werte Klammer werden vom Anezeigewert abgezogen
                        string strMeasValType = this.c1FlexGrid1[iRowCount, m_iColMeasVal + 1].ToString();
                        int iValueSel = GetValueSel(strMeasValType);
                        // For these devices the selection is already encoded in the source block,
                        // so CbValueSel is forced to 0.
                        if (arg.Context.DeviceTypeId == "160662" || func.IsPlicsMobile(arg))
                            iValueSel = 0;
                        // $Cbx.VALUE_SEL 
                        arg.Variables.GetVariable("CbValueSel", "CB", iCbAssignIdx).ValueInt = iValueSel;
                        arg.Variables.GetVariable("CbValueSel", "CB", iCbAssignIdx).SetOfflineChanged();
                        // Recomputed so that the unit lookup below uses the grid's real selection
                        // rather than the forced 0.
                        iValueSel = GetValueSel(strMeasValType);

                        // $CB.VALUE_UNIT
                        DtmLibrary.UnitList ulst = new DtmLibrary.UnitList(2);
                        // The unit is derived from the measuring point and the selection shown
                        // in the grid.
                        arg.Variables.GetVariable("CbValueUnit", "CB", iCbAssignIdx).ValueInt = func.CbValueSelUnit(arg, i, iValueSel);                        

                    }
                    else
                    {
                        // SAcrhbit nicht zuordnen
                        baCbAssign.SetBit(iCbAssignIdx - 1, false);
                    }
                }

                // $CB_ASSIGN setzen
                arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo).ValueStr = baCbAssign.StringValue;
                // Writes the rebuilt bitmask string back only after every point has been
                // processed.
                arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo).SetOfflineChanged();

                return true;
            }

            return false;
        }

        #endregion implementation of base class members

        #region Helper functions and Event Handlers for AssistentPageBase

        /// <summary>
        /// Requires step and arg to be set. mbNo and func must be assigned before initStepContent
        /// runs because it uses both.
        /// </summary>
        protected override bool initPage()
        {
            // initStepContent raises the height to 620 when the grid shows more than three points.
            minimumSize = new System.Drawing.Size(600, 512);

            lblPicInfo.Text = arg.Dictionary.Text("editor1_sId_748");

            // Functions
            func = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as Plicsmobile2Functions;


            
            // int.Parse throws if BlockNo is not an integer string.
            mbNo = int.Parse(step.BlockNo);

            // Fills the three flags by reference from the stored file type.
            DtmMethods.MailFileType(arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt, ref isEmail, ref isSMS, ref isWebVV);   

            initStepContent();

            return true;
        }

        /// <summary>
        /// Fills the labels, picture and interval dropdown, builds and binds the table, then adds
        /// one row per active point with its own combo list, selection and unit.
        /// </summary>
        private void initStepContent()
        {
            sgNote1.Label = arg.Dictionary.Text("editor1_sId_749");
            sgDropdownListMinIntervall.Label = arg.Dictionary.Text("editor1_sId_746");

            // Pitures
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
            {
                // The header picture is chosen by device type id, with PgMET6xx as the fallback
                // for any type not listed.
                this.pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgMET391_Datenversand.png");
            }
            else if (arg.Context.DeviceTypeId == "160761" || arg.Context.DeviceTypeId == "160762")
            {
                this.pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgPMobile_Datenversand.png");
            }
            else if (DtmLibrary.DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId))
            {
                this.pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgPMobile2_Datenversand.png");
            }
            else
            {
                this.pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgMET6xx_Datenversand.png");
            }
            
            // Dropdown für Email-Versnad Wartezeit 2..14 Minuten
            for (int i = 2; i < 15; i++)
            {
                // i runs from 2 to 14, giving 13 entries with ids 120 to 840 seconds.
                sgDropdownListMinIntervall.Add(i * 60, i.ToString() + " min");
            }
            // Preselects the stored interval by id.
            sgDropdownListMinIntervall.CurrentValueId = arg.Variables.GetVariable("MbMinTimeIntervall", "MB", mbNo).ValueInt;

            // DataTable mit allen benötigten Spalten anlegen
            m_dtDataTable = new DataTable("MeasValueDiff");
			// The order of these Add calls fixes the indices read back below: Activ 0, Mst 1,
			// MeasVal 2, MeasDiff 3, MeasUnit 4, MstNo 5.
			m_dtDataTable.Columns.Add("Activ", typeof(bool));
            m_dtDataTable.Columns.Add("Mst", typeof(string));
            m_dtDataTable.Columns.Add("MeasVal", typeof(string));
            m_dtDataTable.Columns.Add("MeasDiff", typeof(float));
            m_dtDataTable.Columns.Add("MeasUnit", typeof(string));
            m_dtDataTable.Columns.Add("MstNo", typeof(int));

            m_iColActiv = m_dtDataTable.Columns.IndexOf("Activ");
            m_iColMst = m_dtDataTable.Columns.IndexOf("Mst");
            m_iColMeasVal = m_dtDataTable.Columns.IndexOf("MeasVal");
            m_iColMeasDiff = m_dtDataTable.Columns.IndexOf("MeasDiff");
            m_iColMeasUnit = m_dtDataTable.Columns.IndexOf("MeasUnit");
            m_iColMstNo = m_dtDataTable.Columns.IndexOf("MstNo");

            // These captions are what the combo lists show and what GetValueSel compares against.
            m_strColValueSel_0 = arg.Dictionary.Text("3804");
            m_strColValueSel_1 = arg.Dictionary.Text("9");
            m_strColValueSel_2 = arg.Dictionary.Text("11");
            m_strColValueSel_3 = arg.Dictionary.Text("10");
            m_strColValueSel_4 = arg.Dictionary.Text("6113");
            m_strColValueSel_5 = arg.Dictionary.Text("6114");
            m_strColValueSel_6 = arg.Dictionary.Text("6115");
            m_strColValueSel_7 = arg.Dictionary.Text("6112");


            // Spalten Caption abhängig von der Sprache
            m_dtDataTable.Columns["Activ"].Caption = arg.Dictionary.Text("6312");
            m_dtDataTable.Columns["Mst"].Caption = arg.Dictionary.Text("6123");

			m_dtDataTable.Columns["MeasVal"].Caption = arg.Dictionary.Text("38");
            m_dtDataTable.Columns["MeasDiff"].Caption = arg.Dictionary.Text("e10");
            m_dtDataTable.Columns["MeasUnit"].Caption = arg.Dictionary.Text("2604");
            m_dtDataTable.Columns["MstNo"].Caption = "";

            // Binding creates grid columns 1 to 6 after the fixed column 0.
            c1FlexGrid1.DataSource = m_dtDataTable;

            // With six table columns the loop formats grid columns 1 to 5. The first gets 40
            // pixels, and the others share the client width minus the fixed column divided by 4;
            // for example, 420 minus 20 gives 100 each.
            int niCols = m_dtDataTable.Columns.Count;
            for (int i = 0; i < niCols - 1; i++)
            {
                C1.Win.C1FlexGrid.Column col = c1FlexGrid1.Cols[i + 1];
                col.AllowEditing = true;
                col.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.LeftCenter;
                if (i == 0)
                {
                    col.Width = 40;
                }
                else if (i == 6)
                {
                    col.Width = 0;
                }
                else
                {
                    col.Width = (c1FlexGrid1.ClientSize.Width - c1FlexGrid1.Cols[0].Width) / (niCols - 2);
                }

                col.AllowResizing = false;                
                col.AllowSorting = false;
            }
            // Mst and MeasUnit are filled by code only. MstNo is hidden but is still read to
            // recover the point number.
            c1FlexGrid1.Cols[m_iColMst + 1].AllowEditing = false;
            c1FlexGrid1.Cols[m_iColMeasUnit + 1].AllowEditing = false;
            c1FlexGrid1.Cols[m_iColMstNo + 1].Visible = false;


            c1FlexGrid1.DataSource = m_dtDataTable;
            
            // Left-aligns the header row's captions.
            C1.Win.C1FlexGrid.Row rg = c1FlexGrid1.Rows[0];
            C1.Win.C1FlexGrid.CellStyle style = rg.StyleDisplay;
            style.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.LeftCenter;            
            rg.Style = style;   


            // Bit i-1 of this mask says whether point i is assigned.
            ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray baCbAssign = new ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.ByteArray(arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo).ValueStr);

            DtmLibrary.UnitList ulstMeasType;
            ulstMeasType = new DtmLibrary.UnitList(2);

            int iCbAssignIdx = 0; // Alle MST
            int iRowCount = 0; // Aktive MST

            int iNumOfItems = 0;

            // MAX_MST_COUNT holen
            if (arg.Context.DeviceTypeId == "160662")
            {
                iNumOfItems = 3;
            }
            else
            {
                iNumOfItems = arg.Variables.GetVariable("MaxMstCount").ValueInt;

            }

            // Aktive MST sammeln
            for (int i = 1; i <= iNumOfItems; i++)
            {
                iCbAssignIdx++;

                if (func.IsMstActive(new DtmLibrary.DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i)))
                {
                    iRowCount++;

                    DataRow row = m_dtDataTable.NewRow();
                    // Points are numbered from 1, and bits from 0.
                    row["Activ"] = baCbAssign.GetBit(i - 1);
                    // Reads the stored threshold from the CB block of the same point number.
                    row["Mst"] = arg.Dictionary.Text("7142", i.ToString()); // Mst;

                    row["MeasDiff"] = arg.Variables.GetVariable("CbThreshold", "CB", i).ValueDbl;

                    // Stored so that the edit handlers and ValidatePage can recover the point
                    // number from a row.
                    row["MstNo"] = i;

                    m_dtDataTable.Rows.Add(row);

                    // Each row gets its own named style (cs1, cs2, ...) because each point can
                    // offer a different set of values.
                    C1.Win.C1FlexGrid.CellStyle crgStyle = c1FlexGrid1.Styles.Add("cs" + iRowCount.ToString());
                    crgStyle.DataType = typeof(String);

                    string strComboSrc = "";
                    string strComboVal = "";
                    
                    // A value of 255 removes that selection from the list. The captions are
                    // appended in the order 0 to 3 (as one group), 7, 4, 5, 6, and strComboVal
                    // collects the matching digits; for example, with only groups 0 and 5 present
                    // the digits are "01235".
                    if (arg.Variables.GetVariable("EbValueSel_0", "EB", i).ValueInt != 255)
                    {
                        strComboSrc = "|" + m_strColValueSel_0 + "|" + m_strColValueSel_1 + "|" + m_strColValueSel_2 + "|" + m_strColValueSel_3;
                        strComboVal = "0123";
                    }
                    if (arg.Variables.GetVariable("EbValueSel_7", "EB", i).ValueInt != 255)
                    {
                        strComboSrc += "|" + m_strColValueSel_7;
                        strComboVal += "7";
                    }

                    if (arg.Variables.GetVariable("EbValueSel_4", "EB", i).ValueInt != 255)
                    {
                        strComboSrc += "|" + m_strColValueSel_4;                        
                        strComboVal += "4";
                    }

                    if (arg.Variables.GetVariable("EbValueSel_5", "EB", i).ValueInt != 255)
                    {
                        strComboSrc += "|" + m_strColValueSel_5;
                        strComboVal += "5";
                    }

                    if (arg.Variables.GetVariable("EbValueSel_6", "EB", i).ValueInt != 255)
                    {
                        strComboSrc += "|" + m_strColValueSel_6;
                        strComboVal += "6";
                    }

                    crgStyle.ComboList = strComboSrc;
                    crgStyle.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.LeftCenter;
                    // After the Add, Rows.Count equals iRowCount, so both lines style the same
                    // MeasVal cell.
                    c1FlexGrid1.SetCellStyle(iRowCount, m_iColMeasVal + 1, crgStyle);

                    C1.Win.C1FlexGrid.CellRange rgCol = c1FlexGrid1.GetCellRange(m_dtDataTable.Rows.Count, m_iColMeasVal + 1);
                    rgCol.Style = c1FlexGrid1.Styles["cs" + iRowCount.ToString()];

                    int iValueSel = 0;
                    iValueSel = arg.Variables.GetVariable("CbValueSel", "CB", i).ValueInt;
                    // If the stored selection is not offered, the first offered digit is used; for
                    // example, stored 2 with digits "7" becomes 7. If nothing is offered,
                    // strComboVal is empty and Substring throws ArgumentOutOfRangeException.
                    if (strComboVal.IndexOf(iValueSel.ToString()) == -1)
                        iValueSel = int.Parse(strComboVal.Substring(0, 1));
                    // Writes the caption of the chosen selection into the MeasVal cell, addressed
                    // by column name.
                    switch(iValueSel)
                    {
                        case 0:
                            {
                                c1FlexGrid1[iRowCount, "MeasVal"] = m_strColValueSel_0;
                            }
                            break;
                        case 1:
                            {
                                c1FlexGrid1[iRowCount, "MeasVal"] = m_strColValueSel_1;
                            }
                            break;
                        case 2:
                            {
                                c1FlexGrid1[iRowCount, "MeasVal"] = m_strColValueSel_2;
                            }
                            break;
                        case 3:
                            {
                                c1FlexGrid1[iRowCount, "MeasVal"] = m_strColValueSel_3;
                            }
                            break;
                        case 4:
                            {
                                c1FlexGrid1[iRowCount, "MeasVal"] = m_strColValueSel_4;
                            }
                            break;
                        case 5:
                            {
                                c1FlexGrid1[iRowCount, "MeasVal"] = m_strColValueSel_5;
                            }
                            break;
                        case 6:
                            {
                                c1FlexGrid1[iRowCount, "MeasVal"] = m_strColValueSel_6;
                            }
                            break;
                        case 7:
                            {
                                c1FlexGrid1[iRowCount, "MeasVal"] = m_strColValueSel_7;
                            }
                            break;

                    }                    
                    // The unit text comes from the point number and the effective selection.
                    c1FlexGrid1[m_dtDataTable.Rows.Count, "MeasUnit"] = ulstMeasType.Unit(func.CbValueSelUnit(arg, i, iValueSel));
                    
                }
            }

            // Rows.Count includes the header, so this applies from four points up; for example,
            // five points give 6 rows and a height of 126 pixels, with the dropdown placed 10
            // pixels below the grid.
            if (c1FlexGrid1.Rows.Count > 4)
			{
                c1FlexGrid1.Height = c1FlexGrid1.Rows.Count*21;
                sgDropdownListMinIntervall.Top = c1FlexGrid1.Top + c1FlexGrid1.Height + 10;

                // Mindesthöhe setzen 
                this.minimumSize = new System.Drawing.Size(600, 620);
            }
            
		}

        /// <summary>
        /// With seven grid columns, columns 2 to 4 each get a quarter of the width left after the
        /// fixed column and the check column.
        /// </summary>
        private void c1FlexGrid1_Resize(object sender, EventArgs e)
        {
            if (flexGrid1Resize)
                return;
            flexGrid1Resize = true;

            for (int j = 2; j < c1FlexGrid1.Cols.Count - 2; j++)
            {
                c1FlexGrid1.Cols[j].Width = (c1FlexGrid1.ClientSize.Width - c1FlexGrid1.Cols[0].Width - c1FlexGrid1.Cols[1].Width) / (c1FlexGrid1.Cols.Count - 3);
            }

            flexGrid1Resize = false;
        }

        /// <summary>
        /// A MeasVal change refreshes the unit from the hidden point number. A MeasDiff change runs
        /// inputValidation, which may clamp the cell and show a message.
        /// </summary>
        private void c1FlexGrid1_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            if (e.Col == m_iColMeasVal + 1)
            {
                int iValueSel = 0;
                int iMstNo = DtmLibrary.DtmMethodsBase.IntParse(c1FlexGrid1[e.Row, m_iColMstNo + 1].ToString());
                string strMeasValType = c1FlexGrid1[e.Row, e.Col].ToString();
                iValueSel = GetValueSel(strMeasValType);
                DtmLibrary.UnitList ulstMeasType = new DtmLibrary.UnitList(2);
                c1FlexGrid1[e.Row, "MeasUnit"] = ulstMeasType.Unit(func.CbValueSelUnit(arg, iMstNo, iValueSel));

                c1FlexGrid1.Refresh();
            }

            if (e.Col == m_iColMeasDiff + 1)
            {
                inputValidation();
            }
        }

        /// <summary>
        /// Selektierter Messwert von Bildschirmanzeige zu Int
        /// </summary>
        private int GetValueSel(string valSelStr)
        {
            // Text that matches no caption yields 0, the same as selection 0.
            int valSelVal = 0;


            if (valSelStr == m_strColValueSel_0)
            {
                valSelVal = 0;
            }
            else if (valSelStr == m_strColValueSel_1)
            {
                valSelVal = 1;
            }
            else if (valSelStr == m_strColValueSel_2)
            {
                valSelVal = 2;
            }
            else if (valSelStr == m_strColValueSel_3)
            {
                valSelVal = 3;
            }
            else if (valSelStr == m_strColValueSel_4)
            {
                valSelVal = 4;
            }
            else if (valSelStr == m_strColValueSel_5)
            {
                valSelVal = 5;
            }
            else if (valSelStr == m_strColValueSel_6)
            {
                valSelVal = 6;
            }
            else if (valSelStr == m_strColValueSel_7)
            {
                valSelVal = 7;
            }
            
            return valSelVal;
        }

        /// <summary>
        /// Parses each active point's threshold and stops at the first value outside the float
        /// range. It clamps that cell to the nearest bound, shows the allowed range in an info box
        /// and returns false; for example, 1e39 exceeds float.MaxValue and is set to it. It returns
        /// true when every threshold fits.
        /// </summary>
        private bool inputValidation()
        {

            // Walks the points in the same order as initStepContent, so iRowCount stays aligned
            // with the grid rows.
            int iCbAssignIdx = 0;           // Alle MST
            int iRowCount = 0;              // Aktive MST

            int iNumOfItems = 0;
            // MAX_MST_COUNT holen
            if (arg.Context.DeviceTypeId == "160662")
            {
                iNumOfItems = 3;
            }
            else
            {
                iNumOfItems = arg.Variables.GetVariable("MaxMstCount").ValueInt;
            }
            // Alle MST's durchlaufen
            for (int i = 1; i <= iNumOfItems; i++)
			{
				iCbAssignIdx++;
                // aktive MST's suchen
                if (func.IsMstActive(new DtmLibrary.DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i)))
				{
                    iRowCount++;

					double minValue = 0;
					double maxValue = 0;
					double diff = DtmLibrary.DtmMethodsBase.DoubleParse(c1FlexGrid1[iRowCount, m_iColMeasDiff + 1].ToString());

                    minValue = float.MinValue;
                    maxValue = float.MaxValue;
                    if (diff < minValue)
                    {
                        this.c1FlexGrid1[iRowCount, m_iColMeasDiff + 1] = minValue;

                        arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("editor2_sId_31", minValue.ToString("0.000") + "..." + maxValue.ToString("0.000")));

                        return false;
                    }

                    if (diff > maxValue)
                    {
                        this.c1FlexGrid1[iRowCount, m_iColMeasDiff + 1] = maxValue;

                        arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("editor2_sId_31", minValue.ToString("0.000") + "..." + maxValue.ToString("0.000")));

                        return false;
                    }
                }
			}

            return true;
        }
        /// <summary>
        /// Recomputes the unit for MeasVal edits, as AfterEdit does, and writes the checkbox state
        /// from e.Checkbox into boolean cells.
        /// </summary>
        private void c1FlexGrid1_ValidateEdit(object sender, C1.Win.C1FlexGrid.ValidateEditEventArgs e)
        {
            if (e.Col == m_iColMeasVal + 1)
            {
                int iValueSel = 0;
                int iMstNo = DtmLibrary.DtmMethodsBase.IntParse(c1FlexGrid1[e.Row, m_iColMstNo + 1].ToString());
                string strMeasValType = c1FlexGrid1[e.Row, e.Col].ToString();
                iValueSel = GetValueSel(strMeasValType);
                DtmLibrary.UnitList ulstMeasType = new DtmLibrary.UnitList(2);
                c1FlexGrid1[e.Row, "MeasUnit"] = ulstMeasType.Unit(func.CbValueSelUnit(arg, iMstNo, iValueSel));

                c1FlexGrid1.Refresh();
            }

            // Checbox
            if (c1FlexGrid1.Cols[e.Col].DataType == typeof(Boolean))
            {
                if (e.Checkbox == C1.Win.C1FlexGrid.CheckEnum.Checked)
                {
                    c1FlexGrid1[e.Row, e.Col] = true;
                }
                else
                {
                    c1FlexGrid1[e.Row, e.Col] = false;
                }
                c1FlexGrid1.Refresh();
            }
        }

        /// <summary>
        /// Lays out the grid, dropdown and note at the common left margin. The grid is kept 50
        /// pixels narrower than the field width.
        /// </summary>
        private void MailMeasValDiff_Resize(object sender, EventArgs e)
        {
            int iFieldsWidth = PageUc.SpecialPage.EmbeddedControlWidth(base.Width);
            int iLeftmostPos = ZALVAREN.EddDtmSuite.sgControls.sgBaseControl.GetTabPositions(iFieldsWidth, 24)[1] + PageUc.SpecialPage.FieldsMarginLeft;

            this.c1FlexGrid1.Left = PageUc.SpecialPage.FieldsMarginLeft;

            this.sgDropdownListMinIntervall.Left = PageUc.SpecialPage.FieldsMarginLeft;
            this.sgNote1.Left = PageUc.SpecialPage.FieldsMarginLeft;

            this.c1FlexGrid1.Width = iFieldsWidth - 50;
            this.sgDropdownListMinIntervall.Width = iFieldsWidth;
            this.sgNote1.Width = iFieldsWidth;
        }

        #endregion Helper functions and Event Handlers for AssistentPageBase

        #region implementation of callback
        /// <summary>
        /// Keeps the values from a dynamic-values job result and ignores any other message; it
        /// returns "1" in every case.
        /// </summary>
        public override string CallbackMessage(string messageType, object messageData)
        {

            if (messageData is CommServiceResult)
            {
                CommServiceResult csr = messageData as CommServiceResult;
                if (csr.JobType == CommJob.JobTypes.dynamicValues.ToString())
                {
                    dynInfo = (csr.SpecificData as CsrDynValues).GetDynValues();
                }
            }
            return "1";
        }
        #endregion implementation of callback
    }
}
