using System;
using System.Linq;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.FdtInterface;

namespace ZALVAREN.EddDtmSuite.Runtime
{
    public class FdtChildFunctions
    {
        //
        // Child device ids.
        //
        /// <summary>
        /// Vegatel PLICS RADIO C61.
        /// </summary>
        private const String PLICSRADIO_C61 = "160661";

        /// <summary>
        /// Vegatel PLICS RADIO C62.
        /// </summary>
        private const String PLICSRADIO_C62 = "160662";

        /// <summary>
        /// VEGAMET 624.
        /// </summary>
        private const String VEGAMET_624 = "160624";

        /// <summary>
        /// VEGAMET 625.
        /// </summary>
        private const String VEGAMET_625 = "160625";

        /// <summary>
        /// VEGAMET S&amp;L 391.
        /// </summary>
        private const String VEGAMET_391_SIL = "161391";

        /// <summary>
        /// VEGAMET 391.
        /// </summary>
        private const String VEGAMET_391 = "160391";
        
        /// <summary>
        /// VEGASCAN 693.
        /// </summary>
        private const String VEGASCAN_693 = "160693";

        /// <summary>
        /// PLICSMOBILE 80 series.
        /// </summary>
        private const String PLICSMOBILE_80_SERIES = "160763";

        /// <summary>
        /// VEGALOG.
        /// </summary>
        private const String VEGALOG = "110571";

        /// <summary>
        /// COM558.
        /// </summary>
        private const String COM558 = "120558";

        #region Device related validations
        /// <summary>
        /// For a C62 parent only one child per system tag is allowed, and it must have sub-device
        /// id 170621; any other parent accepts only children with a known sensor type.
        /// </summary>
        public static bool ValidateAddChildMet(string channelId, string childSystemTag, DtmContext context)
        {
            bool valid = true;

            if (context.DeviceTypeId == PLICSRADIO_C62)
            {
                FdtChildList childList = new FdtChildList(context.DtmSystemTag, channelId, context);
                if (childList.ChildCount(childSystemTag) != 0)
                {
                    valid = false;
                }
                else
                {
                    ChildDtm child = new ChildDtm(childSystemTag, context, false, false);
                    if (child.SubDevId != "170621")
                    {
                        valid = false;
                    }
                }
            }
            else
            {
                ChildDtm child = new ChildDtm(childSystemTag, context, false, false);
                int sensor = MetScanPrMethods.GetSensortypeForDeviceTypeIdMet(child.ManuId, child.DevId, child.Name);

                if (sensor == 0)
                {
                    valid = false;
                }
            }
            return valid;
        }

        /// <summary>
        /// Validate if child device can be connected on plics radio.
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="childSystemTag"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public static bool ValidateAddChildPlicsRadio(string channelId, string childSystemTag, DtmContext context)
        {
            bool valid = true;

            ChildDtm child = new ChildDtm(childSystemTag, context, false, false);
            // Parent ids 170621 and 170611 accept only children with sub-device id 170620 or
            // 170610; those two accept any child with a known sensor type; any other parent
            // accepts every child.
            switch (context.DeviceTypeId)
            {
                case "170621":
                case "170611":
                    if (child.SubDevId != "170620" && child.SubDevId != "170610")
                        valid = false;
                    break;
                case "170620":
                case "170610":
                    int sensor = MetScanPrMethods.GetSensortypeForDeviceTypeIdMet(child.ManuId, child.DevId, child.Name);

                    if (sensor == 0)
                    {
                        valid = false;
                    }
                    break;
            }
            return valid;
        }

        /// <summary>
        /// Validation on adding child for BLE
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="childSystemTag"></param>
        /// <param name="context"></param>
        /// <returns>return true if it fulfill prerequisite else false</returns>
        public static bool ValidateAddChildBle(string channelId, string childSystemTag, DtmContext context)
        {
            bool valid = true;
            ChildDtm child = new ChildDtm(childSystemTag, context, false, false);
            // Every child is accepted, whatever the parent id.
            switch (context.DeviceTypeId)
            {
                case "160765":
                    break;
                case "160766":
                    break;
            }

            return valid;
        }

        /// <summary>
        /// Validation on adding child for ethernet adapter
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="childSystemTag"></param>
        /// <param name="context"></param>
        /// <returns>return true if it fulfill prerequisite else false</returns>
        public static bool ValidateAddChildEthernet(string channelId, string childSystemTag, DtmContext context)
        {
            ChildDtm child = new ChildDtm(childSystemTag, context, false, false);
            bool valid = false;

            // A child is accepted if it is one of the listed legacy ids or requires the listed
            // protocol; everything else is refused.
            if (IsValidLegacyDevice(child))
            {
                valid = true;
            }
            else if (child.RequiresProtocols(new string[] { "414779C7-2A5C-4442-A013-C34726B0CB56" }))
            {
                valid = true;
            }

            return valid;
        }

        /// <summary>
        /// Checks legacy devices, which don't support any communication protocol.
        /// </summary>
        /// <param name="child">Device to check.</param>
        /// <returns>True if the device is valid.</returns>
        private static bool IsValidLegacyDevice(ChildDtm child)
        {
            bool isValidLegacyDevice = false;
            String[] legacyDeviceIds = { PLICSRADIO_C61, PLICSRADIO_C62, VEGAMET_624, VEGAMET_625, VEGAMET_391_SIL, 
                                           VEGAMET_391, VEGASCAN_693, PLICSMOBILE_80_SERIES, VEGALOG, COM558 };

            // Check DevId. In some cases, this is the Parent DevId.
            if (legacyDeviceIds.Contains(child.DevId))
            {
                isValidLegacyDevice = true;
            }
            // Check SubDevId to get child DevId.
            else if (legacyDeviceIds.Contains(child.SubDevId))
            {
                isValidLegacyDevice = true;
            }

            return isValidLegacyDevice;
        }

        #endregion
    }
}
