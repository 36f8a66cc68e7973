using System.Xml.Serialization;

namespace VendorSpecifics
{
	public class ProgId
	{
        private DtmProgIds dtmProgIds;
		private string progId;
		private string vendorName;

		public ProgId(string compatibleId)
		{
            this.progId = compatibleId;
           
            VendorSpecifics vsInstance = VendorSpecifics.GetInstance();
            this.vendorName = vsInstance.VendorName;
            this.dtmProgIds = vsInstance.DtmProgIds;
        }

		internal ProgId(string compatibleId, VendorSpecifics vsInstance)
		{
            this.progId = compatibleId;
            this.vendorName = vsInstance.VendorName;            
            this.dtmProgIds = vsInstance.DtmProgIds;
         }

		public string Id
		{
			get { return this.progId; }
		}

		/// <summary>
		/// Each Device has a family name, that can be used to create display names or to create names
		/// for view libraries, ...
        /// only valid for 3G devices!
		/// </summary>
		public string FamilyName
		{
            get
            {
                // Falls back to an empty string when no DtmProgId entry matches this id, instead
                // of returning null.
                if (this.dtmProgIds == null || this.dtmProgIds.DtmProgIdCols == null)
                    return string.Empty;

                DtmProgId dtmProgId = this.dtmProgIds.DtmProgIdCols.GetItemByProgId(this.progId);
                if (dtmProgId == null)
                    return string.Empty;

                 return dtmProgId.FamilyName;
            }
         }

		public string VendorName
		{
            get { return this.vendorName; }
        }
	}
}
