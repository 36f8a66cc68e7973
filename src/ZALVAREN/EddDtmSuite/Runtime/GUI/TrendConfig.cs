/*
 * Edits the trend recording settings of one TB block, held as Trend* variables in arg.Variables,
 * through a Windows Forms user control. initPage must run first: it stores the argument and block
 * number, reads the source FB number from TrendSourceBlock and, when that is nonzero, fills every
 * control through initControls. While initControlFlag is set, the change handlers skip writing
 * back. After that, each checkbox or list change calls readData, which compares every control with
 * its variable, writes and flags the differences, and refreshes the recording-period display.
 * ValidatePage refuses a page with no recording mode checked and otherwise runs readData.
 */
using System;
using System.Xml.XPath;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using ZALVAREN.EddDtmSuite.Runtime.GUI ;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;



namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	/// <summary>
	/// Summary description for TrendConfig.
	/// </summary>
	public class TrendConfig : System.Windows.Forms.UserControl
	{

		#region member variables
		private System.Windows.Forms.Label fraModus0;
		private System.Windows.Forms.CheckBox chkRaster;
		private ComboBoxEx lstRaster;
		private System.Windows.Forms.CheckBox chkMwDiff;
		private System.Windows.Forms.Label fraModus1;
		private ComboBoxEx lstStop;
		private System.Windows.Forms.CheckBox chkMwStop;
		private ComboBoxEx lstStart;
		private System.Windows.Forms.CheckBox chkMwStart;
		private System.Windows.Forms.CheckBox chkSpStop;
        private System.Windows.Forms.TextBox txtStart;
        private System.Windows.Forms.TextBox txtStop;
		private System.Windows.Forms.Label lblMeh0;
		private System.Windows.Forms.Label lblMeh1;
		private System.Windows.Forms.Label lblMeh2;
        private System.Windows.Forms.TextBox txtMwDiff;
		private System.Windows.Forms.Label lblTimePeriod;
        private System.Windows.Forms.TextBox txtTimePeriod;

		/// <summary>
		/// tbNo selects the TB block whose Trend* variables this page edits; fbno is the FB block
		/// read from TrendSourceBlock, which getUnit uses to find the unit.
		/// </summary>
		private int tbNo	= 0;
		private int fbno= 0;

		/// <summary>
		/// Set by initPage; every method below dereferences it, so none of them can run before
		/// initPage.
		/// </summary>
		private DtmMethodArgument arg ;
        /// <summary>
        /// Starts true so that change events raised before or during initControls do not reach
        /// readData while arg or the controls are only partly set.
        /// </summary>
        private bool initControlFlag = true ;

        private MetScanPrMethods func = new MetScanPrMethods();

		/// <summary>
		/// Number of decimals readData rounds to when it compares parsed text with stored doubles.
		/// With 3 digits, text 1.2344 and a stored 1.2341 both round to 1.234, so nothing is
		/// written. Only getUnit's case 0 changes it, to 3.
		/// </summary>
		private int trueDigits = 10;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

        public TrendConfig()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}

        #region Dispose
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
        #endregion

        #region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.fraModus0 = new System.Windows.Forms.Label();
            this.chkRaster = new System.Windows.Forms.CheckBox();
            this.lstRaster = new ComboBoxEx();
            this.chkMwDiff = new System.Windows.Forms.CheckBox();
            this.fraModus1 = new System.Windows.Forms.Label();
            this.lstStop = new ComboBoxEx();
            this.chkMwStop = new System.Windows.Forms.CheckBox();
            this.lstStart = new ComboBoxEx();
            this.chkMwStart = new System.Windows.Forms.CheckBox();
            this.chkSpStop = new System.Windows.Forms.CheckBox();
            this.txtStart = new System.Windows.Forms.TextBox();
            this.txtStop = new System.Windows.Forms.TextBox();
            this.lblMeh0 = new System.Windows.Forms.Label();
            this.lblMeh1 = new System.Windows.Forms.Label();
            this.lblMeh2 = new System.Windows.Forms.Label();
            this.txtMwDiff = new System.Windows.Forms.TextBox();
            this.lblTimePeriod = new System.Windows.Forms.Label();
            this.txtTimePeriod = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // fraModus0
            // 
            this.fraModus0.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.fraModus0.Location = new System.Drawing.Point(16, 16);
            this.fraModus0.Name = "fraModus0";
            this.fraModus0.Size = new System.Drawing.Size(280, 16);
            this.fraModus0.TabIndex = 0;
            this.fraModus0.Text = "Aufzeichnungsmodus";
            // 
            // chkRaster
            // 
            this.chkRaster.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkRaster.Location = new System.Drawing.Point(48, 40);
            this.chkRaster.Name = "chkRaster";
            this.chkRaster.Size = new System.Drawing.Size(136, 24);
            this.chkRaster.TabIndex = 1;
            this.chkRaster.Text = "im zeitraster";
            this.chkRaster.CheckedChanged += new System.EventHandler(this.chkRaster_CheckedChanged);
            // 
            // lstRaster
            // 
            this.lstRaster.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstRaster.Location = new System.Drawing.Point(240, 40);
            this.lstRaster.Name = "lstRaster";
            this.lstRaster.Size = new System.Drawing.Size(88, 21);
            this.lstRaster.TabIndex = 2;
            this.lstRaster.SelectedIndexChanged += new System.EventHandler(this.lstRaster_SelectedIndexChanged);
            // 
            // chkMwDiff
            // 
            this.chkMwDiff.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkMwDiff.Location = new System.Drawing.Point(48, 72);
            this.chkMwDiff.Name = "chkMwDiff";
            this.chkMwDiff.Size = new System.Drawing.Size(144, 24);
            this.chkMwDiff.TabIndex = 3;
            this.chkMwDiff.Text = "bei messwertdifferenz";
            this.chkMwDiff.CheckedChanged += new System.EventHandler(this.chkMwDiff_CheckedChanged);
            // 
            // fraModus1
            // 
            this.fraModus1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.fraModus1.Location = new System.Drawing.Point(16, 136);
            this.fraModus1.Name = "fraModus1";
            this.fraModus1.Size = new System.Drawing.Size(320, 16);
            this.fraModus1.TabIndex = 5;
            this.fraModus1.Text = "Start/Stoppbedingung";
            // 
            // lstStop
            // 
            this.lstStop.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstStop.Location = new System.Drawing.Point(240, 192);
            this.lstStop.Name = "lstStop";
            this.lstStop.Size = new System.Drawing.Size(56, 21);
            this.lstStop.TabIndex = 9;
            this.lstStop.SelectedIndexChanged += new System.EventHandler(this.lstStop_SelectedIndexChanged);
            // 
            // chkMwStop
            // 
            this.chkMwStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkMwStop.Location = new System.Drawing.Point(48, 192);
            this.chkMwStop.Name = "chkMwStop";
            this.chkMwStop.Size = new System.Drawing.Size(144, 24);
            this.chkMwStop.TabIndex = 8;
            this.chkMwStop.Text = "stopp bei messwert";
            this.chkMwStop.CheckedChanged += new System.EventHandler(this.chkMwStop_CheckedChanged);
            // 
            // lstStart
            // 
            this.lstStart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.lstStart.Location = new System.Drawing.Point(240, 160);
            this.lstStart.Name = "lstStart";
            this.lstStart.Size = new System.Drawing.Size(56, 21);
            this.lstStart.TabIndex = 7;
            this.lstStart.SelectedIndexChanged += new System.EventHandler(this.lstStart_SelectedIndexChanged);
            // 
            // chkMwStart
            // 
            this.chkMwStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkMwStart.Location = new System.Drawing.Point(48, 160);
            this.chkMwStart.Name = "chkMwStart";
            this.chkMwStart.Size = new System.Drawing.Size(136, 24);
            this.chkMwStart.TabIndex = 6;
            this.chkMwStart.Text = "start bei messwert";
            this.chkMwStart.CheckedChanged += new System.EventHandler(this.chkMwStart_CheckedChanged);
            // 
            // chkSpStop
            // 
            this.chkSpStop.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.chkSpStop.Location = new System.Drawing.Point(48, 232);
            this.chkSpStop.Name = "chkSpStop";
            this.chkSpStop.Size = new System.Drawing.Size(352, 16);
            this.chkSpStop.TabIndex = 10;
            this.chkSpStop.Text = "aufzeichnung stoppen wenn";
            this.chkSpStop.CheckedChanged += new System.EventHandler(this.chkSpStop_CheckedChanged);
            // 
            // txtStart
            // 
            this.txtStart.Location = new System.Drawing.Point(304, 160);
            this.txtStart.Name = "txtStart";
            this.txtStart.Size = new System.Drawing.Size(80, 20);
            this.txtStart.TabIndex = 11;
            this.txtStart.Text = "textBox1";
            this.txtStart.TextChanged += new System.EventHandler(this.txtStart_TextChanged);
            // 
            // txtStop
            // 
            this.txtStop.Location = new System.Drawing.Point(304, 192);
            this.txtStop.Name = "txtStop";
            this.txtStop.Size = new System.Drawing.Size(80, 20);
            this.txtStop.TabIndex = 12;
            this.txtStop.Text = "textBox2";
            this.txtStop.TextChanged += new System.EventHandler(this.txtStop_TextChanged);
            // 
            // lblMeh0
            // 
            this.lblMeh0.AutoSize = true;
            this.lblMeh0.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblMeh0.Location = new System.Drawing.Point(344, 72);
            this.lblMeh0.Name = "lblMeh0";
            this.lblMeh0.Size = new System.Drawing.Size(35, 16);
            this.lblMeh0.TabIndex = 13;
            this.lblMeh0.Text = "label3";
            // 
            // lblMeh1
            // 
            this.lblMeh1.AutoSize = true;
            this.lblMeh1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblMeh1.Location = new System.Drawing.Point(392, 160);
            this.lblMeh1.Name = "lblMeh1";
            this.lblMeh1.Size = new System.Drawing.Size(35, 16);
            this.lblMeh1.TabIndex = 14;
            this.lblMeh1.Text = "label4";
            // 
            // lblMeh2
            // 
            this.lblMeh2.AutoSize = true;
            this.lblMeh2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblMeh2.Location = new System.Drawing.Point(392, 192);
            this.lblMeh2.Name = "lblMeh2";
            this.lblMeh2.Size = new System.Drawing.Size(35, 16);
            this.lblMeh2.TabIndex = 15;
            this.lblMeh2.Text = "label5";
            // 
            // txtMwDiff
            // 
            this.txtMwDiff.Location = new System.Drawing.Point(240, 72);
            this.txtMwDiff.Name = "txtMwDiff";
            this.txtMwDiff.Size = new System.Drawing.Size(88, 20);
            this.txtMwDiff.TabIndex = 16;
            this.txtMwDiff.Text = "textBox3";
            this.txtMwDiff.TextChanged += new System.EventHandler(this.txtMwDiff_TextChanged);
            // 
            // lblTimePeriod
            // 
            this.lblTimePeriod.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.lblTimePeriod.Location = new System.Drawing.Point(16, 104);
            this.lblTimePeriod.Name = "lblTimePeriod";
            this.lblTimePeriod.Size = new System.Drawing.Size(216, 16);
            this.lblTimePeriod.TabIndex = 17;
            this.lblTimePeriod.Text = "Max. Aufzeichnungsdauer";
            // 
            // txtTimePeriod
            // 
            this.txtTimePeriod.Location = new System.Drawing.Point(240, 104);
            this.txtTimePeriod.Name = "txtTimePeriod";
            this.txtTimePeriod.Size = new System.Drawing.Size(144, 20);
            this.txtTimePeriod.TabIndex = 18;
            this.txtTimePeriod.Text = "";
            // 
            // TrendConfig
            // 
            this.Controls.Add(this.txtTimePeriod);
            this.Controls.Add(this.lblTimePeriod);
            this.Controls.Add(this.txtMwDiff);
            this.Controls.Add(this.lblMeh2);
            this.Controls.Add(this.lblMeh1);
            this.Controls.Add(this.lblMeh0);
            this.Controls.Add(this.txtStop);
            this.Controls.Add(this.txtStart);
            this.Controls.Add(this.chkSpStop);
            this.Controls.Add(this.lstStop);
            this.Controls.Add(this.chkMwStop);
            this.Controls.Add(this.lstStart);
            this.Controls.Add(this.chkMwStart);
            this.Controls.Add(this.fraModus1);
            this.Controls.Add(this.chkMwDiff);
            this.Controls.Add(this.lstRaster);
            this.Controls.Add(this.chkRaster);
            this.Controls.Add(this.fraModus0);
            this.Name = "TrendConfig";
            this.Size = new System.Drawing.Size(448, 264);
            this.Load += new System.EventHandler(this.TrendConfig_Load);
            this.ResumeLayout(false);

        }
        #endregion

		#region DTM interface
		/// <summary>
		/// Returns false and shows an info box, writing nothing, when neither recording mode is
		/// checked; otherwise returns readData's result.
		/// </summary>
		public bool ValidatePage()
		{
			if (!chkRaster.Checked && !chkMwDiff.Checked)
			{
				arg.Context.SpecificFunctionContext.FdtInfoBox(arg.Dictionary.Text("dev_sId_418")) ;
				return false ;
			} 

			bool retVal = readData();

			return retVal;
		}

        /// <summary>
        /// Returns false without touching any control when TrendSourceBlock is 0; arg and tbNo are
        /// stored even then.
        /// </summary>
        public bool initPage(DtmMethodArgument arg, int tbNo)
        {
            this.arg = arg ;
            this.tbNo = tbNo ;
            fbno = arg.Variables.GetVariable("TrendSourceBlock", "TB", tbNo).ValueInt;
            if (fbno == 0) { return false; }
            initControls();
            return true;
        }
		#endregion

		#region private stuff
		/// <summary>
		/// Loads every control from the variables. getUnit runs before the thresholds are
		/// formatted, so trueDigits and the unit labels are set first. The flag is raised again so
		/// that a repeated initPage does not trigger readData while values are being assigned.
		/// </summary>
		private void initControls()
		{

			fraModus0.Text = arg.Dictionary.Text("3852"); ;
            fraModus1.Text = arg.Dictionary.Text("3853"); ;

			chkRaster.Text = arg.Dictionary.Text("3855"); ;
			chkMwDiff.Text = arg.Dictionary.Text("3856"); ;

			chkMwStart.Text = arg.Dictionary.Text("3858"); ;
			chkMwStop.Text = arg.Dictionary.Text("3859"); ;
			chkSpStop.Text = arg.Dictionary.Text("3860"); ;

			lblTimePeriod.Text = arg.Dictionary.Text( "3862" );
			txtTimePeriod.Enabled = false;

			initControlFlag = true ;
			getUnit();
			
            // TrendModeSel mapping: 0 is raster only, 1 is difference only and 2 is both; any
            // other value falls back to raster only. readData writes the reverse of this mapping.
            switch (arg.Variables.GetVariable("TrendModeSel", "TB", tbNo).ValueInt)
            {
                case 0:
                    chkRaster.Checked = true;
                    chkMwDiff.Checked = false;
                    break;
                case 1:
                    chkMwDiff.Checked = true;
                    chkRaster.Checked = false;
                    break;
                case 2:
                    chkRaster.Checked = true;
                    chkMwDiff.Checked = true;
                    break;
                default:
                    chkRaster.Checked = true;
                    chkMwDiff.Checked = false;
                    break;
            }

			lstRaster.Items.Clear();
            // Traced: for DeviceTypeId "160693" the 1 sec and 3 sec entries are added only when
            // the stored rate is 1 or 3; for any other device they are always added.
            if (!((arg.Context.DeviceTypeId == "160693") && (arg.Variables.GetVariable("TrendSamplerateSel", "TB", tbNo).ValueInt != 1)) || (arg.Variables.GetVariable("TrendSamplerateSel", "TB", tbNo).ValueInt == 3))
            {
                lstRaster.AddItemEx("1 sec", 1);
                lstRaster.AddItemEx("3 sec", 3);
            }

			// Each item's value is the rate in seconds, the same number readData stores in
			// TrendSamplerateSel and SetNewTimePeriod multiplies by the sample count.
			lstRaster.AddItemEx("10 sec", 10);
			lstRaster.AddItemEx("30 sec", 30);
			lstRaster.AddItemEx("1 min", 60);
			lstRaster.AddItemEx("3 min", 180);
			lstRaster.AddItemEx("10 min", 600);
			lstRaster.AddItemEx("15 min", 900);
			lstRaster.AddItemEx("1 h", 3600);
			lstRaster.AddItemEx("6 h", 21600);
			lstRaster.AddItemEx("12 h", 43200);
			lstRaster.AddItemEx("24 h", 86400);

			// A stored rate of 0 selects the 60-second entry.
			if (arg.Variables.GetVariable("TrendSamplerateSel", "TB", tbNo).ValueInt == 0)
				lstRaster.SetListEx(60) ;
			else
				lstRaster.SetListEx(arg.Variables.GetVariable("TrendSamplerateSel", "TB", tbNo).ValueInt);


			// vf is the format shared by all three threshold texts, obtained from a new argument
			// built for this tbNo.
			int vf = func.TrendValueFormat(new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, tbNo, arg.ParameterList));
			string s_dummy = func.GetFormatedValue(arg.Variables.GetVariable("TrendTriggerDifference", "TB", tbNo).ValueDbl, vf);
			
			txtMwDiff.Text = s_dummy;

			// start bei messwert
			chkMwStart.Checked = (arg.Variables.GetVariable("TrendStartConditionEnabled", "TB", tbNo).ValueInt == 1);

			// Comparison entries carry 0 for " >" and 1 for " <", the values kept in
			// TrendStartConditionSel and TrendStopConditionSel.
			lstStart.Items.Clear();
			lstStart.AddItemEx(" >", 0);
			lstStart.AddItemEx(" <", 1);

			lstStart.SetListEx( arg.Variables.GetVariable("TrendStartConditionSel", "TB", tbNo).ValueInt ) ;

			s_dummy = func.GetFormatedValue(arg.Variables.GetVariable("TrendStartConditionThreshold", "TB", tbNo).ValueDbl, vf);
			
			txtStart.Text = s_dummy;

			// stopp bei messwert
			chkMwStop.Checked = (arg.Variables.GetVariable("TrendStopConditionEnabled", "TB", tbNo).ValueInt == 1);

			lstStop.Items.Clear();
			lstStop.AddItemEx(" >", 0);
			lstStop.AddItemEx(" <", 1);

			lstStop.SetListEx(arg.Variables.GetVariable("TrendStopConditionSel", "TB", tbNo).ValueInt) ;


			s_dummy = func.GetFormatedValue(arg.Variables.GetVariable("TrendStopConditionThreshold", "TB", tbNo).ValueDbl, vf);
			txtStop.Text = s_dummy;

			chkSpStop.Checked = (arg.Variables.GetVariable("TrendStopIfFull", "TB", tbNo).ValueInt == 1);

			// Runs after every checkbox is set, so the dependent controls follow the loaded state.
			enableData(true);

			// Runs while the flag is still set, so the period display matches the loaded
			// variables.
			SetNewTimePeriod();

			initControlFlag = false ;
		}

		/// <summary>
		/// With false, every control is disabled. With true, everything is enabled and then each
		/// dependent control is disabled again when its checkbox is clear: the difference text and
		/// lblMeh0 follow chkMwDiff, lstRaster follows chkRaster, and the start and stop rows
		/// follow their own checkboxes. Every caller shown passes true.
		/// </summary>
		private void enableData(bool en)
		{
			if (!en)
			{
				fraModus0.Enabled = false;
				fraModus1.Enabled = false;

				chkRaster.Enabled = false;
				lstRaster.Enabled = false;

				chkMwDiff.Enabled = false;
				txtMwDiff.Enabled = false ;
				txtMwDiff.Enabled = false;
				lblMeh0.Enabled = false;
				lblMeh1.Enabled = false;
				lblMeh2.Enabled = false;
				chkMwStart.Enabled = false;
				chkMwStop.Enabled = false;
				lstStart.Enabled = false;
				lstStop.Enabled = false;
				txtStart.Enabled = false;
				txtStop.Enabled = false;
				chkSpStop.Enabled = false;
			}
			else
			{
				fraModus0.Enabled = true;
				fraModus1.Enabled = true;

				chkRaster.Enabled = true;
				lstRaster.Enabled = true;

				chkMwDiff.Enabled = true;
				txtMwDiff.Enabled = true ;
				txtMwDiff.Enabled = true;
				lblMeh0.Enabled = true;
				lblMeh1.Enabled = true;
				lblMeh2.Enabled = true;
				chkMwStart.Enabled = true;
				chkMwStop.Enabled = true;
				lstStart.Enabled = true;
				lstStop.Enabled = true;
				txtStart.Enabled = true;
				txtStop.Enabled = true;
				chkSpStop.Enabled = true;

				if (chkMwDiff.Checked)
				{
					txtMwDiff.Enabled = true;
					lblMeh0.Enabled = true;
				}
				else
				{
					txtMwDiff.Enabled = false ;
					lblMeh0.Enabled = false;
				}

				if (chkRaster.Checked)
				{
					lstRaster.Enabled = true;
				}
				else
				{
					lstRaster.Enabled = false;
				}

				if (chkMwStart.Checked)
				{
					lstStart.Enabled = true;
					txtStart.Enabled = true;
					lblMeh1.Enabled = true;
				}
				else
				{
					lstStart.Enabled = false;
					txtStart.Enabled = false;
					lblMeh1.Enabled = false;
				}

				if (chkMwStop.Checked)
				{
					lstStop.Enabled = true;
					txtStop.Enabled = true;
					lblMeh2.Enabled = true;
				}
				else
				{
					lstStop.Enabled = false;
					txtStop.Enabled = false;
					lblMeh2.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Picks a unit code from TrendValueSel, writes it straight into TrendValueUnit without
		/// marking it offline-changed, and shows its text on all three unit labels. A selection
		/// outside 0–3 leaves code 0 and empty labels.
		/// </summary>
		private void getUnit()
		{
			string sortValueUnit = "";
			int intValueUnit = 0;
			int ebno = 0;			

			// get unit from quelle
            switch (arg.Variables.GetVariable("TrendValueSel", "TB", tbNo).ValueInt)
            {
                case 0: // Messwert
                    // When the "G" version check passes, the unit comes from the FB. Otherwise
                    // FbSourceType 1 takes it from the EB block named by FbSourceBlock, and any
                    // other type takes it from the FB.
                    if (func.IsCompatibleVersion("G", arg.Variables))
                    {
                        intValueUnit = arg.Variables.GetVariable("FbUnitSel", "FB", fbno).ValueInt;
                    }
                    else
                    {
                        if (arg.Variables.GetVariable("FbSourceType", "FB", fbno).ValueInt == 1)	// eb
                        {
                            ebno = arg.Variables.GetVariable("FbSourceBlock", "FB", fbno).ValueInt;
                            intValueUnit = arg.Variables.GetVariable("EbUnitSel", "EB", ebno).ValueInt;
                        }
                        else  // analog input
                        {
                            intValueUnit = arg.Variables.GetVariable("FbUnitSel", "FB", fbno).ValueInt;

                        }
                    }
                    sortValueUnit = DtmMethodsBase.UnitString(intValueUnit, "VVO2");
                    // Only the measured-value source lowers the comparison precision; it is never
                    // raised back within this control.
                    trueDigits = 3;
                    break;
                case 1: // sensor
                    // Sources 1 and 2 both use a fixed "%" label with code 57.
                    sortValueUnit = "%";
                    intValueUnit = 57;
                    break;
                case 2: // elektroinik
                    sortValueUnit = "%";
                    intValueUnit = 57;
                    break;
                case 3: // Skalierter Messwert
                    intValueUnit = arg.Variables.GetVariable("FbScalingUnitSel", "FB", fbno).ValueInt;
                    sortValueUnit = DtmMethodsBase.UnitString(intValueUnit, "VVO2");
                    break;
            }

			// save unit in TB
			arg.Variables.GetVariable("TrendValueUnit", "TB", tbNo).ValueInt = intValueUnit;

			lblMeh0.Text = sortValueUnit;
			lblMeh1.Text = sortValueUnit;
			lblMeh2.Text = sortValueUnit;
		}

		/// <summary>
		/// Converts the two mode checkboxes into a TrendModeSel value, then compares each control
		/// with its variable. On any difference it writes the value, calls SetOfflineChanged and
		/// sets changed. When anything changed, the whole Trend* group is flagged. The period
		/// display is always refreshed and true is returned.
		/// </summary>
		private bool readData()
		{
			int modusTrend;
			bool changed = false ;					// irgendwas in konfig geaendert ?

			if (chkRaster.Checked || chkMwDiff.Checked)
			{
				if (chkRaster.Checked)
				{
					if (chkMwDiff.Checked)
					{
						modusTrend = 2;
					}
					else
					{
						modusTrend = 0;
					}
				}
				else
				{
					modusTrend = 1;
				}
				if (modusTrend != arg.Variables.GetVariable("TrendModeSel", "TB", tbNo).ValueInt)
				{
					arg.Variables.GetVariable("TrendModeSel", "TB", tbNo).ValueInt = modusTrend;
					arg.Variables.GetVariable("TrendModeSel", "TB", tbNo).SetOfflineChanged() ;
					changed = true;
				}
			}
			else
			{
				// With no mode checked, TrendModeSel is left as it is, but changed is forced so
				// the group below is still flagged.
				changed = true;
			}

			if (lstRaster.ListEx() != arg.Variables.GetVariable("TrendSamplerateSel", "TB", tbNo).ValueInt)
			{
				arg.Variables.GetVariable("TrendSamplerateSel", "TB", tbNo).ValueInt = lstRaster.ListEx();
				arg.Variables.GetVariable("TrendSamplerateSel", "TB", tbNo).SetOfflineChanged() ;
				changed = true;
			}

			// The comparison is rounded to trueDigits so formatting differences are not counted as
			// edits; the unrounded parsed value is what gets stored.
			double d_dummy = DtmMethodsBase.DoubleParse(txtMwDiff.Text);
			if (Math.Round(d_dummy,trueDigits) != Math.Round(arg.Variables.GetVariable("TrendTriggerDifference", "TB", tbNo).ValueDbl, trueDigits))
			{
				arg.Variables.GetVariable("TrendTriggerDifference", "TB", tbNo).ValueDbl = d_dummy;
				arg.Variables.GetVariable("TrendTriggerDifference", "TB", tbNo).SetOfflineChanged() ;
				changed = true;
			}

			int tmpI = 0 ;
			if (chkMwStart.Checked)
				tmpI = 1 ;
			if (tmpI != arg.Variables.GetVariable("TrendStartConditionEnabled", "TB", tbNo).ValueInt)
			{
				arg.Variables.GetVariable("TrendStartConditionEnabled", "TB", tbNo).ValueInt = tmpI ;
				arg.Variables.GetVariable("TrendStartConditionEnabled", "TB", tbNo).SetOfflineChanged() ;
				changed = true;
			}

			if (lstStart.ListEx() != arg.Variables.GetVariable("TrendStartConditionSel", "TB", tbNo).ValueInt)
			{
				arg.Variables.GetVariable("TrendStartConditionSel", "TB", tbNo).ValueInt = lstStart.ListEx();
				arg.Variables.GetVariable("TrendStartConditionSel", "TB", tbNo).SetOfflineChanged() ;
				changed = true;
			}

			d_dummy = DtmMethodsBase.DoubleParse(txtStart.Text);
			if (Math.Round(d_dummy,trueDigits) != Math.Round(arg.Variables.GetVariable("TrendStartConditionThreshold", "TB", tbNo).ValueDbl,trueDigits))
			{
				arg.Variables.GetVariable("TrendStartConditionThreshold", "TB", tbNo).ValueDbl = d_dummy;
				arg.Variables.GetVariable("TrendStartConditionThreshold", "TB", tbNo).SetOfflineChanged() ;
				changed = true;
			}

			if (chkMwStop.Checked)
				tmpI = 1;
			else
				tmpI = 0 ;

			if (tmpI != arg.Variables.GetVariable("TrendStopConditionEnabled", "TB", tbNo).ValueInt)
			{
				arg.Variables.GetVariable("TrendStopConditionEnabled", "TB", tbNo).ValueInt = tmpI ;
				arg.Variables.GetVariable("TrendStopConditionEnabled", "TB", tbNo).SetOfflineChanged() ;
				changed = true;
			}

			if (lstStop.ListEx() != arg.Variables.GetVariable("TrendStopConditionSel", "TB", tbNo).ValueInt)
			{
				arg.Variables.GetVariable("TrendStopConditionSel", "TB", tbNo).ValueInt = lstStop.ListEx();
				arg.Variables.GetVariable("TrendStopConditionSel", "TB", tbNo).SetOfflineChanged() ;
				changed = true;
			}

			d_dummy = DtmMethodsBase.DoubleParse(txtStop.Text);
			if (Math.Round(d_dummy, trueDigits) != Math.Round(arg.Variables.GetVariable("TrendStopConditionThreshold", "TB", tbNo).ValueDbl, trueDigits))
			{
				arg.Variables.GetVariable("TrendStopConditionThreshold", "TB", tbNo).ValueDbl = d_dummy;
				arg.Variables.GetVariable("TrendStopConditionThreshold", "TB", tbNo).SetOfflineChanged() ;
				changed = true;
			}

			if (chkSpStop.Checked)
				tmpI = 1 ;
			else
				tmpI = 0 ;
			if (tmpI != arg.Variables.GetVariable("TrendStopIfFull", "TB", tbNo).ValueInt)
			{
				arg.Variables.GetVariable("TrendStopIfFull", "TB", tbNo).ValueInt = tmpI ;
				arg.Variables.GetVariable("TrendStopIfFull", "TB", tbNo).SetOfflineChanged() ;
				changed = true;
			}

			if (changed)
			{
				// Variables flagged together whenever any single setting changed, including ones
				// this page never writes, such as TrendActive and TrendMaxMemory.
				string[] s_dummy = new string[]{"TrendActive", "TrendSourceBlock", "TrendSourceType", "TrendModeSel",
						"TrendTriggerDifference", "TrendMaxMemory", "TrendValueSel", "TrendValueUnit", "TrendSamplerateSel", "TrendStartConditionSel",
						"TrendStartConditionThreshold", "TrendStopConditionSel", "TrendStopConditionThreshold",
						"TrendStartConditionEnabled", "TrendStopConditionEnabled", "TrendStopIfFull" } ;

				for (int i=0;i<s_dummy.Length;i++)
				{
					arg.Variables.GetVariable(s_dummy[i], "TB", tbNo).SetOfflineChanged() ;
				}
			}

				SetNewTimePeriod();

			return true;
		}

		/// <summary>
		/// Shows the period only while a mode is checked. It reads the stored variables, not the
		/// controls, so it reflects the last readData or the loaded values. In mode 0, samples =
		/// round(209715 × TrendMaxMemory / 100) and seconds = rate × samples. For example,
		/// TrendMaxMemory 100 at rate 60 gives 209715 × 60 = 12,582,900 s, which is 0 years and
		/// "145d 15h 15min".
		/// </summary>
		private void SetNewTimePeriod()
		{
			if (chkRaster.Checked || chkMwDiff.Checked)
			{
				lblTimePeriod.Visible = true;
				txtTimePeriod.Visible = true;

				long availSec = 0;
				long max_samples = 0;

				if (arg.Variables.GetVariable("TrendModeSel", "TB", tbNo).ValueInt == 0)
				{
					lblTimePeriod.Text = arg.Dictionary.Text("3862" ); 
					max_samples = (int) ((209715.0* arg.Variables.GetVariable("TrendMaxMemory", "TB", tbNo).ValueInt / 100.0)+0.5);
					availSec = arg.Variables.GetVariable("TrendSamplerateSel", "TB", tbNo).ValueInt * max_samples;

					if (availSec != 0)
					{
						// day + sec
						int year = (int)Math.Abs(availSec/(60*60*24*365));
						availSec -= year*365*24*60*60;
				
						TimeSpan ts =new TimeSpan( 0, 0, 0, (int) availSec, 0 );

						if (year>0)
							txtTimePeriod.Text = year.ToString()+"y "+ts.Days.ToString()+"d "+ts.Hours.ToString()+"h "+ts.Minutes.ToString()+"min" ;
						else
							txtTimePeriod.Text = ts.Days.ToString()+"d "+ts.Hours.ToString()+"h "+ts.Minutes.ToString()+"min" ;
					}
					else
					{
						txtTimePeriod.Text = "---";
					}
				}
				else
				{
					// Every mode other than 0 shows a count of 1497 × TrendMaxMemory under a
					// different label instead of a duration.
					lblTimePeriod.Text = arg.Dictionary.Text("dev_sId_293" );
					max_samples = 1497*arg.Variables.GetVariable("TrendMaxMemory", "TB", tbNo).ValueInt;

					txtTimePeriod.Text = max_samples.ToString() ;
				}
			}
			else
			{
				lblTimePeriod.Visible= false;
				txtTimePeriod.Visible= false;
			}
		}
		#endregion

		#region EVENT HANDLERS
		/// <summary>
		/// List and checkbox changes are written back immediately once initialisation has finished.
		/// </summary>
		private void lstRaster_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( !initControlFlag )
			{
				readData();
			}
		}

		private void TrendConfig_Load(object sender, System.EventArgs e)
		{
		
		}

		private void lstStart_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( !initControlFlag )
			{
				readData();
			}
		}

		private void lstStop_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if ( !initControlFlag )
			{
				readData();
			}
		}

		private void chkSpStop_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( !initControlFlag )
			{
				readData();
			}
		}

		/// <summary>
		/// Text edits are not written on their own; they reach the variables at the next readData,
		/// triggered by another control's change or by ValidatePage.
		/// </summary>
		private void txtMwDiff_TextChanged(object sender, System.EventArgs e)
		{
		}

		private void txtStart_TextChanged(object sender, System.EventArgs e)
		{
		}

		private void txtStop_TextChanged(object sender, System.EventArgs e)
		{
		}
		/// <summary>
		/// enableData runs even during initialisation, so the dependent controls track each
		/// checkbox as initControls sets it.
		/// </summary>
		private void chkRaster_CheckedChanged(object sender, System.EventArgs e)
		{
			enableData(true) ;
			if ( !initControlFlag )
			{
				readData();
			}
		}
		private void chkMwDiff_CheckedChanged(object sender, System.EventArgs e)
		{
			enableData(true) ;
			if ( !initControlFlag )
			{
				readData();
			}
		}
		private void chkMwStart_CheckedChanged(object sender, System.EventArgs e)
		{
			enableData(true) ;
			if ( !initControlFlag )
			{
				readData();
			}
		}

		private void chkMwStop_CheckedChanged(object sender, System.EventArgs e)
		{
			enableData(true) ;
			if ( !initControlFlag )
			{
				readData();
			}
		}
		#endregion

	}
}
