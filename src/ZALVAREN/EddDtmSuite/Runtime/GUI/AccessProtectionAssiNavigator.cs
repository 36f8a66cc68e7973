/*
 * Drives the access-protection wizard as a one-step sequence. The constructor fixes the maximum
 * step count at one and keeps the argument's BlockNo as a string. getNextStep maps that string to
 * a named step marked as the last one, and getPageControl maps the current step's name back to the
 * page control that edits it. Block numbers 1 to 4 select the PIN, DTM operation, remote access
 * and web server pages.
 */
using System;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Navigator-Objekt für den Assistenten Zugriffsschutz
    /// </summary>
    public class AccessProtectionAssiNavigator : AssiNavigator
    {
        /// <summary>
        /// Maximale Anzahl an Schritten
        /// </summary>
        int maxSteps;
        /// <summary>
        /// Block number as text; it selects which single step the wizard shows.
        /// </summary>
        string protectionNo;
        /// <summary>
        /// Konstruktor
        /// </summary>
        public AccessProtectionAssiNavigator(DtmMethodArgument assiData, string assistentType) : base(assiData)
        {
            DtmMethodArgument assisteData = assiData;
            MetScanPrMethods func = DtmMethodsBase.GetFunctionsByNamespace(assisteData.Context.FunctionNameSpace) as MetScanPrMethods;
            picturePanelHeight = 200;
            labelId = "30091";
            // One step only, so the wizard ends after the page chosen by protectionNo.
            maxSteps = 1;
            protectionNo = assisteData.BlockNo.ToString();
        }

        /// <summary>
        /// Erzeuge den ersten Schritt
        /// </summary>
        /// <param name="assiData">Schritt-Daten</param>
        /// <returns>erster Schritt</returns>
        protected override AssiStep getFirstStep(Object assiData)
        {
            // The first step is the same as the next one, because the sequence has only one step.
            return getNextStep(assiData);
        }

        /// <summary>
        /// Erzeuge den nächsten Schritt
        /// </summary>
        /// <param name="assiData">Schritt-Daten</param>
        /// <returns>nächster Schritt</returns>
        protected override AssiStep getNextStep(Object assiData)
        {
            DtmMethodArgument arg = assiData as DtmMethodArgument;
            AssiStep retval = null;

            // Example: BlockNo 3 gives the step "dtmRemoteAccess", which getPageControl turns into
            // an AccessProtectionRemote page.
            switch (protectionNo)
            {
                case "1":
                    retval = new AssiStep("pin", 1,"");
                    break;
                case "2":
                    retval = new AssiStep("dtmOperation", 1,"");
                    break;
                case "3":
                    retval = new AssiStep("dtmRemoteAccess", 1,"");
                    break;
                case "4":
                    retval = new AssiStep("webServer", 1,"");
                    break;
            }
            // Marks the only step as the end of the wizard.
            retval.LastStep = true;
            return retval;
        }

        /// <summary>
        /// Maximale Anzahl an Schritten (-> Abbruch)
        /// </summary>
        protected override int MaxSteps
        {
            get { return maxSteps; }
        }

        /// <summary>
        /// Liefert Control für den Schrittinhalt
        /// </summary>
        /// <returns>Control für den Schrittinhalt</returns>
        public override IPageInterface getPageControl()
        {
            // Step names here must match those created in getNextStep; an unknown name yields
            // null.
            switch (CurrentStep.Name)
            {
                case "pin":
                    return new AccessProtectionPin();
                case "dtmOperation":
                    return new AccessProtectionDtm();
                case "dtmRemoteAccess":
                    return new AccessProtectionRemote();
                case "webServer":
                    return new AccessProtectionWeb();
                default:
                    return null;
            }
        }
    }
}
