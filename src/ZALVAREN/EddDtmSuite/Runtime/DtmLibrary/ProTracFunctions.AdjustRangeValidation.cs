/*
 * Holds device-specific functions that the runtime calls with a DtmMethodArgument, which supplies
 * the instance variables, the parameter list, the device context and a text dictionary. The
 * functions answer per application whether inputs, slave relay outputs or an 8-16 mA current
 * output exist, check edited min/max adjustment output values, report Profibus output status,
 * split and join tag descriptors, and pick the scale unit for a function block channel. Each
 * validator first reads the partner limit, then parses the entered text, runs the shared
 * RangeChecker and finally compares min against max. Only after all of that does it set the status
 * flags: the edited variable becomes validModified, and a partner left invalidModified is set
 * valid again; a failed range or parse check marks the edited variable invalidModified.
 * SplitTagDescriptor and SetPaFb1Tag work in opposite directions on the same descriptor and tag
 * variables.
 */
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class ProTracFunctions : PlicsMethods
	{
		/// <summary>
		/// Starts from true and can only switch to false, so each condition below can remove inputs
		/// but none can add them back. Example: with app = level, SIL = 1 and a soliAndFiber
		/// device, both checks pass and the result stays true; the same app on any other device
		/// class gives false.
		/// </summary>
		[DtmFunction("Sind Eingänge verfügbar?")]
		[UsedVariables("ApplicationTypeSel,ApprovalSil")]
		[UsedFunctions("GetDeviceClass")]
		public bool IsInputPossible(DtmMethodArgument arg)
		{
			bool retVal = true;	// default: inputs possible
			// The stored integer is cast straight to the Applications enum, so the mapping depends
			// on the enum values matching the variable's stored codes.
			var app = (Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
			// The device class comes from the context's device type id, not from a variable, so it
			// is only consulted in the SIL branch below.
			ProtracDeviceClass devClass = GetDeviceClass(arg.Context.DeviceTypeId);
			var SIL = arg.Variables.GetVariable("ApprovalSil").ValueInt;

			// These four applications never allow inputs, whatever the SIL setting.
			if (app == Applications.vaporCompensation ||
				app == Applications.stdSlave ||
				app == Applications.weighScaleSumSlave ||
				app == Applications.xRayAlarm)
			{
				retVal = false;	// not possible
			}

			// Only the exact value 1 takes this branch; any other ApprovalSil value leaves the
			// result as the application check set it.
			if (SIL == 1)
			{
				// Under SIL 1 the single combination that keeps inputs is a soliAndFiber device
				// running the level application; every other pairing is set to false here.
				if (!(devClass == ProtracDeviceClass.soliAndFiber  && app == Applications.level))
					retVal = false;
			}


			return retVal;
		}


		/// <summary>
		/// Reads the slave-output flag belonging to the given application and reports true only
		/// when that variable holds exactly 1. Applications without a case here, including
		/// stdSlave, keep value at 0 and so return false without reading any variable.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("XRaySlaveOutput,VaporSlaveOutput,SsSlaveOutput,WeighScaleSumSlaveOutput")]
		[UsedFunctions("")]
		public bool GetSlaveOutput(Applications App, DtmMethodArgument arg)
		{
            // the result value indicates if a relay output is present on the device

			int value = 0;

			// Each application has its own variable; only the one matching App is read, so the
			// other three are never touched.
			switch (App)
			{
				case Applications.xRayAlarm:
					value = arg.Variables.GetVariable("XRaySlaveOutput").ValueInt;
					break;

				case Applications.vaporCompensation:
					value = arg.Variables.GetVariable("VaporSlaveOutput").ValueInt;
					break;

				case Applications.summationSlave:
					value = arg.Variables.GetVariable("SsSlaveOutput").ValueInt;
					break;

				case Applications.weighScaleSumSlave:
					value = arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt;
					break;
			}

			// A stored 2 or -1 counts as false just like 0.
			return (value == 1);
		}

		/// <summary>
		/// Needs no variables: the answer follows only from the application, and pointLevel and
		/// stdSlave are the only ones that yield true.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool IsCurrentOutput8to16(Applications App)
		{
            // the result value indicates if the current output is at 8-16 mA
            bool response = false;

			// Both cases fall through to the same assignment; every other application keeps the
			// false default.
			switch (App)
			{
				case Applications.pointLevel:
				case Applications.stdSlave:
                    response = true;
					break;
			}

			return response;
		
		}

		/// <summary>
		/// Adjusts the upper limit of the HART address before the user edits it. When the version
		/// check fails, the limit variable is left untouched, so whatever value it already holds
		/// stays in force.
		/// </summary>
		[DtmFunction("Grenzwerte für HART Adresse setzten")]
		[UsedVariables("HartAddressRangeMax")]
		[UsedFunctions("")]
		public void PreEditHartAddress(DtmMethodArgument arg)
		{
			// IsCompatibleVersion is inherited and takes the variable store, so the result depends
			// on the version data held there.
			if (IsCompatibleVersion("L",arg.Variables))
			{
                // SetOnlineValue is used instead of assigning ValueInt, so the limit is written as
                // an online value.
                arg.Variables.GetVariable("HartAddressRangeMax").SetOnlineValue(63);
			}
		}

		/// <summary>
		/// Generic max-limit check: picks the Density, Level or Weigh variable pair from the
		/// selected application, then behaves like the three specialised variants below. Order
		/// matters: parse first, then the range check, then the min/max comparison, and status
		/// flags are set only at the end.
		/// </summary>
		[DtmFunction("Überprüfung auf Grenzwerte für Max.- Abgleich (Für DTM nicht mehr verwendet)")]
		[UsedVariables("ApplicationTypeSel,DensityAdjustOutMin,LevelAdjustOutMin,WeighAdjustOutMin,DensityAdjustOutMax,LevelAdjustOutMax,WeighAdjustOutMax")]
		[UsedFunctions("")]
		public virtual bool ValidationCheckAdjustOutMaxRange(DtmMethodArgument arg)
		{
			string variablePrefix = "";
			// Six applications share the Density pair, level and summationSlave share the Level
			// pair, and the two weigh applications share the Weigh pair.
			switch ((Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
			{
                case Applications.density:
                case Applications.pointLevel:
                case Applications.massFlow:
                case Applications.xRayAlarm:
                case Applications.stdSlave:
                case Applications.vaporCompensation:
                    variablePrefix = "Density";
                    break;

                case Applications.level:
                case Applications.summationSlave:
                    variablePrefix = "Level";
                    break;

                case Applications.weighScale:
                case Applications.weighScaleSumSlave:
                    variablePrefix = "Weigh";
                    break;
			}
			// The partner minimum is read before anything is changed, so the comparison below uses
			// the value stored at the moment of the call.
			double MinPvRange = arg.Variables.GetVariable(variablePrefix + "AdjustOutMin").ValueDbl;
			double Value = 0;
			
			bool isOK = true;
			// A parse exception is turned into isOK = false, which skips the range check and the
			// comparison and goes straight to marking the max invalid.
			try
			{
				Value = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
			}
			catch
			{
				isOK = false;
			}

			if (isOK)
			{
				// A fresh RangeChecker is built per call from the same context, dictionary,
				// variables and parameter list; it checks the value against the parameter item
				// named after the max variable.
				RangeChecker rangeCheck = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
				// The parsed double is formatted back to text with ToString, so the checker gets
				// the number re-printed rather than the raw input. Even if this sets isOK false,
				// the min/max comparison still runs and can return first with its own message.
				// Example with min 10: entering 10 gives text 3608, entering 8 gives 2046, and
				// entering 12 leaves the result to the range check.
				isOK = rangeCheck.CheckRanges(arg.ParameterList.Items.GetItemByName(string.Format("{0}AdjustOutMax", variablePrefix)), Value.ToString());

				// Vergleich Min-Abgleich und Max-Abgleich
				if(MinPvRange == Value)
				{
					arg.OutParameter = arg.Dictionary.Text("3608");     // nicht zugelassen: Werte gleich
					return false;
				}
                else if (MinPvRange >= Value)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046");     // Max. Wert muss größer sein als Min.
                    return false;
                }
			}


			// The two returns in the comparison leave this point unreached, so a value equal to or
			// below the minimum returns false without changing either variable's status.
			if (isOK)
			{
                // range check o.k., set variable to changed
                arg.Variables.GetVariable(string.Format("{0}AdjustOutMax", variablePrefix)).Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;

                // A minimum left invalidModified by an earlier failed check is accepted again now
                // that the new maximum lies above it; its own value is written back unchanged so
                // the status and the value are set together.
                if (arg.Variables.GetVariable(string.Format("{0}AdjustOutMin", variablePrefix)).Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    // range check o.k., set variable to changed
                    arg.Variables.GetVariable(string.Format("{0}AdjustOutMin", variablePrefix)).ValueDbl = MinPvRange;
                    arg.Variables.GetVariable(string.Format("{0}AdjustOutMin", variablePrefix)).Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                }

                // True only when parsing, the range check and the strict min < max comparison all
                // succeeded.
                return true;
            }
			else
			{
				// range check not o.k.
				arg.Variables.GetVariable(string.Format("{0}AdjustOutMax", variablePrefix)).Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
				// Only the edited max is flagged; the minimum's status is left as it was.
				return false;
			}
		}

        /// <summary>
        /// Same flow as the generic max check, with the Level variables fixed instead of chosen
        /// from ApplicationTypeSel.
        /// </summary>
        [DtmFunction("Bei Anwendung Level: Überprüfung auf Grenzwerte für Max.- Abgleich")]
        [UsedVariables("LevelAdjustOutMin,LevelAdjustOutMax")]
        [UsedFunctions("")]
        public virtual bool ValidationCheckAdjustLevelOutMaxRange(DtmMethodArgument arg)
        {

            // Partner minimum captured up front for the strict comparison and for the revalidation
            // write-back.
            double MinPvRange = arg.Variables.GetVariable("LevelAdjustOutMin").ValueDbl;
            double Value = 0;

            bool isOK = true;
            try
            {
                Value = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                isOK = false;
            }

            if (isOK)
            {
                RangeChecker rangeCheck = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                // The range-check result can be overridden by the equal or below-minimum returns
                // that follow.
                isOK = rangeCheck.CheckRanges(arg.ParameterList.Items.GetItemByName("LevelAdjustOutMax"), Value.ToString());

                // Vergleich Min-Abgleich und Max-Abgleich
                if (MinPvRange == Value)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608");     // nicht zugelassen: Werte gleich
                    return false;
                }
                else if (MinPvRange >= Value)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046");     // Max. Wert muss größer sein als Min.
                    return false;
                }
            }


            if (isOK)
            {
                // range check o.k., set variable to changed
                arg.Variables.GetVariable("LevelAdjustOutMax").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;

                // Re-validates a minimum that a previous check flagged, since the new max now
                // keeps min < max.
                if (arg.Variables.GetVariable("LevelAdjustOutMin").Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    // range check o.k., set variable to changed
                    arg.Variables.GetVariable("LevelAdjustOutMin").ValueDbl = MinPvRange;
                    arg.Variables.GetVariable("LevelAdjustOutMin").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                }

                return true;
            }
            else
            {
                // range check not o.k.
                arg.Variables.GetVariable("LevelAdjustOutMax").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                return false;
            }
        }

        /// <summary>
        /// Density-only max check; same parse, range-check, compare and status sequence as the
        /// Level version above.
        /// </summary>
        [DtmFunction("Bei Anwendung Density: Überprüfung auf Grenzwerte für Max.- Abgleich")]
        [UsedVariables("DensityAdjustOutMin,DensityAdjustOutMax")]
        [UsedFunctions("")]
        public virtual bool ValidationCheckAdjustDensityOutMaxRange(DtmMethodArgument arg)
        {

            // Example: min 0.5 and input "0.5" returns false with text 3608; input "1.2" passes
            // the comparison and the range-check result decides.
            double MinPvRange = arg.Variables.GetVariable("DensityAdjustOutMin").ValueDbl;
            double Value = 0;

            bool isOK = true;
            try
            {
                Value = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                isOK = false;
            }

            if (isOK)
            {
                RangeChecker rangeCheck = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                isOK = rangeCheck.CheckRanges(arg.ParameterList.Items.GetItemByName("DensityAdjustOutMax"), Value.ToString());

                // Vergleich Min-Abgleich und Max-Abgleich
                if (MinPvRange == Value)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608");     // nicht zugelassen: Werte gleich
                    return false;
                }
                else if (MinPvRange >= Value)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046");     // Max. Wert muss größer sein als Min.
                    return false;
                }
            }


            if (isOK)
            {
                // range check o.k., set variable to changed
                arg.Variables.GetVariable("DensityAdjustOutMax").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;

                // Only a minimum in the invalidModified state is touched; a minimum with any other
                // status keeps its status.
                if (arg.Variables.GetVariable("DensityAdjustOutMin").Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    // range check o.k., set variable to changed
                    arg.Variables.GetVariable("DensityAdjustOutMin").ValueDbl = MinPvRange;
                    arg.Variables.GetVariable("DensityAdjustOutMin").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                }

                return true;
            }
            else
            {
                // range check not o.k.
                arg.Variables.GetVariable("DensityAdjustOutMax").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                return false;
            }
        }

        /// <summary>
        /// WeighScale max check using the Weigh variable pair; same sequence as the other max
        /// variants.
        /// </summary>
        [DtmFunction("Bei Anwendung WeighScale: Überprüfung auf Grenzwerte für Max.- Abgleich")]
        [UsedVariables("WeighAdjustOutMin,WeighAdjustOutMax")]
        [UsedFunctions("")]
        public virtual bool ValidationCheckAdjustWeighScaleOutMaxRange(DtmMethodArgument arg)
        {

            // The stored minimum is the only bound compared here; the max's own limits come from
            // the RangeChecker.
            double MinPvRange = arg.Variables.GetVariable("WeighAdjustOutMin").ValueDbl;
            double Value = 0;

            bool isOK = true;
            try
            {
                Value = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                isOK = false;
            }

            if (isOK)
            {
                RangeChecker rangeCheck = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                isOK = rangeCheck.CheckRanges(arg.ParameterList.Items.GetItemByName("WeighAdjustOutMax"), Value.ToString());

                // Vergleich Min-Abgleich und Max-Abgleich
                if (MinPvRange == Value)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608");     // nicht zugelassen: Werte gleich
                    return false;
                }
                else if (MinPvRange >= Value)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046");     // Max. Wert muss größer sein als Min.
                    return false;
                }
            }


            if (isOK)
            {
                // range check o.k., set variable to changed
                arg.Variables.GetVariable("WeighAdjustOutMax").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;

                // Restores a previously rejected minimum to validModified once the max has passed
                // every check.
                if (arg.Variables.GetVariable("WeighAdjustOutMin").Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    // range check o.k., set variable to changed
                    arg.Variables.GetVariable("WeighAdjustOutMin").ValueDbl = MinPvRange;
                    arg.Variables.GetVariable("WeighAdjustOutMin").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                }

                return true;
            }
            else
            {
                // range check not o.k.
                arg.Variables.GetVariable("WeighAdjustOutMax").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                return false;
            }
        }

        /// <summary>
        /// Generic min-limit check, the mirror of the generic max check: the entered value must lie
        /// strictly below the stored maximum of the pair chosen from ApplicationTypeSel.
        /// </summary>
        [DtmFunction("Überprüfung auf Grenzwerte für Min.- Abgleich (Für DTM nicht mehr verwendet)")]
		[UsedVariables("ApplicationTypeSel,DensityAdjustOutMax,LevelAdjustOutMax,WeighAdjustOutMax,DensityAdjustOutMin,LevelAdjustOutMin,WeighAdjustOutMin")]
		[UsedFunctions("")]
		public virtual bool ValidationCheckAdjustOutMinRange(DtmMethodArgument arg)
		{
			string variablePrefix = "";
			// Uses the same application-to-prefix grouping as the max check, so a min and a max
			// edit always address the same pair.
			switch ((Applications)arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
			{
                case Applications.density:
                case Applications.pointLevel:
                case Applications.massFlow:
                case Applications.xRayAlarm:
                case Applications.stdSlave:
                case Applications.vaporCompensation:
                    variablePrefix = "Density";
                    break;

                case Applications.level:
                case Applications.summationSlave:
                    variablePrefix = "Level";
                    break;

                case Applications.weighScale:
                case Applications.weighScaleSumSlave:
                    variablePrefix = "Weigh";
                    break;

            }
			// Partner maximum read before any change; it is both the comparison bound and the
			// value written back if the max needs revalidation.
			double MaxPvRange = arg.Variables.GetVariable(variablePrefix + "AdjustOutMax").ValueDbl;
			double Value = 0;

			bool isOK = true;
			try
			{
				Value = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
			}
			catch
			{
				isOK = false;
			}

			if (isOK)
			{
				RangeChecker rangeCheck = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
				// The range check targets the min parameter item; its result may be overridden by
				// the comparison returns below.
				isOK = rangeCheck.CheckRanges(arg.ParameterList.Items.GetItemByName(string.Format("{0}AdjustOutMin", variablePrefix)), Value.ToString());

                // Vergleich Min-Abgleich und Max-Abgleich
                if (Value == MaxPvRange)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608");     // nicht zugelassen: Werte gleich
                    return false;
                }
                else if (Value >= MaxPvRange)
				{
					arg.OutParameter = arg.Dictionary.Text("2046");     // Min. Wert muss kleiner sein als Max.
					return false;
				}
			}

      		// Reached only if the value is strictly below the maximum, or if parsing failed and
      		// the comparison was skipped.
      		if(isOK)
			{

                // range check o.k., set variable to changed
                arg.Variables.GetVariable(string.Format("{0}AdjustOutMin", variablePrefix)).Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                // A maximum left invalidModified becomes valid again because the new minimum now
                // sits below it.
                if (arg.Variables.GetVariable(string.Format("{0}AdjustOutMax", variablePrefix)).Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    // range check o.k., set variable to changed
                    arg.Variables.GetVariable(string.Format("{0}AdjustOutMax", variablePrefix)).ValueDbl = MaxPvRange;
                    arg.Variables.GetVariable(string.Format("{0}AdjustOutMax", variablePrefix)).Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                }

                return true;
			}
			else
			{
				// range check not o.k.
				arg.Variables.GetVariable(string.Format("{0}AdjustOutMin", variablePrefix)).Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
				// Flags only the edited minimum as invalid.
				return false;
			}
		}

        /// <summary>
        /// Level-only min check with the LevelAdjustOut pair fixed; same flow as the generic min
        /// check.
        /// </summary>
        [DtmFunction("Anwendung Level: Überprüfung auf Grenzwerte für Min.- Abgleich")]
        [UsedVariables("LevelAdjustOutMax,LevelAdjustOutMin")]
        [UsedFunctions("")]
        public virtual bool ValidationCheckAdjustLevelOutMinRange(DtmMethodArgument arg)
        {

            // Example: max 100 and input "100" gives 3608, "150" gives 2046, and "20" leaves the
            // result to the range check.
            double MaxPvRange = arg.Variables.GetVariable("LevelAdjustOutMax").ValueDbl;
            double Value = 0;

            bool isOK = true;
            try
            {
                Value = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                isOK = false;
            }

            if (isOK)
            {
                RangeChecker rangeCheck = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                isOK = rangeCheck.CheckRanges(arg.ParameterList.Items.GetItemByName("LevelAdjustOutMin"), Value.ToString());

                // Vergleich Min-Abgleich und Max-Abgleich
                if (Value == MaxPvRange)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608");     // nicht zugelassen: Werte gleich
                    return false;
                }
                else if (Value >= MaxPvRange)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046");     // Min. Wert muss kleiner sein als Max.
                    return false;
                }
            }

            if (isOK)
            {

                // range check o.k., set variable to changed
                arg.Variables.GetVariable("LevelAdjustOutMin").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                // Only a maximum in the invalidModified state gets revalidated here.
                if (arg.Variables.GetVariable("LevelAdjustOutMax").Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    // range check o.k., set variable to changed
                    arg.Variables.GetVariable("LevelAdjustOutMax").ValueDbl = MaxPvRange;
                    arg.Variables.GetVariable("LevelAdjustOutMax").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                }

                return true;
            }
            else
            {
                // range check not o.k.
                arg.Variables.GetVariable("LevelAdjustOutMin").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                return false;
            }
        }

        /// <summary>
        /// Density-only min check, mirroring the Level version with the Density pair.
        /// </summary>
        [DtmFunction("Anwendung Density: Überprüfung auf Grenzwerte für Min.- Abgleich")]
        [UsedVariables("DensityAdjustOutMax,DensityAdjustOutMin")]
        [UsedFunctions("")]
        public virtual bool ValidationCheckAdjustDensityOutMinRange(DtmMethodArgument arg)
        {

            double MaxPvRange = arg.Variables.GetVariable("DensityAdjustOutMax").ValueDbl;
            double Value = 0;

            bool isOK = true;
            try
            {
                Value = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                isOK = false;
            }

            if (isOK)
            {
                RangeChecker rangeCheck = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                isOK = rangeCheck.CheckRanges(arg.ParameterList.Items.GetItemByName("DensityAdjustOutMin"), Value.ToString());

                // Vergleich Min-Abgleich und Max-Abgleich
                if (Value == MaxPvRange)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608");     // nicht zugelassen: Werte gleich
                    return false;
                }
                else if (Value >= MaxPvRange)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046");     // Min. Wert muss kleiner sein als Max.
                    return false;
                }
            }

            if (isOK)
            {

                // range check o.k., set variable to changed
                arg.Variables.GetVariable("DensityAdjustOutMin").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                // The max value written back is the one read at entry, so only its status really
                // changes.
                if (arg.Variables.GetVariable("DensityAdjustOutMax").Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    // range check o.k., set variable to changed
                    arg.Variables.GetVariable("DensityAdjustOutMax").ValueDbl = MaxPvRange;
                    arg.Variables.GetVariable("DensityAdjustOutMax").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                }

                return true;
            }
            else
            {
                // range check not o.k.
                arg.Variables.GetVariable("DensityAdjustOutMin").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                return false;
            }
        }

        /// <summary>
        /// WeighScale min check on the Weigh pair; same sequence as the other min variants.
        /// </summary>
        [DtmFunction("Anwendung WeighScale: Überprüfung auf Grenzwerte für Min.- Abgleich")]
        [UsedVariables("WeighAdjustOutMax,WeighAdjustOutMin")]
        [UsedFunctions("")]
        public virtual bool ValidationCheckAdjustWeighScaleOutMinRange(DtmMethodArgument arg)
        {

            double MaxPvRange = arg.Variables.GetVariable("WeighAdjustOutMax").ValueDbl;
            double Value = 0;

            bool isOK = true;
            try
            {
                Value = DtmMethodsBase.DoubleParseWithException(arg.ValueToCheck);
            }
            catch
            {
                isOK = false;
            }

            if (isOK)
            {
                RangeChecker rangeCheck = new RangeChecker(arg.Context, arg.Dictionary, arg.Variables, arg.ParameterList);
                isOK = rangeCheck.CheckRanges(arg.ParameterList.Items.GetItemByName("WeighAdjustOutMin"), Value.ToString());

                // Vergleich Min-Abgleich und Max-Abgleich
                if (Value == MaxPvRange)
                {
                    arg.OutParameter = arg.Dictionary.Text("3608");     // nicht zugelassen: Werte gleich
                    return false;
                }
                else if (Value >= MaxPvRange)
                {
                    arg.OutParameter = arg.Dictionary.Text("2046");     // Min. Wert muss kleiner sein als Max.
                    return false;
                }
            }

            if (isOK)
            {

                // range check o.k., set variable to changed
                arg.Variables.GetVariable("WeighAdjustOutMin").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                // Clears an earlier invalid flag on the maximum once the new minimum has passed
                // every check.
                if (arg.Variables.GetVariable("WeighAdjustOutMax").Status == Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified)
                {
                    // range check o.k., set variable to changed
                    arg.Variables.GetVariable("WeighAdjustOutMax").ValueDbl = MaxPvRange;
                    arg.Variables.GetVariable("WeighAdjustOutMax").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.validModified;
                }

                return true;
            }
            else
            {
                // range check not o.k.
                arg.Variables.GetVariable("WeighAdjustOutMin").Status = Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.invalidModified;
                return false;
            }
        }

        // ***************************************************** FB1 und FB2 ****************************************************

        [DtmFunction("Status für Profibus-Ausgang 1 ermitteln")]
		[UsedVariables("PaOut1State")]
		[UsedFunctions("GetFbOutState")]
		public override string PaFb1OutStateValueFunction(DtmMethodArgument arg)
		{
			// Delegates to the inherited helper with the variable name for output 1; the status
			// and substatus functions for one output read the same variable.
			return GetFbOutState(arg, "PaOut1State");
		}

		[DtmFunction("SubStatus für Profibus-Ausgang 1 ermitteln")]
		[UsedVariables("PaOut1State")]
		[UsedFunctions("GetFbOutSubState")]
		public override string PaFb1OutSubStateValueFunction(DtmMethodArgument arg)
		{
			// Same state variable as the status function above, passed to the substatus helper.
			return GetFbOutSubState(arg, "PaOut1State");
		}

		[DtmFunction("Status für Profibus-Ausgang 2 ermitteln")]
		[UsedVariables("PaOut2State")]
		[UsedFunctions("GetFbOutState")]
		public override string PaFb2OutStateValueFunction(DtmMethodArgument arg)
		{
			// Output 2 version; only the variable name differs from output 1.
			return GetFbOutState(arg, "PaOut2State");
		}

		[DtmFunction("SubStatus für Profibus-Ausgang 2 ermitteln")]
		[UsedVariables("PaOut2State")]
		[UsedFunctions("GetFbOutSubState")]
		public override string PaFb2OutSubStateValueFunction(DtmMethodArgument arg)
		{
			return GetFbOutSubState(arg, "PaOut2State");
		}

		// ************************************************************************ FB3 ***********************************************************
		[DtmFunction("Status für Profibus-Ausgang 3 ermitteln")]
		[UsedVariables("PaOut3State")]
		[UsedFunctions("GetFbOutState")]
		public string PaFb3OutStateValueFunction(DtmMethodArgument arg)
		{
			// Unlike outputs 1 and 2 this is not an override but a new public method using the
			// same helper.
			return GetFbOutState(arg, "PaOut3State");
		}
		[DtmFunction("SubStatus für Profibus-Ausgang 3 ermitteln")]
		[UsedVariables("PaOut3State")]
		[UsedFunctions("GetFbOutSubState")]
		public string PaFb3OutSubStateValueFunction(DtmMethodArgument arg)
		{
			// Substatus for output 3, read from the same PaOut3State variable as its status.
			return GetFbOutSubState(arg, "PaOut3State");
		}


		// ****************************************************** TAG *********************************************************************

		[DtmFunction("PaFb1: TagDescriptor muss auf PaFb1Tag0 u. PaFb1Tag1 aufgeteilt werden")]
		[UsedVariables("")]
		[UsedFunctions("SplitTagDescriptor")]
		public bool PostEditFb1TagDescriptor(DtmMethodArgument arg)
		{
			// The block number is passed as text and becomes part of the variable names built in
			// SplitTagDescriptor.
			return SplitTagDescriptor(arg, "1");
		}

		[DtmFunction("PaFb2: TagDescriptor muss auf PaFb2Tag0 u. PaFb2Tag1 aufgeteilt werden")]
		[UsedVariables("")]
		[UsedFunctions("SplitTagDescriptor")]
		public bool PostEditFb2TagDescriptor(DtmMethodArgument arg)
		{
			return SplitTagDescriptor(arg, "2");
		}

		
		[DtmFunction("PaFb3: TagDescriptor muss auf PaFb3Tag0 u. PaFb3Tag1 aufgeteilt werden")]
		[UsedVariables("")]
		[UsedFunctions("SplitTagDescriptor")]
		public bool PostEditFb3TagDescriptor(DtmMethodArgument arg)
		{
			return SplitTagDescriptor(arg, "3");
		}


		/// <summary>
		/// Builds the names PaFb{n}TagDescriptor, PaFb{n}Tag0 and PaFb{n}Tag1 from fbNr, so only
		/// block numbers whose variables exist work. The descriptor is padded and cut to exactly 32
		/// characters, then split into two 16-character halves.
		/// </summary>
		[DtmFunction("PaFb1-3: TagDescriptor muss auf PaFb1-3Tag0 u. PaFb1-33Tag1 aufgeteilt werden")]
		[UsedVariables("PaFb1TagDescriptor,PaFb1Tag0,PaFb1Tag1,PaFb2TagDescriptor,PaFb2Tag0,PaFb2Tag1,PaFb3TagDescriptor,PaFb3Tag0,PaFb3Tag1")]
		[UsedFunctions("")]
		public bool SplitTagDescriptor(DtmMethodArgument arg, string fbNr)
		{
			// In C#, concatenating a null string gives just the padding, so a null descriptor ends
			// up as 32 spaces.
			string TagDescriptorOld = arg.Variables.GetVariable("PaFb" + fbNr + "TagDescriptor").ValueStr;

			// Achtung !! Variable wird gekürzt, falls zu lang !
			TagDescriptorOld = TagDescriptorOld + "                                ";            // min. 32 Leerzeichen (nicht nur 32, da mitunter verkürzt wird)
			// Padding with 32 spaces first guarantees at least 32 characters, so this Substring
			// cannot throw. Example: "TANK-A" (6 chars) becomes 38 chars and is cut to 32; a
			// 40-char descriptor loses its last 8 characters.
			TagDescriptorOld = TagDescriptorOld.Substring(0,32);                                 // auf 32 Zeichen kürzen
			// Characters 0-15; for "TANK-A" this is the text followed by 10 spaces.
			arg.Variables.GetVariable("PaFb" + fbNr + "Tag0").ValueStr = TagDescriptorOld.Substring(0,16);
			// Characters 16-31; for a descriptor of 16 characters or fewer this half is all
			// spaces.
			arg.Variables.GetVariable("PaFb" + fbNr + "Tag1").ValueStr = TagDescriptorOld.Substring(16,16);

			// Both halves are flagged as changed offline, and the descriptor variable's own status
			// is not touched.
			arg.Variables.GetVariable("PaFb" + fbNr + "Tag0").SetOfflineChanged();
			arg.Variables.GetVariable("PaFb" + fbNr + "Tag1").SetOfflineChanged();

			// Always true; the split has no failure path other than exceptions from variable
			// lookup.
			return true;
		}

		// ************************* FB4 fehlt!! ***********************************
		// hmmm, das Device kann nur FB1-3....
		

		[DtmFunction("PaFb1: PvScaleUnitFb")]
		[UsedVariables("")]
		[UsedFunctions("PvScaleUnitFb")]
		public int PvScaleUnitFb1(DtmMethodArgument arg)
		{
			// Each wrapper passes its block number as text to the shared lookup below.
			return PvScaleUnitFb(arg, "1");
		}

		[DtmFunction("PaFb2: PvScaleUnitFb")]
		[UsedVariables("")]
		[UsedFunctions("PvScaleUnitFb")]
		public int PvScaleUnitFb2(DtmMethodArgument arg)
		{
			return PvScaleUnitFb(arg, "2");
		}

		[DtmFunction("PaFb3: PvScaleUnitFb")]
		[UsedVariables("")]
		[UsedFunctions("PvScaleUnitFb")]
		public int PvScaleUnitFb3(DtmMethodArgument arg)
		{
			return PvScaleUnitFb(arg, "3");
		}


		/// <summary>
		/// Maps the channel selected for a function block to a unit code, usually read from the
		/// matching channel unit variable. The channel is compared as text, so a value like "01" or
		/// " 1" matches no case and falls to the default.
		/// </summary>
		[DtmFunction("PaFb1-3: PvScaleUnitFb")]
		[UsedVariables("PaFb1Channel,PaFb2Channel,PaFb3Channel,Ch01ProcessValueUnit,Ch02DensityUnit,TempCompUnit,Ch05VolumetricFlowUnit,Ch06WeightUnit,Ch07BeltSpeedUnit,Ch10LoadUnit")]
		[UsedFunctions("")]
		public int PvScaleUnitFb(DtmMethodArgument arg, string fbNr)
		{
			// Example: PaFb2Channel holding "4" selects the shared density unit variable, the same
			// one channel "2" uses.
			string fbSource = arg.Variables.GetVariable("PaFb" + fbNr + "Channel").ValueStr;
			int retValue = 251;		// "Unit not used"
			switch (fbSource)
			{
				case "1": // Process Value
					retValue = arg.Variables.GetVariable("Ch01ProcessValueUnit").ValueInt;
					break;

				case "2": // Density
				case "4": // Linearized Density
					retValue = arg.Variables.GetVariable("Ch02DensityUnit").ValueInt;
					break;

				case "3": // Temperature
				case "8": // Temperature Compensation
					retValue = arg.Variables.GetVariable("TempCompUnit").ValueInt;
					break;

				case "5": // Volumetric Flow
					retValue = arg.Variables.GetVariable("Ch05VolumetricFlowUnit").ValueInt;
					break;

				case "6": // Weight
					retValue = arg.Variables.GetVariable("Ch06WeightUnit").ValueInt;
					break;

				case "7": // Belt Speed
					retValue = arg.Variables.GetVariable("Ch07BeltSpeedUnit").ValueInt;
					break;

				case "9": // Mass Flow
					// The mass flow channel returns a fixed code and reads no variable, so it does
					// not follow any configured unit.
					retValue = 240;		// "kg/h"
					break;

				case "10": // Level Load
					retValue = arg.Variables.GetVariable("Ch10LoadUnit").ValueInt;
					break;

				// Gives the same code as the initial value, so every unmatched or empty channel
				// yields it.
				default: // not used
					retValue = 251;		// "Unit not used"
					break;
			}

			return retValue;
		}

        // ************************************************** EXTRA PROFIBUS MODE BITENUM - DUE TO OTHER VALUES *************
        [DtmFunction("Achtung: gilt nur für ProTrac, nicht für andere P2-Sensoren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        [DDExportableFieldbusType(DDExportableFieldbusType.Types.Profibus)]
        public SelectionList BitEnumProfibusMode(DtmMethodArgument arg)
        {
            // Builds a fresh list on each call; the item texts come from the dictionary, so they
            // follow its language.
            SelectionList selList = new SelectionList();
            // With BitEnum set, the item values are treated as bits; 8, 16 and 128 are single
            // distinct bits (bits 3, 4 and 7).
            selList.BitEnum = true;
            selList.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("3737")));        // auto
            selList.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("3738")));       // simulation
            selList.Items.Add(new SelctionListItem("128", arg.Dictionary.Text("3739")));      // code 61
            // Only these three entries are offered; no other mode bit appears in the list.
            return selList;
        }

        /// <summary>
        /// Für REST DTM
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("PaFb1TagDescriptor zusammengesetzt aus PaFb1Tag0 u. PaFb1Tag1")]
        [UsedVariables("PaFb1TagDescriptor, PaFb1Tag0, PaFb1Tag1")]
        [UsedFunctions("")]
        public void SetPaFb1Tag(DtmMethodArgument arg)
        {
            // Inverse of SplitTagDescriptor, for block 1 only: the two halves are joined as
            // stored, so padding spaces in them stay in the descriptor.
            arg.Variables.GetVariable("PaFb1TagDescriptor").ValueStr = arg.Variables.GetVariable("PaFb1Tag0").ValueStr +
                                                                        arg.Variables.GetVariable("PaFb1Tag1").ValueStr;
            // The joined descriptor is marked as modified.
            arg.Variables.GetVariable("PaFb1TagDescriptor").Status = Runtime.Variables.
                                                                     InstanceVariables.InstanceDataStatusTypes.validModified;
        }

    }
}
