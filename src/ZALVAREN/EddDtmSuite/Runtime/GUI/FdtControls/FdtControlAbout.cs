/*
 * Shows six read-only label and value rows about the DTM and its device. The constructor lays out
 * the rows. addFdtAxInit loads the offline data set and then fills labels and values through
 * setTexts. setTexts runs again only when the context's language changes. Each row index ties one
 * text id in labelIds to the value at the same index in values().
 */
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.FdtControls
{
    /// <summary>
    /// Version information (function About): the DTM's own version, date and collection, and the device of its data
    /// set (name, device type, serial number, firmware version as the device last reported them).
    /// </summary>
    public class FdtControlAbout : FdtControlSimpleSg
    {
        /// <summary>The rows' text ids; each row shows the value of the same index in values().</summary>
        private static readonly string[] labelIds = { "about_sId_1", "about_sId_2", "28", "about_sId_3", "1099", "2223" };
        /// <summary>
        /// Sized from labelIds, so values() must return at least as many entries or setTexts
        /// indexes out of range.
        /// </summary>
        private readonly sgTextBox[] rows = new sgTextBox[labelIds.Length];

        public FdtControlAbout()
        {
            Size = new Size(500, 280);
            for (int i = 0; i < rows.Length; i++)
            {
                // Rows sit 26 pixels apart from top 12, so row i = 5 starts at 12 + 130 = 142.
                rows[i] = new sgTextBox { Name = "sgTextBoxAbout" + i, Readonly = true, EditSize = EditSize.Wide, Indent = Indent.Tripple,
                    Location = new Point(9, 12 + 26 * i), Size = new Size(panelParameter.Width - 18, 25), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
                panelParameter.Controls.Add(rows[i]);
            }
        }

        protected override bool addFdtAxInit()
        {
            base.addFdtAxInit();
            // initDevData must come before setTexts, because variableText reads devData.
            initDevData();
            setInfo();
            initStatusBar();
            setTexts();
            return true;
        }

        protected override void executionContextChanged(DtmContext oldContext)
        {
            // A language change reloads labels and values, reading the device values again from
            // the devData loaded at init.
            if (context.LanguageId != oldContext.LanguageId)
                setTexts();
        }

        private string[] values()
        {
            return new[]
            {
                context.DtmVersion + " (" + context.DtmDate + ")",
                (context.DtmVendor == null ? "" : context.DtmVendor.CollectionName + " ") + context.DtmCollection,
                variableText("DeviceName"),
                dictionary.Text(context.DeviceTypeDescriptionTextId),
                variableText("Serialnumber"),
                variableText("FirmwareVersion")
            };
        }

        private string variableText(string name)
        {
            InstanceVariable iv = devData.GetVariable(name);
            // A variable missing from the data set shows as empty text.
            return iv == null ? "" : iv.ValueStr;
        }

        private void setTexts()
        {
            buttonClose.Text = dictionary.Text("13");
            string[] value = values();
            for (int i = 0; i < rows.Length; i++)
            {
                rows[i].Label = dictionary.Text(labelIds[i]);
                rows[i].CurrentValue = value[i];
            }
        }
    }
}
