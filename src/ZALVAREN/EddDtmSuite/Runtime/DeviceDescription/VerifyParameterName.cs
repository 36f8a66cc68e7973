using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Parameter display names, one Text per language. Duplicate languages are not prevented, and
    /// lookups return the first match.
    /// </summary>
    public class VerifyParameterName : List<Text>
    {
        //--------------------------------------------------------------------------------
        //#region Constructor/Destructor of VerifyParameterName Class
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Standard Constructor for VerifyParamterName Class
        /// </summary>
        public VerifyParameterName() : base()
        {

        }
        //--------------------------------------------------------------------------------
        //#endregion Constructor/Destructor of VerifyParameterName Class
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Route Methodes of VerifyParameterName Class
        //--------------------------------------------------------------------------------

        // gets the reference of the text instance of the specified language. If the language
        // does not exits null will returned.
        public Text GetItemByLanguage(Text.enLanguage lan)
        {
            // Linear search that returns the first entry with the language, or null when the list
            // has no entry for it.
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
        /// Appends DE and EN with empty text and the Short limit of 19 characters. Calling it twice
        /// adds duplicates, which GetItemByLanguage then hides behind the first pair.
        /// </summary>
        public void CreateDefaultLanguageItems()
        {
            Text txtDe = new Text(Text.enLanguage.DE, string.Empty, (int)Text.enCharacterLengths.Short);
            this.Add(txtDe);

            Text txtEn = new Text(Text.enLanguage.EN, string.Empty, (int)Text.enCharacterLengths.Short);
            this.Add(txtEn);
        }
        //--------------------------------------------------------------------------------
        //#endregion Route Methodes of VerifyParameterName Class
        //--------------------------------------------------------------------------------
    }
}
