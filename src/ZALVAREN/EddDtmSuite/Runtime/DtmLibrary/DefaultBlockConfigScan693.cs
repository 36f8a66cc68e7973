/*
 * Creates a default block set through one BlockBuilder where most kinds come fifteen times, built
 * in loops whose index sets both the block number and its string argument. FB 1 to 15 pair with
 * input blocks 1 to 15 by number, and a single BlockDefEbStrom sits at index 16.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    public class DefaultBlockConfigScan693 {
        private InstanceVariables variables;
        private Parameters parameters;


        public DefaultBlockConfigScan693(InstanceVariables variables, Parameters parameters) {
            this.variables = variables;
            this.parameters = parameters;
        }

        public void CreateConfiguration() {
            BlockBuilder builder = new BlockBuilder(variables, parameters);
            for (int i = 1; i < 16; i++) builder.CreateBlock(i, new BlockDefEbHart());
            builder.CreateBlock(16, new BlockDefEbStrom());
            for (int i = 1; i < 16; i++) builder.CreateBlock(i, new BlockDefFbStandard(i.ToString(), "TAG No. " + i.ToString()));

            builder.CreateBlock(1, new BlockDefFailureSignalAB());

            // Index 18 gets "1" and index 32 gets "15", matching FB numbers 1 to 15.
            for (int i = 18; i <= 32; i++) builder.CreateBlock(i, new BlockDefAbDis((i - 17).ToString()));

            // PB 1 to 15 get their own index; PB 16 to 30 get "0".
            for (int i = 1; i <= 30; i++) {
                if (i <= 15) builder.CreateBlock(i, new BlockDefPB(i.ToString()));
                else builder.CreateBlock(i, new BlockDefPB("0"));
            }

            for (int i = 128; i <= 142; i++) {
                builder.CreateBlock(i, new BlockDefLT());
                builder.variables.GetVariable("LinTabX", "LT", i, 1).ValueDbl = 100.0;
                builder.variables.GetVariable("LinTabY", "LT", i, 1).ValueDbl = 100.0;
            }
            // TB 0 gets TrendMaxMemory 16 and TB 1 to 14 get 6 each, which adds up to 16 + 84 =
            // 100.
            builder.CreateBlock(0, new BlockDefTB("16"));
            for (int i = 1; i <= 14; i++) {
                builder.CreateBlock(i, new BlockDefTB("6"));
            }

            for (int i = 1; i <= 15; i++) {
                builder.CreateBlock(i, new BlockDefMB(0, 0));
            }
            // CB 1 to 15 each take their own index as CbSourceBlock.
            for (int i = 1; i <= 15; i++) {
                builder.CreateBlock(i, new BlockDefCB(i.ToString()));
            }
        }
    }
}
