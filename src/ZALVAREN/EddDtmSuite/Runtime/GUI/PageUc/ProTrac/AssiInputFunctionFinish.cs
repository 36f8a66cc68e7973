/*
 * Final page of the input-function wizard: it shows an info text and a picture of the selected
 * application and starts a download of the device settings. On entry, if ProTracFunctions accepts
 * version "J" and CyclicCommManually is 0, CyclicCommMaster is recomputed and flagged as
 * offline-changed before the picture is drawn. StartAsynchronousAction serializes every instance
 * variable into a download request. CallbackMessage then waits for the downloadGui result and
 * finishes the action as succeeded or failed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
	/// <summary>
	/// Zusammenfassung für AssiInputFunctionFinish.
	/// </summary>
	public class AssiInputFunctionFinish : AssistentPageBase
	{
		private PictureBox pictureAppl;
		private PictureGenerator pictGen;
		private System.Windows.Forms.Label labelDnInfo;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public AssiInputFunctionFinish()
		{
			// Dieser Aufruf ist für den Windows Form-Designer erforderlich.
			InitializeComponent();
		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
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

		#region Vom Komponenten-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this.pictureAppl = new System.Windows.Forms.PictureBox();
            this.labelDnInfo = new System.Windows.Forms.Label();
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
            this.panelEdit.Controls.Add(this.labelDnInfo);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 260);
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
            // pictureAppl
            // 
			this.pictureAppl.Location = new System.Drawing.Point(12, 0);
			this.pictureAppl.Name = "pictureAppl";
            this.pictureAppl.Size = new System.Drawing.Size(570, 272);
            this.pictureAppl.TabIndex = 11;
            this.pictureAppl.TabStop = false;
            // 
            // labelDnInfo
            // 
            this.labelDnInfo.Location = new System.Drawing.Point(36, 30);
            this.labelDnInfo.Name = "labelDnInfo";
            this.labelDnInfo.Size = new System.Drawing.Size(528, 138);
            this.labelDnInfo.TabIndex = 0;
            this.labelDnInfo.Text = "label1";
            // 
            // AssiInputFunctionFinish
            // 
            this.Name = "AssiInputFunctionFinish";
            this.Size = new System.Drawing.Size(592, 492);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
            this.panelHeader.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		#region virtual methodes from AssistentPageBase

		/// <summary>
		///  validate user input
		/// </summary>
		/// <returns>true when success else false.</returns>
		public override bool ValidatePage()
		{

			this.showInfo();	
			return true;	
		}


		/// <summary>
		/// initial page
		/// </summary>
		protected override bool initPage()
		{
			this.labelHeader.Text = this.arg.Dictionary.Text("writer_sId_597");
			this.labelDnInfo.Text = this.arg.Dictionary.Text("writer_sId_589");
		
			ProTracFunctions pFunctions = new ProTracFunctions();

			// Without a compatible version, CyclicCommMaster keeps the value stored by the
			// communication page.
			if (pFunctions.IsCompatibleVersion("J", this.arg.Variables))
			{
				// 0 is the "all" mode written by AssCommunicationMember.ValidatePage; in manual
				// mode the user's bit selection is left unchanged.
				if (this.arg.Variables.GetVariable("CyclicCommManually").ValueInt == 0)
				{
					this.arg.Variables.GetVariable("CyclicCommMaster").ValueStr = pFunctions.GetFunctionMasterSlaveList(this.arg, true);
                    this.arg.Variables.GetVariable("CyclicCommMaster").SetOfflineChanged();
				}
			}					
		
			this.showInfo();
			return true;
		}


		#endregion virtual methodes from AssistentPageBase


		#region event handlers
		public override bool StartAsynchronousAction()
		{
			string strRetAction = "";
			DownloadRequestInfo downInfo = new DownloadRequestInfo();				
			// The variables are serialized at this point, so the CyclicCommMaster value set in
			// initPage is part of the request.
			downInfo.InstanceDataXml = arg.Variables.Serialize();
			base.onAction("Download", downInfo.Serialize(), ref strRetAction);
			// The action counts as started only when onAction sets the ref string to "1"; any
			// other value, including the initial empty string, returns false.
			return (strRetAction == "1");
		}
		
		public override string CallbackMessage(string messageType, object messageData) 
		{	
			if (messageData is CommServiceResult)
			{
				CommServiceResult commResult = messageData as CommServiceResult;
				// Only the download result (which writes the address) ends the action; other job results are ignored
				// here.
				if (commResult.JobType == CommJob.JobTypes.downloadGui.ToString())
				{
					if(commResult.Success == 1)
					{	
						string strRet = "";
						// Online data is refreshed before the action is reported as finished.
						base.updateOnlineDataAction("updateOnlineData", "", ref strRet);
						base.onAsyncActionFinished(true);
					}
					else
					{	
						// On failure the action is reported as failed, so the wizard stays on
						// this page with its buttons free again.
						arg.Context.SpecificFunctionContext.FdtExclamationBox(this.arg.Dictionary.Text("editor_sId_248"));
						base.onAsyncActionFinished(false);
					}
				}	
			} 
			// "1" is returned for every message, including those ignored above.
			return "1";
		}

		#endregion

		private void showInfo()
		{
			// A generator is fetched and initialized on each call, so the picture follows the
			// current ApplicationTypeSel value.
			pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorProTracApplication");
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", this.viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);			
			this.pictureAppl.Image = pictGen.GetPicture(arg.Variables.GetVariable("ApplicationTypeSel").ValueStr);				
		}
	}
}
