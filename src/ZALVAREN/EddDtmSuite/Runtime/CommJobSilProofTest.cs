/*
 * Runs a SIL proof test on the device as a polled state machine, one case per doJob call. It
 * writes a one-element action struct to the ProofTest index, reads that struct back until its
 * action byte is 0, and then reads the first byte of the ProofTestResult struct into testResult.
 * Each packet is released before the next one is created. Every device error path stores a message
 * in lastError and ends through the default case. GetSpecificData then reports either testResult
 * or the error, judged by the last commStatus.
 */
using System.Windows.Forms;


namespace ZALVAREN.EddDtmSuite.Runtime {
	public class CommJobSilProofTest : CommJob {
		/// <summary>
		/// doneError has no case of its own; the default case handles it and marks the job failed.
		/// </summary>
		private enum States {
			notStarted,
			waitingStep1,
			waitingStep2,
			waitingStep3,
			doneOK,
			doneError
		}
		private States state;
		/// <summary>
		/// Holds the status of the last finished packet. GetSpecificData chooses between the result
		/// and the error info from it.
		/// </summary>
		private int commStatus;

		private Variables.InstanceVariables devData;
		private DeviceDescription.Parameters parList;
		private DeviceDescription.Transactions transactionsList;
		private DtmContext context;
		
		private CommPacket comm;

		/// <summary>
		/// Starts at 0 and is set only when the result struct is read successfully.
		/// </summary>
		private int testResult;


		public CommJobSilProofTest(JobRequestData initData, NetCommWrapper commServer, Variables.InstanceVariables devData, DeviceDescription.Parameters parList, DeviceDescription.Transactions transactionsList, DtmContext context, Text.TextProvider dictionary)
			: base(initData, commServer, dictionary) {
			jobType = JobTypes.silProofTest;
			state = States.notStarted;
			this.devData = devData;
			this.parList = parList;
			this.transactionsList = transactionsList;
			this.context = context;
			this.testResult = 0;
		}


		protected override void doJob() {

			// On cancel the job ends at once: progress is not set to 100 and the current packet is
			// not released here.
			if(releaseRequest) {
				state = States.doneError;
				lastError = "Canceled";
				this.Success = false;
				jobDone = true;
			}
			else {

				switch(state) {
					case States.notStarted:

						// Write
						this.Success = true;
						// A single progress step spans 0 to 100 percent. Its id 1 equals the value
						// of waitingStep1, the first state that reports progress.
						progressData.StartPerc = 0;
						progressData.EndPerc = 100;
						progressData.AddStep(1, 100, dictionary.Text("Robin_sId_121217_085702")); 

						comm = commServer.NewCommPacket(NetCommWrapper.Command.download);
						comm.AddParameterG3( 1, DtmLibrary.P3Functions.Vvo3IndexNo( DtmLibrary.P3Functions.Vvo3Struct.ProofTest, context.DeviceTypeId ) ) ; // Struct = 149

						// A one-element UBYTE struct named action is written to the ProofTest
						// struct, whose index depends on the device type id.
						CommPacket.VvoStructElement[] silProofTestElemA = new CommPacket.VvoStructElement[1];
						silProofTestElemA[0] = new CommPacket.VvoStructElement( "action", "UBYTE" , 1) ;

						comm.SetDataStructG3(1,  ref silProofTestElemA );

						state = States.waitingStep1;
						break;

					case States.waitingStep1:
						// check
						progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

						if(comm.PollAsync()) {
							commStatus = comm.GetCommStatus();

							if(commStatus == (int)NetCommWrapper.VVOCommState.OK) {
								// After the write succeeds, reads target the same ProofTest index
								// so the job can watch the action byte.
								comm.Release();
								comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
								comm.AddParameterG3( 1, DtmLibrary.P3Functions.Vvo3IndexNo( DtmLibrary.P3Functions.Vvo3Struct.ProofTest, context.DeviceTypeId ) ) ;

								state = States.waitingStep2;
							}
							else if(commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode) {
								// A device error code branches on the parameter status: 144 gets
								// its own text, and any other status is shown after E, so status 5
								// gives the failure text followed by ": E5".
								if(comm.GetParameterStatus( 1 ) == 144) {
									lastError = dictionary.Text( "robin_sId_248" ) + ": " + dictionary.Text( "Robin_sId_130417_161620" ) ; // Proof test stopped manually 
								}
								else {
									lastError = dictionary.Text( "robin_sId_248" ) + ": E" + comm.GetParameterStatus( 1 ) ; /* Proof test failed */
								}
								
								state = States.doneError;
							}
							else {
								lastError = dictionary.Text("27023"); // Command failed
								state = States.doneError;
							}
						}
						break;

					case States.waitingStep2:
						// read
						progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

						if(comm.PollAsync()) {
							commStatus = comm.GetCommStatus();

							if(commStatus == (int)NetCommWrapper.VVOCommState.OK) {
								CommPacket.VvoStructElement[] readValueA = new CommPacket.VvoStructElement[1];
								readValueA[0] = new CommPacket.VvoStructElement( "action" , "UBYTE" ) ;
								comm.GetDataStructG3( 1 , ref readValueA , false ) ;

								// A nonzero action means the test is still running. The read packet
								// is released and a new one is created, and the job stays in this
								// state, so it polls with no limit on retries.
								comm.Release();
								// A zero byte moves the job on to reading ProofTestResult.
								if(readValueA[0].GetDataByte == 0) {
									comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
									comm.AddParameterG3( 1, DtmLibrary.P3Functions.Vvo3IndexNo( DtmLibrary.P3Functions.Vvo3Struct.ProofTestResult, context.DeviceTypeId ) ) ;

									state = States.waitingStep3;
								}
								else {
									comm = commServer.NewCommPacket(NetCommWrapper.Command.upload);
									comm.AddParameterG3( 1, DtmLibrary.P3Functions.Vvo3IndexNo( DtmLibrary.P3Functions.Vvo3Struct.ProofTest, context.DeviceTypeId ) ) ;

									state = States.waitingStep2;
								}
							}
							else if(commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode) {
								if(comm.GetParameterStatus( 1 ) == 144) {
									lastError = dictionary.Text( "robin_sId_248" ) + ": " + dictionary.Text( "Robin_sId_130417_161620" ) ; // Proof test stopped manually 
								}
								else {
									lastError = dictionary.Text( "robin_sId_248" ) + ": E" + comm.GetParameterStatus( 1 ) ; /* Proof test failed */
								}
								
								state = States.doneError;
							}
							else {
								lastError = dictionary.Text("27023"); // Command failed
								state = States.doneError;
							}
						}
						break;

					case States.waitingStep3:
						// read
						progress = progressData.GetProgressInfo((int)state, comm.GetProgress(), jobType);

						if(comm.PollAsync()) {
							commStatus = comm.GetCommStatus();

							if(commStatus == (int)NetCommWrapper.VVOCommState.OK) {
								CommPacket.VvoStructElement[] readValueA = new CommPacket.VvoStructElement[1];
								readValueA[0] = new CommPacket.VvoStructElement( "action" , "UBYTE" ) ;
								comm.GetDataStructG3( 1 , ref readValueA , false ) ;

								// Only the first byte of the result struct is kept, and
								// GetSpecificData reports it as a decimal string.
								testResult = readValueA[0].GetDataByte;
								state = States.doneOK;
							}
							else if(commStatus == (int)NetCommWrapper.VVOCommState.VVOErrorCode) {
								if(comm.GetParameterStatus( 1 ) == 144) {
									lastError = dictionary.Text( "robin_sId_248" ) + ": " + dictionary.Text( "Robin_sId_130417_161620" ) ; // Proof test stopped manually 
								}
								else {
									lastError = dictionary.Text( "robin_sId_248" ) + ": E" + comm.GetParameterStatus( 1 ) ; /* Proof test failed */
								}
								
								state = States.doneError;
							}
							else {
								lastError = dictionary.Text("27023"); // Command failed
								state = States.doneError;
							}
						}
						break;


					case States.doneOK:
						progress = new ProgressInfo(jobType, "", 100, false);
						// Success is set true both at the start and here, so only the default case
						// and cancellation leave it false.
						this.Success = true;
						jobDone = true;
						break;

					default:
						progress = new ProgressInfo(jobType, "", 100, false);
						this.Success = false;
						jobDone = true;
						break;
				}
			}
		}


		public override void Release() {
			if(comm != null) comm.Release();
		}


		/// <summary>
		/// On failure, SpecificData is left unset and the status code and lastError go into
		/// ErrInfo; on success, no ErrInfo is set.
		/// </summary>
		public override void GetSpecificData(ref CommServiceResult res) {
			if(commStatus == (int)NetCommWrapper.VVOCommState.OK) {
				res.SpecificData = testResult.ToString();
			}
			else {
				res.ErrInfo = new CsrErrorInfo(commStatus.ToString(), lastError);
			}

		}
	}
}
