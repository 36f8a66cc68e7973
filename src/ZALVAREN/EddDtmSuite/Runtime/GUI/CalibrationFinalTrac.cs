/*
 * Shows a summary of the entered calibration run and, when the page is validated, stores it as one
 * new weighing calibration point in the device variables. initPage builds the summary from values
 * held by the navigator. ValidatePage reads the same values, computes the point's Y value and
 * writes every field at the slot given by the current point count. It then writes each array back,
 * flags it as changed offline, raises the point count and sets the mass unit. Both methods cast
 * the shared navigator to CalibrationNavigatorTrac, so the page needs that navigator type to run.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Controls;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
	public class CalibrationFinalTrac : AssistentPageBase
	{
		/// <summary>
		/// These arrays are filled on each ValidatePage call from the variables of the same name;
		/// ivWeight is only assigned in mass-flow mode.
		/// </summary>
		private InstanceVariableArray ivX = null;
		/// <summary>
		/// ivY refers to the flow array in mass-flow mode and to the mass array otherwise.
		/// </summary>
		private InstanceVariableArray ivY = null;
		private InstanceVariableArray ivSpeed = null;
		private InstanceVariableArray ivPeriod = null;
		private InstanceVariableArray ivWeight = null;
		private InstanceVariableArray ivActive = null;
		private InstanceVariableArray ivDate = null;

		private ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox rtBox1;
		private System.Windows.Forms.PictureBox pictureInfoVerString;
		private System.Windows.Forms.Label lblNote;
		/// <summary>
		/// Calibration weight unit id, taken from the navigator in initPage and used as the suffix
		/// of the weight line in the summary.
		/// </summary>
		private int weightUnit;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public CalibrationFinalTrac()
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
			this.rtBox1 = new ZALVAREN.EddDtmSuite.Runtime.Controls.RTBox();
			this.pictureInfoVerString = new System.Windows.Forms.PictureBox();
			this.lblNote = new System.Windows.Forms.Label();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelPicture
			// 
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(592, 32);
			// 
			// panelEdit
			// 
			this.panelEdit.BackColor = Color.White;
			this.panelEdit.Controls.Add(this.lblNote);
			this.panelEdit.Controls.Add(this.pictureInfoVerString);
			this.panelEdit.Controls.Add(this.rtBox1);
			this.panelEdit.Location = new System.Drawing.Point(0, 64);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(592, 408);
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
			// rtBox1
			// 
			this.rtBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.rtBox1.Location = new System.Drawing.Point(16, 8);
			this.rtBox1.Name = "rtBox1";
			this.rtBox1.Size = new System.Drawing.Size(560, 384);
			this.rtBox1.TabIndex = 1;
			this.rtBox1.Visible = false;
			// 
			// pictureInfoVerString
			// 
			this.pictureInfoVerString.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.pictureInfoVerString.Location = new System.Drawing.Point(0, 0);
			this.pictureInfoVerString.Name = "pictureInfoVerString";
			this.pictureInfoVerString.Size = new System.Drawing.Size(568, 392);
			this.pictureInfoVerString.TabIndex = 7;
			this.pictureInfoVerString.TabStop = false;
			// 
			// lblNote
			// 
			this.lblNote.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblNote.Location = new System.Drawing.Point(32, 48);
			this.lblNote.Name = "lblNote";
			this.lblNote.Size = new System.Drawing.Size(496, 112);
			this.lblNote.TabIndex = 15;
			this.lblNote.Text = "Kalibrierablauf:";
			// 
			// CalibrationFinal
			// 
			this.Name = "CalibrationFinal";
			this.Size = new System.Drawing.Size(592, 472);
			this.panelEdit.ResumeLayout(false);
			this.panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Appends the entered calibration run as a new point and returns true in every path that
		/// completes; a parse failure or a missing variable throws instead.
		/// </summary>
		public override bool ValidatePage()
		{
			P3TracFunctions p3f = new P3TracFunctions();
			UnitList ul = new UnitList(UnitList.Table.CommonSection);

			// Werte aus der GES holen
			double CalibrationWeight = 0;
			// An empty weight text leaves the weight at 0, and the same test later marks the point
			// as inactive.
			if (((CalibrationNavigatorTrac)navigator).CalibrationWeight!="")
				CalibrationWeight = double.Parse(((CalibrationNavigatorTrac)navigator).CalibrationWeight);
			int CalibrationWeightUnitId = ((CalibrationNavigatorTrac)navigator).CalibrationWeightUnitId;
			// double.Parse uses the current culture and throws on empty or non-numeric text,
			// unlike the DoubleParse calls used for the counts and period values further down.
			double CalibrationLength = double.Parse(((CalibrationNavigatorTrac)navigator).CalibrationLength);
			int CalibrationLengthUnitId = ((CalibrationNavigatorTrac)navigator).CalibrationLengthUnitId;
			double CalibrationTime = double.Parse(((CalibrationNavigatorTrac)navigator).CalibrationTime);
		    int SpeedUnitId = arg.Variables.GetVariable("Units_SpeedUnit_Unit").ValueInt;

            double CalibrationSpeed;
            // When the speed column is hidden, the maximum process speed stands in for the entered
            // speed.
            if (p3f.ProcessSpeedColVisible(arg) == true)
                CalibrationSpeed = double.Parse(((CalibrationNavigatorTrac)navigator).CalibrationSpeed);
            else
                CalibrationSpeed = p3f.ProcessSpeedMax(arg);

		    // The Y value is the flow or mass computed from the full set of calibration inputs, in
		    // the units read above.
		    double CalibrationYValue = p3f.GetCalcWeighFlowNew(arg, CalibrationWeight, CalibrationWeightUnitId, CalibrationTime, CalibrationSpeed, SpeedUnitId, CalibrationLength, CalibrationLengthUnitId, 0);

			// Punkte holen
			int index = arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt;
			ivX      = arg.Variables.GetVariable("WeighCalibrationPointCountRate") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray;
			if (p3f.WeighAdjustUnitMassFlow(arg) == true)
			{
				ivY      = arg.Variables.GetVariable("WeighCalibrationPointFlow") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray;
				ivWeight = arg.Variables.GetVariable("WeighCalibrationPointMass") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray;
			}
			else
			{
				ivY      = arg.Variables.GetVariable("WeighCalibrationPointMass") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray;
			}

			ivSpeed  = arg.Variables.GetVariable("WeighCalibrationPointSpeed") as InstanceVariableArray;
			ivPeriod = arg.Variables.GetVariable("WeighCalibrationPointPeriod") as InstanceVariableArray;
			ivActive = arg.Variables.GetVariable("WeighCalibrationPointActive") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray;
			ivDate   = arg.Variables.GetVariable("WeighCalibrationPointDate") as ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariableArray;

			// convert weight
			if (p3f.WeighAdjustUnitMassFlow(arg) == true)
			{
				int iMassUnit = arg.Variables.GetVariable("Units_MassUnit_Unit").ValueInt;
				if (iMassUnit != CalibrationWeightUnitId)
				{
					int count = arg.Variables.GetVariable("WeighCalibrationPoints").ValueInt;
					for (int i=0; i<count; i++)
					{
						ivWeight.Variables[i].ValueDbl = ul.ConvertUnit(ivWeight.Variables[i].ValueDbl, arg.Variables.GetVariable("Units_MassUnit_Unit").ValueInt, CalibrationWeightUnitId);
					}
				}
			}

			// Punkte sichern
			// erst X, y, active, date, dann controlspeed, und das array adden
			// und noch count um 1 erhöhen
			string CalibrationCounts = ((CalibrationNavigatorTrac)navigator).CalibrationCounts;
			double CalibrationPeriod = DtmMethodsBase.DoubleParse(CalibrationCounts);

			// X is the count rate text from the navigator, parsed as a number.
			ivX.Variables[index].ValueDbl = CalibrationPeriod;	// holt man sich aus der EDD
			ivY.Variables[index].ValueDbl = CalibrationYValue;	// berechnet man aus dem Gewicht
			// The timestamp is the current UTC time stored as an OLE Automation date.
			ivDate.Variables[index].ValueDbl = System.DateTime.Now.ToUniversalTime().ToOADate();

			//berechnung weight- und masscol für edd:
			if (p3f.WeightColVisible(arg) == true)
				ivWeight.Variables[index].ValueDbl = CalibrationWeight;

			// When both the weight and mass columns are visible, this mass-per-length value
			// overwrites the weight written just above, because both go to the same ivWeight slot.
			if (p3f.MassColVisible(arg) == true)
			{
				//aus g/s berechnen
				CalibrationWeight = ul.ConvertUnit(CalibrationWeight, CalibrationWeightUnitId, 61);	//convert to unit g
				CalibrationLength = ul.ConvertUnit(CalibrationLength, CalibrationLengthUnitId, 45);	//convert to unit m
				double MassValue = CalibrationWeight / CalibrationLength; // kg/m
				int MassLayerUnit = p3f.MassLayerUnit(CalibrationWeightUnitId);	//kg/m
				ivWeight.Variables[index].ValueDbl = ul.ConvertUnit(MassValue, 248, MassLayerUnit);
			}

			// The period is the calibration time text, parsed again with DoubleParse.
			ivPeriod.Variables[index].ValueDbl = DtmMethodsBase.DoubleParse(((CalibrationNavigatorTrac)navigator).CalibrationTime);
			// The active flag is 1 only when a weight was entered, which matches the zero default
			// used for an empty weight.
			if (((CalibrationNavigatorTrac)navigator).CalibrationWeight != "")
				ivActive.Variables[index].ValueInt = 1;
			else
				ivActive.Variables[index].ValueInt = 0;

			ivSpeed.Variables[index].ValueDbl = CalibrationSpeed;

			// Each array is stored back under its own name and flagged as changed offline. The Y
			// array goes to the flow or mass name according to the same mode test that chose it
			// when it was read.
			arg.Variables.Variables["WeighCalibrationPointCountRate"] = ivX;
			arg.Variables.GetVariable("WeighCalibrationPointCountRate").SetOfflineChanged();

			if (p3f.WeighAdjustUnitMassFlow(arg) == true)
			{
				arg.Variables.Variables["WeighCalibrationPointFlow"] = ivY;
				arg.Variables.GetVariable("WeighCalibrationPointFlow").SetOfflineChanged();
				arg.Variables.Variables["WeighCalibrationPointMass"] = ivWeight;
				arg.Variables.GetVariable("WeighCalibrationPointMass").SetOfflineChanged();
			}
			else
			{
				arg.Variables.Variables["WeighCalibrationPointMass"] = ivY;
				arg.Variables.GetVariable("WeighCalibrationPointMass").SetOfflineChanged();
			}

			arg.Variables.Variables["WeighCalibrationPointActive"] = ivActive;
			arg.Variables.GetVariable("WeighCalibrationPointActive").SetOfflineChanged();
			arg.Variables.Variables["WeighCalibrationPointDate"] = ivDate;
			arg.Variables.GetVariable("WeighCalibrationPointDate").SetOfflineChanged();
			arg.Variables.Variables["WeighCalibrationPointSpeed"] = ivSpeed;
			arg.Variables.GetVariable("WeighCalibrationPointSpeed").SetOfflineChanged();
			arg.Variables.Variables["WeighCalibrationPointPeriod"] = ivPeriod;
			arg.Variables.GetVariable("WeighCalibrationPointPeriod").SetOfflineChanged();


			// The count is raised only after every array has been written, so the next call fills
			// the following slot.
			arg.Variables.GetVariable("WeighCalibrationPoints").SetOfflineValue(index+1);

			// The mass unit becomes the calibration weight unit, matching the conversion applied
			// to the stored weights above.
			arg.Variables.GetVariable("Units_MassUnit_Unit").SetOfflineValue(CalibrationWeightUnitId);

			return true;
		}


		/// <summary>
		/// Fills the note with the run summary. In adjustment mode 1 it lists count rate, length,
		/// optional speed and weight; in any other mode it lists count rate, time in seconds,
		/// optional speed and weight.
		/// </summary>
		protected override bool initPage()
		{
			UnitList ul = new UnitList(UnitList.Table.CommonSection);
			P3TracFunctions p3f = new P3TracFunctions();
			this.minimumSize = new Size(350,350);

			// Texte hinzufuegen
			panelPicture.Height = 60;
			weightUnit = ((CalibrationNavigatorTrac)navigator).CalibrationWeightUnitId;
			
			if (arg.Variables.GetVariable("BeltScale_AdjustmentMode_Mode").ValueInt==1)
			{
				// Despite the name, this holds the calibration length unit id, and it supplies the
				// unit text appended to the length.
				int iProcessSpeed = ((CalibrationNavigatorTrac)navigator).CalibrationLengthUnitId;
				
				lblNote.Text = arg.Dictionary.Text("jdoe_sId_728")+"\r\n\r\n";
				lblNote.Text += arg.Dictionary.Text("jdoe_sId_760")+": "+((CalibrationNavigatorTrac)navigator).CalibrationCounts+"ct/s\r\n";
				lblNote.Text += arg.Dictionary.Text("jdoe_sId_729")+": "+((CalibrationNavigatorTrac)navigator).CalibrationLength+ul.Unit(iProcessSpeed)+"\r\n";
				// The speed line appears only when the process speed column is visible, the same
				// condition ValidatePage uses to choose between the entered speed and the maximum
				// speed.
				if (p3f.ProcessSpeedColVisible(arg) == true)
					lblNote.Text += arg.Dictionary.Text("jdoe_sId_732")+": "+((CalibrationNavigatorTrac)navigator).CalibrationSpeed+ul.Unit(arg.Variables.GetVariable("Units_SpeedUnit_Unit").ValueInt)+"\r\n";
				lblNote.Text += arg.Dictionary.Text("jdoe_sId_730")+": "+((CalibrationNavigatorTrac)navigator).CalibrationWeight+ul.Unit(weightUnit)+"\r\n";
			}
			else
			{
				lblNote.Text = arg.Dictionary.Text("jdoe_sId_728")+"\r\n\r\n";
				lblNote.Text += arg.Dictionary.Text("jdoe_sId_647")+": "+((CalibrationNavigatorTrac)navigator).CalibrationCounts+"ct/s\r\n";
				lblNote.Text += arg.Dictionary.Text("jdoe_sId_731")+": "+((CalibrationNavigatorTrac)navigator).CalibrationTime+"s\r\n";
				if (p3f.ProcessSpeedColVisible(arg) == true)
					lblNote.Text += arg.Dictionary.Text("jdoe_sId_732")+": "+((CalibrationNavigatorTrac)navigator).CalibrationSpeed+ul.Unit(arg.Variables.GetVariable("Units_SpeedUnit_Unit").ValueInt)+"\r\n";
				lblNote.Text += arg.Dictionary.Text("jdoe_sId_830")+": "+((CalibrationNavigatorTrac)navigator).CalibrationWeight+ul.Unit(weightUnit)+"\r\n";
			}

			return true;
		}
	}
}
