namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
    /// <summary>
    /// Picture files (relative to the DTM path) shown by pages that name them directly.
    /// </summary>
    public static class PictureNames
    {
        public const string MODBUS_VALUE = @"Bitmaps\Pages\PgMETxxx_MV_Modbus.png";
    }
}
