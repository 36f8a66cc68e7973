namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// The step counts a quick setup navigator hands its pages ("step n of m"); the Bar80 pages read them through this,
    /// under SetupAssiNavigatorBar80 and, as the FMCW pages derived from them, under SetupAssiNavigatorFmcw.
    /// </summary>
    public interface ISetupAssiNavigator
    {
        int MaxStep { get; }
        int CurrentStep { get; }
        string CurrentPageInfo { get; }
    }
}
