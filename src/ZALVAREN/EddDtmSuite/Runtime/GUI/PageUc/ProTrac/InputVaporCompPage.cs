/*
 * Shows the vapor-compensation settings of one input on a picture page. AddInitialisation fills
 * the header, the picture and a ChildInfo panel for the page's block number, and the Modify button
 * starts an input assistant for that same number. A count request goes out as a DataCollect XML
 * element that carries the page name. ServiceCallback acts only on dataCollect replies whose
 * PageName matches this page, so replies meant for other pages leave the data alone.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
	/// <summary>
	/// Zusammenfassung für InputVaporCompPage.
	/// </summary>
	public class InputVaporCompPage : ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.specialPagePict
	{
		/// <summary>
		/// Input number shared by ChildInfo and the assistant; it stays 0 until AddInitialisation
		/// copies blockNo into it.
		/// </summary>
		private int inputNo;
		private System.Windows.Forms.Button cmdModify;
		ChildInfo childInfo;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public InputVaporCompPage()
		{
			InitializeComponent();
			inputNo = 0;
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.cmdModify = new System.Windows.Forms.Button();
            this.childInfo = new ChildInfo();
            this.panelParameter.SuspendLayout();
            this.pnlHd.SuspendLayout();
            this.panelPict.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParameter
            // 
            this.panelParameter.Controls.Add(this.childInfo);
            this.panelParameter.Controls.Add(this.cmdModify);
            this.panelParameter.Name = "panelParameter";
            this.panelParameter.Size = new System.Drawing.Size(540, 202);
            // 
            // pnlHd
            // 
            this.pnlHd.Name = "pnlHd";
            this.pnlHd.Size = new System.Drawing.Size(540, 24);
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
            this.panelPict.Size = new System.Drawing.Size(540, 200);
            // 
            // pictureHeader
            // 
            this.pictureHeader.Name = "pictureHeader";
            this.pictureHeader.Size = new System.Drawing.Size(540, 200);
            // 
            // cmdModify
            // 
            this.cmdModify.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
            this.cmdModify.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cmdModify.Location = new System.Drawing.Point(402, 24);
            this.cmdModify.Name = "cmdModify";
            this.cmdModify.Size = new System.Drawing.Size(102, 24);
            this.cmdModify.TabIndex = 0;
            this.cmdModify.Text = "Modify";
            this.cmdModify.Click += new System.EventHandler(this.cmdModify_Click);
            // 
            // childInfo
            // 
            this.childInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.childInfo.BackColor = System.Drawing.SystemColors.Control;
            this.childInfo.Location = new System.Drawing.Point(0, 18);
            this.childInfo.Name = "childInfo";
            this.childInfo.Size = new System.Drawing.Size(384, 156);
            this.childInfo.TabIndex = 4;
            // 
            // InputVaporCompPage
            // 
            this.Name = "InputVaporCompPage";
            this.Size = new System.Drawing.Size(540, 426);
            this.panelParameter.ResumeLayout(false);
            this.pnlHd.ResumeLayout(false);
            this.panelPict.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Relies on devData, context, dictionary, pg and blockNo being set. inputNo must be
		/// assigned before childInfo.Init and before any Modify click, because both use it. Returns
		/// true.
		/// </summary>
		protected override bool AddInitialisation()
		{
			minimalSize = new Size(400, 420);

			DtmMethodArgument dtmMetArg = new DtmMethodArgument(devData, context, dictionary);
			ProTracFunctions proTracFunc = new ProTracFunctions();

			// Both header texts come from dictionary ids, with the block number passed as their
			// argument.
			SetHeader(dictionary.Text(pg.HeaderId, blockNo.ToString()), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));
			initPicture(pg);
			showPicture();
			setHelpId(Controls);
			
			inputNo = blockNo;
			childInfo.Init(inputNo, ProTracFunctions.Applications.vaporCompensation, context, host, devData, dictionary);

			string units = DtmMethodsBase.UnitString("240", "VVO2");

			cmdModify.Text = dictionary.Text("2088");
			InstanceVariables.InstanceDataStatusTypes statusCounts = devData.GetVariable("InpVaporRefCounts").Status;
			// The button is hidden while assistantMode is set and shown otherwise.
			cmdModify.Visible = !assistantMode;
			return true;
		}

		/// <summary>
		/// Passes inputNo so that the assistant opens on the same input that ChildInfo displays.
		/// </summary>
		private void cmdModify_Click(object sender, System.EventArgs e)
		{
			DoActions("StartAssistent", "StartProtracInputAssistentVapor", inputNo);
		}

		
		private void sgRefCounts_ValueChanged(object sender, System.EventArgs e)
		{
			OnParameterChanged(false);
		}

		/// <summary>
		/// Builds an element of the form DataCollect with a PageName attribute. ServiceCallback
		/// later compares that page name with its own to pick out its reply.
		/// </summary>
		private void buttonGetCounts_Click(object sender, System.EventArgs e)
		{
			string pageName = pg.Name.ToString();
			XmlDocument xmldoc = new XmlDocument();
			xmldoc.LoadXml("<DataCollect/>");
			XmlElement nodeData = (XmlElement)xmldoc.SelectSingleNode("DataCollect");
			nodeData.SetAttribute("PageName", pageName);
			string xmlData = xmldoc.InnerXml.ToString();
			DoActions("GetCounts", xmlData);
		}

		/// <summary>
		/// Returns "1" whether the reply was handled or ignored. A reply of another job type, or
		/// one for another page name, changes no variable.
		/// </summary>
		public override string ServiceCallback(string messageType, CommServiceResult messageData)
		{
			if (messageData.JobType != CommJob.JobTypes.dataCollect.ToString())
				return "1";

            CommServiceResult service = messageData;
			if (service != null)
			{
				XmlDocument xmldoc = new XmlDocument();
				// Expects SpecificData to hold XML whose root element is DataCollect.
				xmldoc.LoadXml(service.SpecificData.ToString());
				XmlElement readData = xmldoc.SelectSingleNode("DataCollect") as XmlElement;
				String pageName = readData.GetAttribute("PageName");
				if (pageName != pg.Name.ToString())
					return "1";
				// XmlElement.GetAttribute returns an empty string when the attribute is absent,
				// and that is the case the check below tests.
				String countsStr = readData.GetAttribute("CollectedCounts");
				// Stores the collected counts as the reference counts (a reply without counts
				// leaves them), marks them as changed offline so they count as edited, then
				// tells the page a parameter changed.
				if (countsStr != "")
					devData.GetVariable("InpVaporRefCounts").ValueDbl = DtmMethodsBase.DoubleParse(countsStr);
				devData.GetVariable("InpVaporRefCounts").SetOfflineChanged();
				OnParameterChanged(false);
			}
			return "1";
		}

	}
}
