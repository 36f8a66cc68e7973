/*
 * Creates a default block set through one BlockBuilder in which each kind is created per index:
 * input blocks 1 to 15, FB blocks 1 to 16 tagged "TAG No. n", plain MB 1 to 15, and CB 1 to 15,
 * each with its own index as source.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    public class DefaultBlockConfigPlicsmobile2 {

        private InstanceVariables variables;
        private Parameters parameters;

        public DefaultBlockConfigPlicsmobile2(InstanceVariables variables, Parameters parameters) {
            this.variables = variables;
            this.parameters = parameters;
        }

        public void CreateConfiguration() {
            BlockBuilder builder = new BlockBuilder(variables, parameters);

            for (int i = 1; i <= 15; i++) {
                builder.CreateBlock(i, new BlockDefEbHartPMobile2());
            }

            for (int i = 1; i <= 16; i++) {
                builder.CreateBlock(i, new BlockDefFBPMobile2(i.ToString(), "TAG No. " + i.ToString()));
            }

            for (int i = 1; i <= 15; i++) {
                builder.CreateBlock(i, new BlockDefMB(0, 0));
            }
            // Index 16 gets the storage MB preset and PB 16 with the argument "16", the same
            // number FB 16 is created with, although no input or CB block has index 16.
            builder.CreateBlock(16, new BlockDefMBStorage());
            builder.CreateBlock(16, new BlockDefPB("16"));

            for (int i = 1; i <= 15; i++) {
                builder.CreateBlock(i, new BlockDefCB(i.ToString()));
            }
        }
    }
}
