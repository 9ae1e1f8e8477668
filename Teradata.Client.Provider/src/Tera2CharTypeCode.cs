/*
 * Translates short type codes of one or two characters, such as "CV" or "I8", into provider TdType
 * values plus a readable type name. A static, case-insensitive dictionary, built once when the
 * type is initialized, holds one descriptor per code. Callers look up a descriptor and ask it for
 * the TdType under a given session context. Most descriptors return a fixed TdType. Interval codes
 * instead carry a mapping function that checks the session's EnableTdIntervals option and falls
 * back to Char when it is off. Codes with no provider type map to null.
 */
using System;
using System.Collections.Generic;
namespace Teradata.Client.Provider
{
	internal static class Tera2CharTypeCode
	{
		/// <summary>
		/// Immutable record of one type code: the code, a readable type name, the default TdType,
		/// and an optional function that can override that default for each session.
		/// </summary>
		internal class TeraTypeCodeDescriptor
		{
			/// <summary>
			/// Receives the descriptor's default TdType and the session, and returns the TdType to
			/// use, which may or may not equal the default.
			/// </summary>
			public delegate TdType? AlternateTdTypeMappingFunc(TdType? defaultTdType, WpSessionContext sessionCtx);

			private readonly string _typeCode;

			private readonly string _typeName;

			private readonly TdType? _tdType;

			/// <summary>
			/// Null for most entries. When set, GetTdType defers to it instead of returning _tdType
			/// directly.
			/// </summary>
			private readonly AlternateTdTypeMappingFunc _altMappingFunc;

			public string TypeCode => _typeCode;

			public string TypeName => _typeName;

			private TeraTypeCodeDescriptor()
			{
			}

			public TeraTypeCodeDescriptor(string typeCode, string typeName, TdType? tdType)
			{
				_typeCode = typeCode;
				_typeName = typeName;
				_tdType = tdType;
			}

			public TeraTypeCodeDescriptor(string typeCode, string typeName, TdType? tdType, AlternateTdTypeMappingFunc altMappingFunc)
			{
				_typeCode = typeCode;
				_typeName = typeName;
				_tdType = tdType;
				_altMappingFunc = altMappingFunc;
			}

			/// <summary>
			/// A null result means the code has no TdType mapping, as for "DT", "UD", "US", "UT"
			/// and "VA". For interval codes the answer depends on the session, so a result obtained
			/// for one session does not carry over to another.
			/// </summary>
			public TdType? GetTdType(WpSessionContext sessionCtx)
			{
				if (_altMappingFunc == null)
				{
					return _tdType;
				}
				return _altMappingFunc(_tdType, sessionCtx);
			}
		}

		private static Dictionary<string, TeraTypeCodeDescriptor> InitializeMappings()
		{
			// Keys are compared with OrdinalIgnoreCase, so "cv" finds the "CV" entry, and each key
			// matches its descriptor's TypeCode. A repeated key in this initializer would make Add
			// throw during type initialization. Several codes share a name ("UD", "US" and "UT"
			// are all "UDT TYPE"), and both array codes map to VarChar.
			return new Dictionary<string, TeraTypeCodeDescriptor>(StringComparer.OrdinalIgnoreCase)
			{
				{
					"A1",
					new TeraTypeCodeDescriptor("A1", "1-D Array", TdType.VarChar)
				},
				{
					"AN",
					new TeraTypeCodeDescriptor("AN", "N-D Array", TdType.VarChar)
				},
				{
					"AT",
					new TeraTypeCodeDescriptor("AT", "TIME", TdType.Time)
				},
				{
					"BF",
					new TeraTypeCodeDescriptor("BF", "BYTE", TdType.Byte)
				},
				{
					"BO",
					new TeraTypeCodeDescriptor("BO", "BLOB", TdType.Blob)
				},
				{
					"BV",
					new TeraTypeCodeDescriptor("BV", "VARBYTE", TdType.VarByte)
				},
				{
					"CF",
					new TeraTypeCodeDescriptor("CF", "CHAR", TdType.Char)
				},
				{
					"CO",
					new TeraTypeCodeDescriptor("CO", "CLOB", TdType.Clob)
				},
				{
					"CV",
					new TeraTypeCodeDescriptor("CV", "VARCHAR", TdType.VarChar)
				},
				{
					"D",
					new TeraTypeCodeDescriptor("D", "DECIMAL", TdType.Decimal)
				},
				{
					"DA",
					new TeraTypeCodeDescriptor("DA", "DATE", TdType.Date)
				},
				{
					"DH",
					new TeraTypeCodeDescriptor("DH", "INTERVAL DAY TO HOUR", TdType.IntervalDayToHour, ObsoleteInterval)
				},
				{
					"DM",
					new TeraTypeCodeDescriptor("DM", "INTERVAL DAY TO MINUTE", TdType.IntervalDayToMinute, ObsoleteInterval)
				},
				{
					"DS",
					new TeraTypeCodeDescriptor("DS", "INTERVAL DAY TO SECOND", TdType.IntervalDayToSecond, ObsoleteInterval)
				},
				{
					"DT",
					new TeraTypeCodeDescriptor("DT", "DATASET", null)
				},
				{
					"DY",
					new TeraTypeCodeDescriptor("DY", "INTERVAL DAY", TdType.IntervalDay, ObsoleteInterval)
				},
				{
					"F",
					new TeraTypeCodeDescriptor("F", "DOUBLE PRECISION", TdType.Double)
				},
				{
					"HM",
					new TeraTypeCodeDescriptor("HM", "INTERVAL HOUR TO MINUTE", TdType.IntervalHourToMinute, ObsoleteInterval)
				},
				{
					"HR",
					new TeraTypeCodeDescriptor("HR", "INTERVAL HOUR", TdType.IntervalHour, ObsoleteInterval)
				},
				{
					"HS",
					new TeraTypeCodeDescriptor("HS", "INTERVAL HOUR TO SECOND", TdType.IntervalHourToSecond, ObsoleteInterval)
				},
				{
					"I",
					new TeraTypeCodeDescriptor("I", "INTEGER", TdType.Integer)
				},
				{
					"I1",
					new TeraTypeCodeDescriptor("I1", "BYTEINT", TdType.ByteInt)
				},
				{
					"I2",
					new TeraTypeCodeDescriptor("I2", "SMALLINT", TdType.SmallInt)
				},
				{
					"I8",
					new TeraTypeCodeDescriptor("I8", "BIGINT", TdType.BigInt)
				},
				{
					"JN",
					new TeraTypeCodeDescriptor("JN", "JSON", TdType.Json)
				},
				{
					"MI",
					new TeraTypeCodeDescriptor("MI", "INTERVAL MINUTE", TdType.IntervalMinute, ObsoleteInterval)
				},
				{
					"MO",
					new TeraTypeCodeDescriptor("MO", "INTERVAL MONTH", TdType.IntervalMonth, ObsoleteInterval)
				},
				{
					"MS",
					new TeraTypeCodeDescriptor("MS", "INTERVAL MINUTE TO SECOND", TdType.IntervalMinuteToSecond, ObsoleteInterval)
				},
				{
					"N",
					new TeraTypeCodeDescriptor("N", "NUMBER", TdType.Number)
				},
				{
					"PD",
					new TeraTypeCodeDescriptor("PD", "PERIOD DATE", TdType.PeriodDate)
				},
				{
					"PS",
					new TeraTypeCodeDescriptor("PS", "PERIOD TIMESTAMP", TdType.PeriodTimestamp)
				},
				{
					"PM",
					new TeraTypeCodeDescriptor("PM", "PERIOD TIMESTAMP WITH TIME ZONE", TdType.PeriodTimestampWithTimeZone)
				},
				{
					"PT",
					new TeraTypeCodeDescriptor("PT", "PERIOD TIME", TdType.PeriodTime)
				},
				{
					"PZ",
					new TeraTypeCodeDescriptor("PZ", "PERIOD TIME WITH TIME ZONE", TdType.PeriodTimeWithTimeZone)
				},
				{
					"SC",
					new TeraTypeCodeDescriptor("SC", "INTERVAL SECOND", TdType.IntervalSecond, ObsoleteInterval)
				},
				{
					"SZ",
					new TeraTypeCodeDescriptor("SZ", "TIMESTAMP WITH TIME ZONE", TdType.TimestampWithZone)
				},
				{
					"TS",
					new TeraTypeCodeDescriptor("TS", "TIMESTAMP", TdType.Timestamp)
				},
				{
					"TZ",
					new TeraTypeCodeDescriptor("TZ", "TIME WITH TIME ZONE", TdType.TimeWithZone)
				},
				{
					"UD",
					new TeraTypeCodeDescriptor("UD", "UDT TYPE", null)
				},
				{
					"US",
					new TeraTypeCodeDescriptor("US", "UDT TYPE", null)
				},
				{
					"UT",
					new TeraTypeCodeDescriptor("UT", "UDT TYPE", null)
				},
				{
					"VA",
					new TeraTypeCodeDescriptor("VA", "TD_VALIST", null)
				},
				{
					"XM",
					new TeraTypeCodeDescriptor("XM", "XML", TdType.Xml)
				},
				{
					"YR",
					new TeraTypeCodeDescriptor("YR", "INTERVAL YEAR", TdType.IntervalYear, ObsoleteInterval)
				},
				{
					"YM",
					new TeraTypeCodeDescriptor("YM", "INTERVAL YEAR TO MONTH", TdType.IntervalYearToMonth, ObsoleteInterval)
				},
				{
					"++",
					new TeraTypeCodeDescriptor("++", "TD_ANYTYPE", TdType.AnyType)
				}
			};
		}

		/// <summary>
		/// Built once when the class is first used. Looking up an unknown code needs TryGetValue or
		/// ContainsKey, because the indexer throws KeyNotFoundException.
		/// </summary>
		public static readonly Dictionary<string, TeraTypeCodeDescriptor> Mappings = InitializeMappings();

		/// <summary>
		/// Used as the mapping function for every INTERVAL code. For example, "HR" yields
		/// IntervalHour when EnableTdIntervals is set and Char otherwise, so interval columns map
		/// to Char unless the session enables intervals.
		/// </summary>
		public static TdType? ObsoleteInterval(TdType? tdType, WpSessionContext sessionCtx)
		{
			if (sessionCtx[WpSessionContext.SessionOptions.EnableTdIntervals])
			{
				return tdType;
			}
			return TdType.Char;
		}
	}
}
