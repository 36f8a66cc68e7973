namespace DtmLib
{
    /// <summary>A trend recorded by a device.</summary>
    public class Trend
    {
    }

    /// <summary>The history blocks of a device.</summary>
    public class HistoryBlocks
    {
    }
}
