namespace ZALVAREN.EddDtmSuite.sgControls
{
    /// <summary>
    /// A control whose height follows its content. When UseAutoLabelHeight is set, the page calls
    /// RecalcLayout and then sizes the control to RequiredHeight.
    /// </summary>
    public interface IControlSize
    {
        int RequiredHeight { get; }

        bool UseAutoLabelHeight { get; }
    }
}
