/*
 * Builds device-documentation tables listing a device's event history, with one builder per device
 * family, each appending to a page element supplied by the caller. Each builder first adds a
 * lastUpdate parameter. It then walks the EventHistory and turns every supported item into one row
 * of display strings, using a family-specific functions object, and keeps the rows newest first in
 * parallel ArrayLists by sorted insertion. The rows are copied column by column into Parameter
 * children of Column elements, and the columns go into a Table wrapped in a Parameter named from
 * the shared iErrorOverviewCounter. The P3 builder handles status, parameter and security items,
 * the ProTrac builder status and parameter items, and the Plics builder only parameter items, for
 * which it shows both new and old values.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDocumentation
{
	using System;
	using System.Collections;

	using ZALVAREN.EddDtmSuite.Runtime.Variables;
	using ZALVAREN.EddDtmSuite.Runtime.Text;
	using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
	using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


	public partial class SpecialPages
	{
		/// <summary>
		/// creating the P3/P2X event table
		/// </summary>
		protected void GenerateEventOverviewP3(EventHistory evh, string tableHeadline, SXmlElement parentPage)
		{
			// A LastUpdate of zero gets the placeholder "--" instead of LastUpdateString; any
			// other value shows the formatted string.
			if(evh.LastUpdate != 0)
				AddParameter("lastUpdate", dictionary.Text("userA_sId_340"), evh.LastUpdateString, parentPage);
			else
				AddParameter("lastUpdate", dictionary.Text("userA_sId_340"), "--", parentPage);

			SXmlElement pageParam = new SXmlElement ("Parameter");
			// Post-increment: this table takes the counter's current value and the next table
			// built on this instance takes the next one. With the counter at 2 this element is
			// named ErrorOverview2 and the counter becomes 3. The counter is shared with the other
			// builders in this file, so their table names differ too.
			Documentation.AddAttribute("Name", "ErrorOverview" + iErrorOverviewCounter++.ToString(), pageParam);
			Documentation.AddAttribute("Text", tableHeadline, pageParam);
			Documentation.AddAttribute("Visible", true.ToString(), pageParam);
			Documentation.AddAttribute("Synchronized", true.ToString(), pageParam);

			// table element
			SXmlElement page = new SXmlElement ("Table");
			// Every builder in this file names its table EchoDataTable; only the name of the
			// surrounding Parameter tells tables apart.
			Documentation.AddAttribute("Name", "EchoDataTable", page);
			Documentation.AddAttribute("Visible", true.ToString(), page);

			// headline parameter
			SXmlElement headlineStatus = new SXmlElement ("Column");
			// The six columns are created empty here and receive their row Parameters in the final
			// loop.
			Documentation.AddAttribute("Name", "StatusId", headlineStatus);
			Documentation.AddAttribute("Text", dictionary.Text("3606"), headlineStatus);
			SXmlElement headlineDate = new SXmlElement ("Column");
			Documentation.AddAttribute("Name", "DateTime", headlineDate);
			string headlineLabel;
			// When the history stores operating hours instead of dates, only the heading of the
			// date column changes; the cells still come from EventDateTimeString.
			if (evh.InterpreteEventDateAsOperatingHours)
			{
				// date is displayed as counter
				headlineLabel = dictionary.Text("UserD_sId_250317_083803");
			}
			else
			{
				// normal date
				headlineLabel = dictionary.Text("userB_sId_137");
			}
			Documentation.AddAttribute("Text", headlineLabel, headlineDate);
			SXmlElement headlineState = new SXmlElement ("Column");
			Documentation.AddAttribute("Name", "Zustand", headlineState);
			Documentation.AddAttribute("Text", dictionary.Text("3854"), headlineState);
			SXmlElement headlineEventType = new SXmlElement ("Column");
			Documentation.AddAttribute("Name", "EventType", headlineEventType);
			Documentation.AddAttribute("Text", dictionary.Text("6435"), headlineEventType);
			SXmlElement headlineEventDescr = new SXmlElement ("Column");
			Documentation.AddAttribute("Name", "EventDescr", headlineEventDescr);
			Documentation.AddAttribute("Text", dictionary.Text("userC_sId_181"), headlineEventDescr);
			SXmlElement headlineStatusExtra = new SXmlElement ("Column");
			Documentation.AddAttribute("Name", "StatusExt", headlineStatusExtra);
			Documentation.AddAttribute("Text", dictionary.Text("userB_sId_434"), headlineStatusExtra);

			// initalize dtm
			DtmMethodsBase methodsBase = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace); // creating a new DTM-Solution methodsBase
			// The functions object is picked from the context's FunctionNameSpace, so its concrete
			// type decides below whether parameter labels and values can be resolved. args, trans
			// and unitList are created once and shared by every item of this call.
			DtmMethodArgument args =  new DtmMethodArgument(devData, context, dictionary, 0, paramList);
			Transactions trans = new Transactions();
			UnitList unitList = new UnitList(3);

			// insert the event history in the event table
			ArrayList eHistoryStatus = new ArrayList();
			// The lists are parallel: index n of each list holds one cell of row n, so every
			// insertion must use the same index in all of them. eHistoryTime holds the DateTime
			// used only for sorting, and its Count is the row count.
			ArrayList eHistoryDate = new ArrayList();
			ArrayList eHistoryZustand = new ArrayList();
			ArrayList eHistoryEventType = new ArrayList();
			ArrayList eHistoryEventDescr = new ArrayList();
			ArrayList eHistoryStatusExtra = new ArrayList();
			ArrayList eHistoryTime = new ArrayList();
			// The three type checks are separate ifs, not else-ifs; an item of none of these types
			// adds no row.
			for (int i = 0; i < evh.Count; i++)
			{
				if( evh[i] is EventHistoryStatusItem )
				{
					EventHistoryStatusItem eHstatus = evh[i] as EventHistoryStatusItem;
					// The state text defaults to "OK" and is replaced when NamurStatusText returns
					// a non-empty text for DeviceNamur. This text goes into the StatusId column,
					// while the Zustand column receives EventTypeString.
					string zustand = "OK";
					string deviceStatus = methodsBase.NamurStatusText(args, eHstatus.DeviceNamur.ToString());
					if (deviceStatus != "")
						zustand = deviceStatus;

					// The event type cell is the status id, with the NamurStatusText of EventNamur
					// appended in brackets when that text is not empty; an id "A" with text "B"
					// gives "A (B)".
					string eventType = methodsBase.GetStatusId(args, eHstatus.EventZalvarenCode, eHstatus.EventNamur);
					string eventTypeNamur = methodsBase.NamurStatusText(args, eHstatus.EventNamur.ToString());
					if (eventTypeNamur != "")
						eventType = eventType + " (" + eventTypeNamur + ")";

					// sort statuses by date
					int indexToInsert = eHistoryTime.Count;
					// Insertion sort, newest first: the new event goes before the first stored
					// event that is strictly older, or at the end if there is none. With stored
					// times 10:00 and 08:00, a 09:00 event stops at position 1, giving 10:00,
					// 09:00, 08:00. Events with equal times keep their history order because the
					// comparison is strict. The scan makes the whole build quadratic in the number
					// of events.
					for (int pos=0; pos<eHistoryTime.Count; pos++)
					{
						if ((DateTime)eHistoryTime[pos] < eHstatus.EventDateTime)
						{
							indexToInsert = pos;
							break;
						}
					}
					// insert the event
					eHistoryTime.Insert(indexToInsert, eHstatus.EventDateTime);
					// The index found above is applied to all six cell lists, so this event's
					// cells stay together in one row.
					eHistoryStatus.Insert(indexToInsert, zustand);
					eHistoryDate.Insert(indexToInsert, eHstatus.EventDateTimeString);
					eHistoryZustand.Insert(indexToInsert, eHstatus.EventTypeString(args));
					eHistoryEventType.Insert(indexToInsert, eventType);
					eHistoryEventDescr.Insert(indexToInsert, methodsBase.GetStatusText(args, eHstatus.EventZalvarenCode));
					eHistoryStatusExtra.Insert(indexToInsert, eHstatus.EventZalvarenService.ToString());
				}

				// Parameter-change rows give the same six columns other contents: StatusId holds
				// the parameter-changed text, Zustand the <set> text, EventType who changed it,
				// EventDescr the parameter label and StatusExt its value.
				if( evh[i] is EventHistoryParameterItem )
				{
					EventHistoryParameterItem eHparam = evh[i] as EventHistoryParameterItem;
					string zustand = dictionary.Text("userB_sId_30");			// parameter changed text
					string eventType = dictionary.Text("userB_sId_487"); 		// <set> text
					string eventDesc = eHparam.EventItemChangedBy(args);		// custom-text
					string paraLabel = "";										// parameter label
					string paraValue = "";										// parameter value
					// Label and value are resolved only when the functions object is P3Functions
					// or ProTracFunctions; for any other type both cells stay empty strings. The
					// P3 variant is keyed by Index and SubIndex, the ProTrac variant by Index and
					// Vvo2Index.
					if( methodsBase is P3Functions )
					{
						paraLabel = (methodsBase as P3Functions).GetEventListParameterLabel(args, eHparam.Index, eHparam.SubIndex, trans, labelsList);
						paraValue = (methodsBase as P3Functions).GetEventListParameterValue(args, eHparam, trans, labelsList, enumList, unitList);
					}
					else if( methodsBase is ProTracFunctions )
					{
						paraLabel = (methodsBase as ProTracFunctions).GetEventListParameterLabel(args, eHparam.Index, eHparam.Vvo2Index, trans, labelsList);
						paraValue = (methodsBase as ProTracFunctions).GetEventListParameterValue(args, eHparam, trans, labelsList, enumList, unitList);
					}

					// sort statuses by date
					int indexToInsert = eHistoryTime.Count;
					for (int pos=0; pos<eHistoryTime.Count; pos++)
					{
						if ((DateTime)eHistoryTime[pos] < eHparam.EventDateTime)
						{
							indexToInsert = pos;
							break;
						}
					}
					// insert the event
					eHistoryTime.Insert(indexToInsert, eHparam.EventDateTime);
					eHistoryStatus.Insert(indexToInsert, zustand);
					eHistoryDate.Insert(indexToInsert, eHparam.EventDateTimeString);
					eHistoryZustand.Insert(indexToInsert, eventType);
					eHistoryEventType.Insert(indexToInsert, eventDesc);
					eHistoryEventDescr.Insert(indexToInsert, paraLabel);
					eHistoryStatusExtra.Insert(indexToInsert, paraValue);
				}

                // Security rows exist only in this builder. They take their status id from a fixed
                // dictionary text, leave the Zustand cell empty, and get the changed-by, type and
                // state texts from the item itself.
                if (evh[i] is EventHistorySecurityItem)
                {
                    //StatusID, DateTime, Zustand, EventType, EventDescr, StatusExt, StatusExtOld
                    EventHistorySecurityItem eHsecurity = evh[i] as EventHistorySecurityItem;

                    string statusId = dictionary.Text("UserE_sId_211124_142605");      // security event id
                    string zustand = "";
                    string eventType = eHsecurity.EventItemChangedBy(args);       // custom-text
                    string eventDescr = eHsecurity.GetEventType(args);
                    string statusExt = eHsecurity.GetEventState(args);

                    // sort statuses by date
                    int indexToInsert = eHistoryTime.Count;
                    for (int pos = 0; pos < eHistoryTime.Count; pos++)
                    {
                        if ((DateTime)eHistoryTime[pos] < eHsecurity.EventDateTime)
                        {
                            indexToInsert = pos;
                            break;
                        }
                    }
                    // insert the event
                    eHistoryTime.Insert(indexToInsert, eHsecurity.EventDateTime);
                    eHistoryStatus.Insert(indexToInsert, statusId);
                    eHistoryDate.Insert(indexToInsert, eHsecurity.EventDateTimeString);
                    eHistoryZustand.Insert(indexToInsert, zustand);
                    eHistoryEventType.Insert(indexToInsert, eventType);
                    eHistoryEventDescr.Insert(indexToInsert, eventDescr);
                    eHistoryStatusExtra.Insert(indexToInsert, statusExt);
                }
			}

			// now insert it into the table
			for (int i=0; i<eHistoryTime.Count; i++)
			{
				// Each cell becomes a Parameter under its column, named with the column's prefix
				// plus the 1-based row number and with that number as its Text; the third row's
				// date cell is DateTime3 with Text 3.
				SXmlElement param3 = new SXmlElement ("Parameter");
				Documentation.AddAttribute("Name", "StatusId" + (i+1).ToString(), param3);
				Documentation.AddAttribute("Text", (i+1).ToString(), param3);
				Documentation.AddAttribute("Value", eHistoryStatus[i] as string, param3);
				headlineStatus.AddElement(param3);
				SXmlElement param4 = new SXmlElement ("Parameter");
				Documentation.AddAttribute("Name", "DateTime" + (i+1).ToString(), param4);
				Documentation.AddAttribute("Text", (i+1).ToString(), param4);
				Documentation.AddAttribute("Value", eHistoryDate[i] as string, param4);
				headlineDate.AddElement(param4);
				SXmlElement param5 = new SXmlElement ("Parameter");
				// The state column's rows use the prefix Zust, although the column itself is named
				// Zustand.
				Documentation.AddAttribute("Name", "Zust" + (i+1).ToString(), param5);
				Documentation.AddAttribute("Text", (i+1).ToString(), param5);
				Documentation.AddAttribute("Value", eHistoryZustand[i] as string, param5);
				headlineState.AddElement(param5);
				SXmlElement param6 = new SXmlElement ("Parameter");
				Documentation.AddAttribute("Name", "EventType" + (i+1).ToString(), param6);
				Documentation.AddAttribute("Text", (i+1).ToString(), param6);
				Documentation.AddAttribute("Value", eHistoryEventType[i] as string, param6);
				headlineEventType.AddElement(param6);
				SXmlElement param7 = new SXmlElement ("Parameter");
				Documentation.AddAttribute("Name", "EventDescr" + (i+1).ToString(), param7);
				Documentation.AddAttribute("Text", (i+1).ToString(), param7);
				Documentation.AddAttribute("Value", eHistoryEventDescr[i] as string, param7);
				headlineEventDescr.AddElement(param7);
				SXmlElement param8 = new SXmlElement ("Parameter");
				Documentation.AddAttribute("Name", "StatusExt" + (i+1).ToString(), param8);
				Documentation.AddAttribute("Text", (i+1).ToString(), param8);
				Documentation.AddAttribute("Value", eHistoryStatusExtra[i] as string, param8);
				headlineStatusExtra.AddElement(param8);
			}

			// The columns are attached only after all rows are filled, and the order of these
			// calls is the column order of the table.
			page.AddElement(headlineStatus);
			page.AddElement(headlineDate);
			page.AddElement(headlineState);
			page.AddElement(headlineEventType);
			page.AddElement(headlineEventDescr);
			page.AddElement(headlineStatusExtra);

			// The table is wrapped in the ErrorOverview parameter and added to parentPage after
			// the lastUpdate parameter from the start of the method. An empty history still yields
			// the table, with headings and no rows.
			pageParam.AddElement(page);
			parentPage.AddElement(pageParam);
		}

		/// <summary>
		/// creating the ProTrac event table
		/// </summary>
		protected void GenerateEventOverviewProTrac(EventHistory evh, string tableHeadline, SXmlElement parentPage)
		{
			// Same lastUpdate rule as the P3 builder: a LastUpdate of zero shows "--".
			if(evh.LastUpdate != 0)
				AddParameter("lastUpdate", dictionary.Text("userA_sId_340"), evh.LastUpdateString, parentPage);
			else
				AddParameter("lastUpdate", dictionary.Text("userA_sId_340"), "--", parentPage);

			// Takes the next ErrorOverview number from the counter shared with the other builders.
			SXmlElement pageParam = new SXmlElement ("Parameter");
			Documentation.AddAttribute("Name", "ErrorOverview" + iErrorOverviewCounter++.ToString(), pageParam);
			Documentation.AddAttribute("Text", tableHeadline, pageParam);
			Documentation.AddAttribute("Visible", true.ToString(), pageParam);
			Documentation.AddAttribute("Synchronized", true.ToString(), pageParam);

			// table element
			SXmlElement page = new SXmlElement ("Table");
			Documentation.AddAttribute("Name", "EchoDataTable", page);
			Documentation.AddAttribute("Visible", true.ToString(), page);

			// headline parameter
			SXmlElement headlineStatus = new SXmlElement ("Column");
			Documentation.AddAttribute("Name", "StatusId", headlineStatus);
			Documentation.AddAttribute("Text", dictionary.Text("3606"), headlineStatus);
			SXmlElement headlineDate = new SXmlElement ("Column");
			Documentation.AddAttribute("Name", "DateTime", headlineDate);
			// Unlike the P3 builder, this date heading is fixed and has no operating-hours
			// variant.
			Documentation.AddAttribute("Text", dictionary.Text("userB_sId_137"), headlineDate);
			SXmlElement headlineState = new SXmlElement ("Column");
			Documentation.AddAttribute("Name", "Zustand", headlineState);
			Documentation.AddAttribute("Text", dictionary.Text("3854"), headlineState);
			SXmlElement headlineEventType = new SXmlElement ("Column");
			Documentation.AddAttribute("Name", "EventType", headlineEventType);
			Documentation.AddAttribute("Text", dictionary.Text("6435"), headlineEventType);
			SXmlElement headlineEventDescr = new SXmlElement ("Column");
			Documentation.AddAttribute("Name", "EventDescr", headlineEventDescr);
			Documentation.AddAttribute("Text", dictionary.Text("userC_sId_181"), headlineEventDescr);
			SXmlElement headlineStatusExtra = new SXmlElement ("Column");
			Documentation.AddAttribute("Name", "StatusExt", headlineStatusExtra);
			Documentation.AddAttribute("Text", dictionary.Text("userB_sId_434"), headlineStatusExtra);

			// initalize dtm
			ProTracFunctions methodsBase = new ProTracFunctions();
			// methodsBase is always ProTracFunctions here, so every parameter row gets its label,
			// keyed by Index and Vvo2Index, and its value. args, trans and unitList are shared by
			// all items of this call.
			DtmMethodArgument args =  new DtmMethodArgument(devData, context, dictionary, 0, paramList);
			Transactions trans = new Transactions();
			UnitList unitList = new UnitList(3);

			// insert the event history in the event table
			ArrayList eHistoryStatus = new ArrayList();
			ArrayList eHistoryDate = new ArrayList();
			ArrayList eHistoryZustand = new ArrayList();
			ArrayList eHistoryEventType = new ArrayList();
			ArrayList eHistoryEventDescr = new ArrayList();
			ArrayList eHistoryStatusExtra = new ArrayList();
			ArrayList eHistoryTime = new ArrayList();
			// Only status and parameter items produce rows here; security items and any other item
			// type are skipped.
			for (int i = 0; i < evh.Count; i++)
			{
				// Status rows are built as in the P3 builder: the state text (default "OK") goes
				// to StatusId, and the bracketed NamurStatusText is appended to the event type.
				if( evh[i] is EventHistoryStatusItem )
				{
					EventHistoryStatusItem eHstatus = evh[i] as EventHistoryStatusItem;
					string zustand = "OK";
					string deviceStatus = methodsBase.NamurStatusText(args, eHstatus.DeviceNamur.ToString());
					if (deviceStatus != "")
						zustand = deviceStatus;

					string eventType = methodsBase.GetStatusId(args, eHstatus.EventZalvarenCode, eHstatus.EventNamur);
					string eventTypeNamur = methodsBase.NamurStatusText(args, eHstatus.EventNamur.ToString());
					if (eventTypeNamur != "")
						eventType = eventType + " (" + eventTypeNamur + ")";

					// sort statuses by date
					int indexToInsert = eHistoryTime.Count;
					// Newest-first insertion as in the P3 builder: the event stops at the first
					// stored time that is strictly older.
					for (int pos=0; pos<eHistoryTime.Count; pos++)
					{
						if ((DateTime)eHistoryTime[pos] < eHstatus.EventDateTime)
						{
							indexToInsert = pos;
							break;
						}
					}
					// insert the event
					eHistoryTime.Insert(indexToInsert, eHstatus.EventDateTime);
					eHistoryStatus.Insert(indexToInsert, zustand);
					eHistoryDate.Insert(indexToInsert, eHstatus.EventDateTimeString);
					eHistoryZustand.Insert(indexToInsert, eHstatus.EventTypeString(args));
					eHistoryEventType.Insert(indexToInsert, eventType);
					eHistoryEventDescr.Insert(indexToInsert, methodsBase.GetStatusText(args, eHstatus.EventZalvarenCode));
					eHistoryStatusExtra.Insert(indexToInsert, eHstatus.EventZalvarenService.ToString());
				}

				// Parameter rows fill the columns as in the P3 builder: parameter-changed text,
				// <set> text, changed-by text, label and value.
				if( evh[i] is EventHistoryParameterItem )
				{
					EventHistoryParameterItem eHparam = evh[i] as EventHistoryParameterItem;
					string zustand = dictionary.Text("userB_sId_30");			// parameter changed text
					string eventType = dictionary.Text("userB_sId_487"); 		// <set> text
					string eventDesc = eHparam.EventItemChangedBy(args);		// custom-text
					string paraLabel = methodsBase.GetEventListParameterLabel(args, eHparam.Index, eHparam.Vvo2Index, trans, labelsList);// parameter label
					string paraValue = methodsBase.GetEventListParameterValue(args, eHparam, trans, labelsList, enumList, unitList); 	// parameter value

					// sort statuses by date
					int indexToInsert = eHistoryTime.Count;
					for (int pos=0; pos<eHistoryTime.Count; pos++)
					{
						if ((DateTime)eHistoryTime[pos] < eHparam.EventDateTime)
						{
							indexToInsert = pos;
							break;
						}
					}
					// insert the event
					eHistoryTime.Insert(indexToInsert, eHparam.EventDateTime);
					eHistoryStatus.Insert(indexToInsert, zustand);
					eHistoryDate.Insert(indexToInsert, eHparam.EventDateTimeString);
					eHistoryZustand.Insert(indexToInsert, eventType);
					eHistoryEventType.Insert(indexToInsert, eventDesc);
					eHistoryEventDescr.Insert(indexToInsert, paraLabel);
					eHistoryStatusExtra.Insert(indexToInsert, paraValue);
				}
			}

			// now insert it into the table
			for (int i=0; i<eHistoryTime.Count; i++)
			{
				// Row Parameters are named with the column prefix and the 1-based row number, with
				// that number as Text.
				SXmlElement param3 = new SXmlElement ("Parameter");
				Documentation.AddAttribute("Name", "StatusId" + (i+1).ToString(), param3);
				Documentation.AddAttribute("Text", (i+1).ToString(), param3);
				Documentation.AddAttribute("Value", eHistoryStatus[i] as string, param3);
				headlineStatus.AddElement(param3);
				SXmlElement param4 = new SXmlElement ("Parameter");
				Documentation.AddAttribute("Name", "DateTime" + (i+1).ToString(), param4);
				Documentation.AddAttribute("Text", (i+1).ToString(), param4);
				Documentation.AddAttribute("Value", eHistoryDate[i] as string, param4);
				headlineDate.AddElement(param4);
				SXmlElement param5 = new SXmlElement ("Parameter");
				Documentation.AddAttribute("Name", "Zust" + (i+1).ToString(), param5);
				Documentation.AddAttribute("Text", (i+1).ToString(), param5);
				Documentation.AddAttribute("Value", eHistoryZustand[i] as string, param5);
				headlineState.AddElement(param5);
				SXmlElement param6 = new SXmlElement ("Parameter");
				Documentation.AddAttribute("Name", "EventType" + (i+1).ToString(), param6);
				Documentation.AddAttribute("Text", (i+1).ToString(), param6);
				Documentation.AddAttribute("Value", eHistoryEventType[i] as string, param6);
				headlineEventType.AddElement(param6);
				SXmlElement param7 = new SXmlElement ("Parameter");
				Documentation.AddAttribute("Name", "EventDescr" + (i+1).ToString(), param7);
				Documentation.AddAttribute("Text", (i+1).ToString(), param7);
				Documentation.AddAttribute("Value", eHistoryEventDescr[i] as string, param7);
				headlineEventDescr.AddElement(param7);
				SXmlElement param8 = new SXmlElement ("Parameter");
				Documentation.AddAttribute("Name", "StatusExt" + (i+1).ToString(), param8);
				Documentation.AddAttribute("Text", (i+1).ToString(), param8);
				Documentation.AddAttribute("Value", eHistoryStatusExtra[i] as string, param8);
				headlineStatusExtra.AddElement(param8);
			}

			// The order of these calls sets the column order of the table.
			page.AddElement(headlineStatus);
			page.AddElement(headlineDate);
			page.AddElement(headlineState);
			page.AddElement(headlineEventType);
			page.AddElement(headlineEventDescr);
			page.AddElement(headlineStatusExtra);

			pageParam.AddElement(page);
			// Appended after the lastUpdate parameter added at the start of this method.
			parentPage.AddElement(pageParam);
		}

        /// <summary>
        /// creating the Plics event table
        /// </summary>
        protected void GenerateEventOverviewPlicsMobile2(EventHistory evh, string tableHeadline, SXmlElement parentPage)
        {
            // lastUpdate gets "--" when LastUpdate is zero, as in the other builders.
            if (evh.LastUpdate != 0)
                AddParameter("lastUpdate", dictionary.Text("userA_sId_340"), evh.LastUpdateString, parentPage);
            else
                AddParameter("lastUpdate", dictionary.Text("userA_sId_340"), "--", parentPage);

            // Shares the ErrorOverview counter, so this name differs from tables built earlier on
            // the same instance.
            SXmlElement pageParam = new SXmlElement("Parameter");
            Documentation.AddAttribute("Name", "ErrorOverview" + iErrorOverviewCounter++.ToString(), pageParam);
            Documentation.AddAttribute("Text", tableHeadline, pageParam);
            Documentation.AddAttribute("Visible", true.ToString(), pageParam);
            Documentation.AddAttribute("Synchronized", true.ToString(), pageParam);
            // table element
            SXmlElement page = new SXmlElement("Table");
            Documentation.AddAttribute("Name", "EchoDataTable", page);
            Documentation.AddAttribute("Visible", true.ToString(), page);
            // headline parameter
            SXmlElement header_Date = new SXmlElement("Column");
            // This table has five columns and no StatusId or Zustand column. The names EventType,
            // EventDescr and StatusExt match the other tables, but StatusExt holds the new value
            // and the extra StatusExtOld column holds the old value.
            Documentation.AddAttribute("Name", "DateTime", header_Date);
            Documentation.AddAttribute("Text", dictionary.Text("userB_sId_137"), header_Date);
            SXmlElement header_Event = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "EventType", header_Event);
            Documentation.AddAttribute("Text", dictionary.Text("31060"), header_Event);
            SXmlElement header_EventDescription = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "EventDescr", header_EventDescription);
            Documentation.AddAttribute("Text", dictionary.Text("UserC_sId_160830_150757"), header_EventDescription);
            SXmlElement header_NewValue = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "StatusExt", header_NewValue);
            Documentation.AddAttribute("Text", dictionary.Text("UserC_sId_160824_160431"), header_NewValue);
            SXmlElement header_OldValue = new SXmlElement("Column");
            Documentation.AddAttribute("Name", "StatusExtOld", header_OldValue);
            Documentation.AddAttribute("Text", dictionary.Text("UserC_sId_160229_155202"), header_OldValue);
            // initalize dtm
            Plicsmobile2Functions methodsBase = new Plicsmobile2Functions();
            // methodsBase is fixed to Plicsmobile2Functions, which also supplies the old value of
            // a changed parameter. args, trans and unitList are shared by all items of this call.
            DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary, 0, paramList);
            Transactions trans = new Transactions();
            UnitList unitList = new UnitList(3);
            // insert the event history in the event table
            ArrayList eHistoryDate = new ArrayList();
            ArrayList eHistoryEvent = new ArrayList();
            ArrayList eHistoryEventDescr = new ArrayList();
            ArrayList eHistoryStatusNew = new ArrayList();
            ArrayList eHistoryStatusOld = new ArrayList();
            ArrayList eHistoryUserName = new ArrayList();
            ArrayList eHistoryTime = new ArrayList();
            // Only parameter items become rows; any other item type in the history is skipped.
            for (int i = 0; i < evh.Count; i++)
            {
                if (evh[i] is EventHistoryParameterItem)
                {
                    EventHistoryParameterItem eHparam = evh[i] as EventHistoryParameterItem;
                    string zustand = dictionary.Text("userB_sId_30");          // parameter changed text
                    string eventType = dictionary.Text("userB_sId_487");       // <set> text
                    string eventDesc = eHparam.EventItemChangedBy(args);        // custom-text
                    string paraLabel = methodsBase.GetEventListParameterLabel(args, eHparam.Index, eHparam.Vvo2Index, trans, labelsList);// parameter label
                    string paraValue = methodsBase.GetEventListParameterValue(args, eHparam, trans, labelsList, enumList, unitList);    // parameter value
                    // The old value is resolved with the same args, trans, lists and unitList as
                    // the new value; the two end up in the StatusExt and StatusExtOld columns.
                    string paraValueOld = methodsBase.GetEventListParameterOldValue(args, eHparam, trans, labelsList, enumList, unitList);    // old parameter value
                    // sort statuses by date
                    int indexToInsert = eHistoryTime.Count;
                    // Newest-first insertion: the event goes before the first stored event that is
                    // strictly older, so equal timestamps keep their history order.
                    for (int pos = 0; pos < eHistoryTime.Count; pos++)
                    {
                        if ((DateTime)eHistoryTime[pos] < eHparam.EventDateTime)
                        {
                            indexToInsert = pos;
                            break;
                        }
                    }
                    // insert the event
                    eHistoryTime.Insert(indexToInsert, eHparam.EventDateTime);
                    // The same index in every list keeps one event's cells in one row. The
                    // EventType column receives the changed-by text, not the <set> text.
                    eHistoryDate.Insert(indexToInsert, eHparam.EventDateTimeString);
                    eHistoryEvent.Insert(indexToInsert, eventDesc);
                    eHistoryEventDescr.Insert(indexToInsert, paraLabel);
                    eHistoryStatusNew.Insert(indexToInsert, paraValue);
                    eHistoryStatusOld.Insert(indexToInsert, paraValueOld);
                    eHistoryUserName.Insert(indexToInsert, eHparam.UserName);
                }
            }
            // now insert it into the table
            for (int i = 0; i < eHistoryTime.Count; i++)
            {

                // Row Parameters take the column prefix plus the 1-based row number as Name and
                // the row number as Text.
                SXmlElement param5 = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "DateTime" + (i + 1).ToString(), param5);
                Documentation.AddAttribute("Text", (i + 1).ToString(), param5);
                Documentation.AddAttribute("Value", eHistoryDate[i] as string, param5);
                header_Date.AddElement(param5);
                SXmlElement param6 = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "EventType" + (i + 1).ToString(), param6);
                Documentation.AddAttribute("Text", (i + 1).ToString(), param6);
                Documentation.AddAttribute("Value", eHistoryEvent[i] as string, param6);
                header_Event.AddElement(param6);
                SXmlElement param7 = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "EventDescr" + (i + 1).ToString(), param7);
                Documentation.AddAttribute("Text", (i + 1).ToString(), param7);
                Documentation.AddAttribute("Value", eHistoryEventDescr[i] as string, param7);
                header_EventDescription.AddElement(param7);
                SXmlElement param8 = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "StatusExt" + (i + 1).ToString(), param8);
                Documentation.AddAttribute("Text", (i + 1).ToString(), param8);
                Documentation.AddAttribute("Value", eHistoryStatusNew[i] as string, param8);
                header_NewValue.AddElement(param8);
                SXmlElement param9 = new SXmlElement("Parameter");
                Documentation.AddAttribute("Name", "StatusExtOld" + (i + 1).ToString(), param9);
                Documentation.AddAttribute("Text", (i + 1).ToString(), param9);
                Documentation.AddAttribute("Value", eHistoryStatusOld[i] as string, param9);
                header_OldValue.AddElement(param9);
            }
            // The order of these calls sets the column order: date, event, description, new value,
            // old value.
            page.AddElement(header_Date);
            page.AddElement(header_Event);
            page.AddElement(header_EventDescription);
            page.AddElement(header_NewValue);
            page.AddElement(header_OldValue);
            pageParam.AddElement(page);
            // With an empty history the table still appears, with headings and no rows.
            parentPage.AddElement(pageParam);
        }

    }
}
