/*
 * Receives simulation results from the communication service. When a callback carries a simulation
 * job, the XML root attributes SimulationActivated, SimulationValue and SimulationUnit are parsed
 * into the matching instance variables, and OnParameterChanged then refreshes the page.
 */
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class SimulationMet : ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All.genericPage
	{
		private System.ComponentModel.Container components = null;

		public SimulationMet()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}


        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            // Built with the block number and parameter list, but only its Variables are used
            // here.
            DtmMethodArgument args = new DtmMethodArgument(this.devData, this.context, this.dictionary, this.blockNo, this.paramList);

            // Callbacks for any other job type are ignored, and "1" is returned either way.
            if (messageData.JobType == CommJob.JobTypes.simulation.ToString())
            {
                CommServiceResult result = messageData;

                // The simulation job's SpecificData is cast to a string and parsed as XML.
                string specData = (string)result.SpecificData;

                XmlDocument myDoc = new XmlDocument();
                myDoc.LoadXml(specData);

                // GetAttribute returns an empty string for a missing attribute, and that string is
                // handed to the IntParse and DoubleParse helpers as it is.
                args.Variables.GetVariable(InstanceDataNames.MwSimulationActive).ValueInt = DtmMethodsBase.IntParse(myDoc.DocumentElement.GetAttribute("SimulationActivated"));
                args.Variables.GetVariable(InstanceDataNames.SimulationValue).ValueDbl = DtmMethodsBase.DoubleParse(myDoc.DocumentElement.GetAttribute("SimulationValue"));
                args.Variables.GetVariable(InstanceDataNames.SimulationUnit).ValueInt = DtmMethodsBase.IntParse(myDoc.DocumentElement.GetAttribute("SimulationUnit"));

                // Refreshes only after all three variables have been written, so the page shows a
                // consistent set of values.
                OnParameterChanged();
            }

            return "1";
        }



		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null ) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion
	}
}
