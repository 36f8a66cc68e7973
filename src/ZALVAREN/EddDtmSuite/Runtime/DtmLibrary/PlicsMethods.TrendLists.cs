/*
 * Builds the option lists that the configuration, trend and diagnosis pages offer for a device,
 * plus one post-edit step for single-value simulation. Each list method creates a new
 * SelectionList and reads the device identity through ZalvarenSubDeviceId. Where needed it also
 * reads instance variables such as ApplicationType or the approval flags. It then adds value/label
 * items in the order they are to be shown and returns the list. Depending on the method, the
 * identity comes from arg.Context.DeviceTypeId or from the SubDeviceType variable, and branches
 * are chosen first by bus type, then by measuring type. Labels are literal strings, dictionary
 * texts fetched with arg.Dictionary.Text, or text ids handed with the dictionary to the item
 * constructor, and PostEditSimulationEnabled is the one member here that assigns instance
 * variables.
 */
using System.Collections.Generic;

using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
public partial class PlicsMethods : DtmMethodsBase 
{

    #region Grundeinstellungen:Ausgang

    /// <summary>
    /// Offers the failure-behaviour choices for the current output from the ApprovalWhg and
    /// ApprovalSil flags. Traced cases: Whg set and Sil clear gives "1" (22 mA) and "5" (20.5 mA);
    /// both set gives only "1"; neither set gives "1", "2", "5" and "6"; only Sil set gives "1"
    /// and, depending on measuring type and firmware, "6". Value "1" is the one entry every
    /// combination offers.
    /// </summary>
    [DtmFunction("")]
    [UsedVariables("ApprovalWhg,ApprovalSil,FirmwareVersion")]
    [UsedFunctions("")]
    public virtual SelectionList StromausgangStoerverhalten(DtmMethodArgument arg)
    {
        #region Variablen

        // A flag counts as set only when its string value is exactly "1"; "0", an empty string or
        // any other text leave it false.
        bool bWhg = arg.Variables.GetVariable("ApprovalWhg").ValueStr == "1";
        bool bSil = arg.Variables.GetVariable("ApprovalSil").ValueStr == "1";

        SelectionList olList = new SelectionList();

        #endregion

        #region Hauptteil

        // The Whg branch wins when both flags are set, so a Whg device with Sil never reaches the
        // firmware check below and never gets the "6" option.
        if (bWhg == true)           //  WHG Gerät
        {
            olList.Items.Add(new SelctionListItem("1", "22 mA"));
            if (bSil == false)
            {
                olList.Items.Add(new SelctionListItem("5", "20.5 mA"));
            }
        }
        else
        {
            if (bSil == true)       // Sil EXE
            {
                olList.Items.Add(new SelctionListItem("1", "22 mA"));
                // Unlike StromausgangKennlinie, this method takes the device type from the
                // context's DeviceTypeId rather than from the SubDeviceType variable.
                ZalvarenSubDeviceId olDevice = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
                // bis Firmware 3.25 gibt es bei den Radarprodukten keine 3,6mA im SIL Modus
                if (olDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.cap)
                {
                    // MeasType cap devices get the "6" option without a firmware check; every
                    // other measuring type has to pass the version test below.
                    olList.Items.Add(new SelctionListItem("6", "< 3.6 mA"));
                }
                else
                {
                    string sFWVersion = arg.Variables.GetVariable("FirmwareVersion").ValueStr;
                    DeviceVersionInfo olFWVersion = new DeviceVersionInfo(sFWVersion);
                    // The composite must reach 3025000: a device whose composite is 3024999 lists
                    // only "1", while one at 3025000 or above also lists "6".
                    if (olFWVersion.Composite >= 3025000)
                    {
                        olList.Items.Add(new SelctionListItem("6", "< 3.6 mA"));
                    }
                }
            }
            else                    // normales Gerät
            {
                olList.Items.Add(new SelctionListItem("1", "22 mA"));
                // This is the only entry in the method whose label comes from the dictionary; the
                // mA labels are literal strings and are not localized.
                olList.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("3572")));
                olList.Items.Add(new SelctionListItem("5", "20.5 mA"));
                olList.Items.Add(new SelctionListItem("6", "< 3.6 mA"));
            }

        }

        #endregion

        return olList;
       }



    /// <summary>
    /// Offers the current-output characteristic choices. barDif devices ignore ApprovalWhg
    /// entirely, while every other measuring type always gets "33" and gets "35" only when
    /// ApprovalWhg is not "1". Only barDif with ApplicationType 2 looks at LinearisationTypeSel,
    /// and it adds the extra values "40" and "39" only for selections 9 and 10.
    /// </summary>
    [DtmFunction("")]
    [UsedVariables("ApprovalWhg,SubDeviceType,ApplicationType,LinearisationTypeSel")]
    [UsedFunctions("")]
    public virtual SelectionList StromausgangKennlinie(DtmMethodArgument arg)
    {
        #region Variablen

        bool bWhg = arg.Variables.GetVariable("ApprovalWhg").ValueStr == "1";
        // The device type is parsed from the SubDeviceType instance variable, so the list follows
        // that variable rather than the context's DeviceTypeId.
        ZalvarenSubDeviceId olDevice = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

        SelectionList olList = new SelectionList();

        #endregion

        #region Hauptteil

        switch (olDevice.MeasType)
        {
            case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                {
                    // LinearisationTypeSel values other than 0, 3, 128, 9 and 10 match no case, so
                    // the method then returns an empty list.
                    switch (arg.Variables.GetVariable("LinearisationTypeSel").ValueInt)
                    {
                        case 0:
                        case 3:
                        case 128:
                            olList.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("7059")));
                            olList.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("3570")));
                            break;
                        case 9:
                        case 10:
                            olList.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("7059")));
                            olList.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("3570")));
                            // "40" is added before "39", so the list order is not numeric.
                            olList.Items.Add(new SelctionListItem("40", arg.Dictionary.Text("editorA_sId_67")));
                            olList.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("editorA_sId_66")));
                            break;
                    }
                }
                else
                {
                    // Any ApplicationType other than 2 yields the same two entries as
                    // linearisation 0, 3 or 128.
                    olList.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("7059")));
                    olList.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("3570")));
                }
                break;
            default:
                olList.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("7059")));
                // For a Whg device of any type other than barDif, the list holds the single entry
                // "33".
                if (bWhg == false)
                    olList.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("3570")));
                break;
        }

        #endregion

        return olList;
    }


    #endregion

    #region Grundeinstellungen:Hilfsfunktionen

    /// <summary>
    /// Fixed two-entry list that takes no argument and is marked DDExportableList. Its values "1"
    /// and "2" do not overlap with "3" and "4" in StromausgangMaxstrom, so all four values stay
    /// distinct across both lists.
    /// </summary>
    [DtmFunction("")]
    [UsedVariables("")]
    [UsedFunctions("")]
    [DDExportableList]
  	public SelectionList StromausgangMinstrom()
    {
        #region Variablen

        SelectionList olList = new SelectionList();

        #endregion

        #region Hauptteil

           olList.Items.Add(new SelctionListItem("1", "3.8 mA"));
           olList.Items.Add(new SelctionListItem("2", "4 mA"));

        #endregion

        return olList;
    }

  /// <summary>
  /// Companion to StromausgangMinstrom, likewise fixed and argument-free; its values continue the
  /// numbering at "3" and "4".
  /// </summary>
  [DtmFunction("")]
  [UsedVariables("")]
  [UsedFunctions("")]
  [DDExportableList]
  public SelectionList StromausgangMaxstrom()
  {
      #region Variablen

      SelectionList olList = new SelectionList();

      #endregion

      #region Hauptteil

          olList.Items.Add(new SelctionListItem("3", "20 mA"));
          olList.Items.Add(new SelctionListItem("4", "20.5 mA"));

      #endregion

      return olList;
  }
    #endregion

    #region Gerätetrend

    /// <summary>
    /// Builds the measured-value choices for the device trend page. The outer switch picks by bus
    /// type (three HART variants, pb and ff), and the inner switch picks by measuring type; any
    /// other bus type returns an empty list. Within a bus type, the label of value "0" and the
    /// presence of several entries depend on LevelValueVisible, ApplicationType, unit variables and
    /// DeviceTypeNo. The pb and ff lists get further trailing entries after the inner switch.
    /// </summary>
    [DtmFunction("Messwertliste für die Seite Gerätetrend")]
    [UsedVariables("ApplicationType,DeviceUnit,PaSecondaryValue2Unit,FfSecondaryValue2Unit")]
    [UsedFunctions("LevelValueVisible,GetDIFLabelIdPrimaryValue")]
    public SelectionList GTrendMesswertAuswahl(DtmMethodArgument arg)
    {
        #region Variablen

        SelectionList olList = new SelectionList();
        // Bus and measuring type are read once from the context's DeviceTypeId and reused at both
        // switch levels.
        ZalvarenSubDeviceId olDeviceTypID = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

        ZalvarenSubDeviceId.BusTypes bustype = olDeviceTypID.BusType;
        ZalvarenSubDeviceId.MeasuringTypes measurtype = olDeviceTypID.MeasType;

        // Only assigned and read in the HART cap branch.
        int iUnit;
        #endregion

        #region Hauptteil

        switch (bustype)
        {
            #region HART-Geräte
            case ZalvarenSubDeviceId.BusTypes.hart4L:
            case ZalvarenSubDeviceId.BusTypes.hart2L1:
            case ZalvarenSubDeviceId.BusTypes.hart2L2:
                switch (measurtype)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                        // Value "0" keeps the same id, but its label depends on LevelValueVisible;
                        // pressure types use label "10144" when that check returns false.
                        if (LevelValueVisible(arg.Variables))
                            olList.Items.Add(new SelctionListItem("0", "2003", arg.Dictionary));
                        else
                            olList.Items.Add(new SelctionListItem("0", "10144", arg.Dictionary));

                        olList.Items.Add(new SelctionListItem("1", "9", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("2", "11", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("4", "18", arg.Dictionary));
                        // DeviceTypeNo is compared as a string, so only the exact text "150"
                        // matches; that device type lists values 0, 1, 2 and 4 without "3".
                        if (olDeviceTypID.DeviceTypeNo != "150")
                            olList.Items.Add(new SelctionListItem("3", "10", arg.Dictionary));
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        // barDif uses label "10139" instead of "10144" when LevelValueVisible
                        // returns false.
                        if (LevelValueVisible(arg.Variables))
                            olList.Items.Add(new SelctionListItem("0", "2003", arg.Dictionary));
                        else
                            olList.Items.Add(new SelctionListItem("0", "10139", arg.Dictionary));
                        if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)     // Durchfluss gewählt
                        {
                            olList.Items.Add(new SelctionListItem("1", "editorB_sId_124", arg.Dictionary));    // Massendurchfluss
                            // The label id for value "2" is computed by GetDIFLabelIdPrimaryValue
                            // and then resolved through the dictionary like the literal ids.
                            olList.Items.Add(new SelctionListItem("2", GetDIFLabelIdPrimaryValue(arg), arg.Dictionary));     // Volumendurchfluss (auf der basis von Kl)
                            // Value "17" appears only with ApplicationType 2; otherwise values "1"
                            // and "2" carry the plain labels "9" and "11".
                            olList.Items.Add(new SelctionListItem("17", "57", arg.Dictionary));
                        }
                        else
                        {
                            olList.Items.Add(new SelctionListItem("1", "9", arg.Dictionary));
                            olList.Items.Add(new SelctionListItem("2", "11", arg.Dictionary));
                        }
                        olList.Items.Add(new SelctionListItem("4", "18", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("3", "10", arg.Dictionary));
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                        if (LevelValueVisible(arg.Variables))
                            olList.Items.Add(new SelctionListItem("0", "2003", arg.Dictionary));
                        else
                        {
                            // DeviceUnit is parsed only when LevelValueVisible returns false;
                            // int.Parse throws FormatException on non-numeric text, so on this
                            // path the variable must hold a decimal integer string.
                            iUnit = int.Parse(arg.Variables.GetVariable("DeviceUnit").ValueStr);
                            // 0x0099 equals 153, so a DeviceUnit string of "153" selects label
                            // "176"; any other number gives label "2003", the same as when the
                            // level value is visible.
                            if (iUnit == 0x0099)
                                olList.Items.Add(new SelctionListItem("0", "176", arg.Dictionary));
                            else
                                olList.Items.Add(new SelctionListItem("0", "2003", arg.Dictionary));
                        }
                        olList.Items.Add(new SelctionListItem("1", "9", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("2", "11", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("4", "18", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("3", "10", arg.Dictionary));
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.puls:
                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                    case ZalvarenSubDeviceId.MeasuringTypes.flex:
                        // Of puls, son and flex, only flex with DeviceTypeNo "67" takes the
                        // four-entry form, which lists "7" before "0"; the other form lists "0"
                        // first.
                        if ((measurtype == ZalvarenSubDeviceId.MeasuringTypes.flex) && (olDeviceTypID.DeviceTypeNo == "67"))  //Levelmeasument in case of EL-Sensor and choosen Application level separatio
                        {
                            olList.Items.Add(new SelctionListItem("7", "131", arg.Dictionary));//"Füllstand"
                            olList.Items.Add(new SelctionListItem("0", "130", arg.Dictionary));//"Distanz"
                            olList.Items.Add(new SelctionListItem("14", "129", arg.Dictionary));//"Grenzflächenhöhe"
                            olList.Items.Add(new SelctionListItem("13", "editorA_sId_825", arg.Dictionary));//"Emulgathaftigkeit"
                        }
                        else
                        {
                            olList.Items.Add(new SelctionListItem("0", "8", arg.Dictionary)); //Distanz
                            olList.Items.Add(new SelctionListItem("7", "2003", arg.Dictionary));//Füllstand
                        }
                        // These four entries follow either form, so a flex "67" HART device ends
                        // with eight entries and the other types with six.
                        olList.Items.Add(new SelctionListItem("1", "9", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("2", "11", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("4", "18", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("3", "10", arg.Dictionary));
                        break;
                }
                break;
            #endregion
            #region PB-Geräte
            case ZalvarenSubDeviceId.BusTypes.pb:
                switch (measurtype)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                        // Unlike HART, pb pressure types use label "47" for value "0" and "46" for
                        // value "1".
                        olList.Items.Add(new SelctionListItem("0", "47", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("1", "46", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("2", "48", arg.Dictionary));
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        olList.Items.Add(new SelctionListItem("0", "editorA_sId_129", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("1", "editorA_sId_130", arg.Dictionary));
                        // As on HART, the label id for value "2" comes from
                        // GetDIFLabelIdPrimaryValue, but on pb it is added for every
                        // ApplicationType, not only 2.
                        olList.Items.Add(new SelctionListItem("2", GetDIFLabelIdPrimaryValue(arg), arg.Dictionary));
                        if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2) // Durchfluss gewählt
                            olList.Items.Add(new SelctionListItem("17", "57", arg.Dictionary));
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                        // Both outcomes use label "46"; only the value differs. It is "0" when
                        // PaSecondaryValue2Unit parses to 0x0099 (153) and "7" otherwise, and the
                        // string must be a decimal integer or int.Parse throws.
                        if (int.Parse(arg.Variables.GetVariable("PaSecondaryValue2Unit").ValueStr) == 0x0099) //Prozent
                            olList.Items.Add(new SelctionListItem("0", "46", arg.Dictionary));
                        else
                            olList.Items.Add(new SelctionListItem("7", "46", arg.Dictionary));

                        olList.Items.Add(new SelctionListItem("1", "47", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("2", "48", arg.Dictionary));
                        break;
                    // The default covers puls, son, flex and any other measuring type; the flex
                    // and DeviceTypeNo "67" test inside it picks the four-entry form just as on
                    // HART.
                    default:
                        if ((measurtype == ZalvarenSubDeviceId.MeasuringTypes.flex) && (olDeviceTypID.DeviceTypeNo == "67"))  //Levelmeasument in case of EL-Sensor and choosen Application level separatio
                        {
                            olList.Items.Add(new SelctionListItem("7", "131", arg.Dictionary));//"Füllstand"
                            olList.Items.Add(new SelctionListItem("0", "130", arg.Dictionary));//"Distanz"
                            olList.Items.Add(new SelctionListItem("14", "129", arg.Dictionary));//"Grenzflächenhöhe"
                            olList.Items.Add(new SelctionListItem("13", "editorA_sId_825", arg.Dictionary));//"Emulgathaftigkeit"
                        }
                        else
                        {
                            olList.Items.Add(new SelctionListItem("7", "2003", arg.Dictionary));
                            olList.Items.Add(new SelctionListItem("0", "46", arg.Dictionary));
                        }
                    olList.Items.Add(new SelctionListItem("1", "47", arg.Dictionary));
                    olList.Items.Add(new SelctionListItem("2", "48", arg.Dictionary));
                        break;
                }
                // These two entries are appended after every pb measuring-type branch, so each pb
                // list ends with "12" and then "11".
                olList.Items.Add(new SelctionListItem("12", "3741", arg.Dictionary));
                olList.Items.Add(new SelctionListItem("11", "3800", arg.Dictionary));
                break;

            #endregion

            #region FF-Geräte
            // The ff branch mirrors pb entry for entry, except that cap reads
            // FfSecondaryValue2Unit and the trailing entries differ.
            case ZalvarenSubDeviceId.BusTypes.ff:
                switch (measurtype)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                        olList.Items.Add(new SelctionListItem("0", "47", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("1", "46", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("2", "48", arg.Dictionary));
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                        olList.Items.Add(new SelctionListItem("0", "editorA_sId_129", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("1", "editorA_sId_130", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("2", GetDIFLabelIdPrimaryValue(arg), arg.Dictionary));
                        if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)
                            olList.Items.Add(new SelctionListItem("17", "57", arg.Dictionary));
                        break;
                    case ZalvarenSubDeviceId.MeasuringTypes.cap:
                        if (int.Parse(arg.Variables.GetVariable("FfSecondaryValue2Unit").ValueStr) == 0x0099) //Prozent
                            olList.Items.Add(new SelctionListItem("0", "46", arg.Dictionary));
                        else
                            olList.Items.Add(new SelctionListItem("7", "46", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("1", "47", arg.Dictionary));
                        olList.Items.Add(new SelctionListItem("2", "48", arg.Dictionary));
                        break;
                        default: 
                        if ((measurtype == ZalvarenSubDeviceId.MeasuringTypes.flex) && (olDeviceTypID.DeviceTypeNo == "67"))  //Levelmeasument in case of EL-Sensor and choosen Application level separatio
                        {
                            olList.Items.Add(new SelctionListItem("7", "131", arg.Dictionary));//"Füllstand"
                            olList.Items.Add(new SelctionListItem("0", "130", arg.Dictionary));//"Distanz"
                            olList.Items.Add(new SelctionListItem("14", "129", arg.Dictionary));//"Grenzflächenhöhe"
                            olList.Items.Add(new SelctionListItem("13", "editorA_sId_825", arg.Dictionary));//"Emulgathaftigkeit"
                        }
                        else
                        {
                            olList.Items.Add(new SelctionListItem("7", "2003", arg.Dictionary));
                            olList.Items.Add(new SelctionListItem("0", "46", arg.Dictionary));
                        }
                    olList.Items.Add(new SelctionListItem("1", "47", arg.Dictionary));
                    olList.Items.Add(new SelctionListItem("2", "48", arg.Dictionary));
                        break;
                }

                // Every ff list gets "6" and "8"; "9" follows only for the three pressure types
                // and son.
                olList.Items.Add(new SelctionListItem("6", "120", arg.Dictionary));
                olList.Items.Add(new SelctionListItem("8", "121", arg.Dictionary));
                // This second switch on the same measuring type is needed because "9" must come
                // after the shared "6" and "8" entries and applies to a different grouping than
                // the first switch.
                switch (measurtype)
                {
                    case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                    case ZalvarenSubDeviceId.MeasuringTypes.son:
                        olList.Items.Add(new SelctionListItem("9", "122", arg.Dictionary));
                        break;
                }
                break;
            #endregion
        }

        #endregion

        return olList;
    }

    /// <summary>
    /// Three fixed recording modes with values "0" to "2"; the argument is used only for the
    /// dictionary lookups of their labels.
    /// </summary>
    [DtmFunction("")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public SelectionList GTrendAufzeichnungsmodus( DtmMethodArgument arg)
    {
         #region Variablen

        SelectionList olList = new SelectionList();

        #endregion

        #region Hauptteil

        olList.Items.Add( new SelctionListItem("0", arg.Dictionary.Text("e9")));
        olList.Items.Add( new SelctionListItem("1", arg.Dictionary.Text("e10")));
        olList.Items.Add( new SelctionListItem("2", arg.Dictionary.Text("sId_2")));

        #endregion

        return olList;
    }


 
   /// <summary>
   /// Takes the instance variables directly instead of a DtmMethodArgument and derives the
   /// measuring type from SubDeviceType. Each value is the interval in seconds behind its literal
   /// label, for example "600" is 10 × 60 for "10min" and "21600" is 6 × 3600 for "6h".
   /// </summary>
   [DtmFunction("")]
    [UsedVariables("SubDeviceType")]
    [UsedFunctions("")]
    public SelectionList GTrendZeitrasterAuswahl( InstanceVariables deviceData)
    {
	    #region Variablen

        ZalvarenSubDeviceId olDeviceTypID = new ZalvarenSubDeviceId(deviceData.GetVariable("SubDeviceType").ValueStr);
        ZalvarenSubDeviceId .MeasuringTypes measurtype = olDeviceTypID.MeasType;
        SelectionList olList = new SelectionList();

        #endregion

        #region Hauptteil
	
	    // Pressure types start the raster at 1 s and all other types at 3 s; the remaining eight
	    // entries, from 10 s to 12 h, are shared.
	    switch (measurtype)
        {
            case ZalvarenSubDeviceId.MeasuringTypes.barRel:
            case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
            case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                olList.Items.Add(new SelctionListItem("1", "1s"));
                break;
            default:
                olList.Items.Add(new SelctionListItem("3", "3s"));
                break;
        }
        olList.Items.Add(new SelctionListItem("10", "10s"));
        olList.Items.Add(new SelctionListItem("30", "30s"));
        olList.Items.Add(new SelctionListItem("60", "1min"));
        olList.Items.Add(new SelctionListItem("180", "3min"));
        olList.Items.Add(new SelctionListItem("600", "10min"));
        olList.Items.Add(new SelctionListItem("3600", "1h"));
        olList.Items.Add(new SelctionListItem("21600", "6h"));
        olList.Items.Add(new SelctionListItem("43200", "12h"));

        #endregion
        
        return olList;
    }


  
    /// <summary>
    /// Value "0" carries the comparison "&gt;" and "1" carries "&lt;"; the labels are literal
    /// symbols and need no dictionary.
    /// </summary>
    [DtmFunction("")]
    [UsedVariables("")]
    [UsedFunctions("")]
    public SelectionList GTrendStartStoppBedingung()
    {
        #region Variablen

        SelectionList olList = new SelectionList();
      
        #endregion

        #region Hauptteil

        olList.Items.Add( new SelctionListItem("0", ">"));
        olList.Items.Add( new SelctionListItem("1", "<"));

        #endregion

        return olList;
    }
    #endregion

    #region Diagnose

    #region Grundeinstellungen

    /// <summary>
    /// Offers the fault-signal actions by measuring type. Only puls, son and flex produce entries,
    /// so every other type receives an empty list, and flex gets "0" and "3" but not "1" and "2".
    /// </summary>
    [DtmFunction("")]
    [UsedVariables("SubDeviceType")]
    [UsedFunctions("")]
    public virtual SelectionList StoersignalAktion(DtmMethodArgument arg)
    {
        SelectionList olList= new SelectionList();

        // As in StromausgangKennlinie, the type comes from the SubDeviceType variable.
        ZalvarenSubDeviceId olDevice = new ZalvarenSubDeviceId( arg.Variables.GetVariable("SubDeviceType").ValueStr );

        switch (olDevice.MeasType)
        {
            case ZalvarenSubDeviceId.MeasuringTypes.puls:
            case ZalvarenSubDeviceId.MeasuringTypes.son:
            {
                olList.Items.Add( new SelctionListItem ("0", arg.Dictionary.Text ("2062")));
                olList.Items.Add( new SelctionListItem ("1", arg.Dictionary.Text ("2064")));
                olList.Items.Add( new SelctionListItem ("2", arg.Dictionary.Text ("2071")));
                olList.Items.Add( new SelctionListItem ("3", arg.Dictionary.Text ("2070")));
                break;
            }
            case ZalvarenSubDeviceId.MeasuringTypes.flex:
            {
                olList.Items.Add( new SelctionListItem ("0", arg.Dictionary.Text ("2062")));
                olList.Items.Add( new SelctionListItem ("3", arg.Dictionary.Text ("2070")));
                break;
            }
        }

        return olList;
    }

    /// <summary>
    /// Offers the reset choices by measuring type, building items from integer values rather than
    /// strings. Every branch starts with 1 and 5 and ends with 500 when IsHartDevice is true and
    /// IsSVersion is false. Pressure types add 13 only when TempValueVisible holds, and barDif with
    /// ApplicationType 2 also adds 20 and 19. The son branch always adds 13 and, like the default,
    /// adds 7, then 3 for a DtmUser above 0.
    /// </summary>
    [DtmFunction("")]
    [UsedVariables("SubDeviceType,ApplicationType")]
    [UsedFunctions("TempValueVisible,ZalvarenSubDeviceId.IsHartDevice,ZalvarenSubDeviceId.IsSVersion")]
    public virtual SelectionList ResetAuswahl(DtmMethodArgument arg)
    {
        SelectionList olList = new SelectionList();

        ZalvarenSubDeviceId olDevice = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

        switch (olDevice.MeasType)
        {
            case ZalvarenSubDeviceId.MeasuringTypes.barRel:
            case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
            case ZalvarenSubDeviceId.MeasuringTypes.barDif:
            {
                olList.Items.Add( new SelctionListItem (1, arg.Dictionary.Text ("4550")));
                olList.Items.Add( new SelctionListItem (5, arg.Dictionary.Text ("3405")));
                if (TempValueVisible(arg.Variables))
                    olList.Items.Add( new SelctionListItem (13, arg.Dictionary.Text ("3410")));

                // The barDif test is needed because this case block is shared with barRel and
                // barAbs.
                if (olDevice.MeasType == ZalvarenSubDeviceId.MeasuringTypes.barDif && arg.Variables.GetVariable("ApplicationType").ValueInt == 2 )
                {
                	olList.Items.Add( new SelctionListItem (20, arg.Dictionary.Text ("editorA_sId_57")));
                	olList.Items.Add( new SelctionListItem (19, arg.Dictionary.Text ("editorA_sId_55")));
                }

                if ( olDevice.IsHartDevice() && !olDevice.IsSVersion() )
                    olList.Items.Add( new SelctionListItem (500, arg.Dictionary.Text ("3427")));
                break;
            }
            case ZalvarenSubDeviceId.MeasuringTypes.cap:
            {
                olList.Items.Add( new SelctionListItem (1, arg.Dictionary.Text ("4550")));
                olList.Items.Add( new SelctionListItem (5, arg.Dictionary.Text ("3405")));

                if ( olDevice.IsHartDevice() && !olDevice.IsSVersion() )
                    olList.Items.Add( new SelctionListItem (500, arg.Dictionary.Text ("3427")));

                break;
            }
            case ZalvarenSubDeviceId.MeasuringTypes.son:
            {
                olList.Items.Add( new SelctionListItem (1, arg.Dictionary.Text ("4550")));
                olList.Items.Add( new SelctionListItem (5, arg.Dictionary.Text ("3405")));
                olList.Items.Add( new SelctionListItem (13, arg.Dictionary.Text ("3410")));
                olList.Items.Add( new SelctionListItem (7, arg.Dictionary.Text ("3346")));
                // DtmUser is compared by its integer value, so option 3 is left out whenever that
                // value is 0 or below.
                if ( (int)arg.Context.DtmUser > 0 )
                    olList.Items.Add( new SelctionListItem (3, arg.Dictionary.Text ("3377")));
                if ( olDevice.IsHartDevice() && !olDevice.IsSVersion() )
                    olList.Items.Add( new SelctionListItem (500, arg.Dictionary.Text ("3427")));

                break;
            }
            default:
            {
                // Because cap has its own case, the default covers puls, flex and any other
                // measuring type; it yields the son list without entry 13.
                olList.Items.Add( new SelctionListItem (1, arg.Dictionary.Text ("4550")));
                olList.Items.Add( new SelctionListItem (5, arg.Dictionary.Text ("3405")));
                olList.Items.Add( new SelctionListItem (7, arg.Dictionary.Text ("3346")));
                if ( (int)arg.Context.DtmUser > 0 )
                    olList.Items.Add( new SelctionListItem (3, arg.Dictionary.Text ("3377")));
                if ( olDevice.IsHartDevice() && !olDevice.IsSVersion() )
                    olList.Items.Add( new SelctionListItem (500, arg.Dictionary.Text ("3427")));
                break;
            }
        }

        return olList;
    }

    #endregion
    #region Einzelwertsimulation

    /// <summary>
    /// Post-edit step for the simulation selection that acts only for pb devices; other bus types
    /// leave all variables untouched. It sets SimulationChannelOutState to 0x48 and copies the
    /// current PaOut value into SimulationChannelOutValue. Each step is skipped when its variables
    /// cannot be found.
    /// </summary>
    [DtmFunction("Post Edit für die Auswahl des Simulationswertes")]
    [UsedVariables("SimulationChannelOutState,SimulationChannelOutValue")]
    [UsedFunctions("")]
    public void PostEditSimulationEnabled(DtmMethodArgument arg)
    {
        #region Variablen

        // The bus type comes from the context's DeviceTypeId, not from the SubDeviceType variable.
        ZalvarenSubDeviceId olDeviceId = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
        ZalvarenSubDeviceId.BusTypes oBusType = olDeviceId.BusType;
       ZalvarenSubDeviceId.MeasuringTypes oMeasType = olDeviceId.MeasType;
  InstanceVariable sVarSimChannel;
  InstanceVariable sVarChannel;
  InstanceVariable sVarSimVal;
      
         #endregion

        #region Hauptteil

              switch (oBusType)
        {
            case ZalvarenSubDeviceId.BusTypes.pb:
            {
                sVarSimChannel = arg.Variables.GetVariable("SimulationChannelOutState");
                // A missing state variable skips only this assignment; the value copy below still
                // runs.
                if (sVarSimChannel != null)
                {
                    sVarSimChannel.ValueInt = 0x48; // 72  OutputValue
                }
                sVarChannel = arg.Variables.GetVariable("PaOut");
                sVarSimVal = arg.Variables.GetVariable("SimulationChannelOutValue");
                // Both variables must exist for the copy; if either is null, the simulation value
                // keeps whatever it held before.
                if ((sVarChannel != null) && (sVarSimVal != null))
                {
                    // The value is copied through ValueStr, so it moves as text with no numeric
                    // conversion in this method.
                    sVarSimVal.ValueStr = sVarChannel.ValueStr;
                }
                break;

            }
        }
        #endregion

    }
    #endregion
    #endregion
}

 }
