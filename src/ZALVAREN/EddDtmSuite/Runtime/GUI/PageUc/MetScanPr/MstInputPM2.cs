/*
 * Fills a settings page for one FB block with data of the EB block it draws from, and writes the
 * user's sensor value choice back. AddInitialisation sets the header, picture, help ids and
 * translated labels. It then loads the child list XML through DoActions and hands it to the
 * Plicsmobile2Functions object. After that it reads the EB variables of the block named by the FB
 * variable FbSourceBlock. The value handler writes EbValueSel of that same EB block, applies EB
 * and MST defaults and reports the change to the host, while the button only starts the address
 * assistant.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
    public class MstInputPM2 : specialPagePict
    {
        #region Controls

        private sgControls.sgButton sgButton1;
        /// <summary>
        /// Item ids are the integer entry names of EbValueList, so CurrentValueId is directly the
        /// EbValueSel value stored in the EB block.
        /// </summary>
        private sgControls.sgDropdownList sgSensorValue;
        /// <summary>
        /// These four text boxes are disabled in the designer and are never written back; they only
        /// display EB sensor data or get hidden.
        /// </summary>
        private sgControls.sgTextBox sgAddress;
        private sgControls.sgTextBox sgTag;
        private sgControls.sgTextBox sgType;
        private sgControls.sgTextBox sgSnr;

        #endregion

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private Container components = null;

        public MstInputPM2()
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.sgButton1 = new sgControls.sgButton();
            this.sgSensorValue = new sgControls.sgDropdownList();
            this.sgAddress = new sgControls.sgTextBox();
            this.sgTag = new sgControls.sgTextBox();
            this.sgType = new sgControls.sgTextBox();
            this.sgSnr = new sgControls.sgTextBox();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.sgSnr);
            this.panelParameter.Controls.Add(this.sgType);
            this.panelParameter.Controls.Add(this.sgTag);
            this.panelParameter.Controls.Add(this.sgAddress);
            this.panelParameter.Controls.Add(this.sgSensorValue);
            this.panelParameter.Controls.Add(this.sgButton1);
            this.panelParameter.Name = "panelParameter";
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // lblHd
            // 
            this.lblHd.Name = "lblHd";
            // 
            // panelPict
            // 
            this.panelPict.Name = "panelPict";
            // 
            // pictureHeader
            // 
            this.pictureHeader.Name = "pictureHeader";
            // 
            // sgButton1
            // 
            this.sgButton1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgButton1.ButtonText = "Ändern";
            this.sgButton1.HelpLink = null;
            this.sgButton1.Indent = sgControls.Indent.Medium;
            this.sgButton1.Label = "Zuordnung";
            this.sgButton1.Location = new System.Drawing.Point(0, 8);
            this.sgButton1.Name = "sgButton1";
            this.sgButton1.Size = new System.Drawing.Size(512, 24);
            this.sgButton1.State = sgControls.State.Normal;
            this.sgButton1.TabIndex = 0;
            this.sgButton1.ToolTip = null;
            this.sgButton1.Click += new System.EventHandler(this.sgButton1_Click);
            // 
            // sgSensorValue
            // 
            this.sgSensorValue.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgSensorValue.CurrentValue = null;
            this.sgSensorValue.CurrentValueId = -1;
            this.sgSensorValue.EditSize = sgControls.EditSize.x1;
            this.sgSensorValue.HelpLink = null;
            this.sgSensorValue.Indent = sgControls.Indent.Medium;
            this.sgSensorValue.Label = "Sensorwert";
            this.sgSensorValue.Location = new System.Drawing.Point(0, 40);
            this.sgSensorValue.Name = "sgSensorValue";
            this.sgSensorValue.Size = new System.Drawing.Size(512, 24);
            this.sgSensorValue.State = sgControls.State.Normal;
            this.sgSensorValue.TabIndex = 1;
            this.sgSensorValue.ToolTip = null;
            this.sgSensorValue.ValueChanged += new System.EventHandler(this.sgSensorValue_ValueChanged);
            // 
            // sgAddress
            // 
            this.sgAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgAddress.CurrentUnit = "";
            this.sgAddress.CurrentValue = null;
            this.sgAddress.EditSize = sgControls.EditSize.x1;
            this.sgAddress.Enabled = false;
            this.sgAddress.Format = sgControls.Format.Char;
            this.sgAddress.FormatInfo = 0;
            this.sgAddress.HelpLink = null;
            this.sgAddress.Indent = sgControls.Indent.Medium;
            this.sgAddress.Label = "Adresse";
            this.sgAddress.Location = new System.Drawing.Point(0, 64);
            this.sgAddress.Name = "sgAddress";
            this.sgAddress.Readonly = false;
            this.sgAddress.Size = new System.Drawing.Size(512, 24);
            this.sgAddress.State = sgControls.State.Normal;
            this.sgAddress.TabIndex = 2;
            this.sgAddress.ToolTip = null;
            // 
            // sgTag
            // 
            this.sgTag.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgTag.CurrentUnit = "";
            this.sgTag.CurrentValue = null;
            this.sgTag.EditSize = sgControls.EditSize.x1;
            this.sgTag.Enabled = false;
            this.sgTag.Format = sgControls.Format.Ascii;
            this.sgTag.FormatInfo = 0;
            this.sgTag.HelpLink = null;
            this.sgTag.Indent = sgControls.Indent.Medium;
            this.sgTag.Label = "TAG";
            this.sgTag.Location = new System.Drawing.Point(0, 88);
            this.sgTag.Name = "sgTag";
            this.sgTag.Readonly = false;
            this.sgTag.Size = new System.Drawing.Size(512, 24);
            this.sgTag.State = sgControls.State.Normal;
            this.sgTag.TabIndex = 3;
            this.sgTag.ToolTip = null;
            // 
            // sgType
            // 
            this.sgType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgType.CurrentUnit = "";
            this.sgType.CurrentValue = null;
            this.sgType.EditSize = sgControls.EditSize.x1;
            this.sgType.Enabled = false;
            this.sgType.Format = sgControls.Format.Ascii;
            this.sgType.FormatInfo = 0;
            this.sgType.HelpLink = null;
            this.sgType.Indent = sgControls.Indent.Medium;
            this.sgType.Label = "Sensortyp";
            this.sgType.Location = new System.Drawing.Point(0, 112);
            this.sgType.Name = "sgType";
            this.sgType.Readonly = false;
            this.sgType.Size = new System.Drawing.Size(512, 24);
            this.sgType.State = sgControls.State.Normal;
            this.sgType.TabIndex = 4;
            this.sgType.ToolTip = null;
            // 
            // sgSnr
            // 
            this.sgSnr.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.sgSnr.CurrentUnit = "";
            this.sgSnr.CurrentValue = null;
            this.sgSnr.EditSize = sgControls.EditSize.x1;
            this.sgSnr.Enabled = false;
            this.sgSnr.Format = sgControls.Format.Ascii;
            this.sgSnr.FormatInfo = 0;
            this.sgSnr.HelpLink = null;
            this.sgSnr.Indent = sgControls.Indent.Medium;
            this.sgSnr.Label = "Seriennummer";
            this.sgSnr.Location = new System.Drawing.Point(0, 136);
            this.sgSnr.Name = "sgSnr";
            this.sgSnr.Readonly = false;
            this.sgSnr.Size = new System.Drawing.Size(512, 24);
            this.sgSnr.State = sgControls.State.Normal;
            this.sgSnr.TabIndex = 5;
            this.sgSnr.ToolTip = null;
            // 
            // InputMetScan
            // 
            this.Name = "InputMetScan";
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        #region Initialisierung
        protected override bool AddInitialisation()
        {
            // The page minimum is 512 by 384 pixels, matching the 512-wide controls.
            this.minimalSize = new Size(512, 384);

            // The header info text takes the block number as its argument.
            SetHeader(dictionary.Text(pg.HeaderId), dictionary.Text(pg.HeaderInfoId, this.blockNo.ToString()));

            initPicture(pg);
            showPicture();

            this.setHelpId(this.Controls);

            // The label is cleared so that only the translated button text is shown.
            sgButton1.Label = "";
            sgButton1.ButtonText = dictionary.Text("dev_sId_161");
            sgSensorValue.Label = dictionary.Text("3804");
            sgAddress.Label = dictionary.Text("40");
            sgTag.Label = dictionary.Text("3922");
            sgType.Label = dictionary.Text("3303");
            sgSnr.Label = dictionary.Text("1099");

            // The child list comes back as an XML string; it is parsed below before any EB data is
            // read.
            string childList = DoActions("GetChildList", "");

            XmlDocument XmlChildList = new XmlDocument();

            try
            {
                XmlChildList.LoadXml(childList);
            }
            catch (Exception e)
            {
                Debug.Write("Error in ChildList:" + e.Message + "\n" + childList, context.DtmSystemTag);
                // Malformed child list XML is only logged and the page still counts as
                // initialised, leaving the sensor fields and value list unfilled.
                return true;
            }

            Plicsmobile2Functions functions = DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace) as Plicsmobile2Functions;
            // The same argument object is used for GetEbInfos and for EbValueList, so both work on
            // the same block number and device data.
            DtmMethodArgument arg = new DtmMethodArgument(devData, context, dictionary, blockNo, null);
            // GetEbInfos gets the parsed child list and runs before the EB variables below are
            // read and the value list is built.
            functions.GetEbInfos(arg, XmlChildList);

            // The EB block to read is the one named by this FB block's FbSourceBlock, not blockNo
            // itself.
            int fbs = devData.GetVariable("FbSourceBlock", "FB", blockNo).ValueInt;
            // Address, tag, type and serial number are filled only for EB type 4; for any other
            // type these fields are hidden rather than left empty.
            if ((devData.GetVariable("EbType", "EB", fbs).ValueInt) == 4)
            {
                sgAddress.CurrentValue = devData.GetVariable("EbSensorAddress", "EB", fbs).ValueStr;
                sgSnr.CurrentValue = devData.GetVariable("EbSensorSerialnumberText", "EB", fbs).ValueStr;
                sgTag.CurrentValue = devData.GetVariable("EbSensorTag", "EB", fbs).ValueStr;
                sgType.CurrentValue = devData.GetVariable("EbSensorTypeText", "EB", fbs).ValueStr;
            }
            else
            {
                sgAddress.Visible = false;
                sgSnr.Visible = false;
                sgTag.Visible = false;
                sgType.Visible = false;
            }

            // Each entry's name and label become one dropdown item: the name as id, the label as
            // the shown text.
            SelectionList list = functions.EbValueList(arg);

            foreach (SelctionListItem entry in list.Items)
            {
                // Each entry name must parse as an integer, because it becomes the item id that is
                // compared with EbValueSel; a non-numeric name throws here.
                sgSensorValue.Add(int.Parse(entry.Name), entry.Label);
            }
            // The stored selection is applied only after all items are added, so its id can be
            // matched against the filled list.
            sgSensorValue.CurrentValueId = devData.GetVariable("EbValueSel", "EB", fbs).ValueInt;
            // With one entry or none there is nothing to choose, so the list is disabled.
            sgSensorValue.Enabled = list.Items.Count > 1;

            return true;
        }
        #endregion

        /// <summary>
        /// Only starts the address assistant for this block; the page itself changes nothing here.
        /// </summary>
        private void sgButton1_Click(object sender, EventArgs e)
        {
            DoActions("StartAssistent", "StartAddressAssistent", blockNo);
        }

        private void sgSensorValue_ValueChanged(object sender, EventArgs e)
        {
            // The EB block is found the same way as in AddInitialisation, so the handler writes to
            // the block the page displays.
            int fbs = devData.GetVariable("FbSourceBlock", "FB", blockNo).ValueInt;
            // The value 16 for FbSourceBlock gets no handling here, so a change of selection is
            // neither stored nor cascaded into defaults while that block is the source.
            if (fbs != 16)
            {
                // Writing only when the stored selection differs keeps the initial assignment of
                // CurrentValueId in AddInitialisation from marking the value changed and resetting
                // defaults.
                if (devData.GetVariable("EbValueSel", "EB", fbs).ValueInt != sgSensorValue.CurrentValueId)
                {
                    devData.GetVariable("EbValueSel", "EB", fbs).ValueInt = sgSensorValue.CurrentValueId;
                    devData.GetVariable("EbValueSel", "EB", fbs).SetOfflineChanged();
                    // EB defaults are derived from the sensor type and the new value selection,
                    // and the MST defaults for this block are set after them, so keep this order.
                    BlockBuilder.SetEbDefaults(devData.GetVariable("EbSensorTypeSel", "EB", fbs).ValueInt, sgSensorValue.CurrentValueId, fbs, devData);
                    BlockBuilder.SetMstDefaultValues(blockNo, devData);
                    // The host is told of the change only after EbValueSel and all defaults are
                    // updated.
                    host.OnParameterChanged(false);
                }
            }
        }
    }
}
