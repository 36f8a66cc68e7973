using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Long info texts of a parameter, one Text per language. This is the same shape as
    /// VerifyParameterName but uses the Long limit.
    /// </summary>
    public class VerifyLongText : List<Text>
    {
        //--------------------------------------------------------------------------------
        //#region Constructor/Destructor of VerifyLongText Class
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Standard Constructor for VerifyLongText Class
        /// </summary>
        public VerifyLongText() : base()
        {
        }
        //--------------------------------------------------------------------------------
        //#endregion Constructor/Destructor of VerifyLongText Class
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Route Methodes of VerifyLongText Class
        //--------------------------------------------------------------------------------

        // gets the reference of the text instance of the specified language. If the language
        // does not exits null will returned.
        public Text GetItemByLanguage(Text.enLanguage lan)
        {
            // Returns the first entry with the requested language, or null when the list has none.
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].Language == lan)
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Appends DE and EN with empty text and the Long limit of 50 characters. Repeated calls
        /// append duplicates, because no existing entries are checked.
        /// </summary>
        public void CreateDefaultLanguageItems()
        {
            Text txtDe = new Text(Text.enLanguage.DE, string.Empty, (int)Text.enCharacterLengths.Long);
            this.Add(txtDe);

            Text txtEn = new Text(Text.enLanguage.EN, string.Empty, (int)Text.enCharacterLengths.Long);
            this.Add(txtEn);
        }
        //--------------------------------------------------------------------------------
        //#endregion Route Methodes of VerifyLongText Class
        //--------------------------------------------------------------------------------
    }
}
