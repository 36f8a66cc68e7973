/*
 * Picks and describes device entries for P3Functions and answers many small device-type and
 * page-visibility questions. SelectServiceDtm3DeviceNode and CheckServiceDtmDeviceDetails both
 * work on a ServiceDTM3 XML description. The first reduces the Devices list to the single Device
 * that matches measurement type, bus, optional electronics variant and firmware version, and the
 * second rewrites OrderText values. Most other methods turn a sub-type ID string, or a parsed
 * ZalvarenSubDeviceId, into a yes/no answer by exact comparison against fixed ID lists, and
 * IsLockUnlockV2 combines several of those checks. The simulation helpers convert between
 * measured-value names, enable-parameter names and the Simulation_MeasuredValueSelection index,
 * while the Display and Colour methods derive page visibility from single variable values. No
 * fields are declared here; results come from arguments, DtmMethodArgument variables and calls to
 * other methods of the class.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
	using System;
	using System.Collections;
	using System.Xml;
	using System.Linq;
	using ZALVAREN.EddDtmSuite.Runtime;
	using ZALVAREN.EddDtmSuite.Runtime.Text;

	
	public partial class P3Functions : DtmMethodsBase
  {
  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("")]
  [UsedVariables("")]
  [UsedFunctions("DeviceVersionInfo.FromString")]
  public bool SelectServiceDtm3DeviceNode(string measTypeId,int busId,
    int electronicsVariant, bool filterElectronicsVariant,
			XmlDocument parameterDoc,
			int firmwareVersion,
			DtmContext context,
			TextProvider dictionary)
  {
    // refVersion ends up as the highest version among all matching Device nodes, whether or not
    // that version fits the firmware. It is used only in the error message shown when no node is
    // usable.
    DeviceVersionInfo refVersion = new DeviceVersionInfo(0, 0, 0);
    // currVersion holds the best candidate so far, which is the highest version not above
    // firmwareVersion. Starting at composite 0 lets the first qualifying node be taken.
    DeviceVersionInfo currVersion = new DeviceVersionInfo(0, 0, 0);
    XmlNode foundNode = null;
    // versionFound means a usable node was chosen. deviceFound means at least one node passed the
    // attribute filter, and it selects which of the two error messages is shown.
    bool versionFound = false;
    bool deviceFound = false;

    // Builds an XPath query for Device elements whose messprinzip and fieldbusType attributes
    // equal the arguments as text. For example, busId 3 becomes fieldbusType="3", so the attribute
    // must hold exactly that text.
    string searchString = "ServiceDTM3/Devices/Device" +
      "[@messprinzip=\"" + measTypeId + "\"" +
      " and " +
      "@fieldbusType=\"" + busId.ToString() + "\"]";

    // When filterElectronicsVariant is set, the same query gains a third attribute condition. When
    // it is false, the electronicsVariant argument has no effect.
    if(filterElectronicsVariant) searchString = "ServiceDTM3/Devices/Device" +
      "[@messprinzip=\"" + measTypeId + "\"" +
      " and " +
      "@fieldbusType=\"" + busId.ToString() + "\"" +
      " and " +
      "@electronicsVariant=\"" + electronicsVariant.ToString() + "\"]";

    // Trace: matching nodes have composites 100, 300 and 200 in document order, and
    // firmwareVersion is 250. refVersion becomes 300. currVersion goes to 100 and then to 200,
    // because 300 fails the not-above-firmware test. foundNode ends as the node with 200.
    foreach (XmlElement parNode in parameterDoc.SelectNodes(searchString))
    {
      deviceFound = true;

      // The version attribute is parsed with DeviceVersionInfo.FromString. After that, versions
      // are compared only through their Composite value.
      DeviceVersionInfo parVersion = DeviceVersionInfo.FromString(parNode.GetAttribute("version"));

      // The >= test lets a node with an equal version overwrite the maximum. This test ignores the
      // firmware, so refVersion tracks the highest version seen.
      if (parVersion.Composite >= refVersion.Composite)
      {
        refVersion = new DeviceVersionInfo(parVersion.Composite);
      }

      // Two bounds apply: not below the current best and not above the firmware. Because of >=, a
      // later node with the same composite replaces an earlier one.
      if (parVersion.Composite >= currVersion.Composite &&
        parVersion.Composite <= firmwareVersion)
      {
        currVersion = new DeviceVersionInfo(parVersion.Composite);
        foundNode = parNode;
        versionFound = true;
      }

      // An exact match with the firmware takes that node and ends the loop at once, so later nodes
      // are never examined. With firmwareVersion 300 in the trace above, the node with 200 is
      // never reached.
      if (parVersion.Composite == firmwareVersion)
      {
        currVersion = new DeviceVersionInfo(parVersion.Composite);
        foundNode = parNode;
        versionFound = true;
        break;
      }
    }

    //Die nicht gefundenen werden aus der xml entfernt, damit es keine doppelten Einträge gibt
    ArrayList allmyNodes = new ArrayList();

    // Every Device element is copied into a list, not only the matching ones. The removal below
    // therefore also drops devices of other measurement types, buses or variants, and it works on
    // a fixed list rather than on the document's live query result.
    foreach (XmlNode item in parameterDoc.SelectNodes("ServiceDTM3/Devices/Device"))
    {
      allmyNodes.Add(item);
    }


    if (versionFound)
    {
      // The Devices element is the parent from which all non-chosen entries are removed.
      var devicesNode = parameterDoc.SelectSingleNode("ServiceDTM3/Devices");

      for (int i = 0; i < allmyNodes.Count; i++)
      {
        // XmlNode does not override Equals, so this compares object identity. Only the very node
        // picked in the search loop survives, leaving Devices with exactly one Device child.
        if (!(foundNode).Equals((allmyNodes[i] as XmlNode)))
          devicesNode.RemoveChild(allmyNodes[i] as XmlNode);
      }
      allmyNodes.Clear();
    }
    else
    {
      // Some node matched the filter, but every matching version is above the firmware. The
      // message is given the firmware version and the highest available version, both formatted
      // through DeviceVersionInfo.
      if (deviceFound)
      {
        context.VvoFdtExclamationBox(dictionary.Text("jdoe_sId_314", new DeviceVersionInfo(firmwareVersion).ToString(), refVersion.ToString()));
      }
      else
      {
        // No Device matched the measurement type, bus and optional variant at all.
        context.VvoFdtExclamationBox(dictionary.Text("jdoe_sId_474"));
      }
      // On failure the document is left unchanged and false is returned, so callers must not
      // assume the Devices list was reduced.
      return false;
    }
    // True means parameterDoc now contains only the selected Device under ServiceDTM3/Devices.
    return true;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Bezeichnung der Elektronikvariante (VVO3 Parameter 233 EnumElectronicsVariant)")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public static string ElectronicsVariantName(int i)
  {
    // Maps an electronics variant number to its display name with a fixed table. Unlisted numbers,
    // including gaps such as 39 to 41, 47, 49, 51 to 63 and 65, and also 0, negatives and anything
    // above 69, return "---".
    if (i == 1) return "PS60HC";
    else if (i == 2) return "PS60HK";
    else if (i == 3) return "PS60HS";
    else if (i == 4) return "PS60PAC";
    else if (i == 5) return "PS60PAK";
    else if (i == 6) return "PS60PAS";
    else if (i == 7) return "PS60FFC";
    else if (i == 8) return "PS60FFK";
    else if (i == 9) return "PS60FFS";
    else if (i == 10) return "PLICSZEBVL";
    else if (i == 11) return "PLICSZEBVH";
    else if (i == 12) return "PS60WLH";
    else if (i == 13) return "PS60WLPA";
    else if (i == 14) return "PS60WLFF";
    else if (i == 15) return "FX80H";
    else if (i == 16) return "FX80HSIL";
    else if (i == 17) return "FX80PA";
    else if (i == 18) return "FX80FF";
    else if (i == 19) return "PLICSZEZSA";
    else if (i == 20) return "BR80H";
    else if (i == 21) return "BR80HSIL";
    else if (i == 22) return "BR80PA";
    else if (i == 23) return "BR80FF";
    else if (i == 24) return "BR80Z";
    else if (i == 25) return "BR80HK";
    else if (i == 26) return "BR80HKSIL";
    else if (i == 27) return "BR80PAK";
    else if (i == 28) return "BR80FFK";
    else if (i == 29) return "BR80ZK";
    else if (i == 30) return "PS60HW";
    else if (i == 31) return "PS60PAW";
    else if (i == 32) return "PS60FFW";
    else if (i == 33) return "FX80MB";
    else if (i == 34) return "PS64HW";
    else if (i == 35) return "BRPL-2L";
    else if (i == 36) return "BR18-2LE";
    else if (i == 37) return "BRPL-2LEB";
    else if (i == 38) return "BRPL-3L";
    else if (i == 42) return "DF80HSIL";
    else if (i == 43) return "DF80PA";
    else if (i == 44) return "DF80FF";
    else if (i == 45) return "DF80Z";
    else if (i == 46) return "BRPL-3LB";
    else if (i == 48) return "IMP-2LB";
    else if (i == 50) return "IMP-3LB";
    else if (i == 64) return "P24-3LB";
    else if (i == 66) return "TRAC80-H-SIL";
    else if (i == 67) return "PULSP4W-H-SIL";
    else if (i == 68) return "PULSP4K-H-SIL";
    else if (i == 69) return "PULSP4C-H-SIL";
    else return "---";
  }

	//**********************************************************
	//**********************   Function   **********************
	//**********************************************************
	[DtmFunctionAttribute("Prüft Bestelltexte auf unzulässige Characters und korrigiert diese")]
	[UsedVariables("")]
  [UsedFunctions("")]
  public override void CheckServiceDtmDeviceDetails(ref string xml)
  {
    // If the input is malformed, LoadXml throws an XmlException. The caller's string then stays
    // untouched, because it is assigned only at the end.
    XmlDocument doc = new XmlDocument();
    doc.LoadXml(xml);

    // Only OrderText elements directly under a Device are processed, and only their value
    // attribute.
    foreach (XmlElement node in doc.SelectNodes("ServiceDTM3/Devices/Device/OrderText"))
    {
      // A missing value attribute reads as an empty string. It is still written back, so the
      // element gains a value attribute holding whatever replaceChars returns for it.
      string orderText = node.GetAttribute("value");

      // Each call passes replaceChars a leading character, a following character and a replacement
      // character. The first three pairs match the two UTF-8 bytes of their replacement character
      // when each byte is read as a single Latin-1 character.
      orderText = replaceChars(orderText, '\u00C2', '\u00B0', '\u00B0');
      orderText = replaceChars(orderText, '\u00C2', '\u00BD', '\u00BD');
      orderText = replaceChars(orderText, '\u00C2', '\u00AE', '\u00AE');
      orderText = replaceChars(orderText, '\u00C3', '\u00B8', '\u00D8');

      // The corrected text goes back into the same attribute, which replaces the old value.
      node.SetAttribute("value", orderText);
    }

    // The ref string is overwritten only once, after every OrderText is processed. It receives the
    // whole document re-serialized, not just the changed attributes.
    xml = doc.OuterXml;
	}
		
	//**********************************************************
	//**********************   Function   **********************
	//**********************************************************
	[DtmFunctionAttribute("Messwertauswahl vorbelegen")]
  [UsedVariables("Simulation_MeasuredValueSelection")]
  [UsedFunctions("GetActiveSimulationName")]
  public virtual void PreEditSimulationMeasuredValueSelection(DtmMethodArgument arg)
  {
    // This is the enable-parameter name of the active simulation. A null result means no
    // simulation is active, and Simulation_MeasuredValueSelection is then left as it was.
    string parName = GetActiveSimulationName(arg);

    if (parName != null)
    {           
      // The default index depends on the device type: 0 in general, 31 for Trac sub-types and 37
      // for Swing sub-types. The two ID sets do not overlap, so at most one of these overrides
      // applies.
      int valId = 0;
      if (IsTrac(arg.Context.DeviceTypeId)) valId = 31;
      if (IsSwing(arg.Context.DeviceTypeId)) valId = 37;

      // A listed name always overrides the device default. For example, "Simulation_Level_Enable"
      // gives 6 on any device. An unlisted name on a Swing device keeps 37.
      switch (parName)
      {
        case "SimulationPhysical_Enable":
         case "Level_SimulationPhysical_Enable":
          valId = 0;
          break;
        case "SimulationPercent_Enable":
        case "Level_SimulationPercent_Enable":
          valId = 1;
          break;
        case "SimulationLinPercent_Enable":
        case "Level_SimulationLinPercent_Enable":
          valId = 2;
          break;
        case "Level_SimulationScaling_Enable":
          valId = 3;
          break;
        // Three different current-output enable names share index 4.
        case "SimulationCurrentOutput_Enable":        
        case "MainCurrentOutput_Simulation_Enable":
        case "SimulationCurrent_Enable":
          valId = 4;
          break;
        case"Simulation_ElectronicTemperature_Enable":
        case"Simulation_Temperature_Enable":
          valId = 5;
          break;
        case "Level_SimulationHeight_Enable":
        case "Simulation_Level_Enable":
          valId = 6;
          break;                
        // The PA and FF function-block names are paired, one pair per block: block 1 gives 7,
        // block 2 gives 8 and block 3 gives 9.
        case"PA_FB1_Simulate_Enabled":
        case "FF_FB1_Simulate_EnableDisable":
          valId = 7;
          break;
        case"PA_FB2_Simulate_Enabled":
        case "FF_FB2_Simulate_EnableDisable":
          valId = 8;
          break;
        case "PA_FB3_Simulate_Enabled":
        case "FF_FB3_Simulate_EnableDisable":          
          valId = 9;
          break;

        // These single-line cases map one name each. The numbers are not consecutive; 16 and 23
        // are not produced by this switch.
        case "Level_SimulationReliability_Enable": valId = 11; break;
        case "Simulation_Dielectricity_Enable": valId = 12; break;
        case "Interface_SimulationPhysical_Enable": valId = 13; break;
        case "Interface_SimulationPercent_Enable": valId = 14; break;
        case "Interface_SimulationLinPercent_Enable": valId = 15; break;
        case "Interface_SimulationHeight_Enable": valId = 17; break;
        case "Interface_SimulationReliability_Enable": valId = 18; break;
        case "Simulation_LayerThickness_Enable": valId = 19; break;
        case "SecondCurrentOutput_Simulation_Enable": valId = 20; break;
        case "SimulationSensorStaticPressureValue_Enable": valId = 21; break;
        case "SimulationFlow_Enable": valId = 22; break;
        case "Level_SimulationMeasurementRate_Enable": valId = 24; break;
        case "SimulationDensityValue_Enable": valId = 25; break;
        case "SimulationSensorTemperatureValue_Enable": valId = 26; break;

        case "SimulationDifferentialPressure_Enable": valId = 27; break;
        case "SimulationSwitchingState1_Enable":      valId = 28; break;
        case "SimulationSwitchingState2_Enable":      valId = 29; break;
        case "SensorInputVoltageSimulation_Enable": valId = 30; break;

        // On a Trac device this case yields 31, the same value as that device type's default.
        case "Simulation_PmtCounts_Enable":
          valId = 31;
          break;

        case "Simulation_ProcessValue_Enable":
          valId = 32;
          break;

        case "Simulation_PmtTemperature_Enable":
          valId = 33;
          break;

        case "Simulation_AplSignalNoiseRatio_Enable":
          valId = 34;
          break;
        case "Level_SimulationStage_Enable":
          valId = 35;
          break;
        case "SimulationCoverageState_Enable": valId = 36; break;

        // This case yields 37, the same value the Swing default already sets.
        case"SimulationFrequencyValue_Enable":
          valId = 37;
          break;
        case "SimulationAmplitude1ValuePercent_Enable":
          valId = 38;
          break;

        // The five PN function-block names map to the consecutive indices 39 to 43.
        case "PN_FB_Distance_Simulate_Enable":
          valId = 39;
          break;
        case "PN_FB_Level_Simulate_Enable":
          valId = 40;
          break;
        case "PN_FB_Volume_Simulate_Enable":
          valId = 41;
          break;
        case "PN_FB_Percent_Simulate_Enable":
          valId = 42;
          break;
        case "PN_FB_LinPercent_Simulate_Enable":
          valId = 43;
          break;

        case "Simulation_Density_Enable":
          valId = 44;
          break;
        case "Simulation_MassFlow_Enable":
          valId = 45;
          break;
        case "Simulation_VolumeFlowRate_Enable":
          valId = 49;
          break;
        case "Simulation_Load_Enable":
          valId = 50;
          break;
        // This name is matched exactly as written, without the _Enable suffix the other cases
        // carry.
        case "Simulation_BeltSpeed":
          valId = 51;
          break;

        case "Simulation_HighVoltage_Enable":
          valId = 52;
          break;
      }
      // The chosen index is written as an int. The variable must exist under this name for
      // GetVariable to be usable.
      arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt = valId;
    }
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************

  [DtmFunctionAttribute("Eigene Parameter zur Überprüfung für eine eingeschaltete Simulation")]
	[UsedVariables("")]
  [UsedFunctions("")]
  public virtual string GetSimulationValueName(DtmMethodArgument arg, string MwSimulationName)
  {
    // The empty string is returned for any name not listed, meaning no enable parameter is known
    // for that value.
    string result = "";

    switch (MwSimulationName)
    {
      // For the physical distance value, the enable-parameter name comes from
      // GetParNameSimulationPhysicalEnabled instead of a fixed string.
      case "Level_PhysicalDistanceAndHeightValues_Value1": 
        result = GetParNameSimulationPhysicalEnabled(); break;
      
      // The returned names are among those PreEditSimulationMeasuredValueSelection understands.
      // For example, Level_SimulationPercent_Enable maps to index 1 and
      // Level_SimulationLinPercent_Enable to index 2.
      case "Level_ProportionalValueAndLinValues_Value1": 
        result = "Level_SimulationPercent_Enable"; break;
      
      case "Level_ProportionalValueAndLinValues_Value2":
        result = "Level_SimulationLinPercent_Enable";
        break;

      // The main current value and the current value use different enable names.
      // PreEditSimulationMeasuredValueSelection maps both of them to index 4.
      case "MainCurrentValue_Value": 
        result = "MainCurrentOutput_Simulation_Enable"; break;
      
      case "CurrentValue_Value":
        result = "SimulationCurrentOutput_Enable"; break;

      // The stage and switching-state names map there to 35, 28 and 29.
      case "Level_StageValue_Value": 
        result = "Level_SimulationStage_Enable"; break;

      case "SwitchingState1_Value": 
        result = "SimulationSwitchingState1_Enable"; break;
      
      case "SwitchingState2_Value": 
        result = "SimulationSwitchingState2_Enable"; break;
    }

    return result;
	}
		
	//**********************************************************
	//**********************   Function   **********************
	//**********************************************************
	[DtmFunctionAttribute("")]
  [UsedVariables("UnitGroup_ScalingUnitGroup")]
  [UsedFunctions("AllScalingUnitsSel,ScalingUnitsList")]
  [DDExportableUnitList]
  public virtual SelectionList ScalingUnitSel(DtmMethodArgument arg)
  {
    // When the maximal enum list is requested, every scaling unit is returned through
    // AllScalingUnitsSel, whatever unit group is currently set.
    if (arg.GenerateMaxEnumList)
    {
      return AllScalingUnitsSel(arg);
    }
    else
    {
      // Otherwise the list is narrowed to the group index stored in UnitGroup_ScalingUnitGroup and
      // built by ScalingUnitsList.
      int unitGroupIndex = arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueInt;
      return ScalingUnitsList(arg, unitGroupIndex);
    }
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Farbe für die Anzeige zurückgeben")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public virtual int GetRangeColour(DtmMethodArgument arg, int range, string rgbColour)
  {
    // Returns 0 for every range and colour string. Derived classes can override it because it is
    // virtual.
    return 0;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Seite Bereich nur anzeigen, wenn mindestens 1 Bereich ausgewählt ist")]
  [UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
  [UsedFunctions("")]
  public virtual bool DisplayArea1Visible(DtmMethodArgument arg)
  {
    // The signalisation style works as a count minus one: value n makes areas 1 through n+1
    // visible. For example, 2 shows areas 1 to 3 and hides 4 and 5, and any negative value hides
    // all areas.
    int signalistionStyle = arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt;

    return signalistionStyle >= 0;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Seite Bereich nur anzeigen, wenn mindestens 2 Bereiche ausgewählt ist")]
  [UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
  [UsedFunctions("")]
  public virtual bool DisplayArea2Visible(DtmMethodArgument arg)
  {
    int signalistionStyle = arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt;

    // Area 2 needs a style value of 1 or more.
    return signalistionStyle >= 1;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Seite Bereich nur anzeigen, wenn mindestens 3 Bereiche ausgewählt ist")]
  [UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
  [UsedFunctions("")]
  public virtual bool DisplayArea3Visible(DtmMethodArgument arg)
  {
    int signalistionStyle = arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt;

    // Area 3 needs a style value of 2 or more.
    return signalistionStyle >= 2;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Seite Bereich nur anzeigen, wenn mindestens 4 Bereiche ausgewählt ist")]
  [UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
  [UsedFunctions("")]
  public virtual bool DisplayArea4Visible(DtmMethodArgument arg)
  {
    int signalistionStyle = arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt;

    // Area 4 needs a style value of 3 or more.
    return signalistionStyle >= 3;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Seite Bereich nur anzeigen, wenn mindestens 5 Bereiche ausgewählt ist")]
  [UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
  [UsedFunctions("")]
  public virtual bool DisplayArea5Visible(DtmMethodArgument arg)
  {
    int signalistionStyle = arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt;
    
    // Unlike the other areas, area 5 needs exactly 4. A value of 5 would show areas 1 to 4 but
    // hide area 5.
    return signalistionStyle == 4;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Farben nur anzeigen, wenn ColourSelection für Bereich 1 auf Individuell steht")]
  [UsedVariables("ColourSelectionCurrentOutputRange1_ColourSelection")]
  [UsedFunctions("")]
  public virtual bool ColourSelectionRange1Visible(DtmMethodArgument arg)
  {
    int colorSelection = arg.Variables.GetVariable("ColourSelectionCurrentOutputRange1_ColourSelection").ValueInt;

    // Colour fields for range 1 are shown only when the selection is 0, the value the attribute
    // calls Individuell. Any other value hides them.
    return colorSelection == 0;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Farben nur anzeigen, wenn ColourSelection für Bereich 2 auf Individuell steht")]
  [UsedVariables("ColourSelectionCurrentOutputRange2_ColourSelection")]
  [UsedFunctions("")]
  public virtual bool ColourSelectionRange2Visible(DtmMethodArgument arg)
  {
    int colorSelection = arg.Variables.GetVariable("ColourSelectionCurrentOutputRange2_ColourSelection").ValueInt;

    // Same rule for range 2: visible only at value 0.
    return colorSelection == 0;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Farben nur anzeigen, wenn ColourSelection für Bereich 3 auf Individuell steht")]
  [UsedVariables("ColourSelectionCurrentOutputRange3_ColourSelection")]
  [UsedFunctions("")]
  public virtual bool ColourSelectionRange3Visible(DtmMethodArgument arg)
  {
    int colorSelection = arg.Variables.GetVariable("ColourSelectionCurrentOutputRange3_ColourSelection").ValueInt;

    // Same rule for range 3: visible only at value 0.
    return colorSelection == 0;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Farben nur anzeigen, wenn ColourSelection für Bereich 4 auf Individuell steht")]
  [UsedVariables("ColourSelectionCurrentOutputRange4_ColourSelection")]
  [UsedFunctions("")]
  public virtual bool ColourSelectionRange4Visible(DtmMethodArgument arg)
  {
    int colorSelection = arg.Variables.GetVariable("ColourSelectionCurrentOutputRange4_ColourSelection").ValueInt;

    // Same rule for range 4: visible only at value 0.
    return colorSelection == 0;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Farben nur anzeigen, wenn ColourSelection für Bereich 5 auf Individuell steht")]
  [UsedVariables("ColourSelectionCurrentOutputRange5_ColourSelection")]
  [UsedFunctions("")]
  public virtual bool ColourSelectionRange5Visible(DtmMethodArgument arg)
  {
    int colorSelection = arg.Variables.GetVariable("ColourSelectionCurrentOutputRange5_ColourSelection").ValueInt;

    // Same rule for range 5: visible only at value 0.
    return colorSelection == 0;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  public static bool IsPuls(ZalvarenSubDeviceId id)
  {
    // Decides only on the parsed MeasType, not on the rest of the sub-device ID.
    if (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.puls)
    {
      return true;
    }
    return false;
  }
  
  /// <summary>
  /// Builds a ZalvarenSubDeviceId from the string and delegates to the typed overload, so both
  /// overloads give the same answer.
  /// </summary>
  public static bool IsPuls(string subDeviceId)
  {
    ZalvarenSubDeviceId id
      = new ZalvarenSubDeviceId(subDeviceId);

    return IsPuls(id);
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************

  public static bool IsFlex(ZalvarenSubDeviceId id)
  {
    // True only when MeasType is flex.
    if (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.flex)
    {
      return true;
    }
    return false;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************

  public static bool IsBar(ZalvarenSubDeviceId id)
  {
    // All three bar measuring types count: absolute, differential and relative.
    if (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barAbs ||
        id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif ||
        id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barRel)
    {
      return true;
    }
    return false;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************

  public static bool IsFlex(string subDeviceId)
  {
    // Parses the string and delegates, matching IsFlex(ZalvarenSubDeviceId).
    ZalvarenSubDeviceId id
      = new ZalvarenSubDeviceId(subDeviceId);

    return IsFlex(id);
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************

  public static bool IsBar(string subDeviceId)
  {
    // Parses the string and delegates, matching IsBar(ZalvarenSubDeviceId).
    ZalvarenSubDeviceId id
      = new ZalvarenSubDeviceId(subDeviceId);

    return IsBar(id);

  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************

  public static bool IsBar1x(string subDevTypeId)
  {
    // The ID checks compare exact strings, case-sensitive and without trimming. A null, padded or
    // otherwise formatted value falls to default and returns false.
    switch (subDevTypeId)
    {
      case "50110":
      case "51110":
        return true;

      default:
        return false;
    }

  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************

  public static bool IsBar80(string subDevTypeId)
  {
    // Four sub-type IDs count here.
    switch (subDevTypeId)
    {
      case "50180":
      case "51180":
      case "51181":
      case "52180":
        return true;

      default:
        return false;
    }

  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************

  public static bool IsDif80(string subDevTypeId)
  {
    // Five sub-type IDs count here.
    switch (subDevTypeId)
    {
      case "80180":
      case "84180":
      case "81180":
      case "81181":
      case "82180":
        return true;

      default:
        return false;
    }

  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************

  public static bool IsLockUnlockV2(string subDevTypeId)
  {
    // Returns true if the sub-type belongs to any of the listed families. Evaluation stops at the
    // first check that returns true.
    if (IsPuls2x(subDevTypeId) ||
        IsAura(subDevTypeId) ||
        IsBar1x(subDevTypeId) ||
        IsPuls4x(subDevTypeId) ||
        IsPuls42(subDevTypeId) ||
        IsPoint2x(subDevTypeId) ||
        IsSwing(subDevTypeId) ||
        IsIotTerminal(subDevTypeId) ||
        IsMetV2(subDevTypeId) ||
        IsTrac(subDevTypeId) ||
        IsSwing(subDevTypeId) ||
        IsAirG2(subDevTypeId))
    {
      return true;
    }
    return false;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  public static bool IsPoint2x(string subDevTypeId)
  {
    // 1000024 is also the only ID accepted by IsPoint24, so every IsPoint24 device is also an
    // IsPoint2x device.
    switch (subDevTypeId)
    {
      case "1000010":
      case "1000020":
      case "1000024":
        return true;

      default:
        return false;
    }
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  public static bool IsPoint24(string subDevTypeId)
  {
    // Accepts the single ID 1000024.
    switch (subDevTypeId)
    {
      case "1000024":
        return true;

      default:
        return false;
    }
  }
  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  public static bool IsSwing(string subDevTypeId)
  {
    // Also used by PreEditSimulationMeasuredValueSelection to choose the default index 37.
    switch (subDevTypeId)
    {
      case "1011110":
      case "1010110":
        return true;

      default:
        return false;
    }
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************

  public static bool IsIotTerminal(string subDevTypeId)
  {
    // Accepts the single ID 163011.
    switch (subDevTypeId)
    {
      case "163011":
        return true;

      default:
        return false;
    }

  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************

  public static bool IsFmcw(ZalvarenSubDeviceId id)
  {
    // True only when MeasType is fmcw.
    if (id.MeasType == ZalvarenSubDeviceId.MeasuringTypes.fmcw)
    {
      return true;
    }
    return false;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************

  public static bool IsFmcw(string subDeviceId)
  {
    // Parses the string and delegates to the typed overload.
    ZalvarenSubDeviceId id
      = new ZalvarenSubDeviceId(subDeviceId);

    return IsFmcw(id);
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************

  public static bool IsMetV2(string subDeviceId)
  {
    string[] s = {"162140", "162160", "162340", "162360", "162840", "162860" };
    // Enumerable.Contains compares with the default string equality, so a null ID returns false
    // because the array holds no null.
    return s.Contains(subDeviceId);
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("PULS P3 unabhängig vom Bustyp angeschlossen?")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public static bool IsPulsP3(string subDevTypeId)
  {
    // Accepts 28 IDs: 10171 plus nine suffixes under each of the 11, 12 and 14 prefixes. 11164 and
    // 11169 are not in the list; they are handled by IsPuls64 and IsPuls69.
    switch (subDevTypeId)
    {
      case "10171":
      case "11171":
      case "11161":
      case "11162":
      case "11163":
      case "11165":
      case "11166":
      case "11167":
      case "11168":
      case "11172":
      case "12171":
      case "12161":
      case "12162":
      case "12163":
      case "12165":
      case "12166":
      case "12167":
      case "12168":
      case "12172":
      case "14171":
      case "14161":
      case "14162":
      case "14163":
      case "14165":
      case "14166":
      case "14167":
      case "14168":
      case "14172":
        return true;
      default:
        return false;
    }
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("PULS 69 unabhängig vom Bustyp angeschlossen?")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public static bool IsPuls69(string subDevTypeId)
  {
    // Accepts the 169 suffix under the 11, 12 and 14 prefixes.
    switch (subDevTypeId)
    {
      case "11169":
      case "12169":
      case "14169":
        return true;
      default:
        return false;
    }
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("PULS 64 unabhängig vom Bustyp angeschlossen?")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public static bool IsPuls64(string subDevTypeId)
  {
    // Accepts only 11164.
    switch (subDevTypeId)
    {
      case "11164":
        return true;
      default:
        return false;
    }
  }
  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("VEGAPULS 20/30 series")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public static bool IsPuls2x(string subDevTypeId)
  {

    // Accepts six IDs. This is one of the families checked by IsLockUnlockV2.
    switch (subDevTypeId)
    {
      case "10110":
      case "11120":
      case "10111":
      case "11121":
      case "15121":
      case "17121":
        return true;
      default:
        return false;
    }
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("VEGAPULS Air 40 series")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public static bool IsAura(string subDevTypeId)
  {
    // Accepts only 10112.
    switch (subDevTypeId)
    {
      case "10112":
        return true;
      default:
        return false;
    }
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("VEGAPULS Air G2")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public static bool IsAirG2(string subDevTypeId)
  {
    // Accepts only 10212.
    switch (subDevTypeId)
    {
      case "10212":
        return true;
      default:
        return false;
    }
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Puls 6X series (Generation 4)")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public static bool IsPuls4x(string subDevTypeId)
  {
    // Accepts five IDs. 18260 and 19260 are the ones IsProfinet and IsEthernetIP pick out
    // individually.
    switch (subDevTypeId)
    {
      case "11260":
      case "12260":
      case "14260":
      case "18260":
      case "19260":
        return true;
      default:
        return false;
    }
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Puls 6X series (Generation 4) Profinet (nicht in der Suite verwenden)")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public static bool IsProfinet(string subDevTypeId)
  {
    // Accepts only 18260, which is also part of IsPuls4x.
    switch (subDevTypeId)
    {
      case "18260":
        return true;
      default:
        return false;
    }
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Puls 6X series (Generation 4) Profinet oder Ethernet/IP (nicht in der Suite verwenden)")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public static bool IsApl(string subDevTypeId)
  {
    // True for 18260 or 19260.
    return IsProfinet(subDevTypeId) || IsEthernetIP(subDevTypeId);
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Puls 6X series (Generation 4) Profinet")]
  [UsedVariables("")]
  [UsedFunctions("IsProfinet")]
  public bool IsProfinetDevice(string subDevTypeId)
  {
    // Non-static wrapper that forwards to the static IsProfinet.
    return IsProfinet(subDevTypeId);
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Puls 6X series (Generation 4) Ethernet IP (nicht in der Suite verwenden)")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public static bool IsEthernetIP(string subDevTypeId)
  {
    // Accepts only 19260, which is also part of IsPuls4x.
    switch (subDevTypeId)
    {
      case "19260":
        return true;
      default:
        return false;
    }
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Puls 6X series (Generation 4) Ethernet IP")]
  [UsedVariables("")]
  [UsedFunctions("IsEthernetIP")]
  public bool IsEthernetIPDevice(string subDevTypeId)
  {
    // Non-static wrapper that forwards to the static IsEthernetIP.
    return IsEthernetIP(subDevTypeId);
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Puls 42  (FA Radar)")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public static bool IsPuls42(string subDevTypeId)
  {
    // Accepts only 10142.
    switch (subDevTypeId)
    {
      case "10142":
        return true;
      default:
        return false;
    }
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("VEGATRAC X")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public static bool IsTrac(string subDevTypeId)
  {
    // Four IDs count here. PreEditSimulationMeasuredValueSelection uses this check to choose the
    // default index 31.
    switch (subDevTypeId)
    {
      case "1021180":
      case "1022180":
      case "1024180":
      case "1025180":
        return true;

      default:
        return false;
    }
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Neuer Zugriffschutz ohne übertragen des Geräteentsperrcodes")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public virtual bool IsAccesProtectionV2()
  {
    // The virtual default reports false; derived classes can override it.
    return false;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Gerät mit Echtzeituhr")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public virtual bool IsTimeUploadSupported()
  {
    // The virtual default reports true.
    return true;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Gerät mit spezieller Optimierung für Diagnosewerte")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public virtual bool IsDynamicDiagnosesSupported()
  {
    // The virtual default reports true.
    return true;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Werte, die einen Wert aus der zugeordneten Liste erhalten sollen")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public virtual bool IsMeasuredValueListFunction(string parName)
  {
    // The virtual default returns false for every parameter name.
    return false;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Nur anzeigen bei generischer Darstellung (z.B. App oder EDD)")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public bool IsGenericView(DtmMethodArgument arg)
  {
    // The answer is taken directly from the context's IsApp flag.
    return arg.Context.IsApp;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Nur anzeigen bei Geräten mit Lin.-Prozent Wert")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public override bool IsMeasuredValueBarGraphVisible(DtmMethodArgument arg)
  {
    // This override returns true for every device and argument.
    return true;
  }

  //**********************************************************
  //**********************   Function   **********************
  //**********************************************************
  [DtmFunctionAttribute("Nur anzeigen bei Flex 80 Trennschicht")]
  [UsedVariables("")]
  [UsedFunctions("")]
  public override bool IsMeasuredValueInterfaceBarGraphVisible(DtmMethodArgument arg)
  {
    // The interface bar graph is shown only when IsInterfaceApp reports true for this argument.
    if (IsInterfaceApp(arg))
      return true;

    return false;
  }
}
}
