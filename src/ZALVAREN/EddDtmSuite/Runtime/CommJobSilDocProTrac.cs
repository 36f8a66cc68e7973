/*
 * Reads a device's SIL verification texts and its non-SIL texts through the comm server, and
 * builds them into one XML document that it stores in the SafeParameterization instance variable.
 * doJob is a state machine, and each call runs one case: it either builds a CommPacket or polls
 * the current one with PollAsync until the packet finishes. The job first downloads a language
 * code, then reads a text count and a serial, then uploads three strings per text, first for the
 * SIL texts and then for the non-SIL texts. The XML document, the lists and the lowByte/highByte
 * counters are fields, so they carry over from one call to the next. GetSpecificData reports the
 * stored XML after the job ends.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime {
	public class CommJobSilDocProTrac : CommJob {
		/// <summary>
		/// The integer values of these members double as progress step ids: waitSetLanguage is 2
		/// and waitLoadText is 7, which match the steps added in notStarted, because those states
		/// pass (int)state to GetProgressInfo.
		/// </summary>
		private enum States {
			notStarted,
			setLanguage,
			waitSetLanguage,
			waitLoadInfo,
			loadTextNo,
			waitLoadTextNo,
			loadText,
			waitLoadText,
			loadInfoNonSil,
			waitLoadInfoNonSil,
			loadNonSilText,
			waitLoadNonSilText,
			doneOk,
			doneError
		}

		private States state;
		private DtmContext context;
		private Variables.InstanceVariables devData;
		private DeviceDescription.Parameters parList;
		private DeviceDescription.Transactions transactionsList;
		/// <summary>
		/// Holds the status of the most recently finished packet. doneOk and GetSpecificData both
		/// judge success from it, so it must still hold the failing status when a failure path
		/// jumps to doneOk.
		/// </summary>
		private int commStatus;
		private CommPacket comm;
		private XmlDocument dom;
		private int verificationTextCount;
		private string verificationStringParam = "";
		private string verificationStringValue = "";
		private string verificationStringParamId = "";
		private string verificationSnr;
		/// <summary>
		/// These are parallel lists filled in step, with one entry per text: index i holds the
		/// name, value and parameter id read for text i+1.
		/// </summary>
		private ArrayList verificationName;
		private ArrayList verificationValue;
		private ArrayList verificationParamId;
		/// <summary>
		/// Same layout as the verification lists, but filled from the non-SIL upload.
		/// </summary>
		private ArrayList nonSilName;
		private ArrayList nonSilValue;
		private ArrayList nonSilParamId;
		private int nonSilTextCount;
		/// <summary>
		/// A running index pair used when requesting texts: lowByte counts from 1 to 254 and then
		/// rolls over into highByte. Neither is reset between the SIL and non-SIL requests, so the
		/// non-SIL indices continue from where the SIL ones stopped.
		/// </summary>
		private int lowByte = 1;
		private int highByte = 0;

		private string verificationLanguage = "";
		private string verificationDeviceType = "";
		private string verificationAddress = "";
		private string verificationTag = "";

		private string nonSilStringParam = "";
		private string nonSilStringValue = "";
		private string nonSilStringParamId = "";


		public CommJobSilDocProTrac(JobRequestData initData, NetCommWrapper commServer, DtmContext context, Variables.InstanceVariables devData, DeviceDescription.Parameters parList, DeviceDescription.Transactions transactionsList, Text.TextProvider dictionary)
			: base(initData, commServer, dictionary) {
			jobType = JobTypes.silDocument;
			state = States.notStarted;
			this.context = context;
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.dom = new System.Xml.XmlDocument();
		}


		protected override void doJob() {
			// Cancellation is checked on every call before any state work, so a release request
			// ends the job at whatever step it has reached and marks it failed.
			if(releaseRequest) {
				state = States.doneError;
				lastError = "Canceled";
				this.Success = false;
				jobDone = true;
				return;
			}

			switch(state) {
				case States.notStarted:
					//start data
					progressData.AddStep(2, 5, dictionary.Text("103"));
					progressData.AddStep(7, 40, dictionary.Text("103"));
					
					state = States.setLanguage;
					break;


				case States.setLanguage:
					comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
					comm.AddParameter(1, 227, true, IndexBytes("0"));

					// Any locale other than 1031 falls into the English branch, and
					// verificationLanguage records the locale id that the XML Language attribute
					// will carry.
					if(dictionary.CurrentLanguage.LocaleId == 1031) {
						comm.SetData(1, "49"); //ger
						verificationLanguage = "" + 1031;
					}
					else {
						comm.SetData(1, "44"); //eng
						verificationLanguage = "" + 1033;
					}

					state = States.waitSetLanguage;
					break;


				case States.waitSetLanguage:
					progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

					if(comm.PollAsync()) {
						commStatus = comm.GetCommStatus();
						if(commStatus == (int)NetCommWrapper.VVOCommState.OK) {	
							// Once the language is set, a single upload asks for the count at
							// index 200 and the serial at index 201, which are read back as
							// parameters 1 and 2.
							comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
							comm.AddParameter(1, 200, true, IndexBytes("2"));
							comm.AddParameter(2, 201, true, IndexBytes("1"));

							state = States.waitLoadInfo;
						}
						else{
							// A failed status goes to doneOk, and doneOk sets Success from
							// commStatus, so the job ends as failed.
							state = States.doneOk;
							this.Success = false;
							break;
						}
					}
					break;

				case States.waitLoadInfo:
					if(comm.PollAsync()) {
						commStatus = comm.GetCommStatus();
						if(commStatus == (int)NetCommWrapper.VVOCommState.OK) {
							// verificationTextCount drives both the request loop in loadText and
							// the read loop in waitLoadText. The lists are recreated here so each
							// run starts empty.
							verificationTextCount = comm.GetDataInt(1);
							verificationSnr = comm.GetDataString(2);

							verificationName = new ArrayList();
							verificationValue = new ArrayList();
							verificationParamId = new ArrayList();

							state = States.loadText;
						}
						else{
							state = States.doneOk;
							this.Success = false;
							break;
						}
					}
					break;

				case States.loadText:
					// parameterCounter is declared in the switch block, so later cases reuse it
					// after resetting it to 0. Each text gets three parameters at index 199, with
					// j = 0, 1 and 2. For a count of 3 this fills slots 0 to 8, using lowByte 1, 2
					// and 3 with highByte 0. The 255th text wraps to lowByte 1 and highByte 1.
					int parameterCounter = 0;
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

					for(int i = 1; i <= verificationTextCount; i++) {
						for(int j = 0; j <= 2; j++) {
							if(lowByte == 255) {
								lowByte = 1;
								highByte++;
							}
							comm.AddParameter(parameterCounter, 199, true, IndexBytes(lowByte + "," + highByte + "," + j + ",2"));
							parameterCounter++;
						}
						lowByte++;
					}

					state = States.waitLoadText;
					break;



				case States.waitLoadText:
					progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

					if(comm.PollAsync()) {
						commStatus = comm.GetCommStatus();
						if(commStatus == (int)NetCommWrapper.VVOCommState.OK) {
							parameterCounter = 0;

							// The device-specific function set supplies the VerifyTexte catalogue
							// of groups, parameters and enums, which is used to turn raw ids into
							// texts in the chosen language.
							DtmLibrary.DtmMethodsBase VerificationDictionaryDevices = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
							DtmLibrary.DtmMethodArgument TmpMethodArgument = new DtmLibrary.DtmMethodArgument(devData, context, dictionary);
							DtmLibrary.SelectionList silParameterList = VerificationDictionaryDevices.SilParameterList(TmpMethodArgument);
							DeviceDescription.VerifyTexte Texte = (VerificationDictionaryDevices as DtmLibrary.ProTracFunctions).GetSilText(TmpMethodArgument);

							// Text lookups use context.LanguageId, not the dictionary locale that
							// chose the download code.
							DeviceDescription.Text.enLanguage language = DeviceDescription.Text.enLanguage.EN;
							if(context.LanguageId == "1031") { language = DeviceDescription.Text.enLanguage.DE; } //"1031" = German

							// Replies arrive in request order: slot 3(i-1) is the name of text i,
							// slot 3(i-1)+1 its value and slot 3(i-1)+2 its parameter id.
							for(int i = 1; i <= verificationTextCount; i++) {
								verificationStringParam = comm.GetDataString(parameterCounter);
								verificationName.Add(verificationStringParam);
								parameterCounter++;

								verificationStringValue = comm.GetDataString(parameterCounter);
								verificationValue.Add(verificationStringValue);
								parameterCounter++;

								verificationStringParamId = comm.GetDataString(parameterCounter);
								verificationParamId.Add(verificationStringParamId);
								parameterCounter++;

							}

							verificationDeviceType = devData.GetVariable("DeviceName").ValueStr;
							verificationAddress = context.DtmVendor.Address;
							verificationAddress = verificationAddress.Replace("&", "&&");
							verificationTag = devData.GetVariable("DeviceTag").ValueStr;

							// LoadXml replaces any earlier content, so the document is rebuilt
							// from scratch each time this state completes.
							dom.LoadXml("<Verification/>");
							dom.DocumentElement.SetAttribute("Language", verificationLanguage);
							dom.DocumentElement.SetAttribute("Name", verificationDeviceType);
							dom.DocumentElement.SetAttribute("Tag", verificationTag);
							dom.DocumentElement.SetAttribute("Snr", verificationSnr);
							dom.DocumentElement.SetAttribute("DtmId", devData.GetVariable("SubDeviceType").ValueStr);
							dom.DocumentElement.SetAttribute("TextCount", verificationTextCount.ToString());
							dom.DocumentElement.SetAttribute("LockState", context.OnlineInfo.LockState.ToString());
							dom.DocumentElement.SetAttribute("Address", verificationAddress);


							XmlElement groupSafeParams;

							groupSafeParams = dom.CreateElement("SafeParams");
							dom.DocumentElement.AppendChild(groupSafeParams);
							groupSafeParams = (XmlElement)dom.SelectSingleNode("Verification/SafeParams");


							//Gruppieren der SIL Parameter
							ArrayList groupElements = new ArrayList();
							ArrayList groupIds = new ArrayList();
							ArrayList groupMarkers = new ArrayList();

							// Each verify group gets a marker element under SafeParams, named
							// after its Id and placed in catalogue order. groupElements holds, for
							// each group, the element after which that group's next member goes;
							// it starts with the marker itself.
							foreach(DeviceDescription.VerifyGroup verifyGroup in Texte.VerifyGroupList) {

								XmlElement groupElement = dom.CreateElement(verifyGroup.Id);
								groupElement.SetAttribute("Id", verifyGroup.Id);
								groupElement.SetAttribute("ParamId", verifyGroup.VerifyGroupName.GetItemByLanguage(language).Textvalue);
								groupSafeParams.AppendChild(groupElement);

								groupElements.Add(groupElement);
								groupIds.Add(verifyGroup.Id);
								groupMarkers.Add(groupElement);

								groupSafeParams.AppendChild(groupElement);
							}


							// Each text becomes an element named by its zero-based index, so Id000
							// describes text 1.
							for(int i = 0; i < verificationTextCount; i++) {

								XmlElement safeText = dom.CreateElement("Id" + i.ToString("000"));
								safeText.SetAttribute("Id", i.ToString("000"));

								string id = verificationParamId[i].ToString();
								DeviceDescription.VerifyParameter p = Texte.VerifyParameterList.GetItemByID(id);
								// For a known parameter id, ParamId takes the long text in the
								// chosen language, while Name keeps the string the device sent.
								if(p != null) {
									string verificationLongText = p.VerifyLongText.GetItemByLanguage(language).Textvalue;
									string verificationName2 = verificationName[i].ToString();
									safeText.SetAttribute("ParamId", verificationLongText);
									safeText.SetAttribute("Name", verificationName2 );

									// A non-empty EnumId means the raw value is an enum item id.
									// The value is shown as that item's name, or kept raw when no
									// item matches.
									if(p.EnumId != "") {

										DeviceDescription.VerifyEnum e = Texte.VerifyEnumsList.GetItemById(p.EnumId);
										DeviceDescription.VerifyEnumItem ei = e.Items.GetItemById(verificationValue[i].ToString());
										if(ei != null) {
											safeText.SetAttribute("Value", ei.VerifyEnumName.GetItemByLanguage(language).Textvalue);
										}
										else {
											safeText.SetAttribute("Value", verificationValue[i].ToString());
										}
									}
									else {
										safeText.SetAttribute("Value", verificationValue[i].ToString());
									}

									//bei verifyGroupId != 0 in den gruppierten Baum einsortieren
									if(groupIds.Contains(p.GroupId)) {
										int index = groupIds.IndexOf(p.GroupId);
										groupSafeParams.InsertAfter(safeText, (XmlElement)groupElements[index]);
										groupElements[index] = safeText;
									}
									else {
									groupSafeParams.AppendChild(safeText);
								}
								}

								else {
									// An unknown parameter id keeps the raw id, name and value,
									// and the element is appended after everything placed so far.
									safeText.SetAttribute("ParamId", verificationParamId[i].ToString());
									safeText.SetAttribute("Name", verificationName[i].ToString());
									safeText.SetAttribute("Value", verificationValue[i].ToString());
									groupSafeParams.AppendChild(safeText);
								}
							}

							// After all members are placed, marker elements whose names start with
							// G are removed; the members stay where they were inserted.
							foreach(XmlElement groupEl in groupMarkers) {
								if(groupEl.Name.StartsWith("G")) {
									groupSafeParams.RemoveChild(groupEl);
								}
							}


							state = States.loadInfoNonSil;
						}
						else {
							// No XML is stored on this path, so SafeParameterization keeps its
							// previous value.
							state = States.doneOk;
						}
					}
					break;

				case States.loadInfoNonSil:
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					// Only the non-SIL count is requested in this pass; no serial is read.
					comm.AddParameter(1, 200, true, IndexBytes("4"));

					state = States.waitLoadInfoNonSil;
					break;

				case States.waitLoadInfoNonSil:
					if(comm.PollAsync()) {
						commStatus = comm.GetCommStatus();
						if(commStatus == (int)NetCommWrapper.VVOCommState.OK) {
							nonSilTextCount = comm.GetDataInt(1);

							nonSilName = new ArrayList();
							nonSilValue = new ArrayList();
							nonSilParamId = new ArrayList();

							state = States.loadNonSilText;
						}
						else{
							state = States.doneOk;
							this.Success = false;
							break;
						}
					}
					break;

				case States.loadNonSilText:
					parameterCounter = 0;
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

					// This uses the same three-parameters-per-text request as loadText, but with a
					// trailing 4. lowByte and highByte continue from their SIL values: after 3 SIL
					// texts, the first non-SIL text uses lowByte 4.
					for(int i = 1; i <= nonSilTextCount; i++) {
						for(int j = 0; j <= 2; j++) {
							if(lowByte == 255) {
								lowByte = 1;
								highByte++;
							}
							comm.AddParameter(parameterCounter, 199, true, IndexBytes(lowByte + "," + highByte + "," + j + ",4"));
							parameterCounter++;
						}
						lowByte++;
					}

					state = States.waitLoadNonSilText;
					break;

				case States.waitLoadNonSilText:
					progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

					if(comm.PollAsync()) {
						commStatus = comm.GetCommStatus();
						if(commStatus == (int)NetCommWrapper.VVOCommState.OK) {
							parameterCounter = 0;

							// The catalogue and the language are fetched again because the locals
							// from waitLoadText belong to that state's block.
							DtmLibrary.DtmMethodsBase VerificationDictionaryDevices = DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
							DtmLibrary.DtmMethodArgument TmpMethodArgument = new DtmLibrary.DtmMethodArgument(devData, context, dictionary);
							DtmLibrary.SelectionList silParameterList = VerificationDictionaryDevices.SilParameterList(TmpMethodArgument);
							DeviceDescription.VerifyTexte Texte = (VerificationDictionaryDevices as DtmLibrary.ProTracFunctions).GetSilText(TmpMethodArgument);

							DeviceDescription.Text.enLanguage language = DeviceDescription.Text.enLanguage.EN;
							if(context.LanguageId == "1031") { language = DeviceDescription.Text.enLanguage.DE; } //"1031" = German

							for(int i = 1; i <= nonSilTextCount; i++) {
								nonSilStringParam = comm.GetDataString(parameterCounter);
								nonSilName.Add(nonSilStringParam);
								parameterCounter++;

								nonSilStringValue = comm.GetDataString(parameterCounter);
								nonSilValue.Add(nonSilStringValue);
								parameterCounter++;

								nonSilStringParamId = comm.GetDataString(parameterCounter);
								nonSilParamId.Add(nonSilStringParamId);
								parameterCounter++;
							}

							// The non-SIL section is appended to the same document built in
							// waitLoadText, next to SafeParams.
							dom.DocumentElement.SetAttribute("NonSilTextCount", nonSilTextCount.ToString());

							XmlElement groupNonSilParams;
							groupNonSilParams = dom.CreateElement("NonSilParams");
							dom.DocumentElement.AppendChild(groupNonSilParams);
							groupNonSilParams = (XmlElement)dom.SelectSingleNode("Verification/NonSilParams");

							// An entry whose id, name and value are all empty is skipped, but
							// element names still use the original index. If index 1 is skipped,
							// the elements are Id000 and then Id002.
							for(int i = 0; i < nonSilTextCount; i++) {
								//nur gefüllte Einträge in die XML Struktur importieren
								if(nonSilParamId[i].ToString() == String.Empty && nonSilName[i].ToString() == String.Empty && nonSilValue[i].ToString() == String.Empty) {
									//do nothing
								}else{
									XmlElement safeText = dom.CreateElement("Id" + i.ToString("000"));
									safeText.SetAttribute("Id", i.ToString("000"));

									string id = nonSilParamId[i].ToString();
									DeviceDescription.VerifyParameter parameter = Texte.VerifyParameterList.GetItemByID(id);

									// Unlike the SIL section, Name here comes from the catalogue's
									// parameter name rather than from the device string.
									if(parameter != null) {
									string slParamId = parameter.VerifyLongText.GetItemByLanguage(language).Textvalue;
										safeText.SetAttribute("ParamId", slParamId);
										safeText.SetAttribute("Name", parameter.VerifyParameterName.GetItemByLanguage(language).Textvalue);

										if(parameter.EnumId != "") {

										DeviceDescription.VerifyEnum verifyEnum = Texte.VerifyEnumsList.GetItemById(parameter.EnumId);
											DeviceDescription.VerifyEnumItem e = verifyEnum.Items.GetItemById(nonSilValue[i].ToString());

											if(e != null) {
												safeText.SetAttribute("Value", e.VerifyEnumName.GetItemByLanguage(language).Textvalue);
											}
											else {
												safeText.SetAttribute("Value", nonSilValue[i].ToString());
											}
									}
									else {
											safeText.SetAttribute("Value", nonSilValue[i].ToString());
									}
								}
								else {
										safeText.SetAttribute("ParamId", nonSilParamId[i].ToString());
										safeText.SetAttribute("Name", nonSilName[i].ToString());
										safeText.SetAttribute("Value", nonSilValue[i].ToString());
									}

									// Non-SIL entries are not grouped; they are appended in read
									// order.
									groupNonSilParams.AppendChild(safeText);
								}
							}

							// The whole document, including the SIL section, is stored only after
							// both passes succeed, and the variable is then flagged allDataLoaded.
							devData.GetVariable("SafeParameterization").ValueStr = dom.InnerXml;
							devData.GetVariable("SafeParameterization").Status = Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							state = States.doneOk;
						}
						else {
							state = States.doneOk;
						}
					}
					break;


				case States.doneOk:
					// Every finished path except cancellation passes through here. Progress is set
					// to 100, and Success is derived from the last commStatus no matter what was
					// assigned to it earlier.
					progress = new ProgressInfo(jobType, "", 100, false);
					
					this.Success = commStatus == (int)NetCommWrapper.VVOCommState.OK;

					jobDone = true;

					break;

				default:
					break;
			}
		}


		/// <summary>
		/// Releases the packet currently held in comm, if there is one.
		/// </summary>
		public override void Release() {
			if(comm != null) comm.Release();
		}

		/// <summary>
		/// Both branches return the stored variable text. If the job failed before storing, that is
		/// whatever the variable held before. ErrInfo is filled only when commStatus is not OK.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res) {

			if(commStatus == (int)NetCommWrapper.VVOCommState.OK) {
				res.SpecificData = devData.GetVariable("SafeParameterization").ValueStr;
				res.Success = 1;
			}
			else {
				res.SpecificData = devData.GetVariable("SafeParameterization").ValueStr;
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
				res.Success = 0;
			}
		}
	}
}
