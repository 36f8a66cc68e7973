/*
 * Holds the state of one assistant step: a name, a sequence number and either a control name or a
 * Page, plus optional block and item numbers. The four constructors differ only in which of these
 * they receive. Each sets LastStep to false and DataValid to true, and puts empty strings in
 * control, block number and item number where no value is passed. The rest, such as InfoLabel,
 * BlockType, Clipboard and JumpOver, starts at its type default and is set by callers afterwards.
 * Every setter writes only its own field.
 */
using System;

using static ZALVAREN.EddDtmSuite.Editor.KnownProperty;

using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class AssiStep
    {
        private string name;
        private string control;
        private Page page;
        private int no;
        private bool lastStep;
        private String blockNo;
        public string BlockType;
        public int MeasurementLoopNo;
        public String Clipboard;
        private bool dataValid;
        private string itemNo;
        private string infoLabel;
        public bool JumpOver;

        /// <summary>
        /// Builds a step tied to a control name; its page stays null.
        /// </summary>
        public AssiStep(string name, int no, string control)
        {
            this.name = name;
            this.control = control;
            this.no = no;
            this.lastStep = false;
            page = null;
            blockNo = "";
            itemNo = "";
            dataValid = true;
        }

        /// <summary>
        /// Builds a step shown on a Page, with no control and empty block and item numbers.
        /// </summary>
        public AssiStep(string name, int no, Page pg)
        {
            this.name = name;
            this.control = "";
            this.no = no;
            this.lastStep = false;
            this.page = pg;
            this.blockNo = "";
            itemNo = "";
            this.dataValid = true;
        }

        /// <summary>
        /// Same as the Page constructor, but scoped to a block number, which is kept as the string
        /// given.
        /// </summary>
        public AssiStep(string name, int no, Page pg, String blockNo)
        {
            this.name = name;
            this.control = "";
            this.no = no;
            this.lastStep = false;
            this.page = pg;
            this.blockNo = blockNo;
            this.itemNo = "";
            this.dataValid = true;
        }

        public AssiStep(string name, int no, Page pg, String blockNo, String itemNo)
        {
            this.name = name;
            this.control = "";
            this.no = no;
            this.lastStep = false;
            this.page = pg;
            this.blockNo = blockNo;
            this.itemNo = itemNo;
            this.dataValid = true;
        }

        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        public String Control
        {
            get
            {
                return control;
            }
            set
            {
                control = value;
            }
        }

        /// <summary>
        /// Reads the name through the Page, so on a step built with only a control name, whose page
        /// is null, this throws NullReferenceException.
        /// </summary>
        public string PageName
        {
            get
            {
                return page.Name;
            }
        }

        public int No
        {
            get
            {
                return no;
            }
            set
            {
                no = value;
            }
        }

        public bool LastStep
        {
            get
            {
                return lastStep;
            }
            set
            {
                lastStep = value;
            }
        }

        public string BlockNo
        {
            get
            {
                return blockNo;
            }
            set
            {
                blockNo = value;
            }
        }

        public bool DataValid
        {
            get
            {
                return dataValid;
            }
            set
            {
                dataValid = value;
            }
        }

        public string ItemNo
        {
            get
            {
                return itemNo;
            }
            set
            {
                itemNo = value;
            }
        }


        /// <summary>
        /// No constructor sets this, so it is null until assigned.
        /// </summary>
        public string InfoLabel
        {
            get { return infoLabel; }
            set { infoLabel = value; }
        }
    }
}
