/*
 * Maps the device family in arg.Context.FunctionNameSpace to the concrete CommJob that talks to
 * that family. Both static methods start with a null job and return it unchanged when no case
 * matches, so an unknown namespace gives the caller null rather than an exception. The upload
 * method first branches on the job type: uploadGuiNonSync takes the info-upload switch, and every
 * other job type takes the full-upload switch. The same list of twelve P3 namespaces appears in
 * all three switches, so a new family member must be added to each of them to be handled the same
 * way everywhere.
 */
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.DtmLibrary.P3Functions;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Holds only static methods and no fields, so callers use it without creating an instance.
    /// </summary>
    public class CommJobSelection
    {
        /// <summary>
        /// Chooses the device-details job by function namespace; the string passed with it ("20",
        /// "8" or "4") differs per device family. An unknown namespace returns null, so callers
        /// must check for it.
        /// </summary>
        public static CommJob GetCommJobDeviceDetails(DtmMethodArgument arg, JobRequestData jobData, NetCommWrapper commServer)
        {
            CommJob job = null;
            // A C# switch on a string compares exactly and case-sensitively, so a namespace such
            // as "Plics" matches no case and the method returns null.
            switch (arg.Context.FunctionNameSpace)
            {
                case "plics":
                case "protrac":
                    // "plics" and "protrac" share the classic details job with "20"; the P3 family
                    // below passes the same "20" but to the separate P3 details job.
                    job = new CommJobDeviceDetails(jobData, commServer, arg.Dictionary, "20", arg.Context);
                    break;
                case "P3":
                case "P3Bar":
                case "P3FMCW":
                case "P3Bar1x":
                case "Point2x":
                case "Puls2x":
                case "PulsP4":
                case "Aura":
                case "PulsFa":
                case "P3Trac":
                case "SwingP4":
                case "Air2":
                    job = new CommJobDeviceDetailsP3(jobData, commServer, arg.Dictionary, "20", arg.Context);
                    break;
                case "MetScanPr":
                case "MetV2":
                case "Modbus":
                case "Dis":
             
                    // "MetScanPr", "MetV2", "Modbus" and "Dis" fall through to one classic details
                    // job with "4", the same value that "plicsmobile" uses.
                    job = new CommJobDeviceDetails(jobData, commServer, arg.Dictionary, "4", arg.Context);
                    break;
                case "PlicsRadioRTFunctions"://OldRadios
                    job = new CommJobDeviceDetails(jobData, commServer, arg.Dictionary, "8", arg.Context);
                    break;
                // The two mobile namespaces differ here: "plicsmobile" passes "4" while
                // "plicsmobile2" passes "8".
                case "plicsmobile":
                    job = new CommJobDeviceDetails(jobData, commServer, arg.Dictionary, "4", arg.Context);
                    break;
                case "plicsmobile2":
                    job = new CommJobDeviceDetails(jobData, commServer, arg.Dictionary, "8", arg.Context);
                    break;
            }
            return job;
        }

        /// <summary>
        /// Chooses the upload job by function namespace. An info upload is supported only for the
        /// P3 family and "Dis"; every other namespace returns null on that path.
        /// </summary>
        public static CommJob GetCommJobUpload( DtmMethodArgument arg, JobRequestData jobData, NetCommWrapper commServer, Parameters parList, Transactions transactionsList)
        {
            CommJob job = null;
            // Only uploadGuiNonSync takes this info path; any other job type goes to the
            // full-upload switch in the else branch.
            if (jobData.JobType == CommJob.JobTypes.uploadGuiNonSync)
            {
                switch (arg.Context.FunctionNameSpace)
                {
                    case "P3":
                    case "P3Bar":
                    case "P3FMCW":
                    case "P3Bar1x":
                    case "Point2x":
                    case "Puls2x":
                    case "PulsP4":
                    case "Aura":
                    case "PulsFa":
                    case "P3Trac":
                    case "SwingP4":
                    case "Air2":
                        // The last argument tells the factory whether this is a full upload (true)
                        // or an info upload (false).
                        job = CommJobFactoryP3.Upload(jobData, commServer, arg.Variables, parList, transactionsList, arg.Context, arg.Dictionary, false);
                        break;
                    case "Dis":
                        // For "Dis" this builds the same job class with the same arguments as the
                        // full path, so only the job type carried inside jobData tells the two
                        // requests apart.
                        job = new CommJobUploadJobDis82(jobData, commServer, arg.Variables, parList, transactionsList, arg.Context, arg.Dictionary,null);
                        break;
                }


            }
            else
            {

                // This switch accepts the same set of namespaces as GetCommJobDeviceDetails, each
                // mapped to its own upload class, and any other namespace leaves job null.
                switch (arg.Context.FunctionNameSpace)
                {
                    case "plics":
                        job = new CommJobUploadP2(jobData, commServer, arg.Variables, parList, transactionsList, arg.Context, arg.Dictionary, null);
                        break;
                    case "protrac":
                        job = new CommJobUploadProTrac(jobData, commServer, arg.Variables, parList, transactionsList, arg.Context, arg.Dictionary, null);
                        break;
                    case "P3":
                    case "P3Bar":
                    case "P3FMCW":
                    case "P3Bar1x":
                    case "Point2x":
                    case "Puls2x":
                    case "PulsP4":
                    case "Aura":
                    case "PulsFa":
                    case "P3Trac":
                    case "SwingP4":
                    case "Air2":
                        // The P3 family goes through CommJobFactoryP3, which picks the concrete
                        // upload job, while every other family here constructs its job class
                        // directly and passes null as the last argument.
                        job = CommJobFactoryP3.Upload(jobData, commServer, arg.Variables, parList, transactionsList, arg.Context, arg.Dictionary,true);
                        break;
                    case "MetScanPr":
                    // The older radio namespace shares the upload job of "MetScanPr", although its
                    // device-details job passes "8" rather than "4".
                    case "PlicsRadioRTFunctions":
                        job = new CommJobUploadMet6xx(jobData, commServer, arg.Variables, parList, transactionsList, arg.Context, arg.Dictionary, null);
                        break;
                    case "MetV2":
                        job = new CommJobUploadMetV2(jobData, commServer, arg.Variables, parList, transactionsList, arg.Context, arg.Dictionary, null);
                        break;
                    case "plicsmobile":
                        job = new CommJobUploadPlicsmobile(jobData, commServer, arg.Variables, parList, transactionsList, arg.Context, arg.Dictionary, null);
                        break;
                    case "plicsmobile2":
                        job = new CommJobUploadPlicsmobile2(jobData, commServer, arg.Variables, parList, transactionsList, arg.Context, arg.Dictionary, null);
                        break;
                    case "Modbus":
                        job = new CommJobUploadModbus(jobData, commServer, arg.Variables, parList, transactionsList, arg.Context, arg.Dictionary, null);
                        break;
                    case "Dis":
                        job = new CommJobUploadJobDis82(jobData, commServer, arg.Variables, parList, transactionsList, arg.Context, arg.Dictionary, null);
                        break;
                }

            }
            // Still null when the namespace matched no case on whichever path was taken, so
            // callers must check before running the job.
            return job;
        }


    }
}
