/*
 * Fills in device settings for the MetV2Functions wizard pages and page hooks. It reads and writes
 * device variables through arg.Variables by name, block type and block number. Post-page methods
 * turn wizard inputs into adjustment, scaling, switch-point, trend and display values and store
 * them as offline values. Pre-edit and post-read methods derive helper variables that the pages
 * show. ApplicationWizardBranchAction steers the application wizard by accepting or rejecting a
 * candidate page name for the current page. The header and jump-over methods build labels from
 * dictionary texts. No fields are kept here: all state passes through the variable set and the
 * wizard data of each DtmMethodArgument.
 */
using System.Collections.Generic;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
    /// Functionblock of INFOR-Core derivation dtms
	/// FB - MetV2Functions (derivation dtms properties from meas. point 1
	/// MST - MetV2Functions (derivation dtms properties from meas. point 2
    /// </summary>
    public partial class MetV2Functions : MetScanPrMethods 
    {
        #region General functions

        /// <summary>
        /// Marks the sixteen trend variables of TB block arg.BlockNo as changed offline without
        /// altering their values. A trend variable that is not listed in the array keeps whatever
        /// change state it already had.
        /// </summary>
        [DtmFunction("TB-Parameter mit richtiger Einheit belegen")]
        [UsedVariables("TrendValueUnit")]
        [UsedFunctions("")]
        public void PostPageDeviceTrendStartStopConfig(DtmMethodArgument arg)
        {
            // The block number comes from the calling page, so only the trend block that page
            // edits is touched.
            int blockNo = arg.BlockNo;

            // Every name is looked up with block type TB and the same block number, and each entry
            // is handled on its own, so the order of the array has no effect.
            string[] variables = { "TrendActive", "TrendSourceBlock", "TrendSourceType", "TrendModeSel",
                                    "TrendTriggerDifference", "TrendMaxMemory", "TrendValueSel", "TrendValueUnit",
                                    "TrendSamplerateSel", "TrendStartConditionSel", "TrendStartConditionThreshold",
                                    "TrendStopConditionSel", "TrendStopConditionThreshold",  "TrendStartConditionEnabled",
                                    "TrendStopConditionEnabled", "TrendStopIfFull" };


            // Visits each array entry once; a name listed twice would simply be marked twice.
            for (int i = 0; i < variables.Length; i++)
                arg.Variables.GetVariable(variables[i], "TB", blockNo).SetOfflineChanged();
        }

        /// <summary>
        /// Derives adjustment, scaling, switch points and display views for measurement loop
        /// arg.BlockNo from three inputs: wellhead height, current lowering depth and current
        /// measured value. The total depth is lDepth + mValue, and the lowest scaled level is
        /// wellHead minus that depth. Example: wellHead 50, lDepth 20, mValue 5 give a physical
        /// span of 0 to 25 and a scaling range of 25 to 50, so both ranges are 25 wide.
        /// </summary>
        [DtmFunction("Seite Abgleich Brunnenasssistent: Abgleich und Skalierung belegen")]
        [UsedVariables("TrendValueUnit")]
        [UsedFunctions("")]
        public void PostPageAdjustemntAssiWell(DtmMethodArgument arg)
        {
            // Loop number used for every FB write and for matching relay sources further down.
            int blockNo = arg.BlockNo;

            // These inputs are read without a block type or number, so they are the assistant's
            // own page variables, not values of a particular block.
            double wellHead = arg.Variables.GetVariable("AdjHeightWellhead").ValueDbl;
            double lDepth   = arg.Variables.GetVariable("AdjCurrentLoweringDepth").ValueDbl;
            double mValue   = arg.Variables.GetVariable("AdjCurrentValue").ValueDbl;

            //Abgleich belegen
            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", blockNo).SetOfflineValue(0.0);
            // The physical minimum is fixed at 0 and the maximum is the total depth; with lDepth
            // 20 and mValue 5 the maximum becomes 25.
            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", blockNo).SetOfflineValue(lDepth + mValue);

            // Percent bounds are written only when FbAdjustmentPercentVisible accepts this
            // argument; otherwise the existing percent values stay as they are.
            if (FbAdjustmentPercentVisible(arg))
            {
                // The full physical span is mapped onto 0 to 100 percent.
                arg.Variables.GetVariable("FbAdjustMaxPercent", "FB", blockNo).SetOfflineValue(100);
                arg.Variables.GetVariable("FbAdjustMinPercent", "FB", blockNo).SetOfflineValue(0);
            }

            //Skalierung belegen ( 5.01.19 Wasserstände in m zu Beginn des Assitenten verwenden !)
            arg.Variables.GetVariable("FbScalingUnitSel", "FB", blockNo).SetOfflineValue(242);
            // Just before this, the scaling unit is forced to the fixed code 242. The minimum is
            // the level at full depth, for example 50 - (20 + 5) = 25, and the maximum is the
            // wellhead height itself.
            arg.Variables.GetVariable("FbScalingMin", "FB", blockNo).SetOfflineValue(wellHead - (lDepth + mValue));
            // The scaling maximum equals the wellhead height, matching the upper switch point
            // written below.
            arg.Variables.GetVariable("FbScalingMax", "FB", blockNo).SetOfflineValue(wellHead);

            //Schaltpunkte an den neuen Bereich anpassen //Maxw.
            arg.Variables.GetVariable("AbUpperThreshold", "AB", 8).SetOfflineValue(wellHead);
            // AB block 8 always receives the new switch points, whichever loop feeds it. The loop
            // below does the same only for relay blocks whose source is this measurement loop.
            arg.Variables.GetVariable("AbLowerThreshold", "AB", 8).SetOfflineValue(wellHead - (lDepth + mValue));
            //Beginnend bei der Anzahl der Relaisblöcke
            for (int releaseBlockCount = 1; releaseBlockCount <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; releaseBlockCount++)
            {
                // Relay item numbers run from 1 to MaxRelaisCount and are turned into AB block
                // numbers for this device type. With a count of 0 or less the loop body never
                // runs.
                int blockNumber = BlockNoFromItemNo(releaseBlockCount, "AB", "relais", arg.Context.DeviceTypeId);
                // The relay's AbSourceBlock value holds the FB block number that feeds the relay.
                InstanceVariable sourceBlock = arg.Variables.GetVariable("AbSourceBlock", "AB", blockNumber);
                // Relays without an AbSourceBlock variable are skipped.
                if (sourceBlock != null)
                {
                    // Fetches the functions object registered for the context's namespace, so that
                    // its ItemNoFromBlockNo can translate the source block number.
                    MetV2Functions funct = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetV2Functions;
                    // Converts the relay's source FB block into a measurement loop item number.
                    // Only relays fed by the loop being adjusted (item number equal to blockNo)
                    // get new thresholds.
                    if (funct.ItemNoFromBlockNo(sourceBlock.ValueInt, "FB", arg.Context.DeviceTypeId) == blockNo)
                    {
                        // Same upper and lower values as for AB block 8, so every matching relay
                        // switches at the wellhead and at the full-depth level.
                        arg.Variables.GetVariable("AbUpperThreshold", "AB", blockNumber).SetOfflineValue(wellHead);
                        arg.Variables.GetVariable("AbLowerThreshold", "AB", blockNumber).SetOfflineValue(wellHead - (lDepth + mValue));
                    }
                }
            }

            //Ansichten anpassen 
            if (arg.Variables.GetVariable("DisplayViews").ValueInt < blockNo)
                arg.Variables.GetVariable("DisplayViews").SetOfflineValue(blockNo);

            // Just before this, DisplayViews is raised to blockNo when it is lower and never
            // reduced; with DisplayViews 1 and blockNo 2 it becomes 2. Loop 1 then configures the
            // Ab18 view. Every other loop number configures the Ab21 view and also sets
            // DisplayAutoChange to 5.
            if (blockNo == 1)
            {
                // For loop 1, view 1 shows one measured value, selection 1, with fixed codes for
                // measured variables and format.
                arg.Variables.GetVariable("DisplayView1MeasCount").SetOfflineValue(1);
                arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
                arg.Variables.GetVariable("DisplayViewAb18MeasuredVariables").SetOfflineValue(3);
                arg.Variables.GetVariable("DisplayViewAb18MeasuredVariableFormat").SetOfflineValue(255);

            }
            else
            {
                // DisplayAutoChange is written only on this branch, so finishing the assistant for
                // loop 1 leaves it unchanged.
                arg.Variables.GetVariable("DisplayAutoChange").SetOfflineValue(5);
                arg.Variables.GetVariable("DisplayView2MeasCount").SetOfflineValue(1);
                arg.Variables.GetVariable("DisplayViewAb21ValueSelection").SetOfflineValue(2);
                arg.Variables.GetVariable("DisplayViewAb21MeasuredVariables").SetOfflineValue(3);
                arg.Variables.GetVariable("DisplayViewAb21MeasuredVariableFormat").SetOfflineValue(255);
            }

        }

        /// <summary>
        /// Sets physical adjustments of FB blocks 1 and 2 from the overpressure range and from FB
        /// block 3. FB1 spans 0 to OverpressureMax, converted from OverpressureUnit into FB1's
        /// unit. FB2's minimum is FB3's minimum converted with FB3's density. FB2's maximum is
        /// FB1's maximum plus FB3's maximum converted the same way; for example, converted values 2
        /// and 3 give an FB2 maximum of 5. FB3 itself is only flagged as changed.
        /// </summary>
        [DtmFunction("Seite Abgleich Druckbeaufschlagter Behälter: Abgleich und Skalierung belegen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostPageAdjustemntAssiPressurizedVessel(DtmMethodArgument arg)
        {
            // The conversion table depends on the device type's unit table selection, so all
            // ConvertUnit calls below use the same table.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

            // The source unit for the overpressure value is the assistant's own unit selection,
            // not an FB setting.
            int pressureUnitSel = arg.Variables.GetVariable("OverpressureUnit").ValueInt;
            int distanceUnitSel = arg.Variables.GetVariable("FbUnitSel", "FB", 1).ValueInt;

            // FB1's lower bound is always 0, whatever the overpressure range is.
            double tmp_AdjustmentMinFirstMeasLoop = 0;
            // The fourth ConvertUnit argument is 1 here and the converted density in the FB3
            // conversions below.
            double tmp_AdjustmentMaxFirstMeasLoop = unitList.ConvertUnit(arg.Variables.GetVariable("OverpressureMax").ValueDbl, 
                                                                         pressureUnitSel, distanceUnitSel, 1);

            // FB1 receives its bounds before FB2's are computed. FB2's maximum reuses the local
            // FB1 value, not a re-read of the variable.
            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 1).SetOfflineValue(tmp_AdjustmentMinFirstMeasLoop);
            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).SetOfflineValue(tmp_AdjustmentMaxFirstMeasLoop);
            
            // FB3's unit selection is the source unit for both FB3 conversions into target code 7.
            int unitSecMeasLoop = arg.Variables.GetVariable("FbUnitSel", "FB", 3).ValueInt;

            //Tiefe = Dichte * g * Höhe Druckmesszelle / 100
            double tmp_Density = unitList.ConvertUnit(arg.Variables.GetVariable("FbDensity", "FB", 3).ValueDbl,
                                                      arg.Variables.GetVariable("FbDensityUnitSel", "FB", 3).ValueInt, 96); 
            // The minimum is converted alone, without an FB1 offset; only the maximum adds FB1's
            // range.
            double tmp_AdjustmentMinSecMeasLoop = unitList.ConvertUnit(
                     arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 3).ValueDbl, unitSecMeasLoop, 7, tmp_Density);
            // FB1's converted maximum is added to FB3's converted maximum to form FB2's upper
            // bound.
            double tmp_AdjustmentMaxSecMeasLoop = tmp_AdjustmentMaxFirstMeasLoop + unitList.ConvertUnit(
                     arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).ValueDbl, unitSecMeasLoop, 7, tmp_Density);

            // FB2 is written only after every input has been read from FB1 and FB3, so the
            // computed values do not depend on the order of these writes.
            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 2).SetOfflineValue(tmp_AdjustmentMinSecMeasLoop);
            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 2).SetOfflineValue(tmp_AdjustmentMaxSecMeasLoop);

            //Trick, um die 2. Messstelle als geändert zu markieren und daher auf das Gerät zu schreiben
            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 3).SetOfflineChanged();
            // Values are left untouched and only the change flag is set, the same way as for the
            // minimum just above.
            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).SetOfflineChanged();
            // FB3's unit selection is flagged together with its two bounds, while its value stays
            // as it was read above.
            arg.Variables.GetVariable("FbUnitSel", "FB", 3).SetOfflineChanged();
        }

        /// <summary>
        /// Turns a density range and a sensor distance into FB3's physical adjustment, then copies
        /// the raw density inputs into FB3's scaling. Each bound is density * 9.80665 * distance /
        /// 100; for example, a converted density of 1000 with a distance of 2 gives 1000 * 9.80665
        /// * 2 / 100 = 196.133.
        /// </summary>
        [DtmFunction("Seite Abgleich Anwendung Dichte: Abgleich und Skalierung belegen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostPageAdjustmentAssiDensity(DtmMethodArgument arg)
        {
            // The unit table comes from the device type, as in the pressurized-vessel page.
            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);

            // Although the variable is named for pressure, it holds AdjDensityUnit, the source
            // unit code for both density conversions.
            int pressureUnitSel = arg.Variables.GetVariable("AdjDensityUnit").ValueInt;
            int fromUnit, toUnit;
            // The distance conversion depends on the density unit. Code 96 converts from 45 to 45;
            // any other density unit converts the distance from 44 to 45.
            if (arg.Variables.GetVariable("AdjDensityUnit").ValueInt == 96)
            {
                fromUnit = 45;
                toUnit = 45;
            }
            else
            {
                fromUnit = 44;
                toUnit = 45;
            }
            // Both density limits are converted into code 96 before the formula is applied, while
            // the scaling below uses the unconverted values.
            double tmp_MaxDensity = unitList.ConvertUnit(arg.Variables.GetVariable("AdjDensityMaxDensity").ValueDbl, pressureUnitSel, 96, 1);
            double tmp_MinDensity = unitList.ConvertUnit(arg.Variables.GetVariable("AdjDensityMinDensity").ValueDbl, pressureUnitSel, 96, 1);
            // The sensor distance is converted with the unit pair chosen above and a factor of 1.
            double distances = unitList.ConvertUnit(arg.Variables.GetVariable("AdjDensitySensorDistance").ValueDbl, fromUnit, toUnit, 1);

            //Tiefe = Dichte * g * Höhe Druckmesszelle / 100 in m
            double tmp_AdjustmentMax = tmp_MaxDensity * 9.80665 * distances / 100;
            // The minimum uses the same factor as the maximum, so the two bounds differ only by
            // the density values.
            double tmp_AdjustmentMin = tmp_MinDensity * 9.80665 * distances / 100;

            // The maximum is written before the minimum; each is an independent offline write.
            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).SetOfflineValue(tmp_AdjustmentMax);
            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 3).SetOfflineValue(tmp_AdjustmentMin);

            // The scaling unit is set from the density unit's double value, and the scaling bounds
            // copy the raw, unconverted AdjDensityMaxDensity and AdjDensityMinDensity.
            arg.Variables.GetVariable("FbScalingUnitSel", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("AdjDensityUnit").ValueDbl);
            arg.Variables.GetVariable("FbScalingMax", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("AdjDensityMaxDensity").ValueDbl);
            arg.Variables.GetVariable("FbScalingMin", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("AdjDensityMinDensity").ValueDbl);
        }

        /// <summary>
        /// Sets DataLoggerActivate from MB block 1's type. When MbType is 1 and
        /// CheckTrendAssistChanged returns true, it also writes a default trend configuration into
        /// TB blocks 0, 1 and 2.
        /// </summary>
        [DtmFunction("TB-Parameter im Assistenten vorbelegen")]
        [UsedVariables("MbType,DataLoggerActivate,TrendSourceBlock,TrendValueSel,TrendSamplerateSel," +
                        "TrendActive,TrendModeSel,TrendSourceType,TrendTriggerDifference,TrendStartConditionSel," +
                        "TrendStartConditionThreshold,TrendStartConditionEnabled,TrendStopConditionSel,TrendStopConditionThreshold," +
                        "TrendStopConditionEnabled,TrendStopIfFull,TrendValueUnit")]
        [UsedFunctions("DeviceTrendUnitCode")]
        public void PostPageDataLoggerAssist(DtmMethodArgument arg)
        {
            // MB block 1 is always used here, independent of arg.BlockNo.
            int blockNo = 1;
            // The loop counter doubles as the TB block number in the loop below.
            int i = 0;

            // Starts at 1. If MbType carries non-default data, the nested if/else replaces this
            // with 2 for MbType 1 and 3 otherwise; with default data the value stays 1.
            arg.Variables.GetVariable("DataLoggerActivate").ValueInt = 1;
            // The else below belongs to the inner if, so it applies only to non-default MbType
            // values other than 1.
            if (arg.Variables.GetVariable("MbType", "MB", blockNo).Status != InstanceVariables.InstanceDataStatusTypes.defaultData)
                if (arg.Variables.GetVariable("MbType", "MB", blockNo).ValueInt == 1)
                    arg.Variables.GetVariable("DataLoggerActivate").ValueInt = 2;
                else
                    arg.Variables.GetVariable("DataLoggerActivate").ValueInt = 3;

            // This second test reads MbType without checking its status, so a default-valued
            // MbType of 1 also reaches the trend setup.
            if (arg.Variables.GetVariable("MbType", "MB", blockNo).ValueInt == 1)
                if (CheckTrendAssistChanged(arg))
                {
                    // Forces 2 again, so an assistant change always ends with DataLoggerActivate
                    // at 2.
                    arg.Variables.GetVariable("DataLoggerActivate").ValueInt = 2;
                    // TB blocks are numbered 0 to 2 here, so the index passed as the block number
                    // starts at 0.
                    for (i = 0; i < 3; i++)
                    {
                        // Source block, value selection and sample rate are written only when the
                        // application type of FB block arg.BlockNo is 136. For any other type
                        // these three stay as they were, while the common settings below are still
                        // written.
                        switch (arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt)
                        {
                            // Application type 136 gives each of the three trend blocks its own
                            // source and sampling.
                            case 136:
                                switch (i)
                                {
                                    case 0:
                                        // Trend block 0 records value 3 of source block 1 with a
                                        // sample rate of 900.
                                        arg.Variables.GetVariable("TrendSourceBlock", "TB", i).SetOfflineValue(1);
                                        arg.Variables.GetVariable("TrendValueSel", "TB", i).SetOfflineValue(3);
                                        arg.Variables.GetVariable("TrendSamplerateSel", "TB", i).SetOfflineValue(900);
                                        break;

                                    case 1:
                                        // Trend block 1 records value 3 of source block 2 with a
                                        // sample rate of 60.
                                        arg.Variables.GetVariable("TrendSourceBlock", "TB", i).SetOfflineValue(2);
                                        arg.Variables.GetVariable("TrendValueSel", "TB", i).SetOfflineValue(3);
                                        arg.Variables.GetVariable("TrendSamplerateSel", "TB", i).SetOfflineValue(60);
                                        break;

                                    case 2:
                                        // Trend block 2 records value 19 of source block 2, also
                                        // with a sample rate of 60.
                                        arg.Variables.GetVariable("TrendSourceBlock", "TB", i).SetOfflineValue(2);
                                        arg.Variables.GetVariable("TrendValueSel", "TB", i).SetOfflineValue(19);
                                        arg.Variables.GetVariable("TrendSamplerateSel", "TB", i).SetOfflineValue(60);
                                        break;
                                }
                                break;
                            default:

                                break;
                        }

                        // From here on, each of the three trend blocks receives the same fixed
                        // settings, whatever the application type.
                        arg.Variables.GetVariable("TrendActive", "TB", i).SetOfflineValue(1);
                        arg.Variables.GetVariable("TrendModeSel", "TB", i).SetOfflineValue(0);
                        arg.Variables.GetVariable("TrendSourceType", "TB", i).SetOfflineValue(2);
                        arg.Variables.GetVariable("TrendTriggerDifference", "TB", i).SetOfflineValue(1);
                        //TrendStartConditionSel
                        arg.Variables.GetVariable("TrendStartConditionSel", "TB", i).SetOfflineValue(0);
                        //TrendStartConditionThreshold	
                        arg.Variables.GetVariable("TrendStartConditionThreshold", "TB", i).SetOfflineValue(0);
                        //TrendStartConditionEnabled	
                        arg.Variables.GetVariable("TrendStartConditionEnabled", "TB", i).SetOfflineValue(0);
                        //TrendStopConditionSel	
                        arg.Variables.GetVariable("TrendStopConditionSel", "TB", i).SetOfflineValue(0);
                        //TrendStopConditionThreshold
                        arg.Variables.GetVariable("TrendStopConditionThreshold", "TB", i).SetOfflineValue(0);
                        //TrendStopConditionEnabled
                        arg.Variables.GetVariable("TrendStopConditionEnabled", "TB", i).SetOfflineValue(0);

                        // Start and stop conditions are already cleared above; stopping on a full
                        // memory is switched off as well.
                        arg.Variables.GetVariable("TrendStopIfFull", "TB", i).SetOfflineValue(0);

                        //Einheitenerkennung
                        DtmMethodArgument arg1 = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i);
                        // The unit code is computed after the source and value selection of this
                        // block have been written, so the code reflects the new selection.
                        arg.Variables.GetVariable("TrendValueUnit", "TB", i).SetOfflineValue(DeviceTrendUnitCode(arg1));
                        // The same fixed memory value of 33 is set for every trend block.
                        arg.Variables.GetVariable("TrendMaxMemory", "TB", i).SetOfflineValue(33);
                    }
                }
        }

        #endregion

        #region Page DataLogger
        /// <summary>
        /// Converts MB block 1's trigger hours and minutes into seconds in MbTriggerTime; for
        /// example, 2 h and 30 min give 2 * 3600 + 30 * 60 = 9000. The method returns true whether
        /// or not the conversion took place.
        /// </summary>
        [DtmFunction("Vorbereitung der Seite Datenlogger")]
		[UsedVariables("MbTriggerTimeH,MbTriggerTimeM,MbTriggerTime,MbTriggerTime")]
        [UsedFunctions("")]
		
		/// <summary>
		/// Berechnung der MB.MbTriggerTime
		/// </summary>
		/// <param name="arg"></param>
		/// <returns></returns>
        public bool PrePageDataLogger(DtmMethodArgument arg)
        {
		    // Existence is tested with arg.BlockNo, while the values below are read from MB block
		    // 1.
		    if (arg.Variables.Exists("MbTriggerTimeH", "MB", arg.BlockNo) && arg.Variables.Exists("MbTriggerTimeM", "MB", arg.BlockNo))
		    {
			    // Fixed MB block number for both reads.
			    int blockNoMB = 1;
                int tmpH = arg.Variables.GetVariable("MbTriggerTimeH", "MB", blockNoMB).ValueInt;
                int tmpM = arg.Variables.GetVariable("MbTriggerTimeM", "MB", blockNoMB).ValueInt;
				// Seconds are not part of the input, so the result is always a whole number of
				// minutes expressed in seconds.
				int tmpS = tmpH * 3600 + tmpM * 60;

                // Written as a plain value, not through SetOfflineValue, so the offline change
                // mechanism is not used here.
                arg.Variables.GetVariable("MbTriggerTime").ValueInt = tmpS;
            }

		    // No condition leads to false.
		    return true;
	    }
        
		#endregion

		#region Pre/PostEditConfiguration

		#region PreEditConretirtPump

        /// <summary>
        /// Chooses DeviceType from the context's DeviceTypeId and from whether measurement loop 2
        /// is active. Each of the six listed ids maps to one code for an active loop and another
        /// for an inactive one; any other id leaves DeviceType unchanged.
        /// </summary>
        [DtmFunction("Beim Start die Auswahl des Geräts anhand der aktivierten Messstellen ermitteln")]
        [UsedVariables("DeviceType")]
        [UsedFunctions("")]
        public void PreEditConfigurationMet8xx(DtmMethodArgument arg)
		{
			// Measurement loop 2 is checked no matter which block opened the page.
			int blockNoMST = 2;
            
            // IsMstActive receives an argument for block 2 built from the same variables, context
            // and dictionary.
            DtmMethodArgument argMst = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, blockNoMST);
			
			// Example: with id "162140", an active loop 2 yields 2142 and an inactive one yields
			// 2141.
			if (IsMstActive(argMst))
			{
				//2. Messstelle aktiviert
                switch (arg.Context.DeviceTypeId)
                {
                    case ("162140"):
                        arg.Variables.GetVariable("DeviceType").ValueInt = 2142;
                        break;
                    case ("162160"):
                        arg.Variables.GetVariable("DeviceType").ValueInt = 2162;
                        break;
                    case ("162340"):
                        arg.Variables.GetVariable("DeviceType").ValueInt = 2342;
                        break;
                    case ("162360"):
                        arg.Variables.GetVariable("DeviceType").ValueInt = 2362;
                        break;
                    case ("162840"):
                        arg.Variables.GetVariable("DeviceType").ValueInt = 2842;
                        break;
                    case ("162860"):
                        arg.Variables.GetVariable("DeviceType").ValueInt = 2862;
                        break;
                }
            }
            else
			{
				//2. Messstelle deaktiviert
                switch (arg.Context.DeviceTypeId)
                {
                    case ("162140"):
                        arg.Variables.GetVariable("DeviceType").ValueInt = 2141;
                        break;
                    case ("162160"):
                        arg.Variables.GetVariable("DeviceType").ValueInt = 2161;
                        break;
                    case ("162340"):
                        arg.Variables.GetVariable("DeviceType").ValueInt = 2341;
                        break;
                    case ("162360"):
                        arg.Variables.GetVariable("DeviceType").ValueInt = 2361;
                        break;
                    case ("162840"):
                        arg.Variables.GetVariable("DeviceType").ValueInt = 2841;
                        break;
                    case ("162860"):
                        arg.Variables.GetVariable("DeviceType").ValueInt = 2861;
                        break;
                }
			}
		}
		#endregion

		#region FalseSafeRelayActivate

		/// <summary>
		/// Sets FalseSafeRelayActivate from the AbType of the last relay, the one whose item number
		/// equals MaxRelaisCount. AbType 6 gives 1 and any other type gives 0. If that relay block
		/// has no AbType variable, the flag is 0 with default status.
		/// </summary>
		[DtmFunction("Beim Öffnen der Seite ermitteln ob Störmelderelais aktiviert/deaktiviert ")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PreEditFalseSafeRelayActivate(DtmMethodArgument arg)
		{
            // The highest relay item number is used, so only the last relay is inspected.
            int maxRelaisBlocks = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
            // Turns the relay item number into the AB block number for this device type.
            int blockNumber = BlockNoFromItemNo(maxRelaisBlocks, "AB", "relais", arg.Context.DeviceTypeId);

            InstanceVariable abTyp = arg.Variables.GetVariable("AbType", "AB", blockNumber);

            // A missing AbType variable is handled in the else branch rather than dereferenced.
            if (abTyp != null)
			{
				// Only type code 6 counts as active.
				if (abTyp.ValueInt == 6)
					arg.Variables.GetVariable("FalseSafeRelayActivate").ValueInt = 1;
				else
					arg.Variables.GetVariable("FalseSafeRelayActivate").ValueInt = 0;
				
				// The helper flag takes over the AB variable's status, so it carries the same data
				// state as the relay setting it mirrors.
				arg.Variables.GetVariable("FalseSafeRelayActivate").Status = abTyp.Status;
			}
			else
			{
				// Without a relay variable, the flag is cleared and marked as default data.
				arg.Variables.GetVariable("FalseSafeRelayActivate").ValueInt = 0;
				arg.Variables.GetVariable("FalseSafeRelayActivate").Status = InstanceVariables.InstanceDataStatusTypes.defaultData;
			}
		}


		#endregion

		#region PreEditLinAssistFlowIso

		/// <summary>
		/// Page build for this flume linearization page; all the work is done in
		/// FlowIscoSetFlumeDetails.
		/// </summary>
		[DtmFunction("Beim Seitenaufbau die minimale Durchflusshöhe u. Durchflussformel ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("FlowIscoSetFlumeDetails")]
        public void PreEditLinAssistFlowIsco(DtmMethodArgument arg)
		{
			// The argument is passed on unchanged, so the block number is the caller's.
			FlowIscoSetFlumeDetails(arg);
		}
		#endregion
		
		#region PreEditAdjustmentUnit

		/// <summary>
		/// Copies the current FB block's unit selection into AdjustmentUnit when the page is built.
		/// </summary>
		[DtmFunction("Beim Seitenaufbau die Abgleicheinheit übernehmen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PreEditAdjustmentUnit(DtmMethodArgument arg)
		{
            // Written as an online value taken from FbUnitSel of block arg.BlockNo.
            arg.Variables.GetVariable("AdjustmentUnit").SetOnlineValue(arg.Variables.GetVariable("FbUnitSel", "FB", arg.BlockNo).ValueInt);
		}
		#endregion
		#endregion
		#region PostReadIndicationIndirectRelayColourSelection
		
		/// <summary>
		/// Unpacks ColourBaseRelaySelection into one 0/1 variable per relay: relay i reads bit i-1
		/// as counted by ByteArray.GetBit. For example, with only bit 0 set, ColourSelectionRelay1
		/// becomes 1 and every other relay becomes 0.
		/// </summary>
		[DtmFunction("Auswahl der ausgewählten Relais für die Anzeige Signalisierung")]
        [UsedVariables("ColourBaseRelaySelection,MaxRelaisCount")]
        [UsedFunctions("")]
		public void PostReadColourSelectionRelay(DtmMethodArgument arg)
		{
			// The byte array is built from the variable's string value.
			ByteArray selRelayArray = new ByteArray(arg.Variables.GetVariable("ColourBaseRelaySelection").ValueStr);
            // Relays are numbered from 1 up to MaxRelaisCount; with a count of 0 no variable is
            // written.
            for (int i = 1; i <= arg.Variables.GetVariable("MaxRelaisCount").ValueInt; i++)
			{
				// Variable names are formed by appending the relay number, so a relay variable
				// must exist for every number up to the count.
				string varName="ColourSelectionRelay"+i.ToString();
				if (selRelayArray.GetBit(i-1))
				{
					arg.Variables.GetVariable(varName).SetOnlineValue(1);
				}
				else
				{
					arg.Variables.GetVariable(varName).SetOnlineValue(0);
				}
			}
		}

        /// <summary>
        /// Unpacks the ColourSelectionBlinking byte into separate 0/1 variables: bits 0 to 3 go to
        /// ranges 1 to 4, bit 6 goes to the state flag and bit 7 goes to the range-end flag. For
        /// example, 0x45 (binary 0100 0101) sets Range1, Range3 and State to 1 and the rest to 0.
        /// </summary>
        [DtmFunction("Auswahl Blinken für Betriebszustände u. Fehlerstatus")]
        [UsedVariables("ColourSelectionBlinking")]
        [UsedFunctions("")]
        public void PostReadColourSelectionBlinking(DtmMethodArgument arg)
        {
            // Reused for every target name.
            string varName = "";

            // Casting to byte keeps only the low eight bits of the integer value.
            byte b = (byte)arg.Variables.GetVariable("ColourSelectionBlinking").ValueInt;
            // Range i reads bit i-1. Bits 4 and 5 are not read anywhere in this method.
            for (int i = 1; i <= 4; i++)
            {
                varName = "ColourSelectionBlinkingRange" + i.ToString();
                // Shift binds tighter than the bitwise AND, so this tests bit i-1 of b.
                if ((b >> (i - 1) & 0x01) == 1)
                {
                    arg.Variables.GetVariable(varName).SetOnlineValue(1);
                }
                else
                {
                    arg.Variables.GetVariable(varName).SetOnlineValue(0);
                }
            }

            varName = "ColourSelectionBlinkingState";
            // Bit 6 drives the state flag.
            if ((b >> 6 & 0x01) == 1)
            {
                arg.Variables.GetVariable(varName).SetOnlineValue(1);
            }
            else
            {
                arg.Variables.GetVariable(varName).SetOnlineValue(0);
            }

            varName = "ColourSelectionBlinkingRangeEnd";
            // Bit 7 drives the range-end flag.
            if ((b >> 7 & 0x01) == 1)
            {
                arg.Variables.GetVariable(varName).SetOnlineValue(1);
            }
            else
            {
                arg.Variables.GetVariable(varName).SetOnlineValue(0);
            }

            varName = "ColourSelectionBlinkingRelais";
            if ((b >> 7 & 0x01) == 1)
            {
                arg.Variables.GetVariable(varName).SetOnlineValue(1);
            }
            else
            {
                arg.Variables.GetVariable(varName).SetOnlineValue(0);
            }
        }

        #endregion

        #region Wizard

        /// <summary>
        /// Stellt sicher, dass der Anwendungsassistent mit der gerade gewählten Anwendung vorbelegt wird  160318
        /// </summary>
        /// <param name="arg">Fdt-Argumente</param>
        [DtmFunction("Assistent mit passender Anwendung vorbelegen")]
        [UsedVariables("FbApplicationType")]
        [UsedFunctions("")]
        public void PrePageApplicationWizard(DtmMethodArgument arg)
        {
            // Anwendung wird durch den Benutzer ausgewählt
            // Anwendungsassistent mit der korrekten Anwendung vorbelegen
            int blockNo = int.Parse(arg.WizardData.BlockNo);

            // blockNo comes from int.Parse on the wizard's block number string, which throws for
            // text that is not an integer. The wizard is then set to block type FB, measurement
            // loop blockNo, step 1 and an empty item number.
            arg.WizardData.BlockType = "FB";
            arg.WizardData.MeasurementLoopNo = blockNo;
            arg.WizardData.No = 1;
            arg.WizardData.ItemNo = "";
            // The application type of that FB block is passed to the wizard as a string through
            // Clipboard.
            arg.WizardData.Clipboard = arg.Variables.GetVariable("FbApplicationType", "FB", blockNo).ValueStr;
        }

        /// <summary>
        /// The skip button is never shown for this device family.
        /// </summary>
        [DtmFunction("Button für Anwendung überspringen anzeigen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool WizardGetJumpOverVisible(DtmMethodArgument arg)
        {
            // Returns false whatever the argument holds.
            bool returnValue = false;
            return returnValue;
        }

        /// <summary>
        /// Gives a button label for the two application pages; any other page gets an empty string.
        /// </summary>
        [DtmFunction("Label für Button Anwendung überspringen ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string WizardGetJumpOverText(DtmMethodArgument arg)
        {
            string sText = "";
            // Both conditions are checked in turn, but a page name can match at most one of them.
            if (arg.WizardData.PageName == "ApplicationAssiApplication1")
            {
                sText = arg.Dictionary.Text("EditorA_sId_180104_151006");
            }
            if (arg.WizardData.PageName == "ApplicationAssiApplication2")
            {
                sText = arg.Dictionary.Text("6204");
            }
            return sText;
        }

        /// <summary>
        /// Builds the application wizard header from dictionary texts.
        /// </summary>
        [DtmFunction("Überschrift für Anwendungsassistenten ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string WizardGetHeaderTextApp(DtmMethodArgument arg)
        {
            string sText = "";
            // The final page shows the label with text "6204". Every other page adds text "2224",
            // the measurement loop number and a step text built from "6185" with WizardData.No.
            if (arg.WizardData.PageName == "ApplicationAssiFinal")
            {
                //190617 sId:'EditorA_sId_190617_154257'
                //Anwendung: {0}
                sText = string.Format(arg.Dictionary.Text("EditorA_sId_190617_154257") + ": {0}", arg.Dictionary.Text("6204"));
            }
            else
            {
                //190617 sId:'EditorA_sId_190617_154257'
                //Anwendung: {0} {1}                / Schritt {2}
                sText = string.Format(arg.Dictionary.Text("EditorA_sId_190617_154257") + ": {0} {1} / " + arg.Dictionary.Text("6185", arg.WizardData.No.ToString()), arg.Dictionary.Text("2224"), arg.WizardData.MeasurementLoopNo.ToString());
            }
            // The header is returned as built; no page name gives null.
            return sText;
        }

        /// <summary>
        /// Same header pattern as the application wizard, but with its own label key and with
        /// SummaryAssist as the closing page.
        /// </summary>
        [DtmFunction("Überschrift für Linearisierungsassistenten ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string WizardGetHeaderTextLin(DtmMethodArgument arg)
        {
            // Stays empty only if string.Format is never reached; both branches assign it.
            string sText = "";
            if (arg.WizardData.PageName == "SummaryAssist")
            {
                //190625 sId:'EditorA_sId_190625_153251'
                //Linearisierung: {0}
                sText = string.Format(arg.Dictionary.Text("EditorA_sId_190625_153251") + ": {0}", arg.Dictionary.Text("6204"));
            }
            else
            {
                //190625 sId:'EditorA_sId_190625_153251'
                //Linearisierung: {0} {1}           / Schritt {2}
                sText = string.Format(arg.Dictionary.Text("EditorA_sId_190625_153251") + ": {0} {1} / " + arg.Dictionary.Text("6185", arg.WizardData.No.ToString()), arg.Dictionary.Text("2224"), arg.WizardData.MeasurementLoopNo.ToString());
            }
            // Returned directly to the caller.
            return sText;
        }

        /// <summary>
        /// Builds the device trend header. On pages other than SummaryAssist it shows the trend
        /// block as a one-based number and the step text from "6185".
        /// </summary>
        [DtmFunction("Überschrift für Messwertspeicher (Gerät) ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string WizardGetHeaderTextDeviceTrend(DtmMethodArgument arg)
        {
            // Replaced by one of the two branches below.
            string sText = "";
            if (arg.WizardData.PageName == "SummaryAssist")
            {
                //200220 sId:'EditorA_sId_200220_075529'
                //Messwertspeicher (Gerät):
                sText = string.Format(arg.Dictionary.Text("EditorA_sId_200220_075529") + ":", arg.Dictionary.Text("6204"));
            }
            else
            {
                //200220 sId:'EditorA_sId_200220_075529'
                //Messwertspeicher (Gerät): ...
                int idx = arg.BlockNo + 1;
                // Trend blocks are numbered from 0, so idx = BlockNo + 1 turns block 0 into 1 for
                // the "sId_32" text.
                sText = string.Format(arg.Dictionary.Text("EditorA_sId_200220_075529") + ": {0} / " + arg.Dictionary.Text("6185", arg.WizardData.No.ToString()), arg.Dictionary.Text("sId_32", idx.ToString()));
            }
            // Returned to the wizard header.
            return sText;
        }

        /// <summary>
        /// Answers whether the candidate page arg.ValueToCheck follows the current page
        /// arg.WizardData.Name. Each case compares the candidate with the allowed next page names,
        /// sometimes further limited by helper checks. An unknown current page returns false.
        /// </summary>
        [DtmFunction("Funktion die bestimmt, welche nächste Assistentenseite betreten wird.")]
        [UsedVariables("")]
        [UsedFunctions("IsMst3Available,IsAnalogChannel,AdjustmentUnitPageVisible,IsApplication2Visible,AdjustmentUnitPageVisible")]
        public bool ApplicationWizardBranchAction(DtmMethodArgument arg)
        {
            // Stays false for any page or candidate that no branch accepts.
            bool returnValue = false;

            // argFb targets the wizard's measurement loop number; later checks that use arg still
            // read arg.BlockNo.
            DtmMethodArgument argFb = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, arg.WizardData.MeasurementLoopNo);

            switch (arg.WizardData.Name)
            {
                #region Nach der Anwendung der 1.ten Messstelle
                // After the first application page, two-channel applications continue with
                // MeasurementLoops and all others with MeasurementLoop.
                case "ApplicationAssiApplication1":

                    if (IsTwoChannelApplication(arg))
                        returnValue = "MeasurementLoops" == arg.ValueToCheck;
                    else
                        returnValue = "MeasurementLoop" == arg.ValueToCheck;
                    // End of the application 1 decision.
                    break;

                #endregion

                #region Messstelle Page
                // Two-channel types and HART channels go to sensor selection; other channels go
                // straight to SensorCharacteristics.
                case "MeasurementLoop":

                    if (IsTwoChannelType(arg) || IsHartChannel(arg))

                        returnValue = "MetSensorSelectionV2" == arg.ValueToCheck;
                    else
                        returnValue = "SensorCharacteristics" == arg.ValueToCheck;

                    // End of the measurement loop decision.
                    break;
                #endregion

                #region Sensoren-Assistent
                // Current inputs skip the sensor value selection page.
                case "MetSensorSelectionV2":
                    //Ergänzung Stromeingang
                    if (IsCurrentInput(argFb))
                        returnValue = "SensorCharacteristics" == arg.ValueToCheck;
                    else
                        returnValue = "MetSensorValueSel" == arg.ValueToCheck;
                    // End of the sensor selection decision.
                    break;

                // These three pages share the same next-page rules.
                case "MetSensorValueSel":
                // Next page after the sensor characteristics.
                case "SensorCharacteristics":
                // Next page after the older sensor selection page.
                case "MetSensorSelection":
                    // For open flow measurements only the two flow linearization starts can be
                    // accepted, and exactly one of them is, depending on
                    // AdjustmentUnitPageVisible. For other measurements the candidates are tested
                    // in turn, and the catch-all accepts only Adjustment.
                    if (IsOpenFlowMeasurement(arg))
                    {
                        if ("FlowLinAssiStart" == arg.ValueToCheck)
                        {
                            returnValue = !AdjustmentUnitPageVisible(arg);
                        }
                        else
                            if ("FlowLinAssiAdjustmentUnitStart" == arg.ValueToCheck)
                            {
                                returnValue = AdjustmentUnitPageVisible(arg);
                            }
                    }
                    else
                        if ("Mst_Linearization" == arg.ValueToCheck)
                            returnValue = IsLinearisationAvailable(arg);
                        else
                            if ("AdjustmentUnit" == arg.ValueToCheck)
                                returnValue = AdjustmentUnitPageVisible(arg);
                            else
                                if ("WriteToDevicePage" == arg.ValueToCheck)
                                    returnValue = (IsWell(arg) && arg.Context.DtmState == FdtTypes.FdtStates.online);
                                else
                                    if ("AdjustmentAssiWell" == arg.ValueToCheck)
                                        returnValue = IsWell(arg);
                                    else
                                        returnValue = "Adjustment" == arg.ValueToCheck;
                    // End of the shared sensor page decision.
                    break;

                #endregion

                #region Page Mst_Linearization 
                // A linearization type of 128 or more leads to the linearization assistant. Below
                // that, the adjustment unit page comes next if visible, otherwise Adjustment.
                case "Mst_Linearization":
                    // Reads the linearization type of the wizard's measurement loop, not of
                    // arg.BlockNo.
                    if (arg.Variables.GetVariable("FbLinearisationTypeSel", "FB", arg.WizardData.MeasurementLoopNo).ValueInt >= 128)
                    {
                        returnValue = "LinAssiStart" == arg.ValueToCheck;
                    }
                    else if (AdjustmentUnitPageVisible(arg))
                        returnValue = "AdjustmentUnit" == arg.ValueToCheck;
                    else
                        returnValue = "Adjustment" == arg.ValueToCheck;
                    // End of the linearization decision.
                    break;
                #endregion

                #region AdjustmentUnit
                // The write page needs a well application and an online DTM; the well adjustment
                // assistant needs only a well application. Any other candidate is accepted only if
                // it is Adjustment.
                case "AdjustmentUnit":
                    if ("WriteToDevicePage" == arg.ValueToCheck)
                        returnValue = (IsWell(arg) && arg.Context.DtmState == FdtTypes.FdtStates.online);
                    else
                        //Anwenungsassistent für Abgleich Brunnenanwendung
                        if ("AdjustmentAssiWell" == arg.ValueToCheck)
                        returnValue = IsWell(arg);
                    else
                        returnValue = "Adjustment" == arg.ValueToCheck;
                    // End of the adjustment unit decision.
                    break;

                #endregion

                #region Abgleich
                // The next page after adjustment depends on FB block arg.BlockNo's application
                // type.
                case "Adjustment":
                    // Uses arg.BlockNo, not the wizard's measurement loop number.
                    switch (arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt)
                    {
                        // Type 3 goes straight to either display view.
                        case 3: //Massenstrommessung
                            // Either display view is accepted.
                            returnValue = ("DisplayView1" == arg.ValueToCheck || "DisplayView2" == arg.ValueToCheck);
                            break;
                        // Type 10 accepts only the two relay pages, each under its own check;
                        // every other candidate stays false.
                        case 10:    //Füllstand für Pumpenstation

                            if ("Outputs_Relay_Pump" == arg.ValueToCheck)
                                returnValue = CheckForPumpMode(arg);
                            else
                                if ("Mst_Outputs_Relay" == arg.ValueToCheck)
                            {
                                // The item number is reset to "0" before CheckForMstOutput runs,
                                // so the check starts from the first relay item.
                                arg.WizardData.ItemNo = "0";
                                returnValue = CheckForMstOutput(arg, "relais");
                            }

                            // End of the type 10 branch.
                            break;

                        // All other application types continue with scaling.
                        default:
                            //Wizard für Fenvaza
                            returnValue = "Mst_Scaling" == arg.ValueToCheck;
                            // End of the default branch.
                            break;
                    }
                    // End of the adjustment decision.
                    break;
                #endregion

                #region Mst_Scaling -  LinAssiTarget
                // Scaling and the linearization target share the same next-page rules.
                case "Mst_Scaling":
                // Shares the rules above.
                case "LinAssiTarget":
                    // Uses the application type of FB block arg.BlockNo.
                    switch (arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt)
                    {
                        // Types 130 to 132 go to 2ChD-Adjustment from block 1 and to Totalizer
                        // from any other block.
                        case 130://Abfluss 1-Stufiger Zähler
                        // Same as 130.
                        case 131://Abfluss 2-Stufiger Zähler
                        // Same as 130.
                        case 132://Abfluss 3-Stufiger Zähle

                            if (arg.BlockNo == 1)
                                returnValue = "2ChD-Adjustment" == arg.ValueToCheck;
                            else
                                returnValue = "Totalizer" == arg.ValueToCheck;
                            // End of the 130 to 132 branch.
                            break;

                        // Types 8 and 136 always go to the totalizer.
                        case 8://Abflußmengenmessung
                        // Same as 8.
                        case 136://Summenzaehlerfunktion (Abwassermengenmessung) 180104 Nachtrag Anwendung Abwassermengenmessung
                            returnValue = "Totalizer" == arg.ValueToCheck;
                            // End of the 8 and 136 branch.
                            break;

                        // Other types offer the pump relay page, the loop relay page or a display
                        // view, each candidate under its own condition.
                        default:
                            //Wizard für Fenvaza
                            if ("Outputs_Relay_Pump" == arg.ValueToCheck)
                                returnValue = CheckForPumpMode(arg);
                            else
                                if ("Mst_Outputs_Relay" == arg.ValueToCheck)
                            {
                                // Resets the item number to "0" before the relay check, as in the
                                // adjustment branch.
                                arg.WizardData.ItemNo = "0";
                                returnValue = CheckForMstOutput(arg, "relais");
                            }
                            else
                                returnValue = ("DisplayView1" == arg.ValueToCheck || "DisplayView2" == arg.ValueToCheck);
                            // End of the default branch.
                            break;
                    }
                    // End of the scaling decision.
                    break;
                #endregion

                #region Totalizer2
                // After the second totalizer, types 5, 9 and 10 can move on only to relay pages.
                // Every other type goes to a display view.
                case "Totalizer2":
                    switch (arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt)
                    {
                        // Shares the relay branch with 9 and 10.
                        case 5:
                        // Same as 5.
                        case 9:
                        // Same as 5.
                        case 10:
                            // Only the two relay candidates can be accepted here; display views
                            // stay false.
                            if ("Outputs_Relay_Pump" == arg.ValueToCheck)
                                returnValue = CheckForPumpMode(arg);
                            else
                                if ("Mst_Outputs_Relay" == arg.ValueToCheck)
                            {
                                // Resets the item number to "0" before the relay check.
                                arg.WizardData.ItemNo = "0";
                                returnValue = CheckForMstOutput(arg, "relais");
                            }
                            // End of the relay branch.
                            break;

                        // Every other type goes to a display view.
                        default:
                            // Either display view is accepted.
                            returnValue = ("DisplayView1" == arg.ValueToCheck || "DisplayView2" == arg.ValueToCheck);
                            // End of the default branch.
                            break;
                    }
                    // End of the second totalizer decision.
                    break;
                #endregion

                #region Pumpe 

                #region Relaisauswahl für Pumpe
                // From either relay page, monitoring depends on the pump mode, another loop relay
                // page depends on CheckForMstOutput, and display views or the loop 3 view are
                // always accepted. ItemNo is not reset here, so repeated loop relay pages continue
                // from the current item.
                case "Outputs_Relay_Pump":
                // Shares the rules above.
                case "Mst_Outputs_Relay":
                    if ("Outputs_Relay_Monitoring" == arg.ValueToCheck)
                        returnValue = CheckForPumpMode(arg);
                    else
                        if ("Mst_Outputs_Relay" == arg.ValueToCheck)
                        returnValue = CheckForMstOutput(arg, "relais");
                    else
                        returnValue = ("DisplayView1" == arg.ValueToCheck || "DisplayView2" == arg.ValueToCheck) || "2Ch-DisplayView-Mst3" == arg.ValueToCheck;
                    // End of the relay page decision.
                    break;
                #endregion

                #region Ausgangsauswahl für Standard Regler: SwitchPointCount Count für Schaltpunkte belegen
                // The weather pump point requires the weather pump mode; the two switching point
                // pages are always accepted.
                case "Outputs_Relay_Monitoring":
                    if ("Outputs_Relay_PumpWeatherPoint" == arg.ValueToCheck)
                        returnValue = CheckForWeatherPumpMode(arg);
                    else
                        returnValue = ("Outputs_Relay_SwitchingPoint1" == arg.ValueToCheck || "Outputs_Relay_SwitchingPoint2" == arg.ValueToCheck);
                    // End of the monitoring decision.
                    break;
                #endregion

                #region Relaisauswahl für Standard Regler: Erster Schaltpunkt: Min o. Max Funktion wird durch den Operator definiert
                // All three switch point pages lead to the loop relay page, with ItemNo reset to
                // "0", or to a display view.
                case "Outputs_Relay_SwitchingPoint1":
                // Shares the rules above.
                case "Outputs_Relay_SwitchingPoint2":
                //Relaisauswahl Ansi, Pumpe => Outputs_Relay_PumpWeatherPoint
                case "Outputs_Relay_PumpWeatherPoint":
                    // Another loop relay page is accepted only if CheckForMstOutput allows it.
                    if ("Mst_Outputs_Relay" == arg.ValueToCheck)
                    {
                        arg.WizardData.ItemNo = "0";
                        // Checks for further relay outputs of the loop.
                        returnValue = CheckForMstOutput(arg, "relais");
                    }
                    else
                        returnValue = ("DisplayView1" == arg.ValueToCheck || "DisplayView2" == arg.ValueToCheck);
                    // End of the switch point decision.
                    break;
                #endregion

                #region Anzeigen

                // The data logger assistant follows display view 1 only when argFb is a combined
                // sewer overflow with the device trend visible; otherwise the wizard goes to the
                // final page.
                case "DisplayView1":
                    // Both checks use argFb, the wizard's measurement loop.
                    if (IsCombinedSewerOverflow(argFb) && DeviceTrendVisible(argFb))
                        returnValue = "DataLoggerAssist" == arg.ValueToCheck;
                    else
                        returnValue = "ApplicationAssiFinal" == arg.ValueToCheck;
                    // End of the display view decision.
                    break;
                #endregion

                #region Anwendung 2.te Messstelle
                // A deactivated second application ends the wizard; otherwise the measurement loop
                // pages run again.
                case "ApplicationAssiApplication2":
                    if (IsApp2Deactivated(arg))
                        returnValue = "ApplicationAssiFinal" == arg.ValueToCheck;
                    else
                        returnValue = "MeasurementLoop" == arg.ValueToCheck;
                    // End of the application 2 decision.
                    break;
                #endregion

                // The final page accepts no next page, so every candidate returns false.
                case "ApplicationAssiFinal":
                    // No next page is set.
                    break;
                #endregion

            }
            // false unless a branch matched the candidate.
            return returnValue;
        }
        #endregion
       


    }

}
