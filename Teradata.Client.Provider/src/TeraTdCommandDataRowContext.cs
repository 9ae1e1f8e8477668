using System;
using System.Data;

namespace Teradata.Client.Provider
{
    /*
     * This class delcares a TdCommand object which is to be executed independently for each DataRow
     */

    internal class TeraTdCommandDataRowContext
    {
        // --------------------------------------------------------------
        // Constructor construct a TeraCommand by TdCommand
        //
        // @param command TdCommand to be executed
        // --------------------------------------------------------------
        public TeraTdCommandDataRowContext(TdCommand tdCommand)
        {
            // Every context starts as NotExecuted, which is the only status the batches select for
            // execution.
            _command = tdCommand;
            _commandStatus = TeraCommandStatus.NotExecuted;
        }


        // --------------------------------------------------------------
        // Constructor construct a TeraCommand by TdCommand handling shortcut code
        //
        // @param command TdCommand to be executed
        // @param row DataRow to be updated
        // @param continueUpdateOnError continue update on error or not
        // --------------------------------------------------------------
        public TeraTdCommandDataRowContext(TdCommand tdCommand, DataRow row, bool continueUpdateOnError)
            : this(tdCommand)
        {
            // Without continueUpdateOnError no row check is done, and a null value for a
            // non-nullable column is left for execution to report.
            if (continueUpdateOnError)
            {
                //--- In case a DBNull is passed as parameter, but the column does not accept NULLs
                foreach (TdParameter p in _command.Parameters)
                {
                    // Value is dereferenced here, so a parameter whose Value is null throws
                    // instead of being treated as DBNull.
                    if (!p.IsNullable && (p.Value.Equals(DBNull.Value)))
                    {
                        // An Error status keeps this row out of both batch kinds, since they only
                        // pick NotExecuted contexts.
                        _commandStatus = TeraCommandStatus.Error;
                        _rowException = new TdException("TdDataAdapterNullValueForNotNULLDataType");
                        row.RowError = _rowException.Message;
                    }
                }
            }

            // The row is assigned after the check, but the error is written directly on the row
            // passed in, so it takes effect either way.
            _row = row;
        }

        // --------------------------------------------------------------
        // Command
        //
        // Get / Set command of this context
        // --------------------------------------------------------------
        public TdCommand Command
        {
            get
            {
                return _command;
            }
            set
            {
                _command = value;
            }
        }

        // --------------------------------------------------------------
        // CommandStatus
        //
        // Get / set command status
        // --------------------------------------------------------------
        public TeraCommandStatus CommandStatus
        {
            get
            {
                return _commandStatus;
            }
            set
            {
                _commandStatus = value;
            }
        }

        // --------------------------------------------------------------
        // Row
        //
        // Get or set DataRow
        // --------------------------------------------------------------
        public DataRow Row
        {
            get
            {
                return _row;
            }
            set
            {
                _row = value;
            }
        }

        // --------------------------------------------------------------
        // RowException
        //
        // Get or set RowException
        // --------------------------------------------------------------
        public Exception RowException
        {
            get
            {
                return _rowException;
            }
            set
            {
                _rowException = value;
            }
        }

        // --------------------------------------------------------------
        // RecordsAffected
        //
        // Get or set RecordsAffected
        // --------------------------------------------------------------
        public int? RecordsAffected
        {
            get
            {
                return _recordsAffected;
            }
            set
            {
                _recordsAffected = value;
            }
        }

        TdCommand _command;
        TeraCommandStatus _commandStatus;
        DataRow _row;
        Exception _rowException;
        int? _recordsAffected;

    }//ENDS TeraTdCommandDataRowContext
}//ENDS namespace
