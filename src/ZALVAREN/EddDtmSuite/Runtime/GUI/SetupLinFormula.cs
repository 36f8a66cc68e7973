/*
 * Sets up a formula-based flow linearization from factor k, exponent, minimum flow height and flow
 * unit, and turns it into a 32-point table plus scaling. initPage loads labels, units and the
 * values stored in the navigator's LinFormulaParams, and fills the flow-unit dropdown.
 * ValidatePage writes the inputs back to LinFormulaParams and derives the sensor span from the
 * block's adjustment variables. It then lets FlowCalculator.CalcLinTable build the table and
 * either writes LinTabX, LinTabY and the FbScaling variables or shows a message and stays on the
 * page. The page relies on navigator being a SetupMet391Navigator. The resize handler keeps all
 * five fields at the margin and full embedded width.
 */
using System;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using PictureFunctions = ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Summary description for SetupLinFormula.
	/// </summary>
	public class SetupLinFormula : ZALVAREN.EddDtmSuite.Runtime.GUI.AssistentPageBase
	{
		private System.Windows.Forms.PictureBox pictureAppl;
		/// <summary>
		/// Replaced with a fresh generator on every showInfo call.
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgFactorK;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgUnitH;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgExponentExp;
		private ZALVAREN.EddDtmSuite.sgControls.sgTextBox sgMinFlowHeight;
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgFlowUnitList;
		/// <summary>
		/// Rebuilt on each ValidatePage so that CalcLinTable and the later FlowValue call use the
		/// same k and exponent.
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.Tank.FlowCalculator ca = null;
		private System.ComponentModel.Container components = null;

		public SetupLinFormula()
		{
			InitializeComponent();
		}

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

		#region Vom Windows Form-Designer generierter Code

		private void InitializeComponent()
		{
			this.sgUnitH = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgFactorK = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgExponentExp = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.pictureAppl = new System.Windows.Forms.PictureBox();
			this.sgMinFlowHeight = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgFlowUnitList = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureAppl);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(608, 142);
			this.panelPicture.Controls.SetChildIndex(this.pictureAppl, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgFlowUnitList);
			this.panelEdit.Controls.Add(this.sgMinFlowHeight);
			this.panelEdit.Controls.Add(this.sgExponentExp);
			this.panelEdit.Controls.Add(this.sgFactorK);
			this.panelEdit.Controls.Add(this.sgUnitH);
			this.panelEdit.Location = new System.Drawing.Point(0, 174);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(608, 186);
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(608, 32);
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
			// sgUnitH
			// 
			this.sgUnitH.CurrentUnit = "";
			this.sgUnitH.CurrentValue = null;
			this.sgUnitH.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.M;
			this.sgUnitH.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Alpha;
			this.sgUnitH.FormatInfo = 0;
			this.sgUnitH.HelpLink = null;
			this.sgUnitH.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgUnitH.Label = "Einheit für h";
			this.sgUnitH.Location = new System.Drawing.Point(0, 16);
			this.sgUnitH.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgUnitH.MeasValueStatusSymbolInfo = "";
			this.sgUnitH.Name = "sgUnitH";
			this.sgUnitH.Readonly = false;
			this.sgUnitH.Size = new System.Drawing.Size(594, 24);
			this.sgUnitH.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgUnitH.TabIndex = 6;
			this.sgUnitH.ToolTip = null;
			this.sgUnitH.ToolTipStatus = null;
			this.sgUnitH.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgUnitH.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgFactorK
			// 
			this.sgFactorK.CurrentUnit = "";
			this.sgFactorK.CurrentValue = null;
			this.sgFactorK.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.M;
			this.sgFactorK.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Alpha;
			this.sgFactorK.FormatInfo = 0;
			this.sgFactorK.HelpLink = null;
			this.sgFactorK.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgFactorK.Label = "Faktor k";
			this.sgFactorK.Location = new System.Drawing.Point(0, 48);
			this.sgFactorK.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgFactorK.MeasValueStatusSymbolInfo = "";
			this.sgFactorK.Name = "sgFactorK";
			this.sgFactorK.Readonly = false;
			this.sgFactorK.Size = new System.Drawing.Size(594, 24);
			this.sgFactorK.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgFactorK.TabIndex = 7;
			this.sgFactorK.ToolTip = null;
			this.sgFactorK.ToolTipStatus = null;
			this.sgFactorK.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgFactorK.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgExponentExp
			// 
			this.sgExponentExp.CurrentUnit = "";
			this.sgExponentExp.CurrentValue = null;
			this.sgExponentExp.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.M;
			this.sgExponentExp.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Alpha;
			this.sgExponentExp.FormatInfo = 0;
			this.sgExponentExp.HelpLink = null;
			this.sgExponentExp.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgExponentExp.Label = "Exponent Exp";
			this.sgExponentExp.Location = new System.Drawing.Point(0, 80);
			this.sgExponentExp.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgExponentExp.MeasValueStatusSymbolInfo = "";
			this.sgExponentExp.Name = "sgExponentExp";
			this.sgExponentExp.Readonly = false;
			this.sgExponentExp.Size = new System.Drawing.Size(594, 24);
			this.sgExponentExp.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgExponentExp.TabIndex = 9;
			this.sgExponentExp.ToolTip = null;
			this.sgExponentExp.ToolTipStatus = null;
			this.sgExponentExp.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgExponentExp.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// pictureAppl
			// 
			this.pictureAppl.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.pictureAppl.Location = new System.Drawing.Point(0, 0);
			this.pictureAppl.Name = "pictureAppl";
			this.pictureAppl.Size = new System.Drawing.Size(624, 190);
			this.pictureAppl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureAppl.TabIndex = 10;
			this.pictureAppl.TabStop = false;
			// 
			// sgMinFlowHeight
			// 
			this.sgMinFlowHeight.CurrentUnit = "";
			this.sgMinFlowHeight.CurrentValue = null;
			this.sgMinFlowHeight.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.M;
			this.sgMinFlowHeight.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Alpha;
			this.sgMinFlowHeight.FormatInfo = 0;
			this.sgMinFlowHeight.HelpLink = null;
			this.sgMinFlowHeight.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgMinFlowHeight.Label = "Minimale Durchflusshöhe";
			this.sgMinFlowHeight.Location = new System.Drawing.Point(0, 112);
			this.sgMinFlowHeight.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgMinFlowHeight.MeasValueStatusSymbolInfo = "";
			this.sgMinFlowHeight.Name = "sgMinFlowHeight";
			this.sgMinFlowHeight.Readonly = false;
			this.sgMinFlowHeight.Size = new System.Drawing.Size(594, 24);
			this.sgMinFlowHeight.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgMinFlowHeight.TabIndex = 10;
			this.sgMinFlowHeight.ToolTip = null;
			this.sgMinFlowHeight.ToolTipStatus = null;
			this.sgMinFlowHeight.ValueBackColor = System.Drawing.SystemColors.Window;
			this.sgMinFlowHeight.ValueForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// sgFlowUnitList
			// 
			this.sgFlowUnitList.CurrentValue = null;
			this.sgFlowUnitList.CurrentValueId = -1;
			this.sgFlowUnitList.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.M;
			this.sgFlowUnitList.HelpLink = null;
			this.sgFlowUnitList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent1;
			this.sgFlowUnitList.Label = "Durchflusseinheit";
			this.sgFlowUnitList.Location = new System.Drawing.Point(0, 144);
			this.sgFlowUnitList.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.OK;
			this.sgFlowUnitList.MeasValueStatusSymbolInfo = "";
			this.sgFlowUnitList.Name = "sgFlowUnitList";
			this.sgFlowUnitList.Size = new System.Drawing.Size(594, 24);
			this.sgFlowUnitList.Sorted = false;
			this.sgFlowUnitList.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgFlowUnitList.TabIndex = 12;
			this.sgFlowUnitList.ToolTip = null;
			this.sgFlowUnitList.ToolTipStatus = null;
			// 
			// SetupLinFormula
			// 
			this.Name = "SetupLinFormula";
			this.Size = new System.Drawing.Size(608, 360);
			this.Resize += new System.EventHandler(this.SetupLinFormula_Resize);
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Inputs are stored in LinFormulaParams before any check, so a rejected page still keeps
		/// the user's entries for the next initPage.
		/// </summary>
		public override bool ValidatePage()
		{

			// Eingabewerte prüfen nd übernehmen
			(navigator as SetupMet391Navigator).LinFormulaParams.MinFlowHeight = DtmMethodsBase.DoubleParse(sgMinFlowHeight.CurrentValue);
			(navigator as SetupMet391Navigator).LinFormulaParams.FlowUnit = sgFlowUnitList.CurrentValueId;
			(navigator as SetupMet391Navigator).LinFormulaParams.FactorK = DtmMethodsBase.DoubleParse(sgFactorK.CurrentValue);
			(navigator as SetupMet391Navigator).LinFormulaParams.ExponentExp = DtmMethodsBase.DoubleParse(sgExponentExp.CurrentValue);

			// cur and curH are filled by NormalizePhysAdjTo100Percent from the block's physical
			// and percent adjustment limits.
			double spanSensor = 0;
			double cur = 0;
			double curH = 0;
			MetScanPrMethods met6xxFuncI = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

			DtmMethodsBase.NormalizePhysAdjTo100Percent(
				arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl,
				arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl,
				arg.Variables.GetVariable("FbAdjustMinPercent", "FB", arg.BlockNo).ValueDbl,
				arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", arg.BlockNo).ValueDbl,
				ref cur, ref curH);

			// Sensor type 10 maps both values from 4..20 onto the measuring range and takes the
			// difference as the span.
			if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == 10) // Lin. Gerät (Page 2BL mv)
			{
				double m_valnormH = curH;
				double cur_mA = cur;
				double measuringrangeStart = (navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeMax;
				double measuringrangeEnd = (navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeMin;
				double sensorrange = measuringrangeStart - measuringrangeEnd;	// Messbereich
				// value = (x - 4) * range / 16 + MeasRangeMin. With Min 0 and Max 10, cur 4 gives
				// 0 and curH 20 gives 10, so the span is 10.
				double measRangeChan = (cur_mA - 4.0) * (sensorrange) / 16.0 + (measuringrangeEnd);
				double measRangeChanH = (m_valnormH - 4.0) * (sensorrange) / 16.0 + (measuringrangeEnd);
				spanSensor = (measRangeChanH - measRangeChan);
			}
			else //Antennenmessgerät (Page 2AL mv 52)
			{
				// With cur 2 and curH 8, types 3 to 5 give a span of -6 and all other types give
				// 6.
				switch (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt)
				{

					case 3:
					case 4:
					case 5:
						spanSensor = (cur - curH);
						break;

					default: // Standardfall
						spanSensor = (curH - cur);
						break;

				}
			}
			//Erzeuge neue Linearisierung gemäß Wizardangaben.
			ca = new ZALVAREN.EddDtmSuite.Runtime.Tank.FlowCalculator(DtmMethodsBase.DoubleParse(sgFactorK.CurrentValue), DtmMethodsBase.DoubleParse(sgExponentExp.CurrentValue));

			double[] xValues;
			double[] yValues;
			// xValues and yValues are used only when the result below produces no message.
			ZALVAREN.EddDtmSuite.Runtime.Tank.FlowCalculator.CalculationResult result = ca.CalcLinTable(spanSensor, DtmMethodsBase.DoubleParse(sgMinFlowHeight.CurrentValue), out xValues, out yValues);
			
			string resultS = "";
			string limit = "";
			// Each listed non-Ok result becomes a localized message. An unlisted result leaves
			// resultS empty and is handled like Ok.
			switch (result)
			{
				case ZALVAREN.EddDtmSuite.Runtime.Tank.FlowCalculator.CalculationResult.Ok:
				{
					resultS = "";
					break;
				}
				case ZALVAREN.EddDtmSuite.Runtime.Tank.FlowCalculator.CalculationResult.ExpTooSmall:
				{
					limit = ">0";
					resultS = arg.Dictionary.Text("jonas_sId_796", sgExponentExp.Label, limit);
					break;
				}
				case ZALVAREN.EddDtmSuite.Runtime.Tank.FlowCalculator.CalculationResult.H100TooSmall:
				{
					limit = ">0";
					resultS = arg.Dictionary.Text("jonas_sId_796", "", limit);
					break;
				}
				case ZALVAREN.EddDtmSuite.Runtime.Tank.FlowCalculator.CalculationResult.KTooSmall:
				{
					limit = ">0";
					resultS = arg.Dictionary.Text("jonas_sId_796", sgFactorK.Label, limit);
					break;
				}
				case ZALVAREN.EddDtmSuite.Runtime.Tank.FlowCalculator.CalculationResult.SpanTooSmall:
				{
					resultS = arg.Dictionary.Text("jonas_sId_794");
					break;
				}
				case ZALVAREN.EddDtmSuite.Runtime.Tank.FlowCalculator.CalculationResult.SupresionHeightTooHigh:
				case ZALVAREN.EddDtmSuite.Runtime.Tank.FlowCalculator.CalculationResult.SupresionHeightTooLow:
				{
					// With span 1.5 and unit "m", the limit reads "0m <text 2073> <1.5m".
					limit = "0" + sgMinFlowHeight.CurrentUnit + " " + arg.Dictionary.Text("2073") + " ";
					limit = limit + "<" + spanSensor.ToString() + sgMinFlowHeight.CurrentUnit;
					resultS = arg.Dictionary.Text("jonas_sId_796", sgMinFlowHeight.Label, limit);
					break;
				}
			}

			if (resultS == "")
			{
				// Linearisierungsdaten schreiben.
				for (int xxx = 0; xxx <= 31; xxx++)
				{
					arg.Variables.GetVariable("LinTabX", "LT", 128, xxx).ValueDbl = xValues[xxx];
					arg.Variables.GetVariable("LinTabY", "LT", 128, xxx).ValueDbl = yValues[xxx];
				}
				// After the element writes, both table variables are flagged as changed offline as
				// a whole.
				arg.Variables.GetVariable("LinTabX", "LT", 128).SetOfflineChanged();
				arg.Variables.GetVariable("LinTabY", "LT", 128).SetOfflineChanged();

				// Skalierung schreiben.
				arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).ValueDbl = ca.FlowValue(spanSensor);
				arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).ValueDbl = 0;
				arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt = sgFlowUnitList.CurrentValueId;

				arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).SetOfflineChanged();
				arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).SetOfflineChanged();
				arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineChanged();
				// Runs after FbScalingUnitSel is written, so it sees the newly chosen flow unit.
				met6xxFuncI.SetScalingUnitGroupSelMET(arg);
				return (true);
			}
			else
			{
				arg.Context.SpecificFunctionContext.FdtInfoBox(resultS);
				return (false);
			}
		}

		// wird jedes Mal aufgerufen, wenn diese Seite dargestellt wird; mindestens einmal aufzurufende Initialisierungen
		protected override bool initPage()
		{
			// Minimalgröße
			minimumSize = new System.Drawing.Size(552, 360);

			MetScanPrMethods met6xxFuncTank = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
			UnitList unitLib = new UnitList(2);

			// Seiteninhalt anzeigen
			labelHeader.Text = arg.Dictionary.Text("3911");
			lblHdInfo.Text = "(" + arg.Dictionary.Text("jonas_sId_791") + ")";
			panelHeader.Visible = true;

			sgUnitH.Label = arg.Dictionary.Text("jonas_sId_787");
			sgFactorK.Label = arg.Dictionary.Text("jonas_sId_788");
			sgExponentExp.Label = arg.Dictionary.Text("jonas_sId_789");
			sgMinFlowHeight.Label = arg.Dictionary.Text("jonas_sId_786");
			sgFlowUnitList.Label = arg.Dictionary.Text("jonas_sId_160");

			string unitFh = "";
			// Type 10 takes its height unit from the sensor measuring range; other types take it
			// from the application unit.
			if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == 10) // Lin. Gerät (Page 2BL mv)
				unitFh = unitLib.Unit((navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeUnit);
			else
				unitFh = unitLib.Unit((navigator as SetupMet391Navigator).AppSetupParams.AppUnit);

			sgMinFlowHeight.CurrentUnit = unitFh;
			sgUnitH.CurrentValue = unitFh;
			// The height unit is display-only; it follows the selection made on earlier pages.
			sgUnitH.Enabled = false;
			sgFactorK.CurrentValue = (navigator as SetupMet391Navigator).LinFormulaParams.FactorK.ToString();
			sgExponentExp.CurrentValue = (navigator as SetupMet391Navigator).LinFormulaParams.ExponentExp.ToString();
			sgMinFlowHeight.CurrentValue = (navigator as SetupMet391Navigator).LinFormulaParams.MinFlowHeight.ToString();

			SelectionList list = met6xxFuncTank.FlowUnitList(arg);
			// Each list entry is added with its numeric value as the id and its label as the
			// visible text.
			foreach (SelctionListItem item in list.Items)
			{
				sgFlowUnitList.Add(item.NumValue, item.Label);
			}
			sgFlowUnitList.CurrentValueId = (navigator as SetupMet391Navigator).LinFormulaParams.FlowUnit;
			// -1 is the dropdown's initial id and means no unit is stored yet. The first list
			// entry is then chosen and saved back, which requires a non-empty list.
			if (sgFlowUnitList.CurrentValueId == -1)
			{
				sgFlowUnitList.CurrentValueId = list.Items[0].NumValue;			// hier nur das erste Element
				(navigator as SetupMet391Navigator).LinFormulaParams.FlowUnit = sgFlowUnitList.CurrentValueId;
			}
			
			showInfo();
			return (true);
		}

		/// <summary>
		/// Shows the application picture (open channel flow) of the measuring point.
		/// </summary>
		private void showInfo()
		{
			pictGen = PictureFunctions.GetPictureGenerator("PictureGeneratorMetApplication");
			// The block number comes from step.BlockNo, parsed as an int, while the rest of the
			// page uses arg.BlockNo.
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, int.Parse(step.BlockNo), arg.Dictionary, arg.Context);
			pictureAppl.Image = pictGen.GetPicture("");
		}

		private void setNewCalculatorValues()
		{
		}

		private void SetupLinFormula_Resize(object sender, System.EventArgs e)
		{
			// The field width is derived from the page width; tabPositions[1] is read but
			// input_field_left is not applied to any control here.
			int width = PageUc.SpecialPage.EmbeddedControlWidth(this.Width);
			int[] tabPositions = ZALVAREN.EddDtmSuite.sgControls.sgBaseControl.GetTabPositions(width, 24);
			int input_field_left = tabPositions[1] + PageUc.SpecialPage.FieldsMarginLeft;
			
			this.sgUnitH.Left = PageUc.SpecialPage.FieldsMarginLeft;
			this.sgFactorK.Left = PageUc.SpecialPage.FieldsMarginLeft;
			this.sgExponentExp.Left = PageUc.SpecialPage.FieldsMarginLeft;
			this.sgMinFlowHeight.Left = PageUc.SpecialPage.FieldsMarginLeft;
			this.sgFlowUnitList.Left = PageUc.SpecialPage.FieldsMarginLeft;
			this.sgUnitH.Width = width;
			this.sgFactorK.Width = width;
			this.sgExponentExp.Width = width;
			this.sgMinFlowHeight.Width = width;
			this.sgFlowUnitList.Width = width;

		} // size changed
	}
}
