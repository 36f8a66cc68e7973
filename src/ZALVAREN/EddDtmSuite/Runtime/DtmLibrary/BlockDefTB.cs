/*
 * Holds the default trend parameter set for one block: twenty parameters with fixed values, except
 * TrendMaxMemory, which the caller supplies. The configuration classes create several such blocks
 * in a row and pass a different TrendMaxMemory to each. Items is protected, so a subclass could
 * add further parameters after this constructor runs.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    public class BlockDefTB {

        protected BlockParameterCollection Items;

        /// <summary>
        /// trendMaxMemory is stored as given, with no parsing or range check; callers in this
        /// library pass strings such as "34", "33", "16" and "6".
        /// </summary>
        public BlockDefTB(string trendMaxMemory) {
            Items = new BlockParameterCollection();
            Items.Add(new BlockParameter("TrendActive", "0"));
            Items.Add(new BlockParameter("TrendSourceBlock", "0"));
            Items.Add(new BlockParameter("TrendSourceType", "2"));
            Items.Add(new BlockParameter("TrendModeSel", "0"));
            Items.Add(new BlockParameter("TbChangeCounter", "-1"));
            Items.Add(new BlockParameter("TrendTriggerDifference", "1"));
            Items.Add(new BlockParameter("TrendCount", "0"));
            Items.Add(new BlockParameter("TrendConditionMaxCount", "0"));
            Items.Add(new BlockParameter("TrendMaxMemory", trendMaxMemory));
            Items.Add(new BlockParameter("TrendValueSel", "1"));
            Items.Add(new BlockParameter("TrendValueUnit", "57"));
            Items.Add(new BlockParameter("TrendSamplerateSel", "60"));
            Items.Add(new BlockParameter("TrendStartConditionSel", "0"));
            Items.Add(new BlockParameter("TrendStartConditionThreshold", "0"));
            Items.Add(new BlockParameter("TrendStopConditionSel", "0"));
            Items.Add(new BlockParameter("TrendStopConditionThreshold", "100"));
            Items.Add(new BlockParameter("TrendStartConditionEnabled", "0"));
            Items.Add(new BlockParameter("TrendStopConditionEnabled", "0"));
            Items.Add(new BlockParameter("TrendStopIfFull", "0"));
            // TrendActionMw is the only parameter built with a third argument, a
            // semicolon-separated list of six numbers.
            Items.Add(new BlockParameter("TrendActionMw", "0", "140;160;340;360;840;860"));
        }

        public BlockParameterCollection GetBlockParameter() {
            return Items;
        }
    }
}
