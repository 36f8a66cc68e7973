/*
 * Shows the upper and lower switching points of each pump relay entry in a grid, one row per
 * entry, and writes edited values back to the device variables. initPage fills the shared abs
 * array from MetAssistentFunctions.PumpRelaisAbList and builds the grid and picture from it.
 * ValidatePage later walks the same array and reads the grid row by row, so it relies on initPage
 * having run first. A resize handler keeps the grid aligned with the page's tab positions.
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
	/// Zusammenfassung für Setup391PumpRelaisParameter.
	/// </summary>
	public class Setup391PumpRelaisParameter : AssistentPageBase
	{
		/// <summary>
		/// Entry numbers passed as the instance index to every AB variable lookup; grid row i+1
		/// belongs to abs[i]. Starts empty so that ValidatePage loops zero times before initPage
		/// has run.
		/// </summary>
		private int[] abs;
		/// <summary>
		/// Draws the page picture; created anew on each initPage call.
		/// </summary>
		private PictureGeneratorRelais pgen;

		private C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid1;
		private System.Windows.Forms.PictureBox pictureArea;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public Setup391PumpRelaisParameter()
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
			this.c1FlexGrid1 = new C1.Win.C1FlexGrid.C1FlexGrid();
			this.pictureArea = new System.Windows.Forms.PictureBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).BeginInit();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureArea);
			this.panelPicture.Name = "panelPicture";
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.c1FlexGrid1);
			this.panelEdit.Name = "panelEdit";
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// c1FlexGrid1
			// 
			this.c1FlexGrid1.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
			this.c1FlexGrid1.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;
			this.c1FlexGrid1.ColumnInfo = @"4,1,0,0,0,85,Columns:0{Caption:""Relais-Nr."";}	1{Width:170;Caption:""Oberer Schaltpunkt"";}	2{Width:170;Caption:""Unterer Schaltpunkt"";}	3{Width:53;}	";
			this.c1FlexGrid1.ExtendLastCol = true;
			this.c1FlexGrid1.Location = new System.Drawing.Point(48, 16);
			this.c1FlexGrid1.Name = "c1FlexGrid1";
			this.c1FlexGrid1.Rows.Count = 5;
			this.c1FlexGrid1.Rows.DefaultSize = 17;
			this.c1FlexGrid1.Size = new System.Drawing.Size(512, 104);
			this.c1FlexGrid1.TabIndex = 6;
			// 
			// pictureArea
			// 
			this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureArea.Location = new System.Drawing.Point(0, 0);
			this.pictureArea.Name = "pictureArea";
			this.pictureArea.Size = new System.Drawing.Size(592, 200);
			this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureArea.TabIndex = 2;
			this.pictureArea.TabStop = false;
			// 
			// Setup391PumpRelaisParameter
			// 
			this.Name = "Setup391PumpRelaisParameter";
			this.Resize += new System.EventHandler(this.Setup391PumpRelaisParameter_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Parses both grid cells of each row and range-checks them unless that entry's AbValueSel
		/// is 3. It then stores them into the AB variables and marks them offline changed. The
		/// first value outside -10 to 110 stops the loop and returns false. Earlier rows stay
		/// written, and so does the upper value of the failing row when only its lower value fails.
		/// </summary>
		public override bool ValidatePage()
		{
			bool result = true;
			MetScanPrMethods measV = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			string errMsg = "";

			for(int i = 0; i < abs.Length; i++)
			{
				double value;
				// The cells hold strings written by initPage, hence the cast. Example: a cell
				// parsed to 115 fails the check when AbValueSel is 2, but is stored unchecked when
				// AbValueSel is 3.
				value = DtmMethodsBase.DoubleParse((string)c1FlexGrid1[i+1,1]);
				if(arg.Variables.GetVariable("AbValueSel", "AB", abs[i]).ValueInt != 3)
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

				value = DtmMethodsBase.DoubleParse((string)c1FlexGrid1[i+1,2]);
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
			}
			// The message box appears once, after the loop, and only when a check failed.
			if(errMsg!="")
			{
				arg.Context.SpecificFunctionContext.FdtExclamationBox(errMsg);
			}
			return result;
		}

		/// <summary>
		/// Sets the header texts, loads abs, then writes one grid row per entry with its caption,
		/// formatted upper and lower thresholds and the unit name looked up from AbUnitSel.
		/// </summary>
		protected override bool initPage()
		{
			UnitList uList = new UnitList(2);
			minimumSize = new Size(592, 384);
			MetScanPrMethods metAssist = (MetScanPrMethods)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			panelHeader.Visible = true;
			labelHeader.Text = arg.Dictionary.Text("autorA_sId_108");	//@@PumpRelais
			pgen = new PictureGeneratorRelais();

			//Grid
			c1FlexGrid1[0,0] = arg.Dictionary.Text("autorA_sId_106");	// @@Relais-Nr.
			c1FlexGrid1[0,1] = arg.Dictionary.Text("6064");			//@@"Oberer Schaltpunkt (Start)"
			c1FlexGrid1[0,2] = arg.Dictionary.Text("6065");			//@@"Unterer Schaltpunkt (Stop)"
			c1FlexGrid1[0,3] = arg.Dictionary.Text("2604");			// "Einheit"
			abs = MetAssistentFunctions.PumpRelaisAbList(arg);
			// One header row plus one row per entry; with three entries the grid gets four rows.
			c1FlexGrid1.Rows.Count = abs.Length + 1;
			for(int i=0; i<abs.Length; i++)
			{
				// Converts the entry to an item number for the current device type; the row
				// caption is dictionary text 4347 filled with that number.
				int itemNo = metAssist.ItemNoFromBlockNo(abs[i], "AB", arg.Context.DeviceTypeId);
				c1FlexGrid1[i+1,0] = arg.Dictionary.Text("4347", itemNo.ToString());
				Parameter param;
				param = arg.ParameterList.Items.GetItemByName("AbUpperThreshold");
				InstanceVariable variable = arg.Variables.GetVariable("AbUpperThreshold", "AB", abs[i]);
				string text = DocumentationUtil.FormattedVariableValue(variable, arg.Context, arg.Variables, param, arg.Dictionary, abs[i], "AB");				
				c1FlexGrid1[i+1,1] = text;
				param = arg.ParameterList.Items.GetItemByName("AbLowerThreshold");
				variable = arg.Variables.GetVariable("AbLowerThreshold", "AB", abs[i]);
				text = DocumentationUtil.FormattedVariableValue(variable, arg.Context, arg.Variables, param, arg.Dictionary, abs[i], "AB");
				c1FlexGrid1[i+1,2] = text;
				variable = arg.Variables.GetVariable("AbUnitSel", "AB", abs[i]);
				c1FlexGrid1[i+1,3] = uList.Unit(variable.ValueInt);
			}
			// Reads abs[0], so the page needs at least one entry; the picture reflects the first
			// entry only.
			pgen.Initialize(arg.Context.DtmPicturePath, viewSettings, arg.Variables, abs[0], arg.Dictionary, arg.Context);
			pictureArea.Image = pgen.GetPicture();
			return true;
		}

		/// <summary>
		/// Moves the grid horizontally to the second computed tab position for the embedded width,
		/// plus the page's left field margin; the grid's size is not touched.
		/// </summary>
		private void Setup391PumpRelaisParameter_Resize(object sender, System.EventArgs e)
		{
			int width = SpecialPage.EmbeddedControlWidth(this.Width);

			int[] tabs = sgBaseControl.GetTabPositions(width, 24);

			c1FlexGrid1.Left = tabs[1]+SpecialPage.FieldsMarginLeft;
		}
	}
}
