/*
 * Holds nine FlowMcert dimensions of a TankDefinitionBase subtype, including slope, approach and
 * throat widths, hump height, notch angle and three crest values. It exposes them as XML
 * attributes and copies them to and from a TankDefinitionDto. Only the DTO methods and the setters
 * change state. Initialize and ChangeValues do nothing, and Calculate and Validate return true
 * without reading a field. The fields keep their default of zero until they are set or loaded.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public class TankDefinitionMcert : TankDefinitionBase
    {

        private double flowMcertSlope;

        private double flowMcertApproachWidth;

        private double flowMcertThroatWidth;

        private double flowMcertHumpHeight;

        private double flowMcertThroatLength;

        private double flowMcertNotchAngle;

        private double flowMcertCrestWidth;

        private double flowMcertCrestHeight;

        private double flowMcertCrestLength;

        public TankDefinitionMcert()
        {
            // Tags the instance through the inherited tankType field. All nine dimensions are left
            // at zero.
            this.tankType = TankTypes.TankMcert;
        }

        [System.Xml.Serialization.XmlAttribute()]
        public double FlowMcertSlope
        {
            get { return this.flowMcertSlope; }
            set { this.flowMcertSlope = value; }
        }


        [System.Xml.Serialization.XmlAttribute()]
        public double FlowMcertApproachWidth
        {
            get { return this.flowMcertApproachWidth; }
            set { this.flowMcertApproachWidth = value; }
        }


        [System.Xml.Serialization.XmlAttribute()]
        public double FlowMcertThroatWidth
        {
            get { return this.flowMcertThroatWidth; }
            set { this.flowMcertThroatWidth = value; }
        }


        [System.Xml.Serialization.XmlAttribute()]
        public double FlowMcertHumpHeight
        {
            get { return this.flowMcertHumpHeight; }
            set { this.flowMcertHumpHeight = value; }
        }


        [System.Xml.Serialization.XmlAttribute()]
        public double FlowMcertThroatLength
        {
            get { return this.flowMcertThroatLength; }
            set { this.flowMcertThroatLength = value; }
        }


        [System.Xml.Serialization.XmlAttribute()]
        public double FlowMcertNotchAngle
        {
            get { return this.flowMcertNotchAngle; }
            set { this.flowMcertNotchAngle = value; }
        }


        [System.Xml.Serialization.XmlAttribute()]
        public double FlowMcertCrestWidth
        {
            get { return this.flowMcertCrestWidth; }
            set { this.flowMcertCrestWidth = value; }
        }


        [System.Xml.Serialization.XmlAttribute()]
        public double FlowMcertCrestHeight
        {
            get { return this.flowMcertCrestHeight; }
            set { this.flowMcertCrestHeight = value; }
        }


        [System.Xml.Serialization.XmlAttribute()]
        public double FlowMcertCrestLength
        {
            get { return this.flowMcertCrestLength; }
            set { this.flowMcertCrestLength = value; }
        }


        /// <summary>
        /// Prepares nothing, so a later Calculate works on the fields exactly as set.
        /// </summary>
        public override void Initialize()
        {
        }

        /// <summary>
        /// Copies all nine fields in the same order SetSpecificDtoValues reads them back. A field
        /// added to only one of the two methods would be dropped on a DTO round trip.
        /// </summary>
        internal override void GetSpecificDtoValues(TankDefinitionDto dto)
        {
            dto.flowMcertSlope = flowMcertSlope;
            dto.flowMcertApproachWidth = flowMcertApproachWidth;
            dto.flowMcertThroatWidth = flowMcertThroatWidth;
            dto.flowMcertHumpHeight = flowMcertHumpHeight;
            dto.flowMcertThroatLength = flowMcertThroatLength;
            dto.flowMcertNotchAngle = flowMcertNotchAngle;
            dto.flowMcertCrestWidth = flowMcertCrestWidth;
            dto.flowMcertCrestHeight = flowMcertCrestHeight;
            dto.flowMcertCrestLength = flowMcertCrestLength;
        }

        /// <summary>
        /// Overwrites every field from the DTO, so any values set earlier through the properties
        /// are replaced.
        /// </summary>
        internal override void SetSpecificDtoValues(TankDefinitionDto dto)
        {
            flowMcertSlope = dto.flowMcertSlope;
            flowMcertApproachWidth = dto.flowMcertApproachWidth;
            flowMcertThroatWidth = dto.flowMcertThroatWidth;
            flowMcertHumpHeight = dto.flowMcertHumpHeight;
            flowMcertThroatLength = dto.flowMcertThroatLength;
            flowMcertNotchAngle = dto.flowMcertNotchAngle;
            flowMcertCrestWidth = dto.flowMcertCrestWidth;
            flowMcertCrestHeight = dto.flowMcertCrestHeight;
            flowMcertCrestLength = dto.flowMcertCrestLength;
        }

        /// <summary>
        /// Builds no table from the nine dimensions and always returns true.
        /// </summary>
        public override bool Calculate()
        {
            bool valid = true;

            return valid;
        }

        /// <summary>
        /// Always returns true, so a zero or negative dimension passes.
        /// </summary>
        public override bool Validate()
        {
            bool valid = true;

            return valid;
        }

        /// <summary>
        /// dFactor is ignored, so these dimensions keep their values when TankDefinitionLy-style
        /// scaling is applied.
        /// </summary>
        public override void ChangeValues(double dFactor)
        {

        }
    }
}
