/*
 * A wizard page that sets up change-triggered sending for each active Mst: whether it is enabled,
 * which measured value is watched, the threshold deviation and its unit, and a minimum interval
 * between messages. initPage resolves the function set and MB block number, then initStepContent
 * reads the MB and CB variables into a DataTable bound to a C1FlexGrid, adding one row per active
 * Mst. Edits in the grid update the unit text and clamp thresholds through inputValidation.
 * ValidatePage runs the same validation and, only if it passes, writes every value back to the MB
 * and CB variables and marks each one as offline-changed. initStepContent, inputValidation and
 * ValidatePage all walk Mst numbers in the same order, so grid row iM is always the iM-th active
 * Mst.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Grid row 0 is the header and grid column 0 is the fixed row-header column, so data cell (row
	/// r, table column c) is addressed as grid[r, c + 1]; every handler below relies on this
	/// offset.
	/// </summary>
	public class MailMeasValDiff : AssistentPageBase
	{
		/// <summary>
		/// Column order here fixes the m_iCol* indices; the hidden MstNo column carries the real
		/// Mst number because grid rows skip inactive Msts.
		/// </summary>
		private System.Data.DataTable m_dtDataTable;                 // contains the data of the datagrid
      int m_iColActiv, m_iColMst, m_iColMeasVal, m_iColMeasDiff,   // index of the column
          m_iColMeasUnit, m_iColMstNo;
      /// <summary>
      /// The four texts come from the dictionary, and their order is the value selection code 0 to
      /// 3; GetValueSel maps a cell's text back to a code by string equality.
      /// </summary>
      string m_strColValueSel_0 = null;                            // text of the value selection
      string m_strColValueSel_1 = null;
      string m_strColValueSel_2 = null;
      string m_strColValueSel_3 = null;
      bool isEmail = false;
      bool isSMS = false;
      bool isWebVV = false;
      private sgControls.sgNote sgNote1;
      private sgControls.sgDropdownList sgDropdownListMinIntervall;
      private C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid1;
      /// <summary>
      /// Parsed from the step's BlockNo; selects the MB block holding MbMinTimeIntervall,
      /// MbCbAssignment and MbFileType.
      /// </summary>
      private int mbNo;
      private PictureBox pictureHd;
      /// <summary>
      /// Filled by CallbackMessage when a dynamicValues communication job returns.
      /// </summary>
      private System.Xml.XmlElement dynInfo = null;
      /// <summary>
      /// Resolved in initPage with an "as" cast, so it is null unless the namespace yields a
      /// MetScanPrMethods; most methods call it without checking.
      /// </summary>
      private MetScanPrMethods func;
      private Label lblPicInfo;
      private System.ComponentModel.Container components = null;
      /// <summary>
      /// Guards c1FlexGrid1_Resize against re-entering itself while it changes column widths.
      /// </summary>
      private bool flexGrid1Resize = false;
      
		public MailMeasValDiff()
		{			
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

    /// <summary>
    /// This method is required for Windows Forms designer support.
    /// Do not change the method contents inside the source code editor. The Forms designer might
    /// not be able to load this method if it was changed manually.
    /// </summary>
    private void InitializeComponent() {
      this.pictureHd = new PictureBox();
      this.sgNote1 = new sgControls.sgNote();
      this.sgDropdownListMinIntervall = new sgControls.sgDropdownList();
      this.c1FlexGrid1 = new C1.Win.C1FlexGrid.C1FlexGrid();
      this.lblPicInfo = new Label();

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
			this.pictureHd.Dock = DockStyle.Fill;
			this.pictureHd.Location = new System.Drawing.Point(0, 0);
			this.pictureHd.Name = "pictureHd";
			this.pictureHd.Size = new System.Drawing.Size(592, 200);
			this.pictureHd.SizeMode = PictureBoxSizeMode.CenterImage;
			this.pictureHd.TabIndex = 2;
			this.pictureHd.TabStop = false;
      // 
      // sgNote1
      // 
      this.sgNote1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.sgNote1.ErrorTypes = sgControls.ErrorType.Information;
      this.sgNote1.HelpLink = null;
      this.sgNote1.Indent = sgControls.Indent.Indent0Pix;
      this.sgNote1.Label = null;
      this.sgNote1.Location = new System.Drawing.Point(0, 1504);
      this.sgNote1.MeasValueStatus = sgControls.MeasValueStatusSymbol.None;
      this.sgNote1.MeasValueStatusSymbolInfo = "";
      this.sgNote1.Name = "sgNote1";
      this.sgNote1.Size = new System.Drawing.Size(504, 40);
      this.sgNote1.State = sgControls.State.Normal;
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
      this.sgDropdownListMinIntervall.EditSize = sgControls.EditSize.EditSize100;
      this.sgDropdownListMinIntervall.HelpLink = null;
      this.sgDropdownListMinIntervall.Indent = sgControls.Indent.Indent10Pix;
      this.sgDropdownListMinIntervall.Label = null;
      this.sgDropdownListMinIntervall.Location = new System.Drawing.Point(0, 152);
      this.sgDropdownListMinIntervall.MeasValueStatus = sgControls.MeasValueStatusSymbol.None;
      this.sgDropdownListMinIntervall.MeasValueStatusSymbolInfo = "";
      this.sgDropdownListMinIntervall.Name = "sgDropdownListMinIntervall";
      this.sgDropdownListMinIntervall.Size = new System.Drawing.Size(336, 24);
      this.sgDropdownListMinIntervall.Sorted = false;
      this.sgDropdownListMinIntervall.State = sgControls.State.Normal;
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
      this.c1FlexGrid1.ColumnInfo = "1,1,0,0,0,85,Columns:0{Width:20;AllowSorting:False;AllowDragging:False;AllowResize" +
          "ing:False;AllowEditing:False;Style:\"TextAlign:GeneralCenter;ImageAlign:CenterCen" +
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
      this.c1FlexGrid1.ValidateEdit += new C1.Win.C1FlexGrid.ValidateEditEventHandler(this.c1FlexGrid1_ValidateEdit);
      this.c1FlexGrid1.AfterEdit += c1FlexGrid1_AfterEdit;
      //
      // lblPicInfo
      //
      this.lblPicInfo.Dock = DockStyle.Top;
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
    #region Event handler

    /// <summary>
    /// Writes nothing if inputValidation fails, so an out-of-range threshold keeps the user on the
    /// page with the clamped value shown in the grid.
    /// </summary>
    public override bool ValidatePage() {
      if (inputValidation()) {
        arg.Variables.GetVariable("MbMinTimeIntervall", "MB", mbNo).ValueInt = sgDropdownListMinIntervall.CurrentValueId;
        arg.Variables.GetVariable("MbMinTimeIntervall", "MB", mbNo).SetOfflineChanged();

        // One bit per Mst, with bit i-1 for Mst i; bits for inactive Msts are cleared in the else
        // branch, and the whole string is written back after the loop.
        ByteArray newCBAssignedValues = new ByteArray(arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo).ValueStr); // Default value = 0xC0 00 00 00 = 80%
        // i1 advances with i and so always equals the Mst number; iM counts only active Msts and
        // therefore equals the grid row of that Mst.
        int i1 = 0, iM = 0;
        // Device type 160662 always has 3 Msts; other devices read the count from MaxMstCount. The
        // same rule is repeated in initStepContent and inputValidation and must stay identical.
        int iMaxMst = (arg.Context.DeviceTypeId == "160662") ? 3 : arg.Variables.GetVariable("MaxMstCount").ValueInt;
        DtmMethodArgument methodArgument;
        for (int i = 1; i <= iMaxMst; i++) {
          i1++;
          methodArgument = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);								
          if (func.IsMstActive(methodArgument)) {
            iM++;
            newCBAssignedValues.SetBit(i1 - 1, (bool)c1FlexGrid1[iM, m_iColActiv + 1]);
						// CbType is set only when the row is enabled; disabling a row clears its
						// assignment bit but leaves CbType as it was.
						if ((bool)c1FlexGrid1[iM, m_iColActiv + 1]) {
							arg.Variables.GetVariable("CbType", "CB", i1).ValueInt = 1;
							arg.Variables.GetVariable("CbType", "CB", i1).SetOfflineChanged();
						}

            arg.Variables.GetVariable("CbThreshold", "CB", i1).ValueDbl = DtmMethodsBase.DoubleParse(c1FlexGrid1[iM, m_iColMeasDiff + 1].ToString());
            arg.Variables.GetVariable("CbThreshold", "CB", i1).SetOfflineChanged();
            // On 160662 and PLICS mobile devices the source block encodes both the Mst number and
            // the value selection; on other devices it is just the Mst number taken from the
            // hidden column.
            if (arg.Context.DeviceTypeId == "160662" || func.IsPlicsMobile(arg)) {
              int mstNo = DtmMethodsBase.IntParse(c1FlexGrid1[iM, m_iColMstNo + 1].ToString());
              int cbValueSel = GetValueSel(c1FlexGrid1[iM, m_iColMeasVal + 1].ToString()); 
              arg.Variables.GetVariable("CbSourceBlock", "CB", i1).ValueInt = func.CBSourceBlockC62andPLICSMOBILE(mstNo, cbValueSel);
            } else {
              arg.Variables.GetVariable("CbSourceBlock", "CB", i1).ValueInt = DtmMethodsBase.IntParse(c1FlexGrid1[iM, m_iColMstNo + 1].ToString());
            }
            arg.Variables.GetVariable("CbSourceBlock", "CB", i1).SetOfflineChanged();
            string strVal = c1FlexGrid1[iM, m_iColMeasVal + 1].ToString();
            int valueSel = GetValueSel(strVal);
            // On these devices the selection is already encoded in CbSourceBlock above, which
            // initStepContent decodes again with CBValueSelC62andPLICSMOBILE.
            if (arg.Context.DeviceTypeId == "160662" || func.IsPlicsMobile(arg)) {
              valueSel = 0; // this works for 6x2 (PMP) and Mobile
            }
            arg.Variables.GetVariable("CbValueSel", "CB", i1).ValueInt = valueSel;
            arg.Variables.GetVariable("CbValueSel", "CB", i1).SetOfflineChanged();

            UnitList unitLstTmp = new UnitList(2);
            // The unit follows the selection chosen in the grid, not the valueSel forced to 0
            // above.
            arg.Variables.GetVariable("CbValueUnit", "CB", i1).ValueInt = func.CbValueSelUnit(arg, i, GetValueSel(strVal));
          } else {
            newCBAssignedValues.SetBit(i1 - 1, false);
          }
        }
        arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo).ValueStr = newCBAssignedValues.StringValue;
        arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo).SetOfflineChanged();

        return true;
      } else
        return false;
    }


    /// <summary>
    /// func and mbNo must be set before initStepContent runs, because it uses both.
    /// </summary>
    protected override bool initPage() {
      this.minimumSize = new Size(600, 512);
      this.lblPicInfo.Text = arg.Dictionary.Text("editorA_sId_748"); // "Messdaten möchten Sie per E-Mail bzw. SMS empfangen?"

      this.func = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
      // Int32.Parse throws if BlockNo is not an integer.
      this.mbNo = Int32.Parse(this.step.BlockNo);
			// Fills the three mail type flags by reference from the MB file type value.
			MetScanPrMethods.MailFileType(arg.Variables.GetVariable("MbFileType", "MB", mbNo).ValueInt, ref this.isEmail, ref this.isSMS, ref this.isWebVV);
			this.initStepContent();
      return true;
    }

    /// <summary>
    /// Creatation of the unit list with data, based on variables
    /// </summary>
    private void initStepContent() {
      this.sgNote1.Label = arg.Dictionary.Text("editorA_sId_749"); // "Im Folgenden dürfen für aktivierte Messstellen nur Abweichungen grösser als 0.
      this.sgDropdownListMinIntervall.Label = arg.Dictionary.Text("editorA_sId_746"); // "Minimales Intervall zwischen e-mail bzw. SMS"

      // The header picture is chosen by device type, with the 6xx picture as the fallback.
      if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391") {
        this.pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgMET391_Datenversand.png");
      }
      else if (arg.Context.DeviceTypeId == "160761" || arg.Context.DeviceTypeId == "160762" || DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId)) {
        this.pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgPMobile_Datenversand.png");
      } else {
        this.pictureHd.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgMET6xx_Datenversand.png");
      }
      //--------------------------------------------------------------
      // Dropdown - List for "Smallest time interval of email and/or sms":
      	for (int i=2; i<15; i++) 	{
      		// Item ids are in seconds and texts in minutes, from i=2 up to i=14: for example i=5
      		// gives id 300 with text "5 min", 13 entries in all.
      		this.sgDropdownListMinIntervall.Add(i*60, i.ToString() + " min");
      	}
      // The stored interval is expected to be one of these ids, from 120 to 840.
      sgDropdownListMinIntervall.CurrentValueId = arg.Variables.GetVariable("MbMinTimeIntervall", "MB", mbNo).ValueInt;

      this.m_dtDataTable = new System.Data.DataTable("MeasValueDiff");
				this.m_dtDataTable.Columns.Add("Activ", typeof(Boolean));
				this.m_dtDataTable.Columns.Add("Mst", typeof(string));
				this.m_dtDataTable.Columns.Add("MeasVal", typeof(String));
				this.m_dtDataTable.Columns.Add("MeasDiff", typeof(float));
				this.m_dtDataTable.Columns.Add("MeasUnit", typeof(string));
        this.m_dtDataTable.Columns.Add("MstNo", typeof(int));
			
			this.m_iColActiv = this.m_dtDataTable.Columns.IndexOf("Activ");
			this.m_iColMst = this.m_dtDataTable.Columns.IndexOf("Mst");
			this.m_iColMeasVal = this.m_dtDataTable.Columns.IndexOf("MeasVal");
			this.m_iColMeasDiff = this.m_dtDataTable.Columns.IndexOf("MeasDiff");
			this.m_iColMeasUnit = this.m_dtDataTable.Columns.IndexOf("MeasUnit");
      this.m_iColMstNo = this.m_dtDataTable.Columns.IndexOf("MstNo");

      this.m_strColValueSel_0 = arg.Dictionary.Text("3804"); // "Primärwert"
      this.m_strColValueSel_1 = arg.Dictionary.Text("9"); // "2. Messwert"
      this.m_strColValueSel_2 = arg.Dictionary.Text("11");
      this.m_strColValueSel_3 = arg.Dictionary.Text("10");

      this.m_dtDataTable.Columns["Activ"].Caption = arg.Dictionary.Text("6312"); //"Aktiv";
      this.m_dtDataTable.Columns["Mst"].Caption = arg.Dictionary.Text("6123");  //"Messstelle";
      this.m_dtDataTable.Columns["MeasVal"].Caption = arg.Dictionary.Text("38"); // "Messwert"
      this.m_dtDataTable.Columns["MeasDiff"].Caption = arg.Dictionary.Text("e10"); // "Abweichung"
      this.m_dtDataTable.Columns["MeasUnit"].Caption = arg.Dictionary.Text("2604"); // "Einheit"
      this.m_dtDataTable.Columns["MstNo"].Caption = "";
			
			// Binding creates the grid columns from the table, one after the fixed column 0.
			this.c1FlexGrid1.DataSource = this.m_dtDataTable;
      //-------------------------------------------
      // Col: MeasVal
      C1.Win.C1FlexGrid.CellStyle ValueLists = c1FlexGrid1.Styles.Add("MeasVal");
      ValueLists.DataType = typeof(string);
      // These four texts become the drop-down choices for cells that are given the "MeasVal"
      // style.
      ValueLists.ComboList = "|" + m_strColValueSel_0 + "|" + m_strColValueSel_1 + "|" + m_strColValueSel_2 + "|" + m_strColValueSel_3;
      ValueLists.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.LeftCenter;
			//-------------------------------------------
      // number of columns (attributes)
      int iColumns = m_dtDataTable.Columns.Count;	
			
			// Defines the values of each column
			for (int i = 0; i < iColumns - 1; i++) {
				C1.Win.C1FlexGrid.Column col = c1FlexGrid1.Cols[i + 1];
				col.AllowEditing = true;
				col.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.LeftCenter;
        if (i == 0) col.Width = 40;
        else if (i == 6) col.Width = 0;
        else col.Width = ((this.c1FlexGrid1.ClientSize.Width - c1FlexGrid1.Cols[0].Width) / (iColumns - 2));
				col.AllowResizing = false;
				col.AllowSorting = false;
			}
			// The Mst label and the unit are derived values, so only Activ, MeasVal and MeasDiff
			// can be edited.
			c1FlexGrid1.Cols[m_iColMst + 1].AllowEditing = false;
      c1FlexGrid1.Cols[m_iColMeasUnit + 1].AllowEditing = false;
      c1FlexGrid1.Cols[m_iColMstNo + 1].Visible = false;
			
			this.c1FlexGrid1.DataSource = this.m_dtDataTable;
			
			// Left-aligns the header row to match the data cells.
			C1.Win.C1FlexGrid.Row row = this.c1FlexGrid1.Rows[0];
			C1.Win.C1FlexGrid.CellStyle style = row.StyleDisplay;
			
			style.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.LeftCenter;
			row.Style = style;
			
			ByteArray CBAssignedValues = new ByteArray(arg.Variables.GetVariable("MbCbAssignment", "MB", mbNo).ValueStr); // Default value = 0xC0 00 00 00 = 80%

			UnitList unitList = new UnitList(2);
			int i1 = 0, iM = 0;
			int iMaxMst = (arg.Context.DeviceTypeId == "160662") ? 3 : arg.Variables.GetVariable("MaxMstCount").ValueInt;
			for (int i = 1; i <= iMaxMst; i++) {
				i1++;
				DtmMethodArgument methodArgument = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);								
				// Only active Msts get a row, so the grid has one row per active Mst plus the
				// header.
				if (func.IsMstActive(methodArgument)) 	{
					DataRow dataRow = m_dtDataTable.NewRow();
					// Uses the same bit layout that ValidatePage writes: bit i-1 for Mst i.
					dataRow["Activ"] = CBAssignedValues.GetBit(i1 - 1);
					dataRow["Mst"] = arg.Dictionary.Text("7142", i.ToString());
					dataRow["MeasDiff"] = arg.Variables.GetVariable("CbThreshold", "CB", i).ValueDbl; 
          dataRow["MstNo"] = i;
					m_dtDataTable.Rows.Add(dataRow);
					
					// The row just added is grid row Rows.Count because of the header row; grid
					// column 3 is MeasVal (table index 2 + 1). The combo style is set per cell.
					C1.Win.C1FlexGrid.CellRange rngRowMeasVal = c1FlexGrid1.GetCellRange(m_dtDataTable.Rows.Count, 3);
					rngRowMeasVal.Style = c1FlexGrid1.Styles["MeasVal"];
          int valueSel;
          if (arg.Context.DeviceTypeId == "160662" || func.IsPlicsMobile(arg)) {
            valueSel = func.CBValueSelC62andPLICSMOBILE(i, arg.Variables.GetVariable("CbSourceBlock", "CB", i1).ValueInt);
          } else {
            valueSel = arg.Variables.GetVariable("CbValueSel", "CB", i).ValueInt;
          }

          // A code outside 0 to 3 leaves MeasVal unset; GetValueSel maps any unmatched text to 0.
          switch (valueSel) {
            case 0:
              c1FlexGrid1[m_dtDataTable.Rows.Count, "MeasVal"] = m_strColValueSel_0;
              break;
            case 1:
              c1FlexGrid1[m_dtDataTable.Rows.Count, "MeasVal"] = m_strColValueSel_1;
              break;
            case 2:
              c1FlexGrid1[m_dtDataTable.Rows.Count, "MeasVal"] = m_strColValueSel_2;
              break;
            case 3:
              c1FlexGrid1[m_dtDataTable.Rows.Count, "MeasVal"] = m_strColValueSel_3;
              break;

          }
          c1FlexGrid1[m_dtDataTable.Rows.Count, "MeasUnit"] = unitList.Unit(func.CbValueSelUnit(arg, i, valueSel));
				}
			}
      // Rows.Count includes the header, so this branch applies from 4 active Msts on: 5 rows give
      // a 105 px grid, with the dropdown moved to 10 px below it.
      if (c1FlexGrid1.Rows.Count > 4) {
        c1FlexGrid1.Height = c1FlexGrid1.Rows.Count * 21;
        sgDropdownListMinIntervall.Top = c1FlexGrid1.Top + c1FlexGrid1.Height + 10;
        this.minimumSize = new Size(600, 620);
      }
    }
		
		/// <summary>
		/// Shares the width left after columns 0 and 1 across grid columns 2 to Cols.Count-3. With
		/// 7 grid columns this covers Mst, MeasVal and MeasDiff, each getting (500 - 20 - 40) / 4 =
		/// 110 px for a 500 px client width.
		/// </summary>
		void c1FlexGrid1_Resize(object sender, EventArgs e) {
      if (flexGrid1Resize)
        return;

      flexGrid1Resize = true;
      for (int i = 2; i < c1FlexGrid1.Cols.Count - 2; i++) {
        c1FlexGrid1.Cols[i].Width = ((this.c1FlexGrid1.ClientSize.Width - c1FlexGrid1.Cols[0].Width - c1FlexGrid1.Cols[1].Width) / (c1FlexGrid1.Cols.Count - 3));
      }
      flexGrid1Resize = false;
		}

    /// <summary>
    /// A changed MeasVal updates the unit text using the Mst number from the hidden column; a
    /// changed MeasDiff is clamped and reported by inputValidation, whose result is not used here.
    /// </summary>
    void c1FlexGrid1_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e) {
      if (e.Col == m_iColMeasVal + 1) {
        int valueSel = 0;

        // Is the MeasVal is changed, the unit must adapted:
        int mstNo = DtmMethodsBase.IntParse(c1FlexGrid1[e.Row, m_iColMstNo + 1].ToString());
        // Check the current value
        string strVal = c1FlexGrid1[e.Row, e.Col].ToString();
        valueSel = GetValueSel(strVal);

        // ...and change the unit
        UnitList unitLstTmp = new UnitList(2);
        c1FlexGrid1[e.Row, "MeasUnit"] = unitLstTmp.Unit(func.CbValueSelUnit(arg, mstNo, valueSel));
        c1FlexGrid1.Refresh();
      }
      if (e.Col == m_iColMeasDiff + 1) { // Man soll die gesetzten Grenzen des Wertes beim Eingeben des Wertes berücksichtigen:
        inputValidation();
      }

    }

    /// <summary>
    /// The first match wins, so if two dictionary texts are equal the lower code is returned; text
    /// that matches none of the four gives 0.
    /// </summary>
    private int GetValueSel(string valSelStr) {
      int valueSel = 0;
      if (valSelStr == m_strColValueSel_0) {
        valueSel = 0;
      } else if (valSelStr == m_strColValueSel_1) {
        valueSel = 1;
      } else if (valSelStr == m_strColValueSel_2) {
        valueSel = 2;
      } else if (valSelStr == m_strColValueSel_3) {
        valueSel = 3;
      }
      return valueSel;
    }

    /// <summary>
    /// Checks the active rows in grid order and stops at the first threshold outside its range: it
    /// writes the violated bound into the cell, shows the allowed range and returns false. Rows
    /// after that one are not checked in this call.
    /// </summary>
    private bool inputValidation() {
      int i1 = 0, iM = 0;
      int iMaxMst = (arg.Context.DeviceTypeId == "160662") ? 3 : arg.Variables.GetVariable("MaxMstCount").ValueInt;
      for (int i = 1; i <= iMaxMst; i++) {
        i1++;
        DtmMethodArgument methodArgument = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
        if (func.IsMstActive(methodArgument)) {
          iM++;
          double minVal = 0.0, maxVal = 0.0;
          double inputVal = DtmMethodsBase.DoubleParse(c1FlexGrid1[iM, m_iColMeasDiff + 1].ToString());
          int valueSel = GetValueSel(c1FlexGrid1[iM, m_iColMeasVal + 1].ToString());
          // Mobile-family devices take their limits from EB block 3 (sensor type and unit) instead
          // of the per-Mst FB block.
          if (arg.Context.DeviceTypeId == "160761" || arg.Context.DeviceTypeId == "160762" || DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId)) {
            int tmpUnitSel_544;
            switch (valueSel) {
              case 0: // primary value
                tmpUnitSel_544 = arg.Variables.GetVariable("EbUnitSel", "EB", 3).ValueInt;
                // Sensor type 1 allows 0.1 to 999.99 m and types 3, 4, 5 and 14 allow 0.07 to 70
                // bar, each converted into the selected unit; type 10 allows 0.02 to 20
                // unconverted; any other type has practically no limit.
                switch (arg.Variables.GetVariable("EbSensorTypeSel", "EB", 3).ValueInt) {
                  case 1:
                    maxVal = 999.99;
                    minVal = 0.1;
                    minVal = UnitConversionTable.ConvertUnit(minVal, 7 /*Meter*/, tmpUnitSel_544);
                    maxVal = UnitConversionTable.ConvertUnit(maxVal, 7 /*Meter*/, tmpUnitSel_544);
                    break;
                  case 3:
                  case 4:
                  case 5:
                  case 14:
                    maxVal =70; // bar
                    minVal = 0.07;  // bar
                    minVal = UnitConversionTable.ConvertUnit(minVal, 45 /*bar*/, tmpUnitSel_544);
                    maxVal = UnitConversionTable.ConvertUnit(maxVal, 45 /*bar*/, tmpUnitSel_544);
                    break;
                  case 10:
                    minVal = 0.02d;
                    maxVal = 20.0;
                    break;
                  default:
                    minVal = -float.MaxValue;
                    maxVal = float.MaxValue;
                    break;
                }
                break;
              // Selection 3 has a fixed range of 0.01 to 9999.99.
              case 3: // 4 - 20mA
                maxVal = 9999.99;
                minVal = 0.01;
                tmpUnitSel_544 = arg.Variables.GetVariable("EbUnitSel", "EB", 4).ValueInt;
                break;
              // Selections 1 and 2 share a fixed range of 0.1 to 110.
              case 1: // 2. measValue
              case 2:
                minVal = 0.1;
                maxVal = 110.0;
                break;
            }


          } else {
            // Other devices take their limits from the FB block of the same Mst number.
            switch (valueSel) {
              case 0: // Primärwert
                InstanceVariable fbVariableSel = arg.Variables.GetVariable("FbType", "FB", i); int fbUnitSel = 0;
                if (arg.Context.DeviceTypeId == "160662") {
                  // 160662 keeps its unit selection at FB index (i-1)*4+3: Mst 1 uses 3, Mst 2
                  // uses 7 and Mst 3 uses 11.
                  int c6No = (i - 1) * 4 + 3;
                  fbUnitSel = arg.Variables.GetVariable("FbUnitSelC6x", "FB", c6No).ValueInt;
                } else
                  fbUnitSel = arg.Variables.GetVariable("FbUnitSel", "FB", i).ValueInt;
                InstanceVariable fbVariableSensor = arg.Variables.GetVariable("FbSensorType", "FB", i);
                InstanceVariable fbVariableMaxMeasrange = arg.Variables.GetVariable("FbAdjustPhysRangeMax", "FB", i);
                // The range is taken from FbAdjustPhysRangeMax only if that variable exists and it
                // and the three other FB variables report allDataLoaded; then min = max / 1000,
                // e.g. 10 gives 0.01.
                bool haveNewValues = true;
                if (fbVariableMaxMeasrange == null) {
                  // not all devices have this variable
                  haveNewValues = false;
                } else {
                  if (fbVariableSel.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    haveNewValues = false;
                  if (arg.Variables.GetVariable("FbUnitSel", "FB", i).Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    haveNewValues = false;
                  if (fbVariableSensor.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    haveNewValues = false;
                  if (fbVariableMaxMeasrange.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    haveNewValues = false;
                }

                if (haveNewValues) {
                  maxVal = fbVariableMaxMeasrange.ValueDbl;
                  minVal = maxVal / 1000.0;
                } else if (fbVariableSel.ValueInt == 6) {
                  // (sensor type = date)
                  maxVal = 9999.99;
                  minVal = (double)1f;
                  minVal = UnitConversionTable.ConvertUnit(minVal, 32 /*date*/, fbUnitSel);
                  maxVal = UnitConversionTable.ConvertUnit(maxVal, 32 /*date*/, fbUnitSel);
                } else {
                  // As a last fallback the FbSensorType value picks the same ranges as the mobile
                  // branch above.
                  switch (fbVariableSensor.ValueInt) {
                    case 1:
                      maxVal = 999.99;
                      minVal = 0.1;
                      minVal = UnitConversionTable.ConvertUnit(minVal, 7 /*Meter*/, fbUnitSel);
                      maxVal = UnitConversionTable.ConvertUnit(maxVal, 7 /*Meter*/, fbUnitSel);
                      break;
                    case 3:
                    case 4:
                    case 5:
                    case 14:
                      maxVal =70; // bar
                      minVal = 0.07;  // bar
                      minVal = UnitConversionTable.ConvertUnit(minVal, 45 /*bar*/, fbUnitSel);
                      maxVal = UnitConversionTable.ConvertUnit(maxVal, 45 /*bar*/, fbUnitSel);
                      break;
                    case 10:
                      minVal = 0.02d;
                      maxVal = 20.0;
                      break;
                    default:
                      minVal = -float.MaxValue;
                      maxVal = float.MaxValue;
                      break;
                  }
                }

                break;
              case 1: // 2. measValue
              case 2:
                minVal = 0.1;
                maxVal = 110.0;
                break;
              case 3:
                // 160662 uses a fixed range; other devices allow up to the scaling span, with min
                // = span / 1000, e.g. scaling 0 to 100 gives 0.1 to 100.
                if (arg.Context.DeviceTypeId == "160662") {
                  maxVal = 9999.99;
                  minVal = 0.01;
                } else {
                  int tmpFormat = arg.Variables.GetVariable("FbScalingFormat", "FB", i).ValueInt;
                  maxVal = arg.Variables.GetVariable("FbScalingMax", "FB", i).ValueDbl - arg.Variables.GetVariable("FbScalingMin", "FB", i).ValueDbl;
                  minVal = maxVal / 1000.0;
                }
                break;
            }
          }
          // The bounds are already converted into the selected unit, so the entered value is
          // compared in the unit shown in the row.
          if (inputVal < minVal) {
            c1FlexGrid1[iM, m_iColMeasDiff + 1] = minVal;
            // The message shows the range with three decimals, e.g. "0.070...70.000".
            arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("editorB_sId_31", minVal.ToString("0.000") + "..." + maxVal.ToString("0.000"))); // "Der einzugebende Wert muss zwischen \"@1\" liegen."
            return false;
          }
          if (inputVal > maxVal) {
            c1FlexGrid1[iM, m_iColMeasDiff + 1] = maxVal;
            arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("editorB_sId_31", minVal.ToString("0.000") + "..." + maxVal.ToString("0.000"))); // "Der einzugebende Wert muss zwischen \"@1\" liegen."
            return false;
          }
        }
      }

      return true;
    }

		/// <summary>
		/// Updates the unit for MeasVal in the same way as AfterEdit, which repeats the update
		/// after the edit is committed.
		/// </summary>
		void c1FlexGrid1_ValidateEdit(object sender, C1.Win.C1FlexGrid.ValidateEditEventArgs e) {
      if (e.Col == m_iColMeasVal + 1) {
        int valueSel = 0;

        // Is the MeasVal is changed, the unit must adapted:
        int mstNo = DtmMethodsBase.IntParse(c1FlexGrid1[e.Row, m_iColMstNo + 1].ToString());
        // Check the current value
        string strVal = c1FlexGrid1[e.Row, e.Col].ToString();
        valueSel = GetValueSel(strVal);
        
        // ...and change the unit
        UnitList unitLstTmp = new UnitList(2);
        c1FlexGrid1[e.Row, "MeasUnit"] = unitLstTmp.Unit(func.CbValueSelUnit(arg, mstNo, valueSel));
        c1FlexGrid1.Refresh();
      }

      // Stores the checkbox state as a real bool, which the (bool) casts in ValidatePage require.
      if (c1FlexGrid1.Cols[e.Col].DataType == typeof(Boolean)) {
        if (e.Checkbox == C1.Win.C1FlexGrid.CheckEnum.Checked) {
          c1FlexGrid1[e.Row, e.Col] = true;
        } else {
          c1FlexGrid1[e.Row, e.Col] = false;
        }
        c1FlexGrid1.Refresh();
      }
		}

    /// <summary>
    /// Aligns the three controls to the page's field margin; the grid is kept 50 px narrower than
    /// the dropdown and note.
    /// </summary>
    private void MailMeasValDiff_Resize(object sender, EventArgs e) {
      int controlW = PageUc.SpecialPage.EmbeddedControlWidth(this.Width);
      int[] tabs = sgBaseControl.GetTabPositions(controlW, 24);
      int unitFieldRight = tabs[1] + PageUc.SpecialPage.FieldsMarginLeft;

      c1FlexGrid1.Left = PageUc.SpecialPage.FieldsMarginLeft;
      sgDropdownListMinIntervall.Left = PageUc.SpecialPage.FieldsMarginLeft;
      sgNote1.Left = PageUc.SpecialPage.FieldsMarginLeft;

      // set fields to same width
      c1FlexGrid1.Width = controlW-50;
      sgDropdownListMinIntervall.Width = controlW;
      sgNote1.Width = controlW;
    }

    #endregion


    /// <summary>
    /// Only CommServiceResult messages from a dynamicValues job are kept; every message is answered
    /// with "1".
    /// </summary>
    public override string CallbackMessage(string messageType, object messageData) {
      if (messageData is CommServiceResult) {
        CommServiceResult result = (CommServiceResult)messageData;
        if (result.JobType == CommJob.JobTypes.dynamicValues.ToString()) {
          dynInfo = ((CsrDynValues)result.SpecificData).GetDynValues();
        }
      }

      return "1";
    }

  }
}
