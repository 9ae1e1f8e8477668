using System;
using System.Data;
using System.Collections.Generic;

namespace Teradata.Client.Provider
{
	/// <summary>
	/// This class represent the fields that are describing the attributes of the TERA type.
	/// </summary>
	/// <remarks>
	/// This class can be largely broken up into three areas.  
	/// 1.  The constants defined that would be used for other classes/namespaces
	/// 2.  The public properties that used for setting/getting properties, 
	/// 3.  The public methods that set the defaults and the type mapping.
	/// </remarks>
	internal class TeraTypeDesc
    {
        private TeraFourWayTypeMapping _typeDesc;
        private TeraDataTypeAdjustment _teraDataTypeAdjustment;

        #region Default Constructor

        /// <summary>
        /// Initializes a new instance of the TeraTypeDesc with default settings
        /// </summary>
        public TeraTypeDesc()
        {
            // Every new instance starts as a nullable String mapping until a caller assigns
            // another type.
            SetDefaults();
        }

        #endregion
        #region Constants

        //The constant values below are represents the size in bytes for the referenced data types.

        public const uint TERA_BYTEINT_LEN = 1;
        public const uint TERA_BYTE_LEN = 1;
        public const uint TERA_SMALLINT_LEN = 2;
        public const uint TERA_INTEGER_LEN = 4;
        public const uint TERA_DOUBLE_LEN = 8;
        public const uint TERA_BIGINT_LEN = 8;
        public const uint TERA_DECIMAL_MAX_LEN = 8;
        public const uint TERA_DECIMAL_MIN_LEN = 1;
        public const uint TERA_DATE_LEN = 10;
        public const uint TERA_TIME_MAX_LEN = 15;
        public const uint TERA_TIME_MIN_LEN = 8;
        public const uint TERA_TIMESTAMP_MAX_LEN = 26;
        public const uint TERA_TIMESTAMP_MIN_LEN = 19;
        public const uint TERA_TIMESTAMP_WITH_TIMEZONE_MAX_LEN = 32;
        public const uint TERA_TIMESTAMP_WITH_TIMEZONE_MIN_LEN = 25;
        public const uint TERA_VARCHAR_MAX_LEN = 64000;
        public const uint TERA_VARBYTE_MAX_LEN = 64000;
        public const uint TERA_CLOB_MAX_LEN = 2097088000;
        public const uint TERA_BLOB_MAX_LEN = 2097088000;
        public const uint TERA_XML_MAX_LEN = 2097088000;
        // JSON can be at most 16MB - 1KB in length.
        public const uint TERA_JSON_MAX_LEN = 16776192;
        public const uint TERA_INTERVALDAY_MAX_LEN = 5;
        public const uint TERA_INTERVALHOUR_MAX_LEN = 5;
        public const uint TERA_INTERVALMINUTE_MAX_LEN = 5;
        public const uint TERA_INTERVALYEAR_MAX_LEN = 5;
        public const uint TERA_INTERVALMONTH_MAX_LEN = 5;
        public const uint TERA_INTERVALDAYTOHOUR_MAX_LEN = 8;
        public const uint TERA_INTERVALHOURTOMINUTE_MAX_LEN = 8;
        public const uint TERA_INTERVALYEARTOMONTH_MAX_LEN = 8;
        public const uint TERA_INTERVALDAYTOMINUTE_MAX_LEN = 11;
        public const uint TERA_INTERVALSECOND_MAX_LEN = 12;
        public const uint TERA_INTERVALMINUTETOSECOND_MAX_LEN = 15;
        public const uint TERA_INTERVALHOURTOSECOND_MAX_LEN = 18;
        public const uint TERA_INTERVALDAYTOSECOND_MAX_LEN = 21;
        public const byte TERA_PERIOD_DATE_MAX_PRECISION = 24;
        public const uint TERA_PERIOD_DATE_BYTE_LEN = 8;
        public const byte TERA_PERIOD_TIME_MAX_PRECISION = 34;
        public const byte TERA_PERIOD_TIME_MIN_PRECISION = 20;
        public const byte TERA_PERIOD_TIME_BYTE_LEN = 12;
        public const byte TERA_PERIOD_TIME_WITH_TIME_ZONE_MAX_PRECISION = 46;
        public const byte TERA_PERIOD_TIME_WITH_TIME_ZONE_MIN_PRECISION = 32;
        public const byte TERA_PERIOD_TIME_WITH_TIME_ZONE_BYTE_LEN = 16;
        public const byte TERA_PERIOD_TIMESTAMP_MIN_PRECISION = 42;
        public const byte TERA_PERIOD_TIMESTAMP_MAX_PRECISION = 56;
        public const byte TERA_PERIOD_TIMESTAMP_BYTE_LEN = 20;
        public const byte TERA_PERIOD_TIMESTAMP_UNTIL_CHANGED_BYTE_LEN = 11;
        public const byte TERA_PERIOD_TIMESTAMP_WITH_TIME_ZONE_MAX_PRECISION = 68;
        public const byte TERA_PERIOD_TIMESTAMP_WITH_TIME_ZONE_MIN_PRECISION = 54;
        public const byte TERA_PERIOD_TIMESTAMP_WITH_TIME_ZONE_BYTE_LEN = 24;
        public const byte TERA_PERIOD_TIMESTAMP_WITH_TIME_ZONE_UNTIL_CHANGED_BYTE_LEN = 13;
        public const uint TERA_VARCHAR_SIZE_FIELD_LEN = 2;
        public const uint TERA_VARBYTE_SIZE_FIELD_LEN = 2;
        public const uint TERA_BLOB_SIZE_FIELD_LEN = 8;
        public const uint TERA_CLOB_SIZE_FIELD_LEN = 8;
        /// <summary>
        /// JSON shares the 8-byte length field that CLOB uses.
        /// </summary>
        public const uint TERA_JSON_SIZE_FIELD_LEN = 8;
        public const uint TERA_NUMBER_SIZE_FIELD_LEN = 1;
        /// <summary>
        /// 255 marks a value with no precision or scale, so it must stay outside every real
        /// precision and scale range.
        /// </summary>
        public const byte TERA_NO_PRECISION = 255;
        public const byte TERA_NO_SCALE = 255;
        public const byte TERA_MAX_TIMESTAMP_PRECISION = 26;
        public const byte TERA_MIN_TIMESTAMP_PRECISION = 19;
        public const byte TERA_MAX_TIMESTAMP_SCALE = 6;
        public const byte TERA_MIN_TIMESTAMP_SCALE = 0;
        public const byte TERA_MAX_TIMESTAMP_WTZ_PRECISION = 32;
        public const byte TERA_MIN_TIMESTAMP_WTZ_PRECISION = 25;
        public const byte TERA_MAX_TIMESTAMP_WTZ_SCALE = 6;
        public const byte TERA_MIN_TIMESTAMP_WTZ_SCALE = 0;
        public const byte TERA_MAX_INTERVAL_PRECISION = 4;
        public const byte TERA_MIN_INTERVAL_PRECISION = 1;
        public const byte TERA_MAX_INTERVAL_SCALE = 6;
        public const byte TERA_MIN_INTERVAL_SCALE = 0;
        public const byte TERA_MAX_TIME_PRECISION = 15;
        public const byte TERA_MIN_TIME_PRECISION = 8;
        public const byte TERA_MAX_TIME_SCALE = 6;
        public const byte TERA_MIN_TIME_SCALE = 0;
        public const byte TERA_MAX_TIME_WTZ_PRECISION = 21;
        public const byte TERA_MIN_TIME_WTZ_PRECISION = 14;
        public const byte TERA_MAX_TIME_WTZ_SCALE = 6;
        public const byte TERA_MIN_TIME_WTZ_SCALE = 0;
        public const byte TERA_MAX_PRECISION = 68;
        public const byte TERA_DECIMAL_MAX_PRECISION = 38;
        public const byte TERA_DECIMAL_MIN_PRECISION = 1;
        public const byte TERA_DECIMAL_MAX_SCALE = 38;
        public const byte TERA_DECIMAL_MIN_SCALE = 0;
        public const byte TERA_SMALL_DECIMAL_MAX_PRECISION = 18;
        public const byte TERA_SMALL_DECIMAL_MIN_PRECISION = 1;
        public const byte TERA_SMALL_DECIMAL_MAX_SCALE = 18;
        public const byte TERA_SMALL_DECIMAL_MIN_SCALE = 0;
        public const byte TERA_NUMBER_MAX_PRECISION = 38;
        public const byte TERA_NUMBER_MIN_PRECISION = 1;
        public const byte TERA_BIGINT_MAX_PRECISION = 19;
        public const byte TERA_INT_MAX_PRECISION = 10;
        public const byte TERA_SMALLINT_MAX_PRECISION = 5;
        public const byte TERA_BYTEINT_MAX_PRECISION = 3;
        public const byte TERA_DOUBLE_MAX_PRECISION = 15;
        public const byte TERA_PERIOD_MAX_SCALE = 6;
        public const byte TERA_PERIOD_MIN_SCALE = 0;
        public const byte TERA_PERIOD_SIZE_FIELD_LEN = 2;
        public const byte TERA_PERIOD_TIMEZONE_DISPLACEMENT = 16;

        /// <summary>
        /// This is the same as TERA_VARCHAR_MAX_LEN, so both names change together.
        /// </summary>
        public const uint MAX_SIZE_FOR_VARCHAR = TERA_VARCHAR_MAX_LEN;
        #endregion
        #region Property setter/getters

        /// <summary>
        /// Get the DbType for this TeraTypeDesc. This setting is utilized by the Auto Mapper in assigning the teraBaseType
        /// to a valid TeraType. 
        /// </summary>
        /// <remarks>
        /// The setting of this Property will affect the AutoMapper/SetDefaults methods.
        /// </remarks>
        public DbType DbType
        {
            get
            {
                // Look the DbType setting up the Dictionary and return it to the caller
                return _typeDesc.DbType;
            }
            set
            {
                List<TeraFourWayTypeMapping> typeDescs;

                // if we can find an entry for the user specified type assign that to the internal TypeDesc,
                // otherwise, assign the type to the member DbType value.
                try
                {
                    // An unknown key throws KeyNotFoundException from the indexer, which is
                    // wrapped in a TdException that names the value.
                    typeDescs = TeraFourWayTypeMappingIndexes.DbTypeIndex[value];
                }
                catch (KeyNotFoundException knfe)
                {
                    // Key Not Found Match
                    throw UtlTrace.TraceException(new TdException(knfe, "TeraTypeDescInvalidType", value.ToString()));
                }

                if (typeDescs != null && typeDescs.Count > 0)
                {
                    // The first entry in the index list wins, so the order of AllSupportedTypes
                    // decides which mapping a DbType selects.
                    _typeDesc = typeDescs[0];
                }
                else
                {
                    throw UtlTrace.TraceException(new TdException("TeraTypeDescInvalidType", value.ToString()));
                }
            }
        }

        /// <summary>
        /// Set/Get the teraType.  Others property values on this object are set based
        /// on the setting of the teraType.
        /// </summary>
        public TdType TdType
        {
            get
            {
                // Look the TeraType setting up the Dictionary and return it to the caller
                return _typeDesc.TdType;
            }
            set
            {
                List<TeraFourWayTypeMapping> typeDescs;

                // if we can find an entry for the user specified type assign that to the internal TypeDesc,
                // otherwise, assign the type to the member DbType value.
                try
                {
                    typeDescs = TeraFourWayTypeMappingIndexes.TdTypeIndex[value];
                }
                catch (KeyNotFoundException knfe)
                {
                    // Key Not Found Match
                    throw UtlTrace.TraceException(new TdException(knfe, "TeraTypeDescInvalidType", value.ToString()));
                }

                if (typeDescs != null && typeDescs.Count > 0)
                {
                    // As for DbType, the first entry for this TdType is chosen, so the order of
                    // the table matters.
                    _typeDesc = typeDescs[0];
                }
                else
                {
                    throw UtlTrace.TraceException(new TdException("TeraTypeDescInvalidType", value.ToString()));
                }
            }
        }

        public TeraType TeraType
        {
            get
            {
                // The nullable form of a type is its base code plus the adjustment, so this value
                // depends on IsNullable as well as on the mapping entry.
                return _typeDesc.TeraType + (ushort)_teraDataTypeAdjustment;
            }
            set
            {
                // convert to baseTeraType -- discard the nullable bit
                TeraType baseTeraType = value & (TeraType)0xFFFE;

                // Look the TeraType setting up the Dictionary and return it to the caller
                List<TeraFourWayTypeMapping> typeDescs;

                // if we can find an entry for the user specified type assign that to the internal TypeDesc,
                // otherwise, assign the type to the member TeraType value.
                try
                {
                    typeDescs = TeraFourWayTypeMappingIndexes.TeraTypeIndex[baseTeraType];
                }
                catch (KeyNotFoundException knfe)
                {
                    // Key Not Found Match
                    throw UtlTrace.TraceException(new TdException(knfe, "TeraTypeDescInvalidType", value.ToString()));
                }

                if (typeDescs != null && typeDescs.Count > 0)
                {
                    _typeDesc = typeDescs[0];
                }
                else
                {
                    throw UtlTrace.TraceException(new TdException("TeraTypeDescInvalidType", value.ToString()));
                }

                // This must come after the lookup, so that an unknown code throws before
                // IsNullable is changed.
                if ((value & TeraType.NullableType) == TeraType.NullableType)
                {
                    IsNullable = true;
                }
                else
                {
                    IsNullable = false;
                }
            }
        }

        /// <summary>
        /// Set/Get the NetType.  Other properties on this object are set based
        /// on the setting of the NetType.
        /// </summary>
        public Type NetType
        {
            get
            {
                // Look the NetType setting up the Dictionary and return it to the caller
                return _typeDesc.NetType;
            }
            set
            {
                List<TeraFourWayTypeMapping> typeDescs = null;

                while (typeDescs == null)
                {
                    // if we can find an entry for the user specified type assign that to the internal TypeDesc,
                    // otherwise, assign the type to the member NetType value.
                    try
                    {
                        // The index is keyed by the hash code of the Type, not by the Type itself,
                        // so a lookup that fails moves on to the base class.
                        typeDescs = TeraFourWayTypeMappingIndexes.NetTypeIndex[value.GetHashCode()];
                    }
                    catch (KeyNotFoundException knfe)
                    {
                        // The search stops, with an exception, when the type's direct base is
                        // object; a type with no mapping of its own can use its nearest mapped
                        // ancestor.
                        if (typeDescs == null && value.BaseType == typeof(object))
                        {
                            // Key Not Found Match
                            throw UtlTrace.TraceException(new TdException(knfe, "TeraTypeDescInvalidType", value.FullName));
                        }

                        // Assigning the base type leaves typeDescs null, so the loop tries again
                        // one level higher.
                        value = value.BaseType;
                    }
                }

                // The loop ends only when a lookup succeeds, so typeDescs is never null here; an
                // empty list still throws.
                if (typeDescs != null && typeDescs.Count > 0)
                {
                    _typeDesc = typeDescs[0];
                }
                else
                {
                    throw UtlTrace.TraceException(new TdException("TeraTypeDescInvalidType", value.FullName));
                }
            }
        }

        /// <summary>
        /// Setgets a value indicating if the TeraType is nullable
        /// </summary>
        public bool IsNullable
        {
            get
            {
                // Only the Null adjustment counts as nullable; any other value reads as not
                // nullable.
                return _teraDataTypeAdjustment == TeraDataTypeAdjustment.Null;
            }
            set
            {
                _teraDataTypeAdjustment = value ? TeraDataTypeAdjustment.Null : TeraDataTypeAdjustment.None;
            }
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Sets the defaults for this structure
        /// </summary>
        public void SetDefaults()
        {
			// Since strings allow transfer of all types with minimal loss of data, we choose
			// String as the default
			this.DbType = DbType.String;

			// Parameter defaults to Nullable
			this.IsNullable = true;
        }

        /// <summary>
        /// Picks the mapping that fits both the .NET type and the DbType; if no entry has that
        /// DbType, the first entry for the .NET type is used.
        /// </summary>
        public void TeraTypeDescTwoWayMapping(Type datatype, DbType dbtype)
        {
            List<TeraFourWayTypeMapping> typeDescs = null;
            while (typeDescs == null)
            {
                // if we can find an entry for the user specified type assign that to the internal TypeDesc,
                // otherwise, assign the type to the member NetType value.
                try
                {
                    // The class hierarchy is searched by hash code in the same way as in the
                    // NetType setter.
                    typeDescs = TeraFourWayTypeMappingIndexes.NetTypeIndex[datatype.GetHashCode()];
                }
                catch (KeyNotFoundException knfe)
                {
                    if (typeDescs == null && datatype.BaseType == typeof(object))
                    {
                        // Key Not Found Match
                        throw UtlTrace.TraceException(new TdException(knfe, "TeraTypeDescInvalidType", datatype.FullName));
                    }
                    datatype = datatype.BaseType;
                }
            }
            // Sort the matching and set the best match 
            List<TeraFourWayTypeMapping> typeDescsDb = new List<TeraFourWayTypeMapping>();
            // Get all the TypeDesc matching to the Dbtype and use that to sort all the matching elements.
            foreach (TeraFourWayTypeMapping tDesc in typeDescs)
            {
                if (dbtype == tDesc.DbType)
                {
                    // Primary DbType entries go to the front and others go to the back, so a
                    // primary match is always preferred over a later non-primary one.
                    if (tDesc.IsDbTypePrimaryMapping)
                    {
                        typeDescsDb.Insert(0, tDesc);
                    }
                    else
                    {
                        typeDescsDb.Add(tDesc);
                    }
                }
            }
            if (typeDescsDb != null && typeDescsDb.Count > 0)
            {
                _typeDesc = typeDescsDb[0];
            }
            else
            {
                // If no entry has the requested DbType, that DbType is ignored and the first entry
                // for the .NET type is used.
                if (typeDescs.Count > 0)
                {
                    _typeDesc = typeDescs[0];
                }
                else
                {
                    throw UtlTrace.TraceException(new TdException("TeraTypeDescInvalidType", datatype.FullName));
                }
            }
            
        }
        #endregion
    }
}
