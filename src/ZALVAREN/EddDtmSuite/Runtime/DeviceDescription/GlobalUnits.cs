/*
 * Wraps a GlobalUnitCollection as a single root object; it starts with an empty collection that
 * callers fill or replace.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DeviceDescription
{
    public class GlobalUnits
    {
        private GlobalUnitCollection items;

        public GlobalUnitCollection Items
        { 
            get {
                return items;  
            }
            set {
                items = value;
            } 
        }

        public GlobalUnits()
        {
            items = new GlobalUnitCollection();
        }

    }
}
