/*
 * Holds one flume's data, read from XML attributes as text with '.' as the decimal point: two
 * names, a flow coefficient per flow unit, an exponent, and minimum heights in metres and feet.
 * SelectUnit must be called first to pick the coefficient and minimum height for a flow unit.
 * Until then the defaults are coefficient 1.0, minimum height 0 and unit LpS. Name and Formula
 * switch on the same selected unit and swap '.' for the local decimal separator. FlowValue and
 * CalcLinTable build a new FlowCalculator on each call from the selected coefficient and the
 * parsed exponent.
 */
using System;
using System.Xml.Serialization;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{
    public class Flume
    {
        private string decimalCharacter;
        public Flume()
        {
            // The separator is read once, when the object is built; Name, Formula and localize all
            // replace '.' with it.
            decimalCharacter = SystemProperties.NumberDecimalSeparator();
        }

        [XmlAttribute]
        public string _nameUS;

        [XmlAttribute]
        public string _nameSI;

        /// <summary>
        /// There is one coefficient string per flow unit handled in SelectUnit. Each is parsed with
        /// DoubleParse only when its unit is selected.
        /// </summary>
        [XmlAttribute]
        public string _k_lps;

        [XmlAttribute]
        public string _k_cmph;

        [XmlAttribute]
        public string _k_cfps;

        [XmlAttribute]
        public string _k_gpm;

        [XmlAttribute]
        public string _k_mgpd;

        [XmlAttribute]
        public string _exp;

        /// <summary>
        /// The metre value is used for LpS and CMpH, the foot value for CFpS, GpM and MGpD.
        /// </summary>
        [XmlAttribute]
        public string _hmin_m;

        [XmlAttribute]
        public string _hmin_ft;

        private double selK = 1.0;
        private double selMinHeight = 0;
        private FlowUnit selFlowUnit = FlowUnit.LpS;

        public void SelectUnit(FlowUnit selFlowUnit)
        { 
            this.selFlowUnit = selFlowUnit;
            // For a FlowUnit value with no case here, selFlowUnit still changes, but selK and
            // selMinHeight keep their previous values.
            switch (selFlowUnit)
            {                
                    case FlowUnit.LpS:
                        selK = DtmMethodsBase.DoubleParse(_k_lps);
                        selMinHeight = DtmMethodsBase.DoubleParse(_hmin_m);
                        break;

                    case FlowUnit.CMpH:
                        selK = DtmMethodsBase.DoubleParse(_k_cmph);
                        selMinHeight = DtmMethodsBase.DoubleParse(_hmin_m);
                        break;
                case FlowUnit.CFpS:
                        selK = DtmMethodsBase.DoubleParse(_k_cfps);
                        selMinHeight = DtmMethodsBase.DoubleParse(_hmin_ft);
                        break;

                    case FlowUnit.GpM:
                        selK = DtmMethodsBase.DoubleParse(_k_gpm);
                        selMinHeight = DtmMethodsBase.DoubleParse(_hmin_ft);
                        break;

                    case FlowUnit.MGpD:
                        selK = DtmMethodsBase.DoubleParse(_k_mgpd);
                        selMinHeight = DtmMethodsBase.DoubleParse(_hmin_ft);
                        break;
                 }
        }

        public string Name
        {
            get
            {
                switch (selFlowUnit)
                {
                    case FlowUnit.LpS:
                    case FlowUnit.CMpH:
                        return _nameSI.Replace(".",decimalCharacter);

                    case FlowUnit.GpM:
                    case FlowUnit.MGpD:
                    case FlowUnit.CFpS:
                        return _nameUS.Replace(".", decimalCharacter);
                }
                // This is reached only for a unit that neither SI nor US case lists.
                return "?";
            }
        }

        public double MinHeight
        {
            get
            {
                return selMinHeight;
            }

        }

        public string Formula
        {
            get
            {
                // Stays empty for an unlisted unit. For example, _k_lps "0.5" and _exp "1.5" with
                // a comma separator give "0,5 x h^1,5".
                string ausgabe = "";

                switch (selFlowUnit)
                {
                    case FlowUnit.LpS:
                        ausgabe = this.localize(_k_lps) + " x h^" + this.localize(_exp);
                        break;
                    case FlowUnit.CMpH:
                        ausgabe = this.localize(_k_cmph) + " x h^" + this.localize(_exp);
                        break;
                    case FlowUnit.CFpS:
                        ausgabe = this.localize(_k_cfps) + " x h^" + this.localize(_exp);
                        break;
                    case FlowUnit.GpM:
                        ausgabe = this.localize(_k_gpm) + " x h^" + this.localize(_exp);
                        break;
                    case FlowUnit.MGpD:
                        ausgabe = this.localize(_k_mgpd) + " x h^" + this.localize(_exp);
                        break;
                }
                return ausgabe;
            }
        }

        public double FlowValue(double h)
        {
            // The calculator is rebuilt on every call, so a later SelectUnit takes effect at once.
            FlowCalculator flowcalculator = new FlowCalculator(selK, DtmMethodsBase.DoubleParse(_exp));
            return flowcalculator.FlowValue(h);
        }


        public FlowCalculator.CalculationResult CalcLinTable(double height100, out double[] heightPercent, out double[] linPercent)
        {
            FlowCalculator flowcalculator = new FlowCalculator(selK, DtmMethodsBase.DoubleParse(_exp));
            // The minimum height passed here is in metres or feet, depending on the selected unit.
            return flowcalculator.CalcLinTable(height100, selMinHeight, out heightPercent, out linPercent);
        }

        private string localize(string num)
        {
            return num.Replace(".", decimalCharacter);
        }

    }
}
