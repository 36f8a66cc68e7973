/*
 * Implements the open-channel flow steps of the linearisation assistant.
 * LinAssistFlowMcertCheckValues builds a flume or weir model from the assistant's dimension
 * variables and validates it. On success it fills the LinTabX/LinTabY linearisation arrays and
 * writes the full-span discharge into either the PA output scaling or the level scaling variables.
 * The two public wrappers rerun it only to expose its visibility and button flags.
 * PostPageLinAssistFlowFormula does the same job for a k·h^exp formula, and
 * FlowIscoSetFlumeDetails fills a minimum height and formula text from a flume catalogue. The
 * remaining methods reset gauge-mode tables, store and summarise linearisation data, and gate the
 * device test on online state.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class P3Puls2xFunctions : P3FmcwFunctions
	{
		/// <summary>
		/// Returns the message for the assistant page and reports through textVisible and
		/// nextButtonEnabled whether it is shown and whether the user may continue. "---" with the
		/// text hidden means no problem, which is also the result when flumeType is not one of the
		/// six handled codes. Besides checking, a successful run writes LinTabX, LinTabY and the
		/// scaling variables, so every call has side effects.
		/// </summary>
		[DtmFunction("Prüft die Gerinnedaten und steuert Fehlermeldungen")]
		[UsedVariables("LinAssist_Flow_OpenChannelType, DeviceUnits_PhysicalValueUnit, LinAssist_Flow_McertApproachWidth," +
		"LinAssist_Flow_McertCrestHeight, LinAssist_Flow_McertCrestLength, LinAssist_Flow_McertCrestWidth, LinAssist_Flow_McertHumpHeight, LinAssist_Flow_McertNotchAngle," +
		"LinAssist_Flow_McertSlope, LinAssist_Flow_McertThroatLength, LinAssist_Flow_McertThroatWidth, LinTabX, LinTabY, Level_Scaling_ScalingUnit, " +
		"Level_Scaling_MaxScaledValue,Level_Scaling_MinScaledValue, UnitGroup_ScalingUnitGroup")]
		[UsedFunctions("GetHeightSpan, ShowParameterErrorMessag")]
		string LinAssistFlowMcertCheckValues(DtmMethodArgument arg, out bool textVisible, out bool nextButtonEnabled)
		{
			float h = 0f;
			float h_r;
			// Holds the inches per one device length unit, from converting 1.0 of the device unit
			// to code 45. The length variables below are multiplied by it, so the models work in
			// inches.
			float unitToInchFactor = 1.0f;           // unit to inchmultilicator
			// Collects the dimension error message; an empty string means no message has been
			// built yet.
			string txt = "";
            
			int flumeType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
			int deviceUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

			h = GetHeightSpan(arg);
			UnitList physicalUnit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			unitToInchFactor = (float) physicalUnit.ConvertUnit(1.0, deviceUnit, 45);
			// h_r is the height span converted from the device unit into the code that
			// GetUnitCodeFromHart maps 45 to for this context. It is the height given to every
			// model and later to the discharge calculation.
			h_r = (float)physicalUnit.ConvertUnit(h, deviceUnit, UnitList.GetUnitCodeFromHart(45, arg.Context));
            
			// this code is used in meter of feet for linearisation purposes only
			FlowLinearisation.DimensionErrorCode res;
			FlowLinearisation.FlowLinearisationInterface lin = null;
			// get variables and convert to inch
			double approachWidth = arg.Variables.GetVariable("LinAssist_Flow_McertApproachWidth").ValueDbl * unitToInchFactor;
			double cresC = arg.Variables.GetVariable("LinAssist_Flow_McertCrestHeight").ValueDbl * unitToInchFactor;
			double cresL = arg.Variables.GetVariable("LinAssist_Flow_McertCrestLength").ValueDbl * unitToInchFactor;
			double cresW = arg.Variables.GetVariable("LinAssist_Flow_McertCrestWidth").ValueDbl * unitToInchFactor;
			double humpH = arg.Variables.GetVariable("LinAssist_Flow_McertHumpHeight").ValueDbl * unitToInchFactor;
			// Angle and slope are not lengths, so they are taken as entered, without the inch
			// factor.
			double notchAngle = arg.Variables.GetVariable("LinAssist_Flow_McertNotchAngle").ValueDbl;
			double slope = arg.Variables.GetVariable("LinAssist_Flow_McertSlope").ValueDbl;
			double throatL = arg.Variables.GetVariable("LinAssist_Flow_McertThroatLength").ValueDbl * unitToInchFactor;
			double throatW = arg.Variables.GetVariable("LinAssist_Flow_McertThroatWidth").ValueDbl * unitToInchFactor;

			// calculate linearisation
			switch (flumeType)
			{
				case 241:					// rectangular flume
					lin = new FlowLinearisation.Flume.RectangularFlume(approachWidth, throatW, humpH, throatL, 0, h_r);
					break;
				case 242:					// trapezoidal Flume (Cipolletti)
					lin = new FlowLinearisation.Flume.TrapezoidalFlume(slope, approachWidth, throatW, humpH, throatL, 0, h_r);
					break;
				case 243:					// U-shaped Flume
					lin = new FlowLinearisation.Flume.UShapedFlume(approachWidth, throatW, humpH, throatL, 0, h_r);
					break;
				case 244: // triangular Weir No notch		
					lin = new FlowLinearisation.Weir.TriangularNotchThinPlateWeir(notchAngle, 0, h_r);
					break;
				case 245: // Rectangular Thin Plate
					lin = new FlowLinearisation.Weir.RectangularThinPlateWeir(approachWidth, cresW, cresC, 0, h_r);		// Overflowheigth approachWidth = notchWidth
					break;
				case 246: // broad crested weir				
					lin = new FlowLinearisation.Weir.RectangularBroadCrestedWeir(cresC, cresL, cresW, 0, h_r);									
					break;
            }



            if (lin != null)
            {
            	// Check flume dimensions
                try
                {
                    // A throwing Init is treated as unusable dimensions: the button is disabled
                    // and a fixed dictionary text is returned before anything is written.
                    lin.Init();
                }

                catch (Exception)
                {
                    nextButtonEnabled = false;
                    textVisible = true;
                    return arg.Dictionary.Text("Anton_sId_160415_144500");
                }

                
                try
                {
                	// A thrown exception ends like a failed Init. A returned code other than Ok
                	// does not stop processing here; it only fills txt for the table step below.
                	res = lin.CheckFlumeDimensions();
                }
                catch (Exception)
                {
                    nextButtonEnabled = false;
                    textVisible = true;
                    return arg.Dictionary.Text("Anton_sId_160415_144500");
                }
            	if (res != FlowLinearisation.DimensionErrorCode.Ok)
            	{
            		// Limits in the message are shown in the device unit by passing the inch
            		// factor and the unit name.
            		txt = ShowParameterErrorMessage(arg, res, flumeType, unitToInchFactor, physicalUnit.Unit(deviceUnit));
            	}

                // Calculate linerisation table
                float[,] vals;
            	
            	try
            	{
            		// If the table cannot be computed, the dimension message from above is
            		// returned when there is one, otherwise a generic calculation text; either way
            		// the user cannot continue.
            		vals = lin.CalcLinearisationTable();
            	}
			    catch (Exception)
			    {
			    	if (txt == "")
			    	{
			    		txt = arg.Dictionary.Text("Anton_sId_170323_140142");
			    	}
			        nextButtonEnabled = false;
			        textVisible = true;
			        return txt;
			    }
            	
            	// A dimension error with a table that could still be computed is only a warning.
            	// The text is shown, the button stays enabled and the message is wrapped into a
            	// further dictionary text. No device variable is written on this path.
            	if (res != FlowLinearisation.DimensionErrorCode.Ok)
            	{
            		txt = ShowParameterErrorMessage(arg, res, flumeType, unitToInchFactor, physicalUnit.Unit(deviceUnit));
                    nextButtonEnabled = true;
                    textVisible = true;
                    return  arg.Dictionary.Text("Anton_sId_170425_160447", txt);   // Achtung Durchflußberechnung wurde übersprungen        
		        }


                // Calculate FullFlowValue
                float ns = (float)lin.GetDischargeValueForHeight(h_r);

                // ns is the discharge at the full span h_r and becomes the upper scaling value. A
                // NaN or infinite result blocks the step instead of writing an unusable maximum.
                if (Single.IsNaN(ns) || Single.IsInfinity(ns)) 
                {
                    nextButtonEnabled = false;
                    textVisible = true;
                    return arg.Dictionary.Text("Anton_sId_170323_140142"); // Achtung die Durchflußberechnung hat keinen gültigen Wert ermittelt
                }
                


                // vals has two columns, so vals.Length / 2 in the loop below is its row count, and
                // both arrays must hold at least that many entries.
                var linTabX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
                var linTabY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

				// set the linearisation table in station units can be used direct
                for (int i = 0; i < vals.Length / 2; i++)
                {
                	linTabX.Variables[i].ValueDbl = vals[i,0];
                	linTabY.Variables[i].ValueDbl = vals[i,1];
                }

                arg.Variables.GetVariable("LinTabX").SetOfflineChanged();
                arg.Variables.GetVariable("LinTabY").SetOfflineChanged();

                // set the maximalvalue to the scaling table
                int scalingFlowUnit = 28;
                
                // On PA devices the target flow unit comes from the PA output scale unit,
                // otherwise from the level scaling unit; both are mapped to a HART code by
                // GetHartUnit.
                if (IsPa(arg))
                	scalingFlowUnit = physicalUnit.GetHartUnit(arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").ValueInt);
                else
					scalingFlowUnit = physicalUnit.GetHartUnit(arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt);
                    
                // ns is taken to be in unit code 28 and is converted only when the chosen unit
                // differs. A unit outside the class of 28 is first replaced by DefaultFlowUnit.
                // The HART table is used directly because scalingFlowUnit is already a HART code.
                if (scalingFlowUnit != 28)
                {
                	if (!UnitConversionTable.IsSameClass(28, scalingFlowUnit))
                	{
                		scalingFlowUnit = DefaultFlowUnit;
                	}
                	
                	UnitList flowUnit = new UnitList(UnitList.Table.HART);
                	ns = (float)flowUnit.ConvertUnit(ns, 28, scalingFlowUnit);
                }
                
                
                // PA devices get fixed channel, PV scale 0..100 and linearisation type, plus
                // output scale 0..ns; other devices get level scaling 0..ns and a fixed unit
                // group. In both branches the unit code written back is mapped from HART to this
                // context's unit table.
                if (IsPa(arg))
                {
                	arg.Variables.GetVariable("PA_FB1_Channel_Channel").SetOfflineValue(264);
					arg.Variables.GetVariable("PA_FB1_PVScale_LoScale").SetOfflineValue(0);
					arg.Variables.GetVariable("PA_FB1_PVScale_HiScale").SetOfflineValue(100);
					arg.Variables.GetVariable("PA_FB1_LinType_LinType").SetOfflineValue(0);
					arg.Variables.GetVariable("PA_FB1_OutScale_HiScale").SetOfflineValue(ns);
					arg.Variables.GetVariable("PA_FB1_OutScale_LoScale").SetOfflineValue(0);
					arg.Variables.GetVariable("PA_FB1_OutScale_UnitCode").SetOfflineValue(UnitList.GetUnitCodeFromHart(scalingFlowUnit, arg.Context.TypeData.UnitTableSelection));
                }
                else
                {
					arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").SetOfflineValue(ns);
					arg.Variables.GetVariable("Level_Scaling_MinScaledValue").SetOfflineValue(0);
					arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").SetOfflineValue(5);
					arg.Variables.GetVariable("Level_Scaling_ScalingUnit").SetOfflineValue(UnitList.GetUnitCodeFromHart(scalingFlowUnit, arg.Context.TypeData.UnitTableSelection));
                }
            }
            // Reached after a full successful run and when lin is null.
            nextButtonEnabled = true;
            textVisible = false;
			return "---";
		}

		
		[DtmFunction("Sichtbarkeit Text für falsche Gerinnedaten")]
		[UsedVariables("")]
		[UsedFunctions("")]
        public bool LinAssistFlowMcertNoteTextVisible(DtmMethodArgument arg)
		{
        	// Reruns the whole check, including its variable writes, only to return whether the
        	// message should be shown.
        	bool visible;
        	bool enabled;
            LinAssistFlowMcertCheckValues(arg, out visible, out enabled);
            return visible;
		}
		
		
		[DtmFunction("Weiter-Button Sperren für falsche Gerinnedaten")]
		[UsedVariables("")]
		[UsedFunctions("")]
        public bool LinAssistFlowMcertNoteTextNextButtonEnabled(DtmMethodArgument arg)
		{
        	// Like the visibility wrapper, each call performs the whole check and its writes again
        	// and keeps only the enabled flag.
        	bool visible;
        	bool enabled;
            LinAssistFlowMcertCheckValues(arg, out visible, out enabled);
            return enabled;
		}
		

        /// <summary>
        /// Runs when the formula page is left. On success it writes a 32-point table and the level
        /// scaling and returns true. On error it puts the message into arg.OutParameter and returns
        /// false without writing anything.
        /// </summary>
        [DtmFunction("Funktion die beim Verlassen einer Seite zur Linearisierung mit 'Durchflussformel' ausgeführt wird.")]
		[UsedVariables("LinAssist_AdjustMinPhysical,  LinAssist_AdjustMaxPhysical, LinAssist_Flow_FormulaFactorK, LinAssist_Flow_FormulaExponentExp, " +
		               "LinAssist_Flow_FormulaMinFlowHeight, LinAssist_Flow_FormulaFlowUnit, LinTabX, LinTabY, Level_Scaling_MaxScaledValue, " +
		               "Level_Scaling_MinScaledValue, UnitGroup_ScalingUnitGroup, Level_Scaling_ScalingUnit")]
		[UsedFunctions("")]
        public bool PostPageLinAssistFlowFormula(DtmMethodArgument arg)
		{
			/*
			 * Q = k *h^exp
			 * 
			 */
			
			
		    double h = 0d;           // heigth in physcial unit
            // h is the span in the device unit, from the same GetHeightSpan the flume path uses.
            h = GetHeightSpan(arg);
            
	        double[] xVal, yVal;
	        
	        FlowCalculator fc = new FlowCalculator(arg.Variables.GetVariable("LinAssist_Flow_FormulaFactorK").ValueDbl, 
	            		                           arg.Variables.GetVariable("LinAssist_Flow_FormulaExponentExp").ValueDbl);
	        FlowCalculator.CalculationResult result;
	        
	        // CalcLinTable gets the span and the minimum flow height and fills xVal and yVal; its
	        // result code decides which message, if any, is built below.
	        result = fc.CalcLinTable(h, arg.Variables.GetVariable("LinAssist_Flow_FormulaMinFlowHeight").ValueDbl, out xVal, out yVal);
	        
	        string errTxt = "";
	        string rangeTxt = "";
	        
	        // Each error case builds a message from dictionary texts and a range hint. Ok leaves
	        // errTxt empty, which is the only condition for writing. A result code without a case
	        // also leaves it empty and is handled as success.
	        switch (result)
	        {
	        	case FlowCalculator.CalculationResult.Ok:
	        		errTxt = "";
	        		break;
	        	case FlowCalculator.CalculationResult.ExpTooSmall:
	        		rangeTxt = ">0";
	        		errTxt = arg.Dictionary.Text("anton_sId_796", arg.Dictionary.Text("anton_sId_789"), rangeTxt);
	        		break;
	        	case FlowCalculator.CalculationResult.H100TooSmall:
	        		rangeTxt = ">0";
	        		errTxt = arg.Dictionary.Text("anton_sId_796", "", rangeTxt);
	        		break;
	        	case FlowCalculator.CalculationResult.KTooSmall:
	        		rangeTxt = ">0";
	        		errTxt = arg.Dictionary.Text("anton_sId_796", arg.Dictionary.Text("anton_sId_788"), rangeTxt);
	        		break;
	        	case FlowCalculator.CalculationResult.SpanTooSmall:
	        		errTxt = arg.Dictionary.Text("anton_sId_794");
	        		break;
	        	case FlowCalculator.CalculationResult.SupresionHeightTooLow:
				case FlowCalculator.CalculationResult.SupresionHeightTooHigh:
    				// The suppression-height range runs from 0 to just below the span, both in the
    				// unit named by LinAssist_Flow_FormulaFlowUnit. A span of 2 gives "0", the
    				// unit, a dictionary word, then "<2" and the unit.
    				UnitList physicalUnit = new UnitList(arg.Context.TypeData.UnitTableSelection);
		        	string unit = physicalUnit.Unit(arg.Variables.GetVariable("LinAssist_Flow_FormulaFlowUnit").ValueInt);
	        		rangeTxt = "0" +  unit + " " + arg.Dictionary.Text("2073") + " ";
	        		rangeTxt += "<" + h.ToString() + unit;
	        		errTxt = arg.Dictionary.Text("anton_sId_796", arg.Dictionary.Text("anton_sId_786"), rangeTxt) ;
	        		break;
	        }
	        

	        if (errTxt == "")
	        {
	            var linTabX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");	
	            var linTabY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");
	            
	            // Exactly 32 points, indices 0 to 31, are copied, so CalcLinTable must deliver
	            // arrays of at least that length.
	            for (int i=0;i<=31; i++)
				{
	            	
	            	linTabX.Variables[i].ValueDbl = xVal[i];
	            	linTabY.Variables[i].ValueDbl = yVal[i];       	
				}
				
				arg.Variables.GetVariable("LinTabX").SetOfflineChanged();
				arg.Variables.GetVariable("LinTabY").SetOfflineChanged();
				
				// convert correct flow unit from physical unit -> hart unit
				int physicalUnitCode = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
		        UnitList physicalUnit = new UnitList(arg.Context.TypeData.UnitTableSelection);
		        int scalingFlowUnit = 28;
				
		        // The flow unit follows the device length unit. Inch, feet and metre convert h to
		        // inches with flow unit 28. Mm and cm convert h to millimetres with flow unit 26.
		        // Any other code leaves h in the device unit and the flow unit at 28.
		        switch (physicalUnitCode)
		        {
		            case 45:    // Inch
		            case 48:    // Feet
		            case 49:    // Meter
		                scalingFlowUnit = 28;
		                h = physicalUnit.ConvertUnit(h, physicalUnitCode, 45);
		                break;
		            case 44:    // mm
		            case 47:    // cm
		                scalingFlowUnit = 26;
		                h = physicalUnit.ConvertUnit(h, physicalUnitCode, 44);
		                break;
		        }
				
		        // Stored back so the formula variables hold the unit the scaling was written in.
		        arg.Variables.GetVariable("LinAssist_Flow_FormulaFlowUnit").ValueInt = scalingFlowUnit;
		        
		   		// The maximum scaled value is the formula flow at the converted span, and the
		   		// minimum is fixed at 0. Unlike the flume path, values are assigned directly and
		   		// then each one is flagged offline-changed.
		   		double flowValue = fc.FlowValue(h);
		   		arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl = flowValue;
		        arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueDbl = 0.0;
		        arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueDbl = 5.0;
		        arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt = scalingFlowUnit;

		        arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").SetOfflineChanged();
				arg.Variables.GetVariable("Level_Scaling_MinScaledValue").SetOfflineChanged();
				arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").SetOfflineChanged();
				arg.Variables.GetVariable("Level_Scaling_ScalingUnit").SetOfflineChanged();
		        
				
		        return true;
	        }
	        else
	        {
				arg.OutParameter = errTxt;
				return false;
	        }
		}
		
		
		
		/// <summary>
		/// Fills the minimum height and formula text for the catalogue flume chosen on the page.
		/// </summary>
		[DtmFunction("Minimale Durchflüsshöhe und Durchflussformel ermitteln")]
		[UsedVariables("LinAssist_Flow_IscoFlowUnit,LinAssist_Flow_IscoFlumeTypeList,LinAssist_Flow_IscoMinHeight,LinAssist_Flow_IscoFormula")]
		[UsedFunctions("")]
		public void FlowIscoSetFlumeDetails(DtmMethodArgument arg)
		{

		    // When the context has no catalogue, or it is not a FlowChannelList, the method
		    // returns without touching any variable.
		    FlowChannelList flumen =
    		    arg.Context.IscoParshalFlumes?.GetData() as FlowChannelList;
		    
			if (flumen == null)
				return;

			UnitList physicalUnit = new UnitList(arg.Context.TypeData.UnitTableSelection);
			flumen.SelectUnit((FlowUnit) physicalUnit.GetHartUnit(arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt));

		    // The selected list index is used directly as the index into Flumes, so list order and
		    // catalogue order must match.
		    int selectFlumeType = arg.Variables.GetVariable("LinAssist_Flow_IscoFlumeTypeList").ValueInt;
			int physicalUnitCode = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
			FlowUnit unit = (FlowUnit) physicalUnit.GetHartUnit(arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt);
			
		
		    double minHeight = flumen.Flumes[selectFlumeType].MinHeight;
			// The catalogue minimum height is read as code 45 (inch) for CMpH and LpS and as code
			// 44 (mm) for every other flow unit, then converted into the device length unit.
			if (unit == FlowUnit.CMpH || unit == FlowUnit.LpS)
			{
				minHeight= physicalUnit.ConvertUnit(minHeight, 45, physicalUnitCode);
			}
			else
			{
				minHeight = physicalUnit.ConvertUnit(minHeight, 44, physicalUnitCode);
			}
    	            

    	            arg.Variables.GetVariable("LinAssist_Flow_IscoMinHeight").ValueDbl = minHeight;
		    	            
		    arg.Variables.GetVariable("LinAssist_Flow_IscoFormula").ValueStr = flumen.Flumes[selectFlumeType].Formula;
		}
		
		
		
        /// <summary>
        /// Maps a dimension error code to a dictionary message. Several messages include a limit
        /// fixed in inches and shown in the device unit through unitMultFactor, the inverse of the
        /// inch factor. With metres as device unit the factor is about 39.37, so unitMultFactor is
        /// about 0.0254 and a 1-inch limit shows as "0.03" plus the unit name. Ok yields an empty
        /// string, and codes without a case return the enum name.
        /// </summary>
        [DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		string ShowParameterErrorMessage(DtmMethodArgument arg, FlowLinearisation.DimensionErrorCode res, int flumeType, float unitFactor, string unit)
		{
			string errorMessage = "";
			string txt = "";
			// The leading space separates the formatted number from the unit name.
			unit = " " + unit;
			float unitMultFactor = 1 / unitFactor;
			
	        switch (res)
	        {
	            case FlowLinearisation.DimensionErrorCode.Ok:
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamFwP1OutRange:
	                errorMessage = "Bernd_sId_160304_150417";
	                txt = arg.Dictionary.Text(errorMessage,  unitMultFactor.ToString("0.00") + unit); // Parameter W nicht  im zulässigen Bereich. 
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamFwP2OutRange:
	                errorMessage = "Bernd_sId_160304_150442";
	                txt = arg.Dictionary.Text(errorMessage,  (0.1f*unitMultFactor).ToString("0.00") + unit);    // Parameter d nicht  im zulässigen Bereich.
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamFwP3OutRange:
	                errorMessage = "Bernd_sId_160304_150510";
	                txt = arg.Dictionary.Text(errorMessage);            // Parameter 'a' nicht im zulässigen Bereich.
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamFwP4OutRange:
	                errorMessage = "Bernd_sId_160304_150527";
	                txt = arg.Dictionary.Text(errorMessage);            // Parameter 'm' nicht im zulässigen Bereich.
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamOpengMin3OutRange:
	                errorMessage = "Bernd_sId_160304_150712";
	                txt = arg.Dictionary.Text(errorMessage);            // Parameter CW nicht im zulässigen Bereich.
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamOpengMin4OutRange:
	                errorMessage = "Bernd_sId_160304_150733";
	                txt = arg.Dictionary.Text(errorMessage,  (0.1f*unitMultFactor).ToString("0.00") + unit);   // Parameter CE nicht im zulässigen Bereich.
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamOpengMin5OutRange:
	                errorMessage = "Bernd_sId_160304_150752";
	                txt = arg.Dictionary.Text(errorMessage);            // Parameter CL nicht im zulässigen Bereich.
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamOpengMin6OutRange:
	                errorMessage = "Bernd_sId_160304_150813";
	                txt = arg.Dictionary.Text(errorMessage);            // Parameter A2/L nicht im zulässigen Bereich.
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamAngleOutRange:
	            case FlowLinearisation.DimensionErrorCode.ParamAngleOfSlopeOutRange:
	                errorMessage = "27137";
	                txt = arg.Dictionary.Text(errorMessage);          // Dreickswinkel nicht im zulässigen Bereich
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamRwuP5OutRange:
	                errorMessage = "Bernd_sId_160304_150854";
	                txt = arg.Dictionary.Text(errorMessage);            // Parameter 'm' nicht im zulässigen Bereich.
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamRwuP6OutRange:
	                errorMessage = "Bernd_sId_160304_150920";
	                txt = arg.Dictionary.Text(errorMessage);            // Parameter 'a' nicht im zulässigen Bereich.
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamRwuP7OutRange:
	                errorMessage = "Bernd_sId_160304_150938";
	                txt = arg.Dictionary.Text(errorMessage);            // Parameter 'n' nicht im zulässigen Bereich.
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamRwuP8OutRange:
	                errorMessage = "Bernd_sId_160304_151000";
	                txt = arg.Dictionary.Text(errorMessage);            // Parameter 'x' nicht im zulässigen Bereich.
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamScreenWidthOutRange:
	                errorMessage = "Bernd_sId_160304_151042";
	                txt = arg.Dictionary.Text(errorMessage);          // 	Screendbreite nicht im zulässigen Bereich.
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamCrestHeightOutRange:
	                errorMessage = "Bernd_sId_160304_151059";
	                txt = arg.Dictionary.Text(errorMessage,  (0.15f*unitMultFactor).ToString("0.00") + unit);  // Mindestüberfallhöhe nicht im zulässigen Bereich.
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamNotchSlopeOutRange:  
	            case FlowLinearisation.DimensionErrorCode.ParamRenshawMaxFlowOutRange:
	            	// Two codes share this case and are told apart again here. Only the
	            	// notch-slope message carries two limits, 0.1 and 0.06 inches converted.
	            	if (res == FlowLinearisation.DimensionErrorCode.ParamRenshawMaxFlowOutRange)
	            	{
		                errorMessage = "Anton_sId_160502_094856";
		                txt = arg.Dictionary.Text(errorMessage);
	            		
	            	}
	            	else
	            	{
		                errorMessage = "Bernd_sId_160304_151126";
		                txt = arg.Dictionary.Text(errorMessage,  (0.1f*unitMultFactor).ToString("0.00") + unit, 
		                                  					     (0.06f*unitMultFactor).ToString("0.00") +unit);   // Neigung Kerbe nicht im zulässigen Bereich.
	            	}
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamApproachWidthOutRange:
	                errorMessage = "Bernd_sId_160304_151145";
	                txt = arg.Dictionary.Text(errorMessage, (0.2f*unitMultFactor).ToString("0.00")+ unit);  // Zulaufbreite nicht im zulässigen Bereich.
	                break;
	            case FlowLinearisation.DimensionErrorCode.ParamSlopeOutRange:
	                errorMessage = "Bernd_sId_160304_151210";
	                txt = arg.Dictionary.Text(errorMessage);            // Neigung nicht im zulässigen Bereich.
	                break;
	            default:
	                return res.ToString();
	        }

            return txt;
		}
		
		
		
        /// <summary>
        /// Leaving the gauge mode page always records the device unit as the vessel type unit and
        /// clears both fading-out heights; only mode 0 also resets the table.
        /// </summary>
        [DtmFunction("")]
		[UsedVariables("DeviceUnits_PhysicalValueUnit")]
		[UsedFunctions("")]
		public override bool PostPageLinAssistGaugeMode(DtmMethodArgument arg)
		{
            var linTabX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
            var linTabY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");
            
			if (arg.Variables.GetVariable("LinAssist_Gauge_Mode").ValueInt == 0)		// Normal Linearisation
			{
				// Mode 0 sets point 0 to (0,0), point 1 to (100,0) and points 2 to 31 to
				// (100,100).
				linTabX.Variables[0].ValueDbl = 0.0;
				linTabY.Variables[0].ValueDbl = 0.0;
				
				linTabX.Variables[1].ValueDbl = 100.0;
				linTabY.Variables[1].ValueDbl = 0.0;
				
				for (int i = 2; i <= 31; i++)
				{
					linTabX.Variables[i].ValueDbl = 100.0;
					linTabY.Variables[i].ValueDbl = 100.0;
				}
				
				// These two values are reset only in mode 0; other modes keep what was entered.
				arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl = 10.0;
				arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = 0.0;
			}
			

			arg.Variables.GetVariable("LinAssist_VesselTypeUnit").ValueInt = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
			arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl = 0.0;
			arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl = 0.0;

		   return true;
		}
		
        /// <summary>
        /// Always returns true, so this method never fails validation of the adjustment unit.
        /// </summary>
        [DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("IsDistanceUnit")]
		public bool ValidationLinAssistCalcAdjustmentUnit(DtmMethodArgument arg)
		{
			return true;
		}

		
        /// <summary>
        /// Copies the current linearisation variables into the linearisation documentation through
        /// LinearizationDataStorageV2.
        /// </summary>
        [DtmFunction("Linearisierungsdaten speichern")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public void PostPageLinearizationSummary(DtmMethodArgument arg)
		{
			LinearizationDataStorageV2 storage = new LinearizationDataStorageV2(arg);
			storage.ReadFromVariablesAndWriteToLinearizationDocu();
		}	
		
		
		/// <summary>
		/// Builds eight rows in order. First come a caption and the max and min physical values in
		/// the device unit. Then come a caption, the scaling unit and three scaling variables, each
		/// formatted by DocumentationUtil with the parameter item looked up by its name. The
		/// ArrayList is copied into a typed array at the end.
		/// </summary>
		[DtmFunction("Einträge für die Zusammenfassung der Linearisierung")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public AssistantSummaryItem[] WizzardSummaryLinAssist(DtmMethodArgument arg)
		{
			UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
			
			System.Collections.ArrayList linList = new System.Collections.ArrayList();
			AssistantSummaryItem item = new AssistantSummaryItem();
			
			item.ItemType = AssistantSummaryItem.SummaryType.Caption;
			item.Label = arg.Dictionary.Text("3501"); // Distanzabgleich = Distanzabgleich
			linList.Add(item);

			// Distanzabgleich
			// max / min physikalisch = Max / Min physikalisch
			
			int dispDecimalPlaces = FormatInfoDeviceUnitExtended(arg);
			string unitDevice = unitList.Unit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
			
			
			item = new AssistantSummaryItem();
			item.ItemType = AssistantSummaryItem.SummaryType.Value;
			item.Label = arg.Dictionary.Text("anton_sId_205");
			item.Value = GetFormatedValue(arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl, dispDecimalPlaces) + " " + unitDevice;
			linList.Add(item);
			
			item = new AssistantSummaryItem();
			item.ItemType = AssistantSummaryItem.SummaryType.Value;
			item.Label = arg.Dictionary.Text("anton_sId_206");
			item.Value = GetFormatedValue(arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl, dispDecimalPlaces) + " " + unitDevice;
			linList.Add(item);



			// Skalierung
			item = new AssistantSummaryItem();
			item.ItemType = AssistantSummaryItem.SummaryType.Caption;
			item.Label = arg.Dictionary.Text("3904"); // Skalierung = 3904;Skalierung
			linList.Add(item);

			// Einheit: Level_Scaling_ScalingUnit
			item = new AssistantSummaryItem();
			item.ItemType = AssistantSummaryItem.SummaryType.Value;
			item.Label = arg.Dictionary.Text("2607");
			item.Value = unitList.Unit(arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt);
			linList.Add(item);

			// Max. Wert 
			item = new AssistantSummaryItem();
			item.ItemType = AssistantSummaryItem.SummaryType.Value;
			item.Label = arg.Dictionary.Text("4616");
			var par = arg.ParameterList.Items.GetItemByName("Level_Scaling_DecimalPlacesDisplay");
			item.Value = DocumentationUtil.FormattedVariableValue("Level_Scaling_DecimalPlacesDisplay", arg.Context, arg.Variables, par, arg.Dictionary, arg.BlockNo);
			linList.Add(item);

			item = new AssistantSummaryItem();
			item.ItemType = AssistantSummaryItem.SummaryType.Value;
			item.Label = arg.Dictionary.Text("2624");
			par = arg.ParameterList.Items.GetItemByName("Level_Scaling_MaxScaledValue");
			item.Value = DocumentationUtil.FormattedVariableValue("Level_Scaling_MaxScaledValue", arg.Context, arg.Variables, par, arg.Dictionary, arg.BlockNo);
			linList.Add(item);

			item = new AssistantSummaryItem();
			item.ItemType = AssistantSummaryItem.SummaryType.Value;
			item.Label = arg.Dictionary.Text("2623");
			par = arg.ParameterList.Items.GetItemByName("Level_Scaling_MinScaledValue");
			item.Value = DocumentationUtil.FormattedVariableValue("Level_Scaling_MinScaledValue", arg.Context, arg.Variables, par, arg.Dictionary, arg.BlockNo);
			linList.Add(item);

			AssistantSummaryItem[] res = new AssistantSummaryItem[linList.Count];
			linList.CopyTo(res);
			return res;
		}
		
		
        /// <summary>
        /// The device test is offered only while the device is online.
        /// </summary>
        [DtmFunction("Funktion: Gerätetest erstellen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool DeviceTestFunctionAvailable(DtmMethodArgument arg)
		{
			return IsOnline(arg);
		}


	}
	
}
