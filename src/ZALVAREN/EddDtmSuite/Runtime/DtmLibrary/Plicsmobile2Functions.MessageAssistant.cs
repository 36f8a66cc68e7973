/*
 * Provides the callbacks a device-setup wizard runs for the measuring-point and message pages:
 * enable and validation checks, page pre- and post-handlers, labels and a summary. Every method
 * reads and writes one shared variable store through `arg.Variables`, where a variable is looked
 * up by name, by group ("FB", "EB" or "MB") and by `arg.BlockNo`. `GetMessageListInfos` turns a
 * stored `MbFileType` and `MbType` into the three `MessageList*` wizard selections.
 * `PostPageMessageAssistantTypeSelection` maps those selections back to file type and mode, and
 * rebuilds the MB block when they differ. The address pages copy the per-block `MailAddressN` and
 * `MailSubjectN` into the shared `MessageWizard*` variables and back again.
 */
using System;
using System.Collections;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
	/// <summary>
	/// MWA-Funktionen bzw bedingte Visibility/Readonly-Funktionen von Plicsmobile 2
	/// </summary>
	public partial class Plicsmobile2Functions : MetScanPrMethods
	{
		/// <summary>
		/// Returns false only when `FbSensorType` of the current FB block is 13 (the foreign-sensor
		/// case in the line's comment). Every other value returns true, including 0 and any unknown
		/// type.
		/// </summary>
		[DtmFunctionAttribute("Bei Fremdsensoren muss die Auswahl der VVO-Standard-Messwerte (Physikalisch,Prozent...) gesperrt werden")]		
		[UsedVariables("FbSensorType")]
		[UsedFunctions("")]
		public bool FbValueSelCheckSensorValueEnabled(DtmMethodArgument arg)
		{
			if (arg.Variables.GetVariable("FbSensorType","FB",arg.BlockNo).ValueInt == 13) // Fremdsensoren
				return false;
			else
				return true;
		}

		/// <summary>
		/// Builds the rows of the measuring-point summary in a fixed order: a caption, the tag, the
		/// sensor address, and one row listing the active measured values.
		/// </summary>
		[DtmFunctionAttribute("Zusammenfassung Messstellenassistent")]
		[UsedVariables("EbValueSel_0,EbValueSel_1,EbValueSel_2,EbValueSel_3,EbValueSel_4,EbValueSel_5,EbValueSel_6,EbValueSel_7")]
		[UsedFunctions("")]
		public AssistantSummaryItem[] P2MstAssistentSummary(DtmMethodArgument arg)
		{
			ArrayList al=new ArrayList();
			AssistantSummaryItem asi=new AssistantSummaryItem();

			//Name der Messstelle
			asi.ItemType=AssistantSummaryItem.SummaryType.Caption;
			// The block number is passed as an argument to the dictionary text for the caption
			// row.
			asi.Label=arg.Dictionary.Text("7142",arg.BlockNo.ToString());
			al.Add(asi);

			//Messstellenbezeichnung inkl. EB-Blocknummer
			asi=new AssistantSummaryItem();
			asi.ItemType=AssistantSummaryItem.SummaryType.Value;
			asi.Label=arg.Dictionary.Text("6055");
			asi.Value=arg.Variables.GetVariable("FbTag","FB",arg.BlockNo).ValueStr;
			al.Add(asi);
	
			//Geräteadresse
			asi=new AssistantSummaryItem();
			asi.ItemType=AssistantSummaryItem.SummaryType.Value;
			asi.Label=arg.Dictionary.Text("40");  
			asi.Value=arg.Variables.GetVariable("FbSensorAddress","FB",arg.BlockNo).ValueStr;
			al.Add(asi);

			//Aktive Messwerte
			asi=new AssistantSummaryItem();
			asi.ItemType=AssistantSummaryItem.SummaryType.Value;
			asi.Label=arg.Dictionary.Text("Mika_sId_151109_134857");
			string valuestr="";
			// A selection value of 255 counts as switched off, and any other value counts as
			// active. Slot 0 adds four texts at once.
			if(arg.Variables.GetVariable("EbValueSel_0","EB",arg.BlockNo).ValueInt!=255)
				valuestr=arg.Dictionary.Text("3804")+",\n"+arg.Dictionary.Text("9")+",\n"+arg.Dictionary.Text("11")+",\n"+arg.Dictionary.Text("10");
			if(arg.Variables.GetVariable("EbValueSel_7","EB",arg.BlockNo).ValueInt!=255)
			{
				// A comma is added only when text already exists, but the newline is always added.
				// If only slots 7 and 4 are active, the result is "\n" + text 6112 + ",\n" + text
				// 6113, which starts with a newline.
				valuestr+=(valuestr!=""?",":"")+"\n"+arg.Dictionary.Text("6112");
			}
			if(arg.Variables.GetVariable("EbValueSel_4","EB",arg.BlockNo).ValueInt!=255)
			{
				valuestr+=(valuestr!=""?",":"")+"\n"+arg.Dictionary.Text("6113");
			}
			if(arg.Variables.GetVariable("EbValueSel_5","EB",arg.BlockNo).ValueInt!=255)
			{
				valuestr+=(valuestr!=""?",":"")+"\n"+arg.Dictionary.Text("6114");
			}
			if(arg.Variables.GetVariable("EbValueSel_6","EB",arg.BlockNo).ValueInt!=255)
			{
				valuestr+=(valuestr!=""?",":"")+"\n"+arg.Dictionary.Text("6115");
			}

			asi.Value=valuestr;
			al.Add(asi);

			// The untyped `ArrayList` is copied into a typed array, because the method's return
			// type requires one.
			AssistantSummaryItem[] asioutarray=new AssistantSummaryItem[al.Count];
			al.CopyTo(asioutarray);
			return asioutarray;
		}

		[DtmFunctionAttribute("Abfrage ob mindestens 1 Messwert ausgewählt wurde")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool ValidationCheckFbValueSelection_0(DtmMethodArgument arg)
		{
			// Each wrapper passes the name of the checkbox being edited, so the shared check skips
			// that variable while the new value is not yet stored.
			return  ValidationCheckFbValueSelection(arg,"FbValueSelCheck_SensorValue");
		}
		[DtmFunctionAttribute("Abfrage ob mindestens 1 Messwert ausgewählt wurde")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool ValidationCheckFbValueSelection_4(DtmMethodArgument arg)
		{
			return  ValidationCheckFbValueSelection(arg,"FbValueSelCheck_Sv");			
		}
		[DtmFunctionAttribute("Abfrage ob mindestens 1 Messwert ausgewählt wurde")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool ValidationCheckFbValueSelection_5(DtmMethodArgument arg)
		{
			return  ValidationCheckFbValueSelection(arg,"FbValueSelCheck_Tv");
		}
		[DtmFunctionAttribute("Abfrage ob mindestens 1 Messwert ausgewählt wurde")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool ValidationCheckFbValueSelection_6(DtmMethodArgument arg)
		{
			return  ValidationCheckFbValueSelection(arg,"FbValueSelCheck_Qv");
		}
		[DtmFunctionAttribute("Abfrage ob mindestens 1 Messwert ausgewählt wurde")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool ValidationCheckFbValueSelection_7(DtmMethodArgument arg)
		{
			return  ValidationCheckFbValueSelection(arg,"FbValueSelCheck_Pv");
		}
		[DtmFunctionAttribute("Abfrage ob mindestens 1 Messwert ausgewählt wurde")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool ValidationCheckFbValueSelection(DtmMethodArgument arg, string selValueSelName)
		{
			// Works on the five FB selection flags of the current block. `arg.ValueToCheck` is the
			// incoming value as a string, and only the exact string "0" counts as clearing a flag.
			string[] strFbBlockValueSelect=new string[5] {"FbValueSelCheck_SensorValue", "FbValueSelCheck_Pv","FbValueSelCheck_Sv",  "FbValueSelCheck_Tv"  ,"FbValueSelCheck_Qv"};
			if(arg.ValueToCheck=="0")
			{
				foreach(string s in strFbBlockValueSelect)
				{
					if(s!=selValueSelName) //nicht den gerade anliegenden Wert prüfen, der ist erstmal 0
					{
						// The first other flag found non-zero is enough. All five flags then drop
						// their validModified marker through `SetOfflineChanged`, and the edit is
						// accepted. If `selValueSelName` matches none of the five names, all five
						// flags are checked.
						if(arg.Variables.GetVariable(s,"FB",arg.BlockNo).ValueInt!=0)
						{
							foreach(string ss in strFbBlockValueSelect)
							{
								if(arg.Variables.GetVariable(ss,"FB",arg.BlockNo).Status==InstanceVariables.InstanceDataStatusTypes.validModified)
									arg.Variables.GetVariable(ss,"FB",arg.BlockNo).SetOfflineChanged();
							}
							return true;
						}
					}
				}
				//Kein einziger FbValueSel war ungleich 0, also Fehlermeldung
				foreach(string s in strFbBlockValueSelect)
				{
					// When no other flag is set, all five flags are marked validModified with
					// `Modified` = 1 and the message is placed in `OutParameter`. The method still
					// returns true.
					arg.Variables.GetVariable(s,"FB",arg.BlockNo).Status=InstanceVariables.InstanceDataStatusTypes.validModified;
					arg.Variables.GetVariable(s,"FB",arg.BlockNo).Modified=1;
				}
				arg.OutParameter=arg.Dictionary.Text("Jonas_sId_170124_151947");
				return true;	//muss true sein, denn ansonsten erfolgt keine Onlineprüfung
			}
			else
			{
				// Any non-"0" value means at least one flag is set, so leftover validModified
				// markers from an earlier failed check are cleared.
				foreach(string s in strFbBlockValueSelect)
				{
					if(arg.Variables.GetVariable(s,"FB",arg.BlockNo).Status==InstanceVariables.InstanceDataStatusTypes.validModified)
						arg.Variables.GetVariable(s,"FB",arg.BlockNo).SetOfflineChanged();
				}
				return true;
			}
		}

		[DtmFunctionAttribute("Messstellenauswahl prüfen")]
		[UsedVariables("MbPbAssignment")]
		[UsedFunctions("")]
		public bool PostPageMessageAssistantFbSelection(DtmMethodArgument arg)
		{
			// `MbPbAssignment` is read as a bit array, and only bits 0 through 14 are tested. The
			// first set bit accepts the page. If none is set, the method returns false with text
			// "sId_31" in `OutParameter`.
			ByteArray ba=new ByteArray(arg.Variables.GetVariable("MbPbAssignment","MB",arg.BlockNo).ValueStr);
			for(int i=0;i<15;++i)
			{
				if(ba.GetBit(i)) return true;
			}
			arg.OutParameter=arg.Dictionary.Text("sId_31");
			return false;
		}

		[DtmFunctionAttribute("Messstellenauswahl prüfen")]
		[UsedVariables("MbCbAssignment")]
		[UsedFunctions("")]
		public bool PostPageMessageAssistantMeasuredTriggerVis(DtmMethodArgument arg)
		{
			// Same 15-bit test as the FB selection check, but on `MbCbAssignment`.
			ByteArray ba=new ByteArray(arg.Variables.GetVariable("MbCbAssignment","MB",arg.BlockNo).ValueStr);
			for(int i=0;i<15;++i)
			{
				if(ba.GetBit(i)) return true;
			}
			arg.OutParameter=arg.Dictionary.Text("sId_31");
			return false;
		}

		[DtmFunctionAttribute("Listeneinträge aus den gespeicherten Gerätedaten ermitteln")]
		[UsedVariables("MbFileType,MbType")]
		[UsedFunctions("")]
		public void GetMessageListInfos(DtmMethodArgument arg)
		{
			// Derives the three wizard selections of the current MB block from its stored data.
			// When `MbType` is 0 the method returns early, and the three variables keep their
			// previous values.
			int BlockNo = arg.BlockNo;
			if(arg.Variables.GetVariable("MbType","MB", arg.BlockNo).ValueInt == 0)
				return;
			int tempValue = 0;
			// Message type: file types 11 and 13 give 1, 61 and 64 give 2, 60 and 63 give 3, and
			// every other value gives 0.
			switch(arg.Variables.GetVariable("MbFileType","MB", BlockNo).ValueInt)
			{
				case 11:
				case 13:
					tempValue = 1;//nur Plics
					break;

				case 61:
				case 64:
					tempValue = 2;//E-Mail
					break;

				case 60:
				case 63:
					tempValue = 3;//Script Computer
					break;

				default:
					tempValue = 0;//unbekannt
					break;
			}
			arg.Variables.GetVariable("MessageListMessageType", "MB", BlockNo).ValueInt = tempValue;

			// Because `MbType` 0 has already returned, the fallback value 1 is reached only for a
			// negative `MbType`.
			if(arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt > 0)
				arg.Variables.GetVariable("MessageListEventType", "MB", BlockNo).ValueInt = arg.Variables.GetVariable("MbType","MB", BlockNo).ValueInt;
			else
				arg.Variables.GetVariable("MessageListEventType", "MB", BlockNo).ValueInt = 1;

			tempValue = 0;
			// Content type, the inverse of the file-type choice in
			// `PostPageMessageAssistantTypeSelection`. For example, 100 gives 4 and 224 gives 5.
			// File types 0 to 8 and 11 give 0, 13 gives 1, and unlisted values give 10. File type
			// 111 gives content 11 but message type 0.
			switch(arg.Variables.GetVariable("MbFileType","MB", BlockNo).ValueInt)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 11:
					tempValue = 0;
					break;
				case 60:
				case 63:
					tempValue = 3;
					break;
				case 61:
				case 64:
					tempValue = 2; // VIS,E-Mail 
					break;
				case 13:
					tempValue = 1;
					break;
				case 100:
					tempValue = 4;
					break;
				case 224:
					tempValue = 5;
					break;
				case 225:
					tempValue = 6;
					break;
				case 240:
					tempValue = 7;
					break;
				case 241:
					tempValue = 8;
					break;
				case 242:
					tempValue = 9;
					break;
				case 111:
					tempValue = 11;
					break;
				default:
					tempValue = 10;
					break;
			}
			arg.Variables.GetVariable("MessagetListContentType","MB", BlockNo).ValueInt = tempValue;
		}

		[DtmFunctionAttribute("MB Variablen entsprechend der Auswahl erzeugen")]
		[UsedVariables("MbType,MbModeSel")]
		[UsedFunctions("")]
		public bool PostPageMessageAssistantTypeSelection(DtmMethodArgument arg)
		{
			// Only MB blocks 1 to 15 are handled. Any other block number returns false and changes
			// nothing.
			if(arg.BlockNo < 1 || arg.BlockNo > 15)
				return false;
			bool bCreateNew = false;
			bool bSetTemplate = false;
			int type = arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt;
			int filetype = 0;
			int msource = 0;
			// A missing `MbFileType` means the block does not exist yet. The block is then built,
			// and its FB assignment is seeded from the template.
			if(arg.Variables.Exists("MbFileType", "MB", arg.BlockNo))
			{
				filetype = arg.Variables.GetVariable("MbFileType", "MB",arg.BlockNo).ValueInt;
			}
			else
			{
				bCreateNew = true;
				bSetTemplate = true;
			}
			int mode = arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).ValueInt;
			// The power scheme is read before any rebuild so it can be written back after
			// `CreateBlock`.
			int scheme = arg.Variables.GetVariable("MbPowerScheme", "MB", arg.BlockNo).ValueInt;
			InstanceVariable TypeVar = arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo);
			InstanceVariable ContentVar = arg.Variables.GetVariable("MessageListEventType", "MB", arg.BlockNo);
			InstanceVariable FileInfoVar = arg.Variables.GetVariable("MessagetListContentType", "MB", arg.BlockNo);
			// Block N occupies bit N-1 of `MbList`. For example, block 3 sets bit 2.
			InstanceVariable msgList=arg.Variables.GetVariable("MbList"); //Liste der IXM-Melder bzw insgesamt aktive MBs
			if(bCreateNew)
			{
				ByteArray ba = new ByteArray(msgList.ValueStr);
				ba.SetBit(arg.BlockNo - 1,true);
				msgList.SetOfflineValue(ba.StringValue);
			}
			// When `PmContinous` is 2, event type 1 (or event type 4 for e-mail) forces mode 2. A
			// rebuild is requested only if the mode actually changes.
			if(TypeVar.ValueInt == 2) //E-Mail
			{
				if((ContentVar.ValueInt == 4 || ContentVar.ValueInt == 1) 
					&& arg.Variables.GetVariable("PmContinous").ValueInt == 2)
				{
					if(mode != 2)
					{
						mode = 2;
						bCreateNew = true;
					}
				}
			}
			else
			{
				if(ContentVar.ValueInt == 1 
					&& arg.Variables.GetVariable("PmContinous").ValueInt == 2)
				{
					if(mode != 2)
					{
						mode = 2;
						bCreateNew = true;
					}
				}				
			}
			// A change of event type compared with the stored `MbType` always forces a rebuild.
			if(type != ContentVar.ValueInt)
			{
				bCreateNew = true;
			}
			// From this point, `type` holds the event-type selection. It is passed to
			// `GetNewMbBlock` and stored as `MbType`.
			type = ContentVar.ValueInt;				// Speicherung des aktuellen Typs
			// Setzen der SourceBlock-Einstellung auf den ersten aktiven Messblock
			if(ContentVar.ValueInt == 2)
			{
				// When `MbSourceBlockMstVisible` returns true, the source is the first block from
				// 1 to `MaxMstCount` for which `IsMstActive` is true. Each block is tested through
				// a copy of `arg` with that block number. If none is active, `msource` stays 0.
				if(MbSourceBlockMstVisible(arg))
				{
					msource = 0;
					for(int i = 1; i <= arg.Variables.GetVariable("MaxMstCount").ValueInt && msource == 0;++i)
					{
						DtmMethodArgument arg2 = new DtmMethodArgument(arg.Variables,arg.Context,arg.Dictionary,i);
						if(IsMstActive(arg2))
						{
							msource = i;
						}
					}
				}
				else//MbBlock hat einen fest eingestellten BLock als Datenquelle
				{
					msource = 16;
				}
				// Event type 2 permits only modes 0 and 1. Any other mode is set to 1 and the
				// block is rebuilt.
				if(mode != 1 && mode != 0)
				{
					mode = 1;
					bCreateNew = true;
				}
			}

			// Speichern des Dateityps

			if(TypeVar.ValueInt == 2) //E-Mail
			{
				// For e-mail, the file type pair depends on `IsCompatibleVersion("D")`: it is
				// 64/63 when that returns true and 61/60 otherwise. An existing value from the
				// pair is kept. Any other value becomes the first of the pair and triggers a
				// rebuild.
				if(IsCompatibleVersion("D",arg.Variables))
				{
					if(filetype != 64 
						&& filetype != 63)
					{
						filetype = 64;
						bCreateNew = true;
					}
				}
				else
				{
					if(filetype != 61 && filetype != 60)
					{
						filetype = 61;
						bCreateNew = true;
					}
				}

			}
			else if(TypeVar.ValueInt == 1)
			{
				// Switching between 11 and 13 does not rebuild the block. Only a file type outside
				// that pair does. The final choice depends solely on whether the content type is
				// 1.
				if(filetype != 13 
					&& filetype != 11)
				{
					bCreateNew = true;
				}
				if(FileInfoVar.ValueInt == 1)
				{
					filetype = 13;
				}
				else
				{
					filetype = 11;
				}				
			}
			else
			{
				// einstellen der Dateiinformation anhand der ausgewählten Typenklasse
				switch(FileInfoVar.ValueInt)
				{
					case 4:
						filetype = 100;
						break;
					case 5:
						filetype = 224;
						break;
					case 6:
						filetype = 225;
						break;
					case 7:
						filetype = 240;
						break;
					case 8:
						filetype = 241;
						break;
					case 9:
						filetype = 242;
						break;
					case 10:
						// A file number edited in the app is used once, and its status is then
						// reset to allDataLoaded so later calls ignore it. Otherwise file types 0
						// to 8 are kept, and anything else becomes 1 with a rebuild.
						if(arg.Variables.GetVariable("MessagetListFileNo").Status==InstanceVariables.InstanceDataStatusTypes.validModified && arg.Context.IsApp)
						{
							filetype = arg.Variables.GetVariable("MessagetListFileNo").ValueInt;
							arg.Variables.GetVariable("MessagetListFileNo").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
						}
						else if(filetype < 0 || filetype > 8)
						{
							filetype = 1;
							bCreateNew = true;
						}
						break;
					case 11:  
						filetype = 111;
						break;
					default:
						if(filetype < 0 || filetype > 8)
						{
							filetype = 1;
							bCreateNew = true;
						}
						break;
				}
			}
			if(bCreateNew)
			{
				// A rebuild creates a fresh MB block for the event type and mode. Power scheme,
				// type, mode, file type and the three wizard selections are then written back, and
				// the whole block is marked validModified.
				BlockBuilder bb = new BlockBuilder(arg.Variables,arg.ParameterList);
				bb.CreateBlock(arg.BlockNo, GetNewMbBlock(type,mode));
				arg.Variables.GetVariable("MbPowerScheme", "MB", arg.BlockNo).SetOfflineValue(scheme);
				arg.Variables.GetVariable("MbType", "MB",arg.BlockNo).SetOfflineValue(type);
				arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).SetOfflineValue(mode);
				arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).SetOfflineValue(filetype);
				// Speichern des ausgewählten Typs
				arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt = TypeVar.ValueInt;
				arg.Variables.GetVariable("MessageListEventType", "MB", arg.BlockNo).ValueInt = ContentVar.ValueInt;
				arg.Variables.GetVariable("MessagetListContentType", "MB", arg.BlockNo).ValueInt = FileInfoVar.ValueInt;
				arg.Variables.Groups["MB"].Blocks.GetItemByName(arg.BlockNo.ToString()).SetStatus(InstanceVariables.InstanceDataStatusTypes.validModified,true);
				if(bSetTemplate)
				{
					// A newly created block gets the full `FbList` as its FB assignment.
					arg.Variables.GetVariable("MbPbAssignment","MB",arg.BlockNo).SetOfflineValue(arg.Variables.GetVariable("FbList").ValueStr);
				}
			}
			else
			{
				if(arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt != filetype)
				{
					arg.Variables.GetVariable("MbFileType", "MB",arg.BlockNo).SetOfflineValue(filetype);
				}
			}
			if(ContentVar.ValueInt == 2)
			{
				// The source block is set only while it is still 0, so a user's earlier choice
				// survives. If no active block was found, it remains 0.
				if(arg.Variables.GetVariable("MbSourceBlock", "MB", arg.BlockNo).ValueInt == 0)
				{
					arg.Variables.GetVariable("MbSourceBlock", "MB", arg.BlockNo).SetOfflineValue(msource);
				}
			}
			if(TypeVar.ValueInt == 2) //E-Mail
			{
				InstanceVariable mailVar = arg.Variables.GetVariable("MailAddress" + arg.BlockNo.ToString());
				// The e-mail address is reset to the default when it is empty or the block was
				// rebuilt. The single `|` evaluates both conditions.
				if(mailVar.ValueStr == "" | bCreateNew)
				{
					mailVar.SetOfflineValue("data-vis.example");
				}
			}
			// File type 111 fills address and subject with "---", and points `MbAddress` and
			// `MbSubject` at the block's own number.
			if(filetype==111) 
			{
				arg.Variables.GetVariable("MailAddress" + arg.BlockNo.ToString()).SetOfflineValue("---");
				arg.Variables.GetVariable("MailSubject" + arg.BlockNo.ToString()).SetOfflineValue("---");
				arg.Variables.GetVariable("MbAddress", "MB", arg.BlockNo).SetOfflineValue(arg.BlockNo);
				arg.Variables.GetVariable("MbSubject", "MB", arg.BlockNo).SetOfflineValue(arg.BlockNo);
			}
	
			return true;
		}

		[DtmFunctionAttribute("Vorbereitung der Assistentenseite")]
		[UsedVariables("MessageWizardAddress,MessageWizardSubject")]
		[UsedFunctions("")]
		public void PrePageMessageAssistantAddressSelection(DtmMethodArgument arg)
		{
			// For block 4 the source is "MailAddress4". The per-block values go into the shared
			// wizard variables as online values, and the edit handlers copy them back as offline
			// values.
			string ValueIdentifier = "MailAddress" + arg.BlockNo.ToString();
			arg.Variables.GetVariable("MessageWizardAddress").SetOnlineValue(arg.Variables.GetVariable(ValueIdentifier).ValueStr);
			ValueIdentifier = "MailSubject" + arg.BlockNo.ToString();
			arg.Variables.GetVariable("MessageWizardSubject").SetOnlineValue(arg.Variables.GetVariable(ValueIdentifier).ValueStr);
			arg.Variables.GetVariable("MbAddress", "MB", arg.BlockNo).SetOfflineValue(arg.BlockNo);
			arg.Variables.GetVariable("MbSubject", "MB", arg.BlockNo).SetOfflineValue(arg.BlockNo);
		}

		[DtmFunctionAttribute("Label für Adresse")]
		[UsedVariables("MessageListMessageType")]
		[UsedFunctions("")]
		public string MessageWizardAddressLabel(DtmMethodArgument arg)
		{
			// Returns a dictionary id, not the text itself: 0 gives "40", 1 gives "29971", and 2
			// or 3 give "6429". Any other message type returns an empty string.
			string label ="";
			switch(arg.Variables.GetVariable("MessageListMessageType", "MB",arg.BlockNo).ValueInt)
			{
				case 0:
					label = "40";
					break;
				case 1:
					label = "29971";
					break;
				case 2:
				case 3:
					label = "6429";
					break;
			}
			return label;
		}

		[DtmFunctionAttribute("Sichtbarkeit des Betreffs")]
		[UsedVariables("MessageListMessageType")]
		[UsedFunctions("")]
		public bool MessageWizardSubjectVisible(DtmMethodArgument arg)
		{
			// The subject is shown only for message type 0. The same type is the only one
			// `PostPageMessageAssistantAddessSelection` requires a subject for.
			switch(arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt)
			{
				case 0:
					return true;
				default:
					break;
			}
			return false;
		}

		[DtmFunctionAttribute("Sichtbarkeit des Infotextes auf der Seite VIS-Adresse")]
		[UsedVariables("MessageListMessageType")]
		[UsedFunctions("")]
		public bool MessageWizardAddressInfoVisible(DtmMethodArgument arg)
		{
			// The info text is shown only for message type 2.
			switch(arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt)
			{
				case 2:
					return true;
				default:
					break;
			}
			return false;
		}

		[DtmFunctionAttribute("Headerinfo für die Seite Adresse")]
		[UsedVariables("MbFileType")]
		[UsedFunctions("")]
		public string AddressSelectionHeaderInfoId(DtmMethodArgument arg)
		{
			// Returns "0" only when the block has no `MbFileType`. File types 11 and 13 give
			// "6363", and 30, 40, 41, 60, 61, 63 and 64 give "6430". Every other value, listed or
			// not, gives "6283".
			InstanceVariable FIleVar = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo);
			if(FIleVar == null)
				return "0";
			string tmpStr = "0";
			switch(FIleVar.ValueInt)
			{
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 20:
				case 21:
				case 22:
				case 23:
				case 24:
				case 100:
				case 224:
				case 225:
				case 238:
				case 240:
				case 241:
				case 242:
					tmpStr = "6283";
					break;
				case 11:
				case 13:
					tmpStr = "6363";
					break;
				case 30:
				case 40:
				case 41:
				case 60:
				case 61:
				case 63:
				case 64:
					tmpStr = "6430";
					break;
				case 9:
					tmpStr = "6283";
					break;
				default:
					tmpStr = "6283";
					break;
			}
			return tmpStr;
		}

		[DtmFunctionAttribute("Kopiert Adresse in File-Parameter")]
		[UsedVariables("MessageListMessageType")]
		[UsedFunctions("")]
		public void PostEditMessageWizardAddress(DtmMethodArgument arg)
		{
			// Writes the edited wizard address back to the current block's `MailAddressN` as an
			// offline value.
			string ValueIdentifier = "MailAddress"+arg.BlockNo.ToString();
			arg.Variables.GetVariable(ValueIdentifier).SetOfflineValue(arg.Variables.GetVariable("MessageWizardAddress").ValueStr);
		}

		[DtmFunctionAttribute("Kopiert Betreff in File-Parameter")]
		[UsedVariables("MessageListMessageType")]
		[UsedFunctions("")]
		public void PostEditMessageWizardSubject(DtmMethodArgument arg)
		{
			// Writes the edited wizard subject back to the current block's `MailSubjectN` as an
			// offline value.
			string ValueIdentifier = "MailSubject"+arg.BlockNo.ToString();
			arg.Variables.GetVariable(ValueIdentifier).SetOfflineValue(arg.Variables.GetVariable("MessageWizardSubject").ValueStr);
		}

		[DtmFunctionAttribute("Prüfungsfunktion für Adress-Seite")]
		[UsedVariables("MessageListMessageType")]
		[UsedFunctions("")]
		public bool PostPageMessageAssistantAddessSelection(DtmMethodArgument arg)
		{
			// A subject is required only for message type 0, while an address is required for
			// every type. A missing value fails with text "sId_31".
			switch(arg.Variables.GetVariable("MessageListMessageType", "MB", arg.BlockNo).ValueInt)
			{
				case 0:
					if(arg.Variables.GetVariable("MessageWizardSubject").ValueStr == "")
					{
						arg.OutParameter = arg.Dictionary.Text("sId_31");
						return false;
					}
					break;
				default:
					break;
			}
			if(arg.Variables.GetVariable("MessageWizardAddress").ValueStr == "" )
			{
				arg.OutParameter = arg.Dictionary.Text("sId_31");
				return false;
			}
			return true;
		}

		[DtmFunctionAttribute("Vorbereitung der Assistentenseite Versandzeitpunkt")]
		[UsedVariables("MessageListMessageType")]
		[UsedFunctions("")]
		public bool PrePageMessageAssistantSendingTime(DtmMethodArgument arg)
		{
			string tmpStr="";
			if(arg.Variables.Exists("MbStartTimeH", "MB", arg.BlockNo) && arg.Variables.Exists("MbStartTimeM", "MB", arg.BlockNo))
			{
				// Hours and minutes are each formatted as two digits. For example, 7 and 5 give
				// "07:05". If either part is missing, `MbStartTime` keeps its previous text.
				tmpStr = arg.Variables.GetVariable("MbStartTimeH", "MB", arg.BlockNo).ValueInt.ToString("00")+":"+arg.Variables.GetVariable("MbStartTimeM", "MB", arg.BlockNo).ValueInt.ToString("00");
				arg.Variables.GetVariable("MbStartTime").ValueStr=tmpStr;
			}
			if(arg.Variables.Exists("MbStopTimeH", "MB", arg.BlockNo) && arg.Variables.Exists("MbStopTimeM", "MB", arg.BlockNo))
			{
				tmpStr = arg.Variables.GetVariable("MbStopTimeH", "MB", arg.BlockNo).ValueInt.ToString("00")+":"+arg.Variables.GetVariable("MbStopTimeM", "MB", arg.BlockNo).ValueInt.ToString("00");
				arg.Variables.GetVariable("MbStopTime").ValueStr=tmpStr;
			}
			// The whole-day flag is set only for exactly "00:00" to "23:59". Any other range, such
			// as "00:00" to "23:58", clears it.
			if(arg.Variables.GetVariable("MbStartTime").ValueStr == "00:00" && arg.Variables.GetVariable("MbStopTime").ValueStr == "23:59")
				arg.Variables.GetVariable("MbSendingTimeDay").ValueInt = 1;
			else
				arg.Variables.GetVariable("MbSendingTimeDay").ValueInt = 0;
			if(arg.Variables.Exists("MbTriggerTimeH", "MB", arg.BlockNo) && arg.Variables.Exists("MbTriggerTimeM", "MB", arg.BlockNo))
			{
				tmpStr = arg.Variables.GetVariable("MbTriggerTimeH", "MB", arg.BlockNo).ValueInt.ToString("00")+":"+arg.Variables.GetVariable("MbTriggerTimeM", "MB", arg.BlockNo).ValueInt.ToString("00");
				arg.Variables.GetVariable("MbTriggerTime").ValueStr=tmpStr;
			}

			// This uses the `MbModeSel` looked up without group or block. With `PmContinous` 2,
			// mode 0 becomes 2, in line with the forced mode on the type page.
			if(arg.Variables.GetVariable("PmContinous").ValueInt == 2 && arg.Variables.Exists("MbModeSel"))
			{
				if(arg.Variables.GetVariable("MbModeSel").ValueInt == 0)
					arg.Variables.GetVariable("MbModeSel").SetOfflineValue(2);
			}
			return true;
		}

		[DtmFunctionAttribute("Prüfungs- und Übernahmefunktion für Seite Versandzeitpunkt")]
		[UsedVariables("")]
		[UsedFunctions("")]
		public bool PostPageMessageAssistantSendingTime(DtmMethodArgument arg)
		{
			int mintime=-1;
			int maxtime=-1;
			int minUpdate=0;
			int maxUpdate=0;
			// Only mode 1 is validated, and every other mode is accepted. `mintime` and `maxtime`
			// hold hours and then minutes, and are reused for start and stop.
			if(arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).ValueInt == 1)
			{
				mintime = arg.Variables.GetVariable("MbStartTimeH", "MB", arg.BlockNo).ValueInt;
				// SendungszeitM = mm
				maxtime = arg.Variables.GetVariable("MbStartTimeM", "MB", arg.BlockNo).ValueInt;
				// intime = hh * 3600 + mm * 60
				minUpdate = mintime * 3600 + maxtime * 60;
				mintime = arg.Variables.GetVariable("MbStopTimeH", "MB", arg.BlockNo).ValueInt;
				// SendungszeitM = mm
				maxtime = arg.Variables.GetVariable("MbStopTimeM", "MB", arg.BlockNo).ValueInt;
				// intime = hh * 3600 + mm * 60
				maxUpdate = mintime * 3600 + maxtime * 60;
				// Both times are compared in seconds of the day. For example, 08:30 gives 30600
				// and 17:00 gives 61200. A start later than the stop fails, while equal times
				// pass.
				if(minUpdate > maxUpdate)
				{
					arg.OutParameter = arg.Dictionary.Text("21"); //Die untere Grenze muss kleiner als die obere Grenze sein.
					return false;
				}
				return true;
			}
			else
			{
				return true;
			}
		}

		[DtmFunctionAttribute("")]
		[UsedVariables("MbList,MbInterval")]
		[UsedFunctions("GetMinIntervallTime")]
		public bool CheckStorageIntervallVisible(DtmMethodArgument arg)
		{
			// Bit 15 of `MbList` is block 16 under the bit N-1 mapping used for new blocks.
			// Without that block, the method returns false.
			ByteArray ba = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);
			if(ba.GetBit(15))
			{
				int IntervallMin = GetMinIntervallTime(arg, arg.BlockNo);
				int ValueLogIntervall = 16;
				// `Math.Round` with 0 digits rounds midpoints to even, so 2.5 becomes 2. The
				// result is true only when the minimum interval exceeds this rounded log interval.
				int val = ((int)System.Math.Round(arg.Variables.GetVariable("MbInterval", "MB", ValueLogIntervall).ValueDbl,0));
				if(IntervallMin > val)
				{
					return true;
				}
			}
			return false;
		}

		[DtmFunctionAttribute("Checken auf VIS-MB für Akkustatus. Wenn nicht benutzt, dann löschen")]
		[UsedVariables("PmContinous,MaxMbCount,MbFileType,MbPowerScheme")]		
		[UsedFunctions("AccuStateVisAvailable,SetNewVisAccuMbBlock")]
		public void CheckForAccuStateMB(DtmMethodArgument arg)
		{
			// Acts only when `AccuStateVisAvailable` returns a non-zero block and `PmContinous` is
			// 2. Blocks with a missing file type or power scheme are skipped.
			int mb = AccuStateVisAvailable(arg);
			if(mb != 0)
			{
				if(arg.Variables.GetVariable("PmContinous").ValueInt == 2)
				{
					for(int mbCount = 1;mbCount <= arg.Variables.GetVariable("MaxMbCount").ValueInt;++mbCount)
					{
						InstanceVariable ft = arg.Variables.GetVariable("MbFileType", "MB",mbCount);
						InstanceVariable ps = arg.Variables.GetVariable("MbPowerScheme", "MB",mbCount);
						if(ft != null && ps != null )
						{
							// The first block with power scheme 2 and a file type that
							// `IsFileTypeVis` accepts ends the method. A new block is created
							// through `SetNewVisAccuMbBlock` only if no such block is found.
							if(ps.ValueInt == 2 && IsFileTypeVis(ft.ValueInt))
							{
								return;
							}
						}
					}
					SetNewVisAccuMbBlock(arg,mb,false);
				}
			}
		}

		[DtmFunctionAttribute("Vorbereitung der Assistentenseite Messwertspeicher")]
		[UsedVariables("MbList,MbMeasuredMode")]
		[UsedFunctions("")]
		public bool PrePageMessageAssistantMeasuredStorage(DtmMethodArgument arg)
		{
			// The mode follows bit 15 of `MbList` (block 16), and the interval is copied from MB
			// block 16 as an integer.
			ByteArray ba = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);
			if(ba.GetBit(15)) //MbMeasuredLogMb
				arg.Variables.GetVariable("MbMeasuredMode").ValueInt = 1; //MbMeasuredLogMbWithMessValues
			else
				arg.Variables.GetVariable("MbMeasuredMode").ValueInt = 0; //MbMeasuredLogMbWithoutMessValues
			arg.Variables.GetVariable("MbMeasuredInterval").ValueInt = arg.Variables.GetVariable("MbInterval", "MB", 16).ValueInt;  //ValueLog
			return true;
		}
	}
}
