/*
 * Describes one block parameter as a name, a default value kept as text and a device-type list,
 * and implements INamedItem through its Name property. The block definitions create these objects
 * and add them in order to their collections.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;

    /// <summary>
    /// Definiert einen Blockparamter
    /// </summary>
    public class BlockParameter : INamedItem
    {
        #region Felder

        /// <summary>
        /// Blockparamtername
        /// </summary>
        private string name;

        /// <summary>
        /// Standardwert
        /// </summary>
        private string defaultValue;

        /// <summary>
        /// Gerätetypen
        /// </summary>
        private string deviceTypes;

        #endregion

        #region Konstruktoren

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="name">Name des Blockparameters</param>
        /// <param name="defaultValue">Standardwert</param>
        public BlockParameter(string name, string defaultValue)
        {
            this.name = name;
            this.defaultValue = defaultValue;
            // Without a device-type list the field is set to "*". The block definitions use this
            // two-argument form for entries that need no list.
            this.deviceTypes = "*"; // default...
        }

        /// <summary>
        /// Konstruktor: neuer Konstruktor mit Gerätetypauswahl vom Block
        /// </summary>
        /// <param name="name">Name des Blockparameters</param>
        /// <param name="defaultValue">Standardwert</param>
        public BlockParameter(string name, string defaultValue, string deviceTypes)
        {
            this.name = name;
            this.defaultValue = defaultValue;
            // The list is stored as given. The block definitions pass semicolon-separated numbers
            // such as "140;160;340;360;840;860", or a single one such as "391".
            this.deviceTypes = deviceTypes;
        }

        #endregion

        #region Eigenschaften

        /// <summary>
        /// All three properties have setters, so name, default and device types can still change
        /// after the parameter is added to a collection.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Values stay strings, for example "-1" or "255", and no number conversion happens here.
        /// </summary>
        public string DefaultValue
        {
            get
            {
                return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }

        public string DeviceTypes
        {
            get
            {
                return deviceTypes;
            }
            set
            {
                deviceTypes = value;
            }
        }

        #endregion
    }
}
