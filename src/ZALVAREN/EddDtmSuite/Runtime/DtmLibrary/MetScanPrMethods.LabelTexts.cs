/*
 * Builds the display texts, trend-page value lists and on/off checks that the device screens ask
 * for, each keyed on the device type id in the argument's context and on the instance variables
 * held by the argument. Most methods read numbers such as FbType or MbType and turn them into a
 * dictionary key, which arg.Dictionary.Text turns into text. A few return the key itself for the
 * caller to resolve. Block and item numbers are converted through BlockNoFromItemNo and
 * ItemNoFromBlockNo. The FbList variable holds one bit per FB block: IsMstActive reads it,
 * ActivateMst and DeActivateMst rewrite it, and MeasValueTrendList relies on IsMstActive to decide
 * which measuring points it lists.
 */
using System;
using System.Collections.Generic;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.Text;
using System.Xml.XPath;
using Newtonsoft.Json;


namespace ZALVAREN.EddDtmSuite.Runtime.DtmLibrary
{
    //<inheritdoc />
    public partial class MetScanPrMethods : DtmMethodsBase
    {
        #region properties

        #endregion

        #region constructor

        #endregion


        #region interface-functions

        /// <summary>
        /// Builds a two-level list of blocks and value items for the trend page. Two fixed status
        /// blocks come first. Then, for each active measuring point, a MST block is added, followed
        /// by one AB block per relay and one per current output. An AB block is only filled with
        /// items when its AbSourceBlock points at this point's FB block; otherwise it is added
        /// empty. The relay and current blocks are appended again for every active point, so with
        /// two active points each AB block appears twice.
        /// </summary>
        [DtmFunction("Liste der Messwerte die auf der Trend-Page angezeigt werden (momentan nur für MET und PLICS gültig!)")]
        [UsedVariables("")]
        public virtual MvItemInfoList MeasValueTrendList(DtmMethodArgument arg)
        {
            // The top-level object is only a container. Everything shown on the page lives in its
            // Blocks collection, which must be created before anything is added to it.
            MvItemInfoList mvList = new MvItemInfoList();  // alle Einträge enthalten (Status)
            mvList.Blocks = new MvItemInfoListCollection();

            // This first block holds the device STATUS item alone.
            MvItemInfoList mvBlock = new MvItemInfoList();
            mvBlock.Name = "DeviceStatus";
            mvBlock.Label = arg.Dictionary.Text("3606");
            mvBlock.ContentType = "DeviceStatus";
            MvItemInfo item = new MvItemInfo("STATUS", arg.Dictionary.Text("3606"));
            item.ContentType = "Status";
            mvBlock.Items.Add(item);
            mvList.Blocks.Add(mvBlock);

            // This second block is named SB_001 and uses the same label and content type as the
            // first. It adds a SystemTime item ahead of its own STATUS item.
            mvBlock = new MvItemInfoList();
            mvBlock.Name = "SB_001";
            mvBlock.Label = arg.Dictionary.Text("3606");
            mvBlock.ContentType = "DeviceStatus";
            item = new MvItemInfo("SystemTime", arg.Dictionary.Text("6285"));
            mvBlock.Items.Add(item);
            item = new MvItemInfo("STATUS", arg.Dictionary.Text("3606"));
            mvBlock.Items.Add(item);
            mvList.Blocks.Add(mvBlock);

            // A missing MaxMstCount variable falls back to 0, so the loop is skipped and only the
            // two status blocks are returned.
            for (int i = 1; i <= (arg.Variables.GetVariable("MaxMstCount")?.ValueInt ?? 0); i++)
                {
                    // This copy carries i as its block number, because IsMstActive reads
                    // arg.BlockNo as the measuring point's item number.
                    DtmMethodArgument argT = new DtmMethodArgument(arg.Variables, arg.Context, arg.Dictionary, i); //block = blockNo

                    // Inactive points add nothing at all: no MST block and none of the relay or
                    // current blocks that follow.
                    if (IsMstActive(argT))
                    {
                        // get FB block
                        int fbBlockNo = this.BlockNoFromItemNo(i, "FB", "", arg.Context.DeviceTypeId);

                        // Block names are zero-padded to three digits, so item 2 gives "MST_002".
                        mvBlock = new MvItemInfoList();
                        mvBlock.Name = "MST_" + i.ToString("000");
                        mvBlock.Label = MstLabelText(i, arg.Context, arg.Dictionary);
                        mvBlock.ContentType = "MeasLoop";
                        mvBlock.ItemNo = i;
                        
                        // On device type 160662, points 1 to 3 get the four analogue values. From
                        // point 4 upward that device gets only the single switching value. Every
                        // other device type always gets the four analogue values.
                        if ( (arg.Context.DeviceTypeId != "160662") || i<4)
                        {
                            item = new MvItemInfo("MW_phys", MeasValueTypeText(10, arg.Dictionary)); // Physical value
                            mvBlock.Items.Add(item);
                            item = new MvItemInfo("MW_proz", MeasValueTypeText(1, arg.Dictionary)); // Percent value
                            mvBlock.Items.Add(item);
                            item = new MvItemInfo("MW_linproz", MeasValueTypeText(2, arg.Dictionary)); // LinPercent value
                            mvBlock.Items.Add(item);
                            item = new MvItemInfo("MW_skal", MeasValueTypeText(3, arg.Dictionary)); // Scaled value
                            mvBlock.Items.Add(item);
                        }
                        else
                        {
                            // This is the same type id 10 text used for the physical value in the
                            // other branch, but it is attached to the MW_schalt item.
                            item = new MvItemInfo("MW_schalt", MeasValueTypeText(10, arg.Dictionary)); // Switching value
                            mvBlock.Items.Add(item);
                        }

                        // Every MST block ends with a STATUS item, whichever branch filled it.
                        item = new MvItemInfo("STATUS", arg.Dictionary.Text("3854")); // Sensor status
                        mvBlock.Items.Add(item);
                        mvList.Blocks.Add(mvBlock);

                        // get Relais and Stromausgaenge
                        int maxRelaisCount = arg.Variables.GetVariable("MaxRelaisCount").ValueInt;
                        // Relay numbers run from 1 to MaxRelaisCount. Each is converted to its AB
                        // block number with the "relais" selector, so the block name uses the
                        // block number rather than j.
                        for (int j = 1; j <= maxRelaisCount; j++)
                        {
                            int abBlockNo = this.BlockNoFromItemNo(j, "AB", "relais", arg.Context.DeviceTypeId);

                            mvBlock = new MvItemInfoList();
                            mvBlock.Name = "AB_" + abBlockNo.ToString("000");
                            mvBlock.Label = arg.Dictionary.Text("4347", j.ToString());
                            mvBlock.ContentType = "Relais";
                            mvBlock.ItemNo = j;

                            // The source variable is looked up on the AB block's own number. A
                            // missing variable leaves the block empty instead of failing.
                            InstanceVariable var = arg.Variables.GetVariable("AbSourceBlock", "AB", abBlockNo);

                            // The comparison is against the FB block number, not the measuring
                            // point number, because AbSourceBlock stores a block reference.
                            if (var != null && var.ValueInt == fbBlockNo)
                            {
                                item = new MvItemInfo("MW_schalt", arg.Dictionary.Text("4347", j.ToString()));  // ("Binary Value");
                                mvBlock.Items.Add(item);
                                item = new MvItemInfo("STATUS", arg.Dictionary.Text("4347", j.ToString())+" "+ arg.Dictionary.Text("3854")); // Sensor status
                                mvBlock.Items.Add(item);
                            }
                            // The AB block is added whether or not it received items.
                            mvList.Blocks.Add(mvBlock);
                        }

                        int maxStromCount = arg.Variables.GetVariable("MaxStromCount").ValueInt;
                        // This loop mirrors the relay loop, using the "current" selector and the
                        // StromLabelText labels for both the block and its items.
                        for (int j = 1; j <= maxStromCount; j++)
                        {
                            int abBlockNo = this.BlockNoFromItemNo(j, "AB", "current", arg.Context.DeviceTypeId);

                            mvBlock = new MvItemInfoList();
                            mvBlock.Name = "AB_" + abBlockNo.ToString("000");
                            mvBlock.Label = StromLabelText(j, arg.Context, arg.Dictionary);
                            mvBlock.ContentType = "Current";
                            mvBlock.ItemNo = j;

                            // As for relays, only an output fed by this point's FB block gets its
                            // MW_phys and STATUS items.
                            InstanceVariable var = arg.Variables.GetVariable("AbSourceBlock", "AB", abBlockNo);

                            if (var != null && var.ValueInt == fbBlockNo)
                            {
                                item = new MvItemInfo("MW_phys", StromLabelText(j, arg.Context, arg.Dictionary));
                                mvBlock.Items.Add(item);
                                item = new MvItemInfo("STATUS", StromLabelText(j, arg.Context, arg.Dictionary) + " " + arg.Dictionary.Text("3854")); // Sensor status
                                mvBlock.Items.Add(item);
                            }
                            mvList.Blocks.Add(mvBlock);
                        }
                    }
                }

            // The list always contains at least the two status blocks.
            return mvList;
        }

        /// <summary>
        /// True only when IsMET or IsPradC holds for the argument.
        /// </summary>
        public override bool CheckIfMbExist(DtmMethodArgument arg)
        {
            if (IsMET(arg) || IsPradC(arg))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Narrower than CheckIfMbExist: only IsMET enables the CB block.
        /// </summary>
        public override bool CheckIfCbExist(DtmMethodArgument arg)
        {
            if (IsMET(arg))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True only when the FB block at arg.BlockNo has FbType 8 and the EB block with that same
        /// number has EbSensorTypeId 225. A missing EB variable gives false.
        /// </summary>
        public bool CheckIfDifDurchfluss(DtmMethodArgument arg)
        {
            bool ret = false;

            //siehe auch [FB_DifDurchfluss]

            if (arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt == 8) // wenn Differenzdurchfluss ausgewählt
            {
                // The EB block is read with the FB block's number, so this relies on FB and EB
                // blocks sharing numbering.
                InstanceVariable var = arg.Variables.GetVariable("EbSensorTypeId", "EB", arg.BlockNo);
                if (var != null)
                {
                    if (var.ValueInt == 225) // Aidon-Z50E
                    {
                        ret = true;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Answers true whatever sub device id is passed.
        /// </summary>
        public override bool ServiceRecordingAvailable(string subDeviceTypeId)
        {
            return true;
        }

        public override bool EchoCurveAvailable(string subDeviceTypeId)
        {
            return false;
        }
        /// <summary>
        /// Parses the sub device id and allows the trend only when its measuring type is Met6xx.
        /// </summary>
        public override bool DtmTrendAvailable(string subDeviceTypeId)
        {
            ZalvarenSubDeviceId devId = new ZalvarenSubDeviceId(subDeviceTypeId);
            return devId.MeasType == ZalvarenSubDeviceId.MeasuringTypes.Met6xx;
        }

        /// <summary>
        /// Reports SIM card information only when the router flag is on and at least one MB record
        /// uses one of the listed file types. The switching-output device types count in place of
        /// PPP or Ethernet communication.
        /// </summary>
        public bool SimCardInfoAvailable(DtmMethodArgument arg)
        {
            // voraussetzungen:
            // PLICSMOBIL hat immer die GSM Simkarte eingelegt / Router immer im Stecker
            bool schaltausgang = false;
            bool RouterActive = false;
            bool SimCardAvailable = false; // ist verfügbar beim VVG ist die SimKarte ggf. ausgestopft

            // es muss einen Parameter "Schaltausgangsmodus" geben, oder ein PLICSMOBIL 
            if (arg.Context.DeviceTypeId == "160761" || arg.Context.DeviceTypeId == "160762" || DtmMethodsBase.IsPlicsMobile2(arg.Context.DeviceTypeId)) schaltausgang = true;
            
            // es muss ein Parameter "RouterActive" geben
            InstanceVariable var = arg.Variables.GetVariable("LucomRouterActive");
            // The router counts as active only when the variable's string is exactly "1". A
            // missing variable leaves it off.
            if (var != null)
            {
                if (var.ValueStr == "1") RouterActive = true;
            }

             // Because | binds tighter than &&, this reads as: version G compatible AND (PPP or
             // Ethernet, OR a switching-output device). A device that is not version G compatible
             // never gets past this test.
             if ((IsCompatibleVersion("G", arg.Variables)) && (IsPPP(arg) || IsEthernetCommunication(arg)) | schaltausgang)  // PPP funktioniert nicht wenn der Schaltausgang aktiv ist
             {
                 // Every MB record from 1 to MaxMbCount is checked. A single matching record is
                 // enough, and later records cannot clear the flag.
                 for (int i = 1; i <= arg.Variables.GetVariable("MaxMbCount").ValueInt; i++) // Fernmelder Record 1-n
                 {
                     InstanceVariable fileTypeVar = arg.Variables.GetVariable("MbFileType", "MB", i);

                     if (fileTypeVar != null)
                     {
                         // For example, an MB record with MbFileType 41 sets the flag, while 50
                         // does not. Records whose variable is missing are skipped.
                         if (fileTypeVar.ValueInt == 40 || fileTypeVar.ValueInt == 41 || fileTypeVar.ValueInt == 30 || fileTypeVar.ValueInt == 60 || fileTypeVar.ValueInt == 61) // email oder http
                         {
                             SimCardAvailable = true;
                         }
                     }
                 }
             }
            // Both conditions must hold: a matching record with the router flag off still gives
            // false.
            if (SimCardAvailable && RouterActive) return true;
            else return false;
        }

        /// <summary>
        /// Copies the PasswordActivated string from the device data into the upload data. It does
        /// this only for devData compatible with version "D" and for the four listed sub device
        /// types. The passed uploadData object is changed in place and also returned.
        /// </summary>
        public InstanceVariables GetActualPasswordVvo(InstanceVariables devData, InstanceVariables uploadData)
        {

            if (IsCompatibleVersion("D", devData))
            {
                // The sub device type is read from uploadData, not from devData. Any other value
                // falls through to default and leaves uploadData untouched.
                switch (uploadData.GetVariable("SubDeviceType").ValueStr)
                {
                    case "160624":  // VVO2.XP
                    case "160625":  // VVO4.XP
                    case "160391":  // LUCOM
                    case "160693":  // VVG
                        {

                            uploadData.GetVariable("PasswordActivated").ValueStr = devData.GetVariable("PasswordActivated").ValueStr;

                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            
            return uploadData;
        }

        /// <summary>
        /// Device type 161391 gets its own text key, and every other device type shares key "5258".
        /// </summary>
        [DtmFunction("")]
        public string PinHeaderInfo(DtmMethodArgument arg)
        {
            if (arg.Context.DeviceTypeId == "161391")
            {
                return arg.Dictionary.Text("heron_sId_232");
            }
            else
            {
                return arg.Dictionary.Text("5258");
            }
        }

        /// <summary>
        /// Static, so it can run without an instance. Three groups of device types get special
        /// labels: a fixed unnumbered label, a numbered key, or a measured-value type text chosen
        /// by point number. All remaining device types get the numbered "7142" text.
        /// </summary>
        public static string MstLabelText(int mstNo, DtmContext context, TextProvider dictionary)
        {
            if (context.DeviceTypeId == "160624" || context.DeviceTypeId == "160391" || context.DeviceTypeId == "161391")
            {
                return dictionary.Text("6123"); // "Messpunkt"
            }
            else if (context.DeviceTypeId == "170610" || context.DeviceTypeId == "170620")
            {
                // Here the point number is passed into the text as its parameter.
                return dictionary.Text("heron_sId_119", mstNo.ToString()); // MP
            }
            else if (context.DeviceTypeId == "160761" || context.DeviceTypeId == "160762")
            {
                // A new instance is created only to call the instance method MeasValueTypeText
                // from this static method.
                MetScanPrMethods _metMethods = new MetScanPrMethods();
                string ret = "";
                // The point number is mapped to a value type: 1 to type 2, 2 to type 1, 3 to type
                // 10, and 4 to type 3. For example, mstNo 3 returns the type 10 text. Any other
                // number returns an empty string.
                switch (mstNo)
                {
                    case 3:
                        ret = _metMethods.MeasValueTypeText(10, dictionary); // Switching value
                        break;
                    case 2:
                        ret = _metMethods.MeasValueTypeText(1, dictionary); // Percent value
                        break;
                    case 1:
                        ret = _metMethods.MeasValueTypeText(2, dictionary); // LinPercent value
                        break;
                    case 4:
                        ret = _metMethods.MeasValueTypeText(3, dictionary); // Scaled value
                        break;
                }
                return ret;
            }
            else
            {
                // This is the fallback for all device types not named above, with the point number
                // as parameter.
                return dictionary.Text("7142", mstNo.ToString()); // "Messstelle 1"
            }
        }

        /// <summary>
        /// Navigation-tree label taken from the block number. Unlike MstLabelText, it has no branch
        /// for 170610, 170620, 160761 or 160762, so those device types get the numbered "7142"
        /// label here.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string MstLabel(DtmMethodArgument arg)  // Bezeichnung im Navigationsbaum
        {
            if (arg.Context.DeviceTypeId == "160624" || arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
            {
                return arg.Dictionary.Text("6123"); // "Messpunkt"
            }
            else
            {
                // The FB block number is turned back into the measuring point's item number before
                // it is shown.
                int MstNr = ItemNoFromBlockNo(arg.BlockNo, "FB", arg.Context.DeviceTypeId);

                return arg.Dictionary.Text("7142", MstNr.ToString());   // "Messstelle 1"
            }
        }

        /// <summary>
        /// Static counterpart of StromLabel that takes the output number directly. The two listed
        /// device types get a fixed unnumbered text, and all others get "6139" with the output
        /// number.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public static string StromLabelText(int outputNo, DtmContext context, TextProvider dictionary)
        {
            // For these device types, outputNo is ignored.
            if (context.DeviceTypeId == "160391" || context.DeviceTypeId == "161391")
            {
                return dictionary.Text("3502"); // FailureCurrent
            }
            else
            {
                return dictionary.Text("6139", outputNo.ToString());    // Stromausgang 1
            }
        }

        /// <summary>
        /// Same choice as StromLabelText, except the output number is derived from the AB block
        /// number.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string StromLabel(DtmMethodArgument arg)  // Bezeichnung im Navigationsbaum
        {
            if (arg.Context.DeviceTypeId == "160391" || arg.Context.DeviceTypeId == "161391")
            {
                return arg.Dictionary.Text("3502"); // FailureCurrent
            }
            else
            {
                // Converts the AB block number to its output number before it is shown.
                int outputNo = ItemNoFromBlockNo(arg.BlockNo, "AB", arg.Context.DeviceTypeId);

                return arg.Dictionary.Text("6139", outputNo.ToString());    // Stromausgang 1
            }
        }

        /// <summary>
        /// Header text for a current output screen. With a single measuring point, the parameter is
        /// empty. Otherwise it names the measuring point that feeds this output.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string StromDescriptorLabel(DtmMethodArgument arg)  // Überschrift Screenkopf
        {
            // Only a count of exactly 1 drops the number. A count of 0 also takes the numbered
            // path.
            if (arg.Variables.GetVariable("MaxMstCount").ValueInt == 1)
            {
                return arg.Dictionary.Text("6016", "");   // Stromausgang
            }
            else
            {
                // Follows the AB block's source reference to an FB block, then converts that to a
                // measuring point number. The number shown is therefore the feeding point's
                // number, not the output's own number.
                int fbblock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt; // IDENT_RELAISSOURCETYP = IDENT_STROMSOURCETYP
                int mstNr = ItemNoFromBlockNo(fbblock, "FB", arg.Context.DeviceTypeId);
                return arg.Dictionary.Text("6016", mstNr.ToString());   // Stromausgang 1
            }
        }

        /// <summary>
        /// Converts the AB block number to a relay number and passes it as the text parameter.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string RelaisLabel(DtmMethodArgument arg)  // Bezeichnung im Navigationsbaum
        {
            int RelaisNr = ItemNoFromBlockNo(arg.BlockNo, "AB", arg.Context.DeviceTypeId);

            return arg.Dictionary.Text("4347", RelaisNr.ToString());  // "Relais 1"
        }

        /// <summary>
        /// The item number is formatted with a trailing colon before it is passed into the text, so
        /// item 2 passes "2:".
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string DigitalInputLabelText(DtmMethodArgument arg)
        {
            return arg.Dictionary.Text("sId_69",ItemNoFromBlockNo(arg.BlockNo, "AB", arg.Context.DeviceTypeId).ToString()+":");
        }

        /// <summary>
        /// Same pattern as StromDescriptorLabel, with key "6008": unnumbered for a single measuring
        /// point, otherwise numbered by the FB block that AbSourceBlock points to.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string RelaisDescriptorLabel(DtmMethodArgument arg)  // Bezeichnung Screen-Kopf
        {
            if (arg.Variables.GetVariable("MaxMstCount").ValueInt == 1)
            {
                return arg.Dictionary.Text("6008", "");   // Relais
            }
            else
            {
                int fbblock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt; // IDENT_RELAISSOURCETYP = IDENT_STROMSOURCETYP
                int mstNr = ItemNoFromBlockNo(fbblock, "FB", arg.Context.DeviceTypeId);
                return arg.Dictionary.Text("6008", mstNr.ToString());   // Relais 1
            }
        }

        /// <summary>
        /// Same source-following logic as RelaisDescriptorLabel, with key "6015".
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("MaxMstCount,AbSourceBlock")]
        [UsedFunctions("")]
        public string RelaisOptDescriptorLabel(DtmMethodArgument arg)  // Bezeichnung im fenster der Spannungsversorgungsseite
        {
            if (arg.Variables.GetVariable("MaxMstCount").ValueInt == 1)
            {
                return arg.Dictionary.Text("6015", "");   // Relais
            }
            else
            {
                int fbblock = arg.Variables.GetVariable("AbSourceBlock", "AB", arg.BlockNo).ValueInt; // IDENT_RELAISSOURCETYP = IDENT_STROMSOURCETYP
                int mstNr = ItemNoFromBlockNo(fbblock, "FB", arg.Context.DeviceTypeId);
                return arg.Dictionary.Text("6015", mstNr.ToString());   // "Relais %1" 
            }
        }

        /// <summary>
        /// Converts the PB block number to its item number for the label.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string PlsLabel(DtmMethodArgument arg)  // Bezeichnung im Navigationsbaum
        {
            int PlsNr = ItemNoFromBlockNo(arg.BlockNo, "PB", arg.Context.DeviceTypeId);
            return arg.Dictionary.Text("4351", PlsNr.ToString());    // Impulsausgang 1
        }

        /// <summary>
        /// Converts the TB block number to its item number for the label.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string TrendCurveLabel(DtmMethodArgument arg)  // Bezeichnung im Navigationsbaum
        {

            int trendNr = ItemNoFromBlockNo(arg.BlockNo, "TB", arg.Context.DeviceTypeId);

            return arg.Dictionary.Text("sId_32", trendNr.ToString());  // "Trendkurve 1"
        }

        /// <summary>
        /// Like the relay and current headers, but it follows PbSourceBlock on the PB block to find
        /// the feeding measuring point.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("MaxMstCount,PbSourceBlock")]
        [UsedFunctions("")]
        public string PlsDescriptorLabel(DtmMethodArgument arg)  // Bezeichnung Screen-Kopf
        {
            if (arg.Variables.GetVariable("MaxMstCount").ValueInt == 1)
            {
                return arg.Dictionary.Text("6013", "");   // Impuls: (Name_HW)
            }
            else
            {
                // The PB block's source variable holds an FB block number, which is converted to a
                // point number as in the AB headers.
                int fbblock = arg.Variables.GetVariable("PbSourceBlock", "PB", arg.BlockNo).ValueInt;
                int mstNr = ItemNoFromBlockNo(fbblock, "FB", arg.Context.DeviceTypeId);
                return arg.Dictionary.Text("6013", mstNr.ToString());   // Impuls; Messstelle 1?
            }
        }

        /// <summary>
        /// Passes the DeviceName string variable into text key "6174" as its parameter.
        /// </summary>
        [DtmFunction("")]
        [UsedVariables("DeviceName")]
        [UsedFunctions("")]
        public string DeviceOptionsLabelText(DtmMethodArgument arg) // Bezeichnung auf der MET-Optionen Seite
        {
            return arg.Dictionary.Text("6174", arg.Variables.GetVariable("DeviceName").ValueStr);  // Impuls ("+(Name_HW)+")
        }

        /// <summary>
        /// Maps EbSensorTypeSel of EB block ebNo to a display string. Most cases return a literal
        /// string, and cases 7 and 8 look up dictionary text. Values not listed, as well as 0,
        /// return "---".
        /// </summary>
        public string SensortypeText(int ebNo, DtmMethodArgument arg)
        {
            string ret= "---";
            // The selector variable is read without a null check, so the EB block must exist.
            switch (arg.Variables.GetVariable("EbSensorTypeSel", "EB", ebNo).ValueInt)
            {
                case 1: // VEGABAR
                    // For selector 1 the result depends on EbSensorTypeId. Value 225 gives the
                    // same string as selector 2, and any other value, or a missing variable, gives
                    // the default string for selector 1.
                    InstanceVariable var = arg.Variables.GetVariable("EbSensorTypeId", "EB", ebNo);
                    if (var != null)
                    {
                        if (var.ValueInt == 225) ret = "VEGADIF";
                        else ret = "VEGABAR";
                    }
                    else ret = "VEGABAR";
                    break;
                case 6: // PLICSCOM
                    ret = "VEGACAL";
                    break;
                case 10: // 4-20mA Eingang
                    ret = "4-20 mA";
                    break;
                case 2: // VEGADIF
                    ret = "VEGADIF";
                    break;
                case 5: // VEGAFLEX
                // Selectors 5 and 14 give the same string.
                case 14:
                    ret = "VEGAFLEX";
                    break;
                case 13: // HART
                    ret = "HART Generic";
                    break;
                case 3: // VEGASON
                    ret = "VEGASON";
                    break;
                case 4: // VEGAPULS
                    ret = "VEGAPULS";
                    break;
                case 7: // Temperatur
                    ret = arg.Dictionary.Text("7307");
                    break;
                case 8: // Impuls
                    ret = arg.Dictionary.Text("kestrel_sId_355");
                    break;
                case 0: // Nicht definiert
                    ret = ("---");
                    break;             
            }

            return ret;
        }

        /// <summary>
        /// Maps a measured-value type id to its dictionary text. Unknown ids and the listed types
        /// without text return "---".
        /// </summary>
        public string MeasValueTypeText(int typeId, TextProvider text)
        {
            string ret = "---";
            switch (typeId)
            {
                case 7: // Temperatur
                    ret = text.Text("2003");
                    break;
                case 2:
                    ret = text.Text("11");  // LinProzent
                    break;
                case 1: // Prozent
                    ret = text.Text("9"); 
                    break;
                // Types 0 and 10 share the same key "3804".
                case 0: // undefiniert
                case 10: // Schaltwert 20160930 [185254]
                    ret = text.Text("3804");
                    break;
                case 3: // Skal
                    ret = text.Text("10");
                    break;
                case 11: // Return 1
                    ret = text.Text("6112"); 
                    break;
                case 12: // Return 2
                    ret = text.Text("6113"); 
                    break;
                case 13: // Return 3
                    ret = text.Text("6114");
                    break;
                case 14: // Return 4
                    ret = text.Text("6115"); 
                    break;
                case 5: // Impulse
                    ret = text.Text("19");
                    break;
                case 1001: // MomentanimpulsRate
                    ret = text.Text("kestrel_sId_420");
                    break;
                case 19: // MomentanimpulsMenge
                    ret = text.Text("kestrel_sId_130522_080040");
                    break;
                case 20: // MomentanimpulsMengeGesamt
                    ret = text.Text("kestrel_sId_130522_080122");
                    break;
                // These types are named but given no text, so they keep the "---" default just
                // like unlisted ids.
                case 4: // Verlust
                case 6: // Gewicht
                case 8: // Niveau
                case 9: // Umsatz (Zulauf)
                case 15: // Reflektivität
                case 16:
                case 17: // Temperatur Sensorelektronik
                case 18: // Temperatur bezüglich Fussbodenmessung / Füllgut unter der Sonde
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Maps FbType of the current FB block to a dictionary text. A missing variable, or an
        /// FbType not listed (for example 4), returns an empty string.
        /// </summary>
        [DtmFunction("Bezeichnung für FB-Typ")]
        [UsedVariables("")]
        public string FbTypeText(DtmMethodArgument arg)
        {
            string ret = "";
            InstanceVariable var = arg.Variables.GetVariable("FbType", "FB", arg.BlockNo);
            // The FbType lookup is null-checked here, unlike in several other methods in this
            // file.
            if (var != null)
            {
                switch (var.ValueInt)
                {
                    case 8:  // Differenzdurchfluss
                        ret = arg.Dictionary.Text("57"); // "Differenzdurchfluss";
                        break;
                    case 1: // Prozentmesswert
                        ret = arg.Dictionary.Text("6072"); // "Füllstand;
                        break;
                    case 5: // Rechner Verknüpfung
                        ret = arg.Dictionary.Text("3517"); // "Rechner-Verknüpfung";	//"Rechenfunktion";							
                        break;
                    case 2: // Volumen
                        ret = arg.Dictionary.Text("4331"); // "Volumen";						
                        break;
                    case 3: // Gewicht
                        ret = arg.Dictionary.Text("2913"); // "Gewicht";						
                        break;
                    case 6: // Durchfluss
                        ret = arg.Dictionary.Text("19");  // "Durchfluss";						
                        break;
                    case 0: // Füllstand
                        ret = arg.Dictionary.Text("6071"); // "Abstand";						
                        break;
                    case 7:  // Bilanz 
                        // Type 7 is split further by its source: FbSourceBlock 1 gives key "6073",
                        // and any other value gives "6095". A missing source variable leaves the
                        // empty string.
                        InstanceVariable sourceVar = arg.Variables.GetVariable("FbSourceBlock", "FB", arg.BlockNo);

                        if (sourceVar != null)
                        {
                            // Only the value 1 is tested, so 0, 2 or any other number all select
                            // the second text.
                            if (sourceVar.ValueInt == 1) // Quelle ist MW
                            {
                                ret = arg.Dictionary.Text("6073");  // "Bilanz Volumen";						
                            }
                            else // Quelle ist NW
                            {
                                ret = arg.Dictionary.Text("6095");  // "Bilanz Durchfluss;						
                            }
                        }
                        break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Ids 1 to 3 have their own keys, and every other id, including 0 and negatives, gets key
        /// "6188".
        /// </summary>
        public string ApplicationName(int applTypeId, TextProvider text)
        {
            switch (applTypeId)
            {
                case 1:
                    return text.Text("6187"); //"Softwareaktualisierung"
                case 2:
                    return text.Text("10154"); //"Integration Maintenance Monitor (IMM)"
                case 3:
                    return text.Text("Kestrel_sId_140724_151332"); //"Messpunktanzeige"
                default:
                    return text.Text("6188"); //"Diagnose"
            }
        }

        /// <summary>
        /// Maps an MB type to its dictionary text. Unlisted types pass the literal "-/-" as a key,
        /// so the result is whatever the dictionary returns for that key.
        /// </summary>
        public string GetMbTypText(int mbType, TextProvider texte)
        {
            switch (mbType)
            {
                case 3:
                    return texte.Text("6264"); // "LogBook";
                case 1:
                    return texte.Text("6263"); // "Mess";
                case 2:
                    return texte.Text("6262"); // "Schalt";
                case 4: // Diagnose
                    return texte.Text("kestrel_sId_743");
                default:
                    return texte.Text("-/-");
            }
        }

        /// <summary>
        /// Builds the event description for the MB block. It is "-/-" unless the type and mode
        /// select a text. Type 2 appends the label of the measuring point that feeds the block.
        /// </summary>
        [DtmFunction("Bezeichnung für MB Ereignistyp")]
        [UsedVariables("MbType,MbModeSel,MbSourceBlock")]
        [UsedFunctions("")]
        public string GetMbEventText(DtmMethodArgument arg)
        {
            // This literal is returned as it is, not looked up in the dictionary, for unknown
            // types and unmatched modes.
            String sRet = "-/-"; // MODE_AUS
            int iType = arg.Variables.GetVariable("MbType", "MB", arg.BlockNo).ValueInt;
            switch (iType)
            {
                case 1:  // Mess         
                    // For type 1, modes 1 and 2 share a text. Any other mode keeps "-/-".
                    switch (arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).ValueInt)
                    {
                        case 0:
                            sRet = arg.Dictionary.Text("6263"); // "Messen";
                            break;
                        case 1:
                        case 2:
                            sRet = arg.Dictionary.Text("6436"); // "Limit überschritten";
                            break;
                    }
                    break;					
                case 3: // LogBook
                    sRet = arg.Dictionary.Text("4219");  // "Protokollieren";
                    break;					
                case 2: // Schalt
                    // MbSourceBlock holds an FB block number, which is converted to a measuring
                    // point number before the label is built.
                    int iMstBlockNo = arg.Variables.GetVariable("MbSourceBlock", "MB", arg.BlockNo).ValueInt; // IDENT_RELAISSOURCETYP = IDENT_STROMSOURCETYP
                    int itemNoMst = this.ItemNoFromBlockNo(iMstBlockNo, "FB", arg.Context.DeviceTypeId);
                    // Point number 16 is handled first and ignores MbModeSel. It joins two fixed
                    // texts with a space.
                    if (itemNoMst == 16)
                        sRet = arg.Dictionary.Text("6299") + " " + arg.Dictionary.Text("Finch_sId_171019_152623");          // Störmeldung + tmp              
                    else
                    {
                        switch (arg.Variables.GetVariable("MbModeSel", "MB", arg.BlockNo).ValueInt)
                        {
                            case 1:
                                // Mode 1 and mode 0 each prefix their own text to MstLabelText for
                                // the point. Other modes keep "-/-".
                                sRet = arg.Dictionary.Text("6437") + " " + MstLabelText(itemNoMst, arg.Context, arg.Dictionary);  // "Grenzwert überschritten
                                break;
                            case 0:
                                sRet = arg.Dictionary.Text("6438") + " " + MstLabelText(itemNoMst, arg.Context, arg.Dictionary);  // "Grenzwert untergschritten
                                break;
                        }
                    }
                    break;
                case 4: // Diagnose
                    sRet = arg.Dictionary.Text("kestrel_sId_743");  // "Diagnose";
                    break;
            }
            return sRet;
        }


        /// <summary>
        /// Returns a text key, not text, so the caller must resolve it. The key changes from "e1"
        /// to "kestrel_sId_248" only when FbSensorType is 1 and FbType is 3 on the same FB block.
        /// </summary>
        [DtmFunction("Bezeichnung für Max.- Abgleich in Prozent")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetFbAdjustMaxPercentLabel(DtmMethodArgument arg)
        {
            // This is the key used for every other sensor type or FbType.
            string retLabel = "e1";
            if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == 1) // VEGABAR
            {
                if (arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt == 3) // Gewicht
                    retLabel = "kestrel_sId_248";   // "Abgleich Max %"
            }
            return retLabel;
        }

        /// <summary>
        /// Same rule as GetFbAdjustMaxPercentLabel, switching from key "e2" to "kestrel_sId_249".
        /// </summary>
        [DtmFunction("Bezeichnung für Min.- Abgleich in Prozent")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetFbAdjustMinPercentLabel(DtmMethodArgument arg)
        {
            string retLabel = "e2";
            if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == 1) // VEGABAR
            {
                if (arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt == 3) // Gewicht
                    retLabel = "kestrel_sId_249";   // "Abgleich Min %"
            }
            return retLabel;
        }

        /// <summary>
        /// Returns a key: "sId_20" by default, or "kestrel_sId_250" when FbSensorType is 1 and
        /// FbType is 3.
        /// </summary>
        [DtmFunction("Bezeichnung für Sensorwert A")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetFbAdjustMaxPhysLabel(DtmMethodArgument arg)
        {
            string retLabel = "sId_20";
            if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == 1) // VEGABAR
            {
                if (arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt == 3) // Gewicht
                    retLabel = "kestrel_sId_250";   // "((Abgleich <1-Max> #physikalischer Wert.Status#-10104#1))"
            }
            return retLabel;
        }

        /// <summary>
        /// Returns a key: "sId_21" by default, or "kestrel_sId_251" under the same condition as the
        /// other adjust labels.
        /// </summary>
        [DtmFunction("Bezeichnung für Sensorwert A")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual string GetFbAdjustMinPhysLabel(DtmMethodArgument arg)
        {
            string retLabel = "sId_21";
            if (arg.Variables.GetVariable("FbSensorType", "FB", arg.BlockNo).ValueInt == 1) // VEGABAR
            {
                if (arg.Variables.GetVariable("FbType", "FB", arg.BlockNo).ValueInt == 3) // Gewicht
                    retLabel = "kestrel_sId_251";   // "((Abgleich <1-Min> #physikalischer Wert.Status#-10104#1))"
            }
            return retLabel;
        }

        /// <summary>
        /// Returns a text key, not text. The default "6064" changes only when PumpWeatherAllowed
        /// and IsAbPumpWeather both hold for the AB block.
        /// </summary>
        [DtmFunction("Bezeichnung für 'oberer Schaltpunkt' ")]   // 20161011 [185268]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string AbUpperThresholdLabelId(DtmMethodArgument arg)
        {
            string retLabel = "6064"; // anziehender Schaltpunkt
            if (PumpWeatherAllowed(arg))
            {
                if (IsAbPumpWeather(arg))
                {
                    // Within that case, AbPumpWeatherActive equal to 1 picks one key, and any
                    // other value picks another.
                    if (arg.Variables.GetVariable("AbPumpWeatherActive", "AB", arg.BlockNo).ValueInt == 1) retLabel = "Kestrel_sId_150618_085643"; // "oberer Schaltpunkt"
                    else retLabel = "Kestrel_sId_150618_085709";	// "anziehender Schaltpunkt"
                }
            }
            return retLabel;
        }

        /// <summary>
        /// Counterpart of AbUpperThresholdLabelId. It has a single alternative key that does not
        /// depend on AbPumpWeatherActive.
        /// </summary>
        [DtmFunction("Bezeichnung für 'unterer Schaltpunkt' ")]   // 20161011 [185268]
        [UsedVariables("")]
        [UsedFunctions("")]
        public string AbLowerThresholdLabelId(DtmMethodArgument arg)
        {
            string retLabel = "6065"; // abziehender Schaltpunkt
            if (PumpWeatherAllowed(arg))
            {
                if (IsAbPumpWeather(arg))
                    retLabel = "Kestrel_sId_150616_114856"; // "unterer Schaltpunkt"
            }
            return retLabel;
        }

        /// <summary>
        /// Decides whether the measuring point whose item number is in arg.BlockNo is active.
        /// Fixed-range device types use constant rules, and two groups read a bit from FbList. Any
        /// device type not listed is reported inactive.
        /// </summary>
        [DtmFunction("Messstelle ist aktiv")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual bool IsMstActive(DtmMethodArgument arg)
        {
            bool retValue = false;
            ByteArray list;
            
            int blockNo = arg.BlockNo;

            // The cases compare the device type id as a string. An id that matches no case leaves
            // retValue false.
            switch (arg.Context.DeviceTypeId)
            {
                case "160624":       // VVO2
                case "160391":
                case "161391":       // LUCOM
                case "160761":
                case "160762":  // PLICSMOBIL
                    {
                        // These device types have exactly one measuring point, number 1.
                        retValue = (blockNo == 1);
                        break;
                    }
                case "160625":        // VV04
                case "162140": // PR3xx
                case "162340":
                case "162840":
                case "162160": // CI3xx
                case "162360":
                case "162860":
                    {
                        // These device types have measuring points 1 to 3 always active. For
                        // example, 4 is false.
                        retValue = (blockNo >= 1 && blockNo <= 3);
                        break;
                    }
                case "160763":       // VEGAPULS MET
                case "160693":       // VVG -> achtung bei 160700 ist alle außer 4 True - 5 ist immer false
                    {
                        // FbList is parsed into bits, and bit index blockNo - 1 is read, so point
                        // 1 is bit 0.
                        list = new ByteArray(arg.Variables.GetVariable("FbList").ValueStr);
                        retValue = list.GetBit(blockNo - 1);
                        break;
                    }
                case "160662":        // MET
                    {
                        list = new ByteArray(arg.Variables.GetVariable("FbList").ValueStr);
                        // For 160662, the item number is first mapped to its FB block with the
                        // "mst" selector. The bit for that FB block decides the result.
                        int fbNr = this.BlockNoFromItemNo(blockNo, "FB", "mst", arg.Context.DeviceTypeId);
                        retValue = list.GetBit(fbNr - 1);
                        break;
                    }
            }
            return retValue;
        }

        /// <summary>
        /// Sets the FbList bits for a measuring point on the two device types that keep such a
        /// list. For all other device types it does nothing.
        /// </summary>
        [DtmFunction("Messstelle aktivieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void ActivateMst(DtmMethodArgument arg)
        {
            int blockNo = arg.BlockNo;
            switch (arg.Context.DeviceTypeId)
            {
                case "160693":        // VVG -> achtung bei 160700 ist alle außer 4 True - 5 ist immer false
                    {
                        // The parsed bit array is a separate value from the variable's string, so
                        // changes only take effect when StringValue is written back.
                        ByteArray list = new ByteArray(arg.Variables.GetVariable("FbList").ValueStr);
                        if (!list.GetBit(blockNo - 1))
                        {
                            list.SetBit(blockNo - 1, true);
                            // Write-back and the offline-changed mark happen only when the bit was
                            // actually clear, so activating an active point leaves the variable
                            // unmarked.
                            arg.Variables.GetVariable("FbList").ValueStr = list.StringValue;
                            arg.Variables.GetVariable("FbList").SetOfflineChanged();
                        }
                        break;
                    }
                case "160662":        // MET
                    {
                        ByteArray list = new ByteArray(arg.Variables.GetVariable("FbList").ValueStr);
                        int fbNr = this.BlockNoFromItemNo(blockNo, "FB", "mst", arg.Context.DeviceTypeId);
                        // FB numbers below 13 own four consecutive bits, and higher ones own one.
                        // For example, fbNr 5 sets bits 4 to 7, while fbNr 13 sets only bit 12.
                        int fbCount = (fbNr < 13) ? 4 : 1;
                        for (int k = 0; k < fbCount; k++)
                        {
                            list.SetBit(fbNr + k - 1, true);
                        }
                        // This branch writes back and marks the variable changed even when every
                        // bit was already set.
                        arg.Variables.GetVariable("FbList").ValueStr = list.StringValue;
                        arg.Variables.GetVariable("FbList").SetOfflineChanged();
                        break;
                    }
            } 
        }

        /// <summary>
        /// Mirror of ActivateMst: it clears the FbList bits for a point on the same two device
        /// types and ignores all others.
        /// </summary>
        [DtmFunction("Messstelle deaktivieren")]
        [UsedVariables("")]
        [UsedFunctions("")]
        public virtual void DeActivateMst(DtmMethodArgument arg)
        {
            int blockNo = arg.BlockNo;
            switch (arg.Context.DeviceTypeId)
            {
                case "160693":    // VVG
                    {
                        ByteArray list = new ByteArray(arg.Variables.GetVariable("FbList").ValueStr);

                        if (list.GetBit(blockNo - 1))
                        {
                            list.SetBit(blockNo - 1, false);
                            arg.Variables.GetVariable("FbList").ValueStr = list.StringValue;
                            arg.Variables.GetVariable("FbList").SetOfflineChanged();
                        }
                        break;
                    }
                case "160662":    // MET 
                    {
                        ByteArray list = new ByteArray(arg.Variables.GetVariable("FbList").ValueStr);
                        int fbNr = this.BlockNoFromItemNo(blockNo, "FB", "mst", arg.Context.DeviceTypeId);
                        // Uses the same span as activation: four bits for FB numbers below 13,
                        // otherwise one bit.
                        int fbCount = (fbNr < 13) ? 4 : 1;
                        for (int k = 0; k < fbCount; k++)
                        {
                            if (list.GetBit(fbNr + k - 1))
                            {
                                list.SetBit(fbNr + k - 1, false);
                            }
                        }
                        // As in ActivateMst, this branch always writes back and marks the variable
                        // changed, even when no bit was set.
                        arg.Variables.GetVariable("FbList").ValueStr = list.StringValue;
                        arg.Variables.GetVariable("FbList").SetOfflineChanged();
                        break;
                    }
            }
        }

        /// <summary>
        /// Converts a measuring point number to its first FB number. Device type 160662 uses a
        /// fixed table: points 1 to 3 start groups of four (1, 5, 9), and points 4 to 6 map to 13,
        /// 14 and 15. For that device, any other point gives 0. Every other device type returns
        /// mstNr unchanged. The device type is an int here, unlike the string ids used elsewhere.
        /// </summary>
        public int GetFbNrFromMst(int mstNr, int deviceTypId)
        {
            int fbNr=0;
            switch(deviceTypId)
            {
                case 160662: // MET
                    {
                        switch (mstNr)
                        {
                            case 1:
                                fbNr = 1;
                                break;
                            case 2:
                                fbNr = 5;
                                break;
                            case 3:
                                fbNr = 9;
                                break;
                            case 4:
                                fbNr = 13;
                                break;
                            case 5:
                                fbNr = 14;
                                break;
                            case 6:
                                fbNr = 15;
                                break;
                        }
                        break;
                    }

                // For any device type other than 160662, the numbers are treated as identical.
                default: fbNr = mstNr; break;
            }

            return fbNr;
        }

        /// <summary>
        /// Inverse of GetFbNrFromMst. For 160662, FB numbers 1-4, 5-8 and 9-12 give points 1, 2 and
        /// 3, and FB 13, 14 and 15 give 4, 5 and 6. For example, GetMstNrFromFb(GetFbNrFromMst(3))
        /// is 3. FB numbers outside 1 to 15 give 0.
        /// </summary>
        public int GetMstNrFromFb(int fbNr, int deviceTypId)
        {
            int mstNr = 0;
            switch (deviceTypId)
            {
                case 160662: // MET
                    {
                        switch (fbNr)
                        {
                            case 1:
                            case 2:
                            case 3:
                            case 4:
                                mstNr = 1;
                                break;
                            case 5:
                            case 6:
                            case 7:
                            case 8:
                                mstNr = 2;
                                break;
                            case 9:
                            case 10:
                            case 11:
                            case 12:
                                mstNr = 3;
                                break;
                            case 13:
                                mstNr = 4;
                                break;
                            case 14:
                                mstNr = 5;
                                break;
                            case 15:
                                mstNr = 6;
                                break;
                        }
                        break;
                    }

                // Every other device type passes the number through unchanged.
                default: mstNr = fbNr; break;
            }

            return mstNr;
        }

        /// <summary>
        /// Groups selector values into input numbers: 1-4 give 1, 5-8 give 2, 9-12 give 3, 14 gives
        /// 4 and 15 gives 5. Value 13, and anything outside these, returns 0.
        /// </summary>
        public int GetT6xInputNoFromC62InputSel(int c62InputSel)
        {
            int ret = 0;
            switch(c62InputSel)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    ret = 1;
                    break;
                case 5:
                case 6:
                case 7:
                case 8:
                    ret = 2;
                    break;
                case 9:
                case 10:
                case 11:
                case 12:
                    ret = 3;
                    break;
                // Value 13 has no case, so it returns 0. This differs from GetMstNrFromFb, where
                // 13 gives 4.
                case 14:
                    ret = 4;
                    break;
                case 15:
                    ret = 5;
                    break;
            }
            return ret;
        }

        #endregion
        #region private functions

        #endregion
    }
}
