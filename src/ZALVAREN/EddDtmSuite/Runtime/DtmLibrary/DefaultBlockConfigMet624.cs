/*
 * Creates a default block set through one BlockBuilder: two input blocks, FB 1 with six variables
 * overridden right after its creation, a failure signal block, three relay and three current
 * output blocks, six PB, three LT, three TB, fifteen MB blocks and one CB block. The calls run in
 * a fixed order, and no device variable is read to choose between layouts.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    public class DefaultBlockConfigMet624 {
        private InstanceVariables variables;
        private Parameters parameters;


        public DefaultBlockConfigMet624(InstanceVariables variables, Parameters parameters) {
            this.variables = variables;
            this.parameters = parameters;
        }

        public void CreateConfiguration() {
            BlockBuilder builder = new BlockBuilder(variables, parameters);
            builder.CreateBlock(1, new BlockDefEbHart());
            builder.CreateBlock(16, new BlockDefEbStrom());
            builder.CreateBlock(1, new BlockDefFbStandard("1", "TAG No. 1"));
            // These writes run after FB 1 is created and address its variables; FbSourceBlock 16
            // is the index the BlockDefEbStrom block was created with.
            builder.variables.GetVariable("FbType", "FB", 1).ValueInt = 2;
            builder.variables.GetVariable("FbSensorType", "FB", 1).ValueInt = 10;
            builder.variables.GetVariable("FbUnitSel", "FB", 1).ValueInt = 39;
            builder.variables.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueInt = 4;
            builder.variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueInt = 20;
            builder.variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt = 16;

            builder.CreateBlock(1, new BlockDefFailureSignalAB());

            // Only relay 8 gets "1"; relays 9 and 10 get "0".
            builder.CreateBlock(8, new BlockDefAbStandardRelais("1"));
            builder.CreateBlock(9, new BlockDefAbStandardRelais("0"));
            builder.CreateBlock(10, new BlockDefAbStandardRelais("0"));

            // All three current output blocks, 2 to 4, are passed "1".
            builder.CreateBlock(2, new BlockDefAbStromStd("1"));
            builder.CreateBlock(3, new BlockDefAbStromStd("1"));
            builder.CreateBlock(4, new BlockDefAbStromStd("1"));

            builder.CreateBlock(18, new BlockDefAbDis("1"));

            // PB 1 gets "1", and PB 2 to 6 get "0".
            for (int i = 1; i <= 6; i++) {
                if (i == 1) builder.CreateBlock(i, new BlockDefPB("1"));
                else builder.CreateBlock(i, new BlockDefPB("0"));
            }

            // Three LT blocks, 128 to 130, each with LinTabX and LinTabY at argument 1 set to
            // 100.0.
            for (int i = 128; i <= 130; i++) {
                builder.CreateBlock(i, new BlockDefLT());
                builder.variables.GetVariable("LinTabX", "LT", i, 1).ValueDbl = 100.0;
                builder.variables.GetVariable("LinTabY", "LT", i, 1).ValueDbl = 100.0;
            }
            // TrendMaxMemory 34, 33 and 33 add up to 100.
            builder.CreateBlock(0, new BlockDefTB("34"));
            builder.CreateBlock(1, new BlockDefTB("33"));
            builder.CreateBlock(2, new BlockDefTB("33"));

            for (int i = 1; i <= 15; i++) {
                builder.CreateBlock(i, new BlockDefMB(0, 0));
            }
            builder.CreateBlock(1, new BlockDefCB("1"));
        }
    }
}
