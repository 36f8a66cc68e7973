/*
 * Produces a parameter verification document for a device by running a state machine that advances
 * one step for each doJob call. Each pass writes a verification request, polls the request state
 * until it is ready, reads the number of verification texts, and then reads the parameter ID, name
 * and value of every text in one packet. The texts are then written into a shared XmlDocument. A
 * SIL pass runs first and builds the document root. A non-SIL pass then repeats the same sequence
 * and appends to that root, and at its end the XML is stored in the "SafeParameterization"
 * instance variable. The comm field holds the packet that a request state issues and that the
 * matching wait state polls.
 */
using System;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using static ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommJobSilDocP3 : CommJob
	{
		/// <summary>
		/// The numeric values of request and loadText also serve as progress step identifiers, so
		/// reordering members changes which progress steps are addressed.
		/// </summary>
		private enum States
		{
			notStarted,
			request,
			waitRequest,
			waitRequestState,
			loadTextNo,
			waitLoadTextNo,
			loadText,
			waitLoadText,
			writeLoadText,
			doneOK,
			doneError
		}

		/// <summary>
		/// Compared with the byte read from VerificationRequestState; RequestInWork and any byte
		/// outside these values lead to another poll.
		/// </summary>
		private enum EnumVerificationRequestState
		{
			RequestInWork,
			Ready,
			NotAvailable
		}

		// Verification selection
		private enum EnumVerificationSelection
		{
			/// <summary>
			/// Sent as a UBYTE; this job only uses AllSilParameter for the first pass and
			/// AllNonSilParameter for the second.
			/// </summary>
			ChangedSilParameter,
			ChangedNonSilParameter,
			AllSilParameter,
			AllNonSilParameter
		}

		private CommJobSilDocP3.States state;
		private DtmContext context;
		private InstanceVariables devData;
		private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList;
		private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList;
		/// <summary>
		/// Bounds the loops in loadText, waitLoadText and writeLoadText for the current pass.
		/// </summary>
		private int verificationTextCount;
		/// <summary>
		/// Counts texts already read in the current pass; reset to 0 when the count is read, so it
		/// only feeds the progress fraction.
		/// </summary>
		private int verificationTextNo;
		private string verificationSnr;
		private string verificationSnrAscii;
		private string subDeviceTypeId;

		/// <summary>
		/// These three lists are parallel: entry n of each belongs to the same verification text,
		/// in device order; they are recreated for each pass.
		/// </summary>
		private System.Collections.ArrayList verificationParamId;
		private System.Collections.ArrayList verificationName;
		private System.Collections.ArrayList verificationValue;

		// upload all parameter
		private string uploadParamType = "SIL";

		private string verificationLanguage = "";
		private string verificationDeviceType = "";
		private string verificationAddress = "";
		private string verificationTag = "";

		/// <summary>
		/// Shared by both passes: the SIL pass reloads it from scratch, and the non-SIL pass
		/// appends to the root that pass created.
		/// </summary>
		private XmlDocument dom;

		private CommPacket.VvoStructElement[] data;
		/// <summary>
		/// Language used to pick long texts and enum names from the verification texts.
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Text.enLanguage lan;

		/// <summary>
		/// Status of the most recently completed packet; GetSpecificData decides success from it.
		/// </summary>
		private int commStatus;

		private CommPacket comm;

		public CommJobSilDocP3(JobRequestData initData, NetCommWrapper commServer,
			DtmContext context,
			InstanceVariables devData, ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList,
			ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList,
			TextProvider dictionary): base(initData, commServer, dictionary)
		{
			jobType = JobTypes.silDocument;
			state = States.notStarted;
			this.context = context;
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			subDeviceTypeId = "";
			dom = new XmlDocument();

			// LCID 1031 is German (Germany); every other locale falls back to English texts.
			if (dictionary.CurrentLanguage.LocaleId == 1031)
				lan = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Text.enLanguage.DE;
			else
				lan = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Text.enLanguage.EN;
		}

		protected override void doJob()
		{
			// Checked before the state switch on every call, so a cancel ends the job at once
			// without passing through the doneError case.
			if (releaseRequest)
			{
				state = States.doneError;
				lastError = "Canceled";
				Success = false;
				jobDone = true;
			}
			else
			{
				switch (state)
				{
					#region state: notStarted
					case States.notStarted:
						// Two progress steps keyed by state number, weighted 10 and 90.
						progressData.AddStep((int)States.request, 10, dictionary.Text("dev_sId_121203_152247") + "...");
						progressData.AddStep((int)States.loadText, 90, dictionary.Text("dev_sId_121203_152247") + "...");

						// The sub ID selects the VVO3 index numbers used by every request below.
						var subDevice = new ZalvarenSubDeviceId(context.DeviceTypeId);
						subDeviceTypeId = subDevice.SubId;

						uploadParamType = "SIL";
						state = States.request;
						break;
					#endregion

					#region state: request
					case States.request:
						// Only the first pass reports progress for the request step.
						if (uploadParamType == "SIL")
							progress = progressData.GetProgressInfo((int)state, 1.0, jobType);

						// The download packet writes the selection and language to
						// VerificationControl; it is polled in waitRequest, not here.
						comm = commServer.NewCommPacket(NetCommWrapper.Command.download); //execute function for verification
						comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationControl, subDeviceTypeId));

						data = new CommPacket.VvoStructElement[2];
						if (uploadParamType == "SIL")
							data[0] = new CommPacket.VvoStructElement("Selection", VvoTransaction.VVODataTypes.UBYTE.ToString(), (int)EnumVerificationSelection.AllSilParameter);
						else
							data[0] = new CommPacket.VvoStructElement("Selection", VvoTransaction.VVODataTypes.UBYTE.ToString(), (int)EnumVerificationSelection.AllNonSilParameter);

						// A German locale sends one language code and every other locale sends the
						// other, matching the choice of lan in the constructor.
						if (dictionary.CurrentLanguage.LocaleId == 1031)
							data[1] = new CommPacket.VvoStructElement("VerificationLanguage", VvoTransaction.VVODataTypes.UBYTE.ToString(), 49);
						else
							data[1] = new CommPacket.VvoStructElement("VerificationLanguage", VvoTransaction.VVODataTypes.UBYTE.ToString(), 44);

						comm.SetDataStructG3(1, ref data);

						state = States.waitRequest;
						break;
					#endregion

					case States.waitRequest:
						// PollAsync returning false means the packet is still running; the state
						// is kept and polled again on the next call.
						if (comm.PollAsync())
						{
							commStatus = comm.GetCommStatus();
							if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
							{
								// The request-state read is queued at once, so the next call
								// starts polling it.
								comm = commServer.NewCommPacket(NetCommWrapper.Command.upload); //read state
								comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationRequestState, subDeviceTypeId));
								state = States.waitRequestState;
							}
							else
							{
								this.lastError = dictionary.Text("104"); //Communication error
								state = States.doneError;
							}
						}
						break;

					case States.waitRequestState:
						if (comm.PollAsync())
						{
							commStatus = comm.GetCommStatus();
							if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
							{
								var result = new CommPacket.VvoStructElement[1];
								result[0] = new CommPacket.VvoStructElement("State", "UBYTE");
								comm.GetDataStructG3(1, ref result, false);
								// This local shadows the state field, which is why the transitions
								// below use this.state.
								var state = (EnumVerificationRequestState)result[0].GetDataByte;
								if (state == EnumVerificationRequestState.Ready)
								{
									this.state = States.loadTextNo;
								}
								else if (state == EnumVerificationRequestState.NotAvailable)
								{
									lastError = dictionary.Text("104"); //Communication error
									this.state = States.doneError;
								}
								else
								{
									// While the device reports work in progress, the same read is
									// reissued every time it completes, with no limit on retries.
									comm = commServer.NewCommPacket(NetCommWrapper.Command.upload); //read state
									comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationRequestState, subDeviceTypeId));
									this.state = States.waitRequestState;
								}
							}
							else
							{
								this.lastError = dictionary.Text("104"); //Communication error
								this.state = States.doneError;
							}
						}
						break;

					case States.loadTextNo:
						comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
						comm.AddParameterG3(1, P3Functions.Vvo3IndexNo(P3Functions.Vvo3Struct.VerificationTextCount, subDeviceTypeId));
						state = States.waitLoadTextNo;
						break;

					case States.waitLoadTextNo:
						if (comm.PollAsync())
						{
							commStatus = comm.GetCommStatus();
							if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
							{
								var result = new CommPacket.VvoStructElement[1];
								result[0] = new CommPacket.VvoStructElement("Count", "UWORD");
								comm.GetDataStructG3(1, ref result, false);
								// A count of zero is handled just below by skipping straight to
								// writing an empty section.
								verificationTextCount = result[0].GetDataByte;
								verificationTextNo = 0;
								state = States.loadText;

								// Fresh lists keep the non-SIL pass from mixing in SIL entries.
								verificationName = new System.Collections.ArrayList();
								verificationValue = new System.Collections.ArrayList();
								verificationParamId = new System.Collections.ArrayList();
								if (verificationTextCount == 0)
								{
									state = States.writeLoadText;
								}
							}
							else
							{
								lastError = dictionary.Text("104"); //Communication error
								state = States.doneError;
							}
						}
						break;

					case States.loadText:
						// The SIL pass maps to 0..0.5 and the non-SIL pass to 0.5..1; since
						// verificationTextNo is 0 here, a count of 4 gives 0 in the SIL pass and
						// 0.5 in the non-SIL pass. The count cannot be 0 in this state, so the
						// division is defined.
						var percentValue = 1.0;
						if (uploadParamType == "SIL")
							percentValue = 0.5 * verificationTextNo / verificationTextCount;
						else
							percentValue = 0.5 + (0.5 * verificationTextNo / verificationTextCount);
						progress = progressData.GetProgressInfo((int)state, percentValue, jobType);
						// Packet parameters are numbered consecutively with three per text (ID,
						// name, value); a count of 2 uses parameters 1 to 6.
						int i = 1;
						comm = commServer.NewCommPacket(NetCommWrapper.Command.upload); //read par texts
						for (int ii = 1; ii <= verificationTextCount; ii++)
						{
							comm.AddParameterG3(i, "VerificationParameterID", transactionsList, 1);
							i++;
							comm.AddParameterG3(i, "VerificationName", transactionsList, 1);
							i++;
							comm.AddParameterG3(i, "VerificationValue", transactionsList, 1);
							i++;
						}
						state = States.waitLoadText;
						break;

					case States.waitLoadText:
						if (comm.PollAsync())
						{
							commStatus = comm.GetCommStatus();
							if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
							{
								// Results are read back in the same order and numbering as they
								// were added in loadText: the ID as UWORD turned into a string,
								// and the name and value as ASCII of length 20.
								i = 1;
								for (int ii = 1; ii <= verificationTextCount; ii++)
								{
									var result = new CommPacket.VvoStructElement[1];
									result[0] = new CommPacket.VvoStructElement("value", VvoTransaction.VVODataTypes.UWORD.ToString());
									comm.GetDataStructG3(i, ref result, false);
									string textId = (result[0].Data).ToString();
									i += 1;
									result = new CommPacket.VvoStructElement[1];
									result[0] = new CommPacket.VvoStructElement("name", VvoTransaction.VVODataTypes.ASCII.ToString(), "", 20);
									comm.GetDataStructG3(i, ref result, false);
									string name = (result[0].Data).ToString();
									i += 1;
									result = new CommPacket.VvoStructElement[1];
									result[0] = new CommPacket.VvoStructElement("value", VvoTransaction.VVODataTypes.ASCII.ToString(), "", 20);
									comm.GetDataStructG3(i, ref result, false);
									string value = (result[0].Data).ToString();
									i += 1;

									verificationTextNo++;

									verificationParamId.Add(textId);
									verificationName.Add(name);
									verificationValue.Add(value);
								}
								state = States.writeLoadText;
							}
							else
							{
								this.lastError = dictionary.Text("104"); //Communication error
								state = States.doneError;
							}
						}
						break;

					case States.writeLoadText:
						// The function set is chosen by the context namespace; GetSilText requires
						// it to be a P3Functions instance.
						var method = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
						var commParams = new DtmMethodArgument(devData, context, dictionary);
						var selectionList = method.SilParameterList(commParams);
						VerifyTexte texts = (method as P3Functions).GetSilText(commParams);
						XmlElement e;

						if (uploadParamType == "SIL")
						{
							verificationDeviceType = devData.GetVariable("DeviceName").ValueStr;
							// Every "&" in the vendor address is doubled before it is stored.
							verificationAddress = context.DtmVendor.Address.Replace("&", "&&");
							verificationTag = devData.GetVariable("DeviceTag").ValueStr;
							verificationSnr = devData.GetVariable("Serialnumber").ValueStr;
							verificationSnrAscii = verificationSnr;
							// The ASCII serial number is read only if the function set reports it
							// available; otherwise it stays equal to Serialnumber.
							if (method.SerialnumberAsciiAvailable())
								verificationSnrAscii = devData.GetVariable("SerialNumberAscii_SerialNumberAscii").ValueStr;

							// LoadXml replaces any earlier content, so the root and its attributes
							// come from the SIL pass.
							dom.LoadXml("<Verification/>");
							dom.DocumentElement.SetAttribute("Language", verificationLanguage);
							dom.DocumentElement.SetAttribute("Name", verificationDeviceType);
							dom.DocumentElement.SetAttribute("Tag", verificationTag);
							dom.DocumentElement.SetAttribute("Snr", verificationSnr);
							dom.DocumentElement.SetAttribute("DtmId", devData.GetVariable("SubDeviceType").ValueStr);
							dom.DocumentElement.SetAttribute("LockState", context.OnlineInfo.LockState.ToString());
							dom.DocumentElement.SetAttribute("Address", verificationAddress);
							dom.DocumentElement.SetAttribute("TextCountSafeParams", verificationTextCount.ToString());

							e = dom.CreateElement("SafeParams");
							dom.DocumentElement.AppendChild(e);
							// Because the document was just reloaded, the path finds exactly the
							// element appended above.
							e = (XmlElement)dom.SelectSingleNode("Verification/SafeParams");
						}
						else
						{
							// The non-SIL pass relies on the root created by the SIL pass and adds
							// its own text count.
							dom.DocumentElement.SetAttribute("TextCountParams", verificationTextCount.ToString());

							e = dom.CreateElement("NonSilParams");
							dom.DocumentElement.AppendChild(e);
							e = (XmlElement)dom.SelectSingleNode("Verification/NonSilParams");
						}

						for (int textIndex = 0; textIndex < verificationTextCount; textIndex++)
						{
							// Element names use three-digit padding, e.g. index 7 gives "Id007";
							// index 1000 would give four digits.
							XmlElement dataEl = dom.CreateElement("Id" + textIndex.ToString("000"));
							dataEl.SetAttribute("Id", textIndex.ToString("000"));

							string paramId = verificationParamId[textIndex].ToString();
							// When the device's parameter ID is known, ParamId becomes its long
							// text in lan. The value is replaced by the enum item's name only if
							// both the enum and the item are found; otherwise the raw value is
							// kept.
							var param = texts.VerifyParameterList.GetItemByID(paramId);

							if (param != null)
							{
								string _paramId = param.VerifyLongText.GetItemByLanguage(lan).Textvalue;
								string _name = verificationName[textIndex].ToString();
								dataEl.SetAttribute("ParamId", _paramId);
								dataEl.SetAttribute("Name", _name);
								if (param.EnumId != "")
								{
									var _enum = texts.VerifyEnumsList.GetItemById(param.EnumId);
									if (_enum != null)
									{
										var _item = _enum.Items.GetItemById(verificationValue[textIndex].ToString());
										if (_item != null)
										{
											dataEl.SetAttribute("Value", _item.VerifyEnumName.GetItemByLanguage(lan).Textvalue);
										}
										else
										{
											dataEl.SetAttribute("Value", verificationValue[textIndex].ToString());
										}
									}
									else
									{
										dataEl.SetAttribute("Value", verificationValue[textIndex].ToString());
									}
								}
								else
								{
									dataEl.SetAttribute("Value", verificationValue[textIndex].ToString());
								}
							}
							else
							{
								dataEl.SetAttribute("ParamId", verificationParamId[textIndex].ToString());
								dataEl.SetAttribute("Name", verificationName[textIndex].ToString());
								dataEl.SetAttribute("Value", verificationValue[textIndex].ToString());
							}
							e.AppendChild(dataEl);
						}

						// After the SIL pass the same request sequence runs again for non-SIL
						// parameters.
						if (uploadParamType == "SIL")
						{
							uploadParamType = "NONSIL";
							state = States.request;
						}
						else
						{
							// Only the final pass stores the combined XML and marks the variable
							// as fully loaded.
							devData.GetVariable("SafeParameterization").ValueStr = dom.InnerXml;
							devData.GetVariable("SafeParameterization").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							state = States.doneOK;
						}
						break;
					case States.doneError:
						// Both end states report 100 percent and keep setting jobDone on each
						// further call.
						progress = new ProgressInfo(jobType, "", 100, false);
						Success = false;
						jobDone = true;
						break;
					case States.doneOK:
						progress = new ProgressInfo(jobType, "", 100, false);
						Success = true;
						jobDone = true;
						break;
				}
			}
		}

		/// <summary>
		/// Releases only the packet currently held in comm.
		/// </summary>
		public override void Release()
		{
			if (comm != null)
			{
				comm.Release();
			}
		}

		/// <summary>
		/// The stored XML is returned in both branches. Success depends on the status of the last
		/// completed packet rather than on the Success property; on failure, ErrInfo carries the
		/// numeric status and lastError.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			if (commStatus == (int)NetCommWrapper.VVOCommState.OK)
			{
				res.SpecificData = devData.GetVariable("SafeParameterization").ValueStr;
				res.Success = 1;
			}
			else
			{
				res.SpecificData = devData.GetVariable("SafeParameterization").ValueStr;
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
				res.Success = 0;  // false;
			}
		}


		/// <summary>
		/// Returns the same instance data the job wrote SafeParameterization into.
		/// </summary>
		public override InstanceVariables GetVariables()
		{
			return devData;
		}
	}
}
