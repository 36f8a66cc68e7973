/*
 * Creates a default block set through one BlockBuilder, with no variable overrides after creation.
 * Inputs 1 and 2 and FB 1 and 2 are created with matching numbers, and FB 3 is a difference block.
 * Each group of three outputs (relays 8 to 10, current outputs 2 to 4, blocks 18 to 20) is passed
 * the strings "1", "2" and "3" in order, as are PB 1 to 3 and CB 1 to 3.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    public class DefaultBlockConfigMet625 {
        private InstanceVariables variables;
        private Parameters parameters;


        public DefaultBlockConfigMet625(InstanceVariables variables, Parameters parameters) {
            this.variables = variables;
            this.parameters = parameters;
        }

        public void CreateConfiguration() {
            BlockBuilder builder = new BlockBuilder(variables, parameters);
            builder.CreateBlock(1, new BlockDefEbHart());
            builder.CreateBlock(2, new BlockDefEbHart());
            builder.CreateBlock(16, new BlockDefEbStrom());
            builder.CreateBlock(1, new BlockDefFbStandard("1", "TAG No. 1"));
            builder.CreateBlock(2, new BlockDefFbStandard("2", "TAG No. 2"));
            // FB 3 takes only a tag, with no number string like the one FB 1 and 2 receive.
            builder.CreateBlock(3, new BlockDefFbDifference("TAG No. 3"));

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

            builder.CreateBlock(1, new BlockDefPB("1"));
            builder.CreateBlock(2, new BlockDefPB("2"));
            builder.CreateBlock(3, new BlockDefPB("3"));

            // PB 4 to 6 are passed "0", unlike PB 1 to 3.
            builder.CreateBlock(4, new BlockDefPB("0"));
            builder.CreateBlock(5, new BlockDefPB("0"));
            builder.CreateBlock(6, new BlockDefPB("0"));

            // LT 128 to 130 each get LinTabX and LinTabY at argument 1 set to 100.0.
            for (int i = 128; i <= 130; i++) {
                builder.CreateBlock(i, new BlockDefLT());
                builder.variables.GetVariable("LinTabX", "LT", i, 1).ValueDbl = 100.0;
                builder.variables.GetVariable("LinTabY", "LT", i, 1).ValueDbl = 100.0;
            }
            builder.CreateBlock(0, new BlockDefTB("34"));
            builder.CreateBlock(1, new BlockDefTB("33"));
            builder.CreateBlock(2, new BlockDefTB("33"));

            // MB 1 to 15 are plain BlockDefMB(0, 0); only CB 1 to 3 follow, each with its own
            // index as CbSourceBlock.
            for (int i = 1; i <= 15; i++) {
                builder.CreateBlock(i, new BlockDefMB(0, 0));
            }
            builder.CreateBlock(1, new BlockDefCB("1"));
            builder.CreateBlock(2, new BlockDefCB("2"));
            builder.CreateBlock(3, new BlockDefCB("3"));
        }
    }
}
