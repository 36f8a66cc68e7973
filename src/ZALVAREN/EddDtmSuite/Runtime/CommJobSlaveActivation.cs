/*
 * Writes a slave activation state to the device, reads it back and, if asked, reloads all
 * parameters. The constructor takes the "activation" and "reload" values from the request XML.
 * Each doJob call runs one case of the state machine: write SensorSystemConfig, upload it until
 * the device reports completion, run a nested upload job if reload is 1, then finish. The job ends
 * as successful without any transfer when the connection is not onlineChecked. Results go out
 * through GetSpecificData and the instance variables, which the reload job can replace.
 */
using System.Timers;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommJobSlaveActivation : CommJob
	{
		enum States
		{
			 notStarted,
			 waitingStep1,
			 waitingStep2,
			 reload,
			 waitingReload,
			 doneOK,
			 doneError
		}
		
		/// <summary>
		/// Current step; one doJob call runs exactly one case, so a step that switches to doneOK or
		/// doneError needs another call to set jobDone.
		/// </summary>
		States					state;
		int						commStatus;
		/// <summary>
		/// Starts as the requested state, 0 if the attribute is missing, and is overwritten by the
		/// value read back from the device.
		/// </summary>
		int						activationState = 0;
		/// <summary>
		/// Only the value 1 starts the reload after a confirmed activation.
		/// </summary>
		int						reloadState = 0;

		InstanceVariables		devData;
		Parameters				parList;
		Transactions			transactionsList;
		DtmContext				context;
		
		CommPacket              comm;
		/// <summary>
		/// Nested upload job; it is created in the reload state and advanced one step per call
		/// while waitingReload.
		/// </summary>
		CommJobUploadBarP3		reloadJob;
			
		
		public CommJobSlaveActivation(
			JobRequestData			initData,
            NetCommWrapper			commServer,
            InstanceVariables       devData,
            Parameters              parList,
            Transactions			transactionsList,
            DtmContext              context,
            TextProvider			dictionary
            )
            : base(initData, commServer, dictionary)
		{
			jobType = JobTypes.slaveActivation;
			state = States.notStarted;

            this.devData = devData;
			this.parList = parList;
            this.transactionsList = transactionsList;
            this.context = context;

			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.LoadXml( initData.SpecificData);
			// GetAttribute returns an empty string for a missing attribute, so the default 0
			// stays; a non-numeric value makes int.Parse throw.
			if (xmlDoc.DocumentElement.GetAttribute("activation") != "")
				activationState = int.Parse(xmlDoc.DocumentElement.GetAttribute("activation"));

			if (xmlDoc.DocumentElement.GetAttribute("reload") != "")
				reloadState = int.Parse( xmlDoc.DocumentElement.GetAttribute("reload"));
		}

		#region "CommJob Implementation"

		/// <summary>
		/// Writes the slave activation state to the device and optionally reloads the parameters.
		/// </summary>
		protected override void doJob()
		{
			// Check if job has been canceled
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
				{
                    // Unless the device is online (onlineChecked) the job ends at once as successful and
                    // writes nothing.
                    if( context.ConnectionState == DtmContext.ConnectionStates.onlineChecked)
                    {
                        // Job started
                        Success = true;

                        // One progress step spans the whole range from 0 to 100 percent; its text
                        // depends on whether activationState is 0.
                        progressData.StartPerc = 0;
                        progressData.EndPerc = 100;
                        if (activationState == 0)
							progressData.AddStep( 1, 100.0, dictionary.Text("sId_130830_075540"));
						else
							progressData.AddStep(1, 100.0, dictionary.Text("sId_130830_075438"));

						comm = commServer.NewCommPacket( NetCommWrapper.Command.download );
						// Download of activationState into SensorSystemConfig; the step waits for
						// this packet in waitingStep1.
						comm.AddParameterG3( 1, "SensorSystemConfig", transactionsList, 1, 1, activationState);
						state = States.waitingStep1;
                    }
                    else
                    {
						state = States.doneOK;
                    }
					break;
				}
				case States.waitingStep1:
				{
					// Progress is updated before polling, so the display follows the packet while
					// it is still running.
					progress = progressData.GetProgressInfo((int) state, comm.GetProgress(), jobType);
					if ( comm.PollAsync() )
					{
						commStatus = comm.GetCommStatus();
						// Status 0 moves on to the read-back, 1 (negative response) puts the
						// parameter status into the error text, and any other value is a
						// communication error.
						if ( commStatus == 0)
						{ 
							comm = commServer.NewCommPacket( NetCommWrapper.Command.upload );
							comm.AddParameterG3( 1, "SensorSystemConfig", transactionsList, 1 );
							state = States.waitingStep2;
						}
						else if ( commStatus == 1)
						{
							lastError = dictionary.Text( "sId_130725_101346") + ": E" + comm.GetParameterStatus( 1) ;
							state = States.doneError;
						}
						else
						{
							lastError = dictionary.Text( "27023");
							state = States.doneError;
						}
					}
					break;
				}
				case States.waitingStep2:
				{
					progress = progressData.GetProgressInfo((int) state, comm.GetProgress(), jobType);
					if ( comm.PollAsync() )
					{
						commStatus = comm.GetCommStatus();
						if ( commStatus == 0)
						{ 
                            CommPacket.VvoStructElement[] activationValues = comm.ReadDataStructG3(1);
                            // If the first byte is not 0, a fresh upload is queued and the state
                            // stays waitingStep2; the read is repeated until that byte is 0 or an
                            // error occurs.
                            if (activationValues[0].GetDataByte == 0) //Respond means sucessful
							{
								// The second byte replaces the requested value, so the result
								// reports what the device holds.
								activationState = activationValues[1].GetDataByte;

								if (reloadState == 1)
									state = States.reload;
								else 
									state = States.doneOK;
							}
							else
							{
								comm = commServer.NewCommPacket( NetCommWrapper.Command.upload );
								comm.AddParameterG3( 1, "SensorSystemConfig", transactionsList, 1 );
								state = States.waitingStep2;
							}
						}
						else if ( commStatus == 1)
						{
							lastError = dictionary.Text( "sId_130725_101346") + ": E" + comm.GetParameterStatus( 1) ;
							state = States.doneError;
						}
						else
						{
							lastError = dictionary.Text( "27023");
							state = States.doneError;
						}
					}
					break;
				}
				case States.reload:
				{
					JobRequestData	jobReq = new JobRequestData();
					
					jobReq.JobType = JobTypes.uploadGui;
					
                    // The change counters are reset before the reload.
                    DtmMethodsBase.ResetChangeCounters(new DtmMethodArgument(devData, context, dictionary, 0, parList));
					// The reload job gets the same variables, parameter and transaction lists, and
					// context as this job.
					reloadJob = new CommJobUploadBarP3 ( jobReq, commServer, devData, parList, transactionsList, context, dictionary);
					state = States.waitingReload;
					break;
				}
				case States.waitingReload:
				{	
					reloadJob.DoJob();
					if ( reloadJob.JobState == JobStates.done)
					{
                        Success = reloadJob.Success;
						if (!Success)
						{
							lastError = reloadJob.GetLastError();
							state = States.doneError;
						}
						else
						{
							state = States.doneOK;
                            // On success the reloaded variables replace devData, so GetVariables
                            // returns the new values.
                            devData = reloadJob.GetVariables();
						}
					}
					break;
				}
				case States.doneOK:
				{
					progress = new ProgressInfo( jobType, "", 100, false);
					Success = true;
					jobDone = true;
					break;
				}
				case States.doneError:
				{
					progress = new ProgressInfo( jobType, "", 100, false);
					Success = false;
					jobDone = true;
					break;
				}

			}
		}


		/// <summary>
		/// Releases the current packet, if any.
		/// </summary>
		public override void Release()
		{
			if( comm != null)
			{
				comm.Release();
			}
		}

		public override void GetSpecificData( ref CommServiceResult res)
		{
			// commStatus stays 0 if no packet ever ran. For example, an offline job with
			// "activation" set to 1 reports "1".
			if (commStatus == 0)
			{ 
				res.SpecificData = activationState.ToString();
			}
			else
			{
				res.ErrInfo = new CsrErrorInfo( commStatus.ToString(), lastError);
			}
		}
		
		/// <summary>
		/// Returns true only if the variable exists and its status is validModified; any other
		/// status or a missing variable gives false.
		/// </summary>
		public bool ActivationRequired()
		{
			bool retval = false;

			//Activation is required, if state flag is set.
			InstanceVariable statusVar = devData.GetVariable("SensorSystemConfig_IsSlaveActive");
			if (statusVar != null)
            if (devData.GetVariable("SensorSystemConfig_IsSlaveActive").Status == InstanceVariables.InstanceDataStatusTypes.validModified)
				retval = true;

			return retval;
		}

		public override InstanceVariables GetVariables()
		{
			return devData;
		}
		/// <summary>
		/// Always reports changed variables, whatever the path the job took.
		/// </summary>
		public override bool VariablesChanged
		{
			get
			{
				return true;
			}
		}

		#endregion
	}
}
