/*
 * Runs a multi-page setup assistant for one block's message event. getFirstStep picks the starting
 * page from the assistant type. getNextStep then chooses each following page from the current step
 * name and the block's MB variables: message type (MbType), file type (MbFileType) and mode
 * (MbModeSel). getPageControl builds the page for whichever step is current. The file type sets
 * the SMS, web view and content-view conditions that gate most branches, and the PM and PM2 device
 * checks pick between page variants.
 */
using System.Collections.Generic;


using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.Variables;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    public class MailAssiNavigator : AssiNavigator
    {
        /// <summary>
        /// Counts getPageControl calls. It starts at -1, so building the first page brings it to 0.
        /// </summary>
        public int StepCnt;
        public MailAssiNavigator(DtmMethodArgument assiData, string assistentType)
            : base(assiData, assistentType)
        {
            // Storing the argument here lets getPageControl check the device type even before a
            // step method runs. getFirstStep and getNextStep replace it later.
            arg = assiData;
            picturePanelHeight = 200;
            StepCnt = -1;
        }

        /// <summary>
        /// Set with an `as` cast in both step methods. An argument of another type leaves it null,
        /// and the variable lookups that follow would throw NullReferenceException.
        /// </summary>
        DtmMethodArgument arg = null;
        /// <summary>
        /// Supplies the PM and PM2 device checks used for step branching and for choosing page
        /// variants.
        /// </summary>
        MetScanPrMethods func = new MetScanPrMethods();

        /// <summary>
        /// New and Edit assistants both start at eventType. Info jumps straight to the final page
        /// as a single last step. Any other assistant type returns null.
        /// </summary>
        protected override AssiStep getFirstStep(object assiData)
        {
            arg = assiData as DtmMethodArgument;
            AssiStep firstStep = null;

            labelId = "6218";
            if (assistentType == "StartNewEventAssistent")
            {
                firstStep = new AssiStep("eventType", 1, null, blockNo.ToString());
            }
            if (assistentType == "StartEditEventAssistent")
            {
                firstStep = new AssiStep("eventType", 1, null, blockNo.ToString());
            }
            if (assistentType == "StartInfoEventAssistent")
            {
                string bezeichnung = arg.Dictionary.Text("6204");
                firstStep = new AssiStep("mailFinal", 1, "");
                // The Info step takes its block number from the argument, while the other steps
                // use the blockNo field.
                firstStep.BlockNo = arg.BlockNo.ToString();

                firstStep.LastStep = true;
            }
            return firstStep;
        }

        protected override AssiStep getNextStep(object assiData)
        {
            arg = assiData as DtmMethodArgument;
            AssiStep nextStep = null;

            bool isEmail = false, isSMS = false, isWebVV = false;
            bool bIsGND = false, bisR31 = false;
            // The three flags stay false when the file type variable is missing. Otherwise
            // MailFileType sets them from its numeric value.
            InstanceVariable mbFileType = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo);
            if (mbFileType != null) MetScanPrMethods.MailFileType(mbFileType.ValueInt, ref isEmail, ref isSMS, ref isWebVV);
            // This flag means file type 9 here. The address, mailValue and mailTime branches
            // recompute it as file type 13, while mailContent uses this file-type-9 value.
            bisR31 = mbFileType.ValueInt == 9;  //GTrend
            bIsGND = mbFileType.ValueInt == 100;  //File list

            // Every branch numbers the new step CurrentStep.No + 1. A step name with no case, or
            // an MbType outside 1 to 4 on address, leaves nextStep null.
            switch (CurrentStep.Name)
            {
                // =============== Ziel definieren ===============
                case "eventType":
                    // PM2 with MbType 1 and file type 111 skips the address page. The
                    // block-indexed address and subject variables get "---" as placeholders, e.g.
                    // block 2 writes MailAddress2 and MailSubject2.
                    if (func.IsPlicsMobile2(arg) && arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 1 && arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt == 111)
                    {
                        arg.Variables.GetVariable("MailAddress" + arg.BlockNo.ToString()).SetOfflineValue("---");
                        arg.Variables.GetVariable("MailSubject" + arg.BlockNo.ToString()).SetOfflineValue("---");
                        nextStep = new AssiStep("mailTime", CurrentStep.No + 1, null, blockNo.ToString());
                    }

                    else
                        nextStep = new AssiStep("address", CurrentStep.No + 1, null, blockNo.ToString());
                    break;

                case "address":
                    // On PM2 with MbType 1, the content page comes before the time page
                    // (mailContentPM2, then mailTimePM2), unlike the non-PM2 path.
                    if (func.IsPlicsMobile2(arg) && arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 1)
                    {
                        nextStep = new AssiStep("mailContentPM2", CurrentStep.No + 1, null, blockNo.ToString());
                    }
                    else
                    {
                        // =============== Zeit ja/nein ===============
                        if (arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 1)
                        {
                            // The four MbType checks are separate ifs on one value, so at most one
                            // matches: 1 goes to time, 4 to value difference, 2 to trigger value,
                            // and 3 to content or final.
                            nextStep = new AssiStep("mailTime", CurrentStep.No + 1, null, blockNo.ToString());
                        }
                        if (arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 4)
                        {
                            // Only a new assistant on a PM device presets the assignment string
                            // before the value-difference page. Editing keeps the stored value.
                            if (assistentType == "StartNewEventAssistent" && func.IsPlicsMobile(arg)) arg.Variables.GetVariable("MbCbAssignment", "MB", blockNo).ValueStr = "01000000";   // Meldung = fixedLimit
                            nextStep = new AssiStep("mailValDiff", CurrentStep.No + 1, null, blockNo.ToString());
                        }
                        if (arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 2)
                        {
                            nextStep = new AssiStep("mailValue", CurrentStep.No + 1, null, blockNo.ToString());
                        }
                        // =============== Inhalt ===============
                        if (arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt == 3)
                        {
                            // Under MbType 3, a file type outside IsContentView's list finishes at
                            // once, and so does SMS with file type 13. Everything else goes to the
                            // content page.
                            if (!IsContentView())
                            {
                                nextStep = new AssiStep("mailFinal", CurrentStep.No + 1, null, blockNo.ToString());
                                nextStep.LastStep = true;
                            }
                            else
                            {
                                bisR31 = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt == 13;
                                if ((isSMS && bisR31))
                                {
                                    nextStep = new AssiStep("mailFinal", CurrentStep.No + 1, null, blockNo.ToString());
                                    nextStep.LastStep = true;
                                }
                                else
                                {
                                    nextStep = new AssiStep("mailContent", CurrentStep.No + 1, null, blockNo.ToString());
                                }
                            }
                        }
                    }
                    break;
                case "mailValDiff":
                    // On PM2 with web view, the visualisation page appears only if AccuStateVis is
                    // true and the possible or available value is nonzero. Otherwise the path goes
                    // to the PM2 time page.
                    if (isWebVV && func.IsPlicsMobile2(arg))
                    {
                        Plicsmobile2Functions pm2Func = new Plicsmobile2Functions();
                        if (pm2Func.AccuStateVis(arg) && (pm2Func.AccuStateVisPossible(arg) != 0 || pm2Func.AccuStateVisAvailable(arg) != 0))
                            nextStep = new AssiStep("mailValVis", CurrentStep.No + 1, null, blockNo.ToString());
                        else nextStep = new AssiStep("mailTimePM2", CurrentStep.No + 1, null, blockNo.ToString());
                    }
                    else
                        nextStep = new AssiStep("mailTime", CurrentStep.No + 1, null, blockNo.ToString());
                    break;

                case "mailValue":
                case "mailTime":
                    bisR31 = arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt == 13;
                    // Example: file type 12 is not a content view, so the path finishes here. A
                    // listed file type that is neither web view nor SMS continues to mailContent.
                    if (isWebVV || !IsContentView() || (isSMS && bisR31))
                    {
                        nextStep = new AssiStep("mailFinal", CurrentStep.No + 1, null, blockNo.ToString());
                        nextStep.LastStep = true;
                    }
                    else
                    {
                        nextStep = new AssiStep("mailContent", CurrentStep.No + 1, null, blockNo.ToString());
                    }
                    break;
                // The visualisation page is reached only from the two PM2 web view branches and
                // always leads on to the PM2 time page.
                case "mailValVis":
                    nextStep = new AssiStep("mailTimePM2", CurrentStep.No + 1, null, blockNo.ToString());
                    break;

                // =============== Inhalt + Format ===============
                case "mailContent":
                    // Here bisR31 still holds the file-type-9 result from the top of the method,
                    // because this branch does not recompute it.
                    if (isSMS || bisR31 || !IsContentView())
                    {
                        nextStep = new AssiStep("mailFinal", CurrentStep.No + 1, null, blockNo.ToString());
                        nextStep.LastStep = true;
                    }
                    else
                    {
                        nextStep = new AssiStep("mailFormat", CurrentStep.No + 1, null, blockNo.ToString());
                    }
                    break;

                case "mailFormat":
                    nextStep = new AssiStep("mailFinal", CurrentStep.No + 1, null, blockNo.ToString());
                    nextStep.LastStep = true;
                    break;
                // Web view repeats the visualisation check used in mailValDiff. Every other case
                // goes straight to the PM2 time page.
                case "mailContentPM2":
                    if (isWebVV)
                    {
                        Plicsmobile2Functions pm2Func = new Plicsmobile2Functions();
                        if (pm2Func.AccuStateVis(arg) && (pm2Func.AccuStateVisPossible(arg) != 0 || pm2Func.AccuStateVisAvailable(arg) != 0))
                            nextStep = new AssiStep("mailValVis", CurrentStep.No + 1, null, blockNo.ToString());
                        else nextStep = new AssiStep("mailTimePM2", CurrentStep.No + 1, null, blockNo.ToString());
                    }
                    else nextStep = new AssiStep("mailTimePM2", CurrentStep.No + 1, null, blockNo.ToString());
                    break;
                case "mailTimePM2":
                    // Web view with MbModeSel 0 adds a storage page before the final page. Other
                    // web view cases, and non-content file types, finish here.
                    if (isWebVV || !IsContentView())
                    {
                        if (isWebVV && arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).ValueInt == 0)
                        {
                            nextStep = new AssiStep("mailMwStoragePM2", CurrentStep.No + 1, null, blockNo.ToString());
                        }
                        else
                        {
                            nextStep = new AssiStep("mailFinal", CurrentStep.No + 1, null, blockNo.ToString());
                            nextStep.LastStep = true;
                        }
                    }
                    else
                    {
                        // For a content-view file type without web view, SMS skips the format
                        // page.
                        if (isSMS)
                        {
                            nextStep = new AssiStep("mailFinal", CurrentStep.No + 1, null, blockNo.ToString());
                            nextStep.LastStep = true;
                        }
                        else
                        {
                            nextStep = new AssiStep("mailFormat", CurrentStep.No + 1, null, blockNo.ToString());
                        }
                    }
                    break;
                case "mailMwStoragePM2":
                    nextStep = new AssiStep("mailFinal", CurrentStep.No + 1, null, blockNo.ToString());
                    nextStep.LastStep = true;
                    break;
            }
            return nextStep;
        }

        /// <summary>
        /// Reports a constant 1 whatever the length of the chosen path, which can run to several
        /// steps.
        /// </summary>
        protected override int MaxSteps
        {
            get
            {
                return 1;
            }
        }

        // Abhängig vom aktuellen Step die entsprechenden Seiten erzeugen
        public override IPageInterface getPageControl()
        {
            // Each call builds a fresh page for the current step and increments the counter. A
            // step name with no case returns null.
            StepCnt++;
            switch (CurrentStep.Name)
            {
                case "eventType":
                    if (func.IsPlicsMobile2(arg))
                        return new MailEventTypePM2();
                    else
                        return new MailEventType();

                case "address":
                    return new MailAddress();

                case "mailTime":
                    return new MailTime();
                case "mailTimePM2":
                    return new MailTimePM2();

                case "mailValue":
                    // IsPlicsMobile is checked before IsPlicsMobile2, so a device matching both
                    // gets the PM page.
                    if (func.IsPlicsMobile(arg))
                        return new MailTriggerValuePM();
                    if (func.IsPlicsMobile2(arg))
                        return new MailTriggerValuePM2();
                    else
                        return new MailTriggerValue();
                case "mailValDiff":
                    if (func.IsPlicsMobile2(arg))
                        return new MailMeasValDiffPM2();
                    else
                        return new MailMeasValDiff();
                case "mailValVis":
                    return new MailTriggerValueVisPM2();
                // The content page depends on the device in the same order: PM first, then PM2,
                // then the default page.
                case "mailContent":
                    if (func.IsPlicsMobile(arg))
                        return new MailContentPM();
                    else if (func.IsPlicsMobile2(arg))
                        return new MailContentPM2();
                    else
                        return new MailContent();
                case "mailContentPM2":
                    return new MailContentPM2();
                case "mailFormat":
                    return new MailFormat();
                case "mailMwStoragePM2":
                    return new MailMwStoragePM2();
                case "mailFinal":
                    return new MetFinal();

                default:
                    return null;
            }
        }
        /// <summary>
        /// Returns true only for the listed MbFileType values. For example, 13 gives true, while
        /// 10, 12, 100 or 111 give false. Every branch that can lead to the content or format pages
        /// depends on this result.
        /// </summary>
        private bool IsContentView() // SMS, EMail, GTrendGND, GTrendXML, Webview
        {
            bool result = false;
            switch (arg.Variables.GetVariable("MbFileType", "MB", arg.BlockNo).ValueInt)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 11:
                case 13:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 30:
                case 40:
                case 41:
                case 60:
                case 61:
                case 63:
                case 64:
                    result = true;
                    break;
            }
            return result;
        }
    }
}
