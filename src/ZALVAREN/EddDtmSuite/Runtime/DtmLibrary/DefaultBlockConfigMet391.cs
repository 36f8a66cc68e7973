/*
 * Creates the default block set for one device type through a single BlockBuilder, in a fixed
 * order: input blocks, FB block 1 with overridden variables, failure signal and relay blocks,
 * current and other output blocks, then PB, LT, TB, MB and CB blocks. The ApprovalSil variable is
 * read first, and it alone decides what the relay indices 8 to 13 receive. Variables written after
 * a CreateBlock call go through builder.variables, addressed by name, block kind and index.
 */
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    public class DefaultBlockConfigMet391 {
        private InstanceVariables variables;
        private Parameters parameters;


        public DefaultBlockConfigMet391(InstanceVariables variables, Parameters parameters) {
            this.variables = variables;
            this.parameters = parameters;
        }

        public void CreateConfiguration() {
            bool sil = false;

            // SIL mode is on only when ApprovalSil holds exactly 1; any other value, including 0,
            // selects the non-SIL layout.
            sil = this.variables.GetVariable("ApprovalSil").ValueInt == 1;

            BlockBuilder builder = new BlockBuilder(variables, parameters);
            builder.CreateBlock(1, new BlockDefEbHart());
            builder.CreateBlock(16, new BlockDefEbStrom());
            #region Services
            for (int i = 11; i <= 14; i++) {
                builder.CreateBlock(i, new BlockDefEbDigital());
            }
            #endregion
            builder.CreateBlock(1, new BlockDefFbStandard("1", "TAG No. 1"));
            // These six writes run after FB block 1 is created and address its variables;
            // FbSourceBlock 16 is the index the BlockDefEbStrom block was created with.
            builder.variables.GetVariable("FbType", "FB", 1).ValueInt = 2;
            builder.variables.GetVariable("FbSensorType", "FB", 1).ValueInt = 10;
            builder.variables.GetVariable("FbUnitSel", "FB", 1).ValueInt = 39;
            builder.variables.GetVariable("FbAdjustMinPhysical", "FB", 1).ValueInt = 4;
            builder.variables.GetVariable("FbAdjustMaxPhysical", "FB", 1).ValueInt = 20;
            builder.variables.GetVariable("FbSourceBlock", "FB", 1).ValueInt = 16;

            builder.CreateBlock(1, new BlockDefFailureSignalAB());
            
            if (sil) {
                // With SIL, all six relay indices 8 to 13 get the argument "1". Without it, only
                // index 8 does, indices 9 to 12 get "0", and index 13 becomes a second failure
                // signal block next to the one at index 1.
                builder.CreateBlock(8, new BlockDefAbStandardRelais("1"));
                builder.CreateBlock(9, new BlockDefAbStandardRelais("1"));
                builder.CreateBlock(10, new BlockDefAbStandardRelais("1"));
                builder.CreateBlock(11, new BlockDefAbStandardRelais("1"));
                builder.CreateBlock(12, new BlockDefAbStandardRelais("1"));
                builder.CreateBlock(13, new BlockDefAbStandardRelais("1"));
            } else {
                builder.CreateBlock(8, new BlockDefAbStandardRelais("1"));
                builder.CreateBlock(9, new BlockDefAbStandardRelais("0"));
                builder.CreateBlock(10, new BlockDefAbStandardRelais("0"));
                builder.CreateBlock(11, new BlockDefAbStandardRelais("0"));
                builder.CreateBlock(12, new BlockDefAbStandardRelais("0"));
                builder.CreateBlock(13, new BlockDefFailureSignalAB());
            }

            builder.CreateBlock(2, new BlockDefAbStromStd("1"));

            builder.CreateBlock(18, new BlockDefAbDis("1"));

            // PB 1 gets "1", and PB 2 to 4 get "0".
            for (int i = 1; i <= 4; i++) {
                if (i == 1) builder.CreateBlock(i, new BlockDefPB("1"));
                else builder.CreateBlock(i, new BlockDefPB("0"));
            }

            // Runs exactly once, for index 128, giving one LT block whose LinTabX and LinTabY
            // entries at argument 1 are set to 100.0.
            for (int i = 128; i <= 128; i++) {
                builder.CreateBlock(i, new BlockDefLT());
                builder.variables.GetVariable("LinTabX", "LT", i, 1).ValueDbl = 100.0;
                builder.variables.GetVariable("LinTabY", "LT", i, 1).ValueDbl = 100.0;
            }
            // The TrendMaxMemory values 34, 33 and 33 for TB 0 to 2 add up to 100.
            builder.CreateBlock(0, new BlockDefTB("34"));
            builder.CreateBlock(1, new BlockDefTB("33"));
            builder.CreateBlock(2, new BlockDefTB("33"));

            // MB 1 to 15 are plain BlockDefMB(0, 0), and a single CB block at index 1 takes the
            // source "1".
            for (int i = 1; i <= 15; i++) {
                builder.CreateBlock(i, new BlockDefMB(0, 0));
            }
            builder.CreateBlock(1, new BlockDefCB("1"));
        }
    }
}
