/*
 * Supplies the SIL setup assistant report with a fixed table of documentation topics, as part of
 * the PulsP4Functions class. One static method builds the table from nothing but literals and
 * reads no device state, so it can be called at any time and in any order. Each topic carries a
 * part marker (pre or post), header and page identifiers, an optional Path, and a list of items.
 * Each item names a parameter and a label and may carry a flag for numeric value, echo graphic or
 * parameter list.
 */
namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    using System;
    using System.Xml.XPath;
    using System.Linq.Expressions;
    using static ZALVAREN.EddDtmSuite.Runtime.DtmContext;
    using ZALVAREN.EddDtmSuite.Runtime.DeviceDescription;


    public partial class PulsP4Functions : P3FmcwFunctions
    {
        /// <summary>
        /// Builds the fixed list of documentation topics for the SIL setup assistant report. Each
        /// call returns a new array, so a caller can change the result without touching other
        /// callers. The order of topics and of items inside each topic is the order in which they
        /// are declared here, so moving an entry changes where it appears in the report.
        /// </summary>
        public static ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic[] GetSilSetupAssistantDocumentationTopics()
        {
            // The topics are declared pre first, then post. Only the two pre topics set
            // EnumListFunction on their items. The first topic has no PageId of its own, and its
            // items spread over Settings01 and Settings02. In the post topics the items set no
            // PageId and only the topic does. Each numeric item, always with label "38", follows
            // its check item. For example, the Range topic holds five check/value pairs, ten items
            // in all. The Range echo topic holds five curves whose labels match those five checks.
            // Four echo topics share one header and page and differ only in Path and items, so
            // Path is what tells them apart.
            return new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic[]{
                new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic()
                {Part = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.pre, HeaderId = "DevA_sId_210826_102052",
                 Items = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem[]{new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_BlockDistance", PageId = "SetupAssist_Settings01", LabelId = "DevA_sId_210825_145035", EnumListFunction = "@parameter"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_EpsilonR", PageId = "SetupAssist_Settings01", LabelId = "DevA_sId_210825_145443", EnumListFunction = "@parameter"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_VesselTop", PageId = "SetupAssist_Settings01", LabelId = "DevA_sId_210825_145626", EnumListFunction = "@parameter"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_SpecialParamsChanged", PageId = "SetupAssist_Settings01", LabelId = "DevA_sId_210825_145759", EnumListFunction = "@parameter"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_SensorPosition", PageId = "SetupAssist_Settings01", LabelId = "DevA_sId_210826_101249", EnumListFunction = "@parameter"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_AgitatorBlades", PageId = "SetupAssist_Settings02", LabelId = "DevA_sId_210826_112233", EnumListFunction = "@parameter"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_Surface", PageId = "SetupAssist_Settings02", LabelId = "DevA_sId_210826_113107", EnumListFunction = "@parameter"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_FoamDetection", PageId = "SetupAssist_Settings02", LabelId = "DevA_sId_210826_113242", EnumListFunction = "@parameter"}
                                                                                                                                     }
				}, new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic()
                {Part = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.pre, HeaderId = "DevC_sId_211118_104339", PageId = "SetupAssist_Settings03",
                 Items = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem[]{new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_FunctionTestMode", PageId = "SetupAssist_Settings03", LabelId = "DevA_sId_210826_101846", EnumListFunction = "@parameter"},
                                                                                                     }
				}, new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic()
                {Part = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.post, HeaderId = "DevB_sId_266",
                 Items = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem[]{new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_CsrLocking", PageId = "SetupAssist_VerifySafetyParams", LabelId = "DevB_sId_518", ParameterList = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem.ParameterListPart.invalid},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_CsrLocking", PageId = "SetupAssist_VerifyNotSafetyParams", LabelId = "DevE_sId_120319_105403", ParameterList = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem.ParameterListPart.valid},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "FalseSignalSuppression", LabelId = "178", IsEchoGraphic = true}
                                                                                                     }
				}, new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic()
                {Part = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.post, Path = "NoFillingChange", HeaderId = "DevA_sId_210827_081602", PageId = "SetupAssist_MeasuredValuesCheck",
                 Items = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem[]{new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_MeasuredValuesCheck", LabelId = "DevA_sId_210827_082337"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_MeasuredValuesValue", LabelId = "38", IsNumericValue = true}
                                                                                                     }
				}, new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic()
                {Part = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.post, Path = "NoFillingChange", HeaderId = "DevD_sId_211210_144904", PageId = "SetupAssist_FunctionTestCheck",
                 Items = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem[]{new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_FunctionTestResult", LabelId = "DevD_sId_211210_145051"}
                                                                                                     }
				}, new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic()
                {Part = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.post, Path = "*.MeasuringChainCheck", HeaderId = "DevA_sId_210830_084034", PageId = "SetupAssist_MeasuringChain",
                 Items = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem[]{new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_MeasuringChainCheck", LabelId = "DevD_sId_211210_145133"}
                                                                                                     }
				}, new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic()
                {Part = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.post, Path = "WithFillingChange.UpperBorder", HeaderId = "DevD_sId_211210_145304", PageId = "SetupAssist_SwitchPointValue",
                 Items = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem[]{new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_SwitchPointBelowCheck", LabelId = "DevD_sId_211210_150637"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_SwitchPointBelowValue", LabelId = "38", IsNumericValue = true},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_SwitchPointAboveCheck", LabelId = "DevD_sId_211210_150716"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_SwitchPointAboveValue", LabelId = "38", IsNumericValue = true}
                                                                                                     }
				}, new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic()
                {Part = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.post, Path = "WithFillingChange.LowerBorder", HeaderId = "DevD_sId_211210_151351", PageId = "SetupAssist_SwitchPointValue",
                 Items = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem[]{new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_SwitchPointBelowCheck", LabelId = "DevD_sId_211210_150637"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_SwitchPointBelowValue", LabelId = "38", IsNumericValue = true},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_SwitchPointAboveCheck", LabelId = "DevD_sId_211210_150716"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_SwitchPointAboveValue", LabelId = "38", IsNumericValue = true}
                                                                                                     }
				}, new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic()
                {Part = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.post, Path = "WithFillingChange.Range", HeaderId = "DevD_sId_211210_151606", PageId = "SetupAssist_SwitchPointValue",
                 Items = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem[]{new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_AboveRangeCheck", LabelId = "DevA_sId_210914_132854"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_AboveRangeValue", LabelId = "38", IsNumericValue = true},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_InRangeUpperCheck", LabelId = "DevA_sId_210914_133040"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_InRangeUpperValue", LabelId = "38", IsNumericValue = true},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_InRangeMiddleCheck", LabelId = "DevA_sId_210914_133255"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_InRangeMiddleValue", LabelId = "38", IsNumericValue = true},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_InRangeLowerCheck", LabelId = "DevA_sId_210914_155600"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_InRangeLowerValue", LabelId = "38", IsNumericValue = true},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_BelowRangeCheck", LabelId = "DevA_sId_210914_160517"},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_BelowRangeValue", LabelId = "38", IsNumericValue = true}
                                                                                                     }
				}, new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic()
                {Part = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.post, Path = "NoFillingChange", HeaderId = "DevC_sId_131217_171149", PageId = "SetupAssist_SwitchPointValue",
                 Items = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem[]{new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_EchoCurve_1", LabelId = "DevA_sId_220323_113216", IsEchoGraphic = true}
                                                                                                     }
				}, new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic()
                {Part = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.post, Path = "WithFillingChange.UpperBorder", HeaderId = "DevC_sId_131217_171149", PageId = "SetupAssist_SwitchPointValue",
                 Items = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem[]{new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_EchoCurve_1", LabelId = "DevD_sId_211210_150637", IsEchoGraphic = true},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_EchoCurve_2", LabelId = "DevD_sId_211210_150716", IsEchoGraphic = true}
                                                                                                     }
				}, new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic()
                {Part = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.post, Path = "WithFillingChange.LowerBorder", HeaderId = "DevC_sId_131217_171149", PageId = "SetupAssist_SwitchPointValue",
                 Items = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem[]{new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_EchoCurve_1", LabelId = "DevD_sId_211210_150637", IsEchoGraphic = true},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_EchoCurve_2", LabelId = "DevD_sId_211210_150716", IsEchoGraphic = true}
                                                                                                     }
				}, new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic()
                {Part = ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationTopic.DocuPart.post, Path = "WithFillingChange.Range", HeaderId = "DevC_sId_131217_171149", PageId = "SetupAssist_SwitchPointValue",
                 Items = new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem[]{new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_EchoCurve_1", LabelId = "DevA_sId_210914_132854", IsEchoGraphic = true},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_EchoCurve_2", LabelId = "DevA_sId_210914_133040", IsEchoGraphic = true},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_EchoCurve_3", LabelId = "DevA_sId_210914_133255", IsEchoGraphic = true},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_EchoCurve_4", LabelId = "DevA_sId_210914_155600", IsEchoGraphic = true},
																										new ZALVAREN.EddDtmSuite.Runtime.DeviceDescription.DeviceTestAssistantDocumentation.DocumentationItem(){ParameterId = "SetupAssist_EchoCurve_5", LabelId = "DevA_sId_210914_160517", IsEchoGraphic = true}
                                                                                                     }
				}
			};
		}
    }
}
