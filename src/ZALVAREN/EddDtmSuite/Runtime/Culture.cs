namespace ZALVAREN.EddDtmSuite.Runtime
{
    /// <summary>
    /// Language ids (LCID) the DTM falls back to.
    /// </summary>
    public static class Culture
    {
        /// <summary>
        /// en-US, the language used when a requested language is not known.
        /// </summary>
        public const int englishCulture = 1033;
    }
}
