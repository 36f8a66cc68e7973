namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Events that trigger the echo curve storage (the value of its event trigger variable).
    /// </summary>
    public enum EchoEventTrigger
    {
        Failure = 0,
        Maintenance = 1,
        Failure_Maintenance = 2
    }
}
