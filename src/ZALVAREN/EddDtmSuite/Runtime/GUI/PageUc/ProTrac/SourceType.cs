/*
 * Edits two device variables on one page: the source type, chosen from a dropdown, and a decay
 * compensation reference date stored as six bytes in a hex string (year minus 2000, month, day,
 * hour, minute, second). AddInitialisation sets up the controls while initPage is raised, so that
 * setting the date picker during setup is not written back. The change handlers write the
 * variable, call SetOfflineChanged and then OnParameterChanged(false). updateStatus turns the
 * Modified flags into the validity picture and the dropdown state.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.sgControls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
	/// <summary>
	/// Radiation device. A Source Type must be selected.<br></br>
	/// </summary>
	/// <remarks>
	/// <img src="wndows/SourceType.jpg"></img>
	/// <br></br>
	/// </remarks>
	public class SourceType : specialPagePict
	{
		private Label labelDate;
		private DateTimePicker dtpDate;
		private sgDropdownListAssistent sgListIsotop;
		private System.Windows.Forms.PictureBox pictureBoxValid;

		/// <summary>
		/// Set to true only while AddInitialisation runs; dtpDate_ValueChanged returns early during
		/// that time, so values assigned during setup do not count as user edits.
		/// </summary>
		private bool initPage = false;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// 
		/// </summary>
		public SourceType()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(SourceType));
			this.labelDate = new System.Windows.Forms.Label();
			this.dtpDate = new System.Windows.Forms.DateTimePicker();
			this.sgListIsotop = new ZALVAREN.EddDtmSuite.Runtime.GUI.Util.sgDropdownListAssistent();
			this.pictureBoxValid = new System.Windows.Forms.PictureBox();
			this.panelParameter.SuspendLayout();
			this.pnlHd.SuspendLayout();
			this.panelPict.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelParameter
			// 
			this.panelParameter.Controls.Add(this.pictureBoxValid);
			this.panelParameter.Controls.Add(this.sgListIsotop);
			this.panelParameter.Controls.Add(this.labelDate);
			this.panelParameter.Controls.Add(this.dtpDate);
			this.panelParameter.Name = "panelParameter";
			this.panelParameter.Size = new System.Drawing.Size(582, 268);
			// 
			// pnlHd
			// 
			this.pnlHd.Name = "pnlHd";
			this.pnlHd.Size = new System.Drawing.Size(582, 24);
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
			this.panelPict.Size = new System.Drawing.Size(582, 200);
			// 
			// pictureHeader
			// 
			this.pictureHeader.Name = "pictureHeader";
			this.pictureHeader.Size = new System.Drawing.Size(582, 200);
			// 
			// labelDate
			// 
			this.labelDate.Location = new System.Drawing.Point(36, 48);
			this.labelDate.Name = "labelDate";
			this.labelDate.Size = new System.Drawing.Size(300, 16);
			this.labelDate.TabIndex = 15;
			this.labelDate.Text = "referenzzeit zerfallskompensation";
			this.labelDate.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// dtpDate
			// 
			this.dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtpDate.Location = new System.Drawing.Point(358, 42);
			this.dtpDate.Name = "dtpDate";
			this.dtpDate.TabIndex = 14;
			this.dtpDate.ValueChanged += new System.EventHandler(this.dtpDate_ValueChanged);
			// 
			// sgListIsotop
			// 
			this.sgListIsotop.BlockNo = null;
			this.sgListIsotop.CurrentValue = null;
			this.sgListIsotop.CurrentValueId = -1;
			this.sgListIsotop.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.Size500;
			this.sgListIsotop.HelpLink = null;
			this.sgListIsotop.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Indent0;
			this.sgListIsotop.Label = "isotop";
			this.sgListIsotop.Location = new System.Drawing.Point(36, 78);
			this.sgListIsotop.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
			this.sgListIsotop.MeasValueStatusSymbolInfo = "";
			this.sgListIsotop.Name = "sgListIsotop";
			this.sgListIsotop.Size = new System.Drawing.Size(644, 24);
			this.sgListIsotop.Sorted = false;
			this.sgListIsotop.State = ZALVAREN.EddDtmSuite.sgControls.State.Empty;
			this.sgListIsotop.TabIndex = 16;
			this.sgListIsotop.ToolTip = null;
			this.sgListIsotop.ToolTipStatus = null;
			this.sgListIsotop.ValueChanged += new System.EventHandler(this.sgDropdownListIsotop_ValueChanged);
			// 
			// pictureBoxValid
			// 
			this.pictureBoxValid.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxValid.Image")));
			this.pictureBoxValid.Location = new System.Drawing.Point(330, 42);
			this.pictureBoxValid.Name = "pictureBoxValid";
			this.pictureBoxValid.Size = new System.Drawing.Size(24, 24);
			this.pictureBoxValid.TabIndex = 17;
			this.pictureBoxValid.TabStop = false;
			this.pictureBoxValid.Visible = false;
			// 
			// SourceType
			// 
			this.Name = "SourceType";
			this.Size = new System.Drawing.Size(582, 492);
			this.panelParameter.ResumeLayout(false);
			this.pnlHd.ResumeLayout(false);
			this.panelPict.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override bool AddInitialisation()
		{
			minimalSize = new Size(592, 490);
			initPage = true;
			DtmMethodArgument meth = new DtmMethodArgument(devData, context, dictionary, 0, paramList);
			ProTracFunctions funcs = new ProTracFunctions();

			SetHeader(dictionary.Text(pg.HeaderId, blockNo.ToString()), dictionary.Text(pg.HeaderInfoId, blockNo.ToString()));

			initPicture(pg);
			showPicture();

			setHelpId(Controls);

			labelDate.Text = meth.Dictionary.Text("AuthorA_sId_180727_085512");
			// Future dates cannot be picked; setTime raises MaxDate if the stored date is later
			// than now.
			dtpDate.MaxDate = System.DateTime.Now;
            dtpDate.MinDate = new DateTime(2000, 1, 1);
			// The date can be edited only when IsCompatibleVersion("K") holds; otherwise it is
			// shown read-only.
			if(funcs.IsCompatibleVersion("K", meth.Variables)) dtpDate.Enabled = true;
			else dtpDate.Enabled = false;

			sgListIsotop.Label = meth.Dictionary.Text("7639");
			sgListIsotop.Initialize( "SourceTypeSel", meth);
			updateStatus(); 
			// setTime runs while initPage is still true, so assigning dtpDate.Value here does not
			// trigger a write.
			setTime();

			initPage = false;
			return true;
		}

		///<summary>
		///Aktualisiert die Controls
		///</summary>
		private void UpdateControls()
		{
			sgListIsotop.UpdateValue();
		}

		//setzt das aktuelle Datum, falls das Datum nicht gesetzt ist
		private void setTime()
		{
			// Expects six bytes; for example {24, 3, 15, 0, 0, 0} means 2024-03-15 00:00:00.
			byte[] date = ByteArray.HexToBytes(devData.GetVariable("DecayCompensationDate").ValueStr);
			System.DateTime dateTime;
			//falls das Datum ungültig ist, wird das aktuelle Datum gesetzt
			if (! (date.Length==6) || date[1]<1 || date[1]>12 || date[2]<1 || date[2]>DateTime.DaysInMonth(2000+date[0], date[1]) || date[3]>23 || date[4]>59 || date[5]>59)	
			{
				// Reached on a wrong length, which short-circuits before any indexing, or on any
				// out-of-range field; for example month 2 with day 30 and year byte 24 fails
				// because DaysInMonth(2024, 2) is 29. The replacement is today at 00:00:00,
				// written back and marked changed.
				dateTime = System.DateTime.Now;
				date = new byte[6];
				date[0] = (byte)(dateTime.Year-2000);
				date[1] = (byte)dateTime.Month;
				date[2] = (byte)dateTime.Day;
				date[3] = 0;
				date[4] = 0;
				date[5] = 0;
				devData.GetVariable("DecayCompensationDate").ValueStr = ByteArray.BytesToHex(date);
				devData.GetVariable("DecayCompensationDate").SetOfflineChanged();
			}
			// Bytes with an invalid month, day or time were replaced above, so this constructor does not throw.
			dateTime = new System.DateTime(2000+date[0], date[1], date[2], date[3], date[4], date[5]);
			// Raising MaxDate first keeps the Value assignment within the picker's range, which it
			// requires.
			if(dateTime>dtpDate.MaxDate) dtpDate.MaxDate = dateTime;
			dtpDate.Value = dateTime;
		}

		///<summary>
		///Aktualisiert den Status aller Controls
		///</summary>
		private void updateStatus()
		{
			ProTracFunctions funcs = new ProTracFunctions();

			if(funcs.IsCompatibleVersion("K", devData))
			{
				// The validity picture appears only on K-compatible devices whose date variable
				// has Modified set to 1.
				if (devData.GetVariable("DecayCompensationDate").Modified == 1) pictureBoxValid.Visible = true;
				else pictureBoxValid.Visible = false;
			}
			else
			{
				pictureBoxValid.Visible = false;
			}

			if (devData.GetVariable("SourceTypeSel").Modified == 1) sgListIsotop.State = State.Modify;
			else sgListIsotop.State = State.Empty;
		}

		//Überschriebene Methode, 
		//wird nach einem ActionCode 'parameterChanged' aufgerufen (im Online- und im OfflineMode).
		//Wird die Methode aktualisiert falls sich ein Parameter auf der Seite ändert, z.B in Folge
		//einer SetVariable-Action
		/// <summary>
		/// (to be overwritten):<br></br>
		/// Is called if the parameter status of the page changes because of a SetVariable action<br></br>
		/// </summary>
		public override void OnParameterStatusChanged()
		{
			updateStatus();
		}


		private void sgDropdownListIsotop_ValueChanged(object sender, EventArgs e)
		{
			sgListIsotop.OnValueChanged();
			sgListIsotop.UpdateValue();
			// The selected item's id is stored as the integer value of SourceTypeSel; unlike the
			// date handler, this one has no initPage guard.
			devData.GetVariable("SourceTypeSel").ValueInt = sgListIsotop.CurrentValueId;
			devData.GetVariable("SourceTypeSel").SetOfflineChanged();
			OnParameterChanged(false);
		}

		private void dtpDate_ValueChanged(object sender, EventArgs e)
		{
			if(initPage) return;
			System.DateTime dateTime = dtpDate.Value;
			// Only the date part is stored and the time bytes are forced to zero, so the picker's
			// time of day never reaches the device.
			byte[] date = new byte[6];
			date[0] = (byte)(dateTime.Year-2000);
			date[1] = (byte)dateTime.Month;
			date[2] = (byte)dateTime.Day;
			date[3] = 0;
			date[4] = 0;
			date[5] = 0;
			// Comparing the hex strings avoids marking the variable changed when the same day is
			// set again.
			if(devData.GetVariable("DecayCompensationDate").ValueStr != ByteArray.BytesToHex(date))
			{
				devData.GetVariable("DecayCompensationDate").ValueStr = ByteArray.BytesToHex(date);
				devData.GetVariable("DecayCompensationDate").SetOfflineChanged();
				updateStatus(); 
				OnParameterChanged(false);
			}
		}
	}
}
