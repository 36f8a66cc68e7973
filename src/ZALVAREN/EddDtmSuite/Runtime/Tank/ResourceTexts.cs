namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    /// <summary>
    /// Text ids of the tank validation messages. The validation code hands the id (taken by
    /// nameof) to ErrorMessage; the editor looks the text up in the dictionary.
    /// </summary>
    public static class ResourceTexts
    {
        public static class Root
        {
            public const string Roland_sId_151013_103202 = nameof(Roland_sId_151013_103202);
            public const string Roland_sId_151013_105158 = nameof(Roland_sId_151013_105158);
            public const string Roland_sId_151013_110824 = nameof(Roland_sId_151013_110824);
            public const string Roland_sId_151013_110844 = nameof(Roland_sId_151013_110844);
            public const string Roland_sId_151013_111712 = nameof(Roland_sId_151013_111712);
            public const string Roland_sId_151013_154942 = nameof(Roland_sId_151013_154942);
            public const string DammR_sId_180918_095835 = nameof(DammR_sId_180918_095835);
        }
    }
}
