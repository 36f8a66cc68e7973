/*
 * Renders a page picture for a device configuration view: a bitmap loaded from a picture
 * directory, with optional text labels drawn on top. A static factory maps a generator id to the
 * subclass that builds the picture. Initialize must run first, because setting PictureName loads
 * the label set at once using the picture path, label catalogue and text dictionary that
 * Initialize stores. Labels come either from that catalogue by file name or from an XML file
 * beside the picture, and picInfoFound records the outcome, which gates both drawing and
 * IsLanguageDependant. GetPicture loads the bitmap, lets subclasses refresh labels through
 * updatePicInfo, then draws each label with alignment, an optional highlight and text from the
 * dictionary, a device function call or the literal label.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using ZALVAREN.EddDtmSuite.Runtime.Variables;
using ZALVAREN.EddDtmSuite.Runtime.DtmLibrary;


namespace ZALVAREN.EddDtmSuite.Runtime.GUI.Util
{
    public class PictureGenerator
    {
        /// <summary>
        /// Only this class and its subclasses can set it, and nothing in this class changes it from
        /// false.
        /// </summary>
        public bool NeedsDynamicUpdate { get; protected set; } = false;

        /// <summary>
        /// Device instance data handed to label functions in DrawLabel; the shorter Initialize
        /// overloads reset it to null.
        /// </summary>
        protected InstanceVariables instData;
        /// <summary>
        /// Root directory that picture names and label XML paths are combined with.
        /// </summary>
        protected String pictPath;
        /// <summary>
        /// Background colour of the highlighted label; only the full Initialize overload sets it,
        /// from the view settings.
        /// </summary>
        protected Color colSelect;
        /// <summary>
        /// Block number forwarded to label functions; the shorter Initialize overloads reset it to
        /// 0.
        /// </summary>
        protected int blockNo;
        /// <summary>
        /// Resolves TextId values to label text, so it must be non-null whenever a loaded label has
        /// a non-empty TextId.
        /// </summary>
        protected Text.TextProvider dictionary;
        /// <summary>
        /// May be null; labels that name a function are then drawn as their literal text instead of
        /// being evaluated.
        /// </summary>
        protected DtmContext context;

        /// <summary>
        /// Picture path relative to pictPath as assigned through PictureName; it can include a
        /// subfolder.
        /// </summary>
        protected string pictureName;
        /// <summary>
        /// Value reported by GetPictureFilename; empty here until a subclass that picks its own
        /// file fills it.
        /// </summary>
        protected string pictureFilename;
        /// <summary>
        /// Labels of the current picture; null after a load that found nothing, because loadPicInfo
        /// clears it before searching.
        /// </summary>
        protected PictureLabelInfos picInfos;
        /// <summary>
        /// Load state of picInfos: 0 before any load, 1 when no labels were found, 2 when labels
        /// were loaded and their texts set from the dictionary.
        /// </summary>
        protected int picInfoFound;
        /// <summary>
        /// Device-wide label catalogue, searched by picture file name before any XML file on disk.
        /// </summary>
        protected AllPictureLabelInfos allPictureLabelInfos;
        /// <summary>
        /// Taken from the context in the full Initialize overload.
        /// </summary>
        protected PictureInfos pictureInfos;

        protected ViewSettings viewSettings;
        protected bool assistantMode;

        /// <summary>
        /// Canvas size that subclasses draw their page pictures into; source images are stretched
        /// to fill it.
        /// </summary>
        protected int standardPictureWidth = 450;
        protected int standardPictureHeight = 190;

        /// <summary>
        /// returns Picture Name
        /// </summary>
        /// 
        public String PictureName
        {
            get { return pictureName; }
            set
            {
                pictureName = value;
                // Assigning a name reloads the labels immediately, so pictPath, the catalogue and
                // the dictionary must already be set by Initialize when this runs.
                picInfoFound = loadPicInfo(pictureName);
            }
        }


        /// <summary>
        /// Sets whether this generator is in assistant mode
        /// </summary>
        /// 
        public bool AssistantMode
        {
            get { return assistantMode; }
            set { assistantMode = value; }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        /// 
        public PictureGenerator()
        {
            // 0 marks that no label load has run yet, so IsLanguageDependant stays false until
            // PictureName is assigned.
            picInfoFound = 0;
            // Starts as an empty label set; the first loadPicInfo replaces it, possibly with null.
            picInfos = new PictureLabelInfos();
            pictureName = "";
            pictureFilename = "";
        }

        /// <summary>
        /// Initializes the Picture-Object
        /// </summary>
        /// <param name="dtmPicturePath">Path of Picture</param>
        /// <param name="viewSettings">Viewsettings with MeasValueBoxColor</param>
        /// <param name="inputData">Instances Data</param>
        /// <param name="dictionary">Dictionary with Labelstextes</param>
        /// <returns>Initialize-Success</returns>
        /// 
        public bool Initialize(String dtmPicturePath, ViewSettings viewSettings, InstanceVariables inputData, int blockNo, Text.TextProvider dictionary, DtmContext context)
        {
            pictPath = dtmPicturePath;
            this.viewSettings = viewSettings;
            // viewSettings must be non-null because its highlight colour is read here.
            colSelect = viewSettings.MeasValueBoxColor;
            instData = inputData;
            this.blockNo = blockNo;
            this.dictionary = dictionary;
            this.context = context;
            
            // Without a context, the catalogue and picture infos keep whatever values they already
            // had.
            if (context != null)
            {
                // A missing entry, or data of another type, yields null through the
                // null-conditional and the as cast, and loadPicInfo then falls back to XML files.
                allPictureLabelInfos = context.AllPictureLabelInfos?.GetData() as AllPictureLabelInfos;
                pictureInfos = context.PictureInfos?.GetData() as PictureInfos;
            }

            // Reports success on every call; no argument is checked.
            return true;
        }

        /// <summary>
        /// Initializes the Picture-Object
        /// </summary>
        /// <param name="dtmPicturePath">Path of Picture</param>
        /// <returns>Initialize-Success</returns>
        /// 
        public bool Initialize(String dtmPicturePath)
        {
            // Routes to the three-argument overload with neither a dictionary nor a catalogue.
            return Initialize(dtmPicturePath, null, null);
        }


        /// <summary>
        /// Initializes the Picture-Object
        /// </summary>
        /// <param name="dtmPicturePath">Path of Picture</param>
        /// <param name="allPictureLabelInfos">AllLabelInfos of Device</param>
        /// <returns>Initialize-Success</returns>
        /// 
        public bool Initialize(String dtmPicturePath, AllPictureLabelInfos allPictureLabelInfos)
        {
            return Initialize(dtmPicturePath, null, allPictureLabelInfos);
        }


        /// <summary>
        /// Initializes the Picture-Object
        /// </summary>
        /// <param name="dtmPicturePath">Path of Picture</param>
        /// <param name="dictionary">Dictionary with Labelstextes</param>
        /// <returns>Initialize-Success</returns>
        /// 
        public bool Initialize(String dtmPicturePath, Text.TextProvider dictionary)
        {
            return Initialize(dtmPicturePath, dictionary, null);
        }

        /// <summary>
        /// Initializes the Picture-Object
        /// </summary>
        /// <param name="dtmPicturePath">Path of Picture</param>
        /// <param name="dictionary">Dictionary with Labelstextes</param>
        /// <param name="allPictureLabelInfos">AllLabelInfos of Device</param>
        /// <returns>Initialize-Success</returns>
        /// 
        public bool Initialize(String dtmPicturePath, Text.TextProvider dictionary, AllPictureLabelInfos allPictureLabelInfos)
        {
            // Unlike the full overload, this leaves context, view settings and the highlight
            // colour as they were, and clears the instance data and block number.
            this.dictionary = dictionary;
            this.allPictureLabelInfos = allPictureLabelInfos;
            pictPath = dtmPicturePath;
            instData = null;
            blockNo = 0;
            return true;
        }

        /// <summary>
        /// True if pictureLabels are set for currently setted languages in dictionary
        /// </summary>
        /// 
        virtual public bool IsLanguageDependant
        {
            // True only after loadPicInfo found labels; states 0 and 1 both give false.
            get { return picInfoFound == 2; }
        }

        /// <summary>
        /// PictureFile
        /// </summary>
        /// 
        virtual public String PictureFile //((= name for outside use!))
        {
            // The base class reports no file name here; subclasses override it.
            get { return ""; }
        }

        /// <summary>
        ///Gets the  Picture
        /// </summary>
        /// <param name="selectedItem">ID of selectedItem (Label)</param>
        /// <returns>The Picture</returns>
        /// 
        virtual protected Bitmap getPicture(String selectedItem)
        {
            Bitmap genBmp;
            // pictureName may carry a subfolder, e.g. pages\a.png is read from the pages folder
            // under pictPath.
            var pictureFile = Path.Combine(pictPath, pictureName);
            try
            {
                genBmp = new Bitmap(pictureFile);
            }
            catch (Exception ex)
            {
                // Debugger.Log writes only to an attached debugger; the caller just receives the
                // placeholder below.
                Debugger.Log(0, "err", pictureFile + " error" + ex.Message + ex.StackTrace);
                // A blank 10 by 10 bitmap is returned without labels, so every call yields an
                // image.
                return new Bitmap(10, 10);
            }
            // Labels are drawn in place onto the loaded bitmap, and only when picInfoFound is 2.
            drawPicInfo(genBmp, selectedItem);
            return genBmp;
        }

        /// <summary>
        ///  Gets the  Picture
        /// </summary>
        /// 
        public Bitmap GetPicture()
        {
            // An empty selection highlights nothing, because DrawLabel ignores an empty
            // selectedItem.
            return getPicture("");
        }

        /// <summary>
        /// Gets the Picture
        /// </summary>
        /// <param name="selectedItem">ID of selectedItem (Label)</param>
        public Bitmap GetPicture(String selectedItem)
        {
            return getPicture(selectedItem);
        }

        public String GetPictureFilename()
        {
            // Empty unless a subclass has set the field while building its picture.
            return pictureFilename;
        }


        /// <summary>
        /// Returns a Picture Generator (factory method)
        /// </summary>
        /// 
        public static PictureGenerator GetPictureGenerator(string pictureGeneratorId)
        {
            // Ids are matched exactly and case-sensitively. Several ids share a class, such as
            // StromAusgang and PictureGeneratorStrom, or DisplayArea and
            // PictureGeneratorDisplayArea.
            switch (pictureGeneratorId)
            {
                case "Linearisierung":
                    return new PictureGeneratorLin();
                case "PictureGeneratorLinMetV2":
                    return new PictureGeneratorLinMetV2();
                case "LinearisierungFlex80":
                    return new PictureGeneratorLinFlex80();
                case "LinearisierungFmcw":
                    return new PictureGeneratorLinFmcw();
                case "LinearisierungPuls2x":
                    return new PictureGeneratorLinFmcwV2();
                case "LinearisierungBar80":
                    return new PictureGeneratorLinBar80();
                case "LinearisierungFlex80TablePage":
                    return new PictureGeneratorLinFlex80TablePage();
                case "LinearisierungBar80TablePage":
                    return new PictureGeneratorLinBar80TablePage();
                case "LinearisierungFmcwTablePage":
                    return new PictureGeneratorLinFmcwTablePage();
                case "LinearisierungAssistant":
                    return new PictureGeneratorLinAssistant();
                case "Sensorlinearisierung":
                    return new PictureGeneratorSensLin();
                case "DisplayArea":
                    return new PictureGeneratorDisplayArea();
                case "StromAusgang":
                case "PictureGeneratorStrom":
                    return new PictureGeneratorStrom();
                case "PictureGeneratorStromMetV2":
                    return new PictureGeneratorStromMetV2();
                case "PictureGeneratorStromPulsP3":
                    return new PictureGeneratorStromPulsP3();
                case "PictureGeneratorStromFlexP3":
                    return new PictureGeneratorStromFlexP3();
                case "PictureGeneratorStromAusgang2FlexP3":
                    return new PictureGeneratorStromAusgang2FlexP3();
                case "PictureGeneratorStromBarP3":
                    return new PictureGeneratorStromBarP3();
                case "PictureGeneratorStromAusgang2BarP3":
                    return new PictureGeneratorStromAusgang2BarP3();
                case "PictureGeneratorStromFmcw":
                    return new PictureGeneratorStromFmcw();
                case "PictureGeneratorStromFmcwV2":
                    return new PictureGeneratorStromFmcwV2();
                case "PictureGeneratorStromAusgang2Fmcw":
                    return new PictureGeneratorStromAusgang2Fmcw();
                case "PictureGeneratorAdjFlexP3Assistant":
                    return new PictureGeneratorAdjFlexP3Assistant();
                case "PictureGeneratorAdjFlexP3Level":
                    return new PictureGeneratorAdjFlexP3Level();
                case "PictureGeneratorAdjFlexP3Interface":
                    return new PictureGeneratorAdjFlexP3Interface();
                case "PictureGeneratorProbeLenFlexP3":
                    return new PictureGeneratorProbeLenFlexP3();
                case "PictureGeneratorDielectricCalcFlexP3":
                    return new PictureGeneratorDielectricCalcFlexP3();
                case "PictureGeneratorSchleichmengeDIF":
                    return new PictureGeneratorSchleichmengeDIF();
                case "PictureGeneratorLowFlowSupBar80":
                    return new PictureGeneratorLowFlowSupBar80();
                case "PictureGeneratorRelais":
                    return new PictureGeneratorRelais();
                case "PictureGeneratorRelaisOptions":
                    return new PictureGeneratorRelaisOptions();
                case "PictureGeneratorMetV2RelaisOptions":
                    return new PictureGeneratorMetV2RelaisOptions();
                case "PictureGeneratorApplicPlicsAssistant":
                    return new PictureGeneratorApplicPlicsAssistant();
                case "PictureGeneratorApplicPlics":
                    return new PictureGeneratorApplicPlics();
                case "PictureGeneratorMetApplication":
                    return new PictureGeneratorMetApplication();
                case "PictureGeneratorMetSensorSel":
                    return new PictureGeneratorMetSensorSel();
                case "PictureGeneratorBaseSettings":
                    return new PictureGeneratorBaseSettings();
                case "PictureGeneratorAdjustmentPressureSensor":
                    return new PictureGeneratorAdjustmentPressureSensor();
                case "PictureGeneratorTotalizerComplete":
                    return new PictureGeneratorTotalizerComplete();
                case "PictureGeneratorTotalizerPart":
                    return new PictureGeneratorTotalizerPart();
                case "PictureGeneratorTotalizer1Bar80":
                    return new PictureGeneratorTotalizer1Bar80();
                case "PictureGeneratorTotalizer2Bar80":
                    return new PictureGeneratorTotalizer2Bar80();
                case "PictureGeneratorAdjustmentMet":
                    return new PictureGeneratorAdjustmentMet();
                case "PictureGeneratorPbAddValue":
                    return new PictureGeneratorPbAddValue();
                case "PictureGeneratorProTracLin":
                    return new PictureGeneratorProTracLin();
                case "PictureGeneratorTracLin":
                    return new PictureGeneratorTracLin();
                case "PictureGeneratorOutputXRay":
                    return new PictureGeneratorOutputXRay();
                case "PictureGeneratorProTracAdj":
                    return new PictureGeneratorProTracAdj();
                case "PictureGeneratorProTracApplication":
                    return new PictureGeneratorProTracApplication();
                case "PictureGeneratorProTracBackgroundR":
                    return new PictureGeneratorProTracBackgroundR();
                case "PictureGeneratorProTracNullRate":
                    return new PictureGeneratorProTracNullRate();
                case "PictureGeneratorProTracSensorSelection":
                    return new PictureGeneratorProTracSensorSelection();
                case "PictureGeneratorRelaisProTrac":
                    return new PictureGeneratorRelaisProTrac();
                case "PictureGeneratorMetSetup":
                    return new PictureGeneratorMetSetup();
                case "PictureGeneratorProTracTempComp":
                    return new PictureGeneratorProTracTempComp();
                case "PictureGeneratorProTracAdjPoint":
                    return new PictureGeneratorProTracAdjPoint();
                case "PictureGeneratorChangeAddress":
                    return new PictureGeneratorChangeAddress();
                case "PictureGeneratorOutputsMetScan":
                    return new PictureGeneratorOutputsMetScan();
                case "PictureGeneratorLockUnlock":
                    return new PictureGeneratorLockUnlock();
                case "PictureGeneratorAuthentification":
                    return new PictureGeneratorAuthentification();
                case "PictureGeneratorProTracStandardization":
                    return new PictureGeneratorProTracStandardization();
                case "PictureGeneratorProTracAutoStandardization":
                    return new PictureGeneratorProTracAutoStandardization();
                case "PictureGeneratorApplicBar80":
                    return new PictureGeneratorApplicBar80();
                case "PictureGeneratorApplicBar80Assistant":
                    return new PictureGeneratorApplicBar80Assistant();
                case "PictureGeneratorAdjBar80":
                    return new PictureGeneratorAdjBar80();
                case "PictureGeneratorAdjBar80Assistant":
                    return new PictureGeneratorAdjBar80Assistant();
                case "PictureGeneratorOffsetBar80":
                    return new PictureGeneratorOffsetBar80();
                case "PictureGeneratorApplicFmcw":
                    return new PictureGeneratorApplicFmcw();
                case "PictureGeneratorApplicPuls2x":
                    return new PictureGeneratorApplicPuls2x();
                case "PictureGeneratorLinEmptyDistance":
                    return new PictureGeneratorLinEmptyDistance();
                case "PictureGeneratorLinFadingOutRange":
                    return new PictureGeneratorLinFadingOutRange();
                case "PictureGeneratorApplicFmcwAssistant":
                    return new PictureGeneratorApplicFmcwAssistant();
                case "PictureGeneratorAdjFmcwAssistant":
                    return new PictureGeneratorAdjFmcwAssistant();
                case "PictureGeneratorAdjFmcw":
                    return new PictureGeneratorAdjFmcw();
                case "PictureGeneratorAdjPulsP3":
                    return new PictureGeneratorAdjPulsP3();
                case "PictureGeneratorFlowAdjustFlumeType":
                    return new PictureGeneratorFlowAdjustFlumeType();
                case "PictureGeneratorFlowLinMcert":
                    return new PictureGeneratorFlowLinMcert();
                case "PictureGeneratorDisplayDis80":
                    return new PictureGeneratorDisplayDis80();
                case "PictureGeneratorDisplayP3":
                    return new PictureGeneratorDisplayP3();
                case "PictureGeneratorDisplayArea":
                    return new PictureGeneratorDisplayArea();
                case "PictureGeneratorDisplayProTrac":
                    return new PictureGeneratorDisplayProTrac();
                case "PictureGeneratorAccessProtectionMet":
                    return new PictureGeneratorAccessProtectionMet();
                case "PictureGeneratorSwitchingOutputBar1x":
                    return new PictureGeneratorSwitchingOutputBar1x();
                case "PictureGeneratorSwitchingOutput1Bar1x":
                    return new PictureGeneratorSwitchingOutput1Bar1x();
                case "PictureGeneratorSwitchingOutput2Bar1x":
                    return new PictureGeneratorSwitchingOutput2Bar1x();
                case "PictureGeneratorMeasuredTrigger":
                    return new PictureGeneratorMeasuredTrigger();
                case "PictureGeneratorAccuStateVis":
                    return new PictureGeneratorAccuStateVis();
                case "PictureGeneratorPowerManagement":
                    return new PictureGeneratorPowerManagement();
                case "PictureGeneratorMetV2AssiOutputsRelayAssi":
                    return new PictureGeneratorMetV2AssiOutputsRelayAssi();
                case "PictureGeneratorMetV2AssiOutputsRelayMonitoring":
                    return new PictureGeneratorMetV2AssiOutputsRelayMonitoring();
                case "PictureGeneratorMetV2AssiOutputsRelaySwitchingPointAssi":
                    return new PictureGeneratorMetV2AssiOutputsRelaySwitchingPointAssi();
                case "PictureGeneratorMetV2AssiOutputsRelayPumpWeatherPoint":
                    return new PictureGeneratorMetV2AssiOutputsRelayPumpWeatherPoint();
                case "PictureGeneratorStateSignalsPuls2x":
                    return new PictureGeneratorStateSignalsPuls2x();
                case "PictureGeneratorAdjPuls2x":
                    return new PictureGeneratorAdjPuls2x();
                case "PictureGeneratorDevicePuls2x":
                    return new PictureGeneratorDevicePuls2x();
                case "PictureGeneratorUnitsPuls2x":
                    return new PictureGeneratorUnitsPuls2x();
                case "PictureGeneratorPinPuls2x":
                    return new PictureGeneratorPinPuls2x();
                case "PictureGeneratorHartVarPuls2x":
                    return new PictureGeneratorHartVarPuls2x();
                case "PictureGeneratorResetPuls2x":
                    return new PictureGeneratorResetPuls2x();
                case "PictureGeneratorInfoPuls2x":
                    return new PictureGeneratorInfoPuls2x();
                case "PictureGeneratorFalseSignalPuls2x":
                    return new PictureGeneratorFalseSignalPuls2x();
                case "PictureGeneratorSensorMountingBar1x":
                    return new PictureGeneratorSensorMountingBar1x();
                case "PictureGeneratorDeviceBar1x":
                    return new PictureGeneratorDeviceBar1x();
                case "PictureGeneratorResetBar1x":
                    return new PictureGeneratorResetBar1x();
                case "PictureGeneratorInfoBar1x":
                    return new PictureGeneratorInfoBar1x();
                case "PictureGeneratorServiceBar1x":
                    return new PictureGeneratorServiceBar1x();
                case "PictureGeneratorPinBar1x":
                    return new PictureGeneratorPinBar1x();
                case "PictureGeneratorApplicationPoint2x":
                    return new PictureGeneratorApplicationPoint2x();
                case "PictureGeneratorCurrentOutputPoint2x":
                    return new PictureGeneratorCurrentOutputPoint2x();
                case "PictureGeneratorLinCalcCenter":
                    return new PictureGeneratorLinCalcCenter();
                case "PictureGeneratorLinCalcUpperEnd":
                    return new PictureGeneratorLinCalcUpperEnd();
                case "PictureGeneratorLinCalcLowerEnd":
                    return new PictureGeneratorLinCalcLowerEnd();
                case "PictureGeneratorLinCalcFadingOut":
                    return new PictureGeneratorLinCalcFadingOut();
                case "PictureGeneratorLinCalcFadingOutLinMode2":
                    return new PictureGeneratorLinCalcFadingOutLinMode2();
                case "PictureGeneratorLinCalcEmptyDistance":
                    return new PictureGeneratorLinCalcEmptyDistance();
                case "PictureGeneratorLinCalcSocketCorrection":
                    return new PictureGeneratorLinCalcSocketCorrection();
                case "PictureGeneratorLinCalcHorizontalTankLevel":
                    return new PictureGeneratorLinCalcHorizontalTankLevel();
                case "PictureGeneratorLinCalcHorizontalTankPressure":
                    return new PictureGeneratorLinCalcHorizontalTankPressure();
                case "PictureGeneratorLinCalcTable":
                    return new PictureGeneratorLinCalcTable();
                case "PictureGeneratorLinCalcVesselType":
                    return new PictureGeneratorLinCalcVesselType();
                case "PictureGeneratorLinCalcSegmented":
                    return new PictureGeneratorLinCalcSegmented();
                case "PictureGeneratorPointLevelGraph":
                    return new PictureGeneratorPointLevelGraph();
                // Ids with no exact match end up with the standard generator; the id must be
                // non-null here, because StartsWith is called on it.
                default:
                    // The prefix is 24 characters, so Substring(24) passes on the rest. Length >
                    // 25 requires at least two trailing characters: PictureOverlaySelection_Ab
                    // gives Ab, while one trailing character falls back to the standard generator.
                    if (pictureGeneratorId.StartsWith("PictureOverlaySelection_"))
                    {
                        if (pictureGeneratorId.Length > 25)
                            return new PictureGeneratorGenericOverlay(pictureGeneratorId.Substring(24), true);
                        return new PictureGeneratorStandard();
                    }
                    // PictureOverlay_ is 15 characters, so Substring(15) yields the suffix. Length
                    // > 16 again demands at least two of them, e.g. PictureOverlay_Ab gives Ab.
                    if (pictureGeneratorId.StartsWith("PictureOverlay_"))
                    {
                        if (pictureGeneratorId.Length > 16)
                            return new PictureGeneratorGenericOverlay(pictureGeneratorId.Substring(15));
                        return new PictureGeneratorStandard();
                    }
                    return new PictureGeneratorStandard();
            }
        }


        /// <summary>
        /// Loads picture from disk
        /// </summary>
        /// <param name="picFile">path of picture</param>
        /// <returns>Picture</returns>
        public static Bitmap LoadPictureFile(String picFile)
        {
            Bitmap backPic;
            try
            {
                backPic = new Bitmap(picFile);
            }
            catch
            {
                // Any load failure yields a blank 1 by 1 bitmap, which callers stretch over their
                // canvas; unlike getPicture, nothing is logged.
                backPic = new Bitmap(1, 1);
            }
            return backPic;
        }

        /// <summary>
        /// Loads picture from disk
        /// </summary>
        /// <param name="picPath">path of picture-directory</param>
        /// <param name="picFile">filename of picture</param>
        /// <returns>Picture</returns>
        public static Bitmap LoadPictureFile(String picPath, String picFile)
        {
            // Path.Combine returns picFile unchanged when it is rooted, so an absolute file name
            // ignores picPath.
            return LoadPictureFile(Path.Combine(picPath, picFile));
        }

        /// <summary>
        /// returns the loaded pictureInfo
        /// </summary>
        /// <returns></returns>
        /// 
        public PictureLabelInfos GetPicInfo()
        {
            // May be null after a load that found no labels.
            return picInfos;
        }

        /// <summary>
        /// Loads label infos for changed Picture
        /// </summary>
        /// <param name="picname">filename of picture</param>
        /// <returns></returns>
        /// 
        virtual protected int loadPicInfo(String picname)
        {
            // Cleared first, so a label set from an earlier picture never survives a lookup that
            // finds nothing.
            picInfos = null;

            if (allPictureLabelInfos != null)
            {
                // Only the file name part is passed, e.g. pages\a.png is looked up as a.png.
                picInfos = allPictureLabelInfos.Items.GetItemByName(Path.GetFileName(picname));
            }
            if (picInfos == null)
            {
                // The XML sits beside the picture with the extension swapped, e.g. pages\a.png
                // under pictPath resolves to pictPath\pages\a.xml.
                String path = Path.ChangeExtension(Path.Combine(pictPath, picname), ".xml");
                if (File.Exists(path))
                {
                    // ReadFromXml returns null for an unreadable document, which leaves the result
                    // at 1.
                    picInfos = ReadFromXml(path);
                }
            }
            if (picInfos != null)
            {
                foreach (PictureLabelInfo item in picInfos.Items)
                {
                    // Texts are resolved once here, in the dictionary's current language. Items
                    // with an empty TextId keep their literal Text, which DrawLabel may later
                    // treat as a function name.
                    if (item.TextId != "") item.Text = dictionary.Text(item.TextId);
                }
                // Both return codes are nonzero, so 0 in picInfoFound only ever means that no load
                // has run.
                return 2; //pictureInfo loaded and set for language dictionary
            }
            else
                return 1; //pictureInfo not found
        }

        /// <summary>
        /// Reads a XML-File for label infos
        /// </summary>
        /// <param name="path">XML-Filename</param>
        /// <returns>PictureInfo-Object with infos</returns>
        /// 
        protected PictureLabelInfos ReadFromXml(String path)
        {
            // The reader is opened before the try, so a missing or locked file throws to the
            // caller instead of returning null; loadPicInfo checks File.Exists first.
            TextReader tr = new StreamReader(path);
            XmlSerializer xs = new XmlSerializer(typeof(PictureLabelInfos));
            try
            {
                // DTD processing is prohibited and no resolver is set, so a document with a
                // DOCTYPE fails to read and yields null, and no external entity is fetched.
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                XmlReader xr = XmlReader.Create(tr, settings);
                PictureLabelInfos newPictureLabelInfo = (PictureLabelInfos)xs.Deserialize(xr);
                tr.Close();
                return newPictureLabelInfo;
            }
            catch
            {
                // Any read or deserialization error is reported as null rather than thrown.
                return null;
            }
        }

        /// <summary>
        /// updates Text, Pos and Color of labelInfo, if it's device values
        /// </summary>
        /// 
        virtual protected void updatePicInfo()
        {
            // Hook for subclasses; drawPicInfo calls it just before drawing, so labels can reflect
            // current device values.
            return;
        }
        /// <summary>
        /// Draws the Picture-Info over given graphics-background
        /// </summary>
        /// <param name="backPic">background-pic</param>
        /// <param name="selectedItem">Selected Item (Label)</param>
        /// 
        protected void drawPicInfo(Bitmap backPic, String selectedItem)
        {
            // Nothing is drawn unless labels were loaded; otherwise the bitmap is returned
            // unchanged.
            if (picInfoFound == 2)
            {
                // Runs before the Graphics is created, so an override can change the texts and
                // positions that the loop then draws.
                updatePicInfo();
                Graphics gr = Graphics.FromImage(backPic);
                SolidBrush brs = new SolidBrush(Color.Black);
                // The point size scales inversely with the image DPI, which keeps the rendered
                // pixel height near 900 / 72 = 12.5. At 96 dpi it is 900 / 96 = 9.375, truncated
                // to 9; at 300 dpi it is 3.
                int emSize = (int)(900 / backPic.HorizontalResolution);
                foreach (PictureLabelInfo lbl in picInfos.Items)
                {
                    // Each label gets its own font instance, created and disposed inside this
                    // DrawLabel overload.
                    DrawLabel(lbl, gr, brs, selectedItem, emSize);
                }
                brs.Dispose();
                gr.Dispose();
            }
        }

        /// <summary>
        /// The caller owns the returned font and must dispose it.
        /// </summary>
        protected Font GetDefaultLabelFontWith(int emSize)
        {
            return new Font("Arial", emSize, FontStyle.Regular);
        }
        protected Font GetDefaultLabelFontFor(Bitmap backPic)
        {
            // Same DPI formula as drawPicInfo, so both give the same default size for a given
            // bitmap.
            var emSize = (int)(900 / backPic.HorizontalResolution);
            return GetDefaultLabelFontWith(emSize);
        }
        /// <summary>
        /// Will navigate any customized font given for a label, filled by default font
        /// </summary>
        /// <param name="lbl">Current label informatin</param>
        /// <param name="origin">The default font for all labels of this page</param>
        protected virtual Font GetPictureLabelFontFor(PictureLabelInfo lbl, Font origin) { return origin; }

        /// <summary>
        /// Creates the default font, draws, then disposes it, so an override of
        /// GetPictureLabelFontFor must not keep the font it is given.
        /// </summary>
        protected void DrawLabel(PictureLabelInfo lbl, Graphics gr, SolidBrush brs, String selectedItem, int emSize)
        {
            var font = GetDefaultLabelFontWith(emSize);
            DrawLabel(lbl, gr, brs, selectedItem, font);
            font.Dispose();
        }

        protected void DrawLabel(PictureLabelInfo lbl, Graphics gr, SolidBrush brs, String selectedItem, Font font)
        {
            SizeF size;
            int x = 0;
            String txt;

            // A TextId is looked up again in the dictionary at draw time, so a changed dictionary
            // language shows without reloading labels.
            if (lbl.TextId != null && lbl.TextId != "")
            {
                txt = dictionary.Text(lbl.TextId);
            }
            else if (context != null && lbl.Text != null && lbl.Text.Length > 2 && lbl.Text.EndsWith("()"))
            {
                // A label text such as GetUnit() names a device function. Every "()" is removed to
                // form the name, which is invoked with this generator's instance data, context,
                // dictionary and block number, and the result must be a string or null.
                txt = (String)context.FunctionCall.InvokeFunction(lbl.Text.Replace("()", ""), new DtmMethodArgument(instData, context, dictionary, blockNo), "");
            }
            else
            {
                // Covers the bare text "()", which the length check keeps from being called, and
                // any function-style text when there is no context.
                txt = lbl.Text;
            }
            // Subclasses may substitute a per-label font; the same font is used for measuring and
            // drawing, so the highlight box matches the text.
            var usedFont = GetPictureLabelFontFor(lbl, font);
            size = gr.MeasureString(txt, usedFont);
            // Left is the anchor point. For a label 61.7 pixels wide at Left 200, center gives 200
            // - 61 / 2 = 170 and right gives 200 - 61 = 139, the width being truncated before the
            // integer division.
            switch (lbl.TextAlign)
            {
                case PictureLabelInfo.LabelAlignment.center:
                    x = lbl.Left - ((int)size.Width) / 2;
                    break;
                case PictureLabelInfo.LabelAlignment.right:
                    x = lbl.Left - ((int)size.Width);
                    break;
                default:
                    x = lbl.Left;
                    break;
            }
            // A highlight needs a non-empty selection, so a label with an empty ID is never
            // highlighted by GetPicture().
            if (lbl.ID == selectedItem && selectedItem != "")
            {
                // Filled before DrawString, so the text stays on top of the box.
                gr.FillRectangle(new SolidBrush(colSelect), x, lbl.Top, size.Width, size.Height);
            }
            // Top is used as the vertical position unchanged; no vertical alignment is applied.
            gr.DrawString(txt, usedFont, brs, x, lbl.Top);
        }
    }
}
