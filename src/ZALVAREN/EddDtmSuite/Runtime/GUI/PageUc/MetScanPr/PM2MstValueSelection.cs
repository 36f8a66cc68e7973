/*
 * Lets the user edit one measurement point's tag and choose which of its measured values are
 * selected, reading and writing the DTM's block variables. AddInitialisation sets the header,
 * looks up the sensor address for the block, labels the controls from the dictionary, and fills
 * them from the FB tag and the EB value-selection variables; showInfo then draws the header
 * picture. Each checkbox or tag change handler calls updateControls, which writes every value
 * back, flags it as offline-changed, calls GetFbSourceBlock and raises the parameter-changed
 * notification. AddInitialisation must run before any handler, since arg and sensorAddr are only
 * set there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
    /// <summary>
    /// This special page constant is used by the plicsMobileMMetScan-Type.
    /// </summary>
    public partial class PM2MstValueSelection : specialPagePict
    {
        /// <summary>
        /// Value written into a selection slot when its checkbox is ticked; it stays 0 until
        /// AddInitialisation sets it.
        /// </summary>
        int sensorAddr = 0;
        int mstNo;
        /// <summary>
        /// Always equal to mstNo; this index addresses the EB variables, while mstNo addresses the
        /// FB variables.
        /// </summary>
        int eb;
        DtmMethodArgument arg;
        /// <summary>
        /// Constructor
        /// </summary>
        public PM2MstValueSelection()
        {
            InitializeComponent();
        }

        protected override bool AddInitialisation()
        {
            minimalSize = new Size(624, 512);
            base.SetHeader(dictionary.Text(pg.HeaderId, blockNo.ToString()), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
            arg = new DtmMethodArgument(devData, context, dictionary, blockNo);
            // The functions object is looked up by the context's function namespace and is used
            // here only to get the sensor address and the checkbox labels.
            Plicsmobile2Functions funcs = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as Plicsmobile2Functions;
            mstNo = blockNo;
            eb = mstNo;
            sensorAddr = funcs.GetEbSensorAddress(arg, mstNo);
            sgMstInfo.Label = dictionary.Text("7142", mstNo.ToString());
            sgTextBoxMstTag.Label = dictionary.Text("userA_sId_235");
            sgLabelMsgVal.Label = dictionary.Text("2606");
            sgCheckboxSensVal0.Label = dictionary.Text("userB_sId_160628_101613");
            sgCheckboxSensVal4.Label = funcs.MeasValueTypeText(11, arg.Dictionary);
            sgCheckboxSensVal5.Label = funcs.MeasValueTypeText(12, arg.Dictionary);
            sgCheckboxSensVal6.Label = funcs.MeasValueTypeText(13, arg.Dictionary);
            sgCheckboxSensVal7.Label = funcs.MeasValueTypeText(14, arg.Dictionary);
            sgTextBoxMstTag.CurrentValue = arg.Variables.GetVariable("FbTag", "FB", mstNo).ValueStr;
            // A slot holding 0xFF means not selected, and any other value ticks the box. The
            // checkbox numbers do not match the slot numbers: SensVal4 reads slot 7, and SensVal5,
            // 6 and 7 read slots 4, 5 and 6. Slots 1 to 3 are not read.
            sgCheckboxSensVal0.CurrentValue = (arg.Variables.GetVariable("EbValueSel_0", "EB", eb).ValueInt == 0xFF) ? false : true;
            sgCheckboxSensVal4.CurrentValue = (arg.Variables.GetVariable("EbValueSel_7", "EB", eb).ValueInt == 0xFF) ? false : true;
            sgCheckboxSensVal5.CurrentValue = (arg.Variables.GetVariable("EbValueSel_4", "EB", eb).ValueInt == 0xFF) ? false : true;
            sgCheckboxSensVal6.CurrentValue = (arg.Variables.GetVariable("EbValueSel_5", "EB", eb).ValueInt == 0xFF) ? false : true;
            sgCheckboxSensVal7.CurrentValue = (arg.Variables.GetVariable("EbValueSel_6", "EB", eb).ValueInt == 0xFF) ? false : true;
            showInfo();
            return true;
        }

        /// <summary>
        /// Show information about the block and the sourceblock/assigned sensor.
        /// </summary>
        private void showInfo()
        {
            // The generator is chosen by name and draws from the Bitmaps folder under the DTM
            // path. The image is picked by the FB sensor type.
            pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorMetSensorSel");
            pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, blockNo, dictionary, context);
            pictureHeader.Image = pictGen.GetPicture(arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueStr);
        }

        private void updateControls()
        {
            // The sensor-value checkbox drives slots 0 to 3 together. For example, with sensorAddr
            // 3, ticking it writes 3 to all four slots, and unticking it writes 0xFF to all four.
            arg.Variables.GetVariable("EbValueSel_0", "EB", eb).ValueInt = sgCheckboxSensVal0.CurrentValue ? sensorAddr : 0xFF;
            arg.Variables.GetVariable("EbValueSel_1", "EB", eb).ValueInt = sgCheckboxSensVal0.CurrentValue ? sensorAddr : 0xFF;
            arg.Variables.GetVariable("EbValueSel_2", "EB", eb).ValueInt = sgCheckboxSensVal0.CurrentValue ? sensorAddr : 0xFF;
            arg.Variables.GetVariable("EbValueSel_3", "EB", eb).ValueInt = sgCheckboxSensVal0.CurrentValue ? sensorAddr : 0xFF;
            // Uses the same checkbox-to-slot mapping as AddInitialisation, so a value that is read
            // back ends up in the slot it came from.
            arg.Variables.GetVariable("EbValueSel_7", "EB", eb).ValueInt = sgCheckboxSensVal4.CurrentValue ? sensorAddr : 0xFF;
            arg.Variables.GetVariable("EbValueSel_4", "EB", eb).ValueInt = sgCheckboxSensVal5.CurrentValue ? sensorAddr : 0xFF;
            arg.Variables.GetVariable("EbValueSel_5", "EB", eb).ValueInt = sgCheckboxSensVal6.CurrentValue ? sensorAddr : 0xFF;
            arg.Variables.GetVariable("EbValueSel_6", "EB", eb).ValueInt = sgCheckboxSensVal7.CurrentValue ? sensorAddr : 0xFF;
            // All eight slots, 0 to 7, are flagged as changed on every call, whichever control
            // fired.
            for (int i = 0; i < 8; i++)
            {
                arg.Variables.GetVariable("EbValueSel_" + i, "EB", eb).SetOfflineChanged();
            }
            arg.Variables.GetVariable("FbTag", "FB", mstNo).ValueStr = sgTextBoxMstTag.CurrentValue;
            arg.Variables.GetVariable("FbTag", "FB", mstNo).SetOfflineChanged();
            Plicsmobile2Functions funcs = new Plicsmobile2Functions();
            // Runs after the EB slots and the tag have been written, so it works on the updated
            // variables.
            funcs.GetFbSourceBlock(arg, mstNo);
            base.OnParameterChanged(false);
        }

        
        /// <summary>
        /// Each handler rewrites the whole page state, not just its own control's value.
        /// </summary>
        private void sgCheckboxSensVal0_ValueChanged(object sender, EventArgs e)
        {
            updateControls();
        }

        private void sgCheckboxSensVal4_ValueChanged(object sender, EventArgs e)
        {
            updateControls();
        }

        private void sgCheckboxSensVal5_ValueChanged(object sender, EventArgs e)
        {
            updateControls();
        }

        private void sgCheckboxSensVal6_ValueChanged(object sender, EventArgs e)
        {
            updateControls();
        }

        private void sgCheckboxSensVal7_ValueChanged(object sender, EventArgs e)
        {
            updateControls();
        }

        private void sgTextBoxMstTag_ValueChanged(object sender, System.EventArgs e)
        {
      		updateControls();
        }


    }
}
