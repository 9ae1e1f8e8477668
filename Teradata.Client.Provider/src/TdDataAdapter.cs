/*
 * Fills and updates a DataSet through TdCommand objects, on top of DbDataAdapter, and adds two
 * event-argument classes that expose the row command as a TdCommand. During Update the base class
 * raises OnRowUpdating for each row. It then either runs that row's command and raises
 * OnRowUpdated, or uses the batching hooks: InitializeBatching, AddToBatch per row, ExecuteBatch,
 * the GetBatched accessors, ClearBatch and TerminateBatching. Batched commands are queued as
 * clones in a TeraCommandSet, and OnRowUpdating passes the current row to AddToBatch through a
 * field. When the session is not ANSI and the connection is in an explicit transaction, rows are
 * tracked so that a rollback can mark them with a RowError. With a batch size of 1 this marking
 * happens in OnRowUpdated; for batches, RollbackStatus does it from _commandInfoList.
 */
using System;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Collections.Generic;
using System.Security;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents a set of data commands and a database connection that are used to fill a DataSet and update the database.
    /// </summary>
    [DefaultEvent("RowUpdated"), DesignerCategoryAttribute("")]
    [Designer("Microsoft.VSDesigner.Data.VS.SqlDataAdapterDesigner, Microsoft.VSDesigner, Version=8.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
    public sealed class TdDataAdapter : DbDataAdapter, IDbDataAdapter
    {
        /// <summary>
        /// Counter shared by every adapter instance. ObjectId increments it atomically to hand out
        /// the id that each trace call here logs.
        /// </summary>
        static int s_objectId;
        /// <summary>
        /// Zero means no id has been taken yet. ObjectId fills it on its first read.
        /// </summary>
        private int _objectId;
        /// <summary>
        /// The default of 1 sends each row's command separately. That value also switches on the
        /// _processedRows tracking in OnRowUpdating and the rollback marking in OnRowUpdated.
        /// </summary>
        int _updateBatchSize = 1;

        /// <summary>
        /// These four fields back both the typed public properties and the explicit IDbDataAdapter
        /// properties, so a command set through either route is seen by both.
        /// </summary>
        TdCommand _deleteCommand;
        TdCommand _insertCommand;
        TdCommand _selectCommand;
        TdCommand _updateCommand;

        /// <summary>
        /// Private object instances used as keys into the inherited Events handler list; no other
        /// code can supply an equal key.
        /// </summary>
        static private readonly object EventRowUpdated = new Object();
        static private readonly object EventRowUpdating = new Object();

        /// <summary>
        /// Only the KeepCommandBatchSequence property reads or writes this flag in this class.
        /// </summary>
        bool _keepCommandBatchSequence;

        // Command set that is created during one iteration of the Update,
        // and is generated anew on every call to Update.
        TeraCommandSet _commandSet;
        /// <summary>
        /// Contexts of the batched commands queued while the session was non-ANSI and inside an
        /// explicit transaction, in AddToBatch order. RollbackStatus walks them, and a transaction
        /// change or TerminateBatching empties them.
        /// </summary>
        List<TeraTdCommandDataRowContext> _commandInfoList = new List<TeraTdCommandDataRowContext>();
        /// <summary>
        /// Highest index of _commandInfoList that RollbackStatus visits. ExecuteBatch sets it to
        /// Count - 1, so three tracked contexts give 2 and indexes 0 to 2 are checked.
        /// </summary>
        int _lastCommandSuccessful;
        /// <summary>
        /// Row from the most recent OnRowUpdating. AddToBatch receives only the command, so it
        /// takes the row to pair with it from here.
        /// </summary>
        DataRow _currentProcessingRow;
        /// <summary>
        /// Transaction of the last tracked row. When a row arrives with a different transaction
        /// object, OnRowUpdating restarts both tracking lists.
        /// </summary>
        TdTransaction _currentTx;
        /// <summary>
        /// Held as WeakReference so the list does not keep DataRows alive. OnRowUpdated skips any
        /// entry whose target has been collected.
        /// </summary>
        List<WeakReference> _processedRows = new List<WeakReference>();

        /// <summary>
        /// Constructor
        /// </summary>
        public TdDataAdapter()
            : base()
        {
            // Reading ObjectId here is what assigns this instance its trace id.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "TdDataAdapter()", ObjectId);

            // Defaults
            AcceptChangesDuringFill = true;
            // With false, the first failing row stops Update. AddToBatch also copies this flag
            // into every queued command context.
            ContinueUpdateOnError = false;
            // Passthrough uses source table and column names unchanged when no mapping exists. Add
            // lets Fill create missing tables and columns in the DataSet.
            MissingMappingAction = MissingMappingAction.Passthrough;
            MissingSchemaAction = MissingSchemaAction.Add;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "TdDataAdapter()", ObjectId);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TdDataAdapter(TdCommand command) : this()
        {
            // The chained parameterless constructor has already applied the defaults, so this only
            // adds the select command.
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "TdDataAdapter(TdCommand command)", ObjectId);
            SelectCommand = command;
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "TdDataAdapter(TdCommand command)", ObjectId);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TdDataAdapter(string commandText, TdConnection connection) : this()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "TdDataAdapter(String commandText, TdConnection connection)", ObjectId);

            // The command's CommandText is set after creation, so whatever text the connection's
            // CreateCommand gives it is replaced.
            if (connection != null)
            {
                // Create the command via the factory to allow derived Connection classes
                TdCommand command = connection.CreateCommand();
                command.CommandText = commandText;
                SelectCommand = command;
            }
            else
            {
                // The connection is null here, so the command is built without one and a
                // connection has to be assigned before the adapter can run it.
                SelectCommand = new TdCommand(commandText, connection);
            }

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "TdDataAdapter(String commandText, TdConnection connection)", ObjectId);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TdDataAdapter(string commandText, string connectionString) : this()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "TdDataAdapter(String commandText, String connectionString)", ObjectId);
            // A new TdConnection is built from the string and attached to the command. Nothing
            // here opens or disposes it.
            SelectCommand = new TdCommand(commandText) { Connection = new TdConnection(connectionString) };
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "TdDataAdapter(String commandText, String connectionString)", ObjectId);
        }
               
        /// <summary>
        /// This explicit interface implementation and the three after it read and write the same
        /// fields as the typed properties.
        /// </summary>
        IDbCommand IDbDataAdapter.DeleteCommand
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "IDbCommand IDbDataAdapter.get_DeleteCommand()", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "IDbCommand IDbDataAdapter.get_DeleteCommand()", ObjectId);
                return _deleteCommand;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "IDbDataAdapter.set_DeleteCommand(IDbCommand)", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "IDbDataAdapter.set_DeleteCommand(IDbCommand)", ObjectId);
                // The cast throws InvalidCastException for any IDbCommand that is not a TdCommand.
                // A null value is stored as null.
                _deleteCommand = (TdCommand)value;
            }
        }

        IDbCommand IDbDataAdapter.InsertCommand
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "IDbCommand IDbDataAdapter.get_InsertCommand()", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "IDbCommand IDbDataAdapter.get_InsertCommand()", ObjectId);
                return _insertCommand;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "IDbDataAdapter.set_InsertCommand(IDbCommand)", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "IDbDataAdapter.set_InsertCommand(IDbCommand)", ObjectId);
                // Same cast rule as DeleteCommand: only a TdCommand or null is accepted.
                _insertCommand = (TdCommand)value;
            }
        }

        IDbCommand IDbDataAdapter.SelectCommand
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "IDbCommand IDbDataAdapter.get_SelectCommand()", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "IDbCommand IDbDataAdapter.get_SelectCommand()", ObjectId);
                return _selectCommand;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "IDbDataAdapter.set_SelectCommand(IDbCommand)", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "IDbDataAdapter.set_SelectCommand(IDbCommand)", ObjectId);
                // The cast means code holding the adapter as IDbDataAdapter can only install a
                // TdCommand as the select command.
                _selectCommand = (TdCommand)value;
            }
        }

        IDbCommand IDbDataAdapter.UpdateCommand
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "IDbCommand IDbDataAdapter.get_UpdateCommand()", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "IDbCommand IDbDataAdapter.get_UpdateCommand()", ObjectId);
                return _updateCommand;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "IDbDataAdapter.set_UpdateCommand(IDbCommand)", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "IDbDataAdapter.set_UpdateCommand(IDbCommand)", ObjectId);
                // Same cast rule: a foreign IDbCommand raises InvalidCastException before the
                // field changes.
                _updateCommand = (TdCommand)value;
            }
        }

        /// <summary>
        /// Typed command that is used to DELETE a DataRow in an ADO dataset.
        /// </summary>
        public TdCommand DeleteCommand 
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "TdCommand get_DeleteCommand()", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "TdCommand get_DeleteCommand()", ObjectId);
                return _deleteCommand;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "set_DeleteCommand(TdCommand)", ObjectId);
                // No type check is needed because the parameter is already a TdCommand; null
                // clears the delete command.
                _deleteCommand = value;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "set_DeleteCommand(TdCommand)", ObjectId);
            }
        }

        /// <summary>
        /// Typed command that is used to INSERT a DataRow in an ADO dataset.
        /// </summary>
        public TdCommand InsertCommand
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "TdCommand get_InsertCommand()", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "TdCommand get_InsertCommand()", ObjectId);
                return _insertCommand;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "set_InsertCommand(TdCommand)", ObjectId);
                _insertCommand = value;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "set_InsertCommand(TdCommand)", ObjectId);
            }
        }

        /// <summary>
        /// Typed command that is used to SELECT DataRows in an ADO dataset.
        /// </summary>
        public new TdCommand SelectCommand
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "TdCommand get_SelectCommand()", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "TdCommand get_SelectCommand()", ObjectId);
                // Returns the same field that IDbDataAdapter.SelectCommand returns, so both views
                // always agree.
                return _selectCommand;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "set_SelectCommand(TdCommand)", ObjectId);
                // Assignments through the constructors that take command text also go through this
                // setter.
                _selectCommand = value;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "set_SelectCommand(TdCommand)", ObjectId);
            }
        }

        /// <summary>
        /// Typed command that is used to UPDATE a DataRow in an ADO dataset.
        /// </summary>
        public TdCommand UpdateCommand
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "TdCommand get_UpdateCommand()", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "TdCommand get_UpdateCommand()", ObjectId);
                return _updateCommand;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "set_UpdateCommand(TdCommand)", ObjectId);
                _updateCommand = value;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "set_UpdateCommand(TdCommand)", ObjectId);
            }
        }

        /// <summary>
        /// Gets or sets whether the command batch sequence is kept.
        /// </summary>
        public bool KeepCommandBatchSequence
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "TdCommand get_KeepCommandBatchSequence(Boolean)", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "TdCommand get_KeepCommandBatchSequence(Boolean)", ObjectId,
                    "RETURN_VAL={0}", _keepCommandBatchSequence);
                // The value is only stored and returned here.
                return _keepCommandBatchSequence;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "set_KeepCommandBatchSequence(Boolean)", ObjectId,
                    "Value={0}", value);
                _keepCommandBatchSequence = value;
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "set_KeepCommandBatchSequence(Boolean)", ObjectId);
            }
        }

        /// <summary>
        /// Gets or sets the number of commands to batch into a single dataset update round-trip.
        /// </summary>
        public override int UpdateBatchSize
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "Int32 get_UpdateBatchSize()", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "Int32 get_UpdateBatchSize()", ObjectId, "RETURN_VAL={0}", _updateBatchSize);
                return _updateBatchSize;
            }
            set
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "set_UpdateBatchSize(Int32)", ObjectId, "Value={0}", _updateBatchSize);

                // Zero passes this check, so only negative values are rejected. The message comes
                // from the string table, and the exception is passed through
                // UtlTrace.TraceException before it is thrown.
                if (value < 0)
                {
                    throw UtlTrace.TraceException(new ArgumentOutOfRangeException(nameof(value), StringTable.Instance.GetString("TdDataAdapterInvalidBatchSize")));
                }

                // The value chosen here decides, in OnRowUpdating and OnRowUpdated, whether
                // rollback tracking works per row (1) or through the batch lists (any other
                // value).
                _updateBatchSize = value;

                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "set_UpdateBatchSize(Int32)", ObjectId);
            }
        }

        /// <summary>Occurs during Update after a command is executed against the data source.</summary>
        public event TdRowUpdatedEventHandler RowUpdated
        {
            // Handlers go into the inherited Events list under EventRowUpdated, and OnRowUpdated
            // reads them back from there.
            add => Events.AddHandler(EventRowUpdated, value);
            remove => Events.RemoveHandler(EventRowUpdated, value);
        }

        /// <summary>Occurs during Update before a command is executed against the data source.</summary>
        public event TdRowUpdatingEventHandler RowUpdating
        {
            add
            {
                TdRowUpdatingEventHandler handler = (TdRowUpdatingEventHandler)Events[EventRowUpdating];
                // When a command builder registers its handler, the handler of a previous
                // command builder is removed so that only one of them is kept.
                if ((null != handler) && (null != value) && (value.Target is DbCommandBuilder))
                {
                    // Only the first handler whose target is a DbCommandBuilder is removed, and
                    // then the loop stops. For example, [userHandler, builderA] becomes
                    // [userHandler, builderB] when builderB subscribes.
                    Delegate[] d = handler.GetInvocationList();
                    for (int i = 0; i < d.Length; ++i)
                    {
                        if (d[i].Target is DbCommandBuilder)
                        {
                            Events.RemoveHandler(EventRowUpdating, d[i]);
                            break;
                        }
                    }
                }
                // The new handler is added whether or not an older builder handler was found.
                // Handlers whose target is not a command builder are simply appended.
                Events.AddHandler(EventRowUpdating, value);
            }
            remove => Events.RemoveHandler(EventRowUpdating, value);
        }

        /// <summary>
        /// Initializes a new instance of the TdRowUpdatedEventArgs class.
        /// </summary>
        protected override RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, DbCommand command, StatementType statementType, DataTableMapping tableMapping)", ObjectId);
            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "RowUpdatedEventArgs CreateRowUpdatedEvent(DataRow dataRow, DbCommand command, StatementType statementType, DataTableMapping tableMapping)", ObjectId, string.Empty);
            // The command is cast to TdCommand so that RowUpdated handlers get the typed Command
            // property. A null command passes through as null.
            return new TdRowUpdatedEventArgs(dataRow, (TdCommand)command, statementType, tableMapping);
        }

        /// <summary>
        /// Initializes a new instance of the TdRowUpdatingEventArgs class. 
        /// </summary>
        protected override RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, DbCommand command, StatementType statementType, DataTableMapping tableMapping)", ObjectId);
            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "RowUpdatingEventArgs CreateRowUpdatingEvent(DataRow dataRow, DbCommand command, StatementType statementType, DataTableMapping tableMapping)", ObjectId, string.Empty);
            // Returns the typed arguments, which OnRowUpdating recognises with its "as" cast; any
            // other argument type would skip its handlers and tracking.
            return new TdRowUpdatingEventArgs(dataRow, (TdCommand)command, statementType, tableMapping);
        }

        /// <summary>
        /// Raises the TdRowUpdated event.
        /// </summary>
        protected override void OnRowUpdated(RowUpdatedEventArgs value)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "void OnRowUpdated(RowUpdatedEventArgs value)", ObjectId);
            // Handlers are called only when the arguments are TdRowUpdatedEventArgs, which
            // CreateRowUpdatedEvent produces.
            TdRowUpdatedEventHandler handler = (TdRowUpdatedEventHandler)Events[EventRowUpdated];
            TdRowUpdatedEventArgs tdValue = value as TdRowUpdatedEventArgs;

            if ((null != handler) && (null != tdValue))
            {
                handler(this, tdValue);
            }

            // Per-row rollback marking only applies with batch size 1. Batched updates are marked
            // by RollbackStatus from _commandInfoList instead.
            if (UpdateBatchSize == 1)
            {
                if ((tdValue != null) && (tdValue.Command != null) && (tdValue.Errors != null))
                {
                    TdException tdException = tdValue.Errors as TdException;
                    // Marking happens only when Errors is a TdException reporting that the
                    // transaction was rolled back. Any other error leaves earlier rows untouched.
                    if ((tdException != null) && (tdException.TxRolledBack))
                    {
                        TdConnection conn = tdValue.Command.Connection;
                        // If the connection is null or no longer open, nothing is marked.
                        if ((conn != null) && (conn.State == ConnectionState.Open))
                        {
                            // Tracked rows are marked only for a non-ANSI session still inside an
                            // explicit transaction, the same condition under which OnRowUpdating
                            // recorded them.
                            if (!conn.InternalConnection.SessionContext[WpSessionContext.SessionOptions.AnsiSession] && conn.IsInExplicitTx())
                            {
                                Logger.Instance?.LogDebug(LogComponent.DataAdapter, "Rollback all processed rows");
                                TdException toMark = new TdException("RolledBackError");
                                // The failing row is in this list too, because OnRowUpdating added
                                // it before its command ran. Every live row tracked in the current
                                // transaction receives the rollback message.
                                foreach (WeakReference weakReference in _processedRows)
                                {
                                    DataRow row = (DataRow)weakReference.Target;
                                    if (row != null)
                                    {
                                        row.RowError = toMark.Message;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "void OnRowUpdated(RowUpdatedEventArgs value)", ObjectId, string.Empty);
        }

        /// <summary>
        /// Raises the TdRowUpdating event.
        /// </summary>
        protected override void OnRowUpdating(RowUpdatingEventArgs value)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "void OnRowUpdating(RowUpdatingEventArgs value)", ObjectId);
            // The handlers run before the tracking below. The Command checked afterwards is
            // therefore whatever a handler left in the arguments.
            TdRowUpdatingEventHandler handler = (TdRowUpdatingEventHandler)Events[EventRowUpdating];
            TdRowUpdatingEventArgs tdValue = value as TdRowUpdatingEventArgs;

            if ((null != handler) && (null != tdValue))
            {
                handler(this, tdValue);
            }
            if (tdValue != null)
            {
                // Recorded whenever the arguments are typed, even outside a transaction, so
                // AddToBatch can pair every queued command with its row.
                _currentProcessingRow = tdValue.Row;
                if (tdValue.Command != null)
                {
                    if (tdValue.Row != null)
                    {
                        TdConnection conn = tdValue.Command.Connection;
                        // Rows are tracked only when the connection is open, the session is not
                        // ANSI and an explicit transaction is active.
                        if ((conn != null) && (conn.State == ConnectionState.Open)
                            && (!conn.InternalConnection.SessionContext[WpSessionContext.SessionOptions.AnsiSession]
                                && conn.IsInExplicitTx()))
                        {
                            Logger.Instance?.LogDebug(LogComponent.DataAdapter, "Save row in case of rollback");
                            // A different transaction object means earlier tracked rows belong to
                            // a finished transaction. Both lists restart, so a later rollback
                            // marks only rows of the current one. For example, rows A and B
                            // tracked under tx1 are dropped when row C arrives under tx2.
                            if (!ReferenceEquals(_currentTx, tdValue.Command.Transaction))
                            {
                                _currentTx = tdValue.Command.Transaction;

                                _processedRows.Clear();
                                if (_commandInfoList != null)
                                {
                                    _commandInfoList.Clear();
                                    _lastCommandSuccessful = 0;
                                }
                            }
                            // With batching, rows are tracked as command contexts in AddToBatch
                            // instead of here.
                            if (UpdateBatchSize == 1)
                            {
                                _processedRows.Add(new WeakReference(tdValue.Row));
                            }
                        }
                    }
                }
            }
            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "void OnRowUpdating(RowUpdatingEventArgs value)", ObjectId, string.Empty);
        }

        /// <summary>
        /// Overridden. Initializes batching for the TdDataAdapter.
        /// </summary>
        protected override void InitializeBatching()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "void InitializeBatching()", ObjectId);
            // A fresh command set is built for each batching run. TerminateBatching drops it
            // again.
            _commandSet = new TeraCommandSet(this);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "void InitializeBatching()", ObjectId);
        }

        /// <summary>
        /// Adds a known command to the current batch.
        /// </summary>
        /// <returns>Total Commands in queue currently</returns>
        protected override int AddToBatch(IDbCommand command)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "Int32 AddToBatch(IDbCommand command)", ObjectId, " command text: {0} ", (command == null ? "NULL" : command.CommandText));
            if (command != null)
            {
                TdCommand iCmd = command as TdCommand;
                if (iCmd != null)
                {
                    // A clone is queued, so the entry keeps its own copy of the command's state at
                    // this point while the adapter goes on reusing its command object for later
                    // rows. The row stored with it is the one OnRowUpdating recorded.
                    TeraTdCommandDataRowContext commandInfo = new TeraTdCommandDataRowContext((TdCommand)((ICloneable)iCmd).Clone(), _currentProcessingRow, ContinueUpdateOnError);
                    _commandSet.Append(commandInfo); //kept for batch execution.

                    TdConnection conn = iCmd.Connection;
                    if ((conn != null) && (conn.State == ConnectionState.Open))
                    {
                        // Only contexts queued in a non-ANSI explicit transaction are kept for
                        // RollbackStatus. All contexts still go to the command set for execution.
                        if (!conn.InternalConnection.SessionContext[WpSessionContext.SessionOptions.AnsiSession] && conn.IsInExplicitTx())
                        {
                            _commandInfoList.Add(commandInfo);
                        }
                    }
                }
                else
                {
                    // A command that is not a TdCommand is rejected. A null command queues
                    // nothing, and the current count is returned.
                    throw UtlTrace.TraceException(new ArgumentException("TdDataAdapter:AddToBatch:command"));
                }
            }

            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "Int32 AddToBatch(IDbCommand command)", ObjectId, "return value: {0} ", _commandSet.CommandCount);
            // GetBatchedParameter and GetBatchedRecordsAffected subtract one from the identifier
            // they receive, so a count of 3 returned here lines up with index 2 in the command
            // set.
            return _commandSet.CommandCount;
        }

        /// <summary>
        /// Removes all ado batch commands.
        /// </summary>
        protected override void ClearBatch()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "void ClearBatch()", ObjectId);
            // The null-conditional guards against a call after TerminateBatching has set the set
            // to null or before InitializeBatching has run.
            _commandSet?.Clear();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "void ClearBatch()", ObjectId);
        }

        /// <summary>
        /// Executes a batch of known commands.
        /// </summary>
        protected override int ExecuteBatch()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "Int32 ExecuteBatch()", ObjectId);
            // The command set's result is returned unchanged as this batch's rows-affected count.
            int result = _commandSet.ExecuteNonQuery();
            // Every context tracked so far becomes a candidate for RollbackStatus. An empty list
            // gives -1, so its loop does not run.
            _lastCommandSuccessful = _commandInfoList.Count - 1;

            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "Int32 ExecuteBatch()", ObjectId, " return value: {0} ", result);

            return result;
        }

        /// <summary>
        /// Overridden. See documentation for method &lt;see cref="DbDataAdapter"/&gt;
        /// </summary>
        protected override void TerminateBatching()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "void TerminateBatching()", ObjectId);
            if (_commandSet != null)
            {
                // The next InitializeBatching builds a new set, so nothing queued survives between
                // batching runs.
                _commandSet = null;
            }
            if (_commandInfoList != null)
            {
                // Only the batch contexts are reset here. _processedRows is left as it is and is
                // cleared only when OnRowUpdating sees a new transaction.
                _commandInfoList.Clear();
                _lastCommandSuccessful = 0;
            }
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "void TerminateBatching()", ObjectId);
        }

        /// <summary>
        /// Gets a parameter from a batched command based upon command and parameter indexes.
        /// </summary>
        protected override IDataParameter GetBatchedParameter(int commandIdentifier, int parameterIndex)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "IDataParameter GetBatchedParameter(int commandIdentifier, int parameterIndex)", ObjectId);
            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "IDataParameter GetBatchedParameter(int commandIdentifier, int parameterIndex)", ObjectId, string.Empty);
            // Converts the 1-based command identifier from AddToBatch to a 0-based index into the
            // command set.
            return _commandSet.GetParameters((commandIdentifier - 1), parameterIndex);
        }

        /// <summary>
        /// Gets the error and the number of rows affected for the given command in a batch.
        /// </summary>
        protected override bool GetBatchedRecordsAffected(int commandIdentifier, out int recordsAffected, out Exception error)
        {
            // Same 1-based to 0-based conversion. The command set supplies both the affected-row
            // count and any error for that command.
            return _commandSet.GetRecordsAffected((commandIdentifier - 1), out recordsAffected, out error);
        }

        /// <summary>
        /// Has an event-handler signature, but neither sender nor args is read. Walks indexes 0 to
        /// _lastCommandSuccessful and turns every Successful context into Rolledback, setting its
        /// row's RowError. Contexts with any other status keep it, so statuses [Successful,
        /// Successful, Failed] become [Rolledback, Rolledback, Failed].
        /// </summary>
        internal void RollbackStatus(object sender, TeraRollbackEventArgs args)
        {
            Logger.Instance?.LogTraceCallEnter(LogComponent.DataAdapter, "TdDataAdapter", "void RollbackStatus(Object sender, TeraRollbackEventArgs args)", ObjectId, string.Empty);
            // Every marked row gets the Message of a TdException built from "RolledBackError", the
            // same text OnRowUpdated uses.
            TdException toMark = new TdException("RolledBackError");

            for (int i = 0; i <= _lastCommandSuccessful; ++i)
            {
                if (_commandInfoList[i].CommandStatus == TeraCommandStatus.Successful)
                {
                    _commandInfoList[i].CommandStatus = TeraCommandStatus.Rolledback;
                    _commandInfoList[i].Row.RowError = toMark.Message;
                }
            }

            Logger.Instance?.LogTraceCallReturn(LogComponent.DataAdapter, "TdDataAdapter", "void RollbackStatus(Object sender, TeraRollbackEventArgs args)", ObjectId, string.Empty);
        }

        internal int ObjectId
        {
            get
            {
                // Ids start at 1, so zero always means unassigned. Interlocked.Increment keeps the
                // counter consistent across instances created on different threads.
                if (_objectId == 0)
                {
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }
    }

    /// <summary>
    /// Provides data for the Teradata.Client.Provider.TdDataAdapter.RowUpdating event.
    /// </summary>
    public sealed class TdRowUpdatingEventArgs : RowUpdatingEventArgs
    {
        /// <summary>
        /// This counter belongs to this class alone, so its ids run independently of the adapter's
        /// and can repeat numbers used there.
        /// </summary>
        static int s_objectId;
        private int _objectId;
        /// <summary>
        /// Initializes a new instance of the <see cref="TdRowUpdatingEventArgs"/> class. 
        /// </summary>
        public TdRowUpdatingEventArgs(DataRow dataRow, TdCommand command, StatementType statementType, DataTableMapping tableMapping) : base(dataRow, command, statementType, tableMapping)
        {
        }

        /// <summary>
        /// Get The TdCommand to execute when TdDataAdapter.Update is called.
        /// </summary>
        public new TdCommand Command 
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdRowUpdatingEventArgs", "TdCommand get_Command()", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdRowUpdatingEventArgs", "TdCommand get_Command()", ObjectId);
                // The constructor only accepts a TdCommand, so this cast recovers the typed
                // command. A null command returns null.
                return (TdCommand)base.Command;
            }
        }

        internal int ObjectId
        {
            get
            {
                if (_objectId == 0)
                {
                    // Lazily assigned like the adapter's id, but drawn from this class's own
                    // counter.
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }
    }

    /// <summary>
    /// Provides data for the Teradata.Client.Provider.TdDataAdapter.RowUpdated event.
    /// </summary>
    public sealed class TdRowUpdatedEventArgs : RowUpdatedEventArgs
    {
        /// <summary>
        /// A separate counter for updated-event arguments, independent of the other two classes.
        /// </summary>
        static int s_objectId;
        private int _objectId;
        /// <summary>
        /// Initializes a new instance of the <see cref="TdRowUpdatedEventArgs"/> class. 
        /// </summary>
        public TdRowUpdatedEventArgs(DataRow dataRow, TdCommand command, StatementType statementType, DataTableMapping tableMapping): base(dataRow, command, statementType, tableMapping)
        {
        }

        /// <summary>
        /// Get The TdCommand executed when TdDataAdapter.Update is called.
        /// </summary>
        public new TdCommand Command 
        {
            get
            {
                Logger.Instance?.LogTraceExternalCallEnter(LogComponent.DataAdapter, "TdRowUpdatedEventArgs", "TdCommand get_Command()", ObjectId);
                Logger.Instance?.LogTraceExternalCallReturn(LogComponent.DataAdapter, "TdRowUpdatedEventArgs", "TdCommand get_Command()", ObjectId);
                // Returns the command passed to the constructor, cast back to TdCommand, for
                // RowUpdated handlers and for OnRowUpdated's rollback check.
                return (TdCommand)base.Command;
            }
        }

        internal int ObjectId
        {
            get
            {
                if (_objectId == 0)
                {
                    // Taken only on the first trace call that reads ObjectId; later reads return
                    // the stored value.
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }
    }
}
