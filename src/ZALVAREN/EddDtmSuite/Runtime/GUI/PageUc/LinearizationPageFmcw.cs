/*
 * Hosts a linearization page with two table controls, an editable one and a read-only view, that
 * share one LinTabManager. AddInitialisation loads the LinTabX/LinTabY arrays and the adjustment
 * and scaling values from devData into that manager, then initializes both controls from it. When
 * the editable table raises OnChanged, its percent points are written back into LinTabX/LinTabY,
 * and the view and picture are refreshed. Selecting a row in either table moves the other table to
 * the same row. Dynamic-value service results feed the live percent shown in the editable table.
 */
using System;
using System.Drawing;
using System.Collections.Generic;	// List
using System.Windows.Forms;

using static ZALVAREN.EddDtmSuite.Runtime.CommJob;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.GUI.LinTable;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Tank;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

using System.Xml;




namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc
{
	public class LinearizationPageFmcw : specialPagePict
	{
		/// <summary>
		/// Shared table model for both editors; it is created only in AddInitialisation when
		/// devData is present, and is read later by the change handler and ShowEffectiveVolume.
		/// </summary>
		private ZALVAREN.EddDtmSuite.Runtime.GUI.LinTabManager ltm;
		private ZALVAREN.EddDtmSuite.Runtime.Tank.LinTabEditorFlex80 linTabEditor1;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Count of decimals for the table columns; with the default 3, the format built from it is
		/// "0.000".
		/// </summary>
		private int iNumberFormatInfo = 3;
		private string lengthUnit = "";
		/// <summary>
		/// Format for lengths, rebuilt from the device-unit decimals during initialization; it is
		/// also used for the distance in the effective-volume label.
		/// </summary>
		private string lengthFmt = "0.00";
		private string volumeUnit = "";
		/// <summary>
		/// Marker icon that shows whether the table has unsent modifications; the change handler
		/// sets it visible and OnParameterStatusChanged hides it.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label labelEffectiveVol;
		private ZALVAREN.EddDtmSuite.Runtime.Tank.LinTabEditorFlex80 linTabEditor2;
	
	
		public LinearizationPageFmcw()
		{
			InitializeComponent();
		}


		protected override void Dispose( bool disposing )
		{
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
		/// Builds the controls with designer defaults; AddInitialisation later overrides several of
		/// them (MaxValues, number formats, selection color, column use). Only linTabEditor1's
		/// OnChanged is subscribed, so only that table writes back to the device data.
		/// </summary>
		private void InitializeComponent()
		{
			linTabEditor1 = new ZALVAREN.EddDtmSuite.Runtime.Tank.LinTabEditorFlex80();
			pictureBox1 = new System.Windows.Forms.PictureBox();
			linTabEditor2 = new ZALVAREN.EddDtmSuite.Runtime.Tank.LinTabEditorFlex80();
			labelEffectiveVol = new System.Windows.Forms.Label();
			panelParameter.SuspendLayout();
			panelParameter.Controls.Add( labelEffectiveVol );
			panelParameter.Controls.Add( linTabEditor2 );
			panelParameter.Controls.Add( pictureBox1 );
			panelParameter.Controls.Add( linTabEditor1 );
			panelParameter.Name = "panelParameter";
			
			pnlHd.Name = "pnlHd";
			
			lblHdInfo.Name = "lblHdInfo";
			
			lblHd.Name = "lblHd";
			
			panelPict.Name = "panelPict";
			
			pictureHeader.Name = "pictureHeader";
			
			linTabEditor1.AllValuesEditable = false;
			linTabEditor1.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			            | System.Windows.Forms.AnchorStyles.Left;
			linTabEditor1.CaptionCol1 = null;
			linTabEditor1.CaptionCol2 = null;
			linTabEditor1.CaptionCol3 = null;
			linTabEditor1.ChangingEnabled = true;
			linTabEditor1.ChangingEnabledMessage = null;
			linTabEditor1.ColumnSelection = ZALVAREN.EddDtmSuite.Runtime.Tank.LinTabEditorFlex80.UseTableAs.EDIT;
			linTabEditor1.DynamicPercentValue = "50";
			linTabEditor1.Location = new System.Drawing.Point(32, 8);
			linTabEditor1.MaxInputVal = 1.7976931348623157E+308;
			linTabEditor1.MaxValCol1 = 100;
			linTabEditor1.MaxValCol2 = 100;
			linTabEditor1.MaxValues = 33;
			linTabEditor1.MinInputVal = -1.7976931348623157E+308;
			linTabEditor1.MinValCol1 = 0;
			linTabEditor1.MinValCol2 = 0;
			linTabEditor1.Name = "linTabEditor1";
			linTabEditor1.NumberFormat = "0.000";
			linTabEditor1.NumberFormatDevice = "0.000";
			linTabEditor1.NumberFormatScaled = "0.000";
			linTabEditor1.SelectedIndex = 0;
			linTabEditor1.SelectionBackColor = System.Drawing.Color.FromArgb( ( ( byte )( 255 ) ), ( ( byte )( 255 ) ), ( ( byte )( 192 ) ) );
			linTabEditor1.ShowAllValues = false;
			linTabEditor1.Size = new System.Drawing.Size(392, 150);
			linTabEditor1.TabIndex = 0;
			linTabEditor1.OnCurrentRowChanged += new LinTabEditorFlex80.OnCurrentRowChangedEvent(linTabEditor1_OnCurrentRowChanged);
			linTabEditor1.OnChanged += new TankEditBase.OnChangedEventHandler(linTabEditor1_OnChanged);

			
			pictureBox1.Location = new Point( 6, 12 );
			pictureBox1.Name = "pictureBox1";
			pictureBox1.Size = new Size( 24, 24 );
			pictureBox1.TabIndex = 2;
			pictureBox1.TabStop = false;
			pictureBox1.Visible = false;
			
			linTabEditor2.AllValuesEditable = false;
			linTabEditor2.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			            | System.Windows.Forms.AnchorStyles.Left) 
			            | System.Windows.Forms.AnchorStyles.Right;
			linTabEditor2.CaptionCol1 = null;
			linTabEditor2.CaptionCol2 = null;
			linTabEditor2.CaptionCol3 = null;
			linTabEditor2.ChangingEnabled = true;
			linTabEditor2.ChangingEnabledMessage = null;
			linTabEditor2.ColumnSelection = ZALVAREN.EddDtmSuite.Runtime.Tank.LinTabEditorFlex80.UseTableAs.VIEW;
			linTabEditor2.DynamicPercentValue = "50";
			linTabEditor2.Location = new System.Drawing.Point(424, 8);
			linTabEditor2.MaxInputVal = 1.7976931348623157E+308;
			linTabEditor2.MaxValCol1 = 100;
			linTabEditor2.MaxValCol2 = 100;
			linTabEditor2.MaxValues = 33;
			linTabEditor2.MinInputVal = -1.7976931348623157E+308;
			linTabEditor2.MinValCol1 = 0;
			linTabEditor2.MinValCol2 = 0;
			linTabEditor2.Name = "linTabEditor2";
			linTabEditor2.NumberFormat = "0.000";
			linTabEditor2.NumberFormatDevice = "0.000";
			linTabEditor2.NumberFormatScaled = "0.000";
			linTabEditor2.SelectedIndex = 0;
			linTabEditor2.SelectionBackColor = System.Drawing.Color.FromArgb( ( ( byte )( 255 ) ), ( ( byte )( 255 ) ), ( ( byte )( 192 ) ) );
			linTabEditor2.ShowAllValues = false;
			linTabEditor2.Size = new System.Drawing.Size(80, 150);
			linTabEditor2.TabIndex = 3;
			linTabEditor2.OnCurrentRowChanged += new LinTabEditorFlex80.OnCurrentRowChangedEvent(linTabEditor2_OnCurrentRowChanged);
			
			labelEffectiveVol.Location = new Point( 296, 8 );
			labelEffectiveVol.Name = "labelEffectiveVol";
			labelEffectiveVol.Size = new Size( 112, 112 );
			labelEffectiveVol.TabIndex = 0;
			labelEffectiveVol.Text = "Nutzinhalt...";
			labelEffectiveVol.TextAlign = ContentAlignment.TopCenter;
			
			AutoScroll = true;
			AutoScrollMinSize = new Size( 512, 342 );
			Name = "LinearizationPageFmcw";
			
			panelParameter.ResumeLayout( false );
		}


		/// <summary>
		/// The order matters here: both editors get the context first, the manager is filled and
		/// scaled, and only then are the editors initialized with it, so that they see complete
		/// data.
		/// </summary>
		protected override bool AddInitialisation()
		{
			linTabEditor1.Context = context;
			linTabEditor2.Context = context;
			
			SetHeader( dictionary.Text( pg.HeaderId ), dictionary.Text( pg.HeaderInfoId, blockNo.ToString() ) );

			// The picture generator is cast to the FMCW variant so that the adjustment can be
			// drawn before the first showPicture.
			initPicture( pg );
			( ( PictureGeneratorLinFmcw )pictGen ).ShowAdjustment = true;
			showPicture();

			ElementProperty _elementProperty = pg.PropertyList.GetItemByName("HelpLink");
			if (_elementProperty != null)
			{
				String _link = _elementProperty.GetValue(context, devData, dictionary, "", blockNo, paramList).ToString();
				linTabEditor1.SetHelp(hp, _link);
				linTabEditor2.SetHelp(hp, _link);
			}
			this.setHelpId(Controls);
			
			P3Functions pm = (P3Functions)DtmMethodsBase.GetFunctionsByNamespace(context.FunctionNameSpace);
			DtmMethodArgument dmArg = new DtmMethodArgument(devData, context, dictionary, 0, paramList);
			ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId(devData.GetVariable("SubDeviceType").ValueStr);
            
			// Resolves to the Bitmaps\tankedit\ folder under the DTM path, which both editors
			// receive in Initialize.
			String bitmapPath = System.IO.Path.Combine(context.DtmPath + "\\" , "Bitmaps\\tankedit\\" );
			
			// The row limit is the array length minus one, so a 34-element LinTabX gives 33; if
			// the variable is missing or is not an array, both tables fall back to 33.
			try
			{
				linTabEditor1.MaxValues = ((InstanceVariableArray)devData.GetVariable("LinTabX")).Variables.Count-1;
				linTabEditor2.MaxValues = ((InstanceVariableArray)devData.GetVariable("LinTabX")).Variables.Count-1;
			}
			catch
			{
				linTabEditor1.MaxValues = 33;
				linTabEditor2.MaxValues = 33;
			}
			linTabEditor1.SelectionBackColor = viewSettings.TableSelectionBackColor;
			linTabEditor2.SelectionBackColor = viewSettings.TableSelectionBackColor;
			

			if (devData != null)
			{
				// The FormatInfo property sets the decimal count, defaulting to 3; for example, 2
				// gives "0.00".
				iNumberFormatInfo = (int)paramList.Items.GetItemByName("LinTabX").GetPropertyValue("FormatInfo", 3);
				linTabEditor1.NumberFormat = "0." + new string( '0', iNumberFormatInfo );
				linTabEditor2.NumberFormat = "0." + new string( '0', iNumberFormatInfo );
				String param = "";
				param = devData.GetVariable("LinTabX").ValueStr;
				// A LinTabX that already holds modifications shows the marker right away, before
				// any edit on this page.
				if(devData.GetVariable("LinTabX").Modified > 0 ) {
					pictureBox1.Visible = true;
				}
				
				ltm = new LinTabManager();
				double minDist = 0D;
				double maxDist = 100D;
				// minDist and maxDist start at 0 and 100 and are filled by reference from the
				// physical and percent adjustment values; they then become the manager's 0 % and
				// 100 % distances.
				DtmMethodsBase.NormalizePhysAdjTo100Percent(
                    devData.GetVariable("Level_AdjustmentData_MinPhysicalValue").ValueDbl,
                    devData.GetVariable("Level_AdjustmentData_MaxPhysicalValue").ValueDbl,
                    devData.GetVariable("Level_AdjustmentData_MinPercentValue").ValueDbl,
                    devData.GetVariable("Level_AdjustmentData_MaxPercentValue").ValueDbl, 
				    ref minDist, ref  maxDist);
				ltm.AdjDist0 = (float)minDist;
				ltm.AdjDist100 = (float)maxDist;
				ltm.Scale0 = (float)devData.GetVariable(pm.GetParNameMinScale(dmArg)).ValueDbl;
				ltm.Scale100 = (float)devData.GetVariable(pm.GetParNameMaxScale(dmArg)).ValueDbl;
				ltm.SocketH = (float)devData.GetVariable("LinarizationCurve_SensorZeroToVesselTopDistance").ValueDbl;
				ltm.VesselH = (float)devData.GetVariable("LinarizationCurve_VesselHeight").ValueDbl;
				ltm.ScalingUnit = devData.GetVariable(pm.GetParNameScalingUnit(dmArg)).ValueInt; 
				ltm.ScalingFormat = devData.GetVariable(pm.GetParNameScalingFormat(dmArg)).ValueInt; 

				InstanceVariableArray linTabX = (InstanceVariableArray)devData.GetVariable("LinTabX");
				InstanceVariableArray linTabY = (InstanceVariableArray)devData.GetVariable("LinTabY");
				
				// Points are copied pairwise by index up to and including the first X of 100 or
				// more. For example, X = 0, 40, 100, 0 copies three points and stops at index 2.
				for (int i = 0; i < linTabX.Variables.Count; ++i) 
				{
					float x = (float)linTabX.Variables[i].ValueDbl;
					float y = (float)linTabY.Variables[i].ValueDbl;
					
					ltm.InitPercentTablePoint(x, y, i);
					if (x >= 100F) break;
				}

				lengthFmt = "0." + new string('0', pm.FormatInfoDeviceUnit(dmArg));
				linTabEditor1.NumberFormatDevice = lengthFmt;
				linTabEditor2.NumberFormatDevice = lengthFmt;
				UnitList unit = new UnitList(context.TypeData.UnitTableSelection);
				lengthUnit = unit.Unit(devData.GetVariable("DeviceUnits_PhysicalValueUnit").ValueInt);
				linTabEditor1.NumberFormatScaled = "0." + new string('0', devData.GetVariable(pm.GetParNameScalingFormat(dmArg)).ValueInt);
				linTabEditor2.NumberFormatScaled = "0." + new string('0', devData.GetVariable(pm.GetParNameScalingFormat(dmArg)).ValueInt);
				volumeUnit = unit.Unit(devData.GetVariable(pm.GetParNameScalingUnit(dmArg)).ValueInt);

			
				// Runs after all points, scales and the vessel geometry are set, because it
				// derives the scaled table from them.
				ltm.CalculateToScaledTank();
				
				
				linTabEditor1.ScaledUnit = volumeUnit;
				linTabEditor1.DeviceUnit = lengthUnit;
				linTabEditor2.ScaledUnit = volumeUnit;
				linTabEditor2.DeviceUnit = lengthUnit;
			}
			
			linTabEditor1.ColumnSelection = LinTabEditorFlex80.UseTableAs.EDIT;
			linTabEditor2.ColumnSelection = LinTabEditorFlex80.UseTableAs.VIEW;

			linTabEditor2.MaximizeTable = true;
			linTabEditor2.LineDeletingAllowed = false;
			
			
			linTabEditor1.Initialize(ltm, bitmapPath, dictionary);
			linTabEditor2.Initialize(ltm, bitmapPath, dictionary);
			
			ShowEffectiveVolume();
			
			minimalSize = new Size(512, 384);
			
			return true;
		}
		
		/// <summary>
		/// If a cell is selected and changing is locked, the user must confirm with OK; Cancel
		/// moves focus away and leaves the device data untouched.
		/// </summary>
		void linTabEditor1_OnChanged( Object sender ) {
			if( linTabEditor1.CellSelected ) {
				if( !linTabEditor1.ChangingEnabled ) {
					if( context.SpecificFunctionContext.FdtQuestionBox( linTabEditor1.ChangingEnabledMessage, MessageBoxButtons.OKCancel ) == DialogResult.OK ) {
						linTabEditor1.ChangingEnabled = true;
					} else {
						panelParameter.Focus();
						return;
					}
				}
			}
			bool changed = false;

			if (devData != null)
			{
				InstanceVariableArray linTabX = (InstanceVariableArray)devData.GetVariable("LinTabX");
				InstanceVariableArray linTabY = (InstanceVariableArray)devData.GetVariable("LinTabY");
				for( int i = 0 ; i < linTabX.Variables.Count ; i++ ) {
					double x = 0;
					
					InstanceVariable v = linTabX.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(linTabX.ID, i));
					// The first row is forced to 0, and the last manager point plus every extra
					// array slot are forced to 100. For example, with 3 points, i=0 gives 0, i=1
					// takes Pts[1], and i of 2 or more gives 100.
					if( i < ltm.PercentTable.Pts.Count - 1 )
						x = ( i == 0 ) ? 0 : ltm.PercentTable.Pts[i].X;
					else
						x = 100;
					// The values are compared after rounding to 3 decimals, so a float round-trip
					// that does not change the shown value does not mark the variable as modified.
					if( Math.Abs( Math.Round( v.ValueDbl , 3 ) - Math.Round( x , 3 ) ) > 0.0001 ) {
						changed = true;
						v.ValueDbl = x;
						v.Status = InstanceDataStatusTypes.validModified;
					}
	
					v = linTabY.Variables.GetItemByID(DtmMethodsBase.GetLinTableItemName(linTabY.ID, i));
					if( i < ltm.PercentTable.Pts.Count - 1 ) 
						x = ( i == 0 ) ? 0 : ltm.PercentTable.Pts[i].Y;
					else
						x = 100;
					if( Math.Abs( Math.Round( v.ValueDbl , 3 ) - Math.Round( x , 3 ) ) > 0.0001 ) {
						changed = true;
						v.ValueDbl = x;
						v.Status = InstanceDataStatusTypes.validModified;
					}
					
				}
				
				// Only a real difference flags both arrays as changed offline, notifies the page,
				// shows the marker and rebuilds the read-only view.
				if( changed ) {
					linTabX.SetOfflineChanged();
					linTabY.SetOfflineChanged();
					OnParameterChanged( false );
					pictureBox1.Visible = true;
					
			
					linTabEditor2.RebuildData();
					
				}
			}
			
			showPicture( linTabEditor1.SelectedIndex );
			
			ShowEffectiveVolume();
		}

		/// <summary>
		/// Builds the label from the 100 % scale value and the adjustment span AdjDist0 −
		/// AdjDist100. For example, 10 and 2 with "0.00" give "8.00" plus the length unit. It reads
		/// ltm, so it can only run after initialization.
		/// </summary>
		private void ShowEffectiveVolume()
		{
			String scale100 = ltm.Scale100.ToString("0." + new string('0', ltm.ScalingFormat)) + " " + volumeUnit;
			String dist = (ltm.AdjDist0 - ltm.AdjDist100).ToString(lengthFmt) + " " + lengthUnit;
			
			String showText = dictionary.Text( "Dev_sId_130326_103759", scale100, dist );

			labelEffectiveVol.Text = showText;
		}

		/// <summary>
		/// Hides the modification marker whenever the parameter status changes.
		/// </summary>
		public override void OnParameterStatusChanged() {
			pictureBox1.Visible = false;
		}

		/// <summary>
		/// Only dynamicValues jobs are handled; both branches return "1". When no matching node is
		/// found, the live value shown falls back to "---".
		/// </summary>
		public override String ServiceCallback( String messageType, CommServiceResult messageData ) {
			if( messageData.JobType == JobTypes.dynamicValues.ToString() ) {
				XmlElement xmlDynVals = ( (CsrDynValues)messageData.SpecificData ).GetDynValues();
				String val = "---";
				if( xmlDynVals != null ) {
						
					ZalvarenSubDeviceId subDev = new ZalvarenSubDeviceId( this.context.DeviceTypeId );
					XmlElement data = null;
					// The source node depends on the bus. All HART variants use Percent. FF and
					// Profibus use SecVal2 for the bar measuring types and SecVal1 for all others.
					switch (subDev.BusType) 
					{
						case ZalvarenSubDeviceId.BusTypes.hart4L:
						case ZalvarenSubDeviceId.BusTypes.hart2L1:
						case ZalvarenSubDeviceId.BusTypes.hart2L2:
							data = (XmlElement)xmlDynVals.SelectSingleNode( "DynVal[@name=\"Percent\"]" );
							break;
						case ZalvarenSubDeviceId.BusTypes.ff:
							switch( subDev.MeasType )
							{
								case ZalvarenSubDeviceId.MeasuringTypes.barRel:
								case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
								case ZalvarenSubDeviceId.MeasuringTypes.barDif:
									data = (XmlElement)xmlDynVals.SelectSingleNode( "DynVal[@name=\"FfSecVal2\"]" );
									break;
								default:
									data = (XmlElement)xmlDynVals.SelectSingleNode( "DynVal[@name=\"FfSecVal1\"]" );
									break;
							}
							break;
						case ZalvarenSubDeviceId.BusTypes.pb:
							switch( subDev.MeasType )
							{
								case ZalvarenSubDeviceId.MeasuringTypes.barRel:
								case ZalvarenSubDeviceId.MeasuringTypes.barAbs:
								case ZalvarenSubDeviceId.MeasuringTypes.barDif:
									data = (XmlElement)xmlDynVals.SelectSingleNode( "DynVal[@name=\"PbSecVal2\"]" );
									break;
								default:
									data = (XmlElement)xmlDynVals.SelectSingleNode( "DynVal[@name=\"PbSecVal1\"]" );
									break;
							}

							break;
						default:
							switch( subDev.MeasType )
							{
								case ZalvarenSubDeviceId.MeasuringTypes.Met6xx:
									// On other buses, only Met6xx yields a value, taken from MST_
									// plus the block number padded to three digits (block 1 gives
									// MST_001), then its MW_proz child.
									XmlElement mesWert = (XmlElement)xmlDynVals.SelectSingleNode( string.Format( "MST_{0}" , blockNo.ToString( "000" ) ) );
									if( mesWert != null ) {
										data = (XmlElement)mesWert.SelectSingleNode( "MW_proz" );
									}
									break;
							}
							break;
					}
					// The formatted string in the valueStrFm attribute is shown as is.
					if( data != null ) {
						val = data.GetAttribute( "valueStrFm" );
					}
				}
				linTabEditor1.DynamicPercentValue = val;
				return "1";
			} else {
				return "1";
			}
		}

		/// <summary>
		/// Keeps the view table on the same row as the editable one; the handler below mirrors this
		/// in the other direction.
		/// </summary>
		private void linTabEditor1_OnCurrentRowChanged(int row)
		{
			linTabEditor2.SelectedIndex = row;
		}

		private void linTabEditor2_OnCurrentRowChanged(int row)
		{
			linTabEditor1.SelectedIndex = row;
		}
	}
}
