using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Holds the per-statement results, exception and activity count of one request, and records
    /// the first error that allows the request to be resubmitted.
    /// </summary>
    internal class TeraCommandStatusData
    {
        /// <summary>
        /// Retryable database errors that indicate temporary conditions that 
        /// may resolve if the command is retried.
        /// </summary>
        private static readonly SortedSet<int> _retryableErrors = new SortedSet<int>
        {
            2603,
            2604,
            2605,
            2606,
            2607,
            2608,
            2614,
            2615,
            2616,
            2617,
            2618,
            2619,
            2620,
            2621,
            2622,
            2623,
            2650,
            2651,
            2658,
            2665,
            2666,
            2674,
            2675,
            2676,
            2679,
            2680,
            2682,
            2683,
            2684,
            2687,
            2689,
            2700,
            2726,
            2801,
            2802,
            2803,
            2805,
            2814,
            2844,
            2893,
            3535,
            3564,
            3577,
            3578,
            3604,
            3714,
            3751,
            3752,
            3753,
            3754,
            3755,
            3756,
            3757,
            3758,
            3759,
            3996,
            5317,
            5326,
            5410,
            5411,
            6705,
            6706,
            6750,
            6751,
            6753,
            6758,
            6759,
            6760,
            6761,
            6762,
            6767,
            6768,
            6771,
            6772,
            6773,
            6774,
            6775,
            6776,
            6777,
            6996,
            7433,
            7441,
            7442,
            7451,
            7452,
            7453,
            7454,
            7455,
            7992,
            7993,
            9102,
        };

        private TdError _firstRetryableError;
        private ArrayList _statusArray;
        private readonly TdException _exception;
        private readonly int _activityCount;

        public TeraCommandStatusData(ArrayList statusArray, TdException exception, int activityCount)
        {
            _statusArray = statusArray;
            _exception = exception;
            _activityCount = activityCount;

            // Only server-sourced errors tied to a specific statement and listed in the retryable
            // set count; an error with statement number 0 is never treated as retryable, and a
            // null exception leaves this null.
            _firstRetryableError = exception?.Errors.Cast<TdError>()
                .FirstOrDefault(error => error.Source == TdError.SOURCE_TERADATA
                    && error.StatementNumber != 0
                    && _retryableErrors.Contains(error.Number));
        }

        /// <summary>
        /// Leaves the status array null, so the indexer, Count and AnyStatus would throw until it
        /// is assigned.
        /// </summary>
        private TeraCommandStatusData() { }

        /// <summary>
        /// Checks if the specified index is valid
        /// </summary>
        /// <param name="index">0-based index</param>
        private void IsValidIndex(int index)
        {
            // Valid indexes run from 0 to Count - 1; an empty status array rejects every index.
            if (index < 0 || index >= _statusArray.Count)
            {
                throw UtlTrace.TraceException(
                    new System.IndexOutOfRangeException(
                        StringTable.Instance.GetString("TdParamCollIndexNotFound")));
            }
        }

        /// <summary>
        /// Gets the data object associated with the specifed index.
        /// </summary>
        public object this[int index]
        {
            get
            {
                IsValidIndex(index);
                return _statusArray[index];
            }
        }

        /// <summary>
        /// True if any statement errros were received from the server
        /// </summary>
        public bool AnyStatus
        {
            // True whenever any entry was stored, whether or not an exception is present.
            get { return _statusArray.Count > 0; }
        }

        /// <summary>
        /// The number of array elements
        /// </summary>
        public int Count
        {
            get { return _statusArray.Count; } 
        }

        /// <summary>
        /// The index, into parameter collection occurring at, or 
        /// -1 if no information is available.
        /// </summary>
        public int ParameterErrorIndex
        {
            get
            {
                if (_firstRetryableError == null)
                {
                    return -1;
                }

                // The result is offset from the number of status entries already received; for
                // example, with 3 entries and an error on statement 2 this returns 3 + 2 - 1 = 4.
                return _statusArray.Count + _firstRetryableError.StatementNumber - 1;
            }
        }

        /// <summary>
        /// The number of activities represented
        /// </summary>
        public int ActivityCount
        {
            get { return _activityCount; }
        }

        /// <summary>
        /// Gets the exception containing the errors, if any, associated with the data array.
        /// </summary>
        public TdException Exception
        {
            get { return _exception; }
        }

        /// <summary>
        /// The retryable database error, if any, associated with the data array.
        /// </summary>
        public TdError RetryableDatabaseError
        {
            get { return _firstRetryableError; }
        }

        /// <summary>
        /// True if the data array contains retryable error information
        /// </summary>
        public bool IsResubmitable
        {
            // Depends only on the retryable error found at construction; other errors in the
            // exception do not make the data resubmitable.
            get { return _firstRetryableError != null; }
        }

    } // TeraCommandStatusData
} // Teradata.Client.Provider
