/*
 * Builds four lookup tables from a type in one type system to the TeraFourWayTypeMapping entries
 * that carry it. The four systems are DbType, TdType, TeraType and a fixed list of .NET types.
 * Each table is filled once, during static initialization, by scanning
 * TeraFourWayTypeMapping.AllSupportedTypes for every key. A mapping flagged as primary for that
 * table's system goes to the front of its list, and the others follow in scan order. Element 0 is
 * therefore the primary mapping whenever one exists, and otherwise the first matching mapping.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;

namespace Teradata.Client.Provider
{
    internal class TeraFourWayTypeMappingIndexes
    {
        /// <summary>
        /// Keyed by every DbType value, including values no mapping uses. Those values get an empty
        /// list rather than a missing key, so an indexer lookup by any DbType never throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly SortedList<DbType, List<TeraFourWayTypeMapping>> DbTypeIndex = InitializeDbTypeIndex();

        private static SortedList<DbType, List<TeraFourWayTypeMapping>> InitializeDbTypeIndex()
        {
            SortedList<DbType, List<TeraFourWayTypeMapping>> dbIndex = new SortedList<DbType, List<TeraFourWayTypeMapping>>();
            foreach (DbType dbType in Enum.GetValues(typeof(DbType)))
            {
                List<TeraFourWayTypeMapping> list = new List<TeraFourWayTypeMapping>();
                foreach (TeraFourWayTypeMapping mapping in TeraFourWayTypeMapping.AllSupportedTypes)
                {
                    if (dbType == mapping.DbType)
                    {
                        // Insert(0) puts the primary ahead of any non-primary entries already
                        // added. If two mappings were both primary for one DbType, the later one
                        // in AllSupportedTypes would end up at element 0.
                        if (mapping.IsDbTypePrimaryMapping)
                        {
                            list.Insert(0, mapping);
                        }
                        else
                        {
                            list.Add(mapping);
                        }
                    }
                }
                dbIndex.Add(dbType, list);
            }
            return dbIndex;
        }

        /// <summary>
        /// Built the same way as DbTypeIndex: one key per TdType value, primary mapping first, and
        /// an empty list for values with no mapping.
        /// </summary>
        public static readonly SortedList<TdType, List<TeraFourWayTypeMapping>> TdTypeIndex = InitializeTdTypeIndex();

        private static SortedList<TdType, List<TeraFourWayTypeMapping>> InitializeTdTypeIndex()
        {
            SortedList<TdType, List<TeraFourWayTypeMapping>> tdIndex = new SortedList<TdType, List<TeraFourWayTypeMapping>>();
            foreach (TdType tdType in Enum.GetValues(typeof(TdType)))
            {
                List<TeraFourWayTypeMapping> list = new List<TeraFourWayTypeMapping>();
                foreach (TeraFourWayTypeMapping mapping in TeraFourWayTypeMapping.AllSupportedTypes)
                {
                    if (tdType == mapping.TdType)
                    {
                        // The primary flag checked here is the TdType one, so a mapping can be
                        // primary in this table and a plain entry in the others.
                        if (mapping.IsTdTypePrimaryMapping)
                        {
                            list.Insert(0, mapping);
                        }
                        else
                        {
                            list.Add(mapping);
                        }
                    }
                }
                tdIndex.Add(tdType, list);
            }
            return tdIndex;
        }

        /// <summary>
        /// Keyed by distinct TeraType codes. Two names that share a code compare equal as enum
        /// values, so a lookup by either name reaches the same list.
        /// </summary>
        public static readonly SortedList<TeraType, List<TeraFourWayTypeMapping>> TeraTypeIndex = InitializeTeraTypeIndex();

        private static SortedList<TeraType, List<TeraFourWayTypeMapping>> InitializeTeraTypeIndex()
        {
            SortedList<TeraType, List<TeraFourWayTypeMapping>> teraIndex = new SortedList<TeraType, List<TeraFourWayTypeMapping>>();
            foreach (TeraType teraType in Enum.GetValues(typeof(TeraType)))
            {
                // TeraType names most codes twice (CHAR is Char), and GetValues returns a code
                // once per name; index each code once.
                if (teraIndex.ContainsKey(teraType))
                {
                    // SortedList.Add throws ArgumentException on a key it already holds. Without
                    // this skip, the second name of a shared code would make the type initializer
                    // fail and leave every index in this class unusable.
                    continue;
                }
                List<TeraFourWayTypeMapping> list = new List<TeraFourWayTypeMapping>();
                foreach (TeraFourWayTypeMapping mapping in TeraFourWayTypeMapping.AllSupportedTypes)
                {
                    if (teraType == mapping.TeraType)
                    {
                        if (mapping.IsTeraTypePrimaryMapping)
                        {
                            list.Insert(0, mapping);
                        }
                        else
                        {
                            list.Add(mapping);
                        }
                    }
                }
                teraIndex.Add(teraType, list);
            }
            return teraIndex;
        }

        /// <summary>
        /// Keyed by Type.GetHashCode() rather than by the Type itself, so a lookup must pass the
        /// hash of the exact Type object. Only the .NET types listed below get keys; any other type
        /// has no entry.
        /// </summary>
        public static readonly SortedList<int, List<TeraFourWayTypeMapping>> NetTypeIndex = InitializeNetTypeIndex();

        private static SortedList<int, List<TeraFourWayTypeMapping>> InitializeNetTypeIndex()
        {
            List<Type> allNetTypes = new List<Type>
            {
                typeof(bool)
                ,typeof(byte)
                ,typeof(byte[])
                ,typeof(char)
                ,typeof(char[])
                ,typeof(DateTime)
                ,typeof(DateTimeOffset)
                ,typeof(DBNull)
                ,typeof(decimal)
                ,typeof(double)
                ,typeof(Int16)
                ,typeof(Int32)
                ,typeof(Int64)
                ,typeof(sbyte)
                ,typeof(float)
                ,typeof(string)
                ,typeof(TimeSpan)
                ,typeof(UInt16)
                ,typeof(UInt32)
                ,typeof(UInt64)
                ,typeof(Stream)
                ,typeof(TextReader)
                ,typeof(TdDecimal)
                ,typeof(TdDate)
                ,typeof(TdTime)
                ,typeof(TdTimeWithTimeZone)
                ,typeof(TdTimestamp)
                ,typeof(TdTimestampWithTimeZone)
                ,typeof(TdIntervalDay)
                ,typeof(TdIntervalDayToHour)
                ,typeof(TdIntervalDayToMinute)
                ,typeof(TdIntervalDayToSecond)
                ,typeof(TdIntervalHour)
                ,typeof(TdIntervalHourToMinute)
                ,typeof(TdIntervalHourToSecond)
                ,typeof(TdIntervalMinute)
                ,typeof(TdIntervalMinuteToSecond)
                ,typeof(TdIntervalSecond)
                ,typeof(TdIntervalYear)
                ,typeof(TdIntervalYearToMonth)
                ,typeof(TdIntervalMonth)
                ,typeof(TdNumber)
                ,typeof(TdPeriodDate)
                ,typeof(TdPeriodTime)
                ,typeof(TdPeriodTimeWithTimeZone)
                ,typeof(TdPeriodTimestamp)
                ,typeof(TdPeriodTimestampWithTimeZone)
                ,typeof(XmlReader)
            };

            SortedList<int, List<TeraFourWayTypeMapping>> netIndex = new SortedList<int, List<TeraFourWayTypeMapping>>();
            for (int i = 0; i < allNetTypes.Count; i++)
            {
                List<TeraFourWayTypeMapping> list = new List<TeraFourWayTypeMapping>();
                foreach (TeraFourWayTypeMapping mapping in TeraFourWayTypeMapping.AllSupportedTypes)
                {
                    // Matching uses Type equality, not assignability. For example, a lookup made
                    // with typeof(MemoryStream) uses a different Type and hash, so it misses the
                    // Stream entry.
                    if (allNetTypes[i] == mapping.NetType)
                    {
                        // The .NET primary flag decides the order here, as the per-system flags do
                        // in the other three tables.
                        if (mapping.IsNetTypePrimaryMapping)
                        {
                            list.Insert(0, mapping);
                        }
                        else
                        {
                            list.Add(mapping);
                        }
                    }
                }
                // Each listed type gets a key even when its list is empty, as in the enum-keyed
                // tables.
                netIndex.Add(allNetTypes[i].GetHashCode(), list);
            }
            return netIndex;
        }


    }
}
