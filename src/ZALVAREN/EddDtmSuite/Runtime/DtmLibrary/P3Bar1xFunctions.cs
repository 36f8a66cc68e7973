using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    /// <summary>
    /// Diese Datei enthaelt dtm-functions fuer Geraetevarianten, die nicht in den bereich des DTM-Services gehören.
    /// </summary>
    public partial class P3Bar1xFunctions : P3Functions
    {
        public enum ConfigurationMode { pnp, npn };
        public const int UserDefinedUnitNo = 245; // ParameterWert

        #region Einheiten
        /// <summary>
        /// Einheitenliste in Abhaengigkeit von der eingestellten Gerätesprache
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsmH2OAvailable,CheckListSiLimited,UnitList.GetUnitCodeFromHartList")]
        [DDExportableUnitList]
        public SelectionList PhysicalUnitList(DtmMethodArgument arg)
        {
            UnitList unit   = this.GetUnitList(arg);
            SelectionList p = new SelectionList();
            p.Size          = "2";
            p.Items.Add(new SelctionListItem("8", unit.Unit(8)));
            p.Items.Add(new SelctionListItem("7", unit.Unit(7)));
            p.Items.Add(new SelctionListItem("11", unit.Unit(11)));
            p.Items.Add(new SelctionListItem("12", unit.Unit(12)));
            p.Items.Add(new SelctionListItem("237", unit.Unit(237)));
            p.Items.Add(new SelctionListItem("6", unit.Unit(6)));
            p.Items.Add(new SelctionListItem("4", unit.Unit(4)));
            p.Items.AddExt(new SelctionListItem("243", unit.Unit(243)), new BoolFunction(this.IsmH2OAvailable), arg);
            p.Items.Add(new SelctionListItem("5", unit.Unit(5)));
            p.Items.Add(new SelctionListItem("1", unit.Unit(1)));
            p.Items.Add(new SelctionListItem("2", unit.Unit(2)));
            // Items added with AddExt carry a visibility test. FilterVisibleItems drops hidden
            // ones unless the maximal enum list is being generated, so mmH2O (243) only appears
            // from firmware composite 1040000.
            p = p.FilterVisibleItems(arg.GenerateMaxEnumList);

            // Die Einheiten von dem Einheitenliste sind hier auf HART
            // Da in den Einheitenkataloge keine neue Einheiten mehr eingefügt werden dürfen,
            // und die PA-DTM PA-Koden verwendet, wird die Codierung auf PACT umgerechnet
            p = UnitList.GetUnitCodeFromHartList(p, arg.Context);

            // SI limitation runs last and works on the converted list.
            p = CheckListSiLimited(p, arg);

            return p;
        }


        /// <summary>
        /// Einheitenliste für Physical Value in Abhaengigkeit von der eingestellten Gerätesprache
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("PhysicalUnitList,UnitList.GetUnitCodeFromHartList")]
        [DDExportableUnitList]
        public SelectionList PhysicalUnitListPA(DtmMethodArgument arg)
        {
            // The PB mapping here is applied to the list that PhysicalUnitList has already passed
            // through GetUnitCodeFromHartList.
            SelectionList p = PhysicalUnitList(arg);

            foreach (SelctionListItem item in p.Items)
            {
                int count = UnitList.GetUnitCodeFromHart(item.NumValue, "PB");
                item.NumValue = count;
            }

            return p;
        }

        /// <summary>
        /// Einheitenliste von Temperatur in Abhaengigkeit von der eingestellten Gerätesprache
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Einheitenliste für Temperatur")]
        [UsedVariables("")]
        [UsedFunctions("CheckListSiLimited,UnitList.GetUnitCodeFromHartList")]
        [DDExportableUnitList]
        public override SelectionList TemperatureUnitList(DtmMethodArgument arg)
        {
            UnitList unit   = new UnitList(arg.Context.TypeData.UnitTableSelection);
            SelectionList p = new SelectionList();
            p.Size          = "2";
            p.Items.Add(new SelctionListItem("32", unit.Unit(32)));
            p.Items.Add(new SelctionListItem("33", unit.Unit(33)));
            p               = p.FilterVisibleItems(arg.GenerateMaxEnumList);

            // Die Einheiten von dem Einheitenliste sind hier auf HART
            // Da in den Einheitenkataloge keine neue Einheiten mehr eingefügt werden dürfen,
            // und die PA-DTM PA-Koden verwendet, wird die Codierung auf PACT umgerechnet
            p = UnitList.GetUnitCodeFromHartList(p, arg.Context);

            p               = CheckListSiLimited(p, arg);
            return p;
        }

        /// <summary>
        /// Einheitenliste für Temperatur in Abhaengigkeit von der eingestellten Gerätesprache
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("TemperatureUnitList,UnitList.GetUnitCodeFromHart")]
        [DDExportableUnitList]
        public SelectionList TemperatureUnitListPA(DtmMethodArgument arg)
        {
            // unitPA is created but not read in this method.
            UnitList unitPA = new UnitList(UnitList.Table.HART);
            SelectionList p = TemperatureUnitList(arg);

            foreach (SelctionListItem item in p.Items)
            {
                int count = UnitList.GetUnitCodeFromHart(item.NumValue, "PB");
                item.NumValue = count;
            }

            return p;
        }
        #endregion

        /// <summary>
        /// Liste für Sprache (Anzeige)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste für die Sprachauswahl")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList DisplaySprache(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("2617"))); // englisch
            p.Items.Add(new SelctionListItem("44", arg.Dictionary.Text("2618"))); // deutsch
            p.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("2619"))); // französisch
            p.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("2620"))); // spanisch
            p.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("authorA_sId_120206_080650"))); // russisch
            p.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("2621"))); // italienisch
            p.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("2622"))); // niederländisch
            p.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2615"))); // chinesisch
            p.Items.Add(new SelctionListItem("86", arg.Dictionary.Text("2633"))); // polnisch
            p.Items.Add(new SelctionListItem("81", arg.Dictionary.Text("2634"))); // portugisisch

            // koreanisch
            p.Items.AddExt(new SelctionListItem("42", arg.Dictionary.Text("authorA_sId_130417_115356")), new BoolFunction(FirmwareVersion15Supported), arg);

            // türkisch
            p.Items.Add(new SelctionListItem("90", arg.Dictionary.Text("authorA_sId_130417_115252")));

            // japanisch
            p.Items.AddExt(new SelctionListItem("82", arg.Dictionary.Text("AuthorC_sId_230313_080910")), new BoolFunction(FirmwareVersion15Supported), arg);

            // Filtering is skipped when the maximal enum list is generated, so exports contain
            // every language.
            return p.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Liste für Darstellung (Anzeige)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Display: Darstellung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList DisplayDarstellung(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Size          = "2";
            p.Items.Add(new SelctionListItem("10004", arg.Dictionary.Text("AuthorB_sId_180105_121959"))); // Grafik+Einheit
            p.Items.Add(new SelctionListItem("10005", arg.Dictionary.Text("AuthorB_sId_180108_073437"))); // Messwert+Einheit
            return p;
        }

        /// <summary>
        /// Display.Anzeigewert
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste für den Anzeigewert auf Seite Display")]
        [UsedVariables("")]
        [UsedFunctions("DisplayScaledValueVisible")]
        [DDExportableList]
        public override SelectionList DisplayMessgroessen(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("10144"))); // Physikalischer Wert
            // The scaled entry 3 depends on firmware composite 1050000. Physical value 0 is always
            // offered.
            p.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("10")), new BoolFunction(DisplayScaledValueVisible), arg); // Skaliert

            return p.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// Liste mit möglichen Elektrionikausführungen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Mögliche Elektronikausführungen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList ElectronicsVariantList(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Size          = "2";
            p.Items.Add(new SelctionListItem("37", arg.Dictionary.Text("AuthorA_sId_170120_133904"))); // 2-Leiter
            p.Items.Add(new SelctionListItem("46", arg.Dictionary.Text("AuthorA_sId_170120_133930"))); // 3-Leiter
            return p;
        }

        /// <summary>
        /// Mögliche Anzahl von Schaltausgängen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Mögliche Anzahl Ausgänge")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList NumberOfOutputsList(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("1", "1")); // 1
            p.Items.Add(new SelctionListItem("2", "2")); // 2
            return p;
        }

        /// <summary>
        /// Auswahlliste mit möglichen Schaltfunktionen für Ausgang 1
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Schaltfunktion für Ausgang 1")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ConfigurationSwitchFunctionList(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorB_sId_200303_150422"))); // HNx (Grenzwert min)
            p.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorB_sId_200303_150457"))); // HNx (Grenzwert max)
            p.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("AuthorB_sId_200303_150536"))); // FNx (Fenster IN)
            p.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("AuthorB_sId_200303_150608"))); // FNx (Fenster OUT)

            // Der Stromausgang ist in der Auswahlliste nur sichtbar wenn nur ein Ausgang vorhanden ist (SwitchingOutput2Visible), d.h. Ausgang 1 dann Stromausgang
            if ((arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 1) ||
                 (arg.GenerateMaxEnumList))
                p.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("7059"))); // Stromausgang

            return p;
        }

        /// <summary>
        /// Auswahlliste mit möglichen Schaltfunktionen für Ausgang 1 (ohne Stromausgang) 
        /// Alte Liste, ab und zu wird diese benutzt!!!!
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Schaltfunktion für Ausgang 1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ConfigurationSwitchFunctionListIOdd(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorB_sId_200303_150422"))); // HNx (Grenzwert min)
            p.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorB_sId_200303_150457"))); // HNx (Grenzwert max)
            p.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("AuthorB_sId_200303_150536"))); // FNx (Fenster IN)
            p.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("AuthorB_sId_200303_150608"))); // FNx (Fenster OUT)
            return p;
        }

        /// <summary>
        /// Auswahlliste mit möglichen HNx Schaltfunktionen für Ausgang 1
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Schaltfunktion HNx für Ausgang 1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ConfigurationSwitchHNxFunctionList(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorB_sId_200303_150422"))); // HNx (Grenzwert min)
            p.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorB_sId_200303_150457"))); // HNx (Grenzwert max)
            return p;
        }

        /// <summary>
        /// Auswahlliste mit möglichen FNx Schaltfunktionen für Ausgang 1
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Schaltfunktion FNx für Ausgang 1")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ConfigurationSwitchFNxFunctionList(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("AuthorB_sId_200303_150536"))); // FNx (Fenster IN)
            p.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("AuthorB_sId_200303_150608"))); // FNx (Fenster OUT)
            return p;
        }

        /// <summary>
        /// Auswahlliste mit möglichen Schaltfunktionen für Ausgang 2
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Schaltfunktion für Ausgang 2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ConfigurationSwitch2FunctionList(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorB_sId_200303_150422"))); // HNx (Grenzwert min)
            p.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorB_sId_200303_150457"))); // HNx (Grenzwert max)
            p.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("AuthorB_sId_200303_150536"))); // FNx (Fenster IN)
            p.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("AuthorB_sId_200303_150608"))); // FNx (Fenster OUT)
            // Output 2 always offers the current output option 4, with no check of the number of
            // outputs.
            p.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("7059"))); // Stromausgang
            return p;
        }

        /// <summary>
        /// Auswahlliste mit möglichen HNx Schaltfunktionen für Ausgang 2
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Schaltfunktion HNx für Ausgang 2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ConfigurationSwitch2HNxFunctionList(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorB_sId_200303_150422"))); // HNx (Grenzwert min)
            p.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorB_sId_200303_150457"))); // HNx (Grenzwert max)
            p.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("7059"))); // Stromausgang
            return p;
        }

        /// <summary>
        /// Auswahlliste mit möglichen FNx Schaltfunktionen für Ausgang 2
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Schaltfunktion FNx für Ausgang 2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ConfigurationSwitch2FNxFunctionList(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("AuthorB_sId_200303_150536"))); // FNx (Fenster IN)
            p.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("AuthorB_sId_200303_150608"))); // FNx (Fenster OUT)
            p.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("7059"))); // Stromausgang
            return p;
        }

        /// <summary>
        /// Auswahlliste für die Anzeige auf den Seiten Stromausgang
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Stromausgang: Verhalten bei Störung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList CurrentOutputErrorTypeList(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("0", "<= 3.6 mA"));
            p.Items.Add(new SelctionListItem("4", ">= 21 mA"));
            return p;
        }


        /// <summary>
        /// Liste für die Selektion der zu synchronisierenden Änderungszähler
        /// Enthaelt Variablennamen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>"Variablenname[,Variablename]" </returns>
        [DtmFunction("Liste der Änderungszähler")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetChangeCounterList(DtmMethodArgument arg)
        {
            string s;

            // The names are joined with commas and no spaces, in the format the summary describes.
            s = "ChangeCounterCustomerParameter," +
                  "ChangeCounterLinTable," +
                  "ChangeCounterLabParameter"; // alt

            return s;
        }

        /// <summary>
        /// definiert die L-% Werte, die simuliert werden können
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("simulierbare werte")]
        [UsedVariables("")]
        [UsedFunctions("CurrentOutputVisible,SwitchingOutputVisible,SwitchingOutput2Visible")]
        public override SimulationItem[] SimulationValuesList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId o = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = o.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = o.MeasType;

            ArrayList al = new ArrayList();
            // Physical value simulation is always offered. The other entries depend on the same
            // visibility rules as the measured value lists.
            al.Add(new SimulationItem("PhysicalValue_Value", "10144", Vvo3IndexNo(Vvo3Struct.SimulationPhysical, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));

            if (CurrentOutputVisible(arg)) al.Add(new SimulationItem("CurrentValue_Value", "3502", Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutput, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationCurrentOutputLimits, arg.Context.DeviceTypeId)));
            // The switching outputs reuse the physical value limit index, as the shown arguments
            // pass SimulationPhysicalLimits.
            if (SwitchingOutputVisible(arg)) //schaltausgang 1
                al.Add(new SimulationItem("SwitchingState1_Value", "AuthorA_sId_160502_111933", Vvo3IndexNo(Vvo3Struct.SimulationSwitchingState1, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));
            if (SwitchingOutput2Visible(arg)) // schaltausgang 2
                al.Add(new SimulationItem("SwitchingState2_Value", "AuthorA_sId_160502_112028", Vvo3IndexNo(Vvo3Struct.SimulationSwitchingState2, arg.Context.DeviceTypeId), Vvo3IndexNo(Vvo3Struct.SimulationPhysicalLimits, arg.Context.DeviceTypeId)));

            SimulationItem[] vec = new SimulationItem[al.Count];
            al.CopyTo(vec);
            return vec;
        }

        /// <summary>
        /// Liste der simulierbaren Messgroessen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste für simulierbare Messwerte auf Seite Simulation")]
        [UsedVariables("")]
        [UsedFunctions("CurrentOutputVisible,SwitchingOutputVisible,SwitchingOutput2Visible")]
        [DDExportableList]
        public SelectionList Simulation_MeasuredValueList(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("10144")));
            // Selection values 0, 4, 28 and 29 must match the cases in SimulationValueVisible,
            // PostEditSimulationEnabled and GetMeasuredValueVariable.
            p.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("3502")), new BoolFunction(CurrentOutputVisible), arg);
            p.Items.AddExt(new SelctionListItem("28", arg.Dictionary.Text("AuthorA_sId_160502_111933")), new BoolFunction(SwitchingOutputVisible), arg);
            p.Items.AddExt(new SelctionListItem("29", arg.Dictionary.Text("AuthorA_sId_160502_112028")), new BoolFunction(SwitchingOutput2Visible), arg);
            return p.FilterVisibleItems(arg.GenerateMaxEnumList);
        }


        #region Messwertfenster
        /// <summary>
        /// Liste mit abzufragenden Messwerten fuer das Messwertfenster.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>liste formatiert als: leervariable|variablenname,leervariable|variablename or label,</returns>
        [DtmFunction("Messwerte die im DTM-Messwertfenster angezeigt werden")]
        [UsedVariables("PhysicalValue_Value,CurrentValue_Value,TemperatureValue1_Value,ElectronicTemperatureValue_Value")]
        [UsedFunctions("CurrentOutputVisible")]
        public override MvItemInfoList MeasValueWindowList(DtmMethodArgument arg)
        {
            // The first instance is replaced at once below and is not used itself.
            MvItemInfo item = new MvItemInfo();   //wird nur eine Instanz gebraucht, da die Funktion nur fuer einen Thread aufgerufen wird.
            MvItemInfoList ml = new MvItemInfoList();   //wird nur eine Instanz gebraucht, da die Funktion nur fuer einen Thread aufgerufen wird.
            ml.Blocks = new MvItemInfoListCollection();

            item = new MvItemInfo("MeasValues", arg.Dictionary.Text("2001"));
            ml.Blocks.Add(item);
            item.Items.Add(new MvItemInfo("PhysicalValue_Value", arg));                                 // Physical Value wird vom DTM vorgeben


            item = new MvItemInfo("OutputValues", arg.Dictionary.Text("4345"));
            ml.Blocks.Add(item);
            // The output block is always added, even when it stays empty because there is no
            // current output.
            if (CurrentOutputVisible(arg)) item.Items.Add(new MvItemInfo("CurrentValue_Value", arg));   //Current Value

            item = new MvItemInfo("AdditionalValues", arg.Dictionary.Text("authorA_sId_120315_161020"));
            ml.Blocks.Add(item);
            item.Items.Add(new MvItemInfo("TemperatureValue1_Value", arg));                            //Sensortemperatur
            item.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));                   //Elektroniktemperatur

            return ml;
        }

        /// <summary>
        /// Liste mit abzufragenden Messwerten für den Trend
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste der Messwerte die auf der Trend-Page angezeigt werden")]
        [UsedVariables("")]
        [UsedFunctions("MeasValueList")]
        public override MvItemInfoList MeasValueTrendList(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId o = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = o.BusType;
            ZalvarenSubDeviceId.MeasuringTypes measType = o.MeasType;

            // erstellt die von der MeasValueList
            MvItemInfoList ml = MeasValueList(arg);

            //Übergabe der Messwertbyte
            MvItemInfo item = new MvItemInfo("ZalvarenState", arg.Dictionary.Text("3606"));
            item.ContentType = "Status";
            ml.Items.Add(item);

            item = new MvItemInfo("NamurState", "NAMUR");
            item.ContentType = "Status";
            ml.Items.Add(item);

            item = new MvItemInfo("DetailedState", "DETAILED");
            item.ContentType = "Status";
            ml.Items.Add(item);

            return ml;
        }

        /// <summary>
        /// Liste mit abzufragenden Messwerten und Status-Bytes.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>liste formatiert als: leervariable|variablenname,leervariable|variablename or label,</returns>
        [DtmFunction("Liste der Messwerte die im DTM angezeigt werden")]
        [UsedVariables("PhysicalValue_Value,CurrentValue_Value,SwitchingState1_Value,SwitchingState2_Value,TemperatureValue1_Value,ElectronicTemperatureValue_Value")]
        [UsedFunctions("CurrentOutputVisible,SwitchingOutputVisible,SwitchingOutput2Visible")]
        public override MvItemInfoList MeasValueList(DtmMethodArgument arg)
        {
            MvItemInfoList ml = new MvItemInfoList();
            ml.Items.Add(new MvItemInfo("PhysicalValue_Value", arg));                                             //Physical Value wird vom DTM vorgeben
            if (CurrentOutputVisible(arg)) ml.Items.Add(new MvItemInfo("CurrentValue_Value", arg));               //Current Value
            if (SwitchingOutputVisible(arg)) ml.Items.Add(new MvItemInfo("SwitchingState1_Value", arg));          //Schaltzustand 1.
            if (SwitchingOutput2Visible(arg)) ml.Items.Add(new MvItemInfo("SwitchingState2_Value", arg));         //Schaltzustand 2.
            ml.Items.Add(new MvItemInfo("TemperatureValue1_Value", arg));                                         //Sensortemperatur
            ml.Items.Add(new MvItemInfo("ElectronicTemperatureValue_Value", arg));                                //Elektroniktemperatur
            return ml;
        }
        #endregion


        /// <summary>
        /// Liste für Signalisierung Stromausgang
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Geräte mit Leuchtring: Liste für Signalisierung (ab Version 1.02)")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList SignalisationStyleCurrentOutputList(DtmMethodArgument arg)
        {
            SelectionList p         = new SelectionList();
            p.Size                  = "1";
            p.Items.Add(new SelctionListItem("0", "1"));
            p.Items.Add(new SelctionListItem("1", "2"));
            p.Items.Add(new SelctionListItem("2", "3"));
            p.Items.Add(new SelctionListItem("3", "4"));

            // Bereich 5 ist nur bei Firmware >= 1030 aktiv
            int fwVersion = 1030000;
            DeviceVersionInfo info = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

            // Value 4 (shown as "5") is only offered from firmware composite 1030000. Older
            // devices list four ranges.
            if ((info.Composite >= fwVersion))
            {
                p.Items.Add(new SelctionListItem("4", "5"));
            }

            return p;
        }

        /// <summary>
        /// Liste für Signalisierung
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Geräte mit Leuchtring: Liste für Signalisierung")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList SignalisationStyleList(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Size          = "1";
            p.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("AuthorB_sId_180515_100956"))); // Ja
            p.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("AuthorA_sId_160502_111933"))); // Nein

            // individuelle Signalisierung: Bereich "außerhalb des Messbereichs" ist nur bei Firmware >= 1020 (Chennai) aktiv
            int fwVersion = 1020000;
            DeviceVersionInfo info = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

            // Value 2 is only added from firmware composite 1020000. Values 1 and 0 are always
            // offered, and "Ja" is listed first.
            if (info.Composite >= fwVersion)
            {
                p.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("AuthorD_sId_201023_125225"))); // Ja, mit Bereich "außerhalb des Messbereichs" 
            }


            return p;
        }


        /// <summary>
        /// Liste für Einstellung Illumination bei 2L Geräte mit Display
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Auswahl der Beleuchtung für 2L Geräte")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList DisplayIllumination2LSelectionList(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164"))); // Aus
            p.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("2635")), new BoolFunction(DisplayVisible), arg);    // Ein
            p.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("AuthorB_sId_200818_145618"))); // Ein (mit Farbmarkierung)
            return p.FilterVisibleItems(arg.GenerateMaxEnumList);
        }

        /// <summary>
        /// ScalingUnit: Auswahllist mit Einheiten.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("DisplayScalingUnitGroup_ScalingUnitGroup")]
        [UsedFunctions("AllScalingUnitsSel,ScalingUnitsList")]
        [DDExportableUnitList]
        public override SelectionList ScalingUnitSel(DtmMethodArgument arg)
        {
            // When the maximal enum list is generated, the union of all scaling units is returned
            // instead of the list for the current group.
            if (arg.GenerateMaxEnumList)
            {
                return this.AllScalingUnitsSel(arg);
            }
            else
            {
                int i = arg.Variables.GetVariable("DisplayScalingUnitGroup_ScalingUnitGroup").ValueInt;

                return this.ScalingUnitsList(arg, i);
            }
        }
        /// <summary>
        /// Einheitenliste für die angegebene Messgrösse
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="messgroesse"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("CheckSiLimited,UnitList.GetUnitCodeFromHart")]
        public override SelectionList ScalingUnitsList(DtmMethodArgument arg, int messgroesse)
        {
            SelectionList p = new SelectionList();

            int[] unitList = new int[1];

            ZalvarenSubDeviceId o = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            switch (messgroesse)
            {
                // Benutzerdefiniert
                case 0:
                    // Groups are keyed by the selection values of SkalierungMessgroesse: 0
                    // percent, 1 pressure, 2 volume, 3 and 6 flow, 4 distance, 5 velocity.
                    unitList = new int[]
                {
                    251,    // % (benutzerdefiniert)
                    39,     // Meter
                    57,     // Zoll (m3/h, Schleppereinheit)
                    UserDefinedUnitNo,     // Benutzerdefiniert (5)
                };
                    break;         
                // Schleppereinheit
                case 3:
                    unitList = new int[]
                {
                    61, // Tm3/h (Schleppereinheit)
                    62, // m3/h
                    63,     // l/min
                    60,     // l/h
                    64,     // BBL/h
                    65,     // BBL/d
                };
                    break;

                // Strömungsgeschw.
                case 5:
                    unitList = new int[]
                {
                    41, // m/s (Strömungsgeschw.)
                    236,     // m/h
                    43,     // ft/s
                    113,     // ft/min
                    40,     // in/s
                    112,     // in/min
                    46,     // Zoll/h
                };
                    break;

                // Volumen
                case 2:
                    unitList = new int[]
                {
                    49,     // Liter
                    48,     // Hektoliter
                    45,     // m3
                    47,     // US Gallone
                    44,     // Imp. Gallone
                };
                    break;

                // Druck
                case 1:
                    unitList = new int[]
                {
                    8,      // Pascal (Druck)
                    7,      // Kilopascal
                    11,     // Megapascal
                    12,     // Megapascal
                    237,    // Millipascal
                    6,      // Millibar/hPa
                    4,      // Torr
                    5,      // mmHG
                    1,      // Bar
                    3,      // mmH2O
                    2,       // PSI
                    13      // mbar
                };
                    break;

                // Distanz
                case 4:
                    unitList = new int[]
                {
                    24,     // Meter (Abstand)
                    17,     // Bezirksmeilen
                    138,     // Yard
                    25,     // Zentimeter
                    73,     // Fuss
                    28,     // mm
                    131,    // Zoll
                    19,     // Fathom
                    29,     // Mikrometer
                    80,     // Mikrozoll
                    81,     // Nanometer
                    82,     // Nanozoll
                    22,     // Stundenkilometer
                    16,     // Seemeilen
                    136,     // Meilen
                    235,     // Mil (max=999mil)
                    23,     // Kilometer
                    26,     // Dezimeter
                    15,     // Decameter
                    130,     // Barleycorn
                    27,     // Hectometer
                    132,    // Links
                    133,    // Hand
                    134,    // Punkte
                    135,   // "Backdaumen"
                    137, // "Speichen"
                    18,     // Minute
                    30, //exameter
                    31    //zettameter
                };
                    break;
                // Volume-flow with Kg/s
                case 6:
                    unitList = new int[]
                {
                    32,    // Kg/s (Schleppereinheit)
                    33,     // Kg/min
                    35,     // Kg/d
                };
                    break;           

                // An unknown group yields a single raw code 0, so the returned list is never
                // empty.
                default:
                    unitList = new int[1];
                    break;
            }

            // SI limitation is applied to the raw codes before conversion, so CheckSiLimited
            // always sees HART codes.
            unitList = CheckSiLimited(unitList, arg);

            // Die Einheiten von dem Einheitenliste sind hier auf HART
            // Da in den Einheitenkataloge keine neue Einheiten mehr eingefügt werden dürfen,
            // und die PA-DTM PA-Koden verwendet, wird die Codierung auf PACT umgerechnet
            UnitList unitPACT = new UnitList(UnitList.Table.HART);

            for (int i = 0; i < unitList.Length; i++)
            {
                // The user-defined entry keeps its raw number 245 and is not converted.
                // UserDefinedUnitSelected and ScalingUnit compare against this raw value.
                if (unitList[i] == UserDefinedUnitNo)
                {
                    p.Items.Add(new SelctionListItem(unitList[i].ToString(), arg.Dictionary.Text("6359"))); //benutzerdefiniert
                }
                else
                {
                    p.Items.Add(new SelctionListItem(UnitList.GetUnitCodeFromHart(unitList[i], arg.Context).ToString(), unitPACT.Unit(unitList[i])));
                } 
            }

            return p;
        }

        /// <summary>
        /// ScalingFormatAutoList
        ///         MMddmmmm.mm = &H0
        ///     MMddmmmm.mmm = &H1
        ///     MMddmmm.mmmm = &H2
        ///     MMddmm.mmmmm = &H3
        ///     MMddm.mmmmmm = &H4
        ///     MMddMMddmmmm = &H8
        ///     MMddmmmm.Mm = &H9
        ///     MMddmmmm.MM = &H0AH
        ///     MMddmmmm.MMm = &H0BH
        /// Current Value:
        ///       mA            = &H80H
        ///       Including MSB = &H90H
        ///       Including LSB = &H0A0H
        ///       Including MSB and LSB = &H0B0H
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Format für den skalierten Wert + Automatisch skalieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList ScalingFormatAutoList(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("0", "#####"));
            p.Items.Add(new SelctionListItem("1", "####.#"));
            p.Items.Add(new SelctionListItem("2", "###.##"));
            p.Items.Add(new SelctionListItem("3", "##.###"));
            p.Items.Add(new SelctionListItem("4", "##.####"));

            // The automatic scaling option 255 is withheld while the displayed value is 3
            // (scaled).
            if (!(arg.Variables.GetVariable("DisplayConfig_DisplayedValue").ValueInt == 3))
                p.Items.Add(new SelctionListItem("255", arg.Dictionary.Text("1543"))); // Automatisch skalieren

            return p;
        }

        /// <summary>
        /// Prüft ob das Gerät die Begrenzung auf SI-Einheiten unterstützt
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Prüft ob das Gerät die Begrenzung auf SI-Einheiten unterstützt")]
        [UsedVariables("DeviceConfig_General_UnitLimitation")]
        [UsedFunctions("")]
        public override bool CheckSiUnit(DtmMethodArgument arg)
        {
            bool si      = false;
            var variable = arg.Variables.GetVariable("DeviceConfig_General_UnitLimitation");

            if (variable != null)
            {
                // Only limitation value 2 means SI units only. A missing variable or any other
                // value allows all units.
                if (variable.ValueInt == 2) // SiLimit
                    si = true;
            }
            return si;
        }

        /// <summary>
        /// Ermittelung der Formatierung für die angegebene Einheit
        ///         MMddmmmm.mm  = &H0
        ///     MMddmmmm.mmm = &H1
        ///     MMddmmm.mmmm = &H2
        ///     MMddmm.mmmmm = &H3
        ///     MMddm.mmmmmm = &H4
        ///     MMddMMddmmmm = &H8
        ///     MMddmmmm.Mm  = &H9
        ///     MMddmmmm.MM = &H0AH
        ///     MMddmmmm.MMm = &H0BH
        /// 
        ///     LRLvvvvv = &H00H
        ///     vv.vvvvв = &H80H
        ///     vv,vvvvv = &H40H
        ///     vvvvvvvv  = &H0FFH
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="mehX"></param>
        /// <param name="dzpBar"></param>
        /// <returns>Dezimalstellen für die angegebene Einheit</returns>
        [DtmFunction("Formatierung für die angegebene Einheit")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override int FormatInfo(DtmMethodArgument arg, int mehX, int dzpBar)
        {
            int dzp = 0;
            // Decimal places are an offset from the count passed for unit 6 and unit 7. For
            // example, with dzpBar 3: code 237 gives 4, 1 gives 2, 12 gives 1, and 4 gives 0. Code
            // 11 gives -2, which is clamped to 0.
            switch (mehX)
            {
                // Der eingestellten Einheit abhänigen Formatierung
                case 237: // Millipascal
                    dzp = dzpBar + 1;
                    break;
                case 6: // hPa, mmHg, mmH2O,
                case 7: // kPa, mH2O, ftH2O, inH2U
                    dzp = dzpBar;
                    break;
                case 1: // Bar
                case 2: // psi
                    dzp = dzpBar - 1;
                    break;
                case 12: // MPa
                    dzp = dzpBar - 2;
                    break;
                case 8: // Pa
                    dzp = dzpBar - 1;
                    break;
                case 5: // Torr
                    dzp = dzpBar - 3;
                    break;
                case 4: // at
                    dzp = dzpBar - 4;
                    break;
                case 243: // mmH2O/4°C
                    dzp = dzpBar - 1;
                    break;
                case 11: // atm
                    dzp = dzpBar - 5;
                    break;
                default:
                    dzp = dzpBar;
                    break;

            }
            // The result is never negative, so callers can use it directly as a digit count.
            if (dzp < 0) dzp = 0;

            return dzp;
        }

        /// <summary>
        /// Ermittelung der Formatierung für die eingestellte Druckeinheit
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Formatierung für die eingestellte Druckeinheit")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit,PhysicalValue_Unit")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public int FormatInfoPhysicalValueUnit(DtmMethodArgument arg)
        {
            int eineinheit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            ZalvarenSubDeviceId o = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // PA (PB und FF) haben spezbl. Codierung. Für die übergabe der Dezimalsstellen werden die Codes in HART-Codes umgewendet
            switch (o.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                    UnitList unitPA = new UnitList(UnitList.Table.PB_FF);
                    eineinheit = unitPA.GetHartUnit(arg.Variables.GetVariable("PhysicalValue_Unit").ValueInt);
                break;
            }

            // 3 is the decimal count for units 6 and 7. All other units are expressed relative to
            // it in FormatInfo.
            int dzpBar = 3; // Zehner binär

            int dzp = FormatInfo(arg, eineinheit, dzpBar);

            return dzp;
        }
        /// <summary>
        /// Ermittelung der Formatierung für die eingestellte Druckeinheit
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Formatierung für die eingestellte Druckeinheit")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit")]
        [UsedFunctions("UnitList.GetHartUnit,FormatInfo")]
        public int FormatInfoPhysicalDeviceUnit(DtmMethodArgument arg)
        {
            int unitCode = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
            ZalvarenSubDeviceId o = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);

            // PA (PB und FF) haben spezbl. Codierung. Für die übergabe der Dezimalsstellen werden die Codes in HART-Codes umgewendet
            switch (o.BusType)
            {
                case ZalvarenSubDeviceId.BusTypes.pb:
                case ZalvarenSubDeviceId.BusTypes.ff:
                    UnitList unitPA = new UnitList(UnitList.Table.PB_FF);
                    // Unlike FormatInfoPhysicalValueUnit, this reads DeviceUnits_PhysicalValueUnit
                    // on every bus type and only treats its value as PB_FF coding on PA and FF.
                    unitCode = unitPA.GetHartUnit(arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
                break;
            }

            int dzpBar = 3; // Zehner binär

            int dzp = FormatInfo(arg, unitCode, dzpBar);

            return dzp;
        }

        /// <summary>
        /// Für den Prozessor: Einheit für 0/100 % -Scalierung rauswinden.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>        
        [DtmFunction("Einheit für Skalierung 0%/100% ermitteln")]
        [UsedVariables("DisplayScalingUnit_UnitCode,DisplayScalingUserDefinedUnit_UnitText")]
        [UsedFunctions("")]
        public override string ScalingUnit(DtmMethodArgument arg)
        {
            // The user-defined code shows the free text entered by the user. Every other code is
            // looked up in the unit table selected for the device.
            if (arg.Variables.GetVariable("DisplayScalingUnit_UnitCode").ValueInt == UserDefinedUnitNo)
            {
                return arg.Variables.GetVariable("DisplayScalingUserDefinedUnit_UnitText").ValueStr;
            }
            else
            {
                UnitList unit = GetUnitList(arg);

                return unit.Unit(arg.Variables.GetVariable("DisplayScalingUnit_UnitCode").ValueInt);
            }
        }

        /// <summary>
        /// ScalingUnitGroupSel bestimmen, Starwert für Sel 'Messgröße'.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>        
        [DtmFunction("")]
        [UsedVariables("Scaling_ScalingUnit,UnitGroup_ScalingUnitGroup")]
        [UsedFunctions("")]
        public override bool SetScalingUnitGroupSel(DtmMethodArgument arg)
        {
            int currentSel = 0;
            int skalUnit = 0;
            skalUnit = arg.Variables.GetVariable("DisplayScalingUnit_UnitCode").ValueInt;

            SelectionList list = new SelectionList();

            // All group numbers from 0 to 9 are searched. Groups 7 to 9 fall into the default
            // branch of ScalingUnitsList. If a code appears in several groups, the last matching
            // group wins. If no group matches, group 0 is chosen.
            for (int i = 0; i < 10; i++)
            {
                list = ScalingUnitsList(arg, i);

                for (int n = 0; n < list.Items.Count; n++)
                {
                    // The list holds converted unit codes (and 245 unchanged), so the stored
                    // DisplayScalingUnit_UnitCode must use the same coding for a match.
                    if (skalUnit == list.Items[n].NumValue)
                        currentSel = i;
                }
            }

            // The group is only written when it differs, which avoids marking the variable changed
            // on every call.
            if (arg.Variables.GetVariable("DisplayScalingUnitGroup_ScalingUnitGroup").ValueInt != currentSel)
                arg.Variables.GetVariable("DisplayScalingUnitGroup_ScalingUnitGroup").SetOfflineValue(currentSel);

            return true;
        }
        /// <summary>
        /// Liste mit Messgrössen (Aenderung gg. 1x)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>        
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList]
        public override SelectionList SkalierungMessgroesse(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            p.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("authorA_sId_130128_134710"))); //'% (benutzerdefiniert)'
            p.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("2611"))); // 'Schleppereinheit'
            p.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("2610"))); // 'Strömungsgeschw.'
            p.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("78"))); // 'Volumen'
            p.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("10144"))); // 'Druck'
            p.Items.Add(new SelctionListItem("4", arg.Dictionary.Text("57"))); // 'Distanz'
            p.Items.Add(new SelctionListItem("6", arg.Dictionary.Text("19")));  // 'Durchfluß'
            return p;
        }
        /// <summary>
        /// Wird für den Inhalt des Menuepunkt "Konfiguration" verwendet.
        /// Zeigt Prozessadapter-PAge oder Werweise-Page.
        /// Kann temporär gesetzte Variable von SpecLingFunction(!) verwenden.
        /// </summary>
        /// <param name="context"></param>
        /// <returns>true visible false not visible</returns>
        [DtmFunction("")]
		[UsedVariables("")]
        [UsedFunctions("")]
        [ImplementationScope(ImplementationScope.Types.Master)]
        public override bool ConfigPageVisible(DtmContext context)
        {
            return true;
        }
        
        /// <summary>
        /// returns the Configuration-Page name to bechosen from the navigator
        /// </summary>
        /// <param name="context"></param>
        [DtmFunction("")]
		[UsedVariables("")]
        [UsedFunctions("")]
        [ImplementationScope(ImplementationScope.Types.Master)]
        public override string ConfigPageName(DtmContext context)
        {
            return "ConfigurationBar1x";
        }

        /// <summary>
        /// steuert die Sichtbarkeit der MainOperation-Page
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, page ist sichtbar</returns>
        [DtmFunction("FDT Application-ID MainOperation sichtbar (=Inbetriebnahme und Wartung)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool MainOperationVisible(DtmMethodArgument arg)
        {
            // Keine B1x MainOperation-Page für SupportPage bei 3-Leiter
            return false;
        }

        /// <summary>
        /// steuert die Sichtbarkeit der Output-Page
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true</returns>
        [DtmFunction("Seite Ausgänge nur bei bestimmten Elektronikvarianten sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsThreeWireVersion")]
        public bool OutputPageVisible(DtmMethodArgument arg)
        {
            // Nur bei 3-Leiter-Geräte sichtbar
            return IsThreeWireVersion(arg);
        }

        /// <summary>
        /// steuert die Sichtbarkeit von  Damping page
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true if visible</returns>
        [DtmFunction("Seite Dämpfung sichtbar, wenn")]
        [UsedVariables("")]
        [UsedFunctions("IsTwoWireVersion")]
        public bool DampingPageVisible(DtmMethodArgument arg)
        {
            return IsTwoWireVersion(arg);
        }


        #region Verkabelung
        /// <summary>
        /// steuert die Sichtbarkeit der Stromausgang
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, Stromausgang ist sichtbar</returns>
        [DtmFunction("Stromausgang sichtbar, wenn")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs, VDMAOutputMode1_mode, VDMAOutputMode2_mode")]
        [UsedFunctions("IsTwoWireVersion,IsThreeWireVersion")]
        public override bool CurrentOutputVisible(DtmMethodArgument arg)
        {
            // Two-wire devices always show the current output. On three-wire devices it depends on
            // where mode 4 is selected: output 1 on a one-output device, or output 2 on a
            // two-output device.
            bool currentOutput = false;

            // 2-draht sichtbar
            if (IsTwoWireVersion(arg)) currentOutput = true;

            // 3 draht
            if (IsThreeWireVersion(arg))
            {
                // wenn 1 Ausgang vorhanden und Stromausgang gewählt ist oder
                // wenn 2 Ausgänge vorhanden sind und der 2te Ausgang Stromausgang ist
                if (((arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 1) &&
                    (arg.Variables.GetVariable("VDMAOutputMode1_mode").ValueInt == 4)) // Ausgang 1 Stromausgang
                    ||
                    ((arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 2) &&
                    (arg.Variables.GetVariable("VDMAOutputMode2_mode").ValueInt == 4))) // Ausgang 2 Stromausgang
                {
                    currentOutput = true;
                }
            }

            return currentOutput;
        }

        /// <summary>
        /// steuert die Sichtbarkeit der P-N Transistorfunktion
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, wenn im 3-Leitergerät Ausgang 1 Transistorfunktion oder Ausangsanzahl 2</returns>
        [DtmFunction("Transistorfunktion (P-N) nur bei 3-Leiter sichtbar")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs, VDMAOutputMode1_mode")]
        [UsedFunctions("IsThreeWireVersion")]
        public bool VDMATransistorModeVisible(DtmMethodArgument arg)
        {
            bool vdmaTransistorModeVisible = false;

            // nur im 3-Leitergerät
            if (IsThreeWireVersion(arg))
            {
                // With two outputs, output 1 is always a switching output, so the transistor
                // choice is shown regardless of output 1's mode.
                if (((arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 1) &&
                    (arg.Variables.GetVariable("VDMAOutputMode1_mode").ValueInt != 4)) // Ausgang 1 (Transistorfunktion)
                    ||
                    ((arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 2))) // Ausgangsanzahl 2
                {
                    vdmaTransistorModeVisible = true;
                }
            }
            return vdmaTransistorModeVisible;
        }

        /// <summary>
        /// steuert die Sichtbarkeit des 1.Schaltausganges
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, 1.Schaltausgang ist sichtbar</returns>
        [DtmFunction("1. Schaltausgang sichtbar, wenn nur 1 Ausgang oder 2 Ausgänge angewählt wurde")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs, VDMAOutputMode1_mode")]
        [UsedFunctions("IsThreeWireVersion")]
        public bool SwitchingOutputVisible(DtmMethodArgument arg)
        {

            bool switchingOutputOne = false;

            // nur im 3-Leitergerät
            if (IsThreeWireVersion(arg))
            {
                // SwitchingOutputVisible is true in the same cases as VDMATransistorModeVisible.
                if (((arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 1) &&
                    (arg.Variables.GetVariable("VDMAOutputMode1_mode").ValueInt != 4)) // Ausgangsanzahl 1 und Ausang1 Schaltfunktion
                    ||
                    ((arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 2)))
                {
                    switchingOutputOne = true;
                }
            }
            return switchingOutputOne;
        }

        /// <summary>
        /// steuert die Sichtbarkeit des 1.Schaltausganges (nur Hnx)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, 1.Schaltausgang ist Hnx und sichtbar</returns>
        [DtmFunction("1. Schaltausgang sichtbar, wenn nur 1 Ausgang oder 2 Ausgänge angewählt wurde")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs")]
        [UsedFunctions("IsThreeWireVersion")]
        public bool Output1HnxVisible(DtmMethodArgument arg)
        {
            bool fOut1HnxVisible = false;

            if (IsThreeWireVersion(arg) && IsOutput1ModeWithHystereses(arg))
            {
                // The hysteresis and window checks only accept mode values 0 to 3. Mode 4 (current
                // output) is false in both, so neither overlay applies to it.
                if (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 1 ||
                    arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 2)
                    fOut1HnxVisible = true;
            }

            return fOut1HnxVisible;
        }

        /// <summary>
        /// steuert die Sichtbarkeit des 1.Schaltausganges (nur Fnx)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, 1.Schaltausgang ist Fnx und sichtbar</returns>
        [DtmFunction("1. Schaltausgang sichtbar, wenn nur 1 Ausgang oder 2 Ausgänge angewählt wurde")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs")]
        [UsedFunctions("IsThreeWireVersion,IsOutput1ModeWithWindow")]
        public bool Output1FnxVisible(DtmMethodArgument arg)
        {
            bool fOut1FnxVisible = false;

            if (IsThreeWireVersion(arg) && IsOutput1ModeWithWindow(arg))
            {
                if (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 1 ||
                    arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 2)
                    fOut1FnxVisible = true;
            }

            return fOut1FnxVisible;
        }

        /// <summary>
        /// steuert die Sichtbarkeit des 2.Schaltausganges
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, 2.Schaltausgang ist sichtbar</returns>
        [DtmFunction("2.Schaltausgang sichtbar, wenn 2 Ausgänge sichtbar sind und der 2. Ausgang != Stromausgang")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs,VDMAOutputMode2_mode")]
        [UsedFunctions("IsThreeWireVersion")]
        public bool SwitchingOutput2Visible(DtmMethodArgument arg)
        {

            bool switchingOutputTwo = false;

            // nur im 3-Leitergerät
            if (IsThreeWireVersion(arg))
            {
                // Output 2 counts as switching only on a two-output three-wire device whose mode
                // is not 4.
                if ((arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 2) &&
                    (arg.Variables.GetVariable("VDMAOutputMode2_mode").ValueInt != 4)) // Ausgangsanzahl 2 und Ausang2 Schaltfunktion
                {
                    switchingOutputTwo = true;
                }
            }
            return switchingOutputTwo;
        }

        /// <summary>
        /// steuert die Sichtbarkeit des 2.Schaltausganges (nur Hnx)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, 2.Schaltausgang ist Hnx und sichtbar</returns>
        [DtmFunction("2.Schaltausgang sichtbar, wenn 2 Ausgänge sichtbar sind und der 2. Ausgang != Stromausgang")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs,VDMAOutputMode2_mode")]
        [UsedFunctions("IsThreeWireVersion,IsOutput2ModeWithHystereses")]
        public bool Output2HnxVisible(DtmMethodArgument arg)
        {
            bool fOut2HnxVisible = false;

            if (IsThreeWireVersion(arg) && IsOutput2ModeWithHystereses(arg))
            {
                if (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 2)
                {
                    if (!(arg.Variables.GetVariable("VDMAOutputMode2_mode").ValueInt == 4))
                        fOut2HnxVisible = true;
                }
            }

            return fOut2HnxVisible;
        }

        /// <summary>
        /// steuert die Sichtbarkeit des 2.Schaltausganges (nur Fnx)
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, 2.Schaltausgang ist Fnx und sichtbar</returns>
        [DtmFunction("2.Schaltausgang sichtbar, wenn 2 Ausgänge sichtbar sind und der 2. Ausgang != Stromausgang")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs,VDMAOutputMode2_mode")]
        [UsedFunctions("IsThreeWireVersion,IsOutput2ModeWithWindow")]
        public bool Output2FnxVisible(DtmMethodArgument arg)
        {
            bool fOut2FnxVisible = false;

            if (IsThreeWireVersion(arg) && IsOutput2ModeWithWindow(arg))
            {
                if (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 2)
                {
                    if (!(arg.Variables.GetVariable("VDMAOutputMode2_mode").ValueInt == 4))
                        fOut2FnxVisible = true;
                }
            }
            return fOut2FnxVisible;
        }

        /// <summary>
        /// steuert die Sichtbarkeit der Schaltfunktion 2 von HW_S_1
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, 2.Schaltausgang ist sichtbar</returns>
        [DtmFunction("'Funktion Ausgang 2' sichtbar, wenn 2 Ausgänge vorhanden sind")]
        [UsedVariables("ElectronicsInformationPlicsLight_NumberOfOutputs")]
        [UsedFunctions("IsThreeWireVersion")]
        public bool VDMAOutputMode2Visible(DtmMethodArgument arg)
        {

            bool vdmaMode = false;

            // nur im 3-Leitergerät
            if (IsThreeWireVersion(arg))
            {
                if ((arg.Variables.GetVariable("ElectronicsInformationPlicsLight_NumberOfOutputs").ValueInt == 2)) // Ausgangsanzahl 2
                {
                    vdmaMode = true;
                }
            }
            return vdmaMode;
        }
        #endregion

        /// <summary>
        /// steuert die Sichtbarkeit der Seite "Konfiguration" - Ausgangsanzahl
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true</returns>
        [DtmFunction("Seite Konfiguration: Anzahl Ausgänge sichtbar")]
        [UsedVariables("")]
        [UsedFunctions("IsThreeWireVersion")]
        public bool ConfigurationNumberOfOutputsVisible(DtmMethodArgument arg)
        {
            return IsThreeWireVersion(arg);
        }

        /// <summary>
        /// steuert die Sichtbarkeit von  Display.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true if visible</returns>
        [DtmFunction("Seite Display nur sichtbar bei Dreileiter-Geräten (mit Display)")]
        [UsedVariables("ElectronicsInformationPlicsLight_DisplayType")]
        [UsedFunctions("")]
        public bool DisplayPageVisible(DtmMethodArgument arg)
        {   
            if(arg.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 2)
                return true;
            else
                return false;
        }
        /// <summary>
        /// steuert die Sichtbarkeit von ersten Display Seite.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true if visible</returns>
        [DtmFunction("Seite Display nur sichtbar bei Zweileiter-Geräten (mit Display und/oder Leuchtring)")]
        [UsedVariables("ElectronicsInformationPlicsLight_DisplayType,FirmwareVersion")]
        [UsedFunctions("")]
        public bool DisplayPage2LVisible(DtmMethodArgument arg)
        {
            // From firmware composite 1020000, a two-wire device shows this page for display type
            // 1 or 2. Older firmware never shows it.
            if (IsTwoWireVersion(arg))
            {
                int fwVersion = 1020000;
                DeviceVersionInfo info = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

                if ((info.Composite >= fwVersion))
                { 
                    if (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 2 ||
                        arg.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// steuert die Sichtbarkeit von zweiter Display Seite.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true if visible</returns>
        [DtmFunction("Seite Display nur sichtbar bei Zweileiter-Geräten (mit Display und/oder Leuchtring)")]
        [UsedVariables("ElectronicsInformationPlicsLight_DisplayType")]
        [UsedFunctions("")]
        public bool DisplayPage3LVisible(DtmMethodArgument arg)
        {
            // Any device not recognised as two-wire is treated here as three-wire, including
            // unknown variant names.
            if (!IsTwoWireVersion(arg))
            {
                if (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 2 ||
                        arg.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// steuert die Sichtbarkeit von Elemente die abhängig sind von Anzeigetyp
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true if visible</returns>
        [DtmFunction("Bei Geräten mit Display werden zusätzliche Einstellungen sichtbar)")]
        [UsedVariables("ElectronicsInformationPlicsLight_DisplayType")]
        [UsedFunctions("")]
        public bool DisplayVisible(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 2);
        }

        /// <summary>
        /// steuert die Sichtbarkeit von Parameter illumination der Zweileiter-Geräte mit Display
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true wird angezeigt</returns>
        [DtmFunction("Parameter Statusanzeige nur sichtbar bei Zweileiter-Geräten (mit Display)")]
        [UsedVariables("ElectronicsInformationPlicsLight_DisplayType,FirmwareVersion")]
        [UsedFunctions("IsTwoWireVersion")]
        public bool DisplayIllumination2LSelectionVisible(DtmMethodArgument arg)
        {
            if (IsTwoWireVersion(arg))
            {
                int fwVersion = 1020000;
                DeviceVersionInfo info = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

                if ((info.Composite >= fwVersion))
                {
                    if (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 2)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// steuert die Sichtbarkeit von Parameter illumination der Dreileiter-Geräte mit Display
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true wird angezeigt</returns>
        [DtmFunction("Parameter Beleuchtung nur sichtbar bei Dreileiter-Geräten (mit Display)")]
        [UsedVariables("ElectronicsInformationPlicsLight_DisplayType")]
        [UsedFunctions("IsThreeWireVersion")]
        public bool DisplayIllumination2LActivationVisible(DtmMethodArgument arg)
        {
            if (IsThreeWireVersion(arg))
            {
                if (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 2)
                    return true;
            }

            return false;

        }

        /// <summary>
        /// steuert die Sichtbarkeit von Status Anzeige der Zweileiter-Geräte mit Display
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true wird angezeigt</returns>
        [DtmFunction("Parameter Statusanzeige nur sichtbar bei Zweileiter-Geräten (mit Display)")]
        [UsedVariables("ElectronicsInformationPlicsLight_DisplayType,DisplayIllumination2L_Selection,FirmwareVersion")]
        [UsedFunctions("DisplayIllumination2LSelectionVisible")]
        public bool Display2LVisible(DtmMethodArgument arg)
        {
            if (IsTwoWireVersion(arg))
            {
                int fwVersion = 1020000;
                DeviceVersionInfo info = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

                if ((info.Composite >= fwVersion))
                {
                    // Display type 2 needs illumination selection 2. Display type 1 shows the page
                    // without that check.
                    if (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 2)
                    {
                        if (arg.Variables.GetVariable("DisplayIllumination2L_Selection").ValueInt == 2)
                        {
                            return true;
                        }
                    }

                    if (arg.Variables.GetVariable("ElectronicsInformationPlicsLight_DisplayType").ValueInt == 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// steuert die Sichtbarkeit von Einstellungen des Zweileiter wenn die Firmware den Wert 15 unterstützt
        /// Unterstützt die Skalierung und neue Displaysprachen ab der Version 1050000
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true wird angezeigt</returns>
        [DtmFunction("Unterstützt die Skalierung und neue Displaysprachen ab der Version 1050000")]
        [UsedFunctions("")]
        public bool FirmwareVersion15Supported(DtmMethodArgument arg)
        {
            int fwVersion = 1050000;
            DeviceVersionInfo info = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

            return (info.Composite >= fwVersion);
        }

        /// <summary>
        /// steuert die Sichtbarkeit der Options Für Einstellungen des Anzeige Wertes des Zweileiter wenn die Firmware den Wert 15 unterstützt
        /// zur Auswahl Druck/Skaliert ist ab Version 1.5.0.0 verfügbar
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true wird angezeigt</returns>
        [DtmFunction("Parameter Anzeigewert (zur Auswahl Druck/Skaliert ist ab Version 1.5.0.0 verfügbar")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool DisplayScaledValueVisible(DtmMethodArgument arg)
        {
            return FirmwareVersion15Supported(arg);
        }

        /// <summary>
        /// steuert die Sichtbarkeit der ScalingPage wenn die Firmware den Wert 15 unterstützt
        /// zur Auswahl Druck/Skaliert ist ab Version 1.5.0.0 verfügbar
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true wird angezeigt</returns>
        [DtmFunction("Sichtbarkeit Seite Skalierung (zur Auswahl Druck/Skaliert ist ab Version 1.5.0.0 verfügbar")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("DisplayPageVisible")]
        public bool ScalingPageVisible(DtmMethodArgument arg)
        {
            // Both conditions are required: firmware composite 1050000 or later, and display type
            // 2.
            return FirmwareVersion15Supported(arg) && DisplayPageVisible(arg);
        }

        /// <summary>
        /// steuert die Sichtbarkeit der ScalingPage in der Skalierung im KSP
        /// zur Auswahl Druck/Skaliert ist ab Version 1.5.0.0 verfügbar
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true wird angezeigt</returns>
        [DtmFunction("Sichtbarkeit Seite Skalierung (zur Auswahl Druck/Skaliert ist ab Version 1.5.0.0 verfügbar")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("ScalingPageVisible")]
        public bool ScalingPageVisibleKSP(DtmMethodArgument arg)
        {
            // On the KSP page scaling is shown only while the displayed value is 3 (scaled), and
            // then only under the same firmware and display checks as ScalingPageVisible.
            if (!(arg.Variables.GetVariable("DisplayConfig_DisplayedValue").ValueInt == 3))
                return false;
            else
                return ScalingPageVisible(arg);
        }

        /// <summary>
        /// steuert die Sichtbarkeit abhängig von der ElectronicsInformation_ElectronicsVariant
        /// 2L-variante
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true:  BRPL-2L bzw. BRPL-2LE bzw. BRPL-2LEB</returns>
        [DtmFunction("2-Leiter Ausführung")]
        [UsedVariables("ElectronicsInformation_ElectronicsVariant")]
        [UsedFunctions("ElectronicsVariantName")]
        public bool IsTwoWireVersion(DtmMethodArgument arg)
        {
            bool bret = false;
            // Only the three listed variant names count as two-wire. IsThreeWireVersion accepts
            // only its two names, so other variants are neither.
            string electronicsVariantName = P3Functions.ElectronicsVariantName(arg.Variables.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt);

            // Sowohl BRPL-2L als auch BRPL-2LE werden angezeigt
            if ((electronicsVariantName == "BRPL-2L") || (electronicsVariantName == "BRPL-2LE") || (electronicsVariantName == "BRPL-2LEB")) bret = true;

            return bret;
        }

        /// <summary>
        /// steuert die Sichtbarkeit abhängig von der ElectronicsInformation_ElectronicsVariant
        /// Negation
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("2-Leiter Ausführung")]
        [UsedVariables("")]
        [UsedFunctions("IsTwoWireVersion")]
        public bool IsNotTwoWireVersion(DtmMethodArgument arg)
        {
            return !IsTwoWireVersion(arg);
        }

        /// <summary>
        /// steuert die Sichtbarkeit abhängig von der ElectronicsInformation_ElectronicsVariant
        /// 3L-variante
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true:  BRPL-3L bzw. BRPL-3LB</returns>
        [DtmFunction("3-Leiter Ausführung")]
        [UsedVariables("ElectronicsInformation_ElectronicsVariant")]
        [UsedFunctions("ElectronicsVariantName")]
        public bool IsThreeWireVersion(DtmMethodArgument arg)
        {
            return (((P3Functions.ElectronicsVariantName(arg.Variables.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt)) == "BRPL-3L") ||
                ((P3Functions.ElectronicsVariantName(arg.Variables.GetVariable("ElectronicsInformation_ElectronicsVariant").ValueInt)) == "BRPL-3LB"));
        }

        /// <summary>
        /// Prüft ob die Diagnose-/Messwertdarstellung mit generischen Seiten dargestellt wird
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Prüft ob die Diagnose-/Messwertdarstellung mit generischen Seiten dargestellt wird (Lagergeräte)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsDiagnosisPagesGeneric(DtmMethodArgument arg)
        {
            return true;
        }

        /// <summary>
        /// Auf der DisplayConfig-Page wird hierdurch die EingabeBox für das 2.Element angezeigt
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Boolean - Wert </returns>
        [DtmFunction("2. Displaywert anzeigen")]
        [UsedVariables("DisplayConfig_PictureSelection")]
        [UsedFunctions("")]
        public override bool DisplayValue2Visible(DtmMethodArgument arg)
        {
            // The second display value exists only for picture selection 10003.
            return arg.Variables.GetVariable("DisplayConfig_PictureSelection").ValueInt == 10003; // Bargraph + mm/inch Balkenanzeige
        }
        #region Limit die Sichtbarkeit von PID-Files

        /// <summary>
        /// Gibt an ob das Gerät Funktionen der Uhrzeit unterstützt
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Gerät mit Echtzeituhr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsTimeUploadSupported()
        {
            return false;
        }
        /// <summary>
        /// Gibt an ob das Gerät Funktionen der Diagnose unterstützt
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Gerät mit spezieller Optimierung für Diagnosewerte")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsDynamicDiagnosesSupported()
        {
            return false;
        }
        /// <summary>
        /// werden Parameter mit einer zugeordneten SelectionList verwendet?
        /// </summary>
        /// <param name="parName"></param>
        /// <returns></returns>
        [DtmFunction("Werte, die einen Wert aus der zugeordneten Liste erhalten sollen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMeasuredValueListFunction(string parName)
        {
            return true;
        }


        /// <summary>
        /// Gibt an, ob das Gerät bereits den neuen Zugriffschutz ohne übertragen des Geräteentsperrcodes unterstützt
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Neuer Zugriffschutz ohne übertragen des Geräteentsperrcodes")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsAccesProtectionV2()
        {
            return true;
        }

        /// <summary>
        /// Ausgang mit Hystereseverhalten?
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, bei Ausgang ohne Fensterverhalten</returns>
        [DtmFunction("Ausgang 1 mit Hysteresefunktion")]
        [UsedVariables("VDMAOutputMode1_mode")]
        [UsedFunctions("")]
        public bool IsOutput1ModeWithHystereses(DtmMethodArgument arg)
        {
            bool output1WithHystereses = false;



            // Mode values outside 0 to 4 match no case and leave the result false.
            switch (arg.Variables.GetVariable("VDMAOutputMode1_mode").ValueInt)
            {
                case 0:
                case 1:
                    output1WithHystereses = true;
                    break;
                case 2:
                case 3:
                case 4:
                    output1WithHystereses = false;
                    break;
            }

            return output1WithHystereses;
        }

        /// <summary>
        /// Ausgang mit Fensterverhalten?
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, bei Ausgang mit Fensterverhalten</returns>
        [DtmFunction("Ausgang 1 mit Fensterfunktion")]
        [UsedVariables("VDMAOutputMode1_mode")]
        [UsedFunctions("")]
        public bool IsOutput1ModeWithWindow(DtmMethodArgument arg)
        {
            bool output1WithFensterVerhalten = false;

            switch (arg.Variables.GetVariable("VDMAOutputMode1_mode").ValueInt)
            {
                case 2:
                case 3:
                    output1WithFensterVerhalten = true;
                    break;
                case 0:
                case 1:
                case 4:
                    output1WithFensterVerhalten = false;
                    break;
            }

            return output1WithFensterVerhalten;
        }

        /// <summary>
        /// Ausgang mit Hystereseverhalten?
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, bei Ausgang ohne Fensterverhalten</returns>
        [DtmFunction("Ausgang 2 mit Hysteresefunktion")]
        [UsedVariables("VDMAOutputMode2_mode")]
        [UsedFunctions("")]
        public bool IsOutput2ModeWithHystereses(DtmMethodArgument arg)
        {
            bool output1WithHystereses = false;



            switch (arg.Variables.GetVariable("VDMAOutputMode2_mode").ValueInt)
            {
                case 0:
                case 1:
                    output1WithHystereses = true;
                    break;
                case 2:
                case 3:
                case 4:
                    output1WithHystereses = false;
                    break;
            }

            return output1WithHystereses;
        }

        /// <summary>
        /// Ausgang mit Fensterverhalten?
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, bei Ausgang mit Fensterverhalten</returns>
        [DtmFunction("Ausgang 2 mit Fensterfunktion")]
        [UsedVariables("VDMAOutputMode2_mode")]
        [UsedFunctions("")]
        public bool IsOutput2ModeWithWindow(DtmMethodArgument arg)
        {
            bool output1WithFensterVerhalten = false;

            switch (arg.Variables.GetVariable("VDMAOutputMode2_mode").ValueInt)
            {
                case 2:
                case 3:
                    output1WithFensterVerhalten = true;
                    break;
                case 0:
                case 1:
                case 4:
                    output1WithFensterVerhalten = false;
                    break;
            }

            return output1WithFensterVerhalten;
        }

        /// <summary>
        /// Sichtbarkeit der Einheit mH2O feststellen
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, wenn die Firmware mindestens Version 1.4.0 ist</returns>
        [DtmFunction("Die Einheit mH2O ist ab der Version 1.4.0 verfügbar")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool IsmH2OAvailable(DtmMethodArgument arg)
        {
            int fwVersion = 1040000;
            DeviceVersionInfo info = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

            return (info.Composite >= fwVersion);
        }

        /// <summary>
        /// Sichtbarkeit der Reset-Funktion "Nullpunktverschiebung berechnen"
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true bei  context bzw. arg, wenn DTM im Online-Modus ist</returns>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("IsOnline")]
        public bool PressureOffsetCalculationEnabled(DtmMethodArgument arg)
        {
            return IsOnline(arg);
        }

        /// <summary>
        /// Abhängigkeit Seite/Funktion von Vorhandensein einer Echtzeituhr im Gerät
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>false, wenn keine Echtzeituhr im Gerät ist</returns>
        [DtmFunction("gibt an ob eine Echtzeituhr vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool RealTimeClockAvailable(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// Abhängigkeit Seite/Funktion von Vorhandensein einer Serviceaufzeichnung im Gerät
        /// </summary>
        /// <param name="subDeviceTypeId"></param>
        /// <returns></returns>
        [DtmFunction("Gibt an ob eine Serviceaufzeichnung möglich ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool ServiceRecordingAvailable(string subDeviceTypeId)
        {
            return true;
        }

        /// <summary>
        /// Anwesenheit der Seriennummer als ascii-string
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Gibt an ob eine Seriennummer als String vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool SerialnumberAsciiAvailable()
        {
            return true;
        }

        /// <summary>
        /// Anwesenheit von ConnectionState-Info
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Gibt an ob das Strukturelement ConnectionState bei Parameter ParameterizationState vorhanden ist")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool ConnectionStateAvailable()
        {
            return true;
        }

        /// <summary>
        /// Anlgen, die keinen Elektroniktausch vorusehen
        /// </summary>
        /// <param name="context"></param>
        /// <returns>false, bei Anlage ohne Elektroniktausch</returns>
        [DtmFunction("Kein Elektroniktausch bei Lagergeräten")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool HardwareExchangeSupported(DtmContext context)
        {
            return false;
        }
        #endregion

        #region Individuelle Signalisierung

        /// <summary>
        /// existiert wenn individuelle Signalisierung eingeschaltet und Schaltausgang 1 aktiv
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true bei Anlage mit Display</returns>
        [DtmFunction("Geräte mit Leuchtring: Individuelle Signalisierung eingeschaltet und Schaltausgang 1 aktiv")]
        [UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
        [UsedFunctions("")]
        public bool ColorAssignmentSp1Visible(DtmMethodArgument arg)
        {
            // The colour assignment for output 1 needs both an active switching output 1 and style
            // value 0.
            if (SwitchingOutputVisible(arg))
                return arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt == 0;
            else
                return false;
        }

        /// <summary>
        /// existiert wenn individuelle Signalisierung eingeschaltet und Schaltausgang 2 aktiv
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true bei Anlage mit Display</returns>
        [DtmFunction("Geräte mit Leuchtring: Individuelle Signalisierung eingeschaltet und Schaltausgang 2 aktiv")]
        [UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
        [UsedFunctions("SwitchingOutput2Visible")]
        public bool ColorAssignmentSp2Visible(DtmMethodArgument arg)
        {
            if (SwitchingOutput2Visible(arg))
                return arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt == 0;
            else
                return false;
        }
        #endregion

        #region Wireless HART

        /// <summary>
        /// Gibt an, ob Bluetooth verfügbar ist.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ist im Gerät Bluetooth aktiviert?")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool BluetoothVisible(DtmMethodArgument arg)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// bei Serienanlagen muessen string 'Lin-% Bargraph' und Wert wieder verschwishen 
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Nur anzeigen bei Geräten mit Lin.-Prozent Wert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool IsMeasuredValueBarGraphVisible(DtmMethodArgument arg)
        {
            return false;
        }

        /// <summary>
        /// Wert = 1 bei Anlage mit Thermoschock
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true bei Anlage mit Thermoschock</returns>
        [DtmFunction("Aktivierung der Thermoschockunterdrückung sichtbar")]
        [UsedVariables("ThermoshockActivatable_ShockSuppressionEnabled")]
        [UsedFunctions("")]
        public bool IsThermoshockAvailable(DtmMethodArgument arg)
        {
            // Thermoshock suppression is only available when the device reports value 1.
            return arg.Variables.GetVariable("ThermoshockActivatable_ShockSuppressionEnabled").ValueInt == 1;
        }


        /// <summary>
        /// Prüft ob Sichtbarkeit der Seite Farbauswahl definiert
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Geräte mit Leuchtring: Individuelle Signalisierung eingeschaltet")]
        [UsedVariables("DisplayIllumination2L_Selection,GlobalSignalisationStyle_SignalisationStyle")]
        [UsedFunctions("DisplayAreasVisible")]
        public override bool ColorAssignmentVisible(DtmMethodArgument arg)
        {
            // Two-wire devices from firmware 1020000 decide by the illumination selection. Every
            // other device decides by global signalisation style 0.
            if (DisplayAreasVisible(arg)) // 2L Geräte ab Fw 1.2
            {
                //wenn Seite 'Bereiche' sichtbar ist
                if (arg.Variables.GetVariable("DisplayIllumination2L_Selection").ValueInt == 2) // -> Anlage 3.0 und 5.0
                {
                    return true;
                }
            }
            else
            {
                // On a two-wire device with older firmware this style variable is used as well.
                if (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Anzeige der Seite Bereiche und Optionen für Navigator
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true wird angezeigt</returns>
        [DtmFunction("Geräte mit Leuchtring: Signalisierung via Bereiche sichtbar")]
        [UsedVariables("GlobalSignalisationStyle_SignalisationStyle,DisplayIllumination2L_Selection,FirmwareVersion")]
        [UsedFunctions("IsTwoWireVersion")]
        public override bool DisplayAreasSettingsVisible(DtmMethodArgument arg)
        {
            bool ret = false;

            // Für ein 2L-Gerät ab Firmware v1.2 (Chennai)
            if (IsTwoWireVersion(arg))
            {
                int fwVersion = 1020000;
                DeviceVersionInfo deviceVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

                // Two-wire devices with firmware below composite 1020000 never show the areas,
                // whatever the illumination setting.
                if (deviceVersion.Composite >= fwVersion)
                {
                    if (arg.Variables.GetVariable("DisplayIllumination2L_Selection").ValueInt == 2)
                    {
                        ret = true;
                    }
                }
            }
            else
            {
                //Für ein 3L-Gerät
                if (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 2)
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Anzeige der Farbauswahl für 'individuelle Signalisierung Werte'
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true wird angezeigt</returns>
        [DtmFunction("Anzeige der Farbauswahl für 'Individuelle Signalisierung Störung'")]
        [UsedVariables("DisplayIllumination2L_Selection,GlobalSignalisationStyle_SignalisationStyle,ColorAssignmentStates_DeviceState")]
        [UsedFunctions("IsTwoWireVersion,DisplayAreasVisible")]
        public override bool ColorAdjustmentStateVisible(DtmMethodArgument arg)
        {
            bool ret = false;

            // Für ein 2L-Gerät
            if (IsTwoWireVersion(arg))
            {
                //wenn Seite 'Bereiche' sichtbar ist
                //wenn Signalisierung via Bereich

                if (DisplayAreasVisible(arg)) // 2L Geräte ab Fw 1.2
                {
                    //wenn Signalisierung via Bereich
                    if (arg.Variables.GetVariable("DisplayIllumination2L_Selection").ValueInt == 2)
                    {
                        // Bereichsauswahl für 'Signalisierung Störung' ist eingeschaltet
                        // -> Anlage 3.0 und 5.0
                        if (arg.Variables.GetVariable("ColorAssignmentStates_DeviceState").ValueInt == 0) ret = true;
                    }
                }
            }
            else
            {

                //Für ein 3L-Gerät
                if ((arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 0) ||
                    (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 2))
                {
                    // Bereichsauswahl für 'Signalisierung Störung' ist eingeschaltet
                    // -> Anlage 3.0 und 5.0
                    if (arg.Variables.GetVariable("ColorAssignmentStates_DeviceState").ValueInt == 0) ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Anzeige der Farbauswahl für 'Signalisierung Störung'
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true wird angezeigt</returns>
        [DtmFunction("Anzeige der Farbauswahl für 'Signalisierung Störung'")]
        [UsedVariables("GlobalSignalisationStyle_SignalisationStyle,DisplayIllumination2L_Selection,FirmwareVersion")]
        [UsedFunctions("IsTwoWireVersion")]
        public bool ColorAssignmentStates_DeviceState_Visible(DtmMethodArgument arg)
        {
            bool ret = false;

            // Für ein 2L-Gerät
            if (IsTwoWireVersion(arg))
            {
                //wenn Seite 'Bereiche' sichtbar ist
                //wenn Signalisierung via Bereich

                // Firmware != Chennai Wert 'Signalisierung Störung' wird übertragen aber nicht abgefragt
                // Firmware == Chennai Individuelle Signalisierung kann mit v1.2 (Chennai) aktiviert/deaktiviert werden 
                // -> Anzeige 'Signalisierung Störung' wird aktiviert wenn Schalter auf Ein steht

                int fwVersion = 1020000;
                DeviceVersionInfo deviceVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
                
                // Two-wire devices with older firmware transmit this value, but it is not shown.
                if (deviceVersion.Composite >= fwVersion)
                {
                    if (arg.Variables.GetVariable("DisplayIllumination2L_Selection").ValueInt == 2) ret = true;
                }
            }
            else
            {

                //Für ein 3L-Gerät
                if ((arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 0) ||
                    (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 2)) ret = true;

            }
            return ret;
        }
        /// <summary>
        /// Anzeige Blinken für 'Signalisierung Störung'
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Anzeige Blinken für 'Signalisierung Störung'")]
        [UsedVariables("ColorAssignmentStates_DeviceState")]
        [UsedFunctions("ColorAssignmentStates_DeviceState_Visible")]
        public bool LedDeviceStateBlinkVisible(DtmMethodArgument arg)
        {
            bool ret = ColorAssignmentStates_DeviceState_Visible(arg);
            InstanceVariable state = arg.Variables.GetVariable("ColorAssignmentStates_DeviceState");
            // A missing state variable leaves the base visibility unchanged. Selection value 7
            // hides the blink option.
            if (state != null)
            {
                if (state.ValueInt == 7) // Gelb
                {
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Anzeige Blinken für 'Betriebszustand'
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Anzeige Blinken für 'Betriebszustand'")]
        [UsedVariables("ColorAssignmentStates_OperationState")]
        [UsedFunctions("ColorAssignmentVisible")]
        public bool LedOperationStateBlinkVisible(DtmMethodArgument arg)
        {
            bool ret = ColorAssignmentVisible(arg);
            InstanceVariable state = arg.Variables.GetVariable("ColorAssignmentStates_OperationState");
            if (state != null)
            {
                if (state.ValueInt == 7) // gelb
                {
                    ret = false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Anzeige Blinken für 'Schaltausgang'
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Anzeige Blinken für 'Schaltausgang'")]
        [UsedVariables("ColorAssignmentStates_SwitchingState1")]
        [UsedFunctions("ColorAssignmentVisible")]
        public bool LedSwitchingState1BlinkVisible(DtmMethodArgument arg)
        {
            bool ret = ColorAssignmentVisible(arg);
            InstanceVariable state = arg.Variables.GetVariable("ColorAssignmentStates_SwitchingState1");
            if (state != null)
            {
                if (state.ValueInt == 7) // Gelb
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sichtbarkeit/Funktion der Seite DisplayAreas = SignalisationView
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true wird angezeigt</returns>
        [DtmFunction("Seite Bereich nur anzeigen, wenn die Version >= 1020000 ist")]
        [UsedVariables("FirmwareVersion")]
        [UsedFunctions("")]
        public bool DisplayAreasVisible(DtmMethodArgument arg)
        {
            // Nur für 2L-Gerät gilt Firmware-Check
            if (IsTwoWireVersion(arg))
            {
                int fwVersion = 1020000;
                DeviceVersionInfo info = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);

                // Three-wire devices always return false here. The firmware check only applies to
                // two-wire devices.
                if (info.Composite >= fwVersion) return true;
            }

            return false;
        }

        /// <summary>
        /// Gibt an, ob die Schaltausgangsanzeige sichtbar ist
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Betriebsarten in KSP anzeigen")]
        [UsedVariables("DisplayIllumination2L_Selection,GlobalSignalisationStyle_SignalisationStyle")]
        [UsedFunctions("IsTwoWireVersion")]
        public bool KspDisplayAreasVisible(DtmMethodArgument arg)
        {
            // 2L-Gerät
            if (IsTwoWireVersion(arg))
            {
                // Unlike DisplayAreasSettingsVisible, this has no firmware check for two-wire
                // devices.
                if (arg.Variables.GetVariable("DisplayIllumination2L_Selection").ValueInt == 2)
                {
                    return true;
                }
            }
            else
            {
                //3L-Gerät
                if (arg.Variables.GetVariable("GlobalSignalisationStyle_SignalisationStyle").ValueInt == 2)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sichtbarkeit/Funktion der Seite Konfiguration
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true, wenn noch nie online</returns>
        [DtmFunction("Seite Configuration nur editierbar, wenn noch nie Verbindung zum Gerät aufgenommen wurde")]
        [UsedVariables("DeviceName")]
        [UsedFunctions("")]
        public bool ConfigurationBar1xEnabled(DtmMethodArgument arg)
        {
            // Editing is blocked once the device name has been read online. Any other status of
            // that variable keeps the page editable.
            return !(arg.Variables.GetVariable("DeviceName").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded);
        }

        /// <summary>
        /// Prüft ob Breichsgrenze Bereich 1 editierbar ist
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Editierbarkeit Breichsgrenze Bereich 1")]
        [UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea1RangeEnable(DtmMethodArgument arg)
        {
            // Style value n enables the boundaries of areas 1 through n. For example, style 2
            // enables areas 1 and 2, and style 0 enables none.
            return arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt > 0;
        }

        /// <summary>
        /// Prüft ob Breichsgrenze Bereich 2 editierbar ist
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Editierbarkeit Breichsgrenze Bereich 2")]
        [UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea2RangeEnable(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt > 1;
        }

        /// <summary>
        /// Prüft ob Breichsgrenze Bereich 3 editierbar ist
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Editierbarkeit Breichsgrenze Bereich 3")]
        [UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea3RangeEnable(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt > 2;
        }

        /// <summary>
        /// Prüft ob Breichsgrenze Bereich 4 editierbar ist
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Editierbarkeit Breichsgrenze Bereich 4")]
        [UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea4RangeEnable(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt > 3;
        }

        /// <summary>
        /// Prüft ob Breichsgrenze Bereich 5 editierbar ist
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Editierbarkeit Breichsgrenze Bereich 5")]
        [UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
        [UsedFunctions("")]
        public bool DisplayArea5RangeEnable(DtmMethodArgument arg)
        {
            // Area 5 becomes editable only with style 4, which SignalisationStyleCurrentOutputList
            // offers only on firmware 1030000 or later.
            return arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle").ValueInt > 4;
        }


        #region Export/Import Funktionalität

        /// <summary>
        /// Prüft ob der Import zulässig ist
        /// </summary>
        /// <param name="arg">context is device</param>
        /// <param name="mode">cloning or sensor replacement?</param>
        /// <param name="importData">the im- or exported device</param>        
        /// <param name="result">Liste der zurückgemeldeten Import-Einträge, zur Darstellung im Explorer</param>
        /// <returns>gibt true bei erfolgreichem Import</returns>
        [DtmFunction("")]
        [UsedVariables("SubDeviceType,DeviceTag,Serialnumber,DeviceName,FirmwareVersion")]
        [UsedFunctions("getImportValue")]
        public override bool CheckImportData(DtmMethodArgument arg, DtmMethodsBase.ImportMode mode, InstanceVariables importData, ref DtmMethodsBase.ImportCheckItem[] result)
        {
            bool importValid = true;


            ArrayList ret = new ArrayList();

            //bei Gerätetausch Temperaturarten vergleichen
            ZalvarenSubDeviceId sourceSubDeviceType = new ZalvarenSubDeviceId(importData.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId targetSubDeviceType = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            /// TAG-Nummer
            DtmMethodsBase.ImportCheckItem item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("authorE_sId_235");
            item.CurrentValue = arg.Variables.GetVariable("DeviceTag").ValueStr;
            item.ImportValue = getImportValue("DeviceTag", importData, arg);
            ret.Add(item);

            /// Seriennummer
            item = new DtmMethodsBase.ImportCheckItem();

            item.Label = arg.Dictionary.Text("1099");
            item.CurrentValue = arg.Variables.GetVariable("Serialnumber").ValueStr;
            item.ImportValue = getImportValue("Serialnumber", importData, arg);

            // A serial number mismatch is only flagged when restoring a backup. For cloning or
            // replacement it is listed but not marked relevant.
            if (mode == DtmMethodsBase.ImportMode.restoreBackup)
            {
                if (item.CurrentValue != item.ImportValue)
                {
                    item.IsRelevant = true;
                    item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
                    item.Message = arg.Dictionary.Text("authorF_sId_200811_185355");
                }
            }
            ret.Add(item);

            /// Device Name
            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("28");
            string name = arg.Variables.GetVariable("DeviceName").ValueStr;
            
            // Both the current and the imported device name are shown as they are. An empty name
            // stays empty.
            item.CurrentValue = (name != "") ? name : "";
            
            name = importData.GetVariable("DeviceName").ValueStr;
            
            item.ImportValue = (name != "") ? name : "";
            
            item.IsRelevant = true;
            
            //Temperaturart
            if (targetSubDeviceType.MeasType != ZalvarenSubDeviceId.MeasuringTypes.flex)
            {
                // Unless the target is a flex type, the last two characters of both DeviceTypeNo
                // strings must match. A type number shorter than two characters cannot be
                // compared, so it is rejected outright instead of letting Substring throw.
                if (sourceSubDeviceType.DeviceTypeNo.Length < 2 || targetSubDeviceType.DeviceTypeNo.Length < 2)
                {
                    item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    importValid = false;
                }
                else if (sourceSubDeviceType.DeviceTypeNo.Substring(sourceSubDeviceType.DeviceTypeNo.Length - 2, 2) !=
                         targetSubDeviceType.DeviceTypeNo.Substring(targetSubDeviceType.DeviceTypeNo.Length - 2, 2))
                {
                    item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                    importValid = false;
                }
            }


            /// Messprinzip (Drucktyp)
            if (sourceSubDeviceType.MeasType != targetSubDeviceType.MeasType)
            {
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                importValid = false;
            }
            ret.Add(item);



            /// Firmware-Version
            item = new DtmMethodsBase.ImportCheckItem();
            item.Label = arg.Dictionary.Text("2223");
            DeviceVersionInfo actualVersion = new DeviceVersionInfo(arg.Variables.GetVariable("FirmwareVersion").ValueInt, true);
            
            item.CurrentValue = actualVersion.ToString();            
            item.ImportValue = getImportValue("FirmwareVersion", importData, arg);            
            item.IsRelevant = true;

            // An empty FamilyName would make Length - 1 negative in Substring, so it is caught
            // here first.
            if (sourceSubDeviceType.FamilyName.Length < 1 || targetSubDeviceType.FamilyName.Length < 1)
            {
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                importValid = false;
            }
            else if (sourceSubDeviceType.FamilyName.Substring(0, sourceSubDeviceType.FamilyName.Length - 1) != targetSubDeviceType.FamilyName.Substring(0, targetSubDeviceType.FamilyName.Length - 1))
            {
                item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.error;
                importValid = false;
            }
            else
            {
                if (item.CurrentValue != item.ImportValue)
                {
                    // The firmware difference is only reported when the current firmware value was
                    // read from the device. An offline value gives no warning even if the strings
                    // differ.
                    if (arg.Variables.GetVariable("FirmwareVersion").Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                    {
                        // Zusätzliche Prüfung für Migration E->P
                        item.Message = arg.Dictionary.Text("authorF_sId_22");// message_sId_200811_191404
                        // A platform change between source and target appends a second line to the
                        // warning text.
                        if (sourceSubDeviceType.Plattform != targetSubDeviceType.Plattform)
                        {
                            item.Message = item.Message + "\r\n" + arg.Dictionary.Text("authorA_sId_111215_144434");
                        }
                        item.MessageType = 1;
                        item.Compatibility = DtmMethodsBase.ImportCheckItem.CompatibilityState.warning;
                    }
                }
            }

            ret.Add(item);


            // The out array is rebuilt from the collected rows on every call, in the order tag,
            // serial number, device name, firmware.
            result = new DtmMethodsBase.ImportCheckItem[ret.Count];
            ret.CopyTo(result);

            return importValid;
        }

        /// <summary>
        /// converts the import device to be compatible with this dtm
        /// </summary>
        /// <param name="import">the im- or exported device</param>  
        /// <param name="arg"></param>
        /// <param name="options"></param>        
        /// <returns>true if converted</returns>
        [DtmFunction("")]
        [UsedVariables("FirmwareVersion,SubDeviceType,DeviceUnits_PhysicalValueUnit,DeviceUnits_DensityUnit")]
        [UsedFunctions("ImportDeviceUnitCorrection")]
        public override bool ImportData(InstanceVariables import, DtmMethodArgument arg, DtmMethodsBase.ImportDataOptions options)
        {
            int actVer = arg.Variables.GetVariable("FirmwareVersion").ValueInt;
            //Anlage gibt Druckeinheit off dezimal als default vor
            ZalvarenSubDeviceId importType = new ZalvarenSubDeviceId(import.GetVariable("SubDeviceType").ValueStr);
            ZalvarenSubDeviceId actType = new ZalvarenSubDeviceId(arg.Variables.GetVariable("SubDeviceType").ValueStr);

            // On firmware without mmH2O support, an imported unit code 243 is dropped from the
            // import set. The current unit is kept, and the next block then converts the import
            // data to it.
            if (!IsmH2OAvailable(arg) && options.ImportVariables.Contains("DeviceUnits_PhysicalValueUnit"))
            {
                if (import.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt == 243) //mmH2O/4C
                {
                    options.ImportVariables.Remove("DeviceUnits_PhysicalValueUnit");
                }   
            }

            // This step has to run before the copy loop. If the unit is imported, the target
            // variables are first switched to the imported unit so the imported values keep their
            // meaning. Otherwise the imported data is converted to the current unit before its
            // values are copied.
            if (options.ImportVariables.Contains("DeviceUnits_PhysicalValueUnit"))
            {
                ImportDeviceUnitCorrection(arg.Variables, arg, "DeviceUnits_PhysicalValueUnit", import.GetVariable("DeviceUnits_PhysicalValueUnit").ValueStr);
                ImportDeviceUnitCorrection(arg.Variables, arg, "DeviceUnits_DensityUnit", import.GetVariable("DeviceUnits_DensityUnit").ValueStr);
            }
            else
            {
                ImportDeviceUnitCorrection(import, arg, "DeviceUnits_PhysicalValueUnit", arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueStr);
                ImportDeviceUnitCorrection(import, arg, "DeviceUnits_DensityUnit", arg.Variables.GetVariable("DeviceUnits_DensityUnit").ValueStr);
            }
            // Only variables that exist both as a parameter and as an instance variable in the
            // target are considered. Anything else is skipped silently, apart from a debug trace
            // for missing parameters.
            foreach (InstanceVariable var in import.Variables)
            {
                Parameter param = arg.ParameterList.Items.GetItemByName(var.ID);
                if (param == null)
                {
                    Debug.WriteLine("No Parameter: " + var.ID, "NotImport");
                    continue;
                }
                InstanceVariable impVar = arg.Variables.GetVariable(var.ID);
                if (impVar == null)
                {
                    continue;
                }

                //schon eingeschriebene Parameter werden nicht überschrieben
                if (var.Status == InstanceVariables.InstanceDataStatusTypes.validModified)
                    continue;


                //ungewollte parameter druckkeinheit
                if (!options.ImportVariables.Contains(var.ID))
                    continue;

                //pr gegen fw version
                if (!param.CheckVersion(actVer))
                    continue;

                //write only local
                if ((string)param.GetPropertyValue("ParameterClass", "") == "L")
                {
                    if (var.Status == InstanceVariables.InstanceDataStatusTypes.defaultData)
                        continue;
                }


                impVar.ValueStr = var.ValueStr;
                impVar.SetOfflineChanged();
                // Array variables additionally copy all elements after the scalar value string has
                // been set.
                if (impVar is InstanceVariableArray)
                {
                    (impVar as InstanceVariableArray).ImportFrom((InstanceVariableArray)var, true); //hier werden erstmal alle Elemente geladen
                }
            }
            return true;

        }

        

        /// <summary>
        /// correction of the unit attribute in the variable list, possibly taking into account the Standard
        /// </summary>
        /// <param name="var">the variable list that must be overridden</param> 
        /// <param name="arg"></param>
        /// <param name="NewDeviceUnitName"></param>
        /// <param name="NewDeviceUnit"></param>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override void ImportDeviceUnitCorrection(InstanceVariables var, DtmMethodArgument arg, string NewDeviceUnitName, string NewDeviceUnit)
        {
            // A separate argument is built around the given variable set, so the unit change can
            // be applied either to the device data or to the import data.
            DtmMethodArgument arth = new DtmMethodArgument(var, arg.Context, arg.Dictionary, arg.BlockNo, arg.ParameterList);
            // This cause makes ChangeVariable report problems without throwing, so one failed unit
            // correction does not abort the whole import.
            arth.Cause = DtmMethodArgument.MethodCause.calledByProcessing; // bedeutet hier einfach nur nicht bei Fehler Exception raisen
            ChangeVariable(NewDeviceUnitName, NewDeviceUnit, arth, arg.ParameterList);

        }

        #endregion

        #region Magic names

        [DtmFunction("Parametername für GlobalChangeCounter")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeCounter()
        {
            return "ParameterModificationInfo_GlobalChangeCounter";
        }

        [DtmFunction("Parametername für Änderungsdatum Jahr")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeYear()
        {
            return "ParameterModificationInfo_GlobalChangeYear";
        }

        [DtmFunction("Parametername für Änderungsdatum Monat")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeMonth()
        {
            return "ParameterModificationInfo_GlobalChangeMonth";
        }

        [DtmFunction("Parametername für Änderungsdatum Tag")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeDay()
        {
            return "ParameterModificationInfo_GlobalChangeDay";
        }

        [DtmFunction("Parametername für Änderungsdatum Stunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeHour()
        {
            return "ParameterModificationInfo_GlobalChangeHour";
        }

        [DtmFunction("Parametername für Änderungsdatum Minute")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeMinute()
        {
            return "ParameterModificationInfo_GlobalChangeMinute";
        }

        [DtmFunction("Parametername für Änderungsdatum Sekunde")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameGlobalChangeSecond()
        {
            return "ParameterModificationInfo_GlobalChangeSecond";
        }

        [DtmFunction("Parametername für Parameterreset")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameResetType()
        {
            return "ParameterReset_ActiveResetType";
        }

        /// <summary>
        /// Parameter für Physical Value
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Parametername für Physical Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNamePhysicalValue(DtmMethodArgument arg)
        {
            return "PhysicalValue_Value";
        }

        /// <summary>
        /// gibt den parameterwert für Current Va lue zurück
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Parameter Current Value</returns>
        [DtmFunction("Parametername für  Current Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameCurrentValue(DtmMethodArgument arg)
        {
            return "CurrentValue_Value";
        }

        /// <summary>
        /// gibt die Parameterwert für Geräteeinheit zurück
        /// </summary>
        /// <returns>Parameter DeviceUnits_PhysicalValueUnit</returns>
        [DtmFunction("Parametername für Geräteeinheit zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameDeviceUnit()
        {
            return "DeviceUnits_PhysicalValueUnit";
        }
        #endregion

        #region Simulation

        /// <summary>
        /// Parametername für Physical Value
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Parametername für  Physical Value zur Überprüfung für eine eingeschaltete Simulation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameSimulationPhysicalEnabled()
        {
            return "SimulationPhysical_Enable";
        }

        /// <summary>
        /// Parametername für CurrentOutput
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Parametername für CurrentOutput zur Überprüfung für eine eingeschaltete Simulation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameSimulationCurrentOutputEnabled()
        {
            return "SimulationCurrentOutput_Enable";
        }

        /// <summary>
        /// Parameter für Geräteeinheit
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Parametername für  Physical Value zur Überprüfung für eine eingeschaltete Simulation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameSimulationPhysicalUnit(DtmMethodArgument arg)
        {
            return "PhysicalValue_Unit";
        }

        /// <summary>
        /// Parametername für die Simulation
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Parametername für Simulation Physical Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameSimulationPhysical(DtmMethodArgument arg)
        {
            return "SimulationPhysical";
        }

        /// <summary>
        /// Parametername für die Simulation
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Parametername für Simulation Current Output")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameSimulationCurrentOutput(DtmMethodArgument arg)
        {
            return "SimulationCurrentOutput";
        }

        /// <summary>
        /// Parametername für Min. Simulationswert
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Parametername für Min. Simulationswert Physical Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameSimulationPhysicalMin()
        {
            return "SimulationPhysicalLimits_MinValue";
        }

        /// <summary>
        /// Parametername für Max.Simulationswert 
        /// </summary>
        /// <returns></returns>
        [DtmFunction("Parametername für Max.Simulationswert Physical Value")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string GetParNameSimulationPhysicalMax()
        {
            return "SimulationPhysicalLimits_MaxValue";
        }

        #endregion

        #region Leuchtring

        /// <summary>
        /// gibt den Parameterwert für Leuchtring Farbauswahl zurück
        /// </summary>
        /// <param name="pageName">DisplayArea1-6</param>
        /// <param name="colour">red, green, blue</param>
        /// <returns>Parameter</returns>
        [DtmFunction("Parametername für Leuchtring Farbauswahl blau")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public  string GetPageNameOutputRangeColour(string pageName, string colour)
        {
            string redCode    = "";
            string greenCode  = "";
            string blueCode   = "";
            
            switch (pageName)
            {
                case "DisplayArea1":
                    redCode     = "ColourRgbValueCurrentOutputRange1_Red";
                    greenCode   = "ColourRgbValueCurrentOutputRange1_Green";
                    blueCode    = "ColourRgbValueCurrentOutputRange1_Blue";
                    break;
                case "DisplayArea2":
                    redCode     = "ColourRgbValueCurrentOutputRange2_Red";
                    greenCode   = "ColourRgbValueCurrentOutputRange2_Green";
                    blueCode    = "ColourRgbValueCurrentOutputRange2_Blue";
                    break;
                case "DisplayArea3":
                    redCode     = "ColourRgbValueCurrentOutputRange3_Red";
                    greenCode   = "ColourRgbValueCurrentOutputRange3_Green";
                    blueCode    = "ColourRgbValueCurrentOutputRange3_Blue";
                    break;
                case "DisplayArea4":
                    redCode     = "ColourRgbValueCurrentOutputRange4_Red";
                    greenCode   = "ColourRgbValueCurrentOutputRange4_Green";
                    blueCode    = "ColourRgbValueCurrentOutputRange4_Blue";
                    break;
            }

            // An unknown page name leaves all three codes empty, so every colour query for it
            // returns "".
            switch (colour)
            {
                case "red":
                    return redCode;
                case "green":
                    return greenCode;
                case "blue":
                    return blueCode;
                default:
                    break;
            }

            return "";
        }


        /// <summary>
        /// gibt den Parameterwert für Leuchtring Auswahlliste der Farbauswahl zurück
        /// </summary>
        /// <param name="pageName">DisplayArea1-6</param>
        /// <returns>Parameter</returns>
        [DtmFunction("Parametername für Leuchtring Auswahlliste der Farbauswahl")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public  string GetPageNameOutputRangeColourSelection(string pageName)
        {
            string code = "";

            switch (pageName)
            {
                case "DisplayArea1":
                    code = "ColourSelectionCurrentOutputRange1_ColourSelection";
                    break;
                case "DisplayArea2":
                    code = "ColourSelectionCurrentOutputRange2_ColourSelection";
                    break;
                case "DisplayArea3":
                    code = "ColourSelectionCurrentOutputRange3_ColourSelection";
                    break;
                case "DisplayArea4":
                    code = "ColourSelectionCurrentOutputRange4_ColourSelection";
                    break;
            }

            return code;
        }

        /// <summary>
        /// gibt den Parameterwert für Leuchtring Auswahlliste der Farbauswahl zurück
        /// </summary>
        /// <param name="pageName">DisplayArea1-6</param>
        /// <returns>Parameter</returns>
        [DtmFunction("Parametername für Leuchtring Auswahlliste der Farbauswahl")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public  string GetPageNameOutputRangeColourFrom(string pageName)
        {
            string code = "";

            switch (pageName)
            {
                // Area 1 has no lower bound parameter. Area k starts at the upper value of range
                // k-1.
                case "DisplayArea1":
                    code = "";
                    break;
                case "DisplayArea2":
                    code = "ColourSelectionCurrentOutputRange1_UpperValue";
                    break;
                case "DisplayArea3":
                    code = "ColourSelectionCurrentOutputRange2_UpperValue";
                    break;
                case "DisplayArea4":
                    code = "ColourSelectionCurrentOutputRange3_UpperValue";
                    break;
            }

            return code;
        }

        /// <summary>
        /// gibt den Parameterwert für Leuchtring Auswahlliste der Farbauswahl zurück
        /// </summary>
        /// <param name="pageName">DisplayArea1-6</param>
        /// <returns>Parameter</returns>
        [DtmFunction("Parametername für Leuchtring Auswahlliste der Farbauswahl")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public  string GetPageNameOutputRangeColourTo(string pageName)
        {

            string code = "";

            switch (pageName)
            {
                case "DisplayArea1":
                    code = "ColourSelectionCurrentOutputRange1_UpperValue";
                    break;
                case "DisplayArea2":
                    code = "ColourSelectionCurrentOutputRange2_UpperValue";
                    break;
                case "DisplayArea3":
                    code = "ColourSelectionCurrentOutputRange3_UpperValue";
                    break;
                case "DisplayArea4":
                    // Area 4 has no upper bound parameter of its own. Its end is open.
                    code = "";
                    break;
            }

            return code;            
        }

        /// <summary>
        /// gibt den Parameterwert für Farbe der DisplayArea zurück
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="range"> 1-5</param>
        /// <param name="rgbColour"></param>
        /// <returns>string - Parameter</returns>
        [DtmFunction("Farbe für die Anzeige zurückgeben")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override int GetRangeColour(DtmMethodArgument arg, int range, string rgbColour)
        {
            // Unknown selection values keep white (255 for each channel).
            int red = 255;
            int green = 255;
            int blue = 255;

            // The range number is spliced into the parameter name, so only ranges that have
            // ColourSelectionCurrentOutputRange{n} variables can be used here.
            int value = arg.Variables.GetVariable("ColourSelectionCurrentOutputRange" + range.ToString() + "_ColourSelection").ValueInt;
            switch (value)
            {
                case 0:// 'frei wählbar
                    red   = arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange" + range.ToString() + "_Red").ValueInt;
                    green = arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange" + range.ToString() + "_Green").ValueInt;
                    blue  = arg.Variables.GetVariable("ColourRgbValueCurrentOutputRange" + range.ToString() + "_Blue").ValueInt;
                    break;
                case 1: // -> 'Rot
                case 2: // -> 'Weiß
                case 3: // -> 'Blau
                case 4: // -> 'Gelb
                case 5: // -> 'Grün
                case 6: // -> 'Orange
                case 7: // -> 'Aus
                    red   = GetColourSelectionListColour(value, "red");
                    green = GetColourSelectionListColour(value, "green");
                    blue  = GetColourSelectionListColour(value, "blue");
                    break;
            }


            switch (rgbColour)
            {
                case "red":
                    return red;
                case "green":
                    return green;
                case "blue":
                    return blue;
                default:
                    // Any component name other than green or blue returns red.
                    return red;
            }
        }
        #endregion

        #region Reset device (Gerätereset)

        /// <summary>
        /// Liste für Reset-Parameter beim 1x
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("ShippingStateAvailable_IsShippingStateAvailable")]
        [UsedFunctions("")]
        [DDExportableList]
        public SelectionList ResetSelectionList(DtmMethodArgument arg)
        {
            SelectionList p = new SelectionList();
            // The maximal list uses values 4 and 2, while the live list uses 1004 and 1002 with
            // the 1000 offset that ResetInformationXml expects for parameter resets.
            if (arg.GenerateMaxEnumList)
            {
                p.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("authorE_sId_238"))); // 'Auslieferungszustand'
                p.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("authorE_sId_239"))); // 'Gerätereset'
            }
            else
            {
                // Shipping state reset 1004 is only offered when the device reports it as
                // available (value 1).
                if (arg.Variables.GetVariable("ShippingStateAvailable_IsShippingStateAvailable").ValueInt == 1)
                    p.Items.Add(new SelctionListItem(1004, arg.Dictionary.Text("authorE_sId_238"))); // 'Auslieferungszustand'
                p.Items.Add(new SelctionListItem(1002, arg.Dictionary.Text("authorE_sId_239"))); // 'Gerätereset'
                // The user-defined reset 5010 (warm start after the minus-one offset) is only
                // offered when the DTM user is Source.
                if (arg.Context.DtmUser == DtmContext.DtmUsers.ServiceEbene2) // 'User-Reset'
                    p.Items.Add(new SelctionListItem(5010, arg.Dictionary.Text("authorA_sId_131001_090346")));
            }

            return p;

        }

        /// <summary>
        /// XML Info für Reset-Job
        /// </summary>
        /// <param name="resetTypeStr"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [DtmFunction("XML Info für Reset-Job")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string ResetInformationXml(string resetTypeStr, DtmContext context)
        {
            int vvoIndex = 0;
            int resetIndex = 1;
            // Int32.Parse throws on text that is not a plain integer, so the caller must pass one
            // of the numeric ids built in ResetSelectionList or elsewhere. Ids of 1000 or less
            // fall through to the final else and return an empty string.
            int resetType = Int32.Parse(resetTypeStr);
            int uploadResetInfo = 0;


            // Ranges are tested from the top down, so each branch sees only ids above its own
            // threshold and at or below the previous one. User-defined resets (above 4000) carry
            // their code plus one. Subtracting 1 maps 5010 to 5009 (warm start) and 4001 to 4000.
            if (resetType > 4000)   // 'Benutzerdefinierter Reset
            {
                // An id above 4000 that matches no case leaves vvoIndex at 0. The XML is still
                // produced with index 0.
                switch (resetType - 1)
                {
                    // Reset = 5000
                    case 5000: // 'ResetUserMinMaxElectronicTemperature
                        vvoIndex = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxElectronicTemperature, context.DeviceTypeId);
                        break;
                    //Reset = 4000
                    case 4000: // 'ResetMinMaxPhysicalValue
                        vvoIndex = Vvo3IndexNo(Vvo3Struct.ResetMinMaxPhysicalValue, context.DeviceTypeId);
                        break;
                    //Reset = 5005
                    case 5005: // 'ResetUserMinMaxSensorTemperatureValue
                        vvoIndex = Vvo3IndexNo(Vvo3Struct.ResetUserMinMaxSensorTemperatureValue, context.DeviceTypeId);
                        break;
                    //Reset = 5009
                    case 5009: // Warmstart
                        vvoIndex = Vvo3IndexNo(Vvo3Struct.Warmstart, context.DeviceTypeId);
                        break;
                }

                // User-defined resets always send value 1 and upload 0, whatever the id.
                resetIndex = 1;
            }
            //Trendreset
            else if (resetType > 3000)   //    'OUT-Reset
            {
                vvoIndex = Vvo3IndexNo(Vvo3Struct.TrendReset, context.DeviceTypeId);
                // The remainder above the range base becomes the reset value. For example, 3002
                // gives value 2 with upload flag 1.
                resetIndex = resetType - 3000;
                uploadResetInfo = 1;
            }
            //RLC-Reset
            else if                     // OUT-Reset
                (resetType > 2000)
            {
                vvoIndex = Vvo3IndexNo(Vvo3Struct.ResetLinearizationCurve, context.DeviceTypeId);
                resetIndex = resetType - 2000;
                uploadResetInfo = 1;
            }
            //ParameterReset
            else if                     // OUT-Reset
                (resetType > 1000)
            {
                vvoIndex = Vvo3IndexNo(Vvo3Struct.ParameterReset, context.DeviceTypeId);
                // Parameter resets use upload flag 2. For example, 1002 gives value 2 and 1004
                // gives value 4 against the ParameterReset index.
                resetIndex = resetType - 1000;
                uploadResetInfo = 2;
            }

            else
                return "";

            // The id attribute keeps the undecremented reset type. ResetQuestionText reads it back
            // and repeats the minus-one step itself.
            return string.Format("<reset index=\"{0}\" value=\"{1}\" id=\"{2}\" upload=\"{3}\"/>", vvoIndex, resetIndex, resetType, uploadResetInfo);

        }

        /// <summary>
        /// Text für Sicherheitsabfrage vor Reset
        /// </summary>
        /// <param name="resetInfo"></param>
        /// <param name="devData"></param>
        /// <param name="dictionary"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        [DtmFunction("Text für Sicherheitsabfrage vor Reset")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string ResetQuestionText(string resetInfo, InstanceVariables devData,  TextProvider dictionary, DtmContext context)
        {
            /// 'Auslesen von Index/Wert
            XmlDocument xml = new XmlDocument();
            // The reset info must be the element written by ResetInformationXml. A missing or
            // non-numeric id attribute makes int.Parse throw.
            xml.LoadXml(resetInfo);
            int id = int.Parse(xml.DocumentElement.GetAttribute("id"));
            // This mirrors the minus-one offset in ResetInformationXml, so 5010 selects the
            // warm-start text and 4001 selects the counter text.
            if (id > 4000) id--;
            string mess = "";
           
            switch (id)
            {
                case 4000:
                case 5000:
                case 5005:
                case  5006:
                    mess = dictionary.Text("authorA_sId_130610_133213"); //'Achtung! Es werden alle Zählerstände zurückgesetzt.'
                    break;
                case  5007:
                case  5008:
                    mess = dictionary.Text("authorE_sId_45"); //'Achtung! Das Gerät wird in den Auslieferzustand versetzt!'
                    break;
                case 5009:
                    mess = dictionary.Text("authorA_sId_140206_094936");//'Achtung! Warmstart durchführen?'
                    break;
                // Parameter, curve and trend resets (ids up to 4000 after the offset) all get the
                // generic "reset to defaults" text.
                default:
                    mess = dictionary.Text("authorE_sId_243");   //'Achtung! Werte werden auf Voreinstellung zurückgesetzt...'
                    break;
            }

            return mess;
        }

        #endregion

        #region WirelessHart-Adaptor-Einstellungen

        /// <summary>
        /// Prüft ob Bedingung für Download erfüllt ist: SIL DTM == SIL Device
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true wenn pdfile nicht kaputt

        [DtmFunction("Zur Kontrolle der SIL-Zulässigkeit bei  ParameterDownload müssen die OnlineParameter für 'FirmwareVersion,FirmwareVersionBoot' benutzt werden.")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool CheckSilVersion(DtmMethodArgument arg)
        {
            return false;
        }
        /// <summary>
        /// Prüft ob Bedingung für Download erfüllt ist: SIL DTM == SIL Device
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>true wenn pdfile nicht kaputt

        [DtmFunction("Prüft ob Bedingung für Download erfüllt ist: SIL DTM == SIL Device")]
        [UsedVariables("ApprovalSil")]
        [UsedFunctions("CheckSilVersion")]
        public override bool CheckSilDownload(DtmMethodArgument arg)
        {
            bool ret = true;

            // CheckSilVersion as defined in this class returns false, so the SIL comparison is
            // skipped and the result stays true.
            if (CheckSilVersion(arg))
            {
                if (arg.Context.OnlineInfo.SilDevice != arg.Variables.GetVariable("ApprovalSil").ValueInt)
                {
                    ret = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Ausgabewert STATE_1 "Kontakt geschlossen" bzw. Kontakt offen
        /// Physikalischer Wert;
        /// Punkt ist ein zweigeteilter Wert ("generic" und "status")
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ausgabewert für Schaltausgang1")]
        [UsedVariables("")]
        [UsedFunctions("SwitchingStateValueFunction")]
        public string SwitchingState1ValueFunction(DtmMethodArgument arg)
        {
            return SwitchingStateValueFunction(arg, "SwitchingState1_Value");
        }

        /// <summary>
        /// Ausgabewert STATE_2 "Kontakt geschlossen" bzw. Kontakt offen
        /// Physikalischer Wert;
        /// Punkt ist ein zweigeteilter Wert ("generic" und "status")
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ausgabewert für Schaltausgang 2")]
        [UsedVariables("")]
        [UsedFunctions("SwitchingStateValueFunction")]
        public string SwitchingState2ValueFunction(DtmMethodArgument arg)
        {
            return SwitchingStateValueFunction(arg, "SwitchingState2_Value");
        }

        /// <summary>
        /// Ausgabewert STATE_3 "Kontakt geschlossen" bzw. Kontakt offen
        /// Physikalischer Wert;
        /// Punkt ist ein zweigeteilter Wert ("generic" und "status")
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Ausgabewert für Schaltausgang 1 u. 2")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public  string SwitchingStateValueFunction(DtmMethodArgument arg, string parNameSwitchVal)
        {
            int val = arg.Variables.GetVariable(parNameSwitchVal).ValueInt;
            // Any value other than 0 is shown as closed.
            if (val == 0)
                return arg.Dictionary.Text("7337"); //'Open'
            else
                return arg.Dictionary.Text("7338"); //'Closed'
        }

        #endregion

        #region simulation

        /// <summary>
        /// Namen alle Parameter der Simulationswerte
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationValues(DtmMethodArgument arg)
        {
            // The order of simulation parameter names matches the order of enable names in
            // GetParNameSimulationEnableValues.
            return new[] { "SimulationPhysical", "SimulationSwitchingState1", "SimulationSwitchingState2", "SimulationCurrentOutput" };
        }

        /// <summary>
        /// Namen alle Parameter der Simulations-Enablewerte
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Auswahl des Parameternames für den Simulationswert")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override string[] GetParNameSimulationEnableValues(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId o = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = o.BusType;

            return new[] { "SimulationPhysical_Enable", "SimulationSwitchingState1_Enable", "SimulationSwitchingState2_Enable", "SimulationCurrentOutput_Enable" };
        }

        /// <summary>
        /// sichtbarkeit und editierbarkeit der auswahl des zu simulierenden Wertes auf der Simulationspage
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("gibt an ob Simulation läuft")]
        [UsedVariables("")]
        [UsedFunctions("GetParNameSimulationEnableValues")]
        public override bool SimulationMeasuredValueSelectionVisible(DtmMethodArgument arg)
        {
            return (GetActiveSimulationName(arg) == null);
        }

        /// <summary>
        /// steuert sichtbarkeit der Simulationseinstellungen für alle nicht aktiven Simulationswerte
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("steuert Sichtbarkeit von Simulationswerten")]
        [UsedVariables("Simulation_MeasuredValueSelection")]
        [UsedFunctions("GetParNameSimulationEnableValues")]
        public override bool SimulationValueVisible(DtmMethodArgument arg)
        {
            // While no simulation is running, the value fields are hidden and only the enable
            // switches for the selected quantity are shown.
            bool b = (GetActiveSimulationName(arg) != null);
            if (!b)
            {
                switch (arg.ValueToCheck)
                {
                    case "SimulationPhysical_Value":
                    case "SimulationCurrentOutput_Value":
                    case "SimulationSwitchingState1_OutputState":
                    case "SimulationSwitchingState2_OutputState":
                        return false;
                }
            }
            // Fields not listed in this switch are always visible. Listed ones are shown only when
            // the selection matches 0, 4, 28 or 29.
            int measRef1 = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;
            switch (arg.ValueToCheck)
            {
                case "SimulationPhysical_Value":
                case "SimulationPhysical_Enable":
                    return (measRef1 == 0);
                case "SimulationCurrentOutput_Enable":
                case "SimulationCurrentOutput_Value":
                    return (measRef1 == 4);
                case "SimulationSwitchingState1_OutputState":
                case "SimulationSwitchingState1_Enable":
                    return (measRef1 == 28);
                case "SimulationSwitchingState2_OutputState":
                case "SimulationSwitchingState2_Enable":
                    return (measRef1 == 29);
            }
            return true;


        }

        /// <summary>
        /// vorbelegung gemaesz einstellung ueberschreiben
        /// wird von Code (MeasuredValue_OnEditEnded) in der Simulationspage verwendet.
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Post Edit für die Auswahl des Simulationswertes")]
        [UsedVariables("Simulation_MeasuredValueSelection,SimulationPhysical_Value,SimulationCurrentOutput_Value,SimulationSwitchingState1_OutputState,SimulationSwitchingState2_OutputState")]
        [UsedFunctions("")]
        public void PostEditSimulationEnabled(DtmMethodArgument arg)
        {
            ZalvarenSubDeviceId o = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
            ZalvarenSubDeviceId.BusTypes busType = o.BusType;

            int selectionId = arg.Variables.GetVariable("Simulation_MeasuredValueSelection").ValueInt;

            InstanceVariable var = GetMeasuredValueVariable(arg, selectionId, busType);
            if (var != null)
            {
                // The simulation value is preset only from a value read from the device. An
                // offline measured value leaves the simulation value as it is.
                if (var.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    double fv = var.ValueDbl;
                    // An unknown selection id already gives null in GetMeasuredValueVariable, so
                    // this switch only sees 0, 4, 28 or 29.
                    switch (selectionId.ToString())
                    {
                        case "0":
                            arg.Variables.GetVariable("SimulationPhysical_Value").SetOfflineValue(fv);
                            break;
                        case "4":
                            arg.Variables.GetVariable("SimulationCurrentOutput_Value").SetOfflineValue(fv);
                            break;
                        case "28":
                            arg.Variables.GetVariable("SimulationSwitchingState1_OutputState").SetOfflineValue(fv);
                            break;
                        case "29":
                            arg.Variables.GetVariable("SimulationSwitchingState2_OutputState").SetOfflineValue(fv);
                            break;
                    }
                }
            }
        }

        private InstanceVariable GetMeasuredValueVariable(DtmMethodArgument arg, int selectionId, ZalvarenSubDeviceId.BusTypes busType)
        {
            switch (selectionId)
            {
                case 0:
                    return arg.Variables.GetVariable("PhysicalValue_Value");

                case 4:
                    return arg.Variables.GetVariable("CurrentValue_Value");

                case 28:
                    return arg.Variables.GetVariable("SwitchingState1_Value");
                case 29:
                    return arg.Variables.GetVariable("SwitchingState2_Value");
            }
            // Selections other than 0, 4, 28 and 29 have no measured value variable.
            return null;
        }

        #endregion

        #region Bar1x-Spezifisch
        /// <summary>
        /// Prüft ob aktuell eingestellte Einheit die benutzerdefinierte Einheit ist
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Benutzerdefinierte Einheit ausgewählt?")]
        [UsedVariables("DisplayScalingUnit_UnitCode")]
        [UsedFunctions("")]
        public bool UserDefinedUnitSelected(DtmMethodArgument arg)
        {
            return (arg.Variables.GetVariable("DisplayScalingUnit_UnitCode").ValueInt == UserDefinedUnitNo);
        }        
        #endregion
        #region Seiten Skalierung
        /// <summary>
        /// Liefert von der am Gerät eingestellten Option ('Anzeige' oder 'beides') eine Zahl
        /// (die von der Funktionsaufzeichnung zum TypNo/Glossar aufgeschaltet verwendet werden kann.
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Anzeige des Sensors mit/ohne Display")]
        [UsedVariables("")]
        [UsedFunctions("DisplayVisible")]
        public string GetBar1xTypeNo(DtmMethodArgument arg)
        {
            // "31" is returned for devices with display type 2, and "21" for all others.
            if (DisplayVisible(arg))
                return "31";
            else
                return "21";

        }

        /// <summary>
        /// wenn Ponding von Anzeigeeinheits-Gruppe erzeugt wird muss pruefen ob
        /// neue Gruppe noch die alte Einheit unterstuetzt, sonst wird Einheit auf eine 
        /// von der neuen Gruppe unterstuetzte gesetzt.
        /// </summary>
        /// <param name="arg"></param>        
        [DtmFunction("")]
        [UsedVariables("DisplayScalingUnitGroup_ScalingUnitGroup,DisplayScalingUnit_UnitCode")]
        [UsedFunctions("ScalingUnitsList")]
        public override void PostEditScalingUnitGroup(DtmMethodArgument arg)
        {
            // Anzeigeeinheits-Gruppe lesen
            SelectionList sel = ScalingUnitsList(arg, arg.Variables.GetVariable("DisplayScalingUnitGroup_ScalingUnitGroup").ValueInt);

            // wird aktuell ausgewählte Einheit von der neuen Gruppe unterstützt ??
            int currentUnit = arg.Variables.GetVariable("DisplayScalingUnit_UnitCode").ValueInt;
            // Item values are converted codes, so a unit that was valid in the previous group is
            // kept only if the new group contains the same code.
            if (sel.Items.FirstOrDefault(i => i.NumValue == currentUnit) == null)
            {
                // wenn nein dann Einheit aud das erste Element der Liste der Gruppe setzen
                arg.Variables.GetVariable("DisplayScalingUnit_UnitCode").SetOfflineValue(sel.Items[0].NumValue);
            }
        }
        #endregion
        #region Pressure-Sensor-Spezifisch (Messstelle)

        /// <summary>
        /// Bereinigung von PreEdits für die Synchronisierung von Benutzereinstellungen mit Systemwerte
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("")]
        [UsedVariables("OffsetCorrectionDirect_SetValue,PhysicalValue_Value")]
        [UsedFunctions("")]
        public  void PreEditSensorMountingCorrection(DtmMethodArgument arg)
        {
            // The direct offset set value is preset with the current physical value, so the edit
            // starts from the live reading.
            arg.Variables.GetVariable("OffsetCorrectionDirect_SetValue").ValueDbl = arg.Variables.GetVariable("PhysicalValue_Value").ValueDbl;

        }

        /// <summary>
        /// Kalibrierdatum aus den drei Tag-Monat-Jahr zusammensetzt
        /// (dieses wird vom Pocket-DTM ausgewertet um gemäss Kalibrierdatum zu warnen).
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Berechnung des Kalibrierdatums aus Einzelwerten")]
        [UsedVariables("CalibrationDate_CalibrationYear,CalibrationDate_CalibrationMonth,CalibrationDate_CalibrationDay,CalibrationDate")]
        [UsedFunctions("")]
        public override void PostReadCalibrationDate(DtmMethodArgument arg)
        {
            // These parses sit outside the try block. Non-numeric day, month or year text throws
            // to the caller, while only an impossible date (for example, month 13 or day 0) is
            // caught below.
            int y = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationYear").ValueStr);
            int m = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationMonth").ValueStr);
            int d = int.Parse(arg.Variables.GetVariable("CalibrationDate_CalibrationDay").ValueStr);

            try
            {
                DateTime dt = new DateTime(y, m, d);
                arg.Variables.GetVariable("CalibrationDate").ValueDbl = OsSpecificMethods.ToOADate(dt);
            }
            catch
            {
                // An impossible date is stored as 0 instead of leaving the previous date in place.
                arg.Variables.GetVariable("CalibrationDate").ValueDbl = 0;
            }
            // The composed date is marked online in both cases, so it is treated as read from the
            // device even when it was set to 0.
            arg.Variables.GetVariable("CalibrationDate").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
        }

        /// <summary>
        /// 20130517: Grenzwerte der LED Kurve werden berechnet und kommen nicht mehr aus der Parameterliste.
        /// Speicherung der Werte in AdjustmentPhysicalRangeMin;AdjustmentPhysicalRangeMax
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("Berechnung der Grenzwerte der LED Schwellen")]
        [UsedVariables("SensorSystemMeasuringRange_UpperValue,SensorSystemMeasuringRange_LowerValue,AdjustmentPhysicalRangeMin,AdjustmentPhysicalRangeMax")]
        [UsedFunctions("")]
        public  void PostReadCalculateCurrentOutputRangeMinMax(DtmMethodArgument arg)
        {
            InstanceVariable upperMeasuringRange = arg.Variables.GetVariable("SensorSystemMeasuringRange_UpperValue");
            InstanceVariable lowerMeasuringRange = arg.Variables.GetVariable("SensorSystemMeasuringRange_LowerValue");

            if (upperMeasuringRange != null && lowerMeasuringRange != null)
            {
                // One of the two limits being read from the device is enough to recalculate. An
                // offline value of the other is still used.
                if (lowerMeasuringRange.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded || upperMeasuringRange.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    // The LED range is widened by 20 % of the span on each side. For example,
                    // lower 0 and upper 10 give a span of 10, min -2 and max 12, before min is
                    // corrected.
                    double val = (upperMeasuringRange.ValueDbl - lowerMeasuringRange.ValueDbl);

                    // extra big Range
                    double minMax = lowerMeasuringRange.ValueDbl - (val * 0.2);
                    double maxMax = upperMeasuringRange.ValueDbl + (val * 0.2);

                    // Only the lower limit is corrected. The upper limit keeps its 20 % margin.
                    minMax = CorrectAdjustAbsoluteMin(minMax, arg);

                    arg.Variables.GetVariable("AdjustmentPhysicalRangeMin").SetOnlineValue(minMax);
                    arg.Variables.GetVariable("AdjustmentPhysicalRangeMax").SetOnlineValue(maxMax);
                }
            }

        }

        [DtmFunction("")]
        [UsedVariables("DeviceUnits_PhysicalValueUnit,SensorSystemInfo_MeasuringPrinciple")]
        [UsedFunctions("")]
        private double CorrectAdjustAbsoluteMin(double v, DtmMethodArgument arg)
        {
            // Min in mBar 
            double min = -1;
            UnitList DeviceUnit = new UnitList(UnitList.Table.HART);

            // Einheit des Geraeteprozesswerts mBar in Physical Unit umrechnen
            min = DeviceUnit.ConvertUnit(min, 7, arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt, arg.Context.DeviceTypeId);

            InstanceVariable measurementPrincipleVariable = arg.Variables.GetVariable("SensorSystemInfo_MeasuringPrinciple");
            if (measurementPrincipleVariable != null)
            {
                // Wenn Messstelle im Messbereich deratiert: Soll-Min immer Null
                if (measurementPrincipleVariable.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    // For a derated absolute measuring principle read online, the floor becomes 0.
                    // Negative lower limits are then always raised to 0.
                    if (measurementPrincipleVariable.ValueInt == 1) // DeratedAbsolute
                    {
                        min = 0;
                    }
                }
            }

            // The result is the larger of v and the floor, so a limit already above the floor is
            // returned unchanged.
            if (v < min)
            {
                return min;
            }
            else
            {
                return v;
            }
        }

        /// <summary>
        /// 20130328 Offset-Variable aktualisieren ueber Service.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="messageData"></param>
        /// <returns></returns>
        [DtmFunction("")]
        [UsedVariables("OffsetCustomer_Value,OffsetCorrectionDirect_SetValue")]
        [UsedFunctions("")]
        public  bool ServiceCallbackOffsetCorrection(DtmMethodArgument arg, string messageData)
        {
            bool calcDone = false;
            // An empty service message changes nothing and returns false. The offset and its set
            // value keep their status and modified flag.
            if (messageData != "")
            {
                arg.Variables.GetVariable("OffsetCustomer_Value").ValueStr = messageData;
                arg.Variables.GetVariable("OffsetCustomer_Value").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                arg.Variables.GetVariable("OffsetCorrectionDirect_SetValue").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                // Clearing the modified flag stops the set value, which
                // PreEditSensorMountingCorrection preloaded with the live pressure, from being
                // written back as a user change.
                arg.Variables.GetVariable("OffsetCorrectionDirect_SetValue").ResetModified();
                calcDone = true;
            }
            return calcDone;
        }

        #endregion


        #region Bar-Relais-Skalierung und Konfiguration
        /// <summary>
        /// 20160606: Funktion für SwitchingOutput1Overlay
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Name des Overlay-Bildes</returns>
        [DtmFunction("Bild für Schaltausgang 1 ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("GetSwitchingOutputOverlay")]
        public string GetSwitchingOutput1Overlay(DtmMethodArgument arg)
        {
            return GetSwitchingOutputOverlay(arg, 1);
        }

        /// <summary>
        /// 20160606: Funktion für SwitchingOutput2Overlay
        /// </summary>
        /// <param name="arg"></param>
        /// <returns>Name des Overlay-Bildes</returns>
        [DtmFunction("Bild für Schaltausgang 2 ermitteln")]
        [UsedVariables("")]
        [UsedFunctions("GetSwitchingOutputOverlay")]
        public string GetSwitchingOutput2Overlay(DtmMethodArgument arg)
        {
            return GetSwitchingOutputOverlay(arg, 2);
        }

        /// <summary>
        /// 20160603: Bildauswahl für Switching Output Overlay
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="outputNo"></param>
        /// <returns></returns>
        [DtmFunction("Bild für die Seiten Schaltausgang/Schaltausgang 2 ermitteln")]
        [UsedVariables("VDMAOutputMode1_mode,ConfigurationSwitch1_HNx_OnDelayTime_s,ConfigurationSwitch1_HNx_OffDelayTime_s,ConfigurationSwitch1_FNx_OnDelayTime_s,ConfigurationSwitch1_FNx_OffDelayTime_s,VDMAOutputMode2_mode,ConfigurationSwitch2_HNx_OnDelayTime_s,ConfigurationSwitch2_HNx_OffDelayTime_s,ConfigurationSwitch2_FNx_OnDelayTime_s,ConfigurationSwitch2_FNx_OffDelayTime_s")]
        [UsedFunctions("Output1HnxVisible,Output2HnxVisible")]
        private string GetSwitchingOutputOverlay(DtmMethodArgument arg, int outputNo)
        { 
            string overlayImage = "";
            string functionName = "";   // Switching Output FN oder HN
            string switchOnDelayTimeName = "";
            string switchOffDelayTimeName = "";
            int vdmaMode = 0;
            string invertSwitching = "";
                
            // Any outputNo other than 1 or 2 leaves the delay parameter names empty. The following
            // GetVariable calls then look up "".
            if (outputNo == 1)  // HW_S_1/HW_S_6
            {
                vdmaMode = arg.Variables.GetVariable("VDMAOutputMode1_mode").ValueInt;

                // A first output not in hysteresis mode falls back to the window delay parameters.
                // This includes mode 4 and a two-wire device, where Output1HnxVisible is false.
                if (Output1HnxVisible(arg))
                {
                    switchOnDelayTimeName = "ConfigurationSwitch1_HNx_OnDelayTime_s";
                    switchOffDelayTimeName = "ConfigurationSwitch1_HNx_OffDelayTime_s";
                    functionName = "HNx";
                }
                else
                {
                    switchOnDelayTimeName = "ConfigurationSwitch1_FNx_OnDelayTime_s";
                    switchOffDelayTimeName = "ConfigurationSwitch1_FNx_OffDelayTime_s";
                    functionName = "FNx";
                }
            }
            else if (outputNo == 2)
            {
                vdmaMode = arg.Variables.GetVariable("VDMAOutputMode2_mode").ValueInt;

                if (Output2HnxVisible(arg))
                {
                    switchOnDelayTimeName = "ConfigurationSwitch2_HNx_OnDelayTime_s";
                    switchOffDelayTimeName = "ConfigurationSwitch2_HNx_OffDelayTime_s";
                    functionName = "HNx";
                }
                else
                {
                    switchOnDelayTimeName = "ConfigurationSwitch2_FNx_OnDelayTime_s";
                    switchOffDelayTimeName = "ConfigurationSwitch2_FNx_OffDelayTime_s";
                    functionName = "FNx";
                }
            }

            // Modes 1 and 3 are the inverted variants of the hysteresis and window functions, so
            // "INV" is appended. For example, H2 with mode 1 becomes "H2INV".
            if ((vdmaMode == 1) || (vdmaMode == 3))
            {
                invertSwitching = "INV";
            }

            string fcswitch = "";
            // Two flags are built into fcswitch: the first is 1 when an on-delay is set, the
            // second is 1 when an off-delay is set. For example, on-delay 2.0 s with off-delay 0
            // gives "10", which selects H2 or W2.
            if (arg.Variables.GetVariable(switchOnDelayTimeName).ValueDbl > 0)  //verzöger. Einschalten: bei Kontakt öffnen (HNx=H1) verdoppeln
                fcswitch = fcswitch + "1"; else fcswitch = fcswitch + "0";
            if (arg.Variables.GetVariable(switchOffDelayTimeName).ValueDbl > 0)  //verzöger. ausschalten: bei Kontakt schließen (HNx=H2) verdoppeln
                fcswitch = fcswitch + "1"; else fcswitch = fcswitch + "0";

            if (functionName == "HNx")
            {
                switch (fcswitch)
                {
                    case "00":
                        overlayImage = "H1";
                        break;
                    case "10":
                        overlayImage = "H2";
                        break;
                    case "01":
                        overlayImage = "H4";
                        break;
                    case "11":
                        overlayImage = "H3";
                        break;
                }
            }
            else
            {
                switch (fcswitch)
                {
                    case "00":
                        overlayImage = "W1";
                        break;
                    case "10":
                        overlayImage = "W2";
                        break;
                    case "01":
                        overlayImage = "W4";
                        break;
                    case "11":
                        overlayImage = "W3";
                        break;
                }

            }
            // Rückgabe des Bildnamen
            return overlayImage + invertSwitching; 
        }

        /// <summary>
        /// Overlay-Auswahl für npn/pnp Transistor
        /// </summary>
        /// <returns>Kennzeichen, ob PNP- oder NPN-Transistor verwendet wird.</returns>
        [DtmFunction("Entscheidung für angezeigtes Bild (npn/pnp-Transistor)")]
        [UsedVariables("VDMATransistorMode_mode")]
        [UsedFunctions("")]
        public int GetTransistorMode(DtmMethodArgument arg)
        {
            return arg.Variables.GetVariable("VDMATransistorMode_mode").ValueInt;
        }

        #endregion

        #region Individuelle Signalisierung

        /// <summary>
        /// Sub-Text für Menüpunkt Betiebszustände
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Sub-Text für Menüpunkt Betiebszustände")]
        [UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
        [UsedFunctions("")]
        public string DisplayAreasMenuText(DtmMethodArgument arg)
        {
            InstanceVariable num = arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle");
            if (num != null)
            {
                if (num.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    // The menu shows ranges counted from 1, matching the labels in
                    // SignalisationStyleCurrentOutputList, where value 0 is shown as "1".
                    return (num.ValueInt + 1).ToString();
                }
            }

            // "---" is shown whenever the style is unknown or not read from the device.
            return "---";
        }
        /// <summary>
        /// Liste von ausgewählten Farben für Menüpunkt Betiebszustände
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Liste der ausgewählten Farben für Menüpunkt Betriebszustände")]
        [UsedVariables("GlobalSignalisationStyleCurrentOutput_SignalisationStyle")]
        [UsedFunctions("")]
        public override List<string> DisplayAreasSelectedColors(DtmMethodArgument arg)
        {
            InstanceVariable num = arg.Variables.GetVariable("GlobalSignalisationStyleCurrentOutput_SignalisationStyle");
            if (num != null)
            {
                if (num.Status == InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
                {
                    // The number of ranges shown is the style value plus one. For example, style 2
                    // yields colours for ranges 1 to 3. The constructor argument is only an
                    // initial capacity.
                    List<string> list = new List<string>(num.ValueInt);
                    // The off colour has a fourth field, while the other entries have three, so
                    // consumers must accept both forms.
                    string offrgb = "255:255:255:00";

                    // Aussehen der anzuzeigenden Farbfelder
                    for (int i = 0; i < num.ValueInt + 1; i++)
                    {
                        InstanceVariable colIndex = arg.Variables.GetVariable(string.Format("ColourSelectionCurrentOutputRange{0}_ColourSelection", (i + 1)));

                        // If a single range selection variable is missing, the whole list is
                        // discarded and an empty list is returned, so a partial colour bar is
                        // never shown.
                        if (colIndex == null)
                            return new List<string>();

                        InstanceVariable r, g, b;

                        switch (colIndex.ValueInt)
                        {
                            case 0: //'benutzerdefiniert
                                r = arg.Variables.GetVariable(string.Format("ColourRgbValueCurrentOutputRange{0}_Red", (i + 1)));
                                g = arg.Variables.GetVariable(string.Format("ColourRgbValueCurrentOutputRange{0}_Green", (i + 1)));
                                b = arg.Variables.GetVariable(string.Format("ColourRgbValueCurrentOutputRange{0}_Blue", (i + 1)));
                                // The non-short-circuit | evaluates all three null tests. If any
                                // RGB component is missing, that range is shown as off.
                                if ((r == null) | (g == null) | (b == null))
                                {
                                    list.Add(offrgb);
                                }
                                else
                                {
                                    list.Add(r.ValueStr + ":" + g.ValueStr + ":" + b.ValueStr);
                                }
                                break;

                            // Selection 7 is rendered with the off colour instead of a table
                            // colour.
                            case 7:
                                list.Add(offrgb);
                                break;

                            default:
                                list.Add(GetColourSelectionListColour(colIndex.ValueInt, "red") + ":" + GetColourSelectionListColour(colIndex.ValueInt, "green") + ":" + GetColourSelectionListColour(colIndex.ValueInt, "blue"));
                                break;
                        }
                    }

                    return list;
                }
            }

            return new List<string>();
        }
        #endregion




        /// <summary>
        /// gibt an ob es die Funktion: Gerätetest erstellen gibt
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Funktion: Gerätetest erstellen")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public override bool DeviceTestFunctionAvailable(DtmMethodArgument arg)
        {
            return false;
        }
    }
}
