/*
 * Shows a wizard page of up to eleven optional-input rows for a ProTrac device and writes each
 * row's chosen count back into the device variables. initPage decides which input type each slot
 * gets and whether it is shown. It fills each slot from availability checks, version checks and
 * the current variable values, then stacks the visible rows. Every row's ValueChanged event runs
 * ValidatePage, so each edit is written to the variables at once. ValidatePage and enableControls
 * act on each row's Usage, and initPage passes each row its input type through Init. After
 * writing, enableControls keeps the x-ray and x-ray suppression rows exclusive, and showInfo
 * redraws the application picture from the updated variables.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.ProTrac
{
	/// <summary>
	/// Wizard page; AssistentPageBase supplies arg, the panels, the header labels and the progress
	/// bar used here.
	/// </summary>
	public class AssInputOptions : AssistentPageBase
	{
		/// <summary>
		/// The eleven designer rows in slot order, so loops can treat them alike. The input type in
		/// each slot is set by initPage, not by the designer field name.
		/// </summary>
		private OptionalInput[] sgInput;
		private OptionalInput optionalInput1;
		private OptionalInput optionalInput2;
		private OptionalInput optionalInput3;
		private OptionalInput optionalInput4;
		private OptionalInput optionalInput5;
		private OptionalInput optionalInput6;
		private OptionalInput optionalInput7;
		private OptionalInput optionalInput8;
		private OptionalInput optionalInput9;
		private OptionalInput optionalInput10;
		private OptionalInput optionalInput11;
		private System.Windows.Forms.PictureBox pictureAppl;
		private ZALVAREN.EddDtmSuite.Runtime.GUI.Util.PictureGenerator pictGen;
		/// <summary>
		/// Note shown below the rows only while the x-ray suppression row has a nonzero count, as
		/// switched by enableControls.
		/// </summary>
		private ZALVAREN.EddDtmSuite.sgControls.sgNote sgNotexRaySuppression;
	
		/// <summary>
		/// Disposed in Dispose; the designer code here adds nothing to it, so it stays null.
		/// </summary>
		private System.ComponentModel.Container components = null;
	
		public AssInputOptions()
		{
			// Must run before the array is filled, because the optionalInput fields are still null
			// until InitializeComponent creates them.
			InitializeComponent();
			sgInput = new OptionalInput[11];
			sgInput[0] = optionalInput1;
			sgInput[1] = optionalInput2;
			sgInput[2] = optionalInput3;
			sgInput[3] = optionalInput4;
			sgInput[4] = optionalInput5;
			sgInput[5] = optionalInput6;
			sgInput[6] = optionalInput7;
			sgInput[7] = optionalInput8;
			sgInput[8] = optionalInput9;
			sgInput[9] = optionalInput10;
			sgInput[10] = optionalInput11;
		}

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
		/// All eleven rows share the optionalInput1_ValueChanged handler. initPage later overrides
		/// the Top of each row, so the Location values here only hold until the page is
		/// initialized.
		/// </summary>
		private void InitializeComponent()
		{
			this.optionalInput1 = new OptionalInput();
			this.optionalInput2 = new OptionalInput();
			this.optionalInput3 = new OptionalInput();
			this.optionalInput4 = new OptionalInput();
			this.optionalInput5 = new OptionalInput();
			this.optionalInput6 = new OptionalInput();
			this.optionalInput7 = new OptionalInput();
			this.optionalInput8 = new OptionalInput();
			this.optionalInput9 = new OptionalInput();
			this.optionalInput10 = new OptionalInput();
			this.optionalInput11 = new OptionalInput();
			this.pictureAppl = new System.Windows.Forms.PictureBox();
			this.sgNotexRaySuppression = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
			this.panelPicture.SuspendLayout();
			this.panelEdit.SuspendLayout();
			this.panelHeader.SuspendLayout();
			this.SuspendLayout();
	
			// panelPicture
	
			this.panelPicture.Controls.Add(this.pictureAppl);
			this.panelPicture.Name = "panelPicture";
			this.panelPicture.Size = new System.Drawing.Size(714, 200);
			this.panelPicture.Controls.SetChildIndex(this.pictureAppl, 0);
			this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
	
			// panelEdit
	
			this.panelEdit.Controls.Add(this.sgNotexRaySuppression);
			this.panelEdit.Controls.Add(this.optionalInput11);
			this.panelEdit.Controls.Add(this.optionalInput10);
			this.panelEdit.Controls.Add(this.optionalInput9);
			this.panelEdit.Controls.Add(this.optionalInput8);
			this.panelEdit.Controls.Add(this.optionalInput7);
			this.panelEdit.Controls.Add(this.optionalInput6);
			this.panelEdit.Controls.Add(this.optionalInput5);
			this.panelEdit.Controls.Add(this.optionalInput4);
			this.panelEdit.Controls.Add(this.optionalInput3);
			this.panelEdit.Controls.Add(this.optionalInput2);
			this.panelEdit.Controls.Add(this.optionalInput1);
			this.panelEdit.Location = new System.Drawing.Point(0, 232);
			this.panelEdit.Name = "panelEdit";
			this.panelEdit.Size = new System.Drawing.Size(714, 416);
	
			// panelHeader
	
			this.panelHeader.Name = "panelHeader";
			this.panelHeader.Size = new System.Drawing.Size(714, 32);
			this.panelHeader.Visible = true;
	
			// labelHeader
	
			this.labelHeader.Name = "labelHeader";
	
			// lblHdInfo
	
			this.lblHdInfo.Name = "lblHdInfo";
	
			// vvoProgressBar1
			
			this.vvoProgressBar1.Name = "vvoProgressBar1";
			this.vvoProgressBar1.Size = new System.Drawing.Size(714, 36);
	
			// optionalInput1
	
			this.optionalInput1.Location = new System.Drawing.Point(0, 18);
			this.optionalInput1.Name = "optionalInput1";
			this.optionalInput1.Size = new System.Drawing.Size(678, 24);
			this.optionalInput1.TabIndex = 0;
			this.optionalInput1.ValueChanged += new System.EventHandler(this.optionalInput1_ValueChanged);
	
			// optionalInput2
	
			this.optionalInput2.Location = new System.Drawing.Point(0, 48);
			this.optionalInput2.Name = "optionalInput2";
			this.optionalInput2.Size = new System.Drawing.Size(678, 24);
			this.optionalInput2.TabIndex = 1;
			this.optionalInput2.ValueChanged += new System.EventHandler(this.optionalInput1_ValueChanged);
	
			// optionalInput3
	
			this.optionalInput3.Location = new System.Drawing.Point(0, 78);
			this.optionalInput3.Name = "optionalInput3";
			this.optionalInput3.Size = new System.Drawing.Size(678, 24);
			this.optionalInput3.TabIndex = 2;
			this.optionalInput3.ValueChanged += new System.EventHandler(this.optionalInput1_ValueChanged);
	
			// optionalInput4
	
			this.optionalInput4.Location = new System.Drawing.Point(0, 108);
			this.optionalInput4.Name = "optionalInput4";
			this.optionalInput4.Size = new System.Drawing.Size(678, 24);
			this.optionalInput4.TabIndex = 3;
			this.optionalInput4.ValueChanged += new System.EventHandler(this.optionalInput1_ValueChanged);
	
			// optionalInput5
	
			this.optionalInput5.Location = new System.Drawing.Point(0, 138);
			this.optionalInput5.Name = "optionalInput5";
			this.optionalInput5.Size = new System.Drawing.Size(678, 24);
			this.optionalInput5.TabIndex = 4;
			this.optionalInput5.ValueChanged += new System.EventHandler(this.optionalInput1_ValueChanged);
	
			// optionalInput6
	
			this.optionalInput6.Location = new System.Drawing.Point(0, 168);
			this.optionalInput6.Name = "optionalInput6";
			this.optionalInput6.Size = new System.Drawing.Size(678, 24);
			this.optionalInput6.TabIndex = 5;
			this.optionalInput6.ValueChanged += new System.EventHandler(this.optionalInput1_ValueChanged);
	
			// optionalInput7
	
			this.optionalInput7.Location = new System.Drawing.Point(0, 198);
			this.optionalInput7.Name = "optionalInput7";
			this.optionalInput7.Size = new System.Drawing.Size(678, 24);
			this.optionalInput7.TabIndex = 6;
			this.optionalInput7.ValueChanged += new System.EventHandler(this.optionalInput1_ValueChanged);
	
			// optionalInput8
	
			this.optionalInput8.Location = new System.Drawing.Point(0, 228);
			this.optionalInput8.Name = "optionalInput8";
			this.optionalInput8.Size = new System.Drawing.Size(678, 24);
			this.optionalInput8.TabIndex = 7;
			this.optionalInput8.ValueChanged += new System.EventHandler(this.optionalInput1_ValueChanged);
	
			// optionalInput9
	
			this.optionalInput9.Location = new System.Drawing.Point(0, 258);
			this.optionalInput9.Name = "optionalInput9";
			this.optionalInput9.Size = new System.Drawing.Size(678, 24);
			this.optionalInput9.TabIndex = 8;
			this.optionalInput9.ValueChanged += new System.EventHandler(this.optionalInput1_ValueChanged);
	
			// optionalInput10
	
			this.optionalInput10.Location = new System.Drawing.Point(0, 288);
			this.optionalInput10.Name = "optionalInput10";
			this.optionalInput10.Size = new System.Drawing.Size(678, 24);
			this.optionalInput10.TabIndex = 9;
			this.optionalInput10.ValueChanged += new System.EventHandler(this.optionalInput1_ValueChanged);
	
			// optionalInput11
	
			this.optionalInput11.Location = new System.Drawing.Point(0, 308);
			this.optionalInput11.Name = "optionalInput11";
			this.optionalInput11.Size = new System.Drawing.Size(678, 24);
			this.optionalInput11.TabIndex = 10;
			this.optionalInput11.ValueChanged += new System.EventHandler(this.optionalInput1_ValueChanged);
	
			// pictureAppl
			
			this.pictureAppl.Location =  new System.Drawing.Point(12, 0);
			this.pictureAppl.Name = "pictureAppl";
			this.pictureAppl.Size = new System.Drawing.Size(570, 272);
			this.pictureAppl.TabIndex = 11;
			this.pictureAppl.TabStop = false;
			
			// sgNotexRaySuppression
			
			this.sgNotexRaySuppression.BlockNo = null;
			this.sgNotexRaySuppression.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
			this.sgNotexRaySuppression.HelpLink = null;
			this.sgNotexRaySuppression.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Level1;
			this.sgNotexRaySuppression.Label = null;
			this.sgNotexRaySuppression.Location = new System.Drawing.Point(36, 342);
			this.sgNotexRaySuppression.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.Unknown;
			this.sgNotexRaySuppression.MeasValueStatusSymbolInfo = "";
			this.sgNotexRaySuppression.Name = "sgNotexRaySuppression";
			this.sgNotexRaySuppression.Size = new System.Drawing.Size(772, 72);
			this.sgNotexRaySuppression.State = ZALVAREN.EddDtmSuite.sgControls.State.OK;
			this.sgNotexRaySuppression.TabIndex = 11;
			this.sgNotexRaySuppression.ToolTip = null;
			this.sgNotexRaySuppression.ToolTipStatus = null;

			// AssInputOptions
	
			this.Name = "AssInputOptions";
			this.Size = new System.Drawing.Size(714, 648);
			panelPicture.ResumeLayout(false);
			panelEdit.ResumeLayout(false);
			panelHeader.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	
		/// <summary>
		/// For each row, copies CurrentCount into the device variable that matches its Usage and
		/// marks most of them offline-changed. It then refreshes the enabled states and the
		/// picture. It always returns true, so it never blocks leaving the page.
		/// </summary>
		public override bool ValidatePage()
		{
			// The ProTrac function set for the current namespace. The loop uses it only in the
			// temperature case, to check version and flow availability.
			ProTracFunctions tempProTracFunctions = (ProTracFunctions)Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			for(int i = 0; i < sgInput.Length; i++)
			{
				switch(sgInput[i].Usage)
				{
					case ProTracFunctions.InputTypes.summation:
						arg.Variables.GetVariable("OptSummation").ValueInt = sgInput[i].CurrentCount;
						arg.Variables.GetVariable("OptSummation").SetOfflineChanged();
						break;
						
					case ProTracFunctions.InputTypes.norm:
						arg.Variables.GetVariable("OptNormCompensation").ValueInt = sgInput[i].CurrentCount;
						arg.Variables.GetVariable("OptNormCompensation").SetOfflineChanged();
						break;
				
					// When InpAutostandardizeDig is 0, the count is stored as is. Otherwise entry
					// 0 turns the digital input off, and higher entries are shifted down by one.
					// Example with the digital input set: count 3 stores 2, and count 0 clears
					// both variables to 0.
					case ProTracFunctions.InputTypes.autoStandardize:
						if(arg.Variables.GetVariable("InpAutostandardizeDig").ValueInt == 0)
						{
							arg.Variables.GetVariable("OptAutostandardize").ValueInt = sgInput[i].CurrentCount;
						}
						else
						{
							if(sgInput[i].CurrentCount == 0)
							{
								arg.Variables.GetVariable("InpAutostandardizeDig").ValueInt = 0;
								arg.Variables.GetVariable("OptAutostandardize").ValueInt = 0;
							}
							else
								arg.Variables.GetVariable("OptAutostandardize").ValueInt = sgInput[i].CurrentCount - 1;
						}
						// A zero count marks both variables offline-changed. A nonzero count
						// instead sets both to allDataLoaded and clears their modified flag.
						if (sgInput[i].CurrentCount == 0)
						{
							arg.Variables.GetVariable("InpAutostandardizeDig").SetOfflineChanged();
							arg.Variables.GetVariable("OptAutostandardize").SetOfflineChanged();
						}
						else
						{
							arg.Variables.GetVariable("InpAutostandardizeDig").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							arg.Variables.GetVariable("InpAutostandardizeDig").ResetModified();
							arg.Variables.GetVariable("OptAutostandardize").Status = ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables.InstanceDataStatusTypes.allDataLoaded;
							arg.Variables.GetVariable("OptAutostandardize").ResetModified();
						}
						break;
						
					// Same count mapping as autoStandardize, but both variables are always marked
					// offline-changed, whatever the count.
					case ProTracFunctions.InputTypes.xRay:
						if(arg.Variables.GetVariable("InpXRayDig").ValueInt == 0)
						{
							arg.Variables.GetVariable("OptXRay").ValueInt = sgInput[i].CurrentCount;
						}
						else
						{
							if(sgInput[i].CurrentCount == 0)
							{
								arg.Variables.GetVariable("InpXRayDig").ValueInt = 0;
								arg.Variables.GetVariable("OptXRay").ValueInt = 0;
							}
							else
								arg.Variables.GetVariable("OptXRay").ValueInt = sgInput[i].CurrentCount - 1;
						}
						arg.Variables.GetVariable("OptXRay").SetOfflineChanged();
						arg.Variables.GetVariable("InpXRayDig").SetOfflineChanged();
						break;
						
					case ProTracFunctions.InputTypes.vapor:
						arg.Variables.GetVariable("OptVaporcomp").ValueInt = sgInput[i].CurrentCount;
						arg.Variables.GetVariable("OptVaporcomp").SetOfflineChanged();
						break;
						
					// The flow and processSpeed rows write nothing here; initPage gives them a
					// fixed count of 1 and a maximum of 1.
					case ProTracFunctions.InputTypes.flow:
						break;
						
					case ProTracFunctions.InputTypes.processSpeed:
						break;
						
					case ProTracFunctions.InputTypes.moist:
						arg.Variables.GetVariable("OptMoistcomp").ValueInt = sgInput[i].CurrentCount;
						arg.Variables.GetVariable("OptMoistcomp").SetOfflineChanged();
                        // A count above zero also sets InpMoist to 1. A zero count leaves InpMoist
                        // as it was.
                        if (sgInput[i].CurrentCount > 0) arg.Variables.GetVariable("InpMoist").ValueInt = 1;
						break;
				
					case ProTracFunctions.InputTypes.temperature:
						arg.Variables.GetVariable("OptTempcomp").ValueInt = sgInput[i].CurrentCount;
						arg.Variables.GetVariable("OptTempcomp").SetOfflineChanged();
						
						// On "B"-compatible devices where a flow input is possible, a nonzero
						// temperature count also sets InpFlow to 2 and marks it changed.
						if (tempProTracFunctions.IsCompatibleVersion("B", arg.Variables))
						{
							if (tempProTracFunctions.IsPossibleInputForApplication( arg, ProTracFunctions.InputTypes.flow) == true && sgInput[i].CurrentCount > 0)
							{
								arg.Variables.GetVariable("InpFlow").ValueInt = 2;
								arg.Variables.GetVariable("InpFlow").SetOfflineChanged();
							}
						}
						break;
						
					case ProTracFunctions.InputTypes.autoNullrate:
						arg.Variables.GetVariable("OptAutoNullrate").ValueInt = sgInput[i].CurrentCount;
						arg.Variables.GetVariable("OptAutoNullrate").SetOfflineChanged();
						break;
						
					case ProTracFunctions.InputTypes.xRaySuppression:
						arg.Variables.GetVariable("OptXRaySuppression").ValueInt = sgInput[i].CurrentCount;
						arg.Variables.GetVariable("OptXRaySuppression").SetOfflineChanged();
                        break;

				}
			}
			// Runs after the variables are written, so a count that enableControls clears is not
			// written back in this pass.
			enableControls();

			showInfo();
			return true;
		}
	
		/// <summary>
		/// Fills the slots in a fixed order. Each block sets Used from
		/// IsPossibleInputForApplication, then calls Init with the type, the maximum count, the
		/// current count, a label, a second dictionary text, and a flag. Afterwards it stacks the
		/// visible rows and places the note. It always returns true.
		/// </summary>
		protected override bool initPage()
		{
			minimumSize = new Size (700, 500);
			// Passed as Init's last argument only to the x-ray row and, in one branch, to the
			// autoStandardize row; every other row gets false.
			bool userCanChoose = arg.Context.CheckUserLevel( DtmUsers.ServiceEbene1.ToString());
	
			ProTracFunctions tempProTracFunctions = (ProTracFunctions)Runtime.DtmLibrary.DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace);
			
			labelHeader.Text = arg.Dictionary.Text("7653");
			
			// Advanced after each Init, so the order of the blocks below decides which slot holds
			// which input type.
			int index = 0;
			
			sgInput[index].Used = tempProTracFunctions.IsPossibleInputForApplication(arg, ProTracFunctions.InputTypes.summation);
			ProTracFunctions.Applications ApplicationType = ProTracFunctions.Applications.summationSlave;
			// The maximum count and current count come from queries keyed by application type, not
			// from a single variable.
			sgInput[index++].Init(ProTracFunctions.InputTypes.summation,
				                                   tempProTracFunctions.GetInputListMaxCount(ApplicationType, arg.Variables),
				                                   tempProTracFunctions.GetInputCount(ApplicationType, arg.Variables),
				                                   arg.Dictionary.Text("7651"),
				                                   arg.Dictionary.Text("alex_sId_445"),
				                                   false);
			
			sgInput[index].Used = tempProTracFunctions.IsPossibleInputForApplication(arg, ProTracFunctions.InputTypes.autoStandardize);
			ApplicationType = ProTracFunctions.Applications.stdSlave;
			// Unbraced nesting: the first else pairs with the inner if, and the second with the
			// version check. userCanChoose reaches this row only on "J"-compatible devices whose
			// application is not summation density mass flow.
			if (tempProTracFunctions.IsCompatibleVersion("J", arg.Variables))
				if(tempProTracFunctions.IsApplicationSummationDensityMassFlow( arg ))			
					sgInput[index++].Init(ProTracFunctions.InputTypes.autoStandardize,
				                                   tempProTracFunctions.GetInputListMaxCount(ApplicationType, arg.Variables),
				                                   tempProTracFunctions.GetInputCount(ApplicationType, arg.Variables),
				                                   arg.Dictionary.Text("alex_sId_463"),
				                                   arg.Dictionary.Text("alex_sId_445"),
				                                   false);
				else 
					sgInput[index++].Init(ProTracFunctions.InputTypes.autoStandardize,
				                                   tempProTracFunctions.GetInputListMaxCount(ApplicationType, arg.Variables),
				                                   tempProTracFunctions.GetInputCount(ApplicationType, arg.Variables),
				                                   arg.Dictionary.Text("alex_sId_463"),
				                                   arg.Dictionary.Text("alex_sId_445"),
				                                   userCanChoose);
			else
				sgInput[index++].Init(ProTracFunctions.InputTypes.autoStandardize,
				                                   tempProTracFunctions.GetInputListMaxCount(ApplicationType, arg.Variables),
				                                   tempProTracFunctions.GetInputCount(ApplicationType, arg.Variables),
				                                   arg.Dictionary.Text("alex_sId_463"),
				                                   arg.Dictionary.Text("alex_sId_445"),
				                                   false);
			
			sgInput[index].Used = tempProTracFunctions.IsPossibleInputForApplication(arg, ProTracFunctions.InputTypes.vapor);
			// Maximum fixed at 1, and the current count is read straight from OptVaporcomp.
			sgInput[index++].Init(ProTracFunctions.InputTypes.vapor,
				                                   1,
				                                   arg.Variables.GetVariable("OptVaporcomp").ValueInt,
				                                   arg.Dictionary.Text("7606"),
				                                   arg.Dictionary.Text("alex_sId_445"),
				                                   false);
			
			sgInput[index].Used = tempProTracFunctions.IsPossibleInputForApplication(arg, ProTracFunctions.InputTypes.xRay);
			ApplicationType = ProTracFunctions.Applications.xRayAlarm;
			sgInput[index++].Init(ProTracFunctions.InputTypes.xRay,
				                                   tempProTracFunctions.GetInputListMaxCount(ApplicationType, arg.Variables),
				                                   tempProTracFunctions.GetInputCount(ApplicationType, arg.Variables),
				                                   arg.Dictionary.Text("7603"),
				                                   arg.Dictionary.Text("alex_sId_445"),
				                                   userCanChoose);

			
			sgInput[index].Used = tempProTracFunctions.IsPossibleInputForApplication(arg, ProTracFunctions.InputTypes.norm);
			ApplicationType = ProTracFunctions.Applications.normCompensation;
			sgInput[index++].Init(ProTracFunctions.InputTypes.norm,
				                                   tempProTracFunctions.GetInputListMaxCount(ApplicationType, arg.Variables),
				                                   tempProTracFunctions.GetInputCount(ApplicationType, arg.Variables),
				                                   arg.Dictionary.Text("Alex_sId_151126_111440"),
				                                   arg.Dictionary.Text("alex_sId_445"),
				                                   false);
	
			sgInput[index].Used = tempProTracFunctions.IsPossibleInputForApplication(arg, ProTracFunctions.InputTypes.temperature);
			sgInput[index++].Init(ProTracFunctions.InputTypes.temperature,
				                                   1,
				                                   arg.Variables.GetVariable("OptTempcomp").ValueInt,
				                                   arg.Dictionary.Text("7610"),
				                                   arg.Dictionary.Text("alex_sId_445"),
				                                   false);
	
			sgInput[index].Used = tempProTracFunctions.IsPossibleInputForApplication(arg, ProTracFunctions.InputTypes.flow);
			// When flow is mandatory, the row is disabled before Init, so its fixed count of 1
			// cannot be changed.
			if(tempProTracFunctions.IsMandatoryInputForApplication(arg, ProTracFunctions.InputTypes.flow))
			{
				sgInput[index].Enabled = false;
			}
			sgInput[index++].Init(ProTracFunctions.InputTypes.flow,
				                                   1,
				                                   1,
				                                   arg.Dictionary.Text("57"),
				                                   arg.Dictionary.Text("alex_sId_445"),
				                                   false);
					
			// The moist row is filled only on "H"-compatible, non-SIL devices. When this block is
			// skipped, every later input type moves up one slot.
			if(tempProTracFunctions.IsCompatibleVersion("H", arg.Variables) && tempProTracFunctions.IsNotSIL(arg))
			{
				sgInput[index].Used = tempProTracFunctions.IsPossibleInputForApplication(arg, ProTracFunctions.InputTypes.moist);
				
				sgInput[index++].Init(ProTracFunctions.InputTypes.moist,
				                                   1,
				                                   arg.Variables.GetVariable("OptMoistcomp").ValueInt,
				                                   arg.Dictionary.Text("alex_sId_140131_153325"),
				                                   arg.Dictionary.Text("alex_sId_445"),
				                                   false);
			}
			
			sgInput[index].Used = tempProTracFunctions.IsPossibleInputForApplication(arg, ProTracFunctions.InputTypes.processSpeed);
			// Same rule as flow: a mandatory process-speed row is disabled.
			if(tempProTracFunctions.IsMandatoryInputForApplication(arg, ProTracFunctions.InputTypes.processSpeed))
			{
				sgInput[index].Enabled = false;
			}
			
			sgInput[index++].Init(ProTracFunctions.InputTypes.processSpeed,
				                                   1,
				                                   1,
				                                   arg.Dictionary.Text("7612"),
				                                   arg.Dictionary.Text("alex_sId_445"),
				                                   false);
			sgInput[index].Used = tempProTracFunctions.IsPossibleInputForApplication(arg, ProTracFunctions.InputTypes.autoNullrate);
			// The label comes from AutoNullrateLabel instead of a dictionary key.
			sgInput[index++].Init(ProTracFunctions.InputTypes.autoNullrate,
				                                   1,
				                                   arg.Variables.GetVariable("OptAutoNullrate").ValueInt,
				                                   tempProTracFunctions.AutoNullrateLabel(arg),
				                                   arg.Dictionary.Text("alex_sId_445"),
				                                   false);

			sgInput[index].Used = tempProTracFunctions.IsPossibleInputForApplication(arg, ProTracFunctions.InputTypes.xRaySuppression);
			sgInput[index++].Init(ProTracFunctions.InputTypes.xRaySuppression,
				                                   1,
				                                   arg.Variables.GetVariable("OptXRaySuppression").ValueInt,
				                                   arg.Dictionary.Text("SmithJ_sId_180723_162338"),
				                                   arg.Dictionary.Text("alex_sId_445"),
				                                   false);

			// Hidden rows take no space. Each visible row starts 4 px below the previous one.
			// Example with 24 px rows: tops 4, 32, 60, and so on.
			int top = 4;
			for(int i = 0; i < sgInput.Length; i++)
			{
				sgInput[i].Visible = sgInput[i].Used;
				if(sgInput[i].Used)
				{
					sgInput[i].Top = top;
					top += sgInput[i].Height + 4;
				}
			}
			// Placed 12 px below where the next row would start.
			sgNotexRaySuppression.Top = top + 12;
			sgNotexRaySuppression.Label = arg.Dictionary.Text("SmithJ_sId_180801_065416");
			enableControls();


			showInfo();
			return true;
		}
		
		/// <summary>
		/// Commits every row change at once; the result of ValidatePage is ignored.
		/// </summary>
		private void optionalInput1_ValueChanged(object sender, System.EventArgs e)
		{
			bool b = this.ValidatePage();
		}
	
		/// <summary>
		/// Keeps x-ray and x-ray suppression exclusive. For each of the two rows, it finds its
		/// partner's slot and, if the row's count is nonzero, zeroes and disables the partner.
		/// Otherwise it enables the partner.
		/// </summary>
		private void enableControls()
		{
			int index = 0;
			for(int i = 0; i < sgInput.Length; i++)
			{
				switch(sgInput[i].Usage)
				{
					case ProTracFunctions.InputTypes.xRay:
						// Finds the slot of the x-ray suppression row; when several match, the
						// last one wins.
						for(int j = 0; j < sgInput.Length; j++)
						{
							if(sgInput[j].Usage == ProTracFunctions.InputTypes.xRaySuppression)
								index = j;
						}
						if(sgInput[i].CurrentCount == 0)
						{
							sgInput[index].Enabled = true;
						}
						else
						{
							// This clears the suppression count before the loop reaches that row.
							// Since x-ray is filled in an earlier slot, the suppression case then
							// sees 0 and re-enables the x-ray row. So when both counts were
							// nonzero, x-ray is kept.
							sgInput[index].CurrentCount = 0;
							sgInput[index].Enabled = false;
						}
						break;

					case ProTracFunctions.InputTypes.xRaySuppression:
						for(int j = 0; j < sgInput.Length; j++)
						{
							if(sgInput[j].Usage == ProTracFunctions.InputTypes.xRay)
								index = j;
						}
						if(sgInput[i].CurrentCount == 0)
						{
							sgInput[index].Enabled = true;
							// The note is visible exactly while suppression is chosen.
							sgNotexRaySuppression.Visible = false;
						}
						else
						{
							sgInput[index].CurrentCount = 0;
							sgInput[index].Enabled = false;
							sgNotexRaySuppression.Visible = true;
						}
						break;
				}
			}
		}
	
		/// <summary>
		/// Gets the application picture generator each time, points it at the Bitmaps folder under
		/// DtmPath, and shows the picture for the value of ApplicationTypeSel. It is called after
		/// every ValidatePage, so the image follows the current variables.
		/// </summary>
		private void showInfo()
		{
			pictGen = PictureGenerator.GetPictureGenerator("PictureGeneratorProTracApplication");
			pictGen.Initialize(arg.Context.DtmPath + "\\Bitmaps\\", viewSettings, arg.Variables, 0, arg.Dictionary, arg.Context);
			pictureAppl.Image = pictGen.GetPicture(arg.Variables.GetVariable("ApplicationTypeSel").ValueStr);
		}
	}
}
