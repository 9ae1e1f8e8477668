using System;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace Teradata.Client.Provider
{
    internal static class UtlVersion
    {
        public static string TTUVersion
        {
            get
            {
                return _ttuVersion;
            }
        }

        public static string Version
        {
            get
            {
                return _version;
            }
        }

        /// <summary>
        /// Cleans the version number by removing any additional characters
        /// past the proper dotted numeric notation, such as a dash or underscore.
        /// </summary>
        /// <param name="tdVersionNumber">The database version number reported.</param>
        /// <returns>Cleaned version number, or String.Empty if the value passed in is null or empty.</returns>
        public static string CleanTdVersionNumber(string tdVersionNumber)
        {
            if (string.IsNullOrEmpty(tdVersionNumber))
            {
                return string.Empty;
            }

            StringBuilder result = new StringBuilder();
            // Characters other than digits, dots and the stop characters are skipped rather than
            // ending the scan, so "14.1a0" becomes "14.10".
            foreach (char c in tdVersionNumber.ToCharArray())
            {
                // Stop at the first occurrence of a character
                // that is non-standard - Separators, format control chars,
                // etc. are typically '_', '-', '/', '\', '|'.
                if (c == '_' || c == '-' || c == '/' || c == '\\' || c == '|')
                {
                    break;
                }

                // Only digits and single separating dots are kept;
                // a leading dot or a dot following another dot is skipped.
                if (char.IsDigit(c) || (c == '.' && result.Length != 0 && result[result.Length - 1] != '.'))
                {
                    result.Append(c);
                }
            }

            // If the last character is a dot, chop it off
            if (result.Length != 0 &&
                result[result.Length - 1] == '.')
            {
                // After this the result never starts, ends or repeats a dot, so splitting it
                // yields no empty sections.
                result.Remove(result.Length - 1, 1);
            }

            return result.ToString();
        }

        /// <summary>
        /// Creates a new version based on the database version number passed in.
        ///
        /// The Version returned has enough precision to allow common comparisons to the
        /// database server version to control non-backward compatible behaviors (e.g. Index permissions)
        /// or to prevent execution of non-supported requests.
        /// </summary>
        /// <remarks>
        /// Make sure the returned object is not null before use.
        /// </remarks>
        /// <param name="tdVersionNumber">DBS Version number server reports.</param>
        /// <returns>A new <see cref="System.Version" /> object initialized to the value of the database version.</returns>
        public static Version GetTdVersion(string tdVersionNumber)
        {
            if (string.IsNullOrEmpty(tdVersionNumber))
            {
                return null;
            }

            // A value made only of skipped characters cleans to empty and is treated as
            // unreadable.
            tdVersionNumber = CleanTdVersionNumber(tdVersionNumber);

            if (string.IsNullOrEmpty(tdVersionNumber))
            {
                return null;
            }

            // Sections beyond the fourth are ignored; missing ones stay 0, so "14.10" gives
            // 14.10.0.0.
            string[] sections = tdVersionNumber.Split(new char[] { '.' });

            int major = 0;
            int minor = 0;
            int build = 0;
            int revision = 0;

            // TryParse fails on a section too large for an int, such as "99999999999", and the
            // whole version is then reported as unreadable.
            if (sections.Length >= 1 && !int.TryParse(sections[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out major))
            {
                return null;
            }

            if (sections.Length >= 2 && !int.TryParse(sections[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out minor))
            {
                return null;
            }

            if (sections.Length >= 3 && !int.TryParse(sections[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out build))
            {
                return null;
            }

            if (sections.Length >= 4 && !int.TryParse(sections[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out revision))
            {
                return null;
            }

            return new Version(major, minor, build, revision);
        }

        private static string InitializeVersion()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;

            return string.Format(CultureInfo.InvariantCulture, "{0:d2}.{1:d2}.{2:d2}.{3:d3}", version.Major, version.Minor, version.Build, version.Revision);
        }
        private static string InitializeTtuVersion()
        {
            Version version = Assembly.GetExecutingAssembly().GetName().Version;

            return string.Format(CultureInfo.InvariantCulture, "TTU {0:d2}.{1:d2}.{2:d2}", version.Major, version.Minor, version.Revision);
        }

        /// <summary>
        /// Static fields are initialized in textual order, but neither initializer reads the other,
        /// so the two may be reordered freely.
        /// </summary>
        private static readonly string _ttuVersion = InitializeTtuVersion();
        private static readonly string _version = InitializeVersion();
    }
}
