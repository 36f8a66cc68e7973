/*
 * A setup-assistant wizard page that shows and edits the level adjustment: two percent values and
 * the two physical values they correspond to. It also shows the live distances to the level and,
 * for interface applications, to the interface layer, plus the fault-current behaviour and 4/20 mA
 * mapping on HART devices. initPage labels and binds the controls, then, when communication is
 * possible, blocks navigation and starts a non-synchronized upload. CallbackMessage handles the
 * upload, download, dynamic-value and echo-curve results and releases navigation again. Edits set
 * downloadRequired, which StartAsynchronousAction uses to choose between a download and only
 * storing the comparison echo curve, and ValidatePage copies the level adjustment into the
 * interface adjustment before the wizard moves on.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class AdjustmentInterfacePage : AssistentPageBase
	{
		/// <summary>
		/// This is true once any adjustment or fault-behaviour value has been edited.
		/// </summary>
		private bool downloadRequired = false;

		/// <summary>
		/// Set once in initPage from IsHart and false until then. updateControls, showCurrentMinMax
		/// and the upload list in initPage all branch on it.
		/// </summary>
		bool isHART;
		
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelHeader;
		private ZALVAREN.EddDtmSuite.sgControls.sgLabel sgLabelLevel;
		private System.Windows.Forms.PictureBox pictureBoxAdjLevel;
		private System.ComponentModel.IContainer components;
		private sgNote sgNoteInterfaceAbgleich;
		private sgTextBoxAssistent sgTextBoxLevelCorMax;
		private sgTextBoxAssistent sgTextBoxLevelCorMin;
		private sgTextBoxAssistent sgTextBoxLevelMin;
		private sgTextBoxAssistent sgTextBoxLevelMax;
		private sgTextBoxAssistent sgTextBoxPhysicalValue;
		private sgLabel sgLabelCurrentOutput;
		private sgDropdownListAssistent sgDropdownListFalse;
		private sgTextBoxAssistent sgTextBoxCurrentMax;
		private sgTextBoxAssistent sgTextBoxCurrentMin;
		/// <summary>
		/// Replaced by a fresh generator on every showInfo call rather than reused.
		/// </summary>
		private PictureGenerator pictGen;
        
		/// <summary>
		/// The ...1 trio belongs to sgTextBoxPhysicalValue. The ...2 trio below belongs to
		/// sgTextBoxInterfacePhysicalValue and is only requested for interface applications. All
		/// six are empty strings until initPage assigns them.
		/// </summary>
		string parNameMW = "";
		string parNameMWUnit = "";
		string parNameMWStatus = "";
		string parNameInterfaceMW = "";
		string parNameInterfaceMWUnit = "";
		string parNameInterfaceMWStatus = "";
		private sgTextBoxAssistent sgTextBoxInterfacePhysicalValue;
		/// <summary>
		/// Used as a one-shot delay: a successful download enables it with a 1000 ms interval, and
		/// its own Tick handler disables it.
		/// </summary>
		private Timer timer1;


		public AdjustmentInterfacePage()
		{
			// This only creates, places and wires the controls. No variable is bound to them until
			// initPage runs.
			InitializeComponent();
			// The base page is expected to enforce this minimum size when laying out the wizard.
			this.minimumSize = new System.Drawing.Size(750, 300);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Only the designer container is disposed here, and timer1 belongs to it because
				// it was created with this.components. base.Dispose runs whether disposing is true
				// or false.
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Only the four adjustment boxes and the fault dropdown get ValueChanged handlers, so the
		/// distance and current boxes can never set downloadRequired. Each SetChildIndex(…, 0)
		/// brings its control to the front, so the control moved last ends up on top.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AdjustmentInterfacePage));
            this.pictureBoxAdjLevel = new System.Windows.Forms.PictureBox();
            this.sgLabelLevel = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgLabelHeader = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgNoteInterfaceAbgleich = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgTextBoxLevelMax = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxLevelCorMax = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxLevelCorMin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxLevelMin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxPhysicalValue = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgLabelCurrentOutput = new ZALVAREN.EddDtmSuite.sgControls.sgLabel();
            this.sgDropdownListFalse = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
            this.sgTextBoxCurrentMax = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxCurrentMin = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.sgTextBoxInterfacePhysicalValue = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgTextBoxAssistent();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panelPicture.SuspendLayout();
            this.panelPicture.Controls.Add(this.sgTextBoxInterfacePhysicalValue);
            this.panelPicture.Controls.Add(this.sgTextBoxCurrentMin);
            this.panelPicture.Controls.Add(this.sgTextBoxCurrentMax);
            this.panelPicture.Controls.Add(this.sgLabelCurrentOutput);
            this.panelPicture.Controls.Add(this.sgDropdownListFalse);
            this.panelPicture.Controls.Add(this.sgTextBoxPhysicalValue);
            this.panelPicture.Controls.Add(this.sgTextBoxLevelCorMin);
            this.panelPicture.Controls.Add(this.sgTextBoxLevelMin);
            this.panelPicture.Controls.Add(this.sgTextBoxLevelCorMax);
            this.panelPicture.Controls.Add(this.sgTextBoxLevelMax);
            this.panelPicture.Controls.Add(this.sgNoteInterfaceAbgleich);
            this.panelPicture.Controls.Add(this.sgLabelHeader);
            this.panelPicture.Controls.Add(this.sgLabelLevel);
            this.panelPicture.Controls.Add(this.pictureBoxAdjLevel);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(824, 568);
            this.panelPicture.Controls.SetChildIndex(this.pictureBoxAdjLevel, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelLevel, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelHeader, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgNoteInterfaceAbgleich, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxLevelMax, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxLevelCorMax, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxLevelMin, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxLevelCorMin, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxPhysicalValue, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgDropdownListFalse, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgLabelCurrentOutput, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxCurrentMax, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxCurrentMin, 0);
            this.panelPicture.Controls.SetChildIndex(this.sgTextBoxInterfacePhysicalValue, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Location = new System.Drawing.Point(0, 600);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(824, 16);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(824, 32);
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
            this.vvoProgressBar1.Size = new System.Drawing.Size(824, 36);
            // 
            // pictureBoxAdjLevel
            // 
            this.pictureBoxAdjLevel.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxAdjLevel.Image")));
            this.pictureBoxAdjLevel.Location = new System.Drawing.Point(268, 224);
            this.pictureBoxAdjLevel.Name = "pictureBoxAdjLevel";
            this.pictureBoxAdjLevel.Size = new System.Drawing.Size(450, 190);
            this.pictureBoxAdjLevel.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureBoxAdjLevel.TabIndex = 43;
            this.pictureBoxAdjLevel.TabStop = false;
            // 
            // sgLabelLevel
            // 
            this.sgLabelLevel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelLevel.HelpLink = null;
            this.sgLabelLevel.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Ident1;
            this.sgLabelLevel.Label = "Abgleich";
            this.sgLabelLevel.Location = new System.Drawing.Point(8, 136);
            this.sgLabelLevel.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelLevel.MeasValueStatusSymbolInfo = "";
            this.sgLabelLevel.Name = "sgLabelLevel";
            this.sgLabelLevel.Size = new System.Drawing.Size(544, 24);
            this.sgLabelLevel.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgLabelLevel.TabIndex = 51;
            this.sgLabelLevel.ToolTip = null;
            this.sgLabelLevel.ToolTipStatus = null;
            // 
            // sgLabelHeader
            // 
            this.sgLabelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelHeader.HelpLink = null;
            this.sgLabelHeader.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgLabelHeader.Label = "Abgleich";
            this.sgLabelHeader.Location = new System.Drawing.Point(8, 48);
            this.sgLabelHeader.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelHeader.MeasValueStatusSymbolInfo = "";
            this.sgLabelHeader.Name = "sgLabelHeader";
            this.sgLabelHeader.Size = new System.Drawing.Size(808, 24);
            this.sgLabelHeader.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgLabelHeader.TabIndex = 55;
            this.sgLabelHeader.ToolTip = null;
            this.sgLabelHeader.ToolTipStatus = null;
            // 
            // sgNoteInterfaceAbgleich
            // 
            this.sgNoteInterfaceAbgleich.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteInterfaceAbgleich.HelpLink = null;
            this.sgNoteInterfaceAbgleich.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgNoteInterfaceAbgleich.Label = "Der angegebene Wert bezieht sich auf die Distanz";
            this.sgNoteInterfaceAbgleich.Location = new System.Drawing.Point(8, 80);
            this.sgNoteInterfaceAbgleich.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteInterfaceAbgleich.MeasValueStatusSymbolInfo = "";
            this.sgNoteInterfaceAbgleich.Name = "sgNoteInterfaceAbgleich";
            this.sgNoteInterfaceAbgleich.Size = new System.Drawing.Size(848, 48);
            this.sgNoteInterfaceAbgleich.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgNoteInterfaceAbgleich.TabIndex = 62;
            this.sgNoteInterfaceAbgleich.ToolTip = null;
            this.sgNoteInterfaceAbgleich.ToolTipStatus = null;
            // 
            // sgTextBoxLevelMax
            // 
            this.sgTextBoxLevelMax.CurrentUnit = "";
            this.sgTextBoxLevelMax.CurrentValue = null;
            this.sgTextBoxLevelMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.XLarge;
            this.sgTextBoxLevelMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Int;
            this.sgTextBoxLevelMax.FormatInfo = 0;
            this.sgTextBoxLevelMax.HelpLink = null;
            this.sgTextBoxLevelMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxLevelMax.Label = "Max.-Abgleich";
            this.sgTextBoxLevelMax.Location = new System.Drawing.Point(48, 256);
            this.sgTextBoxLevelMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxLevelMax.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxLevelMax.Name = "sgTextBoxLevelMax";
            this.sgTextBoxLevelMax.Readonly = false;
            this.sgTextBoxLevelMax.Size = new System.Drawing.Size(352, 24);
            this.sgTextBoxLevelMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgTextBoxLevelMax.TabIndex = 63;
            this.sgTextBoxLevelMax.ToolTip = null;
            this.sgTextBoxLevelMax.ToolTipStatus = null;
            this.sgTextBoxLevelMax.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxLevelMax.ValueChanged += new System.EventHandler(this.sgTextBoxLevelMax_ValueChanged);
            // 
            // sgTextBoxLevelCorMax
            // 
            this.sgTextBoxLevelCorMax.CurrentUnit = "";
            this.sgTextBoxLevelCorMax.CurrentValue = null;
            this.sgTextBoxLevelCorMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.XLarge;
            this.sgTextBoxLevelCorMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Int;
            this.sgTextBoxLevelCorMax.FormatInfo = 0;
            this.sgTextBoxLevelCorMax.HelpLink = null;
            this.sgTextBoxLevelCorMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxLevelCorMax.Label = "entspricht";
            this.sgTextBoxLevelCorMax.Location = new System.Drawing.Point(48, 280);
            this.sgTextBoxLevelCorMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxLevelCorMax.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxLevelCorMax.Name = "sgTextBoxLevelCorMax";
            this.sgTextBoxLevelCorMax.Readonly = false;
            this.sgTextBoxLevelCorMax.Size = new System.Drawing.Size(352, 24);
            this.sgTextBoxLevelCorMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgTextBoxLevelCorMax.TabIndex = 64;
            this.sgTextBoxLevelCorMax.ToolTip = null;
            this.sgTextBoxLevelCorMax.ToolTipStatus = null;
            this.sgTextBoxLevelCorMax.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxLevelCorMax.ValueChanged += new System.EventHandler(this.sgTextBoxLevelCorMax_ValueChanged);
            // 
            // sgTextBoxLevelCorMin
            // 
            this.sgTextBoxLevelCorMin.CurrentUnit = "";
            this.sgTextBoxLevelCorMin.CurrentValue = null;
            this.sgTextBoxLevelCorMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.XLarge;
            this.sgTextBoxLevelCorMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Int;
            this.sgTextBoxLevelCorMin.FormatInfo = 0;
            this.sgTextBoxLevelCorMin.HelpLink = null;
            this.sgTextBoxLevelCorMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxLevelCorMin.Label = "entspricht";
            this.sgTextBoxLevelCorMin.Location = new System.Drawing.Point(48, 368);
            this.sgTextBoxLevelCorMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxLevelCorMin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxLevelCorMin.Name = "sgTextBoxLevelCorMin";
            this.sgTextBoxLevelCorMin.Readonly = false;
            this.sgTextBoxLevelCorMin.Size = new System.Drawing.Size(352, 24);
            this.sgTextBoxLevelCorMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgTextBoxLevelCorMin.TabIndex = 66;
            this.sgTextBoxLevelCorMin.ToolTip = null;
            this.sgTextBoxLevelCorMin.ToolTipStatus = null;
            this.sgTextBoxLevelCorMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxLevelCorMin.ValueChanged += new System.EventHandler(this.sgTextBoxLevelCorMin_ValueChanged);
            // 
            // sgTextBoxLevelMin
            // 
            this.sgTextBoxLevelMin.CurrentUnit = "";
            this.sgTextBoxLevelMin.CurrentValue = null;
            this.sgTextBoxLevelMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.XLarge;
            this.sgTextBoxLevelMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Int;
            this.sgTextBoxLevelMin.FormatInfo = 0;
            this.sgTextBoxLevelMin.HelpLink = null;
            this.sgTextBoxLevelMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxLevelMin.Label = "Max.-Abgleich";
            this.sgTextBoxLevelMin.Location = new System.Drawing.Point(48, 344);
            this.sgTextBoxLevelMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxLevelMin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxLevelMin.Name = "sgTextBoxLevelMin";
            this.sgTextBoxLevelMin.Readonly = false;
            this.sgTextBoxLevelMin.Size = new System.Drawing.Size(352, 24);
            this.sgTextBoxLevelMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgTextBoxLevelMin.TabIndex = 65;
            this.sgTextBoxLevelMin.ToolTip = null;
            this.sgTextBoxLevelMin.ToolTipStatus = null;
            this.sgTextBoxLevelMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            this.sgTextBoxLevelMin.ValueChanged += new System.EventHandler(this.sgTextBoxLevelMin_ValueChanged);
            // 
            // sgTextBoxPhysicalValue
            // 
            this.sgTextBoxPhysicalValue.CurrentUnit = "";
            this.sgTextBoxPhysicalValue.CurrentValue = "";
            this.sgTextBoxPhysicalValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.XLarge;
            this.sgTextBoxPhysicalValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Int;
            this.sgTextBoxPhysicalValue.FormatInfo = 0;
            this.sgTextBoxPhysicalValue.HelpLink = null;
            this.sgTextBoxPhysicalValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxPhysicalValue.Label = "Distanz zum Füllstand";
            this.sgTextBoxPhysicalValue.Location = new System.Drawing.Point(48, 176);
            this.sgTextBoxPhysicalValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxPhysicalValue.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxPhysicalValue.Name = "sgTextBoxPhysicalValue";
            this.sgTextBoxPhysicalValue.Readonly = false;
            this.sgTextBoxPhysicalValue.Size = new System.Drawing.Size(352, 24);
            this.sgTextBoxPhysicalValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgTextBoxPhysicalValue.TabIndex = 77;
            this.sgTextBoxPhysicalValue.ToolTip = null;
            this.sgTextBoxPhysicalValue.ToolTipStatus = null;
            this.sgTextBoxPhysicalValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgLabelCurrentOutput
            // 
            this.sgLabelCurrentOutput.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.sgLabelCurrentOutput.HelpLink = null;
            this.sgLabelCurrentOutput.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Ident1;
            this.sgLabelCurrentOutput.Label = "Stromausgang";
            this.sgLabelCurrentOutput.Location = new System.Drawing.Point(8, 440);
            this.sgLabelCurrentOutput.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgLabelCurrentOutput.MeasValueStatusSymbolInfo = "";
            this.sgLabelCurrentOutput.Name = "sgLabelCurrentOutput";
            this.sgLabelCurrentOutput.Size = new System.Drawing.Size(520, 24);
            this.sgLabelCurrentOutput.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgLabelCurrentOutput.TabIndex = 79;
            this.sgLabelCurrentOutput.ToolTip = null;
            this.sgLabelCurrentOutput.ToolTipStatus = null;
            // 
            // sgDropdownListFalse
            // 
            this.sgDropdownListFalse.CurrentValue = null;
            this.sgDropdownListFalse.CurrentValueId = -1;
            this.sgDropdownListFalse.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Medium;
            this.sgDropdownListFalse.HelpLink = null;
            this.sgDropdownListFalse.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgDropdownListFalse.Label = "Verhalten bei Störung";
            this.sgDropdownListFalse.Location = new System.Drawing.Point(48, 472);
            this.sgDropdownListFalse.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgDropdownListFalse.MeasValueStatusSymbolInfo = "";
            this.sgDropdownListFalse.Name = "sgDropdownListFalse";
            this.sgDropdownListFalse.Size = new System.Drawing.Size(376, 24);
            this.sgDropdownListFalse.Sorted = false;
            this.sgDropdownListFalse.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgDropdownListFalse.TabIndex = 78;
            this.sgDropdownListFalse.ToolTip = null;
            this.sgDropdownListFalse.ToolTipStatus = null;
            this.sgDropdownListFalse.ValueChanged += new System.EventHandler(this.sgDropdownListFalse_ValueChanged);
            // 
            // sgTextBoxCurrentMax
            // 
            this.sgTextBoxCurrentMax.CurrentUnit = "mA";
            this.sgTextBoxCurrentMax.CurrentValue = null;
            this.sgTextBoxCurrentMax.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.XLarge;
            this.sgTextBoxCurrentMax.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Int;
            this.sgTextBoxCurrentMax.FormatInfo = 0;
            this.sgTextBoxCurrentMax.HelpLink = null;
            this.sgTextBoxCurrentMax.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxCurrentMax.Label = "100% entspricht";
            this.sgTextBoxCurrentMax.Location = new System.Drawing.Point(48, 304);
            this.sgTextBoxCurrentMax.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxCurrentMax.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxCurrentMax.Name = "sgTextBoxCurrentMax";
            this.sgTextBoxCurrentMax.Readonly = true;
            this.sgTextBoxCurrentMax.Size = new System.Drawing.Size(352, 24);
            this.sgTextBoxCurrentMax.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgTextBoxCurrentMax.TabIndex = 80;
            this.sgTextBoxCurrentMax.ToolTip = null;
            this.sgTextBoxCurrentMax.ToolTipStatus = null;
            this.sgTextBoxCurrentMax.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxCurrentMin
            // 
            this.sgTextBoxCurrentMin.CurrentUnit = "mA";
            this.sgTextBoxCurrentMin.CurrentValue = "";
            this.sgTextBoxCurrentMin.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.XLarge;
            this.sgTextBoxCurrentMin.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Int;
            this.sgTextBoxCurrentMin.FormatInfo = 0;
            this.sgTextBoxCurrentMin.HelpLink = null;
            this.sgTextBoxCurrentMin.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxCurrentMin.Label = "0% entspricht";
            this.sgTextBoxCurrentMin.Location = new System.Drawing.Point(48, 392);
            this.sgTextBoxCurrentMin.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxCurrentMin.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxCurrentMin.Name = "sgTextBoxCurrentMin";
            this.sgTextBoxCurrentMin.Readonly = true;
            this.sgTextBoxCurrentMin.Size = new System.Drawing.Size(352, 24);
            this.sgTextBoxCurrentMin.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgTextBoxCurrentMin.TabIndex = 81;
            this.sgTextBoxCurrentMin.ToolTip = null;
            this.sgTextBoxCurrentMin.ToolTipStatus = null;
            this.sgTextBoxCurrentMin.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // sgTextBoxInterfacePhysicalValue
            // 
            this.sgTextBoxInterfacePhysicalValue.CurrentUnit = "";
            this.sgTextBoxInterfacePhysicalValue.CurrentValue = "";
            this.sgTextBoxInterfacePhysicalValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.XLarge;
            this.sgTextBoxInterfacePhysicalValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Int;
            this.sgTextBoxInterfacePhysicalValue.FormatInfo = 0;
            this.sgTextBoxInterfacePhysicalValue.HelpLink = null;
            this.sgTextBoxInterfacePhysicalValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgTextBoxInterfacePhysicalValue.Label = "Distanz zur Trennschicht";
            this.sgTextBoxInterfacePhysicalValue.Location = new System.Drawing.Point(48, 200);
            this.sgTextBoxInterfacePhysicalValue.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgTextBoxInterfacePhysicalValue.MeasValueStatusSymbolInfo = "";
            this.sgTextBoxInterfacePhysicalValue.Name = "sgTextBoxInterfacePhysicalValue";
            this.sgTextBoxInterfacePhysicalValue.Readonly = false;
            this.sgTextBoxInterfacePhysicalValue.Size = new System.Drawing.Size(352, 24);
            this.sgTextBoxInterfacePhysicalValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Visible;
            this.sgTextBoxInterfacePhysicalValue.TabIndex = 82;
            this.sgTextBoxInterfacePhysicalValue.ToolTip = null;
            this.sgTextBoxInterfacePhysicalValue.ToolTipStatus = null;
            this.sgTextBoxInterfacePhysicalValue.ValueForeColor = System.Drawing.SystemColors.ControlText;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // AdjustmentInterfacePage
            // 
            this.BackColor = System.Drawing.Color.White;
            this.Name = "AdjustmentInterfacePage";
            this.Size = new System.Drawing.Size(824, 616);
            this.Resize += new System.EventHandler(this.AdjustmentInterfacePage_Resize);
            this.panelPicture.ResumeLayout(false);

		}

		/// <summary>
		/// Before leaving the page, the Level adjustment is copied into the Interface adjustment,
		/// because the interface values have not been read at this point. The copy is skipped only
		/// when all four Level values are still defaultData. The method always returns true and
		/// always clears BlockStepForward, so validation never stops navigation.
		/// </summary>
		public override bool ValidatePage()
		{
			//schreibe Abgleichswerte in Interface-Abgleich da noch nicht ausgelesen-
			navigator.BlockStepForward = false;
            //INTERFACE-ABGLEICH 
            if (!((arg.Variables.GetVariable("Level_AdjustmentData_MaxPercentValue").Status == InstanceVariables.InstanceDataStatusTypes.defaultData
                && arg.Variables.GetVariable("Level_AdjustmentData_MinPercentValue").Status == InstanceVariables.InstanceDataStatusTypes.defaultData
                && arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").Status == InstanceVariables.InstanceDataStatusTypes.defaultData
                && arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").Status == InstanceVariables.InstanceDataStatusTypes.defaultData)))
			{
				// The values are copied first and flagged with SetOfflineChanged afterwards, so
				// the flagged variables already hold the copied numbers.
				arg.Variables.GetVariable("Interface_AdjustmentData_MaxPercentValue").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl;
				arg.Variables.GetVariable("Interface_AdjustmentData_MinPercentValue").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl;
				arg.Variables.GetVariable("Interface_AdjustmentData_MaxPhysicalValue").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;
				arg.Variables.GetVariable("Interface_AdjustmentData_MinPhysicalValue").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
				arg.Variables.GetVariable("Interface_AdjustmentData_MaxPercentValue").SetOfflineChanged();
				arg.Variables.GetVariable("Interface_AdjustmentData_MinPercentValue").SetOfflineChanged();
				arg.Variables.GetVariable("Interface_AdjustmentData_MaxPhysicalValue").SetOfflineChanged();
				arg.Variables.GetVariable("Interface_AdjustmentData_MinPhysicalValue").SetOfflineChanged();

                P3PulsFlexFunctions functions = ((P3PulsFlexFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace));
                // CommonAdjustment is set to 1 and marked changed only when the device is not a
                // Flex revision 3.
                if (!functions.IsFlexRevision3(arg))
                {
                    // Inside this branch the value 1 is written without checking the previous
                    // value. On devices that are not revision 3, any visit with non-default level
                    // data therefore leaves CommonAdjustment at 1 and flagged as changed.
                    arg.Variables.GetVariable("CommonAdjustment_CommonAdjustment").ValueInt = 1;
                    arg.Variables.GetVariable("CommonAdjustment_CommonAdjustment").SetOfflineChanged();
                }
			}

			// Returns true even when no level value was set and nothing was copied.
			// BlockStepForward was already cleared at the top.
			return true;
		}

		/// <summary>
		/// isHART must be set before the HART branch and before showCurrentMinMax, because both
		/// test it. The parameter names must be set before any callback or timer tick, because
		/// those build XPath queries and request lists from them.
		/// </summary>
		protected override bool initPage()
		{
			// The header text is fixed here, unlike the other labels, which come from the
			// dictionary.
			labelHeader.Text = "Quick Setup VEGAFLEX 80 (Abgleich Trennschicht)";
			this.panelHeader.Visible = true;
			this.panelHeader.BackColor = System.Drawing.SystemColors.Control;
			this.panelEdit.Visible = false;
			// panelPicture fills the page while panelEdit is hidden with zero height, so the whole
			// area below the header belongs to the picture panel.
			this.panelPicture.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelPicture.BackColor = Color.White;
			this.panelEdit.Height = 0;

			// The page relies on navigator being a SetupAssiNavigator. The step count, current
			// step and page info for the progress display all come from it.
			InitProgressInfo(((navigator as SetupAssiNavigator).MaxStep),
							 (navigator as SetupAssiNavigator).CurrentStep,
							 (navigator as SetupAssiNavigator).CurrentPageInfo);
			// Also called from the Resize handler, so the progress step is redrawn whenever the
			// page size changes.
			showProgressStep();

			sgLabelLevel.Label = arg.Dictionary.Text("3501");
			sgTextBoxPhysicalValue.Label = arg.Dictionary.Text("author1_sId_120105_151012");
			sgTextBoxInterfacePhysicalValue.Label = arg.Dictionary.Text("author1_sId_120104_163446");

			P3Functions functions3 = ((P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace));
			// HART-only parameters and controls depend on this flag throughout the page.
			isHART = functions3.IsHart(arg);

			parNameMW = "Level_PhysicalDistanceAndHeightValues_Value1";
			parNameMWUnit = "Level_PhysicalDistanceAndHeightValues_Unit1";
			parNameMWStatus = "Level_PhysicalDistanceAndHeightValues_Status1";

			parNameInterfaceMW = "Level_PhysicalDistanceAndHeightValues_Value2";
			parNameInterfaceMWUnit = "Level_PhysicalDistanceAndHeightValues_Unit2";
			parNameInterfaceMWStatus = "Level_PhysicalDistanceAndHeightValues_Status2";

			// The same IsInterfaceApp check is repeated in timer1_Tick. That check decides whether
			// the second distance is requested at all.
			if (functions3.IsInterfaceApp(arg))
			{
				sgLabelHeader.Label = arg.Dictionary.Text("author1_sId_120124_130321");
				sgNoteInterfaceAbgleich.Label = arg.Dictionary.Text("author1_sId_120131_153259");
				sgTextBoxInterfacePhysicalValue.Visible = true;
			}
			else
			{
				sgLabelHeader.Label = arg.Dictionary.Text("author1_sId_120105_151609");
				sgNoteInterfaceAbgleich.Label = arg.Dictionary.Text("author1_sId_120112_145453");
				sgTextBoxInterfacePhysicalValue.Visible = false;
			}

			// Without HART, the fault-behaviour and current-output controls are hidden and never
			// initialized.
			if (isHART)
			{
				// The dropdown is bound only on HART devices. This is why updateControls calls its
				// UpdateValue only when isHART is true.
				sgDropdownListFalse.Initialize("MainCurrentOutput_Configuration_ErrorCurrentType", arg);

				sgLabelCurrentOutput.Label = arg.Dictionary.Text("3502") + ":";
				// The heading's visibility follows CheckHartStandard. The min/max current boxes
				// are controlled separately by CurrentMinMaxAdjVisible inside showCurrentMinMax.
				sgLabelCurrentOutput.Visible = functions3.CheckHartStandard(arg);
				sgDropdownListFalse.Label = arg.Dictionary.Text("3562");
				sgTextBoxCurrentMax.Label = arg.Dictionary.Text("e14");
				sgTextBoxCurrentMin.Label = arg.Dictionary.Text("e15");
				
				// At this point GradientType still holds the pre-upload value. After a successful
				// upload, updateControls calls showCurrentMinMax again with the uploaded data.
				showCurrentMinMax();				
			}
			else
			{
				sgDropdownListFalse.Visible = false;
				sgLabelCurrentOutput.Visible = false;
				sgTextBoxCurrentMax.Visible = false;
				sgTextBoxCurrentMin.Visible = false;
			}



			// Binding happens before the upload starts, so the boxes first show the stored
			// instance values and are refreshed through UpdateValue once the upload succeeds.
			sgTextBoxLevelMax.Initialize("Level_AdjustmentData_MaxPercentValue", arg);
			sgTextBoxLevelMin.Initialize("Level_AdjustmentData_MinPercentValue", arg);
			sgTextBoxLevelCorMax.Initialize("Level_AdjustmentData_MaxPhysicalValue", arg);
			sgTextBoxLevelCorMin.Initialize("Level_AdjustmentData_MinPhysicalValue", arg);

			sgTextBoxLevelMax.Label = arg.Dictionary.Text("e24");
			sgTextBoxLevelMin.Label = arg.Dictionary.Text("e23");
			sgTextBoxLevelCorMax.Label = arg.Dictionary.Text("6098");
			// Both correspondence boxes use the same dictionary key, so they carry identical
			// labels.
			sgTextBoxLevelCorMin.Label = arg.Dictionary.Text("6098");

			// Both run again from the upload callback. Here they work on the values held before
			// the upload.
			updateVisibleControls();
			showInfo();

			// The upload blocks stepping both ways. Only a successful QSUpload or QSDownload
			// callback unblocks it again. If the upload fails, a message is shown and navigation
			// stays blocked.
			if (arg.Context.CommunicationPossible)
			{
				P3Functions fuctions = ((P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace));
				string answer = "";
				// Worked count: the three lines below give 13 names. HART adds five more for a
				// total of 18, and the trailing comma on the first HART line keeps the separators
				// right.
				string varNames = "DeviceUnit,MediumType,ApplicationTypeLiquids,OverlappedGasPhase,CommonAdjustment_CommonAdjustment";
				varNames += ",Level_AdjustmentData_MaxPhysicalValue,Level_AdjustmentData_MaxPercentValue,Level_AdjustmentData_MinPhysicalValue,Level_AdjustmentData_MinPercentValue";
				varNames += ",Interface_AdjustmentData_MaxPhysicalValue,Interface_AdjustmentData_MaxPercentValue,Interface_AdjustmentData_MinPhysicalValue,Interface_AdjustmentData_MinPercentValue";
				if (isHART)
				{
					// The trailing comma joins this line with the next one, so the list stays
					// comma-separated.
					varNames += ",DeviceVariableCodeForPV,AnalogChannel1_AdjustmentConfig_MinRange,AnalogChannel2_AdjustmentConfig_MaxRange,";
					varNames += "MainCurrentOutput_Configuration_ErrorCurrentType,LoopCurrentMode";
				}

				// The requested list is filtered by ParameterListForPage before the upload. Names
				// it drops are not read.
				varNames = fuctions.ParameterListForPage(varNames, arg.Variables, arg.ParameterList, true);

				// The flags are set and published through onDataChanged before the upload request,
				// so the user cannot step away while it runs.
				navigator.BlockStepForward = true;
				navigator.BlockStepBack = true;
				onDataChanged();
				onAction("UploadNonSync", varNames, ref answer);
			}

			// Returns true whether or not an upload was started.
			return true;
		}

		/// <summary>
		/// Results are dispatched by comparing JobType with the enum name as a string. The method
		/// always answers "1".
		/// </summary>
		public override string CallbackMessage(string messageType, object messageData)
		{
			// Any messageData that is not a CommServiceResult is ignored and still answered with
			// "1".
			if ((messageData is CommServiceResult))
			{
				CommServiceResult retData = (messageData as CommServiceResult);
				// This is the answer to the UpdateDynValues request sent from timer1_Tick.
				if (retData.JobType == CommJob.JobTypes.dynamicValues.ToString())
				{
					CsrDynValues specificData = (retData.SpecificData as CsrDynValues);
					System.Xml.XmlElement xDynValues = specificData.GetDynValues();
					// If GetDynValues returns null, both distance boxes keep their previous value
					// and unit.
					if (xDynValues != null)
					{
						// The parameter name is put into the XPath inside double quotes. If a
						// DynVal is missing, the box shows "---" and an empty unit.
						System.Xml.XmlElement xDynVar = (System.Xml.XmlElement)xDynValues.SelectSingleNode("DynVal[@name=\"" + parNameMW + "\"]");
						if (xDynVar != null)
							sgTextBoxPhysicalValue.CurrentValue = xDynVar.GetAttribute("valueStrFm");
						else
							sgTextBoxPhysicalValue.CurrentValue = "---";

						UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
						string unit = (xDynVar != null) ? xDynVar.GetAttribute("unitStr") : "";
						sgTextBoxPhysicalValue.CurrentUnit = unit;


						// For non-interface applications timer1_Tick does not request this name.
						// The box then shows "---", but it was hidden in initPage.
						xDynVar = (System.Xml.XmlElement)xDynValues.SelectSingleNode("DynVal[@name=\"" + parNameInterfaceMW + "\"]");
						if (xDynVar != null)
							sgTextBoxInterfacePhysicalValue.CurrentValue = xDynVar.GetAttribute("valueStrFm");
						else
							sgTextBoxInterfacePhysicalValue.CurrentValue = "---";

						unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
						unit = (xDynVar != null) ? xDynVar.GetAttribute("unitStr") : "";
						sgTextBoxInterfacePhysicalValue.CurrentUnit = unit;
					}
				}

				// On a successful upload, the controls are refreshed from the uploaded variables
				// before navigation is released.
				if (retData.JobType == CommJob.JobTypes.uploadGuiNonSync.ToString())
				{
					// Only Success == 1 counts as success. Every other value takes the message-box
					// branch.
					if (retData.Success == 1)
					{
						updateControls();
						showInfo();
						navigator.BlockStepForward = false;
						navigator.BlockStepBack = false;
						onDataChanged();
					}
					else
					{
						// In this branch navigation is released as well, so the user can leave the
						// page even though the upload failed.
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("author2_sId_248"));
						navigator.BlockStepForward = false;
						navigator.BlockStepBack = false;
						onDataChanged();
					}
				}

				// The next block tests the same job type, so one downloadGui result runs this
				// block and then that one, in this order.
				if (retData.JobType == CommJob.JobTypes.downloadGui.ToString())
				{
					if (retData.Success == 1)
					{
						
							updateControls();
							showInfo();
							navigator.BlockStepForward = false;
							navigator.BlockStepBack = false;
							onDataChanged();

                        // After a successful download, the timer fires once after 1000 ms.
                        // timer1_Tick then disables it, so this gives a single delayed refresh of
                        // the live distances, not continuous polling.
                        timer1.Interval = 1000;
                        // Setting Enabled starts the countdown. The tick therefore comes about one
                        // second after this callback, not immediately.
                        timer1.Enabled = true;
					
					}
					else
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("author2_sId_248"));
					}
				}

				// A successful Flex_2_3 job chains straight into storing the comparison echo
				// curve.
				if (retData.JobType == CommJob.JobTypes.downloadGui.ToString())
				{
					if (retData.Success == 1)
					{
						// The asynchronous action is reported as finished here and again in the
						// echoCurveStorage branch once the curve request answers.
						onAsyncActionFinished(true);

						string answer = "";
						System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
						xDoc.LoadXml("<EchoCurveStorage/>");
						xDoc.DocumentElement.SetAttribute("selection", "StoreComparisonCurve");
						onAction("EchoCurveStorage", xDoc.OuterXml, ref answer);

					}

					else
					{
						arg.Context.SpecificFunctionContext.FdtExclamationBox(arg.Dictionary.Text("author2_sId_248"));
						// Only BlockStepBack is released, because StartAsynchronousAction set only
						// that flag.
						navigator.BlockStepBack = false;
						onDataChanged();
						onAsyncActionFinished(false);
					}
				}

				// Navigation is unblocked whatever the outcome, so a failed DownloadSpecific job
				// cannot leave the wizard stuck.
				if (retData.JobType == CommJob.JobTypes.echoCurveStorage.ToString())
				{
					// Both outcomes pass true to onAsyncActionFinished, so the wizard treats the
					// page action as completed even when storing the curve fails.
					navigator.BlockStepForward = false;
					navigator.BlockStepBack = false;
					onDataChanged();

					if (retData.Success == 1)
					{
						onAsyncActionFinished(true);
					}
					else
					{
						onAsyncActionFinished(true);
					}
				}
			}
			return "1";
		}

		/// <summary>
		/// A download is sent only if the user edited a value on this page. Otherwise only the
		/// comparison echo curve is stored. The method returns true only when onAction answered
		/// "1". Without communication it returns false.
		/// </summary>
		public override bool StartAsynchronousAction()
		{
			// With no communication, result stays empty and the method returns false without
			// starting anything.
			string result = "";

			if (arg.Context.CommunicationPossible)
			{
				// Only stepping back is blocked during the action. BlockStepForward is left as it
				// is.
				navigator.BlockStepBack = true;
				onDataChanged();

				if (downloadRequired)
				{
					DownloadRequestInfo downReqInfo = new DownloadRequestInfo();
					// The whole instance data is serialized. DownloadAll is false and the request
					// runs non-synchronized, so the result arrives later through CallbackMessage.
					downReqInfo.InstanceDataXml = arg.Variables.Serialize();
					downReqInfo.DownloadAll = false;
					downReqInfo.SynchronizedMode = false;

					// The return value depends only on the immediate answer written into result.
					// The download outcome arrives later as a downloadGui result in
					// CallbackMessage.
					onAction("Download", downReqInfo.Serialize(), ref result);
				}
				else
				{
					// Yields the same request as the download callback: an EchoCurveStorage
					// element whose selection attribute is StoreComparisonCurve.
					System.Xml.XmlDocument xDoc = new System.Xml.XmlDocument();
					xDoc.LoadXml("<EchoCurveStorage/>");
					xDoc.DocumentElement.SetAttribute("selection", "StoreComparisonCurve");
					onAction("EchoCurveStorage", xDoc.OuterXml, ref result);
				}
			}

			return (result == "1");
		}

		private void updateControls()
		{
			// Each box re-reads its bound variable. This is how uploaded or downloaded values
			// reach the screen.
			sgTextBoxLevelMax.UpdateValue();
			sgTextBoxLevelMin.UpdateValue();
			sgTextBoxLevelCorMax.UpdateValue();
			sgTextBoxLevelCorMin.UpdateValue();
			if (isHART)
				sgDropdownListFalse.UpdateValue();

			showCurrentMinMax();
			updateVisibleControls();
		}

		/// <summary>
		/// The adjustment controls become visible for MediumTyp_1 and for every
		/// ApplicationTypeLiquids value listed below. Any other value leaves them hidden.
		/// </summary>
		private void updateVisibleControls()
		{
			// Trace: if MediumType is MediumTyp_1, visible is true at once. Otherwise
			// ApplicationTypeLiquids values 0 to 4 each set it to true, in either case group.
			bool visible = false; ;

			if (arg.Variables.GetVariable("MediumType").ValueInt == (int)MediumTypes.MediumTyp_1)
			{
				visible = true;
			}
			else
			{
				switch ((ApplicationTypeLiquids)arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt)
				{
					case ApplicationTypeLiquids.ApplicationTypeLiquids_0:
					case ApplicationTypeLiquids.ApplicationTypeLiquids_1:
					case ApplicationTypeLiquids.ApplicationTypeLiquids_4:
						visible = true;
						break;
					case ApplicationTypeLiquids.ApplicationTypeLiquids_2:
					case ApplicationTypeLiquids.ApplicationTypeLiquids_3:
						visible = true;
						break;

				}
			}

			//Abgleich Max = 100% und Abgleich Min = 0% sind immer sichtbar
			sgLabelLevel.Visible = visible;
			sgTextBoxLevelMax.Visible = visible;
			sgTextBoxLevelCorMax.Visible = visible;
			sgTextBoxLevelMin.Visible = visible;
			sgTextBoxLevelCorMin.Visible = visible;

			// Both measured distances are always read-only, whatever their designer setting is.
			sgTextBoxPhysicalValue.Readonly = true;
			sgTextBoxInterfacePhysicalValue.Readonly = true;

			// For MediumTyp_1 no Top is assigned, so the boxes keep their last positions. On the
			// first call these are the designer values 256, 280, 344 and 368.
			if (arg.Variables.GetVariable("MediumType").ValueInt == (int)MediumTypes.MediumTyp_1)
			{
			}
			else
			{
				switch ((ApplicationTypeLiquids)arg.Variables.GetVariable("ApplicationTypeLiquids").ValueInt)
				{
					case ApplicationTypeLiquids.ApplicationTypeLiquids_0:
					case ApplicationTypeLiquids.ApplicationTypeLiquids_2:
					case ApplicationTypeLiquids.ApplicationTypeLiquids_4:
						// The Top values are in pixels. Here the Min pair starts 92 px below the
						// Max box (348 − 256). In the other layout the gap is 80 px (340 − 260).
						// Each correlation box sits 24 px below its partner.
						sgTextBoxLevelMax.Top = 256;
						sgTextBoxLevelCorMax.Top = 280;
						sgTextBoxLevelMin.Top = 348;
						sgTextBoxLevelCorMin.Top = 372;
						break;
					case ApplicationTypeLiquids.ApplicationTypeLiquids_1:
					case ApplicationTypeLiquids.ApplicationTypeLiquids_3:
						// Worked example: ApplicationTypeLiquids_1 places the Max box at 260 and
						// its partner at 284, and the Min box at 340 and its partner at 364.
						sgTextBoxLevelMax.Top = 260;
						sgTextBoxLevelCorMax.Top = 284;
						sgTextBoxLevelMin.Top = 340;
						sgTextBoxLevelCorMin.Top = 364;
						break; 
				}
			}

		}

		private void AdjustmentInterfacePage_Resize(object sender, EventArgs e)
		{
			// Only the progress display is redrawn. Control positions are not recalculated on
			// resize.
			showProgressStep();
		}

		/// <summary>
		/// The picture is rebuilt from the current variables each time, so it follows the uploaded
		/// or edited adjustment.
		/// </summary>
		private void showInfo()
		{
			// The generator is looked up by name on every call. It is initialized with the Bitmaps
			// folder under DtmPath, the current view settings and variables, and index 0.
			pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorAdjFlexP3Assistant");
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
			// The picture returned for an empty argument replaces the previous image.
			pictureBoxAdjLevel.Image = pictGen.GetPicture("");
		}

		/// <summary>
		/// With GradientTypes_0, 100 % shows 20 mA and 0 % shows 4 mA. Any other gradient swaps
		/// them to 4 mA and 20 mA. Both boxes are designer read-only and only display these values.
		/// </summary>
		private void showCurrentMinMax()
		{
			// On non-HART devices nothing changes, and the boxes stay hidden as set in initPage.
			if (isHART)
			{
				P3Functions functions = ((P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace));
				bool visible = functions.CurrentMinMaxAdjVisible(arg);

				// Visibility is re-evaluated on each call, so it can change once the upload
				// delivers new data.
				sgTextBoxCurrentMax.Visible = visible;
				sgTextBoxCurrentMin.Visible = visible;

				if (arg.Variables.GetVariable("MainCurrentOutput_Configuration_GradientType").ValueInt == (int)GradientTypes.GradientTypes_0)
				{
					sgTextBoxCurrentMax.CurrentValue = "20";
					sgTextBoxCurrentMin.CurrentValue = "4";
				}
				else
				{
					sgTextBoxCurrentMax.CurrentValue = "4";
					sgTextBoxCurrentMin.CurrentValue = "20";
				}
			}
		}

		/// <summary>
		/// Any user edit sets downloadRequired. Nothing on this page resets it, so a later
		/// StartAsynchronousAction downloads instead of only storing the curve.
		/// </summary>
		private void sgTextBoxLevelMax_ValueChanged(object sender, EventArgs e)
		{
			// Each handler first forwards the edit to the control's OnValueChanged and then marks
			// the page for download. The four text-box handlers below follow the same pattern.
			sgTextBoxLevelMax.OnValueChanged();
			downloadRequired = true;
		}

		private void sgTextBoxLevelCorMax_ValueChanged(object sender, EventArgs e)
		{
			sgTextBoxLevelCorMax.OnValueChanged();
			downloadRequired = true;
		}

		private void sgTextBoxLevelMin_ValueChanged(object sender, EventArgs e)
		{
			sgTextBoxLevelMin.OnValueChanged();
			downloadRequired = true;
		}

		private void sgTextBoxLevelCorMin_ValueChanged(object sender, EventArgs e)
		{
			sgTextBoxLevelCorMin.OnValueChanged();
			downloadRequired = true;
		}

		/// <summary>
		/// Changing the fault behaviour also counts as an edit that requires a download.
		/// </summary>
		private void sgDropdownListFalse_ValueChanged(object sender, EventArgs e)
		{
			sgDropdownListFalse.OnValueChanged();
			downloadRequired = true;
		}

		internal static int marginLeft = 30;

		/// <summary>
		/// Requests one refresh of the distance values. The timer is then switched off, so another
		/// tick needs the timer to be re-enabled.
		/// </summary>
		private void timer1_Tick(object sender, EventArgs e)
		{
			string result = "";
			// Worked example: a non-interface application sends the three
			// Level_PhysicalDistanceAndHeightValues names ending in Value1, Unit1 and Status1. An
			// interface application appends Value2, Unit2 and Status2, for six names.
			string senddata = parNameMW + "," + parNameMWUnit + "," + parNameMWStatus;
			P3Functions functions = ((P3Functions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace));

			if (functions.IsInterfaceApp(arg))
				senddata = senddata + "," + parNameInterfaceMW + "," + parNameInterfaceMWUnit + "," + parNameInterfaceMWStatus;

			// The values come back as a dynamicValues result, which CallbackMessage writes into
			// the two distance boxes.
			onAction("UpdateDynValues", senddata, ref result);

            // The timer is disabled only after the request has been issued, so each enable yields
            // exactly one request.
            timer1.Enabled = false;
		}
	}
}
