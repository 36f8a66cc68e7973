/*
 * Holds the flume definitions read from an XML file and supplies selection lists for choosing a
 * flume by index and a flow unit that fits a height unit.
 */
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;

namespace ZALVAREN.EddDtmSuite.Runtime.Tank
{    
    public class FlowChannelList
    {
        public Flume[] Flumes;

        public FlowChannelList()
        {
            Flumes = new Flume[0];                         
        }

        public void SelectUnit(FlowUnit selFlowUnit)
        {
            for (int i = 0; i < Flumes.Length; i++)
                Flumes[i].SelectUnit(selFlowUnit);
        }

        public static FlowChannelList CreateFromFile(string fileName)
        {            
            // After a successful load, every flume is switched to FlowUnit.LpS; a null result is
            // passed back unchanged.
            FlowChannelList flowChannelList = (FlowChannelList) GenericSerialization.ReadObjectFromXml(fileName, typeof(FlowChannelList));
            if (flowChannelList != null)
                flowChannelList.SelectUnit(FlowUnit.LpS);
            return flowChannelList;
        }

        public SelectionList FlowUnitList(HeightUnit heightUnit)
        {
            UnitList ul = new UnitList(UnitList.Table.HART);
            SelectionList flowUnitList = new SelectionList();

            // Metre heights offer LpS and CMpH, and feet offer CFpS, GpM and MGpD; any other
            // height unit yields an empty list. Each item's value is the unit's enum number, and
            // its text comes from the HART unit table.
            switch (heightUnit)
            {
                case HeightUnit.m:                    
                    flowUnitList.Items.Add(new SelctionListItem((int)FlowUnit.LpS, ul.Unit((int)FlowUnit.LpS)));
                    flowUnitList.Items.Add(new SelctionListItem((int)FlowUnit.CMpH, ul.Unit((int)FlowUnit.CMpH)));
                    break;
                case HeightUnit.ft:
                    flowUnitList.Items.Add(new SelctionListItem((int)FlowUnit.CFpS, ul.Unit((int)FlowUnit.CFpS)));
                    flowUnitList.Items.Add(new SelctionListItem((int)FlowUnit.GpM, ul.Unit((int)FlowUnit.GpM)));
                    flowUnitList.Items.Add(new SelctionListItem((int)FlowUnit.MGpD, ul.Unit((int)FlowUnit.MGpD)));
                    break;
            }            
            return flowUnitList;
        }

        public SelectionList FlumeSelectionList()
        {
            SelectionList flumeList = new SelectionList();

            for (int i = 0; i < Flumes.Length; i++)
            {
                // Item values are array indexes, so a selected value indexes Flumes directly.
                flumeList.Items.Add(new SelctionListItem(i, Flumes[i].Name));
            }
            return flumeList;
        }
    }
}
