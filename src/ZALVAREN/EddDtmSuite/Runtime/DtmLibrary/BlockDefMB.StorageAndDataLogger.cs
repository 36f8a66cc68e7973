/*
 * Two preset MB block definitions that call the BlockDefMB constructor with fixed arguments and
 * then append their own parameters to the inherited Items collection. The storage preset passes
 * (1, 0) and the data logger preset passes (0, 0).
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    public class BlockDefMBStorage : BlockDefMB {

        public BlockDefMBStorage()
            : base(1, 0) {
            Items.Add(new BlockParameter("MbWeekday", "62"));
            Items.Add(new BlockParameter("MbFileType", "110")); //Storage
            Items.Add(new BlockParameter("MbInterval", "3600"));
            Items.Add(new BlockParameter("MbPbAssignment", "00000000"));
            // Start and stop times are split into separate hour, minute and second parameters,
            // giving a start of 0:0:0 and a stop of 23:59:0.
            Items.Add(new BlockParameter("MbStartTimeH", "0"));
            Items.Add(new BlockParameter("MbStartTimeM", "0"));
            Items.Add(new BlockParameter("MbStartTimeS", "0"));
            Items.Add(new BlockParameter("MbStopTimeH", "23"));
            Items.Add(new BlockParameter("MbStopTimeM", "59"));
            Items.Add(new BlockParameter("MbStopTimeS", "0"));
        }
    }

    public class BlockDefMBDataLogger : BlockDefMB {

        public BlockDefMBDataLogger()
            : base(0, 0) {
            Items.Add(new BlockParameter("MbWeekday", "62"));
            Items.Add(new BlockParameter("MbFileType", "130")); //Data logger
            Items.Add(new BlockParameter("MbTbAssignment", "00000000"));
            // Unlike the storage preset, this one has a single trigger time, 7:0:0, and no
            // interval, start or stop time.
            Items.Add(new BlockParameter("MbTriggerTimeH", "7"));
            Items.Add(new BlockParameter("MbTriggerTimeM", "0"));
            Items.Add(new BlockParameter("MbTriggerTimeS", "0"));
        }
    }
}
