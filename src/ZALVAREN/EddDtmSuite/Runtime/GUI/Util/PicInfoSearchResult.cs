namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    /// <summary>
    /// Results of PictureGenerator.loadPicInfo: 1 when no label infos exist for the picture,
    /// 2 when the (legacy) label infos were loaded and translated.
    /// </summary>
    public static class PicInfoSearchResult
    {
        public const int NotFound = 1;
        public const int FoundLegancyPicInfo = 2;
    }

    /// <summary>
    /// The same results as an enum: happyPath means the label infos were found.
    /// </summary>
    public enum FileError
    {
        notFound = PicInfoSearchResult.NotFound,
        happyPath = PicInfoSearchResult.FoundLegancyPicInfo
    }
}
