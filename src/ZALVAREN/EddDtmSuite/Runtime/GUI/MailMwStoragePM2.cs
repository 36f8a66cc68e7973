/*
 * Wizard page that lets the user pick one of two ways of sending data and, for the second, a
 * cyclic interval, and writes the choice into device variables. initPage fills both dropdowns and
 * reads bit 15 of MbList and the MbInterval of block 16 to preselect them. It then calls
 * CheckMbStorage, which sets that bit and either builds block 16 from the page's own block mbNo or
 * switches it off. CheckStorageIntervall then compares the interval with a minimum and blocks
 * forward navigation while it is too short. Both ValueChanged handlers rerun these steps on each
 * user change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Works through state it does not declare: arg (dictionary, variables, context), step,
	/// navigator and the panels that InitializeComponent fills.
	/// </summary>
	public class MailMwStoragePM2 : AssistentPageBase
	{	
		#region -------------- Variablen --------------	    
        /// <summary>
        /// Block number of the current step, parsed in initPage. It is the source block for the
        /// weekday and assignment copied into block 16, and the argument to the minimum-interval
        /// lookup.
        /// </summary>
        int mbNo;
        private System.Windows.Forms.PictureBox pictureArea;
        private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNoteStorage;
        private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgLstStorage;
        private ZALVAREN.EddDtmSuite.sgControls.sgDropdownList sgLstDataSelection;
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label lblPicInfo;
        #endregion Variablen


		#region -------------- Constructors --------------
		public MailMwStoragePM2()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();			
		}
		#endregion Constuctors

					      
		#region -------------- Component Designer generated code --------------
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is disposed here; base.Dispose handles the controls
			// themselves.
			if (disposing)
			{
                if (components != null)
                {
                    components.Dispose();
                }
			}
			base.Dispose( disposing );
		}

		/// <summary>
        /// Methode nicht mit dem Code-Editor bearbeiten.
		/// </summary>
		private void InitializeComponent()
		{
            this.pictureArea = new System.Windows.Forms.PictureBox();
            this.lblPicInfo = new System.Windows.Forms.Label();
            this.sgNoteStorage = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.sgLstStorage = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.sgLstDataSelection = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.lblPicInfo);
            this.panelPicture.Controls.Add(this.pictureArea);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Controls.SetChildIndex(this.pictureArea, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            this.panelPicture.Controls.SetChildIndex(this.lblPicInfo, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgLstDataSelection);
            this.panelEdit.Controls.Add(this.sgLstStorage);
            this.panelEdit.Controls.Add(this.sgNoteStorage);
            this.panelEdit.Location = new System.Drawing.Point(0, 232);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(592, 288);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            // 
            // labelHeader
            // 
            this.labelHeader.Name = "labelHeader";
            // 
            // lblHdInfo
            // 
            this.lblHdInfo.Name = "lblHdInfo";
            // 
            // vvoProgressBar1
            // 
            this.vvoProgressBar1.Name = "vvoProgressBar1";
            // 
            // pictureArea
            // 
            this.pictureArea.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureArea.Location = new System.Drawing.Point(0, 0);
            this.pictureArea.Name = "pictureArea";
            this.pictureArea.Size = new System.Drawing.Size(592, 200);
            this.pictureArea.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureArea.TabIndex = 1;
            this.pictureArea.TabStop = false;
            // 
            // lblPicInfo
            // 
            this.lblPicInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblPicInfo.Location = new System.Drawing.Point(0, 36);
            this.lblPicInfo.Name = "lblPicInfo";
            this.lblPicInfo.Size = new System.Drawing.Size(592, 32);
            this.lblPicInfo.TabIndex = 6;
            this.lblPicInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sgNoteStorage
            // 
            this.sgNoteStorage.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.Info;
            this.sgNoteStorage.HelpLink = null;
            this.sgNoteStorage.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgNoteStorage.Label = null;
            this.sgNoteStorage.Location = new System.Drawing.Point(24, 120);
            this.sgNoteStorage.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.HmiStatusNa;
            this.sgNoteStorage.MeasValueStatusSymbolInfo = "";
            this.sgNoteStorage.Name = "sgNoteStorage";
            this.sgNoteStorage.Size = new System.Drawing.Size(528, 40);
            this.sgNoteStorage.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgNoteStorage.TabIndex = 15;
            this.sgNoteStorage.ToolTip = null;
            this.sgNoteStorage.ToolTipStatus = null;
            // 
            // sgLstStorage
            // 
            this.sgLstStorage.CurrentValue = null;
            this.sgLstStorage.CurrentValueId = -1;
            this.sgLstStorage.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Middle;
            this.sgLstStorage.HelpLink = null;
            this.sgLstStorage.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgLstStorage.Label = "messung erfolgt alle";
            this.sgLstStorage.Location = new System.Drawing.Point(24, 64);
            this.sgLstStorage.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.HmiStatusNa;
            this.sgLstStorage.MeasValueStatusSymbolInfo = "";
            this.sgLstStorage.Name = "sgLstStorage";
            this.sgLstStorage.Size = new System.Drawing.Size(496, 24);
            this.sgLstStorage.Sorted = false;
            this.sgLstStorage.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgLstStorage.TabIndex = 17;
            this.sgLstStorage.ToolTip = null;
            this.sgLstStorage.ToolTipStatus = null;
            this.sgLstStorage.ValueChanged += new System.EventHandler(this.sgLstStorage_ValueChanged);
            // 
            // sgLstDataSelection
            // 
            this.sgLstDataSelection.CurrentValue = null;
            this.sgLstDataSelection.CurrentValueId = -1;
            this.sgLstDataSelection.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Middle;
            this.sgLstDataSelection.HelpLink = null;
            this.sgLstDataSelection.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgLstDataSelection.Label = "daten versenden als";
            this.sgLstDataSelection.Location = new System.Drawing.Point(24, 24);
            this.sgLstDataSelection.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.HmiStatusNa;
            this.sgLstDataSelection.MeasValueStatusSymbolInfo = "";
            this.sgLstDataSelection.Name = "sgLstDataSelection";
            this.sgLstDataSelection.Size = new System.Drawing.Size(496, 24);
            this.sgLstDataSelection.Sorted = false;
            this.sgLstDataSelection.State = ZALVAREN.EddDtmSuite.sgControls.State.Enabled;
            this.sgLstDataSelection.TabIndex = 18;
            this.sgLstDataSelection.ToolTip = null;
            this.sgLstDataSelection.ToolTipStatus = null;
            this.sgLstDataSelection.ValueChanged += new System.EventHandler(this.sgLstDataSelection_ValueChanged);
            // 
            // MailMwStoragePM2
            // 
            this.Name = "MailMwStoragePM2";
            this.Size = new System.Drawing.Size(592, 520);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);

		}
		#endregion				

		#region ----------------- IPageBase ----------------- 
		/// <summary>
		/// Always accepts the page; an interval that is too short is stopped instead by
		/// navigator.BlockStepForward in CheckStorageIntervall.
		/// </summary>
		public override bool ValidatePage()
		{
			return true;
		}


		protected override bool initPage()
		{	
            minimumSize = new System.Drawing.Size(600, 488);

            lblPicInfo.Text = arg.Dictionary.Text("PersonA_sId_160816_132413");
            pictureArea.Image = PictureGenerator.LoadPictureFile(arg.Context.DtmPath, "Bitmaps\\Pages\\PgPMobile_Datenversand.png");

            sgLstDataSelection.Label = arg.Dictionary.Text("6318");
            sgLstStorage.Label = arg.Dictionary.Text("PersonA_sId_160620_110014");
            sgNoteStorage.Label = arg.Dictionary.Text("PersonA_sId_160803_084111");
            // The warning note starts hidden; CheckStorageIntervall shows it when the interval is
            // too short.
            sgNoteStorage.Visible = false;

            sgLstDataSelection.Clear();
            // The rest of the page tests these item ids: 1 enables block 16 and the interval list,
            // 0 switches block 16 off.
            sgLstDataSelection.Add(0, arg.Dictionary.Text("PersonA_sId_160816_132019"));
            sgLstDataSelection.Add(1, arg.Dictionary.Text("personB_sId_241"));

            sgLstStorage.Clear();
            // Ids are intervals in seconds and are written unchanged to MbInterval, e.g. 900 = 15
            // min and 7200 = 2 h.
            sgLstStorage.Add(900, arg.Dictionary.Text("personA_sId_111107_143954", "15"));
            sgLstStorage.Add(1800, arg.Dictionary.Text("personA_sId_111107_143954", "30"));
            sgLstStorage.Add(3600, arg.Dictionary.Text("personC_vdsID_567"));             //60
            sgLstStorage.Add(7200, arg.Dictionary.Text("personC_vdsID_635", "2"));        //2
            sgLstStorage.Add(10800, arg.Dictionary.Text("personC_vdsID_635", "3"));       //3
            sgLstStorage.Add(21600, arg.Dictionary.Text("personC_vdsID_635", "6"));       //6
            sgLstStorage.Add(28800, arg.Dictionary.Text("personC_vdsID_635", "8"));       //8

            // MbList holds a bit field as a string; bit 15 records whether block 16 is in use and
            // chooses the initial send mode.
            ByteArray iMbListItem = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);

            if (iMbListItem.GetBit(15))
            {
                sgLstDataSelection.CurrentValueId = 1;
                sgLstStorage.Visible = true;
            }
            else
            {
                sgLstDataSelection.CurrentValueId = 0;
                sgLstStorage.Visible = false;
            }
            
            int descrIndex = 16;
            // The stored interval comes back as a double and is rounded to an item id, e.g. 1800.0
            // becomes 1800. If the control then reports -1, the first entry of 900 seconds is
            // selected.
            sgLstStorage.CurrentValueId = (Int32)Math.Round(arg.Variables.GetVariable("MbInterval", "MB", descrIndex).ValueDbl, 0);
            if (sgLstStorage.CurrentValueId == -1)
                sgLstStorage.CurrentValueId = 900;

            // Int32.Parse throws if BlockNo is not a whole number. mbNo must be set before
            // CheckMbStorage, which reads it.
            mbNo = Int32.Parse(step.BlockNo);   // step ist von der Basisklasse!
            // Runs on every page open, so MbList and block 16 are rewritten and marked
            // offline-changed even if the user changes nothing.
            CheckMbStorage();
			return true;
		}

        private void CheckMbStorage()
        {
            bool IsExtendedBlock2_Connected = false;
            // Read fresh on each call so that only bit 15 changes and the other bits keep their
            // stored values.
            ByteArray iMbListItem = new ByteArray(arg.Variables.GetVariable("MbList").ValueStr);

            if (sgLstDataSelection.CurrentValueId == 1)
                IsExtendedBlock2_Connected = true;
            else
                IsExtendedBlock2_Connected = false;

            iMbListItem.SetBit(15, IsExtendedBlock2_Connected);
            arg.Variables.GetVariable("MbList").ValueStr = iMbListItem.StringValue;
            arg.Variables.GetVariable("MbList").SetOfflineChanged(); 

            int descrIndex = 16;

            if (IsExtendedBlock2_Connected)
            {
                // Block 16 copies weekday and assignment from the page's own block. It gets a
                // fixed daily window from 0:00:00 to 23:59:00 and the chosen interval.
                arg.Variables.GetVariable("MbWeekday", "MB", descrIndex).ValueInt = arg.Variables.GetVariable("MbWeekday", "MB", mbNo).ValueInt;
                arg.Variables.GetVariable("MbPbAssignment", "MB", descrIndex).ValueStr = arg.Variables.GetVariable("MbPbAssignment", "MB", mbNo).ValueStr;
                arg.Variables.GetVariable("MbType", "MB", descrIndex).ValueStr = "1";     // Zyklisch
                arg.Variables.GetVariable("MbModeSel", "MB", descrIndex).ValueStr = "2";  // On FTP-Server als Datei
                arg.Variables.GetVariable("MbFileType", "MB", descrIndex).ValueStr = "110"; // Speicherwert, Mittelwert = 110
                arg.Variables.GetVariable("MbStartTimeH", "MB", descrIndex).ValueStr = "0";
                arg.Variables.GetVariable("MbStartTimeM", "MB", descrIndex).ValueStr = "0";
                arg.Variables.GetVariable("MbStartTimeS", "MB", descrIndex).ValueStr = "0";
                arg.Variables.GetVariable("MbStopTimeH", "MB", descrIndex).ValueStr = "23";
                arg.Variables.GetVariable("MbStopTimeM", "MB", descrIndex).ValueStr = "59";
                arg.Variables.GetVariable("MbStopTimeS", "MB", descrIndex).ValueStr = "0";
                arg.Variables.GetVariable("MbInterval", "MB", descrIndex).ValueInt = sgLstStorage.CurrentValueId;
                
                // Each variable written above is marked offline-changed. Type, mode and file type
                // are marked after the if, because both branches write them.
                arg.Variables.GetVariable("MbWeekday", "MB", descrIndex).SetOfflineChanged();
                arg.Variables.GetVariable("MbPbAssignment", "MB", descrIndex).SetOfflineChanged();
                arg.Variables.GetVariable("MbStartTimeH", "MB", descrIndex).SetOfflineChanged();
                arg.Variables.GetVariable("MbStartTimeM", "MB", descrIndex).SetOfflineChanged();
                arg.Variables.GetVariable("MbStartTimeS", "MB", descrIndex).SetOfflineChanged();
                arg.Variables.GetVariable("MbStopTimeH", "MB", descrIndex).SetOfflineChanged();
                arg.Variables.GetVariable("MbStopTimeM", "MB", descrIndex).SetOfflineChanged();
                arg.Variables.GetVariable("MbStopTimeS", "MB", descrIndex).SetOfflineChanged();
                arg.Variables.GetVariable("MbInterval", "MB", descrIndex).SetOfflineChanged();

            }
            else
            {
                // Switching off resets only type, mode and file type; the weekday, times and
                // interval of block 16 keep their last values.
                arg.Variables.GetVariable("MbType", "MB", descrIndex).ValueStr = "0";     // Aus
                arg.Variables.GetVariable("MbModeSel", "MB", descrIndex).ValueStr = "0";  // Keine
                arg.Variables.GetVariable("MbFileType", "MB", descrIndex).ValueStr = "0";  // Standardwert
            }
            arg.Variables.GetVariable("MbType", "MB", descrIndex).SetOfflineChanged();
            arg.Variables.GetVariable("MbModeSel", "MB", descrIndex).SetOfflineChanged();
            arg.Variables.GetVariable("MbFileType", "MB", descrIndex).SetOfflineChanged();            

            sgLstStorage.Visible = IsExtendedBlock2_Connected;

            CheckStorageIntervall();
        }

        private void CheckStorageIntervall()
        {
            bool intervallValid = false;

            if (sgLstDataSelection.CurrentValueId == 1) 
            {
                Plicsmobile2Functions plicsmobile2Functions = new Plicsmobile2Functions();

                // Minimum interval for block mbNo. Example: with a minimum of 1800 and 900
                // selected, 1800 <= 900 is false and the page is flagged, while 3600 passes.
                Int32 minPmIntervallTime = plicsmobile2Functions.GetMinIntervallTime(arg, mbNo);
                // If no interval is selected (-1), intervallValid stays false and the page is
                // flagged.
                if (sgLstStorage.CurrentValueId != -1)
                {
                    int pmIntervall = sgLstStorage.CurrentValueId;
                    intervallValid = minPmIntervallTime <= pmIntervall;
                }
            }
              
            // Send mode 0 is accepted regardless of the interval, since no interval is used then.
            if (intervallValid || sgLstDataSelection.CurrentValueId == 0)
            {
                sgLstStorage.State = State.Enabled;
                sgNoteStorage.Visible = false;
                navigator.BlockStepForward = false;
            }
            else
            {
                sgLstStorage.State = State.Error;
                sgNoteStorage.Visible = true;
                // This flag is what keeps the user from moving on with a short interval, because
                // ValidatePage always returns true.
                navigator.BlockStepForward = true;
            }

			// Notifies the base class after each check, including the one that initPage triggers.
			base.onDataChanged();
        }

        private void sgLstStorage_ValueChanged(object sender, System.EventArgs e)
        {
            int descrIndex = 16;

            Int32 storageIntervallChanged = sgLstStorage.CurrentValueId;
            // Writes and marks MbInterval only when the value differs, so choosing the same entry
            // again does not set the change flag here.
            if (arg.Variables.GetVariable("MbInterval", "MB", descrIndex).ValueInt != storageIntervallChanged)
            {
                arg.Variables.GetVariable("MbInterval", "MB", descrIndex).ValueInt = storageIntervallChanged;
                arg.Variables.GetVariable("MbInterval", "MB", descrIndex).SetOfflineChanged();
            }

            // The interval is rechecked on every change, even when nothing was written.
            CheckStorageIntervall();
        }


        private void sgLstDataSelection_ValueChanged(object sender, System.EventArgs e)
        {
            // A change of send mode reruns the full update, which also rewrites block 16 and
            // rechecks the interval.
            CheckMbStorage();
        }
		#endregion IPageBase

	}
}
