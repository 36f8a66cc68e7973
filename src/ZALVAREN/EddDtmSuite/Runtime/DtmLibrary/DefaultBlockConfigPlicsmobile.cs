using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    /// <summary>
    /// Default blocks for the first mobile display unit: four input blocks, the function block of
    /// its measuring point, fifteen MB blocks and one CB block.
    /// </summary>
    public class DefaultBlockConfigPlicsmobile {

        private InstanceVariables variables;
        private Parameters parameters;

        public DefaultBlockConfigPlicsmobile(InstanceVariables variables, Parameters parameters) {
            this.variables  = variables;
            this.parameters = parameters;
        }

        public void CreateConfiguration() {
            BlockBuilder builder = new BlockBuilder(variables, parameters);

            for (int i = 1; i <= 4; i++) {
                builder.CreateBlock(i, new BlockDefEbHartPMobile());
            }

            // Its only measuring point (1) reads input block 1.
            builder.CreateBlock(1, new BlockDefFbStandard("1", "TAG No. 1"));

            for (int i = 1; i <= 15; i++) {
                // Block numbers here run from 1, separately from the input numbers above.
                builder.CreateBlock(i, new BlockDefMB(0, 0));
            }

            // The only CB block takes block 1 as its source.
            builder.CreateBlock(1, new BlockDefCB("1"));
        }
    }
}
