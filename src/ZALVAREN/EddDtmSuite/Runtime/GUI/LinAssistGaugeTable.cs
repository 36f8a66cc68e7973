/*
 * Runs one page of a wizard in which the user builds a level-to-volume linearisation table by
 * filling a vessel step by step and taking a support point at each known volume. initPage picks a
 * device-specific set of functions, loads the table manager ltm and the units, and builds a
 * three-column DataTable (X height, Y volume, hidden Id) that is bound to dataGrid1. Grid edits
 * and row deletes are passed to ltm through the DataTable events, and the graph is redrawn from
 * ltm's percent table. CallbackMessage shows live heights from device reads, and
 * buttonImport_Click adds a point at that height. ValidatePage writes the finished table and its
 * scaling and adjustment values back into device variables. The shared bNoRefresh flag stops the
 * row events from acting while the code itself rewrites the grid.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;

#endregion

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Wizard page built on AssistentPageBase: the base class calls initPage, ValidatePage and
	/// CallbackMessage, and the page reaches device data through the inherited arg, navigator and
	/// viewSettings.
	/// </summary>
	public class LinAssistGaugeTable : AssistentPageBase
	{
		/// <summary>
		/// Designer container; no component is added to it in InitializeComponent, so Dispose only
		/// releases it when the designer has created one.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LinAssistGaugeTable ()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent ();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			// Managed children are released only on an explicit Dispose, not from a finaliser; the
			// base call must still run in both cases.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose ();
				}
			}
			base.Dispose (disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			this.dataGrid1 = new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar();
			this.pictureBoxLtb = new System.Windows.Forms.PictureBox();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.menuItemScaled = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator = new System.Windows.Forms.MenuItem();
			this.menuItemDeleteLine = new System.Windows.Forms.MenuItem();
			this.menuItemDeleteList = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator2 = new System.Windows.Forms.MenuItem();
			this.menuItemNew = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator3 = new System.Windows.Forms.MenuItem();
			this.menuItemSave = new System.Windows.Forms.MenuItem();
			this.menuItemLoad = new System.Windows.Forms.MenuItem();
			this.menuItemSeparator4 = new System.Windows.Forms.MenuItem();
			this.menuItemGetValue = new System.Windows.Forms.MenuItem();
			this.buttonImport = new System.Windows.Forms.Button();
			this.sgLabelhdr = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.sgLabelNo1 = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.labelNo2Info2 = new System.Windows.Forms.Label();
			this.sgTextActualHeight = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgTextBoxNewVolume = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.LabelNo2 = new System.Windows.Forms.Label();
			this.sgTextBoxManualHeight = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			// Layout is suspended on the inherited panels and on the page so that the many size
			// and location changes below cause a single layout pass at ResumeLayout.
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureBoxLtb);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(696, 200);
			// Setting child index 0 twice leaves the picture box on top of the progress bar in the
			// z-order of panelPicture.
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			this.panelPicture.Controls.SetChildIndex(this.pictureBoxLtb, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.LabelNo2);
			this.panelEdit.Controls.Add(this.labelNo2Info2);
			this.panelEdit.Controls.Add(this.groupBox1);
			this.panelEdit.Controls.Add(this.sgLabelNo1);
			this.panelEdit.Controls.Add(this.sgLabelhdr);
			this.panelEdit.Controls.Add(this.buttonImport);
			this.panelEdit.Controls.Add(this.dataGrid1);
			this.panelEdit.Controls.Add(this.sgTextBoxNewVolume);
			this.panelEdit.Controls.Add(this.sgTextActualHeight);
			this.panelEdit.Controls.Add(this.sgTextBoxManualHeight);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(696, 384);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(696, 32);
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
			this.vvoProgressBar1.Size = new System.Drawing.Size(696, 36);
			// 
			// dataGrid1
			// 
			this.dataGrid1.AllowSorting = false;
			this.dataGrid1.AllRowsCanBeEmpty = true;

			this.dataGrid1.CaptionBackColor = System.Drawing.SystemColors.Control;

			this.dataGrid1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.dataGrid1.CaptionForeColor = System.Drawing.SystemColors.ControlText;
			// The caption text is set, but CaptionVisible is false, so it is not shown.
			this.dataGrid1.CaptionText = "Linearisierungstabelle";
			this.dataGrid1.CaptionVisible = false;
			this.dataGrid1.DataMember = "";
			this.dataGrid1.ErrorIcon = null;
			this.dataGrid1.ErrorListCol = new int[0];
			this.dataGrid1.ErrorListRow = new int[0];

			this.dataGrid1.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dataGrid1.Location = new System.Drawing.Point(352, 80);
			// MaxRowsAllowed, the NotDeletable bounds and RowHeaderColNr are properties of the
			// custom grid and are left at their neutral designer values; the 33-point limit is
			// enforced by the page code instead.
			this.dataGrid1.MaxRowsAllowed = -1;
			this.dataGrid1.Name = "dataGrid1";
			this.dataGrid1.NotDeletableValueMax = 0D;
			this.dataGrid1.NotDeletableValueMin = 0D;
			this.dataGrid1.RowHeaderColNr = -1;
			this.dataGrid1.Size = new System.Drawing.Size(312, 266);
			this.dataGrid1.TabIndex = 1;
			// Right-clicks in the grid come back through this custom event, which opens
			// contextMenu1 at the reported point.
			this.dataGrid1.ShowContextMenu += new ZALVAREN.EddDtmSuite.Runtime.GUI.DataGridWithVertScrollBar.ShowContextMenuEvent(this.dataGrid1_ShowContextMenu);
			// 
			// pictureBoxLtb
			// 
			this.pictureBoxLtb.Location = new System.Drawing.Point(390, 8);
			this.pictureBoxLtb.Name = "pictureBoxLtb";
			this.pictureBoxLtb.Size = new System.Drawing.Size(232, 184);
			this.pictureBoxLtb.TabIndex = 3;
			this.pictureBoxLtb.TabStop = false;
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {this.menuItemScaled, this.menuItemSeparator, this.menuItemDeleteLine, this.menuItemDeleteList, this.menuItemSeparator2, this.menuItemNew, this.menuItemSeparator3, this.menuItemSave, this.menuItemLoad, this.menuItemSeparator4, this.menuItemGetValue});
			// 
			// menuItemScaled
			// 
			this.menuItemScaled.Index = 0;
			this.menuItemScaled.Text = "Skaliert";
			this.menuItemScaled.Visible = false;
			// 
			// menuItemSeparator
			// 
			this.menuItemSeparator.Index = 1;
			this.menuItemSeparator.Text = "-";
			this.menuItemSeparator.Visible = false;
			// 
			// menuItemDeleteLine
			// 
			this.menuItemDeleteLine.Index = 2;
			this.menuItemDeleteLine.Text = "Zeile Löschen";
			this.menuItemDeleteLine.Click += new System.EventHandler(this.menuItemDeleteLine_Click);
			// 
			// menuItemDeleteList
			// 
			this.menuItemDeleteList.Index = 3;
			this.menuItemDeleteList.Text = "Tabelle Löschen";
			this.menuItemDeleteList.Click += new System.EventHandler(this.menuItemDeleteList_Click);
			// 
			// menuItemSeparator2
			// 
			this.menuItemSeparator2.Index = 4;
			this.menuItemSeparator2.Text = "-";
			this.menuItemSeparator2.Visible = false;
			// 
			// menuItemNew
			// 
			this.menuItemNew.Index = 5;
			this.menuItemNew.Text = "Neu";
			this.menuItemNew.Visible = false;
			// 
			// menuItemSeparator3
			// 
			this.menuItemSeparator3.Index = 6;
			this.menuItemSeparator3.Text = "-";
			this.menuItemSeparator3.Visible = false;
			// 
			// menuItemSave
			// 
			this.menuItemSave.Index = 7;
			this.menuItemSave.Text = "Tabelle Speichern";
			this.menuItemSave.Visible = false;
			// 
			// menuItemLoad
			// 
			this.menuItemLoad.Index = 8;
			this.menuItemLoad.Text = "Tabelle Laden";
			this.menuItemLoad.Visible = false;

			// 
			// menuItemSeparator4
			// 
			this.menuItemSeparator4.Index = 9;
			this.menuItemSeparator4.Text = "-";
			this.menuItemSeparator4.Visible = false;
			// 
			// menuItemGetValue
			// 
			this.menuItemGetValue.Enabled = false;
			this.menuItemGetValue.Index = 10;
			this.menuItemGetValue.Text = "Wert übernehmen";
			this.menuItemGetValue.Visible = false;
			// 
			// buttonImport
			// 
			this.buttonImport.Enabled = false;
			this.buttonImport.Location = new System.Drawing.Point(24, 256);
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.Size = new System.Drawing.Size(272, 24);
			this.buttonImport.TabIndex = 10;
			this.buttonImport.Text = "Stützwert übernehmen";
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Click);
			
			// 
			// sgLabelhdr
			// 
			this.sgLabelhdr.BlockNo = null;
			this.sgLabelhdr.HelpLink = null;
			this.sgLabelhdr.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
			this.sgLabelhdr.Label = "Durchführung des Ausliterns:";
			this.sgLabelhdr.Location = new System.Drawing.Point(8, 16);
			this.sgLabelhdr.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Invalid;
			this.sgLabelhdr.MeasValueStatusSymbolInfo = "";
			this.sgLabelhdr.Name = "sgLabelhdr";
			this.sgLabelhdr.Size = new System.Drawing.Size(680, 24);
			this.sgLabelhdr.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgLabelhdr.TabIndex = 12;
			this.sgLabelhdr.ToolTip = null;
			this.sgLabelhdr.ToolTipStatus = null;
			// 
			// sgLabelNo1
			// 
			this.sgLabelNo1.BlockNo = null;
			this.sgLabelNo1.HelpLink = null;
			this.sgLabelNo1.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
			this.sgLabelNo1.Label = "1. Behälter komplett entleeren";
			this.sgLabelNo1.Location = new System.Drawing.Point(8, 40);
			this.sgLabelNo1.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Invalid;
			this.sgLabelNo1.MeasValueStatusSymbolInfo = "";
			this.sgLabelNo1.Name = "sgLabelNo1";
			this.sgLabelNo1.Size = new System.Drawing.Size(680, 24);
			this.sgLabelNo1.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgLabelNo1.TabIndex = 13;
			this.sgLabelNo1.ToolTip = null;
			this.sgLabelNo1.ToolTipStatus = null;
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(8, 64);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(680, 8);
			this.groupBox1.TabIndex = 16;
			this.groupBox1.TabStop = false;
			// 
			// labelNo2Info2
			// 
			this.labelNo2Info2.Location = new System.Drawing.Point(24, 288);
			this.labelNo2Info2.Name = "labelNo2Info2";
			this.labelNo2Info2.Size = new System.Drawing.Size(304, 64);
			this.labelNo2Info2.TabIndex = 17;
			this.labelNo2Info2.Text = "Mit \"Stützwert übernehmen\" erfolgt die Speicherung im Gerät. Max.-Abgleich, Skaliert" +
				"ung und Behälterhöhe werden angepasst.";

			// 
			// sgTextActualHeight
			// 
			this.sgTextActualHeight.BackColor = System.Drawing.SystemColors.Control;
			this.sgTextActualHeight.BlockNo = null;
			this.sgTextActualHeight.CurrentUnit = "";
			this.sgTextActualHeight.CurrentValue = "";
			this.sgTextActualHeight.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
			this.sgTextActualHeight.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Float;
			this.sgTextActualHeight.FormatInfo = 3;
			this.sgTextActualHeight.HelpLink = null;
			this.sgTextActualHeight.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
			this.sgTextActualHeight.Label = "messwert";
			this.sgTextActualHeight.Location = new System.Drawing.Point(24, 184);
			this.sgTextActualHeight.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Invalid;
			this.sgTextActualHeight.MeasValueStatusSymbolInfo = "";
			this.sgTextActualHeight.Name = "sgTextActualHeight";
			this.sgTextActualHeight.Readonly = true;
			this.sgTextActualHeight.Size = new System.Drawing.Size(320, 24);
			this.sgTextActualHeight.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextActualHeight.TabIndex = 18;
			this.sgTextActualHeight.ToolTip = null;
			this.sgTextActualHeight.ToolTipStatus = null;
			this.sgTextActualHeight.ValueBackColor = System.Drawing.SystemColors.Control;
			this.sgTextActualHeight.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgTextBoxNewVolume
			// 
			this.sgTextBoxNewVolume.BlockNo = null;
			this.sgTextBoxNewVolume.CurrentUnit = "";
			this.sgTextBoxNewVolume.CurrentValue = null;
			this.sgTextBoxNewVolume.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
			this.sgTextBoxNewVolume.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Float;
			this.sgTextBoxNewVolume.FormatInfo = 3;
			this.sgTextBoxNewVolume.HelpLink = null;
			this.sgTextBoxNewVolume.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
			this.sgTextBoxNewVolume.Label = "Volumen";
			this.sgTextBoxNewVolume.Location = new System.Drawing.Point(24, 216);
			this.sgTextBoxNewVolume.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Invalid;
			this.sgTextBoxNewVolume.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxNewVolume.Name = "sgTextBoxNewVolume";
			this.sgTextBoxNewVolume.Readonly = false;
			this.sgTextBoxNewVolume.Size = new System.Drawing.Size(320, 24);
			this.sgTextBoxNewVolume.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxNewVolume.TabIndex = 19;
			this.sgTextBoxNewVolume.ToolTip = null;
			this.sgTextBoxNewVolume.ToolTipStatus = null;
			this.sgTextBoxNewVolume.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxNewVolume.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// Each change of the volume text re-evaluates whether the import button may be used.
			this.sgTextBoxNewVolume.ValueChanged += new System.EventHandler(this.sgTextBoxNewVolume_ValueChanged);

			//
			//LabelNo2
			//
			this.LabelNo2.Location = new System.Drawing.Point(8, 80);
			this.LabelNo2.Name = "LabelNo2";
			this.LabelNo2.Size = new System.Drawing.Size(336, 40);
			this.LabelNo2.TabIndex = 20;
			this.LabelNo2.Text = "2. Stufenweises einfüllen einer bekannten Produktmenge";

			// 
			// sgTextBoxManualHeight
			// 
			this.sgTextBoxManualHeight.BlockNo = null;
			this.sgTextBoxManualHeight.CurrentUnit = "";
			this.sgTextBoxManualHeight.CurrentValue = null;
			this.sgTextBoxManualHeight.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
			this.sgTextBoxManualHeight.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Float;
			this.sgTextBoxManualHeight.FormatInfo = 3;
			this.sgTextBoxManualHeight.HelpLink = null;
			this.sgTextBoxManualHeight.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
			this.sgTextBoxManualHeight.Label = "manuell";
			this.sgTextBoxManualHeight.Location = new System.Drawing.Point(24, 184);
			this.sgTextBoxManualHeight.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Invalid;
			this.sgTextBoxManualHeight.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxManualHeight.Name = "sgTextBoxManualHeight";
			this.sgTextBoxManualHeight.Readonly = false;
			this.sgTextBoxManualHeight.Size = new System.Drawing.Size(320, 24);
			this.sgTextBoxManualHeight.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgTextBoxManualHeight.TabIndex = 18;
			this.sgTextBoxManualHeight.ToolTip = null;
			this.sgTextBoxManualHeight.ToolTipStatus = null;
			this.sgTextBoxManualHeight.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxManualHeight.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// LinAssistGaugeTable
			// 
			this.Name = "LinAssistGaugeTable";
			this.Size = new System.Drawing.Size(696, 616);
			// Resizing the page stretches the grid to the height of panelEdit.
			this.Resize += new System.EventHandler(this.LinearizationAssistentTankTablePage2_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGrid1)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		#region Felder

		/// <summary>
		/// Column styles for the "LinTank" table; the Id column is later found in it by name to
		/// hide it.
		/// </summary>
		DataGridTableStyle m_dgts;
		/// <summary>
		/// While true, dtDataTable_RowChanged ignores changes. Every code path that fills rows or
		/// assigns Ids sets it first, and then restores it only if it was false before, so nested
		/// callers do not re-enable it early.
		/// </summary>
		bool bNoRefresh;
		/// <summary>
		/// Table manager that holds the scaled table (heights and volumes) and the derived percent
		/// table; it is created by one of the InitLinTabManagerV2 methods.
		/// </summary>
		LinTabManagerPlicsLightBase ltm;
		private double emptyDistOrHeight;
		private float scaleMax;

		private float adjustMax;
		private float adjustMin;
		private int scalingUnit;
		private int scalingFormat;
		private int lengthFormat;
		private int adjustUnit;
		private DtmMethodsBase func;

		/// <summary>
		/// Positions of the X and Y columns in the DataTable; they index both the rows and the grid
		/// column styles.
		/// </summary>
		private int colVsX = 0;
		private int colVsY = 1;
		private string lengthUnit = "";
		/// <summary>
		/// Number formats for the grid columns; initPage rebuilds them from the device's decimal
		/// counts.
		/// </summary>
		private string lengthFmt = "0.00";
		private string volumeUnit = "";
		private string volumeFmt = "0.000";

		#endregion

		private DataGridWithVertScrollBar dataGrid1;
		private System.Windows.Forms.PictureBox pictureBoxLtb;
		private System.Windows.Forms.ContextMenu contextMenu1;
		private System.Windows.Forms.MenuItem menuItemScaled;
		private System.Windows.Forms.MenuItem menuItemSeparator;
		private System.Windows.Forms.MenuItem menuItemDeleteLine;
		private System.Windows.Forms.MenuItem menuItemDeleteList;
		private System.Windows.Forms.MenuItem menuItemSeparator2;
		private System.Windows.Forms.MenuItem menuItemNew;
		private System.Windows.Forms.MenuItem menuItemSeparator3;
		private System.Windows.Forms.MenuItem menuItemSave;
		private System.Windows.Forms.MenuItem menuItemLoad;
		private System.Windows.Forms.MenuItem menuItemSeparator4;
		private System.Windows.Forms.MenuItem menuItemGetValue;
		private System.Windows.Forms.Button buttonImport;
		private sgLabel sgLabelhdr;
		private sgLabel sgLabelNo1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label labelNo2Info2;
		private sgTextBox sgTextBoxNewVolume;
		private sgTextBox sgTextActualHeight;
		private System.Windows.Forms.Label LabelNo2;
		private sgTextBox sgTextBoxManualHeight;
		#region Functions of AssistenPage
		/// <summary>
		/// Prepares the page on entry: loads ltm and its units, chooses between measured and manual
		/// height input and between the two modes, then builds and fills the grid. The method
		/// always returns true.
		/// </summary>
		protected override bool initPage ()
		{
			minimumSize = new System.Drawing.Size (730, 616);
			// Forward navigation is left open on entry; the actual check happens in ValidatePage.
			navigator.BlockStepForward = false;

			// The concrete function set is chosen by the context's namespace. The same lookup is
			// cast to PulsP4Functions or P3Puls2xFunctions further down, so it must return that
			// type for the matching devices.
			func = DtmMethodsBase.GetFunctionsByNamespace (arg.Context.FunctionNameSpace);
			if (func.IsMet8xx (arg))
			{
				// The ref arguments are all filled by the init call, and ltm, scalingUnit and
				// scalingFormat are used by the rest of the page.
				DtmMethodsBase.InitLinTabManagerV2Met (arg, ref emptyDistOrHeight, ref ltm, ref scaleMax, ref adjustMax, ref adjustMin, ref scalingUnit, ref scalingFormat, ref adjustUnit);

				// Unit and format
				UnitList ul = new UnitList (arg.Context.TypeData.UnitTableSelection);
				lengthUnit = ul.Unit (adjustUnit);
				volumeUnit = ul.Unit (scalingUnit);
				// For this device family, the decimal count for lengths is read from the function
				// block variable of the current block.
				lengthFormat = arg.Variables.GetVariable ("FbAdjustFormat", "FB", arg.BlockNo).ValueInt;
			}
			else
			{
				DtmMethodsBase.InitLinTabManagerV2 (arg, ref emptyDistOrHeight, ref ltm, ref scaleMax, ref adjustMax, ref adjustMin, ref scalingUnit, ref scalingFormat, ref adjustUnit);

				UnitList ul = new UnitList (arg.Context.TypeData.UnitTableSelection);
				lengthUnit = ul.Unit (adjustUnit);
				volumeUnit = ul.Unit (scalingUnit);

				// Other devices get the length decimal count from the device-type-specific
				// function set, with a separate branch for 4x devices and for the rest.
				if (P3Functions.IsPuls4x (arg.Context.DeviceTypeId))
				{
					PulsP4Functions p4Func = (PulsP4Functions)DtmMethodsBase.GetFunctionsByNamespace (arg.Context.FunctionNameSpace);
					lengthFormat = p4Func.FormatInfoDeviceUnitExtended (arg);
				}
				else // for puls 26 direct
				{
					P3Puls2xFunctions p3P2xFunc = (P3Puls2xFunctions)DtmMethodsBase.GetFunctionsByNamespace (arg.Context.FunctionNameSpace);
					lengthFormat = p3P2xFunc.FormatInfoDeviceUnitExtended (arg);

				}
			}
			// The format strings are built from decimal counts, for example lengthFormat 3 gives
			// "0.000" and scalingFormat 2 gives "0.00".
			lengthFmt = "0." + new string ('0', lengthFormat);
			volumeFmt = "0." + new string ('0', scalingFormat);
			sgTextActualHeight.CurrentUnit = lengthUnit;
			sgTextBoxManualHeight.CurrentUnit = lengthUnit;
			sgTextBoxNewVolume.CurrentUnit = volumeUnit;
			sgTextActualHeight.FormatInfo = lengthFormat;
			sgTextBoxManualHeight.FormatInfo = lengthFormat;
			sgTextBoxNewVolume.FormatInfo = scalingFormat;
			sgTextBoxNewVolume.Format = Format.Float;


			// Devicetext
			menuItemScaled.Text = arg.Dictionary.Text ("10");
			menuItemDeleteLine.Text = arg.Dictionary.Text ("jonas_sId_2");
			menuItemDeleteList.Text = arg.Dictionary.Text ("jonas_sId_7");
			menuItemNew.Text = arg.Dictionary.Text ("112");
			menuItemSave.Text = arg.Dictionary.Text ("5332");
			menuItemLoad.Text = arg.Dictionary.Text ("5331");
			menuItemGetValue.Text = arg.Dictionary.Text ("emil_sId_130322_150337");

			buttonImport.Text = arg.Dictionary.Text ("emil_sId_130322_150337");
			sgTextActualHeight.Label = arg.Dictionary.Text ("2003");
			sgTextBoxManualHeight.Label = arg.Dictionary.Text ("2003");
			sgTextBoxNewVolume.Label = arg.Dictionary.Text ("2610");


			// Online: measured value, offline: manual input
			if (arg.Context.CommunicationPossible)
			{
				sgTextBoxManualHeight.Visible = false;
				sgTextActualHeight.Visible = true;
			}
			else
			{
				sgTextBoxManualHeight.Visible = true;
				sgTextActualHeight.Visible = false;
			}

			// Mode "First Point"
			if (arg.Variables.GetVariable ("LinAssist_Gauge_Mode").ValueInt == 0)
			{
				// with product
				LabelNo2.Text = "2. " + arg.Dictionary.Text ("Lukas_sId_140904_141606");
				sgLabelhdr.Label = arg.Dictionary.Text ("Lukas_sId_130328_120101");
				sgLabelNo1.Label = arg.Dictionary.Text ("emil_sId_130322_145101");
			}
			else
			{
				// Mode "Last Point", no product
				LabelNo2.Text = arg.Dictionary.Text ("Lukas_sId_140904_141606");
				sgLabelhdr.Label = arg.Dictionary.Text ("Lukas_sId_130328_131624");
				sgLabelNo1.Visible = false;
			}

			//andere Texte
			buttonImport.Text = arg.Dictionary.Text ("emil_sId_130322_150337"); //"Stützwert übernehmen"

			labelNo2Info2.Text = arg.Dictionary.Text ("KrauseP_sId_190627_095601");

			// Table expansion

			DataTable dt = new DataTable ("LinTank");
			dt.Columns.Add ("X", System.Type.GetType ("System.Double"));
			dt.Columns.Add ("Y", System.Type.GetType ("System.Double"));
			dt.Columns.Add ("Id", System.Type.GetType ("System.Int32"));
			dt.Columns["X"].Caption = arg.Dictionary.Text ("78") + " [" + lengthUnit + "]";
			dt.Columns["Y"].Caption = arg.Dictionary.Text ("2610") + " [" + volumeUnit + "]";
			dt.Columns["Id"].Caption = "ID";

			// Nullable columns let the grid's new-row line hold empty cells; a row whose Id is
			// DBNull is treated as a new point in dtDataTable_RowChanged.
			dt.Columns["X"].AllowDBNull = true;
			dt.Columns["Y"].AllowDBNull = true;
			dt.Columns["Id"].AllowDBNull = true;

			// The view shows the highest height first, so a grid row's position is not its index
			// in ltm. The Id column carries that index instead.
			dt.DefaultView.Sort = "X DESC";

			// These handlers pass grid edits and deletes on to ltm; they must be attached before
			// ShowTable so that its guarded fill is the first change they see.
			dt.RowChanged += new DataRowChangeEventHandler (dtDataTable_RowChanged);
			dt.RowDeleting += new DataRowChangeEventHandler (dtDataTable_RowDeleting);

			m_dgts = new DataGridTableStyle ();
			m_dgts.MappingName = "LinTank";

			int numberOfColumns = dt.Columns.Count;
			dataGrid1.SelectionBackColor = viewSettings.TableSelectionBackColor;

			// instantiate the delegate
			delegateGetColorRowCol getNewColorHandlerRowCol = new delegateGetColorRowCol (dataGrid1.MyGetColorRowCol);

			// Column width is one seventh of the usable grid width, capped at 100; for instance a
			// 312-pixel grid with a 35-pixel row header gives (312-35-50)/7 = 32.
			int colWidth = (dataGrid1.Width - dataGrid1.RowHeaderWidth - 50) / 7;
			if (colWidth > 100)
			{
				colWidth = 100;
			}

			// One coloured column style is created per DataTable column, in the same order; the
			// colour callback is given the column index.
			for (int i = 0; i < numberOfColumns; i++)
			{
				DataGridColoredTextBoxColumn tb1 = new DataGridColoredTextBoxColumn (getNewColorHandlerRowCol, i);

				tb1.MappingName = dt.Columns[i].ColumnName;
				tb1.NullText = "";
				tb1.Width = colWidth;
				tb1.Alignment = HorizontalAlignment.Right;
				if (i == colVsX)
					tb1.Format = lengthFmt;
				if (i == colVsY)
					tb1.Format = volumeFmt;

				m_dgts.GridColumnStyles.Add (tb1);
			}
			this.dataGrid1.DataSource = dt;
			this.dataGrid1.TableStyles.Add (m_dgts);

			m_dgts.GridColumnStyles[colVsX].ReadOnly = false;
			m_dgts.GridColumnStyles[colVsY].ReadOnly = false;
			// Id is never user-editable; ShowTable also sets its width to 0, so it stays hidden.
			m_dgts.GridColumnStyles["Id"].ReadOnly = true;

			ShowTable ();

			// Offline, the measured-height box is made editable. CallbackMessage then stops
			// overwriting it, because it returns early when that box is not read-only.
			if (arg.Context.CommunicationPossible == false)
				sgTextActualHeight.Readonly = false;

			dataGrid1.Refresh ();
			dataGrid1.CurrentRowIndex = 0;
			return true;
		}

		/// <summary>
		/// Allows leaving the page only if the table has rows and one of them is the origin point
		/// (height 0, volume 0). It then copies ltm's percent table and its scaling into device
		/// variables.
		/// </summary>
		public override bool ValidatePage ()
		{
			// Rows are read from the underlying DataTable in insertion order, not from the sorted
			// view.
			int RowCount = ((DataTable) dataGrid1.DataSource).Rows.Count;
			if (RowCount == 0)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox (arg.Dictionary.Text ("VogelM_sId_211103_161427"));
				return false;
			}

			bool bValue = false;

			for (int i = 0; i < RowCount; i++)
			{
				// Each row is read by position, so column 0 must stay X and column 1 Y; a row with
				// an empty cell holds DBNull and is skipped.
				if (((DataTable) dataGrid1.DataSource).Rows[i].IsNull (0) || ((DataTable) dataGrid1.DataSource).Rows[i].IsNull (1))
					continue;
				// Both casts require the X and Y columns to keep their double type.
				double x = (double) ((DataTable) dataGrid1.DataSource).Rows[i].ItemArray[0];
				double y = (double) ((DataTable) dataGrid1.DataSource).Rows[i].ItemArray[1];
				// The search stops at the first row whose height and volume are both exactly 0;
				// without such a row the same message as for an empty table is shown.
				if (x == 0 && y == 0)
				{
					bValue = true;
					break;
				}
			}
			if (bValue == false)
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox (arg.Dictionary.Text ("VogelM_sId_211103_161427"));
				return false;
			}

			if (func.IsMet8xx (arg))
			{
				// MET specific

				int block = 127 + arg.BlockNo;
				InstanceVariableArray v = (InstanceVariableArray) arg.Variables.GetVariable ("LinTabX", "LT", block);
				InstanceVariableArray vv = (InstanceVariableArray) arg.Variables.GetVariable ("LinTabY", "LT", block);
				// Indices 0 to 31 are written; entries past the end of the percent table are
				// padded with 100, so with 5 points, entries 5 to 31 are all 100.
				for (int k = 0; k <= 31; k++)
				{
					if (k < ltm.PercentTable.Pts.Count)
					{
						v.Variables[k].ValueDbl = ltm.PercentTable.Pts[k].X;
						vv.Variables[k].ValueDbl = ltm.PercentTable.Pts[k].Y;
					}
					else
					{
						v.Variables[k].ValueDbl = 100;
						vv.Variables[k].ValueDbl = 100;
					}
				}

				// Each written variable is marked as changed offline so that the new values are
				// taken up as pending changes.
				arg.Variables.GetVariable ("LinTabX", "LT", block).SetOfflineChanged ();
				arg.Variables.GetVariable ("LinTabY", "LT", block).SetOfflineChanged ();
				// Scaled
				arg.Variables.GetVariable ("FbScalingMax", "FB", arg.BlockNo).ValueDbl = ltm.Scale100;
				arg.Variables.GetVariable ("FbScalingMin", "FB", arg.BlockNo).ValueDbl = 0;
				arg.Variables.GetVariable ("FbScalingUnitGroupSel", "FB", arg.BlockNo).ValueDbl = 2; // v, V, %, mA
				arg.Variables.GetVariable ("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt = scalingUnit; // [l]
				// The adjustment end points come from distance values for a distance-measuring
				// manager and from height values otherwise.
				if (ltm is LinTabManagerPlicsLightForDistanceMeasurement)
				{
					arg.Variables.GetVariable ("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl =
						((LinTabManagerPlicsLightForDistanceMeasurement) ltm).AdjDist100;
					arg.Variables.GetVariable ("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl =
						((LinTabManagerPlicsLightForDistanceMeasurement) ltm).AdjDist0;
				}
				else
				{
					arg.Variables.GetVariable ("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl =
						((LinTabManagerPlicsLightForPressureMeasurement) ltm).AdjHeight100;
					arg.Variables.GetVariable ("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl =
						((LinTabManagerPlicsLightForPressureMeasurement) ltm).AdjHeight0;
				}

				arg.Variables.GetVariable ("FbScalingMax", "FB", arg.BlockNo).SetOfflineChanged ();
				arg.Variables.GetVariable ("FbScalingMin", "FB", arg.BlockNo).SetOfflineChanged ();
				arg.Variables.GetVariable ("FbScalingUnitGroupSel", "FB", arg.BlockNo).SetOfflineChanged ();
				arg.Variables.GetVariable ("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineChanged ();
				arg.Variables.GetVariable ("FbAdjustMaxPhysical", "FB", arg.BlockNo).SetOfflineChanged ();
				arg.Variables.GetVariable ("FbAdjustMinPhysical", "FB", arg.BlockNo).SetOfflineChanged ();
			}
			else
			{
				InstanceVariableArray AC_X = (InstanceVariableArray) arg.Variables.GetVariable ("LinTabX");
				InstanceVariableArray AD_Y = (InstanceVariableArray) arg.Variables.GetVariable ("LinTabY");
				// Same padding as the other branch: indices past the last percent point get 100
				// for both X and Y.
				for (int k = 0; k <= 31; k++)
				{
					if (k < ltm.PercentTable.Pts.Count)
					{
						AC_X.Variables[k].ValueDbl = ltm.PercentTable.Pts[k].X;
						AD_Y.Variables[k].ValueDbl = ltm.PercentTable.Pts[k].Y;
					}
					else
					{
						AC_X.Variables[k].ValueDbl = 100;
						AD_Y.Variables[k].ValueDbl = 100;
					}
				}
				arg.Variables.GetVariable ("LinTabX").SetOfflineChanged ();
				arg.Variables.GetVariable ("LinTabY").SetOfflineChanged ();

				// PA devices take output-scale variables, set through SetOfflineValue. Both
				// branches here read the adjustment values from the distance-measuring manager
				// type.
				if (func.IsPa (arg))
				{
					arg.Variables.GetVariable ("PA_FB1_OutScale_HiScale").SetOfflineValue (ltm.Scale100);
					arg.Variables.GetVariable ("PA_FB1_OutScale_LoScale").SetOfflineValue (0);
					arg.Variables.GetVariable ("PA_FB1_OutScale_UnitCode").SetOfflineValue (scalingUnit);
					arg.Variables.GetVariable ("Level_AdjustmentData_MaxPhysicalValue").SetOfflineValue (((LinTabManagerPlicsLightForDistanceMeasurement) ltm).AdjDist100);
					arg.Variables.GetVariable ("Level_AdjustmentData_MinPhysicalValue").SetOfflineValue (((LinTabManagerPlicsLightForDistanceMeasurement) ltm).AdjDist0);
				}
				else
				{
					// no PA
					arg.Variables.GetVariable ("Level_Scaling_MaxScaledValue").SetOfflineValue (ltm.Scale100);
					arg.Variables.GetVariable ("Level_Scaling_MinScaledValue").SetOfflineValue (0);
					arg.Variables.GetVariable ("UnitGroup_ScalingUnitGroup").SetOfflineValue (2); // v, V, %, mA
					arg.Variables.GetVariable ("Level_Scaling_ScalingUnit").SetOfflineValue (scalingUnit); // [l]
					arg.Variables.GetVariable ("Level_AdjustmentData_MaxPhysicalValue").SetOfflineValue (((LinTabManagerPlicsLightForDistanceMeasurement) ltm).AdjDist100);
					arg.Variables.GetVariable ("Level_AdjustmentData_MinPhysicalValue").SetOfflineValue (((LinTabManagerPlicsLightForDistanceMeasurement) ltm).AdjDist0);
				}
			}
			return true;
		}

		/// <summary>
		/// Handles replies from the communication layer. For a dynamic-values read it derives the
		/// current filling height and shows it in sgTextActualHeight; for a simulation job it hides
		/// the communication display. It returns "0" only on the early exit and "1" otherwise.
		/// </summary>
		public override string CallbackMessage (string messageType, object messageData)
		{
			if (messageData is CommServiceResult) // callback from readPV
			{
				CommServiceResult csr = messageData as CommServiceResult;

				if (csr.JobType == CommJob.JobTypes.dynamicValues.ToString ())
				{
			// An editable measured-height box means offline manual entry, so device readings must
			// not overwrite what the user typed.
			if (!sgTextActualHeight.Readonly)
				return "0";
					
					// A failed read, or a read before ltm exists, marks only the distance as
					// unavailable; the height box is then refilled from whatever
					// LinAssist_ActualHeight already holds.
					if (csr.Success == 1 && ltm != null)
					{
						if (func.IsMet8xx (arg))
						{
							// MET specific
							string id = "MST_00" + arg.BlockNo.ToString();

							XmlElement err = (csr.SpecificData as CsrDynValues).GetDynValues ();

				XmlElement elAnalogNode = (XmlElement)err.SelectSingleNode(id);
				if (elAnalogNode!=null)
				{
					XmlElement specDNode = (XmlElement)elAnalogNode.SelectSingleNode("MW_phys");
					if (specDNode!=null)
					{
					// For distance measurement, height = empty distance minus measured distance,
					// for example 5.000 - 1.250 = 3.750. Otherwise the measured value plus the
					// socket correction is the height.
					if (ltm is LinTabManagerPlicsLightForDistanceMeasurement)
					{
						arg.Variables.GetVariable("LinAssist_ActualDistance").ValueStr = specDNode.GetAttribute("valueStr");

						double actualGaugeHeight = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl -
							DtmMethodsBase.DoubleParse(specDNode.GetAttribute("valueStr"));
							
						arg.Variables.GetVariable("LinAssist_ActualHeight").SetOnlineValue(DocumentationUtil.FormattedValue (actualGaugeHeight,
								arg.Variables.GetVariable ("FbAdjustFormat", "FB", arg.BlockNo).ValueInt));
					}
					else
					{
						double actualGaugeHeight = arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl + 
							DtmMethodsBase.DoubleParse(specDNode.GetAttribute("valueStr"));
						arg.Variables.GetVariable("LinAssist_ActualHeight").SetOnlineValue(DocumentationUtil.FormattedValue (actualGaugeHeight,
								arg.Variables.GetVariable ("FbAdjustFormat", "FB", arg.BlockNo).ValueInt));
					}
					}
					else
					{
						// A missing measured-value child or block node replaces both distance and
						// height with "---".
						arg.Variables.GetVariable("LinAssist_ActualDistance").ValueStr = "---";						
						arg.Variables.GetVariable("LinAssist_ActualHeight").ValueStr = "---";
					}
				}
				else
				{
					arg.Variables.GetVariable("LinAssist_ActualDistance").ValueStr = "---";					
					arg.Variables.GetVariable("LinAssist_ActualHeight").ValueStr = "---";				
				}
			}
					else
					{
						// 53x | Puls 10/20

						XmlElement err = (csr.SpecificData as CsrDynValues).GetDynValues ();
						if (err != null)
						{
							// Other devices report the distance as a DynVal element matched by its
							// name attribute. Height is again empty distance minus distance,
							// formatted with the page's length decimals. If GetDynValues returns
							// null, nothing is changed.
							string dynValId = "Level_PhysicalDistanceAndHeightValues_Value1";
							XmlElement errorNode = (XmlElement)err.SelectSingleNode("DynVal[@name=\"" + dynValId + "\"]");
							if (errorNode!=null)
							{
								arg.Variables.GetVariable("LinAssist_ActualDistance").ValueStr = errorNode.GetAttribute("valueStr");

								double actualGaugeHeight = arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl -
									DtmMethodsBase.DoubleParse(errorNode.GetAttribute("valueStr"));
							
								arg.Variables.GetVariable("LinAssist_ActualHeight").SetOnlineValue(DocumentationUtil.FormattedValue (actualGaugeHeight,
									lengthFormat));
							}
							else
							{
								arg.Variables.GetVariable("LinAssist_ActualDistance").ValueStr = "---";						
								arg.Variables.GetVariable("LinAssist_ActualHeight").ValueStr = "---";
							}												
						}
					}
				}
				else
				{
					arg.Variables.GetVariable("LinAssist_ActualDistance").ValueStr = "---";
				}
				// The box always shows the variable's current string, which may be a new value,
				// "---" or the previous reading.
				sgTextActualHeight.CurrentValue = arg.Variables.GetVariable("LinAssist_ActualHeight").ValueStr;
			}

				// Checked for every CommServiceResult, independent of the dynamic-values branch
				// above.
				if (csr.JobType == CommJob.JobTypes.simulation.ToString ())
				{
					base.hideCommunication();
				}
			}
			return "1";
		}
		#endregion

		#region My Functions

		/// <summary>
		/// Rebuilds every grid row from ltm's scaled table, sets each row's Id to its point index,
		/// then hides the Id column and redraws the graph. bNoRefresh keeps these programmatic row
		/// changes from being sent back into ltm.
		/// </summary>
		private void ShowTable ()
		{
			bool oldNoRefresh = bNoRefresh;
			bNoRefresh = true;

			int tableRows = ltm.ScaledTable.Pts.Count;

			// A two-point table whose second point has volume 0 is shown as a single row, so the
			// grid holds only the first point until real data replaces the second.
			if (tableRows == 2)
			{
				if (ltm.ScaledTable.Pts[1].Y == 0)
				{
					tableRows = 1;
				}
			}

			DataTable dt = (this.dataGrid1.DataTableSource);
			// Clearing and refilling with bNoRefresh set discards any pending new-row edit as
			// well, which is how the 33-point rejection in dtDataTable_RowChanged removes the
			// rejected row.
			dt.Clear ();

			for (int i = 0; i < tableRows; i++)
			{
				DataRow dr = dt.NewRow ();
				dr[colVsX] = ltm.ScaledTable.Pts[i].X;
				dr[colVsY] = ltm.ScaledTable.Pts[i].Y;
				dr["Id"] = i;
				dt.Rows.Add (dr);
			}

			m_dgts.GridColumnStyles["Id"].Width = 0;
			dataGrid1.ResizeColumns ();

			ShowPicture ();

			if (oldNoRefresh == false)
			{
				bNoRefresh = false;
			}
		}

		/// <summary>
		/// Applies a user edit of one grid row to ltm: a row without Id adds a point, and a row
		/// with Id changes that point's height or volume. After a change, every row's Id is looked
		/// up again by height, because adding or moving a point can shift indices in the scaled
		/// table.
		/// </summary>
		private void dtDataTable_RowChanged (object sender, DataRowChangeEventArgs e)
		{
			Debug.WriteLine ("dtDataTable_RowChanged " + bNoRefresh);

			if (bNoRefresh == false)
			{
				float x;
				float y;
				DataRow dr = e.Row;
				DataTable dt = sender as DataTable;

				// Cells are parsed from their string form, so an empty (DBNull) cell is passed to
				// FloatParse as an empty string.
				x = DtmMethodsBase.FloatParse (dr[colVsX].ToString ());
				y = DtmMethodsBase.FloatParse (dr[colVsY].ToString ());

				int id = 0;
				bool dirty = false;

				// Add a point if needed
				if (dr["Id"] == DBNull.Value)
				{
					// Check max number of points
					if (ltm.ScaledTable.Pts.Count >= 33)
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox (arg.Dictionary.Text ("jonas_sId_5", "33"));
						ShowTable ();
						return;
					}

					// Get number of points
					int numPoints = ltm.PercentTable.Pts.Count;

					// The two-point placeholder (second volume 0, as hidden by ShowTable) is
					// overwritten as point 1 instead of adding a third point.
					if (numPoints == 2 && ltm.ScaledTable.Pts[1].Y == 0)
					{
						id = 1;
						ltm.ChangeScaledTablePointVolume (y, id);
						ltm.ChangeScaledTablePointHeight (x, id);
						dirty = true;
					}
					else
					{
						// Adding may be refused by ltm; in that case nothing counts as changed and
						// the Ids are not reassigned.
						bool added = ltm.AddScaledTablePoint (x, y);
						dirty |= added;
					}
				}
				else
				{
					// An existing row carries its point index in Id, so only a value that differs
					// from ltm is written back, and volume is changed before height.
					id = (int) dr["Id"];

					if (ltm.ScaledTable.Pts[id].Y != y)
					{
						ltm.ChangeScaledTablePointVolume (y, id);
						dirty = true;
					}

					if (ltm.ScaledTable.Pts[id].X != x)
					{
						ltm.ChangeScaledTablePointHeight (x, id);
						dirty = true;
					}
				}

				if (dirty) // update id's
				{
					bool oldNoRefresh = bNoRefresh;
					// Writing Id into rows raises RowChanged again, so the handler is silenced
					// while Ids are reassigned.
					bNoRefresh = true;

					id = 0;
					// The edited row's new Id is the index ltm now holds for its height; only an
					// exact height match updates it.
					LinTable.Matching m = ltm.ScaledTable.FindXPt (x, out id);
					if (m == LinTable.Matching.exactMatch)
					{
						float currentPercentX = ltm.PercentTable.Pts[id].X;
						ltm.ScaledTable.FindXPt (x, out id);
						dr["Id"] = id;
					}

					// Every row is matched by height again, since an insert or move in the scaled
					// table renumbers the later points.
					foreach (DataRow tableRow in dt.Rows)
					{
						id = 0;
						x = DtmMethodsBase.FloatParse (tableRow[colVsX].ToString ());
						m = ltm.ScaledTable.FindXPt (x, out id);
						if (m == LinTable.Matching.exactMatch)
						{
							float currentPercentX = ltm.PercentTable.Pts[id].X;
							ltm.ScaledTable.FindXPt (x, out id);
							tableRow["Id"] = id;
						}
					}

					// restore refresh
					if (oldNoRefresh == false)
					{
						bNoRefresh = false;
					}
				}
				// The graph is redrawn after every handled edit, including ones that changed
				// nothing.
				ShowPicture ();
			}
		}

		/// <summary>
		/// Removes the point whose index is in the deleted row's Id column (column 2) from ltm. It
		/// then renumbers the remaining rows by height, because the indices after the removed point
		/// have shifted.
		/// </summary>
		private void dtDataTable_RowDeleting (object sender, DataRowChangeEventArgs e)
		{
			ltm.DeleteTablePoint ((int)e.Row[2]);

			// The remaining rows get their Ids looked up again by height, as the scaled table
			// indices have moved.
			bool oldNoRefresh = bNoRefresh;
			bNoRefresh = true;
			DataTable dt = sender as DataTable;
			foreach (DataRow tableRow in dt.Rows)
			{
				// The row being deleted, and rows already marked deleted, are skipped, since their
				// cells can no longer be read as current values.
				if (tableRow == e.Row || tableRow.RowState == DataRowState.Deleted)
					continue;
				int id = 0;
				float x = DtmMethodsBase.FloatParse (tableRow[colVsX].ToString ());
				if (ltm.ScaledTable.FindXPt (x, out id) == LinTable.Matching.exactMatch)
					tableRow["Id"] = id;
			}
			if (oldNoRefresh == false)
			{
				bNoRefresh = false;
			}

			ShowPicture ();
		}

		/// <summary>
		/// Draws the percent table (height % against volume %, both 0 to 100) into the picture box
		/// at the box's current size.
		/// </summary>
		private void ShowPicture ()
		{
			// Copy to double (unnecessary in this project)
			double[] X = new double[ltm.PercentTable.Pts.Count];
			double[] Y = new double[ltm.PercentTable.Pts.Count];
			for (int i = 0; i < ltm.PercentTable.Pts.Count; i++)
			{
				X[i] = ltm.PercentTable.Pts[i].X;
				Y[i] = ltm.PercentTable.Pts[i].Y;
			}


			try
			{
				float yMin = 0;
				float yMax = 100;
				string yCaption="V %";
				string xCaption="H %";
				if (arg.Dictionary!=null)
				{
				// The axis captions use the first letter of the dictionary text; an empty text
				// makes Substring throw, and the catch below then leaves the picture box without
				// an image.
				xCaption = arg.Dictionary.Text ("78").Substring(0,1)+ " %";
				yCaption = arg.Dictionary.Text ("2610").Substring(0,1)+ " %";
				}
				pictureBoxLtb.Image = LintabGraphFlex80.GetBitmap (X, Y, pictureBoxLtb.Width, pictureBoxLtb.Height, System.Drawing.Color.White, false, yMin, yMax, xCaption, yCaption);
			}
			catch (Exception)
			{
				pictureBoxLtb.Image = null;
			}
		}
		#endregion Private methods

		/// <summary>
		/// Takes the current height (the measured one online, the typed one offline) together with
		/// the typed volume as a support point. An existing point at exactly that height has its
		/// volume replaced; otherwise a new point is added if there is room. Afterwards the grid is
		/// rebuilt and the change is reported.
		/// </summary>
		private void buttonImport_Click (object sender, EventArgs e)
		{
			float height=0;
			
			if (arg.Context.CommunicationPossible)
				height = DtmMethodsBase.FloatParse (sgTextActualHeight.CurrentValue);
			
			else 
				height = DtmMethodsBase.FloatParse (sgTextBoxManualHeight.CurrentValue);

			float value = DtmMethodsBase.FloatParse (sgTextBoxNewVolume.CurrentValue);
			bool deleteTablesExceptFirstPoint = false;
			if (ltm is LinTabManagerPlicsLightForDistanceMeasurement)
				deleteTablesExceptFirstPoint = height > ((LinTabManagerPlicsLightForDistanceMeasurement) ltm).AdjDist100 || ltm.Scale100 == 0;
			else
				deleteTablesExceptFirstPoint = height > ((LinTabManagerPlicsLightForPressureMeasurement) ltm).AdjHeight100 ||
				                               ltm.Scale100 == 0;

			//vorhandene Stuetzstelle aendern oder neue hinzufuegen
			int id = 0;
			// Heights must match exactly for the existing point to be reused; for example 1.250
			// against 1.2501 adds a second point.
			if (ltm.ScaledTable.FindXPt (height, out id) == LinTable.Matching.exactMatch)
			{
				ltm.ChangeScaledTablePointVolume(value, id);
			}
			else
			{
				// Check max number of points
				if (ltm.ScaledTable.Pts.Count >= 33)
				{
					arg.Context.SpecificFunctionContext.FdtExclamationBox (arg.Dictionary.Text ("jonas_sId_5",
					                                                                            "33"));
					return;
				}

				if (ltm.AddScaledTablePoint (height, value) && deleteTablesExceptFirstPoint)
				{
				}
			}

			// The grid is rebuilt from ltm rather than patched, which also refreshes every row's
			// Id.
			ShowTable ();

			navigator.BlockStepForward = false;
			// Forward navigation is unblocked and the base page is told that data changed.
			base.onDataChanged();
		}

		private void LinearizationAssistentTankTablePage2_Resize (object sender, EventArgs e)
		{
			// Keeps the grid's bottom edge 12 pixels above the bottom of panelEdit.
			dataGrid1.Height = panelEdit.Height - dataGrid1.Top - 12;
		}

		private void menuItemDeleteList_Click (object sender, EventArgs e)
		{
			// Clearing is delegated to the grid; this handler itself does not touch ltm.
			dataGrid1.ClearData ();
		}

		/// <summary>
		/// Moves the current row to the clicked cell's row when they differ.
		/// </summary>
		private void dataGrid1_Click (object sender, EventArgs e)
		{
			int oldRowIndex = dataGrid1.CurrentRowIndex;
			int newRowIndex = dataGrid1.CurrentCell.RowNumber;

			if (oldRowIndex != newRowIndex) // kein Selektieren durch click-event
			{
				dataGrid1.CurrentRowIndex = newRowIndex;
			}
		}

		private void menuItemDeleteLine_Click (object sender, EventArgs e)
		{
			// Deleting the current line is delegated to the grid.
			dataGrid1.DeleteCurrentLine ();
		}

		private void dataGrid1_ShowContextMenu (object sender, Point pCurrentPosition)
		{
			contextMenu1.Show (dataGrid1, pCurrentPosition);
		}

		private void radioButtonActualValue_CheckedChanged (object sender, EventArgs e)
		{
			// Switches the height input back to the device-measured box.
			sgTextBoxManualHeight.Visible = false;
			sgTextActualHeight.Visible = true;
		}


		/// <summary>
		/// The import button is enabled only for a non-empty volume; an empty string disables it
		/// again.
		/// </summary>
		private void sgTextBoxNewVolume_ValueChanged(object sender, EventArgs e)
		{
			if(sgTextBoxNewVolume.CurrentValue=="")
			buttonImport.Enabled = false;
			else
			buttonImport.Enabled = true;
		}

	}
}
