/*
 * Builds the selection lists that the device editor offers for individual parameters. Each method
 * creates a new SelectionList per call and fills it with items that pair a stored value string
 * with text looked up in arg.Dictionary by key. Several methods pick their entries from the
 * measuring type, bus type or device type number decoded from arg.Context.DeviceTypeId by
 * ZalvarenSubDeviceId, or from current variable values read through arg.Variables. Ubyte58List
 * hands most devices over to YesNoList, and the display lists call TempValueVisible,
 * LevelValueVisible and GetDIFLabelIdPrimaryValue. The methods keep no shared state, so they may
 * be called in any order.
 */
using System;
using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class PlicsMethods : DtmMethodsBase
    {
        /// <summary>
        /// Beschreibung : [de] "wandelt eine ID in eine Liste um
        ///                [en] "converts an ID in a list"
        /// </summary>
        [DtmFunction("Auflösung AD-Wandler (SON)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList AdConverterResolutionList(DtmMethodArgument arg)
        {
            // Fixed two-entry list with values "0" and "1"; neither the device identity nor any
            // variable affects it.
            SelectionList list = new SelectionList();

            // The first argument is the value string the parameter holds; the second is the
            // display text fetched from the dictionary under the given key.
            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31307")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("31308")));

            return list;
        }

        /// <summary>
        /// Beschreibung : [de] "wandelt eine ID in eine Liste um
        ///                [en] "converts an ID in a list"
        /// </summary>
        [DtmFunction("Empfindlichkeit des Empfängers (SON)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList ReceiverSensitivityList(DtmMethodArgument arg)
		{
			// Receiver sensitivity choices differ by device type number, so the device identity is
			// decoded first.
			SelectionList list = new SelectionList();
			// DeviceTypeNo is read as a string from the decoded DeviceTypeId and only compared
			// here, never parsed.
			ZalvarenSubDeviceId subDeviceIdFrom64 = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

			// Ordinary string equality, so only the exact strings "64", "65" or "66" take the
			// four-entry branch; any other number, including one written with a leading zero, gets
			// three entries.
			if (subDeviceIdFrom64.DeviceTypeNo == "64" || subDeviceIdFrom64.DeviceTypeNo == "65" || subDeviceIdFrom64.DeviceTypeNo == "66")
			{
				// The values are not contiguous ("0", "1", "2", "10"). The same stored value can
				// show different text by device: "1" is labelled with key 1544 here but with key
				// 1542 in the other branch. For example, DeviceTypeNo "65" yields four items,
				// while "70" yields three, with "1" labelled by 1542.
				list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("1541")));				//normal
				list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1544")));				//hoch
				list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("1542")));				//sehr hoch
				list.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("1543")));			//überempfindlich
			}
			else
			{

				// Value "2" is absent in this branch, so only "0", "1" and "10" can be chosen on
				// these devices.
				list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("1541")));				//normal
				list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("1542")));				//sehr hoch
				list.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("1543")));			//überempfindlich
			}

			return list;
        }

        /// <summary>
        /// Overrides the base class list with four fixed entries, values "0" to "3" against text
        /// keys 3915 to 3918. Callers reaching it through a DtmMethodsBase reference get this list.
        /// </summary>
        [DtmFunction("Linearization Type (L Type) nur bei FF")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override SelectionList LTypeList(DtmMethodArgument arg)
        {
            // The content does not depend on the device or on any variable.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3915")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3916")));
            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("3917")));
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("3918")));

            return list;
        }
        /// <summary>
        /// Beschreibung : [de] "wandelt eine ID in eine Liste um
        ///                [en] "converts an ID in a list"
        /// </summary>
        [DtmFunction("Liste für den Phasenwinkel" )]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList PhaseAngleList(DtmMethodArgument arg)
        {
            // Fixed two-entry list, values "0" and "1".
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4541")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4542")));

            return list;
        }

        /// <summary>
        /// Beschreibung : [de] "wandelt eine ID in eine Liste um
        ///                [en] "converts an ID in a list"
        /// </summary>
        
        [DtmFunction("Liste 'Erstes großes Echo wird als Distanz ausgegeben' speziell für Flex67 anpassen")]
        [UsedVariables("")]
        [UsedFunctions("YesNoList")]
        public SelectionList Ubyte58List(DtmMethodArgument arg)
        {
            // Both the measuring type and the type number are taken from the same decoded device
            // identity.
            ZalvarenSubDeviceId subDeviceIdVar = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes measuringTypeVar = subDeviceIdVar.MeasType;
            SelectionList list = new SelectionList();

            // Both conditions must hold. A flex device with another type number, or type number
            // "67" on another measuring type, falls through to YesNoList.
            if (measuringTypeVar == ZalvarenSubDeviceId.MeasuringTypes.flex && subDeviceIdVar.DeviceTypeNo == "67")
            {
                // Four values, "0" to "3"; the first text comes from a numeric key and the other
                // three from named editor keys.
                list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));		//nein
                list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editor_a_sId_91")));	// ja Typ A (Flachboden)
                list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("editor_a_sId_92")));	// ja Typ N (Angenähert gleiche Bodenform)
                list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("editor_a_sId_93")));	// ja Typ W (Selektion)
            }
            else
            {
                // The empty list allocated above is replaced by whatever YesNoList returns for the
                // same argument, so this method returns that object unchanged.
                list = this.YesNoList(arg);
            }

            return list;
        }

        /// <summary>
        /// Beschreibung : [de] "wandelt eine ID in eine Liste um
        ///                [en] "converts an ID in a list"
        /// </summary>
        [DtmFunction("Liste der Druckmessungsarten")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList BarP2MeasurementTypeList(DtmMethodArgument arg)
        {
            // The values start at "2" and skip to "10"; there are no "0" or "1" entries in this
            // list.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("85")));
            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("84")));
            list.Items.Add(new SelctionListItem("10", arg.Dictionary.Text("6152")));


            return list;

        }

        /// <summary>
        /// Beschreibung : [de] "wandelt eine ID in eine Liste um
        ///                [en] "converts an ID in a list"
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList AnwendungMediumtyp(DtmMethodArgument arg)
        {
            // Fixed two-entry list, values "0" and "1".
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3203")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("3204")));

            return list;
        }

        /// <summary>
        /// Beschreibung : [de] "wandelt eine ID in eine Liste um
        ///                [en] "converts an ID in a list"
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public virtual SelectionList AnwendungMedium(DtmMethodArgument arg)
        {    
            // The variable is read as its string form, and the branch below compares it with the
            // literal "1".
            string uart16 = arg.Variables.GetVariable("ApplicationTypeSel").ValueStr;
            SelectionList list = new SelectionList();

            // Only the exact string "1" selects the first set; any other value, including an empty
            // string, selects the second.
            if (uart16 == "1")
            {
                // Value "0" carries text 4509 in both branches. Values "1" to "3" change their
                // text with ApplicationTypeSel, so the same stored value is labelled differently
                // once that variable changes.
                list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4509")));
                list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4510")));
                list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4511")));
                list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("4512")));
            }
            else
            {
                list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4509")));
                list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4513")));
                list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4514")));
                list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("4515")));
            }

            return list;
        }

        /// <summary>
        /// Beschreibung : [de] "wandelt eine ID in eine Liste um
        ///                [en] "converts an ID in a list"
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("ApplicationTypeSel")]
        [UsedFunctions("")]
        public virtual SelectionList AnwendungBehForm(DtmMethodArgument arg)
        {
            // The choice depends on two inputs: the ApplicationTypeSel string and the measuring
            // type decoded from the device identity.
            string uart16 = arg.Variables.GetVariable("ApplicationTypeSel").ValueStr;
            ZalvarenSubDeviceId subDeviceIdVar = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            SelectionList list = new SelectionList();

            // Traced: ApplicationTypeSel "1" on a son device gives values 0, 1, 2, 4, 6; "1" on
            // any other measuring type gives 0 to 5; any other selection gives 0, 1, 2 whatever
            // the measuring type.
            if (uart16 == "1")
            {
                // The son branch leaves out values "3" and "5" and adds "6", which no other branch
                // offers.
                if (subDeviceIdVar.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
                {
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4509")));	//keine Anwendung
                    list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4516")));	//Wasser
                    list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4517")));	//Rohwasser
                    list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("4519")));	//Feinschlamm
                    list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("4532")));	//Schaum
                }
                else
                {
                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4509")));	//keine Anwendung
                    list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4516")));	//Wasser
                    list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4517")));	//Rohwasser
                    list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("4518")));	//Abwasser
                    list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("4519")));	//Feinschlamm
                    list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("4520")));	//Grobschlamm
                }
            }
            else
            {
                // This branch ignores the measuring type entirely, and its values "1" and "2"
                // carry texts different from those in the first branch.
                list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4509")));	//keine Anwendung
                list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4521")));	//Kohle Inbulk
                list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("4522")));	//Kohle Lump
            }

            return list;
        }

        /// <summary>
        /// Beschreibung : [de] "wandelt eine ID in eine Liste um
        ///                [en] "converts an ID in a list"
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList AnwendungErwEinstellungen(DtmMethodArgument arg)
        {
            // Fixed two-entry list. Value "0" uses key 6178 and value "1" uses key 4524, so the
            // keys are not consecutive.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("6178")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4524")));

            return list;
        }

        /// <summary>
        /// Beschreibung : [de] "wandelt eine ID in eine Liste um
        ///                [en] "converts an ID in a list"
        /// </summary>
        [DtmFunction("Liste anzeigen für Empfindlichkeit (nur Flex)" )]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList DielectricConstList(DtmMethodArgument arg)
        {
            // The same two entries are returned for every device; this method checks neither the
            // measuring type nor the type number.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("4547")));
            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("4548")));

            return list;
        }

        /// <summary>
        /// Beschreibung : [de] "wandelt eine ID in eine Liste um
        ///                [en] "converts an ID in a list"
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("FirmwareVersion,UserInterfaceHw")]
        [UsedFunctions("")]
        public virtual SelectionList DisplaySprache(DtmMethodArgument arg)
        {
            // The seven base entries are added for every device before any device check, so they
            // always come first. Their values are not sequential and are kept exactly as written.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("2617")));
            list.Items.Add(new SelctionListItem("44", arg.Dictionary.Text("2618")));
            list.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("2619")));
            list.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("2620")));
            list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2615")));
            list.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("2621")));
            list.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("2622")));
            ZalvarenSubDeviceId subDeviceIdVar = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes measuringTypeVar = subDeviceIdVar.MeasType;
            // The firmware version string is turned into a DeviceVersionInfo, whose Composite
            // value is compared against the thresholds below.
            DeviceVersionInfo deviceHardwareInfo = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueStr);

            // At most two extra entries, "86" and "81", are appended after the base seven, so the
            // result has either seven or nine items.
            switch (measuringTypeVar)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    // The threshold is inclusive. A cap device whose Composite is at least 1002000
                    // gets nine items, regardless of UserInterfaceHw.
                    if (deviceHardwareInfo.Composite >= 1002000)
                    {
                        list.Items.Add(new SelctionListItem("86", arg.Dictionary.Text("2633")));
                        list.Items.Add(new SelctionListItem("81", arg.Dictionary.Text("2634")));
                    }

                    break;

                // Differential pressure devices never get the extra entries, whatever the firmware
                // version.
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    break;

                default:
                    // int.Parse throws on an empty, non-numeric or out-of-range string. Because it
                    // runs only in this default branch, cap and barDif devices do not need a
                    // parsable UserInterfaceHw.
                    int userinterfaceHW = int.Parse(arg.Variables.GetVariable("UserInterfaceHw").ValueStr);
                    // Both conditions must hold: Composite 3026007 with UserInterfaceHw "1" gives
                    // nine items, while Composite 3026006, or UserInterfaceHw "0", gives seven.
                    if (deviceHardwareInfo.Composite >= 3026007 && userinterfaceHW > 0)
                    {
                        list.Items.Add(new SelctionListItem("86", arg.Dictionary.Text("2633")));
                        list.Items.Add(new SelctionListItem("81", arg.Dictionary.Text("2634")));
                    }

                    break;
            }

            return list;
        }


        /// <summary>
        /// Beschreibung : [de] "wandelt eine ID in eine Liste um
        ///                [en] "converts an ID in a list"
        /// </summary>
        [DtmFunction("Liste für den Anzeigewert auf Seite Display")]
        [UsedVariables("ApplicationType,DeviceUnit")]
        [UsedFunctions("LevelValueVisible,TempValueVisible,UnitConversionTable.IsPressureUnit,GetDIFLabelIdPrimaryValue")]
        public virtual SelectionList DisplayMessgroessen(DtmMethodArgument arg)
        {
            // Entries are chosen by measuring type first and bus type second. Any combination not
            // covered by a case below returns an empty list.
            SelectionList list = new SelectionList();
            ZalvarenSubDeviceId subDeviceIdVar = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            // The bus type is decoded from the same identity as the measuring type, and the inner
            // switches branch on it.
            ZalvarenSubDeviceId.BusTypes busTypeVar = subDeviceIdVar.BusType;

            ZalvarenSubDeviceId.MeasuringTypes measuringTypeVar = subDeviceIdVar.MeasType;
            switch (measuringTypeVar)
            {
                // Absolute and relative pressure devices share one set of entries.
                case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
                case ZalvarenSubDeviceId.MeasuringTypes.barRel:
                    switch (busTypeVar)
                    {
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("47")));
                            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("46")));
                            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));
                            list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("3741")));
                            // On pb, value "5" is added only when TempValueVisible reports true
                            // for the current variables, so the list has four or five items.
                            if (TempValueVisible(arg.Variables))
                            {
                                list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("19")));		//Temperatur
                            }
                            break;

                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            // Value "0" is always present on HART buses; LevelValueVisible only
                            // decides whether its text comes from key 2003 or key 10144.
                            if (LevelValueVisible(arg.Variables)) list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("2003"))); else list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("10144")));
                            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
                            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
                            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
                            // The optional "5" is inserted before "4", so the list order does not
                            // follow the values.
                            if (TempValueVisible(arg.Variables)) list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("19")));
                            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("18")));
                            break;

                        // On ff the six entries are fixed, with no visibility checks.
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("47")));
                            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("46")));
                            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));
                            list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("120")));
                            list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("121")));
                            list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("122")));
                            break;
                    }
                    break;
                // For differential pressure, the text of value "2" is not a fixed key:
                // GetDIFLabelIdPrimaryValue(arg) returns the dictionary key to use.
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                    switch (busTypeVar)
                    {
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editor_b_sId_129")));		// "Druck 1. Ventil";
                            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editor_b_sId_130")));		// "Druck 2. Ventil";
                            // The label therefore follows whatever key GetDIFLabelIdPrimaryValue
                            // yields for the current argument.
                            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text(GetDIFLabelIdPrimaryValue(arg))));		// "Differenzdruck ";
                            list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("3741")));		//P2 Messung
                            list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("19")));		//Temperatur
                            // ApplicationType is read as an integer. Only the value 2 appends
                            // "16", after the temperature entry.
                            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)		// Flow Messung
                            {
                                list.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("57")));		//Rate in %
                            }
                            break;

                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            // ApplicationType is fetched three separate times in this case. With
                            // the value 2, entry "1" gets the literal "DP%", shown as is without a
                            // dictionary lookup.
                            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)		// nur für Flow Mesung
                            {
                                list.Items.Add(new SelctionListItem("1", "DP%"));
                                list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text(GetDIFLabelIdPrimaryValue(arg))));
                            }
                            else
                            {
                                list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
                                list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
                            }
                            // "3" and "4" are added before "0", so in this list value "0" comes
                            // after them.
                            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
                            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("18")));
                            // Only ApplicationType 0 lets the device unit choose the text of "0":
                            // key 10139 for a pressure unit, otherwise key 78. Every other
                            // ApplicationType uses 10139.
                            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 0)		// für DP-Messung 
                            {
                                if (UnitConversionTable.IsPressureUnit(arg.Variables.GetVariable("DeviceUnit").ValueInt))
                                {
                                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("10139")));
                                }
                                else
                                {
                                    list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("78")));
                                }
                            }
                            else
                            {
                                list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("10139")));
                            }
                            // Traced: ApplicationType 2 gives 1 ("DP%"), 2, 3, 4, 0 (10139), 5,
                            // 16, seven items. ApplicationType 0 with a pressure unit gives 1, 2,
                            // 3, 4, 0 (10139), 5, six items.
                            list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("19")));			// Temperatur

                            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)		// Flow Messung
                            {
                                list.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("57")));		//Rate in %
                            }
                            break;

                        // Unlike pb, ff has no temperature entry; it offers keys 120, 121 and 122
                        // under values "6", "8" and "9" instead.
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("editor_b_sId_129")));		// "Druck 1. Ventil";
                            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editor_b_sId_130")));		// "Druck 2. Ventil";
                            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text(GetDIFLabelIdPrimaryValue(arg))));		// "Differenzdruck ";
                            list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("120")));		//DP linearisiert
                            list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("121")));		//Durchfluss
                            list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("122")));		//zul.Durchfluss
                            if (arg.Variables.GetVariable("ApplicationType").ValueInt == 2)		// Flow Messung
                            {
                                list.Items.Add(new SelctionListItem("16", arg.Dictionary.Text("57")));		//Rate in %
                            }
                            break;
                    }
                    break;
                // For capacitive devices, none of the bus types checks temperature or level
                // visibility.
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    switch (busTypeVar)
                    {
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            // Here key 47 carries value "1" and key 46 carries value "0", the
                            // reverse of the pressure pb list, so equal texts map to different
                            // stored values across measuring types.
                            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47")));		//Druckantwort
                            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("46")));		//Pegel
                            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));		//Elektroniktemperatur
                            list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("3741")));		//P2 Messung
                            break;
                                                 
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            // The HART entries use values 0 to 4 in ascending order, with key 176
                            // for "0".
                            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("176")));
                            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
                            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
                            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
                            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("18")));
                            break;                        
                        
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            // On ff the order is "0", "1", "2", matching the value-to-key pairing
                            // of the cap pb list.
                            list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("46")));
                            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47")));
                            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));		//Elektroniktemperatur
                            list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("120")));		//Linearisierter PV-Messwert
                            list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("121")));		//Durchfluss
                            break;
                    }
                    break;
                // Three measuring types share this block. Inside it, flex with type number "67"
                // and son are told apart by repeated checks on the same decoded values.
                case ZalvarenSubDeviceId.MeasuringTypes.puls:
                case ZalvarenSubDeviceId.MeasuringTypes.son:
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    switch (busTypeVar)
                    {
                        case ZalvarenSubDeviceId.BusTypes.hart4L:
                        case ZalvarenSubDeviceId.BusTypes.hart2L1:
                        case ZalvarenSubDeviceId.BusTypes.hart2L2:
                            // For flex "67", values "7" and "0" receive the keys 131 and 130
                            // instead of the usual level texts; the entries added after the
                            // if/else are the same in both cases.
                            if (measuringTypeVar == ZalvarenSubDeviceId.MeasuringTypes.flex && subDeviceIdVar.DeviceTypeNo == "67")
                            {
                                list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("131"))); // Dielektrizitätszahl
                                list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("130"))); // Signalstärke
                            }
                            else
                            {
                                list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("8")));  //Pegel
                                list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2003")));    //linearisierter PV
                            }
                            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
                            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
                            list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));
                            list.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("18")));
                            break;
                        
                        // On pb, value "7" comes before "0" in both variants, unlike the HART
                        // order, where "0" is added first in the standard variant.
                        case ZalvarenSubDeviceId.BusTypes.pb:
                            if (measuringTypeVar == ZalvarenSubDeviceId.MeasuringTypes.flex && subDeviceIdVar.DeviceTypeNo == "67")
                            {
                                list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("131"))); // Dielektrizitätszahl
                                list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("130"))); // Signalstärke
                            }
                            else
                            {
                                list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2003")));    //linearisierter PV
                                list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("46")));        //Pegel
                            }
                            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47")));
                            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));

                            list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("3741")));     //P2 Messung 
                            break;
                        
                        case ZalvarenSubDeviceId.BusTypes.ff:
                            // This is the same flex "67" test as on the other buses, repeated
                            // because each bus case builds its own list.
                            if (measuringTypeVar == ZalvarenSubDeviceId.MeasuringTypes.flex && subDeviceIdVar.DeviceTypeNo == "67")
                            {
                                list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("131"))); // Dielektrizitätszahl
                                list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("130"))); // Signalstärke
                            }
                            else
                            {
                                list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2003")));    //linearisierter PV
                                list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("46")));        //Pegel
                            }
                            list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("47")));
                            list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("48")));
                            list.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("120")));      //Fülllungsvolumen
                            list.Items.Add(new SelctionListItem("8", arg.Dictionary.Text("121")));      //Durchfluss
                            // Only son adds value "9". Puls and flex on ff stop at "8", so the ff
                            // list has six or seven items.
                            if (measuringTypeVar == ZalvarenSubDeviceId.MeasuringTypes.son)
                            {
                                list.Items.Add(new SelctionListItem("9", arg.Dictionary.Text("122")));      //Zul. Durchfluss
                            }
                            break;
                    }
                    break;
            }

            return list;
        }

        /// <summary>
        /// Beschreibung : [de] "wandelt eine ID in eine Liste um
        ///                [en] "converts an ID in a list"
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("TempValueVisible")]
        public virtual SelectionList DisplayDarstellung(DtmMethodArgument arg)
        {
            // Values "10001" and "10002" are added for every device. At most one more entry,
            // "10003", follows, so the result has two or three items.
            SelectionList list = new SelectionList();

            list.Items.Add(new SelctionListItem("10001", arg.Dictionary.Text("4609")));		//prozentualer Füllstand
            list.Items.Add(new SelctionListItem("10002", arg.Dictionary.Text("4610")));		//digitaler Füllstand

            ZalvarenSubDeviceId subDeviceIdVar = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.MeasuringTypes measuringTypeVar = subDeviceIdVar.MeasType;
            // Measuring types not listed below keep the two base entries.
            switch (measuringTypeVar)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.barDif:
                case ZalvarenSubDeviceId.MeasuringTypes.cap:
                    // For barDif and cap, "10003" depends on TempValueVisible for the current
                    // variables.
                    if (TempValueVisible(arg.Variables)) list.Items.Add(new SelctionListItem("10003", arg.Dictionary.Text("4611")));		//"Sensortemperatur"
                    break;
                case ZalvarenSubDeviceId.MeasuringTypes.flex:
                    // For flex, only type number "67" gets "10003", and this case does not consult
                    // TempValueVisible; other flex devices keep two items.
                    if (subDeviceIdVar.DeviceTypeNo == "67") list.Items.Add(new SelctionListItem("10003", arg.Dictionary.Text("4611")));		//"Sensortemperatur"
                    break;
            }
            return list;
        }
    }
}
