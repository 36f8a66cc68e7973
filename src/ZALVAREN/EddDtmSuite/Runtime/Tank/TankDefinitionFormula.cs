/*
 * Holds the FlowLinFormula parameters of a TankDefinitionBase subtype as XML attributes and copies
 * them to and from a TankDefinitionDto. The two DTO methods are the only overrides that do work.
 * Initialize and ChangeValues leave every field as it is, and Calculate and Validate return true
 * without reading any field. The object therefore keeps whatever values were last set or loaded
 * from a DTO.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public class TankDefinitionFormula : TankDefinitionBase
    {

        private double flowLinFormulaFactorK;

        private double flowLinFormulaExponentExp;

        private double flowLinFormulaMinFlowHeight;

        private int flowLinFormulaFlowUnit;

        public TankDefinitionFormula()
        {
            // Tags the instance through the inherited tankType field.
            this.tankType = TankTypes.TankFormula;
        }

        [System.Xml.Serialization.XmlAttribute()]
        public double FlowLinFormulaFactorK
        {
            get { return this.flowLinFormulaFactorK; }
            set { this.flowLinFormulaFactorK = value; }
        }


        [System.Xml.Serialization.XmlAttribute()]
        public double FlowLinFormulaExponentExp
        {
            get { return this.flowLinFormulaExponentExp; }
            set { this.flowLinFormulaExponentExp = value; }
        }


        [System.Xml.Serialization.XmlAttribute()]
        public double FlowLinFormulaMinFlowHeight
        {
            get { return this.flowLinFormulaMinFlowHeight; }
            set { this.flowLinFormulaMinFlowHeight = value; }
        }


        [System.Xml.Serialization.XmlAttribute()]
        public int FlowLinFormulaFlowUnit
        {
            get { return this.flowLinFormulaFlowUnit; }
            set { this.flowLinFormulaFlowUnit = value; }
        }

        internal override void GetSpecificDtoValues(TankDefinitionDto dto)
        {
            // Copies the same four fields, in the same pairing, that SetSpecificDtoValues reads
            // back. A parameter added to one method but not the other would be lost on a DTO round
            // trip.
            dto.flowLinFormulaFactorK = this.flowLinFormulaFactorK;
            dto.flowLinFormulaExponentExp = this.flowLinFormulaExponentExp;
            dto.flowLinFormulaMinFlowHeight = this.flowLinFormulaMinFlowHeight;
            dto.flowLinFormulaFlowUnit = this.flowLinFormulaFlowUnit;
        }

        internal override void SetSpecificDtoValues(TankDefinitionDto dto)
        {
            this.flowLinFormulaFactorK = dto.flowLinFormulaFactorK;
            this.flowLinFormulaExponentExp = dto.flowLinFormulaExponentExp;
            this.flowLinFormulaMinFlowHeight = dto.flowLinFormulaMinFlowHeight;
            this.flowLinFormulaFlowUnit = dto.flowLinFormulaFlowUnit;
        }

        public override void Initialize()
        {

        }

        /// <summary>
        /// Builds no table and returns true, so the inherited table state stays as it was.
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
        /// Unlike TankDefinitionLy, scaling does not touch these parameters, so
        /// FlowLinFormulaMinFlowHeight keeps its value when dFactor is applied.
        /// </summary>
        public override void ChangeValues(double dFactor)
        {

        }

    }
}
