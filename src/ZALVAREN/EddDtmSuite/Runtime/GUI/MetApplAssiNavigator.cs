/*
 * Drives a multi-page assistant that sets up a device's measurement points. MetApplAssiNavigator
 * picks the next step from the device type id, the assistant type and stored variable values, then
 * maps each step name to a page control. MetApplicationSelection is one of those pages: it shows
 * the application choices and writes the chosen value back to ApplicationSel. The navigator keeps
 * state between calls in mstNo, addressSelectionOnly and IsFlex80, and reads CurrentStep to know
 * where it is. The constructor must run first, because it seeds defaults that later steps read;
 * only after that are getFirstStep/getNextStep called, each followed by getPageControl for the
 * step just entered.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.sgControls;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.GUI;
using System.Xml;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Summary description for AssiNavigator.
    /// </summary>
    public class MetApplAssiNavigator : AssiNavigator
    {
        private int maxSteps;

        private bool addressSelectionOnly;

        private string mstNo;

		private XmlDocument childList;

		public bool IsFlex80;

        /// <summary>
        /// default construction
        /// </summary>
        /// <param name="assiData"></param>
        /// <param name="assistentType"></param>
        public MetApplAssiNavigator(DtmMethodArgument assiData, string assistentType)
            : base(assiData)
        {
            // mst is dereferenced only inside the StartNewScanMstAssistent branch below; the other
            // assistant types construct without using it.
            MetScanPrMethods mst = DtmMethodsBase.GetFunctionsByNamespace(assiData.Context.FunctionNameSpace) as MetScanPrMethods;

            picturePanelHeight = 200;
            labelId = "sId_29";
            
            childList=new XmlDocument();

            maxSteps=1;
                       
            // Only the exact string "StartAddressAssistent" sets address mode; in that mode the
            // measurement point number is the block number, otherwise it starts as "1".
            addressSelectionOnly=assistentType=="StartAddressAssistent";
            if (addressSelectionOnly)
            {
                mstNo=assiData.BlockNo.ToString();
                labelId = "devA_sId_110";
            }
            else
            {
                mstNo="1";
            }

            // The new and edit scan assistants choose the download request mode by device type,
            // and the measurement point number is taken from the block number, replacing any
            // earlier value.
            if (assistentType=="StartNewScanMstAssistent" || assistentType=="StartEditScanMstAssistent")
            {
                
				if (assiData.Context.DeviceTypeId=="160693")

                    downloadRequest=AssiNavigator.DownloadRequestMode.yes;
				else
					downloadRequest=AssiNavigator.DownloadRequestMode.digFilter;

                labelId = "devA_sId_111";
                mstNo=assiData.BlockNo.ToString();

                // Only a new measurement point is activated and reset to defaults, flagged
                // validModified, before the selection variables below overwrite some of those
                // defaults.
                if (assistentType=="StartNewScanMstAssistent")
                {
					mst.ActivateMst(assiData);
					mst.SetMstToDefaultValues(assiData, InstanceVariables.InstanceDataStatusTypes.validModified);

					// set default values to ABValue and PBValue
					InstanceVariable iv;

					// The AB block number is mapped through BlockNoFromItemNo, while the PB
					// variables below use assiData.BlockNo directly; any variable that is not
					// found is skipped.
					iv=assiData.Variables.GetVariable("AbValueSel", "AB", mst.BlockNoFromItemNo(assiData.BlockNo, "AB", "dis", assiData.Context.DeviceTypeId));
					if (iv!=null)
					{
						iv.ValueInt=1;
						iv.SetOfflineChanged();
					}
					
					iv=assiData.Variables.GetVariable("PbValueSel", "PB", assiData.BlockNo);
					if (iv!=null)
					{
						iv.ValueInt=2;
						iv.SetOfflineChanged();
					}

					
					iv=assiData.Variables.GetVariable("PbDecimalPointWord", "PB", assiData.BlockNo);
					if (iv!=null)
					{
						iv.ValueInt=2;
						iv.SetOfflineChanged();
					}

                    // AbAlarmSelection in AB block 1 holds a bit field as a string, with one bit
                    // per block; BlockNo 3 sets bit index 2. It is read and written with no null
                    // check, so the variable must exist.
                    ByteArray bitField=new ByteArray(assiData.Variables.GetVariable("AbAlarmSelection", "AB", 1).ValueStr);
                    bitField.SetBit(assiData.BlockNo-1, true);
                    assiData.Variables.GetVariable("AbAlarmSelection", "AB", 1).ValueStr=bitField.StringValue;
                    assiData.Variables.GetVariable("AbAlarmSelection", "AB", 1).SetOfflineChanged();
                }

                // For both new and edit, the FB source block is set to the block's own number and
                // the source type to 1, and each change is flagged offline changed.
                assiData.Variables.GetVariable("FbSourceBlock", "FB", assiData.BlockNo).ValueInt=assiData.BlockNo;
                assiData.Variables.GetVariable("FbSourceBlock", "FB", assiData.BlockNo).SetOfflineChanged();

                assiData.Variables.GetVariable("FbSourceType", "FB", assiData.BlockNo).ValueInt=1;
                assiData.Variables.GetVariable("FbSourceType", "FB", assiData.BlockNo).SetOfflineChanged();
            }
        }

        /// <summary>
        /// returns the next available step in the navigation
        /// </summary>
        /// <returns></returns>
        protected override AssiStep getFirstStep(object assiData)
        {
            // The first step is computed like any other; while CurrentStep is null, getNextStep
            // starts from the empty step name and step number 1.
            return getNextStep(assiData);
        }

        /// <summary>
        /// evaluates the next step in the navigation depending on the current
        /// </summary>
        /// <returns></returns>
        protected override AssiStep getNextStep(object assiData)
        {
            // Works as a small state machine: each case either creates the step to show or
            // rewrites currentStepName to skip ahead, and the loop runs again until a step exists
            // or a final name is reached.
            DtmMethodArgument arg=assiData as DtmMethodArgument;
            AssiStep nextStep=null;

            // The empty name is the start state before any page has been shown.
            string currentStepName="";
            int newStepNo=1;

            if (CurrentStep!=null)
            {
                currentStepName=CurrentStep.Name;
                // Skipped states don't use up step numbers; the next page shown always gets the
                // current number plus one.
                newStepNo=CurrentStep.No+1;
            }

            do
            {
                switch (currentStepName)
                {
                    // The application selection page appears only for device type 160625 outside
                    // address mode, and it is always step 1; other devices go straight on to input
                    // selection.
                    case "":
                        if (arg.Context.DeviceTypeId=="160625" && !addressSelectionOnly)
                            nextStep=new AssiStep("applSelection", 1, "applSelection");
                        else
                            currentStepName="applSelection";
                        break;

                    case "applSelection":
                        // Only these three device types show the input selection page; for
                        // example, device 160624 at step 1 gets inputSelection numbered 2.
                        if (arg.Context.DeviceTypeId=="160624" ||arg.Context.DeviceTypeId=="160391"||arg.Context.DeviceTypeId=="161391")
                            nextStep=new AssiStep("inputSelection", newStepNo, null, mstNo);
                        else
                            currentStepName="inputSelection";
                        break;

                    case "inputSelection":
                        // When the current input is selected, every sensor page is skipped and the
                        // flow continues from input2sv, so the next step is addrFinal or tagAll.
                        if (MetAssistentFunctions.CurrentInputSelected(arg))
                            currentStepName="input2sv";
                        else
                        {

							// For these device types the sensor child list is fetched as XML
							// through base.Action and stored in childList; a parse error is only
							// logged, and the code still queries childList.
							if (arg.Context.DeviceTypeId=="160624" ||arg.Context.DeviceTypeId=="160391"
								|| arg.Context.DeviceTypeId=="161391")
							{
								// EBx Sensor ChildList
								string s_ChildList="";
								base.Action("GetChildList", "" , ref s_ChildList);
								
								// Global Childlist Object
								try
								{
									childList.LoadXml(s_ChildList);
								}
								catch (Exception exc)
								{
									Debug.Write("Error in ChildList:" + exc.Message + "\n" + s_ChildList, arg.Context.DtmSystemTag);

								}

								// With exactly one offline sensor, it is configured automatically
								// and the input1 page is never shown; with zero or several, the
								// user chooses on input1.
								if ( childList.SelectNodes("Sensors/offline/*").Count      == 1)
								{

									XmlElement sensor=childList.SelectNodes("Sensors/offline/*").Item(0) as XmlElement;

									// int.Parse throws if any of these attributes is missing or
									// not numeric.
									int address				 = int.Parse(sensor.GetAttribute("address"));
									int sensortyp			 = int.Parse(sensor.GetAttribute("sensortyp"));
									int deviceTypeId		 = int.Parse(sensor.GetAttribute("deviceTypeId"));
									// IsFlex80 is set only here, from the sensor's device type id;
									// on paths that skip this block it keeps whatever value it
									// already had.
									if (deviceTypeId == 25300 || deviceTypeId == 25301)
										IsFlex80 = true;
									else
										IsFlex80 = false;

									int serialNo=0;
									// An empty serial number, or one shown as "---", is stored as
									// 0; any other value goes through DtmMethodsBase.IntParse.
									if (sensor.GetAttribute("snr") == "" || sensor.GetAttribute("snr") == "---")
									{
										serialNo = 0;
									}
									else
										serialNo = DtmMethodsBase.IntParse(sensor.GetAttribute("snr"));

									MetAssistentFunctions.CheckIfSensorIsSupported(sensor, arg);
    
									// The sensor data is written into the variables before input1
									// is skipped, so the pages that follow already see the
									// configured sensor.
									BlockBuilder.SetEbSensorType(1,1,address,sensortyp,serialNo,deviceTypeId,
												arg.Variables);


									currentStepName="input1";
								}
								else
                            		nextStep=new AssiStep("input1", newStepNo, null, mstNo);
							}
							else
							{
                            	// Other device types reset the measurement point number to "1",
                            	// except in address mode or for device 160693, which keep the
                            	// block number.
                            	if (!addressSelectionOnly && arg.Context.DeviceTypeId != "160693")
                                	mstNo="1";
                            	nextStep=new AssiStep("input1", newStepNo, null, mstNo);
							}
                        }
                        break;

                    case "input1":
                        // For IsFlex80 sensors the flex application page follows input1, unless
                        // the device is 160625 with ApplicationSel equal to 1.
                        if (IsFlex80 && (arg.Context.DeviceTypeId!="160625" || arg.Variables.GetVariable("ApplicationSel").ValueInt != 1))
                            nextStep=new AssiStep("flexApplSel1", newStepNo, null, mstNo);
                        else
                        {
							// int.Parse(mstNo) relies on mstNo being numeric; it only ever holds
							// "1", "2" or a block number.
							if (MetAssistentFunctions.ValueSelectionVisible(arg, int.Parse(mstNo)))
								nextStep=new AssiStep("input1sv", newStepNo, null, mstNo);
							else
								currentStepName="input1sv";
                        }
                        break;

                    case "flexApplSel1":
						if (MetAssistentFunctions.ValueSelectionVisible(arg, int.Parse(mstNo)))
							nextStep=new AssiStep("input1sv", newStepNo, null, mstNo);
						else
							currentStepName="input1sv";
                        break;

                    case "input1sv":
                        // When a second sensor is to be selected, outside address mode, mstNo
                        // becomes "2", so every later step is created for measurement point 2.
                        if (MetAssistentFunctions.SecondSensorSelection(arg) && !addressSelectionOnly)
                        {
                            mstNo="2";
                            nextStep=new AssiStep("input2", newStepNo, null, mstNo);
                        }
                        else
                            currentStepName="input2sv";
                        break;

                    case "input2":
                        // Unlike input1, the flex application page after input2 depends only on
                        // IsFlex80.
                        if (IsFlex80)
                            nextStep=new AssiStep("flexApplSel2", newStepNo, null, mstNo);
                        else
                        {
							if (MetAssistentFunctions.ValueSelectionVisible(arg, int.Parse(mstNo)))
								nextStep=new AssiStep("input2sv", newStepNo, null, mstNo);
							else
                            	currentStepName="input2sv";
                        }

                        break;

                    case "flexApplSel2":
						if (MetAssistentFunctions.ValueSelectionVisible(arg, int.Parse(mstNo)))
							nextStep=new AssiStep("input2sv", newStepNo, null, mstNo);
						else
                            currentStepName="input2sv";
                        break;

                    case "input2sv":
                        // Address mode ends here with addrFinal marked as the last step; otherwise
                        // the tag page follows.
                        if (addressSelectionOnly)
                        {
                            nextStep=new AssiStep("addrFinal", newStepNo, null, mstNo);
                            nextStep.LastStep=true;
                        }
                        else
                        {
                            nextStep = new AssiStep("tagAll", newStepNo, null, mstNo);
                        }
                        break;

                    case "tagAll":
						// The stored application decides the adjustment page: 2, 1 and 3 each get
						// their own adjustment page, while 0 goes straight to the final page.
						switch (arg.Variables.GetVariable("ApplicationSel").ValueInt)
						{
						case 2:	  //PressVessel
							nextStep = new AssiStep("adjustPressVessel", newStepNo, null, mstNo);
							break;
						case 1:	   //interface
							nextStep = new AssiStep("adjustInterface", newStepNo, null, mstNo);
							break;
						case 0:	   //Standard
							nextStep = new AssiStep("appFinal", newStepNo, null, mstNo);
							nextStep.LastStep = true;
							break;

						case 3:    // density
							nextStep = new AssiStep("adjustDensity", newStepNo, null, mstNo);
							break;
						}
                        break;

                    // !!! no break
                    case "adjustPressVessel":
                    case "adjustInterface":
					case "adjustDensity":
                        // Every adjustment page leads to appFinal, which is marked as the last
                        // step.
                        nextStep=new AssiStep("appFinal", newStepNo, null, mstNo);
                        nextStep.LastStep=true;
                        break;
                    default:
                        continue;
                }
            } while (nextStep==null && currentStepName!="appFinal" && currentStepName!="addrFinal");
            return nextStep;
        }

        /// <summary>
        /// maximum allowed steps
        /// </summary>
        protected override int MaxSteps
        {
            // maxSteps is assigned only in the constructor, where it is set to 1.
            get{ return maxSteps; }
        }

        /// <summary>
        /// builds a new page control for the current page
        /// </summary>
        /// <returns>new page control</returns>
        public override IPageInterface getPageControl()
        {
            // Paired steps share a page class, such as input1/input2 and the two final steps; an
            // unknown step name returns null.
            switch (this.CurrentStep.Name)
            {
                case "applSelection":
                    return new MetApplicationSelection();

                case "inputSelection":
                    return new MetCurrentInputSel();

                case "input1":
                case "input2":
                    return new MetSensorSelection();

                case "flexApplSel1":
                case "flexApplSel2":
                    return new MetSensorAppSel();

                case "input1sv":
                case "input2sv":
                    return new MetSensorValueSel();

                case "adjustPressVessel":
                    return new MetAdjustPressVessel();

                case "adjustInterface":
                    return new MetAdjustInterface();

                case "tagAll":
                    return new MetTagAll();
					
				case "adjustDensity":
					return new MetAdjustDensity();

                case "appFinal":
                case "addrFinal":
                    return new MetFinal();
            }

            return null;
        }
    }

    /// <summary>
    /// Summary description for MetApplicationSelection.
    /// </summary>
    public class MetApplicationSelection : AssistentPageBase
    {
        private Label labelInfo1;
        private Label labelInfo2;

        private sgDropdownList AnwList;
        private PictureBox pictureAppl;
        private sgNote sgNoteInfo;

        /// <summary>
        /// Holds designer-created components and is disposed together with the page.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// default construction
        /// </summary>
        public MetApplicationSelection() 
        {
            //
            // Required for Windows Form Designer support
            //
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
	
        #region Vom Windows Form Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent() {
            this.labelInfo1 = new System.Windows.Forms.Label();
            this.labelInfo2 = new System.Windows.Forms.Label();
            this.AnwList = new ZALVAREN.EddDtmSuite.sgControls.sgDropdownList();
            this.pictureAppl = new System.Windows.Forms.PictureBox();
            this.sgNoteInfo = new ZALVAREN.EddDtmSuite.sgControls.sgNote();
            this.panelPicture.SuspendLayout();
            this.panelEdit.SuspendLayout();
            // 
            // panelPicture
            // 
            this.panelPicture.Controls.Add(this.labelInfo2);
            this.panelPicture.Controls.Add(this.pictureAppl);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(752, 288);
            this.panelPicture.Controls.SetChildIndex(this.pictureAppl, 0);
            this.panelPicture.Controls.SetChildIndex(this.labelInfo2, 0);
            this.panelPicture.Controls.SetChildIndex(this.vvoProgressBar1, 0);
            // 
            // panelEdit
            // 
            this.panelEdit.Controls.Add(this.sgNoteInfo);
            this.panelEdit.Controls.Add(this.AnwList);
            this.panelEdit.Controls.Add(this.labelInfo1);
            this.panelEdit.Location = new System.Drawing.Point(0, 320);
            this.panelEdit.Name = "panelEdit";
            this.panelEdit.Size = new System.Drawing.Size(752, 184);
            // 
            // panelHeader
            // 
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(752, 32);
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
            this.vvoProgressBar1.Size = new System.Drawing.Size(752, 36);
            // 
            // labelInfo1
            // 
            this.labelInfo1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelInfo1.Location = new System.Drawing.Point(16, 16);
            this.labelInfo1.Name = "labelInfo1";
            this.labelInfo1.Size = new System.Drawing.Size(728, 16);
            this.labelInfo1.TabIndex = 0;
            this.labelInfo1.Text = "Bitte wählen Sie, für welches Einsatzgebiet Sie das VEGAMET konfigurieren möchten" +
                ".";
            // 
            // labelInfo2
            // 
            this.labelInfo2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.labelInfo2.Location = new System.Drawing.Point(16, 16);
            this.labelInfo2.Name = "labelInfo2";
            this.labelInfo2.Size = new System.Drawing.Size(456, 120);
            this.labelInfo2.TabIndex = 1;
            this.labelInfo2.Text = "Die Standardmessung bietet zwei universell einsetzbare Messstellen zur Auswertung" +
                " von je einer Eingangsgröße an. Dabei spielt es keine Rolle, ob es sich um zwei" +
                " unterschiedliche Eingangsgrößen von nur einem Sensor handelt, oder ob zwei Sens" +
                "oren mit je einer Eingangsgröße eingesetzt werden.";
            // 
            // AnwList
            // 
            this.AnwList.CurrentValue = null;
            this.AnwList.CurrentValueId = -1;
            this.AnwList.EditSize = ZALVAREN.EddDtmSuite.sgControls.EditSize.SingleLine;
            this.AnwList.HelpLink = null;
            this.AnwList.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.Low;
            this.AnwList.Label = "Anwendung";
            this.AnwList.Location = new System.Drawing.Point(8, 40);
            this.AnwList.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.AnwList.MeasValueStatusSymbolInfo = "";
            this.AnwList.Name = "AnwList";
            this.AnwList.Size = new System.Drawing.Size(480, 24);
            this.AnwList.Sorted = false;
            this.AnwList.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.AnwList.TabIndex = 2;
            this.AnwList.ToolTip = null;
            this.AnwList.ToolTipStatus = null;
            this.AnwList.ValueChanged += new System.EventHandler(this.AnwList_ValueChanged);
            // 
            // pictureAppl
            // 
            this.pictureAppl.Location = new System.Drawing.Point(496, 0);
            this.pictureAppl.Name = "pictureAppl";
            this.pictureAppl.Size = new System.Drawing.Size(248, 190);
            this.pictureAppl.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pictureAppl.TabIndex = 3;
            this.pictureAppl.TabStop = false;
            // 
            // sgNoteInfo
            // 
            this.sgNoteInfo.ErrorTypes = ZALVAREN.EddDtmSuite.sgControls.ErrorType.None;
            this.sgNoteInfo.HelpLink = null;
            this.sgNoteInfo.Indent = ZALVAREN.EddDtmSuite.sgControls.Indent.None;
            this.sgNoteInfo.Label = "Text noch zu definieren";
            this.sgNoteInfo.Location = new System.Drawing.Point(16, 88);
            this.sgNoteInfo.MeasValueStatus = ZALVAREN.EddDtmSuite.sgControls.MeasValueStatusSymbol.None;
            this.sgNoteInfo.MeasValueStatusSymbolInfo = "";
            this.sgNoteInfo.Name = "sgNoteInfo";
            this.sgNoteInfo.Size = new System.Drawing.Size(728, 48);
            this.sgNoteInfo.State = ZALVAREN.EddDtmSuite.sgControls.State.Normal;
            this.sgNoteInfo.TabIndex = 66;
            this.sgNoteInfo.ToolTip = null;
            this.sgNoteInfo.ToolTipStatus = null;
            // 
            // MetApplicationSelection
            // 
            this.Name = "MetApplicationSelection";
            this.Size = new System.Drawing.Size(752, 504);
            this.panelPicture.ResumeLayout(false);
            this.panelEdit.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// validates the page content
        /// </summary>
        /// <returns>true if the content is valid</returns>
        public override bool ValidatePage()
        {
            // CurrentValueId is the id given in initPage: 0 to 3. Each case compares it with the
            // stored ApplicationSel before that value is overwritten below.
            int newValue=AnwList.CurrentValueId;
            bool newConfi=true;

            switch (newValue)
            {
                case 0:
                    // newConfi is true when the application is unchanged.
                    newConfi=arg.Variables.GetVariable("ApplicationSel").ValueInt==newValue;
                    // When the application changes, newConfi is false, so prepareForStandard
                    // receives true and creates a default configuration.
                    prepareForStandard(!newConfi);
                    break;

                case 1:
                    // A changed application skips the question; an unchanged one asks the user,
                    // and Yes keeps newConfi true, so MetAssistentFunctions receives false.
                    if (arg.Variables.GetVariable("ApplicationSel").ValueInt!=newValue)
                        newConfi=false;
                    else
                    {
                        if (arg.Context.SpecificFunctionContext.FdtQuestionBox(arg.Dictionary.Text("6209"), MessageBoxButtons.YesNo)==DialogResult.Yes)
                        {
                            newConfi=true;
                        }
                        else
                        {
                            newConfi=false;
                        }
                    }
                    // MetAssistentFunctions receives the inverse of newConfi as its second
                    // argument, and PrepareForTrennschicht runs on it.
                    MetAssistentFunctions fn=new MetAssistentFunctions(arg, !newConfi);
                    fn.PrepareForTrennschicht();
                    break;
					
				case 2:
					// Cases 2 and 3 ask no question: newConfi is true exactly when the stored
					// application equals the selection.
					if (arg.Variables.GetVariable("ApplicationSel").ValueInt!=newValue)
						newConfi=false;
					else
					{
						newConfi=true;
					}
					MetAssistentFunctions fn1=new MetAssistentFunctions(arg, !newConfi);
					fn1.PrepareForDrBeh();
					break;
                case 3:
                    if (arg.Variables.GetVariable("ApplicationSel").ValueInt!=newValue)
                        newConfi=false;
                    else
                    {
                        newConfi=true;
                    }
                    MetAssistentFunctions fn2=new MetAssistentFunctions(arg, !newConfi);
                    fn2.PrepareForDensity();
                    break;

            }

            // The new selection is stored only after the prepare calls, so those calls and the
            // comparisons above still see the previous ApplicationSel value.
            arg.Variables.GetVariable("ApplicationSel").ValueInt=newValue;
            arg.Variables.GetVariable("ApplicationSel").SetOfflineChanged();

            // Validation always succeeds; the prepare work above is a side effect of leaving the
            // page.
            return true;
        }

        /// <summary>
        /// initializes the page
        /// </summary>
        /// <returns>true on success</returns>
        protected override bool initPage()
        {
            // The list ids 0, 1 and 2 match the ids handled by ValidatePage and showInfo.
            minimumSize=new Size(720, 320);

            labelInfo1.Text=arg.Dictionary.Text("6340");

            AnwList.Label=arg.Dictionary.Text("2224");
            AnwList.Add(0, arg.Dictionary.Text("6188"));
            AnwList.Add(1, arg.Dictionary.Text("6187"));
            AnwList.Add(2, arg.Dictionary.Text("10154"));
			MetScanPrMethods m = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
            // The density entry, id 3, is offered only when IsCompatibleVersion("S", ...) returns
            // true.
            if (m.IsCompatibleVersion("S", arg.Variables)) AnwList.Add(3, arg.Dictionary.Text("devB_sId_140724_151332"));

            // The list starts on the stored application, and the info area is filled to match
            // before the page is shown.
            AnwList.CurrentValueId=arg.Variables.GetVariable("ApplicationSel").ValueInt;

            showInfo();
            return true;
        }

        private void prepareForStandard(bool newConfi)
        {
            // A default configuration is built only when the caller passes true; otherwise
            // existing settings stay untouched.
            if (newConfi)
            {
                DefaultBlockConfigMet625 c=new DefaultBlockConfigMet625(arg.Variables, arg.ParameterList);
                c.CreateConfiguration();
            }
        }

        private void showInfo()
        {
            // Each id loads a picture file from below the DTM path, along with its text; only the
            // density option shows the note. Any other id leaves the previous picture and text in
            // place.
            switch (AnwList.CurrentValueId)
            {
                case 0:
                    pictureAppl.Image=PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"bitmaps\Pages\PgMET6xx_APP_lStd.png");
                    labelInfo2.Text=arg.Dictionary.Text("6191");
                    sgNoteInfo.Visible=false;
                    break;

                case 1:
                    pictureAppl.Image=PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"bitmaps\Pages\PgMET6xx_APP_lInterface.png");
                    labelInfo2.Text=arg.Dictionary.Text("6190");
                    sgNoteInfo.Visible=false;
                    break;

                case 2:
                    pictureAppl.Image=PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"bitmaps\Pages\PgMET6xx_APP_lPV.png");
                    labelInfo2.Text=arg.Dictionary.Text("6484");
                    sgNoteInfo.Visible=false;
                    break;

                case 3:
                    pictureAppl.Image=PictureGenerator.LoadPictureFile(arg.Context.DtmPath, @"bitmaps\Pages\PgMET6xx_App_lDensity.png");
                    labelInfo2.Text=arg.Dictionary.Text("devB_sId_140724_161243");
                    sgNoteInfo.Visible=true;
                    sgNoteInfo.Label=arg.Dictionary.Text("devB_sId_140724_161445");
                    break;
            }
        }

        private void AnwList_ValueChanged(object sender, System.EventArgs e)
        {
            // Refreshes the picture and texts every time the selection changes, before any
            // validation.
            showInfo();
        }
    }
}
