namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System.Collections.Generic;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
    using ZALVAREN.EddDtmSuite.Runtime.Variables;
    using static ZALVAREN.EddDtmSuite.Runtime.Variables.InstanceVariables;

    /// <summary>
    /// Devicefunctionen für das Connect4 DTM
    /// </summary>
    public class Connect4Functions : DtmMethodsBase
    {
        /// <summary>
        /// Üperpfung ob eine Kommunikation möglich ist
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public bool CommunicationPossible(DtmMethodArgument arg)
        {
            // This returns the context value directly, so CommunicationNotPossible
            // always gives the opposite result.
            return arg.Context.CommunicationPossible;
        }

        /// <summary>
        /// Überprüfung ob keine Kommunikation mögöich ist
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public bool CommunicationNotPossible(DtmMethodArgument arg)
        {
            return !arg.Context.CommunicationPossible;
        }

        /// <summary>
        /// The numbers are the values stored for the selection; Primary is 1 and Secondary is 0, so
        /// the order of the list does not decide the stored value.
        /// </summary>
        public enum HartMasterModeSelection
        {
            Primary = 1,
            Secondary = 0
        }

        /// <summary>
        /// Liste der verfügbaren Mastermodi
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        [DtmFunction("Master Mode HART Kommunikation")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public SelectionList HartMasterModeList(DtmMethodArgument arg)
        {
            SelectionList ret = new SelectionList();
            // Primary comes first in the list; the texts come from the language dictionary.
            ret.Items.Add(new SelctionListItem((int)HartMasterModeSelection.Primary, arg.Dictionary.Text("UserB_sId_130925_162244")));
            ret.Items.Add(new SelctionListItem((int)HartMasterModeSelection.Secondary, arg.Dictionary.Text("UserB_sId_130925_162334")));

            return ret;
        }

        /// <summary>
        /// Endwert anpassen (wenn nötig)
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("PostEdit für HartScanAddrEnd")]
        [UsedVariables("HartScanAddrEnd,HartScanAddrStart")]
        [UsedFunctions("")]
        public void ChangeHartScanAddrEnd(DtmMethodArgument arg)
        {
            // After the end address is edited, an end below the start pulls the start down to it,
            // e.g. start 5 and new end 3 gives start 3.
            if (arg.Variables.GetVariable("HartScanAddrEnd").ValueInt < arg.Variables.GetVariable("HartScanAddrStart").ValueInt)
            {
                arg.Variables.GetVariable("HartScanAddrStart").ValueInt = arg.Variables.GetVariable("HartScanAddrEnd").ValueInt;
                arg.Variables.GetVariable("HartScanAddrStart").SetOfflineChanged();
            }
        }

        /// <summary>
        /// Startwert anpassen (wenn nötig)
        /// </summary>
        /// <param name="arg"></param>
        [DtmFunction("PostEdit für HartScanAddrStart")]
        [UsedVariables("HartScanAddrEnd,HartScanAddrStart")]
        public void ChangeHartScanAddrStart(DtmMethodArgument arg)
        {
            // After the start address is edited, a start above the end pushes the end up to it,
            // e.g. end 3 and new start 5 gives end 5, so start never ends up above end.
            if (arg.Variables.GetVariable("HartScanAddrEnd").ValueInt < arg.Variables.GetVariable("HartScanAddrStart").ValueInt)
            {
                arg.Variables.GetVariable("HartScanAddrEnd").ValueInt = arg.Variables.GetVariable("HartScanAddrStart").ValueInt;
                arg.Variables.GetVariable("HartScanAddrEnd").SetOfflineChanged();
            }
        }
    }
}
