/*
 * Maps a session character set name to the Windows code page used to encode that session's text.
 * Lookups ignore case because the name is upper-cased with the invariant culture before the table
 * is searched, so "utf8" and "UTF8" resolve alike.
 */
using System;
using System.Threading;
using System.Text;
using System.Collections.Generic;

namespace Teradata.Client.Provider
{
    internal static class UtlSessionCharacterSets
    {
        public const string ASCII = "ASCII";
        public const string UTF8 = "UTF8";
        public const string KANJISJIS = "KANJISJIS_0S";
        public const string UTF16 = "UTF16";
        public const string ARABIC1256 = "ARABIC1256_6A0";
        public const string CYRILLIC1251 = "CYRILLIC1251_2A0";
        public const string HANGUL949 = "HANGUL949_7R0";
        public const string HEBREW1255 = "HEBREW1255_5A0";
        public const string KANJI932 = "KANJI932_1S0";
        public const string LATIN1250 = "LATIN1250_1A0";
        public const string LATIN1252 = "LATIN1252_3A0";
        public const string LATIN1254 = "LATIN1254_7A0";
        public const string LATIN1258 = "LATIN1258_8A0";
        public const string SCHINESE936 = "SCHINESE936_6R0";
        public const string TCHINESE950 = "TCHINESE950_8R0";
        public const string THAI874 = "THAI874_4A0";

        /// <summary>
        /// Keys are upper-case only. KANJI932_1S0 and KANJISJIS_0S both map to 932, and UTF16 and
        /// UTF8 take their code pages from the framework encodings rather than from a literal.
        /// </summary>
        private static readonly Dictionary<string, int> _nameCodePagePairs = new Dictionary<string, int>
        {
            {"ASCII", 0},
            {"ARABIC1256_6A0", 1256},
            {"CYRILLIC1251_2A0", 1251},
            {"HANGUL949_7R0", 949},
            {"HEBREW1255_5A0", 1255},
            {"KANJI932_1S0", 932},
            {"KANJISJIS_0S", 932},
            {"LATIN1250_1A0", 1250},
            {"LATIN1252_3A0", 1252},
            {"LATIN1254_7A0", 1254},
            {"LATIN1258_8A0", 1258},
            {"SCHINESE936_6R0", 936},
            {"TCHINESE950_8R0", 950},
            {"THAI874_4A0", 874},
            {"UTF16", Encoding.Unicode.CodePage},
            {"UTF8", Encoding.UTF8.CodePage}
        };

        public static int GetCodePage( string sessionCharSetName )
        {
            // ASCII is matched before the table lookup and resolves to the current thread
            // culture's ANSI code page, so its 0 entry in the table is only seen by IsSupported.
            if (String.Compare(ASCII, sessionCharSetName, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // ensure this a valid code page
                return System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo.ANSICodePage;
            }

            int codePage;
            // An unknown name throws a KeyNotFoundException with a localized message instead of
            // falling back to a default code page.
            if (_nameCodePagePairs.TryGetValue(sessionCharSetName.ToUpperInvariant(), out codePage))
            {
                return codePage;
            }
            else
            {
                throw UtlTrace.TraceException(new KeyNotFoundException(StringTable.Instance.GetString("InvalidSessionCharacterSet", sessionCharSetName)));
            }
        }

        /// <summary>
        /// Uses the same upper-cased key as GetCodePage, so any name that returns true here also
        /// resolves there without throwing.
        /// </summary>
        public static bool IsSupported( string sessionCharSetName)
        {
            return _nameCodePagePairs.ContainsKey(sessionCharSetName.ToUpperInvariant());
        }
    }
}
