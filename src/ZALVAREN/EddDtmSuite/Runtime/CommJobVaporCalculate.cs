/*
 * Runs a vapor correction measurement on the device as a state machine driven by repeated doJob
 * calls, one state per call. Input values come as attributes of an XML document in SpecificData;
 * each setup state first polls the previous download and then builds the next one, ending with a
 * start command. A loop then reads status, accuracy, correction factor and, in manual mode,
 * remaining time until the status reads 2, when the factor is written into the XML. A deadline 180
 * seconds after the start, or a Cancel sent through SetJobParameter, leads to a cancel command
 * instead.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using System.Windows.Forms;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommJobVaporCalculate : CommJob
	{
		private enum States
		{
			notStarted = 0,
			initInpRefCounts = 1,
			initInpLevel = 2,
			initInpLevelDn = 3,
			waitingInitInpLevelDn = 4,
			waitingEndLevelDn = 5,
			initTimeToCollect = 6,
			waitingTimeToCollect = 7,
			initTimeLoop = 8,
			waitingTimeLoop = 9,
			CancelAction = 10,
			waitingCancelAction = 11,
			doneOK = 12,
			doneError = 13
		}

		States state;
		int commStatus;
		CommPacket comm;
		InstanceVariables devData;
		/// <summary>
		/// Holds the input attributes and receives the VaporCorrectionFactor result; its InnerXml
		/// is what GetSpecificData returns.
		/// </summary>
		XmlDocument xmlDoc;
		/// <summary>
		/// Parses only the XML passed to SetJobParameter.
		/// </summary>
		XmlDocument xmlUpdateDoc;

		string inputRefCounts;
		string inputLevel;
		string inputUnit;

		/// <summary>
		/// Replaced in notStarted by the real deadline, so the 180 seconds count from the first
		/// doJob call, not from construction.
		/// </summary>
		DateTime dtTimeOut = DateTime.Now;
		double vaporCorrFactor = 1;
		double actualAccuracy = 100;
		/// <summary>
		/// Defaults stay in effect until the first successful read in waitingTimeToCollect.
		/// </summary>
		double timeCollect = 120;
		double timeRemaining = 0;
		bool automaticMode = false;
		string subAdr = "";
        /// <summary>
        /// Set by SetJobParameter and checked at the start of each doJob call.
        /// </summary>
        bool cancelJob = false;
        DtmContext context;
        ProTracFunctions funcPT = new ProTracFunctions();

		public CommJobVaporCalculate(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, 
									TextProvider dictionary , string subAdr, DtmContext context)
			: base(initData, commServer, dictionary)
		{
			xmlUpdateDoc = new XmlDocument();
			// With no resolver, loading does not fetch external DTDs or entities.
			xmlUpdateDoc.XmlResolver = null;
			xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(initData.SpecificData.ToString());

			inputRefCounts = xmlDoc.DocumentElement.GetAttribute("InpRefCounts");
			inputLevel = xmlDoc.DocumentElement.GetAttribute("InpLevel");
			inputUnit = xmlDoc.DocumentElement.GetAttribute("InpUnit");

			this.devData = devData;
            this.context = context;
			this.subAdr = subAdr;
			
			// A DataCollectMode of 1 selects automatic mode, where progress follows accuracy
			// instead of remaining time.
			if (devData.GetVariable("DataCollectMode").ValueInt == 1)
				automaticMode = true;

			jobType = JobTypes.vaporCalculate;
			state = States.notStarted;
		}


		protected override void doJob()
		{
			if (releaseRequest)
			{
				state = States.doneError;
				lastError = "Canceled";
				Success = false;
				jobDone = true;
				return;
			}

            // A pending cancel overrides whichever state is current on this call.
            if( cancelJob )
                state = States.CancelAction;

			switch (state)
			{
				case States.notStarted:
					{
						progressData.StartPerc = 0;
						progressData.EndPerc = 100;
						progressData.AddStep(1, 10, dictionary.Text("userA_sId_110824_093830"));
						progressData.AddStep(2, 30, dictionary.Text("userA_sId_110824_093830"));
						TimeSpan delayTime = new TimeSpan(0, 0, 180); //Maximale Chargierzeit
						dtTimeOut = DateTime.Now + delayTime;
						state = States.initInpRefCounts;
						break;
					}

                // Nothing is polled here; initInpLevel polls this packet before building the next.
                case States.initInpRefCounts:
                {
					//246,0,240,49=int
					comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
					comm.AddParameter(1, 177, true, IndexBytes("246,0,240"));
					comm.SetData(1, inputRefCounts);
					state = States.initInpLevel;
					break;
				}
				case States.initInpLevel:
				{
					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();

						if (commStatus == 0)
						{
							comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
							// The unit from the XML becomes the last index byte; with InpUnit "3"
							// the index is "160,16,3".
							comm.AddParameter(1, 176, true, IndexBytes("160,16," + inputUnit));
							comm.SetData(1, inputLevel);
							state = States.initInpLevelDn;
						}
						else
						{
							state = States.doneError;
						}
					}

					break;
				}

				case States.initInpLevelDn:
				{
					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();

						if (commStatus == 0)
						{
							//Start Value aquisition
							comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
							comm.AddParameter(1, 180, true, IndexBytes("85,32"));
							comm.SetData(1, "1");
							state = States.waitingInitInpLevelDn;
						}
						else
						{
							state = States.doneError;
						}
					}
					break;
				}

				case States.waitingInitInpLevelDn:
				{
					progress = progressData.GetProgressInfo((int)state, 1, jobType);
				
					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();

						if (commStatus == 0)
						{
							state = States.initTimeToCollect;
						}
						else
						{
							state = States.doneError;
						}
					}

					break;
				}

				case States.initTimeToCollect:
				{
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

					if( subAdr != "" )
						comm.SetSubAddr(subAdr);

					// The slot numbers decide where later reads look: automatic mode reads
					// accuracy from slot 3, manual mode reads remaining time from slot 2.
					comm.AddParameter(1, 179, true, IndexBytes("20,0"));

					if (automaticMode)
						comm.AddParameter(3, 176, true, IndexBytes("4,16,57"));
					else
						comm.AddParameter(2, 178, true, IndexBytes("34,16"));

					state = States.waitingTimeToCollect;
					break;
				}

				case States.waitingTimeToCollect:
				{
					progress = progressData.GetProgressInfo((int)state, 1, jobType);
				
					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();

						if (commStatus == 0)
						{
							timeCollect = comm.GetDataInt(1);

							if (automaticMode)
								actualAccuracy = comm.GetDataFloat(3);
							else
								timeRemaining = comm.GetDataInt(2);
						}
						else
						{
							state = States.doneError;
						}

						state = States.initTimeLoop;
					}
					break;
				}


				case States.initTimeLoop:
				{
					comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);

					if (subAdr != "")
						comm.SetSubAddr(subAdr);

					// Slot 1 carries the status checked for 2, slot 2 the remaining time in manual
					// mode only, slot 3 the accuracy and slot 4 the correction factor.
					comm.AddParameter(1, 180, true, IndexBytes("7,32"));

					if (!automaticMode)
						comm.AddParameter(2, 178, true, IndexBytes("34,16"));

					comm.AddParameter(3, 176, true, IndexBytes("4,16,57"));
					comm.AddParameter(4, 177, true, IndexBytes("180,1,251"));

					state = States.waitingTimeLoop;
					break;
				}

				case States.waitingTimeLoop:
				{
					TimeSpan remainingTime = DateTime.Now - dtTimeOut;
					
					if (automaticMode)
					{
						// Automatic progress rises as accuracy falls; an accuracy of 40 gives 0.6.
						double per = (100 - actualAccuracy) / 100;
						progress = progressData.GetProgressInfo((int)state, per, jobType);
						progress.Message = dictionary.Text("userA_sId_110824_093830") + " (" + dictionary.Text("userA_sId_646") + ": " + actualAccuracy.ToString("0") + "% )";
					}
					else
					{
						// Manual progress is elapsed over total time; 120 s total with 30 s
						// remaining gives 0.75, and a total of 0 gives a non-finite double instead
						// of an exception.
						double per = (timeCollect - timeRemaining) / timeCollect;
						progress = progressData.GetProgressInfo((int)state, per, jobType);
						progress.Message = dictionary.Text("userA_sId_110824_093830") + " (" + dictionary.Text("7780") + ": " + timeRemaining.ToString("0") + "s " + dictionary.Text("userA_sId_646") + ": " + actualAccuracy.ToString("0") + "% )";
					}

					if (comm.PollAsync())
					{
						commStatus = comm.GetCommStatus();
						
						if (commStatus == 0)
						{
							if (!automaticMode)
								timeRemaining = comm.GetDataInt(2);
						

							actualAccuracy = comm.GetDataFloat(3);
							vaporCorrFactor = comm.GetDataFloat(4);
						
 							// A status of 2 ends the measurement; otherwise the deadline is
 							// checked and a new loop packet is built, so the device is polled
 							// again on each pass.
 							if (comm.GetDataInt(1) == 2)
							{
								XmlElement vaporElement = (XmlElement)xmlDoc.SelectSingleNode("VaporCalc");
								// ToString uses the current culture, so the decimal separator in
								// the attribute follows the machine's settings.
								vaporElement.SetAttribute("VaporCorrectionFactor", vaporCorrFactor.ToString());
								state = States.doneOK;
							}
							else
							{
								if(DateTime.Now > dtTimeOut)
								{
									state = States.CancelAction;
								}
								else
                                {
									state = States.initTimeLoop;
								}
							}

						}
						else
						{
							state = States.doneError;
						}
					}
					break;
				}

                case States.CancelAction:
                    {
						//248,0,1,8=bool
						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
						// Clearing cancelJob stops the check at the top of doJob from sending the
						// cancel again on every call.
						comm.AddParameter(1, 180, true, IndexBytes("4,32"));
						comm.SetData(1, "1");
						state = States.waitingCancelAction;
                        cancelJob = false;
                        break;
				    }
                case States.waitingCancelAction:
					{
						// The job ends as failed as soon as the cancel packet completes, whatever
						// its status.
						if (comm.PollAsync())
						{	
                            progress = new ProgressInfo(jobType, "", 100, false);
                            Success = false;
							jobDone = true;

						}
						break;
					}

                case States.doneOK:
                {
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = true;
                    jobDone = true;
                    break;
                }

                case States.doneError:
                {
                    progress = new ProgressInfo(jobType, "", 100, false);
                    Success = false;
                    jobDone = true;
                    break;
                }
			}
		}


		public override void Release()
		{
			if (comm != null)
			{
				comm.Release();
			}
		}


		/// <summary>
		/// Only an Action of "Cancel" on a VaporCalc root element has an effect; the flag is acted
		/// on at the next doJob call.
		/// </summary>
		public override void SetJobParameter(string jobParameterXml)
		{
			xmlUpdateDoc.LoadXml(jobParameterXml);

			XmlElement vaporCalcElement = xmlUpdateDoc.SelectSingleNode("VaporCalc") as XmlElement;

			if (vaporCalcElement != null)
			{
				string action = vaporCalcElement.GetAttribute("Action");

				if (action == "Cancel")
					cancelJob = true;
			}
		}

		public override void GetSpecificData(ref CommServiceResult res)
		{
			if (commStatus == 0)
			{
				res.SpecificData = xmlDoc.InnerXml;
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
		/// Always reports changed variables, whatever the job did.
		/// </summary>
		public override bool VariablesChanged
		{
			get { return true; }
		}
	}


}
