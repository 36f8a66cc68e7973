/*
 * Sets up and steps through a three-step wizard for one measurement point. The constructor loads
 * the page definitions. When started as "StartNewC62MstAssistent", it also activates the point and
 * writes offline-changed values for the alarm selection, the EB sensor blocks and the FB tag.
 * getFirstStep hands off to getNextStep, which maps the current step name to the next step: ""
 * leads to inputSelection, then tag, then C662Final, which is marked last. getPageControl picks
 * the control from the current step's name. Each call recomputes the FB block number from mstNo,
 * which the constructor sets once.
 */
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.All;
using ZALVAREN.EddDtmSuite.Runtime.GUI.PageUc.MetScanPr;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  /// <summary>
  /// Summary description for C62ApplAssiNavigator.
  /// </summary>
  public class C62ApplAssiNavigator : AssiNavigator
  {
    /// <summary>
    /// Value returned by MaxSteps; the constructor sets it and nothing changes it afterwards.
    /// </summary>
    private int maxSteps;
    private Pages pgs;
    /// <summary>
    /// Measurement point number taken from arg.BlockNo; it is the input for the FB block lookup and
    /// the text of the tag and final step.
    /// </summary>
    private int mstNo;
    private XmlDocument childList;

    public C62ApplAssiNavigator(DtmMethodArgument assiData, string assistentType):base (assiData)
    {
      DtmMethodArgument arg = assiData;
      MetScanPrMethods fkt = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
      picturePanelHeight = 200;

      labelId = "torberio_sId_111";
      this.childList = new XmlDocument();
      {
        pgs = DtmMethodsBase.LoadPagesDefinition(arg.Context);
        this.maxSteps = 1;
        this.mstNo = arg.BlockNo;
        // The EB blocks that get activated are numbered from this FB block number.
        int blockNoFb = fkt.BlockNoFromItemNo(this.mstNo, "FB", "mst", arg.Context.DeviceTypeId);

        if( assistentType == "StartNewC62MstAssistent" )
        {
          // aktivate MST
          fkt.ActivateMst( arg );

          //activate EB[n] if EB is not set
          ByteArray abAlarmEn = new ByteArray(arg.Variables.GetVariable("AbAlarmSelection", "AB", 1).ValueStr);
          // The alarm bits are changed in this local ByteArray and only take effect when written
          // back after the branch.
          int numberOfVirtualSensors = 4;
          // Below 13, four consecutive EB blocks are set up. For example, mstNo 2 and blockNoFb 5
          // set bits 4..7 and EB 5..8, and EbValueSel becomes (2-1)*4+c+1, giving 5, 6, 7, 8.
          if (blockNoFb < 13)
          {
            // activate the four sensors with signaloutput 0mA ... 20mA
            for(int c=0;c<numberOfVirtualSensors;c++)
            {
              // Bit indexes are zero-based, so EB block n uses bit n-1.
              abAlarmEn.SetBit(blockNoFb + c - 1, true);
              arg.Variables.GetVariable("EbSensorAddress", "EB", blockNoFb + c).ValueInt = 1;
              arg.Variables.GetVariable("EbSensorAddress", "EB", blockNoFb + c).SetOfflineChanged();
              arg.Variables.GetVariable("EbValueSel", "EB", blockNoFb + c).ValueInt = (this.mstNo - 1)*4 + c + 1;
              arg.Variables.GetVariable("EbValueSel", "EB", blockNoFb + c).SetOfflineChanged();

            }
          }
          else
          {
            // activate the first sensor with fixed signaloutput 21mA,22mA,3,6mA,3,8mA
            abAlarmEn.SetBit(blockNoFb-1, true);
            arg.Variables.GetVariable("EbSensorAddress", "EB", blockNoFb).ValueInt = 1;
            arg.Variables.GetVariable("EbSensorAddress", "EB", blockNoFb).SetOfflineChanged();
            // From block 13 up, only the single EB block at blockNoFb is set, with a fixed value
            // selection of 14.
            arg.Variables.GetVariable("EbValueSel", "EB", blockNoFb).ValueInt = 14;
            arg.Variables.GetVariable("EbValueSel", "EB", blockNoFb).SetOfflineChanged();
          }

          // Writes the modified bit string back; without this the SetBit calls above are lost.
          arg.Variables.GetVariable("AbAlarmSelection", "AB", 1).ValueStr = abAlarmEn.StringValue;
          arg.Variables.GetVariable("AbAlarmSelection", "AB", 1).SetOfflineChanged();

          //activate fb[n]
          arg.Variables.GetVariable("FbTag", "FB", blockNoFb).ValueStr = "TAG-No. " + this.mstNo.ToString();
          arg.Variables.GetVariable("FbTag", "FB", blockNoFb).SetOfflineChanged();
        }
      } 
    }

    #region >>> BaseDialog functions ------------------------------------------------------
    protected override AssiStep getFirstStep(object assiData)
    {
      // no question - start with appinstall at the first appbasepage-node
      return getNextStep(assiData);
    }

    protected override AssiStep getNextStep(object assiData)
    {
      // assiData must be a DtmMethodArgument; otherwise arg is null and the next line dereferences
      // it.
      DtmMethodArgument arg = assiData as DtmMethodArgument;
      MetScanPrMethods fkt = DtmMethodsBase.GetFunctionsByNamespace(arg.Context.FunctionNameSpace) as MetScanPrMethods;
      AssiStep result = null;
      Page page = null;
      int blockNoFb = fkt.BlockNoFromItemNo(this.mstNo, "FB", "mst", arg.Context.DeviceTypeId);
      string currStepName = "";
	  int currNo= 1;
      if (this.CurrentStep != null)
      {
        currStepName = this.CurrentStep.Name;
		// The new step's number is the current step's No plus one, or 1 when no step exists yet.
		currNo = this.CurrentStep.No + 1;
      }
      // Each known step name yields a result on the first pass. An unknown name gives null and
      // ends the loop.
      do
      {
        switch (currStepName)
        {
          case "":
            page = this.pgs.getPageByName("C62Input");
		    result = new AssiStep("inputSelection", currNo, page, blockNoFb.ToString());
            break;
          case "inputSelection":
            page = this.pgs.getPageByName("mst");
		    result = new AssiStep("tag", currNo, page, blockNoFb.ToString());
            break;
          case "tag":
            // The final step has no page and carries the point number rather than the block
            // number.
            result = new AssiStep("C662Final", currNo, null, this.mstNo.ToString());
            result.LastStep = true;
            break;
          // Any other name, including "C662Final", ends the loop with a null result, meaning no
          // further step.
          default:
            currStepName = "appFinal";
            break;
        }
      }while(result == null && currStepName != "appFinal");
      return result;
    }

    protected override int MaxSteps
    {
      get{ return maxSteps; }
    }

    public override IPageInterface getPageControl()
    {
      // Requires CurrentStep to be set; the "tag" step falls through to genericPage.
      switch(this.CurrentStep.Name)
      {
        case "inputSelection":
          return new C62Input();			
        case "C662Final":
          return new MetFinal();			
        default:
          return new genericPage();			
      }
    }
    #endregion -----------------------------------------------------------------------------
  }
}
