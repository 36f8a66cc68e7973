/*
 * Declares the common base for change-counter loading jobs, plus a factory that picks the concrete
 * loader for a device. The factory decides first by the measuring type derived from the device
 * type id and then by platform. Each loader exposes the counters it handles through
 * ChangeCounterList.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    public abstract class SpecialCommFunctionChangeCounter : SpecialCommFunctions
    {
        public static SpecialCommFunctionChangeCounter NewCounterLoader(
            ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper commServer,
            ZALVAREN.EddDtmSuite.Runtime.DtmContext context,
            CommFunctionOperations operation,
            ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables devData,
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Parameters parList,
            ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.Transactions transactionsList)
        {
            ZalvarenSubDeviceId SubDev = new ZalvarenSubDeviceId(context.DeviceTypeId);
            // Met6xx and Prad6x devices get a Met loader whatever their platform, and the MetV2
            // namespace selects the V2 variant. All other types fall through to the platform
            // check.
            switch (SubDev.MeasType)
            {
                case ZalvarenSubDeviceId.MeasuringTypes.Met6xx:
                case ZalvarenSubDeviceId.MeasuringTypes.Prad6x:
                    if (context.FunctionNameSpace == "MetV2") 
                        return new SpecialCommFunctionChangeCounterMetV2(commServer, context, operation, devData, parList, transactionsList);
                    else
                        return new SpecialCommFunctionChangeCounterMet(commServer, context, operation, devData, parList, transactionsList);
                default:
                    break;

            }
            // Exact, case-sensitive string match: any platform other than P3, including null, gets
            // the P2 loader.
            if (context.Plattform == "P3")
            {
                return new SpecialCommFunctionChangeCounterP3(commServer, context, operation, devData, parList, transactionsList);
            }
            else
            {
                return new SpecialCommFunctionChangeCounterP2(commServer, context, operation, devData, parList, transactionsList);
            }
        }
        public SpecialCommFunctionChangeCounter(
            ZALVAREN.EddDtmSuite.Runtime.NetCommWrapper commServer,
            ZALVAREN.EddDtmSuite.Runtime.DtmContext context,
            CommFunctionOperations operation)
            : base(commServer, context, operation)
        {
        }

        

        /// <summary>
        /// Each concrete loader supplies its own list of change counters.
        /// </summary>
        public abstract ChangeCounterArrayList ChangeCounterList { get; }


    }
}
