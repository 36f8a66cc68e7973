/*
 * Shows read-only details of the device linked to one input. Init stores its collaborators, sets
 * localized labels, fetches the child list as XML and reads the input's link-address variable. It
 * then fills address, tag, name and serial number from the child whose address matches. Init must
 * follow construction; on unparsable XML or no variable it returns early, leaving the value fields
 * empty.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using System.Diagnostics;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac {
	public partial class ChildInfo : System.Windows.Forms.UserControl {
		public ChildInfo() {
			InitializeComponent();
		}

		internal void Init(int inputIndex, ProTracFunctions.Applications application, DtmContext context, IHostInterface host, InstanceVariables devData, TextProvider dictionary) {
			this.inputIndex = inputIndex;
			this.application = application;
			this.context = context;
			this.host = host;
			this.dictionary = dictionary;
			this.devData = devData;
			sgAddress.Label = dictionary.Text("40");
			sgTag.Label = dictionary.Text("3922");
			sgName.Label = dictionary.Text("31360");
			sgSnr.Label = dictionary.Text("1099");
			sgInfoText.Label = dictionary.Text("7645");
			ProTracFunctions proTracFunctions = new ProTracFunctions();
			DtmMethodArgument args = new DtmMethodArgument(devData, context, dictionary);
			string childList = "";

			// The version check picks the source: compatible devices ask the parent DTM, passing
			// whether this device is communication master; others use the host action.
			if (proTracFunctions.IsCompatibleVersion("J", devData)) childList = ZALVAREN.EddDtmSuite.Runtime.FdtInterface.ParentDtm.GetProtracDtmListForSlaveSelection(context, proTracFunctions.IsCommunicationMaster(args), devData);
			else childList = host.DoActions("GetChildList", "");

			XmlDocument xmlChildList = new XmlDocument();

			try {
				xmlChildList.LoadXml(childList);
			}
			catch (System.Exception e) {
				// Bad XML is only traced.
				Debug.Write("Error in ChildList:" + e.Message + "\n" + childList, context.DtmSystemTag);
				return;
			}

			string name = proTracFunctions.GetInputListName(application);

			// The indexed variable is tried first, then the plain name.
			InstanceVariable varLinkAddress = devData.GetVariable(name, "", 0, inputIndex);

			if (varLinkAddress == null) {
				varLinkAddress = devData.GetVariable(name);
			}

			if (varLinkAddress == null)
				return;

			XmlElement child = ProTracFunctions.GetChildForAddress(varLinkAddress.ValueInt, xmlChildList);

			if (child != null) {
				sgAddress.CurrentValue = varLinkAddress.ValueStr;
				sgTag.CurrentValue = child.GetAttribute("tag");
				sgName.CurrentValue = child.GetAttribute("name");
				sgSnr.CurrentValue = child.GetAttribute("snr");
			}
			else {
				// With no matching child only the address is shown.
				sgAddress.CurrentValue = varLinkAddress.ValueStr;
			}

			// A Modified value of 1 marks the address as changed; any other value shows it as
			// normal.
			if (varLinkAddress.Modified == 1)
				sgAddress.State = sgControls.State.Modified;
			else
				sgAddress.State = sgControls.State.Normal;
		}
	}
}
