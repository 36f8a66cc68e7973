/*
 * Hosts the ProTrac input assistant. For each of seven known assistant types, addInitialization
 * builds a method argument from the device data, context, dictionary, block number and parameter
 * list, and creates an AssInputSelNavigator from it. Any other type returns true without creating
 * a navigator. getResult returns the device data object the argument was built from.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.ComponentModel;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class AssistentProtracControl : Assistent2BaseControl
    {
        private System.ComponentModel.Container components = null;

        public AssistentProtracControl()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }	

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        
        protected override bool addInitialization(int blockNo)
        {
            DtmMethodArgument arg = new DtmMethodArgument(
         deviceData, context, dictionary, blockNo, paramList);

            // Every listed case only breaks, so execution reaches the navigator creation below.
            // Only the default case returns early.
            switch (assistentType)
            {

                case "StartProtracInputAssistentSumm":

                    break;


                case "StartProtracInputAssistentWeighSumm":

                    break;
                case "StartProtracInputAssistentNorm":{
                    break;
                }
                case "StartProtracInputAssistentXRay":
                    {
                        break;
                    }
                case "StartProtracInputAssistentStd":
                    {
                       break;
                    }

                 case "StartProtracInputAssistentVapor":
                    {
                        break;
                    }
                case "StartProtracInputAssistentCommunicationMember":
                    {
                        break;
                    }
                default:
                    return true;
            }

            navigator = new AssInputSelNavigator(arg, assistentType);

            return true;
        }
        protected override Object getResult()
        {
            return deviceData;
        }
    }
}
