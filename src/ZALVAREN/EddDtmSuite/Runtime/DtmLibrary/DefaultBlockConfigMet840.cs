/*
 * Creates a default block set through one BlockBuilder for a layout with two BlockDefEbStrom
 * blocks at indices 16 and 17, two BlockDefFbStandardMet8xx blocks that get the same overrides
 * except their source, and a difference block at FB 3. The relay, current output and 18 to 20
 * blocks each take arguments "1" to "3" per group. The set ends with a single data logger MB
 * block, and no PB or CB blocks are created.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    public class DefaultBlockConfigMet840 {
        private InstanceVariables variables;
        private Parameters parameters;


        public DefaultBlockConfigMet840(InstanceVariables variables, Parameters parameters) {
            this.variables = variables;
            this.parameters = parameters;
        }

        public void CreateConfiguration() {
            BlockBuilder builder = new BlockBuilder(variables, parameters);
            builder.CreateBlock(16, new BlockDefEbStrom());
            builder.CreateBlock(17, new BlockDefEbStrom());
            // Both FB blocks get the plain tag "TAG" with no number; the seven writes after each
            // creation address that block by its index.
            builder.CreateBlock(1, new BlockDefFbStandardMet8xx("1", "TAG"));
            builder.variables.GetVariable("FbType", "FB", 1).ValueInt = 2;
            builder.variables.GetVariable("FbSensorType", "FB", 1).ValueInt = 10;
            builder.variables.GetVariable("FbUnitSel", "FB", 1).ValueInt = 39;
            builder.variables.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueInt = 4;
            builder.variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueInt = 20;
            builder.variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt = 16;
            builder.variables.GetVariable("FbScalingUnitSel", "FB", 1).ValueInt = 57;
            builder.CreateBlock(2, new BlockDefFbStandardMet8xx("2", "TAG"));
            builder.variables.GetVariable("FbType", "FB", 2).ValueInt = 2;
            builder.variables.GetVariable("FbSensorType", "FB", 2).ValueInt = 10;
            builder.variables.GetVariable("FbUnitSel", "FB", 2).ValueInt = 39;
            builder.variables.GetVariable("FbAdjustMinPhysical", "FB", 2).ValueInt = 4;
            builder.variables.GetVariable("FbAdjustMaxPhysical", "FB", 2).ValueInt = 20;
            // This is the only value that differs between FB 1 and FB 2: 17 matches the index of
            // the second BlockDefEbStrom block, as 16 does for FB 1.
            builder.variables.GetVariable("FbSourceBlock", "FB", 2).ValueInt = 17;
            builder.variables.GetVariable("FbScalingUnitSel", "FB", 2).ValueInt = 57;

            builder.CreateBlock(3, new BlockDefFbDifference("TAG"));

            builder.CreateBlock(1, new BlockDefFailureSignalAB());

            builder.CreateBlock(8, new BlockDefAbStandardRelais("1"));
            builder.CreateBlock(9, new BlockDefAbStandardRelais("2"));
            builder.CreateBlock(10, new BlockDefAbStandardRelais("3"));

            builder.CreateBlock(2, new BlockDefAbStromStd("1"));
            builder.CreateBlock(3, new BlockDefAbStromStd("2"));
            builder.CreateBlock(4, new BlockDefAbStromStd("3"));

            builder.CreateBlock(18, new BlockDefAbDis("1"));
            builder.CreateBlock(19, new BlockDefAbDis("2"));
            builder.CreateBlock(20, new BlockDefAbDis("3"));

            for (int i = 128; i <= 130; i++) {
                builder.CreateBlock(i, new BlockDefLT());
                builder.variables.GetVariable("LinTabX", "LT", i, 1).ValueDbl = 100.0;
                builder.variables.GetVariable("LinTabY", "LT", i, 1).ValueDbl = 100.0;
            }
            // TrendMaxMemory 34, 33 and 33 add up to 100.
            builder.CreateBlock(0, new BlockDefTB("34"));
            builder.CreateBlock(1, new BlockDefTB("33"));
            builder.CreateBlock(2, new BlockDefTB("33"));

            // MB 1 is the data logger preset, which calls the base with (0, 0) and adds
            // trigger-time parameters; MB 2 to 15 are not created here.
            builder.CreateBlock(1, new BlockDefMBDataLogger());
        }
    }
}
