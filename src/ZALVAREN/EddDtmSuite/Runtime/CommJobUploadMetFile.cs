/*
 * Reads a text file from the device in chunks, driven by repeated doJob calls that each run one
 * state. It first downloads the requested file number, then repeatedly uploads one text parameter,
 * appending each non-empty reply to fileText, and stops at the first empty reply. Any non-zero
 * comm status ends the job as failed. GetSpecificData returns the collected text when the last
 * status was 0.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime
{
	public class CommJobUploadMetFile : CommJob
	{
		private enum States
		{
			notStarted = 0,
			waitInit = 1,
			loadNext = 2,
			waitingText = 3,
			doneOK = 4,
			doneError = 5,
		}

		States state;
		int commStatus;
		CommPacket comm;
		string fileText;
		string fileNumber;
		/// <summary>
		/// Drives the progress bar during chunk reads because the total file size is not known in
		/// advance.
		/// </summary>
		double progressCount;

		public CommJobUploadMetFile(JobRequestData initData, NetCommWrapper commServer, TextProvider dictionary)
			: base(initData, commServer, dictionary)
		{
			jobType = JobTypes.fileUpload;
			state = States.notStarted;
			// Taken from SpecificData and sent unchanged as the data of the selection parameter.
			fileNumber = initData.SpecificData.ToString();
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

			switch (state)
			{
				case States.notStarted:
					{
						Success = true;
						fileText = "";
						progressData.StartPerc = 0;
						progressData.EndPerc = 100;
						// Steps 1 and 3 match the numeric values of waitInit and waitingText,
						// which are passed as step ids to GetProgressInfo.
						progressData.AddStep(1, 5, dictionary.Text("103"));
						progressData.AddStep(3, 95, dictionary.Text("103"));
						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
						comm.AddParameter(1, 20, true, IndexBytes("100"));
						comm.SetData(1, fileNumber);
						state = States.waitInit;
						break;
					}

				case States.waitInit:
					{
						progress = progressData.GetProgressInfo((int)state, 1, jobType);

						if (comm.PollAsync())
						{
							commStatus = comm.GetCommStatus();

							if (commStatus == 0)
							{
								// A successful selection leads straight to building the first
								// chunk request.
								state = States.loadNext;
							}
							else
							{
								state = States.doneError;
							}
						}
						break;
					}


				case States.loadNext:
					{
						// The selection packet or the last chunk's packet is released before the
						// next chunk's packet is made.
						comm.Release();
						comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
						comm.AddParameter(1, 48, true, IndexBytes("100,0,1,1"));

						// The value climbs by tenths and drops back to 0 on the tenth step (0.1
						// ... 0.9, then 0), so the bar cycles instead of showing real progress.
						progressCount += 0.1;
						if (progressCount >= 0.99)
							progressCount = 0;

						state = States.waitingText;
						break;
					}


				case States.waitingText:
					{
						progress = progressData.GetProgressInfo((int)state, progressCount, jobType);

						if (comm.PollAsync())
						{
							commStatus = comm.GetCommStatus();

							if (commStatus == 0)
							{
								string res = comm.GetDataString(1);

								// An empty reply marks the end of the file; any other reply is
								// appended and triggers another chunk request.
								if (res == "")
								{
									state = States.doneOK;
								}
								else
								{
									fileText += res;
									state = States.loadNext;
								}
							}
							else
							{
								state = States.doneError;
							}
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
		/// fileText is returned even if it is only partial, as long as the last packet reported
		/// status 0.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res)
		{
			if (commStatus == 0)
			{
				res.SpecificData = fileText;
			}
			else
			{
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}
		}

	}


}
