namespace ZALVAREN.EddDtmSuite.sgControls
{
    /// <summary>
    /// State of the value shown by an sg control; sgBaseControl.State picks the state icon from it.
    /// Callers spell the states many ways: every spelling of one state shares its value.
    /// </summary>
    public enum State
    {
        /// <summary>no icon: unchanged, valid or not yet edited</summary>
        Normal = 0,
        normal = Normal, NORMAL = Normal, None = Normal, none = Normal, NONE = Normal, sgNone = Normal,
        stNONE = Normal, Nothing = Normal, OK = Normal, Ok = Normal, ok = Normal, Okay = Normal,
        StateOk = Normal, STATE_OK = Normal, Valid = Normal, valid = Normal, Valid_state = Normal,
        Enabled = Normal, enabled = Normal, ENABLED = Normal, Enable = Normal, EnabledWrite = Normal,
        ModuleEnabled = Normal, Visible = Normal, visible = Normal, Default = Normal, DefaultValue = Normal,
        Editable = Normal, ReadWrite = Normal, NotReadOnly = Normal, Current = Normal, unchanged = Normal,
        UNMODIFIED = Normal, UserUnchanged = Normal, Fine = Normal, Idle = Normal, IDLE = Normal,
        Init = Normal, Initial = Normal, NotInit = Normal, Uninitialized = Normal, UnInitialized = Normal,
        NotSet = Normal, NotUsed = Normal, Empty = Normal, CLEAR = Normal, Undefined = Normal,
        Parameterized = Normal, Info = Normal, Data = Normal, LocalValue = Normal, SILENT = Normal,
        Off = Normal, NoEntry = Normal, View = Normal, Offline = Normal, OFFLINE = Normal,
        OutOfService = Normal,
        /// <summary>changed by the user, value valid</summary>
        ValidModified = 1,
        Modified = ValidModified, modified = ValidModified, Changed = ValidModified, changed = ValidModified,
        CHANGED = ValidModified, Change = ValidModified, STATE_CHANGED = ValidModified,
        Edited = ValidModified, IsEdited = ValidModified, Modify = ValidModified,
        Data_Changed = ValidModified, DataModified = ValidModified, FormChanged = ValidModified,
        IsOfflineChanged = ValidModified, Corrected = ValidModified, New = ValidModified,
        UserInput = ValidModified, QUESTION = ValidModified, TRUE = ValidModified,
        /// <summary>changed by the user, value invalid</summary>
        InvalidModified = 2,
        Invalid = InvalidModified, invalid = InvalidModified, Error = InvalidModified,
        error = InvalidModified, ERROR = InvalidModified, Error_state = InvalidModified,
        Data_Invalid = InvalidModified, STATE_NOT_VALID = InvalidModified, Fail = InvalidModified,
        ModifyFailed = InvalidModified, Red = InvalidModified, Disabled = InvalidModified,
        FALSE = InvalidModified, WarningInput = InvalidModified,
        /// <summary>value cannot be changed</summary>
        Protected = 3,
        ReadOnly = Protected, Fixed = Protected,
        /// <summary>value not confirmed (not synchronized with the device, not verified, still validating)</summary>
        Insecure = 4,
        NonSynchronized = Insecure, Unknown = Insecure, UnKnown = Insecure, WAITING = Insecure,
        Warning = Insecure, ChangeNotVerified = Insecure, noData = Insecure
    }

    /// <summary>
    /// Left edge of the label: the value is the tab stop of sgBaseControl.GetTabPositions the label
    /// starts at (Left 0, Normal 1, Right 2).
    /// </summary>
    public enum Indent
    {
        /// <summary>tab stop 0</summary>
        Left = 0,
        left = Left, None = Left, none = Left, NONE = Left, No = Left, no = Left, NO = Left, NoIndent = Left,
        noIndent = Left, noindent = Left, Ind_None = Left, Zero = Left, _0 = Left, indZER = Left,
        Indent0 = Left, indent0 = Left, Indent00 = Left, Indent_0 = Left, Indent_0cm = Left,
        Indent_0px = Left, Indent0Pix = Left, I0 = Left, I_0 = Left, L0 = Left, Level0 = Left, level0 = Left,
        LEVEL0 = Left, IdentLevel0 = Left, Normal0 = Left, FLAT = Left, FLAT_ICON = Left, sgNone = Left,
        empty = Left, Default = Left, Standard = Left, Label = Left, FullSize = Left, SILENT = Left,
        /// <summary>tab stop 1</summary>
        Normal = 1,
        One = Normal, one = Normal, Indent1 = Normal, indent1 = Normal, INDENT1 = Normal, Indent_1 = Normal,
        Indent_1cm = Normal, Indent10Pix = Normal, Indent15 = Normal, Indent_15px = Normal, Indent20 = Normal,
        I15 = Normal, I_1 = Normal, L1 = Normal, Level1 = Normal, level1 = Normal, LEVEL1 = Normal,
        LEVEL_1 = Normal, Levle1 = Normal, LevelOne = Normal, IdentLevel1 = Normal, Ident1 = Normal,
        Indentation1 = Normal, Ind_1 = Normal, ind1 = Normal, IND8 = Normal, First = Normal, Single = Normal,
        SINGLE = Normal, OneStep = Normal, OneTab = Normal, OneSpot = Normal, oneIndent = Normal,
        sgOneIndent = Normal, Indent = Normal, Indented = Normal, Tab = Normal, TAB = Normal,
        tabIndent = Normal, tab2 = Normal, Small = Normal, SmallIndent = Normal, lightIndent = Normal,
        Low = Normal, Half = Normal, HalfIndent = Normal, Halfsteps = Normal, ExtraSmall = Normal,
        Size1 = Normal, Yes = Normal, indent1_5 = Normal, Normal170 = Normal, Inner = Normal, Part = Normal,
        ValueUnit = Normal, Method = Normal, PagePlus = Normal, NestedLevel = Normal,
        /// <summary>tab stop 2</summary>
        Right = 2,
        Two = Right, two = Right, Indent2 = Right, indent2 = Right, Indent3 = Right, Indent40 = Right,
        I_2 = Right, Level2 = Right, LEVEL2 = Right, IdentLevel2 = Right, LevelTwo = Right, Ind_2 = Right,
        ind2 = Right, TwoSteps = Right, TwoSpot = Right, DoubleIndented = Right, DoubleLeft = Right,
        Tripple = Right, tab3 = Right, Medium = Right, medium = Right, Medium_x2 = Right, High = Right,
        Large = Right, MostInner = Right, NestedLevel2 = Right
    }

    /// <summary>
    /// Width of the edit part of an sg control; Normal (0) is the standard width. Every spelling of
    /// one width shares its value.
    /// </summary>
    public enum EditSize
    {
        /// <summary>edit part from tab stop 5 to 11</summary>
        Normal = 0,
        normal = Normal, NORMAL = Normal, Default = Normal, DEFAULT = Normal, Standard = Normal,
        Regular = Normal, Common = Normal, General = Normal, Medium = Normal, medium = Normal,
        MEDIUM = Normal, Middle = Normal, middle = Normal, MIDDLE = Normal, midsize = Normal, M = Normal,
        m = Normal, M1 = Normal, MediumEdit = Normal, MediumSize = Normal, EditSizeMedium = Normal,
        ES_medium = Normal, S_Middle = Normal, Normal16 = Normal, Normal190 = Normal, Value = Normal,
        Single = Normal, SingleLine = Normal, Unknown = Normal, None = Normal, NONE = Normal,
        INTEGER = Normal, Label = Normal, Glb = Normal, REL = Normal, EditWord = Normal, Size_192x24 = Normal,
        x1 = Normal, Char20 = Normal, TEXT20 = Normal, timeTextEditSize = Normal, Width25 = Normal,
        EditSize10 = Normal, sgAutoSize = Normal, size200px = Normal, left200 = Normal,
        /// <summary>edit part from tab stop 5 to 10</summary>
        Small = 1,
        small = Small, Short = Small, short_ = Small, ES_small = Small, XSmall = Small, Half = Small,
        HALF_SIZE = Small, HalfWidth = Small, _50Percent = Small, OneQuater = Small, QuarterWidth = Small,
        Small_65 = Small, Size_18 = Small, Size2 = Small, Size4 = Small, Size5 = Small, Size150 = Small,
        W8 = Small, W15 = Small, ValueCharacters_8 = Small, Size10stdChar = Small, mm6 = Small,
        Size_128x24 = Small, EditSize_6 = Small,
        /// <summary>edit part from tab stop 5 to 12</summary>
        Large = 2,
        large = Large, L = Large, l = Large, L30 = Large, Long = Large, Wide = Large, Big = Large,
        Full = Large, _100Percent = Large, XLarge = Large, ExtraLarge = Large, Double = Large,
        Large784 = Large, M12S4 = Large, EditSizeLinearization = Large, EditSize100 = Large, Size350 = Large,
        Size500 = Large, Size512 = Large, Size1024 = Large, size300px = Large, s255 = Large,
        /// <summary>edit part from tab stop 5 to 19, a wide unit part after it</summary>
        CompactWithExtendedUnit = 3,
        /// <summary>radio buttons side by side (sgRadioButtons)</summary>
        InlineRadioButtons = 4
    }

    /// <summary>
    /// Input format of an sg text box. The values are the format codes of the device description
    /// (Format property): 0 float, 1 integer, 4 string, 6 PIN, 7 password. Every spelling of one
    /// format shares its value.
    /// </summary>
    public enum Format
    {
        /// <summary>a number, "," or "." as decimal separator</summary>
        Float = 0,
        FloatingPoint = Float, floatingPoint = Float, floatingPointnumber = Float, FloatPoint = Float,
        FloatAsFloat = Float, FixPoint = Float, FixedPoint = Float, FixedPt = Float, Fixed = Float,
        Fl = Float, Fl1 = Float, F_2 = Float, Format3 = Float, FV_Auto = Float, FV_best_accuracy = Float,
        REAL = Float, Double = Float, Decimal = Float, DECIMAL = Float, Dec = Float, Dec5dec = Float,
        decimal_ = Float, decimals = Float, SigDigits = Float, Scientific = Float, Enhanced = Float,
        Pressure = Float, Level = Float, distance = Float, Unit = Float, Auto = Float, Automatic = Float,
        AlwaysFormat = Float, long_as_is = Float, g = Float, _e = Float, input = Float, Input = Float,
        UseIndent = Float, KeyUnit = Float, plausible = Float, Number = Float, Numeric = Float,
        numeric = Float, Standard = Float, FormatStandard = Float, Edit = Float, Tolerant = Float,
        Normal = Float, normal = Float, None = Float, NONE = Float,
        /// <summary>a whole number</summary>
        Integer = 1,
        INTEGER = Integer, Int = Integer, numInt = Integer, Ganzzahl = Integer, NumericIntFormat = Integer,
        PositiveInt2 = Integer, Unsigned = Integer, SignedDecimal = Integer, Char = Integer,
        /// <summary>text of at most FormatInfo characters</summary>
        String = 4,
        STRING = String, Text = String, TEXT = String, text = String, Ascii = String, ASCII = String,
        AllChars = String, Alpha = String, AlphaNumeric = String, AlphaNumerical = String,
        CharsAlphaNumeric_P = String, StringX = String, StringUTF8X = String, UTF8 = String,
        StringInfo = String, NormalText = String, ButtonField = String, READONLY = String, AsGiven = String,
        Static = String, Default = String, FreeFormat = String, AlwaysDisplayAndEardit = String,
        NONE_CHARS_WITHOUT_CONTROL = String, D = String,
        /// <summary>letters and digits, at most FormatInfo, typed in upper case</summary>
        AlphaNumericUpper = 5,
        /// <summary>exactly FormatInfo digits (4 when FormatInfo is 0)</summary>
        Pin = 6,
        PIN = Pin, PIN4 = Pin, numPin = Pin, numBtPin = Pin, PIN_Entry_4_Digits = Pin,
        PIN_Entry_4_Digits_With_Bluetooth = Pin,
        /// <summary>like String, typed characters hidden</summary>
        Password = 7,
        PASSWORD = Password, PasswordString = Password, FormatLatin1Password = Password
    }

    /// <summary>
    /// Status symbol of a measured value, shown by sgBaseControl.MeasValueStatus in the help
    /// picture spot. Every spelling of one status shares its value.
    /// </summary>
    public enum MeasValueStatusSymbol
    {
        /// <summary>no symbol</summary>
        NoSymbol = 0,
        None = NoSymbol, none = NoSymbol, NONE = NoSymbol, NO = NoSymbol, No = NoSymbol, Non = NoSymbol,
        Noop = NoSymbol, Null = NoSymbol, Nothing = NoSymbol, Off = NoSymbol, SILENT = NoSymbol,
        STATE_NONE = NoSymbol, NoStatus = NoSymbol, NoStatusSymbol = NoSymbol, MVS_no_status = NoSymbol,
        Kein_Status = NoSymbol, MeasStatusNone = NoSymbol, NoRelevantStatus = NoSymbol, NoError = NoSymbol,
        Normal = NoSymbol, normal = NoSymbol, Symbol_Normal = NoSymbol, Default = NoSymbol,
        DefaultSatus = NoSymbol, Undefined = NoSymbol, UnDef = NoSymbol, Unknown = NoSymbol,
        NotUsed = NoSymbol, NotActive = NoSymbol, NotExists = NoSymbol, noValue = NoSymbol,
        NoMeasurementValue = NoSymbol, MeasValueSymbol_notAvailable = NoSymbol, HmiStatusNa = NoSymbol,
        NotAuthorized = NoSymbol,
        /// <summary>value good</summary>
        Ok = 1,
        OK = Ok, Good = Ok, MeasValueStatusOk = Ok, VALUE_OK = Ok,
        /// <summary>value usable with restriction (manual, simulated)</summary>
        Warning = 2,
        MeasStatusWaring = Warning, Manual = Warning, SimulationActive = Warning,
        /// <summary>value not usable</summary>
        Invalid = 3,
        MeasStatusError = Invalid
    }

    /// <summary>
    /// Kind of an sgNote: selects its icon. Every spelling of one kind shares its value.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>no icon</summary>
        None = 0,
        none = None, NONE = None, NoError = None, NORMAL = None, STATE_NORMAL = None, Default = None,
        Undefined = None, Unknown = None, NotActive = None, NOT_AVAILABLE = None, Success = None,
        /// <summary>info icon</summary>
        Note = 1,
        Info = Note, Information = Note, Message = Note,
        /// <summary>warning icon</summary>
        Warning = 2,
        WarningSwitch = Warning, Validation = Warning, ModeCheckError = Warning,
        /// <summary>error icon</summary>
        Error = 3,
        Critical = Error, FAILED = Error, STATE_ERROR = Error, Fdt = Error, Wrong_type = Error
    }
}
