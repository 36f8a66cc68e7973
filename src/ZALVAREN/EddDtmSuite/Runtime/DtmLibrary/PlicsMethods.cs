/*
 * Provides device-specific rules for one family of field devices, keyed on the measuring type and
 * bus type decoded by ZalvarenSubDeviceId. Some of that decoding reads the context's DeviceTypeId,
 * and some reads the instance variable SubDeviceType. The methods answer questions such as which
 * change counters exist, whether a feature is visible or whether SIL or WHG is permitted. Some
 * methods also rewrite instance variables: the linearisation table and the SIL failure-mode and
 * lab parameters. The Is*InterfaceFlex predicates build on IsInterfaceFlex. The WHG pre-edit and
 * post-edit methods both call CheckWhgParameter, first only to check and then to apply changes.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class PlicsMethods : DtmMethodsBase
	{

		/// <summary>
		/// Returns a comma-separated list of change-counter variable names for the device's
		/// measuring type, read from the context's DeviceTypeId. Any measuring type not listed,
		/// such as proTrac, gets an empty string, so the caller receives no counters.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override string GetChangeCounterList(DtmMethodArgument arg)
		{
			ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			switch(subDevice.MeasType){
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
				case ZalvarenSubDeviceId.MeasuringTypes.son:
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
					return "ChangeCounterUserParameter,ChangeCounterLinTable,ChangeCounterFalseEchos,ChangeCounterLabParameter";
				case ZalvarenSubDeviceId.MeasuringTypes.cap:
					return "ChangeCounterUserParameter,ChangeCounterLinTable,ChangeCounterLabParameter";
				case ZalvarenSubDeviceId.MeasuringTypes.barRel:
				case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
				case ZalvarenSubDeviceId.MeasuringTypes.barDif:
					return "ChangeCounterUserParameter,ChangeCounterLinTable,ChangeCounterSensLin";
				default:
					return "";
			}
		}

		// Zusatzzeile Headerinformation bei DiffDruck
		[DtmFunction("")]
		[UsedVariables("ApplicationType")]
		[UsedFunctions("DocumentationUtil.FormattedVariableValue")]
		public override string SgHeaderTextCol2(DtmMethodArgument arg)
		{
			string tempStr="";
			ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			// The header line is only filled for differential-pressure devices; every other
			// measuring type returns the empty string. The line is dictionary text 2224, a colon,
			// and ApplicationType formatted through its parameter-list entry.
			if (subDevice.MeasType==ZalvarenSubDeviceId.MeasuringTypes.barDif){
				tempStr=arg.Dictionary.Text("2224") + ": " + DocumentationUtil.FormattedVariableValue(arg.Variables.GetVariable("ApplicationType"), arg.Context, arg.Variables, arg.ParameterList.Items.GetItemByName("ApplicationType"), arg.Dictionary, 0, "");
			}
			return(tempStr);
		}

		/// <summary>
		/// Maps the user's LinearisationTypeSel onto the LinearisationType written to the device
		/// and, for selections 5, 6 and 8, also fills LinTabX and LinTabY from a built-in point
		/// table. It always returns true.
		/// </summary>
		[DtmFunction("Setzt Tabellenwerte für Durchflusstabellen")]
		[UsedVariables("LinearisationTypeSel,LinearisationType,LinTabX,LinTabY")]
		[UsedFunctions("SpecialLinTable,IsHart,IsDifferenceMeasurement,PostEditCurrentModeSel")]		
		public bool SetLinTableValues(DtmMethodArgument arg)
		{
			int LinTabType = 0;
			LinTabType = arg.Variables.GetVariable("LinearisationTypeSel").ValueInt;
			//wenn "Durchflusstabellen" MessType = 128 und Wertzuordnung für Linearisationstabelle
			if(LinTabType==5 || LinTabType==6 || LinTabType==8){
				arg.Variables.GetVariable("LinearisationType").ValueInt=128;
				arg.Variables.GetVariable("LinearisationType").Status=InstanceVariables.InstanceDataStatusTypes.validModified;
				InstanceVariableArray tempVarArrayX=arg.Variables.GetVariable("LinTabX") as InstanceVariableArray;
				InstanceVariableArray tempVarArrayY=arg.Variables.GetVariable("LinTabY") as InstanceVariableArray;
				LtPts[] standardTabellePoints = SpecialLinTable(LinTabType);
				// Integer points are stored divided by 100. For example, x = 150 becomes 1.5.
				// Entries past the end of the standard table are zeroed, so no values are left
				// over from an earlier table. The loop bound is the length of LinTabX, and the
				// same index is used for LinTabY.
				for(int i=0; i<tempVarArrayX.Variables.Count; i++){
					if(i<standardTabellePoints.Length){
						tempVarArrayX.Variables[i].ValueDbl=(double)standardTabellePoints[i].x/100;
						tempVarArrayY.Variables[i].ValueDbl=(double)standardTabellePoints[i].y/100;
					}
					else{
						tempVarArrayX.Variables[i].ValueDbl=0;
						tempVarArrayY.Variables[i].ValueDbl=0;
					}
				}
				tempVarArrayX.Status=InstanceVariables.InstanceDataStatusTypes.validModified;
				tempVarArrayY.Status=InstanceVariables.InstanceDataStatusTypes.validModified;
			}
			else if(LinTabType==128){
				arg.Variables.GetVariable("LinearisationType").ValueInt=128;
				arg.Variables.GetVariable("LinearisationType").SetOfflineChanged();
			}
			else{
				arg.Variables.GetVariable("LinearisationType").ValueInt=LinTabType;
				arg.Variables.GetVariable("LinearisationType").SetOfflineChanged();
			}
			// For HART differential-measurement devices, changing the linearisation also requires
			// PostEditCurrentModeSel to run after the new type is set.
			if(IsHart(arg) && IsDifferenceMeasurement(arg)){
				PostEditCurrentModeSel(arg);	
			}
			return true;
		}

		// PostReadFunktion für Check der ausgelesenen Linearisierungstabelle bei Durchflusstabellen
		[DtmFunction("Setzt laoale Variable LinearisationTypeSel für Durchflusskurven")]
		[UsedVariables("LinearisationType,LinearisationTypeSel,LinTabX,LinTabY")]
		[UsedFunctions("SpecialLinTable")]
		public void PostReadLinTable(DtmMethodArgument arg)
		{
			// Reverse of SetLinTableValues: a LinearisationType other than 128 is copied straight
			// into LinearisationTypeSel. That variable's status is set to allDataLoaded and
			// Modified is set to 0, so the copy is not counted as a user edit.
			if(!(arg.Variables.GetVariable("LinearisationType").ValueInt==128)){
				arg.Variables.GetVariable("LinearisationTypeSel").ValueInt=arg.Variables.GetVariable("LinearisationType").ValueInt;
				arg.Variables.GetVariable("LinearisationTypeSel").Status=InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
				arg.Variables.GetVariable("LinearisationTypeSel").Modified=0;
			}
			else {
				arg.Variables.GetVariable("LinearisationTypeSel").ValueInt=128;
				arg.Variables.GetVariable("LinearisationTypeSel").Status=InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
				// Type 128 is ambiguous, so each standard table from 5 to 8 is compared in turn
				// with the read-back points, and the first full match sets the selection. If none
				// matches, LinearisationTypeSel stays 128.
				for(int ltb=5;ltb<=8;ltb++){
					bool equal=true;
					LtPts[] standardTable=SpecialLinTable(ltb);
					// Read values are scaled by 100 and rounded before the integer compare, so 1.5
					// becomes 150 again. A point whose variable lookup returns null is skipped and
					// does not count as a mismatch.
					for(int i=0;i<standardTable.Length;i++){
						InstanceVariable tempX=arg.Variables.GetVariable("LinTabX","",0,i);
						if(tempX!=null) {
							int xValue=(int)Math.Round(tempX.ValueDbl*100, 0);
							if(!(xValue==standardTable[i].x)){
								equal=false;
								break;
							}
						}
						InstanceVariable tempY=arg.Variables.GetVariable("LinTabY","",0,i);
						if(tempY!=null) {
							int yValue=(int)Math.Round(tempY.ValueDbl*100, 0);
							if(!(yValue==standardTable[i].y)){
								equal=false;
								break;
							}
						}
					}
					if(equal){
						arg.Variables.GetVariable("LinearisationTypeSel").ValueInt=ltb;
						arg.Variables.GetVariable("LinearisationTypeSel").Status=InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
						arg.Variables.GetVariable("LinearisationTypeSel").Modified=0;
						return;
					}
				}
			}
		}

		/// <summary>
		/// For PROFIBUS (pb) devices, the scaled values at 0 % and 100 % are extrapolated linearly
		/// from the two PV/output pairs. Every other bus reads ScalingMin, ScalingMax and
		/// ScalingUnitSel directly.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("PaFbPvScale0,PaFbPvScale100,PaFbOutScaleMin,PaFbOutScaleMax,PaFbOutScaleUnit,ScalingMin,ScalingMax,ScalingUnitSel")]
		[UsedFunctions("")]
		public override bool Scaled0And100PercentValues(DtmMethodArgument arg , ref double percent0 , ref double percent100 , ref int scalingUnit)
		{
			bool ret=true;
			ZalvarenSubDeviceId subDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.MeasuringTypes mType = subDevice.MeasType;
			try{
				switch(subDevice.BusType){
					case ZalvarenSubDeviceId.BusTypes.pb:
						double pv0=arg.Variables.GetVariable("PaFbPvScale0").ValueDbl;
						double pv100=arg.Variables.GetVariable("PaFbPvScale100").ValueDbl;
						double val0=arg.Variables.GetVariable("PaFbOutScaleMin").ValueDbl;
						double val100=arg.Variables.GetVariable("PaFbOutScaleMax").ValueDbl;
						// Slope is (val100-val0)/(pv100-pv0). Example: pv0=20, pv100=80, val0=0,
						// val100=60 gives slope 1, so percent0 = 0-1*20 = -20 and percent100 =
						// -20+100*1 = 80.
						percent0= val0-(val100-val0)/(pv100-pv0)*pv0;
						percent100= percent0+100*(val100-val0)/(pv100-pv0);
						scalingUnit=arg.Variables.GetVariable("PaFbOutScaleUnit").ValueInt;
						break;
					default:	// Plics
						percent0 = arg.Variables.GetVariable("ScalingMin").ValueDbl;
						percent100 = arg.Variables.GetVariable("ScalingMax").ValueDbl;
						scalingUnit = arg.Variables.GetVariable("ScalingUnitSel").ValueInt;
						break;
				}
			}
			catch(System.Exception e){
				// Any exception during the lookups is written to the debug output and reported as
				// false, instead of being thrown to the caller.
				System.Diagnostics.Debug.WriteLine("Scaled0And100PercentValues Error: " + e.Message, "PlicsMethods");
				ret=false;
			}
			return ret;
		}

		// Sonderbehandlungen bei Trennschichtgeräten
		[DtmFunction("Trennschichtmessung Flex 67??")]
		[UsedVariables("SubDeviceType,DeviceType")]
		[UsedFunctions("")]
		public bool IsInterfaceFlex(DtmMethodArgument arg)
		{
			ZalvarenSubDeviceId subDeviceType;
			bool ret=false;    
			// Unlike the context-based methods, this reads the measuring type from the
			// SubDeviceType variable. It returns true only when that type is flex and DeviceType
			// equals 67.
			subDeviceType=new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
			if (subDeviceType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex) {
				if(arg.Variables.GetVariable("DeviceType").ValueInt==67) ret=true;
			}
			return(ret);
		}

		[DtmFunction("Angeschlossenes Gerät ist kein Trennschicht-Flex")]
		[UsedVariables("")]
		[UsedFunctions("IsInterfaceFlex")]
		public bool IsNotInterfaceFlex(DtmMethodArgument arg)
		{
			if (!IsInterfaceFlex(arg))   return true;
			else return false;
		}

		/// <summary>
		/// This predicate and the five below combine a bus check (IsHart, IsPa or IsFf) with the
		/// interface-flex test or its negation. Both conditions must hold.
		/// </summary>
		[DtmFunction("Trennschichtmessung Flex 67??")]
		[UsedVariables("")]
		[UsedFunctions("IsHart,IsNotInterfaceFlex")]
		public bool IsHartNotInterfaceFlex(DtmMethodArgument arg)
		{
			bool ret=false;    
			if (IsHart(arg) && IsNotInterfaceFlex(arg))   ret=true;
			return(ret);
		}

		[DtmFunction("Trennschichtmessung Flex 67??")]
		[UsedVariables("")]
		[UsedFunctions("IsHart,IsInterfaceFlex")]
		public bool IsHartInterfaceFlex(DtmMethodArgument arg)
		{
			bool ret=false;    
			if (IsHart(arg) && IsInterfaceFlex(arg))   ret=true;
			return(ret);
		}
        
		[DtmFunction("Trennschichtmessung Flex 67??")]
		[UsedVariables("")]
		[UsedFunctions("IsPa,IsNotInterfaceFlex")]
		public bool IsPaNotInterfaceFlex(DtmMethodArgument arg)
		{
			bool ret=false;    
			if (IsPa(arg) && IsNotInterfaceFlex(arg))   ret=true;
			return(ret);
		}

		[DtmFunction("Trennschichtmessung Flex 67??")]
		[UsedVariables("")]
		[UsedFunctions("IsPa,IsInterfaceFlex")]
		public bool IsPaInterfaceFlex(DtmMethodArgument arg)
		{
			bool ret=false;    
			if (IsPa(arg) && IsInterfaceFlex(arg))   ret=true;
			return(ret);
		}

		[DtmFunction("Trennschichtmessung Flex 67??")]
		[UsedVariables("")]
		[UsedFunctions("IsFf,IsNotInterfaceFlex")]
		public bool IsFfNotInterfaceFlex(DtmMethodArgument arg)
		{
			bool ret=false;    
			if (IsFf(arg) && IsNotInterfaceFlex(arg))   ret=true;
			return(ret);
		}

		[DtmFunction("Trennschichtmessung Flex 67??")]
		[UsedVariables("")]
		[UsedFunctions("IsFf,IsInterfaceFlex")]
		public bool IsFfInterfaceFlex(DtmMethodArgument arg)
		{
			bool ret=false;    
			if (IsFf(arg) && IsInterfaceFlex(arg))   ret=true;
			return(ret);
		}

		[DtmFunction("DK-Wert Messung bei Flex 67??")]
		[UsedVariables("FirmwareVersion")]
		[UsedFunctions("IsInterfaceFlex")]
		public bool Flex67DcCalculateVisible(DtmMethodArgument arg)
		{
			bool ret=false;
			if(IsInterfaceFlex(arg)){
				DeviceVersionInfo firmware=new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
				// Visible only for interface-flex devices whose firmware Composite is at least
				// 3030000.
				if(!(firmware.Composite < 3030000)) ret=true;
			}
			return(ret);
		}

		[DtmFunction("Unterscheidung der Funktion zum Laden der Gerätekurven")]
		[UsedVariables("SubDeviceType,FirmwareVersion")]
		[UsedFunctions("")]
		public bool NewEcholoaderVersion(DtmMethodArgument arg)
		{
			ZalvarenSubDeviceId subDeviceType;
			bool ret=false;    
			subDeviceType=new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
			if (subDeviceType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex) {
				ret=true;
			}else {
				DeviceVersionInfo firmware=new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
				// Flex devices always use the newer loader. Any other measuring type needs a
				// firmware Composite of at least 3009010.
				if(!(firmware.Composite < 3009010)) ret=true;
			}
			return(ret);
		}

		/// <summary>
		/// Decides SIL permission from the approval flag, HART capability, measuring type, device
		/// type number and firmware/boot versions. Any combination not matched below returns false.
		/// </summary>
		[DtmFunction("Zur Kontrolle der SIL-Zulässigkeit bei  ParameterDownload müssen die OnlineParameter für 'FirmwareVersion,FirmwareVersionBoot' benutzt werden.")]
		[UsedVariables("FirmwareVersion,FirmwareVersionBoot,SubDeviceType,RadarFrequency,MeasRangeMax")]
		[UsedFunctions("")]
		public override bool CheckSilVersion(DtmMethodArgument arg){
			DeviceVersionInfo firmware=new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
			DeviceVersionInfo bootcode=new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersionBoot").ValueStr);
			ZalvarenSubDeviceId subDeviceType=new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
			bool ret=false;
			// Without SIL approval in the type data, nothing else is checked.
			if(!arg.Context.TypeData.ApprovalSil)  return(false);
			// Only HART devices can pass; all other buses fall through with false.
			if(subDeviceType.IsHartDevice()){
				switch(subDeviceType.MeasType){
					case ZalvarenSubDeviceId.MeasuringTypes.puls:
						switch(int.Parse(subDeviceType.DeviceTypeNo)){
							case  67:		// PLICS67
								ret=true;
								break;
							case  61:		// PLICS61
							case  62:		// PLICS62
							case  63:		// PLICS63
							case  68:		// PLICS68
								// The RadarFrequency code 4 selects the higher threshold of
								// 3025000; other codes use 3022000. In every version check here,
								// both firmware and bootcode must reach the threshold.
								if(int.Parse(arg.Variables.GetVariable("RadarFrequency").ValueStr) == 4)	  // 25GHz
								{
									if(firmware.Composite >= 3025000)	
										if(!(bootcode.Composite < 3025000)) ret=true;
								}
								else
								{
									if(firmware.Composite >= 3022000)
										if(!(bootcode.Composite < 3022000)) ret=true;
								}
								break;
							case  65:		// PLICS65
							case  66:		// PLICS66
								if(firmware.Composite >= 3022000)
									if(!(bootcode.Composite < 3022000)) ret=true;
								break;
						}
						break;
					case ZalvarenSubDeviceId.MeasuringTypes.son:
						if(!subDeviceType.IsSVersion())
							switch(int.Parse(subDeviceType.DeviceTypeNo)){
								case  61:	// PROSONIC61
								case  62:	// PROSONIC62
								case  63:	// PROSONIC63
									if(firmware.Composite >= 3026000)
										if(!(bootcode.Composite < 3026000)) ret=true;
									break;
							}
						break;
					case ZalvarenSubDeviceId.MeasuringTypes.flex:
						switch(int.Parse(subDeviceType.DeviceTypeNo)){
							case  61:
							case  62:
							case  63:
							case  65:
							case  66:
								if(firmware.Composite >= 3023000)
									if(!(bootcode.Composite < 3023000)) ret=true;
								break;
						}
						break;
					case ZalvarenSubDeviceId.MeasuringTypes.barRel:
					case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
						switch(int.Parse(subDeviceType.DeviceTypeNo)){
							case  51:
							case  52:
							case  54:
							case  55:
							case  61:
							case  64:
							case  65:
							case  66:
							case  67:
								if(firmware.Composite >= 3022000)
									if(!(bootcode.Composite < 3022000)) ret=true;
								break;
							// Types 53 and 63 also need MeasRangeMax at most 1000. For example, a
							// value of 1200 fails even when both versions qualify.
							case  53:
							case  63:
								if(firmware.Composite >= 3022000)
									if(!(bootcode.Composite < 3022000))
										if((DoubleParse(arg.Variables.GetVariable("MeasRangeMax").ValueStr) <= 1000)) ret=true;
								break;
						}
						break;
					// Differential pressure never gets SIL permission, while proTrac below is
					// allowed with no version check.
					case ZalvarenSubDeviceId.MeasuringTypes.barDif:
						break;
					case ZalvarenSubDeviceId.MeasuringTypes.cap:
						switch(int.Parse(subDeviceType.DeviceTypeNo)){
							case  62:		// VEGACAP62
							case  63:		// VEGACAP63
							case  64:		// VEGACAP64
							case  65:		// VEGACAP65
							case  66:		// VEGACAP66
							case  69:		// VEGACAP69
								if(firmware.Composite >= 1001000)
									if(!(bootcode.Composite < 1001000)) ret=true;
								break;
						}
						break;
					case ZalvarenSubDeviceId.MeasuringTypes.proTrac:		
						ret=true;
						break;
				}
			}

			return ret;
		}

		[DtmFunction("Prüft ob das Gerät WHG unterstützt")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override bool CheckWhg(DtmContext context, int version)
		{
			bool ret=false;
			if(context.TypeData.ApprovalWhg){
				ret=true;
				ZalvarenSubDeviceId subDevice=new ZalvarenSubDeviceId(context.DeviceTypeId);
				// With WHG approval, the result is still false for the ff bus and for the son and
				// barDif measuring types.
				if(subDevice.BusType == ZalvarenSubDeviceId.BusTypes.ff)  ret=false;
				switch(subDevice.MeasType){
					case ZalvarenSubDeviceId.MeasuringTypes.son:
					case ZalvarenSubDeviceId.MeasuringTypes.barDif:
						ret=false;
						break;
				}
			}
			return(ret);
		}

		// WHG Post Edit Function, für WHG an, Messart und SIL prüfen
		[DtmFunction("Post Edit Methode für WHG")]
		[UsedVariables("ApprovalWhg")]
		[UsedFunctions("CheckWhgParameter")]
		public virtual void PostEditChangeWhg(DtmMethodArgument arg)
		{
			// Runs only after WHG has been switched on, and calls CheckWhgParameter with true so
			// that the dependent parameters are actually changed.
			if(arg.Variables.GetVariable("ApprovalWhg").ValueInt==1){
				CheckWhgParameter(arg, true);
			}
		}

		// WHG Pre Edit Function, für WHG an, Messart und SIL prüfen
		[DtmFunction("Pre Edit Methode für WHG")]
		[UsedVariables("")]
		[UsedFunctions("CheckWhgParameter")]
		public virtual bool PreChangeCheckWhg(DtmMethodArgument arg)
		{
			// Für Fälle, die gesperrt werden müssen wieder die Edits, nicht PostEdit, benutzen!
			if(arg.ValueToCheck=="1"){
				// Enabling WHG (value "1") needs confirmation of question 3403. CheckWhgParameter
				// is then called with false, so it only checks and changes nothing.
				VvoMessageBox.VvoDialogResult result=arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3403"), VvoMessageBox.VvoMessageBoxButtons.YesNo);
				if(result==VvoMessageBox.VvoDialogResult.Yes){
					if(CheckWhgParameter(arg, false)){
						result=VvoMessageBox.VvoDialogResult.Yes;
					}
					else{
						// If the dependent parameters do not already fit, question 3404 asks
						// again. Only a Yes there lets the change through; a No anywhere blocks
						// it.
						result=arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3404"), VvoMessageBox.VvoMessageBoxButtons.YesNo);
					}
					if(result==VvoMessageBox.VvoDialogResult.Yes){
						return(true);
					}
					return(false);
				}
				return(false);
			}
			else{
				// Switching WHG off needs a single Yes to question 3406.
				VvoMessageBox.VvoDialogResult result=arg.Context.VvoFdtQuestionBox(arg.Dictionary.Text("3406"), VvoMessageBox.VvoMessageBoxButtons.YesNo);
				if(result==VvoMessageBox.VvoDialogResult.Yes){
					return(true);
				}
				return(false);		
			}
		}

		/// <summary>
		/// Static, so it works only on the instance data. Relative and absolute pressure devices
		/// show temperature unless their type number is 51, 55, 61 or 65. Differential pressure
		/// always shows it, and any other measuring type never does.
		/// </summary>
		[DtmFunction("Temperatur bei Drucksensoren nur bei bestimmten Sensoren anzeigen")]
		[UsedVariables("SubDeviceType")]
		[UsedFunctions("")]
		public static bool TempValueVisible(InstanceVariables devData)
		{
			ZalvarenSubDeviceId subDevice=new ZalvarenSubDeviceId(devData.GetVariable("SubDeviceType").ValueStr);
			switch(subDevice.MeasType){
				case ZalvarenSubDeviceId.MeasuringTypes.barRel:
				case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
					switch(int.Parse(subDevice.DeviceTypeNo)){
						case  51:
						case  55:
						case  61:
						case  65:
							return(false);
					}
					return(true);
				case ZalvarenSubDeviceId.MeasuringTypes.barDif:
					return(true);
			}
			return(false);
		}

		/// <summary>
		/// Returns true only if every required value is already set. When changeParameters is true,
		/// wrong values are overwritten and marked offline-changed, but the result is still false
		/// for that call.
		/// </summary>
		[DtmFunction("Prüft und ändert SIL Parameter")]
		[UsedVariables("CurrentFailureModeSel,FirmwareVersion,SubDeviceType,ApprovalWhg,LabParamUbyte61,LabParamUword37")]
		[UsedFunctions("")]
		protected override bool checkSilParameter(DtmMethodArgument arg , bool changeParameters)
		{
			bool ret=true;
			InstanceVariable var=arg.Variables.GetVariable("CurrentFailureModeSel");
			DeviceVersionInfo firmware=new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);
			ZalvarenSubDeviceId subDeviceType=new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);
			switch(subDeviceType.MeasType){
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
				case ZalvarenSubDeviceId.MeasuringTypes.son:
				case ZalvarenSubDeviceId.MeasuringTypes.barRel:
				case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
				case ZalvarenSubDeviceId.MeasuringTypes.barDif:
					// Required CurrentFailureModeSel is 1 when the firmware Composite is at most
					// 3025000 or WHG is on, and 6 otherwise. For example, Composite 3030000 with
					// ApprovalWhg 0 requires 6.
					if(firmware.Composite <= 3025000 || (arg.Variables.GetVariable("ApprovalWhg").ValueInt==1))
					{
						if(!(var.ValueInt==1)){
							ret=false;
							if(changeParameters){
								var.ValueInt=1;
								var.SetOfflineChanged();
							}
						}
					}
					else
					{
						if(!(var.ValueInt==6)){
							ret=false;
							if(changeParameters){
								var.ValueInt=6;
								var.SetOfflineChanged();
							}
						}
					}
				break;
				// Capacitive devices ignore firmware: WHG on requires 1, WHG off requires 6.
				// proTrac and any unlisted type leave the failure mode untouched.
				case ZalvarenSubDeviceId.MeasuringTypes.cap:
					if(arg.Variables.GetVariable("ApprovalWhg").ValueInt==1)
					{
						if(!(var.ValueInt==1)){
							ret=false;
							if(changeParameters){
								var.ValueInt=1;
								var.SetOfflineChanged();
							}
						}
					}
					else
					{
						if(!(var.ValueInt==6)){
							ret=false;
							if(changeParameters){
								var.ValueInt=6;
								var.SetOfflineChanged();
							}
						}
					}
					break;
				case ZalvarenSubDeviceId.MeasuringTypes.proTrac:
					break;
			}
			// A second pass adds lab parameters for puls, son and flex only: LabParamUbyte61 must
			// be 1 and LabParamUword37 must be 60. Each one is checked and, if allowed, corrected
			// on its own.
			switch(subDeviceType.MeasType){
				case ZalvarenSubDeviceId.MeasuringTypes.puls:
				case ZalvarenSubDeviceId.MeasuringTypes.son:
				case ZalvarenSubDeviceId.MeasuringTypes.flex:
					var=arg.Variables.GetVariable("LabParamUbyte61");
					if(!(var.ValueInt==1)){
						ret=false;
						if(changeParameters){
							var.ValueInt=1;
							var.SetOfflineChanged();
						}
					}
					var=arg.Variables.GetVariable("LabParamUword37");
					if(!(var.ValueInt==60)){
						ret=false;
						if(changeParameters){
							var.ValueInt=60;
							var.SetOfflineChanged();
						}
					}
					break;
			}
			return ret;
		}
	}
}
