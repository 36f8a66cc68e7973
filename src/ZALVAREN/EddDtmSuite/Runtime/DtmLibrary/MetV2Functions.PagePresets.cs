/*
 * Wizard-page hooks that read and write device instance variables through a DtmMethodArgument.
 * Most variables are addressed by name plus a block kind ("FB", "AB", "TB") and a block or loop
 * number, while the locals such as AbValueSelLocal are addressed by name alone. The pump and
 * switching-point PrePage methods copy block values into these shared locals, and their PostPage
 * counterparts copy the locals back into the blocks, so a page's Pre method has to run before its
 * Post method for the locals to hold block data. Scaling and relay threshold defaults for
 * measurement loop 3 are derived from loops 1 and 2 according to the application type and written
 * as offline values. The trend method fills defaults for an inactive trend block and sets two
 * option flags from the trend mode, and the last method returns a fixed parameter name.
 */
#region Import

using InstanceVariables = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

#endregion

#region Namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class MetV2Functions : MetScanPrMethods
    {
        /// <summary>
        /// Liest vor der Abgleichseite die aktuelle Messstelle.
        /// </summary>
        [DtmFunction("Abgleichwerte richtig vorbelegen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PrePageAdjustment(DtmMethodArgument arg)
        {
            int measurementLoopNo = arg.WizardData.MeasurementLoopNo;
        }

        /// <summary>
        /// Übernimmt die Abgleichwerte abhängig von der Anwendung in die Skalierung der Messstelle.
        /// </summary>
        [DtmFunction("Abgleichwerte richtig übernehmen")]
        [UsedVariables("FbApplicationType,FbScalingMax,FbAdjustMinPhysical,FbScalingMin,FbAdjustMaxPhysical")]
        [UsedFunctions("")]
        public void PostPageAdjustment(DtmMethodArgument arg)
        {
            // The loop number from the wizard selects the FB block (measurement loop) that every
            // read and write in this method targets.
            int measurementLoopNo = arg.WizardData.MeasurementLoopNo;
            int applicationSel = arg.Variables.GetVariable("FbApplicationType", "FB", measurementLoopNo).ValueInt;

            // Only application types 3, 10 and 136 change the scaling; any other value skips the
            // switch and reaches only the two SetOfflineChanged calls at the end.
            switch (applicationSel)
            {
                case 3:
                case 10:
                    {
                        // The scaling unit is set from the loop's own unit selection before the
                        // range is derived.
                        arg.Variables.GetVariable("FbScalingUnitSel", "FB", measurementLoopNo).SetOfflineValue(arg.Variables.GetVariable("FbUnitSel", "FB", measurementLoopNo).ValueDbl);
                        double adjustMin = arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", measurementLoopNo).ValueDbl;
                        double adjustMax = arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", measurementLoopNo).ValueDbl;
                        // For these two applications the scaling minimum is fixed at 0, whatever
                        // the adjustment values are.
                        double scalingMin = 0d;
                        double scalingMax;

                        // Sensor type 1 adds the two adjustment values and any other type
                        // subtracts the maximum from the minimum; with adjustMin 5 and adjustMax 1
                        // that gives 6 for type 1 and 4 otherwise.
                        if (arg.Variables.GetVariable("FbSensorType", "FB", measurementLoopNo).ValueInt == 1)
                            scalingMax = adjustMax + adjustMin;
                        else
                            scalingMax = adjustMin - adjustMax;

                        arg.Variables.GetVariable("FbScalingMax", "FB", measurementLoopNo).SetOfflineValue(scalingMax);
                        arg.Variables.GetVariable("FbScalingMin", "FB", measurementLoopNo).SetOfflineValue(scalingMin);

                        // A new argument with the same variables, context and dictionary but
                        // carrying the measurement loop number is handed to
                        // SetScalingUnitGroupSelMET, which is called only after the unit and both
                        // range values above have been written.
                        DtmMethodArgument loopArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, measurementLoopNo);
                        SetScalingUnitGroupSelMET(loopArg);
                        break;
                    }
                case 136:
                    {
                        // Application 136 changes the scaling only on loop 1 and only when
                        // IsDistanceUnit holds. It then copies the unit and maps the adjustment
                        // range crosswise, so that adjust 0.5..8 gives scaling max 0.5 and scaling
                        // min 8; otherwise nothing is written.
                        if (measurementLoopNo == 1 && IsDistanceUnit(arg))
                        {
                            arg.Variables.GetVariable("FbScalingUnitSel", "FB", measurementLoopNo).SetOfflineValue(arg.Variables.GetVariable("FbUnitSel", "FB", measurementLoopNo).ValueDbl);
                            arg.Variables.GetVariable("FbScalingMax", "FB", measurementLoopNo).SetOfflineValue(arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", measurementLoopNo).ValueDbl);
                            arg.Variables.GetVariable("FbScalingMin", "FB", measurementLoopNo).SetOfflineValue(arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", measurementLoopNo).ValueDbl);
                        }
                        break;
                    }
            }

            // Both adjustment values are flagged as changed for every application type, including
            // those the switch does not handle.
            arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", measurementLoopNo).SetOfflineChanged();
            arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", measurementLoopNo).SetOfflineChanged();
        }

        /// <summary>
        /// Parameter für Relaisschaltpunkte der Pumpensteuerung bei angewählter Schönwetterpumpe vorbelegen
        /// </summary>
        [DtmFunction("Parameter für Relaisschaltpunkte der Pumpensteuerung bei angewählter Schönwetterpumpe vorbelegen")]
        [UsedVariables("AbRelaisModeSel,AbValueSel,AbPumpWeatherActive,AbUpperThreshold")]
        [UsedFunctions("MetAssistentv2Functions.PumpRelaisAbList")]
        public void PrePageOutputsRelayPumpWeatherPoint(DtmMethodArgument arg)
        {
            // The list holds AB block numbers of pump relays. Each block whose relay mode is 15 or
            // 17 is copied into the shared locals, so with several matches the last one in list
            // order overwrites the earlier copies, and an empty list leaves the locals untouched.
            int[] pumpRelaisAbList = MetAssistentFunctions.PumpRelaisAbList(arg);

            for (int i = 0; i < pumpRelaisAbList.Length; i++)
            {
                // Both mode reads address the same block; any relay in the list with a mode other
                // than 15 or 17 is skipped.
                if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", pumpRelaisAbList[i]).ValueInt ==
                    15
                    ||
                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", pumpRelaisAbList[i]).ValueInt ==
                    17)
                {
                    arg.Variables.GetVariable("AbValueSelLocal").SetOfflineValue(arg.Variables.GetVariable("AbValueSel", "AB", pumpRelaisAbList[i]).ValueInt);
                    arg.Variables.GetVariable("AbLowerThresholdLocal").SetOfflineValue(arg.Variables.GetVariable("AbLowerThreshold", "AB", pumpRelaisAbList[i]).ValueDbl);

                    // The block's weather-pump flag decides which local receives the upper
                    // threshold: 1 fills the weather local and any other value the normal one. The
                    // local that is not written keeps its earlier value.
                    if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", pumpRelaisAbList[i]).ValueInt ==
                        1)
                        arg.Variables.GetVariable("AbUpperThresholdWeatherLocal").SetOfflineValue(arg.Variables.GetVariable("AbUpperThreshold", "AB", pumpRelaisAbList[i]).ValueDbl);
                    else
                        arg.Variables.GetVariable("AbUpperThresholdLocal").SetOfflineValue(arg.Variables.GetVariable("AbUpperThreshold", "AB", pumpRelaisAbList[i]).ValueDbl);
                }
            }
        }

       /// <summary>
       /// Scans relays 1..MaxRelaisCount, and for each pump-control relay with its weather-pump
       /// flag set it sets the same flag on the page's own AB block and records that relay's index.
       /// If no relay has the flag, both the block flag and AbPumpWeatherRelay keep their values,
       /// and a MaxRelaisCount of 0 or less skips the loop.
       /// </summary>
       [DtmFunction("")]
       [UsedVariables("")]
       [UsedFunctions("")]
       public void PrePageOutputsRelayPump(DtmMethodArgument arg)
        {
           // The wizard item number is a string; int.Parse throws FormatException if it is not an
           // integer.
           int blockNo = int.Parse(arg.WizardData.ItemNo);
           int maxRelais = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;

           for (int i = 1; i <= maxRelais; i++)
            {
               // The relay index i is mapped to its AB block number for this device type.
               // AbPumpWeatherRelay later stores i itself, not the block number.
               int relaisAbBlock = BlockNoFromItemNo(i, "AB","relais", arg.Context.DeviceTypeId);
               if (IsRelayPumpControl(arg, relaisAbBlock))
               {
                   if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB",  relaisAbBlock).ValueInt == 1)
                   {
                       arg.Variables.GetVariable("AbPumpWeatherActive", "AB",  blockNo).ValueInt = 1;
                       // With several matching relays the highest index wins, because each later
                       // match overwrites this value.
                       arg.Variables.GetVariable("AbPumpWeatherRelay").ValueInt = i;
                   }                  
               }
           }            
        }

        /// <summary>
        /// Picks one value selection for switching point 1 and makes every relay that shows this
        /// point use it. Relays are checked from 4 down to 1 and each visible one overwrites
        /// valueSel, so the lowest visible relay decides: with relays 2 and 4 visible the value
        /// comes from AB block 9. With none visible the default 1 is used.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PrePageOutputsRelaySwitchingPoint1(DtmMethodArgument arg)
        {
            int valueSel = 1;

            if (Relay4SwitchingPointVisible1(arg))
            {
                valueSel = arg.Variables.GetVariable("AbValueSel", "AB", 11).ValueInt;
            }
            if (Relay3SwitchingPointVisible1(arg))
            {
                valueSel = arg.Variables.GetVariable("AbValueSel", "AB", 10).ValueInt;
            }
            if (Relay2SwitchingPointVisible1(arg))
            {
                valueSel = arg.Variables.GetVariable("AbValueSel", "AB", 9).ValueInt;
            }
            if (Relay1SwitchingPointVisible1(arg))
            {
                valueSel = arg.Variables.GetVariable("AbValueSel", "AB", 8).ValueInt;
            }
           
            // The chosen selection goes into the shared local that
            // PostPageOutputsRelaySwitchingPoint1 later copies back.
            arg.Variables.GetVariable("AbValueSelLocal").ValueInt = valueSel;

            // Writing the value back to each visible relay makes their selections equal before the
            // page is shown. Relays 1 to 4 map to AB blocks 8 to 11.
            if (Relay1SwitchingPointVisible1(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 8).ValueInt = valueSel;
            }
            if (Relay2SwitchingPointVisible1(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 9).ValueInt = valueSel;
            }
            if (Relay3SwitchingPointVisible1(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 10).ValueInt = valueSel;
            }
            if (Relay4SwitchingPointVisible1(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 11).ValueInt = valueSel;
            }

            // ChangeAbUnitValue runs only after all visible selections agree, with 1 naming the
            // switching point.
            ChangeAbUnitValue(arg, 1);
        }

        /// <summary>
        /// Works like the switching point 1 method but uses the visibility checks for switching
        /// point 2. The lowest-numbered visible relay decides, the default is 1, and
        /// ChangeAbUnitValue receives 2.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PrePageOutputsRelaySwitchingPoint2(DtmMethodArgument arg)
        {
            int valueSel = 1;

            if (Relay4SwitchingPointVisible2(arg))
            {
                valueSel = arg.Variables.GetVariable("AbValueSel", "AB", 11).ValueInt;
            }
            if (Relay3SwitchingPointVisible2(arg))
            {
                valueSel = arg.Variables.GetVariable("AbValueSel", "AB", 10).ValueInt;
            }
            if (Relay2SwitchingPointVisible2(arg))
            {
                valueSel = arg.Variables.GetVariable("AbValueSel", "AB", 9).ValueInt;
            }
            if (Relay1SwitchingPointVisible2(arg))
            {
                valueSel = arg.Variables.GetVariable("AbValueSel", "AB", 8).ValueInt;
            }
             
            arg.Variables.GetVariable("AbValueSelLocal").ValueInt = valueSel;

            // Only relays visible for switching point 2 are overwritten; hidden relays keep their
            // own selection.
            if (Relay1SwitchingPointVisible2(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 8).ValueInt = valueSel;
            }
            if (Relay2SwitchingPointVisible2(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 9).ValueInt = valueSel;
            }
            if (Relay3SwitchingPointVisible2(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 10).ValueInt = valueSel;
            }
            if (Relay4SwitchingPointVisible2(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 11).ValueInt = valueSel;
            }

            ChangeAbUnitValue(arg, 2);

        }


        /// <summary>
        /// Parameter für Relaisschaltpunkte der Pumpensteuerung bei angewählter Schönwetterpumpe zurückschreiben
        /// </summary>
        [DtmFunction("Parameter für Relaisschaltpunkte der Pumpensteuerung bei angewählter Schönwetterpumpe zurückschreiben")]
        [UsedVariables("AbRelaisModeSel,AbValueSel,AbPumpWeatherActive,AbUpperThreshold")]
        [UsedFunctions("MetAssistentv2Functions.PumpRelaisAbList")]
        public void PostPageOutputsRelayPumpWeatherPoint(DtmMethodArgument arg)
        {
            // Mirrors PrePageOutputsRelayPumpWeatherPoint in reverse. Every pump relay block with
            // mode 15 or 17 receives the same local values, so a page edit reaches all matching
            // relays, not only the one whose values were loaded.
            int[] pumpRelaisAbList = MetAssistentFunctions.PumpRelaisAbList(arg);

            for (int i = 0; i < pumpRelaisAbList.Length; i++)
            {
                if (arg.Variables.GetVariable("AbRelaisModeSel", "AB", pumpRelaisAbList[i]).ValueInt ==
                    15
                    ||
                    arg.Variables.GetVariable("AbRelaisModeSel", "AB", pumpRelaisAbList[i]).ValueInt ==
                    17)
                {
                    arg.Variables.GetVariable("AbValueSel", "AB", pumpRelaisAbList[i]).SetOfflineValue(arg.Variables.GetVariable("AbValueSelLocal").ValueInt);
                    arg.Variables.GetVariable("AbLowerThreshold", "AB", pumpRelaisAbList[i]).SetOfflineValue(arg.Variables.GetVariable("AbLowerThresholdLocal").ValueDbl);

                    // The weather flag is read again per block, so each block gets the weather or
                    // the normal upper threshold according to its own flag. For example, of two
                    // matching relays where only one has the flag set, each receives a different
                    // local.
                    if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", pumpRelaisAbList[i]).ValueInt ==
                        1)
                        arg.Variables.GetVariable("AbUpperThreshold", "AB", pumpRelaisAbList[i]).SetOfflineValue(arg.Variables.GetVariable("AbUpperThresholdWeatherLocal").ValueDbl);
                    else
                        arg.Variables.GetVariable("AbUpperThreshold", "AB", pumpRelaisAbList[i]).SetOfflineValue(arg.Variables.GetVariable("AbUpperThresholdLocal").ValueDbl);
                }
            }
        }

        /// <summary>
        /// Copies the page's value selection back to each relay whose switching point 1 is visible,
        /// using the same mapping as the Pre method (relays 1 to 4 to AB blocks 8 to 11). Invisible
        /// relays keep their selection, and ChangeAbUnitValue then runs with 1.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostPageOutputsRelaySwitchingPoint1(DtmMethodArgument arg)
        {
            if (Relay1SwitchingPointVisible1(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 8).ValueInt = arg.Variables.GetVariable("AbValueSelLocal").ValueInt;
            }
            if (Relay2SwitchingPointVisible1(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 9).ValueInt = arg.Variables.GetVariable("AbValueSelLocal").ValueInt;
            }
            if (Relay3SwitchingPointVisible1(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 10).ValueInt = arg.Variables.GetVariable("AbValueSelLocal").ValueInt;
            }
            if (Relay4SwitchingPointVisible1(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 11).ValueInt = arg.Variables.GetVariable("AbValueSelLocal").ValueInt;
            }

            ChangeAbUnitValue(arg, 1);
        }

        /// <summary>
        /// Performs the same write-back for switching point 2, followed by ChangeAbUnitValue with
        /// 2.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PostPageOutputsRelaySwitchingPoint2(DtmMethodArgument arg)
        {
            if (Relay1SwitchingPointVisible2(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 8).ValueInt = arg.Variables.GetVariable("AbValueSelLocal").ValueInt;
            }
            if (Relay2SwitchingPointVisible2(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 9).ValueInt = arg.Variables.GetVariable("AbValueSelLocal").ValueInt;
            }
            if (Relay3SwitchingPointVisible2(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 10).ValueInt = arg.Variables.GetVariable("AbValueSelLocal").ValueInt;
            }
            if (Relay4SwitchingPointVisible2(arg))
            {
                arg.Variables.GetVariable("AbValueSel", "AB", 11).ValueInt = arg.Variables.GetVariable("AbValueSelLocal").ValueInt;
            }

            ChangeAbUnitValue(arg, 2);
        }

        #region Assist -> Basic setup -> Settings  

        /// <summary>
        /// Übernimmt Einheitengruppe, Einheit, benutzerdefinierte Einheit und Format der Skalierung
        /// der 1. Messstelle für die 2. Messstelle.
        /// </summary>
        [DtmFunction("Default-Belegung der Skalierung der 2. Messstelle")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PrePage2ChScalingMst2(DtmMethodArgument arg)
        {
            // The application type is read from the FB block given by arg.BlockNo, while the
            // values below are copied from loop 1 to loop 2 regardless of that block number.
            int applicationSel = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;

            switch (applicationSel)
            {
                // Die Applikation erfordert eine 2.Skalierungsseite
                case 130:
                case 131:
                case 132:
                    {
                        // For applications 130 to 132, loop 2 takes over unit group, unit,
                        // user-defined unit text and format from loop 1; any other application
                        // leaves loop 2 unchanged.
                        arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", 2).SetOfflineValue(arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB",  1).ValueInt);
                        arg.Variables.GetVariable("FbScalingUnitSel", "FB", 2).SetOfflineValue(arg.Variables.GetVariable("FbScalingUnitSel", "FB",  1).ValueInt);
                        arg.Variables.GetVariable("FbScalingUserDefinedUnit", "FB", 2).SetOfflineValue(arg.Variables.GetVariable("FbScalingUserDefinedUnit", "FB",  1).ValueStr);
                        arg.Variables.GetVariable("FbScalingFormat", "FB", 2).SetOfflineValue(arg.Variables.GetVariable("FbScalingFormat", "FB",  1).ValueInt);
                        break;
                    }
            }
        }


        /// <summary>
        /// Belegt die Skalierung der 3. Messstelle abhängig von der Anwendung vor.
        /// </summary>
        [DtmFunction("Default-Belegung der beiden Skalierungswerte")]
        [UsedVariables("FbScalingMax,FbScalingMin,FbApplicationType,FbScalingUnitSel,FbScalingUnitGroupSel,FbAdjustMaxPhysical,FbAdjustMinPhysical,FbUnitSel,FbScalingUserDefinedUnit")]
        [UsedFunctions("")]
        public void PrePage2ChScalingMst3(DtmMethodArgument arg)
        {
            // The loop 3 minimum is zeroed first, so every path that does not set it keeps 0. That
            // covers applications 131 and 132, applications 130 to 132 when loops 1 and 2 differ
            // in unit, and application types not listed in the switch.
            arg.Variables.GetVariable("FbScalingMin", "FB", 3).SetOfflineValue(0);

            int applicationSel = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;
         
            switch (applicationSel)
            {
                case 130:
                case 131:
                case 132:
                    {
                        // Loop 3 is derived from loops 1 and 2 only when both use the same scaling
                        // unit; otherwise nothing beyond the zeroed minimum is written.
                        if (arg.Variables.GetVariable("FbScalingUnitSel", "FB",  1).ValueInt ==
                            arg.Variables.GetVariable("FbScalingUnitSel", "FB",  2).ValueInt)
                        {
                            arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB",  1).ValueInt);
                            arg.Variables.GetVariable("FbScalingUnitSel", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("FbScalingUnitSel", "FB",  1).ValueInt);
                            arg.Variables.GetVariable("FbScalingUserDefinedUnit", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("FbScalingUserDefinedUnit", "FB",  1).ValueStr);
                            arg.Variables.GetVariable("FbScalingFormat", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("FbScalingFormat", "FB",  1).ValueInt);
                            // FbUnitSel of loop 3 is set from loop 1's scaling unit, the same
                            // value just copied into loop 3's scaling unit.
                            arg.Variables.GetVariable("FbUnitSel", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("FbScalingUnitSel", "FB",  1).ValueInt);

                            switch (applicationSel)
                            {
                                case 130:
                                    {
                                        // Application 130 spans from minus the loop 2 maximum to
                                        // the loop 1 maximum, both for scaling and adjustment;
                                        // with maxima 6 and 4, loop 3 runs from -4 to 6.
                                        arg.Variables.GetVariable("FbScalingMax", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("FbScalingMax", "FB", 1).ValueDbl);
                                        arg.Variables.GetVariable("FbScalingMin", "FB", 3).SetOfflineValue(-arg.Variables.GetVariable("FbScalingMax", "FB", 2).ValueDbl);
                                        arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("FbScalingMax", "FB", 1).ValueDbl);
                                        arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 3).SetOfflineValue(-arg.Variables.GetVariable("FbScalingMax", "FB", 2).ValueDbl);
                                        break;
                                    }
                                case 131:
                                    {
                                        // Application 131 uses the sum of both maxima as scaling
                                        // and adjustment maximum, e.g. 6 + 4 = 10, with adjustment
                                        // minimum 0.
                                        double scaling = arg.Variables.GetVariable("FbScalingMax", "FB", 1).ValueDbl + arg.Variables.GetVariable("FbScalingMax", "FB", 2).ValueDbl;
                                        arg.Variables.GetVariable("FbScalingMax", "FB", 3).SetOfflineValue(scaling);
                                        arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 3).SetOfflineValue(0d);
                                        arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).SetOfflineValue(scaling);
                                        break;
                                    }
                                case 132:
                                    {
                                        // Application 132 uses the mean of both maxima. The
                                        // addition and the division by 2 are done in double, so 6
                                        // and 4 give 5 and 5 and 4 give 4.5.
                                        double scaling = (arg.Variables.GetVariable("FbScalingMax", "FB", 1).ValueDbl + arg.Variables.GetVariable("FbScalingMax", "FB", 2).ValueDbl)/2;
                                        arg.Variables.GetVariable("FbScalingMax", "FB", 3).SetOfflineValue(scaling);
                                        arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 3).SetOfflineValue(0);
                                        arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).SetOfflineValue(scaling);
                                        break;
                                    }
                            }
                        }                        
                        break;
                    }
                case 128:
                    {
                        // Application 128 fixes the unit group of loop 3 to 3, takes the unit from
                        // loop 3's own FbUnitSel, and sets the scaling range equal to loop 3's
                        // adjustment range.
                        arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", 3).SetOfflineValue(3);
                        arg.Variables.GetVariable("FbScalingUnitSel", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("FbUnitSel", "FB", 3).ValueInt);
                        arg.Variables.GetVariable("FbScalingMin", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 3).ValueDbl);
                        arg.Variables.GetVariable("FbScalingMax", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 3).ValueDbl);
                        break;
                    }
                case 133:
                    {
                        // Application 133 fixes the unit group to 10 and takes the unit and range
                        // from the block-independent density adjustment variables.
                        arg.Variables.GetVariable("FbScalingUnitGroupSel", "FB", 3).SetOfflineValue(10);
                        arg.Variables.GetVariable("FbScalingUnitSel", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("AdjDensityUnit").ValueDbl);
                        arg.Variables.GetVariable("FbScalingMax", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("AdjDensityMaxDensity").ValueDbl);
                        arg.Variables.GetVariable("FbScalingMin", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("AdjDensityMinDensity").ValueDbl);
                        break;
                    }
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 129:
                case 134:
                case 135:
                    {
                        // For these applications loop 3's scaling comes from loop 1's adjustment
                        // range crosswise: the adjustment minimum becomes the scaling maximum and
                        // the adjustment maximum becomes the scaling minimum.
                        arg.Variables.GetVariable("FbScalingMax", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueDbl);
                        arg.Variables.GetVariable("FbScalingMin", "FB", 3).SetOfflineValue(arg.Variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueDbl);
                        break;
                    }
            }
        }

        /// <summary>
        /// Belegt die beiden Relaisschaltpunkte der 3. Messstelle abhängig von der Anwendung vor.
        /// </summary>
        [DtmFunction("Default-Belegung der beiden Relaisschaltpunkte für Mst. 3")]
        [UsedVariables("FbApplicationType,FbScalingUnitSel,AbUnitSel,FbDifferenceOrder,FbScalingMax,AbUpperThreshold,AbLowerThreshold")]
        [UsedFunctions("")]
        public void PrePageMstOutputsRelay(DtmMethodArgument arg)
        {
            // Relay defaults are written only when arg.BlockNo is 3 and loops 1 and 2 share a
            // scaling unit; otherwise nothing changes. The application type comes from the
            // wizard's measurement loop, and the relay's AB block comes from the item number,
            // which int.Parse converts before any check and which throws on non-numeric text.
            int blockNo = arg.BlockNo;
            int applicationSel = arg.Variables.GetVariable("FbApplicationType", "FB", arg.WizardData.MeasurementLoopNo).ValueInt;
            int relayBlockNo = int.Parse(arg.WizardData.ItemNo);
            // Both values start at 0, and each case sets the ones it uses.
            double range = 0d;
            double lower = 0d;

            if (blockNo == 3)
            {
                if (arg.Variables.GetVariable("FbScalingUnitSel", "FB", 1).ValueInt ==
                                arg.Variables.GetVariable("FbScalingUnitSel", "FB", 2).ValueInt)
                {
                    switch (applicationSel)
                    {
                        case 130:
                            {
                                // In every case the relay's unit is set to loop 3's scaling unit.
                                arg.Variables.GetVariable("AbUnitSel", "AB", relayBlockNo).SetOfflineValue(arg.Variables.GetVariable("FbScalingUnitSel", "FB",  3).ValueInt);
                                // The lower end depends on FbDifferenceOrder of block 3: order 1
                                // takes minus the loop 2 maximum and any other order minus the
                                // loop 1 maximum. The range is the sum of both maxima either way.
                                if (arg.Variables.GetVariable("FbDifferenceOrder", "FB", blockNo).ValueInt == 1)
                                    lower = -arg.Variables.GetVariable("FbScalingMax", "FB", 2).ValueDbl;
                                else
                                    lower = -arg.Variables.GetVariable("FbScalingMax", "FB", 1).ValueDbl;
                                range = arg.Variables.GetVariable("FbScalingMax", "FB", 2).ValueDbl + arg.Variables.GetVariable("FbScalingMax", "FB", 1).ValueDbl;
                                // The upper threshold starts 80 % and the lower one 20 % of the
                                // range above the lower end; with maxima 4 and 6 and order 1 that
                                // is -6 + 8 = 2 and -6 + 2 = -4.
                                arg.Variables.GetVariable("AbUpperThreshold", "AB", relayBlockNo).SetOfflineValue(lower + 0.8 * range);
                                arg.Variables.GetVariable("AbLowerThreshold", "AB", relayBlockNo).SetOfflineValue(lower + 0.2 * range);
                                break;
                            }
                        case 129:
                        case 131:
                            {
                                // Applications 129 and 131 put the upper threshold at the sum of
                                // both maxima and the lower one at 0; with maxima 6 and 4 that
                                // gives 10 and 0.
                                arg.Variables.GetVariable("AbUnitSel", "AB", relayBlockNo).SetOfflineValue(arg.Variables.GetVariable("FbScalingUnitSel", "FB",  3).ValueInt);
                                range = arg.Variables.GetVariable("FbScalingMax", "FB", 1).ValueDbl + arg.Variables.GetVariable("FbScalingMax", "FB", 2).ValueDbl;
                                arg.Variables.GetVariable("AbUpperThreshold", "AB", relayBlockNo).SetOfflineValue(range);
                                arg.Variables.GetVariable("AbLowerThreshold", "AB", relayBlockNo).SetOfflineValue(0d);
                                break;
                            }
                        case 132:
                            {
                                arg.Variables.GetVariable("AbUnitSel", "AB", relayBlockNo).SetOfflineValue(arg.Variables.GetVariable("FbScalingUnitSel", "FB",  3).ValueInt);
                                // Application 132 uses the mean of both maxima as the upper
                                // threshold, 5 for 6 and 4, with the lower threshold at 0.
                                range = (arg.Variables.GetVariable("FbScalingMax", "FB", 1).ValueDbl + arg.Variables.GetVariable("FbScalingMax", "FB", 2).ValueDbl) / 2;
                                arg.Variables.GetVariable("AbUpperThreshold", "AB", relayBlockNo).SetOfflineValue(range);
                                arg.Variables.GetVariable("AbLowerThreshold", "AB", relayBlockNo).SetOfflineValue(0d);
                                break;
                            }
                        case 128:
                            {
                                arg.Variables.GetVariable("AbUnitSel", "AB", relayBlockNo).SetOfflineValue(arg.Variables.GetVariable("FbScalingUnitSel", "FB",  3).ValueInt);
                                // Application 128 works from loop 3's own scaling: the upper
                                // threshold is 0.8 times the maximum and the lower one is the
                                // minimum plus 0.2 times the maximum. With min 2 and max 10 that
                                // gives 8 and 4.
                                lower = arg.Variables.GetVariable("FbScalingMin", "FB", 3).ValueDbl;
                                range = arg.Variables.GetVariable("FbScalingMax", "FB", 3).ValueDbl;
                                arg.Variables.GetVariable("AbUpperThreshold", "AB", relayBlockNo).SetOfflineValue(0.8 * range);
                                arg.Variables.GetVariable("AbLowerThreshold", "AB", relayBlockNo).SetOfflineValue(lower + 0.2 * range);
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Belegt die Geräte-Trend Einstellungen vor und stellt die Options-Buttons des Trendmodus.
        /// </summary>
        [DtmFunction("Default-Belegung der Geräte-Trend Einstellungen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public void PrePageDeviceTrendSourceType(DtmMethodArgument arg)
        {
            //Für DevTrend nach Quellsignal filtern
            int sourceBlockNo = 0;

            //Erster Msg nach ScalingQuelle
            int blockNo = arg.BlockNo;
            // The trend source is the measurement loop numbered one above the trend block if that
            // loop is active. Otherwise the first active loop from 1 to MaxMstCount is used, and
            // with no active loop the source stays 0. Each candidate is checked through a new
            // argument carrying that loop number and the original parameter list.
            DtmMethodArgument sourceMsgArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, (blockNo + 1), arg.ParameterList);
            if (IsMstActive(sourceMsgArg))
            {
                sourceBlockNo = (arg.BlockNo + 1);
            }
            else
            {
                //über alle Msg
                for (int msgNr = 1; msgNr <= arg.Variables.GetVariable("MaxMstCount").ValueInt; msgNr++)
                {
                    sourceMsgArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, (msgNr), arg.ParameterList);
                    if (IsMstActive(sourceMsgArg))
                    {
                        sourceBlockNo = msgNr;
                        break;
                    }
                }
            }

            // A trend block whose TrendActive is 0 gets a full default set, including the chosen
            // source block. An already active block keeps all thirteen values and only has their
            // status changed, so the computed source is not applied to it.
            if (arg.Variables.GetVariable("TrendActive", "TB", blockNo).ValueInt == 0)
            {
                arg.Variables.GetVariable("TrendActive", "TB", blockNo).SetOfflineValue(1);
                arg.Variables.GetVariable("TrendSourceBlock", "TB", blockNo).SetOfflineValue(sourceBlockNo);
                arg.Variables.GetVariable("TrendValueSel", "TB", blockNo).SetOfflineValue(1);
                arg.Variables.GetVariable("TrendModeSel", "TB", blockNo).SetOfflineValue(0);
                // The defaults are activation 1, value selection 1, mode 0, sample rate 60,
                // trigger difference 1, and 0 for every start and stop setting.
                arg.Variables.GetVariable("TrendSamplerateSel", "TB", blockNo).SetOfflineValue(60);
                arg.Variables.GetVariable("TrendTriggerDifference", "TB", blockNo).SetOfflineValue(1);
                arg.Variables.GetVariable("TrendStartConditionSel", "TB", blockNo).SetOfflineValue(0);
                arg.Variables.GetVariable("TrendStartConditionThreshold", "TB", blockNo).SetOfflineValue(0);
                arg.Variables.GetVariable("TrendStartConditionEnabled", "TB", blockNo).SetOfflineValue(0);
                arg.Variables.GetVariable("TrendStopConditionSel", "TB", blockNo).SetOfflineValue(0);
                arg.Variables.GetVariable("TrendStopConditionThreshold", "TB", blockNo).SetOfflineValue(0);
                arg.Variables.GetVariable("TrendStopConditionEnabled", "TB", blockNo).SetOfflineValue(0);
                arg.Variables.GetVariable("TrendStopIfFull", "TB", blockNo).SetOfflineValue(0);
            }
            else
            {
                // Each of the same thirteen trend variables is marked invalidModified without its
                // value being touched.
                arg.Variables.GetVariable("TrendActive", "TB", blockNo).Status =
                    InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.Variables.GetVariable("TrendSourceBlock", "TB", blockNo).Status =
                    InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.Variables.GetVariable("TrendValueSel", "TB", blockNo).Status =
                    InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.Variables.GetVariable("TrendModeSel", "TB", blockNo).Status =
                    InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.Variables.GetVariable("TrendSamplerateSel", "TB", blockNo).Status =
                    InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.Variables.GetVariable("TrendTriggerDifference", "TB", blockNo).Status =
                    InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.Variables.GetVariable("TrendStartConditionSel", "TB", blockNo).Status =
                    InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.Variables.GetVariable("TrendStartConditionThreshold", "TB", blockNo).Status =
                    InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.Variables.GetVariable("TrendStartConditionEnabled", "TB", blockNo).Status =
                    InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.Variables.GetVariable("TrendStopConditionSel", "TB", blockNo).Status =
                    InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.Variables.GetVariable("TrendStopConditionThreshold", "TB", blockNo).Status =
                    InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.Variables.GetVariable("TrendStopConditionEnabled", "TB", blockNo).Status =
                    InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.Variables.GetVariable("TrendStopIfFull", "TB", blockNo).Status =
                    InstanceVariables.InstanceDataStatusTypes.invalidModified;
            }
            // Trendmode Optionsbuttons stellen
            switch (arg.Variables.GetVariable("TrendModeSel","TB",blockNo).ValueInt)
            {
                // The two option flags follow TrendModeSel: mode 0 sets only the sample-rate flag,
                // 1 only the difference flag, 2 both, and any other value falls back to the mode 0
                // setting.
                case 0:
                    {
                        arg.Variables.GetVariable("DeviceTrendAssist_Samplerate").ValueInt = 1;
                        arg.Variables.GetVariable("DeviceTrendAssist_Difference").ValueInt = 0;
                        break;
                    }
                case 1:
                    {
                        arg.Variables.GetVariable("DeviceTrendAssist_Samplerate").ValueInt = 0;
                        arg.Variables.GetVariable("DeviceTrendAssist_Difference").ValueInt = 1;
                        break;
                    }
                case 2:
                    {
                        arg.Variables.GetVariable("DeviceTrendAssist_Samplerate").ValueInt = 1;
                        arg.Variables.GetVariable("DeviceTrendAssist_Difference").ValueInt = 1;
                        
                        break;
                    }
                default:
                    {
                        arg.Variables.GetVariable("DeviceTrendAssist_Samplerate").ValueInt = 1;
                        arg.Variables.GetVariable("DeviceTrendAssist_Difference").ValueInt = 0;
                        break;
                    }
            }
        }
        #endregion

        #region Parametername für GlobalChangeCounter

        /// <summary>
        /// Parameternamen für den Geraetezaehler.
        /// </summary>
        /// <returns>Geraetezaehler Parameter</returns>
        [DtmFunction("Parametername für GlobalChangeCounter")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string GetParNameGlobalChangeCounter()
        {
            // The name is a constant, so every call returns the same string and reads no state.
            return "ParameterModificationInfo_GlobalChangeCounter";
        }
        #endregion
    }
}
#endregion
