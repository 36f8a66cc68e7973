/*
 * Picks the upload job class for a device family by exact, case-sensitive match on the context's
 * function namespace; any other namespace gets the base CommJobUploadP3. Every class takes the
 * same constructor arguments, so adding a family only needs a new case. The upload mode is set
 * apart from the class choice: after construction, a page upload switches the chosen job into
 * non-sync mode with the same request data, while a full upload keeps the job as constructed.
 */
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Creates the upload job of a P3 device family, chosen by the function namespace.
    /// </summary>
    public static class CommJobFactoryP3
    {
        /// <summary>
        /// fullUpload true uploads all parameters; false uploads only the parameters listed in
        /// the request's SpecificData (page upload).
        /// </summary>
        public static CommJobUploadP3 Upload(JobRequestData initData, NetCommWrapper commServer, InstanceVariables devData, Parameters parList, Transactions transactionsList, DtmContext context, TextProvider dictionary, bool fullUpload)
        {
            CommJobUploadP3 job;
            switch (context.FunctionNameSpace)
            {
                case "P3Bar": job = new CommJobUploadBarP3(initData, commServer, devData, parList, transactionsList, context, dictionary); break;
                case "P3FMCW": job = new CommJobUploadFmcwP3(initData, commServer, devData, parList, transactionsList, context, dictionary); break;
                case "P3Bar1x": job = new CommJobUploadBar1xP3(initData, commServer, devData, parList, transactionsList, context, dictionary); break;
                case "Point2x": job = new CommJobUploadPoint2xP3(initData, commServer, devData, parList, transactionsList, context, dictionary); break;
                case "Puls2x": job = new CommJobUploadPuls2xP3(initData, commServer, devData, parList, transactionsList, context, dictionary); break;
                case "PulsP4": job = new CommJobUploadPulsP4(initData, commServer, devData, parList, transactionsList, context, dictionary); break;
                case "Aura": job = new CommJobUploadAuraP3(initData, commServer, devData, parList, transactionsList, context, dictionary); break;
                case "PulsFa": job = new CommJobUploadPulsFaP3(initData, commServer, devData, parList, transactionsList, context, dictionary); break;
                case "P3Trac": job = new CommJobUploadTracP3(initData, commServer, devData, parList, transactionsList, context, dictionary); break;
                default: job = new CommJobUploadP3(initData, commServer, devData, parList, transactionsList, context, dictionary); break;
            }
            // InitNonSyncMode reads the parameter list from initData, so it must run before the
            // job is started.
            if (!fullUpload)
                job.InitNonSyncMode(initData);
            return job;
        }
    }
}
