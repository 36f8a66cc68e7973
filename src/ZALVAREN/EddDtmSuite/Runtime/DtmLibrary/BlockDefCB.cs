/*
 * Builds the fixed CB parameter set for one block: only CbSourceBlock comes from the caller, and
 * the other five values are constants.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary {
    public class BlockDefCB {

        protected BlockParameterCollection Items;

        public BlockDefCB(string source) {
            Items = new BlockParameterCollection();
            Items.Add(new BlockParameter("CbSourceBlock", source));
            Items.Add(new BlockParameter("CbChangeCounter", "-1"));
            Items.Add(new BlockParameter("CbThreshold", "1"));
            Items.Add(new BlockParameter("CbType", "1"));
            Items.Add(new BlockParameter("CbValueSel", "1"));
            Items.Add(new BlockParameter("CbValueUnit", "57"));
        }

        /// <summary>
        /// Returns the held collection itself, not a copy, so a caller's changes show up in later
        /// calls.
        /// </summary>
        public BlockParameterCollection GetBlockParameter() {
            return Items;
        }
    }
}
