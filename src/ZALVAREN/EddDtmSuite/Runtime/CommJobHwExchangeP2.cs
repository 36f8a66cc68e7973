/*
 * Runs a device hardware exchange as a polled state machine: each doJob call does one step and
 * returns, and the caller keeps calling until jobDone. In read mode it loads servicedtm.xml from
 * the DTM folder, identifies the device, picks a measurement type id and selects the matching
 * device node. It then uploads all Parameter elements in one packet and merges device details into
 * the document as E116 parameters. In write mode the document comes from the request, and each
 * Parameter or Sequence element is handled in document order as a write, reconnect, pause, address
 * change or nested sequence object. It then writes the modification date and re-reads the device
 * ident. parameterDoc is the shared state: read values land in it, and GetSpecificData returns its
 * XML with a type-check verdict.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface.XML;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.HwExchange;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;


namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommJobHwExchangeP2 : CommJob
	{
		/// <summary>
		/// The numeric values double as progress step ids: AddStep uses 1, 6, 10 and 13, which are
		/// baseDataResp, readStandardParameterResp, writeStandardParameterReq and
		/// loadDeviceDetails, so reordering members shifts the progress mapping.
		/// </summary>
		enum States
		{
			notStarted=0, baseDataResp, baseDataResp2, baseDataRespProtrac, checkType, 
			readStandardParameterReq, readStandardParameterResp, 
			writeDateProtrac1, writeDateProtrac2, writeDateProtrac3,
			writeStandardParameterReq, writeStandardParameterResp,
			sequence, loadDeviceDetails, reconnectReq, reconnectResp,
			pauseReq, changeAddressResp,
			modificationDate, waitingModificationDate, reloadIdent,
			doneOk, doneError
		}
		enum Modes
		{
			uploadTable, downloadTable
		}
		enum ItemTypes
		{
			parameter, sequence
		}
		enum SequenceTypes
		{
			none, reset, leerprofil, klingelspeicher, reconnect, pause, changePbAddress
		}
		States state;
		Modes mode;

		/// <summary>
		/// Read by GetSpecificData, where 0 or 1 counts as success and anything higher reports an
		/// error. Paths that never set it leave it at 0.
		/// </summary>
		int commStatus;
		/// <summary>
		/// Holds only the packet of the current step; each request replaces it, and Release only
		/// frees the one held here.
		/// </summary>
		CommPacket comm;
		/// <summary>
		/// UdItem entries; read mode gives them sequential CommIdx values for one shared packet,
		/// write mode gives each CommIdx 1 because every write packet carries a single parameter.
		/// </summary>
		ArrayList items;
		
		InstanceVariables devData;
		Parameters parList;
		Transactions transactionsList;
		DtmContext context;
		SpecialCommFunctionModificationDate modificationDate;

		CommJobDeviceIdent identJob;
		OnlineDeviceTypeInfo deviceInfo;

		ArrayList changedParameterList;
		FdtXmlDocument parameterDoc;
		string measTypeId;
		/// <summary>
		/// Index into items for the write loop; set to -1 so the pre-increment in
		/// writeStandardParameterReq starts at 0.
		/// </summary>
		int itemNo;
		sequence seq;
		string textAttr;
		/// <summary>
		/// OLE Automation date deadline set when parameter 116 is written; modificationDate waits
		/// until it passes, and 0 means no wait.
		/// </summary>
		double bestelltextWaitTime;
		double pauseWaitTime;
		/// <summary>
		/// Number of detail rows both requested from the details loader and read back in
		/// addDeviceDetails, so the two stay in step.
		/// </summary>
		int maxDetails = 20;
		CommJobDeviceDetails detailsLoader;
		
		/// <summary>
		/// One step of the write or read loop, built from a Parameter or Sequence element of the
		/// service document.
		/// </summary>
		private class UdItem
		{
			public ItemTypes ItemType;
			public SequenceTypes SequenceType;
			public int CommIdx;
			public int ParameterNo;
			public string VvoIndex;
			public FdtXmlElement ParNode;
			public bool ReadOnly;
			public string Text;

			/// <summary>
			/// Parses the parameter id by its dot-separated parts, e.g.
			/// "Bestelltexte.E116.I(0;1;2)" gives ParameterNo 116 (second part minus its first
			/// char) and VvoIndex "0,1,2" (third part minus its first two chars and ")", semicolons
			/// turned to commas). Ids with another part count keep ParameterNo 0 and an empty
			/// VvoIndex.
			/// </summary>
			public UdItem(int commIdx, FdtXmlElement xe, string textAttr) 
			{
				ParNode = xe;
				CommIdx = commIdx;
				VvoIndex = "";
				Text = "";
				if (xe.AttributeExists(textAttr)) Text = xe.GetAttribute(textAttr);
				if (xe.Element.Name == "Parameter")
				{
					ItemType = ItemTypes.parameter;
					string id = xe.GetAttribute("id");
					string[] heads = id.Split('.');
					if (heads.Length == 3)
					{
						if (heads[1].Length>1)
						{
							ParameterNo = DtmMethodsBase.IntParse(heads[1].Substring(1));
						}
						if (heads[2].Length > 3)
						{
							VvoIndex = heads[2].Trim().Substring(2).Replace(")", "").Trim();
							VvoIndex = VvoIndex.Replace(";", ",");
						}
					}
					ReadOnly = false;
					if (xe.AttributeExists("readOnly"))
					{
						ReadOnly = (xe.GetAttribute("readOnly")=="1");
					}
					// IndexOf greater than 0 matches the marker anywhere after the first
					// character; such parameters are written through the address-change path when
					// connected via PB.
					if (id.IndexOf("E44.I(2;0)")>0)
					{
						SequenceType = SequenceTypes.changePbAddress;
					}
					else SequenceType = SequenceTypes.none;
				}
				else
				{
					// An unknown or missing sequenceType leaves SequenceType at its default, none,
					// which NewSequence maps to null, so the write loop skips the item.
					ItemType = ItemTypes.sequence;
					switch (xe.GetAttribute("sequenceType"))
					{
						case "klingelspeicher": SequenceType = SequenceTypes.klingelspeicher; break;
						case "leerprofil": SequenceType = SequenceTypes.leerprofil; break;
						case "reconnect": SequenceType = SequenceTypes.reconnect; break;
						case "pause": SequenceType = SequenceTypes.pause; break;
						case "reset": SequenceType = SequenceTypes.reset; break;
					}
				}
			}
		}

		/// <summary>
		/// Base of a small nested state machine advanced one step per DoJob call; steps that a
		/// subclass does not override just advance state. The owner polls until state is ready and
		/// treats a non-empty errorText as failure.
		/// </summary>
		private class sequence
		{
			public enum sqStates { notStarted=0, getInput, dnDistReq, dnDistResp, dnActionReq, dnActionResp, checkReq, checkResp, ready };
			public sqStates state;
			protected FdtXmlElement seqNode;
			protected CommPacket comm;
			protected NetCommWrapper commServer;
			protected DtmMethodArgument arg;
			protected string textAttr;

			public string errorText;
			public string Text;

			/// <summary>
			/// Returns null for every type except reset, leerprofil and klingelspeicher; the caller
			/// then moves to the next item.
			/// </summary>
			public static sequence NewSequence(FdtXmlElement xe, SequenceTypes t, NetCommWrapper commServer, DtmMethodArgument arg)
			{
				switch (t)
				{
					case SequenceTypes.reset: return new sequenceReset(xe, commServer, arg);
					case SequenceTypes.leerprofil: return new sequenceLeerprofil(xe, commServer, arg);
					case SequenceTypes.klingelspeicher: return new sequenceKlingelspeicher(xe, commServer, arg);
				}
				return null;
			}

			public sequence(FdtXmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg)
			{
				this.arg = arg;
				seqNode = xe;
				this.commServer = commServer;
				state = sqStates.notStarted;
				textAttr = "textEN";
				if (arg.Context.LanguageId == "1031") textAttr = "textDE";
				errorText = "";
			}

			/// <summary>
			/// Always returns true; ready has no case, so calls after completion do nothing.
			/// </summary>
			public bool DoJob()
			{
				switch (state)
				{
					case sqStates.notStarted: doStart(); break;
					case sqStates.getInput: doGetInput(); break;
					case sqStates.dnDistReq: doDnDistReq(); break;
					case sqStates.dnDistResp: doDnDistResp(); break;
					case sqStates.dnActionReq: doDnActionReq(); break;
					case sqStates.dnActionResp: doDnActionResp(); break;
					case sqStates.checkReq: doCheckReq(); break;
					case sqStates.checkResp: doCheckResp(); break;
				}
				return true;
			}

			/// <summary>
			/// Ends the sequence at once; the error text is what the owning job copies into
			/// lastError.
			/// </summary>
			protected void setError(string txt) 
			{ 
				errorText = txt;
				state = sqStates.ready;
			}
			/// <summary>
			/// Advances to getInput before the optional question, so a Yes continues normally while
			/// No jumps to ready with an empty errorText, which the caller treats as success. A
			/// null seqNode, as used for the internal reset, skips the question.
			/// </summary>
			protected virtual void doStart() 
			{ 
				state ++;
				if (seqNode!=null)
				{
					if (seqNode.GetAttribute("userMessage") == "1")
					{
						DialogResult r = arg.Context.SpecificFunctionContext.FdtQuestionBox(seqNode.GetAttribute(textAttr), MessageBoxButtons.YesNo);
						if (r==DialogResult.No) state = sqStates.ready;
					}
				}
			}
			protected virtual void doGetInput() {state++;}
			protected virtual void doDnDistReq() { state++;}
			protected virtual void doDnDistResp() { state++;}
			protected virtual void doDnActionReq() { state++;}
			protected virtual void doDnActionResp() { state++;}
			protected virtual void doCheckReq() { state++;}
			protected virtual void doCheckResp() { state++;}
		}
		/// <summary>
		/// Writes 1 to parameter 22 at index "resetIdx,bsNr,bsSel", waits, then re-reads that
		/// parameter until it returns 0 or reports a parameter error.
		/// </summary>
		private class sequenceReset : sequence
		{
			int resetIdx;
			int resetWaitTime;
			int resetBsNr;
			int resetBsSel;
			double waitTime;
			public sequenceReset(FdtXmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg) :
				base(xe, commServer, arg)
			{
				resetIdx = DtmMethodsBase.IntParse(seqNode.GetAttribute("resetType"));
				resetWaitTime = DtmMethodsBase.IntParse(seqNode.GetAttribute("waitTime"));
				resetBsNr = DtmMethodsBase.IntParse(seqNode.GetAttribute("resetBsNr"));
				resetBsSel = DtmMethodsBase.IntParse(seqNode.GetAttribute("resetBsSel"));
				Text = arg.Dictionary.Text("3315");
			}
			/// <summary>
			/// Used internally by sequenceLeerprofil with no XML node, so no user question is asked
			/// and both extra index parts are zero.
			/// </summary>
			public sequenceReset(FdtXmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg, int waitTime, int resetIdx) :
				base(xe, commServer, arg)
			{
				this.resetIdx = resetIdx;
				resetWaitTime = waitTime;
				resetBsNr = 0;
				resetBsSel = 0;
				Text = arg.Dictionary.Text("3315");
			}
			protected override void doDnActionReq()
			{
				// A zero resetIdx, which is what an absent or zero resetType yields here, ends the
				// sequence with an error before anything is sent.
				if (resetIdx == 0)
				{
					setError("illegal reset value");
					return;
				}
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
				comm.AddParameter(1, 22, true, IndexBytes(string.Format("{0},{1},{2}", resetIdx, resetBsNr, resetBsSel)));
				comm.SetData(1, 1);
				state++;
			}
			protected override void doDnActionResp()
			{
				if (comm.PollAsync())
				{
					if (comm.GetCommStatus() == 0)
					{
						state = sqStates.checkReq;
						// Minimum wait is 10 seconds: a waitTime of 3 waits 10 s, a waitTime of 30
						// waits 30 s.
						int waitSeconds = resetWaitTime;
						if (waitSeconds < 10) waitSeconds = 10;
						waitTime = DateTime.Now.AddSeconds(waitSeconds).ToOADate();
					}
					else
					{
						setError(arg.Dictionary.Text("104"));
					}
				}
			}
			protected override void doCheckReq()
			{
				// Until the deadline passes, state stays checkReq, so each call is only a clock
				// comparison.
				if (DateTime.Now.ToOADate() > waitTime)
				{
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					comm.AddParameter(1, 22, true, IndexBytes(string.Format("{0},{1},{2}", resetIdx, resetBsNr, resetBsSel)));
					state++;
					// Clearing the deadline makes a later return to checkReq send the next read
					// right away.
					waitTime = 0;
				}
			}
			protected override void doCheckResp()
			{
				if (comm.PollAsync())
				{
					if (comm.GetCommStatus() == 0)
					{
						// A read that returns 0 means the reset finished; a non-zero value loops
						// back for another read. A parameter-level error also ends the sequence,
						// without setting an error.
						if (comm.GetParameterStatus(1) == 0)
						{
							if (comm.GetDataInt(1)==0)
							{
								state ++;
							}
							else
							{
								state = sqStates.checkReq;
							}
						}
						else
						{
							state++;
						}
					}
					else
					{
						setError(arg.Dictionary.Text("104"));
					}
				}
			}
		}
		/// <summary>
		/// Asks for a distance, writes it to parameter 18, triggers parameter 19 with 1, and polls
		/// parameter 19 until it reads 0 within one minute. It then runs an internal reset with
		/// resetIdx.
		/// </summary>
		private class sequenceLeerprofil : sequence
		{
			protected int distIdx;
			protected int IdxE19;
			protected double distanz;
			protected double bereitstellenTimeOut;
			protected bool doReset;
			protected int resetIdx;
			protected sequenceReset reset;
			public sequenceLeerprofil(FdtXmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg) :
				base(xe, commServer, arg)
			{
				distIdx = 5;
				IdxE19 = 5;
				resetIdx = 9;
				doReset = false;
				Text = arg.Dictionary.Text("178");
			}

			/// <summary>
			/// The dialog is modal; whatever Distance holds when it closes is sent in the next
			/// step.
			/// </summary>
			protected override void doGetInput()
			{
				DistanceInput di = new DistanceInput(arg.Context.SystemGuiLabel, arg.Dictionary.Text("userA_sId_344"), "m");
				di.ShowDialog();
				distanz = di.Distance;
				state++;
			}

			protected override void doDnDistReq()
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
				comm.AddParameter(1, 18, true, IndexBytes(string.Format("{0},0,45", distIdx)));
				comm.SetData(1, distanz.ToString());
				state ++;
			}
			protected override void doDnDistResp()
			{
				if (comm.PollAsync())
				{
					if (comm.GetCommStatus() == 0)
					{
						state++;
					}
					else
					{
						setError(arg.Dictionary.Text("104"));
					}
				}
			}
			protected override void doDnActionReq()
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
				comm.AddParameter(1, 19, true, IndexBytes(string.Format("{0}", IdxE19)));
				comm.SetData(1, 1);
				state++;
			}
			protected override void doDnActionResp()
			{
				if (comm.PollAsync())
				{
					if (comm.GetCommStatus() == 0)
					{
						state = sqStates.checkReq;
						// The one-minute limit counts from the trigger acknowledgement, not from
						// the start of the sequence.
						bereitstellenTimeOut = DateTime.Now.AddMinutes(1).ToOADate();
					}
					else
					{
						setError(arg.Dictionary.Text("104"));
					}
				}
			}
			/// <summary>
			/// No delay between reads; a new upload is issued on every call while the device still
			/// reports non-zero.
			/// </summary>
			protected override void doCheckReq()
			{
				comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
				comm.AddParameter(1, 19, true, IndexBytes(string.Format("{0}", IdxE19)));
				state++;
			}
			protected override void doCheckResp()
			{
				// Once the reset is under way, each call drives it one step, and its completion
				// and any error are passed up as this sequence's own.
				if (doReset)
				{
					reset.DoJob();
					if (reset.state == sqStates.ready)
					{
						state = sqStates.ready;
						if (reset.errorText != "") setError(reset.errorText);
					}
				}
				else
				{
					if (comm.PollAsync())
					{
						if (comm.GetCommStatus() == 0)
						{
							if (comm.GetDataInt(1) == 0)
							{
								// A wait of 1 second is raised to the reset's 10-second minimum.
								reset = new sequenceReset(null, commServer, arg, 1, resetIdx);
								doReset = true;
							}
							else
							{
								if (DateTime.Now.ToOADate() > bereitstellenTimeOut)
								{
									setError(arg.Dictionary.Text("104"));
								}
								else
								{
									state = sqStates.checkReq;
								}
							}
						}
						else
						{
							setError(arg.Dictionary.Text("104"));
						}
					}
				}
			}
		}
		/// <summary>
		/// Same steps as sequenceLeerprofil, only with other index values for the distance, trigger
		/// and reset parameters.
		/// </summary>
		private class sequenceKlingelspeicher : sequenceLeerprofil
		{
			public sequenceKlingelspeicher(FdtXmlElement xe, NetCommWrapper commServer, DtmMethodArgument arg) :
				base(xe, commServer, arg)
			{
				distIdx = 1;
				IdxE19 = 2;
				resetIdx = 2;
				doReset = false;
				Text = arg.Dictionary.Text("178");
			}
		}

		/// <summary>
		/// SpecificData "read" selects upload mode; any other value is parsed as the XML document
		/// to download, and LoadXml throws here if it is not well-formed.
		/// </summary>
		public CommJobHwExchangeP2(JobRequestData initData, 
			NetCommWrapper commServer, 
			InstanceVariables devData, 
			Parameters parList, 
			Transactions transactionsList, 
			DtmContext context,
			TextProvider dictionary)
			:
			base(initData, commServer, dictionary)
		{
			jobType = JobTypes.hardwareExchangeP2;
			state = States.notStarted;
			measTypeId = "";
			items = new ArrayList();
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.context = context;
			changedParameterList = new ArrayList();
			parameterDoc = new FdtXmlDocument();
			seq = null;
			bestelltextWaitTime = 0;
			detailsLoader = null;
			if (initData.SpecificData=="read")
			{
				mode = Modes.uploadTable;
			}
			else
			{
				mode = Modes.downloadTable;
				parameterDoc.LoadXml(initData.SpecificData);
			}
			textAttr = "textEN";
			// Language id 1031 selects the German text attributes, otherwise English is used.
			if (context.LanguageId == "1031") textAttr = "textDE";
		}

		protected override void doJob()
		{
			// Checked before the state switch on every call, so a cancel request ends the job from
			// any state.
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
					case States.notStarted: 
						progressData.StartPerc = 10;
						progressData.AddStep(1, 10, dictionary.Text("4214"));
						if (mode == Modes.uploadTable)
						{
							// loadServiceXml shows its own message. identJob is still null on this
							// first pass, so lastError gets the generic text.
							if (!loadServiceXml())
							{
								lastError = identJob != null ? identJob.GetLastError() : dictionary.Text("3341");
								state = States.doneError;							
								break;
							}
							progressData.AddStep(6, 50, dictionary.Text("103"));
							progressData.AddStep(13, 40, dictionary.Text("103"));
							
						}
						else
						{
							progressData.AddStep(10, 30, dictionary.Text("userB_sId_69"));
						}
						changedParameterList.Add("*");
						JobRequestData initData = new JobRequestData();
						// The ident job gets an empty request and is driven from baseDataResp
						// until it reports done.
						identJob = new CommJobDeviceIdent(initData, commServer, context, dictionary, context.DeviceTypeId);
						state = States.baseDataResp;
						break;
					case States.baseDataResp: 
						progress = progressData.GetProgressInfo((int)state, 1, jobType);
						identJob.DoJob();
						if (identJob.JobState == JobStates.done)
						{
							if (identJob.Success)
							{
								deviceInfo = identJob.GetOnlineInfoResult();
								ZalvarenSubDeviceId subDevType = new ZalvarenSubDeviceId(deviceInfo.SubDeviceType);
								// An upload on a P3 platform device ends successfully without
								// reading parameters; GetSpecificData then returns the loaded XML
								// as it is. A download to a P3 sub-device type is refused.
								if (deviceInfo.Plattform == "P3" && mode == Modes.uploadTable)
								{
									state = States.doneOk;
									break;
								}
								if (subDevType.Plattform == "P3" && mode == Modes.downloadTable)
								{
									state = States.doneError;
									break;
								}
								// son devices need parameter 29 at index 2 to choose between SON_S
								// and SON_L, and proTrac devices need indexes 0 and 6 for
								// hardwareExchangeMeasTypeProtrac. Other types map directly.
								if (subDevType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.son)
								{
									comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
									comm.AddParameter(1, 29, true, IndexBytes("2"));
									state = States.baseDataResp2;
								}
								else if (subDevType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
								{
									comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
									comm.AddParameter(1, 29, true, IndexBytes("0"));
									comm.AddParameter(2, 29, true, IndexBytes("6"));
									state = States.baseDataRespProtrac;
								}
								else
								{
									measTypeId = hardwareExchangeMeasType(0);
									state = States.checkType;
								}
							}
							else
							{
								// 4 is above the success range checked in GetSpecificData, so the
								// ident error is reported there.
								commStatus = 4;
								lastError = identJob.GetLastError();
								state = States.doneError;
							}
						}
						break;
					case States.baseDataResp2: 
						// PollAsync false means the reply is still pending; the state is kept and
						// polled again on the next call.
						if (!comm.PollAsync()) break;
						commStatus = comm.GetCommStatus();
						if (commStatus == 0)
						{
							measTypeId = hardwareExchangeMeasType(comm.GetDataInt(1));
							state = States.checkType;
						}
						else state = States.doneError;
						break;
					case States.baseDataRespProtrac: 
						if (!comm.PollAsync()) break;
						commStatus = comm.GetCommStatus();
						if (commStatus == 0)
						{
							measTypeId = hardwareExchangeMeasTypeProtrac(comm.GetDataInt(1), comm.GetDataInt(2));
							state = States.checkType;
						}
						else state = States.doneError;
						break;
					case States.checkType: 
						// The type id and firmware version are passed with the parameter document;
						// the job stops in doneError when the call returns false.
						PlicsMethods dtmMethods = new PlicsMethods();
						if (!dtmMethods.SelectServiceDtmDeviceNode(measTypeId, parameterDoc.Document, parameterDoc.NamespaceManager, deviceInfo.FirmwareVersion, context, dictionary))
						{
							state = States.doneError;
							break;
						}
						if (mode == Modes.uploadTable) state = States.readStandardParameterReq;
						else
						{
							ZalvarenSubDeviceId subDevType = new ZalvarenSubDeviceId(deviceInfo.SubDeviceType);
							if (subDevType.MeasType == ZalvarenSubDeviceId.MeasuringTypes.proTrac)
							{
								// Writes the current local date and time to parameter 68 at
								// indexes 4,0 to 4,5 in one packet. It then triggers parameter 20
								// at index 14 and polls it before the item list is built.
								state = States.writeDateProtrac1;
								DateTime dt = DateTime.Now;
								comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
								comm.AddParameter(1, 68, true, IndexBytes("4,0"));
								comm.SetData(1, dt.Year.ToString());
								comm.AddParameter(2, 68, true, IndexBytes("4,1"));
								comm.SetData(2, dt.Month.ToString());
								comm.AddParameter(3, 68, true, IndexBytes("4,2"));
								comm.SetData(3, dt.Day.ToString());
								comm.AddParameter(4, 68, true, IndexBytes("4,3"));
								comm.SetData(4, dt.Hour.ToString());
								comm.AddParameter(5, 68, true, IndexBytes("4,4"));
								comm.SetData(5, dt.Minute.ToString());
								comm.AddParameter(6, 68, true, IndexBytes("4,5"));
								comm.SetData(6, dt.Second.ToString());
							}
							else
							{
								state = States.writeStandardParameterReq;
								// Parameter and Sequence children are taken in document order,
								// which is the order they are written.
								foreach (FdtXmlElement xe in parameterDoc.SelectSingleElement("x:ServiceDTM").SelectElements("x:Devices/x:Device/*"))
								{
									if ((xe.Element.Name=="Parameter")||(xe.Element.Name=="Sequence"))
									{
										UdItem ud = new UdItem(1, xe, textAttr);
										items.Add(ud);
									}
								}
								itemNo = -1;
							}
						}
						break;
					case States.writeDateProtrac1: 
						// These two steps move on as soon as a reply arrives; its status is not
						// checked.
						if (comm.PollAsync())
						{
							state = States.writeDateProtrac2;
							comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
							comm.AddParameter(1, 20, true, IndexBytes("14"));
							comm.SetData(1, 1);
						}
						break;
					case States.writeDateProtrac2: 
						if (comm.PollAsync())
						{
							comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
							comm.AddParameter(1, 20, true, IndexBytes("14"));
							state = States.writeDateProtrac3;
						}
						break;
					case States.writeDateProtrac3: 
						if (comm.PollAsync())
						{
							commStatus = comm.GetCommStatus();
							if (commStatus == 0)
							{
								// Non-zero means the device is not finished yet: a new read is
								// queued and this state is polled again with no time limit.
								if (comm.GetDataInt(1)==0)
								{
									foreach (FdtXmlElement xe in parameterDoc.SelectSingleElement("x:ServiceDTM").SelectElements("x:Devices/x:Device/*"))
									{
										if ((xe.Element.Name == "Parameter") || (xe.Element.Name == "Sequence"))
										{
											UdItem ud = new UdItem(1, xe, textAttr);
											items.Add(ud);
										}
									}
									itemNo = -1;
									state = States.writeStandardParameterReq;
								}
								else
								{
									comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
									comm.AddParameter(1, 20, true, IndexBytes("14"));
								}
							}
							else
							{
								lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
								state = States.doneError;
							}
						}
						break;
					case States.readStandardParameterReq: 
						// Only Parameter elements are read, each with its own CommIdx in a single
						// upload packet; Sequence elements play no part in upload mode.
						int commIdx = 0;
						foreach (FdtXmlElement xe in parameterDoc.SelectSingleElement("x:ServiceDTM").SelectElements("x:Devices/x:Device/x:Parameter"))
						{
							UdItem ud = new UdItem(commIdx++, xe, textAttr);
							items.Add(ud);
						}
						comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
						for (int i = 0; i < items.Count; i++)
						{
							UdItem ud = items[i] as UdItem;
							comm.AddParameter(ud.CommIdx, ud.ParameterNo, true, IndexBytes(ud.VvoIndex));
						}
						state = States.readStandardParameterResp;
						break;
					case States.readStandardParameterResp: 
						progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);
						if (comm.PollAsync())
						{
							commStatus = comm.GetCommStatus();
							// Status 1 is accepted as a partial success: only parameters with
							// status 0 get value and source="device", the rest keep the values
							// from the file.
							if (commStatus == 0 || commStatus==1)
							{
								for (int i = 0; i < items.Count; i++)
								{
									UdItem ud = items[i] as UdItem;
									if (comm.GetParameterStatus(ud.CommIdx)==0)
									{
										ud.ParNode.SetAttribute("value", comm.GetDataString(ud.CommIdx));
										ud.ParNode.SetAttribute("source", "device");
									}
								}

								JobRequestData inData = new JobRequestData();
								inData.JobType = JobTypes.deviceDetails;
								// Namespaces not listed keep the current value, 20 unless it was
								// changed earlier.
								switch (context.FunctionNameSpace)
								{
									case "plics":
									case "protrac":
									case "P3":
										maxDetails = 20;
										break;
									case "MetScanPr":
										maxDetails = 4;
										break;
									case "PlicsRadioRTFunctions":
									case "plicsmobile":
										maxDetails = 8;
										break;
								}
								detailsLoader = new CommJobDeviceDetails(inData, commServer, dictionary, maxDetails.ToString(), context);
								state = States.loadDeviceDetails;
							}
							else
							{
								lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
								state = States.doneError;
							}
						}
						break;
					case States.loadDeviceDetails:
						detailsLoader.DoJob();
						// The loader reports percent, the progress helper takes a fraction, e.g.
						// 40 becomes 0.4.
						progress = progressData.GetProgressInfo((int)state, detailsLoader.Progress.Percent / 100.0, jobType);
						if (detailsLoader.JobState == JobStates.done)
						{
							// A failed details load still ends the job with doneOk; it only means
							// no detail parameters are added.
							if (detailsLoader.Success)
							{
								CommServiceResult r = new CommServiceResult();
								detailsLoader.GetSpecificData(ref r);
								addDeviceDetails(r.SpecificData.ToString());
							}
							state = States.doneOk;
						}
						break;
					// Each call handles one item and sets the state that waits for it; items that
					// need no device traffic leave the state here, so the next call moves on.
					case States.writeStandardParameterReq:
						itemNo++;
						if (itemNo < items.Count)
						{
							double prog = 0.0;
							string progText = "";
							UdItem ud = items[itemNo] as UdItem;
							// Progress is the share of items already passed, e.g. the third of 12
							// items gives 2/12, about 0.17.
							prog = itemNo / (double)items.Count;
							if (ud.ItemType == ItemTypes.parameter)
							{
								progText = ud.Text;
								if (!ud.ReadOnly)
								{
									// Writing parameter 116 sets a 10 s deadline for
									// modificationDate; every later write of 116, such as the
									// split detail texts, pushes it forward.
									if (ud.ParameterNo == 116)
									{
										bestelltextWaitTime = DateTime.Now.AddSeconds(10).ToOADate();
									}
									comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
									comm.AddParameter(ud.CommIdx, ud.ParameterNo, true, IndexBytes(ud.VvoIndex));
									comm.SetData(ud.CommIdx, ud.ParNode.GetAttribute("value"));
									state = States.writeStandardParameterResp;
									// Over PB the new address is stored in TargetAddress, and
									// after the write reply the connection switches to it and
									// reconnects; over other connections this is a plain write.
									if (ud.SequenceType == SequenceTypes.changePbAddress)
									{
										if (commServer.ConnectedViaPB())
										{
											devData.GetVariable("TargetAddress").ValueStr = ud.ParNode.GetAttribute("value");
											state = States.changeAddressResp;
										}
									}
								}
							}
							else
							{
								// Outside a HART connection a reconnect item does nothing and the
								// loop continues.
								if (ud.SequenceType == SequenceTypes.reconnect)
								{
									progText = ud.Text;
									if (commServer.ConnectedViaHart())
									{
										commServer.Reconnect();
										state = States.reconnectReq;
									}
								}
								else if (ud.SequenceType == SequenceTypes.pause)
								{
									progText = ud.Text;
									double seconds = 0.0;
									// A missing or empty waitTime gives 0 seconds, so the next
									// call already sees the deadline as passed.
									if (ud.ParNode.GetAttribute("waitTime") != null && ud.ParNode.GetAttribute("waitTime") !="")
										seconds = double.Parse(ud.ParNode.GetAttribute("waitTime"));
									pauseWaitTime = DateTime.Now.AddSeconds(seconds).ToOADate();
									state = States.pauseReq;
								}
								else
								{
									seq = sequence.NewSequence(ud.ParNode, ud.SequenceType, commServer, new DtmMethodArgument(devData, context, dictionary));
									if (seq!=null)
									{
										progText = seq.Text;
										state = States.sequence;
									}
									else
									{
										state = States.writeStandardParameterReq;
									}
								}
							}
							progress = progressData.GetProgressInfo(10, prog, jobType, progText);
						}
						else	state = States.modificationDate;
						break;
					case States.writeStandardParameterResp:
						if (comm.PollAsync())
						{
							UdItem ud = items[itemNo] as UdItem;
							commStatus = comm.GetCommStatus();
							// Status 1 records the parameter error and number in lastError but
							// continues, so the job can finish with Success true and a non-empty
							// lastError; any other non-zero status aborts.
							if (commStatus == 0)
							{
								state = States.writeStandardParameterReq;
							}
							else if (commStatus == 1)
							{
								state = States.writeStandardParameterReq;
								lastError += "\nE" + comm.GetParameterStatus(ud.CommIdx).ToString() + " Par:" + ud.ParameterNo.ToString();
							}
							else
							{
								lastError = "E" + comm.GetCommStatus().ToString() + "\n" + comm.GetErrorText();
								state = States.doneError;
							}
						}
						break;
					case States.reconnectReq:
						// After a reconnect one read of parameter 41 is sent, and its reply is
						// awaited before the next item, with its status ignored.
						comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
						comm.AddParameter(1, 41, true, IndexBytes("0,0"));
						state = States.reconnectResp;
						break;
					case States.reconnectResp:
						if (comm.PollAsync())
						{
							state = States.writeStandardParameterReq;
						}
						break;
					case States.pauseReq:
						if (DateTime.Now.ToOADate() > pauseWaitTime)
						{
							state = States.writeStandardParameterReq;
						}
						break;
					case States.changeAddressResp:
						if (comm.PollAsync())
						{
							// Uses the TargetAddress value set when the write was issued.
							commServer.SetAddress(devData);
							commServer.Reconnect();
							state = States.reconnectReq;
						}
						break;
					case States.sequence:
						seq.DoJob();
						if (seq.state == sequence.sqStates.ready)
						{
							if (seq.errorText=="") 
								state = States.writeStandardParameterReq;
							else
							{
								lastError = seq.errorText;
								state = States.doneError;
							}
						}
						break;
					case States.modificationDate:
						// With no parameter 116 written the deadline is 0 and this passes on the
						// first call.
						if (DateTime.Now.ToOADate() > bestelltextWaitTime)
						{
							modificationDate = new SpecialCommFunctionModificationDate(commServer, context,	SpecialCommFunctions.CommFunctionOperations.download,	devData, parList, transactionsList);
							state = States.waitingModificationDate;
						}
						break;
					case States.waitingModificationDate:
						modificationDate.DoJob();
						if (modificationDate.CommFunctionState == JobStates.done)
						{
							if (modificationDate.Success)
							{
								JobRequestData identRequest = new JobRequestData();
								identJob = new CommJobDeviceIdent(identRequest, commServer, context, dictionary, context.DeviceTypeId);
								state = States.reloadIdent;
							}
							else
							{
								lastError = "E" + modificationDate.CommStatus.ToString() + "\n" + modificationDate.ErrorMessage;
								state = States.doneError;
							}
						}
						break;
					case States.reloadIdent:
						identJob.DoJob();
						// A failed re-ident still ends the job successfully; deviceInfo then keeps
						// the values from the first identification.
						if (identJob.JobState == JobStates.done)
						{
							if (identJob.Success)
							{
								deviceInfo = identJob.GetOnlineInfoResult();
							}
							state = States.doneOk;
						}
						break;
					case States.doneOk: 
						progress = new ProgressInfo(jobType, "", 100, false);
						Success = true;
						jobDone = true;
						break;
					case States.doneError:
						progress = new ProgressInfo(jobType, "", 100, false);
						Success = false;
						jobDone = true;
						break;
				}
			}
		}
		/// <summary>
		/// Returns the document XML, the mode and a type check when commStatus is 0 or 1 and a
		/// device was identified. The check passes when the bus types match or both agree on being
		/// HART, and the measurement types match or the loaded type is undefined. For example, two
		/// HART devices with different BusType but the same MeasType pass. The verdict is written
		/// into deviceInfo itself.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			if (commStatus <= 1 && deviceInfo !=null) 
			{
				CsrHwExchange r = new CsrHwExchange();
				r.XmlRead = parameterDoc.Document.OuterXml;
				r.Download = (mode == Modes.downloadTable);
				ZalvarenSubDeviceId reading = new ZalvarenSubDeviceId(deviceInfo.SubDeviceType);
				ZalvarenSubDeviceId loadedDevice = new ZalvarenSubDeviceId(context.DeviceTypeId);
				deviceInfo.TypeCheckState = OnlineDeviceTypeInfo.TypeCheckInfo.checkedWrong;
				if (reading.BusType == loadedDevice.BusType || reading.IsHartDevice() == loadedDevice.IsHartDevice())
				{
					if (reading.MeasType == loadedDevice.MeasType || loadedDevice.MeasType==ZalvarenSubDeviceId.MeasuringTypes.undefined)
					{
						deviceInfo.TypeCheckState = OnlineDeviceTypeInfo.TypeCheckInfo.checkedOk;
					}
				}
				r.TypeInfo = deviceInfo;
				res.SpecificData = r;
			}
			else
			{
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}

		}
		/// <summary>
		/// Releases only the packet currently held in comm.
		/// </summary>
		public override void Release()
		{
			if (comm!=null)
			{
				comm.Release();
			}
		}
		public override InstanceVariables GetVariables()
		{
			return devData;
		}
		public override bool VariablesChanged
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// Loads xml\servicedtm.xml under the DTM path, reporting a load exception or an empty
		/// document in a message box and returning false.
		/// </summary>
		private bool loadServiceXml()
		{
			string fileName = Path.Combine(context.DtmPath, "xml\\servicedtm.xml");
			try
			{
				parameterDoc.Load(fileName);
			}
			catch (Exception ex)
			{
				context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("3341") + ": " + fileName + "\n" +ex.Message);
				return false;
			}
			if (parameterDoc.Document.DocumentElement == null)
			{
				context.SpecificFunctionContext.FdtExclamationBox(dictionary.Text("3341") + ": " + fileName);
				return false;
			}
			return true;
		}
		/// <summary>
		/// The first argument selects the device family and commType only matters for the last two
		/// branches, where 0 means HART. For example, (0xCB, 0) gives "MINITRAC31_HART", and an
		/// unlisted value with commType 1 gives "PROTRAC_PA_FF".
		/// </summary>
		public string hardwareExchangeMeasTypeProtrac(int deviceTypeP29, int commType)
		{
			string measTypeId = "PROTRAC_HART";
			switch (deviceTypeP29)
			{
				case 0xC4:
				case 0xD1:
				case 0xD3:
				case 0xDE:
				case 0xDF:
					measTypeId = "PROTRAC_HART_SIL";
					break;
				case 0xd2:
					measTypeId = "MINITRAC31_HART_SIL";
					break;
				case 0xCB: /*Minitrac31 Sonde*/
					if (commType == 0) measTypeId = "MINITRAC31_HART";
					else measTypeId = "MINITRAC31_PA_FF";
					break;
				default:
					if (commType == 0) measTypeId = "PROTRAC_HART";
					else measTypeId = "PROTRAC_PA_FF";
					break;
			}
			return measTypeId;

		}
		/// <summary>
		/// Needs deviceInfo from identification. sonType only refines son devices, 0 to SON_S, 1 to
		/// SON_L, anything else staying "SON". Met6xx devices map by exact sub-device type, and
		/// unlisted ones as well as the empty cases return "".
		/// </summary>
		public string hardwareExchangeMeasType(int sonType)
		{
			string measTypeId = "";
			ZalvarenSubDeviceId d = new ZalvarenSubDeviceId(deviceInfo.SubDeviceType);
			switch (d.MeasType)
			{
				case ZalvarenSubDeviceId.MeasuringTypes.puls: measTypeId = "PULS"; break;
				case ZalvarenSubDeviceId.MeasuringTypes.son: 
					measTypeId = "SON";
					if (sonType == 0) measTypeId = "SON_S";
					if (sonType == 1) measTypeId = "SON_L";
					break;
				case ZalvarenSubDeviceId.MeasuringTypes.barRel:
				case ZalvarenSubDeviceId.MeasuringTypes.barAbs: measTypeId = "BAR"; break;
				case ZalvarenSubDeviceId.MeasuringTypes.barDif: measTypeId = "DIF"; break;
				case ZalvarenSubDeviceId.MeasuringTypes.flex: measTypeId = "FLEX"; break;
				case ZalvarenSubDeviceId.MeasuringTypes.cap: measTypeId = "CAL"; break;
				case ZalvarenSubDeviceId.MeasuringTypes.proTrac: measTypeId = "PROTRAC"; break;
				case ZalvarenSubDeviceId.MeasuringTypes.Prad6x: measTypeId = "PLICSRADIO"; break;
				case ZalvarenSubDeviceId.MeasuringTypes.Met6xx:
					if (deviceInfo.SubDeviceType == "160761" || 
						deviceInfo.SubDeviceType == "160762") measTypeId = "PLICSMOBILE";
					if (deviceInfo.SubDeviceType == "160763") measTypeId = "PLICSMOBILE80";
					if (deviceInfo.SubDeviceType == "160770") measTypeId = "MODBUS";
					if (deviceInfo.SubDeviceType == "160820") measTypeId = "DIS80";
					break;
				case ZalvarenSubDeviceId.MeasuringTypes.undefined:
				case ZalvarenSubDeviceId.MeasuringTypes.USB:
				case ZalvarenSubDeviceId.MeasuringTypes.iotTerminal:
				case ZalvarenSubDeviceId.MeasuringTypes.Ble:
					break;
			}
			return measTypeId;
		}

		/// <summary>
		/// Reads ColA and ColB attributes for rows 0 to maxDetails-1 from the root DeviceDetails
		/// element and stores them as columns 0 and 1. A missing attribute reads as an empty
		/// string, which clears that detail.
		/// </summary>
		private void addDeviceDetails(string detailsXml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(detailsXml);
			XmlElement el = (XmlElement)doc.SelectSingleNode("DeviceDetails");
			for (int row=0; row< maxDetails; row++)
			{
				string detail = el.GetAttribute("ColA" + row.ToString());
				addDetailTxt(row, 0, detail);
				detail = el.GetAttribute("ColB" + row.ToString());
				addDetailTxt(row, 1, detail);
			}
		}
		/// <summary>
		/// Splits the text into 16-character chunks stored in Bestelltexte.E116.I(row;col;i),
		/// creating missing elements. The loop stops after writing an empty chunk or after four
		/// chunks. For example, 40 characters fill i=0..2 with 16, 16 and 8 and clear i=3, while 70
		/// characters fill i=0..3 and drop the last 6.
		/// </summary>
		private void addDetailTxt(int row, int col, string txt)
		{

			int i = 0;
			while (true)
			{
				string txt1;
				if (txt.Length > 16)
				{
					txt1 = txt.Substring(0,16);
					txt = txt.Substring(16);
				}
				else
				{
					txt1 = txt;
					txt = "";
				}

				// This id parses in UdItem to parameter 116 with index "row,col,i", so a later
				// download writes these elements like any other parameter and triggers the 116
				// wait.
				string id = string.Format("Bestelltexte.E116.I({0};{1};{2})", row, col, i);
				FdtXmlElement xe = parameterDoc.SelectSingleElement(string.Format("x:ServiceDTM/x:Devices/x:Device/x:Parameter[@id=\"{0}\"]", id));
				if (xe == null)
				{
					// The re-select after appending relies on this namespace matching the one the
					// x: prefix is bound to in the document's namespace manager.
					XmlElement xenew = parameterDoc.Document.CreateElement("Parameter", "x-schema:ServiceDtmSchema.xml");
					xenew.SetAttribute("id", id);
					xenew.SetAttribute("type", "ascii");
					xenew.SetAttribute("source", "device");
					xenew.SetAttribute("downloadOrder", "0");
					xenew.SetAttribute("textDE", "Sensormerkmale");
					xenew.SetAttribute("textEN", "Sensor details");
					parameterDoc.SelectSingleElement("x:ServiceDTM/x:Devices/x:Device").Element.AppendChild(xenew);
					xe = parameterDoc.SelectSingleElement(string.Format("x:ServiceDTM/x:Devices/x:Device/x:Parameter[@id=\"{0}\"]", id));
				}
				xe.Element.SetAttribute("value", txt1);
				i++;
				if (txt1 == "") break;
				if (i > 3) break;
			}
		}
	}

}
