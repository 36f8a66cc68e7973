using System.Collections.Generic;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// Group names, one Text per language. Group names use the Long limit, unlike parameter names.
    /// </summary>
    public class VerifyGroupName : List<Text>
    {
        //--------------------------------------------------------------------------------
        //#region Constructor/Destructor of VerifyGroupName Class
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Standard Constructor for VerifyGroupName Class
        /// </summary>
        public VerifyGroupName() : base()
        {
        }
        //--------------------------------------------------------------------------------
        //#endregion Constructor/Destructor of VerifyGroupName Class
        //--------------------------------------------------------------------------------
        
        //--------------------------------------------------------------------------------
        //#region Route Methodes of VerifyGroupName Class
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
        /// Appends DE and EN with empty text and a limit of 50 characters. A second call appends
        /// another pair.
        /// </summary>
        public void CreateDefaultLanguageItems()
        {
            Text txtDe = new Text(Text.enLanguage.DE, string.Empty, (int)Text.enCharacterLengths.Long);
            this.Add(txtDe);

            Text txtEn = new Text(Text.enLanguage.EN, string.Empty, (int)Text.enCharacterLengths.Long);
            this.Add(txtEn);
        }
        //--------------------------------------------------------------------------------
        //#endregion Route Methodes of VerifyGroupName Class
        //--------------------------------------------------------------------------------
    }
}
