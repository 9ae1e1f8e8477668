/*
 * Declares one ushort enum that names the wire data type codes the provider reads from and writes
 * to parcels. Most types are laid out as a group of five numeric forms followed by second-spelling
 * aliases. Nothing here runs: the layout is arithmetic that other code relies on. A new group must
 * keep its base even, a multiple of 4 and below 900, and must add 1, 500, 501 and 502 for its
 * other forms. Aliases add names only, never codes, so a code with two names is still one value at
 * run time.
 */
namespace Teradata.Client.Provider
{
    /// <summary>
    ///     The data type codes as the wire carries them: in the DataInfo, PrepInfo(X) and
    ///     StatementInfo parcels, and in TeraTypeBase.TeraType.
    /// </summary>
    /// <remarks>
    ///     Every type has an even base code. The other forms follow TeraDataTypeAdjustment:
    ///     base + 1 is the nullable form (so code &amp; NullableType tells whether a column may be
    ///     null, and code &amp; 0xFFFE gives the base), base + 500, + 501 and + 502 are the stored
    ///     procedure IN, INOUT and OUT parameter forms. Base codes lie below 900, so every code of
    ///     900 and above is a parameter form (PclPrepInfoX.DeriveIsNullableFromDataType).
    ///
    ///     Each code is written two ways in the code: Char, CharNull, CharInput, CharInputOutput,
    ///     CharOutput (metadata, parcels, TeraType classes) and CHAR, CHARN, CHARIn, CHARInOut,
    ///     CHAROut (TeraTypeFactory). The second spelling is declared as an alias of the first, so
    ///     both name one code. Note that TeraTypeFactory's DATE is the character form (DateAnsi)
    ///     and its DATEInteger is the integer form (Date).
    /// </remarks>
    internal enum TeraType : ushort
    {
        // Set in a code for the nullable form (TeraTypeDesc)
        NullableType = 1,

        // BLOB sent inline
        Blob = 400,
        /// <summary>
        /// Worked example of the layout: base 400 gives 401 for the nullable form, 900 for IN, 901
        /// for INOUT and 902 for OUT. Every group below repeats these offsets from its own base.
        /// </summary>
        BlobNull = 401,
        BlobInput = 900,
        BlobInputOutput = 901,
        BlobOutput = 902,
        /// <summary>
        /// Each alias line reuses an existing value, so the enum keeps one value per code. A switch
        /// cannot list both BLOB and Blob as case labels, because the compiler rejects duplicate
        /// constant cases.
        /// </summary>
        BLOB = Blob,
        BLOBN = BlobNull,
        BLOBIn = BlobInput,
        /// <summary>
        /// Masking a parameter form with 0xFFFE pairs INOUT with IN, not with the base. For
        /// example, 901 &amp; 0xFFFE is 900, while OUT 902 is already even and stays 902.
        /// </summary>
        BLOBInOut = BlobInputOutput,
        BLOBOut = BlobOutput,

        // BLOB sent in deferred mode (ElicitData)
        BlobDeferred = 404,
        /// <summary>
        /// Deferred and locator forms sit 4 and 8 above the inline code of the same object kind
        /// (400, 404, 408 and 416, 420, 424), so each kind takes three bases in a row.
        /// </summary>
        BlobDeferredNull = 405,
        BlobDeferredInput = 904,
        BlobDeferredInputOutput = 905,
        BlobDeferredOutput = 906,
        /// <summary>
        /// Enum.ToString and Enum.GetName may return either spelling for a value that has two
        /// names, so compare these codes as values and not by their names.
        /// </summary>
        BLOBDeferred = BlobDeferred,
        BLOBDeferredN = BlobDeferredNull,
        BLOBDeferredIn = BlobDeferredInput,
        BLOBDeferredInOut = BlobDeferredInputOutput,
        BLOBDeferredOut = BlobDeferredOutput,

        // BLOB locator
        BlobLocator = 408,
        /// <summary>
        /// The nullable bit is also set in every INOUT form. Here INOUT 909 has bit 0 set, while IN
        /// 908 and OUT 910 do not.
        /// </summary>
        BlobLocatorNull = 409,
        BlobLocatorInput = 908,
        BlobLocatorInputOutput = 909,
        BlobLocatorOutput = 910,
        BLOBLocator = BlobLocator,
        BLOBLocatorN = BlobLocatorNull,
        BLOBLocatorIn = BlobLocatorInput,
        BLOBLocatorInOut = BlobLocatorInputOutput,
        BLOBLocatorOut = BlobLocatorOutput,

        // CLOB sent inline
        Clob = 416,
        /// <summary>
        /// Every base is a multiple of 4, so base + 502 (2 modulo 4) can never equal base + 500 of
        /// the next group. Two bases only 2 apart would make one group's OUT code the same as the
        /// next group's IN code.
        /// </summary>
        ClobNull = 417,
        ClobInput = 916,
        ClobInputOutput = 917,
        ClobOutput = 918,
        CLOB = Clob,
        CLOBN = ClobNull,
        CLOBIn = ClobInput,
        CLOBInOut = ClobInputOutput,
        CLOBOut = ClobOutput,

        // CLOB sent in deferred mode (ElicitData)
        ClobDeferred = 420,
        ClobDeferredNull = 421,
        ClobDeferredInput = 920,
        ClobDeferredInputOutput = 921,
        ClobDeferredOutput = 922,
        CLOBDeferred = ClobDeferred,
        CLOBDeferredN = ClobDeferredNull,
        CLOBDeferredIn = ClobDeferredInput,
        CLOBDeferredInOut = ClobDeferredInputOutput,
        CLOBDeferredOut = ClobDeferredOutput,

        // CLOB locator
        ClobLocator = 424,
        /// <summary>
        /// Some codes between the groups have no name, for example 412 or 440. A cast from an
        /// incoming ushort still yields a TeraType value for them, since C# allows any value of the
        /// underlying type in an enum.
        /// </summary>
        ClobLocatorNull = 425,
        ClobLocatorInput = 924,
        ClobLocatorInputOutput = 925,
        ClobLocatorOutput = 926,
        CLOBLocator = ClobLocator,
        CLOBLocatorN = ClobLocatorNull,
        CLOBLocatorIn = ClobLocatorInput,
        CLOBLocatorInOut = ClobLocatorInputOutput,
        CLOBLocatorOut = ClobLocatorOutput,

        // VARCHAR(n): 2-byte length prefix, then the characters
        VarChar = 448,
        /// <summary>
        /// Example: 449 &amp; NullableType is 1, so the column may be null, and 449 &amp; 0xFFFE is
        /// 448, the VarChar base.
        /// </summary>
        VarCharNull = 449,
        VarCharInput = 948,
        VarCharInputOutput = 949,
        VarCharOutput = 950,
        VARCHAR = VarChar,
        VARCHARN = VarCharNull,
        VARCHARIn = VarCharInput,
        VARCHARInOut = VarCharInputOutput,
        VARCHAROut = VarCharOutput,

        // CHAR(n): n bytes of characters
        Char = 452,
        CharNull = 453,
        CharInput = 952,
        CharInputOutput = 953,
        CharOutput = 954,
        CHAR = Char,
        CHARN = CharNull,
        CHARIn = CharInput,
        CHARInOut = CharInputOutput,
        CHAROut = CharOutput,

        // LONG VARCHAR
        LongVarChar = 456,
        /// <summary>
        /// LONG VARCHAR has its own code, 456, next to VarChar's 448 and Char's 452, so the three
        /// character forms are told apart by code alone.
        /// </summary>
        LongVarCharNull = 457,
        LongVarCharInput = 956,
        LongVarCharInputOutput = 957,
        LongVarCharOutput = 958,
        LONGVARCHAR = LongVarChar,
        LONGVARCHARN = LongVarCharNull,
        LONGVARCHARIn = LongVarCharInput,
        LONGVARCHARInOut = LongVarCharInputOutput,
        LONGVARCHAROut = LongVarCharOutput,

        // VARGRAPHIC(n)
        VarGraphic = 464,
        /// <summary>
        /// The graphic groups mirror the character groups at an offset of 16: 464, 468 and 472
        /// against 448, 452 and 456.
        /// </summary>
        VarGraphicNull = 465,
        VarGraphicInput = 964,
        VarGraphicInputOutput = 965,
        VarGraphicOutput = 966,
        VARGRAPHIC = VarGraphic,
        VARGRAPHICN = VarGraphicNull,
        VARGRAPHICIn = VarGraphicInput,
        VARGRAPHICInOut = VarGraphicInputOutput,
        VARGRAPHICOut = VarGraphicOutput,

        // GRAPHIC(n)
        Graphic = 468,
        GraphicNull = 469,
        GraphicInput = 968,
        GraphicInputOutput = 969,
        GraphicOutput = 970,
        GRAPHIC = Graphic,
        GRAPHICN = GraphicNull,
        GRAPHICIn = GraphicInput,
        GRAPHICInOut = GraphicInputOutput,
        GRAPHICOut = GraphicOutput,

        // LONG VARGRAPHIC
        LongVarGraphic = 472,
        LongVarGraphicNull = 473,
        LongVarGraphicInput = 972,
        LongVarGraphicInputOutput = 973,
        LongVarGraphicOutput = 974,
        LONGVARGRAPHIC = LongVarGraphic,
        LONGVARGRAPHICN = LongVarGraphicNull,
        LONGVARGRAPHICIn = LongVarGraphicInput,
        LONGVARGRAPHICInOut = LongVarGraphicInputOutput,
        LONGVARGRAPHICOut = LongVarGraphicOutput,

        // FLOAT / REAL / DOUBLE PRECISION: 8-byte IEEE double
        Double = 480,
        DoubleNull = 481,
        DoubleInput = 980,
        DoubleInputOutput = 981,
        DoubleOutput = 982,
        DOUBLE = Double,
        DOUBLEN = DoubleNull,
        DOUBLEIn = DoubleInput,
        DOUBLEInOut = DoubleInputOutput,
        DOUBLEOut = DoubleOutput,

        // DECIMAL(p,s): 1, 2, 4, 8 or 16 byte unscaled integer
        Decimal = 484,
        /// <summary>
        /// One code covers every DECIMAL width, so this value alone does not tell which of the five
        /// integer sizes a field has.
        /// </summary>
        DecimalNull = 485,
        DecimalInput = 984,
        DecimalInputOutput = 985,
        DecimalOutput = 986,
        DECIMAL = Decimal,
        DECIMALN = DecimalNull,
        DECIMALIn = DecimalInput,
        DECIMALInOut = DecimalInputOutput,
        DECIMALOut = DecimalOutput,

        // INTEGER: 4 bytes
        Integer = 496,
        /// <summary>
        /// The base code 496 has no second-spelling alias. IntegerN, IntegerIn, IntegerInOut and
        /// IntegerOut name only the other four forms, so the base can only be written Integer.
        /// </summary>
        IntegerNull = 497,
        IntegerInput = 996,
        IntegerInputOutput = 997,
        IntegerOutput = 998,
        IntegerN = IntegerNull,
        IntegerIn = IntegerInput,
        IntegerInOut = IntegerInputOutput,
        IntegerOut = IntegerOutput,

        // SMALLINT: 2 bytes
        SmallInteger = 500,
        /// <summary>
        /// Base 500 happens to equal the IN offset, so SmallIntegerInput is 1000, twice the base.
        /// The offsets still apply unchanged, and 501 stays a column code because it is below 900.
        /// </summary>
        SmallIntegerNull = 501,
        SmallIntegerInput = 1000,
        SmallIntegerInputOutput = 1001,
        SmallIntegerOutput = 1002,
        SmallInt = SmallInteger,
        SmallIntN = SmallIntegerNull,
        SmallIntIn = SmallIntegerInput,
        SmallIntInOut = SmallIntegerInputOutput,
        SmallIntOut = SmallIntegerOutput,

        // BIGINT: 8 bytes
        BigInt = 600,
        /// <summary>
        /// BIGINT starts a new range at 600, well after SmallInteger's 500, and NUMBER follows at
        /// 604. The BIGINT parameter forms are 1100 to 1102.
        /// </summary>
        BigIntNull = 601,
        BigIntInput = 1100,
        BigIntInputOutput = 1101,
        BigIntOutput = 1102,
        BIGINT = BigInt,
        BIGINTN = BigIntNull,
        BIGINTIn = BigIntInput,
        BIGINTInOut = BigIntInputOutput,
        BIGINTOut = BigIntOutput,

        // NUMBER: 1-byte length, 2-byte exponent, mantissa
        Number = 604,
        /// <summary>
        /// The code carries no length. A NUMBER field's size comes from its own 1-byte length, so
        /// this value alone does not fix how many mantissa bytes follow.
        /// </summary>
        NumberNull = 605,
        NumberInput = 1104,
        NumberInputOutput = 1105,
        NumberOutput = 1106,
        NUMBER = Number,
        NUMBERN = NumberNull,
        NUMBERIn = NumberInput,
        NUMBERInOut = NumberInputOutput,
        NUMBEROut = NumberOutput,

        // VARBYTE(n): 2-byte length prefix, then the bytes
        VarByte = 688,
        /// <summary>
        /// Example: a VARBYTE OUT parameter is 688 + 502 = 1190. An INOUT one is 1189, which &amp;
        /// 0xFFFE turns into 1188, the IN form.
        /// </summary>
        VarByteNull = 689,
        VarByteInput = 1188,
        VarByteInputOutput = 1189,
        VarByteOutput = 1190,
        VARBYTE = VarByte,
        VARBYTEN = VarByteNull,
        VARBYTEIn = VarByteInput,
        VARBYTEInOut = VarByteInputOutput,
        VARBYTEOut = VarByteOutput,

        // BYTE(n)
        Byte = 692,
        ByteNull = 693,
        ByteInput = 1192,
        ByteInputOutput = 1193,
        ByteOutput = 1194,
        BYTE = Byte,
        BYTEN = ByteNull,
        BYTEIn = ByteInput,
        BYTEInOut = ByteInputOutput,
        BYTEOut = ByteOutput,

        // LONG VARBYTE
        LongVarByte = 696,
        /// <summary>
        /// The byte groups 688, 692 and 696 mirror the character groups 448, 452 and 456 at an
        /// offset of 240.
        /// </summary>
        LongVarByteNull = 697,
        LongVarByteInput = 1196,
        LongVarByteInputOutput = 1197,
        LongVarByteOutput = 1198,
        LONGVARBYTE = LongVarByte,
        LONGVARBYTEN = LongVarByteNull,
        LONGVARBYTEIn = LongVarByteInput,
        LONGVARBYTEInOut = LongVarByteInputOutput,
        LONGVARBYTEOut = LongVarByteOutput,

        // DATE exported as the character string YYYY-MM-DD (read by TeraTypeDate)
        DateAnsi = 748,
        /// <summary>
        /// Codes 748 and 752 both describe DATE. Only the code tells a reader whether to expect the
        /// YYYY-MM-DD string or the 4-byte integer, so the two must not be swapped when a column is
        /// mapped.
        /// </summary>
        DateAnsiNull = 749,
        DateAnsiInput = 1248,
        DateAnsiInputOutput = 1249,
        DateAnsiOutput = 1250,
        DATE = DateAnsi,
        DATEN = DateAnsiNull,
        DATEIn = DateAnsiInput,
        DATEInOut = DateAnsiInputOutput,
        DATEOut = DateAnsiOutput,

        // DATE exported as a 4-byte integer (read by TeraTypeDateInteger)
        Date = 752,
        DateNull = 753,
        DateInput = 1252,
        DateInputOutput = 1253,
        DateOutput = 1254,
        DATEInteger = Date,
        DATEIntegerN = DateNull,
        DATEIntegerIn = DateInput,
        DATEIntegerInOut = DateInputOutput,
        DATEIntegerOut = DateOutput,

        // BYTEINT: 1 byte
        ByteInteger = 756,
        /// <summary>
        /// As with SmallInteger, the aliases here use the shorter spelling ByteInt, so an alias is
        /// not always the uppercase of the first name.
        /// </summary>
        ByteIntegerNull = 757,
        ByteIntegerInput = 1256,
        ByteIntegerInputOutput = 1257,
        ByteIntegerOutput = 1258,
        ByteInt = ByteInteger,
        ByteIntN = ByteIntegerNull,
        ByteIntIn = ByteIntegerInput,
        ByteIntInOut = ByteIntegerInputOutput,
        ByteIntOut = ByteIntegerOutput,

        // TIME(n), exported as characters
        Time = 760,
        /// <summary>
        /// TIME through TIMESTAMP WITH TIME ZONE take the bases 760, 764, 768 and 772, four apart,
        /// and the interval groups go on with the same step from 776.
        /// </summary>
        TimeNull = 761,
        TimeInput = 1260,
        TimeInputOutput = 1261,
        TimeOutput = 1262,
        TIME = Time,
        TIMEN = TimeNull,
        TIMEIn = TimeInput,
        TIMEInOut = TimeInputOutput,
        TIMEOut = TimeOutput,

        // TIMESTAMP(n), exported as characters
        Timestamp = 764,
        TimestampNull = 765,
        TimestampInput = 1264,
        TimestampInputOutput = 1265,
        TimestampOutput = 1266,
        TIMESTAMP = Timestamp,
        TIMESTAMPN = TimestampNull,
        TIMESTAMPIn = TimestampInput,
        TIMESTAMPInOut = TimestampInputOutput,
        TIMESTAMPOut = TimestampOutput,

        // TIME(n) WITH TIME ZONE, exported as characters
        TimeWithZone = 768,
        TimeWithZoneNull = 769,
        TimeWithZoneInput = 1268,
        TimeWithZoneInputOutput = 1269,
        TimeWithZoneOutput = 1270,
        TIMEWithTZ = TimeWithZone,
        TIMEWithTZN = TimeWithZoneNull,
        TIMEWithTZIn = TimeWithZoneInput,
        TIMEWithTZInOut = TimeWithZoneInputOutput,
        TIMEWithTZOut = TimeWithZoneOutput,

        // TIMESTAMP(n) WITH TIME ZONE, exported as characters
        TimestampWithZone = 772,
        TimestampWithZoneNull = 773,
        TimestampWithZoneInput = 1272,
        TimestampWithZoneInputOutput = 1273,
        TimestampWithZoneOutput = 1274,
        TIMESTAMPWithTZ = TimestampWithZone,
        TIMESTAMPWithTZN = TimestampWithZoneNull,
        TIMESTAMPWithTZIn = TimestampWithZoneInput,
        TIMESTAMPWithTZInOut = TimestampWithZoneInputOutput,
        TIMESTAMPWithTZOut = TimestampWithZoneOutput,

        // INTERVAL YEAR
        IntervalYear = 776,
        /// <summary>
        /// No interval group declares an alias for its base code. IntervalYear (776) and the other
        /// interval bases have one name each, while their N, In, InOut and Out forms have second
        /// names.
        /// </summary>
        IntervalYearNull = 777,
        IntervalYearInput = 1276,
        IntervalYearInputOutput = 1277,
        IntervalYearOutput = 1278,
        IntervalYearN = IntervalYearNull,
        IntervalYearIn = IntervalYearInput,
        IntervalYearInOut = IntervalYearInputOutput,
        IntervalYearOut = IntervalYearOutput,

        // INTERVAL YEAR TO MONTH
        IntervalYearToMonth = 780,
        IntervalYearToMonthNull = 781,
        IntervalYearToMonthInput = 1280,
        IntervalYearToMonthInputOutput = 1281,
        IntervalYearToMonthOutput = 1282,
        IntervalYearToMonthN = IntervalYearToMonthNull,
        IntervalYearToMonthIn = IntervalYearToMonthInput,
        IntervalYearToMonthInOut = IntervalYearToMonthInputOutput,
        IntervalYearToMonthOut = IntervalYearToMonthOutput,

        // INTERVAL MONTH
        IntervalMonth = 784,
        IntervalMonthNull = 785,
        IntervalMonthInput = 1284,
        IntervalMonthInputOutput = 1285,
        IntervalMonthOutput = 1286,
        IntervalMonthN = IntervalMonthNull,
        IntervalMonthIn = IntervalMonthInput,
        IntervalMonthInOut = IntervalMonthInputOutput,
        IntervalMonthOut = IntervalMonthOutput,

        // INTERVAL DAY
        IntervalDay = 788,
        /// <summary>
        /// The thirteen interval bases run from 776 to 824 in steps of 4: 776 + 12 × 4 = 824. Their
        /// order is YEAR, YEAR TO MONTH, MONTH, DAY, the DAY, HOUR and MINUTE ranges, and finally
        /// SECOND.
        /// </summary>
        IntervalDayNull = 789,
        IntervalDayInput = 1288,
        IntervalDayInputOutput = 1289,
        IntervalDayOutput = 1290,
        IntervalDayN = IntervalDayNull,
        IntervalDayIn = IntervalDayInput,
        IntervalDayInOut = IntervalDayInputOutput,
        IntervalDayOut = IntervalDayOutput,

        // INTERVAL DAY TO HOUR
        IntervalDayToHour = 792,
        IntervalDayToHourNull = 793,
        IntervalDayToHourInput = 1292,
        IntervalDayToHourInputOutput = 1293,
        IntervalDayToHourOutput = 1294,
        IntervalDayToHourN = IntervalDayToHourNull,
        IntervalDayToHourIn = IntervalDayToHourInput,
        IntervalDayToHourInOut = IntervalDayToHourInputOutput,
        IntervalDayToHourOut = IntervalDayToHourOutput,

        // INTERVAL DAY TO MINUTE
        IntervalDayToMinute = 796,
        IntervalDayToMinuteNull = 797,
        IntervalDayToMinuteInput = 1296,
        IntervalDayToMinuteInputOutput = 1297,
        IntervalDayToMinuteOutput = 1298,
        IntervalDayToMinuteN = IntervalDayToMinuteNull,
        IntervalDayToMinuteIn = IntervalDayToMinuteInput,
        IntervalDayToMinuteInOut = IntervalDayToMinuteInputOutput,
        IntervalDayToMinuteOut = IntervalDayToMinuteOutput,

        // INTERVAL DAY TO SECOND
        IntervalDayToSecond = 800,
        IntervalDayToSecondNull = 801,
        IntervalDayToSecondInput = 1300,
        IntervalDayToSecondInputOutput = 1301,
        IntervalDayToSecondOutput = 1302,
        IntervalDayToSecondN = IntervalDayToSecondNull,
        IntervalDayToSecondIn = IntervalDayToSecondInput,
        IntervalDayToSecondInOut = IntervalDayToSecondInputOutput,
        IntervalDayToSecondOut = IntervalDayToSecondOutput,

        // INTERVAL HOUR
        IntervalHour = 804,
        IntervalHourNull = 805,
        IntervalHourInput = 1304,
        IntervalHourInputOutput = 1305,
        IntervalHourOutput = 1306,
        IntervalHourN = IntervalHourNull,
        IntervalHourIn = IntervalHourInput,
        IntervalHourInOut = IntervalHourInputOutput,
        IntervalHourOut = IntervalHourOutput,

        // INTERVAL HOUR TO MINUTE
        IntervalHourToMinute = 808,
        IntervalHourToMinuteNull = 809,
        IntervalHourToMinuteInput = 1308,
        IntervalHourToMinuteInputOutput = 1309,
        IntervalHourToMinuteOutput = 1310,
        IntervalHourToMinuteN = IntervalHourToMinuteNull,
        IntervalHourToMinuteIn = IntervalHourToMinuteInput,
        IntervalHourToMinuteInOut = IntervalHourToMinuteInputOutput,
        IntervalHourToMinuteOut = IntervalHourToMinuteOutput,

        // INTERVAL HOUR TO SECOND
        IntervalHourToSecond = 812,
        IntervalHourToSecondNull = 813,
        IntervalHourToSecondInput = 1312,
        IntervalHourToSecondInputOutput = 1313,
        IntervalHourToSecondOutput = 1314,
        IntervalHourToSecondN = IntervalHourToSecondNull,
        IntervalHourToSecondIn = IntervalHourToSecondInput,
        IntervalHourToSecondInOut = IntervalHourToSecondInputOutput,
        IntervalHourToSecondOut = IntervalHourToSecondOutput,

        // INTERVAL MINUTE
        IntervalMinute = 816,
        IntervalMinuteNull = 817,
        IntervalMinuteInput = 1316,
        IntervalMinuteInputOutput = 1317,
        IntervalMinuteOutput = 1318,
        IntervalMinuteN = IntervalMinuteNull,
        IntervalMinuteIn = IntervalMinuteInput,
        IntervalMinuteInOut = IntervalMinuteInputOutput,
        IntervalMinuteOut = IntervalMinuteOutput,

        // INTERVAL MINUTE TO SECOND
        IntervalMinuteToSecond = 820,
        IntervalMinuteToSecondNull = 821,
        IntervalMinuteToSecondInput = 1320,
        IntervalMinuteToSecondInputOutput = 1321,
        IntervalMinuteToSecondOutput = 1322,
        IntervalMinuteToSecondN = IntervalMinuteToSecondNull,
        IntervalMinuteToSecondIn = IntervalMinuteToSecondInput,
        IntervalMinuteToSecondInOut = IntervalMinuteToSecondInputOutput,
        IntervalMinuteToSecondOut = IntervalMinuteToSecondOutput,

        // INTERVAL SECOND
        IntervalSecond = 824,
        IntervalSecondNull = 825,
        IntervalSecondInput = 1324,
        IntervalSecondInputOutput = 1325,
        IntervalSecondOutput = 1326,
        IntervalSecondN = IntervalSecondNull,
        IntervalSecondIn = IntervalSecondInput,
        IntervalSecondInOut = IntervalSecondInputOutput,
        IntervalSecondOut = IntervalSecondOutput,

        // PERIOD(DATE)
        PeriodDate = 832,
        /// <summary>
        /// The five PERIOD groups follow the intervals at 832 to 848, again four apart, one for
        /// each element type listed below.
        /// </summary>
        PeriodDateNull = 833,
        PeriodDateInput = 1332,
        PeriodDateInputOutput = 1333,
        PeriodDateOutput = 1334,
        PERIODDATE = PeriodDate,
        PERIODDATEN = PeriodDateNull,
        PERIODDATEIn = PeriodDateInput,
        PERIODDATEInOut = PeriodDateInputOutput,
        PERIODDATEOut = PeriodDateOutput,

        // PERIOD(TIME)
        PeriodTime = 836,
        PeriodTimeNull = 837,
        PeriodTimeInput = 1336,
        PeriodTimeInputOutput = 1337,
        PeriodTimeOutput = 1338,
        PERIODTIME = PeriodTime,
        PERIODTIMEN = PeriodTimeNull,
        PERIODTIMEIn = PeriodTimeInput,
        PERIODTIMEInOut = PeriodTimeInputOutput,
        PERIODTIMEOut = PeriodTimeOutput,

        // PERIOD(TIME WITH TIME ZONE)
        PeriodTimeWithTimeZone = 840,
        PeriodTimeWithTimeZoneNull = 841,
        PeriodTimeWithTimeZoneInput = 1340,
        PeriodTimeWithTimeZoneInputOutput = 1341,
        PeriodTimeWithTimeZoneOutput = 1342,
        PERIODTIMEWithTZ = PeriodTimeWithTimeZone,
        PERIODTIMEWithTZN = PeriodTimeWithTimeZoneNull,
        PERIODTIMEWithTZIn = PeriodTimeWithTimeZoneInput,
        PERIODTIMEWithTZInOut = PeriodTimeWithTimeZoneInputOutput,
        PERIODTIMEWithTZOut = PeriodTimeWithTimeZoneOutput,

        // PERIOD(TIMESTAMP)
        PeriodTimestamp = 844,
        PeriodTimestampNull = 845,
        PeriodTimestampInput = 1344,
        PeriodTimestampInputOutput = 1345,
        PeriodTimestampOutput = 1346,
        PERIODTIMESTAMP = PeriodTimestamp,
        PERIODTIMESTAMPN = PeriodTimestampNull,
        PERIODTIMESTAMPIn = PeriodTimestampInput,
        PERIODTIMESTAMPInOut = PeriodTimestampInputOutput,
        PERIODTIMESTAMPOut = PeriodTimestampOutput,

        // PERIOD(TIMESTAMP WITH TIME ZONE)
        PeriodTimestampWithTimeZone = 848,
        PeriodTimestampWithTimeZoneNull = 849,
        PeriodTimestampWithTimeZoneInput = 1348,
        PeriodTimestampWithTimeZoneInputOutput = 1349,
        PeriodTimestampWithTimeZoneOutput = 1350,
        PERIODTIMESTAMPWithTZ = PeriodTimestampWithTimeZone,
        PERIODTIMESTAMPWithTZN = PeriodTimestampWithTimeZoneNull,
        PERIODTIMESTAMPWithTZIn = PeriodTimestampWithTimeZoneInput,
        PERIODTIMESTAMPWithTZInOut = PeriodTimestampWithTimeZoneInputOutput,
        PERIODTIMESTAMPWithTZOut = PeriodTimestampWithTimeZoneOutput,

        // XML sent inline
        Xml = 852,
        /// <summary>
        /// XML takes 852, 856 and 860 for its inline, deferred and locator forms, the same +4 and
        /// +8 spacing as BLOB and CLOB.
        /// </summary>
        XmlNull = 853,
        XmlInput = 1352,
        XmlInputOutput = 1353,
        XmlOutput = 1354,
        XML = Xml,
        XMLN = XmlNull,
        XMLIn = XmlInput,
        XMLInOut = XmlInputOutput,
        XMLOut = XmlOutput,

        // XML sent in deferred mode (ElicitData)
        XmlDeferred = 856,
        XmlDeferredNull = 857,
        XmlDeferredInput = 1356,
        XmlDeferredInputOutput = 1357,
        XmlDeferredOutput = 1358,
        XMLDeferred = XmlDeferred,
        XMLDeferredN = XmlDeferredNull,
        XMLDeferredIn = XmlDeferredInput,
        XMLDeferredInOut = XmlDeferredInputOutput,
        XMLDeferredOut = XmlDeferredOutput,

        // XML locator
        XmlLocator = 860,
        XmlLocatorNull = 861,
        XmlLocatorInput = 1360,
        XmlLocatorInputOutput = 1361,
        XmlLocatorOutput = 1362,
        XMLLOCATOR = XmlLocator,
        XMLLOCATORN = XmlLocatorNull,
        XMLLOCATORIn = XmlLocatorInput,
        XMLLOCATORInOut = XmlLocatorInputOutput,
        XMLLOCATOROut = XmlLocatorOutput,

        // JSON sent inline
        Json = 880,
        /// <summary>
        /// JSON repeats that pattern at 880, 884 and 888. The codes from 862 to 879 carry no name.
        /// </summary>
        JsonNull = 881,
        JsonInput = 1380,
        JsonInputOutput = 1381,
        JsonOutput = 1382,
        JSON = Json,
        JSONN = JsonNull,
        JSONIn = JsonInput,
        JSONInOut = JsonInputOutput,
        JSONOut = JsonOutput,

        // JSON sent in deferred mode (ElicitData)
        JsonDeferred = 884,
        /// <summary>
        /// The deferred JSON group declares no second-spelling names, unlike the inline and locator
        /// JSON groups.
        /// </summary>
        JsonDeferredNull = 885,
        JsonDeferredInput = 1384,
        JsonDeferredInputOutput = 1385,
        JsonDeferredOutput = 1386,

        // JSON locator
        JsonLocator = 888,
        JsonLocatorNull = 889,
        JsonLocatorInput = 1388,
        JsonLocatorInputOutput = 1389,
        JsonLocatorOutput = 1390,
        JSONLOCATOR = JsonLocator,
        JSONLOCATORN = JsonLocatorNull,
        JSONLOCATORIn = JsonLocatorInput,
        JSONLOCATORInOut = JsonLocatorInputOutput,
        JSONLOCATOROut = JsonLocatorOutput,

        // Storage formats the server reports as the server data type of a dataset column
        // (StatementInfo), shown by TeraTypeExtensions.ToFriendlyString
        Avro = 892,
        /// <summary>
        /// Avro and CSV are lone even codes with no nullable or parameter forms declared. Both stay
        /// below 900, so the layout rule still reads them as column codes.
        /// </summary>
        CSV = 896,

        // Send-side codes of the LOB parameters written by TeraTypeBlobWrapper, TeraTypeClobWrapper
        // and TeraTypeXmlWrapper. They only select the wrapper in TeraTypeFactory and are never
        // sent: a wrapper reports the code of the LOB form it chooses. Base + 1000, above every
        // parameter form.
        BlobWrapper = 1400,
        /// <summary>
        /// The wrapper offset keeps the LOB base visible: 1400 − 1000 = 400, 1416 − 1000 = 416 and
        /// 1852 − 1000 = 852.
        /// </summary>
        BlobWrapperNull = 1401,
        BLOBWrapped = BlobWrapper,
        BLOBWrappedN = BlobWrapperNull,
        ClobWrapper = 1416,
        ClobWrapperNull = 1417,
        CLOBWrapped = ClobWrapper,
        CLOBWrappedN = ClobWrapperNull,
        /// <summary>
        /// The wrappers declare only a base and a nullable form, with no IN, INOUT or OUT forms.
        /// Masking still works the same way: 1853 &amp; 0xFFFE gives 1852.
        /// </summary>
        XmlWrapper = 1852,
        XmlWrapperNull = 1853,
        XMLWrapped = XmlWrapper,
        XMLWrappedN = XmlWrapperNull,

        // Stored procedure parameter of unspecified type (TdType.AnyType). Even, so that
        // code & 0xFFFE finds it again.
        Td_AnyType = 0xFFFE,
    }
}
