/*
 * Builds the option lists that the device description exports for this device family:
 * measured-value units, linearisation modes, count directions, device-variable codes,
 * current-output behaviour, flow unit groups and one diagnostic window entry. Each list method
 * creates a fresh SelectionList and appends entries with Items.AddExt, giving each entry a value
 * string, a label and, where the entry is conditional, a BoolFunction predicate together with the
 * same DtmMethodArgument. Most methods then pass the list through FilterVisibleItems with
 * arg.GenerateMaxEnumList and return the result. The two unit lists also convert HART unit codes
 * into the context's unit codes and apply an SI restriction step. No state is shared between
 * calls; everything is read from arg or from predicate methods on this instance.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
	using DeviceDescription;

	public partial class P3BarFunctions : P3Functions
	{
		/// <summary>
		/// Builds the unit list for the main measured value as seven application groups: pressure,
		/// differential pressure, flow, level, density, interface and density-compensated height.
		/// Each group repeats its unit codes with its own application predicate, so one code can be
		/// added several times, once per group. Values are HART unit codes stored as strings. They
		/// are converted to the context's codes only after filtering, and then passed through the
		/// SI check.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("IsPressureApplication,IsDiffPressureApplication,IsFlowApplication,IsLevelApplication,IsDensityApplication,IsInterfaceApplication,IsDensityCompHeightApplication,CheckListSiLimited,UnitList.GetUnitCodeFromHartList")]
		[DDExportableUnitList]
		public SelectionList PhysicalUnitList(DtmMethodArgument arg)
		{
			// Labels are looked up in the HART table because the values added below are HART
			// codes. The conversion at the end of the method relies on this.
			UnitList ul_hart = new UnitList(UnitList.Table.HART);
			SelectionList item_list = new SelectionList();
			// Size is set as the string "2", as in TemperatureUnitList; the other lists in this
			// class leave it unset.
			item_list.Size = "2";

			// The pressure group: ten table units plus entry "243". Entry "243" takes its label
			// from the dictionary instead of the unit table, and the same "243" entry appears in
			// the differential pressure, flow and level groups.
			item_list.Items.AddExt(
				new SelctionListItem("8", ul_hart.Unit(8)), 
				new BoolFunction(this.IsPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("7", ul_hart.Unit(7)), 
				new BoolFunction(this.IsPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("11", ul_hart.Unit(11)), 
				new BoolFunction(this.IsPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("12", ul_hart.Unit(12)), 
				new BoolFunction(this.IsPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("237", ul_hart.Unit(237)), 
				new BoolFunction(this.IsPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("6", ul_hart.Unit(6)), 
				new BoolFunction(this.IsPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("4", ul_hart.Unit(4)), 
				new BoolFunction(this.IsPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("5", ul_hart.Unit(5)), 
				new BoolFunction(this.IsPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("1", ul_hart.Unit(1)), 
				new BoolFunction(this.IsPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("2", ul_hart.Unit(2)), 
				new BoolFunction(this.IsPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("243", arg.Dictionary.Text("6359")), 
				new BoolFunction(this.IsPressureApplication), arg);

			// Same eleven codes and labels as the pressure group, gated by
			// IsDiffPressureApplication instead. Changing a unit here does not change the other
			// groups, so edits must be repeated per group.
			item_list.Items.AddExt(
				new SelctionListItem("8", ul_hart.Unit(8)), 
				new BoolFunction(this.IsDiffPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("7", ul_hart.Unit(7)), 
				new BoolFunction(this.IsDiffPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("11", ul_hart.Unit(11)), 
				new BoolFunction(this.IsDiffPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("12", ul_hart.Unit(12)), 
				new BoolFunction(this.IsDiffPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("237", ul_hart.Unit(237)), 
				new BoolFunction(this.IsDiffPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("6", ul_hart.Unit(6)), 
				new BoolFunction(this.IsDiffPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("4", ul_hart.Unit(4)), 
				new BoolFunction(this.IsDiffPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("5", ul_hart.Unit(5)), 
				new BoolFunction(this.IsDiffPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("1", ul_hart.Unit(1)), 
				new BoolFunction(this.IsDiffPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("2", ul_hart.Unit(2)), 
				new BoolFunction(this.IsDiffPressureApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("243", arg.Dictionary.Text("6359")), 
				new BoolFunction(this.IsDiffPressureApplication), arg);
	

			// Flow reuses the pressure unit set unchanged, including "243", under
			// IsFlowApplication.
			item_list.Items.AddExt(
				new SelctionListItem("8", ul_hart.Unit(8)), 
				new BoolFunction(this.IsFlowApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("7", ul_hart.Unit(7)), 
				new BoolFunction(this.IsFlowApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("11", ul_hart.Unit(11)), 
				new BoolFunction(this.IsFlowApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("12", ul_hart.Unit(12)), 
				new BoolFunction(this.IsFlowApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("237", ul_hart.Unit(237)), 
				new BoolFunction(this.IsFlowApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("6", ul_hart.Unit(6)), 
				new BoolFunction(this.IsFlowApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("4", ul_hart.Unit(4)), 
				new BoolFunction(this.IsFlowApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("5", ul_hart.Unit(5)), 
				new BoolFunction(this.IsFlowApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("1", ul_hart.Unit(1)), 
				new BoolFunction(this.IsFlowApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("2", ul_hart.Unit(2)), 
				new BoolFunction(this.IsFlowApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("243", arg.Dictionary.Text("6359")), 
				new BoolFunction(this.IsFlowApplication), arg);

			// Level puts five additional codes (49, 48, 45, 47, 44) first, followed by the full
			// pressure set. Its group has sixteen entries in total, the largest in the list.
			item_list.Items.AddExt(
				new SelctionListItem("49", ul_hart.Unit(49)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("48", ul_hart.Unit(48)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("45", ul_hart.Unit(45)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("47", ul_hart.Unit(47)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("44", ul_hart.Unit(44)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("8", ul_hart.Unit(8)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("7", ul_hart.Unit(7)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("11", ul_hart.Unit(11)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("12", ul_hart.Unit(12)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("237", ul_hart.Unit(237)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("6", ul_hart.Unit(6)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("4", ul_hart.Unit(4)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("5", ul_hart.Unit(5)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("1", ul_hart.Unit(1)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("2", ul_hart.Unit(2)), 
				new BoolFunction(this.IsLevelApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("243", arg.Dictionary.Text("6359")), 
				new BoolFunction(this.IsLevelApplication), arg);

			// Density has only two codes of its own and none of the pressure units.
			item_list.Items.AddExt(
				new SelctionListItem("96", ul_hart.Unit(96)), 
				new BoolFunction(this.IsDensityApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("94", ul_hart.Unit(94)), 
				new BoolFunction(this.IsDensityApplication), arg);

			// Interface and the density-compensated height group below both use only the five
			// codes that lead the level group, in the same order.
			item_list.Items.AddExt(
				new SelctionListItem("49", ul_hart.Unit(49)), 
				new BoolFunction(this.IsInterfaceApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("48", ul_hart.Unit(48)), 
				new BoolFunction(this.IsInterfaceApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("45", ul_hart.Unit(45)), 
				new BoolFunction(this.IsInterfaceApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("47", ul_hart.Unit(47)), 
				new BoolFunction(this.IsInterfaceApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("44", ul_hart.Unit(44)), 
				new BoolFunction(this.IsInterfaceApplication), arg);

			item_list.Items.AddExt(
				new SelctionListItem("49", ul_hart.Unit(49)), 
				new BoolFunction(this.IsDensityCompHeightApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("48", ul_hart.Unit(48)), 
				new BoolFunction(this.IsDensityCompHeightApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("45", ul_hart.Unit(45)), 
				new BoolFunction(this.IsDensityCompHeightApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("47", ul_hart.Unit(47)), 
				new BoolFunction(this.IsDensityCompHeightApplication), arg);
			item_list.Items.AddExt(
				new SelctionListItem("44", ul_hart.Unit(44)), 
				new BoolFunction(this.IsDensityCompHeightApplication), arg);


			// Filtering runs before the code conversion, so every entry is still in its HART form
			// when the predicates and the GenerateMaxEnumList flag are applied.
			item_list = item_list.FilterVisibleItems(arg.GenerateMaxEnumList);

			// Turns the HART code values into the codes of the context's unit table. It must come
			// after the list is complete, because every value above was written as a HART code.
			item_list = UnitList.GetUnitCodeFromHartList(item_list, arg.Context);
			// The SI restriction is the last step, so it sees the converted codes rather than HART
			// codes.
			item_list = this.CheckListSiLimited(item_list, arg);

			return item_list;
		}

		/// <summary>
		/// Builds the temperature unit list from three fixed HART codes. Unlike PhysicalUnitList,
		/// it converts the codes first and builds the entries from the converted values, so both
		/// labels and values come from the context's own table. Every entry is added without a
		/// predicate, and the list is not passed through FilterVisibleItems.
		/// </summary>
		[DtmFunction("Einheitenliste für Temperaturmessstelle")]
		[UsedVariables("")]
		[UsedFunctions("UnitList.GetUnitCodeFromHart,CheckSiLimited")]
		[DDExportableUnitList]
		public override SelectionList TemperatureUnitList(DtmMethodArgument arg)
		{
			// The table is chosen by arg.Context.TypeData.UnitTableSelection rather than fixed to
			// HART. Codes passed to ul.Unit must therefore already be converted, which the array
			// below provides.
			UnitList ul = new UnitList(arg.Context.TypeData.UnitTableSelection);
			SelectionList sl = new SelectionList();
			sl.Size = "2";

			// Each slot holds a code converted from HART through the context. For example, HART 32
			// becomes whatever code the selected table uses for that unit, and that code is then
			// used for both the value and the label lookup.
			int[] units = new int[3];
			units[0] = UnitList.GetUnitCodeFromHart(32, arg.Context);	// °C
			units[1] = UnitList.GetUnitCodeFromHart(33, arg.Context);	// °F
			units[2] = UnitList.GetUnitCodeFromHart(35, arg.Context);	// K

			// CheckSiLimited returns a replacement array, which may differ from the input.
			units = this.CheckSiLimited(units, arg);

			// The loop bound is read from the returned array, so the list follows whatever length
			// CheckSiLimited hands back.
			for(int i = 0; i < units.Length; ++i)
			{
				sl.Items.AddExt(
					new SelctionListItem(units[i].ToString(), ul.Unit(units[i])), 
					null, null);
			}

			return sl;
		}

		/// <summary>
		/// Builds the linearisation choices. "0" is always added without a condition and "128"
		/// carries the extended-mode flag. The middle entries are gated by three application
		/// predicates: level/pressure/differential pressure, flow with a differential sensor, and
		/// flow with a single sensor. Entries are appended by group rather than by numeric value,
		/// so the value sequence is 0, 1, 2, 3, 9, 10, 5, 6, 8, 128.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("IsLevelOrPressureOrDiffPressureApplication,IsFlowApplicationWithDifferentialSensor,IsFlowApplicationWithSingleSensor")]
		[DDExportableList]
		public override SelectionList Linearisierung(DtmMethodArgument arg)
		{
			// Extended mode is the inverse of assistant mode. With AssistantMode true, the flag
			// passed to entry "128" is false.
			bool IsExtendedMode = !arg.AssistantMode;

			SelectionList sl = new SelectionList();

			// "0" has neither a predicate nor a mode flag, so nothing here excludes it from the
			// list.
			sl.Items.AddExt(
				new SelctionListItem("0", arg.Dictionary.Text("3003")), 
				null, null);	// Direkt
			sl.Items.AddExt(
				new SelctionListItem("1", arg.Dictionary.Text("3004")), 
				new BoolFunction(this.IsLevelOrPressureOrDiffPressureApplication), arg);
			sl.Items.AddExt(
				new SelctionListItem("2", arg.Dictionary.Text("1039")), 
				new BoolFunction(this.IsLevelOrPressureOrDiffPressureApplication), arg);

			// Values 3, 9 and 10 form the differential-sensor flow group; 4 and 7 are not used in
			// this list.
			sl.Items.AddExt(
				new SelctionListItem("3", arg.Dictionary.Text("author1_sId_48")), 
				new BoolFunction(this.IsFlowApplicationWithDifferentialSensor), arg);
			sl.Items.AddExt(
				new SelctionListItem("9", arg.Dictionary.Text("author1_sId_49")), 
				new BoolFunction(this.IsFlowApplicationWithDifferentialSensor), arg);
			sl.Items.AddExt(
				new SelctionListItem("10", arg.Dictionary.Text("author1_sId_50")), 
				new BoolFunction(this.IsFlowApplicationWithDifferentialSensor), arg);
			
			// Values 5, 6 and 8 share the single-sensor flow predicate.
			sl.Items.AddExt(
				new SelctionListItem("5", arg.Dictionary.Text("11072")), 
				new BoolFunction(this.IsFlowApplicationWithSingleSensor), arg);
			sl.Items.AddExt(
				new SelctionListItem("6", arg.Dictionary.Text("11062")), 
				new BoolFunction(this.IsFlowApplicationWithSingleSensor), arg);
			sl.Items.AddExt(
				new SelctionListItem("8", arg.Dictionary.Text("3014")), 
				new BoolFunction(this.IsFlowApplicationWithSingleSensor), arg);

		
			// Only this entry gets the mode flag, so it is the one entry here whose construction
			// depends on assistant versus extended mode.
			sl.Items.AddExt(
				new SelctionListItem("128", arg.Dictionary.Text("3007"), IsExtendedMode), 
				null, null);	// Benutzer

			// Filtering applies the predicates attached above together with the
			// GenerateMaxEnumList flag. The filtered list replaces sl and is what the method
			// returns.
			sl = sl.FilterVisibleItems(arg.GenerateMaxEnumList);
			
			return sl;
		}

	
		/// <summary>
		/// Three fixed count directions with no predicates. The list is returned without a
		/// FilterVisibleItems call, so GenerateMaxEnumList has no effect on it.
		/// </summary>
		[DtmFunction("Zählrichtung für negativen Durchfluss")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList CountDirectionList(DtmMethodArgument arg)
		{
			SelectionList sl = new SelectionList();

			// Values 0, 1 and 2 map one-to-one onto the three dictionary labels.
			sl.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("author1_sId_61")),	null,null);	// Vorwärtszählung
			sl.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("author1_sId_62")),	null,null);	// Ruecklaufzaehlung
			sl.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("author2_sId_455")),	null,null);	// Bidirektional
			
			return sl;
		}

		/// <summary>
		/// Builds the device-variable choices for PV. A SIL approval reduces the list to a single
		/// entry; otherwise it offers the same set as the SV list, with an extended-mode flag on
		/// most entries. The ApprovalSil variable is read only when a normal list is requested, not
		/// the maximal one.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("ApprovalSil")]
		[UsedFunctions("IsFlowApplication,ListItemPhysicalValueProcessPressureVisible,ListItemPhysicalValuePressureVisible,ListItemPhysicalValueDiffPressureVisible,ListItemPhysicalValueDensityVisible,ListItemPhysicalValueInterfaceVisible,ListItemPhysicalValueHeightVisible,ChannelDiffPressureVisible,IsDensityVisible,StaticPressureVisible")]
		[DDExportableList]
		public SelectionList DeviceVariableCodeListPV(DtmMethodArgument arg)
		{
			// Defaults to false, so with GenerateMaxEnumList true the variable is never read and
			// the full list is built. Otherwise only the exact string "1" counts as approved; any
			// other value, such as "0" or "", leaves it false.
			bool ApprovalSil = false;
			if( !(arg.GenerateMaxEnumList) )
				ApprovalSil = (arg.Variables.GetVariable("ApprovalSil").ValueStr == "1");

			bool IsExtendedMode = !arg.AssistantMode;
	
			SelectionList sl = new SelectionList();

			// When approved, only value "2" is offered.
			if(ApprovalSil)
			{
				sl.Items.AddExt(
					new SelctionListItem("2", arg.Dictionary.Text("11")), 
					null,null);		// Angezeigtes prozentuales analoges Signal
				// This return bypasses FilterVisibleItems, so the single entry is returned
				// unfiltered.
				return sl;
			}
			else
			{
				// Several entries below share value "22" but differ in label text and predicate.
				// Each one's visibility depends on its own predicate, so the label shown for code
				// 22 changes with the application.
				sl.Items.AddExt(
					new SelctionListItem("19", arg.Dictionary.Text("57"), IsExtendedMode), 
					new BoolFunction(this.IsFlowApplication), arg);		// Angezeigter linearisierter Messwert
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("2913"), IsExtendedMode), 
					new BoolFunction(this.ListItemPhysicalValueProcessPressureVisible), arg);		// Angezeigter gemessener Prozessdruck
				// The three "22" entries after this one reuse dictionary keys that other values
				// also use: "10139" for value 15 and "2914" for value 18.
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("10144"), IsExtendedMode), 
					new BoolFunction(this.ListItemPhysicalValuePressureVisible), arg);		// Angezeigter gemessener Absolutdruck
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("10139"), IsExtendedMode), 
					new BoolFunction(this.ListItemPhysicalValueDiffPressureVisible), arg);		// Angezeigter gemessener Differenzdruck
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("2914"), IsExtendedMode), 
					new BoolFunction(this.ListItemPhysicalValueDensityVisible), arg);		// Angezeigter Dichtemesswert
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("131"), IsExtendedMode), 
					new BoolFunction(this.ListItemPhysicalValueInterfaceVisible), arg);		// Angezeigter Tankinhalt
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("2003"), IsExtendedMode), 
					new BoolFunction(this.ListItemPhysicalValueHeightVisible), arg);		// Angezeigter gemessene Füllhöhe
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("2003"), IsExtendedMode), 
					new BoolFunction(this.ListItemPhysicalValueDensityCompHeightVisible), arg);		// Angezeigter gemessene Füllhöhe
				// Value 15 reuses the "10139" label of the differential-pressure "22" entry, but
				// it is gated by ChannelDiffPressureVisible.
				sl.Items.AddExt(
					new SelctionListItem("15", arg.Dictionary.Text("10139"), IsExtendedMode), 
					new BoolFunction(this.ChannelDiffPressureVisible), arg);		// gemessener Differenzdruck / Differenzdruck abgesehen von Hydrostat 
				sl.Items.AddExt(
					new SelctionListItem("18", arg.Dictionary.Text("2914"), IsExtendedMode), 
					new BoolFunction(this.IsDensityVisible), arg);		// gemessene Dichte
				sl.Items.AddExt(
					new SelctionListItem("17", arg.Dictionary.Text("author1_sId_130522_135259"), IsExtendedMode), 
					new BoolFunction(this.DeviceVariableStaticPressureVisible), arg);		// Messwert des optionalen Statikdrucksensors

				// From here on, entries have no predicate, so only the mode flag and filtering act
				// on them.
				sl.Items.AddExt(
					new SelctionListItem("1", arg.Dictionary.Text("9"), IsExtendedMode), 
					null,null);
				sl.Items.AddExt(
					new SelctionListItem("3", arg.Dictionary.Text("10"), IsExtendedMode), 
					null,null);		// Temperatur
				// Value "2" is built without IsExtendedMode, unlike every other entry in this
				// branch. It matches the single entry offered in the SIL case.
				sl.Items.AddExt(
					new SelctionListItem("2", arg.Dictionary.Text("11")), 
					null,null);		// Angezeigtes prozentuales analoges Signal
				sl.Items.AddExt(
					new SelctionListItem("16", arg.Dictionary.Text("author1_sId_130522_134418"), IsExtendedMode), 
					null,null);		// Klemmentemperatur
				sl.Items.AddExt(
					new SelctionListItem("14", arg.Dictionary.Text("author2_sId_205"), IsExtendedMode), 
					null,null);
			}
			// Only the non-SIL branch reaches this filtering step.
			sl = sl.FilterVisibleItems(arg.GenerateMaxEnumList);
			return sl;
		}

		/// <summary>
		/// Builds the SV list with the same values, labels and predicates as the non-SIL PV branch,
		/// but with no mode flag on any entry and no SIL check.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("IsFlowApplication,ListItemPhysicalValueProcessPressureVisible,ListItemPhysicalValuePressureVisible,ListItemPhysicalValueDiffPressureVisible,ListItemPhysicalValueDensityVisible,ListItemPhysicalValueInterfaceVisible,ListItemPhysicalValueHeightVisible,ChannelDiffPressureVisible,IsDensityVisible,StaticPressureVisible")]
		[DDExportableList]
		public SelectionList DeviceVariableCodeListSV(DtmMethodArgument arg)
		{
			SelectionList sl = new SelectionList();

				// Entry order and values match the PV list, so a change to one usually needs to be
				// repeated in the other.
				sl.Items.AddExt(
					new SelctionListItem("19", arg.Dictionary.Text("57")), 
					new BoolFunction(this.IsFlowApplication), arg);		// Angezeigter linearisierter Messwert
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("2913")), 
					new BoolFunction(this.ListItemPhysicalValueProcessPressureVisible), arg);		// Angezeigter gemessener Prozessdruck
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("10144")), 
					new BoolFunction(this.ListItemPhysicalValuePressureVisible), arg);		// Angezeigter gemessener Absolutdruck
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("10139")), 
					new BoolFunction(this.ListItemPhysicalValueDiffPressureVisible), arg);		// Angezeigter gemessener Differenzdruck
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("2914")), 
					new BoolFunction(this.ListItemPhysicalValueDensityVisible), arg);		// Angezeigter Dichtemesswert
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("131")), 
					new BoolFunction(this.ListItemPhysicalValueInterfaceVisible), arg);		// Angezeigter Tankinhalt
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("2003")), 
					new BoolFunction(this.ListItemPhysicalValueHeightVisible), arg);		// Angezeigter gemessene Füllhöhe
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("2003")), 
					new BoolFunction(this.ListItemPhysicalValueDensityCompHeightVisible), arg);		// Angezeigter gemessene Füllhöhe
				sl.Items.AddExt(
					new SelctionListItem("15", arg.Dictionary.Text("10139")), 
					new BoolFunction(this.ChannelDiffPressureVisible), arg);		// gemessener Differenzdruck / Differenzdruck abgesehen von Hydrostat 
				sl.Items.AddExt(
					new SelctionListItem("18", arg.Dictionary.Text("2914")), 
					new BoolFunction(this.IsDensityVisible), arg);		// gemessene Dichte
				sl.Items.AddExt(
					new SelctionListItem("17", arg.Dictionary.Text("author1_sId_130522_135259")), 
					new BoolFunction(this.DeviceVariableStaticPressureVisible), arg);		// Messwert des optionalen Statikdrucksensors

				sl.Items.AddExt(
					new SelctionListItem("1", arg.Dictionary.Text("9")), 
					null,null);
				sl.Items.AddExt(
					new SelctionListItem("3", arg.Dictionary.Text("10")), 
					null,null);		// Temperatur
				sl.Items.AddExt(
					new SelctionListItem("2", arg.Dictionary.Text("11")), 
					null,null);		// Angezeigtes prozentuales analoges Signal
				sl.Items.AddExt(
					new SelctionListItem("16", arg.Dictionary.Text("author1_sId_130522_134418")), 
					null,null);		// Klemmentemperatur
				sl.Items.AddExt(
					new SelctionListItem("14", arg.Dictionary.Text("author2_sId_205")), 
					null,null);
			
			// Predicates and GenerateMaxEnumList are applied here, and the filtered list is
			// returned.
			sl = sl.FilterVisibleItems(arg.GenerateMaxEnumList);
			return sl;
		}

		/// <summary>
		/// Builds the TV list. It is the SV list plus values 20 and 21, both gated by
		/// IsFlowApplication and placed between "2" and "16". DeviceVariableCodeListQV returns this
		/// list, so edits here change both.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("IsFlowApplication,ListItemPhysicalValueProcessPressureVisible,ListItemPhysicalValuePressureVisible,ListItemPhysicalValueDiffPressureVisible,ListItemPhysicalValueDensityVisible,ListItemPhysicalValueInterfaceVisible,ListItemPhysicalValueHeightVisible,ChannelDiffPressureVisible,IsDensityVisible,StaticPressureVisible")]
		[DDExportableList]
		public SelectionList DeviceVariableCodeListTV(DtmMethodArgument arg)
		{
			SelectionList sl = new SelectionList();

				sl.Items.AddExt(
					new SelctionListItem("19", arg.Dictionary.Text("57")), 
					new BoolFunction(this.IsFlowApplication), arg);		// Angezeigter linearisierter Messwert
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("2913")), 
					new BoolFunction(this.ListItemPhysicalValueProcessPressureVisible), arg);		// Angezeigter gemessener Prozessdruck
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("10144")), 
					new BoolFunction(this.ListItemPhysicalValuePressureVisible), arg);		// Angezeigter gemessener Absolutdruck
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("10139")), 
					new BoolFunction(this.ListItemPhysicalValueDiffPressureVisible), arg);		// Angezeigter gemessener Differenzdruck
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("2914")), 
					new BoolFunction(this.ListItemPhysicalValueDensityVisible), arg);		// Angezeigter Dichtemesswert
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("131")), 
					new BoolFunction(this.ListItemPhysicalValueInterfaceVisible), arg);		// Angezeigter Tankinhalt
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("2003")), 
					new BoolFunction(this.ListItemPhysicalValueHeightVisible), arg);		// Angezeigter gemessene Füllhöhe
				sl.Items.AddExt(
					new SelctionListItem("22", arg.Dictionary.Text("2003")), 
					new BoolFunction(this.ListItemPhysicalValueDensityCompHeightVisible), arg);		// Angezeigter gemessene Füllhöhe
				sl.Items.AddExt(
					new SelctionListItem("15", arg.Dictionary.Text("10139")), 
					new BoolFunction(this.ChannelDiffPressureVisible), arg);		// gemessener Differenzdruck / Differenzdruck abgesehen von Hydrostat 
				sl.Items.AddExt(
					new SelctionListItem("18", arg.Dictionary.Text("2914")), 
					new BoolFunction(this.IsDensityVisible), arg);		// gemessene Dichte
				sl.Items.AddExt(
					new SelctionListItem("17", arg.Dictionary.Text("author1_sId_130522_135259")), 
					new BoolFunction(this.DeviceVariableStaticPressureVisible), arg);		// Messwert des optionalen Statikdrucksensors

				sl.Items.AddExt(
					new SelctionListItem("1", arg.Dictionary.Text("9")), 
					null,null);
				sl.Items.AddExt(
					new SelctionListItem("3", arg.Dictionary.Text("10")), 
					null,null);		// Temperatur
				sl.Items.AddExt(
					new SelctionListItem("2", arg.Dictionary.Text("11")), 
					null,null);		// Angezeigtes prozentuales analoges Signal
				// These two flow-only entries are the only difference from the SV list.
				sl.Items.AddExt(
					new SelctionListItem("20", arg.Dictionary.Text("author1_sId_130522_080040")), 
					new BoolFunction(this.IsFlowApplication), arg);
				sl.Items.AddExt(
					new SelctionListItem("21", arg.Dictionary.Text("author1_sId_130522_080122")), 
					new BoolFunction(this.IsFlowApplication), arg);
				sl.Items.AddExt(
					new SelctionListItem("16", arg.Dictionary.Text("author1_sId_130522_134418")), 
					null,null);		// Klemmentemperatur
				sl.Items.AddExt(
					new SelctionListItem("14", arg.Dictionary.Text("author2_sId_205")), 
					null,null);
			
			// The filtered TV result is also what QV hands back.
			sl = sl.FilterVisibleItems(arg.GenerateMaxEnumList);
			return sl;
		}

		/// <summary>
		/// QV has no entries of its own and delegates to the TV builder.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("DeviceVariableCodeListTV")]
		[DDExportableList]
		public SelectionList DeviceVariableCodeListQV(DtmMethodArgument arg)
		{
			// entspricht dem ListInhalt der TVList
			SelectionList sl = new SelectionList();
			// The newly created list is replaced by the TV result, so QV always matches TV for the
			// same arg.
			sl = DeviceVariableCodeListTV(arg);

			return sl;
		}

		/// <summary>
		/// Builds the current-output characteristic list. "0" and "1" are always added; "2" and "3"
		/// depend on IsFlowBidirectional and come first in the list when present.
		/// </summary>
		[DtmFunction("Stromausgang: Ausgangskennlinie")]
		[UsedVariables("")]
		[UsedFunctions("IsFlowBidirectional")]
		[DDExportableList]
		public override SelectionList CurrentModeList(DtmMethodArgument arg)
		{
			SelectionList sl = new SelectionList();
			// Both bidirectional entries use the same predicate, so they appear or are dropped
			// together.
			sl.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("author1_sId_67")), new BoolFunction(this.IsFlowBidirectional), arg);
			sl.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("author1_sId_66")), new BoolFunction(this.IsFlowBidirectional), arg);
			sl.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("author1_sId_120418_115803")), null, null);														// Standard	
			sl.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("author1_sId_120418_134308")), null, null);														// Invertiert

			// The filtered list is returned directly, with GenerateMaxEnumList passed through.
			return sl.FilterVisibleItems(arg.GenerateMaxEnumList);
		}

		/// <summary>
		/// Builds the error-current choices for the first output. The two limit entries use literal
		/// labels and no predicate, and "3" is gated by IsNotSilOrWhg.
		/// </summary>
		[DtmFunction("Stromausgang: Verhalten bei Störung")]
		[UsedVariables("")]
		[UsedFunctions("IsNotSilOrWhg")]
		[DDExportableList]
		public override SelectionList ErrorCurrentTypeList(DtmMethodArgument arg)
		{
			SelectionList sl = new SelectionList();
			// Values are written out of numeric order, 0, 4, 3, and 1 and 2 are not offered.
			sl.Items.AddExt(new SelctionListItem("0", "<= 3.6 mA"), null, null);			// wert == 0
			sl.Items.AddExt(new SelctionListItem("4", ">= 21 mA"), null, null);				// wert == 4
			// Only this entry uses a dictionary label; the limit entries above use fixed text.
			sl.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("author1_sId_120109_100222")), new BoolFunction(this.IsNotSilOrWhg), arg);				// wert == 3

			return sl.FilterVisibleItems(arg.GenerateMaxEnumList);
		}

		/// <summary>
		/// Same three entries as ErrorCurrentTypeList, except that "3" is gated by IsNotWHG instead
		/// of IsNotSilOrWhg.
		/// </summary>
		[DtmFunction("Stromausgang: Verhalten bei Störung")]
		[UsedVariables("")]
		[UsedFunctions("IsNotWHG")]
		[DDExportableList]
		public override SelectionList ErrorCurrent2TypeList(DtmMethodArgument arg)
		{
			SelectionList sl = new SelectionList();
			sl.Items.AddExt(new SelctionListItem("0", "<= 3.6 mA"), null, null);			// wert == 0
			sl.Items.AddExt(new SelctionListItem("4", ">= 21 mA"), null, null);				// wert == 4
			// Changing the predicate here affects only the second output's list.
			sl.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("author1_sId_120109_100222")), new BoolFunction(this.IsNotWHG), arg);				// wert == 3

			return sl.FilterVisibleItems(arg.GenerateMaxEnumList);
		}

	

		/// <summary>
		/// Two fixed unit groups for the differential-pressure flow element characteristics. There
		/// is no predicate and no filtering, and the method is virtual so derived classes can
		/// replace the list.
		/// </summary>
		[DtmFunction("Messgrößen für Wirkdruckgeberkennwerte ")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public virtual SelectionList FlowUnitGroupList(DtmMethodArgument arg)
		{
			SelectionList sl = new SelectionList();
			// Values 8 and 9 are adjacent; labels come from the dictionary.
			sl.Items.AddExt(new SelctionListItem("8",	arg.Dictionary.Text("author1_sId_53")),	null, null);						// Durchfluss
			sl.Items.AddExt(new SelctionListItem("9",	arg.Dictionary.Text("author1_sId_54")),	null, null);						// Volumenstrom

			return sl;
		}

		/// <summary>
		/// Builds the diagnostic window content rather than a SelectionList: one block collection
		/// holding a single trend item.
		/// </summary>
		[DtmFunction("Diagnosewerte die im DTM-Gerätespeicherfenster angezeigt werden")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override MvItemInfoList DeviceMemoryWindowList(DtmMethodArgument arg)
		{
			// The sub-device id is built from arg.Context.DeviceTypeId, and its bus and measuring
			// types are read into locals.
			ZalvarenSubDeviceId subdev_id = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.BusTypes BusType = subdev_id.BusType;
			ZalvarenSubDeviceId.MeasuringTypes MeasType = subdev_id.MeasType;

			MvItemInfoList MvList = new MvItemInfoList();
			MvList.Blocks = new MvItemInfoListCollection();

			// The item key is "DeviceTrend", with a localized caption, and its ContentType is set
			// to "Value" before it is added to the blocks.
			MvItemInfo mvitem = new MvItemInfo("DeviceTrend", arg.Dictionary.Text("author2_sId_241"));
			mvitem.ContentType = "Value";
			MvList.Blocks.Add(mvitem);

			// The list always contains exactly the one block added above.
			return MvList;
		}
	}
}
