/*
 * Creates a default block set through one BlockBuilder in which fifteen FB blocks are grouped: FB
 * 1 to 12 form three groups of four sharing the tags "TAG No. 1" to "TAG No. 3", and FB 13 to 15
 * stand alone as tags 4 to 6. The output, PB and CB arguments use the numbers of the first FB of
 * each group (1, 5, 9) or 13 to 15.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    public class DefaultBlockConfigPrad662 {
        private InstanceVariables variables;
        private Parameters parameters;


        public DefaultBlockConfigPrad662(InstanceVariables variables, Parameters parameters) {
            this.variables = variables;
            this.parameters = parameters;
        }

        public void CreateConfiguration() {
            BlockBuilder builder = new BlockBuilder(variables, parameters);
            for (int i = 1; i <= 15; i++) builder.CreateBlock(i, new BlockDefEbHartPRad("0", "0"));
            for (int i = 1; i <= 3; i++) {
                for (int j = 1; j <= 4; j++) {
                    // idx runs 1 to 12; for i = 2 and j = 3 it is 4*1 + 3 = 7, tagged "TAG No. 2".
                    int idx = 4*(i - 1) + j;
                    builder.CreateBlock(idx, new BlockDefFBC6X(idx.ToString(), "TAG No. " + i.ToString()));
                }
            }
            builder.CreateBlock(13, new BlockDefFBC6X("13", "TAG No. 4"));
            builder.CreateBlock(14, new BlockDefFBC6X("14", "TAG No. 5"));
            builder.CreateBlock(15, new BlockDefFBC6X("15", "TAG No. 6"));
            builder.CreateBlock(1, new BlockDefFailureSignalAB());
            // Relays 8 to 10 all take "1" first and 13, 14 and 15 second.
            builder.CreateBlock(8, new BlockDefAbRelais("1", "13"));
            builder.CreateBlock(9, new BlockDefAbRelais("1", "14"));
            builder.CreateBlock(10, new BlockDefAbRelais("1", "15"));
            builder.CreateBlock(2, new BlockDefAbStromStd("1"));
            builder.CreateBlock(3, new BlockDefAbStromStd("5"));
            builder.CreateBlock(4, new BlockDefAbStromStd("9"));
            // Blocks 18 to 20 get 4*i + 1, that is "1", "5" and "9"; blocks 21 to 23 get "13",
            // "14" and "15".
            for (int i = 0; i < 3; i++) builder.CreateBlock(i + 18, new BlockDefAbDis(((4 * i) + 1).ToString()));
            for (int i = 0; i < 3; i++) builder.CreateBlock(i + 21, new BlockDefAbDis((i + 13).ToString()));
            // PB 1 to 4 get "1", "5", "9" and "13"; the next loop gives PB 4 to 7 the arguments
            // "13" to "16".
            for (int i = 0; i <= 3; i++) builder.CreateBlock(i + 1, new BlockDefPB(((4 * i) + 1).ToString()));
            for (int i = 0; i <= 3; i++) builder.CreateBlock(i + 4, new BlockDefPB((i + 13).ToString()));
            for (int i = 1; i <= 15; i++) {
                builder.CreateBlock(i, new BlockDefMB(0, 0));
            }
            for (int i = 1; i <= 6; i++) {
                builder.CreateBlock(i, new BlockDefCB(i.ToString()));
            }
        }
    }
}
