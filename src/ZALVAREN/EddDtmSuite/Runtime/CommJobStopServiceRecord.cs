/*
 * Ends a service record by uploading the event history and the min/max values, each through a
 * nested job. doJob runs a state machine: the event list job saves to an automatic file and its
 * result goes into the "EventHistory" variable; the min/max job then updates the instance
 * variables. For a proTrac device, only the event list is uploaded. For other devices, the event
 * list runs only if time upload is supported, otherwise the job goes straight to min/max.
 * GetSpecificData returns the stored event list result.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	/// <summary>
	/// Stops the service record: uploads the event history and the min/max values
	/// </summary>
	public class CommJobStopServiceRecord : CommJob
	{
		enum States
		{
			 notStarted,
			 eventList,
			 waitingEventList,
			 minMaxParameter,
			 waitingMinMaxParameter,
			 doneOK,
			 doneError
		}
		
		/// <summary>
		/// Current step; each doJob call runs one case, and the numeric value of the waiting states
		/// also picks the progress step.
		/// </summary>
		States					state;
		CommJob					eventListJob;
        CommJob                 uploadMinMax;
		InstanceVariables       devData;
		Parameters              parList;
		Transactions			transactionsList;
        DtmContext              context;
        /// <summary>
        /// Holds the event list result; it is filled only when the event list job succeeds, and
        /// GetSpecificData reads it.
        /// </summary>
        CommServiceResult       ServRes;

		/// <summary>
		/// Set from the measuring type decoded from the device type id; it decides which event list
		/// job runs and whether min/max is uploaded.
		/// </summary>
		bool evlProTrac = false;

        public CommJobStopServiceRecord(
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
			jobType = JobTypes.stopServiceRecord;
			state = States.notStarted;
            this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
            this.context = context;

			ZalvarenSubDeviceId vSubDeviceId = new ZalvarenSubDeviceId( context.DeviceTypeId);
			if( ZalvarenSubDeviceId.MeasuringTypes.proTrac == vSubDeviceId.MeasType)
				evlProTrac = true;
		}


		#region "CommJob Implementation"
		/// <summary>
		/// Triggers upload of event history and min/max values and writes them into the instance variables.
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


			switch(state)
			{
				case States.notStarted:
				{
					// Job started
					Success = true;

					// Step ids 2 and 4 match the values of waitingEventList and
					// waitingMinMaxParameter, because GetProgressInfo gets (int)state; for
					// example, waitingEventList = 2 shows the first step.
					progressData.StartPerc = 10;
					progressData.AddStep( 2, 20.0, dictionary.Text("vdsID_13")+"..");
					progressData.AddStep( 4, 60.0, dictionary.Text("sId_150707_083312")+"...");
					// proTrac goes to the event list without the time upload check.
					if(evlProTrac)
					{
						state = States.eventList;
						break;
					}
					// This cast throws if the namespace does not give a P3Functions object;
					// proTrac devices return before it.
					P3Functions functions = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace( context.FunctionNameSpace);

					if( functions.IsTimeUploadSupported())
						state = States.eventList;
					else
						state = States.minMaxParameter;
					break;
				}

				case States.eventList:
				{
					// ".evl" is kept if the vendor settings fail to load with LoadXmlException.
					string evlExtension = ".evl";
					try
					{
						evlExtension = VendorSpecifics.FileExtensions.EventListFileExtension;
					}
					catch(VendorSpecifics.LoadXmlException)
					{
					}

					XmlDocument xmlDoc = new XmlDocument();
					xmlDoc.LoadXml( "<EventList/>");
					// File name is the service record name plus the extension, for example "rec1"
					// gives "rec1.evl".
					xmlDoc.DocumentElement.SetAttribute("autoSaveFile", context.ServiceRecordFileName + evlExtension);
					JobRequestData	jobReq = new JobRequestData();
					jobReq.JobType = JobTypes.eventList;
					jobReq.SpecificData = xmlDoc.OuterXml;
					jobReq.HideProgress = false;
					jobReq.SendFdtOnProgress = false;
					// The nested job shows progress and blocks the GUI, but sends no progress to
					// FDT.
					jobReq.BlockingGui = true;
					if( evlProTrac)
					{
						eventListJob = new CommJobEventListProTrac( jobReq, commServer, devData, parList, transactionsList, context, dictionary);
					}
					else
					{
						eventListJob = new CommJobEventListP3( jobReq, commServer, devData, parList, transactionsList, context, dictionary);
					}
					state = States.waitingEventList;
					break;
				}
				case States.waitingEventList:
				{
					// The fraction passed is always 1, so the display stays on the step value
					// while the nested job runs.
					progress = progressData.GetProgressInfo((int) state, 1, jobType);
					eventListJob.DoJob();
					if (eventListJob.JobState == JobStates.done)
					{
						if (eventListJob.Success)
						{
							ServRes = new CommServiceResult();
							// ServRes is filled here; the nested result is read once and kept for
							// GetSpecificData.
							eventListJob.GetSpecificData( ref ServRes);
                            // The uploaded history is stored as a string and marked allDataLoaded so
                            // callers treat it as fresh data.
                            devData.GetVariable("EventHistory").ValueStr = ServRes.SpecificData.ToString();
                            devData.GetVariable("EventHistory").Status = InstanceVariables.InstanceDataStatusTypes.allDataLoaded;

							// proTrac ends after the event list; other devices continue with the
							// min/max values.
							if( evlProTrac)
								state = States.doneOK;
							else
								state = States.minMaxParameter;
						}
						else
							state = States.doneError;
					}
					break;
				}
				case States.minMaxParameter:
				{
					// Min/max job request with an empty "<uploadMinMaxP3/>" element as its data.
					JobRequestData	jobReq = new JobRequestData();
					
					jobReq.JobType = JobTypes.uploadMinMaxP3;
					jobReq.SpecificData = "<uploadMinMaxP3/>";
					uploadMinMax = new CommJobUploadMinMaxP3 (jobReq, commServer, devData, parList, transactionsList, context, dictionary);
					state = States.waitingMinMaxParameter;
					break;
				}
				case States.waitingMinMaxParameter:
				{	
					progress = progressData.GetProgressInfo((int) state, 1, jobType);
					// The nested job advances one step per call of this job's doJob.
					uploadMinMax.DoJob();
					if ( uploadMinMax.JobState == JobStates.done)
					{
						Success = uploadMinMax.Success;
						if (Success )
						{
							// The variables returned by the min/max job replace devData only when
							// it succeeds.
							devData = uploadMinMax.GetVariables();
							state = States.doneOK;
						}
						else
							state = States.doneOK;
					}
					break;
				}
				case States.doneOK:
				{
					Success = true;
					progress = new ProgressInfo( jobType, "", 100, false);
					jobDone = true;
					break;
				}
				case States.doneError:
				{
					Success = false;
					progress = new ProgressInfo( jobType, "", 100, false);
					jobDone = true;
					break;
				}
			}
		}

		/// <summary>
		/// Holds no packet of its own; the nested jobs are not touched here.
		/// </summary>
		public override void Release()
		{
		}
		
		/// <summary>
		/// Return the uploaded event history
		/// </summary>
		/// <param name="res"></param>
		public override void GetSpecificData( ref CommServiceResult res)
		{
			// If time upload is not supported on a non-proTrac device, ServRes was never filled
			// and SpecificData stays unset.
			if (Success)
			{
				if(evlProTrac)
					res.SpecificData = ServRes.SpecificData;
				else
				{
					ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions zalvarenFunctions = (ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
	
					if(zalvarenFunctions.IsTimeUploadSupported())
					{
						res.SpecificData = ServRes.SpecificData;
					}
				}
			}
			else
			{
				// Failure yields an empty error info object.
				res.ErrInfo = new CsrErrorInfo();
			}
		}

		


		public override InstanceVariables GetVariables()
		{
			return devData;
		}
		/// <summary>
		/// Always reports changed variables.
		/// </summary>
		public override bool VariablesChanged
		{
			get
			{
				return true;
			}
		}


		#endregion

		// Returns true if parameter is a min/max or peak value
		private bool IsMinMaxParamInfo( string parName)
		{
			// Prefix test: a name such as "Peak_Level" or "UserMinMaxTemp" counts, other names do
			// not.
			if( parName.StartsWith( "UserMinMax") ||
				parName.StartsWith( "ServiceMinMax") ||
				parName.StartsWith( "Peak_")) return true;
			return false;
		}

		enum ParamTypes
		{
			 unit,
			 parameter
		};
		
		/// <summary>
		/// Collects one upload item per G3 transaction that holds min/max parameters (or, for unit,
		/// min/max unit info). Items are numbered with fileIndex in the order found: 0, 1, 2 and so
		/// on.
		/// </summary>
		private ArrayList getUploadItemList( ParamTypes pType)
		{
			int fileIndex = 0;
			ArrayList retList = new ArrayList();
			ArrayList tempList = new ArrayList();
			
			DtmMethodArgument methodArg = new DtmMethodArgument(devData, context, dictionary);
			P3Functions		vFunctions = ( P3Functions) DtmMethodsBase.GetFunctionsByNamespace( methodArg.Context.FunctionNameSpace);
			// collect transactions
			foreach( InstanceVariable instVar in devData.Variables)
			{
				// Variables that have no matching parameter are skipped.
				Parameter param = parList.Items.GetItemByName( instVar.ID);
				if( null == param)
					continue;
				bool isInteresting = false;
				if( pType == ParamTypes.parameter)
					isInteresting = IsMinMaxParamInfo( param.Name);
				else if( pType == ParamTypes.unit)
					isInteresting = vFunctions.IsMinMaxUnitInfo( methodArg, param.Name);

				if( !isInteresting)
					continue;

				Transaction trans = transactionsList.Items.GetItemByName (param.TransactionName );

				if ( trans == null)
					continue;   // no transaction found

				if(!(trans is VvoG3Transaction))
					continue;   // No G3 command

				if(!trans.UsedByDtm)
					continue;		//Continue when not used by DTM

				if(trans.IsCommand)
					continue;	// don't read commands


				// Parameters the online firmware version does not support are left out.
				if(!param.CheckVersion(context.OnlineInfo.FirmwareVersion))
					continue;	//Parameter is not even supported by firmware


				VvoG3Transaction vvoTrans = trans as VvoG3Transaction;

				Debug.Assert( null != vvoTrans, "Wrong Transaction for:" + param.Name);
				// search in list 
				upDownloadItemP3 item = upDownloadItemP3.FindUiItem( vvoTrans, tempList);

				if (null == item)
				{
					item = new upDownloadItemP3( fileIndex, vvoTrans, null,
						context.OnlineInfo.Vvo3ParameterVersion, false);
					tempList.Add( item);
					++fileIndex;
				}
			} // end of transaction collection
	
			return tempList;
        }
    }
}
