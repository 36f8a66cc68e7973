namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
	public partial class P3PulsFlexFunctions : P3Functions { 
		#region ValidationCheck für Pulsmessumformer und Flexmessumformer
		[DtmFunction("Überprüfung auf Grenzwerte für Min.- Abgleich")]
		[UsedVariables("Interface_AdjustmentData_MaxPhysicalValue,Interface_AdjustmentData_MinPhysicalValue")]
		[UsedFunctions("IsFlex,ValidationCheckAdjustMinRange")]
		public bool ValidationCheckAdjustMinRangeInterface(DtmMethodArgument arg) {
			//Adaptation of ValidationCheckAdjustMinRange to InterfaceMenu variables
			if(P3Functions.IsFlex(arg.Context.DeviceTypeId))
				return(ValidationCheckAdjustMinRange(arg, "Interface_AdjustmentData_MaxPhysicalValue", "Interface_AdjustmentData_MinPhysicalValue"));
            else
                return(true);
                
		}

		[DtmFunction("Überprüfung auf Grenzwerte für Min.- Abgleich")]
		[UsedVariables("ApprovalWhg,SubDeviceType,DeviceUnit")]
		[UsedFunctions("RangeChecker.CheckRanges")]
		private bool ValidationCheckAdjustMinRange(DtmMethodArgument arg, string varName_AdjustMaxPhysical, string varName_AdjustMinPhysical) {
			double value1, value2;
			UnitList unitList; 
			
			value1 = arg.Variables.GetVariable(varName_AdjustMaxPhysical).ValueDbl;
			value2 = 0;
			unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
			bool valid = true;
			
			try {
				value2 = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
			}catch {
				valid = false;
			}
			
			// The equality test runs even when CheckRanges has just failed, so a value equal to
			// the stored max always gets message 3608 rather than the range message, and its
			// status is left unchanged.
			if (valid) {
				RangeChecker rc = new RangeChecker(arg.Context,arg.Dictionary,arg.Variables,arg.ParameterList);			
				valid = rc.CheckRanges(arg.ParameterList.Items.GetItemByName(varName_AdjustMinPhysical), value2.ToString());
                // The second check (min==max) will only be done, if the values are valid
                if (value2 == value1) {
                    arg.OutParameter = arg.Dictionary.Text("3608");
                    return(false);
                }
			}
            
            //Folgende Prüfung wird nur ausgelöst, wenn WHG-Freigabe gesetzt ist, d.h. nach Softwunit-Freigabe im Kalibrold.


            if (valid) {
                // The WHG ordering rule is applied only when ApprovalWhg is exactly 1 and the
                // earlier checks passed. It reads the sub-device from the SubDeviceType variable,
                // not from the context's DeviceTypeId.
                if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1) {
                    ZalvarenSubDeviceId sd = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
                    switch (sd.MeasType) {
                        case ZalvarenSubDeviceId.MeasuringTypes.puls: {   //bei WHG im Kalibold ist der Wertebereich bei den Werten einzusschränken
                                // For puls the min adjustment, a distance in device units, must be
                                // strictly greater than the max adjustment. With max 1.5 and min
                                // 1.5 or 1.2 the value is rejected with message 2046.
                                if (value1 >= value2) {
                                    arg.OutParameter = arg.Dictionary.Text("2046");
                                    return(false);
                                }
                                break;
                            }
                        // Flex and barDif fall through with no extra rule, so only the range check
                        // above decides. Any other measuring type is likewise left alone.
                        case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        case ZalvarenSubDeviceId.MeasuringTypes.barDif: {   //der Wertebereich für Abgleich bei WHG ist nicht einzuschränken, aber
                                break;                             //trotzdem noch die eigentliche Typenkode-Prüfung auslösen
                            }
                    }
                }
            }

			//Überprüfung des Einzelparameters      
			if (valid) {
				//Wenn eine Änderung von Parametern erfolgt, ist der Parameter "modifiziert" zu kennzeichnen,
				//damit diese bei "Laden" & "Speichern" canonische Daten berücksichtigt werden.
				arg.Variables.GetVariable(varName_AdjustMinPhysical).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
				return(true);
			}else {
				//Wenn eine Prüfung nicht ok ist, dann wird der Parameter zum "Fehlermachen" gekennzeichnet.
				arg.Variables.GetVariable(varName_AdjustMinPhysical).Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
				// The error range comes from the sub-device of the context's DeviceTypeId. For a
				// measuring type outside the three cases, min and max stay 0 and the message reads
				// "0...0".
				ZalvarenSubDeviceId sd = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
				ZalvarenSubDeviceId.MeasuringTypes mt= sd.MeasType;
				double min=0, max=0;
				switch (mt) {
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif: {
                            Parameter p = arg.ParameterList.Items.GetItemByName(varName_AdjustMinPhysical);
                            // The defaults 0.0 and 100.0 are used only if the parameter gives no
                            // RangeMin or RangeMax. The limits are stored in metres.
                            min = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
                            max = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "100.0"));
                            break;
                         }
					
				}
                // DeviceUnit holds a table index, not a HART code, so it is mapped through the
                // unit list before conversion.
                int unit_ = unitList.GetHartUnit(arg.Variables.GetVariable("DeviceUnit").ValueInt);	//Einheit: z.B: m,cm,mm
                //von m auf irgendwas umrechnen!!WICHTIG
                min = UnitConversionTable.ConvertUnit(min, 45, unit_, null);
                max = UnitConversionTable.ConvertUnit(max, 45, unit_, null);
                
				// Limits are shown with at most three decimals, for example 0.5...35.
				arg.OutParameter = arg.Dictionary.Text("user_sId_31", string.Format("{0:0.###}",min)+"..."+string.Format("{0:0.###}",max));
				return(false);
			}
		}

        [DtmFunction("Überprüfung auf Grenzwerte für Min.- Abgleich Prozent (nur wichtig für WHG")]
        [UsedVariables("AdjustMaxPercent,AdjustMinPercent,Level_AdjustmentData_MaxPercentValue,Level_AdjustmentData_MinPercentValue,ApprovalWhg")]
        [UsedFunctions("IsPuls,IsFlex")]
        public bool ValidationCheckAdjustMinPercent(DtmMethodArgument arg) {
            if(P3Functions.IsPuls(arg.Context.DeviceTypeId)) //App.Note35x,39x classic,19x remote,XLevel_IndustrialLevel,Puls-App/AMS
                return(ValidationCheckAdjustMinPercent(arg,"AdjustMaxPercent","AdjustMinPercent"));
            else if(P3Functions.IsFlex(arg.Context.DeviceTypeId))
                return(ValidationCheckAdjustMinPercent(arg,"Level_AdjustmentData_MaxPercentValue","Level_AdjustmentData_MinPercentValue"));
            else
                return(true);
                
        }
        

        [DtmFunction("Überprüfung auf Grenzwerte für Min.- Abgleich Prozent (nur wichtig für WHG")]
        [UsedVariables("Interface_AdjustmentData_MaxPercentValue,Interface_AdjustmentData_MinPercentValue")]
        [UsedFunctions("IsFlex,ValidationCheckAdjustMinPercent")]
        public bool ValidationCheckAdjustMinPercentInterface(DtmMethodArgument arg) {
            //Adaptation for variable names in IntefaceMenu, still valid for Flex devices
            if(P3Functions.IsFlex(arg.Context.DeviceTypeId))
                return(ValidationCheckAdjustMinPercent(arg,"Interface_AdjustmentData_MaxPercentValue","Interface_AdjustmentData_MinPercentValue"));
            else
                return(true);
                
        }
                       
        
        [DtmFunction("Überprüfung auf Grenzwerte für Min.- Abgleich Prozent (nur wichtig für WHG")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("RangeChecker.CheckRanges")]
        private bool ValidationCheckAdjustMinPercent(DtmMethodArgument arg, string varName_AdjustMaxPercent, string varName_AdjustMinPercent) {
	        double value1, value2;

	        value1 = arg.Variables.GetVariable(varName_AdjustMaxPercent).ValueDbl;
	        value2 = 0;
	        bool valid = true;
	        
	        try {
		        value2 = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
	        }catch {
		        valid = false;
	        }
	        
	        if (valid) {
		        RangeChecker rc = new RangeChecker(arg.Context,arg.Dictionary,arg.Variables,arg.ParameterList);			
		        valid = rc.CheckRanges(arg.ParameterList.Items.GetItemByName(varName_AdjustMinPercent), value2.ToString());
		        if (value2 == value1) {
			        arg.OutParameter = arg.Dictionary.Text("3608");
			        return(false);
		        }
	        }
	        
	        if (valid) {
		        if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1) {
			        ZalvarenSubDeviceId sd = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
			        switch (sd.MeasType) {
                        case ZalvarenSubDeviceId.MeasuringTypes.flex: {   //der Wertebereich für Abgleich bei WHG ist bei Flex nicht einzuschränken, aber
						        break;                             //trotzdem noch die eigentliche Typenkode-Prüfung auslösen
					        }
				        case ZalvarenSubDeviceId.MeasuringTypes.puls: {   //bei WHG im Kalibold ist der Wertebereich bei den Werten einzusschränken
						        // For puls the ordering is the reverse of the physical check: min
						        // percent must be strictly below max percent. With max 100, a min
						        // of 100 or 105 fails with 2046.
						        if (value2 >= value1) {
							        arg.OutParameter = arg.Dictionary.Text("2046");
							        return(false);
						        }
						        break;
					        }
			        }
		        }
	        }
	        
	        
	        if (valid) {
		        //Wenn eine Änderung von Parametern erfolgt, ist der Parameter "modifiziert" zu kennzeichnen,
		        //damit diese bei "Laden" & "Speichern" canonische Daten berücksichtigt werden.
		        arg.Variables.GetVariable(varName_AdjustMinPercent).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
		        return(true);
	        }else {
		        //Wenn eine Prüfung nicht ok ist, dann wird der Parameter zum "Fehlermachen" gekennzeichnet.
		        arg.Variables.GetVariable(varName_AdjustMinPercent).Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
		        // The percent range is shown as stored, because percent needs no unit conversion.
		        Parameter p = arg.ParameterList.Items.GetItemByName(varName_AdjustMinPercent);
		        double min, max;
		        min = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "-10.0"));
		        max = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "110.0"));
		        arg.OutParameter = arg.Dictionary.Text("user_sId_31", string.Format("{0:0.###}",min)+"..."+string.Format("{0:0.###}",max));
		        return(false);
	        }
        }

        [DtmFunction("Überprüfung auf Grenzwerte für Max.- Abgleich Prozent")]
        [UsedVariables("AdjustMinPercent,AdjustMaxPercent,Level_AdjustmentData_MaxPercentValue,Level_AdjustmentData_MinPercentValue,ApprovalWhg")]
        [UsedFunctions("IsPuls,IsFlex")]
        public bool ValidationCheckAdjustMaxPercent(DtmMethodArgument arg) {
            if(P3Functions.IsPuls(arg.Context.DeviceTypeId)) //App.Note35x,39x classic,19x remote,XLevel_IndustrialLevel,Puls-App/AMS
                return(ValidationCheckAdjustMaxPercent(arg,"AdjustMaxPercent","AdjustMinPercent"));
            else if(P3Functions.IsFlex(arg.Context.DeviceTypeId))
                return(ValidationCheckAdjustMaxPercent(arg,"Level_AdjustmentData_MaxPercentValue","Level_AdjustmentData_MinPercentValue"));
            else
                return(true);
                
        }

        [DtmFunction("Überprüfung auf Grenzwerte für Max.- Abgleich Prozent")]
        [UsedVariables("Interface_AdjustmentData_MaxPercentValue,Interface_AdjustmentData_MinPercentValue")]
        [UsedFunctions("IsFlex,ValidationCheckAdjustMaxPercent")]
        public bool ValidationCheckAdjustMaxPercentInterface(DtmMethodArgument arg) {
            //Adaptation for variable names in IntefaceMenu, still valid for Flex devices
            if(P3Functions.IsFlex(arg.Context.DeviceTypeId))
                return(ValidationCheckAdjustMaxPercent(arg,"Interface_AdjustmentData_MaxPercentValue","Interface_AdjustmentData_MinPercentValue"));
            else
                return(true);
                
        }
        

        [DtmFunction("Überprüfung auf Grenzwerte für Max.- Abgleich Prozent")]
        [UsedVariables("ApprovalWhg")]
        [UsedFunctions("RangeChecker.CheckRanges")]
        private bool ValidationCheckAdjustMaxPercent(DtmMethodArgument arg, string varName_AdjustMaxPercent, string varName_AdjustMinPercent) {
	        double value1, value2;

	        value1 = arg.Variables.GetVariable(varName_AdjustMinPercent).ValueDbl;
	        value2 = 0;
	        bool valid = true;

	        try {
		        value2 = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
	        }catch {
		        valid = false;
	        }
	        
	        if (valid) {
		        RangeChecker rc = new RangeChecker(arg.Context,arg.Dictionary,arg.Variables,arg.ParameterList);			
		        valid = rc.CheckRanges(arg.ParameterList.Items.GetItemByName(varName_AdjustMaxPercent), value2.ToString());
		        // Equal min and max percent is rejected whether or not WHG approval is set.
		        if (value1 == value2) {
			        arg.OutParameter = arg.Dictionary.Text("3608");
			        return(false);
		        }
	        }
	        
	        if (valid) {
		        if (arg.Variables.GetVariable("ApprovalWhg").ValueInt == 1) {
			        ZalvarenSubDeviceId sd = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
			        switch (sd.MeasType) {
                        case ZalvarenSubDeviceId.MeasuringTypes.flex: {   //der Wertebereich für Abgleich bei WHG ist nicht einzuschränken, aber
						        break;                             //trotzdem noch die eigentliche Typenkode-Prüfung auslösen
					        }
				        case ZalvarenSubDeviceId.MeasuringTypes.puls: {   //bei WHG im Kalibold ist der Wertebereich bei den Werten einzusschränken
						        // For puls, max percent must be strictly above min percent. With
						        // min 0, a max of 0 or -5 fails.
						        if (value1 >= value2) {
							        arg.OutParameter = arg.Dictionary.Text("2046");
							        return(false);
						        }
						        break;
					        }
			        }		
		        }
	        }
	        
	        
	        
	        //Überprüfung des Einzelparameters      
	        if (valid) {
		        //Wenn eine Änderung von Parametern erfolgt, ist der Parameter "modifiziert" zu kennzeichnen,
		        //damit diese bei "Laden" & "Speichern" canonische Daten berücksichtigt werden.
		        arg.Variables.GetVariable(varName_AdjustMaxPercent).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
		        return(true);
	        }else {
		        //Wenn eine Prüfung nicht ok ist, dann wird der Parameter zum "Fehlermachen" gekennzeichnet.
		        arg.Variables.GetVariable(varName_AdjustMaxPercent).Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
		        Parameter p = arg.ParameterList.Items.GetItemByName(varName_AdjustMaxPercent);
		        double min, max;
		        min = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "-10.0"));
		        max = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "110.0"));
		        arg.OutParameter = arg.Dictionary.Text("user_sId_31", string.Format("{0:0.###}",min)+"..."+string.Format("{0:0.###}",max));
		        return(false);
	        }
        }

		[DtmFunction("Überprüfung auf Grenzwerte für Rohrdurchmesser")]
		[UsedVariables("PipeDiameter,DeviceUnit")]
		[UsedFunctions("")]
		public  bool ValidationCheckPipeDiameter(DtmMethodArgument arg) {
			Parameter p = arg.ParameterList.Items.GetItemByName("PipeDiameter");
			double min,max;
			min = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
			max = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "1.0"));
			
			UnitList unitList = new UnitList (arg.Context.TypeData.UnitTableSelection); //Einheit m,cm,mm,
			int unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
			// Skipping the conversion for metres avoids a needless round trip. Every other unit
			// must be converted before the comparison, or a value in mm would be tested against
			// metre limits.
			if(unitList.GetHartUnit(unit) != 45) {
				//von m auf irgendwas umrechnen!!WICHTIG
				min = unitList.ConvertUnit(min,UnitList.GetUnitCodeFromHart(45/*Unit.Meter*/,arg.Context),unit);
				max = unitList.ConvertUnit(max,UnitList.GetUnitCodeFromHart(45/*Unit.Meter*/,arg.Context),unit);
				
			}

			// This stored value is overwritten by the parse below. If parsing fails, only the
			// valid flag matters.
			double val = arg.Variables.GetVariable("PipeDiameter").ValueDbl;
			
			bool valid = true;
			try {
				val = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
			}catch {
				valid = false;
			}
			if (valid) {
				// Both bounds are inclusive: with a range of 0...1 m, entering exactly 1 passes.
				if (val < min || val > max) {
					valid = false;
				}
			}
			if (valid) {
				//Wenn eine Änderung von Parametern erfolgt, ist der Parameter "modifiziert" zu kennzeichnen,
				//damit diese bei "Laden" & "Speichern" canonische Daten berücksichtigt werden.
				arg.Variables.GetVariable("PipeDiameter").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
			}else {
				//Wenn eine Prüfung nicht ok ist, dann wird der Parameter zum "Fehlermachen" gekennzeichnet.
				arg.Variables.GetVariable("PipeDiameter").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
				arg.OutParameter = arg.Dictionary.Text("user_sId_31", string.Format("{0:0.###}",min)+"..."+string.Format("{0:0.###}",max));
			}
			return(valid);
        }

        [DtmFunction("Überprüfung auf Grenzwerte für Sondenlaenge")]
        [UsedVariables("ProbeFlex_Length,DeviceUnit")]
        [UsedFunctions("")]
        public bool ValidationCheckProbeFlex_Length(DtmMethodArgument arg) {
            Parameter p = arg.ParameterList.Items.GetItemByName("ProbeFlex_Length");
            double min, max;
            min = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
            max = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "1.0"));

            UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection); //Einheit m,cm,mm,
            int unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
            if (unitList.GetHartUnit(unit) != 45) {
                //von m auf irgendwas umrechnen!!WICHTIG
                min = unitList.ConvertUnit(min, UnitList.GetUnitCodeFromHart(45/*Unit.Meter*/, arg.Context), unit);
                max = unitList.ConvertUnit(max, UnitList.GetUnitCodeFromHart(45/*Unit.Meter*/, arg.Context), unit);

            }

            double val = arg.Variables.GetVariable("ProbeFlex_Length").ValueDbl;

            bool valid = true;
            try {
                val = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            } catch {
                valid = false;
            }
            if (valid) {
                if (val < min || val > max) {
                    valid = false;
                }
            }
            if (valid) {
                //Wenn eine Änderung von Parametern erfolgt, ist der Parameter "modifiziert" zu kennzeichnen,
                //damit diese bei "Laden" & "Speichern" canonische Daten berücksichtigt werden.
                arg.Variables.GetVariable("ProbeFlex_Length").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
            } else {
                //Wenn eine Prüfung nicht ok ist, dann wird der Parameter zum "Fehlermachen" gekennzeichnet.
                arg.Variables.GetVariable("ProbeFlex_Length").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
                arg.OutParameter = arg.Dictionary.Text("user_sId_31", string.Format("{0:0.###}", min) + "..." + string.Format("{0:0.###}", max));
            }
            return (valid);
        }
		
		[DtmFunction("Überprüfung auf Grenzwerte für Behälterhöhe D")]
		[UsedVariables("LinarizationCurve_VesselHeight,DeviceUnit")]
		[UsedFunctions("")]
		public  bool ValidationCheckLinarizationCurve_VesselHeight(DtmMethodArgument arg) {
			Parameter p = arg.ParameterList.Items.GetItemByName("LinarizationCurve_VesselHeight");
			double min,max;
			min = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
			max = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "1.0"));
			UnitList unitList = new UnitList (arg.Context.TypeData.UnitTableSelection); //Einheit m,cm,mm,
			int unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
			if(unitList.GetHartUnit(unit) != 45) {
				//von m auf irgendwas umrechnen!!WICHTIG
				min = unitList.ConvertUnit(min,UnitList.GetUnitCodeFromHart(45/*Unit.Meter*/,arg.Context),unit);
				max = unitList.ConvertUnit(max,UnitList.GetUnitCodeFromHart(45/*Unit.Meter*/,arg.Context),unit);
				
			}

			double val = arg.Variables.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
			
			bool valid = true;
			try {
				val = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
			}catch {
				valid = false;
			}
			if (valid) {
				if (val < min || val > max) {
					valid = false;
				}
			}
			if (valid) {
				//Wenn eine Änderung von Parametern erfolgt, ist der Parameter "modifiziert" zu kennzeichnen,
				//damit diese bei "Laden" & "Speichern" canonische Daten berücksichtigt werden.
				arg.Variables.GetVariable("LinarizationCurve_VesselHeight").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
			}else {
				//Wenn eine Prüfung nicht ok ist, dann wird der Parameter zum "Fehlermachen" gekennzeichnet.
				arg.Variables.GetVariable("LinarizationCurve_VesselHeight").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
				arg.OutParameter = arg.Dictionary.Text("user_sId_31", string.Format("{0:0.###}",min)+"..."+string.Format("{0:0.###}",max));
			}
			return(valid);
        }
		
		[DtmFunction("Überprüfung auf Grenzwerte für Stutzenkorrektur h")]
		[UsedVariables("LinarizationCurve_SensorZeroToVesselTopDistance,DeviceUnit")]
		[UsedFunctions("")]
		public bool ValidationCheckLinarizationCurve_SensorZeroToVesselTopDistance(DtmMethodArgument arg) {
			Parameter p = arg.ParameterList.Items.GetItemByName("LinarizationCurve_SensorZeroToVesselTopDistance");
			double min,max;
			min = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
			max = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "1.0"));
			UnitList unitList = new UnitList (arg.Context.TypeData.UnitTableSelection); //Einheit m,cm,mm,
			int unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
			if(unitList.GetHartUnit(unit) != 45) {
				//von m auf irgendwas umrechnen!!WICHTIG
				min = unitList.ConvertUnit(min,UnitList.GetUnitCodeFromHart(45/*Unit.Meter*/,arg.Context),unit);
				max = unitList.ConvertUnit(max,UnitList.GetUnitCodeFromHart(45/*Unit.Meter*/,arg.Context),unit);
				
			}

			double val = arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
			
			bool valid = true;
			try {
				val = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
			}catch {
				valid = false;
			}
			if (valid) {
				if (val < min || val > max) {
					valid = false;
				}
			}
			if (valid) {
				//Wenn eine Änderung von Parametern erfolgt, ist der Parameter "modifiziert" zu kennzeichnen,
				//damit diese bei "Laden" & "Speichern" canonische Daten berücksichtigt werden.
				arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
			}else {
				//Wenn eine Prüfung nicht ok ist, dann wird der Parameter zum "Fehlermachen" gekennzeichnet.
				arg.Variables.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
				arg.OutParameter = arg.Dictionary.Text("user_sId_31", string.Format("{0:0.###}",min)+"..."+string.Format("{0:0.###}",max));
				
			}
			return(valid);
        }

		[DtmFunction("Überprüfung auf Grenzwerte für Störsignalausblendung Distanz")]
		[UsedVariables("DeviceUnit")]
		[UsedFunctions("")]
		public bool ValidationCheckFalseSignal(DtmMethodArgument arg, string varname_distance) {
			Parameter p = arg.ParameterList.Items.GetItemByName(varname_distance);
			double min,max;
			min = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0.0"));
			max = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "100.0"));
			UnitList unitList = new UnitList (arg.Context.TypeData.UnitTableSelection); //Einheit m,cm,mm,
			int unit = arg.Variables.GetVariable("DeviceUnit").ValueInt;
			if(unitList.GetHartUnit(unit) != 45) {
				//von m auf irgendwas umrechnen!!WICHTIG
				min = unitList.ConvertUnit(min,UnitList.GetUnitCodeFromHart(45/*Unit.Meter*/,arg.Context),unit);
				max = unitList.ConvertUnit(max,UnitList.GetUnitCodeFromHart(45/*Unit.Meter*/,arg.Context),unit);
				
			}

			double val = arg.Variables.GetVariable(varname_distance).ValueDbl;
			
			bool valid = true;
			try {
				val = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
			}catch {
				valid = false;
			}
			if (valid) {
				if (val < min || val > max) {
					valid = false;
				}
			}
			if (valid) {
				//Wenn eine Änderung von Parametern erfolgt, ist der Parameter "modifiziert" zu kennzeichnen,
				//damit diese bei "Laden" & "Speichern" canonische Daten berücksichtigt werden.
				arg.Variables.GetVariable(varname_distance).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
			}else {
				//Wenn eine Prüfung nicht ok ist, dann wird der Parameter zum "Fehlermachen" gekennzeichnet.
				arg.Variables.GetVariable(varname_distance).Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
				arg.OutParameter = arg.Dictionary.Text("user_sId_31", string.Format("{0:0.###}",min)+"..."+string.Format("{0:0.###}",max));
			}
			return(valid);
		}
		
		[DtmFunction("Überprüfung auf Grenzwerte für Störsignalausblendung Distanz")]
		[UsedVariables("FalseSignalFunctionDistance")]
		[UsedFunctions("ValidationCheckFalseSignal")]
		public bool ValidationCheckFalseSignalDistance(DtmMethodArgument arg) {
			// Checks the single false-signal distance.
			return(ValidationCheckFalseSignal(arg,"FalseSignalFunctionDistance"));
		}
		
		[DtmFunction("Überprüfung auf Grenzwerte für Störsignalausblendung Bereich löschen min-Wert")]
		[UsedVariables("FalseSignalFunctionRangeFrom")]
		[UsedFunctions("ValidationCheckFalseSignal")]
		public bool ValidationCheckFalseSignalRangeFrom(DtmMethodArgument arg) {
			// Checks the lower bound of a false-signal range to delete. It is not compared with
			// the upper bound here.
			return(ValidationCheckFalseSignal(arg,"FalseSignalFunctionRangeFrom"));
		}
		
		[DtmFunction("Überprüfung auf Grenzwerte für Störsignalausblendung Bereich löschen max-Wert")]
		[UsedVariables("FalseSignalFunctionRangeTo")]
		[UsedFunctions("ValidationCheckFalseSignal")]
		public bool ValidationCheckFalseSignalRangeTo(DtmMethodArgument arg) {
			// Checks the upper bound of a false-signal range to delete. It is not compared with
			// the lower bound here.
			return(ValidationCheckFalseSignal(arg,"FalseSignalFunctionRangeTo"));
		}
		
		
		[DtmFunction("Überprüfung auf Grenzwerte für Temperaturoffset Dampfkompensation")]
		[UsedVariables("CompensationEchoDetection_TemperatureDifference,TemperatureUnit")]
		[UsedFunctions("")]
		public bool ValidationCheckCompensationEchoDetection(DtmMethodArgument arg) {
			UnitList unitList = new UnitList (arg.Context.TypeData.UnitTableSelection); //Einheit m,cm,mm,Celsius, Fahrenheit etc.
			string varname = "CompensationEchoDetection_TemperatureDifference";
			Parameter p = arg.ParameterList.Items.GetItemByName(varname);
			double min,max;
			min = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "-500.0"));
			max = DtmMethodsBase.DoubleParse((string)p.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "500.0"));
			int unit = arg.Variables.GetVariable("TemperatureUnit").ValueInt;
			// Only a scale factor is applied, with no offset, because this is a temperature
			// difference. With a range of -500...500, the limits become -900...900.
			if(unitList.GetHartUnit(unit) == 33) {
				//--> Temperaturdifferenz: so umrechnen reicht, der einzige Parameter der linear ist!!
				min *= 1.8d;
				max *= 1.8d;
			}

			double val = arg.Variables.GetVariable(varname).ValueDbl;
			
			bool valid = true;
			try {
				val = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
			}catch {
				valid = false;
			}
			if (valid) {
				if (val < min || val > max) {
					valid = false;
				}
			}
			if (valid) {
				//Wenn eine Änderung von Parametern erfolgt, ist der Parameter "modifiziert" zu kennzeichnen,
				//damit diese bei "Laden" & "Speichern" canonische Daten berücksichtigt werden.
				arg.Variables.GetVariable(varname).Status = InstanceVariables.InstanceDataStatusTypes.validModified;
			}else {
				//Wenn eine Prüfung nicht ok ist, dann wird der Parameter zum "Fehlermachen" gekennzeichnet.
				arg.Variables.GetVariable(varname).Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
				arg.OutParameter = arg.Dictionary.Text("user_sId_31", string.Format("{0:0.###}",min)+"..."+string.Format("{0:0.###}",max));
			}
			return(valid);
		}

		

		[DtmFunction("Überprüfung auf Grenzwerte für die PIN")]
		[UsedVariables("Pin")]
		[UsedFunctions("")]
		public bool ValidationCheckPin(DtmMethodArgument arg) {
			Parameter p = arg.ParameterList.Items.GetItemByName("Pin");
			int min,max;
			min = DtmMethodsBase.IntParse((string)p.GetPropertyValue("RangeMin", arg.Context, arg.Variables, arg.Dictionary, "", 0, "0"));
			max = DtmMethodsBase.IntParse((string)p.GetPropertyValue("RangeMax", arg.Context, arg.Variables, arg.Dictionary, "", 0, "1"));

			// For WLS61 devices the lower bound is raised to 1, so a PIN of 0 is reported as
			// faulty even if the parameter range allows it.
			if (IsWLS61(arg.Context.DeviceTypeId)) {
				// The DTM must not write PIN value 0 for this device.
				min = 1;	
			}
            
			int val = arg.Variables.GetVariable("Pin").ValueInt;
			
			bool valid = true;
			// The entered text is parsed without the exception variant, so valid is never cleared
			// here. Only the range test below can reject the value.
			val = DtmMethodsBase.IntParse(arg.ValueToCheck);
			if (valid) {
				if (val < min || val > max) {
					valid = false;
				}
			}
			if (valid) {
				//Wenn eine Änderung von Parametern erfolgt, ist der Parameter "modifiziert" zu kennzeichnen,
				//damit diese bei "Laden" & "Speichern" canonische Daten berücksichtigt werden.
				arg.Variables.GetVariable("Pin").Status = InstanceVariables.InstanceDataStatusTypes.validModified;
			}else {
				//Wenn eine Prüfung nicht ok ist, dann wird der Parameter zum "Fehlermachen" gekennzeichnet.
				arg.Variables.GetVariable("Pin").Status = InstanceVariables.InstanceDataStatusTypes.invalidModified;
				// The limits are zero-padded to four digits, for example 0001...9999, to match how
				// a PIN is entered.
				arg.OutParameter = arg.Dictionary.Text("user_sId_31", string.Format("{0:0000}",min)+"..."+string.Format("{0:0000}",max));
			}
			return(valid);
		}
		
		
        #endregion
	}
}
