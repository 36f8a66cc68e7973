/*
 * Translates a flat parameter number, the P252 index, into bus addresses using a table of ranges.
 * Each AddItem overload inserts one range start while keeping entries sorted by StartindexP252,
 * and sets how parameters in that range are reached: through a start slot and index, through a
 * start index with all parameters or only a listed subset reachable, or as the HART-CMD block
 * type. Lookups find the last range whose start is at or below the parameter number. GetSlotIndex,
 * the FF/IOLINK methods and GetHartCmd then derive an address from the offset into that range, and
 * failed lookups show a message box and leave the outputs at zero.
 */
using System;
using System.Windows.Forms;

namespace ZALVAREN.Comtest
{
    class IndexRangeTable
    {
        private String commType;

        /// <summary>
        /// Describes one range, covering parameters from StartindexP252 up to the next entry's
        /// start. DirectlyAccessableParameters is "all", empty for none, or a comma-separated list
        /// of parameter numbers.
        /// </summary>
        private class indexRangeEntry
        {
            public String BlockType;
            public int StartindexP252;
            public int StartSlot;
            public int StartIndex;
            public String DirectlyAccessableParameters;

            public indexRangeEntry(String blockType, int startindexP252, int startSlot, int startIndex, String directlyAccessableParameters)
            {
                BlockType = blockType;
                StartindexP252 = startindexP252;
                StartSlot = startSlot;
                StartIndex = startIndex;
                DirectlyAccessableParameters = directlyAccessableParameters;
            }
        }

        private indexRangeEntry[] indexRangeEntries;

        public IndexRangeTable(String commType)
        {
            this.commType = commType;
            indexRangeEntries = new indexRangeEntry[0];
        }

        /// <summary>
        /// In this two-argument form, only a HART-CMD range is marked fully accessible. Any other
        /// block type gets an empty list, so no parameter in it is directly accessible.
        /// </summary>
        public void AddItem(String blockType, int startindexP252)
        {
            addItemCommon(blockType, startindexP252, 0, 0, (blockType == "HART-CMD") ? "all" : "");
        }

        public void AddItem(String blockType, int startindexP252, int startIndex)
        {
            addItemCommon(blockType, startindexP252, 0, startIndex, "all");
        }

        public void AddItem(String blockType, int startindexP252, int startIndex, String directlyAccessableParameters)
        {
            addItemCommon(blockType, startindexP252, 0, startIndex, directlyAccessableParameters);
        }

        /// <summary>
        /// Unlike the other overloads, this one sets a start slot, which GetSlotIndex uses.
        /// </summary>
        public void AddItem(String blockType, int startindexP252, int startSlot, int startIndex)
        {
            addItemCommon(blockType, startindexP252, startSlot, startIndex, "all");
        }

        /// <summary>
        /// Every block type except VVO3 is marked fully accessible.
        /// </summary>
        public void AddItemMODBUS(String blockType, int startindexP252)
        {
            addItemCommon(blockType, startindexP252, 0, 0, (blockType == "VVO3") ? "" : "all");
        }

        /// <summary>
        /// Builds a copy one entry larger and inserts the new entry before the first existing entry
        /// with a greater start, so an equal start goes after the existing ones. For example,
        /// starts [0, 100] plus 50 give [0, 50, 100].
        /// </summary>
        private void addItemCommon(String blockType, int startindexP252, int startSlot, int startIndex, String directlyAccessableParameters)
        {
            indexRangeEntry newEntry = new indexRangeEntry(blockType, startindexP252, startSlot, startIndex, directlyAccessableParameters);
            indexRangeEntry[] indexRangeEntriesNew = new indexRangeEntry[indexRangeEntries.Length + 1];
            bool bNewItemAdded = false;
            for (int k = 0; k < indexRangeEntriesNew.Length; k++)
            {
                if (!bNewItemAdded)
                {
                    if (k == indexRangeEntries.Length)
                    {
                        indexRangeEntriesNew[k] = newEntry;
                        bNewItemAdded = true;
                    }
                    else if (startindexP252 < indexRangeEntries[k].StartindexP252)
                    {
                        indexRangeEntriesNew[k] = newEntry;
                        bNewItemAdded = true;
                    }
                    else
                    {
                        indexRangeEntriesNew[k] = indexRangeEntries[k];
                    }
                }
                else
                {
                    // After the insertion point, each remaining old entry shifts one place to the
                    // right.
                    indexRangeEntriesNew[k] = indexRangeEntries[k - 1];
                }
            }
            indexRangeEntries = indexRangeEntriesNew;
        }

        /// <summary>
        /// Scans from the highest start downward and returns the first entry whose start is at or
        /// below indexP252. With starts [0, 50, 100], an index of 75 gives range 1. An index below
        /// every start, or an empty table, returns false, and with duplicate starts the later-added
        /// entry wins.
        /// </summary>
        private bool getSuitableIndexRange(int indexP252, out int rangeIndex)
        {
            rangeIndex = 0;
            if (indexRangeEntries.Length < 1)
            {
                return false;
            }
            rangeIndex = indexRangeEntries.Length - 1;
            while (rangeIndex >= 0)
            {
                if (indexP252 >= indexRangeEntries[rangeIndex].StartindexP252)
                {
                    return true;
                }
                rangeIndex--;
            }
            return false;
        }

        /// <summary>
        /// For example, StartSlot 1, StartIndex 200, range start 0 and indexP252 300 give index
        /// 500, which wraps once to slot 2, index 245.
        /// </summary>
        public void GetSlotIndex(int indexP252, out int slot, out int index)
        {
            slot = 0;
            index = 0;
            int rangeIndex;
            if (!getSuitableIndexRange(indexP252, out rangeIndex))
            {
                MessageBox.Show("Internal error: no suitable index range found",
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                return;
            }
            slot = indexRangeEntries[rangeIndex].StartSlot;
            index = indexRangeEntries[rangeIndex].StartIndex;
            index += indexP252 - indexRangeEntries[rangeIndex].StartindexP252;
            // Each slot holds indexes 0 to 254. Every overflow of 255 moves to the next slot, and
            // slot 256 wraps back to 0.
            while (index >= 255)
            {
                slot++;
                if (slot == 256)
                {
                    slot = 0;
                }
                index -= 255;
            }
        }

        /// <summary>
        /// If no range is found, the inner lookup already shows a message, and this method shows a
        /// second one because the flag stays false.
        /// </summary>
        public void GetFFOrIOLINKIndex(int indexP252, out int fieldbusIndex)
        {
            bool bDirectlyAccessable;
            getFFOrIOLINKIndexAndDirectAccessability(indexP252, out fieldbusIndex, out bDirectlyAccessable);
            if (!bDirectlyAccessable) {
                MessageBox.Show("Internal error: VVO3 parameter " + indexP252 + " not mapped in fieldbus parameter range",
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Performs the same lookup without the unmapped-parameter message, though a missing range
        /// still shows one.
        /// </summary>
        public bool ChkFFOrIOLINKIndexDirectlyAccessable(int indexP252)
        {
            int fieldbusIndex;
            bool bDirectlyAccessable;
            getFFOrIOLINKIndexAndDirectAccessability(indexP252, out fieldbusIndex, out bDirectlyAccessable);
            return bDirectlyAccessable;
        }

        /// <summary>
        /// For "all", the offset into the range is added to StartIndex. For a list, the position of
        /// indexP252 in the list is added instead, so the list "10,12,15" with StartIndex 40 maps
        /// 15 to 42. An empty list, or a number not in the list, leaves fieldbusIndex at StartIndex
        /// and the flag false.
        /// </summary>
        private void getFFOrIOLINKIndexAndDirectAccessability(int indexP252, out int fieldbusIndex, out bool bDirectlyAccessable)
        {
            fieldbusIndex = 0;
            bDirectlyAccessable = false;
            int rangeIndex;
            if (!getSuitableIndexRange(indexP252, out rangeIndex))
            {
                MessageBox.Show("Internal error: no suitable index range found",
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                return;
            }
            String directlyAccessableParameters = indexRangeEntries[rangeIndex].DirectlyAccessableParameters;
            if (directlyAccessableParameters == "all")
            {
                fieldbusIndex = indexRangeEntries[rangeIndex].StartIndex;
                fieldbusIndex += indexP252 - indexRangeEntries[rangeIndex].StartindexP252;
                bDirectlyAccessable = true;
            } else {
                fieldbusIndex = indexRangeEntries[rangeIndex].StartIndex;
                if (directlyAccessableParameters != "")
                {
                    String[] parameterArr = directlyAccessableParameters.Split(',');
                    for (int k = 0; k < parameterArr.Length; k++)
                    {
                        if (indexP252 == int.Parse(parameterArr[k]))
                        {
                            fieldbusIndex += k;
                            bDirectlyAccessable = true;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The command number is the offset into a HART-CMD range, so start 2000 and indexP252 2003
        /// give 3. Offsets of 256 or more are rejected, keeping the command within 0 to 255, and a
        /// non-HART range returns false with hartCmd 0.
        /// </summary>
        public void GetHartCmd(int indexP252, out int hartCmd, out bool bIsHartCmd)
        {
            hartCmd = 0;
            bIsHartCmd = false;
            int rangeIndex;
            if (!getSuitableIndexRange(indexP252, out rangeIndex))
            {
                MessageBox.Show("Internal error: no suitable index range found",
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Stop);
                return;
            }
            bIsHartCmd = (indexRangeEntries[rangeIndex].BlockType == "HART-CMD");
            if (bIsHartCmd)
            {
                hartCmd = indexP252 - indexRangeEntries[rangeIndex].StartindexP252;
                if (hartCmd >= 256)
                {
                    bIsHartCmd = false;
                }
            }
        }
    }
}
