using System;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// One language variant of a text together with its maximum character length. Nothing here
    /// enforces that length against Textvalue.
    /// </summary>
    public class Text
    {
       //--------------------------------------------------------------------------------
        //#region Member Variables of Class Text
        //--------------------------------------------------------------------------------
        private enLanguage language;
        private string text;
        private int maxCharacterLen;
        //--------------------------------------------------------------------------------
        //#endregion Member Variables of Class Text
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Enum of Class Text
        //--------------------------------------------------------------------------------
        public enum enCharacterLengths
        {
            /// <summary>
            /// The numbers are character counts: Short allows 19 characters and Long allows 50.
            /// </summary>
            Short = 19,
            Long = 50,
        }

        public enum enLanguage
        {
            /// <summary>
            /// The enum names DE and EN are what the German-text searches match against through
            /// ToString().ToUpper(). Renaming DE would silently break those searches.
            /// </summary>
            DE = 0,
            EN = 1,
        }
        //--------------------------------------------------------------------------------
        //#endregion Enum of Class Text
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Property Methodes of Class Text
        //--------------------------------------------------------------------------------
        [XmlAttribute]
        public enLanguage Language
        {
            get { return language; }
            set { language = value; }
        }

        [XmlAttribute]
        public string Textvalue
        {
            get { return text; }
            set { text = value; }
        }

        [XmlAttribute]
        public int MaxCharacterLen
        {
            get { return maxCharacterLen; }
            set { maxCharacterLen = value; }
        }
        //--------------------------------------------------------------------------------
        //#endregion Property Methodes of Class Text
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Constructor/Destructor of Class Text
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Standard constructor to initializes member variables of class Text
        /// </summary>
        public Text()
        {
            // The default is German, empty text and the Short limit. This is the state an element
            // gets when attributes are missing during deserialization.
            language = Text.enLanguage.DE;
            text = string.Empty;
            maxCharacterLen = (int)enCharacterLengths.Short;
        }
        /// <summary>
        /// Specific constructor to initializes member variables of class Text
        /// </summary>
        public Text(enLanguage language, string text, int maxLength)
        {
            // text is stored as passed in, so null is possible here, while the parameterless
            // constructor never produces it.
            this.language = language;
            this.text = text;
            this.maxCharacterLen = maxLength;
        }
        //--------------------------------------------------------------------------------
        //#endregion Constructor/Destructor of Class Text
        //--------------------------------------------------------------------------------
    }
}
