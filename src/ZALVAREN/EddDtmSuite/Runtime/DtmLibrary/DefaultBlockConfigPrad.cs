/*
 * Creates default input blocks for one of four device type IDs passed to the constructor, chosen
 * by exact string match in a switch. IDs 170610 and 170611 produce the same four calls, 170621
 * creates one block, and 170620 fills indices 1 to 15. Any other ID, including null, matches no
 * case, so nothing is created apart from the builder itself.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    public class DefaultBlockConfigPrad {
        private InstanceVariables variables;
        private Parameters parameters;
        private string devTypeId;

        public DefaultBlockConfigPrad(InstanceVariables variables, Parameters parameters, string devTypeId) {
            this.variables = variables;
            this.parameters = parameters;
            this.devTypeId = devTypeId;
        }

        public void CreateConfiguration() {
            BlockBuilder builder = new BlockBuilder(variables, parameters);
            switch (devTypeId) {
                case "170610":
                    // The first argument follows the index; the second runs 2, 1, 0, 3 across
                    // indices 1 to 4.
                    builder.CreateBlock(1, new BlockDefEbHartPRad("1", "2"));
                    builder.CreateBlock(2, new BlockDefEbHartPRad("2", "1"));
                    builder.CreateBlock(3, new BlockDefEbHartPRad("3", "0"));
                    builder.CreateBlock(4, new BlockDefEbHartPRad("4", "3"));
                    break;

                case "170620":
                    // Each of indices 1 to 12 gets four CreateBlock calls, with second arguments
                    // 2, 1, 0 and 3 in that order. The first argument restarts at 1 for each group
                    // of four; for example, index 6 is the second pass of the second loop and gets
                    // "2".
                    for (int i = 1; i <= 4; i++) {
                        builder.CreateBlock(i, new BlockDefEbHartPRad(i.ToString(), "2"));
                        builder.CreateBlock(i, new BlockDefEbHartPRad(i.ToString(), "1"));
                        builder.CreateBlock(i, new BlockDefEbHartPRad(i.ToString(), "0"));
                        builder.CreateBlock(i, new BlockDefEbHartPRad(i.ToString(), "3"));
                    }
                    for (int i = 1; i <= 4; i++) {
                        builder.CreateBlock(i + 4, new BlockDefEbHartPRad(i.ToString(), "2"));
                        builder.CreateBlock(i + 4, new BlockDefEbHartPRad(i.ToString(), "1"));
                        builder.CreateBlock(i + 4, new BlockDefEbHartPRad(i.ToString(), "0"));
                        builder.CreateBlock(i + 4, new BlockDefEbHartPRad(i.ToString(), "3"));
                    }
                    for (int i = 1; i <= 4; i++) {
                        builder.CreateBlock(i + 8, new BlockDefEbHartPRad(i.ToString(), "2"));
                        builder.CreateBlock(i + 8, new BlockDefEbHartPRad(i.ToString(), "1"));
                        builder.CreateBlock(i + 8, new BlockDefEbHartPRad(i.ToString(), "0"));
                        builder.CreateBlock(i + 8, new BlockDefEbHartPRad(i.ToString(), "3"));
                    }
                    // Indices 13 to 15 close the layout with one BlockDefEbStrom and two
                    // BlockDefEbSchaltPRad blocks.
                    builder.CreateBlock(13, new BlockDefEbStrom());
                    builder.CreateBlock(14, new BlockDefEbSchaltPRad());
                    builder.CreateBlock(15, new BlockDefEbSchaltPRad());
                    break;

                case "170611":
                    builder.CreateBlock(1, new BlockDefEbHartPRad("1", "2"));
                    builder.CreateBlock(2, new BlockDefEbHartPRad("2", "1"));
                    builder.CreateBlock(3, new BlockDefEbHartPRad("3", "0"));
                    builder.CreateBlock(4, new BlockDefEbHartPRad("4", "3"));
                    break;

                case "170621":
                    // Only index 1, with the same arguments as index 1 of the other IDs.
                    builder.CreateBlock(1, new BlockDefEbHartPRad("1", "2"));
                    break;

            }
        }
    }
}
