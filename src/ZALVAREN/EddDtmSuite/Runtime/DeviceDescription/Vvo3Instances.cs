using System.Xml.Serialization;


namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    /// <summary>
    /// XML root wrapper that serializes the instance list as Vvo3Instance elements.
    /// </summary>
    public class Vvo3Instances
    {
        /// <summary>
        /// list of vvo3 instances
        /// </summary>
        [XmlArrayItem(typeof(Vvo3Instance))]
        public Vvo3InstanceCollection Items;

        /// <summary>
        /// standard conscturtor of class vvo3instances
        /// </summary>
        public Vvo3Instances()
        {
            // Created here so an empty or missing list deserializes to an empty collection.
            Items = new Vvo3InstanceCollection();
        }
    }
}
