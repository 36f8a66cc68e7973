/*
 * Runs a one-step wizard that only shows the diagnostic files page. Download requests are switched
 * off in the constructor. getFirstStep returns a single last step "diagFilesFinal" only for the
 * assistant type "StartMetDiagFilesAssistent", and returns null for any other type. getNextStep
 * never yields a following step, and getPageControl maps that one step to DiagMetFiles.
 */
using ZALVAREN.EddDtmSuite.Runtime;
using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.GUI.Util;

namespace ZALVAREN.EddDtmSuite.Runtime.GUI
{
  /// <summary>
  /// Summary description for DiagAssiNavigator.
  /// </summary>
  public class DiagAssiNavigator: AssiNavigator
  {
    public DiagAssiNavigator(DtmMethodArgument assiData, string assistentType)
      :	base(assiData, assistentType)
    {
      this.downloadRequest = AssiNavigator.DownloadRequestMode.no;
    }
    #region >>> BaseDialog functions ------------------------------------------------------
    protected override AssiStep getFirstStep(object assiData)
    {
      DtmMethodArgument arg = assiData as DtmMethodArgument;
      AssiStep result = null;
      this.labelId = "6454";
      if (this.assistentType == "StartMetDiagFilesAssistent") 
      {
        string s = arg.Dictionary.Text("6454");
        if (  arg.Context.DtmUser != DtmContext.DtmUsers.ServiceEbene1 )
          s = arg.Dictionary.Text("6454") + " / " + arg.Dictionary.Text("sId_67");
        // Step number 1 with empty data; LastStep marks it as the only step.
        result = new AssiStep("diagFilesFinal", 1, "");
        result.LastStep = true;
      }
      return result;
    }

    protected override AssiStep getNextStep(object assiData)
    {
      AssiStep result = null;
      // Every branch leaves result null, so no step follows the current one.
      switch(this.CurrentStep.Name)
      {
        case "diagFilesFinal": 
          result = null; 
          break;
      }
      return result;
    }

    public override IPageInterface getPageControl()
    {
      switch(this.CurrentStep.Name)
      {
        case "diagFilesFinal":
          return new DiagMetFiles();
        default:
          // Any step name other than diagFilesFinal has no control.
          return null;
      }
    }

    protected override int MaxSteps
    {
      get{ return 1; }
    }
    #endregion -----------------------------------------------------------------------------
  }
}
