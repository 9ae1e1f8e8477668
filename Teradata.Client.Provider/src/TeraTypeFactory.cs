/*
 * Maps each TeraType value to a factory that builds the matching TeraTypeBase-derived handler,
 * with one table for values read back from the database and a second table for parameters sent to
 * it. Both tables are built once, during type initialization, and afterwards are only read through
 * TryGetValue in the two GetTeraType overloads. The reading path picks a factory by
 * Metadata.DataType and names the result after the column. GetTeraTypes repeats this for every
 * column and marks which columns start at a fixed position. The sending path forwards ten
 * parameter settings to the chosen factory and gives the result an empty name, and on either path
 * a type with no table entry ends in a TdException.
 */
using System;
using System.Collections.Generic;
using System.Data;


namespace Teradata.Client.Provider
{
    /// <summary>
    /// Every member is static, so callers reach the factories through the class name without
    /// creating an instance.
    /// </summary>
    internal class TeraTypeFactory
    {
        /// <summary>
        /// Lookup table for the reading path, keyed by the column data type reported in Metadata.
        /// Static field initializers run in textual order, so this table is built before
        /// s_sendToDbsFactoryMethods, and both are built during type initialization. If either Init
        /// method threw, for example because Dictionary.Add rejected a key listed twice, the first
        /// use of the class would fail with a TypeInitializationException.
        /// </summary>
        private static readonly Dictionary<TeraType, Func<Metadata, WpSessionContext, TeraTypeBase>> s_receiveFromDbsFactoryMethods = InitReceiveFromDbsFactoryMethods();
        /// <summary>
        /// Lookup table for the sending path, whose values are the private ten-parameter delegate
        /// declared below. Its key set differs from the reading table: only the bare and N names
        /// are registered, plus Deferred and Wrapped keys for the large-object types. A TeraType
        /// that works for reading can therefore still be rejected when it is used as a parameter.
        /// </summary>
        private static readonly Dictionary<TeraType, FuncFactoryMethodToSendParameterToDbs> s_sendToDbsFactoryMethods = InitSendToDbsFactoryMethods();

        /// <summary>
        /// Builds the reading table with a collection initializer, which calls Add for each entry,
        /// so a key listed twice throws instead of overwriting the earlier entry. Each type family
        /// registers five keys, the bare name and its In, InOut, Out and N variants, and all five
        /// point to the same factory. The handler class therefore does not depend on which variant
        /// the metadata reports: TeraType.DECIMALOut and TeraType.DECIMAL both reach
        /// TeraTypeDecimal.CreateInstance.
        /// </summary>
        private static Dictionary<TeraType, Func<Metadata, WpSessionContext, TeraTypeBase>> InitReceiveFromDbsFactoryMethods()
        {
            // Some families share a handler: GRAPHIC uses TeraTypeChar, VARGRAPHIC, LONGVARCHAR
            // and LONGVARGRAPHIC use TeraTypeVarChar, and LONGVARBYTE uses TeraTypeVarByte. The
            // locator families for BLOB, CLOB, XML and JSON have factories separate from their
            // value types. Each CreateInstance is a method group converted to Func<Metadata,
            // WpSessionContext, TeraTypeBase>, so C# picks the overload of that name with this
            // two-parameter shape. A readable type added to the enum needs all five keys here,
            // otherwise GetTeraType(Metadata, WpSessionContext) throws for it.
            return new Dictionary<TeraType, Func<Metadata, WpSessionContext, TeraTypeBase>>()
            {
                {TeraType.DATEInteger,                                  TeraTypeDateInteger.CreateInstance },
                {TeraType.DATEIntegerIn,                                TeraTypeDateInteger.CreateInstance },
                {TeraType.DATEIntegerInOut,                             TeraTypeDateInteger.CreateInstance },
                {TeraType.DATEIntegerOut,                               TeraTypeDateInteger.CreateInstance },
                {TeraType.DATEIntegerN,                                 TeraTypeDateInteger.CreateInstance },

                {TeraType.DATE,                                         TeraTypeDate.CreateInstance },
                {TeraType.DATEIn,                                       TeraTypeDate.CreateInstance },
                {TeraType.DATEInOut,                                    TeraTypeDate.CreateInstance },
                {TeraType.DATEOut,                                      TeraTypeDate.CreateInstance },
                {TeraType.DATEN,                                        TeraTypeDate.CreateInstance },

                {TeraType.TIME,                                         TeraTypeTime.CreateInstance },
                {TeraType.TIMEIn,                                       TeraTypeTime.CreateInstance },
                {TeraType.TIMEInOut,                                    TeraTypeTime.CreateInstance },
                {TeraType.TIMEOut,                                      TeraTypeTime.CreateInstance },
                {TeraType.TIMEN,                                        TeraTypeTime.CreateInstance },

                {TeraType.TIMEWithTZ,                                   TeraTypeTimeWithTimeZone.CreateInstance },
                {TeraType.TIMEWithTZIn,                                 TeraTypeTimeWithTimeZone.CreateInstance },
                {TeraType.TIMEWithTZInOut,                              TeraTypeTimeWithTimeZone.CreateInstance },
                {TeraType.TIMEWithTZOut,                                TeraTypeTimeWithTimeZone.CreateInstance },
                {TeraType.TIMEWithTZN,                                  TeraTypeTimeWithTimeZone.CreateInstance },

                {TeraType.TIMESTAMP,                                    TeraTypeTimestamp.CreateInstance },
                {TeraType.TIMESTAMPIn,                                  TeraTypeTimestamp.CreateInstance },
                {TeraType.TIMESTAMPInOut,                               TeraTypeTimestamp.CreateInstance },
                {TeraType.TIMESTAMPOut,                                 TeraTypeTimestamp.CreateInstance },
                {TeraType.TIMESTAMPN,                                   TeraTypeTimestamp.CreateInstance },

                {TeraType.TIMESTAMPWithTZ,                              TeraTypeTimestampWithTimeZone.CreateInstance },
                {TeraType.TIMESTAMPWithTZIn,                            TeraTypeTimestampWithTimeZone.CreateInstance },
                {TeraType.TIMESTAMPWithTZInOut,                         TeraTypeTimestampWithTimeZone.CreateInstance },
                {TeraType.TIMESTAMPWithTZOut,                           TeraTypeTimestampWithTimeZone.CreateInstance },
                {TeraType.TIMESTAMPWithTZN,                             TeraTypeTimestampWithTimeZone.CreateInstance },

                {TeraType.BLOB,                                         TeraTypeBlob.CreateInstance },
                {TeraType.BLOBIn,                                       TeraTypeBlob.CreateInstance },
                {TeraType.BLOBInOut,                                    TeraTypeBlob.CreateInstance },
                {TeraType.BLOBOut,                                      TeraTypeBlob.CreateInstance },
                {TeraType.BLOBN,                                        TeraTypeBlob.CreateInstance },

                {TeraType.BLOBLocator,                                  TeraTypeBlobLocator.CreateInstance },
                {TeraType.BLOBLocatorIn,                                TeraTypeBlobLocator.CreateInstance },
                {TeraType.BLOBLocatorInOut,                             TeraTypeBlobLocator.CreateInstance },
                {TeraType.BLOBLocatorOut,                               TeraTypeBlobLocator.CreateInstance },
                {TeraType.BLOBLocatorN,                                 TeraTypeBlobLocator.CreateInstance },

                {TeraType.CLOB,                                         TeraTypeClob.CreateInstance },
                {TeraType.CLOBIn,                                       TeraTypeClob.CreateInstance },
                {TeraType.CLOBInOut,                                    TeraTypeClob.CreateInstance },
                {TeraType.CLOBOut,                                      TeraTypeClob.CreateInstance },
                {TeraType.CLOBN,                                        TeraTypeClob.CreateInstance },

                {TeraType.CLOBLocator,                                  TeraTypeClobLocator.CreateInstance },
                {TeraType.CLOBLocatorIn,                                TeraTypeClobLocator.CreateInstance },
                {TeraType.CLOBLocatorInOut,                             TeraTypeClobLocator.CreateInstance },
                {TeraType.CLOBLocatorOut,                               TeraTypeClobLocator.CreateInstance },
                {TeraType.CLOBLocatorN,                                 TeraTypeClobLocator.CreateInstance },

                {TeraType.BYTE,                                         TeraTypeByte.CreateInstance },
                {TeraType.BYTEIn,                                       TeraTypeByte.CreateInstance },
                {TeraType.BYTEInOut,                                    TeraTypeByte.CreateInstance },
                {TeraType.BYTEOut,                                      TeraTypeByte.CreateInstance },
                {TeraType.BYTEN,                                        TeraTypeByte.CreateInstance },

                {TeraType.ByteInt,                                      TeraTypeByteInt.CreateInstance },
                {TeraType.ByteIntIn,                                    TeraTypeByteInt.CreateInstance },
                {TeraType.ByteIntInOut,                                 TeraTypeByteInt.CreateInstance },
                {TeraType.ByteIntOut,                                   TeraTypeByteInt.CreateInstance },
                {TeraType.ByteIntN,                                     TeraTypeByteInt.CreateInstance },

                {TeraType.CHAR,                                         TeraTypeChar.CreateInstance },
                {TeraType.CHARIn,                                       TeraTypeChar.CreateInstance },
                {TeraType.CHARInOut,                                    TeraTypeChar.CreateInstance },
                {TeraType.CHAROut,                                      TeraTypeChar.CreateInstance },
                {TeraType.CHARN,                                        TeraTypeChar.CreateInstance },

                {TeraType.GRAPHIC,                                      TeraTypeChar.CreateInstance },
                {TeraType.GRAPHICIn,                                    TeraTypeChar.CreateInstance },
                {TeraType.GRAPHICInOut,                                 TeraTypeChar.CreateInstance },
                {TeraType.GRAPHICOut,                                   TeraTypeChar.CreateInstance },
                {TeraType.GRAPHICN,                                     TeraTypeChar.CreateInstance },

                {TeraType.DECIMAL,                                      TeraTypeDecimal.CreateInstance  },
                {TeraType.DECIMALIn,                                    TeraTypeDecimal.CreateInstance  },
                {TeraType.DECIMALInOut,                                 TeraTypeDecimal.CreateInstance  },
                {TeraType.DECIMALOut,                                   TeraTypeDecimal.CreateInstance  },
                {TeraType.DECIMALN,                                     TeraTypeDecimal.CreateInstance  },

                {TeraType.NUMBER,                                       TeraTypeNumber.CreateInstance  },
                {TeraType.NUMBERIn,                                     TeraTypeNumber.CreateInstance  },
                {TeraType.NUMBERInOut,                                  TeraTypeNumber.CreateInstance  },
                {TeraType.NUMBEROut,                                    TeraTypeNumber.CreateInstance  },
                {TeraType.NUMBERN,                                      TeraTypeNumber.CreateInstance  },

                {TeraType.DOUBLE,                                       TeraTypeDouble.CreateInstance  },
                {TeraType.DOUBLEIn,                                     TeraTypeDouble.CreateInstance  },
                {TeraType.DOUBLEInOut,                                  TeraTypeDouble.CreateInstance  },
                {TeraType.DOUBLEOut,                                    TeraTypeDouble.CreateInstance  },
                {TeraType.DOUBLEN,                                      TeraTypeDouble.CreateInstance  },

                {TeraType.BIGINT,                                       TeraTypeBigInt.CreateInstance  },
                {TeraType.BIGINTIn,                                     TeraTypeBigInt.CreateInstance  },
                {TeraType.BIGINTInOut,                                  TeraTypeBigInt.CreateInstance  },
                {TeraType.BIGINTOut,                                    TeraTypeBigInt.CreateInstance  },
                {TeraType.BIGINTN,                                      TeraTypeBigInt.CreateInstance  },

                {TeraType.Integer,                                      TeraTypeInt.CreateInstance  },
                {TeraType.IntegerIn,                                    TeraTypeInt.CreateInstance  },
                {TeraType.IntegerInOut,                                 TeraTypeInt.CreateInstance  },
                {TeraType.IntegerOut,                                   TeraTypeInt.CreateInstance  },
                {TeraType.IntegerN,                                     TeraTypeInt.CreateInstance  },

                {TeraType.SmallInt,                                     TeraTypeSmallInt.CreateInstance  },
                {TeraType.SmallIntIn,                                   TeraTypeSmallInt.CreateInstance  },
                {TeraType.SmallIntInOut,                                TeraTypeSmallInt.CreateInstance  },
                {TeraType.SmallIntOut,                                  TeraTypeSmallInt.CreateInstance  },
                {TeraType.SmallIntN,                                    TeraTypeSmallInt.CreateInstance  },

                {TeraType.VARBYTE,                                      TeraTypeVarByte.CreateInstance  },
                {TeraType.VARBYTEIn,                                    TeraTypeVarByte.CreateInstance  },
                {TeraType.VARBYTEInOut,                                 TeraTypeVarByte.CreateInstance  },
                {TeraType.VARBYTEOut,                                   TeraTypeVarByte.CreateInstance  },
                {TeraType.VARBYTEN,                                     TeraTypeVarByte.CreateInstance  },

                {TeraType.LONGVARBYTE,                                  TeraTypeVarByte.CreateInstance  },
                {TeraType.LONGVARBYTEIn,                                TeraTypeVarByte.CreateInstance  },
                {TeraType.LONGVARBYTEInOut,                             TeraTypeVarByte.CreateInstance  },
                {TeraType.LONGVARBYTEOut,                               TeraTypeVarByte.CreateInstance  },
                {TeraType.LONGVARBYTEN,                                 TeraTypeVarByte.CreateInstance  },

                {TeraType.VARCHAR,                                      TeraTypeVarChar.CreateInstance  },
                {TeraType.VARCHARIn,                                    TeraTypeVarChar.CreateInstance  },
                {TeraType.VARCHARInOut,                                 TeraTypeVarChar.CreateInstance  },
                {TeraType.VARCHAROut,                                   TeraTypeVarChar.CreateInstance  },
                {TeraType.VARCHARN,                                     TeraTypeVarChar.CreateInstance  },

                {TeraType.LONGVARCHAR,                                  TeraTypeVarChar.CreateInstance  },
                {TeraType.LONGVARCHARIn,                                TeraTypeVarChar.CreateInstance  },
                {TeraType.LONGVARCHARInOut,                             TeraTypeVarChar.CreateInstance  },
                {TeraType.LONGVARCHAROut,                               TeraTypeVarChar.CreateInstance  },
                {TeraType.LONGVARCHARN,                                 TeraTypeVarChar.CreateInstance  },

                {TeraType.VARGRAPHIC,                                   TeraTypeVarChar.CreateInstance  },
                {TeraType.VARGRAPHICIn,                                 TeraTypeVarChar.CreateInstance  },
                {TeraType.VARGRAPHICInOut,                              TeraTypeVarChar.CreateInstance  },
                {TeraType.VARGRAPHICOut,                                TeraTypeVarChar.CreateInstance  },
                {TeraType.VARGRAPHICN,                                  TeraTypeVarChar.CreateInstance  },

                {TeraType.LONGVARGRAPHIC,                               TeraTypeVarChar.CreateInstance  },
                {TeraType.LONGVARGRAPHICIn,                             TeraTypeVarChar.CreateInstance  },
                {TeraType.LONGVARGRAPHICInOut,                          TeraTypeVarChar.CreateInstance  },
                {TeraType.LONGVARGRAPHICOut,                            TeraTypeVarChar.CreateInstance  },
                {TeraType.LONGVARGRAPHICN,                              TeraTypeVarChar.CreateInstance  },

                {TeraType.PERIODDATE,                                   TeraTypePeriodDate.CreateInstance  },
                {TeraType.PERIODDATEIn,                                 TeraTypePeriodDate.CreateInstance  },
                {TeraType.PERIODDATEInOut,                              TeraTypePeriodDate.CreateInstance  },
                {TeraType.PERIODDATEOut,                                TeraTypePeriodDate.CreateInstance  },
                {TeraType.PERIODDATEN,                                  TeraTypePeriodDate.CreateInstance  },

                {TeraType.PERIODTIMESTAMP,                              TeraTypePeriodTimestamp.CreateInstance  },
                {TeraType.PERIODTIMESTAMPIn,                            TeraTypePeriodTimestamp.CreateInstance  },
                {TeraType.PERIODTIMESTAMPInOut,                         TeraTypePeriodTimestamp.CreateInstance  },
                {TeraType.PERIODTIMESTAMPOut,                           TeraTypePeriodTimestamp.CreateInstance  },
                {TeraType.PERIODTIMESTAMPN,                             TeraTypePeriodTimestamp.CreateInstance  },

                {TeraType.PERIODTIMESTAMPWithTZ,                        TeraTypePeriodTimestampWithTimeZone.CreateInstance  },
                {TeraType.PERIODTIMESTAMPWithTZIn,                      TeraTypePeriodTimestampWithTimeZone.CreateInstance  },
                {TeraType.PERIODTIMESTAMPWithTZInOut,                   TeraTypePeriodTimestampWithTimeZone.CreateInstance  },
                {TeraType.PERIODTIMESTAMPWithTZOut,                     TeraTypePeriodTimestampWithTimeZone.CreateInstance  },
                {TeraType.PERIODTIMESTAMPWithTZN,                       TeraTypePeriodTimestampWithTimeZone.CreateInstance  },

                {TeraType.PERIODTIME,                                   TeraTypePeriodTime.CreateInstance  },
                {TeraType.PERIODTIMEIn,                                 TeraTypePeriodTime.CreateInstance  },
                {TeraType.PERIODTIMEInOut,                              TeraTypePeriodTime.CreateInstance  },
                {TeraType.PERIODTIMEOut,                                TeraTypePeriodTime.CreateInstance  },
                {TeraType.PERIODTIMEN,                                  TeraTypePeriodTime.CreateInstance  },

                {TeraType.PERIODTIMEWithTZ,                             TeraTypePeriodTimeWithTimeZone.CreateInstance  },
                {TeraType.PERIODTIMEWithTZIn,                           TeraTypePeriodTimeWithTimeZone.CreateInstance  },
                {TeraType.PERIODTIMEWithTZInOut,                        TeraTypePeriodTimeWithTimeZone.CreateInstance  },
                {TeraType.PERIODTIMEWithTZOut,                          TeraTypePeriodTimeWithTimeZone.CreateInstance  },
                {TeraType.PERIODTIMEWithTZN,                            TeraTypePeriodTimeWithTimeZone.CreateInstance  },

                {TeraType.IntervalDay,                                  TeraTypeIntervalDay.CreateInstance  },
                {TeraType.IntervalDayIn,                                TeraTypeIntervalDay.CreateInstance  },
                {TeraType.IntervalDayInOut,                             TeraTypeIntervalDay.CreateInstance  },
                {TeraType.IntervalDayOut,                               TeraTypeIntervalDay.CreateInstance  },
                {TeraType.IntervalDayN,                                 TeraTypeIntervalDay.CreateInstance  },

                {TeraType.IntervalDayToHour,                            TeraTypeIntervalDayToHour.CreateInstance  },
                {TeraType.IntervalDayToHourIn,                          TeraTypeIntervalDayToHour.CreateInstance  },
                {TeraType.IntervalDayToHourInOut,                       TeraTypeIntervalDayToHour.CreateInstance  },
                {TeraType.IntervalDayToHourOut,                         TeraTypeIntervalDayToHour.CreateInstance  },
                {TeraType.IntervalDayToHourN,                           TeraTypeIntervalDayToHour.CreateInstance  },

                {TeraType.IntervalDayToMinute,                          TeraTypeIntervalDayToMinute.CreateInstance  },
                {TeraType.IntervalDayToMinuteIn,                        TeraTypeIntervalDayToMinute.CreateInstance  },
                {TeraType.IntervalDayToMinuteInOut,                     TeraTypeIntervalDayToMinute.CreateInstance  },
                {TeraType.IntervalDayToMinuteOut,                       TeraTypeIntervalDayToMinute.CreateInstance  },
                {TeraType.IntervalDayToMinuteN,                         TeraTypeIntervalDayToMinute.CreateInstance  },

                {TeraType.IntervalDayToSecond,                          TeraTypeIntervalDayToSecond.CreateInstance  },
                {TeraType.IntervalDayToSecondIn,                        TeraTypeIntervalDayToSecond.CreateInstance  },
                {TeraType.IntervalDayToSecondInOut,                     TeraTypeIntervalDayToSecond.CreateInstance  },
                {TeraType.IntervalDayToSecondOut,                       TeraTypeIntervalDayToSecond.CreateInstance  },
                {TeraType.IntervalDayToSecondN,                         TeraTypeIntervalDayToSecond.CreateInstance  },

                {TeraType.IntervalHour,                                 TeraTypeIntervalHour.CreateInstance  },
                {TeraType.IntervalHourIn,                               TeraTypeIntervalHour.CreateInstance  },
                {TeraType.IntervalHourInOut,                            TeraTypeIntervalHour.CreateInstance  },
                {TeraType.IntervalHourOut,                              TeraTypeIntervalHour.CreateInstance  },
                {TeraType.IntervalHourN,                                TeraTypeIntervalHour.CreateInstance  },

                {TeraType.IntervalHourToMinute,                         TeraTypeIntervalHourToMinute.CreateInstance  },
                {TeraType.IntervalHourToMinuteIn,                       TeraTypeIntervalHourToMinute.CreateInstance  },
                {TeraType.IntervalHourToMinuteInOut,                    TeraTypeIntervalHourToMinute.CreateInstance  },
                {TeraType.IntervalHourToMinuteOut,                      TeraTypeIntervalHourToMinute.CreateInstance  },
                {TeraType.IntervalHourToMinuteN,                        TeraTypeIntervalHourToMinute.CreateInstance  },

                {TeraType.IntervalHourToSecond,                         TeraTypeIntervalHourToSecond.CreateInstance  },
                {TeraType.IntervalHourToSecondIn,                       TeraTypeIntervalHourToSecond.CreateInstance  },
                {TeraType.IntervalHourToSecondInOut,                    TeraTypeIntervalHourToSecond.CreateInstance  },
                {TeraType.IntervalHourToSecondOut,                      TeraTypeIntervalHourToSecond.CreateInstance  },
                {TeraType.IntervalHourToSecondN,                        TeraTypeIntervalHourToSecond.CreateInstance  },

                {TeraType.IntervalMinute,                               TeraTypeIntervalMinute.CreateInstance  },
                {TeraType.IntervalMinuteIn,                             TeraTypeIntervalMinute.CreateInstance  },
                {TeraType.IntervalMinuteInOut,                          TeraTypeIntervalMinute.CreateInstance  },
                {TeraType.IntervalMinuteOut,                            TeraTypeIntervalMinute.CreateInstance  },
                {TeraType.IntervalMinuteN,                              TeraTypeIntervalMinute.CreateInstance  },

                {TeraType.IntervalMinuteToSecond,                       TeraTypeIntervalMinuteToSecond.CreateInstance  },
                {TeraType.IntervalMinuteToSecondIn,                     TeraTypeIntervalMinuteToSecond.CreateInstance  },
                {TeraType.IntervalMinuteToSecondInOut,                  TeraTypeIntervalMinuteToSecond.CreateInstance  },
                {TeraType.IntervalMinuteToSecondOut,                    TeraTypeIntervalMinuteToSecond.CreateInstance  },
                {TeraType.IntervalMinuteToSecondN,                      TeraTypeIntervalMinuteToSecond.CreateInstance  },

                {TeraType.IntervalSecond,                               TeraTypeIntervalSecond.CreateInstance  },
                {TeraType.IntervalSecondIn,                             TeraTypeIntervalSecond.CreateInstance  },
                {TeraType.IntervalSecondInOut,                          TeraTypeIntervalSecond.CreateInstance  },
                {TeraType.IntervalSecondOut,                            TeraTypeIntervalSecond.CreateInstance  },
                {TeraType.IntervalSecondN,                              TeraTypeIntervalSecond.CreateInstance  },

                {TeraType.IntervalYear,                                 TeraTypeIntervalYear.CreateInstance  },
                {TeraType.IntervalYearIn,                               TeraTypeIntervalYear.CreateInstance  },
                {TeraType.IntervalYearInOut,                            TeraTypeIntervalYear.CreateInstance  },
                {TeraType.IntervalYearOut,                              TeraTypeIntervalYear.CreateInstance  },
                {TeraType.IntervalYearN,                                TeraTypeIntervalYear.CreateInstance  },

                {TeraType.IntervalYearToMonth,                          TeraTypeIntervalYearToMonth.CreateInstance  },
                {TeraType.IntervalYearToMonthIn,                        TeraTypeIntervalYearToMonth.CreateInstance  },
                {TeraType.IntervalYearToMonthInOut,                     TeraTypeIntervalYearToMonth.CreateInstance  },
                {TeraType.IntervalYearToMonthOut,                       TeraTypeIntervalYearToMonth.CreateInstance  },
                {TeraType.IntervalYearToMonthN,                         TeraTypeIntervalYearToMonth.CreateInstance  },

                {TeraType.IntervalMonth,                                TeraTypeIntervalMonth.CreateInstance  },
                {TeraType.IntervalMonthIn,                              TeraTypeIntervalMonth.CreateInstance  },
                {TeraType.IntervalMonthInOut,                           TeraTypeIntervalMonth.CreateInstance  },
                {TeraType.IntervalMonthOut,                             TeraTypeIntervalMonth.CreateInstance  },
                {TeraType.IntervalMonthN,                               TeraTypeIntervalMonth.CreateInstance  },

                {TeraType.XML,                                          TeraTypeXml.CreateInstance  },
                {TeraType.XMLIn,                                        TeraTypeXml.CreateInstance  },
                {TeraType.XMLInOut,                                     TeraTypeXml.CreateInstance  },
                {TeraType.XMLOut,                                       TeraTypeXml.CreateInstance  },
                {TeraType.XMLN,                                         TeraTypeXml.CreateInstance  },

                {TeraType.XMLLOCATOR,                                   TeraTypeXmlLocator.CreateInstance  },
                {TeraType.XMLLOCATORIn,                                 TeraTypeXmlLocator.CreateInstance  },
                {TeraType.XMLLOCATORInOut,                              TeraTypeXmlLocator.CreateInstance  },
                {TeraType.XMLLOCATOROut,                                TeraTypeXmlLocator.CreateInstance  },
                {TeraType.XMLLOCATORN,                                  TeraTypeXmlLocator.CreateInstance  },

                {TeraType.JSON,                                         TeraTypeJson.CreateInstance  },
                {TeraType.JSONIn,                                       TeraTypeJson.CreateInstance  },
                {TeraType.JSONInOut,                                    TeraTypeJson.CreateInstance  },
                {TeraType.JSONOut,                                      TeraTypeJson.CreateInstance  },
                {TeraType.JSONN,                                        TeraTypeJson.CreateInstance  },

                {TeraType.JSONLOCATOR,                                  TeraTypeJsonLocator.CreateInstance  },
                {TeraType.JSONLOCATORIn,                                TeraTypeJsonLocator.CreateInstance  },
                {TeraType.JSONLOCATORInOut,                             TeraTypeJsonLocator.CreateInstance  },
                {TeraType.JSONLOCATOROut,                               TeraTypeJsonLocator.CreateInstance  },
                {TeraType.JSONLOCATORN,                                 TeraTypeJsonLocator.CreateInstance  }

            };
        }

        /// <summary>
        /// Builds the sending table. Only the bare and N keys of each family appear, so a key such
        /// as TeraType.DECIMALIn is not found and the ten-argument GetTeraType throws for it. CLOB,
        /// BLOB, XML and JSON map to the wrapper classes TeraTypeClobWrapper, TeraTypeBlobWrapper,
        /// TeraTypeXmlWrapper and TeraTypeJsonWrapper instead of the classes used for reading. The
        /// locator, LONGVAR and DATEInteger families have no key in this table.
        /// </summary>
        private static Dictionary<TeraType, FuncFactoryMethodToSendParameterToDbs> InitSendToDbsFactoryMethods()
        {
            // Each CreateInstance here converts to FuncFactoryMethodToSendParameterToDbs, so
            // overload resolution selects the ten-parameter overload. One class can therefore
            // serve both tables through two overloads of the same name. The factory receives the
            // TeraType key as its first argument, so one wrapper can serve several keys and still
            // tell them apart. For example, CLOB, CLOBN, CLOBDeferred, CLOBDeferredN, CLOBWrapped
            // and CLOBWrappedN all reach TeraTypeClobWrapper.CreateInstance. Entry order has no
            // effect on lookup.
            return new Dictionary<TeraType, FuncFactoryMethodToSendParameterToDbs>()
            {
                {TeraType.DATE,                                         TeraTypeDate.CreateInstance },
                {TeraType.DATEN,                                        TeraTypeDate.CreateInstance },

                {TeraType.TIMEWithTZ,                                   TeraTypeTimeWithTimeZone.CreateInstance },
                {TeraType.TIMEWithTZN,                                  TeraTypeTimeWithTimeZone.CreateInstance },

                {TeraType.TIME,                                         TeraTypeTime.CreateInstance },
                {TeraType.TIMEN,                                        TeraTypeTime.CreateInstance },

                {TeraType.TIMESTAMPWithTZ,                              TeraTypeTimestampWithTimeZone.CreateInstance },
                {TeraType.TIMESTAMPWithTZN,                             TeraTypeTimestampWithTimeZone.CreateInstance },

                {TeraType.TIMESTAMP,                                    TeraTypeTimestamp.CreateInstance },
                {TeraType.TIMESTAMPN,                                   TeraTypeTimestamp.CreateInstance },

                {TeraType.BYTE,                                         TeraTypeByte.CreateInstance },
                {TeraType.BYTEN,                                        TeraTypeByte.CreateInstance },

                {TeraType.ByteInt,                                      TeraTypeByteInt.CreateInstance },
                {TeraType.ByteIntN,                                     TeraTypeByteInt.CreateInstance },

                {TeraType.CHAR,                                         TeraTypeChar.CreateInstance },
                {TeraType.CHARN,                                        TeraTypeChar.CreateInstance },

                {TeraType.GRAPHIC,                                      TeraTypeChar.CreateInstance },
                {TeraType.GRAPHICN,                                     TeraTypeChar.CreateInstance },

                {TeraType.DECIMAL,                                      TeraTypeDecimal.CreateInstance },
                {TeraType.DECIMALN,                                     TeraTypeDecimal.CreateInstance },

                {TeraType.NUMBER,                                       TeraTypeNumber.CreateInstance  },
                {TeraType.NUMBERN,                                      TeraTypeNumber.CreateInstance  },

                {TeraType.DOUBLE,                                       TeraTypeDouble.CreateInstance  },
                {TeraType.DOUBLEN,                                      TeraTypeDouble.CreateInstance  },

                {TeraType.BIGINT,                                       TeraTypeBigInt.CreateInstance  },
                {TeraType.BIGINTN,                                      TeraTypeBigInt.CreateInstance  },

                {TeraType.Integer,                                      TeraTypeInt.CreateInstance  },
                {TeraType.IntegerN,                                     TeraTypeInt.CreateInstance  },

                {TeraType.SmallInt,                                     TeraTypeSmallInt.CreateInstance  },
                {TeraType.SmallIntN,                                    TeraTypeSmallInt.CreateInstance  },

                {TeraType.PERIODDATE,                                   TeraTypePeriodDate.CreateInstance  },
                {TeraType.PERIODDATEN,                                  TeraTypePeriodDate.CreateInstance  },

                {TeraType.PERIODTIMESTAMP,                              TeraTypePeriodTimestamp.CreateInstance  },
                {TeraType.PERIODTIMESTAMPN,                             TeraTypePeriodTimestamp.CreateInstance  },

                {TeraType.PERIODTIMESTAMPWithTZ,                        TeraTypePeriodTimestampWithTimeZone.CreateInstance  },
                {TeraType.PERIODTIMESTAMPWithTZN,                       TeraTypePeriodTimestampWithTimeZone.CreateInstance  },

                {TeraType.PERIODTIME,                                   TeraTypePeriodTime.CreateInstance  },
                {TeraType.PERIODTIMEN,                                  TeraTypePeriodTime.CreateInstance  },

                {TeraType.PERIODTIMEWithTZ,                             TeraTypePeriodTimeWithTimeZone.CreateInstance  },
                {TeraType.PERIODTIMEWithTZN,                            TeraTypePeriodTimeWithTimeZone.CreateInstance  },

                {TeraType.VARBYTE,                                      TeraTypeVarByte.CreateInstance  },
                {TeraType.VARBYTEN,                                     TeraTypeVarByte.CreateInstance  },

                {TeraType.VARCHAR,                                      TeraTypeVarChar.CreateInstance  },
                {TeraType.VARCHARN,                                     TeraTypeVarChar.CreateInstance  },

                {TeraType.VARGRAPHIC,                                   TeraTypeVarChar.CreateInstance  },
                {TeraType.VARGRAPHICN,                                  TeraTypeVarChar.CreateInstance  },

                {TeraType.CLOB,                                         TeraTypeClobWrapper.CreateInstance  },
                {TeraType.CLOBN,                                        TeraTypeClobWrapper.CreateInstance  },
                {TeraType.CLOBDeferred,                                 TeraTypeClobWrapper.CreateInstance  },
                {TeraType.CLOBDeferredN,                                TeraTypeClobWrapper.CreateInstance  },

                {TeraType.BLOB,                                         TeraTypeBlobWrapper.CreateInstance  },
                {TeraType.BLOBN,                                        TeraTypeBlobWrapper.CreateInstance  },
                {TeraType.BLOBDeferred,                                 TeraTypeBlobWrapper.CreateInstance  },
                {TeraType.BLOBDeferredN,                                TeraTypeBlobWrapper.CreateInstance  },

                {TeraType.XML,                                          TeraTypeXmlWrapper.CreateInstance  },
                {TeraType.XMLN,                                         TeraTypeXmlWrapper.CreateInstance  },
                {TeraType.XMLDeferred,                                  TeraTypeXmlWrapper.CreateInstance  },
                {TeraType.XMLDeferredN,                                 TeraTypeXmlWrapper.CreateInstance  },

                {TeraType.JSON,                                         TeraTypeJsonWrapper.CreateInstance  },
                {TeraType.JSONN,                                        TeraTypeJsonWrapper.CreateInstance  },

                {TeraType.IntervalDay,                                  TeraTypeIntervalDay.CreateInstance  },
                {TeraType.IntervalDayN,                                 TeraTypeIntervalDay.CreateInstance  },

                {TeraType.IntervalDayToHour,                            TeraTypeIntervalDayToHour.CreateInstance  },
                {TeraType.IntervalDayToHourN,                           TeraTypeIntervalDayToHour.CreateInstance  },

                {TeraType.IntervalDayToMinute,                          TeraTypeIntervalDayToMinute.CreateInstance  },
                {TeraType.IntervalDayToMinuteN,                         TeraTypeIntervalDayToMinute.CreateInstance  },

                {TeraType.IntervalDayToSecond,                          TeraTypeIntervalDayToSecond.CreateInstance  },
                {TeraType.IntervalDayToSecondN,                         TeraTypeIntervalDayToSecond.CreateInstance  },

                {TeraType.IntervalHour,                                 TeraTypeIntervalHour.CreateInstance  },
                {TeraType.IntervalHourN,                                TeraTypeIntervalHour.CreateInstance  },

                {TeraType.IntervalHourToMinute,                         TeraTypeIntervalHourToMinute.CreateInstance  },
                {TeraType.IntervalHourToMinuteN,                        TeraTypeIntervalHourToMinute.CreateInstance  },

                {TeraType.IntervalHourToSecond,                         TeraTypeIntervalHourToSecond.CreateInstance  },
                {TeraType.IntervalHourToSecondN,                        TeraTypeIntervalHourToSecond.CreateInstance  },

                {TeraType.IntervalMinute,                               TeraTypeIntervalMinute.CreateInstance  },
                {TeraType.IntervalMinuteN,                              TeraTypeIntervalMinute.CreateInstance  },

                {TeraType.IntervalMinuteToSecond,                       TeraTypeIntervalMinuteToSecond.CreateInstance  },
                {TeraType.IntervalMinuteToSecondN,                      TeraTypeIntervalMinuteToSecond.CreateInstance  },

                {TeraType.IntervalSecond,                               TeraTypeIntervalSecond.CreateInstance  },
                {TeraType.IntervalSecondN,                              TeraTypeIntervalSecond.CreateInstance  },

                {TeraType.IntervalYear,                                 TeraTypeIntervalYear.CreateInstance  },
                {TeraType.IntervalYearN,                                TeraTypeIntervalYear.CreateInstance  },

                {TeraType.IntervalYearToMonth,                          TeraTypeIntervalYearToMonth.CreateInstance  },
                {TeraType.IntervalYearToMonthN,                         TeraTypeIntervalYearToMonth.CreateInstance  },

                {TeraType.IntervalMonth,                                TeraTypeIntervalMonth.CreateInstance  },
                {TeraType.IntervalMonthN,                               TeraTypeIntervalMonth.CreateInstance  },

                {TeraType.CLOBWrapped,             TeraTypeClobWrapper.CreateInstance  },
                {TeraType.CLOBWrappedN,            TeraTypeClobWrapper.CreateInstance  },
                {TeraType.BLOBWrapped,             TeraTypeBlobWrapper.CreateInstance  },
                {TeraType.BLOBWrappedN,            TeraTypeBlobWrapper.CreateInstance  },
                {TeraType.XMLWrapped,              TeraTypeXmlWrapper.CreateInstance  },
                {TeraType.XMLWrappedN,             TeraTypeXmlWrapper.CreateInstance  },
            };
        }

        /// <summary>
        /// Shape every sending-side factory must match: the requested TeraType, size, precision,
        /// scale, an offset, two bool flags, the session context, the parameter direction and the
        /// value. GetTeraType forwards its own arguments in this same order. size and offset are
        /// both int, and the two flags are both bool, so swapping either pair on one side still
        /// compiles but hands each factory the wrong value. The delegate is private, so only this
        /// class creates or invokes such delegates.
        /// </summary>
        private delegate TeraTypeBase FuncFactoryMethodToSendParameterToDbs(
            TeraType teraType, 
            int      size, 
            byte     precision, 
            byte     scale, 
            int      offset, 
            bool     deriveTeraTypeFromDbType, 
            bool     sizeInBytes, 
            WpSessionContext sessionContext, 
            ParameterDirection    direction, 
            object   value);

        /// <summary>
        /// Creates the handler for one column read from the database and is called once per column
        /// by GetTeraTypes. Metadata.DataType selects the factory, which receives the whole
        /// metadata record and the session context. The result's Name is then set to metadata.Name,
        /// overwriting anything the factory assigned. The metadata argument must not be null,
        /// because DataType is read before any check.
        /// </summary>
        public static TeraTypeBase GetTeraType(Metadata metadata, WpSessionContext ctx)
        {
            // Set only in the factory branch; the else branch throws, so by the time Name is
            // assigned this holds the factory's result.
            TeraTypeBase teraType = null;
            // Filled by TryGetValue and meaningful only when TryGetValue returns true.
            Func<Metadata, WpSessionContext, TeraTypeBase> factory;

            // TryGetValue does one lookup and reports whether the key exists. Indexing the
            // dictionary directly would throw KeyNotFoundException for an unregistered type,
            // whereas this branch lets the method raise the provider's own TdException instead.
            if (s_receiveFromDbsFactoryMethods.TryGetValue(metadata.DataType, out factory))
            {
                // The factory decides which concrete subclass to build and how to configure it
                // from the metadata. For example, a DATEIntegerN column yields a
                // TeraTypeDateInteger instance.
                teraType = factory.Invoke(metadata, ctx);
            }
            else
            {
                // UtlTrace.TraceException takes the new TdException and returns an exception,
                // which is thrown here. The string passed to TdException is a message key, not
                // message text. No handler exists in this case, so nothing is named and the caller
                // gets no partial result.
                throw UtlTrace.TraceException(new TdException("TdDataReaderUnsupportedTeraType"));
            }

            // Runs after the factory, so the handler always carries the column name taken from the
            // metadata, whatever the factory set.
            teraType.Name = metadata.Name;

            // Returns the configured handler; the reading path has no code that yields null on its
            // own.
            return teraType;
        }

        /// <summary>
        /// Builds one handler per column, in the order columnsInfo enumerates, and sets
        /// IsFixedPosition on each. The flag rule depends only on the previous column's
        /// IsFixedLength and IsFixedPosition, which is why the column list must be processed in
        /// order in a single pass. If any column has an unsupported type, the exception from
        /// GetTeraType propagates and the partly filled array is discarded.
        /// </summary>
        public static TeraTypeBase[] GetTeraTypes(ICollection<Metadata> columnsInfo, WpSessionContext ctx)
        {
            // Sized from Count before the loop starts. An empty collection gives an empty array
            // and the loop body never runs.
            TeraTypeBase[] teraTypes = new TeraTypeBase[columnsInfo.Count];
            // Starts at -1 and is incremented at the top of each pass, so the first column lands
            // at index 0 and currentPosition - 1 always refers to the column just handled.
            int currentPosition = -1;
            foreach (Metadata metadata in columnsInfo)
            {
                currentPosition++;
                // Each column goes through the single-column overload, so it gets the same
                // unsupported-type exception and the same Name assignment.
                teraTypes[currentPosition] = GetTeraType(metadata, ctx);

                // The first column has nothing before it, so its start position is always known.
                if (currentPosition == 0)
                {
                    teraTypes[currentPosition].IsFixedPosition = true;
                }
                else if (teraTypes[currentPosition - 1].IsFixedLength && teraTypes[currentPosition - 1].IsFixedPosition)
                {
                    // A later column counts as fixed position only when the previous column is
                    // both fixed length and fixed position, so once one column fails, every later
                    // column fails too. Example with lengths fixed, variable, fixed, fixed: the
                    // flags come out true, true, false, false. The second column is still true
                    // because only a fixed-length first column precedes it. The third is false
                    // because it follows a variable-length column, and the fourth is false because
                    // the third is not fixed position.
                    teraTypes[currentPosition].IsFixedPosition = true;
                }
                else
                {
                    // Assigned explicitly so that this rule, rather than any value the factory
                    // set, decides the flag for every column.
                    teraTypes[currentPosition].IsFixedPosition = false;
                }
            }

            // Every slot is filled when this line is reached, because any failure leaves the
            // method through an exception first.
            return teraTypes;
        }

        //Create the TeraType object based on the inputs
        public static TeraTypeBase GetTeraType(TeraType teraType, int size, byte precision, byte scale, int offset, bool deriveTeraTypeFromDbType, bool sizeInBytes, WpSessionContext sessionContext, ParameterDirection direction, object value)
        {
            // Set only in the factory branch; the else branch throws before Name is assigned.
            TeraTypeBase teraTypeBase = null;

            // Filled by TryGetValue and used only when the lookup succeeds.
            FuncFactoryMethodToSendParameterToDbs factoryMethod;
            // Uses the sending table, whose keys differ from the reading table. In, InOut and Out
            // variants, locators and LONGVAR types are all rejected here, even though the reading
            // path accepts them.
            if (s_sendToDbsFactoryMethods.TryGetValue(teraType, out factoryMethod))
            {
                // Forwards all ten arguments unchanged, in the delegate's order and including
                // teraType itself. The factory can then tell apart keys that share it, such as
                // BLOB versus BLOBDeferred, and can use direction and value when building the
                // handler.
                teraTypeBase = factoryMethod.Invoke(teraType,
                    size,
                    precision,
                    scale,
                    offset,
                    deriveTeraTypeFromDbType,
                    sizeInBytes,
                    sessionContext,
                    direction,
                    value);
            }
            else
            {
                // Uses the same message key as the reading path, so an unsupported parameter type
                // produces the same TdException message as an unsupported column type.
                throw UtlTrace.TraceException(new TdException("TdDataReaderUnsupportedTeraType"));
            }

            // Sending-side handlers get an empty name, unlike the reading path, which copies the
            // column name. Any code that needs a name on a parameter handler must set it after
            // this method returns.
            teraTypeBase.Name = string.Empty;

            // Returns the handler built by the registered factory for this TeraType, with its name
            // set to an empty string.
            return teraTypeBase;
        }
    }
}
