namespace ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr
{
    /// <summary>
    /// Assistants started from the plicsMobile 2 pages; the number goes with "StartAssistent".
    /// </summary>
    public static class Assistent
    {
        public enum AssistentMs2TyoeList { AuthentificationBlePinPm2, AuthentificationPskPm2 }
    }
}
