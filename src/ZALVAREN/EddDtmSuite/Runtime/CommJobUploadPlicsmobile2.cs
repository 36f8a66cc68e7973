/*
 * Reads a device's configuration into the instance variables through a polled state machine, where
 * each doJob call advances at most one step. It first loads the device's change counters. From
 * them it decides which standard parameters and which EB, FB, MB, CB and PB block parameters must
 * be read, sends each group as one upload packet and copies the replies into devData. Three files
 * follow, each loaded only when its change counter or its parameters differ, then the modification
 * date unless this upload reloads after a download. A closing step runs the collected post-read
 * actions, stores the device counters in devData and clears the modified flags.
 */
using System;
using System.Collections;
using System.Diagnostics;


using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Callers drive the job by calling doJob repeatedly until jobDone is set. Only one packet or
	/// helper function is in flight at a time, and its results are read back in the state that
	/// follows the one that started it.
	/// </summary>
	public class CommJobUploadPlicsmobile2 : CommJob
	{			
        
		/// <summary>
		/// States run roughly in declaration order: base data, standard parameters, MB base data,
		/// then the EB, FB, MB, CB and PB block parameters, the three files and the modification
		/// date. Each init state builds a packet and the matching wait state polls it. An init
		/// state that queued nothing jumps straight to the next init state, so its packet is never
		/// polled.
		/// </summary>
		private enum States
		{
			notStarted,
			waitingBaseData,
			standardParameter,
            waitingStandardParameter,
			initBlockGrunddaten,
			waitBlockGrunddaten,
			initBlockParameterEB,
			initBlockParameterFB,
			initBlockParameterMB,
			initBlockParameterCB,
			initBlockParameterPB,
			waitBlockParameterEB,
            waitBlockParameterFB,
			waitBlockParameterMB,
			waitBlockParameterCB,
            waitBlockParameterPB,
            initFile1,
            initFile2,
            initFile3,
            waitFile1,
            waitFile2,
            waitFile3,
            initChange,
            waitChange,
            modificationDate,
            waitingModificationDate,
            doneOK,
            doneError
		}

		/// <summary>
		/// The step doJob switches on; every call handles exactly this one state.
		/// </summary>
		private States state;
		/// <summary>
		/// Status of the last polled packet. GetSpecificData reports it, and a failure inside a
		/// helper function does not update it.
		/// </summary>
		private int commStatus;
        private string deviceName;

		//member variables
		private CommPacket comm;
		
		/// <summary>
		/// Device and instance counters per counter name; replaced by the loader's list once base
		/// data has been read successfully.
		/// </summary>
		private ChangeCounterArrayList changeCounters;
		
		/// <summary>
		/// Items queued in the current packet. Each item's index is the packet index it was added
		/// under, so the wait states read the replies back by position.
		/// </summary>
		private ArrayList items;
        /// <summary>
        /// Names of post-read functions taken from the parameters being read, held without
        /// duplicates and invoked in doneOK.
        /// </summary>
        private ArrayList postReadActions;

		private InstanceVariables	devData;
		/// <summary>
		/// Snapshot of devData from before the upload, compared with the MB and CB change counters
		/// and with the old block root counters to find blocks that changed.
		/// </summary>
		private InstanceVariables	devDataOld;
		Parameters					parList;
		Transactions				transactionsList;
		
		DtmContext					context;

        SpecialCommFunctionLintable lintab;
        SpecialCommFunctionChangeCounterMet changeCounterLoader;
        SpecialCommFunctionModificationDate modificationDate;
        SpecialCommFunctionFileLoader fileLoader;

        /// <summary>
        /// Set once base data is in: true when any block of that type needs a full reload. PB has
        /// no such flag.
        /// </summary>
        bool ebUploadRequired;
        bool fbUploadRequired;
        bool mbUploadRequired;
        bool cbUploadRequired;
        /// <summary>
        /// Null for a plain upload; after a download it holds the changed parameter names, where
        /// "*" stands for all of them.
        /// </summary>
        ArrayList changedParameterList;
        /// <summary>
        /// True when a changed parameter list was given. It lets UploadException value 2 skip
        /// parameters and skips reading the modification date.
        /// </summary>
        bool reloadAfterDownload;

        /// <summary>
        /// Serial number held before this upload, passed to the serial number check in doneOK.
        /// </summary>
        private string serialNumberOld;

		public CommJobUploadPlicsmobile2(JobRequestData initData,
				NetCommWrapper commServer,
				InstanceVariables devData,
				Parameters parList,
				Transactions transactionsList,
				DtmContext context,
				TextProvider dictionary,
                ArrayList changedParameterList) : base(initData,commServer,dictionary)
		{
            this.jobType = JobTypes.uploadGui;

            
			state = States.notStarted;
			deviceName = "";
			
			//member variables
			changeCounters = new ChangeCounterArrayList();
			
			items = new ArrayList();
			postReadActions = new ArrayList();
			this.devData = devData;
			// The Serialize/DeSerialize round trip keeps the pre-upload values for the later
			// change comparisons.
			this.devDataOld = InstanceVariables.DeSerialize(devData.Serialize());
			
			this.parList = parList;
			this.transactionsList = transactionsList;

			this.context = context;

			this.lintab = null;

            this.changedParameterList = changedParameterList;

            // Any non-null list, even an empty one, turns this job into a reload after download.
            reloadAfterDownload = changedParameterList != null;
		}
	
		protected override void doJob()
		{
            // A cancel request ends the job on the next call, whatever state it is in.
            if (releaseRequest)
            {
				state = States.doneError;
				lastError = "Canceled";
				Success = false;
				jobDone = true;
				return;
			}

			switch (state)
			{
			    case States.notStarted:
                    Success = true;
					postReadActions = new ArrayList();
                    // The step weights registered in this state sum to 70 (5 + 30 + 10 + 5×2 +
                    // 3×5); each wait state reports progress under its own step.
                    progressData.StartPerc = 10; // bereits 10% verwendet für Config lesen
                    progressData.AddStep((int)States.waitingBaseData, 5, dictionary.Text("3354"));
                    progressData.AddStep((int)States.waitingStandardParameter, 30, dictionary.Text("3354"));
                    progressData.AddStep((int)States.waitBlockGrunddaten, 10, dictionary.Text("3354"));
                    progressData.AddStep((int)States.waitBlockParameterEB, 2, dictionary.Text("3354"));
                    progressData.AddStep((int)States.waitBlockParameterFB, 2, dictionary.Text("3354"));
                    progressData.AddStep((int)States.waitBlockParameterMB, 2, dictionary.Text("3354"));
                    progressData.AddStep((int)States.waitBlockParameterCB, 2, dictionary.Text("3354"));
                    progressData.AddStep((int)States.waitBlockParameterPB, 2, dictionary.Text("3354"));
                    // vorbereiten: Variable löschen, ChangeCounter auf 0
                    DtmMethodsBase.PrepareForChangedSerialnumber(devData,context.OnlineInfo.SerialNumber,context);

                    ZalvarenSubDeviceId id = new ZalvarenSubDeviceId(context.DeviceTypeId);

                    progressData.AddStep((int)States.waitFile1, 5, dictionary.Text("4359"));
                    progressData.AddStep((int)States.waitFile2, 5, dictionary.Text("4359"));

                    progressData.AddStep((int)States.waitFile3, 5, dictionary.Text("4359"));

                    // The firmware version comes from the online info rather than from a packet,
                    // so it and the sub-device type are marked loaded before anything is read.
                    devData.GetVariable("FirmwareVersion").ValueStr = context.OnlineInfo.FirmwareVersion.ToString();
                    devData.GetVariable("FirmwareVersion").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    devData.GetVariable("SubDeviceType").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
                    serialNumberOld = devData.GetVariable("Serialnumber").ValueStr;
					// The loader does the change counter exchange itself; this job only pumps it
					// in waitingBaseData.
					changeCounterLoader = new SpecialCommFunctionChangeCounterMet(commServer,context,SpecialCommFunctions.CommFunctionOperations.upload,devData,parList,transactionsList);
					state = States.waitingBaseData;
					break;
				case States.waitingBaseData:
					progress = progressData.GetProgressInfo((int)state,changeCounterLoader.Progress,this.jobType);
					// One loader step per call; the state stays here until the loader reports
					// done.
					changeCounterLoader.DoJob();
					if (changeCounterLoader.CommFunctionState == JobStates.done)
					{
						if (changeCounterLoader.Success)
						{
							changeCounters = changeCounterLoader.ChangeCounterList;
							state = States.standardParameter;
                            // These flags are computed before checkChangeCounterAfterDownload
                            // resets statuses. The reset therefore leaves the flags alone but does
                            // influence the later validity checks in getUploadItemList and
                            // getBlockParameterList.
                            ebUploadRequired = blockUploadRequired("EB");
                            fbUploadRequired = blockUploadRequired("FB");
                            mbUploadRequired = blockUploadRequired("MB");
                            cbUploadRequired = blockUploadRequired("CB");
                            if (changedParameterList != null)
                                checkChangeCounterAfterDownload();
						}
						else
						{
							// The error text is "E" plus the status, a newline and the message;
							// for example, status 5 gives "E5" followed by the loader's message.
							lastError = "E" + changeCounterLoader.CommStatus.ToString()+ "\n" + changeCounterLoader.ErrorMessage;
							state = States.doneError;
						}
					}
					break;
				case States.standardParameter:
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    // Passing false takes every item chosen for reading, not only those referenced
                    // by index variables.
                    items = getUploadItemList(false); // alle Variablen addieren
                    for (int i = 0; i < items.Count; i++)
                    {
                        // getUploadItemList only returns items whose transaction is a
                        // VvoTransaction, so this cast holds.
                        upDownloadItem it = items[i] as upDownloadItem;
                        VvoTransaction vvoTrans = it.LinkedTransaction as VvoTransaction;
                        comm.AddParameter(it.CommIndex,vvoTrans.Number, vvoTrans.Escape==1,it.VvoIndex);
                    }
                    state = States.waitingStandardParameter;
					break;
				case States.waitingStandardParameter:
                    progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), this.jobType);
                    // PollAsync returns true once the packet has finished; until then only the
                    // progress is refreshed on each call.
                    if (comm.PollAsync())
                    {
                        commStatus = comm.GetCommStatus();
                        // A device-side error code also counts as a finished read; only other
                        // statuses end the job with an error.
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK ||
							commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                        {
                            for (int i = 0; i < items.Count; i++)
                            {
                                upDownloadItem it = items[i] as upDownloadItem;
                                it.SetVariables(comm, devData, context, dictionary, parList);
                            }
                            state = States.initBlockGrunddaten;
                        }
                        else
                        {
							lastError = "E" + comm.GetCommStatus().ToString()+ "\n" + comm.GetErrorText();
							state = States.doneError;
						}
					}
					break;
				case States.initBlockGrunddaten:
					// counter is both the number of queued entries and the packet index of the
					// next one.
					int counter = 0;

					MetScanPrMethods f = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

					items.Clear();
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					// Only when the MB counters differ: type, mode selection and change counter of
					// every existing MB are queued, three entries per block, so the MB blocks can
					// be rebuilt to match the device.
					if (mbUploadRequired)
					{
						string blockType = "MB";
						// The range runs to MaxMbCount + 1; with MaxMbCount 15 it covers blocks 1
						// to 16.
						for (int no = 1; no <= devData.GetVariable("MaxMbCount").ValueInt + 1; no++)
						{
							DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, no, parList);
							if (devData.GetVariable("MbType", blockType, no) != null)
							{							
								addParameterToItemList("MbType", blockType, no, counter++);
								addParameterToItemList("MbModeSel", blockType, no, counter++);
								addParameterToItemList("MbChangeCounter", blockType, no, counter++);
							}
						}
					}
					// With MB not required the packet stays empty but is still polled before the
					// job moves on.
					state = States.waitBlockGrunddaten;
					break;
				case States.waitBlockGrunddaten:
					progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), this.jobType);
					if (comm.PollAsync())
					{
						f = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
						
						counter = 0;
						commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK ||
							commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                        {
							if (mbUploadRequired)
							{
								string blockType = "MB";
								// This loop must visit the same numbers and skip the same missing
								// blocks as initBlockGrunddaten, because it takes the three items
								// of each block from items by position.
								for (int no = 1; no <= devData.GetVariable("MaxMbCount").ValueInt + 1; no++)
								{
									if (devData.GetVariable("MbType", blockType, no) == null)
										continue;
									upDownloadItem item1 = items[counter++] as upDownloadItem;
									// The raw MbType and MbModeSel values go to GetNewMbBlock
									// before any variable is written.
									int mask = comm.GetDataInt(item1.CommIndex);
									upDownloadItem item2 = items[counter++] as upDownloadItem;
									int value = comm.GetDataInt(item2.CommIndex);
									upDownloadItem item3 = items[counter++] as upDownloadItem;
									// Block 16 keeps its structure. Every other block is rebuilt
									// from mask and value first, so the three variable writes
									// below land in the rebuilt block.
									if (no != 16)
									{
										BlockBuilder mb = new BlockBuilder(devData, parList);
										mb.CreateBlock(no, MetScanPrMethods.GetNewMbBlock(mask, value));
									}

									item1.SetVariables(comm, devData, context, dictionary, parList);
									item2.SetVariables(comm, devData, context, dictionary, parList);
									item3.SetVariables(comm, devData, context, dictionary, parList);
								}
							}
							state = States.initBlockParameterEB;
                        }
                        else
                        {
							lastError = "E" + comm.GetCommStatus().ToString()+ "\n" + comm.GetErrorText();
							state = States.doneError;
						}
					}
					break;
				case States.initBlockParameterEB:
					counter = 0;
					items.Clear();
					string bt = "EB";
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					f = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
					// EB numbers run from 1 to MaxEbCount, without the extra block that FB and MB
					// include.
					for (int no = 1; no <= devData.GetVariable("MaxEbCount").ValueInt; no++)
					{
						// Activity is tested with the item number that ItemNoFromBlockNo gives for
						// this block number.
						if (f.IsMstActive(new DtmMethodArgument(devData, context, dictionary, f.ItemNoFromBlockNo(no,"FB",context.DeviceTypeId), parList)))
						{
							bool valid = true;
							ArrayList names = getBlockParameterList(false, bt, new DtmMethodArgument(devData, context, dictionary, no, parList), ref valid);
							// An active block is read whole when any of its variables is not fully
							// loaded or when any EB needs a reload.
							if (!valid || ebUploadRequired)
							{
								for (int i = 0; i < names.Count; i++)
								{
									addParameterToItemList(names[i].ToString(), bt, no, counter++);
								}
							}
						}
						else
						{
							// Block nicht aktiv, Variablen von Block abrufen und ungültig setzen
							bool valid = true;
							ArrayList names =
								getBlockParameterList(false, bt, new DtmMethodArgument(devData, context, dictionary, no, parList), ref valid);

							for (int i = 0; i < names.Count; i++)
							{
								// Inactive blocks are not read. EbValueSel_ values become 255,
								// EbUnitSel_0 to EbUnitSel_7 become 0, and all become default
								// data, so the block counts as invalid and is read in full once it
								// is active again.
								if (names[i].ToString().Substring(0,11) == "EbValueSel_")
									devData.GetVariable(names[i].ToString(), bt, no).ValueInt = 255;
								devData.GetVariable(names[i].ToString(), bt, no).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;
							}

							for (int ee = 0; ee <= 7; ee++)
							{
								devData.GetVariable("EbUnitSel_" + ee.ToString(), "EB", no).ValueInt = 0;
								devData.GetVariable("EbUnitSel_" + ee.ToString(), "EB", no).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;
							}
						}
					}

					// With no entries queued the packet is skipped and never polled.
					if (counter > 0)
						state = States.waitBlockParameterEB;
					else
						state = States.initBlockParameterFB;
					break;
				case States.initBlockParameterFB:
					counter = 0;
					items.Clear();
					bt = "FB";
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

					f = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;

					// FB numbers run to MaxFbCount + 1, one block beyond the count.
					for (int no = 1; no <= devData.GetVariable("MaxFbCount").ValueInt + 1; no++)
					{
						if (f.IsMstActive(new DtmMethodArgument(devData, context, dictionary, f.ItemNoFromBlockNo(no,"FB",context.DeviceTypeId), parList)))
						{
							bool valid = true;

							ArrayList names = getBlockParameterList(false, bt, new DtmMethodArgument(devData, context, dictionary, no, parList), ref valid);
							if (!valid || fbUploadRequired)
							{
								for (int i = 0; i < names.Count; i++)
								{
									addParameterToItemList(names[i].ToString(), bt, no, counter++);
								}
							}
						}
						else
						{
							// Block nicht aktiv, Variablen von Block abrufen und ungültig setzen
							bool valid = true;
							ArrayList names =
								getBlockParameterList(false, bt, new DtmMethodArgument(devData, context, dictionary, no, parList), ref valid);

							// An inactive FB is only demoted to default data when at least one of
							// its variables was already not fully loaded.
							if (!valid)
							{
								for (int i = 0; i < names.Count; i++)
								{
									devData.GetVariable(names[i].ToString(), bt, no).Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.defaultData;
								}
							}
						}
					}

					if (counter > 0)
						state = States.waitBlockParameterFB;
					else
						state = States.initBlockParameterMB;

					break;
				case States.initBlockParameterMB:
					f = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as MetScanPrMethods;
					counter = 0;
					items.Clear();
					bt = "MB";
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

                    // The per-block counter variable; MB numbers without it are skipped.
                    string transName = "MbChangeCounter";
					for (int no = 1; no <= devData.GetVariable("MaxMbCount").ValueInt + 1; no++)
					{
						DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, no, parList);
						if (devData.GetVariable(transName, bt, no) != null)
						{
							// Compares the MB change counter, freshly read in waitBlockGrunddaten
							// when MB was required, with its pre-upload value. A changed counter
							// or any unloaded variable reloads the whole block.
							bool paramChanged = devData.GetVariable(transName, bt, no).ValueInt != devDataOld.GetVariable(transName, bt, no).ValueInt;
							bool valid = true;
							ArrayList names = getBlockParameterList(false, bt, arg, ref valid);
							if (!valid || paramChanged)
							{
								for (int i = 0; i < names.Count; i++)
								{
									addParameterToItemList(names[i].ToString(), bt, no, counter++);
								}
							}
						}
					}
					if (counter > 0)
						state = States.waitBlockParameterMB;
					else
						state = States.initBlockParameterCB;
					break;
				case States.initBlockParameterCB:
					counter = 0;
					items.Clear();
					bt = "CB";
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					transName = "CbChangeCounter";
					// CB numbers run from 1 to MaxCbCount, without the extra block.
					for (int no = 1; no <= devData.GetVariable("MaxCbCount").ValueInt; no++)
					{
						DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, no, parList);
						if (devData.GetVariable(transName, bt, no) != null)
						{
							// Same rule as MB: a CbChangeCounter that differs from the snapshot,
							// or any unloaded variable, reloads the whole block.
							bool paramChanged = devData.GetVariable(transName, bt, no).ValueInt != devDataOld.GetVariable(transName, bt, no).ValueInt;
							bool valid = true;
							ArrayList names = getBlockParameterList(false, bt, arg, ref valid);
							if (!valid || paramChanged)
							{
								for (int i = 0; i < names.Count; i++)
								{
									addParameterToItemList(names[i].ToString(), bt, no, counter++);
								}
							}
						}
					}
					if (counter > 0)
						state = States.waitBlockParameterCB;
					else
						state = States.initBlockParameterPB;
					break;
				case States.initBlockParameterPB:
					counter = 0;
					items.Clear();
					bt = "PB"; // immer nach PB.mab.15 (block 16)
					// PB is read only as block 16.
					int no2 = 16; 
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					// This stays false, so PB is reread only when one of its variables is not
					// fully loaded.
					bool paramChanged2 = false;
					DtmMethodArgument arg2 = new DtmMethodArgument(devData, context, dictionary, no2, parList);
					bool valid2 = true;
					ArrayList names2 = getBlockParameterList(false, bt, arg2, ref valid2);
					if (!valid2 || paramChanged2)
					{
						for (int i = 0; i < names2.Count; i++)
						{
							addParameterToItemList(names2[i].ToString(), bt, no2, counter++);
						}
					}						
					if (counter > 0)
						state = States.waitBlockParameterPB;
					else
						state = States.initFile1;
					break;
				case States.waitBlockParameterEB:
				case States.waitBlockParameterFB:
				case States.waitBlockParameterMB:
				case States.waitBlockParameterCB:
				case States.waitBlockParameterPB:
					// One wait state serves all five block packets. The inner switch picks the
					// next init state from the state being waited on.
					progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), this.jobType);
					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
                        if (commStatus == (int)NetCommWrapper.VVOCommState.OK ||
							commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode)
                        {
							for (int i = 0; i < items.Count; i++)
							{
								upDownloadItem item = items[i] as upDownloadItem;
								item.SetVariables(comm, devData, context, dictionary, parList);
							}
							// The block chain runs EB, FB, MB, CB, PB and then the first file.
							switch (state)
							{
							case States.waitBlockParameterEB:
								state = States.initBlockParameterFB;
								break;
							case States.waitBlockParameterFB:
								state = States.initBlockParameterMB;
								break;
							case States.waitBlockParameterMB:
								state = States.initBlockParameterCB;
								break;
							case States.waitBlockParameterCB:
								state = States.initBlockParameterPB;
								break;
							case States.waitBlockParameterPB:
								state = States.initFile1;
								break;
							}
                        }
                        else
                        {
							lastError = "E" + comm.GetCommStatus().ToString()+ "\n" + comm.GetErrorText();
							state = States.doneError;
						}
					}
					break;

                case States.initFile1:
                    bt = "file1";
                    int fileNo = 1;
                    comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
					string cct = "ChangeCounterFile1";
					fileLoader = new SpecialCommFunctionFileLoader(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList, fileNo);
                    // The file counter is looked up by name; without it the file is skipped.
                    ChangeCounter cc1 = changeCounters.GetItem(cct);
                    if (cc1 != null)
                    {
                        // The file is loaded when the loader reports changed parameters or when
                        // this file's counter is not equal.
                        if (fileLoader.ParamChanged() || !cc1.IsEqual())
                            state = States.waitFile1;
                        else
                            state = States.initFile2;
                    }
                    else
                        state = States.initFile2;
                    break;
                case States.waitFile1:
                    progress = progressData.GetProgressInfo((int)state, fileLoader.Progress, this.jobType);
                    // The loader is pumped once per call; a failed load ends the job through
                    // doneError.
                    fileLoader.DoJob();
                    if (fileLoader.CommFunctionState == JobStates.done)
                    {
                        if (fileLoader.Success)
                            state = States.initFile2;
                        else
                            state = States.doneError;
                    }
                    break;

                case States.initFile2:
                    // Files 2 and 3 follow the same steps as file 1, each with its own counter
                    // name and file number.
                    bt = "file2";
                    fileNo = 2;
					cct = "ChangeCounterFile2";
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    fileLoader = new SpecialCommFunctionFileLoader(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList, fileNo);
                    ChangeCounter cc2 = changeCounters.GetItem(cct);
                    if (cc2 != null)
                    {
                        if (fileLoader.ParamChanged() || !cc2.IsEqual())
                            state = States.waitFile2;
                        else
                            state = States.initFile3;
                    }
                    else
                        state = States.initFile3;
                    break;
                case States.waitFile2:
                    progress = progressData.GetProgressInfo((int)state, fileLoader.Progress, this.jobType);
                    fileLoader.DoJob();
                    if (fileLoader.CommFunctionState == JobStates.done)
                    {
                        if (fileLoader.Success)
                            state = States.initFile3;
                        else
                            state = States.doneError;
                    }
                    break;

                case States.initFile3:
                    bt = "file3";
                    fileNo = 3;
					cct = "ChangeCounterFile3";
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
                    fileLoader = new SpecialCommFunctionFileLoader(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList, fileNo);
                    ChangeCounter cc3 = changeCounters.GetItem(cct);
                    if (cc3 != null)
                    {
                        if (fileLoader.ParamChanged() || !cc3.IsEqual())
                            state = States.waitFile3;
                        else
                            state = States.modificationDate;
                    }
                    else
                        state = States.modificationDate;
                    break;
                case States.waitFile3:
                    progress = progressData.GetProgressInfo((int)state, fileLoader.Progress, this.jobType);
                    fileLoader.DoJob();
                    if (fileLoader.CommFunctionState == JobStates.done)
                    {
                        if (fileLoader.Success)
                            state = States.modificationDate;
                        else
                            state = States.doneError;
                    }
                    break;

                case States.modificationDate:
                    // On a reload after a download the modification date is not read and the job
                    // finishes straight away.
                    if (!reloadAfterDownload)
                    {
                        modificationDate = new SpecialCommFunctionModificationDate(commServer, context, SpecialCommFunctions.CommFunctionOperations.upload, devData, parList, transactionsList);
                        state = States.waitingModificationDate;
                    }
                    else
                    {
                        state = States.doneOK;
                    }
                    break;
                case States.waitingModificationDate:
                    // Pumped once per call, like the other helper functions.
                    modificationDate.DoJob();
                    if (modificationDate.CommFunctionState == JobStates.done)
                    {
                        if (modificationDate.Success)
                        {
                            state = States.doneOK;
                        }
                        else
                        {
                            lastError = "E" + modificationDate.CommStatus.ToString() + "\n" + modificationDate.ErrorMessage;
                            state = States.doneError;
                        }
                    }
                    break;

                case States.doneOK:
                    // Block number 0 is passed for the device-wide functions below.
                    DtmMethodArgument arg3 = new DtmMethodArgument(devData, context, dictionary, 0, parList);
                    Plicsmobile2Functions f1 = new Plicsmobile2Functions();
					// Each collected post-read action is invoked by name once, in the order first
					// met.
					for (int i=0;i <postReadActions.Count; i++)
                        f1.InvokeFunction((string)postReadActions[i], arg3, null);

                    f1.GetPppModemApnPostUpload(arg3);

                    // Compares the serial number stored before the upload with the one now in
                    // devData.
                    f1.PostReadCheckSerialNumber(serialNumberOld, arg3);

                    // Runs over FB 1 to MaxFbCount only; the sensor address pre-edit is applied to
                    // active blocks only.
                    for (int no = 1; no <= devData.GetVariable("MaxFbCount").ValueInt; no++)
                    {
                        DtmMethodArgument arg5 = new DtmMethodArgument(devData, context, dictionary, f1.ItemNoFromBlockNo(no, "FB", context.DeviceTypeId), parList);
                        if (f1.IsMstActive(arg5))
                        {
                            f1.PreEditFbSensorAddess(arg5);
                        }
                    }

                    // ChangeCounter einstellen
                    for (int i=0;i < changeCounters.Count; i++)
                    {
                        // Each counter's device value is written into the variable named after it
                        // and marked loaded, so devData holds the counters the device reported.
                        ChangeCounter cc = changeCounters[i] as ChangeCounter;
						InstanceVariable vs = devData.GetVariable(cc.Name);
						if (vs != null)
						{
							vs.ValueLong = cc.CounterDevice;
							vs.Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
						}
                    }

                    // The protection states are written to key storage found under the context's
                    // client path.
                    KeyStorage keyStorage = new KeyStorage(context.ToolsMyZalvarenClientPath);
                    keyStorage.WriteProtectionState(f1.GetKeyStorageProtectionStates(arg3));

					// Reset last, so the values written during the upload are not flagged as
					// modified.
					devData.ResetModified();
                    Success = true;
                    progress = new ProgressInfo(this.jobType, "", 100, false);
                    jobDone = true;
                    break;
                case States.doneError:
                    this.Success = false;
                    progress = new ProgressInfo(this.jobType, "", 100, false);
                    jobDone = true;
                    break;
                default:
                    break;
            }
        }

		public override void Release()
		{

            // Cancels the running helper and releases the current packet; either may be null when
            // nothing was started.
            if (this.lintab != null)
            {
                lintab.Cancel();
            }
            if (comm != null)
            {
                comm.Release();
            }

		}

		public override void GetSpecificData(ref CommServiceResult res)
		{
			// Any nonzero status from the last packet is reported as an error, and so is a job that
			// failed elsewhere.
			if (commStatus == 0 && Success)
			{
				// On success the result carries the job's device name and no error info.
				CsrUpDownload spCsr = new CsrUpDownload();
				spCsr.DeviceName = deviceName;
				res.SpecificData = spCsr;
			}
			else
			{
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}

		public override InstanceVariables GetVariables()
		{
			return devData;
		}

		/// <summary>
		/// Returns True if GetVariables.Changed would return True.
		/// Just as performance optimization to avoid clone and compare
		/// </summary>
		public override bool VariablesChanged {get {return true;}}

		/// <summary>
		/// Decides whether blocks of one type need a full reload. For each existing block of the
		/// type, the type's global change counter is checked first. If that counter is equal, a
		/// negative root counter in the snapshot or any unloaded block variable forces a reload.
		/// Once the result is true it stays true.
		/// </summary>
		private bool blockUploadRequired(string blockType)
		{
			bool br = false;
			// Normalises the type to its name part; for example, "EB" becomes "Eb", which yields
			// "ChangeCounterEb", "MaxEbCount" and the block root counter "EbChangeCounter".
			string bt = blockType.Substring(0, 1).ToUpper() + blockType.Substring(1, 1).ToLower();
			string transName = "ChangeCounter" + bt;
			int mn = 1;
			int mx = devData.GetVariable("Max" + bt + "Count").ValueInt;
			// TB blocks are numbered from 0; MaxTbCount 4 gives blocks 0 to 3.
			if (blockType == "TB")
			{
				mn = 0;
				mx = mx - 1;
			}
			for (int no = mn; no <= mx; no++)
			{
				DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, no, parList);
				// Numbers with no block in the group are skipped.
				if (devData.Groups[blockType.ToUpper()].Blocks[no.ToString()] != null)
				{
					if (devData.GetVariable(transName) != null)
					{
						// Without an entry in the loaded counter list, the block adds nothing to
						// the result.
						if (changeCounters.GetItem(transName) != null)
						{
							br = br || !changeCounters.GetItem(transName).IsEqual();  // allgemeiner ChangeCounter des Blocks
							if (!br)
							{
								InstanceVariable rootCC = devDataOld.GetVariable(bt + "ChangeCounter", blockType.ToUpper(), no);
								if (rootCC != null)
								{
									// A negative root counter from before the upload forces a
									// reload.
									if (rootCC.ValueInt < 0)
										br = true;									
								}

								bool valid = true;
								ArrayList names =
								getBlockParameterList(false, blockType.ToUpper(), arg, ref valid);
								// Any variable of the block that is not fully loaded forces a
								// reload.
								if (!valid)
								{
									br = true;
								}
							}
						}
					}
				}
			}
			return br;
		}

		/// <summary>
		/// Queues one parameter of a block, or a device-wide one when blockType is empty, at packet
		/// index idx. It adds the parameter both to items and to the current packet, so both stay
		/// in the same order. An unknown parameter only writes a debug line and queues nothing.
		/// </summary>
		private void addParameterToItemList(string parId, string blockType, int blockNo, int idx)
		{
			Parameter par = parList.Items.GetItemByName(parId);
			if (par != null)
			{
				Transaction tr = transactionsList.Items.GetItemByName(par.TransactionName);
				// A parameter whose transaction is missing is skipped in release builds; debug
				// builds also assert.
				Debug.Assert(tr != null, "Fehler in Parameterdefinition: Transaktion nicht vorhanden", parId + "/" + par.TransactionName);
				if (tr != null)
				{
					InstanceVariable vv = null;
					// An empty block type reads the device-wide variable of that name.
					if (blockType == "")
						vv = devData.GetVariable(parId);
					else
						vv = devData.GetVariable(parId, blockType, blockNo);
					VvoTransaction vt = tr as VvoTransaction;
					// Builds one index value per index of the transaction: reference indexes come
					// from the variable's data, enum indexes from the block number and constants
					// as they are.
					int[] iv = new int[vt.IndexList.Length];
					for (int j = 0; j < iv.Length; j++)
					{
						VvoIndex vi = vt.IndexList[j];
						if (vi is VvoIndexRef)
						{
							iv[j] = (vi as VvoIndexRef).GetData(vv, devData);
						}
						else if (vi is VvoIndexEnum)
						{
							// For example, with blockNo 3 an IncrementSubdevice index gives 4, an
							// offset of 2 gives 5, and otherwise the index is 3.
							if ((vi as VvoIndexEnum).IndexType == VvoIndexEnum.IndexEnumType.IncrementSubdevice)
								iv[j] = blockNo + 1;
							else if ((vi as VvoIndexEnum).Offset != 0)
								iv[j] = blockNo + (vi as VvoIndexEnum).Offset;
							else
								iv[j] = blockNo;
						}
						else
						{
							iv[j] = (vi as VvoIndexConst).IndexValue;
						}
					}
					upDownloadItem item = new upDownloadItem(idx, tr, iv);

					// Post Read Action sammeln
					string action = (string)par.GetPropertyValue("PostReadAction", "");
					// Post-read actions are collected once per name, no matter how many parameters
					// share them.
					if (action != "")
					{
						if (!postReadActions.Contains(action))
						{
							postReadActions.Add(action);
						}
					}

					item.BlockType = blockType;
					item.BlockNo = blockNo;
					items.Add(item);
					comm.AddParameter(item.CommIndex,vt.Number, vt.Escape==1, item.VvoIndex);
				}
			}
			else
			{
				Debug.WriteLine(parId, "Fehler in Parameterdefinition");
			}
		}
		
		/// <summary>
		/// Collects upload items for device variables that have a parameter with a VvoTransaction
		/// and must be read. Items are numbered from 0 in order of inclusion, so their indexes
		/// match the packet. With referencedVariablesOnly, only items whose transaction content
		/// names a variable used as a reference index are returned.
		/// </summary>
		private ArrayList getUploadItemList(bool referencedVariablesOnly)
		{
			int idx = 0;
			ArrayList upDownloadItemList = new ArrayList();
			ArrayList refVariables = new ArrayList();
			foreach (InstanceVariable v in devData.Variables)
			{
				Parameter par = parList.Items.GetItemByName(v.ID);
				if (par != null)
				{
					Transaction tr = transactionsList.Items.GetItemByName(par.TransactionName);
					if (tr != null)
					{
						if (tr is VvoTransaction)
						{
							// Inhalt der Variable im Device vorhanden?
							bool readFromDevice = false;
							string ccg = (string)par.GetPropertyValue("ChangeCounterGroup", "");
							// With a change counter group, the variable is read only when that
							// group's counter is found and not equal. Without a group it is always
							// read.
							if (ccg != "")
							{
								int index = changeCounters.IndexOf(new ChangeCounter(ccg));
								if (index >= 0)
								{
									if (!((changeCounters[index] as ChangeCounter).IsEqual()))
									{
										readFromDevice = true;
									}
								}
							}
							else
							{
								readFromDevice = true;
							}

							// A variable that is not fully loaded is read regardless of its
							// counter.
							if (v.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded)
							{
								readFromDevice = true;
							}

							if (readFromDevice)
							{
								ElementPropertyConst pec = (ElementPropertyConst) (par.PropertyList.GetItemByName("UploadException"));
								if (pec != null)
								{
									// UploadException "1" always suppresses reading; "2"
									// suppresses it only on a reload after a download.
									if (pec.ConstValue == "1"
										|| (reloadAfterDownload && pec.ConstValue == "2"))
										readFromDevice = false;
								}
							}


							if (readFromDevice)
							{
								VvoTransaction vt = tr as VvoTransaction;
								int[] iv = new int[vt.IndexList.Length];
								for (int j = 0; j < iv.Length; j++)
								{
									VvoIndex vi = vt.IndexList[j];
									if (vi is VvoIndexRef)
									{
										// References are resolved without a variable, and the
										// referenced name is kept for the referencedVariablesOnly
										// filter.
										iv[j] = (vi as VvoIndexRef).GetData(null, devData);
										if (!refVariables.Contains((vi as VvoIndexRef).VariableReference))
										{
											refVariables.Add((vi as VvoIndexRef).VariableReference);
										}										
									}
									else if (vi is VvoIndexEnum)
									{
										// Enum indexes are 0 for these device-wide items.
										iv[j] = 0;
									}
									else
									{
										iv[j] = (vi as VvoIndexConst).IndexValue;
									}
								}
								upDownloadItem item = new upDownloadItem(idx, tr, iv);

								// Post Read Action sammeln
								string action = (string)par.GetPropertyValue("PostReadAction", "");
								if (action != "")
								{
									if (!postReadActions.Contains(action))
									{
										postReadActions.Add(action);
									}
								}

								upDownloadItemList.Add(item);
								// idx grows only for included items, so the packet indexes are
								// contiguous.
								idx++;
							}
						}
					}
				}
			}
			if (referencedVariablesOnly)
			{
				ArrayList referencedUpDownloadItemList = new ArrayList();
				for (int i=0;i < upDownloadItemList.Count; i++)
				{
					upDownloadItem item = upDownloadItemList[i] as upDownloadItem;
					for (int j=0;j < item.LinkedTransaction.Content.Length; j++)
					{
						if (refVariables.Contains(item.LinkedTransaction.Content[j].ParameterName))
						{
							referencedUpDownloadItemList.Add(item);
							break;
						}
					}
				}
				return referencedUpDownloadItemList;
			}
			else
			{
				return upDownloadItemList;
			}
		}

		/// <summary>
		/// Lists the parameter names of one block's variables that have a parameter, a
		/// VvoTransaction and a compatible firmware version; when forDownload is set, read-only
		/// ones are also dropped. allOnline is only ever cleared, so the caller must pass true.
		/// </summary>
		private ArrayList getBlockParameterList(
			bool forDownload,
			string blockType,
			DtmMethodArgument arg,
			ref bool allOnline)
		{
			// This local list hides the parList field; parameters are taken from arg.ParameterList
			// instead.
			ArrayList parList = new ArrayList();
			InstanceVariables instData = arg.Variables;
			Block block = instData.Groups[blockType].Blocks.GetItemByName(arg.BlockNo.ToString());
			// A missing block gives an empty list and leaves allOnline unchanged, so the caller
			// queues nothing for it.
			if (block == null)
				return parList;

			foreach (InstanceVariable iv in block.Variables)
			{
				Parameter par = arg.ParameterList.Items.GetItemByName(iv.ID);
				if (par == null)
				{
					// Variable ist nicht in Parameterbeschreibung in XML DD
					continue;
				}
				VvoTransaction tr = (transactionsList.Items.GetItemByName(par.TransactionName) as VvoTransaction);
				if (tr == null)
				{
					continue;
				}

				// Parameters not valid for the connected firmware are left out.
				if (!par.CheckVersion(arg.Context.OnlineInfo.FirmwareVersion))
				{
					// Version nicht kompatibel
					continue;
				}

				if (forDownload)
				{
					if ((bool)par.GetPropertyValue("ReadOnly", false))
					{
						// nur lesbare Variablen können nicht downgeloaded werden
						continue;
					}
				}

				parList.Add(par.Name);

				// allOnline is cleared only by variables that made it into the list.
				if (iv.Status != InstanceVariables.InstanceDataStatusTypes.allDataLoaded) allOnline = false;
			}

			return parList;
		}

        /// <summary>
        /// Runs after a download, once the counters are in. Parameters that depend on changed ones
        /// are reset to default data, so the following reads treat them as not loaded. Unless any
        /// entry or dependency list is "*", the ChangeCounterSb instance counter is also set equal
        /// to the device counter.
        /// </summary>
        private void checkChangeCounterAfterDownload()
        {

            bool changeCountersAfterDownload = true;
            for (int i = 0; i < changedParameterList.Count; i++)
            {
                string pName = (string)changedParameterList[i];
                // "*" means everything may have changed, so no counter is synced.
                if (pName == "*")
                    changeCountersAfterDownload = false;
                else
                {
                    Parameter par = parList.Items.GetItemByName(pName);
                    ElementPropertyConst pcp = par.PropertyList.GetItemByName("DependendParameters") as ElementPropertyConst;
                    if (pcp != null)
                    {
                        if (pcp.ConstValue == "*")
                            changeCountersAfterDownload = false;
                        else
                        {
                            // A comma-separated list such as "A,B" resets A and B; names without a
                            // variable are ignored.
                            string[] dependendParameter = pcp.ConstValue.Split(new char[] { ',' });
                            foreach (string p in dependendParameter)
                            {
                                InstanceVariable iv = devData.GetVariable(p);
                                if (iv != null)
                                {
                                    iv.Status = InstanceVariables.InstanceDataStatusTypes.defaultData; // upload Daten
                                }
                            }
                        }
                    }
                }
            }

            if (changeCountersAfterDownload)
            {
                for (int i = 0; i < changeCounters.Count; i++)
                {
                    ChangeCounter cc = (ChangeCounter)changeCounters[i];
					// Only ChangeCounterSb is synced; the instance counter and its variable both
					// take the device value.
					if (cc.Name == "ChangeCounterSb")
					{
						// Sonderbehandlung für Sensor Texte, da Blocktexte die gleiche Transaction haben
						cc.CounterInstance = cc.CounterDevice;
						devData.GetVariable(cc.Name).ValueLong = cc.CounterDevice;													
					}
                }
            }
        }

    }

}
