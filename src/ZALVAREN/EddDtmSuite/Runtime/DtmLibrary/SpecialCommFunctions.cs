using System;

using ZALVAREN.EddDtmSuite.Runtime;
using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    //<summary>The SpecialCommFunctions is the basic class for communication function that are 
    // started in the ServiceFunctions. For progress event handling, these functions run in their
    // own thread.
    //</summary>
    public abstract class SpecialCommFunctions
    {
        //Reference to customistion: the Tag context:
        protected DtmContext context;
        //Packet of the special communication:
        protected CommPacket comm;
        //the used server:
        protected NetCommWrapper commServer;
        //handling of the retries, will ask the EDD engine for the correct retry handling:
        protected RetryManager retryManager;
        
        //current progress between 0..1:
        protected double progress;

        //Current state of service function: 
        protected JobStates commFunctionState; 
        
        // Indiciator of the service function execution result. Has
        // to be set in the Do method of the derived service 
        // function classes: 
        protected bool success;
        
        //optinally, the error message if the Success is false:
        protected string errorMessage;

        //Indicator for a download or an upload function:
        protected CommFunctionOperations operation;

        //Storage position for the communication status. This position might be
        // checked by the DoJob to decide about the retry.
        protected int commStatus; 


        public SpecialCommFunctions(NetCommWrapper commServer, DtmContext context,
            CommFunctionOperations operation)
        {
            this.commServer = commServer;
            this.context = context;
            // A new job starts in the waiting state with an empty error message and zero progress,
            // so the getters read defined values before DoJob has run.
            commFunctionState = JobStates.waiting;
            errorMessage = String.Empty;
            this.operation = operation;
            progress = 0.0;
            //prepare the retry manager:
            retryManager = new RetryManager(commServer);
        }

        //<summary>The progress of the the service function in the range [0..1]:</summary>
        public double Progress
        {
            get { return progress; }
        }


        //<summary>After the service function is fished, the Success informs about the
        // overall result.</summary>
        public bool Success
        {
            // This stays false until the derived DoJob sets it, so a cancelled or unfinished job
            // reads as unsuccessful.
            get { return success; }
        }


        //<summary>During the DoJob and after that, the current state of the service function can be examined.
        //This is important to separate between a "normal" error in the state machine and
        // the utilization of a service functions. Further, the cancel might occure during this
        // Job. The normnal service fucntion (e.g. identification in event mode) only can be cancel on a timeout.</summary>
        public JobStates CommFunctionState
        {
            get { return commFunctionState; }
        }


        //<summary>An optional error message, might be used as technical development error message,
        // or as an information for the user.</summary>
        public string ErrorMessage
        {
            get { return errorMessage; }
        }

        //<summary>Returns the communication error status of the last request.</summary>
        public int CommStatus
        {
            // This holds the status of the last request only, and each new request overwrites the
            // value from the one before.
            get { return commStatus; }
        }


        //<summary>This is the intended method for the threads, i.e. also the DoJob of
        // the descendants.</summary>
        public abstract void DoJob();


        //<summary>A hard break, from outside:</summary>
        public abstract void Cancel();


        //<summary>Adds a parameter transaction by usage of the index list.
        //The function returns true if success.
        //If the parameter number might not be resolved, a false will be returned.</summary>
        public static bool AddVvoParameterUploadFromTransaction(VvoTransaction travvo, CommPacket comm,
            int key, InstanceVariables devData)
        {
            // Each slot of indexes matches the entry at the same position in IndexList, so the
            // order of the list decides the order of the indexes sent with the parameter.
            int[] indexes = new int[travvo.IndexList.Length];
            for (int i=0; i<indexes.Length; i++)
            {
                VvoIndex index = travvo.IndexList[i];
                if (index is VvoIndexRef)
                {
                    //a reference is something like "[CurveNumber]"
                    indexes[i] = (index as VvoIndexRef).GetData(null, devData);
                }
                else if (index is VvoIndexEnum)
                {
                    //It would come here in the case if there is a reference to the enumeration of devvar,
                    // e.g. "value to calibrate". This enumeration is handled by the GetDataIndex (of the devData item).
                    indexes[i] = 0;
                }
                else
                {
                    // Anything that is neither a reference nor an enumeration index is read as a
                    // constant index here; a further index kind would fail at this cast.
                    indexes[i] = (index as VvoIndexConst).IndexValue;
                }
            }
            // An Escape value of exactly 1 sets the escape flag; any other value, including 0,
            // leaves it clear.
            comm.AddParameter(key, travvo.Number, (travvo.Escape == 1), indexes);
            // Every path that reaches this point returns true, so a false result never comes from
            // this method as shown.
            return true;
        }


        /// <summary>
        /// Stored once by the constructor to tell whether this job reads parameters from the device
        /// or writes them to it.
        /// </summary>
        public enum CommFunctionOperations { upload, download };
    }
}
