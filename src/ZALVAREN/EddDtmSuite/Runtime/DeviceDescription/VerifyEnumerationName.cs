using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Per-language names of an enum item. The German-text search in VerifyEnumCollection reads its
    /// DE entry.
    /// </summary>
    public class VerifyEnumerationName : List<Text>
    {
        //--------------------------------------------------------------------------------
        //#region Constructor/Destructor of VerifyEnumerationName Class
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Standard Constructor for VerifyEnumerationName Class
        /// </summary>
        public VerifyEnumerationName() : base()
        {
        }
        //--------------------------------------------------------------------------------
        //#endregion Constructor/Destructor of VerifyEnumerationName Class
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Route Methodes of VerifyEnumerationName Class
        //--------------------------------------------------------------------------------

        // gets the reference of the text instance of the specified language. If the language
        // does not exits null will returned.
        public Text GetItemByLanguage(Text.enLanguage lan)
        {
            // Returns the first entry with the requested language, or null when none exists.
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
        /// Appends DE and EN with empty text and a limit of 19 characters. It is not guarded
        /// against repeated calls.
        /// </summary>
        public void CreateDefaultLanguageItems()
        {
            Text txtDe = new Text(Text.enLanguage.DE, string.Empty, (int)Text.enCharacterLengths.Short);
            this.Add(txtDe);

            Text txtEn = new Text(Text.enLanguage.EN, string.Empty, (int)Text.enCharacterLengths.Short);
            this.Add(txtEn);
        }
        //--------------------------------------------------------------------------------
        //#endregion Route Methodes of VerifyEnumerationName Class
        //--------------------------------------------------------------------------------

    }
}
