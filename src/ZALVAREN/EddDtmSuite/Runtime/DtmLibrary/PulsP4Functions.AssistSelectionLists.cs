/*
 * Builds option lists for enumerated parameters on device pages and setup assistants, where each
 * option pairs a fixed value code with a text looked up in arg.Dictionary. Each method creates a
 * new SelectionList from arg, adds items in display order and returns it. No state is kept between
 * calls. Some items are added with a BoolFunction and arg, and those lists are returned through
 * FilterVisibleItems. Other lists change item texts or item order from values read through
 * arg.Variables. A given code always keeps the same text key, whatever its position or suffix.
 */
using System;
using System.Collections.Generic;



using System.Web;

using System.Runtime.InteropServices;




using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	public partial class PulsP4Functions : P3FmcwFunctions
	{
		
		
		/// <summary>
		/// The item set is chosen by bus type: the three HART variants share one set, pb with ff
		/// share another, and profinet with ethernet share a third. Items appear in insertion
		/// order, not in numeric order of their codes.
		/// </summary>
		[DtmFunction("Liste für den Anzeigewert auf Seite Display")]
		[UsedVariables("")]
		[UsedFunctions("CurrentOutput2Visible")]
		[DDExportableList()]
		public override SelectionList DisplayMessgroessen(DtmMethodArgument arg)
		{

			SelectionList mylist = new SelectionList();
			// The bus type comes from arg.Context.DeviceTypeId, so which item set is built depends
			// only on the device type.
			ZalvarenSubDeviceId devid = new ZalvarenSubDeviceId(arg.Context.DeviceTypeId);
			ZalvarenSubDeviceId.BusTypes busType = devid.BusType;
			ZalvarenSubDeviceId.MeasuringTypes measType = devid.MeasType;
			// A bus type not named in any case adds no items, and the empty list still goes
			// through the final filter.
			switch (busType)
			{
				case ZalvarenSubDeviceId.BusTypes.hart4L:
				case ZalvarenSubDeviceId.BusTypes.hart2L1:
				case ZalvarenSubDeviceId.BusTypes.hart2L2:
					// The first seven HART items (codes 1, 2, 6, 0, 3, 11, 5) use the same codes
					// and text keys as the first seven profinet/ethernet items. A change to one
					// set may need the same change in the other.
					mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9")));
					mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")));
					mylist.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("2003")));
					mylist.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8")));
					mylist.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("10")));
					mylist.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("4654")));
					mylist.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("editorC_sId_205")));
					// Codes 4 and 20 are the only items in this list added with a visibility
					// function. Each has its own BoolFunction evaluated with arg.
					mylist.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("3502")), new BoolFunction(CurrentOutputVisible), arg);
                    mylist.Items.AddExt(new SelctionListItem("20", arg.Dictionary.Text("editorA_sId_111021_162327")), new BoolFunction(CurrentOutput2Visible), arg);
                    break;
				case ZalvarenSubDeviceId.BusTypes.pb:
				case ZalvarenSubDeviceId.BusTypes.ff:
				
					// pb and ff use their own text keys for codes 1 and 2, and add codes 7 to 10,
					// with 10 placed after 6. Codes 0, 3, 4, 20 and 29 do not appear in this set.
					mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorA_sId_131209_072503")));
					mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorA_sId_131209_072532")));
					mylist.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("2003")));
					mylist.Items.AddExt(new SelctionListItem("10", arg.Dictionary.Text("editorA_sId_120705_134732")));
					mylist.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("4654")));
					mylist.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("editorC_sId_205")));
					mylist.Items.AddExt(new SelctionListItem("7", arg.Dictionary.Text("editorA_sId_429")));
					mylist.Items.AddExt(new SelctionListItem("8", arg.Dictionary.Text("editorA_sId_430")));
					mylist.Items.AddExt(new SelctionListItem("9", arg.Dictionary.Text("editorA_sId_431")));
					break;
				case ZalvarenSubDeviceId.BusTypes.profinet:
				case ZalvarenSubDeviceId.BusTypes.ethernet:


                    mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("9")));
                    mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("11")));
                    mylist.Items.AddExt(new SelctionListItem("6", arg.Dictionary.Text("2003")));
                    mylist.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("8")));
                    mylist.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("10")));
                    mylist.Items.AddExt(new SelctionListItem("11", arg.Dictionary.Text("4654")));
                    mylist.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("editorC_sId_205")));
                    // Code 29 is offered only for profinet and ethernet.
                    mylist.Items.AddExt(new SelctionListItem("29", arg.Dictionary.Text("editorB_sId_230309_151009")));


                    break;

			}
			// Every branch ends here, so even sets without conditional items pass through
			// FilterVisibleItems with arg.GenerateMaxEnumList.
			return mylist.FilterVisibleItems(arg.GenerateMaxEnumList);
		}

       [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public override SelectionList EchoLossDetection_ModeList(DtmMethodArgument arg)
        {
            
            // Three fixed items with codes 0 to 2. Nothing is conditional, so the list is returned
            // without filtering.
            SelectionList mylist = new SelectionList();
            mylist.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("editorA_sId_120109_100222")));
            mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorA_sId_120516_112200")));
            mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorA_sId_120516_112241")));
            return mylist; 
        }
        [DtmFunction("Auswahlmöglichkeit für eine unterbrochene Funktionsprüfung (Erstinbetriebnahmeassistent)")]
        [UsedVariables("")]
        [UsedFunctions("")]

        public SelectionList SetupAssistFunctionTestCheckList(DtmMethodArgument arg)
        {
            // Two fixed choices, codes 1 and 2 in that order, returned without filtering.
            SelectionList mylist = new SelectionList();
            mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorB_sId_210825_115525")));
            mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorB_sId_210825_115608")));
            return mylist;
        }

		[DtmFunction("Auswahlmöglichkeit für das Prüfverfahren für die Funktionsprüfung (Erstinbetriebnahmeassistent)")]
        [UsedVariables("")]
        [UsedFunctions("FunctionTestModeEmptyVisible,FunctionTestModeFilledVisible")]
        public SelectionList SetupAssistFunctionTestModeList(DtmMethodArgument arg)
        {
            SelectionList mylist = new SelectionList();
            // Codes 1 and 2 each depend on their own visibility function, while code 3 is added
            // with no condition. The list is passed through FilterVisibleItems before it is
            // returned.
            mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorB_sId_210826_104814")),new BoolFunction(FunctionTestModeEmptyVisible), arg);
            mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorB_sId_210831_080644")), new BoolFunction(FunctionTestModeFilledVisible), arg);
            mylist.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("editorB_sId_210826_105411")));
            return mylist.FilterVisibleItems(arg.GenerateMaxEnumList);
        }
		
		[DtmFunction("Bewertung der Echokurvenqualität (offline momentan notwendig)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList SetupAssistFunctionTestResultList(DtmMethodArgument arg)
        {
            // Two fixed entries, codes 1 and 2, returned without filtering.
            SelectionList mylist = new SelectionList();
            mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("EditorC_sId_510")));
            mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorB_sId_180926_111456")));
            return mylist;
        }

        [DtmFunction("Messung mit Anfahren: Auswahl der Betriebsart der Prüfung")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList SetupAssistChangeValueSelectionList(DtmMethodArgument arg)
        {
            // Three fixed entries, codes 1 to 3 in ascending order, returned without filtering.
            SelectionList mylist = new SelectionList();
            mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorB_sId_210913_134019")));
            mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorB_sId_210913_134053")));
            mylist.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("editorB_sId_210913_134144")));
            return mylist;
        }

        [DtmFunction("Messung mit Anfahren: Anfahren des Schaltpunktes")]
        [UsedVariables("SetupAssist_SwitchPointBelowCheck,SetupAssist_SwitchPointAboveCheck")]
        [UsedFunctions("")]
        public SelectionList SetupAssistSwitchPointSelectionList(DtmMethodArgument arg)
        {
            SelectionList mylist = new SelectionList();
            // This suffix is appended to an item's text when its check variable equals 1. A text T
            // becomes T, then four spaces, "---", two spaces, and the translated suffix text.
            string red = "    ---  " + arg.Dictionary.Text("editorB_sId_210914_085019");

            // Only the value 1 puts code 1 first; any other value, including 0, lists code 2
            // first. Both branches add the same two codes under the same marking rule, so only the
            // order differs.
            if (arg.Variables.GetVariable("SetupAssist_ChangeValueSelection").ValueInt == 1)
            {
                // The item gets the suffix only when the check value is exactly 1; 0 or any other
                // value leaves the plain text.
                if (arg.Variables.GetVariable("SetupAssist_SwitchPointBelowCheck").ValueInt == 1)
                    mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorB_sId_210913_140439") + red));
                else
                    mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorB_sId_210913_140439")));

                if (arg.Variables.GetVariable("SetupAssist_SwitchPointAboveCheck").ValueInt == 1)
                    mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorB_sId_210913_140509") + red));
                else
                    mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorB_sId_210913_140509")));
            }
            else
            {
                // Example: with SetupAssist_ChangeValueSelection 2, SwitchPointAboveCheck 1 and
                // SwitchPointBelowCheck 0, the list is code 2 with the suffix, then code 1 with
                // its plain text.
                if (arg.Variables.GetVariable("SetupAssist_SwitchPointAboveCheck").ValueInt == 1)
                    mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorB_sId_210913_140509") + red));
                else
                    mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorB_sId_210913_140509")));

                if (arg.Variables.GetVariable("SetupAssist_SwitchPointBelowCheck").ValueInt == 1)
                    mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorB_sId_210913_140439") + red));
                else
                    mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorB_sId_210913_140439")));
            }

            return mylist;
        }

        [DtmFunction("Messung mit Anfahren: Bereichsüberwachung")]
        [UsedVariables("SetupAssist_AboveRangeCheck,SetupAssist_InRangeUpperCheck,SetupAssist_InRangeMiddleCheck,SetupAssist_InRangeLowerCheck,SetupAssist_BelowRangeCheck")]
        [UsedFunctions("")]
        public SelectionList SetupAssistRangeSelectionList(DtmMethodArgument arg)
        {
            SelectionList mylist = new SelectionList();
            // Uses the same suffix rule as the switch-point list. Here the five items always come
            // in code order 1 to 5, and only their texts vary.
            string red = "    ---  " + arg.Dictionary.Text("editorB_sId_210914_085019");

            // The else covers only the next line. The four checks below run unconditionally
            // despite their deeper indentation, so each of the five codes is added exactly once.
            if (arg.Variables.GetVariable("SetupAssist_AboveRangeCheck").ValueInt == 1)
                mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorB_sId_210914_132854") + red));
            else
                mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorB_sId_210914_132854")));
               
                // The checks are independent, so any combination of items can carry the suffix.
                // For example, AboveRangeCheck 1 and InRangeMiddleCheck 1 mark only codes 1 and 3.
                if (arg.Variables.GetVariable("SetupAssist_InRangeUpperCheck").ValueInt == 1)
                    mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorB_sId_210914_133040") + red));
                else
                    mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorB_sId_210914_133040")));

                if (arg.Variables.GetVariable("SetupAssist_InRangeMiddleCheck").ValueInt == 1)
                    mylist.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("editorB_sId_210914_133255") + red));
                else
                    mylist.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("editorB_sId_210914_133255")));

                if (arg.Variables.GetVariable("SetupAssist_InRangeLowerCheck").ValueInt == 1)
                    mylist.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("editorB_sId_210914_155600") + red));
                else
                    mylist.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("editorB_sId_210914_155600")));

                if (arg.Variables.GetVariable("SetupAssist_BelowRangeCheck").ValueInt == 1)
                    mylist.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("editorB_sId_210914_160517") + red));
                else
                    mylist.Items.AddExt(new SelctionListItem("5", arg.Dictionary.Text("editorB_sId_210914_160517")));
           
            // The list always holds five entries and is not filtered.
            return mylist;
        }

        //---------------------------------------------------------------------------
        //
        // Ereignisliste - Wiederholungstest

        [DtmFunction("Auswahlmöglichkeit für eine unterbrochene Funktionsprüfung (Wiederholungsprüfung)")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList ProofAssistContinueTestCheckList(DtmMethodArgument arg)
        {
            // Two fixed choices, codes 1 and 2, returned without filtering.
            SelectionList mylist = new SelectionList();
            mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorB_sId_210928_074937")));
            mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorB_sId_210928_075007")));
            return mylist;
        }

        [DtmFunction("Liste für ausgewählter Wiederholungstest (für die Anzeige in der Ereignisliste")]
        [UsedVariables("")]
        [UsedFunctions("")]
        [DDExportableList()]
        public SelectionList ProofTestResult1List(DtmMethodArgument arg)
        {

            // Five fixed entries, codes 0 to 4 in ascending order. No conditions or filtering
            // apply.
            SelectionList mylist = new SelectionList();
            mylist.Items.AddExt(new SelctionListItem("0", arg.Dictionary.Text("editorD_sId_220831_115155")));
            mylist.Items.AddExt(new SelctionListItem("1", arg.Dictionary.Text("editorB_sId_220210_105032")));
            mylist.Items.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorB_sId_210923_112743")));
            mylist.Items.AddExt(new SelctionListItem("3", arg.Dictionary.Text("editorB_sId_210923_112918")));
            mylist.Items.AddExt(new SelctionListItem("4", arg.Dictionary.Text("editorB_sId_210923_112959")));
            return mylist;
        }
    }
}
