/*
 * Builds the selection lists (value and label pairs) that the editor offers for display,
 * application, language and input settings. Most labels come from arg.Dictionary.Text by key; a
 * few are fixed text. Entries are chosen in three ways: plain Add for fixed entries, version
 * checks through IsCompatibleVersion, and switches on the context's device type or a block
 * variable. Lists that add entries with AddExt, which pairs an item with a BoolFunction predicate
 * and the argument, end with FilterVisibleItems(arg.GenerateMaxEnumList); the other lists return
 * exactly what they added. The per-view measured-value lists are thin wrappers that read a
 * selection variable and pass it to one shared builder.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	//global function's library
	public partial class MetV2Functions : MetScanPrMethods
	{
		#region Auswahllisten

		#region AutomatischerWechsel
		/// <summary>
		/// The entry values are "0", "1" and "3", with no "2". Only the "3" entry depends on a
		/// condition: it is added through AddExt together with the PumpReadinessVisible predicate.
		/// </summary>
		[DtmFunction("Liste für Pumpenüberwachung")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList AbPumpMonitoringActiveList(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));
			list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("EditorA_sId_200724_143424")));
			list.Items
				.AddExt(new SelctionListItem("3", arg.Dictionary.Text("EditorA_sId_200724_143433")), new BoolFunction(PumpReadinessVisible), arg);

			// The AddExt entry is the reason this list goes through FilterVisibleItems before it
			// is returned. The two fixed entries carry no predicate.
			return list.FilterVisibleItems(arg.GenerateMaxEnumList);
		}

		/// <summary>
		/// This list has two string-valued entries, "0" and "5". Its "0" label uses the same
		/// dictionary key (31164) as the "0" entry of AbPumpMonitoringActiveList. It has no
		/// conditions and no filtering.
		/// </summary>
		[DtmFunction("Liste anzeigen mit den Einträgen 'EIN'u. 'AUS' für den automatischen Wechsel der Messwertbilder")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList DisplayAutoChangeList(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("31164")));
			list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("31310")));

			return list;
		}

		/// <summary>
		/// The description text is the same as DisplayAutoChangeList's, but the entries differ: the
		/// values are "0" and "120", and both labels come from other dictionary keys.
		/// </summary>
		[DtmFunction("Liste anzeigen mit den Einträgen 'EIN'u. 'AUS' für den automatischen Wechsel der Messwertbilder")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList DisplayAutoTurnOffList(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();
			list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("EditorA_sId_190412_095958")));
			list.Items.Add(new SelctionListItem("120", arg.Dictionary.Text("EditorA_sId_190412_100037")));

			return list;
		}

		#endregion AutomatischerWechsel

		/// <summary>
		/// The list has eleven int values from 0 to 100 in steps of 10, and each label is the value
		/// followed by "%". The method never reads arg.
		/// </summary>
		[DtmFunction("Liste anzeigen für die Auswahl Kontrast des Displays")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList DisplayBrightnessList(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			list.Items.Add(new SelctionListItem(0, "0%"));
			list.Items.Add(new SelctionListItem(10, "10%"));
			list.Items.Add(new SelctionListItem(20, "20%"));
			list.Items.Add(new SelctionListItem(30, "30%"));
			list.Items.Add(new SelctionListItem(40, "40%"));
			list.Items.Add(new SelctionListItem(50, "50%"));
			list.Items.Add(new SelctionListItem(60, "60%"));
			list.Items.Add(new SelctionListItem(70, "70%"));
			list.Items.Add(new SelctionListItem(80, "80%"));
			list.Items.Add(new SelctionListItem(90, "90%"));
			list.Items.Add(new SelctionListItem(100, "100%"));

			return list;
		}

		/// <summary>
		/// The values run opposite to the labels, and the step size changes at zero. Below "0"
		/// (value 120) each step adds 4, so "-3" gives 120 + 3*4 = 132. Above it each step
		/// subtracts 16, so "+2" gives 120 - 2*16 = 88. The range covers 140 down to 40.
		/// </summary>
		[DtmFunction("Liste anzeigen für die Auswahl Kontrast des Displays")]
		[UsedVariables("")]
		[UsedFunctions("")]
		[DDExportableList]
		public SelectionList DisplayContrastList(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			list.Items.Add(new SelctionListItem(140, "-5"));
			list.Items.Add(new SelctionListItem(136, "-4"));
			list.Items.Add(new SelctionListItem(132, "-3"));
			list.Items.Add(new SelctionListItem(128, "-2"));
			list.Items.Add(new SelctionListItem(124, "-1"));
			list.Items.Add(new SelctionListItem(120, "0"));
			list.Items.Add(new SelctionListItem(104, "+1"));
			list.Items.Add(new SelctionListItem(88, "+2"));
			list.Items.Add(new SelctionListItem(72, "+3"));
			list.Items.Add(new SelctionListItem(56, "+4"));
			list.Items.Add(new SelctionListItem(40, "+5"));

			return list;
		}

		/// <summary>
		/// The entries depend only on arg.Context.DeviceTypeId. For each known id, the two values
		/// are 2000 plus the id's last three digits, plus 1 or 2; for example, "162340" gives 2341
		/// and 2342. Labels are fixed text.
		/// </summary>
		[DtmFunction("Auswahlliste für gewählten Eingangskanal")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public SelectionList DeviceTypeList(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			switch (arg.Context.DeviceTypeId)
			{
				case "162140":
					list.Items.Add(new SelctionListItem(2141, "VEGAMET 141"));
					list.Items.Add(new SelctionListItem(2142, "VEGAMET 142"));
					break;
				case "162160":
					list.Items.Add(new SelctionListItem(2161, "VEGAMET 161"));
					list.Items.Add(new SelctionListItem(2162, "VEGAMET 162"));
					break;
				case "162340":
					list.Items.Add(new SelctionListItem(2341, "VEGAMET 341"));
					list.Items.Add(new SelctionListItem(2342, "VEGAMET 342"));
					break;
				case "162360":
					list.Items.Add(new SelctionListItem(2361, "VEGAMET 361"));
					list.Items.Add(new SelctionListItem(2362, "VEGAMET 362"));
					break;
				case "162840":
					list.Items.Add(new SelctionListItem(2841, "VEGAMET 841"));
					list.Items.Add(new SelctionListItem(2842, "VEGAMET 842"));
					break;
				case "162860":
					list.Items.Add(new SelctionListItem(2861, "VEGAMET 861"));
					list.Items.Add(new SelctionListItem(2862, "VEGAMET 862"));
					break;
			}

			return list;
		}

		/// <summary>
		/// This overrides the base version with two int entries, 1 and 6, whose labels are looked
		/// up in the dictionary.
		/// </summary>
		[DtmFunction("Auswahlliste für Reset")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override SelectionList ResetAuswahl(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("editorB_sId_239")));
			list.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("editorC_sId_264")));

			return list;
		}

		/// <summary>
		/// The list has fifteen int application codes: 0 to 3, 5, and 8 to 10, plus 128 to 133 and
		/// 136. They are added in an order that is not numeric, and this insertion order is the
		/// order of the returned list. Codes 4, 6, 134 and 135 do not appear here, although
		/// FbInputSensorTypeList handles them.
		/// </summary>
		[DtmFunction("Anwendungsliste für die Anzeige der Anwendung")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override SelectionList FbApplicationList(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("30041")));
			list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6072")));
			list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("EditorA_sId_180104_142626")));
			list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("EditorA_sId_210226_113543")));
			list.Items.Add(new SelctionListItem(130, arg.Dictionary.Text("EditorA_sId_180104_143057")));
			list.Items.Add(new SelctionListItem(131, arg.Dictionary.Text("EditorA_sId_180104_143156")));
			list.Items.Add(new SelctionListItem(132, arg.Dictionary.Text("EditorA_sId_180104_143309")));
			list.Items.Add(new SelctionListItem(9, arg.Dictionary.Text("EditorB_sId_520")));
			list.Items.Add(new SelctionListItem(10, arg.Dictionary.Text("EditorA_sId_180104_150842")));
			list.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("EditorA_sId_180104_142854")));
			list.Items.Add(new SelctionListItem(129, arg.Dictionary.Text("EditorA_sId_180104_143006")));
			list.Items.Add(new SelctionListItem(8, arg.Dictionary.Text("EditorA_sId_180104_143654")));
			list.Items.Add(new SelctionListItem(136, arg.Dictionary.Text("EditorC_sId_170619_144445")));
			list.Items.Add(new SelctionListItem(133, arg.Dictionary.Text("2914")));
			list.Items.Add(new SelctionListItem(128, arg.Dictionary.Text("10154")));

			return list;
		}

		/// <summary>
		/// The codes are the same as FbApplicationList's minus 0, and 136 comes last instead of
		/// before 133. Every code of 128 or higher is added through AddExt with the
		/// IsTwoChannelType predicate.
		/// </summary>
		[DtmFunction("Auswahlliste für die Anwendung 1")]
		[UsedVariables("")]
		[UsedFunctions("IsTwoChannelType")]
		public SelectionList Application1List(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6072")));
			list.Items.Add(new SelctionListItem(2, arg.Dictionary.Text("EditorA_sId_180104_142626")));
			list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("EditorA_sId_210226_113543")));
			list.Items
				.AddExt(new SelctionListItem(130, arg.Dictionary.Text("EditorA_sId_180104_143057")), new BoolFunction(IsTwoChannelType), arg);
			// The version check runs before AddExt. When it fails, codes 131 and 132 are never
			// added at all, whatever the predicate would say.
			if (this.IsCompatibleVersion("B", arg.Variables))
			{
				list.Items
					.AddExt(new SelctionListItem(131, arg.Dictionary.Text("EditorA_sId_180104_143156")), new BoolFunction(IsTwoChannelType), arg);
				list.Items
					.AddExt(new SelctionListItem(132, arg.Dictionary.Text("EditorA_sId_180104_143309")), new BoolFunction(IsTwoChannelType), arg);
			}
			list.Items.Add(new SelctionListItem(9, arg.Dictionary.Text("EditorB_sId_520")));
			list.Items.Add(new SelctionListItem(10, arg.Dictionary.Text("EditorA_sId_180104_150842")));
			list.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("EditorA_sId_180104_142854")));
			list.Items.AddExt(new SelctionListItem(129, arg.Dictionary.Text("EditorA_sId_180104_143006")), new BoolFunction(IsTwoChannelType), arg);
			list.Items.Add(new SelctionListItem(8, arg.Dictionary.Text("EditorA_sId_180104_143654")));
			list.Items
				.AddExt(new SelctionListItem(133, arg.Dictionary.Text("2914")), new BoolFunction(IsTwoChannelType), arg);
			list.Items
				.AddExt(new SelctionListItem(128, arg.Dictionary.Text("10154")), new BoolFunction(IsTwoChannelType), arg);
			list.Items
				.AddExt(new SelctionListItem(136, arg.Dictionary.Text("EditorC_sId_170619_144445")), new BoolFunction(IsTwoChannelType), arg);

			// This filter applies to the seven AddExt entries (or five when the version check
			// failed). The plain entries 1, 2, 3, 5, 8, 9 and 10 carry no predicate.
			return list.FilterVisibleItems(arg.GenerateMaxEnumList);
		}

		/// <summary>
		/// Codes 0, 1, 8 and 3 are fixed. Codes 2 and 9 depend on IsNotApp1PumpStation, and code 10
		/// depends on PumpstationListVisible. All three are added through AddExt, so the list ends
		/// with FilterVisibleItems.
		/// </summary>
		[DtmFunction("Auswahlliste für die Anwendung 2")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public SelectionList Application2List(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			list.Items.Add(new SelctionListItem(0, arg.Dictionary.Text("30041")));
			list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("6072")));
			list.Items
				.AddExt(new SelctionListItem(2, arg.Dictionary.Text("EditorA_sId_180104_142626")), new BoolFunction(IsNotApp1PumpStation), arg);
			list.Items.Add(new SelctionListItem(8, arg.Dictionary.Text("EditorA_sId_180104_143654")));
			list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("EditorA_sId_210226_113543")));
			list.Items.AddExt(new SelctionListItem(9, arg.Dictionary.Text("EditorB_sId_520")), new BoolFunction(IsNotApp1PumpStation), arg);
			list.Items
				.AddExt(new SelctionListItem(10, arg.Dictionary.Text("EditorA_sId_180104_150842")), new BoolFunction(PumpstationListVisible), arg);

			return list.FilterVisibleItems(arg.GenerateMaxEnumList);
		}

		/// <summary>
		/// The values are string codes, with labels from the dictionary. Seven entries are always
		/// present. Five more are added only when IsCompatibleVersion("D", arg.Variables) holds.
		/// </summary>
		[DtmFunction("Sprachauswahl für das Display")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public override SelectionList DisplayLanguage(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			list.Items.Add(new SelctionListItem("49", arg.Dictionary.Text("2617")));
			list.Items.Add(new SelctionListItem("44", arg.Dictionary.Text("2618")));
			list.Items.Add(new SelctionListItem("33", arg.Dictionary.Text("2619")));
			list.Items.Add(new SelctionListItem("34", arg.Dictionary.Text("2620")));
			// The same version check appears twice so that "35" lands between "34" and "39".
			// Merging the two blocks would move it to the end of the list.
			if (this.IsCompatibleVersion("D", arg.Variables))
			{
				list.Items.Add(new SelctionListItem("35", arg.Dictionary.Text("editorC_sId_120206_080650")));
			}
			list.Items.Add(new SelctionListItem("39", arg.Dictionary.Text("2621")));
			list.Items.Add(new SelctionListItem("31", arg.Dictionary.Text("2622")));
			if (this.IsCompatibleVersion("D", arg.Variables))
			{
				list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2615")));
				list.Items.Add(new SelctionListItem("86", arg.Dictionary.Text("2633")));
				list.Items.Add(new SelctionListItem("81", arg.Dictionary.Text("2634")));
				list.Items.Add(new SelctionListItem("90", arg.Dictionary.Text("editorC_sId_130417_115252")));
			}
			return list;
		}
		#endregion Auswahllisten

		#region Anzeigen

		/// <summary>
		/// This list and DisplayViewMeasCountSelectionList are built the same way: three string
		/// entries "1" to "3", each with a label equal to its value. Neither reads arg.
		/// </summary>
		[DtmFunction("Auswahl der möglichen Anzeigen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public SelectionList DisplayViewsList(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			list.Items.Add(new SelctionListItem("1", "1"));
			list.Items.Add(new SelctionListItem("2", "2"));
			list.Items.Add(new SelctionListItem("3", "3"));

			return list;
		}

		/// <summary>
		/// Entry "1" is always present. Entry "2" is tied to IsMst2Active and entry "3" to
		/// IsMst3Available, both added through AddExt, which is why the list is filtered before
		/// return.
		/// </summary>
		[DtmFunction("Auswahlliste für die Anzeigen")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public SelectionList DisplayViewSelectionList(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("editorC_sId_404")));
			list.Items
				.AddExt(new SelctionListItem("2", arg.Dictionary.Text("editorC_sId_405")), new BoolFunction(IsMst2Active), arg);
			list.Items
				.AddExt(new SelctionListItem("3", arg.Dictionary.Text("EditorA_sId_180104_115215")), new BoolFunction(IsMst3Available), arg);

			return list.FilterVisibleItems(arg.GenerateMaxEnumList);
		}

		/// <summary>
		/// This list has the same three entries as DisplayViewsList and does not depend on arg.
		/// </summary>
		[DtmFunction("Auswahlliste für die Anzahl Messwerte")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public SelectionList DisplayViewMeasCountSelectionList(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			list.Items.Add(new SelctionListItem("1", "1"));
			list.Items.Add(new SelctionListItem("2", "2"));
			list.Items.Add(new SelctionListItem("3", "3"));

			return list;
		}

		#region MesswertListen
		/// <summary>
		/// This is one of nine wrappers, Ab18 through Ab26, that differ only in the selection
		/// variable they read. Each reads the variable's ValueInt as the number passed on as mstNo.
		/// A value of 0 from that variable produces an empty list.
		/// </summary>
		[DtmFunction("Auswahlliste für Messwerte bei der Anzeige")]
		[UsedVariables("DisplayViewAb18ValueSelection")]
		[UsedFunctions("DisplayViewMeasuredVariablesList")]
		public SelectionList DisplayViewAb18MeasuredVariablesList(DtmMethodArgument arg)
		{
			// The variable is read on every call, so the list always matches the current
			// selection.
			int mstNo = arg.Variables.GetVariable("DisplayViewAb18ValueSelection").ValueInt;
			return DisplayViewMeasuredVariablesList(arg, mstNo);
		}

		[DtmFunction("Auswahlliste für Messwerte bei der Anzeige")]
		[UsedVariables("DisplayViewAb19ValueSelection")]
		[UsedFunctions("DisplayViewMeasuredVariablesList")]
		public SelectionList DisplayViewAb19MeasuredVariablesList(DtmMethodArgument arg)
		{
			int mstNo = arg.Variables.GetVariable("DisplayViewAb19ValueSelection").ValueInt;
			return DisplayViewMeasuredVariablesList(arg, mstNo);
		}

		[DtmFunction("Auswahlliste für Messwerte bei der Anzeige")]
		[UsedVariables("DisplayViewAb20ValueSelection")]
		[UsedFunctions("DisplayViewMeasuredVariablesList")]
		public SelectionList DisplayViewAb20MeasuredVariablesList(DtmMethodArgument arg)
		{
			int mstNo = arg.Variables.GetVariable("DisplayViewAb20ValueSelection").ValueInt;
			return DisplayViewMeasuredVariablesList(arg, mstNo);
		}

		[DtmFunction("Auswahlliste für Messwerte bei der Anzeige")]
		[UsedVariables("DisplayViewAb21ValueSelection")]
		[UsedFunctions("DisplayViewMeasuredVariablesList")]
		public SelectionList DisplayViewAb21MeasuredVariablesList(DtmMethodArgument arg)
		{
			int mstNo = arg.Variables.GetVariable("DisplayViewAb21ValueSelection").ValueInt;
			return DisplayViewMeasuredVariablesList(arg, mstNo);
		}

		[DtmFunction("Auswahlliste für Messwerte bei der Anzeige")]
		[UsedVariables("DisplayViewAb22ValueSelection")]
		[UsedFunctions("DisplayViewMeasuredVariablesList")]
		public SelectionList DisplayViewAb22MeasuredVariablesList(DtmMethodArgument arg)
		{
			int mstNo = arg.Variables.GetVariable("DisplayViewAb22ValueSelection").ValueInt;
			return DisplayViewMeasuredVariablesList(arg, mstNo);
		}

		[DtmFunction("Auswahlliste für Messwerte bei der Anzeige")]
		[UsedVariables("DisplayViewAb23ValueSelection")]
		[UsedFunctions("DisplayViewMeasuredVariablesList")]
		public SelectionList DisplayViewAb23MeasuredVariablesList(DtmMethodArgument arg)
		{
			int mstNo = arg.Variables.GetVariable("DisplayViewAb23ValueSelection").ValueInt;
			return DisplayViewMeasuredVariablesList(arg, mstNo);
		}

		[DtmFunction("Auswahlliste für Messwerte bei der Anzeige")]
		[UsedVariables("DisplayViewAb24ValueSelection")]
		[UsedFunctions("DisplayViewMeasuredVariablesList")]
		public SelectionList DisplayViewAb24MeasuredVariablesList(DtmMethodArgument arg)
		{
			int mstNo = arg.Variables.GetVariable("DisplayViewAb24ValueSelection").ValueInt;
			return DisplayViewMeasuredVariablesList(arg, mstNo);
		}

		[DtmFunction("Auswahlliste für Messwerte bei der Anzeige")]
		[UsedVariables("DisplayViewAb25ValueSelection")]
		[UsedFunctions("DisplayViewMeasuredVariablesList")]
		public SelectionList DisplayViewAb25MeasuredVariablesList(DtmMethodArgument arg)
		{
			int mstNo = arg.Variables.GetVariable("DisplayViewAb25ValueSelection").ValueInt;
			return DisplayViewMeasuredVariablesList(arg, mstNo);
		}

		[DtmFunction("Auswahlliste für Messwerte bei der Anzeige")]
		[UsedVariables("DisplayViewAb26ValueSelection")]
		[UsedFunctions("DisplayViewMeasuredVariablesList")]
		public SelectionList DisplayViewAb26MeasuredVariablesList(DtmMethodArgument arg)
		{
			// This wrapper works like the Ab18 one, but reads DisplayViewAb26ValueSelection.
			int mstNo = arg.Variables.GetVariable("DisplayViewAb26ValueSelection").ValueInt;
			return DisplayViewMeasuredVariablesList(arg, mstNo);
		}


		/// <summary>
		/// The list is built from mstNo. A value of 0 returns an empty list before any entry is
		/// added. Values of 2 or less (including negatives) label entry "0" with key 3804, and
		/// larger values use the other key. Entries "1" to "3" are always added, then up to three
		/// conditional entries. For example, mstNo 3 with both totalizers active and the height
		/// check false gives "0", "1", "2", "3", "19" and "20". No filtering is applied.
		/// </summary>
		[DtmFunction("Auswahlliste für Messwerte bei der Anzeige")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public SelectionList DisplayViewMeasuredVariablesList(DtmMethodArgument arg, int mstNo)
		{
			SelectionList list = new SelectionList();
			if (mstNo == 0)
				return list;

			if (mstNo <= 2)
			{
				list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("3804")));
			}
			else
			{
				list.Items.Add(new SelctionListItem("0", arg.Dictionary.Text("EditorA_sId_200421_130304")));
			}

			list.Items.Add(new SelctionListItem("1", arg.Dictionary.Text("9")));
			list.Items.Add(new SelctionListItem("2", arg.Dictionary.Text("11")));
			list.Items.Add(new SelctionListItem("3", arg.Dictionary.Text("10")));

			// The Fb* checks below receive a new argument that carries mstNo in its fourth
			// constructor parameter. It passes the same Variables, Context and Dictionary as arg,
			// so the checks see the selected number rather than whatever the incoming argument
			// carries.
			DtmMethodArgument newArg = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, mstNo);

			if (this.FbMwHeightVisible(newArg))
			{
				list.Items.Add(new SelctionListItem("7", arg.Dictionary.Text("2003")));
			}

			if (this.FbTotalizer1Active(newArg))
			{
				// The totalizer labels come from FbTotalizer1Label and FbTotalizer2Label, which
				// are called with the new argument, not from dictionary keys.
				list.Items.Add(new SelctionListItem("19", this.FbTotalizer1Label(newArg)));
			}

			if (this.FbTotalizer2Active(newArg))
			{
				list.Items.Add(new SelctionListItem("20", this.FbTotalizer2Label(newArg)));
			}

			return list;
		}
		#endregion MesswertListen

		#endregion Anzeigen

		#region Mst/Binära Eingänge

		/// <summary>
		/// This list returns the same two string entries, "14" and "5", on every call. Its body
		/// reads no variables.
		/// </summary>
		[DtmFunction("Auswahlliste für Eingang zuordnen")]
		[UsedVariables("EbSensorTypeSel,EbType")]
		[UsedFunctions("")]
		public SelectionList EbSensorTypeSelList(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();

			list.Items.Add(new SelctionListItem("14", arg.Dictionary.Text("3517")));
			list.Items.Add(new SelctionListItem("5", arg.Dictionary.Text("4331")));

			return list;
		}

		/// <summary>
		/// Which entries appear depends on the application type of the function block at
		/// arg.BlockNo.
		/// </summary>
		[DtmFunction("Auswahlliste für Eingang zuordnen")]
		[UsedVariables("FbApplicationType")]
		[UsedFunctions("")]
		public SelectionList FbInputSensorTypeList(DtmMethodArgument arg)
		{
			SelectionList list = new SelectionList();
			// The variable is looked up in the "FB" block for arg.BlockNo, so each block gets its
			// own list.
			int applicationType = arg.Variables.GetVariable("FbApplicationType", "FB", arg.BlockNo).ValueInt;

			// Codes 1 to 3, 130 to 132, 6, 134 and 135 give six entries: 4, 5, 3, 6, 1 and 10.
			// Codes 5, 8, 10, 129, 136 and 4 give four entries: 4, 3, 1 and 10. Codes 9, 128 and
			// 133 give only entry 1. Any other code, such as 0 or 7, matches no case and returns
			// an empty list. For example, 131 gives six entries, and 128 gives one.
			switch (applicationType)
			{
				case 1:
				case 2:
				case 3:
				case 130:
				case 131:
				case 132:
					list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("EditorA_sId_180327_105944")));
					list.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("EditorA_sId_180327_110019")));
					list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("EditorA_sId_180327_110001")));
					list.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("EditorA_sId_180327_110036")));
					list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("EditorA_sId_180327_110050")));
					list.Items.Add(new SelctionListItem(10, arg.Dictionary.Text("6072")));
					break;
				case 5:
				case 8:
				case 10:
				case 129:
				case 136:
					list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("EditorA_sId_180327_105944")));
					list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("EditorA_sId_180327_110001")));
					list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("EditorA_sId_180327_110050")));
					list.Items.Add(new SelctionListItem(10, arg.Dictionary.Text("6072")));
					break;
				case 4:
					list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("EditorA_sId_180327_105944")));
					list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("EditorA_sId_180327_110001")));
					list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("EditorA_sId_180327_110050")));
					list.Items.Add(new SelctionListItem(10, arg.Dictionary.Text("6072")));
					break;
				case 9:
				case 128:
				case 133:
					list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("EditorA_sId_180327_110050")));
					break;
				case 6:
				case 134:
				case 135:
					list.Items.Add(new SelctionListItem(4, arg.Dictionary.Text("EditorA_sId_180327_105944")));
					list.Items.Add(new SelctionListItem(5, arg.Dictionary.Text("EditorA_sId_180327_110019")));
					list.Items.Add(new SelctionListItem(3, arg.Dictionary.Text("EditorA_sId_180327_110001")));
					list.Items.Add(new SelctionListItem(6, arg.Dictionary.Text("EditorA_sId_180327_110036")));
					list.Items.Add(new SelctionListItem(1, arg.Dictionary.Text("EditorA_sId_180327_110050")));
					list.Items.Add(new SelctionListItem(10, arg.Dictionary.Text("6072")));
					break;
			}
			return list;
		}
		#endregion Mst/Binära Eingänge
	}
}
