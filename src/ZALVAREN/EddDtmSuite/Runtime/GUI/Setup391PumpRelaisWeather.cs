/*
 * Edits the switching points shared by the pump relay entries that run in one of two weather
 * modes, using one lower text box and two upper ones, Hi and HiHi. initPage loads abs, builds the
 * header from the first entry's mode, and copies the thresholds of each matching entry into the
 * boxes. ValidatePage writes the box values back to every matching entry. Which upper box applies
 * to an entry depends on its AbPumpWeatherActive flag, in both directions. Both methods use abs,
 * so ValidatePage writes nothing until initPage has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Zusammenfassung für Setup391PumpRelaisWeather.
	/// </summary>
	public class Setup391PumpRelaisWeather : AssistentPageBase
	{
		/// <summary>
		/// Entry numbers used as the instance index for AB variable lookups; only entries whose
		/// AbRelaisModeSel is 0x0F or 0x11 are read or written. Empty until initPage fills it.
		/// </summary>
		private int[] abs;
		/// <summary>
		/// Draws the picture for the first entry; created in initPage.
		/// </summary>
		private PictureGeneratorRelais pgen;

		private System.Windows.Forms.PictureBox pictureArea;
		private sgLabel sgLabelRelais;
		private sgTextBox sgTextBoxLower;
		private sgTextBox sgTextBoxUpperHi;
		private sgTextBox sgTextBoxUpperHiHi;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public Setup391PumpRelaisWeather()
		{
			// Erforderlich für die Unterstützung des Designer-Modells
			InitializeComponent();
			// Konstruktion des ersten Items
			abs = new int[0];
		}

		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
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
		/// Erforderliche Methode für die Designerunterstützung. Der Inhalt der
		/// Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.sgTextBoxLower = new sgTextBox();
			this.sgLabelRelais = new sgLabel();
			this.sgTextBoxUpperHi = new sgTextBox();
			this.sgTextBoxUpperHiHi = new sgTextBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(640, 200);
			this.panelPicture.Controls.SetChildIndex(pictureArea, 0);
			this.panelPicture.Controls.SetChildIndex(vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgTextBoxUpperHiHi);
			this.panelEdit.Controls.Add(this.sgTextBoxUpperHi);
			this.panelEdit.Controls.Add(this.sgLabelRelais);
			this.panelEdit.Controls.Add(this.sgTextBoxLower);
			this.panelEdit.Dock = System.Windows.Forms.DockStyle.None;
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(632, 280);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(640, 32);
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
			this.vvoProgressBar1.Size = new System.Drawing.Size(640, 36);
			// 
			// pictureArea
			// 
			this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureArea.Location = new System.Drawing.Point(0, 0);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(640, 200);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 2;
			this.pictureArea.TabStop = false;
			// 
			// sgTextBoxLower
			// 
			this.sgTextBoxLower.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.sgTextBoxLower.CurrentUnit = null;
			this.sgTextBoxLower.CurrentValue = null;
			this.sgTextBoxLower.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.medium;
			this.sgTextBoxLower.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Pressure;
			this.sgTextBoxLower.FormatInfo = 0;
			this.sgTextBoxLower.HelpLink = null;
			this.sgTextBoxLower.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
			this.sgTextBoxLower.Label = null;
			this.sgTextBoxLower.Location = new System.Drawing.Point(8, 48);
			this.sgTextBoxLower.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgTextBoxLower.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxLower.Name = "sgTextBoxLower";
			this.sgTextBoxLower.Readonly = false;
			this.sgTextBoxLower.Size = new System.Drawing.Size(680, 24);
			this.sgTextBoxLower.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgTextBoxLower.TabIndex = 0;
			this.sgTextBoxLower.ToolTip = null;
			this.sgTextBoxLower.ToolTipStatus = null;
			this.sgTextBoxLower.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxLower.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgLabelRelais
			// 
			this.sgLabelRelais.HelpLink = null;
			this.sgLabelRelais.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level0;
			this.sgLabelRelais.Label = null;
			this.sgLabelRelais.Location = new System.Drawing.Point(8, 16);
			this.sgLabelRelais.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgLabelRelais.MeasValueStatusSymbolInfo = "";
			this.sgLabelRelais.Name = "sgLabelRelais";
			this.sgLabelRelais.Size = new System.Drawing.Size(576, 24);
			this.sgLabelRelais.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgLabelRelais.TabIndex = 1;
			this.sgLabelRelais.ToolTip = null;
			this.sgLabelRelais.ToolTipStatus = null;
			// 
			// sgTextBoxUpperHi
			// 
			this.sgTextBoxUpperHi.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.sgTextBoxUpperHi.CurrentUnit = null;
			this.sgTextBoxUpperHi.CurrentValue = null;
			this.sgTextBoxUpperHi.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.medium;
			this.sgTextBoxUpperHi.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Pressure;
			this.sgTextBoxUpperHi.FormatInfo = 0;
			this.sgTextBoxUpperHi.HelpLink = null;
			this.sgTextBoxUpperHi.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
			this.sgTextBoxUpperHi.Label = null;
			this.sgTextBoxUpperHi.Location = new System.Drawing.Point(8, 80);
			this.sgTextBoxUpperHi.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgTextBoxUpperHi.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxUpperHi.Name = "sgTextBoxUpperHi";
			this.sgTextBoxUpperHi.Readonly = false;
			this.sgTextBoxUpperHi.Size = new System.Drawing.Size(680, 24);
			this.sgTextBoxUpperHi.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgTextBoxUpperHi.TabIndex = 2;
			this.sgTextBoxUpperHi.ToolTip = null;
			this.sgTextBoxUpperHi.ToolTipStatus = null;
			this.sgTextBoxUpperHi.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxUpperHi.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgTextBoxUpperHiHi
			// 
			this.sgTextBoxUpperHiHi.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.sgTextBoxUpperHiHi.CurrentUnit = null;
			this.sgTextBoxUpperHiHi.CurrentValue = null;
			this.sgTextBoxUpperHiHi.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.medium;
			this.sgTextBoxUpperHiHi.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Pressure;
			this.sgTextBoxUpperHiHi.FormatInfo = 0;
			this.sgTextBoxUpperHiHi.HelpLink = null;
			this.sgTextBoxUpperHiHi.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
			this.sgTextBoxUpperHiHi.Label = null;
			this.sgTextBoxUpperHiHi.Location = new System.Drawing.Point(8, 112);
			this.sgTextBoxUpperHiHi.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.none;
			this.sgTextBoxUpperHiHi.MeasValueStatusSymbolInfo = "";
			this.sgTextBoxUpperHiHi.Name = "sgTextBoxUpperHiHi";
			this.sgTextBoxUpperHiHi.Readonly = false;
			this.sgTextBoxUpperHiHi.Size = new System.Drawing.Size(680, 24);
			this.sgTextBoxUpperHiHi.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgTextBoxUpperHiHi.TabIndex = 3;
			this.sgTextBoxUpperHiHi.ToolTip = null;
			this.sgTextBoxUpperHiHi.ToolTipStatus = null;
			this.sgTextBoxUpperHiHi.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgTextBoxUpperHiHi.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// Setup391PumpRelaisWeather
			// 
			this.Name = "Setup391PumpRelaisWeather";
			this.Size = new System.Drawing.Size(640, 416);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Every matching entry receives the same box values, so two matching entries end up with
		/// equal thresholds. Each value is range-checked from -10 to 110 unless the entry's
		/// AbValueSel is 3. The first failure stops the loop and returns false. Values already
		/// stored stay in place, including the lower threshold of the failing entry when its upper
		/// value fails.
		/// </summary>
		public override bool ValidatePage()
		{
			bool result = true;
			string errMsg = "";

			for(int i = 0; i < abs.Length; i++)
			{
				if((arg.Variables.GetVariable("AbRelaisModeSel", "AB", abs[i]).ValueInt == 0x0F)
					|| (arg.Variables.GetVariable("AbRelaisModeSel", "AB", abs[i]).ValueInt == 0x11))
				{
					double value;

					value = DtmMethodsBase.DoubleParse(sgTextBoxLower.CurrentValue);
					if((arg.Variables.GetVariable("AbValueSel", "AB", abs[i]).ValueInt != 3))
					{
						if((value < -10) || (value > 110))
						{
							errMsg = arg.Dictionary.Text("autorA_sId_31", "-10 ... 110");
							result = false;
							break;
						}			
					}
					arg.Variables.GetVariable("AbLowerThreshold", "AB", abs[i]).ValueDbl = value;
					arg.Variables.GetVariable("AbLowerThreshold", "AB", abs[i]).SetOfflineChanged();

					// AbPumpWeatherActive 1 takes the upper value from the Hi box, any other value
					// takes it from the HiHi box; the other box is ignored for that entry.
					if(arg.Variables.GetVariable("AbPumpWeatherActive", "AB", abs[i]).ValueInt == 1)
					{
						value = DtmMethodsBase.DoubleParse(sgTextBoxUpperHi.CurrentValue);
						if((arg.Variables.GetVariable("AbValueSel", "AB", abs[i]).ValueInt != 3))
						{
							if((value < -10) || (value > 110))
							{
								errMsg = arg.Dictionary.Text("autorA_sId_31", "-10 ... 110");
								result = false;
								break;
							}			
						}
						arg.Variables.GetVariable("AbUpperThreshold", "AB", abs[i]).ValueDbl = value;
						arg.Variables.GetVariable("AbUpperThreshold", "AB", abs[i]).SetOfflineChanged();
					}
					else
					{
						value = DtmMethodsBase.DoubleParse(sgTextBoxUpperHiHi.CurrentValue);
						if((arg.Variables.GetVariable("AbValueSel", "AB", abs[i]).ValueInt != 3))
						{
							if((value < -10) || (value > 110))
							{
								errMsg = arg.Dictionary.Text("autorA_sId_31", "-10 ... 110");
								result = false;
								break;
							}			
						}
						arg.Variables.GetVariable("AbUpperThreshold", "AB", abs[i]).ValueDbl = value;
						arg.Variables.GetVariable("AbUpperThreshold", "AB", abs[i]).SetOfflineChanged();
					}
					
				}
			}
			// At most one message box, shown after the loop ends.
			if(errMsg!="")
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(errMsg);
			}
			return result;
		}

		/// <summary>
		/// abs must be set before getHeaderText runs, because the header reads abs[0]. The unit
		/// shown in all three boxes comes from the first entry only.
		/// </summary>
		protected override bool initPage()
		{
			UnitList uList = new UnitList(2);
			minimumSize = new Size(592, 384);
			MetScanPrMethods metAssist = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			panelHeader.Visible = true;
			pgen = new PictureGeneratorRelais();
			abs = MetAssistentFunctions.PumpRelaisAbList(arg);

			labelHeader.Text = this.getHeaderText();
			sgLabelRelais.Label = arg.Dictionary.Text("autorB_sId_150616_114221"); //"Unteres Schaltniveau"
			sgTextBoxLower.Label = arg.Dictionary.Text("autorB_sId_150616_114856"); //"Unterer Schaltpunkt (Stop)"
			sgTextBoxUpperHi.Label = arg.Dictionary.Text("autorB_sId_150616_114937"); //"Oberer Schaltpunkt (Start) Wetter Hi"
			sgTextBoxUpperHiHi.Label = arg.Dictionary.Text("autorB_sId_150616_115027"); //"Oberer Schaltpunkt (Start) Wetter HiHi"

			InstanceVariable variable = arg.Variables.GetVariable("AbUnitSel", "AB", abs[0]);
			String uni = uList.Unit(variable.ValueInt);
			sgTextBoxLower.CurrentUnit = uni;
			sgTextBoxUpperHi.CurrentUnit = uni;
			sgTextBoxUpperHiHi.CurrentUnit = uni;
			
			// Later matching entries overwrite box values set by earlier ones, so each box shows
			// the last matching entry that fills it. A box that no entry fills keeps the null
			// value set in InitializeComponent.
			for(int i=0; i<abs.Length; i++)
			{
				if((arg.Variables.GetVariable("AbRelaisModeSel", "AB", abs[i]).ValueInt == 0x0F)
					|| (arg.Variables.GetVariable("AbRelaisModeSel", "AB", abs[i]).ValueInt == 0x11))
				{
					sgTextBoxLower.CurrentValue = arg.Variables.GetVariable("AbLowerThreshold", "AB", abs[i]).ValueStr;
					if(arg.Variables.GetVariable("AbPumpWeatherActive", "AB", abs[i]).ValueInt == 1)
						sgTextBoxUpperHi.CurrentValue = arg.Variables.GetVariable("AbUpperThreshold", "AB", abs[i]).ValueStr;
					else
						sgTextBoxUpperHiHi.CurrentValue = arg.Variables.GetVariable("AbUpperThreshold", "AB", abs[i]).ValueStr;
				}
			}
			// Reads abs[0] again, so the page requires at least one entry.
			pgen.Initialize(arg.Context.DtmPicturePath, viewSettings, arg.Variables, abs[0], arg.Dictionary, arg.Context);
			pictureArea.Image = pgen.GetPicture();
			return true;
		}

		/// <summary>
		/// Appends " 2 (...)" when the first entry's mode is 0x0F and " 4 (...)" when it is 0x11;
		/// any other mode returns the plain relay title. Only abs[0] decides, even if other entries
		/// differ.
		/// </summary>
		private string getHeaderText()
		{
			string text = arg.Dictionary.Text("autorA_sId_108");	//@@PumpRelais
			if(arg.Variables.GetVariable("AbRelaisModeSel", "AB", abs[0]).ValueInt == 0x0F)
				text = text + " 2 ("	+ arg.Dictionary.Text("autorB_sId_150616_113424") + ")";	// "Wetter 2"
			if(arg.Variables.GetVariable("AbRelaisModeSel", "AB", abs[0]).ValueInt == 0x11)
				text = text + " 4 (" + arg.Dictionary.Text("autorB_sId_150616_113522") + ")";	// "Wetter 4"
			return text;
		}
	}
}
