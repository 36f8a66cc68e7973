/*
 * Sets up the display-view parameters and the linearisation assistant pages, working only on named
 * instance variables in arg.Variables. The display methods turn a view count or measured-value
 * count into source-type and value-selection settings. The assistant methods run in page order.
 * Adjustment values are copied into LinAssist_ variables before the adjustment page and copied
 * back after it. The sounding-table page parses a semicolon list of x;y pairs, trims it at both
 * ends, fills the 32-entry LinTabX/LinTabY table and derives the scaling and adjustment points.
 * The ISCO page builds the same table from the flume list held in arg.Context.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public partial class P3Puls2xFunctions : P3FmcwFunctions
    {
        /// <summary>
        /// Weitere Werte von LinAssist_LinSelection (nach denen von LinSelectionPara)
        /// </summary>
        public enum UsedLinSelections
        {
            /// <summary>
            /// Compared with LinAssist_LinSelection by PrePageLinAssistScaling and
            /// PostPageLinAssistEmptyDistance; both values make PostPageLinAssistEmptyDistance
            /// build the table.
            /// </summary>
            TrueEmptyDistance = 5,
            ISCO_Flume = 6
        }

		/// <summary>
		/// Runs the same helper as PostEditFlowIscoDetails, so the page is set up the same way
		/// whether it is being built or one of its details has just been edited.
		/// </summary>
		[DtmFunction("Beim Seitenaufbau die minimale Durchflusshöhe u. Durchflussformel ermitteln"), UsedVariables(""), UsedFunctions("FlowIscoSetFlumeDetails")]
		public void PreEditLinAssistFlowIsco(DtmMethodArgument arg)
		{
            FlowIscoSetFlumeDetails(arg);
		}

		/// <summary>
		/// Each count switches on more source types and fills in a value selection of 0 for each
		/// view it switches on.
		/// </summary>
		[DtmFunction("Anzahl Messwertbilder auf Parameter verteilen"), UsedVariables("DisplayViewAb18SourceType,DisplayViewAb21SourceType,DisplayViewAb24SourceType,DisplayViews"), UsedFunctions("")]
		public void PostEditDisplayViews(DtmMethodArgument arg)
		{
			// Every slot starts at 255; the switch raises only as many slots to 2 as DisplayViews
			// asks for. A count of 0, a negative count or one above 3 leaves all three at 255.
			int valueMv2 = 255; // N.c
			int valueMv3 = 255; // N.c.
			int valueMv4 = 255; // N.c.

			int iDisplayViews = arg.Variables.GetVariable("DisplayViews").ValueInt;
			switch (iDisplayViews)
			{
				case 1:
					valueMv2 = 2; // HRL
					break;
				case 2:
					valueMv2 = 2; // HRL
					valueMv3 = 2; // HRL
					break;
				case 3:
					valueMv2 = 2; // HRL
					valueMv3 = 2; // HRL
					valueMv4 = 2; // HRL
					break;
				default:
					break;
			}

			// Example: DisplayViews = 2 writes 2 to Ab18 and Ab21 and 255 to Ab24, and because
			// valueMv4 is 255, Ab25 and Ab26 also get 255. Ab22 and Ab23 are not touched because
			// valueMv3 is 2.
			arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(valueMv2);
			arg.Variables.GetVariable("DisplayViewAb21SourceType").SetOfflineValue(valueMv3);
			// The two other slots of the second group are only written when that group is off;
			// when it is on, they keep their current values.
			if (valueMv3 == 255)
			{
				arg.Variables.GetVariable("DisplayViewAb22SourceType").SetOfflineValue(valueMv3);
				arg.Variables.GetVariable("DisplayViewAb23SourceType").SetOfflineValue(valueMv3);
			}

			arg.Variables.GetVariable("DisplayViewAb24SourceType").SetOfflineValue(valueMv4);
			if (valueMv4 == 255)
			{
				arg.Variables.GetVariable("DisplayViewAb25SourceType").SetOfflineValue(valueMv4);
				arg.Variables.GetVariable("DisplayViewAb26SourceType").SetOfflineValue(valueMv4);
			}

			// wenn Messwert auf diesen Wert eingestellt ist, dann Level einstellen sonst gibt es einen Fehler
			if (iDisplayViews >= 1 && arg.Variables.GetVariable("DisplayViewAb18ValueSelection").ValueInt == 0)
			{
				// The guard counts upward in the same way as the switch, so only views that the
				// count switches on get a value selection of 0 replaced by 1. Views switched off
				// keep whatever selection they have.
				arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
			}

			if (iDisplayViews >= 2 && arg.Variables.GetVariable("DisplayViewAb21ValueSelection").ValueInt == 0)
			{
				arg.Variables.GetVariable("DisplayViewAb21ValueSelection").SetOfflineValue(1);
			}

			if (iDisplayViews >= 3 && arg.Variables.GetVariable("DisplayViewAb24ValueSelection").ValueInt == 0)
			{
				arg.Variables.GetVariable("DisplayViewAb24ValueSelection").SetOfflineValue(1);
			}
		}

		#region Anzeige

		/// <summary>
		/// Works like PostEditDisplayViews, but on the three slots Ab18 to Ab20 of the first
		/// measured-value page, which are all written on every call.
		/// </summary>
		[DtmFunction("Anzahl Messwerte (Messwertseite 1) auf Parameter verteilen"), UsedVariables("DisplayViewAb18SourceType,DisplayViewAb19SourceType,DisplayViewAb20SourceType,DisplayView1MeasCount"), UsedFunctions("")]
		public void PostEditDisplayView1MeasCount(DtmMethodArgument arg)
		{
			int valueMv2 = 255; // N.c
			int valueMv3 = 255; // N.c.
			int valueMv4 = 255; // N.c.

			// With no default branch, any count outside 1..3 leaves all three slots at 255.
			// Example: 1 gives Ab18 = 2 and Ab19 = Ab20 = 255.
			int iMeasCount = arg.Variables.GetVariable("DisplayView1MeasCount").ValueInt;
			switch (iMeasCount)
			{
				case 1:
					valueMv2 = 2; // HRL
					break;
				case 2:
					valueMv2 = 2; // HRL
					valueMv3 = 2; // HRL
					break;
				case 3:
					valueMv2 = 2; // HRL
					valueMv3 = 2; // HRL
					valueMv4 = 2; // HRL
					break;
			}

			arg.Variables.GetVariable("DisplayViewAb18SourceType").SetOfflineValue(valueMv2);
			arg.Variables.GetVariable("DisplayViewAb19SourceType").SetOfflineValue(valueMv3);
			arg.Variables.GetVariable("DisplayViewAb20SourceType").SetOfflineValue(valueMv4);

			// The thresholds 1, 2 and 3 line up with the slots that the switch switched on, so a
			// value selection of 0 is replaced only where its source type is now 2.
			if (iMeasCount >= 1 && arg.Variables.GetVariable("DisplayViewAb18ValueSelection").ValueInt == 0)
			{
				arg.Variables.GetVariable("DisplayViewAb18ValueSelection").SetOfflineValue(1);
			}

			if (iMeasCount >= 2 && arg.Variables.GetVariable("DisplayViewAb19ValueSelection").ValueInt == 0)
			{
				arg.Variables.GetVariable("DisplayViewAb19ValueSelection").SetOfflineValue(1);
			}

			if (iMeasCount >= 3 && arg.Variables.GetVariable("DisplayViewAb20ValueSelection").ValueInt == 0)
			{
				arg.Variables.GetVariable("DisplayViewAb20ValueSelection").SetOfflineValue(1);
			}
		}

		/// <summary>
		/// Same mapping as PostEditDisplayView1MeasCount, applied to the second page's slots Ab21
		/// to Ab23 and to DisplayView2MeasCount.
		/// </summary>
		[DtmFunction("Anzahl Messwerte (Messwertseite 2) auf Parameter verteilen"), UsedVariables("DisplayViewAb21SourceType,DisplayViewAb22SourceType,DisplayViewAb23SourceType,DisplayView2MeasCount"), UsedFunctions("")]
		public void PostEditDisplayView2MeasCount(DtmMethodArgument arg)
		{
			int valueMv2 = 255; //N.c.
			int valueMv3 = 255; //N.c.
			int valueMv4 = 255; //N.c.

			int iMeasCount = arg.Variables.GetVariable("DisplayView2MeasCount").ValueInt;
			switch (iMeasCount)
			{
				case 1:
					valueMv2 = 2; //HRL
					break;
				case 2:
					valueMv2 = 2; //HRL
					valueMv3 = 2; //HRL
					break;
				case 3:
					valueMv2 = 2; //HRL
					valueMv3 = 2; //HRL
					valueMv4 = 2; //HRL
					break;
			}

			arg.Variables.GetVariable("DisplayViewAb21SourceType").SetOfflineValue(valueMv2);
			arg.Variables.GetVariable("DisplayViewAb22SourceType").SetOfflineValue(valueMv3);
			arg.Variables.GetVariable("DisplayViewAb23SourceType").SetOfflineValue(valueMv4);

			if (iMeasCount >= 1 && arg.Variables.GetVariable("DisplayViewAb21ValueSelection").ValueInt == 0)
			{
				arg.Variables.GetVariable("DisplayViewAb21ValueSelection").SetOfflineValue(1);
			}

			if (iMeasCount >= 2 && arg.Variables.GetVariable("DisplayViewAb22ValueSelection").ValueInt == 0)
			{
				arg.Variables.GetVariable("DisplayViewAb22ValueSelection").SetOfflineValue(1);
			}

			if (iMeasCount >= 3 && arg.Variables.GetVariable("DisplayViewAb23ValueSelection").ValueInt == 0)
			{
				arg.Variables.GetVariable("DisplayViewAb23ValueSelection").SetOfflineValue(1);
			}
		}

		/// <summary>
		/// Same mapping, applied to the third page's slots Ab24 to Ab26 and to
		/// DisplayView3MeasCount.
		/// </summary>
		[DtmFunction("Anzahl Messwerte (Messwertseite 3) auf Parameter verteilen"), UsedVariables("DisplayViewAb24SourceType,DisplayViewAb25SourceType,DisplayViewAb26SourceType,DisplayView3MeasCount"), UsedFunctions("")]
		public void PostEditDisplayView3MeasCount(DtmMethodArgument arg)
		{
			int valueMv2 = 255; //N.c.
			int valueMv3 = 255; //N.c.
			int valueMv4 = 255; //N.c.

			int iMeasCount = arg.Variables.GetVariable("DisplayView3MeasCount").ValueInt;
			switch (iMeasCount)
			{
				case 1:
					valueMv2 = 2; //HRL
					break;
				case 2:
					valueMv2 = 2; //HRL
					valueMv3 = 2; //HRL
					break;
				case 3:
					valueMv2 = 2; //HRL
					valueMv3 = 2; //HRL
					valueMv4 = 2; //HRL
					break;
			}

			arg.Variables.GetVariable("DisplayViewAb24SourceType").SetOfflineValue(valueMv2);
			arg.Variables.GetVariable("DisplayViewAb25SourceType").SetOfflineValue(valueMv3);
			arg.Variables.GetVariable("DisplayViewAb26SourceType").SetOfflineValue(valueMv4);

			if (iMeasCount >= 1 && arg.Variables.GetVariable("DisplayViewAb24ValueSelection").ValueInt == 0)
			{
				arg.Variables.GetVariable("DisplayViewAb24ValueSelection").SetOfflineValue(1);
			}

			if (iMeasCount >= 2 && arg.Variables.GetVariable("DisplayViewAb25ValueSelection").ValueInt == 0)
			{
				arg.Variables.GetVariable("DisplayViewAb25ValueSelection").SetOfflineValue(1);
			}

			if (iMeasCount >= 3 && arg.Variables.GetVariable("DisplayViewAb26ValueSelection").ValueInt == 0)
			{
				arg.Variables.GetVariable("DisplayViewAb26ValueSelection").SetOfflineValue(1);
			}
		}

		#endregion Anzeige

		#region Linearisierung - Assistent

		/// <summary>
		/// Maps the group the user picked (1..6) to a concrete open-channel type code. Any other
		/// group leaves LinAssist_Flow_OpenChannelType unchanged.
		/// </summary>
		[DtmFunction("Gerinnetyp anhand des ausgewählten Linearisierungstyps vorbelegen"), UsedVariables("LinAssist_Flow_OpenChannelTypeGroup,LinAssist_Flow_OpenChannelType"), UsedFunctions("")]
		public void PostEditLinAssistFlowLinType(DtmMethodArgument arg)
		{
			InstanceVariable linAssist_Flow_OpenChannelType = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType");

			switch (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelTypeGroup").ValueInt)
			{
				// Parshall-Zwickau-Flume
				case 1:
					linAssist_Flow_OpenChannelType.ValueInt = 6;
					break;

				// Parshall-DIN19559-Flume
				case 2:
					linAssist_Flow_OpenChannelType.ValueInt = 241;
					break;

				// V-Notch-Weir
				case 3:
					linAssist_Flow_OpenChannelType.ValueInt = 10;
					break;

				// Isco Parshall Flume
				case 4:
					linAssist_Flow_OpenChannelType.ValueInt = 9;
                    // The three codes are looked up through UnitList for the current context so
                    // they can be compared with the device's physical-value unit code.
                    var nUnitInstalledHead = UnitList.GetUnitCodeFromHart(45, arg.Context);
                    var nUnitDesignFlow = UnitList.GetUnitCodeFromHart(49, arg.Context);
                    var nUnitInstalledFlow = UnitList.GetUnitCodeFromHart(48, arg.Context);
                    var nUnitPhysicalValue = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
                    // When the physical-value unit equals any one of the three looked-up codes,
                    // the ISCO flow unit gets the code looked up for 24. Otherwise it gets the
                    // code looked up for 26.
                    if ((nUnitPhysicalValue == nUnitInstalledHead) ||
                        (nUnitPhysicalValue == nUnitInstalledFlow))
                        arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(24, arg.Context);
                    else
                    {
                        if (nUnitPhysicalValue == nUnitDesignFlow)
                            arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(24, arg.Context);
                        else
                            arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt = UnitList.GetUnitCodeFromHart(26, arg.Context);
                    }
					break;
      
				// Manning-Strickler
				case 5:
					linAssist_Flow_OpenChannelType.ValueInt = 11;
					break;

				//Benutzerdefiniert
				case 6:
                    // The user-defined type depends on the block number. Example: BlockNo 1 gives
                    // 128 and BlockNo 2 gives 129.
                    int nLinTableNo = 127 + arg.BlockNo;
					linAssist_Flow_OpenChannelType.ValueInt = nLinTableNo;
					break;
      
				default:
					break;
			}
		}

        /// <summary>
        /// Writes the assistant's local unit back into the device parameter on every edit, so the
        /// device value follows the assistant page.
        /// </summary>
        [DtmFunction("Nach einer Änderung des lokalen Parameters muss dieser wieder zurückgeschrieben werden (Wegen Sichtbarkeit Dichteeinheit, Dichtemedium"), UsedVariables("DeviceUnits_PhysicalValueUnit"), UsedFunctions("")]
        public void PostEditLinAssistAdjustUnit(DtmMethodArgument arg)
        {
            arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").SetOfflineValue(arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt);
        }

		/// <summary>
		/// Delegates to the same helper as PreEditLinAssistFlowIsco.
		/// </summary>
		[DtmFunction("Minimale Durchflüsshöhe und Durchflussformel ermitteln"), UsedVariables(""), UsedFunctions("FlowIscoSetFlumeDetails")]
		public void PostEditFlowIscoDetails(DtmMethodArgument arg)
		{
            FlowIscoSetFlumeDetails(arg);
		}

		[DtmFunction("Minimaler Messbereich ermitteln"), UsedVariables("DeviceConfig_FMCWRadar_MaxMeasuringRange"), UsedFunctions("")]
		public void PostReadMaxMeasuringRange(DtmMethodArgument arg)
		{
			// The lower limit is the negated maximum. Example: a maximum of 30 gives -30.
			arg.Variables.GetVariable("MaxMeasuringRangeRangeMin").ValueDbl = -arg.Variables.GetVariable("DeviceConfig_FMCWRadar_MaxMeasuringRange").ValueDbl;
		}

		/// <summary>
		/// Pairs with PostPageLinAssistAdjustment: this copies the device's adjustment values and
		/// unit into the assistant variables, and that method copies the edited values back when
		/// the page is left.
		/// </summary>
		[DtmFunction("Vor dem Aufbau der Seite Abgleich im Assistenten müssen die beiden Abgleichparameter übernommen werden"), UsedVariables("LinAssist_AdjustMaxPhysical,Level_AdjustmentData_MaxPhysicalValue,LinAssist_AdjustMinPhysical,Level_AdjustmentData_MinPhysicalValue"), UsedFunctions("")]
		public void PrePageLinAssistAdjustment(DtmMethodArgument arg)
		{
			arg.Variables.GetVariable("LinAssist_AdjustMaxPhysical").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl;
			arg.Variables.GetVariable("LinAssist_AdjustMinPhysical").ValueDbl = arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl;
			arg.Variables.GetVariable("LinAssist_AdjustUnit").ValueInt = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;
		}

		[DtmFunction("Vorbelegung der Messgröße und der Maßeinheit auf der Seite Skalierung"), UsedVariables("UnitGroup_ScalingUnitGroup,Level_Scaling_ScalingUnit"), UsedFunctions("")]
		public void PrePageLinAssistScaling(DtmMethodArgument arg)
		{
			// The group and unit are only overwritten when the group does not match the selection.
			// A unit the user has already picked inside the right group therefore survives when
			// the page is entered again.
			if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == (int)UsedLinSelections.ISCO_Flume)
			{
				if (arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueInt != 5)
				{
					arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").SetOfflineValue(5);
					arg.Variables.GetVariable("Level_Scaling_ScalingUnit").SetOfflineValue(131);
				}
			}
			else
			{
				if (arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueInt != 2)
				{
					arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").SetOfflineValue(2);
					arg.Variables.GetVariable("Level_Scaling_ScalingUnit").SetOfflineValue(41);
				}
			}
		}

		/// <summary>
		/// Runs only for the two selections in UsedLinSelections and only when the table string is
		/// not empty. It parses the table, trims it from below by LinAssist_FadingOutH2 and from
		/// above by LinAssist_FadingOutH1, and then writes the table, scaling and adjustment
		/// values.
		/// </summary>
		[DtmFunction("Übernahme der Daten bei Linearisierung 'Peiltabelle'"), UsedVariables(""), UsedFunctions("")]
		public void PostPageLinAssistEmptyDistance(DtmMethodArgument arg)
		{
			if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == (int)UsedLinSelections.TrueEmptyDistance ||
				arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == (int)UsedLinSelections.ISCO_Flume)
			{
				// The manager turns the raw points into the percentage table read below through
				// PercentTable.
				LinTabManagerPlicsLightBase lin = new LinTabManagerPlicsLightForDistanceMeasurement();

				arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl = 0; //zurücksetzen

				// maxX ends up as the largest x of the table as parsed, before any trimming. The
				// distance values computed near the end use this untrimmed maximum.
				float maxX = 0;
				float maxY = 1.0E9F;
				String tabforgood = arg.Variables.GetVariable("LinAssist_TabVolume_01").ValueStr;
				if (tabforgood != "")
				{
					String[] splitted = tabforgood.Split(new Char[] { ';' });
					// Points are taken in x;y pairs, so an odd trailing token is ignored. Example:
					// "0;0;1;10;2;30" gives three points, (0,0), (1,10) and (2,30).
					int nPointsCount = splitted.Length / 2;

					ArrayList x = new ArrayList();
					ArrayList y = new ArrayList();
					if (splitted.Length >= 2)
					{
						for (int i = 0; i < nPointsCount; i++)
						{
							x.Add(DtmMethodsBase.FloatParse(splitted[i * 2]));
							y.Add(DtmMethodsBase.FloatParse(splitted[i * 2 + 1]));
							if ((float)x[i] > maxX)
								maxX = (float)x[i];
							if ((float)y[i] > maxY)
								maxY = (float)y[i];
						}
					}

					float fFadingOutH1 = (float)arg.Variables.GetVariable("LinAssist_FadingOutH1").ValueDbl;
					float fFadingOutH2 = (float)arg.Variables.GetVariable("LinAssist_FadingOutH2").ValueDbl;

					#region Kappung von unten

					// Example with H2 = 0.5 and the points above: the first x above 0.5 is 1, so
					// point 0 becomes (0.5, 5), interpolated between (0,0) and (1,10). The shift
					// then turns the table into (0,0), (0.5,5) and (1.5,25).
					if (fFadingOutH2 > 0)
					{
						for (int i = 0; i < nPointsCount; i++)
						{
							//passender Punkt
							if ((float)x[i] == fFadingOutH2)
							{
								// An exact hit on the cut needs no new point, because that point
								// becomes the new origin in the shift below.
								break;
							}
							//geht unter die Grenze -> interpolieren + den weiteren Punkt mit einbeziehen
							else if ((float)x[i] > fFadingOutH2)
							{
								//wenn das der erste Punkt ist, dann interpolieren und den ersten Punkt mitbenutzen
								if (i == 0)
								{
									// This extrapolates from the first two points. The shift
									// further below subtracts this value again, so the
									// resulting table still starts at 0.
									float custom_val_y_new = (float)y[0] + (((float)y[1] - (float)y[0]) * (fFadingOutH2 - (float)x[0])) / ((float)x[1] - (float)x[0]);
									// When even the first point lies above the cut, a new point is
									// added at the front, so the list grows by one.
									x.Insert(0, fFadingOutH2);
									y.Insert(0, custom_val_y_new);
								}
								//hat schon Vorgänger -> Standardinterpolation
								else
								{
									//Alt
									float custom_val_x_old = (float)x[i - 1];
									float custom_val_y_old = (float)y[i - 1];
									//Neu
									float custom_val_x_new = (float)x[i];
									float custom_val_y_new = (float)y[i];

									//Standardinterpolation
									float custom_val_y = custom_val_y_old + ((custom_val_y_new - custom_val_y_old) * (fFadingOutH2 - custom_val_x_old) / (custom_val_x_new - custom_val_x_old));

									// The point before the crossing is moved onto the cut, so only
									// one entry changes and the point count stays the same.
									x[i - 1] = fFadingOutH2;
									y[i - 1] = custom_val_y;
								}
								break; //alles interpoliert -> es wird abgebrochen
							}
						}


						//jetzt Punkte löschen die kleiner als die Mindest-Peilung sind
						for (int i = nPointsCount - 1; i >= 0; i--)
						{
							// The loop runs from the top down, so removing an entry does not move
							// the indices still to be visited.
							if ((float)x[i] < fFadingOutH2)
							{
								x.Remove(x[i]);
								y.Remove(y[i]);
							}
						}


						//Werte der Tabelle anpassen
						float subtract = (float)y[0];
						for (int i = 0; i < x.Count; i++)
						{
							x[i] = (float)x[i] - fFadingOutH2;
							y[i] = (float)y[i] - subtract;
						}
						// The upper cut below reads its last point through nPointsCount, so the
						// count has to reflect the trimmed list.
						nPointsCount = x.Count; //Anzahl der Punkte nachführen
					}

					#endregion


					#region Kappung von oben

					if (fFadingOutH1 > 0)
					{
						// The upper cut is measured down from the last x. Example: last x 1.5 with
						// H1 = 0.5 gives a cut at 1.0.
						float custom_x = (float)x[nPointsCount - 1] - fFadingOutH1;

						for (int i = nPointsCount - 1; i >= 0; i--)
						{
							//passender Punkt
							if ((float)x[i] == custom_x)
							{
								// An exact hit leaves the table as it is, and the removal loop
								// below drops everything above it.
								break;
							}
							//geht unter die Grenze -> interpolieren + den weiteren Punkt mit einbeziehen
							else if ((float)x[i] < custom_x)
							{
								//erster Punkt, dann den Trend der ersten Punkte mitbenutzen
								if (i == 0)
								{
									// If the cut-off lies below the first point, the second point
									// is moved onto it. The line through the first two points is
									// used, starting from y[0], as in the standard formula.
									y[i + 1] = (float)y[0] + ((((float)y[1] - (float)y[0]) * (custom_x - (float)x[0])) / ((float)x[1] - (float)x[0]));
								}
								//hat schon Vorgänger -> Standardinterpolation
								else
								{
									//Alt
									float custom_val_x_old = (float)x[i];
									float custom_val_y_old = (float)y[i];

									//Neu
									float custom_val_x_new = (float)x[i + 1];
									float custom_val_y_new = (float)y[i + 1];

									//Standardinterpolation
									y[i + 1] = custom_val_y_old + ((custom_val_y_new - custom_val_y_old) * (custom_x - custom_val_x_old) / (custom_val_x_new - custom_val_x_old));
								}

								// With the example above, x 0.5 lies below 1.0, so point 2 becomes
								// (1.0, 15), interpolated between (0.5,5) and (1.5,25). The result
								// is (0,0), (0.5,5) and (1.0,15).
								x[i + 1] = custom_x;
								break; //alles interpoliert -> es wird abgebrochen
							}
						}


						//jetzt Punkte löschen die größer als die Mindest-Peilung sind
						for (int i = nPointsCount - 1; i > 0; i--)
						{
							// The loop stops before index 0, so the first point is always kept.
							if ((float)x[i] > custom_x)
							{
								x.Remove(x[i]);
								y.Remove(y[i]);
							}
						}
					}
					#endregion

					if (x.Count > 0)
					{
						float[] xPts = (float[])x.ToArray(typeof(float));
						float[] yPts = (float[])y.ToArray(typeof(float));
						// The span is the x range of the trimmed table, 1.0 in the example.
						float tabspan = (float)x[x.Count - 1] - (float)x[0];

						lin.CreateNewTable(tabspan, xPts, yPts);
					}


					InstanceVariableArray varX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
					InstanceVariableArray varY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

					// The device table has exactly 32 entries. Entries after the last generated
					// point are filled with 100.
					for (int i = 0; i <= 31; i++)
					{
						if (i < lin.PercentTable.Pts.Count)
						{
							varX.Variables[i].ValueDbl = lin.PercentTable.Pts[i].X;
							varY.Variables[i].ValueDbl = lin.PercentTable.Pts[i].Y;
						}
						else
						{
							varX.Variables[i].ValueDbl = 100;
							varY.Variables[i].ValueDbl = 100;
						}
					}
					arg.Variables.GetVariable("LinTabX").SetOfflineChanged();
					arg.Variables.GetVariable("LinTabY").SetOfflineChanged();

					// Skalierung und Einheitengruppe der Skalierung entsprechend setzen-> siehe Literal PrePageLinAssistScaling

					// Die maximal skalierte und gemessene Füllhöhe
					arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl = (float)y[y.Count - 1];
					// Die minimal skalierte und gemessene Füllhöhe
					arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueDbl = 0;

					//bei ISCO-Gerinne ist die Skalierung ein Durchfluss
					if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == (int)UsedLinSelections.ISCO_Flume)
						arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueDbl = 5;
					else //ansonsten sonst 'l'
						arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueDbl = 2;

					//Offset bei Peilrohren berechnen
					float SocketCorrection, ValueSpan, OffsetQhCorrection;
					if (lin is LinTabManagerPlicsLightForDistanceMeasurement) //Peilung entspricht dem Abstand Behälterdach
					{
						// Example with EmptyDistance 3, untrimmed maxX 2 and H1 0.5: max = 3 - 2 +
						// 0.5 = 1.5. With H2 0.5, min = 3 - 0.5 = 2.5, and the Qh offset is 3 - 2
						// = 1.
						SocketCorrection = (float)arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl - maxX + fFadingOutH1;
						ValueSpan = (float)arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl - fFadingOutH2;
						OffsetQhCorrection = (float)arg.Variables.GetVariable("LinAssist_EmptyDistance").ValueDbl - maxX;
					}
					else //Peilung entspricht der Montagehöhe (abhängig von Sockelkorrektur)
					{
						float fSocketCorrection = (float)arg.Variables.GetVariable("LinAssist_SocketCorrection").ValueDbl;
						SocketCorrection = -fSocketCorrection + maxX - fFadingOutH1;
						ValueSpan = -fSocketCorrection + fFadingOutH2;
						OffsetQhCorrection = fSocketCorrection;
					}

					// Zuweisung der Abgleichpunkte für die Distanz Einstellung
					arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl = SocketCorrection;
					// These two values are the distances assigned to the adjustment points. The Qh
					// offset computed with them is stored only when the selection is an ISCO
					// flume.
					arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl = ValueSpan;

					arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").SetOfflineChanged();
					arg.Variables.GetVariable("Level_Scaling_MinScaledValue").SetOfflineChanged();
					arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").SetOfflineChanged();
					arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").SetOfflineChanged();
					arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").SetOfflineChanged();

					// wenn die Linearisierung ein ISCO-Gerinne ist
					if (arg.Variables.GetVariable("LinAssist_LinSelection").ValueInt == (int)UsedLinSelections.ISCO_Flume)
						arg.Variables.GetVariable("LinAssist_QhOffset").ValueDbl = OffsetQhCorrection;
				}
			}
		}

		/// <summary>
		/// Only channel types below 9 are copied into the curve type. Example: 6, set for group 1,
		/// is copied, while 9, 10, 11, 241 and the block-dependent user-defined codes are not.
		/// </summary>
		[DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public void PostPageLinAssistFlowLinType(DtmMethodArgument arg)
		{
			//hier nur die Einstellung für den "Gerinnetyp" (also eine oder mehrere Flächen) behandeln
			if (arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt < 9)
			{
				// Type der Linearisierungskurve setzen
				arg.Variables.GetVariable("LinarizationCurve_CurveType").ValueInt = arg.Variables.GetVariable("LinAssist_Flow_OpenChannelType").ValueInt;
				arg.Variables.GetVariable("LinarizationCurve_CurveType").SetOfflineChanged();
			}
		}

		[DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird."), UsedVariables("FbAdjustMinPhysical,LinAssist_AdjustMinPhysical,FbAdjustMaxPhysical,LinAssist_AdjustMaxPhysical"), UsedFunctions("")]
		public void PostPageLinAssistAdjustment(DtmMethodArgument arg)
		{
			// Writes the values edited on the adjustment page back to the device parameters and
			// marks both as changed.
			arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl = arg.Variables.GetVariable("LinAssist_AdjustMinPhysical").ValueDbl;
			arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl = arg.Variables.GetVariable("LinAssist_AdjustMaxPhysical").ValueDbl;

			arg.Variables.GetVariable("Level_AdjustmentData_MinPhysicalValue").SetOfflineChanged();
			arg.Variables.GetVariable("Level_AdjustmentData_MaxPhysicalValue").SetOfflineChanged();
		}

		#endregion Linearisierung - Assistent

		/// <summary>
		/// Passes the assistant's min and max adjustment values to NormalizePhysAdjTo100Percent
		/// together with 100 and 100, and returns the difference of its two outputs as a float.
		/// </summary>
		private float GetHeightSpan(DtmMethodArgument arg)
		{
			double fSpan_0_100Perc = 0;
			double fTankSpan = 0;

			//...Basistank ist immer im %; jetzt Span innerhalb des Behälters 
			DtmMethodsBase.NormalizePhysAdjTo100Percent(arg.Variables.GetVariable("LinAssist_AdjustMinPhysical").ValueDbl, arg.Variables.GetVariable("LinAssist_AdjustMaxPhysical").ValueDbl,
					100, 100, ref fSpan_0_100Perc, ref fTankSpan);
			
			return (float)(fSpan_0_100Perc - fTankSpan);
		}

		/// <summary>
		/// Returns the fixed string "true" whatever the arguments are.
		/// </summary>
		[DtmFunction("")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public string IsDistanceMeasurement(DtmMethodArgument arg)
		{
			return "true";
		}

		[DtmFunction("Funktion die beim Verlassen einer Seite ausgeführt wird.")]
		[UsedVariables("LinAssist_Flow_IscoFlowUnit,LinAssist_Flow_OpenChannelType,LinTabX,LinTabY,Level_Scaling_MaxScaledValue,Level_Scaling_MinScaledValue,UnitGroup_ScalingUnitGroup,Level_Scaling_ScalingUnit"), UsedFunctions("GetHeightSpan")]
		public void PostPageLinAssistFlowIsco(DtmMethodArgument arg)
		{
			// Without a flume list in the context, the page leaves every variable unchanged.
			FlowChannelList flumes = arg.Context.IscoParshalFlumes?.GetData() as FlowChannelList;
			if (flumes == null)
				return;

			// The ISCO flow unit code is resolved to a FlowUnit, and the flume list is switched to
			// that unit before any values are computed.
			FlowUnit unit = (FlowUnit)new UnitList(arg.Context.TypeData.UnitTableSelection).GetHartUnit(arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt);
			flumes.SelectUnit(unit);

			int nFlumeTypeIndex = arg.Variables.GetVariable("LinAssist_Flow_IscoFlumeTypeList").ValueInt;

			double calcSpan = 0;
            // The span comes out in the device's physical-value unit and is converted next.
            calcSpan = GetHeightSpan(arg);

			UnitList unitList = new UnitList(arg.Context.TypeData.UnitTableSelection);
			int lengthUnit = arg.Variables.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt;

			// CMpH and LpS convert the span to the unit code 45, and every other flow unit
			// converts it to 44.
			if (unit == FlowUnit.CMpH || unit == FlowUnit.LpS)
			{
				calcSpan = (float)unitList.ConvertUnit(calcSpan, lengthUnit, 45);
			}
			else
			{
				calcSpan = (float)unitList.ConvertUnit(calcSpan, lengthUnit, 44);
			}

			double[] pointsX, pointsY;
			// The selected flume fills both arrays. The copy loop reads indices 0 to 31, so the
			// arrays must hold at least 32 points.
			flumes.Flumes[nFlumeTypeIndex].CalcLinTable(calcSpan, out pointsX, out pointsY);

			InstanceVariableArray varX = (InstanceVariableArray)arg.Variables.GetVariable("LinTabX");
			InstanceVariableArray varY = (InstanceVariableArray)arg.Variables.GetVariable("LinTabY");

			for (int i = 0; i <= 31; i++)
			{
				varX.Variables[i].ValueDbl = pointsX[i];
				varY.Variables[i].ValueDbl = pointsY[i];
			}
			arg.Variables.GetVariable("LinTabX").SetOfflineChanged();
			arg.Variables.GetVariable("LinTabY").SetOfflineChanged();

			// Die maximal skalierte und gemessene Füllhöhe
			arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").ValueDbl = flumes.Flumes[nFlumeTypeIndex].FlowValue(calcSpan);
			// Die minimal skalierte und gemessene Füllhöhe
			arg.Variables.GetVariable("Level_Scaling_MinScaledValue").ValueDbl = 0;

			// The scaling unit group is fixed here, and the scaling unit is taken from the ISCO
			// flow unit.
			arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").ValueDbl = 5; //Skalierungseinheit = Volumendurchlussrate

			arg.Variables.GetVariable("Level_Scaling_ScalingUnit").ValueInt = arg.Variables.GetVariable("LinAssist_Flow_IscoFlowUnit").ValueInt;

			arg.Variables.GetVariable("Level_Scaling_MaxScaledValue").SetOfflineChanged();
			arg.Variables.GetVariable("Level_Scaling_MinScaledValue").SetOfflineChanged();
			arg.Variables.GetVariable("UnitGroup_ScalingUnitGroup").SetOfflineChanged();
			arg.Variables.GetVariable("Level_Scaling_ScalingUnit").SetOfflineChanged();
		}

		#region Texte: Gerinne für Assistenten

		[DtmFunction("Text für falsche Gerinnedaten"), UsedVariables(""), UsedFunctions("LinAssistFlowMcertCheckValues")]
		public string LinAssistFlowMcertNoteText(DtmMethodArgument arg)
		{
			bool bLowerWarning, bUpperWarning;
			// Only the text is returned. Both warning flags set by the check are discarded.
			return LinAssistFlowMcertCheckValues(arg, out bLowerWarning, out bUpperWarning);
		}
		#endregion
	}
}
