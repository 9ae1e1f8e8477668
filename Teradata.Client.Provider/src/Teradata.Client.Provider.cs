/*
 * Supplies the low-level pieces used for wide decimal integer arithmetic on arrays of 32-bit
 * words. Powers of ten come from two static tables through GetScaleFactor. DecomposeSingle and
 * DecomposeDouble split IEEE floats into sign, unbiased exponent and mantissa.
 * IsValidToStringFormat checks numeric format strings. The remaining helpers do one-word steps
 * that callers chain across multi-word values: a 64-by-64-bit multiply, add with carry, subtract
 * with borrow, and one-bit shifts that pass a bit across a word boundary.
 */
using System;
using System.Text;

namespace Teradata.Client.Provider
{
    #region NumericUtilities
    /// <summary>
    /// Stateless static helpers; the tables and constants are read-only and shared by every caller.
    /// </summary>
    internal class NumericUtilities
    {
        /// <summary>
        /// Entry i holds 10 to the power i+1, so the table covers 10^1 through 10^19; 10^19 still
        /// fits in a ulong, and 10^20 would not.
        /// </summary>
        public static readonly ulong[] _digits1to19 = { 10, 100, 1000, 10000, 100000, 1000000, 10000000, 100000000, 1000000000,
                                                         10000000000, 100000000000, 1000000000000, 10000000000000, 100000000000000,
                                                         1000000000000000, 10000000000000000, 100000000000000000, 1000000000000000000,
                                                         10000000000000000000};

        /// <summary>
        /// Continues the powers of ten where a ulong no longer suffices; GetScaleFactor reads entry
        /// index-20 for indices 20 through 95. Constructor arguments are 32-bit words, least
        /// significant first, matching how GetScaleFactor builds the smaller factors.
        /// </summary>
        internal static readonly TeraInt320[] _digits20to96 =
        {
            new TeraInt320(1661992960, 1808227885, 5, 0, 0, 0, 0, 0, 0, 0),
            new TeraInt320(3735027712, 902409669, 54, 0, 0, 0, 0, 0, 0, 0),
            new TeraInt320(2990538752, 434162106, 542, 0, 0, 0, 0, 0, 0, 0),
            new TeraInt320(4135583744, 46653770, 5421, 0, 0, 0, 0, 0, 0, 0),
            new TeraInt320(2701131776, 466537709, 54210, 0, 0, 0, 0, 0, 0, 0),
            new TeraInt320(1241513984, 370409800, 542101, 0, 0, 0, 0, 0, 0, 0),
            new TeraInt320(3825205248, 3704098002, 5421010, 0, 0, 0, 0, 0, 0, 0),
            new TeraInt320(3892314112, 2681241660, 54210108, 0, 0, 0, 0, 0, 0, 0),
            new TeraInt320(268435456, 1042612833, 542101086, 0, 0, 0, 0, 0, 0, 0),
            new TeraInt320(2684354560, 1836193738, 1126043566, 1, 0, 0, 0, 0, 0, 0),
            new TeraInt320(1073741824, 1182068202, 2670501072, 12, 0, 0, 0, 0, 0, 0),
            new TeraInt320(2147483648, 3230747430, 935206946, 126, 0, 0, 0, 0, 0, 0),
            new TeraInt320(0, 2242703233, 762134875, 1262, 0, 0, 0, 0, 0, 0),
            new TeraInt320(0, 952195850, 3326381459, 12621, 0, 0, 0, 0, 0, 0),
            new TeraInt320(0, 932023908, 3199043520, 126217, 0, 0, 0, 0, 0, 0),
            new TeraInt320(0, 730304488, 1925664130, 1262177, 0, 0, 0, 0, 0, 0),
            new TeraInt320(0, 3008077584, 2076772117, 12621774, 0, 0, 0, 0, 0, 0),
            new TeraInt320(0, 16004768, 3587851993, 126217744, 0, 0, 0, 0, 0, 0),
            new TeraInt320(0, 160047680, 1518781562, 1262177448, 0, 0, 0, 0, 0, 0),
            new TeraInt320(0, 1600476800, 2302913732, 4031839891, 2, 0, 0, 0, 0, 0),
            new TeraInt320(0, 3119866112, 1554300843, 1663693251, 29, 0, 0, 0, 0, 0),
            new TeraInt320(0, 1133890048, 2658106549, 3752030625, 293, 0, 0, 0, 0, 0),
            new TeraInt320(0, 2748965888, 811261716, 3160567888, 2938, 0, 0, 0, 0, 0),
            new TeraInt320(0, 1719855104, 3817649870, 1540907809, 29387, 0, 0, 0, 0, 0),
            new TeraInt320(0, 18681856, 3816760336, 2524176210, 293873, 0, 0, 0, 0, 0),
            new TeraInt320(0, 186818560, 3807864992, 3766925628, 2938735, 0, 0, 0, 0, 0),
            new TeraInt320(0, 1868185600, 3718911552, 3309517920, 29387358, 0, 0, 0, 0, 0),
            new TeraInt320(0, 1501986816, 2829377156, 3030408136, 293873587, 0, 0, 0, 0, 0),
            new TeraInt320(0, 2134966272, 2523967787, 239310294, 2938735877, 0, 0, 0, 0, 0),
            new TeraInt320(0, 4169793536, 3764841394, 2393102945, 3617554994, 6, 0, 0, 0, 0),
            new TeraInt320(0, 3043229696, 3288675581, 2456192978, 1815811577, 68, 0, 0, 0, 0),
            new TeraInt320(0, 367525888, 2821984745, 3087093307, 978246591, 684, 0, 0, 0, 0),
            new TeraInt320(0, 3675258880, 2450043674, 806162004, 1192531325, 6842, 0, 0, 0, 0),
            new TeraInt320(0, 2392850432, 3025600268, 3766652749, 3335378659, 68422, 0, 0, 0, 0),
            new TeraInt320(0, 2453667840, 191231613, 3306789129, 3289015526, 684227, 0, 0, 0, 0),
            new TeraInt320(0, 3061841920, 1912316135, 3003120218, 2825384195, 6842277, 0, 0, 0, 0),
            new TeraInt320(0, 553648128, 1943292173, 4261398408, 2484038180, 68422776, 0, 0, 0, 0),
            new TeraInt320(0, 1241513984, 2253052547, 3959278420, 3365545329, 684227765, 0, 0, 0, 0),
            new TeraInt320(0, 3825205248, 1055688992, 938078541, 3590682227, 2547310361, 1, 0, 0, 0),
            new TeraInt320(0, 3892314112, 1966955336, 790850820, 1547083904, 3998267138, 15, 0, 0, 0),
            new TeraInt320(0, 268435456, 2489684185, 3613540908, 2585937153, 1327965719, 159, 0, 0, 0),
            new TeraInt320(0, 2684354560, 3422005370, 1775670717, 89567762, 394755308, 1593, 0, 0, 0),
            new TeraInt320(0, 1073741824, 4155282634, 576837993, 895677624, 3947553080, 15930, 0, 0, 0),
            new TeraInt320(0, 2147483648, 2898120678, 1473412643, 366841649, 820825138, 159309, 0, 0, 0),
            new TeraInt320(0, 0, 3211403009, 1849224548, 3668416493, 3913284084, 1593091, 0, 0, 0),
            new TeraInt320(0, 0, 2049259018, 1312376303, 2324426566, 478135184, 15930919, 0, 0, 0),
            new TeraInt320(0, 0, 3312720996, 238861146, 1769429183, 486384549, 159309191, 0, 0, 0),
            new TeraInt320(0, 0, 3062438888, 2388611467, 514422646, 568878198, 1593091911, 0, 0, 0),
            new TeraInt320(0, 0, 559617808, 2411278197, 849259169, 1393814685, 3046017223, 3, 0, 0),
            new TeraInt320(0, 0, 1301210784, 2637945491, 4197624399, 1053244963, 395401161, 37, 0, 0),
            new TeraInt320(0, 0, 127205952, 609651137, 3321538332, 1942515047, 3954011612, 370, 0, 0),
            new TeraInt320(0, 0, 1272059520, 1801544074, 3150612249, 2245281293, 885410460, 3709, 0, 0),
            new TeraInt320(0, 0, 4130660608, 835571558, 1441351422, 977976457, 264170013, 37092, 0, 0),
            new TeraInt320(0, 0, 2651900416, 4060748293, 1528612333, 1189829981, 2641700132, 370920, 0, 0),
            new TeraInt320(0, 0, 749200384, 1952777272, 2401221451, 3308365221, 647197546, 3709206, 0, 0),
            new TeraInt320(0, 0, 3197036544, 2347903537, 2537378034, 3018881143, 2177008171, 37092061, 0, 0),
            new TeraInt320(0, 0, 1905594368, 2004198897, 3898943865, 124040363, 295245237, 370920615, 0, 0),
            new TeraInt320(0, 0, 1876074496, 2862119790, 334732990, 1240403639, 2952452370, 3709206150, 0, 0),
            new TeraInt320(0, 0, 1580875776, 2851394128, 3347329906, 3814101798, 3754719926, 2732323138, 8, 0),
            new TeraInt320(0, 0, 2923855872, 2744137507, 3408527994, 3781279619, 3187460900, 1553427612, 86, 0),
            new TeraInt320(0, 0, 3468754944, 1671571300, 4020508874, 3453057829, 1809837936, 2649374239, 863, 0),
            new TeraInt320(0, 0, 327811072, 3830811120, 1550383079, 170839931, 918510184, 723938618, 8636, 0),
            new TeraInt320(0, 0, 3278110720, 3948372832, 2618928910, 1708399313, 595167248, 2944418886, 86361, 0),
            new TeraInt320(0, 0, 2716336128, 829022663, 419485333, 4199091248, 1656705187, 3674385085, 863616, 0),
            new TeraInt320(0, 0, 1393557504, 3995259340, 4194853331, 3336206816, 3682149991, 2384112485, 8636168, 0),
            new TeraInt320(0, 0, 1050673152, 1297887739, 3293827655, 3297297097, 2461761549, 2366288378, 86361685, 0),
            new TeraInt320(0, 0, 1916796928, 93975504, 2873505481, 2908199905, 3142779017, 2188047305, 863616855, 0),
            new TeraInt320(0, 0, 1988100096, 939755044, 2965251034, 3312195280, 1363019104, 405636577, 46233963, 2),
            new TeraInt320(0, 0, 2701131776, 807615852, 3882706566, 3057181734, 745289159, 4056365773, 462339630, 20),
            new TeraInt320(0, 0, 1241513984, 3781191230, 172359997, 507046277, 3157924301, 1908952067, 328429013, 201),
            new TeraInt320(0, 0, 3825205248, 3452173934, 1723599978, 775495474, 1514471939, 1909651493, 3284290134, 2010),
            new TeraInt320(0, 0, 3892314112, 162000980, 56130604, 3459987448, 2259817503, 1916645749, 2778130272, 20107),
            new TeraInt320(0, 0, 268435456, 1620009809, 561306040, 240136112, 1123338558, 1986588311, 2011498948, 201076),
            new TeraInt320(0, 0, 2684354560, 3315196202, 1318093107, 2401361121, 2643450988, 2686013928, 2935120300, 2010764),
            new TeraInt320(0, 0, 1073741824, 3087190954, 296029189, 2538774733, 664706109, 1090335510, 3581399230, 20107646),
            new TeraInt320(0, 0, 2147483648, 807138470, 2960291897, 3912910850, 2352093799, 2313420509, 1454253934, 201076468),
            new TeraInt320(0, 0, 0, 3776417409, 3833115195, 474402842, 2046101519, 1659368615, 1657637457, 2010764683)
        };

        public static readonly TeraInt160 MaxValue160 = new TeraInt160(TeraInt160.MaxDataValue160bit);

        public static readonly TeraInt160 MaxValue128 = new TeraInt160(0xFFFFFFFF, 160047679, 1518781562, 1262177448, 0);
        public static readonly TeraInt160 MinValue128 = new TeraInt160(1, 4134919616, 2776185733, 3032789847, 0xFFFFFFFF);

        /// <summary>
        /// Result codes for three-way comparisons.
        /// </summary>
        public const int RC_EQUAL = 0;
        public const int RC_GREATER_THAN = 1;
        public const int RC_LESS_THAN = -1;

        public const byte MaxPrecision = 40;

        /// <summary>
        /// Returns 10^index as a TeraInt320 for index 0 through 95, taking the value from whichever
        /// table covers that range.
        /// </summary>
        public static TeraInt320 GetScaleFactor(int index)
        {
            if (Logger.Instance != null) { Logger.Instance.LogTraceCallEnter(LogComponent.TdTypes, "TeraUInt160", "internal static TeraUInt160 GetScaleFactor(Int32 index)", 0, "index = {0}", index); }
            TeraInt320 result;
            // The tables end at index 95, so anything outside 0..95 is rejected before any array
            // access.
            if (index < 0 || index > 95)
                throw new ArgumentOutOfRangeException("index");

            // 10^0 is in neither table, so it is built directly as 1 and widened.
            if (index == 0)
                result = (TeraInt320)new TeraInt160(1, 0, 0, 0, 0);
            else if (index <= 19)
                result = new TeraInt320((UInt32)_digits1to19[index - 1], (UInt32)(_digits1to19[index - 1] >> 32), 0, 0, 0, 0, 0, 0, 0, 0);
            else
                result = _digits20to96[index - 20];
            if (Logger.Instance != null) { Logger.Instance.LogTraceCallReturn(LogComponent.TdTypes, "TeraUInt160", "internal static TeraUInt160 GetScaleFactor(Int32 index)", 0, "result = {0}", result.ToDebugString()); }
            return result;
        }

        /// <summary>
        /// Splits a float into its sign, its exponent with the 127 bias removed, and its 23-bit
        /// mantissa. For normal numbers the implicit leading 1 is restored, so the value is
        /// fraction * 2^(exponent-23).
        /// </summary>
        public static void DecomposeSingle(float input, out int exponent, out ulong fraction, out bool isPositive)
        {
            // Byte indices assume little-endian order: byte 3 holds the sign bit and the top seven
            // exponent bits.
            byte[] inputBytes = BitConverter.GetBytes(input);

            isPositive = false;

            if ((inputBytes[3] & 0x80) == 0)
            {
                //  true means it is positive
                isPositive = true;
            }

            // Rebuilds the 8-bit biased exponent from byte 3 and the high bit of byte 2. For 1.0f
            // (0x3F800000): 0x3F<<1 = 126, plus 1 gives 127, and subtracting the bias gives 0.
            exponent = inputBytes[3] & 0x7f;
            exponent <<= 1;
            exponent += ((inputBytes[2] & 0x80) >> 7);

            bool useNormalized = false;

            // A zero biased exponent means zero or a subnormal; it is left as 0 and no hidden bit
            // is added.
            if (exponent != 0)
            {
                exponent -= 127; //  no need to store the bias
            }
            else
            {
                useNormalized = true;
            }

            if (exponent > 128)
                throw new OverflowException();

            // Assembles the 23 mantissa bits from the low seven bits of byte 2 and all of bytes 1
            // and 0.
            fraction = (ulong)(inputBytes[2] & 0x7f);
            fraction = (fraction << 8) + inputBytes[1];
            fraction = (fraction << 8) + inputBytes[0];

            // Normal numbers carry an implicit 1 at bit 23. For 1.0f the fraction becomes
            // 0x800000.
            if (!useNormalized)
            {
                //  add the hidden bit
                fraction |= 0x800000;
            }
        }
        /// <summary>
        /// The double counterpart of DecomposeSingle: it extracts an 11-bit exponent with bias 1023
        /// and a 52-bit mantissa, and restores the hidden bit at bit 52 for normal numbers. There
        /// is no overflow check on the exponent.
        /// </summary>
        public static void DecomposeDouble(double input, out int exponent, out ulong fraction, out bool isPositive)
        {
            byte[] inputBytes = BitConverter.GetBytes(input);

            isPositive = false;


            if ((inputBytes[7] & 0x80) == 0)
            {
                //  true means it is positive
                isPositive = true;
            }

            // Byte 7's low seven bits form the high part and byte 6's top nibble the low four
            // bits. For 1.0 (0x3FF0...): 63<<4 = 1008, plus 15 gives 1023, which becomes 0 once
            // unbiased.
            exponent = inputBytes[7] & 0x7f;
            exponent <<= 4;
            exponent += ((inputBytes[6] & 0xf0) >> 4);

            bool useNormalized = false;

            // As in the single case, a zero exponent (zero or subnormal) stays 0 and gets no
            // hidden bit.
            if (exponent != 0)
            {
                exponent -= 1023; //  no need to store the bias
            }
            else
            {
                useNormalized = true;
            }

            // Starts with the low nibble of byte 6, then shifts in bytes 5 down to 0, most
            // significant first, giving 52 bits.
            fraction = (ulong)(inputBytes[6] & 0xf);

            for (int index = 5; index >= 0; --index)
            {
                fraction <<= 8;
                fraction += inputBytes[index];
            }

            // 0x10000000000000 is 2^52, the implicit leading 1. For 1.0 the fraction becomes
            // exactly 2^52.
            if (!useNormalized)
            {
                //  add the hidden bit
                fraction |= 0x10000000000000;
            }
        }

        /// <summary>
        /// Renders each word as eight hex digits in array order, so index 0 is printed first. A
        /// null array throws when enumerated.
        /// </summary>
        public static string ToDebugString(UInt32[] input)
        {

            System.Text.StringBuilder builder = new StringBuilder();

            foreach (UInt32 value in input)
            {
                builder.AppendFormat("[0x{0:X8}  ", value);
            }

            return builder.ToString();
        }


        /// <summary>
        /// Accepts null or empty, any single character, or a letter followed by one or two digits;
        /// the letter must be C, E, F, G, N or P in either case. For example, "n2" returns true
        /// with formatType 'N' and precision 2, "X" returns false, and "F123" is rejected by
        /// length.
        /// </summary>
        public static bool IsValidToStringFormat(string format, out bool precisionPresent, out int precision, out char formatType)
        {
            precisionPresent = false;
            precision = 0;
            formatType = 'G';

            bool result;

            // An absent format counts as valid, with the defaults already set: 'G' and no
            // precision.
            if (string.IsNullOrEmpty(format))
            {
                result = true;
            }
            else if (((format.Length == 3) && (char.IsDigit(format[2])) && (char.IsDigit(format[1]))) ||
                   ((format.Length == 2) && (char.IsDigit(format[1]))) || (format.Length == 1))
            {
                // Only the one- to three-character shapes reach here. Any digits present start at
                // position 1, so the parsed precision falls in 0..99.
                if (format.Length > 1)
                {
                    precisionPresent = true;
                    precision = int.Parse(format.Substring(1), System.Globalization.CultureInfo.InvariantCulture);
                }
                else
                {
                    precisionPresent = false;
                }

                // Upper-casing makes lower-case specifiers equivalent to upper-case ones.
                formatType = char.ToUpperInvariant(format[0]);

                if (formatType == 'C' ||
                    formatType == 'E' ||
                    formatType == 'F' ||
                    formatType == 'G' ||
                    formatType == 'N' ||
                    formatType == 'P')
                {
                    result = true;
                }
                else
                {
                    // On rejection the out parameters keep whatever was already parsed. "X5"
                    // returns false but leaves precision 5 and formatType 'X', so callers should
                    // check the result first.
                    result = false;
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Multiplies (h1:l1) by (h2:l2) and returns the 128-bit product as four words, least
        /// significant first. For example, 0xFFFFFFFF times 0xFFFFFFFF (both high words 0) gives
        /// words 1, 0xFFFFFFFE, 0, 0.
        /// </summary>
        public static UInt32[] Multiply64BitInteger(UInt32 l1, UInt32 h1, UInt32 l2, UInt32 h2)
        {
            if (Logger.Instance != null) { Logger.Instance.LogTraceCallEnter(LogComponent.TdTypes, "NumericUtilities", "public static UInt32 [] Multiply64BitInteger(UInt32 l1, UInt32 h1, UInt32 l2, UInt32 h2)", 0, "l1 = {0}, h1 = {1}, l2 = {2}, h2 = {3}", l1, h1, l2, h2); }
            UInt32[] result = new UInt32[4];

            // The four 32x32 partial products each fit in a UInt64: low*low, two cross terms, and
            // high*high.
            UInt64 value1 = (UInt64)l2 * (UInt64)l1;
            UInt64 value2 = (UInt64)h1 * (UInt64)l2;
            UInt64 value3 = (UInt64)h2 * (UInt64)l1;
            UInt64 value4 = (UInt64)h2 * (UInt64)h1;

            result[0] = (UInt32)value1;

            // Word 1 sums the high half of value1 with the low halves of both cross terms. At most
            // about 3*2^32, this cannot overflow a UInt64, and its upper bits carry into word 2.
            UInt64 value = (value1 >> 32) + (UInt32)value2 + (UInt32)value3;
            result[1] = (UInt32)value;

            // Word 2 adds the cross terms' high halves, high*high's low half and the carry from
            // word 1; its own carry moves on to word 3.
            UInt64 value5 = (value2 >> 32) + (value3 >> 32) + (UInt32)value4 + (UInt32)(value >> 32);
            result[2] = (UInt32)value5;

            // A 64x64 product always fits in 128 bits, so this top word cannot wrap.
            result[3] = (UInt32)(value4 >> 32) + (UInt32)(value5 >> 32);
            if (Logger.Instance != null) { Logger.Instance.LogTraceCallReturn(LogComponent.TdTypes, "NumericUtilities", "public static UInt32 [] Multiply64BitInteger(UInt32 l1, UInt32 h1, UInt32 l2, UInt32 h2)", 0, "l1 = {0}, h1 = {1}, l2 = {2}, h2 = {3}", result[0], result[1], result[2], result[3]); }
            return result;
        }

        /// <summary>
        /// Adds two words plus an incoming carry of 0 or 1 and reports the carry out. Callers chain
        /// it from the lowest word upward, feeding newCarryOn into the next call. Example:
        /// 0xFFFFFFFF + 0 + 1 returns 0 with carry 1.
        /// </summary>
        public static UInt32 AddComponents(UInt32 leftComp, UInt32 rightComp, UInt32 carryOn, out UInt32 newCarryOn)
        {
            newCarryOn = 0;
            
            UInt32 result = (UInt32)(leftComp + rightComp);

            // Unsigned addition wraps, so a sum smaller than an operand means it passed 2^32.
            if (((leftComp + rightComp) < leftComp))
            {
                newCarryOn = 1;
            }

            // The second wrap check covers adding the carry. Both checks cannot fire together when
            // carryOn is 0 or 1, because a wrapped first sum is at most 0xFFFFFFFE.
            if ((((UInt32)(result + carryOn)) < carryOn))
            {
                newCarryOn = 1;
            }

            return (UInt32)(result + carryOn);
        }

        /// <summary>
        /// Computes leftComp - rightComp - carryOn and reports a borrow of 1 if either step goes
        /// below zero; callers chain borrows from the lowest word upward. Example: 5 - 7 with no
        /// borrow gives 0xFFFFFFFE and borrow 1.
        /// </summary>
        public static UInt32 SubtractComponents(UInt32 leftComp, UInt32 rightComp, UInt32 carryOn, out UInt32 newCarryOn)
        {
            newCarryOn = 0;

            // The incoming borrow is taken first, so 0 with borrow 1 wraps to 0xFFFFFFFF and sets
            // the borrow before rightComp is applied.
            UInt32 resultTemp = (UInt32)(leftComp - carryOn);

            if (((UInt32)(leftComp - carryOn)) > leftComp)
            {
                newCarryOn = 1;
            }

            // A wrapped result is larger than the value it was subtracted from, which flags the
            // borrow out of this step.
            UInt32 result = (UInt32)(resultTemp - rightComp);
            if (result > resultTemp)
            {
                newCarryOn = 1;
            }
            return result;
        }

        /// <summary>
        /// Shifts one word left by one and fills bit 0 from the top bit of checkComp, the next less
        /// significant word. checkComp must be that word's value before it is shifted. The bit
        /// shifted out of primaryComp is dropped. Example: 1 with checkComp 0x80000000 gives 3.
        /// </summary>
        public static UInt32 ShiftLeftOne(UInt32 primaryComp, UInt32 checkComp)
        {
            primaryComp <<= 1;
            if (checkComp > 0x7fffffff)
            {
                //  lets set the lowest bit to 1.
                primaryComp |= 0x1;
            }
            return primaryComp;
        }

        /// <summary>
        /// Shifts one word right by one and moves bit 0 of checkComp, the next more significant
        /// word, into bit 31. checkComp must still be unshifted, so walking from the least
        /// significant word upward keeps this order.
        /// </summary>
        public static UInt32 ShiftRightOne(UInt32 primaryComp, UInt32 checkComp)
        {
            primaryComp >>= 1;

            //  lets check the 0th bit
            if ((checkComp & 0x1) == 0x1)
            {
                primaryComp |= 0x80000000;
            }
            return primaryComp;
        }
    }

    #endregion NumericUtilities
}
