/*
 * Compares this DTM's instance data with another DTM's, found by system tag. InitCompare must
 * succeed first: it loads the target, requires the same device type id and deserializes the
 * target's instance variables. Compare passes both data sets to the platform functions'
 * CompareInstanceData, and ReleaseCompare releases the target through the system tag that
 * InitCompare stored.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;


namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class FdtDtmCompare
    {
        private DtmContext context;
        private Parameters parameterList;
        private InstanceVariables targetDtmData;
        private string systemTag;

        public FdtDtmCompare(DtmContext context, Parameters parameterList)
        {
            this.context = context;
            this.parameterList = parameterList;
        }

        public bool InitCompare(string targetDtmSystemTag)
        {
            this.systemTag = targetDtmSystemTag;

            FdtInterface.ChildDtm targetDtm = new FdtInterface.ChildDtm(targetDtmSystemTag, context, false, true);
            if (targetDtm == null)
            {
                context.SpecificFunctionContext.OnError("DTM for comparison not existing");
                return false;
            }
            // A target of another device type is refused. Each failure reports through OnError and
            // returns false without loading target data.
            if (targetDtm.DevId != context.DeviceTypeId)
            {
                context.SpecificFunctionContext.OnError("DTM for comparison is different type");
                return false;
            }

            string xml = targetDtm.DtmInstanceVariablesXml;
            // An empty XML string and a failed deserialization both report the same message as a
            // type mismatch.
            if (xml == "")
            {
                context.SpecificFunctionContext.OnError("DTM for comparison is different type");
                return false;
            }
            targetDtmData = InstanceVariables.DeSerialize(xml);
            if (targetDtmData == null)
            {
                context.SpecificFunctionContext.OnError("DTM for comparison is different type");
                return false;
            }
            return true;
        }

        public bool Compare(InstanceVariables thisDtmData)
        {
            DtmMethodsBase specificfunctions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
            // This returns CompareInstanceData's result directly, and it uses the target data from
            // the last successful InitCompare.
            bool deviation = specificfunctions.CompareInstanceData(thisDtmData, targetDtmData, parameterList, false, context);
            return deviation;
        }

        public void ReleaseCompare()
        {
            // These use the system tag stored by InitCompare.
            context.SpecificFunctionContext.FdtTopology.GetDtmForSystemTag(systemTag);
            context.SpecificFunctionContext.FdtTopology.ReleaseDtmForSystemTag(systemTag);
        }
    }
}
