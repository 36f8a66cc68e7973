using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// One verifiable parameter. It links to its group by GroupId and to an enumeration by EnumId,
    /// and carries multilingual names and long texts.
    /// </summary>
    public class VerifyParameter
    {
        //--------------------------------------------------------------------------------
        //#region Member Variables of Class VerifyParameter
        //--------------------------------------------------------------------------------

        /// <summary>
        /// Represents the unique ID of the parameter
        /// </summary>
        private string id;

        /// <summary>
        /// If true, the value cannot be changed.
        /// </summary>
        private bool freeze;

        /// <summary>
        /// optional shortname, which is displayed instead of the description text
        /// </summary>
        private string aliasName;

        /// <summary>
        /// describes the level for which the parameter relevant.
        /// possible levels are None - included in all verify-files
        /// - NoneSIL - included in all level SIL
        /// - SIL - included only in Level SIL
        /// </summary>
        private enVerifyLevel verifyLevel;
        
        /// <summary>
        /// describes the order in which the parameteres are displayed in a group
        /// </summary>
        private int orderNoInGroup;

        /// <summary>
        /// represents the Id of the ParameterGroup to which the item belongs 
        /// </summary>
        private string groupId;

        /// <summary>
        /// Saves the unique Id of the enumeration, if it's an enumeration
        /// </summary>
        private string enumId;

        /// <summary>
        /// name of the parameter in the suite, which should be set
        /// </summary>
        private string suiteParametername;

        /// <summary>
        /// List of Text Languages. represents the name of the evaluating value - for example "Device Tag!
        /// </summary>
        private VerifyParameterName verifyParameterName;

        /// <summary>
        /// List of Text Languages. optional Text to display long info text
        /// </summary>
        private VerifyLongText verifyLongText;

        //--------------------------------------------------------------------------------
        //#endregion Member Variables of Class VerifyParameter
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Enum of Class VerifyParameter
        //--------------------------------------------------------------------------------

        /// <summary>
        /// enum of possible verify levels
        /// </summary>
        public enum enVerifyLevel
        {
            /// <summary>
            /// None is the default given by the constructor, so a parameter with no level attribute
            /// falls into this level.
            /// </summary>
            None = 0,
            NoneSIL = 1,
            SIL = 2,
        }
        //--------------------------------------------------------------------------------
        //#endregion Enum of Class VerifyParameter
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Property Methodes of Class VerifyParameter
        //--------------------------------------------------------------------------------

        [XmlAttribute]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        [XmlAttribute]
        public bool Freeze
        {
            get { return freeze; }
            set { freeze = value; }
        }

        [XmlAttribute]
        public string SuiteParameterName
        {
            get { return suiteParametername; }
            set { suiteParametername = value; }
        }
        
        [XmlAttribute]
        public string AliasName
        {
            get { return aliasName; }
            set { aliasName = value; }
        }

        [XmlAttribute]
        public VerifyParameter.enVerifyLevel VerifyLevel
        {
            get { return verifyLevel; }
            set { verifyLevel = value; }
        }

        [XmlAttribute]
        public string GroupId
        {
            get { return groupId; }
            set { groupId = value; }
        }
        
        [XmlAttribute]
        public int OrderNoInGroup
        {
            get { return orderNoInGroup; }
            set { orderNoInGroup = value; }
        }

        [XmlAttribute]
        public string EnumId
        {
            get { return enumId; }
            set { enumId = value; }
        }

        public VerifyParameterName VerifyParameterName
        {
            get { return verifyParameterName; }
            set { verifyParameterName = value; }
        }

        public VerifyLongText VerifyLongText
        {
            get { return verifyLongText; }
            set { verifyLongText = value; }
        }

        //--------------------------------------------------------------------------------
        //#endregion Property Methodes of Class VerifyParameter
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Constructor/Destructor of Class VerifyParameter
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Initializes member variables of Class VerifyParameter
        /// </summary>
        public VerifyParameter()
        {
            // Every string starts as empty and never as null, so CompareTo and the lookups by id
            // or name can use == without a null check.
            id = string.Empty;
            freeze = false;
            aliasName = string.Empty;
            verifyLevel = enVerifyLevel.None;
            orderNoInGroup = 0;
            groupId = string.Empty;             
            enumId = string.Empty;
            suiteParametername = string.Empty;

            // Both text lists start empty. CreateDefaultLanguageItems has to be called to get the
            // DE and EN entries.
            verifyParameterName = new VerifyParameterName();
            verifyLongText = new VerifyLongText();
        }
        //--------------------------------------------------------------------------------
        //#endregion Constructor/Destructor of Class VerifyParameter
        //--------------------------------------------------------------------------------

        //--------------------------------------------------------------------------------
        //#region Route Methodes of Class VerifyParameter
        //--------------------------------------------------------------------------------
        /// <summary>
        /// Compares this instance of a VerifyParamter with a specified obj
        /// </summary>
        public bool CompareTo(VerifyParameter obj)
        {
            // Compares field by field and returns false at the first difference. obj must not be
            // null, because obj.Id is read without a check.
            if (this.id != obj.Id)
            {
                return false;
            }
            else if (this.freeze != obj.Freeze)
            {
                return false;
            }
            else if (this.aliasName != obj.aliasName)
            {
                return false;
            }
            else if (this.verifyLevel.ToString() != obj.VerifyLevel.ToString())
            {
                return false;
            }
            else if (this.orderNoInGroup.ToString() != obj.OrderNoInGroup.ToString())
            {
                return false;
            }
            else if (this.enumId != obj.EnumId)
            {
                return false;
            }
            else if (this.groupId != obj.GroupId)
            {
                return false;
            }
            else if (this.suiteParametername != obj.SuiteParameterName)
            {
                return false;
            } 
            else if (this.verifyParameterName.Count != obj.VerifyParameterName.Count)
            {
                return false;
            }
            else
            {
                // Safe to index obj here because the counts matched just above.
                for (int i = 0; i < this.verifyParameterName.Count; i++)
                {
                    if (this.verifyParameterName[i].Language.ToString() != obj.VerifyParameterName[i].Language.ToString())
                    {
                        return false;
                    }
                    
                    if (this.verifyParameterName[i].Textvalue != obj.VerifyParameterName[i].Textvalue)
                    {
                        return false;
                    }
                    if (this.verifyParameterName[i].MaxCharacterLen.ToString() != obj.VerifyParameterName[i].MaxCharacterLen.ToString())
                    {
                        return false;
                    }
                }
                // The long texts follow the same rule as the names: equal count, then an
                // element-wise check of language, text and maximum length.
                if (this.verifyLongText.Count != obj.VerifyLongText.Count)
                {
                    return false;
                }
                else
                {
                    for (int i = 0; i < this.verifyLongText.Count; i++)
                    {
                        if (this.verifyLongText[i].Language.ToString() != obj.VerifyLongText[i].Language.ToString())
                        {
                            return false;
                        }
                        
                        if (this.verifyLongText[i].Textvalue != obj.VerifyLongText[i].Textvalue)
                        {
                            return false;
                        }
                        if (this.verifyLongText[i].MaxCharacterLen.ToString() != obj.verifyLongText[i].MaxCharacterLen.ToString())
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
        }
        //--------------------------------------------------------------------------------
        //#endregion Route Methodes of Class VerifyParameter
        //--------------------------------------------------------------------------------
    }
}
