using System;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// This class estimates the size of each parcel flavor Kind Message, Kind ParcelInfo(metadata) and Kind Data. This calculation
    /// is needed when exporting large rows for Mulitple statement requests. This class helps in estimating how many multiple 
    /// statement requests can be batched for an export packet while not exceeding the size limitations of parcels, messages and rows.
    /// </summary>
    class TeraMsgSizeCalculator
    {
        WpSessionContext _sessionContext;
        int _overhead = 200;
        int _exportWidth;
        int _messageBodySize;
        int _sqlTextSize;
        int _dataSize;
        int _numberOfParameters;
        const int _parameterDescriptionSize = 8;
        const int _usingRowDescriptorSize = 24;
        const int _usingRowSegmentSize = 62000;
        int _usingRowDescriptorTotalSize;
        int _numberOfDSPMessageSegment;
        /// <summary>
        /// This offset is subtracted from _numberOfDSPMessageSegment as DSP message segment are distributed between data,
        /// metadata, message and usingRowdata parcels and it is
        /// observed that out of 20 message segments available for a DSP message not all are used for a data parcel. 
        /// While calculating the number of multiple statement
        /// request the same number of segments as data parcel are assumed for other parcels which results
        /// in underestimation, which results in sending fewer number of statements than the maximum available. 
        /// This offset is experimental how many more segments are there
        /// when a data spills into a differnt DSP segment. This prevent using large number of segments and spilling 
        /// the data into less used DSP message segments. This helps in improving the performance of usingRowData for
        /// large rows.
        /// </summary>
        int _numberOfDSPMessageSegmentOverhead = 5;
        int _numberOfStatments;
        /// <summary>
        /// Constructor
        /// </summary>
        public TeraMsgSizeCalculator(TdConnection connection)
        {
            _sessionContext = connection.InternalConnection.SessionContext;
            // The export width multiplies every character-based size below, so text and character
            // columns are counted in bytes per character, not in characters.
            _exportWidth = Convert.ToInt32(_sessionContext[WpSessionContext.SessionProperty.ExportUnicode], System.Globalization.CultureInfo.InvariantCulture);
            // The usable segment count is the session limit less the overhead of 5, so a session
            // limit of 5 or less leaves zero or a negative count and the statement estimate in
            // isLimitReached becomes zero or negative.
            _numberOfDSPMessageSegment = (int)_sessionContext[WpSessionContext.SessionLimits.NumberOfDSPSegment] - _numberOfDSPMessageSegmentOverhead;
        }

        /// <summary>
        /// Add a new command's attributes to the calculation of size
        /// </summary>
        /// <param name="command"></param>
        public void AddCommmand(TdCommand command)
        {
            // A null command adds nothing and leaves the statement count unchanged.
            if (command == null)
                return;
            // Each parameter's estimate is added to the data, parameter and statement totals
            // below, so calling this twice for one command counts it twice.
            int dataSize = 0;
            foreach (TdParameter parameter in command.Parameters)
            {
                dataSize += getEstimateParameterSize(parameter);
            }

            _numberOfParameters += command.Parameters.Count;
            _dataSize += dataSize;
            // Each statement's text is counted with 2 extra characters, scaled by the export
            // width; for example, 50 characters at width 2 add 104 bytes.
            _sqlTextSize += (command.CommandText.Length + 2) * _exportWidth;
            // The message body collects 8 bytes per parameter description, the text with its 2
            // extra characters, and the estimated data, so it is always at least the text and data
            // sizes added here.
            _messageBodySize += (command.Parameters.Count * _parameterDescriptionSize) + ((command.CommandText.Length + 2 )* _exportWidth) + dataSize; ;
            _usingRowDescriptorTotalSize += command.Parameters.Count * _usingRowDescriptorSize;
            _numberOfStatments++;
        }

        /// <summary>
        /// Add the parmeter array attributes, this is used when command has a 
        /// parameter array.
        /// </summary>
        /// <param name="command"></param>
        public void AddCommandParameterArray(TdCommand command)
        {
            if (command == null)
                return;
            int dataSize = 0;
            foreach (TdParameter parameter in command.Parameters)
            {
                dataSize += getEstimateParameterSize(parameter);
            }
            _numberOfParameters += command.Parameters.Count;
            _messageBodySize += command.Parameters.Count * _parameterDescriptionSize + dataSize;
            // A parameter array reuses one row shape, so the data size keeps only the largest
            // single row seen rather than a running sum, unlike AddCommmand.
            if (dataSize > _dataSize)
                _dataSize = dataSize;
            // The SQL text is counted once, for the first command added after a Reset, since every
            // row of a parameter array shares the same text; unlike AddCommmand, no 2 characters
            // are added to its length.
            if (_sqlTextSize == 0)
            {
                _sqlTextSize = command.CommandText.Length * _exportWidth;
                _messageBodySize += _sqlTextSize;
            }
        }
        /// <summary>
        /// Returns the size for a parameter of particular type, this is used to deteremine the data size
        /// and message size attributes. It also calcualte the size of variable length strings based on the 
        /// actual length instead of assuming the max length. This is useful when doing insert to a varchar (40000)
        /// type and inserted  value is only 3 characters.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public int getEstimateParameterSize(TdParameter parameter)
        {
            int size = 0;
            switch (parameter.TdType)
            {
                case TdType.Char:
                case TdType.Graphic:
                    size = parameter.Size * _exportWidth;
                    break;
                case TdType.VarChar:
                case TdType.VarGraphic:
                    // The 2 bytes hold the length prefix that comes before the string data.
                    size = 2;  // size of the length textdata of the string
                    // Calculate the length based on the actual length of the variable length string
                    if (parameter.Value == DBNull.Value)
                        size = size + parameter.Size * _exportWidth;
                    else if (parameter.Value is string)
                        size = size + parameter.Value.ToString().Length * _exportWidth;
                    else
                    {
                        // A char array is counted up to its first NUL character, so a padded
                        // buffer is measured by its used part; with no NUL, its full length is
                        // counted.
                        char[] chArray = parameter.Value as char[];
                        if (chArray == null)
                            size = size + parameter.Size * _exportWidth;
                        else
                        {
                            int actualLength = 0;
                            foreach (char ch in chArray)
                            {
                                if (ch == char.MinValue)
                                    break;
                                actualLength++;
                            }
                            size = size + actualLength * _exportWidth;
                        }
                    }
                    break;
                case TdType.Byte:
                    // A byte value is counted at its actual array length; only a null falls back
                    // to the declared Size.
                    if (parameter.Value != DBNull.Value)
                        size = ((byte[])parameter.Value).Length;
                    else
                        size = parameter.Size;
                    break;
                case TdType.ByteInt:
                    size = 1;
                    break;
                case TdType.Date:
                    size = 10 * _exportWidth;
                    break;
                case TdType.Decimal:
                    // Decimal storage grows with precision: 1-2 digits take 1 byte, 3-4 take 2,
                    // 5-9 take 4, 10-18 take 8, and any other precision, including 0, takes 16.
                    if (parameter.Precision >= 1 && parameter.Precision <= 2)
                        size = 1;
                    else if (parameter.Precision >= 3 && parameter.Precision <= 4)
                        size = 2;
                    else if (parameter.Precision >= 5 && parameter.Precision <= 9)
                        size = 4;
                    else if (parameter.Precision >= 10 && parameter.Precision <= 18)
                        size = 8;
                    else
                        size = 16;
                    break;
                case TdType.Double:
                    size = 8;
                    break;
                case TdType.Integer:
                    size = 4;
                    break;
                case TdType.BigInt:
                    size = 8;
                    break;
                case TdType.SmallInt:
                    size = 2;
                    break;
                case TdType.IntervalDay:
                    size = 5 * _exportWidth;
                    break;
                case TdType.IntervalDayToHour:
                    size = 8 * _exportWidth;
                    break;
                case TdType.IntervalDayToMinute:
                    size = 11 * _exportWidth;
                    break;
                case TdType.IntervalDayToSecond:
                    size = 21 * _exportWidth;
                    break;
                case TdType.IntervalHour:
                    size = 5 * _exportWidth;
                    break;
                case TdType.IntervalHourToMinute:
                    size = 8 * _exportWidth;
                    break;
                case TdType.IntervalHourToSecond:
                    size = 18 * _exportWidth;
                    break;
                case TdType.IntervalMinute:
                    size = 5 * _exportWidth;
                    break;
                case TdType.IntervalMinuteToSecond:
                    size = 15 * _exportWidth;
                    break;
                case TdType.IntervalMonth:
                    size = 5 * _exportWidth;
                    break;
                case TdType.IntervalSecond:
                    size = 12 * _exportWidth;
                    break;
                case TdType.IntervalYear:
                    size = 5 * _exportWidth;
                    break;
                case TdType.IntervalYearToMonth:
                    size = 8 * _exportWidth;
                    break;
                case TdType.Time:
                case TdType.TimeWithZone:
                    size = 15 * _exportWidth;
                    break;
                case TdType.Timestamp:
                case TdType.TimestampWithZone:
                    size = 26 * _exportWidth;
                    break;
                case TdType.VarByte:
                    size = 2;  // length of the string
                    // A null VarByte counts only the 2-byte length prefix, with no data bytes.
                    if (parameter.Value != DBNull.Value)
                        size = size + ((byte[])parameter.Value).Length;
                    break;
                case TdType.PeriodDate:
                    size = 8;
                    break;
                case TdType.PeriodTimestamp:
                    size = 20;
                    break;
                case TdType.PeriodTimestampWithTimeZone:
                    size = 24;
                    break;
                case TdType.PeriodTime:
                    size = 12;
                    break;
                case TdType.PeriodTimeWithTimeZone:
                    size = 16;
                    break;
                // Types not listed fall back to the declared Size, so a parameter left at Size 0
                // adds nothing to the estimate.
                default:
                    size = parameter.Size;
                    break;
            }
            return size;
        }
        /// <summary>
        /// Returns whether inserting another MultipleStatementRequest to export batch will exceed the limits. 
        /// This is calculated based on the parameters, data, message, sql text size of the batch
        /// </summary>
        /// <returns></returns>
        public bool isLimitReached()
        {
            // Only statements added through AddCommmand raise the descriptor total, so batches
            // built from AddCommandParameterArray skip this check and rely only on the session
            // limits below.
            if(_usingRowDescriptorTotalSize > 0)
            {
                // ((62000/(24 * _numberOfParameters + totalssize of datasize( data length of all varbyte varchar functions)) * _numberOfDSPMessageSegment) is the max possible number of sub statements
                //in a multiple statement request for a particular DSP message segments. This assumption presumes there are no other fixed length columns on the insert
                int posibleNumberOfStatement = (_usingRowSegmentSize / (_usingRowDescriptorTotalSize + _dataSize)) * _numberOfDSPMessageSegment;
                if (_numberOfStatments > posibleNumberOfStatement)
                    return true;
            }
            // The uint casts turn each comparison into a uint comparison, so a negative total
            // would wrap to a very large value and count as over the limit.
            if (_numberOfParameters > (uint)_sessionContext[WpSessionContext.SessionLimits.MaxParamsRequest] ||
                (_messageBodySize + _overhead) > (uint)_sessionContext[WpSessionContext.SessionLimits.MaxBytesRequest] ||
                _dataSize > (uint)_sessionContext[WpSessionContext.SessionLimits.MaxDataParcelSize] ||
                _sqlTextSize > (uint)_sessionContext[WpSessionContext.SessionLimits.MaxParcelSize])
                return true;
            return false;
        }

        /// <summary>
        /// Reset the counters
        /// </summary>
        public void Reset()
        {
            // The export width and the segment count are kept across a Reset, since they come from
            // the session and do not depend on the batch.
            _messageBodySize = 0;
            _dataSize = 0;
            _numberOfParameters = 0;
            _sqlTextSize = 0;
            _usingRowDescriptorTotalSize = 0;
            _numberOfStatments = 0;
        }
        #region Accessors
        /// <summary>
        /// Accessor to the Message Body Size
        /// </summary>
        public int MessageBodySize
        {
            get
            {
                return _messageBodySize;
            }
        }
        /// <summary>
        /// Accessor to the Data/UsingData parcel size
        /// </summary>
        public int DataSize
        {
            get
            {
                return _dataSize;
            }
        }
        /// <summary>
        /// Accessor to the Number of Parameters in batch
        /// </summary>
        public int NumberOfParameters
        {
            get
            {
                return _numberOfParameters;
            }
        }
        /// <summary>
        /// Accessor to the Sql Text size
        /// </summary>
        public int SqlTextSize
        {
            get
            {
                return _sqlTextSize;
            }
        }
        #endregion
    }
}
