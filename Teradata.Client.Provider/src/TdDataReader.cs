namespace Teradata.Client.Provider
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Data;
  using System.Data.Common;
  using System.Globalization;
  using System.IO;
  using System.Runtime.CompilerServices;
  using System.Text;
  using System.Threading;
  using System.Threading.Tasks;
  using System.Xml;

  /// <summary>
  /// Forward-only reader over the result sets returned by a request.
  /// </summary>
  public sealed class TdDataReader : DbDataReader, IDataReader, IDisposable, IDataRecord, ITdDataRecord, IEnumerable
  {
    /// <summary>
    /// Taken around the teardown so that Dispose and a teardown started by the connection's
    /// state-changing event cannot run the cleanup at the same time.
    /// </summary>
    private object _lock;
    private TdConnection _connection;
    private TdCommand _command;
    private Request _request;
    private CommandBehavior _commandBehavior;
    /// <summary>
    /// Decoded from the CommandBehavior flags in the constructor: schema-only readers give metadata
    /// but refuse every row-value call, single-result readers stop after the first result set, and
    /// single-row readers stop after the first row.
    /// </summary>
    private bool _isSchemaOnly;
    private bool _isSingleResult;
    private bool _isSingleRow;
    /// <summary>
    /// Metadata supplied by the caller, indexed by statement number; in schema-only mode with no
    /// request it is the only source of result sets, and otherwise an entry for the current index
    /// takes the place of metadata parsed from the response.
    /// </summary>
    private List<IMetadata> _metadataPcls;
    private bool _disposed;
    /// <summary>
    /// Incremented by every path that tears the reader down; only the caller that raises it to 1
    /// runs the cleanup, so a second Dispose or a late connection event does nothing.
    /// </summary>
    private int _disposing;
    /// <summary>
    /// Set by Cancel; once true, Read returns false and the next NextResult closes the reader.
    /// </summary>
    private bool _cancelPending;
    /// <summary>
    /// Starts at -1 and is incremented for each success parcel examined, or each metadata entry in
    /// schema-only mode, so it counts statements, including those that return no rows, and indexes
    /// _metadataPcls.
    /// </summary>
    private int _resultSetIndex;
    /// <summary>
    /// -1 before the first row of the current result set and 0 on the first row; BindColumns uses
    /// the 0 to decide optimized access and InitializeRead uses the -1 for single-row mode.
    /// </summary>
    private long _recordIndex;
    /// <summary>
    /// Success parcel of the current data-returning statement; its activity count gives HasRows and
    /// RecordsReturned.
    /// </summary>
    private PclSuccess _successPcl;
    private IMetadata _metadataPcl;
    private PclDataInfoX _dataInfoXPcl;
    /// <summary>
    /// Column descriptors of the current result set, taken from the metadata or data-info parcel;
    /// null when no result set is current, which the ordinal checks report as no data.
    /// </summary>
    private TeraTypeBase[] _columns;
    /// <summary>
    /// Parcel holding the bound part of the current row; null before the first Read and between
    /// rows, which AssertCurrentRow reports as no data.
    /// </summary>
    private PclMultipartRecord _multipartRecordPcl;
    private bool _fromStoredProcedure;
    /// <summary>
    /// Inclusive range of ordinals bound to the current parcel; when a column continues into the
    /// next parcel, that parcel's range starts at the same column again.
    /// </summary>
    private uint _startingColumn;
    private uint _lastColumn;
    /// <summary>
    /// Set on the first row when one parcel held every column and the last column has fixed
    /// position and length; later rows then keep the same range and skip recomputing positions.
    /// </summary>
    private bool _optimizedAccess;
    /// <summary>
    /// True when the current statement's activity count is not zero.
    /// </summary>
    private bool _hasRows;
    /// <summary>
    /// Sum of the usable activity counts of every statement read so far, starting at -1 so
    /// RecordsAffected reports -1 when none supplied a count; as a decimal the sum of unsigned
    /// counts cannot overflow the way a long could.
    /// </summary>
    private decimal _recordsAffected;
    /// <summary>
    /// 0 when no async call is running and 1 while one is; changed through AsyncMethodPending so
    /// the change from 0 to 1 is atomic.
    /// </summary>
    private int _asyncMethodPending;
    /// <summary>
    /// Stream or reader last handed out over an inline large object; it reads straight from the
    /// row's parcels, so it is disposed whenever the reader moves to another parcel, row or result
    /// set.
    /// </summary>
    private IDisposable _inlineReader;
    /// <summary>
    /// Mutable struct fields whose methods are called directly on the field, so the open object and
    /// column they hold persist between calls.
    /// </summary>
    private TdBlobCache _tdBlobCache;
    private TdClobCache _tdClobCache;
    private TdXmlCache _tdXmlCache;
    /// <summary>
    /// Kept so the same delegate instance can be removed from the connection during cleanup.
    /// </summary>
    private EventHandler<StateChangingEventArgs> _connectionStateChangingEventHandler;
    /// <summary>
    /// When set, replaces the reported field types and makes GetValue convert each non-null value
    /// whose type differs.
    /// </summary>
    private List<Type> _expectedColumnTypes;
    /// <summary>
    /// Process-wide counter from which each reader takes its trace identifier on first use.
    /// </summary>
    private static int s_objectId;
    private int _objectId;
    /// <summary>
    /// Ordinal of the column behind _inlineReader; -1 until an inline stream is first opened.
    /// </summary>
    private int _inlineColumnOrdinal = -1;

    internal int ObjectId
    {
      get
      {
        // Assigned lazily with an atomic increment, so identifiers differ across threads and start
        // at 1; 0 means none has been taken yet.
        if (_objectId == 0)
        {
          _objectId = Interlocked.Increment(ref s_objectId);
        }
        return _objectId;
      }
    }

    private TdDataReader()
    {
      // -1 marks that no usable count has been seen, so IsDataReturningResultSet replaces it with
      // the first count instead of adding to it.
      _recordsAffected = decimal.MinusOne;
      RecordsAffectedList = new List<ulong>();
      _lock = new object();
      _disposing = 0;
    }

    /// <summary>
    /// Validates the arguments, decodes the behavior flags and then calls NextResult, so a reader
    /// is never returned before its first data-returning result set has been located.
    /// </summary>
    internal TdDataReader(TdConnection connection, TdCommand command, Request request, CommandBehavior cmdBehavior, List<IMetadata> metadataPcls, bool fromStoredProcedure)
      : this()
    {
      if (connection == null)
      {
        throw UtlTrace.TraceException(new ArgumentNullException("connection"));
      }
      if (connection.State != ConnectionState.Open)
      {
        // The request is closed before throwing so it is not left holding the response of a
        // connection that is no longer open.
        request?.Close();
        throw UtlTrace.TraceException(new TdException("TdConnectionNotInOpenState"));
      }
      _command = command ?? throw UtlTrace.TraceException(new ArgumentNullException("command"));
      _isSchemaOnly = (cmdBehavior & CommandBehavior.SchemaOnly) == CommandBehavior.SchemaOnly;
      _isSingleResult = (cmdBehavior & CommandBehavior.SingleResult) == CommandBehavior.SingleResult;
      _isSingleRow = (cmdBehavior & CommandBehavior.SingleRow) == CommandBehavior.SingleRow;
      // A request is required except in schema-only mode, where a non-empty metadata list stands
      // in for it.
      if (request == null && !_isSchemaOnly)
      {
        throw UtlTrace.TraceException(new ArgumentNullException("request"));
      }
      if (request == null)
      {
        if (metadataPcls == null || metadataPcls.Count == 0)
        {
          throw UtlTrace.TraceException(new ArgumentNullException("metadataPcls"));
        }
      }
      _connection = connection;
      _request = request;
      _commandBehavior = cmdBehavior;
      _metadataPcls = metadataPcls;
      // -1 tells NextResult that the request already sits on the first success parcel, so the
      // first call examines it without advancing.
      _resultSetIndex = -1;
      _fromStoredProcedure = fromStoredProcedure;
      // The result is not needed here; when no statement returns rows the reader simply has no
      // columns.
      NextResult();
      // If the connection is no longer open after the first result was read, the request is closed
      // and no handler is registered; otherwise the reader subscribes to the connection's state
      // changes, and a failed subscription also closes the request before rethrowing.
      if (connection.State != ConnectionState.Open)
      {
        request?.Close();
      }
      else
      {
        try
        {
          RegisterForConnectionStateChangingEvent();
        }
        catch
        {
          request?.Close();
          throw;
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      // Only the first caller to raise the counter to 1 runs cleanup; the lock serialises it
      // against OnConnectionStateChanging, which uses the same counter and lock.
      if (Interlocked.Increment(ref _disposing) == 1)
      {
        lock (_lock)
        {
          CleanupDuringDispose(disposing, false);
        }
      }
    }

    public override int FieldCount
    {
      get
      {
        Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Int32 get_FieldCount()", ObjectId);
        AssertNotDisposed();
        // 0 when no result set is current, for example after NextResult returned false.
        int count = _columns == null ? 0 : _columns.Length;
        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Int32 get_FieldCount()", ObjectId, "RETURN_VALUE={0}", count);
        return count;
      }
    }

    public override object this[string name]
    {
      get
      {
        Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "object Item[String name]", ObjectId, "name={0}", name);
        AssertNotDisposed();
        AssertNotSchemaOnly();
        AssertCurrentRow();
        // The name is resolved before any value is read, so an unknown name throws
        // IndexOutOfRangeException without fetching parcels.
        object value = GetValueInternal(GetOrdinalInternal(name));
        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "object Item[String name]", ObjectId, "RETURN_VALUE={0}", value);
        return value;
      }
    }

    public override object this[int ordinal]
    {
      get
      {
        Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Object Item(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
        // Delegates to GetValue, so a SQL null comes back as DBNull.Value and any expected-type
        // conversion applies.
        object value = GetValue(ordinal);
        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Object Item(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value.ToString());
        return value;
      }
    }

    public override bool GetBoolean(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Boolean GetBoolean(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // AssertAll rejects a closed or schema-only reader, no current row, a bad ordinal, a null
      // value and a running async call; AdvanceToColumn then fetches further parcels of the row
      // until this column is bound, and the record parcel converts the value.
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      bool value = _multipartRecordPcl.GetBoolean((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Boolean GetBoolean(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public override byte GetByte(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Byte GetByte(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAll(ordinal);
      // A locator column holds a reference to a large object rather than its bytes, so it cannot
      // be read as one byte.
      if (_columns[ordinal] is TeraTypeLobLocator)
      {
        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", _columns[ordinal].TdType, "System.Byte")));
      }
      AdvanceToColumn(ordinal);
      byte value = _multipartRecordPcl.GetByte((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Byte GetByte(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Int64 GetBytes(Int32 ordinal, Int64 fieldOffset, Byte[] buffer, Int32 bufferOffset, Int32 length)", ObjectId, "i={0} fieldOffset={1} bufferOffset={2} length={3}", ordinal, dataOffset, bufferOffset, length);
      // Validation includes AssertAll, so a null column throws InvalidCastException before
      // anything is fetched.
      ValidateReadParameters(ordinal, dataOffset, buffer, bufferOffset, length);
      AdvanceToColumn(ordinal);
      Type columnType = _columns[ordinal].GetType();
      // Inline BLOB bytes come in the row's parcels and can only be read forward; an offset before
      // the column's current position has already been consumed and cannot be read again.
      if (columnType == typeof(TeraTypeBlob))
      {
        if (dataOffset < _columns[ordinal].Position)
        {
          throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdDataReaderInvalidColumnOrdinalSequence")));
        }
        return GetBytesInternal(ordinal, dataOffset, buffer, bufferOffset, length);
      }
      if (_columns[ordinal] is TeraTypeLobLocator)
      {
        // A BLOB locator is opened through the cached TdBlob, which is reused while reads on the
        // same column move forward, and is then read at the requested offset.
        if (_columns[ordinal] is TeraTypeBlobLocator)
        {
          _tdBlobCache.Cache(this, ordinal, dataOffset);
          // A null buffer asks for the length of the whole value, as on an inline BLOB.
          long bytesRead = buffer == null ? _tdBlobCache.Blob.BaseStream.Length : _tdBlobCache.Blob.BaseStream.Read(dataOffset, buffer, bufferOffset, length);
          Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Int64 GetBytes(Int32 ordinal, Int64 fieldOffset, Byte[] buffer, Int32 bufferOffset, Int32 length)", ObjectId, "RETURN_VALUE={0}", bytesRead);
          return bytesRead;
        }
        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", _columns[ordinal].TdType, "System.Byte[]")));
      }
      // Inline XML cannot be read as bytes.
      if (columnType == typeof(TeraTypeXml))
      {
        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", _columns[ordinal].TdType, "System.Byte[]")));
      }
      // Any other column is copied from the record parcel, which applies the offset within the
      // bound value.
      long count = _multipartRecordPcl.GetBytes((uint)ordinal, dataOffset, buffer, bufferOffset, length);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Int64 GetBytes(Int32 ordinal, Int64 fieldOffset, Byte[] buffer, Int32 bufferOffset, Int32 length)", ObjectId, "RETURN_VALUE={0}", count);
      return count;
    }

    public override char GetChar(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Char GetChar(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      char value = _multipartRecordPcl.GetChar((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Char GetChar(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Int64 GetChars(Int32 ordinal, Int64 fieldOffset, Char[] buffer, Int32 bufferOffset, Int32 length)", ObjectId, "i={0} fieldOffset={1} bufferOffset={2} length={3}", ordinal, dataOffset, bufferOffset, length);
      // Same argument checks as GetBytes, including AssertAll, so null columns and out-of-range
      // buffer positions are refused first.
      ValidateReadParameters(ordinal, dataOffset, buffer, bufferOffset, length);
      AdvanceToColumn(ordinal);
      int charsRead = 0;
      TeraTypeClob clob = _columns[ordinal] as TeraTypeClob;
      if (clob != null)
      {
        // UnitPosition counts characters already consumed; reading before it is out of sequence
        // because those parcels are gone.
        if (dataOffset < clob.UnitPosition)
        {
          throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdDataReaderInvalidColumnOrdinalSequence")));
        }
        // An inline CLOB may be split across parcels: each pass binds the parcel holding
        // dataOffset, copies what it holds and moves both offsets on by the count. It stops at
        // length characters, when the value has no bytes left, or after one pass with a null
        // buffer. Example: length 100 with 60 characters in this parcel copies 60, advances to
        // offset+60, fetches the next parcel and copies 40, returning 100.
        do
        {
          AdvanceToColumn(ordinal, dataOffset, false);
          int count = (int)_multipartRecordPcl.GetChars((uint)ordinal, dataOffset, buffer, bufferOffset, length - charsRead);
          charsRead += count;
          if (buffer == null || clob.BytesRemaining == 0)
          {
            break;
          }
          dataOffset += count;
          bufferOffset += count;
        } while (charsRead < length);
      }
      else if (_columns[ordinal] is TeraTypeClobLocator)
      {
        // A CLOB locator is read through the cached TdClob; a null buffer returns the whole
        // value's length in characters.
        _tdClobCache.Cache(this, ordinal, dataOffset);
        charsRead = (int)(buffer == null ? _tdClobCache.Clob.Length : _tdClobCache.Clob.Read(dataOffset, buffer, bufferOffset, length));
      }
      else if (_columns[ordinal] is TeraTypeXmlLocator)
      {
        // An XML locator is read at the offset through the cached TdXml.
        _tdXmlCache.Cache(this, ordinal, dataOffset);
        charsRead = (int)_tdXmlCache.Xml.Read(dataOffset, buffer, bufferOffset, length);
      }
      else
      {
        // Any other column is copied from the record parcel.
        charsRead = (int)_multipartRecordPcl.GetChars((uint)ordinal, dataOffset, buffer, bufferOffset, length);
      }
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Int64 GetChars(Int32 ordinal, Int64 fieldOffset, Char[] buffer, Int32 bufferOffset, Int32 length)", ObjectId, "RETURN_VALUE={0}", charsRead);
      return charsRead;
    }

    public override string GetDataTypeName(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "String GetDataTypeName(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertNotDisposed();
      AssertValidColumnOrdinal(ordinal);
      AssertNoAsyncMethodPending();
      // With expected types set, reports the CLR name of the expected type; otherwise the name of
      // the column's TdType enum member.
      string name = _expectedColumnTypes != null ? _expectedColumnTypes[ordinal].Name : Enum.GetName(typeof(TdType), _columns[ordinal].TdType);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "String GetDataTypeName(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", name);
      return name;
    }

    public override DateTime GetDateTime(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "DateTime GetDateTime(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      DateTime value = _multipartRecordPcl.GetDateTime((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "DateTime GetDateTime(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public override decimal GetDecimal(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Decimal GetDecimal(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      decimal value = _multipartRecordPcl.GetDecimal((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Decimal GetDecimal(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public override double GetDouble(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Double GetDouble(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      double value = _multipartRecordPcl.GetDouble((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Double GetDouble(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public override Type GetFieldType(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Type GetFieldType(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertNotDisposed();
      AssertValidColumnOrdinal(ordinal);
      AssertNoAsyncMethodPending();
      // With expected types set, reports the expected type rather than the column's own CLR type,
      // matching what GetValue then returns.
      Type type = _expectedColumnTypes != null ? _expectedColumnTypes[ordinal] : _columns[ordinal].NetType;
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Type GetFieldType(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", type);
      return type;
    }

    public override float GetFloat(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Single GetFloat(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      // Read as a double and narrowed, so digits beyond float precision are lost and magnitudes
      // beyond float range become infinity.
      float value = (float)_multipartRecordPcl.GetDouble((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Single GetFloat(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public override Guid GetGuid(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Guid GetGuid(Int32 ordinal)", ObjectId, "i={0}", ordinal);
      // No column type converts to Guid; the checks still run first, so a closed reader, missing
      // row or null value reports that error instead.
      AssertAll(ordinal);
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDataReaderCannotConvert", "Guid")));
    }

    public override short GetInt16(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Int16 GetInt16(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      short value = _multipartRecordPcl.GetInt16((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Int16 GetInt16(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public override int GetInt32(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Int32 GetInt32(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      int value = _multipartRecordPcl.GetInt32((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Int32 GetInt32(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public override long GetInt64(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Int64 GetInt64(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      long value = _multipartRecordPcl.GetInt64((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Int64 GetInt64(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public override string GetName(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "String GetName(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertNotDisposed();
      AssertValidColumnOrdinal(ordinal);
      AssertNoAsyncMethodPending();
      string name = _columns != null ? _columns[ordinal].Name : string.Empty;
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "String GetName(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", name);
      return name;
    }

    public override int GetOrdinal(string name)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Int32 GetOrdinal(String name)", ObjectId, "name={0}", name);
      AssertNotDisposed();
      AssertNotSchemaOnly();
      AssertNoAsyncMethodPending();
      // The exact-then-case-insensitive lookup is done by GetOrdinalInternal; only disposal,
      // schema-only mode and a running async call are checked, not the current row.
      int ordinal = GetOrdinalInternal(name);
      Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "TdDataReader", "Int32 GetOrdinalInternal(String name)", ObjectId, "RETURN_VALUE={0}", ordinal);
      return ordinal;
    }

    public override string GetString(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "String GetString(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      string value;
      // Inline CLOB text is gathered in chunks; CLOB and XML locators are opened, read whole and
      // disposed; every other type is converted by the record parcel.
      if (_columns[ordinal] is TeraTypeClob)
      {
        value = GetClobAsStringBuilder(ordinal).ToString();
      }
      else if (_columns[ordinal] is TeraTypeClobLocator)
      {
        using (TdClob clob = GetTdClob(ordinal))
        {
          value = clob.GetString();
        }
      }
      else if (_columns[ordinal] is TeraTypeXmlLocator)
      {
        using (TdXml xml = GetTdXml(ordinal))
        {
          value = xml.Value;
        }
      }
      else
      {
        value = _multipartRecordPcl.GetString((uint)ordinal);
      }
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "String GetString(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    /// <summary>
    /// Whole-value variant of GetChars, built the same way as GetString but returning an array.
    /// </summary>
    public char[] GetChars(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Char[] GetChars(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      char[] value;
      if (_columns[ordinal] is TeraTypeClob)
      {
        StringBuilder text = GetClobAsStringBuilder(ordinal);
        value = new char[text.Length];
        text.CopyTo(0, value, 0, text.Length);
      }
      else if (_columns[ordinal] is TeraTypeClobLocator)
      {
        using (TdClob clob = GetTdClob(ordinal))
        {
          value = new char[clob.Length];
          // The array is sized from the locator's length before reading; a shorter read is
          // reported as an error instead of returning a partly filled array.
          if (clob.Read(0L, value, 0, (int)clob.Length) != clob.Length)
          {
            throw UtlTrace.TraceException(new TdException("TdDataReaderLobTooShort"));
          }
        }
      }
      else if (_columns[ordinal] is TeraTypeXmlLocator)
      {
        using (TdXml xml = GetTdXml(ordinal))
        {
          value = xml.Value.ToCharArray();
        }
      }
      else
      {
        value = _multipartRecordPcl.GetChars((uint)ordinal);
      }
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Char[] GetChars(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public override object GetValue(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Object GetValue(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      object value = GetValueInternal(ordinal);
      // Conversion runs only for non-null values whose runtime type differs from the expected one;
      // for example a value read as Int16 with an expected type of Int32 is widened through
      // Convert.ChangeType with the invariant culture.
      if (_expectedColumnTypes != null && !(value is DBNull) && value.GetType() != _expectedColumnTypes[ordinal])
      {
        value = ChangeType(value, _expectedColumnTypes[ordinal]);
      }
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Object GetValue(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public override int GetValues(object[] values)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Int32 GetValues(Object[] values)", ObjectId, "values.Length={0}", values == null ? "NULL" : values.Length.ToString(CultureInfo.InvariantCulture));
      AssertNotDisposed();
      AssertNotSchemaOnly();
      AssertCurrentRow();
      AssertNoAsyncMethodPending();
      // Null array is refused after the state checks, so a closed reader reports being closed
      // first.
      if (values == null)
      {
        throw UtlTrace.TraceException(new ArgumentNullException("values"));
      }
      if (_columns == null)
      {
        return 0;
      }
      int count = 0;
      // Fills as many slots as both the row and the array allow, in ascending ordinal order as the
      // forward-only rule requires; 5 columns into a 3-slot array fill ordinals 0 to 2 and return
      // 3. An IndexOutOfRangeException for one column is traced, its slot is left as it was, and
      // it is still counted.
      for (; count < _columns.Length && count < values.Length; count++)
      {
        try
        {
          values[count] = GetValueInternal(count);
        }
        catch (IndexOutOfRangeException ex)
        {
          UtlTrace.TraceException(ex);
        }
      }
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Int32 GetValues(Object[] values)", ObjectId, "RETURN_VALUE={0}", count);
      return count;
    }

    public override bool IsDBNull(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Boolean IsDBNull(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Reads the column's null flag without calling AdvanceToColumn, so no parcels are fetched;
      // on each row's first parcel BindColumns passes every column to SetNullIndicator.
      AssertAllButDBNull(ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Boolean IsDBNull(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", _columns[ordinal].IsNull);
      return _columns[ordinal].IsNull;
    }

    public override Task<bool> IsDBNullAsync(int ordinal, CancellationToken cancellationToken)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Boolean IsDBNullAsync(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      // Answered at once and returned as an already completed task; unlike the other async methods
      // it does not set the pending flag.
      TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>();
      completion.SetResult(_columns[ordinal].IsNull);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Boolean IsDBNullAsync(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", _columns[ordinal].IsNull);
      return completion.Task;
    }

    IDataReader IDataRecord.GetData(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "IDataReader IDataRecord.GetData(Int32 ordinal)", ObjectId);
      AssertAll(ordinal);
      // Nested readers are not supported; the checks still run first so their errors take
      // precedence.
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDataReaderCannotConvert", "IDataReader")));
    }

    public override int Depth
    {
      get
      {
        Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Int32 get_Depth()", ObjectId);
        AssertNotDisposed();
        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Int32 get_Depth()", ObjectId, "RETURN_VALUE={0}", 0);
        // Always 0, as results are never nested.
        return 0;
      }
    }

    public override bool HasRows
    {
      get
      {
        Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Boolean get_HasRows()", ObjectId);
        AssertNotDisposed();
        AssertNoAsyncMethodPending();
        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Boolean get_HasRows()", ObjectId, "RETURN_VALUE={0}", _hasRows);
        // Reflects the current result set only; PrepareForNextResult resets it to false when
        // moving on.
        return _hasRows;
      }
    }

    public override bool IsClosed
    {
      get
      {
        Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Boolean get_IsClosed()", ObjectId);
        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Boolean get_IsClosed()", ObjectId, "RETURN_VALUE={0}", _disposed);
        // Reports _disposed, which the cleanup sets last, so it also turns true when the
        // connection closes under the reader.
        return _disposed;
      }
    }

    public int RecordsReturned
    {
      get
      {
        Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Int32 get_RecordsAffected()", ObjectId);
        int count;
        // Rows in the current result set from its success parcel's activity count; 0 when closed,
        // when no result set is current or when it has no rows. A count beyond int range returns
        // int.MaxValue and raises an info message on the connection, so 3,000,000,000 rows gives
        // 2,147,483,647.
        if (_disposed || _successPcl == null)
        {
          count = 0;
        }
        else if (_hasRows)
        {
          if (_successPcl.ActivityCount > int.MaxValue)
          {
            count = int.MaxValue;
            TdErrorCollection errors = new TdErrorCollection();
            errors.Add(new TdError("RecordsReturnedOverflow", new object[] { _successPcl.ActivityCount }));
            _connection.OnInfoMessage(new TdInfoMessageEventArgs(errors));
          }
          else
          {
            count = (int)_successPcl.ActivityCount;
          }
        }
        else
        {
          count = 0;
        }
        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Int32 get_RecordsAffected()", ObjectId, "RETURN_VALUE={0}", count);
        return count;
      }
    }

    public long RecordsReturned64
    {
      get
      {
        Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Int32 get_RecordsReturned64()", ObjectId);
        long count;
        // 64-bit variant of RecordsReturned; the count is clamped to long.MaxValue with the same
        // info message when it does not fit.
        if (_disposed || _successPcl == null)
        {
          count = 0L;
        }
        else if (_hasRows)
        {
          if (_successPcl.ActivityCount > long.MaxValue)
          {
            count = long.MaxValue;
            TdErrorCollection errors = new TdErrorCollection();
            errors.Add(new TdError("RecordsReturnedOverflow", new object[] { _successPcl.ActivityCount }));
            _connection.OnInfoMessage(new TdInfoMessageEventArgs(errors));
          }
          else
          {
            count = (long)_successPcl.ActivityCount;
          }
        }
        else
        {
          count = 0L;
        }
        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Int32 get_RecordsReturned64()", ObjectId, "RETURN_VALUE={0}", count);
        return count;
      }
    }

    public override int RecordsAffected
    {
      get
      {
        int count;
        // Total over every statement read so far, not only the current one, so it grows as
        // NextResult moves on; -1 when no statement reported a usable count, and clamped to
        // int.MaxValue with an info message on overflow.
        if (_recordsAffected > int.MaxValue)
        {
          count = int.MaxValue;
          TdErrorCollection errors = new TdErrorCollection();
          errors.Add(new TdError("RecordsAffectedOverflow", new object[] { _recordsAffected }));
          _connection.OnInfoMessage(new TdInfoMessageEventArgs(errors));
        }
        else
        {
          count = (int)_recordsAffected;
        }
        return count;
      }
    }

    /// <summary>
    /// Each usable activity count in statement order, alongside the running total in
    /// _recordsAffected.
    /// </summary>
    internal List<ulong> RecordsAffectedList { get; private set; }

    public long RecordsAffected64
    {
      get
      {
        long count;
        // 64-bit variant of RecordsAffected with the same -1 default and clamping at
        // long.MaxValue.
        if (_recordsAffected > long.MaxValue)
        {
          count = long.MaxValue;
          TdErrorCollection errors = new TdErrorCollection();
          errors.Add(new TdError("RecordsAffectedOverflow", new object[] { _recordsAffected }));
          _connection.OnInfoMessage(new TdInfoMessageEventArgs(errors));
        }
        else
        {
          count = (long)_recordsAffected;
        }
        return count;
      }
    }

    public override void Close()
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "void Close()", ObjectId);
      // DbDataReader.Dispose calls Dispose(true), so Close and Dispose share the once-only
      // teardown.
      base.Dispose();
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "void Close()", ObjectId);
    }

    public override DataTable GetSchemaTable()
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "DataTable GetSchemaTable()", ObjectId);
      AssertNotDisposed();
      AssertNoAsyncMethodPending();
      // With no current result set the method returns null rather than an empty table.
      if (_columns != null)
      {
        DataTable schemaTable = null;
        DataTable result = null;
        try
        {
          // Standard schema columns first, then provider columns; every row is built with this
          // fixed set so consumers can index by name.
          schemaTable = new DataTable
          {
            Locale = CultureInfo.InvariantCulture,
            MinimumCapacity = _columns.Length,
            TableName = "Schema Table"
          };
          schemaTable.Columns.Add(SchemaTableColumn.ColumnName, typeof(string));
          schemaTable.Columns.Add(SchemaTableColumn.ColumnOrdinal, typeof(int));
          schemaTable.Columns.Add(SchemaTableColumn.ColumnSize, typeof(int));
          schemaTable.Columns.Add(SchemaTableColumn.NumericPrecision, typeof(short));
          schemaTable.Columns.Add(SchemaTableColumn.NumericScale, typeof(short));
          schemaTable.Columns.Add(SchemaTableColumn.DataType, typeof(Type));
          schemaTable.Columns.Add(SchemaTableColumn.ProviderType, typeof(int));
          schemaTable.Columns.Add(SchemaTableColumn.IsLong, typeof(bool));
          schemaTable.Columns.Add(SchemaTableColumn.AllowDBNull, typeof(bool));
          schemaTable.Columns.Add(SchemaTableOptionalColumn.IsReadOnly, typeof(bool));
          schemaTable.Columns.Add(SchemaTableOptionalColumn.IsRowVersion, typeof(bool));
          schemaTable.Columns.Add(SchemaTableColumn.IsUnique, typeof(bool));
          schemaTable.Columns.Add(SchemaTableColumn.IsKey, typeof(bool));
          schemaTable.Columns.Add(SchemaTableOptionalColumn.IsAutoIncrement, typeof(bool));
          schemaTable.Columns.Add(SchemaTableColumn.BaseSchemaName, typeof(string));
          schemaTable.Columns.Add(SchemaTableOptionalColumn.BaseCatalogName, typeof(string));
          schemaTable.Columns.Add(SchemaTableColumn.BaseTableName, typeof(string));
          schemaTable.Columns.Add(SchemaTableColumn.BaseColumnName, typeof(string));
          schemaTable.Columns.Add("Title", typeof(string));
          schemaTable.Columns.Add("Format", typeof(string));
          schemaTable.Columns.Add(SchemaTableOptionalColumn.ProviderSpecificDataType, typeof(Type));
          schemaTable.Columns.Add(SchemaTableColumn.IsAliased, typeof(bool));
          schemaTable.Columns.Add(SchemaTableColumn.IsExpression, typeof(bool));
          schemaTable.Columns.Add("IsIdentity", typeof(bool));
          schemaTable.Columns.Add("TemporalType", typeof(byte));
          schemaTable.Columns.Add("ColumnInfo", typeof(string));
          schemaTable.Columns.Add(SchemaTableOptionalColumn.DefaultValue, typeof(string));
          schemaTable.Columns.Add("UDTName", typeof(string));
          schemaTable.Columns.Add("UDTType", typeof(byte));
          schemaTable.Columns.Add("CharacterSet", typeof(byte));
          schemaTable.Columns.Add("ServerDataType", typeof(string));
          for (int i = 0; i < _columns.Length; i++)
          {
            DataRow row = schemaTable.NewRow();
            // Details come from the statement metadata entry at the same ordinal; when that entry
            // is null only the ordinal and the type columns are filled.
            Metadata column = _metadataPcl.StatementMetadata.Columns[i];
            if (column != null)
            {
              row[SchemaTableColumn.ColumnName] = column.Name;
              row[SchemaTableColumn.ColumnSize] = (int)column.Size;
              row[SchemaTableColumn.NumericPrecision] = column.Precision;
              row[SchemaTableColumn.NumericScale] = column.Scale;
              row[SchemaTableColumn.IsLong] = column.IsLong;
              row[SchemaTableColumn.AllowDBNull] = column.MayBeNull.GetValueOrDefault();
              row[SchemaTableOptionalColumn.IsReadOnly] = column.IsReadOnly;
              row[SchemaTableOptionalColumn.IsRowVersion] = false;
              row[SchemaTableColumn.IsUnique] = column.IsUnique.GetValueOrDefault();
              row[SchemaTableColumn.IsKey] = column.IsKey.GetValueOrDefault();
              row[SchemaTableOptionalColumn.IsAutoIncrement] = column.IsAutoIncrement;
              row[SchemaTableColumn.BaseSchemaName] = column.DatabaseName;
              // A catalog named TD_LOCAL is reported as null unless the connection's
              // UseLocalCatalog is set.
              row[SchemaTableOptionalColumn.BaseCatalogName] = !_connection.UseLocalCatalog && column.CatalogName == "TD_LOCAL" ? null : column.CatalogName;
              row[SchemaTableColumn.BaseTableName] = column.TableOrProcedureName;
              // The base column name falls back to the result name when the column has no
              // underlying column or parameter name.
              row[SchemaTableColumn.BaseColumnName] = column.ColumnOrParameterName ?? column.Name;
              row["Title"] = column.Title;
              row["Format"] = column.Format;
              // A column counts as aliased when it has an AS clause name.
              row[SchemaTableColumn.IsAliased] = column.AsClauseName != null;
              row[SchemaTableColumn.IsExpression] = column.IsExpression.GetValueOrDefault();
              row["IsIdentity"] = column.IsIdentityColumn.GetValueOrDefault();
              row["TemporalType"] = (byte)column.TemporalType;
              row["ColumnInfo"] = column.ColumnInfo;
              row[SchemaTableOptionalColumn.DefaultValue] = column.DefaultValue;
              row["UDTName"] = column.FullyQualifiedUdtName;
              // UDTType and CharacterSet stay DBNull when the code is 0.
              if (column.UdtIndicator != 0)
              {
                row["UDTType"] = column.UdtIndicator;
              }
              if (column.CharacterSetCode != 0)
              {
                row["CharacterSet"] = column.CharacterSetCode;
              }
              row["ServerDataType"] = column.ServerDataType.ToFriendlyString();
            }
            row[SchemaTableColumn.ColumnOrdinal] = i;
            // Type columns come from the bound descriptors, so they are filled even when the
            // metadata entry is null.
            row[SchemaTableColumn.DataType] = _columns[i].NetType;
            row[SchemaTableColumn.ProviderType] = _columns[i].TdType;
            row[SchemaTableOptionalColumn.ProviderSpecificDataType] = _columns[i].ProviderSpecificType;
            schemaTable.Rows.Add(row);
          }
          Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "DataTable GetSchemaTable()", ObjectId, "RETURN_VALUE=\\r\\n{0}", UtlTrace.ToString(schemaTable));
          result = schemaTable;
          // Clearing the local hands ownership to result, so the finally block disposes the table
          // only when building it failed part-way.
          schemaTable = null;
        }
        finally
        {
          schemaTable?.Dispose();
        }
        return result;
      }
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "DataTable GetSchemaTable()", ObjectId, "RETURN_VALUE=null");
      return null;
    }

    public override bool NextResult()
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Boolean NextResult()", ObjectId);
      AssertNotDisposed();
      AssertConnected();
      AssertNoAsyncMethodPending();
      // Clears the current row, bindings, cached large objects and any open inline reader, so
      // nothing from the previous result set can be read after moving on.
      PrepareForNextResult();
      bool haveResult = false;
      try
      {
        if (_request != null)
        {
          // Returns false for a pending cancel, which also closes the reader, or when SingleResult
          // forbids another result set.
          if (IsCancelPendingOrInvalidBehavior())
          {
            haveResult = false;
          }
          else
          {
            bool endOfResults = false;
            // Skips statements that return no rows: each pass moves the request to the next
            // success parcel, except on the first call when it is already there, and examines it.
            // For an update followed by a select, the first pass adds the update's count and
            // continues, and the second stops at the select.
            do
            {
              if (_resultSetIndex != -1 && !_request.NextResultSet(false))
              {
                endOfResults = true;
                break;
              }
            } while (!IsDataReturningResultSet());
            haveResult = !endOfResults;
          }
        }
        else
        {
          // Schema-only mode without a request steps through the caller's metadata list instead.
          haveResult = ProcessMetadata();
        }
        if (haveResult)
        {
          // Columns are bound only when a result set was found, so _columns stays null after the
          // last one.
          InitColumnBindings();
        }
      }
      catch
      {
        // On failure the result-set state is cleared so the reader does not report columns of a
        // result set it failed to load.
        _successPcl = null;
        _metadataPcl = null;
        _columns = null;
        throw;
      }
      finally
      {
        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Boolean NextResult()", ObjectId, "RETURN_VALUE={0}", haveResult);
      }
      return haveResult;
    }

    public override Task<bool> NextResultAsync(CancellationToken cancellationToken)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Task<Boolean> NextResultAsync()", ObjectId);
      AssertNotDisposed();
      AssertConnected();
      // Setting the flag before starting the task makes any overlapping async call throw, and sync
      // calls throw, until the task's finally block clears it.
      AsyncMethodPending = true;
      Task<bool> task = NextResultInternalAsync(cancellationToken);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Task<Boolean> NextResultAsync()", ObjectId);
      return task;
    }

    public override bool Read()
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Boolean Read()", ObjectId);
      AssertNotDisposed();
      AssertConnected();
      AssertNoAsyncMethodPending();
      // Releases the previous row and decides whether another row may be read at all.
      bool moreRows = InitializeRead();
      if (moreRows)
      {
        // On true the request's current parcel is the new row's first multipart-record parcel.
        moreRows = _request.NextRow();
        if (moreRows)
        {
          _multipartRecordPcl = (PclMultipartRecord)_request.GetParcel();
          _recordIndex++;
          // Binds only the columns this parcel carries; later columns are bound on demand by
          // AdvanceToColumn.
          BindColumns(true);
        }
      }
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Boolean Read()", ObjectId, "RETURN_VALUE={0}", moreRows);
      return moreRows;
    }

    public override Task<bool> ReadAsync(CancellationToken cancellationToken)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Task<Boolean> ReadAsync()", ObjectId);
      AssertNotDisposed();
      AssertConnected();
      AsyncMethodPending = true;
      Task<bool> task = ReadInternalAsync(cancellationToken);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Task<Boolean> ReadAsync()", ObjectId);
      return task;
    }

    public override IEnumerator GetEnumerator()
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "IEnumerator GetEnumerator()", ObjectId);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "IEnumerator GetEnumerator()", ObjectId);
      // Passes whether CloseConnection was requested as DbEnumerator's closeReader argument, so
      // the enumerator closes the reader at the end only then, and closing the reader closes the
      // connection through the cleanup.
      return new DbEnumerator(this, (_commandBehavior & CommandBehavior.CloseConnection) == CommandBehavior.CloseConnection);
    }

    public override Type GetProviderSpecificFieldType(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Type GetProviderSpecificFieldType(Int32 i)", ObjectId, "i={0}", ordinal);
      AssertNotDisposed();
      AssertValidColumnOrdinal(ordinal);
      AssertNoAsyncMethodPending();
      // Provider types come from the column descriptors; expected types do not apply here.
      Type type = _columns[ordinal].ProviderSpecificType;
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Type GetProviderSpecificFieldType(Int32 i)", ObjectId, "RETURN_VALUE={0}", type);
      return type;
    }

    public override object GetProviderSpecificValue(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Object GetProviderSpecificValue(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Nulls are not rejected; GetProviderSpecificValueInternal decides what a null column
      // returns.
      AssertAllButDBNull(ordinal);
      object value = GetProviderSpecificValueInternal(ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Object GetProviderSpecificValue(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public override int GetProviderSpecificValues(object[] values)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Int32 GetProviderSpecificValues(Object[] values)", ObjectId, "values.Length={0}", values == null ? "NULL" : values.Length.ToString(CultureInfo.InvariantCulture));
      AssertNotDisposed();
      AssertNotSchemaOnly();
      AssertCurrentRow();
      AssertNoAsyncMethodPending();
      if (values == null)
      {
        throw UtlTrace.TraceException(new ArgumentNullException("values"));
      }
      if (_columns == null)
      {
        return 0;
      }
      int count = 0;
      for (; count < _columns.Length && count < values.Length; count++)
      {
        try
        {
          // Same filling and exception handling as GetValues, but each slot holds the
          // provider-specific value.
          values[count] = GetProviderSpecificValueInternal(count);
        }
        catch (IndexOutOfRangeException ex)
        {
          UtlTrace.TraceException(ex);
        }
      }
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Int32 GetProviderSpecificValues(Object[] values)", ObjectId, "RETURN_VALUE={0}", count);
      return count;
    }

    public override T GetFieldValue<T>(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "T GetFieldValue<T>(Int32 ordinal)", ObjectId, "ordinal={0}. requestedType={1}", ordinal, typeof(T));
      T value;
      // Large-object wrappers, Stream, TextReader, XmlReader, string, char[] and byte[] are served
      // by GetFieldValueTypeConverter, which routes to the public getter with its own checks; the
      // struct is boxed so the as test against IGetFieldValue<T> compiles for any T and yields
      // null for other types.
      IGetFieldValue<T> getter = (object)new GetFieldValueTypeConverter { Reader = this } as IGetFieldValue<T>;
      if (getter != null)
      {
        value = getter.GetFieldValue((uint)ordinal);
      }
      else
      {
        // Other types are read from the record parcel when it implements IGetFieldValue<T>; nulls
        // are left to the parcel to handle.
        AssertAllButDBNull(ordinal);
        AdvanceToColumn(ordinal);
        getter = _multipartRecordPcl as IGetFieldValue<T>;
        if (getter != null)
        {
          value = getter.GetFieldValue((uint)ordinal);
        }
        else
        {
          throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", _columns[ordinal].TdType, typeof(T).Name)));
        }
      }
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "T GetFieldValue<T>(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public override Task<T> GetFieldValueAsync<T>(int ordinal, CancellationToken cancellationToken)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Task<T> GetFieldValueAsync<T>(Int32 ordinal)", ObjectId, "ordinal={0}. requestedType={1}", ordinal, typeof(T));
      // Validated synchronously before the flag is set; GetFieldValueInternalAsync clears the flag
      // in its finally block whatever the outcome.
      AssertAllButDBNull(ordinal);
      AsyncMethodPending = true;
      Task<T> task = GetFieldValueInternalAsync<T>(ordinal, cancellationToken);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Task<T> GetFieldValueAsync<T>(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      return task;
    }

    public override Stream GetStream(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Stream GetStream(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Only the ordinal and the null flag are checked here; a null column cannot be opened as a
      // stream.
      AssertValidColumnOrdinal(ordinal);
      AssertNotDBNull(ordinal);
      Stream stream;
      if (_columns[ordinal] is TeraTypeBlob)
      {
        // An inline BLOB is read through a TdStream over the row's parcels; storing it as the
        // inline reader disposes any earlier one, and it is itself disposed when the reader leaves
        // the row or parcel.
        stream = GetTdStream(ordinal);
        InlineReader = stream;
      }
      else if (_columns[ordinal] is TeraTypeBlobLocator)
      {
        // A locator is opened as a new TdBlob whose base stream is returned; the reader does not
        // keep the TdBlob.
        stream = GetTdBlob(ordinal).BaseStream;
      }
      else
      {
        if (_columns[ordinal].IsLob)
        {
          throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", _columns[ordinal].TdType, "System.Stream")));
        }
        // Any other non-LOB column is read whole into a MemoryStream.
        stream = new MemoryStream(GetBytes(ordinal));
      }
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Stream GetStream(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", stream);
      return stream;
    }

    public override TextReader GetTextReader(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "TextReader GetTextReader(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertValidColumnOrdinal(ordinal);
      AssertNotDBNull(ordinal);
      TextReader reader;
      if (_columns[ordinal] is TeraTypeClob)
      {
        // Decoded with the session's encoding, and byte-order-mark detection is turned off so that
        // encoding is always used.
        reader = new StreamReader(GetTdStream(ordinal), _connection.InternalConnection.SessionContext.Encoding, false);
        InlineReader = reader;
      }
      else if (_columns[ordinal] is TeraTypeClobLocator)
      {
        reader = new StreamReader(GetTdClob(ordinal).BaseStream, _connection.InternalConnection.SessionContext.Encoding, false);
      }
      else
      {
        if (_columns[ordinal].IsLob)
        {
          throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", _columns[ordinal].TdType, "System.TextReader")));
        }
        // Non-LOB columns are read whole as a string and wrapped in a StringReader.
        reader = new StringReader(GetString(ordinal));
      }
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "TextReader GetTextReader(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", reader);
      return reader;
    }

    public TdDecimal GetTdDecimal(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "TdDecimal GetTdDecimal(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Only AssertAllButDBNull runs, so a null column reaches the record parcel, which decides
      // what the provider type returns for it.
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdDecimal value = _multipartRecordPcl.GetTdDecimal((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "TdDecimal GetTdDecimal(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdNumber GetTdNumber(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "TdNumber GetTdNumber(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdNumber value = _multipartRecordPcl.GetTdNumber((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "TdNumber GetTdNumber(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public DateTime GetDate(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "DateTime GetDate(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Like GetDateTime, nulls are refused before the parcel converts the value.
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      DateTime value = _multipartRecordPcl.GetDate((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "DateTime GetDate(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TimeSpan GetTime(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "TimeSpan GetTime(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Nulls are refused; conversion to a time of day is done by the record parcel.
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      TimeSpan value = _multipartRecordPcl.GetTime((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "TimeSpan GetTime(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TimeSpan GetTimeSpan(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "TimeSpan GetTimeSpan(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Nulls are refused; the parcel decides which column types convert to a TimeSpan.
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      TimeSpan value = _multipartRecordPcl.GetTimeSpan((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "TimeSpan GetTimeSpan(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public DateTimeOffset GetDateTimeOffset(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "DateTimeOffset GetDateTimeOffset(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Nulls are refused; the offset value comes from the record parcel.
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      DateTimeOffset value = _multipartRecordPcl.GetDateTimeOffset((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "DateTimeOffset GetDateTimeOffset(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdDate GetTdDate(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdDate GetTdDate(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Provider date type; nulls go through to the parcel as for the other provider types.
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdDate value = _multipartRecordPcl.GetTdDate((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdDate GetTdDate(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdTime GetTdTime(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdTime GetTdTime(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdTime value = _multipartRecordPcl.GetTdTime((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdTime GetTdTime(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdTimeWithTimeZone GetTdTimeWithTimeZone(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdTimeWithTimeZone GetTdTimeWithTimeZone(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdTimeWithTimeZone value = _multipartRecordPcl.GetTdTimeWithTimeZone((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdTimeWithTimeZone GetTdTimeWithTimeZone(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdTimestamp GetTdTimestamp(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdTimestamp GetTdTimestamp(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Provider timestamp; like the other provider getters it does not refuse null columns.
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdTimestamp value = _multipartRecordPcl.GetTdTimestamp((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdTimestamp GetTdTimestamp(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdTimestampWithTimeZone GetTdTimestampWithTimeZone(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdTimestampWithTimeZone GetTdTimestampWithTimeZone(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdTimestampWithTimeZone value = _multipartRecordPcl.GetTdTimestampWithTimeZone((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdTimestampWithTimeZone GetTdTimestampWithTimeZone(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public byte[] GetBytes(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "Byte[] GetBytes(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Whole-value read: AssertAll refuses nulls and AdvanceToColumn binds the column's first
      // fragment.
      AssertAll(ordinal);
      AdvanceToColumn(ordinal);
      byte[] value;
      if (_columns[ordinal] is TeraTypeBlob)
      {
        // An empty inline BLOB returns an empty array without reading.
        if (_columns[ordinal].ActualByteLength == 0)
        {
          return Array.Empty<byte>();
        }
        // Only the unread tail is returned: with ActualByteLength 10,000 and Position 4,000,
        // remaining is 6,000, so a 6,000-byte array is read starting at offset 4,000.
        long remaining = (long)_columns[ordinal].ActualByteLength - _columns[ordinal].Position;
        if (remaining <= 0L)
        {
          // A value already read to its end cannot be read again and reports an invalid ordinal.
          ThrowInvalidColumnOrdinal();
        }
        value = new byte[remaining];
        long offset = _columns[ordinal].Position;
        do
        {
          // The length parameter of GetBytes is an int, so at most int.MaxValue bytes are
          // requested per call; a value within int range is read in one call.
          if (remaining > int.MaxValue)
          {
            GetBytes(ordinal, offset, value, 0, int.MaxValue);
            offset += int.MaxValue;
            remaining -= int.MaxValue;
          }
          else
          {
            GetBytes(ordinal, offset, value, 0, (int)remaining);
            offset += remaining;
            remaining = 0L;
          }
        } while (remaining > 0L);
      }
      else if (_columns[ordinal] is TeraTypeBlobLocator)
      {
        // A locator is read whole from offset 0 through the cached TdBlob, sized from its stream
        // length.
        _tdBlobCache.Cache(this, ordinal, 0L);
        value = new byte[_tdBlobCache.Blob.BaseStream.Length];
        _tdBlobCache.Blob.BaseStream.Read(0L, value, 0, value.Length);
      }
      else
      {
        // Remaining large-object kinds such as CLOBs cannot be returned as bytes.
        if (_columns[ordinal].IsLob)
        {
          throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", _columns[ordinal].TdType, "System.Byte[]")));
        }
        value = _multipartRecordPcl.GetBytes((uint)ordinal);
      }
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "Byte[] GetBytes(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdBlob GetTdBlob(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "TdBlob GetTdBlob(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      // Each call builds a new TdBlob over the row's locator and the caller owns it; a null column
      // is not refused here, and non-locator columns get an error message naming the requested
      // type.
      if (_columns[ordinal] is TeraTypeBlobLocator)
      {
        TeraTypeBlobLocator locator = (TeraTypeBlobLocator)_multipartRecordPcl.GetLobLocator(ordinal, typeof(TdBlob));
        TdBlob blob = new TdBlob(_connection, locator);
        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "TdBlob GetTdBlob(Int32 ordinal)", ObjectId, "RETURN_VALUE(TdBlob.ObjectId)={0}", blob.GetHashCode());
        return blob;
      }
      throw UtlTrace.TraceException(new InvalidCastException(TeraTypeLobUtilities.GenerateLobErrorMessage(_columns[ordinal], "Teradata.Client.Provider.TdBlob")));
    }

    public TdClob GetTdClob(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "TdClob GetTdClob(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      // Each call builds a new TdClob that the caller owns; the caching in GetChars and GetString
      // depends on this getter to open locators.
      if (_columns[ordinal] is TeraTypeClobLocator)
      {
        TeraTypeClobLocator locator = (TeraTypeClobLocator)_multipartRecordPcl.GetLobLocator(ordinal, typeof(TdClob));
        TdClob clob = new TdClob(_connection, locator);
        Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "TdClob GetTdClob(Int32 ordinal)", ObjectId, "RETURN_VALUE(TdClob.ObjectId)={0}", clob.GetHashCode());
        return clob;
      }
      throw UtlTrace.TraceException(new InvalidCastException(TeraTypeLobUtilities.GenerateLobErrorMessage(_columns[ordinal], "Teradata.Client.Provider.TdClob")));
    }

    public TdPeriodDate GetTdPeriodDate(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdPeriodDate GetTdPeriodDate(Int32 ordinal)", ObjectId, "ordinal = {0}", ordinal);
      // Provider period type; the record parcel decides how a null column is returned.
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdPeriodDate value = _multipartRecordPcl.GetTdPeriodDate((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdPeriodDate GetTdPeriodDate(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdPeriodTime GetTdPeriodTime(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdPeriodTime GetTdPeriodTime(Int32 ordinal)", ObjectId, "ordinal = {0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdPeriodTime value = _multipartRecordPcl.GetTdPeriodTime((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdPeriodTime GetTdPeriodTime(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdPeriodTimeWithTimeZone GetTdPeriodTimeWithTimeZone(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdPeriodTimeWithTimeZone GetTdPeriodTimeWithTimeZone(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdPeriodTimeWithTimeZone value = _multipartRecordPcl.GetTdPeriodTimeWithTimeZone((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdPeriodTimeWithTimeZone GetTdPeriodTimeWithTimeZone(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdPeriodTimestamp GetTdPeriodTimestamp(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdPeriodTimestamp GetTdPeriodTimestamp(Int32 ordinal)", ObjectId, "ordinal = {0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdPeriodTimestamp value = _multipartRecordPcl.GetTdPeriodTimestamp((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdPeriodTimestamp GetTdPeriodTimestamp(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdPeriodTimestampWithTimeZone GetTdPeriodTimestampWithTimeZone(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdPeriodTimestampWithTimeZone GetTdPeriodTimestampWithTimeZone(Int32 ordinal)", ObjectId, "ordinal = {0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdPeriodTimestampWithTimeZone value = _multipartRecordPcl.GetTdPeriodTimestampWithTimeZone((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdPeriodTimestampWithTimeZone GetTdPeriodTimestampWithTimeZone(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdIntervalYear GetTdIntervalYear(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdIntervalYear GetTdIntervalYear(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Interval types follow the same pattern: no null check here, parcels fetched on demand,
      // conversion by the record parcel.
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdIntervalYear value = _multipartRecordPcl.GetTdIntervalYear((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdIntervalYear GetTdIntervalYear(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdIntervalYearToMonth GetTdIntervalYearToMonth(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdIntervalYearToMonth GetTdIntervalYearToMonth(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdIntervalYearToMonth value = _multipartRecordPcl.GetTdIntervalYearToMonth((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdIntervalYearToMonth GetTdIntervalYearToMonth(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdIntervalMonth GetTdIntervalMonth(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdIntervalMonth GetTdIntervalMonth(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdIntervalMonth value = _multipartRecordPcl.GetTdIntervalMonth((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdIntervalMonth GetTdIntervalMonth(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdIntervalDay GetTdIntervalDay(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdIntervalDay GetTdIntervalDay(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdIntervalDay value = _multipartRecordPcl.GetTdIntervalDay((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdIntervalDay GetTdIntervalDay(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdIntervalDayToHour GetTdIntervalDayToHour(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdIntervalDayToHour GetTdIntervalDayToHour(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdIntervalDayToHour value = _multipartRecordPcl.GetTdIntervalDayToHour((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdIntervalDayToHour GetTdIntervalDayToHour(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdIntervalDayToMinute GetTdIntervalDayToMinute(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdIntervalDayToMinute GetTdIntervalDayToMinute(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdIntervalDayToMinute value = _multipartRecordPcl.GetTdIntervalDayToMinute((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdIntervalDayToMinute GetTdIntervalDayToMinute(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdIntervalDayToSecond GetTdIntervalDayToSecond(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdIntervalDayToSecond GetTdIntervalDayToSecond(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdIntervalDayToSecond value = _multipartRecordPcl.GetTdIntervalDayToSecond((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdIntervalDayToSecond GetTdIntervalDayToSecond(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdIntervalHour GetTdIntervalHour(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdIntervalHour GetTdIntervalHour(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdIntervalHour value = _multipartRecordPcl.GetTdIntervalHour((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdIntervalHour GetTdIntervalHour(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdIntervalHourToMinute GetTdIntervalHourToMinute(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdIntervalHourToMinute GetTdIntervalHourToMinute(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdIntervalHourToMinute value = _multipartRecordPcl.GetTdIntervalHourToMinute((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdIntervalHourToMinute GetTdIntervalHourToMinute(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdIntervalHourToSecond GetTdIntervalHourToSecond(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdIntervalHourToSecond GetTdIntervalHourToSecond(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdIntervalHourToSecond value = _multipartRecordPcl.GetTdIntervalHourToSecond((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdIntervalHourToSecond GetTdIntervalHourToSecond(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdIntervalMinute GetTdIntervalMinute(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdIntervalMinute GetTdIntervalMinute(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdIntervalMinute value = _multipartRecordPcl.GetTdIntervalMinute((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdIntervalMinute GetTdIntervalMinute(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdIntervalMinuteToSecond GetTdIntervalMinuteToSecond(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdIntervalMinuteToSecond GetTdIntervalMinuteToSecond(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdIntervalMinuteToSecond value = _multipartRecordPcl.GetTdIntervalMinuteToSecond((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdIntervalMinuteToSecond GetTdIntervalMinuteToSecond(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdIntervalSecond GetTdIntervalSecond(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "public TdIntervalSecond GetTdIntervalSecond(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      AssertAllButDBNull(ordinal);
      AdvanceToColumn(ordinal);
      TdIntervalSecond value = _multipartRecordPcl.GetTdIntervalSecond((uint)ordinal);
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "public TdIntervalSecond GetTdIntervalSecond(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
      return value;
    }

    public TdXml GetTdXml(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "TdXml GetTdXml(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Like GetTdBlob, a null column is not refused, and only an XML locator column can be
      // opened.
      AssertAllButDBNull(ordinal);
      if (_columns[ordinal] is TeraTypeXmlLocator)
      {
        TeraTypeXmlLocator locator = (TeraTypeXmlLocator)_multipartRecordPcl.GetLobLocator(ordinal, typeof(TdXml));
        TdXml xml = null;
        TdXml result = null;
        try
        {
          xml = new TdXml(_connection, locator);
          Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "TdXml GetTdXml(Int32 ordinal)", ObjectId, "RETURN_VALUE(TdXml.ObjectId)={0}", xml.GetHashCode());
          result = xml;
          // Clearing the local hands the object to result; the finally block closes it only if
          // something failed after it was created.
          xml = null;
        }
        finally
        {
          xml?.Close();
        }
        return result;
      }
      throw UtlTrace.TraceException(new InvalidCastException(TeraTypeLobUtilities.GenerateLobErrorMessage(_columns[ordinal], "Teradata.Client.Provider.TdXml")));
    }

    public XmlReader GetXmlReader(int ordinal)
    {
      Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataReader, "TdDataReader", "XmlReader GetXmlReader(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Only the ordinal and the null flag are checked, as in GetStream.
      AssertValidColumnOrdinal(ordinal);
      AssertNotDBNull(ordinal);
      XmlReader reader = null;
      if (_columns[ordinal] is TeraTypeXml)
      {
        // Inline XML is parsed from a TdStream over the row's parcels, held as the inline reader
        // like other inline streams.
        reader = TdXml.GetXmlReaderFromStream(GetTdStream(ordinal));
        InlineReader = reader;
      }
      else if (_columns[ordinal] is TeraTypeXmlLocator)
      {
        // For a locator the TdXml wrapper is disposed once the reader has been created.
        using (TdXml xml = GetTdXml(ordinal))
        {
          reader = xml.CreateXmlReader();
        }
      }
      else
      {
        throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", _columns[ordinal].TdType, "System.XmlReader")));
      }
      Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataReader, "TdDataReader", "XmlReader GetXmlReader(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", reader);
      return reader;
    }

    private void AssertNotSchemaOnly()
    {
      if (_isSchemaOnly)
      {
        ThrowSchemaOnly();
      }
    }

    /// <summary>
    /// Throw helpers are marked NoInlining so the throw and message lookup stay out of the inlined
    /// checks that call them.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowSchemaOnly()
    {
      throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdDataReaderSchemaOnly")));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void AssertConnected()
    {
      if (_connection == null)
      {
        ThrowNullConnection();
      }
      // A null connection means the reader was cleaned up; otherwise the connection itself checks
      // that it is still open.
      _connection.AssertOpen();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowNullConnection()
    {
      throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdCommandNullConnection")));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void AssertNotDisposed()
    {
      if (_disposed)
      {
        ThrowDisposed();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowDisposed()
    {
      throw UtlTrace.TraceException(new ObjectDisposedException("TdDataReader", StringTable.Instance.GetString("TdDataReaderIsClosed")));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void AssertValidColumnOrdinal(int colOrdinal)
    {
      // Checks run in this order so a missing result set is reported as no data rather than as a
      // bad ordinal.
      if (_columns == null)
      {
        ThrowNoData();
      }
      if (colOrdinal < 0)
      {
        ThrowInvalidColumnOrdinal();
      }
      if (colOrdinal >= _columns.Length)
      {
        ThrowInvalidColumnOrdinal();
      }
    }

    private void AssertValidInlineColumnOrdinal(int colOrdinal)
    {
      // An inline stream can only start on a column whose data is still unread: a column before
      // the current parcel's first column, or that first column once part of it was consumed, is
      // out of sequence. Example: with the range starting at 3, column 3 at position 0 is allowed
      // but column 3 at position 500 is refused.
      if (colOrdinal < _startingColumn || colOrdinal == _startingColumn && _columns[colOrdinal].Position != 0L)
      {
        throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdDataReaderInvalidColumnOrdinalSequence")));
      }
      // With an inline stream already open, an earlier column is out of sequence and the same
      // column is reported as already open.
      if (_inlineReader != null)
      {
        if (colOrdinal < _inlineColumnOrdinal)
        {
          throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdDataReaderInvalidColumnOrdinalSequence")));
        }
        if (colOrdinal == _inlineColumnOrdinal)
        {
          throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdDataReaderStreamAlreadyOpen")));
        }
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowInvalidColumnOrdinal()
    {
      throw UtlTrace.TraceException(new IndexOutOfRangeException(StringTable.Instance.GetString("TdDataReaderInvalidColumnOrdinal")));
    }

    private void AssertCurrentRow()
    {
      // A null parcel means Read has not returned a row yet or the row was released.
      if (_multipartRecordPcl == null)
      {
        ThrowNoData();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowNoData()
    {
      throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdDataReaderNoData")));
    }

    private void AssertNotDBNull(int colOrdinal)
    {
      // Only valid after the ordinal has been checked, since it indexes the column array.
      if (_columns[colOrdinal].IsNull)
      {
        ThrowDBNull();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static void ThrowDBNull()
    {
      throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdDataReaderCannotConvertDBNull")));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void AssertNoAsyncMethodPending()
    {
      if (AsyncMethodPending)
      {
        ThrowAsyncMethodPending();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void ThrowAsyncMethodPending()
    {
      throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdDataReaderAsyncMethodInProgress")));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void AssertAll(int colOrdinal)
    {
      // Checks run in a fixed order, so a closed reader reports being closed even when the ordinal
      // is also wrong; the null check follows the ordinal check because it indexes the array.
      if (_disposed)
      {
        ThrowDisposed();
      }
      if (_isSchemaOnly)
      {
        ThrowSchemaOnly();
      }
      if (_multipartRecordPcl == null)
      {
        ThrowNoData();
      }
      if (_columns == null || colOrdinal < 0 || colOrdinal >= _columns.Length)
      {
        ThrowInvalidColumnOrdinal();
      }
      if (_columns[colOrdinal].IsNull)
      {
        ThrowDBNull();
      }
      if (AsyncMethodPending)
      {
        ThrowAsyncMethodPending();
      }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void AssertAllButDBNull(int colOrdinal)
    {
      // Same checks as AssertAll except the null test, for getters that return DBNull or a
      // provider null.
      if (_disposed)
      {
        ThrowDisposed();
      }
      if (_isSchemaOnly)
      {
        ThrowSchemaOnly();
      }
      if (_multipartRecordPcl == null)
      {
        ThrowNoData();
      }
      if (_columns == null || colOrdinal < 0 || colOrdinal >= _columns.Length)
      {
        ThrowInvalidColumnOrdinal();
      }
      if (AsyncMethodPending)
      {
        ThrowAsyncMethodPending();
      }
    }

    internal List<Type> ExpectedColumnTypes
    {
      // Set from outside the reader; GetFieldType, GetDataTypeName and GetValue consult it.
      get { return _expectedColumnTypes; }
      set { _expectedColumnTypes = value; }
    }

    private bool AsyncMethodPending
    {
      get
      {
        return _asyncMethodPending != 0;
      }
      set
      {
        // Setting true is a compare-and-swap from 0 to 1, so when two async calls overlap the
        // second throws; setting false is a plain store done in each async method's finally block.
        if (value)
        {
          if (Interlocked.CompareExchange(ref _asyncMethodPending, 1, 0) != 0)
          {
            ThrowAsyncMethodPending();
          }
        }
        else
        {
          _asyncMethodPending = 0;
        }
      }
    }

    private IDisposable InlineReader
    {
      set
      {
        // The previous stream or reader is disposed before being replaced, so assigning null just
        // closes it.
        _inlineReader?.Dispose();
        _inlineReader = value;
      }
    }

    private void CleanupDuringDispose(bool disposing, bool fromOnConnectionStateChanging)
    {
      // With disposing true the request is released: handed back to the internal connection on a
      // normal Dispose, or closed directly when the connection is closing. The two listed
      // exception types are swallowed so the rest of the cleanup still runs.
      if (disposing && _request != null)
      {
        try
        {
          if (fromOnConnectionStateChanging)
          {
            _request.Close();
          }
          else
          {
            _connection.InternalConnection.ReturnRequest(_request);
          }
        }
        catch (InvalidOperationException)
        {
          // Failures while releasing the request do not stop the cleanup.
        }
        catch (TdException)
        {
          // Failures while releasing the request do not stop the cleanup.
        }
        finally
        {
          // The request field is kept when cleanup comes from the connection-closing event and
          // cleared otherwise.
          if (!fromOnConnectionStateChanging)
          {
            _request = null;
          }
        }
      }
      // Runs whether or not the request could be released.
      CleanupTdDataReader(disposing);
    }

    private void CleanupTdDataReader(bool disposing)
    {
      if (disposing)
      {
        // Open locator objects and any inline reader are released before the connection may be
        // closed.
        _tdBlobCache.Dispose();
        _tdClobCache.Dispose();
        _tdXmlCache.Dispose();
        InlineReader = null;
        // Honors CommandBehavior.CloseConnection; OnConnectionStateChanging clears this flag while
        // it runs cleanup, so a connection that is already closing is not closed again from inside
        // its own event.
        if ((_commandBehavior & CommandBehavior.CloseConnection) != 0 && _connection != null)
        {
          _connection.Close();
        }
        _command = null;
        _metadataPcls = null;
        _successPcl = null;
        _metadataPcl = null;
        _dataInfoXPcl = null;
      }
      // Unregistering needs _connection, so it runs before the field is cleared; with disposing
      // false only this and the closed flags run.
      UnregisterForConnectionStateChangingEvent();
      _connection = null;
      _disposed = true;
    }

    private void BindColumns(bool firstPclOfRow)
    {
      // On a later parcel no null indicators are read, so the data position starts at 0 within it.
      uint nullIndicatorLength = 0u;
      if (firstPclOfRow)
      {
        // On a row's first parcel the range restarts at column 0 unless optimized access keeps the
        // previous range, and the null indicators are read, their length passed on as the place
        // where column data begins.
        if (!_optimizedAccess)
        {
          _startingColumn = 0u;
          _lastColumn = 0u;
        }
        nullIndicatorLength = _multipartRecordPcl.SetNullIndicator(_columns);
      }
      else if (_columns[(int)_lastColumn].BytesRemaining > 0)
      {
        _startingColumn = _lastColumn;
      }
      else
      {
        _startingColumn = _lastColumn + 1u;
      }
      if (!_optimizedAccess)
      {
        // SetPositionWithinParcel returns the last column this parcel reaches, which becomes the
        // end of the bound range.
        _lastColumn = _multipartRecordPcl.SetPositionWithinParcel(_columns, _startingColumn, nullIndicatorLength);
      }
      _multipartRecordPcl.BindColumns(_columns, _startingColumn, _lastColumn);
      // Tested only on the first row: when that row fit in one parcel and its last column is fixed
      // in position and length, later rows reuse the same range without recomputing positions.
      if (_recordIndex == 0L && _lastColumn == _columns.Length - 1 && _columns[(int)_lastColumn].IsFixedPosition && _columns[(int)_lastColumn].IsFixedLength)
      {
        _optimizedAccess = true;
      }
    }

    private void AdvanceToColumn(int columnOrdinal)
    {
      // Columns before the bound range lived in parcels already discarded, so reading them is out
      // of sequence.
      if (columnOrdinal < _startingColumn)
      {
        throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdDataReaderInvalidColumnOrdinalSequence")));
      }
      // Parcels are fetched only when the column lies beyond the bound range.
      if (columnOrdinal < _startingColumn || columnOrdinal > _lastColumn)
      {
        AdvanceToColumnEx(columnOrdinal);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AdvanceToColumnEx(int columnOrdinal)
    {
      // Any inline stream is closed first because it reads from the parcels about to be replaced.
      InlineReader = null;
      while (columnOrdinal < _startingColumn || columnOrdinal > _lastColumn)
      {
        // Each fetched parcel must be another multipart record of the same row; any other flavor
        // or the end of parcels is reported as an invalid response.
        if (!_request.NextParcel() || ParcelFlavor.MultipartRecord != _request.GetFlavor())
        {
          throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", ParcelFlavor.MultipartRecord, _request.GetFlavor()));
        }
        _multipartRecordPcl = (PclMultipartRecord)_request.GetParcel();
        BindColumns(false);
      }
    }

    private async Task AdvanceToColumnAsync(int columnOrdinal, CancellationToken cancellationToken)
    {
      // Async version of AdvanceToColumnEx; it also closes any inline stream, even when no parcel
      // needs fetching.
      if (columnOrdinal < _startingColumn)
      {
        throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("TdDataReaderInvalidColumnOrdinalSequence")));
      }
      InlineReader = null;
      while (columnOrdinal > _lastColumn)
      {
        if (!await _request.NextParcelAsync(cancellationToken).ConfigureAwait(false) || ParcelFlavor.MultipartRecord != _request.GetFlavor())
        {
          throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", ParcelFlavor.MultipartRecord, _request.GetFlavor()));
        }
        _multipartRecordPcl = (PclMultipartRecord)_request.GetParcel();
        BindColumns(false);
      }
    }

    private void AdvanceToColumn(int columnOrdinal, long fieldOffset, bool byteMode)
    {
      // Moves within a large column to the parcel holding fieldOffset, counted in bytes in byte
      // mode and in characters otherwise; a zero-length value returns without reading.
      if (columnOrdinal < _startingColumn || columnOrdinal > _lastColumn)
      {
        AdvanceToColumnEx(columnOrdinal);
      }
      if (_columns[columnOrdinal].ActualByteLength == 0)
      {
        return;
      }
      // An offset before the bound fragment's start was already consumed and throws.
      if (fieldOffset < (byteMode ? _columns[columnOrdinal].CurrentOffset : _columns[columnOrdinal].CurrentUnitOffset))
      {
        throw UtlTrace.TraceException(new ArgumentOutOfRangeException("fieldOffset"));
      }
      AssertConnected();
      // Fetches parcels while the offset lies past the fragment's end, stopping when the value has
      // no bytes left. Example: a fragment at byte offset 64,000 with length 32,000 covers 64,000
      // to 95,999, so offset 100,000 fetches the next parcel.
      while (fieldOffset > (byteMode
        ? _columns[columnOrdinal].CurrentOffset + _columns[columnOrdinal].CurrentLength - 1L
        : _columns[columnOrdinal].CurrentUnitOffset + _columns[columnOrdinal].CurrentUnitLength - 1L))
      {
        if (_columns[columnOrdinal].BytesRemaining == 0)
        {
          return;
        }
        if (_request.NextParcel() && ParcelFlavor.MultipartRecord == _request.GetFlavor())
        {
          _multipartRecordPcl = (PclMultipartRecord)_request.GetParcel();
          BindColumns(false);
        }
        else
        {
          // A parcel of another flavor ends the read with the request's parcel exception.
          _request.ThrowParcelException(_request.GetFlavor(), ParcelFlavor.MultipartRecord);
        }
      }
    }

    private async Task AdvanceToColumnAsync(int columnOrdinal, long fieldOffset, bool byteMode, CancellationToken cancellationToken)
    {
      // Async counterpart of the offset-based AdvanceToColumn; the column is bound first when it
      // lies past the current range.
      if (columnOrdinal > _lastColumn)
      {
        await AdvanceToColumnAsync(columnOrdinal, cancellationToken).ConfigureAwait(false);
      }
      if (_columns[columnOrdinal].ActualByteLength == 0)
      {
        return;
      }
      if (fieldOffset < (byteMode ? _columns[columnOrdinal].CurrentOffset : _columns[columnOrdinal].CurrentUnitOffset))
      {
        throw UtlTrace.TraceException(new ArgumentOutOfRangeException("fieldOffset"));
      }
      AssertConnected();
      while (fieldOffset > (byteMode
        ? _columns[columnOrdinal].CurrentOffset + _columns[columnOrdinal].CurrentLength - 1L
        : _columns[columnOrdinal].CurrentUnitOffset + _columns[columnOrdinal].CurrentUnitLength - 1L))
      {
        if (_columns[columnOrdinal].BytesRemaining == 0)
        {
          return;
        }
        // The flavor is read after the await so the check uses the parcel just fetched.
        bool hasParcel = await _request.NextParcelAsync(cancellationToken).ConfigureAwait(false);
        ParcelFlavor flavor = _request.GetFlavor();
        if (hasParcel && ParcelFlavor.MultipartRecord == flavor)
        {
          _multipartRecordPcl = (PclMultipartRecord)_request.GetParcel();
          BindColumns(false);
        }
        else
        {
          _request.ThrowParcelException(flavor, ParcelFlavor.MultipartRecord);
        }
      }
    }

    private void OnConnectionStateChanging(object sender, StateChangingEventArgs e)
    {
      Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "TdDataReader", "void OnConnectionStateChange(Object sender, StateChangeEventArgs e)", ObjectId, "sender={0}, e={1}", sender.GetHashCode(), e.GetHashCode());
      // Only events from the reader's own connection are handled.
      if (sender is TdConnection && ReferenceEquals(sender, _connection))
      {
        // Open to Closed: full cleanup, closing the request directly instead of returning it.
        // CloseConnection is masked during cleanup and restored after, and the shared counter and
        // lock keep this and Dispose once-only and exclusive.
        if (e.CurrentState == ConnectionState.Open && e.FutureState == ConnectionState.Closed)
        {
          CommandBehavior savedBehavior = _commandBehavior;
          _commandBehavior &= ~CommandBehavior.CloseConnection;
          if (Interlocked.Increment(ref _disposing) == 1)
          {
            lock (_lock)
            {
              CleanupDuringDispose(true, true);
            }
          }
          _commandBehavior = savedBehavior;
        }
        else if (e.CurrentState == ConnectionState.Broken && e.FutureState == ConnectionState.Closed)
        {
          CommandBehavior savedBehavior = _commandBehavior;
          _commandBehavior &= ~CommandBehavior.CloseConnection;
          if (Interlocked.Increment(ref _disposing) == 1)
          {
            lock (_lock)
            {
              CleanupTdDataReader(true);
            }
          }
          _commandBehavior = savedBehavior;
        }
      }
      Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "TdDataReader", "void OnConnectionStateChange(Object sender, StateChangeEventArgs e)", ObjectId, string.Empty);
    }

    private void RegisterForConnectionStateChangingEvent()
    {
      Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "TdDataReader", "void RegisterForConnectionStateChangeEvent()", 1);
      if (_connection != null)
      {
        // The delegate is stored so UnregisterForConnectionStateChangingEvent can remove the same
        // instance.
        _connectionStateChangingEventHandler = new EventHandler<StateChangingEventArgs>(OnConnectionStateChanging);
        _connection.AddStateChangingEvent(_connectionStateChangingEventHandler, 1);
      }
      Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "TdDataReader", "void RegisterForConnectionStateChangeEvent()", 1, string.Empty);
    }

    private void UnregisterForConnectionStateChangingEvent()
    {
      Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "TdDataReader", "void UnregisterForConnectionStateChangeEvent()", ObjectId);
      // Does nothing when already unregistered or the connection was cleared, so a repeated
      // cleanup is harmless.
      if (_connection != null && _connectionStateChangingEventHandler != null)
      {
        _connection.RemoveStateChangingEvent(_connectionStateChangingEventHandler);
        _connectionStateChangingEventHandler = null;
      }
      Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "TdDataReader", "void UnregisterForConnectionStateChangeEvent()", ObjectId, string.Empty);
    }

    private object GetValueInternal(int i)
    {
      // Advances before the null test so the column's null flag and data are bound for this row.
      AdvanceToColumn(i);
      if (_columns[i].IsNull)
      {
        return DBNull.Value;
      }
      // BLOBs, inline or locator, are returned as whole byte arrays, and CLOB and XML values as
      // strings; every other column is the parcel's default CLR value.
      if (_columns[i] is TeraTypeBlob || _columns[i] is TeraTypeBlobLocator)
      {
        return GetBytes(i);
      }
      if (_columns[i] is TeraTypeClob || _columns[i] is TeraTypeClobLocator || _columns[i] is TeraTypeXml || _columns[i] is TeraTypeXmlLocator)
      {
        return GetString(i);
      }
      return _multipartRecordPcl.GetValue((uint)i);
    }

    private object GetProviderSpecificValueInternal(int i)
    {
      AdvanceToColumn(i);
      Type columnType = _columns[i].GetType();
      // Locators come back as wrapper objects without a null test, a JSON locator as a TdClob;
      // inline large objects give DBNull for null, bytes for BLOB and strings for CLOB, XML and
      // JSON; everything else is the parcel's provider-specific value.
      if (_columns[i] is TeraTypeLobLocator)
      {
        if (columnType == typeof(TeraTypeBlobLocator))
        {
          return GetTdBlob(i);
        }
        if (columnType == typeof(TeraTypeXmlLocator))
        {
          return GetTdXml(i);
        }
        if (columnType == typeof(TeraTypeClobLocator) || columnType == typeof(TeraTypeJsonLocator))
        {
          return GetTdClob(i);
        }
      }
      else if (_columns[i] is TeraTypeLob)
      {
        if (_columns[i].IsNull)
        {
          return DBNull.Value;
        }
        if (columnType == typeof(TeraTypeBlob))
        {
          return GetBytes(i);
        }
        if (columnType == typeof(TeraTypeClob) || columnType == typeof(TeraTypeXml) || columnType == typeof(TeraTypeJson))
        {
          return GetString(i);
        }
      }
      return _multipartRecordPcl.GetProviderSpecificValue((uint)i);
    }

    private int GetOrdinalInternal(string name)
    {
      Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "TdDataReader", "Int32 GetOrdinalInternal(String name)", ObjectId, "name={0}", name);
      // Needs a current result set; a name lookup before one exists reports no data.
      if (_metadataPcl == null)
      {
        ThrowNoData();
      }
      // Two passes: an exact ordinal match wins, so columns named ID and id each resolve to their
      // own ordinal; only when none matches exactly is the first case-insensitive match under the
      // current culture returned.
      for (int i = 0; i < _columns.Length; i++)
      {
        if (name.Equals(_columns[i].Name, StringComparison.Ordinal))
        {
          Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "TdDataReader", "Int32 GetOrdinalInternal(String name)", ObjectId, "RETURN_VALUE={0}", i);
          return i;
        }
      }
      for (int i = 0; i < _columns.Length; i++)
      {
        if (name.Equals(_columns[i].Name, StringComparison.CurrentCultureIgnoreCase))
        {
          Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "TdDataReader", "Int32 GetOrdinalInternal(String name)", ObjectId, "RETURN_VALUE={0}", i);
          return i;
        }
      }
      // An unknown name throws IndexOutOfRangeException, as IDataRecord expects.
      throw UtlTrace.TraceException(new IndexOutOfRangeException(StringTable.Instance.GetString("TdDataReaderInvalidColumnName")));
    }

    private StringBuilder GetClobAsStringBuilder(int ordinal)
    {
      Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "TdDataReader", "StringBuilder GetClobAsStringBuilder(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Pulls the inline CLOB in 60,000-character chunks, each time from its current character
      // position, and stops on a short chunk. Example: 130,000 characters are read as 60,000,
      // 60,000 and 10,000; exactly 120,000 needs a third call that returns 0.
      StringBuilder value = new StringBuilder(60000);
      char[] buffer = new char[60000];
      long charsRead;
      TeraTypeClob clob = (TeraTypeClob)_columns[ordinal];
      do
      {
        charsRead = GetChars(ordinal, clob.UnitPosition, buffer, 0, buffer.Length);
        if (charsRead > 0L)
        {
          value.Append(buffer, 0, (int)charsRead);
        }
      } while (charsRead == 60000L);
      Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "TdDataReader", "StringBuilder GetClobAsStringBuilder(Int32 ordinal)", ObjectId, string.Empty);
      return value;
    }

    private async Task<StringBuilder> GetClobAsStringBuilderAsync(int ordinal, CancellationToken cancellationToken)
    {
      Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "TdDataReader", "StringBuilder GetClobAsStringBuilderAsync(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      // Async counterpart with the same 60,000-character chunks and stop rule, reading through
      // GetCharsInternalAsync.
      StringBuilder value = new StringBuilder(60000);
      char[] buffer = new char[60000];
      TeraTypeClob clob = (TeraTypeClob)_columns[ordinal];
      long charsRead;
      do
      {
        charsRead = await GetCharsInternalAsync(ordinal, clob.UnitPosition, buffer, 0, buffer.Length, cancellationToken).ConfigureAwait(false);
        if (charsRead > 0L)
        {
          value.Append(buffer, 0, (int)charsRead);
        }
      } while (charsRead == 60000L);
      Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "TdDataReader", "StringBuilder GetClobAsStringBuilderAsync(Int32 ordinal)", ObjectId, string.Empty);
      return value;
    }

    private void PrepareForNextResult()
    {
      _metadataPcl = null;
      _dataInfoXPcl = null;
      _multipartRecordPcl = null;
      // Row index and optimized access are reset because the next result set may have a different
      // layout.
      _recordIndex = -1L;
      _optimizedAccess = false;
      _columns = null;
      _hasRows = false;
      // Open locator objects and inline readers belong to the old result set and are released.
      _tdBlobCache.Dispose();
      _tdClobCache.Dispose();
      _tdXmlCache.Dispose();
      InlineReader = null;
    }

    private bool IsCancelPendingOrInvalidBehavior()
    {
      // Never stops the constructor's first call, when the index is still -1.
      if (_resultSetIndex != -1)
      {
        // A pending cancel closes the reader and ends iteration.
        if (_cancelPending)
        {
          base.Dispose();
          return true;
        }
        if (_isSingleResult)
        {
          // With SingleResult a plain request stops after its first result set, while a
          // stored-procedure call is allowed one more NextResult while the index is still 0.
          if (_fromStoredProcedure && _resultSetIndex >= 1 || !_fromStoredProcedure)
          {
            return true;
          }
        }
      }
      return false;
    }

    private void InitColumnBindings()
    {
      // Types from the metadata parcel are preferred over those of the data-info parcel.
      if (_metadataPcl != null)
      {
        _columns = _metadataPcl.TeraTypes;
        return;
      }
      if (_dataInfoXPcl != null)
      {
        _columns = _dataInfoXPcl.TeraTypes;
        return;
      }
      _columns = null;
    }

    private bool IsDataReturningResultSet()
    {
      // Counts every statement examined, including ones that return no rows, so the index stays
      // aligned with _metadataPcls.
      _resultSetIndex++;
      if (_request.GetFlavor() != ParcelFlavor.Success)
      {
        throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", ParcelFlavor.Success, _request.GetFlavor()));
      }
      PclSuccess success = (PclSuccess)_request.GetParcel();
      _connection.CheckForWarningMessages(success);
      // Usable counts are summed; counts 5 and 3 give 8, the first replacing the initial -1, and
      // each is also recorded in RecordsAffectedList.
      if (success.CanUseActivityCount())
      {
        if (_recordsAffected == decimal.MinusOne)
        {
          _recordsAffected = success.ActivityCount;
        }
        else
        {
          _recordsAffected += success.ActivityCount;
        }
        RecordsAffectedList.Add(success.ActivityCount);
      }
      // Only a statement with fields and an activity type other than 33 is treated as returning
      // rows; its following parcels are then read.
      if (success.FieldCount > 0u && success.ActivityType != 33)
      {
        _successPcl = success;
        InitDataReturningResultSet();
        return true;
      }
      return false;
    }

    private void InitDataReturningResultSet()
    {
      // Moves past the success parcel; an optional ResultSet parcel before the descriptors is
      // skipped.
      _request.NextParcel();
      if (_request.GetFlavor() == ParcelFlavor.ResultSet)
      {
        _request.NextParcel();
      }
      switch (_request.GetFlavor())
      {
        case ParcelFlavor.DataInfo:
        case ParcelFlavor.DataInfoX:
          // A data-info parcel alone carries the column types; metadata comes from the caller's
          // list when it has an entry for this statement, otherwise there is none.
          _dataInfoXPcl = (PclDataInfoX)_request.GetParcel();
          if (_metadataPcls != null && _resultSetIndex < _metadataPcls.Count)
          {
            _metadataPcl = _metadataPcls[_resultSetIndex];
          }
          else
          {
            _metadataPcl = null;
          }
          break;
        case ParcelFlavor.PrepInfo:
        case ParcelFlavor.PrepInfoX:
          // Prepare-info must be followed by a data-info parcel, otherwise the response is
          // rejected.
          _metadataPcl = (IMetadata)_request.GetParcel();
          _request.NextParcel();
          _dataInfoXPcl = _request.GetParcel() as PclDataInfoX;
          if (_dataInfoXPcl == null)
          {
            throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", "DataInfoX", _request.GetFlavor()));
          }
          break;
        case ParcelFlavor.StatementInfo:
          {
            PclStatementInfo statementInfo = (PclStatementInfo)_request.GetParcel();
            // A run of statement-info parcels is merged into the first until the end marker; the
            // caller's entry for this statement is still preferred over the merged one.
            do
            {
              _request.NextParcel();
              if (ParcelFlavor.StatementInfo == _request.GetFlavor())
              {
                statementInfo.Add((PclStatementInfo)_request.GetParcel());
              }
            } while (_request.GetFlavor() != ParcelFlavor.StatementInfoEnd);
            if (_metadataPcls != null && _resultSetIndex < _metadataPcls.Count)
            {
              _metadataPcl = _metadataPcls[_resultSetIndex];
            }
            else
            {
              _metadataPcl = statementInfo;
            }
            break;
          }
        default:
          throw UtlTrace.TraceException(new TdException("InvalidResponseParcelReceived", "DataInfoX, PrepInfoX or StatementInfo", _request.GetFlavor()));
      }
      // Rows are expected only when the statement's activity count is non-zero.
      _hasRows = _successPcl.ActivityCount != 0;
    }

    private bool ProcessMetadata()
    {
      while (true)
      {
        // Steps to the next caller-supplied entry that has columns and returns false once the list
        // is used up.
        _resultSetIndex++;
        if (_resultSetIndex >= _metadataPcls.Count)
        {
          return false;
        }
        _metadataPcl = _metadataPcls[_resultSetIndex];
        if (_metadataPcl.StatementMetadata.Columns.Count != 0)
        {
          break;
        }
        // The last entry of an ANSI session is skipped without changing RecordsAffected; any other
        // entry without columns sets it to 0.
        if (_resultSetIndex == _metadataPcls.Count - 1)
        {
          if (_command.Connection.InternalConnection.SessionContext[WpSessionContext.SessionOptions.AnsiSession])
          {
            continue;
          }
        }
        _recordsAffected = 0m;
      }
      return true;
    }

    private bool InitializeRead()
    {
      if (_isSchemaOnly)
      {
        return false;
      }
      // The previous row's parcel and large-object handles are released even when no further row
      // will be read.
      _multipartRecordPcl = null;
      _tdBlobCache.Dispose();
      _tdClobCache.Dispose();
      _tdXmlCache.Dispose();
      InlineReader = null;
      // No row is read in schema-only mode, after the first row in single-row mode, after Cancel,
      // or when there is neither a row count nor a current column set.
      if (_isSingleRow && _recordIndex != -1L || (_cancelPending || !_hasRows && _columns == null))
      {
        return false;
      }
      return true;
    }

    private TdStream GetTdStream(int ordinal)
    {
      // Checks the sequence rules before fetching parcels, then records the ordinal so a second
      // stream on the same column can be refused.
      AssertValidInlineColumnOrdinal(ordinal);
      AdvanceToColumn(ordinal);
      _inlineColumnOrdinal = ordinal;
      return new TdStream(this, ordinal);
    }

    private static object ChangeType(object sourceValue, Type targetType)
    {
      // Uses the invariant culture, so conversions involving text, such as a decimal to a string,
      // use a period as the separator.
      return Convert.ChangeType(sourceValue, targetType, CultureInfo.InvariantCulture);
    }

    internal long GetBytesInternal(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
    {
      Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "TdDataReader", "Int64 GetBytesInternal(Int32 ordinal, Int64 fieldOffset, Byte[] buffer, Int32 bufferOffset, Int32 length)", ObjectId);
      // Byte counterpart of the inline CLOB loop in GetChars: each pass binds the parcel holding
      // dataOffset, copies what it has and advances, until length bytes are copied, the value has
      // no bytes left, or one pass with a null buffer is done. Example: length 50,000 with 20,000
      // bytes in this parcel copies 20,000, then 30,000 from the next.
      int totalBytesRead = 0;
      do
      {
        AdvanceToColumn(ordinal, dataOffset, true);
        int count = (int)_multipartRecordPcl.GetBytes((uint)ordinal, dataOffset, buffer, bufferOffset, length - totalBytesRead);
        totalBytesRead += count;
        if (buffer == null || _columns[ordinal].BytesRemaining == 0)
        {
          break;
        }
        dataOffset += count;
        bufferOffset += count;
      } while (totalBytesRead < length);
      Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "TdDataReader", "Int64 GetBytesInternal(Int32 ordinal, Int64 fieldOffset, Byte[] buffer, Int32 bufferOffset, Int32 length)", ObjectId, "RETURN_VALUE={0}", totalBytesRead);
      return totalBytesRead;
    }

    internal async Task<long> GetBytesInternalAsync(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length, CancellationToken cancellationToken)
    {
      Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "TdDataReader", "Task<Int64> GetBytesInternalAsync(Int32 ordinal, Int64 fieldOffset, Byte[] buffer, Int32 bufferOffset, Int32 length)", ObjectId);
      // Async counterpart of GetBytesInternal with the same stop conditions.
      int totalBytesRead = 0;
      do
      {
        await AdvanceToColumnAsync(ordinal, dataOffset, true, cancellationToken).ConfigureAwait(false);
        int count = (int)_multipartRecordPcl.GetBytes((uint)ordinal, dataOffset, buffer, bufferOffset, length - totalBytesRead);
        totalBytesRead += count;
        if (buffer == null || _columns[ordinal].BytesRemaining == 0)
        {
          break;
        }
        dataOffset += count;
        bufferOffset += count;
      } while (totalBytesRead < length);
      Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "TdDataReader", "Int64 GetBytesInternalAsync(Int32 ordinal, Int64 fieldOffset, Byte[] buffer, Int32 bufferOffset, Int32 length)", ObjectId, "RETURN_VALUE={0}", totalBytesRead);
      return totalBytesRead;
    }

    internal async Task<long> GetCharsInternalAsync(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length, CancellationToken cancellationToken)
    {
      Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "TdDataReader", "Task<Int64> GetCharsInternalAsync(Int32 ordinal, Int64 fieldOffset, Char[] buffer, Int32 bufferOffset, Int32 length)", ObjectId);
      // Character version of the async loop, with offsets counted in characters.
      int totalCharsRead = 0;
      do
      {
        await AdvanceToColumnAsync(ordinal, dataOffset, false, cancellationToken).ConfigureAwait(false);
        int count = (int)_multipartRecordPcl.GetChars((uint)ordinal, dataOffset, buffer, bufferOffset, length - totalCharsRead);
        totalCharsRead += count;
        if (buffer == null || _columns[ordinal].BytesRemaining == 0)
        {
          break;
        }
        dataOffset += count;
        bufferOffset += count;
      } while (totalCharsRead < length);
      Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "TdDataReader", "Int64 GetCharsInternalAsync(Int32 ordinal, Int64 fieldOffset, Char[] buffer, Int32 bufferOffset, Int32 length)", ObjectId, "RETURN_VALUE={0}", totalCharsRead);
      return totalCharsRead;
    }

    internal async Task<T> GetFieldValueInternalAsync<T>(int ordinal, CancellationToken cancellationToken)
    {
      Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "TdDataReader", "Task<T> GetFieldValueInternalAsync<T>(Int32 ordinal)", ObjectId, "ordinal={0}", ordinal);
      object value = null;
      try
      {
        // Fetches parcels first when the column lies past the bound range.
        if (ordinal > _lastColumn)
        {
          await AdvanceToColumnAsync(ordinal, cancellationToken).ConfigureAwait(false);
        }
        Type requestedType = typeof(T);
        // Non-LOB columns are read by the record parcel when it supports the requested type.
        if (!_columns[ordinal].IsLob)
        {
          IGetFieldValue<T> getter = _multipartRecordPcl as IGetFieldValue<T>;
          if (getter == null)
          {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", _columns[ordinal].TdType, requestedType.Name)));
          }
          return getter.GetFieldValue((uint)ordinal);
        }
        if (_columns[ordinal] is TeraTypeLobLocator)
        {
          TeraTypeLobLocator locator;
          // The locator is obtained for the requested type; a false result means that type cannot
          // come from this locator.
          if (!_multipartRecordPcl.TryGetLobLocator(ordinal, requestedType, out locator))
          {
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", _columns[ordinal].TdType, requestedType.Name)));
          }
          // A null locator is allowed only when the caller asked for a TdBlob, TdClob or TdXml
          // wrapper.
          if (_columns[ordinal].IsNull && requestedType != typeof(TdBlob) && requestedType != typeof(TdClob) && requestedType != typeof(TdXml))
          {
            ThrowDBNull();
          }
          TdStream stream = null;
          // A stream is opened only for a non-null value and not for TdXml, which opens its own
          // data; the wrapper types receive the open stream.
          if (!_columns[ordinal].IsNull && requestedType != typeof(TdXml))
          {
            stream = new TdStream(_connection);
            await stream.OpenAsync(locator, cancellationToken).ConfigureAwait(false);
          }
          if (requestedType == typeof(TdBlob))
          {
            value = new TdBlob(_connection, (TeraTypeBlobLocator)locator, stream);
          }
          else if (requestedType == typeof(TdClob))
          {
            value = new TdClob(_connection, (TeraTypeClobLocator)locator, stream);
          }
          else if (requestedType == typeof(Stream))
          {
            value = stream;
          }
          else if (requestedType == typeof(TextReader))
          {
            value = new StreamReader(stream, _connection.InternalConnection.SessionContext.Encoding);
          }
          else if (requestedType == typeof(TdXml))
          {
            value = new TdXml(_connection, (TeraTypeXmlLocator)locator);
          }
          else if (requestedType == typeof(XmlReader))
          {
            value = TdXml.GetXmlReaderFromStream(stream);
          }
          else if (requestedType == typeof(byte[]))
          {
            // For byte arrays the whole value is read and the stream disposed, as the caller never
            // sees it.
            value = await stream.GetValueAsync(cancellationToken).ConfigureAwait(false);
            stream.Dispose();
          }
          else if (requestedType == typeof(string) || requestedType == typeof(char[]))
          {
            if (locator is TeraTypeXmlLocator)
            {
              value = await TdXml.GetValueAsync<T>(stream).ConfigureAwait(false);
            }
            else
            {
              value = await TdClob.GetValueAsync<T>(stream, locator, cancellationToken).ConfigureAwait(false);
            }
          }
          else
          {
            // An unsupported type disposes the opened stream before throwing.
            stream?.Dispose();
            throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", _columns[ordinal].TdType, requestedType.Name)));
          }
        }
        else if (requestedType == typeof(string) || requestedType == typeof(char[]))
        {
          // Inline CLOB text is gathered in chunks, then copied to an array or turned into a
          // string as requested.
          StringBuilder text = await GetClobAsStringBuilderAsync(ordinal, cancellationToken).ConfigureAwait(false);
          if (requestedType == typeof(char[]))
          {
            char[] chars = new char[text.Length];
            text.CopyTo(0, chars, 0, text.Length);
            value = chars;
          }
          else
          {
            value = text.ToString();
          }
        }
        else if (requestedType == typeof(byte[]))
        {
          // The array is sized from the full byte length and read from offset 0, so a value partly
          // consumed earlier fails the offset check.
          int length = (int)_columns[ordinal].ActualByteLength;
          byte[] bytes = new byte[length];
          value = bytes;
          await GetBytesInternalAsync(ordinal, 0L, bytes, 0, length, cancellationToken).ConfigureAwait(false);
        }
        else if (requestedType == typeof(Stream) && _columns[ordinal].TdType == TdType.Blob)
        {
          // Inline stream, text and XML readers are created by the sync getters, which also track
          // them as the inline reader.
          value = GetStream(ordinal);
        }
        else if (requestedType == typeof(TextReader) && (_columns[ordinal].TdType == TdType.Clob || _columns[ordinal].TdType == TdType.Json))
        {
          value = GetTextReader(ordinal);
        }
        else if (requestedType == typeof(XmlReader) && _columns[ordinal].TdType == TdType.Xml)
        {
          value = GetXmlReader(ordinal);
        }
        else
        {
          throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("InvalidConversion", _columns[ordinal].TdType, requestedType.Name)));
        }
      }
      finally
      {
        Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "TdDataReader", "Task<T> GetFieldValueInternalAsync<T>(Int32 ordinal)", ObjectId, "RETURN_VALUE={0}", value);
        // Runs on success, failure and cancellation, so the pending flag never stays set.
        AsyncMethodPending = false;
      }
      return (T)value;
    }

    internal async Task<bool> NextResultInternalAsync(CancellationToken cancellationToken)
    {
      Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "TdDataReader", "Task<Boolean> NextResultInternalAsync()", ObjectId);
      bool haveResult = false;
      try
      {
        // Clearing the previous state runs inside the try, so the finally block clears the pending
        // flag whatever happens.
        PrepareForNextResult();
        if (_request != null)
        {
          if (IsCancelPendingOrInvalidBehavior())
          {
            return false;
          }
          bool endOfResults = false;
          do
          {
            if (_resultSetIndex != -1)
            {
              bool hasNext;
              try
              {
                hasNext = await _request.NextResultSetAsync(cancellationToken).ConfigureAwait(false);
              }
              catch (OperationCanceledException)
              {
                // A cancelled wait marks the reader cancelled so later reads and NextResult calls
                // stop at once.
                Cancel();
                throw;
              }
              if (!hasNext)
              {
                endOfResults = true;
                break;
              }
            }
          } while (!IsDataReturningResultSet());
          haveResult = !endOfResults;
        }
        else
        {
          haveResult = ProcessMetadata();
        }
        if (haveResult)
        {
          InitColumnBindings();
        }
        return haveResult;
      }
      catch
      {
        _successPcl = null;
        _metadataPcl = null;
        _columns = null;
        throw;
      }
      finally
      {
        Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "TdDataReader", "Task<Boolean> NextResultInternalAsync()", ObjectId, "RETURN_VALUE={0}", haveResult);
        AsyncMethodPending = false;
      }
    }

    internal async Task<bool> ReadInternalAsync(CancellationToken cancellationToken)
    {
      Logger.Instance?.LogTraceCallEnter(LogComponent.DataReader, "TdDataReader", "Task<Boolean> ReadInternalAsync()", ObjectId);
      bool moreRows = false;
      try
      {
        // Same row logic as Read, but the wait for the next row is awaited and a cancelled wait
        // marks the reader cancelled.
        moreRows = InitializeRead();
        if (moreRows)
        {
          try
          {
            moreRows = await _request.NextRowAsync(cancellationToken).ConfigureAwait(false);
          }
          catch (OperationCanceledException)
          {
            Cancel();
            throw;
          }
          if (moreRows)
          {
            _multipartRecordPcl = (PclMultipartRecord)_request.GetParcel();
            _recordIndex++;
            BindColumns(true);
          }
        }
        return moreRows;
      }
      finally
      {
        Logger.Instance?.LogTraceCallReturn(LogComponent.DataReader, "TdDataReader", "Task<Boolean> ReadInternalAsync()", ObjectId, "RETURN_VALUE={0}", moreRows);
        AsyncMethodPending = false;
      }
    }

    internal TeraTypeBase GetTeraType(uint columnOrdinal)
    {
      // Gives direct access to a column descriptor by ordinal without any checks.
      return _columns[(int)columnOrdinal];
    }

    internal void Cancel()
    {
      // Does nothing on a closed reader; otherwise only sets the flag that Read and NextResult
      // check on their next call.
      if (_disposed)
      {
        return;
      }
      _cancelPending = true;
    }

    internal void ValidateReadParameters(int ordinal, long dataOffset, Array buffer, int bufferOffset, int length)
    {
      // Negative offsets and lengths are refused before the reader-state checks in AssertAll.
      if (dataOffset < 0L)
      {
        throw UtlTrace.TraceException(new ArgumentOutOfRangeException("dataOffset"));
      }
      if (bufferOffset < 0)
      {
        throw UtlTrace.TraceException(new ArgumentOutOfRangeException("bufferOffset"));
      }
      if (length < 0)
      {
        throw UtlTrace.TraceException(new ArgumentOutOfRangeException("length"));
      }
      AssertAll(ordinal);
      // For a non-empty buffer, bufferOffset must lie inside it and bufferOffset plus length must
      // fit: a buffer of 10 with offset 8 and length 3 gives 11 and throws. A null buffer skips
      // both range checks.
      if (buffer != null && buffer.Length != 0 && bufferOffset >= buffer.Length)
      {
        throw UtlTrace.TraceException(new ArgumentOutOfRangeException("bufferOffset"));
      }
      if (buffer != null && bufferOffset + length > buffer.Length)
      {
        throw UtlTrace.TraceException(new ArgumentOutOfRangeException("length"));
      }
    }

    // Keeps the last Blob opened through a locator column so consecutive reads reuse it.
    private struct TdBlobCache
    {
      /// <summary>
      /// -1 after Dispose so no column matches until a value is opened.
      /// </summary>
      private int _columnOrdinal;
      private TdBlob _blob;

      public TdBlob Blob
      {
        get { return _blob; }
      }

      public void Dispose()
      {
        // Disposing the open object and resetting the column makes the next Cache call open a
        // fresh one.
        _blob?.Dispose();
        _blob = null;
        _columnOrdinal = -1;
      }

      public void Cache(TdDataReader reader, int columnOrdinal, long fieldOffset)
      {
        // Reuses the open TdBlob only for the same column and when the requested offset is at or
        // after its stream position; another column or a backward offset disposes it and opens a
        // new one from the reader.
        if (_blob == null || _columnOrdinal != columnOrdinal)
        {
          Dispose();
        }
        else if (_blob.BaseStream.Position > fieldOffset)
        {
          Dispose();
        }
        else
        {
          return;
        }
        _blob = reader.GetTdBlob(columnOrdinal);
        _columnOrdinal = columnOrdinal;
      }
    }

    // Keeps the last Clob opened through a locator column so consecutive reads reuse it.
    private struct TdClobCache
    {
      private int _columnOrdinal;
      private TdClob _clob;

      public TdClob Clob
      {
        get { return _clob; }
      }

      public void Dispose()
      {
        // Same release rule as the Blob cache.
        _clob?.Dispose();
        _clob = null;
        _columnOrdinal = -1;
      }

      public void Cache(TdDataReader reader, int columnOrdinal, long fieldOffset)
      {
        // Same reuse rule as the Blob cache, comparing the offset with the Clob's own position.
        if (_clob == null || _columnOrdinal != columnOrdinal)
        {
          Dispose();
        }
        else if (_clob.Position > fieldOffset)
        {
          Dispose();
        }
        else
        {
          return;
        }
        _clob = reader.GetTdClob(columnOrdinal);
        _columnOrdinal = columnOrdinal;
      }
    }

    // Keeps the last Xml value opened through a locator column so consecutive reads reuse it.
    private struct TdXmlCache
    {
      private int _columnOrdinal;
      private TdXml _xml;

      public void Dispose()
      {
        // TdXml is closed rather than disposed, matching how GetTdXml releases it on failure.
        _xml?.Close();
        _xml = null;
        _columnOrdinal = -1;
      }

      public void Cache(TdDataReader reader, int columnOrdinal, long fieldOffset)
      {
        // Same reuse rule as the other caches, comparing the offset with the Xml object's
        // position.
        if (_xml == null || _columnOrdinal != columnOrdinal)
        {
          Dispose();
        }
        else if (_xml.Position > fieldOffset)
        {
          Dispose();
        }
        else
        {
          return;
        }
        _xml = reader.GetTdXml(columnOrdinal);
        _columnOrdinal = columnOrdinal;
      }

      public TdXml Xml
      {
        get { return _xml; }
      }
    }

    /// <summary>
    /// Routes GetFieldValue for the listed types to the matching public getter of Reader, which
    /// must be set first; byte arrays and char arrays go to the whole-value GetBytes and GetChars.
    /// </summary>
    private struct GetFieldValueTypeConverter : IGetFieldValue<TdBlob>, IGetFieldValue<TdClob>, IGetFieldValue<TdXml>, IGetFieldValue<Stream>, IGetFieldValue<TextReader>, IGetFieldValue<XmlReader>, IGetFieldValue<string>, IGetFieldValue<char[]>, IGetFieldValue<byte[]>
    {
      public TdDataReader Reader { get; set; }

      TdBlob IGetFieldValue<TdBlob>.GetFieldValue(uint columnIndex)
      {
        return Reader.GetTdBlob((int)columnIndex);
      }

      TdClob IGetFieldValue<TdClob>.GetFieldValue(uint columnIndex)
      {
        return Reader.GetTdClob((int)columnIndex);
      }

      TdXml IGetFieldValue<TdXml>.GetFieldValue(uint columnIndex)
      {
        return Reader.GetTdXml((int)columnIndex);
      }

      Stream IGetFieldValue<Stream>.GetFieldValue(uint columnIndex)
      {
        return Reader.GetStream((int)columnIndex);
      }

      TextReader IGetFieldValue<TextReader>.GetFieldValue(uint columnIndex)
      {
        return Reader.GetTextReader((int)columnIndex);
      }

      XmlReader IGetFieldValue<XmlReader>.GetFieldValue(uint columnIndex)
      {
        return Reader.GetXmlReader((int)columnIndex);
      }

      string IGetFieldValue<string>.GetFieldValue(uint columnIndex)
      {
        return Reader.GetString((int)columnIndex);
      }

      char[] IGetFieldValue<char[]>.GetFieldValue(uint columnIndex)
      {
        return Reader.GetChars((int)columnIndex);
      }

      byte[] IGetFieldValue<byte[]>.GetFieldValue(uint columnIndex)
      {
        return Reader.GetBytes((int)columnIndex);
      }
    }
  }
}
