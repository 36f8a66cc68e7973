/*
 * Shows an assistant page where the user picks a ProTrac application from a dropdown and, for some
 * applications, switches slave outputs on or off. initPage reads the parent DTM info and the child
 * list as XML through onAction and uses them to set the master and slave flags, which filter the
 * offered applications. It then preselects the stored ApplicationTypeSel value. Each dropdown
 * change refreshes the slave checkbox and the preview picture. Checkbox changes write the matching
 * slave-output variable. ValidatePage commits a new application only when it differs from the
 * stored one.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Xml;

using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
	public class AssApplicationSel : ZALVAREN.EddDtmSuite.Runtime.GUI.AssistentPageBase
	{
		private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgAppl;
		private ZALVAREN.EddDtmSuite.sgControls.sgCheckbox sgSlave;
		private System.Windows.Forms.PictureBox pictureAppl;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;

        /// <summary>
        /// Both flags start true and go to ApplicationSelForTypeAndUsage; initPage only clears
        /// them, never sets them back.
        /// </summary>
        private bool master = true;
        private bool slave = true;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AssApplicationSel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.sgAppl = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
			this.sgSlave = new ZALVAREN.EddDtmSuite.sgControls.sgCheckbox();
			this.pictureAppl = new System.Windows.Forms.PictureBox();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Controls.Add(this.pictureAppl);
			this.panelPicture.Name = "panelPicture";
			// 
			// panelEdit
			// 
			this.panelEdit.Controls.Add(this.sgSlave);
			this.panelEdit.Controls.Add(this.sgAppl);
			this.panelEdit.Name = "panelEdit";
			// 
			// panelHeader
			// 
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Visible = true;
			// 
			// labelHeader
			// 
			this.labelHeader.Name = "labelHeader";
			// 
			// sgAppl
			// 
			this.sgAppl.CurrentValue = null;
			this.sgAppl.CurrentValueId = -1;
			this.sgAppl.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.ExtraLarge;
			this.sgAppl.HelpLink = null;
			this.sgAppl.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
			this.sgAppl.Label = "Application";
			this.sgAppl.Location = new System.Drawing.Point(0, 24);
			this.sgAppl.Name = "sgAppl";
			this.sgAppl.Size = new System.Drawing.Size(552, 24);
			this.sgAppl.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgAppl.TabIndex = 0;
			this.sgAppl.ToolTip = null;
			this.sgAppl.ToolTipStatus = null;
			this.sgAppl.ValueChanged += new System.EventHandler(this.sgAppl_ValueChanged);
			// 
			// sgSlave
			// 
			this.sgSlave.CurrentValue = false;
			this.sgSlave.HelpLink = null;
			this.sgSlave.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Medium;
			this.sgSlave.Label = "Activate slave outputs";
			this.sgSlave.Location = new System.Drawing.Point(0, 66);
			this.sgSlave.Name = "sgSlave";
			this.sgSlave.Size = new System.Drawing.Size(552, 24);
			this.sgSlave.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
			this.sgSlave.TabIndex = 1;
			this.sgSlave.ToolTip = null;
			this.sgSlave.ToolTipStatus = null;
			this.sgSlave.Visible = false;
			this.sgSlave.Click += new System.EventHandler(this.sgSlave_Click);
			this.sgSlave.ValueChanged += new System.EventHandler(this.sgSlave_ValueChanged);
			// 
			// pictureAppl
			// 
			this.pictureAppl.Location = new System.Drawing.Point(12, 0);
			this.pictureAppl.Name = "pictureAppl";
			this.pictureAppl.Size = new System.Drawing.Size(576, 272);
			this.pictureAppl.TabIndex = 10;
			this.pictureAppl.TabStop = false;
			// 
			// AssApplicationSel
			// 
			this.Name = "AssApplicationSel";
			this.panelPicture.ResumeLayout(false);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region overridables
		/// <summary>
		/// Calls ChangeApplication only when the dropdown id differs from ApplicationTypeSel, so
		/// leaving the page unchanged does nothing. It returns true in every case, so this page
		/// never blocks moving on.
		/// </summary>
		public override bool ValidatePage()
		{
			ProTracFunctions fnc = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

			if (sgAppl.CurrentValueId != arg.Variables.GetVariable("ApplicationTypeSel").ValueInt)
			{
				fnc.ChangeApplication(arg, (ProTracFunctions.Applications)sgAppl.CurrentValueId);
			}
			return true;
		}

		protected override bool initPage()
		{
			ProTracFunctions fnc = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);

			labelHeader.Text = arg.Dictionary.Text("6189");//Applikation

			sgAppl.Label = arg.Dictionary.Text("2224");//Anwendung
			sgSlave.Label = arg.Dictionary.Text("author1_sId_302"); //Slaveausgänge aktivieren


            #region check parent and child device-type for activate slaveoptions
            string parentInfo = "";
            // onAction fills parentInfo by ref. If it stays empty or is not valid XML, LoadXml
            // throws, the error is logged, and DocumentElement stays null, so master stays true.
            onAction("GetParentDtmInfoXml", "", ref parentInfo);
            XmlDocument docParent = new XmlDocument();
            try
            {
                docParent.LoadXml(parentInfo);
            }
            catch (Exception ex)
            {
                Debug.Write("Error in parentInfo:" + ex.Message + "\n" + parentInfo, arg.Context.DtmSystemTag);
            }

            if (docParent.DocumentElement != null)
            {
                // GetAttribute yields an empty string when the attribute is missing. A parent of
                // any defined ProTrac device class means this device is not the master.
                string parentType = docParent.DocumentElement.GetAttribute("subDeviceType");
                if (parentType != "")
                {
                    if (fnc.GetDeviceClass(parentType) != ProTracFunctions.ProtracDeviceClass.undefined)
                    {
                        master = false;
                    }
                }
            }
            string childInfo = "";
            // The same parse-or-log pattern applies to the child list; a failed parse leaves slave
            // true.
            onAction("GetChildList", "", ref childInfo);
            XmlDocument docChild = new XmlDocument();
            try
            {
                docChild.LoadXml(childInfo);
            }
            catch (Exception ex)
            {
                Debug.Write("Error in ChildList:" + ex.Message + "\n" + childInfo, arg.Context.DtmSystemTag);
            }
            if (docChild.DocumentElement != null)
            {
                if (docChild.SelectNodes("*/*/*").Count > 0)
                {
                    //Directchild is existing
                    slave = false;
                }
            }
            #endregion

			// tempCurApplication stays 0 unless the stored value is among the filtered items. For
			// example, a stored 9 missing from the list leaves the dropdown on id 0.
			int curApplication = arg.Variables.GetVariable("ApplicationTypeSel").ValueInt;
			int tempCurApplication = 0;
            SelectionList list = fnc.ApplicationSelForTypeAndUsage(arg, master, slave, curApplication);
			foreach (SelctionListItem item in list.Items)
			{
				sgAppl.Add(item.NumValue, item.Label);
				if (item.NumValue == curApplication)
					tempCurApplication = curApplication;
			}
			sgAppl.CurrentValueId = tempCurApplication;
			// Runs after the preselection, because both SetSlaveOutput and showInfo read
			// sgAppl.CurrentValueId.
			SetSlaveOutput();

			showInfo();

			return true;
		}
		#endregion

		#region private functions
        /// <summary>
        /// Same write as sgSlave_ValueChanged, keyed on the dropdown selection.
        /// </summary>
        private void sgSlave_Click(object sender, EventArgs e)
        {
            ProTracFunctions fnc = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            // Writes only when the stored flag differs from the checkbox. Ids other than 6, 7, 9
            // and 10 match no case and write nothing.
            if (fnc.GetSlaveOutput((ProTracFunctions.Applications)sgAppl.CurrentValueId, arg) != sgSlave.CurrentValue)
            {
                // Maps the checkbox to the integer flag: unchecked gives 0, checked gives 1.
                int newValue = 0;
                if (sgSlave.CurrentValue) newValue = 1;
                switch (sgAppl.CurrentValueId)
                {
                    case 7:
                        arg.Variables.GetVariable("XRaySlaveOutput").ValueInt = newValue;
                        // Marks the variable as changed offline right after the new value is set.
                        arg.Variables.GetVariable("XRaySlaveOutput").SetOfflineChanged();
                        break;
                    case 9:
                        arg.Variables.GetVariable("VaporSlaveOutput").ValueInt = newValue;
                        arg.Variables.GetVariable("VaporSlaveOutput").SetOfflineChanged();
                        break;
                    case 6:
                        arg.Variables.GetVariable("SsSlaveOutput").ValueInt = newValue;
                        arg.Variables.GetVariable("SsSlaveOutput").SetOfflineChanged();
                        break;
                    case 10:
                        arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt = newValue;
                        arg.Variables.GetVariable("WeighScaleSumSlaveOutput").SetOfflineChanged();
                        break;
                }
            }
        }

		/// <summary>
		/// Keeps the checkbox and the picture in step with every new selection.
		/// </summary>
		private void sgAppl_ValueChanged(object sender, System.EventArgs e)
		{
			SetSlaveOutput();
			showInfo();
		}
        private void SetSlaveOutput()
        {
            // Only ids 6, 7, 9 and 10 have slave-output variables in the two handlers below; any
            // other id hides the checkbox.
            switch (sgAppl.CurrentValueId)
            {
                case 6:
                case 7:
                case 9:
                case 10:
                    sgSlave.Visible = true;
                    ProTracFunctions fnc = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
                    // Reads the slave state for the application selected in the dropdown.
                    sgSlave.CurrentValue = fnc.GetSlaveOutput((ProTracFunctions.Applications)sgAppl.CurrentValueId, arg);
                    break;
                default:
                    sgSlave.Visible = false;
                    break;
            }
        }
		/// <summary>
		/// Uses the same compare-then-write logic as sgSlave_Click. Each case sets a different
		/// variable, and the switch on the dropdown id selects which one.
		/// </summary>
		private void sgSlave_ValueChanged(object sender, System.EventArgs e)
		{
            ProTracFunctions fnc = (ProTracFunctions)DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
            if (fnc.GetSlaveOutput((ProTracFunctions.Applications)sgAppl.CurrentValueId, arg) != sgSlave.CurrentValue)
            {
                int newValue = 0;
                if (sgSlave.CurrentValue) newValue = 1;
                switch (sgAppl.CurrentValueId)
                {
                    case 7:
                        arg.Variables.GetVariable("XRaySlaveOutput").ValueInt = newValue;
                        arg.Variables.GetVariable("XRaySlaveOutput").SetOfflineChanged();
                        break;
                    case 9:
                        arg.Variables.GetVariable("VaporSlaveOutput").ValueInt = newValue;
                        arg.Variables.GetVariable("VaporSlaveOutput").SetOfflineChanged();
                        break;
                    case 6:
                        arg.Variables.GetVariable("SsSlaveOutput").ValueInt = newValue;
                        arg.Variables.GetVariable("SsSlaveOutput").SetOfflineChanged();
                        break;
                    case 10:
                        arg.Variables.GetVariable("WeighScaleSumSlaveOutput").ValueInt = newValue;
                        arg.Variables.GetVariable("WeighScaleSumSlaveOutput").SetOfflineChanged();
                        break;
                }
            }
		}
		private void showInfo()
		{
			// Fetches the generator by name on every call and initializes it again before drawing.
			pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorProTracApplication");

			// Bitmaps are loaded from the Bitmaps folder under the DTM path, and viewSettings
			// comes from the base page.
			pictGen.Initialize(arg.Context.DtmPath + @"\Bitmaps\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
			// The picture is keyed by the selected id as text; for example, id 7 requests "7".
			pictureAppl.Image = pictGen.GetPicture(sgAppl.CurrentValueId.ToString());
		}		
        #endregion
    }
}
