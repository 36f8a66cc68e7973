/*
 * Stores the FlowIsco parameters of a TankDefinitionBase subtype: a flume-type list index, a
 * flow-unit code, a minimum height and a formula string. It exposes them as XML attributes and
 * copies them to and from a TankDefinitionDto. The four lifecycle overrides change nothing, and
 * Calculate and Validate always report true. Only the DTO copy and the property setters change
 * state.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public class TankDefinitionIsco : TankDefinitionBase
    {

        private int flowIscoFlumeTypeList;

        private int flowIscoFlowUnit;

        private double flowIscoMinHeight;

        /// <summary>
        /// Stays null until it is set or loaded from a DTO, because the constructor assigns only
        /// tankType.
        /// </summary>
        private string flowIscoFormula;

        public TankDefinitionIsco()
        {
            this.tankType = TankTypes.TankIsco;
        }

        [System.Xml.Serialization.XmlAttribute()]
        public int FlowIscoFlumeTypeList
        {
            get { return this.flowIscoFlumeTypeList; }
            set { this.flowIscoFlumeTypeList = value; }
        }


        [System.Xml.Serialization.XmlAttribute()]
        public int FlowIscoFlowUnit
        {
            get { return this.flowIscoFlowUnit; }
            set { this.flowIscoFlowUnit = value; }
        }


        [System.Xml.Serialization.XmlAttribute()]
        public double FlowIscoMinHeight
        {
            get { return this.flowIscoMinHeight; }
            set { this.flowIscoMinHeight = value; }
        }


        [System.Xml.Serialization.XmlAttribute()]
        public string FlowIscoFormula
        {
            get { return this.flowIscoFormula; }
            set { this.flowIscoFormula = value; }
        }


        public override void Initialize()
        {
        }

        /// <summary>
        /// Builds no table from the FlowIsco fields and always returns true.
        /// </summary>
        public override bool Calculate()
        {
            bool valid = true;

            return valid;
        }

        public override bool Validate()
        {
            bool valid = true;

            return valid;
        }

        /// <summary>
        /// dFactor is ignored, so FlowIscoMinHeight keeps its value when other tank types scale
        /// their lengths.
        /// </summary>
        public override void ChangeValues(double dFactor)
        {

        }

        internal override void GetSpecificDtoValues(TankDefinitionDto dto)
        {
            // Mirrors SetSpecificDtoValues field for field. The formula string is copied by
            // reference.
            dto.flowIscoFlumeTypeList = this.flowIscoFlumeTypeList;
            dto.flowIscoFlowUnit = this.flowIscoFlowUnit;
            dto.flowIscoMinHeight = this.flowIscoMinHeight;
            dto.flowIscoFormula = this.flowIscoFormula;
        }

        internal override void SetSpecificDtoValues(TankDefinitionDto dto)
        {
            this.flowIscoFlumeTypeList = dto.flowIscoFlumeTypeList;
            this.flowIscoFlowUnit = dto.flowIscoFlowUnit;
            this.flowIscoMinHeight = dto.flowIscoMinHeight;
            this.flowIscoFormula = dto.flowIscoFormula;
        }
    }
}
