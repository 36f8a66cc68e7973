/*
 * Lets the user simulate measured values on the device page: it lists the measuring points,
 * current outputs, relays and digital inputs found in the device's dynamic values and sends
 * simulation requests as XML through DoActions("SetCommJobData"). AddInitialisation sets the
 * labels and fixed choices and disables the controls; ServiceCallback then feeds each
 * dynamicValues answer in, rebuilds the selection lists through initList when needed, refreshes
 * the shown value and resends the active simulation after 30 minutes. Each selection id encodes
 * its kind through the offsets current, relais and digital, which selectMst, GetSelMsg and the
 * handlers decode by range. The shared flags simuActive and startFlag decide whether the shown
 * values follow the device and whether the ValueChanged handlers react.
 */
#region using

using System;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

#endregion


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
    /// <summary>
    /// UserControl vom Page-Simulation (D-Messgeräte)
    /// </summary>
    public partial class SimulationMet6xx : specialPagePict
    {
        // globale Variablen
        #region Felder

        private XmlElement dynInfo;
        /// <summary>
        /// Copy of the document that held the dynamic values when the lists were last built;
        /// initList reads the available blocks from it, while GetSelMsg reads the current values
        /// from dynInfo.
        /// </summary>
        private XmlDocument configDoc;

        /// <summary>
        /// Last seen "build" attribute of the dynamic values; when it differs, ServiceCallback
        /// clears startFlag so that the lists are rebuilt.
        /// </summary>
        private string buildCnt;

        /// <summary>
        /// Time of the last simulation request sent by a button or by the 30-minute repeat in
        /// ServiceCallback; the repeat fires when more than 1800 seconds have passed since then.
        /// </summary>
        private DateTime LastChangeDate;

        #endregion


        // Konstruktor
        #region Konstruktoren

        /// <summary>
        /// Konstruktor
        /// </summary>
        public SimulationMet6xx()
        {
            //
            // Erforderlich für die Windows Form-Designerunterstützung
            //
            this.InitializeComponent();
            // Stays null until the first dynamicValues callback loads it; initList depends on it
            // being loaded first.
            configDoc = null;
        }

        #endregion


        // DTM-Service
        #region Delegaten-DTM-Service

        /// <summary>
        /// UserControl wird initialisiert
        /// </summary>
        /// <returns></returns>
        protected override bool AddInitialisation()
        {
            // Must match the size set in the designer (512 x 426).
            this.minimalSize = new System.Drawing.Size(512, 426);
            this.SetHeader(this.dictionary.Text(this.pg.HeaderId), dictionary.Text(this.pg.HeaderInfoId, blockNo.ToString()));
            this.initPicture(this.pg);
            this.showPicture();
            this.setHelpId(this.Controls);

            this.sgMstSelection.Label = this.dictionary.Text("mira_sId_165");
            this.sgMsgSimuList.Label = this.dictionary.Text("2606");
            this.sgCmdActivate.ButtonText = this.dictionary.Text("tomas_sId_121112_163323");
            this.sgCmdChange.ButtonText = this.dictionary.Text("tomas_sId_72");
            this.sgRelais.Label = this.dictionary.Text("10131");
            this.sgSimuInput1.Label = this.dictionary.Text("mira_sId_166");
            this.sgDigital.Label = this.dictionary.Text("7662");

            // Relay state choices use ids 0 and 1; setNewMeasValue and initList map a value of "0"
            // to 0 and any other value to 1, and the id itself is sent as the simulation value.
            sgRelais.Add(0, this.dictionary.Text("31164"));
            sgRelais.Add(1, this.dictionary.Text("31310"));

            // Digital input choices use ids 0 and 100, not 0 and 1; setNewMeasValue and initList
            // map "0" to 0 and any other value to 100, and that id is what gets sent.
            sgDigital.Add(0, this.dictionary.Text("mira_sId_183"));
            sgDigital.Add(100, this.dictionary.Text("mira_sId_182"));

            // Everything stays disabled until the first dynamicValues callback has run initList,
            // which enables the controls that apply.
            this.sgMstSelection.Enabled = false;
            this.sgMsgSimuList.Enabled = false;
            this.sgCmdActivate.Enabled = false;
            this.sgCmdChange.Enabled = false;

            // Starts the 30-minute repeat timer.
            this.LastChangeDate = DateTime.Now;

            return true;
        }

        /// <summary>
        /// Asynchrone Antwort vom DTM Service
        /// </summary>
        /// <param name="messageType">Messagetyp</param>
        /// <param name="messageData">Servicedaten</param>
        public override string ServiceCallback(string messageType, CommServiceResult messageData)
        {
            // Only dynamicValues answers are handled; any other job type is acknowledged with "1"
            // and otherwise ignored.
            if (messageData.JobType != CommJob.JobTypes.dynamicValues.ToString()) return ("1");

            // Keeps the latest values, so GetSelMsg and setNewMeasValue always read the newest
            // device state.
            this.dynInfo = (messageData.SpecificData as CsrDynValues).GetDynValues();
            // A different build value means the device structure may have changed; clearing
            // startFlag forces initList to run below. On the first call buildCnt is null, so this
            // always fires when the attribute is present.
            if (this.dynInfo.GetAttribute("build") != buildCnt)
            {
                startFlag = false;
                buildCnt = this.dynInfo.GetAttribute("build");
            }

            if (!startFlag)
            {
                // Loads a separate copy of the whole owner document so that the lists are built
                // from a stable snapshot rather than from dynInfo, which is replaced on every
                // callback.
                configDoc = new XmlDocument();
                configDoc.LoadXml(this.dynInfo.OwnerDocument.OuterXml);
                // initList sets startFlag to true at its end, so this runs once per build change
                // and not on every callback.
                this.initList();
            }
            // Refreshes the displayed value, but only while no simulation is active, so the user's
            // entered simulation value is not overwritten.
            this.setNewMeasValue();

            //falls nach 30 min noch keine Aktion vom Benutzer kam, dieSimulation aufgrund Gerätewatchdog wiederholen
            if (this.simuActive)
            {
                // 1800 seconds is 30 minutes. If a simulation started at 10:00 and the user does
                // nothing, the callback at the first moment after 10:30 resends it and restarts
                // the timer.
                if ((DateTime.Now - LastChangeDate).TotalSeconds > 1800)
                {
                    int selectedMst = this.sgMstSelection.CurrentValueId;
                    int selectedMsg = this.sgMsgSimuList.CurrentValueId;
                    string simuValue = this.sgSimuInput1.CurrentValue;
                    // The value is taken from the control that fits the kind of selection: the
                    // relay id (0/1) for ids between 20000 and 30000, the digital id (0/100) above
                    // 30000, and otherwise the text in the input box unchanged.
                    if (selectedMst > relais && selectedMst < digital) simuValue = sgRelais.CurrentValueId.ToString();
                    else if (selectedMst > digital) simuValue = sgDigital.CurrentValueId.ToString();
                    this.DoActions("SetCommJobData", SetSimulationXml(GetSelMsg(selectedMst, selectedMsg), this.simuActive,
                                                                      simuValue));
                    // Restarting the timer here means the next repeat is again 30 minutes later.
                    LastChangeDate = DateTime.Now;
                }
            }

            return ("1");
        }

        #endregion


        // Methoden
        #region Methoden

        /// <summary>
        /// initialisiert die Auswahllisten: Messstelle, Messgröße und Simuwert
        /// </summary>
        private void initList()
        {
            // Only the measuring point list is cleared here; selectMst refills sgMsgSimuList.
            this.sgMstSelection.Clear();
            // firstMst is the id of the first entry added, used as the default when nothing is
            // simulated. selMst is the id of the last entry whose element has simulation="1", so a
            // later active entry overrides an earlier one. xeFirstMsg ends up as the element of
            // that active entry, or else the first entry's element.
            int firstMst = 0;
            int selMst = 0;
            int selMsg = 0;
            XmlElement xeFirstMsg = null;

            MetScanPrMethods methodClass = DtmMethodsBase.GetFunctionsByNamespace(this.context.FunctionNameSpace) as MetScanPrMethods;
            DtmMethodArgument args = new DtmMethodArgument(this.devData, this.context, this.dictionary);

            //Fallunterscheidung PRAC, SIL oder alle anderen
            if (methodClass.IsPradC(args))                                 //PRAC
            {
                //Alle 8 Ströme
                for (int ii = 1; ii <= this.devData.GetVariable("MaxStromCount").ValueInt; ii++)
                {
                    // Ids for current outputs are the block number plus 10000: block 5 gives
                    // 10005, which GetSelMsg turns back into "AB_005/MW_phys".
                    int blockNo = methodClass.BlockNoFromItemNo(ii, "AB", "current", this.context.DeviceTypeId);
                    XmlElement xeMsg = this.configDoc.DocumentElement.SelectSingleNode("AB_" + blockNo.ToString("000") + "/MW_phys") as XmlElement;
                    if (xeMsg != null)
                    {
                        //Abschirmung benutzt?
                        if (this.devData.GetVariable("AbSourceBlock", "AB", blockNo).ValueInt > 0)
                        {
                            this.sgMstSelection.Add(blockNo + this.current, this.dictionary.Text("6139", ii.ToString()));
                            if (xeFirstMsg == null)
                            {
                                firstMst = blockNo + this.current;
                                xeFirstMsg = xeMsg;
                            }

                            // An output already in simulation becomes the selected entry; selMsg 0
                            // is passed on, though for non-measuring-point ids selectMst ignores
                            // it.
                            if (xeMsg.GetAttribute("simulation") == "1")
                            {
                                selMst = blockNo + this.current;
                                selMsg = 0;
                                xeFirstMsg = xeMsg;
                            }
                        }
                    }
                }
                // 2 Relais
                for (int ii = 1; ii <= this.devData.GetVariable("MaxRelaisCount").ValueInt; ii++)
                {
                    // Relay ids are the block number plus 20000, so block 7 gives 20007 and
                    // "AB_007/MW_schalt".
                    int blockNo = methodClass.BlockNoFromItemNo(ii, "AB", "relais", this.context.DeviceTypeId);
                    XmlElement xeMsg = this.configDoc.DocumentElement.SelectSingleNode("AB_" + blockNo.ToString("000") + "/MW_schalt") as XmlElement;
                    if (xeMsg != null)
                    {
                        // Relay blocks whose AbType is 6 are left out, as are those without a
                        // source block.
                        if (this.devData.GetVariable("AbType", "AB", blockNo).ValueInt != 6)
                        {
                            //Abschirmung benutzt?
                            if (this.devData.GetVariable("AbSourceBlock", "AB", blockNo).ValueInt > 0)
                            {
                                this.sgMstSelection.Add(blockNo + this.relais, this.dictionary.Text("6126", ii.ToString()));
                                if (xeFirstMsg == null)
                                {
                                    firstMst = blockNo + this.relais;
                                    xeFirstMsg = xeMsg;
                                }

                                if (xeMsg.GetAttribute("simulation") == "1")
                                {
                                    selMst = blockNo + this.relais;
                                    selMsg = 0;
                                    xeFirstMsg = xeMsg;
                                }
                            }
                        }
                    }
                }
            }
            else   //SIL oder andere DTMs
            {
                // Alle 4 MST
                foreach (XmlNode xefchNode in this.configDoc.DocumentElement.SelectNodes("*"))
                {
                    // Child elements named "MST_" plus three digits are measuring points; their id
                    // is the plain number, so "MST_002" gives 2, which stays below the 10000
                    // offset.
                    if (xefchNode.Name.StartsWith("MST_"))
                    {
                        // Substring(4, 3) takes the three digits after "MST_"; a name with fewer
                        // characters or non-digits there throws.
                        int currentMst = int.Parse(xefchNode.Name.Substring(4, 3));
                        this.sgMstSelection.Add(currentMst, this.dictionary.Text("7142", currentMst.ToString()));

                        // The four measured quantities are checked in the order MW_phys, MW_proz,
                        // MW_linproz, MW_skal and get selMsg 0 to 3, the same ids selectMst gives
                        // them in sgMsgSimuList and GetSelMsg maps back to element names. If
                        // several are simulated, the last one checked wins.
                        XmlElement xeMsg = xefchNode.SelectSingleNode("MW_phys") as XmlElement;
                        if (xeFirstMsg == null)
                        {
                            firstMst = currentMst;
                            xeFirstMsg = xeMsg;
                        }
                        // Each of the four child elements must exist, as GetAttribute is called on
                        // them without a null check.
                        if (xeMsg.GetAttribute("simulation") == "1")
                        {
                            selMst = currentMst;
                            selMsg = 0;
                            xeFirstMsg = xeMsg;
                        }
                        xeMsg = xefchNode.SelectSingleNode("MW_proz") as XmlElement;
                        if (xeMsg.GetAttribute("simulation") == "1")
                        {
                            selMst = currentMst;
                            selMsg = 1;
                            xeFirstMsg = xeMsg;
                        }
                        xeMsg = xefchNode.SelectSingleNode("MW_linproz") as XmlElement;
                        if (xeMsg.GetAttribute("simulation") == "1")
                        {
                            selMst = currentMst;
                            selMsg = 2;
                            xeFirstMsg = xeMsg;
                        }
                        xeMsg = xefchNode.SelectSingleNode("MW_skal") as XmlElement;
                        if (xeMsg.GetAttribute("simulation") == "1")
                        {
                            selMst = currentMst;
                            selMsg = 3;
                            xeFirstMsg = xeMsg;
                        }
                    }
                }

                //alle Ströme nur nicht bei SIL
                if (!methodClass.IsSIL(args))
                {
                    // Same handling as the current outputs in the other branch, with ids of block
                    // plus 10000.
                    for (int ii = 1; ii <= this.devData.GetVariable("MaxStromCount").ValueInt; ii++)
                    {
                        int blockNo = methodClass.BlockNoFromItemNo(ii, "AB", "current", this.context.DeviceTypeId);
                        XmlElement xeMsg = this.configDoc.DocumentElement.SelectSingleNode("AB_" + blockNo.ToString("000") + "/MW_phys") as XmlElement;
                        if (xeMsg != null)
                        {
                            //Abschirmung benutzt?
                            if (this.devData.GetVariable("AbSourceBlock", "AB", blockNo).ValueInt > 0)
                            {
                                this.sgMstSelection.Add(blockNo + this.current, this.dictionary.Text("6139", ii.ToString()));
                                if (xeFirstMsg == null)
                                {
                                    firstMst = blockNo + this.current;
                                    xeFirstMsg = xeMsg;
                                }

                                if (xeMsg.GetAttribute("simulation") == "1")
                                {
                                    selMst = blockNo + this.current;
                                    selMsg = 0;
                                    xeFirstMsg = xeMsg;
                                }
                            }
                        }
                    }
                }

                // For SIL devices the relay count is fixed to 2 instead of being read from the
                // device data.
                int maxRelaCnt = this.devData.GetVariable("MaxRelaisCount").ValueInt;
                if (methodClass.IsSIL(args)) maxRelaCnt = 2;
                // Die Relais
                for (int ii = 1; ii <= maxRelaCnt; ii++)
                {
                    int blockNo = methodClass.BlockNoFromItemNo(ii, "AB", "relais", this.context.DeviceTypeId);
                    XmlElement xeMsg = this.configDoc.DocumentElement.SelectSingleNode("AB_" + blockNo.ToString("000") + "/MW_schalt") as XmlElement;
                    if (xeMsg != null)
                    {
                        if (this.devData.GetVariable("AbType", "AB", blockNo).ValueInt != 6)
                        {
                            //Abschirmung benutzt?
                            if (this.devData.GetVariable("AbSourceBlock", "AB", blockNo).ValueInt > 0)
                            {
                                this.sgMstSelection.Add(blockNo + this.relais, this.dictionary.Text("6126", ii.ToString()));
                                if (xeFirstMsg == null)
                                {
                                    firstMst = blockNo + this.relais;
                                    xeFirstMsg = xeMsg;
                                }

                                if (xeMsg.GetAttribute("simulation") == "1")
                                {
                                    selMst = blockNo + this.relais;
                                    selMsg = 0;
                                    xeFirstMsg = xeMsg;
                                }
                            }
                        }
                    }
                }

                //Auch Digitaleingänge bei 691/692 Displays
                if (this.context.DeviceTypeId == "160391" || this.context.DeviceTypeId == "161391")
                {
                    // Digital input ids are the block number plus 30000 and map to
                    // "EB_xxx/MW_schalt".
                    for (int ii = 1; ii <= this.devData.GetVariable("MaxDigitalInputCount").ValueInt; ii++)
                    {
                        int blockNo = methodClass.BlockNoFromItemNo(ii, "EB", "digital", this.context.DeviceTypeId);
                        // A digital input is offered only when the relay mode of output block
                        // blockNo - 3 is one of 14, 15, 16 or 17.
                        if (this.devData.GetVariable("AbRelaisModeLocalSel", "AB", blockNo-3).ValueInt == 14 ||
                            this.devData.GetVariable("AbRelaisModeLocalSel", "AB", blockNo-3).ValueInt == 15 ||
                            this.devData.GetVariable("AbRelaisModeLocalSel", "AB", blockNo-3).ValueInt == 16 ||
                            this.devData.GetVariable("AbRelaisModeLocalSel", "AB", blockNo - 3).ValueInt == 17)
                            
                        {
                            XmlElement xeMsg = this.configDoc.DocumentElement.SelectSingleNode("EB_" + blockNo.ToString("000") + "/MW_schalt") as XmlElement;
                            if (xeMsg != null)
                            {
                                this.sgMstSelection.Add(blockNo + this.digital, this.dictionary.Text("sId_69", ii.ToString()));
                                if (xeFirstMsg == null)
                                {
                                    firstMst = blockNo + this.digital;
                                    xeFirstMsg = xeMsg;
                                }

                                if (xeMsg.GetAttribute("simulation") == "1")
                                {
                                    selMst = blockNo + this.digital;
                                    // selMsg 1000 is passed on to selectMst, which ignores it for
                                    // digital inputs.
                                    selMsg = 1000;
                                    xeFirstMsg = xeMsg;
                                }
                            }
                        }
                    }
                }
            }

            // firstMst stays 0 when no entry was added, which takes the branch that disables
            // everything.
            if (firstMst > 0)
            {
                // A simulation already running on the device: the selection is locked to it, the
                // button shows the deactivate text and the value controls are enabled.
                if (selMst > 0)
                {
                    this.simuActive = true;
                    // Setting CurrentValueId may raise ValueChanged, but startFlag is still false
                    // here, so the handlers do nothing and selectMst is called directly instead.
                    this.sgMstSelection.CurrentValueId = selMst;

                    this.selectMst(selMst, selMsg);

                    this.sgMstSelection.Enabled = false;
                    this.sgMsgSimuList.Enabled = false;
                    this.sgCmdActivate.ButtonText = this.dictionary.Text("tomas_sId_121113_161932");
                    this.sgCmdActivate.Enabled = true;
                    this.sgSimuInput1.Enabled = true;
                    this.sgRelais.Enabled = true;
                    this.sgDigital.Enabled = true;
                    this.sgCmdChange.Enabled = true;

                    // Fills the value controls from the simulated element's simulationValue rather
                    // than from the measured value, which setNewMeasValue does not touch while
                    // simuActive is true.
                    if (xeFirstMsg.GetAttribute("simulation") == "1")
                    {
                        this.sgSimuInput1.CurrentValue = xeFirstMsg.GetAttribute("simulationValue");
                        this.sgSimuInput1.CurrentUnit = xeFirstMsg.GetAttribute("unitStr");
                        this.sgRelais.CurrentValueId = xeFirstMsg.GetAttribute("simulationValue") == "0" ? 0 : 1;
                        this.sgDigital.CurrentValueId = xeFirstMsg.GetAttribute("simulationValue") == "0" ? 0 : 100;
                    }
                }
                else
                {
                    // No simulation running: the first entry is preselected with quantity 1, the
                    // selection stays free and the value controls stay disabled until the user
                    // activates.
                    this.simuActive = false;
                    this.sgMstSelection.CurrentValueId = firstMst;
                    this.selectMst(firstMst, 1);

                    this.sgMstSelection.Enabled = true;
                    this.sgMsgSimuList.Enabled = true;
                    this.sgCmdActivate.ButtonText = this.dictionary.Text("tomas_sId_121112_163323");
                    this.sgCmdActivate.Enabled = true;
                    this.sgSimuInput1.Enabled = false;
                    this.sgRelais.Enabled = false;
                    this.sgDigital.Enabled = false;
                    this.sgCmdChange.Enabled = false;
                }
            }
            else
            {
                this.simuActive = false;
                this.sgMstSelection.Enabled = false;
                this.sgMsgSimuList.Enabled = false;
                this.sgCmdActivate.Enabled = false;
                this.sgSimuInput1.Enabled = false;
                this.sgRelais.Enabled = false;
                this.sgDigital.Enabled = false;
                this.sgCmdChange.Enabled = false;
            }

            // From here on the ValueChanged handlers react and ServiceCallback stops rebuilding
            // the lists until the build value changes.
            this.startFlag = true;
        }

        /// <summary>
        /// wählt die Messgröße aus abhängig von Messstelle
        /// </summary>
        /// <param name="selMst">ausgewählte Messstelle</param>
        /// <param name="selMsg">ausgewählte Messgröße</param>
        private void selectMst(int selMst, int selMsg)
        {
            // Each id range gets its own set of visible controls: current outputs show the value
            // box and the change button, relays show sgRelais, digital inputs show sgDigital. In
            // these three cases the quantity list has a single entry and stays hidden.
            this.sgMsgSimuList.Clear();
            // The comparisons are strict, so ids from 10001 to 19999 count as currents, 20001 to
            // 29999 as relays and above 30000 as digital inputs; anything else, including the
            // plain measuring point numbers, takes the last branch.
            if (selMst > current && selMst < relais) // Strom
            {
                this.sgMsgSimuList.Add(current, this.dictionary.Text("18"));
                this.sgMsgSimuList.Visible = false;
                this.sgRelais.Visible = false;
                this.sgDigital.Visible = false;
                this.sgSimuInput1.Visible = true;
                this.sgCmdChange.Visible = true;
            }
            else if (selMst > relais && selMst < digital) // Relais
            {
                this.sgMsgSimuList.Add(relais, this.dictionary.Text("10131"));
                this.sgMsgSimuList.Visible = false;
                this.sgRelais.Visible = true;
                this.sgDigital.Visible = false;
                this.sgSimuInput1.Visible = false;
                this.sgCmdChange.Visible = false;
            }
            else if (selMst > digital) // Digitale
            {
                this.sgMsgSimuList.Add(digital, this.dictionary.Text("10131"));
                this.sgMsgSimuList.Visible = false;
                this.sgRelais.Visible = false;
                this.sgDigital.Visible = true;
                this.sgSimuInput1.Visible = false;
                this.sgCmdChange.Visible = false;
            }
            else
            {
                this.sgRelais.Visible = false;
                this.sgDigital.Visible = false;
                this.sgSimuInput1.Visible = true;
                this.sgMsgSimuList.Visible = true;
                this.sgCmdChange.Visible = true;
                // Measuring points offer four quantities with ids 0 to 3, matching the order in
                // initList and the switch in GetSelMsg.
                this.sgMsgSimuList.Add(0, this.dictionary.Text("3804"));
                this.sgMsgSimuList.Add(1, this.dictionary.Text("9"));
                this.sgMsgSimuList.Add(2, this.dictionary.Text("11"));
                this.sgMsgSimuList.Add(3, this.dictionary.Text("10"));
                this.sgMsgSimuList.CurrentValueId = selMsg;
            }

            // Shows the device's current value for the new selection, which only happens while no
            // simulation is active.
            this.setNewMeasValue();
        }

        /// <summary>
        /// Messwert aus der xml holen
        /// </summary>
        /// <param name="mst">MST</param>
        /// <param name="msg">message</param>
        /// <returns>XmlElement</returns>
        private XmlElement GetSelMsg(int mst, int msg)
        {
            // Turns a selection id back into the element in the latest dynamic values by removing
            // its offset: 20007 gives "AB_007/MW_schalt", 30004 gives "EB_004/MW_schalt", and
            // measuring point 2 with msg 3 gives "MST_002/MW_skal". msg only matters for measuring
            // points. The result is null when the path is not present in dynInfo.
            XmlElement result = null;
            string s = "";
            if (mst > current && mst < relais)
            {
                s = "MW_phys";
                result = this.dynInfo.SelectSingleNode("AB_" + (mst - this.current).ToString("000") + "/" + s) as XmlElement;
            }
            else if (mst > relais && mst < digital)
            {
                s = "MW_schalt";
                result = this.dynInfo.SelectSingleNode("AB_" + (mst - this.relais).ToString("000") + "/" + s) as XmlElement;
            }
            else if (mst > digital)
            {
                s = "MW_schalt";
                result = this.dynInfo.SelectSingleNode("EB_" + (mst - this.digital).ToString("000") + "/" + s) as XmlElement;
            }
            else
            {
                switch (msg)
                {
                    case 0:
                        s = "MW_phys";
                        break;
                    case 1:
                        s = "MW_proz";
                        break;
                    case 2:
                        s = "MW_linproz";
                        break;
                    case 3:
                        s = "MW_skal";
                        break;
                }
                result = this.dynInfo.SelectSingleNode("MST_" + mst.ToString("000") + "/" + s) as XmlElement;
            }

            return (result);
        }

        #endregion


        // Events
        #region Events

        /// <summary>
        /// Button-Event 'Ändern'
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sgCmdChange_Click(object sender, System.EventArgs e)
        {
            // Sends a new value for the simulation that is already active; the button is only
            // enabled while simuActive is true.
            int selectedMst = this.sgMstSelection.CurrentValueId;
            int selectedMsg = this.sgMsgSimuList.CurrentValueId;

            double newSimu = 0;
            // Text that is not numeric is sent as 0; otherwise the parsed number is formatted
            // again with ToString before sending.
            if (DtmMethodsBase.IsNumeric(this.sgSimuInput1.CurrentValue)) newSimu = DtmMethodsBase.DoubleParse(this.sgSimuInput1.CurrentValue);
            else newSimu = 0;
            this.DoActions("SetCommJobData", SetSimulationXml(GetSelMsg(selectedMst, selectedMsg), this.simuActive, newSimu.ToString()));
            // Restarts the 30-minute repeat timer in ServiceCallback.
            LastChangeDate = DateTime.Now;
        }
        /// <summary>
        /// aktivieren - Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sgCmdActivate_Click(object sender, System.EventArgs e)
        {
            int selectedMst = this.sgMstSelection.CurrentValueId;
            int selectedMsg = this.sgMsgSimuList.CurrentValueId;

            // Toggles the simulation: when active it unlocks the selection and disables value
            // entry, otherwise it locks the selection and enables the value controls. The flag is
            // flipped before the request is built, so the request carries the new state.
            if (this.simuActive)
            {
                this.sgMstSelection.Enabled = true;
                this.sgMsgSimuList.Enabled = true;
                this.sgCmdActivate.ButtonText = this.dictionary.Text("tomas_sId_121112_163323");
                this.sgCmdActivate.Enabled = true;
                this.sgSimuInput1.Enabled = false;
                this.sgCmdChange.Enabled = false;
                this.sgRelais.Enabled = false;
                this.sgDigital.Enabled = false;
                this.simuActive = false;
            }
            else
            {
                this.sgMstSelection.Enabled = false;
                this.sgMsgSimuList.Enabled = false;
                this.sgCmdActivate.ButtonText = this.dictionary.Text("tomas_sId_121113_161932");
                this.sgCmdActivate.Enabled = true;
                this.sgSimuInput1.Enabled = true;
                this.sgCmdChange.Enabled = true;
                this.sgRelais.Enabled = true;
                this.sgDigital.Enabled = true;
                this.simuActive = true;
            }
            
            // The value is taken from the control that fits the id range. When the simulation is
            // being switched off, SetSimulationXml leaves the value out, so the value passed here
            // has no effect.
            if (selectedMst > relais && selectedMst < digital)
                this.DoActions("SetCommJobData", SetSimulationXml(GetSelMsg(selectedMst, selectedMsg), this.simuActive, sgRelais.CurrentValueId.ToString()));
            else if (selectedMst > digital)
                this.DoActions("SetCommJobData", SetSimulationXml(GetSelMsg(selectedMst, selectedMsg), this.simuActive, sgDigital.CurrentValueId.ToString()));
            else
                this.DoActions("SetCommJobData", SetSimulationXml(GetSelMsg(selectedMst, selectedMsg), this.simuActive, sgSimuInput1.CurrentValue));
        }

        /// <summary>
        /// XML für die Simulationsanforderung
        /// </summary>
        /// <param name="xeSimu">XmlElement</param>
        /// <param name="active">simuActiv: true/false</param>
        /// <param name="val">Wert für die Übersteuerung</param>
        /// <returns></returns>
        private string SetSimulationXml(XmlElement xeSimu, bool active, string val)
        {
            // Builds a request that mirrors the element's position in the device XML: a
            // SimulationRequest root, an element named after xeSimu's parent and one named after
            // xeSimu. For MW_phys under AB_005, active and value "12.5", this gives
            // SimulationRequest > AB_005 > MW_phys with simulationChange="1" and
            // simulationValueChange="12.5". xeSimu must not be null, since its ParentNode is read.
            XmlDocument xdSimu = new XmlDocument();
            xdSimu.LoadXml("<SimulationRequest/>");
            XmlElement xeSimu3 = xdSimu.CreateElement(xeSimu.ParentNode.Name);
            XmlElement xeSimu2 = xdSimu.CreateElement(xeSimu.Name);
            xeSimu3.AppendChild(xeSimu2);
            xeSimu2.SetAttribute("simulationChange", (active ? "1" : "0"));
            // When switching off, only simulationChange="0" is sent.
            if (active)
                xeSimu2.SetAttribute("simulationValueChange", val);
            xdSimu.DocumentElement.AppendChild(xeSimu3);
            return (xdSimu.OuterXml.ToString());
        }

        /// <summary>
        /// setzt bei erneuter Auswahl der Messgröße den Walue aus der xml
        /// </summary>
        private void setNewMeasValue()
        {
            // Only while no simulation is active; otherwise the user's simulation value would be
            // replaced by the measured value on every callback.
            if (!this.simuActive)
            {
                XmlElement xeGetNode = this.GetSelMsg(this.sgMstSelection.CurrentValueId, this.sgMsgSimuList.CurrentValueId);
                if (xeGetNode != null)
                {
                    string actVal = xeGetNode.GetAttribute("valueStr");
                    // An empty value or "---" is shown as "0", which for relays and digital inputs
                    // also selects the off choice.
                    if (actVal == "" || actVal == "---") actVal = "0";

                    int sel = this.sgMstSelection.CurrentValueId;
                    if (sel > relais && sel < digital) // Relais
                    {
                        // Any value other than "0" selects relay choice 1, so "1" and "0.0" both
                        // give 1.
                        this.sgRelais.CurrentValueId = actVal == "0" ? 0 : 1;
                    }
                    else if (sel > digital) // Digitale
                    {
                        // Digital inputs use 100 as their on choice, so any value other than "0"
                        // selects 100.
                        this.sgDigital.CurrentValueId = actVal == "0" ? 0 : 100;
                    }
                    else
                    {
                        // The text from valueStr is shown together with its unit from unitStr.
                        this.sgSimuInput1.CurrentValue = actVal;
                        this.sgSimuInput1.CurrentUnit = xeGetNode.GetAttribute("unitStr");
                    }
                }
            }
        }

        /// <summary>
        /// bei Auswahl der Messgröße wird der Messwert angezeigt
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void sgMsgSimuList_ValueChanged(object sender, System.EventArgs e)
        {
            // Skipped while initList is filling the lists, so programmatic changes there do not
            // trigger a refresh.
            if (startFlag)
            {
                this.setNewMeasValue();
            }
        }

        /// <summary>
        /// wird aufgerufen, wenn eine andere Messstelle ausgewählt wird
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void sgMstSelection_ValueChanged(object sender, System.EventArgs e)
        {
            if (this.startFlag)
            {
                // A new measuring point always starts with quantity 1, and selectMst rebuilds the
                // quantity list to match its kind.
                this.selectMst(this.sgMstSelection.CurrentValueId, 1);
            }
        }

        /// <summary>
        /// wird aufgerufen, wenn eine andere Messwertauswahl bei Relais ausgewählt wird
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void sgRelais_ValueChanged(object sender, System.EventArgs e)
        {
            // A change of the relay choice is sent at once, but only while a simulation is active
            // and the lists are built; the relay id (0 or 1) is the value sent.
            if (this.simuActive && this.startFlag)
            {
                int selectedMst = this.sgMstSelection.CurrentValueId;
                int selectedMsg = this.sgMsgSimuList.CurrentValueId;
                this.DoActions("SetCommJobData", SetSimulationXml(GetSelMsg(selectedMst, selectedMsg), this.simuActive, sgRelais.CurrentValueId.ToString()));
            }
        }
        /// <summary>
        /// wird aufgerufen, wenn eine andere Messwertauswahl bei Digitalen ausgewählt wird
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void sgDigital_ValueChanged(object sender, System.EventArgs e)
        {
            // A change of the digital choice is sent at once under the same conditions; the id (0
            // or 100) is the value sent.
            if (this.simuActive && this.startFlag)
            {
                int selectedMst = this.sgMstSelection.CurrentValueId;
                int selectedMsg = this.sgMsgSimuList.CurrentValueId;
                this.DoActions("SetCommJobData", SetSimulationXml(GetSelMsg(selectedMst, selectedMsg), this.simuActive, sgDigital.CurrentValueId.ToString()));
            }
        }

        /// <summary>
        /// Eventhandler für die Anpassung der Steuerelemente
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">EventArgs</param>
        private void SimulationMet6xx_Resize(object sender, System.EventArgs e)
        {
            // Each embedded control is stretched to its parent's current width whenever the page
            // is resized.
            this.ResizeEmbeddedControl(this.sgSimuInput1, this.sgSimuInput1.Parent.Width);
            this.ResizeEmbeddedControl(this.sgCmdActivate, this.sgCmdActivate.Parent.Width);
            this.ResizeEmbeddedControl(this.sgMsgSimuList, this.sgMsgSimuList.Parent.Width);
            this.ResizeEmbeddedControl(this.sgCmdChange, this.sgCmdChange.Parent.Width);
            this.ResizeEmbeddedControl(this.sgMstSelection, this.sgMstSelection.Parent.Width);
            this.ResizeEmbeddedControl(this.sgRelais, this.sgRelais.Parent.Width);
            this.ResizeEmbeddedControl(this.sgDigital, this.sgDigital.Parent.Width);
        }

        #endregion
    }
}
