/*
 * Holds the fixed mapping between the four global QOP level names and their numbers, Default 0,
 * Low 1, Medium 2 and High 3, and converts in either direction. Name lookups ignore case, so
 * "medium" finds 2, while names returned keep the stored casing.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Teradata.Net.Security.Cryptography
{
    public sealed class MechQopGlobalQopMap
    {
        #region public
        public static int DefaultQOP
        {
            get
            {
                return MechQopGlobalQopMap.QopMap["Default"];
            }
        }

        public static int LowQOP
        {
            get
            {
                return MechQopGlobalQopMap.QopMap["Low"];
            }
        }

        public static int MediumQOP
        {
            get
            {
                return MechQopGlobalQopMap.QopMap["Medium"];
            }
        }

        public static int HighQOP
        {
            get
            {
                return MechQopGlobalQopMap.QopMap["High"];
            }
        }

        /// <summary>
        /// Gets the Qop Value corresponding to a Qop Name
        /// </summary>
        /// <param name="QopName"></param>
        /// <returns></returns>
        public static int GetQop(string QopName)
        {
            // Unknown names give -1 instead of throwing; a null name makes ContainsKey throw
            // ArgumentNullException.
            if (!MechQopGlobalQopMap.QopMap.ContainsKey(QopName))
            {
                return -1;
            }
            return MechQopGlobalQopMap.QopMap[QopName];
        }

        public static Dictionary<string, int> GetQops()
        {
            // Returns the shared dictionary itself, so an entry a caller adds or removes changes
            // every later lookup here.
            return MechQopGlobalQopMap.QopMap;
        }

        public static int QopStringToInt(string QopString)
        {
            if (QopString == null)
            {
                throw new ArgumentNullException("QopString");
            }
            if (!MechQopGlobalQopMap.QopMap.ContainsKey(QopString))
            {
                throw new PridevikException(PridevikError.Instance.GetString("PridevikUnSupportedQop"),
                        "PridevikUnSupportedQopNumber", QopString);
            }
            return MechQopGlobalQopMap.QopMap[QopString];
        }

        public static string QopIntToString(int QopInt)
        {
            // Linear scan over the entries; the numbers are distinct, so at most one name matches,
            // and a number outside 0 to 3 throws.
            foreach (var q in QopMap)
            {
                if (q.Value == QopInt)
                {
                    return q.Key;
                }
            }
            throw new PridevikException(PridevikError.Instance.GetString("PridevikUnSupportedQop"),
                        "PridevikUnSupportedQopNumber", QopInt.ToString());
        }
        #endregion
        #region private
        static MechQopGlobalQopMap()
        {
            // The static constructor runs before the first member access, so QopMap is filled
            // before any property reads it.
            MechQopGlobalQopMap.QopMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            MechQopGlobalQopMap.QopMap.Add("Default", 0);
            MechQopGlobalQopMap.QopMap.Add("Low", 1);
            MechQopGlobalQopMap.QopMap.Add("Medium", 2);
            MechQopGlobalQopMap.QopMap.Add("High", 3);
        }
        #endregion
        private static readonly Dictionary<string, int> QopMap;

    
    }
}
