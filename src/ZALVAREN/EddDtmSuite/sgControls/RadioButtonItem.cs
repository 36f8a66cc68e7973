namespace ZALVAREN.EddDtmSuite.sgControls
{
    /// <summary>
    /// Information object for VvoRadioButtonGroup
    /// </summary>
    public class RadioButtonItem
    {
        /// <summary>
        /// Plain values with no change notification; each item describes one button.
        /// </summary>
        public string Label { get; set; }

        public bool Enabled { get; set; }

        public string Id { get; set; }
    }
}
