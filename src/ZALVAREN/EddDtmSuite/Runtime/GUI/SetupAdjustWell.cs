/*
 * Wizard page that collects a well measurement (unit, well head height, drawdown depth and current
 * measured value) and turns it into the block's scaling and adjustment variables. initPage fills
 * the labels and unit list from the dictionary and from the navigator's SensorSetupParams,
 * prefills the fields and shows the help picture; CallbackMessage fills the measured value from
 * dynamic-values results. ValidatePage runs InputValidation, derives and writes the FbScaling* and
 * FbAdjust* variables, then runs ScalingValidation and refreshes the scaling unit enumerations.
 * Sensor type 10 is handled as a 4–20 mA current-loop case throughout. The ValueChanged handlers
 * write inputs back to the shared SensorSetupParams, and the Enter handlers rely on pictGen, which
 * showInfo creates at the end of initPage.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Dialog für Validierung eines Abgleichbereichs anhand von Messwerten
	/// </summary>
	public class SetupAdjustWell : AssistentPageBase
	{
		private System.Windows.Forms.Label labelInfo0;		
		private System.Windows.Forms.PictureBox pictureAppl;
		/// <summary>
		/// Created in showInfo; the Enter handlers dereference it, so they depend on initPage
		/// having run first.
		/// </summary>
		private PictureGenerator pictGen;
        private sgControls.sgTextBox sgHeadHeight;
        private sgControls.sgTextBox sgDeep;
        private sgControls.sgTextBox sgMeasValue;
        /// <summary>
        /// Its CurrentValueId is the target unit for every unit conversion on this page and is
        /// written into FbScalingUnitSel.
        /// </summary>
        private sgControls.sgDropdownList sgListWellUnit;

		// Required designer variable.
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Konstruktor
		/// </summary>
		public SetupAdjustWell()
		{			
			// Only builds and wires the controls; texts, units and values are filled later by
			// initPage.
			InitializeComponent();
		}

		/// <summary>
		/// Nach der Verwendung werden hier die belegten Ressourcen wieder freigegeben
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on an explicit Dispose; the base class is
			// disposed in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// panelPicture, panelEdit, panelHeader, labelHeader and lblHdInfo come from the base page.
		/// sgMeasValue gets an Enter handler but no ValueChanged handler, so unlike head height and
		/// depth, its value is not stored in the navigator.
		/// </summary>
		private void InitializeComponent()
		{
			this.labelInfo0 = new System.Windows.Forms.Label();
			this.sgHeadHeight = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgDeep = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.sgMeasValue = new ZALVAREN.EddDtmSuite.sgControls.sgTextBox();
			this.pictureAppl = new System.Windows.Forms.PictureBox();
			this.sgListWellUnit = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureAppl);
			this.panelPicture.Controls.Add(this.labelInfo0);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(608, 142);
			// 
			// panelEdit
			// 
            this.panelEdit.Controls.Add(this.sgListWellUnit);
            this.panelEdit.Controls.Add(this.sgMeasValue);
            this.panelEdit.Controls.Add(this.sgDeep);
            this.panelEdit.Controls.Add(this.sgHeadHeight);
			this.panelEdit.Location = new System.Drawing.Point(0, 174);
			this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(608, 330);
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
			// labelInfo0
			// 
			this.labelInfo0.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.labelInfo0.Location = new System.Drawing.Point(16, 16);
			this.labelInfo0.Name = "labelInfo0";
			this.labelInfo0.Size = new System.Drawing.Size(304, 88);
			this.labelInfo0.TabIndex = 0;
			this.labelInfo0.Text = "Werteeingabe Brunnenmessung";
			// 
            // sgHeadHeight
            // 
            this.sgHeadHeight.CurrentUnit = "";
            this.sgHeadHeight.CurrentValue = null;
            this.sgHeadHeight.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Double;
            this.sgHeadHeight.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Auto;
            this.sgHeadHeight.FormatInfo = 0;
            this.sgHeadHeight.HelpLink = null;
            this.sgHeadHeight.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Single;
            this.sgHeadHeight.Label = "Höhe Brunnenkopf";
            this.sgHeadHeight.Location = new System.Drawing.Point(0, 48);
            this.sgHeadHeight.Name = "sgHeadHeight";
            this.sgHeadHeight.Readonly = false;
            this.sgHeadHeight.Size = new System.Drawing.Size(594, 24);
            this.sgHeadHeight.State = ZALVAREN.EddDtmSuite.sgControls.State.Invalid;
            this.sgHeadHeight.TabIndex = 6;
            this.sgHeadHeight.ToolTip = null;
            this.sgHeadHeight.ToolTipStatus = null;
            this.sgHeadHeight.Enter += new System.EventHandler(this.sgHeadHeight_Enter);
            this.sgHeadHeight.ValueChanged += new System.EventHandler(this.sgHeadHeight_ValueChanged);
            // 
            // sgDeep
            // 
            this.sgDeep.CurrentUnit = "";
            this.sgDeep.CurrentValue = null;
            this.sgDeep.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Double;
            this.sgDeep.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Auto;
            this.sgDeep.FormatInfo = 0;
            this.sgDeep.HelpLink = null;
            this.sgDeep.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Single;
            this.sgDeep.Label = "Aktuelle Absenktiefe";
            this.sgDeep.Location = new System.Drawing.Point(0, 80);
            this.sgDeep.Name = "sgDeep";
            this.sgDeep.Readonly = false;
            this.sgDeep.Size = new System.Drawing.Size(594, 24);
            this.sgDeep.State = ZALVAREN.EddDtmSuite.sgControls.State.Invalid;
            this.sgDeep.TabIndex = 7;
            this.sgDeep.ToolTip = null;
            this.sgDeep.ToolTipStatus = null;
            this.sgDeep.Enter += new System.EventHandler(this.sgDeep_Enter);
            this.sgDeep.ValueChanged += new System.EventHandler(this.sgDeep_ValueChanged);
            // 
            // sgMeasValue
            // 
            this.sgMeasValue.CurrentUnit = "";
            this.sgMeasValue.CurrentValue = null;
            this.sgMeasValue.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Double;
            this.sgMeasValue.Format = ZALVAREN.EddDtmSuite.sgControls.Format.Auto;
            this.sgMeasValue.FormatInfo = 0;
            this.sgMeasValue.HelpLink = null;
            this.sgMeasValue.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Single;
            this.sgMeasValue.Label = "Aktueller Messwert";
            this.sgMeasValue.Location = new System.Drawing.Point(0, 136);
            this.sgMeasValue.Name = "sgMeasValue";
            this.sgMeasValue.Readonly = false;
            this.sgMeasValue.Size = new System.Drawing.Size(594, 24);
            this.sgMeasValue.State = ZALVAREN.EddDtmSuite.sgControls.State.Invalid;
            this.sgMeasValue.TabIndex = 9;
            this.sgMeasValue.ToolTip = null;
            this.sgMeasValue.ToolTipStatus = null;
            this.sgMeasValue.Enter += new System.EventHandler(this.sgMeasValue_Enter);
            // 
            // pictureAppl
            // 
            this.pictureAppl.Location = new System.Drawing.Point(328, 0);
            this.pictureAppl.Name = "pictureAppl";
            this.pictureAppl.Size = new System.Drawing.Size(450, 190);
            this.pictureAppl.TabIndex = 10;
            this.pictureAppl.TabStop = false;
            // 
            // sgListWellUnit
            // 
            this.sgListWellUnit.CurrentValue = null;
            this.sgListWellUnit.CurrentValueId = -1;
            this.sgListWellUnit.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Double;
            this.sgListWellUnit.HelpLink = null;
            this.sgListWellUnit.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Single;
            this.sgListWellUnit.Label = "Einheit der Brunnenmessung";
            this.sgListWellUnit.Location = new System.Drawing.Point(0, 16);
            this.sgListWellUnit.Name = "sgListWellUnit";
            this.sgListWellUnit.Size = new System.Drawing.Size(594, 24);
            this.sgListWellUnit.Sorted = false;
            this.sgListWellUnit.State = ZALVAREN.EddDtmSuite.sgControls.State.Invalid;
            this.sgListWellUnit.TabIndex = 10;
            this.sgListWellUnit.ToolTip = null;
            this.sgListWellUnit.ToolTipStatus = null;
            this.sgListWellUnit.ValueChanged += new System.EventHandler(this.sgListWellUnit_ValueChanged);
            // 
            // SetupAdjustWell
            // 
            this.Name = "SetupAdjustWell";
            this.Size = new System.Drawing.Size(608, 504);
            this.Resize += new System.EventHandler(this.SetupAdjustWell_Resize);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// simuliert NachPageLeave - Untersuchen Sie die Eingabe, wenn gefehlt wird geben Sie false, 
		/// dann maximize/next Click kommt zurück zum Update der Dialoge. Bei true können Sie zur
		/// nächste Dialog eintauchen.
		/// </summary>
		/// <returns>true, bei gültiger Eingabe</returns>
		public override bool ValidatePage()
		{
			// Kept for the final SetScalingUnitGroupSelMET call once all checks have passed.
			MetScanPrMethods functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
            DtmMethodsBase df = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // Eingabe der Felder überprüfen
            if (!InputValidation()) return false;
			
            // Bereichsgrenzen berechnen und setzen
            double dHeadHeight = DtmMethodsBase.DoubleParse(this.sgHeadHeight.CurrentValue);
            // Parsed only after InputValidation has confirmed all three fields are non-null.
            double dDeep = DtmMethodsBase.DoubleParse(this.sgDeep.CurrentValue);
            // The sensor range is in the sensor's own unit (MeasRangeUnit); it is converted into
            // the well unit only in the type 10 branch below.
            double dSensorMaxMsgPr = (navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeMax;         // höchste Messstelle des Met (Druckmesszelle)
            double dSensorMinMsgPr = (navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeMin;         // niedrigste Messstelle des Met (Druckmesszelle)
            // Span of the pressure cell, e.g. min 0 and max 10 give 10.
            double dSensorDeltaMsgPr = dSensorMaxMsgPr - dSensorMinMsgPr;                                       // Messweite des Met (Druckmesszelle)
            double dMeasValue = DtmMethodsBase.DoubleParse(this.sgMeasValue.CurrentValue);
            // Stays 0 unless the sensor type is 10.
            double dAnalogCurrent = 0;

            // The percent range is reset to the full 0..100 on every validation.
            arg.Variables.GetVariable("FbAdjustMinPercent", "FB", arg.BlockNo).ValueInt = 0;
            arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", arg.BlockNo).ValueInt = 100;
            // Each written variable is flagged as changed offline so the new value is recognised
            // as edited.
            arg.Variables.GetVariable("FbAdjustMinPercent", "FB", arg.BlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", arg.BlockNo).SetOfflineChanged();

            // Scale end is the well head height.
            arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).ValueDbl = dHeadHeight;                          // Skalenendwert
            // Scale start lies below the head by depth plus measured value. Example: head 10,
            // depth 3, measured 2 gives FbScalingMax 10 and FbScalingMin 10 - (2 + 3) = 5.
            arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).ValueDbl = dHeadHeight - (dMeasValue + dDeep);   // Skalenanfangswert
            arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).ValueInt = sgListWellUnit.CurrentValueId;    // Einheit
            arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("FbScalingUnitSel", "FB", arg.BlockNo).SetOfflineChanged();

            // Type 10 expresses the adjustment limits as loop current; the minimum is pinned to 4
            // mA.
            if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == 10)
            {
                // Bereichsgrenzen in den jeweiligen physikalischen Einheiten setzen,
                // ausgenommen Skalenanfang an 4mA
                arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl = 4;
                int iSensorUnit = (navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeUnit;

                // The span is converted into the well unit so it matches dDeep and dMeasValue in
                // the current formula.
                dSensorDeltaMsgPr = UnitConversionTable.ConvertUnit(dSensorDeltaMsgPr, iSensorUnit, this.sgListWellUnit.CurrentValueId);

                // Maps the water column's share of the span onto 4..20 mA. Example: depth 3,
                // measured 2, span 10 gives (5 / 10) * 16 + 4 = 12.
                dAnalogCurrent = ((dDeep + dMeasValue) / dSensorDeltaMsgPr)	* 16 + 4;

                // Above 20 mA, depth plus measured value exceeds the sensor span, so the page is
                // rejected. The scaling and percent variables, and FbAdjustMinPhysical = 4, have
                // already been written by this point.
                if (dAnalogCurrent > 20)
                {
                    double sensorMinMsgPT = UnitConversionTable.ConvertUnit(dSensorMinMsgPr, iSensorUnit, this.sgListWellUnit.CurrentValueId);
                    double sensorMaxMsgPT = UnitConversionTable.ConvertUnit(dSensorMaxMsgPr, iSensorUnit, this.sgListWellUnit.CurrentValueId);
                    
                    // The message shows the range as "min unit <text 2073> max unit", with both
                    // bounds in the well unit.
                    string sLowerLimit = sensorMinMsgPT.ToString() + this.sgListWellUnit.CurrentValue + " " + arg.Dictionary.Text("2073") + " ";
                    sLowerLimit += sensorMaxMsgPT.ToString() + this.sgListWellUnit.CurrentValue;

                    // Names the offending quantity as the two field labels joined with " + ".
                    string sNoteBoxMsg = arg.Dictionary.Text("welsalio_sId_796", this.sgMeasValue.Label + " + " + this.sgDeep.Label, sLowerLimit);
                    arg.Context.SpecificFunctionContext.FdtInfoBox(sNoteBoxMsg);
                    return false;
                }
                // Example from above: FbAdjustMaxPhysical becomes 12.
                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl = dAnalogCurrent;

            }
            else
            {
                // Outside type 10, the measured value is converted from the field's own unit into
                // the well unit, and dDeep is added as entered. Example: measured 2, depth 3 gives
                // a physical maximum of 5.
                dMeasValue = UnitConversionTable.ConvertUnit(dMeasValue, this.sgMeasValue.CurrentUnitId(), this.sgListWellUnit.CurrentValueId);

                arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).ValueDbl = 0;                // 0% bleibt immer bei 0
                arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).ValueDbl = dMeasValue + dDeep;
            }
            // Both physical limits are flagged in both branches.
            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", arg.BlockNo).SetOfflineChanged();
            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", arg.BlockNo).SetOfflineChanged();
			
            // Skalierung testen
            if (!ScalingValidation()) return false;

            // Skalierungsenumeratioren neu ermitteln und setzen
            functions.SetScalingUnitGroupSelMET(arg);

            // Reached only after input, current-range and format checks have all passed.
            return true;
		}

		/// <summary>
		/// wird bei NextPag()/Page-Wechsel ausgeführt.
		/// </summary>
		/// <returns>true, wenn KEINE Fehler festgestellt.</returns>
		protected override bool initPage()
		{
            // Minimum size used by the page layout.
            this.minimumSize = new Size(552, 360);
            this.panelHeader.Visible = true;
			// All visible texts come from the dictionary, so the designer strings are only
			// placeholders.
			this.labelHeader.Text = arg.Dictionary.Text("3501");
			this.lblHdInfo.Text = "(" + arg.Dictionary.Text("welsalio_sId_792") + ")";
			this.sgListWellUnit.Label = arg.Dictionary.Text("welsalio_sId_773");
			this.sgHeadHeight.Label = arg.Dictionary.Text("welsalio_sId_801");
			this.sgDeep.Label = arg.Dictionary.Text("welsalio_sId_775");
            this.sgMeasValue.Label = arg.Dictionary.Text("welsalio_sId_776");

			string UnitText = "";
			// Used only to map a unit id to its display text below.
			UnitList lstUnits = new UnitList(2);
			MetScanPrMethods functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;

            #region Skalierungseinheiten
            // Liste und Auswahl der Skalierungseinheiten einlesen
            SelectionList sl = functions.AdjustWellUnitList(arg);
			// Items are added in the order returned by AdjustWellUnitList; Sorted is false, so
			// that order is kept.
			foreach (SelctionListItem item in sl.Items)
			{
                this.sgListWellUnit.Add(item.NumValue, item.Label);
			}			
			
			// Vorhandene Sollwerte verwenden
			this.sgListWellUnit.CurrentValueId = (navigator as SetupMet391Navigator).SensorSetupParams.WellUnit;

            // falls keine Bereichseinheiten vorhanden, Bereichseinheiten ermitteln
            if (this.sgListWellUnit.CurrentValueId == -1)
            {
                // A stored WellUnit of -1 means none was chosen yet. The first list entry is taken
                // and written back, which requires the list to have at least one item.
                this.sgListWellUnit.CurrentValueId = sl.Items[0].NumValue;
                (navigator as SetupMet391Navigator).SensorSetupParams.WellUnit = this.sgListWellUnit.CurrentValueId;
            }
            #endregion

            // Sonderfall bei 4-20mA 
            if (int.Parse(arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueStr) != 10)
            {
                // Outside type 10 the unit dropdown is hidden and the fields show the application
                // unit.
                this.labelInfo0.Text = arg.Dictionary.Text("welsalio_sId_800");
                this.sgListWellUnit.Visible = false;
                UnitText = lstUnits.Unit((navigator as SetupMet391Navigator).AppSetupParams.AppUnit);
            }
            else
            {
                // For type 10 the fields show the unit of the selected well unit.
                this.labelInfo0.Text = arg.Dictionary.Text("welsalio_sId_777");
                
                UnitText = lstUnits.Unit(this.sgListWellUnit.CurrentValueId);
            }

            // All three inputs always share one unit text.
            this.sgHeadHeight.CurrentUnit = UnitText;
            this.sgDeep.CurrentUnit = UnitText;
            this.sgMeasValue.CurrentUnit = UnitText;
          
            // Eingabefelder initialisieren
            this.sgHeadHeight.CurrentValue = (navigator as SetupMet391Navigator).SensorSetupParams.WellHeadHeight.ToString();
            // Head height and depth are restored from the navigator; the measured value is filled
            // by CallbackMessage or typed in.
            this.sgDeep.CurrentValue = (navigator as SetupMet391Navigator).SensorSetupParams.WellDeep.ToString();

            DtmMethodsBase functions2 = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            if (functions2.IsOnline(arg)) this.sgMeasValue.Enabled = false;
            
            // The final Enabled state is set here: read-only while device communication is
            // possible (the value then comes from the device), editable otherwise.
            if (arg.Context.CommunicationPossible) //wenn online und device connected abschalten
                this.sgMeasValue.Enabled = false;
            else
                this.sgMeasValue.Enabled = true; 
            
            // Must run before any field can take focus, because the Enter handlers use pictGen.
            this.showInfo();
			return true;
		}

        /// <summary>
        /// Callback from above.
        /// message string could be:<br>
        /// "ApplicationBlockChanged" - DTM-Definition wurde geändert<br>
        /// "VariableChanged"         - Wert ist geändert worden<br>
        /// "DocumentationChanged"    - Dokumentation ist geändert worden<br>
        /// "NavigatorLeaving"     - Navigator ist beim Verlassen (speichert ggf. UserPath)
        /// </summary>
        /// <param name="messageType">Message-Type string</param>
        /// <param name="messageData">Type depending on called callback-method</param>
        /// <returns></returns>
        public override string CallbackMessage(string messageType, object messageData)
        {
            // Only successful or failed dynamicValues results are handled. Every other message is
            // ignored, and "1" is returned in all cases.
            if (messageData is CommServiceResult)
            {
                CommServiceResult result = messageData as CommServiceResult;
                if (result.JobType == CommJob.JobTypes.dynamicValues.ToString())
                {
                    // A failed read shows "---" in the measured value field.
                    if (result.Success == 1)
                    {
                        CsrDynValues d = result.SpecificData as CsrDynValues;
                        XmlElement doc = d.GetDynValues();
                        // The physical measured value is taken from the MST_001/MW_phys element of
                        // the result.
                        XmlElement value = doc.SelectSingleNode("MST_001/MW_phys") as XmlElement;

                        if (value != null)
                        {
                            // If there is no raw value string, the device-formatted text is shown
                            // instead.
                            if (value.GetAttribute("valueStr") != "")
                            {
                                if (int.Parse(arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueStr) == 10)
                                {
                                    // valueStr and unitCode are parsed with the current culture
                                    // and throw if they are not numeric.
                                    double pvval = double.Parse(value.GetAttribute("valueStr"));
                                    int pvunit = int.Parse(value.GetAttribute("unitCode"));

                                    if (int.Parse(arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueStr) == 10)
                                    {
                                        double sensorMinMsgP = (navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeMin;
                                        double sensorMaxMsgP = (navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeMax;
                                        int iSensorUnit = (navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeUnit;

                                        // Converts the loop current back into the sensor's range.
                                        // Example: range 0..10 and 12 mA give 0 + (12 - 4) / 16 *
                                        // 10 = 5, which is then converted into the well unit and
                                        // shown with three decimals.
                                        pvval = sensorMinMsgP + (pvval - 4.0) / 16.0 * (sensorMaxMsgP - sensorMinMsgP);
                                        this.sgMeasValue.CurrentValue = UnitConversionTable.ConvertUnit(pvval, iSensorUnit, this.sgListWellUnit.CurrentValueId).ToString("0.000");
                                    }
                                    else
                                    {
                                        this.sgMeasValue.CurrentValue = UnitConversionTable.ConvertUnit(pvval, pvunit, this.sgListWellUnit.CurrentValueId).ToString();
                                    }
                                }
                                else
                                    this.sgMeasValue.CurrentValue = value.GetAttribute("valueStrFm");
                            }
                            else
                                this.sgMeasValue.CurrentValue = value.GetAttribute("valueStrFm");
                        }
                        else
                        {
                            // A missing MW_phys element is shown as "---".
                            this.sgMeasValue.CurrentValue = "---";
                        }
                    }
                    else
                    {
                        this.sgMeasValue.CurrentValue = "---";
                    }
                }
            }
            return "1";
        }

		#region Hilfsmethoden für ValidatePage
		/// <summary>
		/// Prüfung auf Vollständigkeit der Eingabefelder
		/// </summary>
		/// <returns>true bei gültiger Eingabe</returns>
		private bool InputValidation()
		{
            // Checks only for null; an empty string passes this test and goes on to parsing.
            if (this.sgHeadHeight.CurrentValue != null && this.sgDeep.CurrentValue != null && this.sgMeasValue.CurrentValue != null)
            {
                // All three values are parsed up front; the later checks look only at these
                // numbers.
                double dHeadHeight = DtmMethodsBase.DoubleParse(this.sgHeadHeight.CurrentValue);
                double dDeep = DtmMethodsBase.DoubleParse(this.sgDeep.CurrentValue);
                double dMeasValue = DtmMethodsBase.DoubleParse(this.sgMeasValue.CurrentValue);

                string LowerLimit = "";
                string NoteBoxMsg = "";

                // Failing checks each overwrite NoteBoxMsg, so only the last failing one is
                // reported. Example: head height 0 and depth 0 show only the depth message.
                if (dHeadHeight == 0)
                {
                    LowerLimit = ">0" + this.sgHeadHeight.CurrentUnit;
                    NoteBoxMsg = arg.Dictionary.Text("welsalio_sId_796", this.sgHeadHeight.Label, LowerLimit);
                }

                if (dDeep == 0)
                {
                    LowerLimit = ">0" + this.sgDeep.CurrentUnit;
                    NoteBoxMsg = arg.Dictionary.Text("welsalio_sId_796", this.sgDeep.Label, LowerLimit);
                }

                // A non-numeric measured value sets message 28830, but the range or zero check
                // below can still replace it.
                if (DtmMethodsBase.IsNumeric(this.sgMeasValue.CurrentValue))
                    dMeasValue = DtmMethodsBase.DoubleParse(this.sgMeasValue.CurrentValue);
                else
                    NoteBoxMsg = arg.Dictionary.Text("28830");

                // For type 10, the measured value must lie inside the sensor range converted into
                // the well unit. Example: range 0..10 and measured 12 produce the message "0<unit>
                // <text 2073> 10<unit>".
                if (int.Parse(arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueStr) == 10)
                {
                    double sensorMinMsgP = (navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeMin;
                    double sensorMaxMsgP = (navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeMax;
                    int iSensorUnit = (navigator as SetupMet391Navigator).SensorSetupParams.MeasRangeUnit;

                    sensorMinMsgP = UnitConversionTable.ConvertUnit(sensorMinMsgP, iSensorUnit, this.sgListWellUnit.CurrentValueId);
                    sensorMaxMsgP = UnitConversionTable.ConvertUnit(sensorMaxMsgP, iSensorUnit, this.sgListWellUnit.CurrentValueId);

                    if (dMeasValue > sensorMaxMsgP || dMeasValue < sensorMinMsgP)
                    {
                        LowerLimit = sensorMinMsgP.ToString() + this.sgMeasValue.CurrentUnit + " " + arg.Dictionary.Text("2073") + " ";
                        LowerLimit += sensorMaxMsgP.ToString() + this.sgMeasValue.CurrentUnit;

                        NoteBoxMsg = arg.Dictionary.Text("welsalio_sId_796", this.sgMeasValue.Label, LowerLimit);
                    }
                }
                else
                {
                    // Otherwise only zero is rejected; negative values pass.
                    if (dMeasValue == 0)
                    {
                        LowerLimit = ">0" + this.sgMeasValue.CurrentUnit;
                        NoteBoxMsg = arg.Dictionary.Text("welsalio_sId_796", this.sgMeasValue.Label, LowerLimit);
                    }
                }


                // Any collected message is shown in a single info box, and the page is not left.
                if (NoteBoxMsg != "")
                {
                    arg.Context.SpecificFunctionContext.FdtInfoBox(NoteBoxMsg);
                    return false;
                }

                return true;
            }
            else
            {
                // Shown when at least one field is still null.
                arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("welsalio_sId_528"));
                return false;
            }            
		}

		/// <summary>
		/// Überprüfung der Eingaben für die Ausgangsskalierung.
		/// </summary>
		/// <returns>true bei gültiger Eingabe</returns>
		private bool ScalingValidation()
		{
			MetScanPrMethods functions = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;					
			// Current output format; it can only stay the same or decrease here.
			int iFormat = arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt;
			string va = "0";            
			// bFormatOK is reset at the start of each of the max and min passes.
			bool bFormatOK = false;

			// auf passendes Format der Ausgangsskalierung prüfen
			for (int i = 0;i <= 1; i++)
			{
				bFormatOK = false;
				// The first pass checks the scale end and the second the scale start, both read
				// back from the variables ValidatePage has just written.
				if (i == 0) va = arg.Variables.GetVariable("FbScalingMax", "FB", arg.BlockNo).ValueStr;
				else va = arg.Variables.GetVariable("FbScalingMin", "FB", arg.BlockNo).ValueStr;

				// Starting from the current format, the code steps down one format at a time until
				// the value fits or format 0 is reached.
				int iLCV = iFormat;
				bool bLoop = true;
				do
				{
					double dVal = DtmMethodsBase.DoubleParse(va);
					// The absolute value is used, so a minus sign never counts toward the length.
					string sVal = DocumentationUtil.FormattedValue(System.Math.Abs(dVal), iLCV);
					// Both separators are removed so only the remaining characters are counted
					// against the limit of 5.
					sVal = sVal.Replace(".","");
					sVal = sVal.Replace(",","");
                    if (sVal.Length <= 5) bFormatOK = true;
					// The loop stops on success or at format 0, whichever comes first.
					if (sVal.Length <= 5 || iLCV == 0) bLoop = false;
					else iLCV -= 1;
				} while (bLoop);

				// If even format 0 produces more than 5 characters, the scaling is rejected with
				// message 795.
				if (!bFormatOK)
				{
                    arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("welsalio_sId_795"));
					return false;
				}

				// The smaller of the formats found is kept, so the final format fits both the end
				// and the start value.
				if (iLCV < iFormat) iFormat = iLCV;	//letztes Format merken
			}
			// Skalierung wohl erlaubt, Format aktualisieren
			arg.Variables.GetVariable("FbScalingFormat", "FB", arg.BlockNo).ValueInt = iFormat;

			// The reduced format has already been written to FbScalingFormat at this point.
			return true;
		}
        #endregion

        #region Event-Handler
        /// <summary>
        /// Event-Handler SkalierungGröße ändern
        /// </summary>
        private void sgListWellUnit_ValueChanged(object sender, EventArgs e)
        {            
            (navigator as SetupMet391Navigator).SensorSetupParams.WellUnit = this.sgListWellUnit.CurrentValueId;
            // Uses the display text of the selected item as the unit text, whereas initPage uses
            // UnitList.
            string UnitText = this.sgListWellUnit.CurrentValue;
            
            this.sgHeadHeight.CurrentUnit = UnitText;
            this.sgDeep.CurrentUnit = UnitText;
            this.sgMeasValue.CurrentUnit = UnitText;
        }

        /// <summary>
        /// Event-Handler Änderung Höhe Brunnenkopf 
        /// </summary>
        private void sgHeadHeight_ValueChanged(object sender, EventArgs e)
        {
            // Writes the value straight into the navigator, where initPage reads it back when the
            // page is shown again.
            if (this.sgHeadHeight.CurrentValue != "")
                (navigator as SetupMet391Navigator).SensorSetupParams.WellHeadHeight = DtmMethodsBase.DoubleParse(this.sgHeadHeight.CurrentValue);
        }

        /// <summary>
        /// Event-Handler Änderung Absenktiefe
        /// </summary>
        private void sgDeep_ValueChanged(object sender, EventArgs e)
        {
            // An empty field leaves the stored depth unchanged.
            if (this.sgDeep.CurrentValue != "")
                (navigator as SetupMet391Navigator).SensorSetupParams.WellDeep = DtmMethodsBase.DoubleParse(this.sgDeep.CurrentValue);
        }
        
        /// <summary>
        /// Event-Handler Fenstergrößenänderung
        /// </summary>
        private void SetupAdjustWell_Resize(object sender, EventArgs e)
        {
            // All four fields share the same left margin and width computed from the page width.
            int itemwidth = SpecialPage.EmbeddedControlWidth(this.Width);
            int TabHead = sgBaseControl.GetTabPositions(itemwidth, 24)[1] + SpecialPage.FieldsMarginLeft;

            this.sgListWellUnit.Left = SpecialPage.FieldsMarginLeft;            
            this.sgHeadHeight.Left = SpecialPage.FieldsMarginLeft;            
            this.sgDeep.Left = SpecialPage.FieldsMarginLeft;
            this.sgMeasValue.Left = SpecialPage.FieldsMarginLeft;
            
            this.sgListWellUnit.Width = itemwidth;
            this.sgHeadHeight.Width = itemwidth;
            this.sgDeep.Width = itemwidth;
            this.sgMeasValue.Width = itemwidth;
        }
        
        /// <summary>
        /// Sets up the adjustment picture generator of this block (the field Enter handlers reuse it)
        /// and shows its picture.
        /// </summary>
        private void showInfo()
        {
            // The generator is looked up by name and re-initialised on every initPage with this
            // block's variables and the DTM's Bitmaps folder.
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorAdjustmentMet");
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, arg.BlockNo, arg.Dictionary, arg.Context);
            // Requests the picture for the empty key, shown until a field takes focus.
            pictureAppl.Image = pictGen.GetPicture("");
        }

        /// <summary>
        /// Event-Handler SensorParameter head height
        /// </summary>
        private void sgHeadHeight_Enter(object sender, EventArgs e)
        {
            // Switches the picture when the head-height field gets focus.
            pictureAppl.Image = pictGen.GetPicture("WellHeadHeight");
        }

        /// <summary>
        /// Event-Handler Skalierung well deep
        /// </summary>
        private void sgDeep_Enter(object sender, EventArgs e)
        {
            // Switches the picture when the depth field gets focus.
            pictureAppl.Image = pictGen.GetPicture("WellDeep");
        }

        /// <summary>
        /// Event-Handler Meas value in adjust wellmode
        /// </summary>
        private void sgMeasValue_Enter(object sender, EventArgs e)
        {
            // Switches the picture when the measured-value field gets focus.
            pictureAppl.Image = pictGen.GetPicture("MeasValue");
        }
        #endregion
	}
}
