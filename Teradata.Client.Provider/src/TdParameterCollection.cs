using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;

namespace Teradata.Client.Provider
{
    /// <summary>
    /// Represents the parameters of a <see cref="TdCommand"/>. The parameters are sent to the
    /// database in the order of the collection, one for each ? marker of the command text.
    /// </summary>
    /// <remarks>
    /// A parameter belongs to one collection at a time. Inside the provider a collection can
    /// also hold a parameter array: rows of parameters added with AddParameterSet, sent to the
    /// database as one request with one data row per set. Count then gives the number of rows.
    /// </remarks>
    [ListBindable(false)]
    public sealed class TdParameterCollection : DbParameterCollection
    {
        private static int s_objectId;
        private int _objectId;

        private readonly List<TdParameter> _items = new List<TdParameter>();

        // Rows of a parameter array; empty unless AddParameterSet was used.
        private readonly List<ArrayList> _parameterSets = new List<ArrayList>();

        private int _lobOutParameterCounter;
        private int _outParameterCounter;
        private int _inOutParameterCounter;
        private bool _lobOutParamInPreviousExecution;

        internal int ObjectId
        {
            get
            {
                if (_objectId == 0)
                {
                    _objectId = System.Threading.Interlocked.Increment(ref s_objectId);
                }
                return _objectId;
            }
        }

        /// <summary>
        /// Only a command creates its parameter collection.
        /// </summary>
        internal TdParameterCollection()
        {
        }

        #region Typed members

        /// <summary>
        /// Gets or sets the parameter at the given position.
        /// </summary>
        public new TdParameter this[int index]
        {
            get
            {
                return (TdParameter)GetParameter(index);
            }
            set
            {
                SetParameter(index, value);
            }
        }

        /// <summary>
        /// Gets or sets the parameter with the given name.
        /// </summary>
        public new TdParameter this[string parameterName]
        {
            get
            {
                return (TdParameter)GetParameter(parameterName);
            }
            set
            {
                SetParameter(parameterName, value);
            }
        }

        /// <summary>
        /// Adds the parameter at the end of the collection and returns it.
        /// </summary>
        public TdParameter Add(TdParameter parameter)
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Parameter, nameof(TdParameterCollection), "TdParameter Add(TdParameter parameter)", ObjectId);
            Validate(-1, parameter);
            AssertNoParameterArray();
            parameter.Parent = this;
            _items.Add(parameter);
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Parameter, nameof(TdParameterCollection), "TdParameter Add(TdParameter parameter)", ObjectId);
            return parameter;
        }

        #endregion

        #region DbParameterCollection

        /// <summary>
        /// The number of parameters, or the number of rows when a parameter array is held.
        /// </summary>
        public override int Count
        {
            get
            {
                return ParameterArrayBeingUsed ? _parameterSets.Count : _items.Count;
            }
        }

        public override object SyncRoot
        {
            get
            {
                return ((ICollection)_items).SyncRoot;
            }
        }

        public override bool IsFixedSize
        {
            get
            {
                return false;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public override bool IsSynchronized
        {
            get
            {
                return false;
            }
        }

        public override int Add(object value)
        {
            Add(ValidateType(value));
            return _items.Count - 1;
        }

        public override void AddRange(Array values)
        {
            if (values == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(values)));
            }

            // Every element is checked before any is added, so a bad element adds nothing.
            foreach (object value in values)
            {
                Validate(-1, ValidateType(value));
            }
            foreach (object value in values)
            {
                Add((TdParameter)value);
            }
        }

        /// <summary>
        /// Removes every parameter and every row of a parameter array.
        /// </summary>
        public override void Clear()
        {
            Logger.Instance?.LogTraceExternalCallEnter(LogComponent.Parameter, nameof(TdParameterCollection), "void Clear()", ObjectId);
            foreach (TdParameter parameter in _items)
            {
                parameter.Parent = null;
            }
            _items.Clear();
            _parameterSets.Clear();
            Logger.Instance?.LogTraceExternalCallReturn(LogComponent.Parameter, nameof(TdParameterCollection), "void Clear()", ObjectId);
        }

        public override bool Contains(object value)
        {
            return -1 != IndexOf(value);
        }

        public override bool Contains(string value)
        {
            return -1 != IndexOf(value);
        }

        public override void CopyTo(Array array, int index)
        {
            ((ICollection)_items).CopyTo(array, index);
        }

        public override IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        public override int IndexOf(object value)
        {
            TdParameter parameter = value as TdParameter;
            return parameter == null ? -1 : _items.IndexOf(parameter);
        }

        /// <summary>
        /// Position of the parameter with the given name, or -1. An exact match is looked for
        /// first, then a match that ignores case.
        /// </summary>
        public override int IndexOf(string parameterName)
        {
            if (parameterName == null)
            {
                return -1;
            }

            for (int i = 0; i < _items.Count; i++)
            {
                if (string.Equals(_items[i].ParameterName, parameterName, StringComparison.Ordinal))
                {
                    return i;
                }
            }
            for (int i = 0; i < _items.Count; i++)
            {
                if (string.Equals(_items[i].ParameterName, parameterName, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }

        public override void Insert(int index, object value)
        {
            TdParameter parameter = ValidateType(value);
            Validate(-1, parameter);
            AssertNoParameterArray();
            if (index < 0 || index > _items.Count)
            {
                throw UtlTrace.TraceException(new ArgumentOutOfRangeException(nameof(index), StringTable.Instance.GetString("TdParamCollIndexNotFound")));
            }
            parameter.Parent = this;
            _items.Insert(index, parameter);
        }

        public override void Remove(object value)
        {
            TdParameter parameter = ValidateType(value);
            int index = _items.IndexOf(parameter);
            if (index < 0)
            {
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdParamCollDoesNotExists", parameter.ParameterName), nameof(value)));
            }
            RemoveAt(index);
        }

        public override void RemoveAt(int index)
        {
            AssertIndex(index);
            _items[index].Parent = null;
            _items.RemoveAt(index);
        }

        public override void RemoveAt(string parameterName)
        {
            RemoveAt(IndexOfExisting(parameterName));
        }

        protected override DbParameter GetParameter(int index)
        {
            AssertIndex(index);
            return _items[index];
        }

        protected override DbParameter GetParameter(string parameterName)
        {
            return _items[IndexOfExisting(parameterName)];
        }

        protected override void SetParameter(int index, DbParameter value)
        {
            AssertIndex(index);
            TdParameter parameter = ValidateType(value);
            Validate(index, parameter);
            _items[index].Parent = null;
            parameter.Parent = this;
            _items[index] = parameter;
        }

        protected override void SetParameter(string parameterName, DbParameter value)
        {
            SetParameter(IndexOfExisting(parameterName), value);
        }

        #endregion

        #region Internal members

        /// <summary>
        /// True when the collection holds a parameter array.
        /// </summary>
        internal bool ParameterArrayBeingUsed
        {
            get
            {
                return _parameterSets.Count > 0;
            }
        }

        /// <summary>
        /// Adds one row of a parameter array: the parameters of one execution of the command, in
        /// the order of the ? markers. Every row must have as many parameters as the first. The
        /// parameters stay owned by the commands they came from.
        /// </summary>
        internal void AddParameterSet(ArrayList parameterSet)
        {
            if (parameterSet == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(parameterSet)));
            }

            // A parameter array replaces the single parameter row; the two cannot be mixed.
            if (_items.Count > 0 || parameterSet.Count == 0 ||
                (_parameterSets.Count > 0 && _parameterSets[0].Count != parameterSet.Count))
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidParameterArray")));
            }

            foreach (object parameter in parameterSet)
            {
                ValidateType(parameter);
            }

            _parameterSets.Add(parameterSet);
        }

        /// <summary>
        /// The values to send: one row of TeraTypes per parameter row, built with the session
        /// context. Null when the command has no parameters that send a value.
        /// </summary>
        internal TeraTypeBase[][] GetTeraTypes(WpSessionContext sessionContext)
        {
            if (ParameterArrayBeingUsed)
            {
                TeraTypeBase[][] rows = new TeraTypeBase[_parameterSets.Count][];
                for (int row = 0; row < _parameterSets.Count; row++)
                {
                    ArrayList set = _parameterSets[row];
                    rows[row] = new TeraTypeBase[set.Count];
                    for (int column = 0; column < set.Count; column++)
                    {
                        rows[row][column] = ((TdParameter)set[column]).GetTeraTypeBase(sessionContext);
                    }
                }
                return rows;
            }

            // An output-only parameter sends no value: the CALL names it (TdCommand.GenerateCallStmt).
            List<TdParameter> sent = _items.FindAll(p => p.Direction != ParameterDirection.Output);
            if (sent.Count == 0)
            {
                return null;
            }

            TeraTypeBase[][] values = new TeraTypeBase[1][];
            values[0] = new TeraTypeBase[sent.Count];
            for (int i = 0; i < sent.Count; i++)
            {
                values[0][i] = sent[i].GetTeraTypeBase(sessionContext);
            }
            return values;
        }

        /// <summary>
        /// Closes the TdBlob, TdClob and TdXml objects that LOB output parameters received from
        /// the last execution; they read through the response of that execution, which is about
        /// to be closed.
        /// </summary>
        /// <param name="clearOutValues">also drop the closed objects from the parameters</param>
        internal void CloseDeferredOutLobs(bool clearOutValues)
        {
            foreach (TdParameter parameter in _items)
            {
                if (parameter.Direction == ParameterDirection.Input)
                {
                    continue;
                }

                object outValue = parameter.OutValue;
                bool isLob = true;
                if (outValue is TdBlob)
                {
                    ((TdBlob)outValue).Dispose();
                }
                else if (outValue is TdClob)
                {
                    ((TdClob)outValue).Dispose();
                }
                else if (outValue is TdXml)
                {
                    ((TdXml)outValue).Close();
                }
                else
                {
                    isLob = false;
                }

                if (isLob && clearOutValues)
                {
                    parameter.OutValue = null;
                }
            }
            _lobOutParamInPreviousExecution = false;
        }

        /// <summary>
        /// Number of output and input-output parameters of a LOB type.
        /// </summary>
        internal int LobOutParameterCounter
        {
            get { return _lobOutParameterCounter; }
            set { _lobOutParameterCounter = value; }
        }

        /// <summary>
        /// Number of output parameters.
        /// </summary>
        internal int OutParameterCounter
        {
            get { return _outParameterCounter; }
            set { _outParameterCounter = value; }
        }

        /// <summary>
        /// Number of input-output parameters.
        /// </summary>
        internal int InOutParameterCounter
        {
            get { return _inOutParameterCounter; }
            set { _inOutParameterCounter = value; }
        }

        /// <summary>
        /// True while LOB output values of the previous execution are still open.
        /// </summary>
        internal bool LobOutParamInPreviousExecution
        {
            get { return _lobOutParamInPreviousExecution; }
            set { _lobOutParamInPreviousExecution = value; }
        }

        #endregion

        #region Private helpers

        private static TdParameter ValidateType(object value)
        {
            if (value == null)
            {
                throw UtlTrace.TraceException(new ArgumentNullException(nameof(value)));
            }

            TdParameter parameter = value as TdParameter;
            if (parameter == null)
            {
                throw UtlTrace.TraceException(new InvalidCastException(StringTable.Instance.GetString("TdParamInvalidType_P1", value.GetType().FullName)));
            }
            return parameter;
        }

        /// <summary>
        /// A parameter can be in one collection only, and only once (the slot being replaced
        /// excepted).
        /// </summary>
        private void Validate(int replacedIndex, TdParameter parameter)
        {
            if (parameter.Parent != null && !ReferenceEquals(parameter.Parent, this))
            {
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdParamCollAlreadyAMember", parameter.ParameterName)));
            }

            int existing = _items.IndexOf(parameter);
            if (existing >= 0 && existing != replacedIndex)
            {
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdParamCollAlreadyAMember", parameter.ParameterName)));
            }
        }

        private void AssertNoParameterArray()
        {
            if (ParameterArrayBeingUsed)
            {
                throw UtlTrace.TraceException(new InvalidOperationException(StringTable.Instance.GetString("InvalidParameterArray")));
            }
        }

        private void AssertIndex(int index)
        {
            if (index < 0 || index >= _items.Count)
            {
                throw UtlTrace.TraceException(new IndexOutOfRangeException(StringTable.Instance.GetString("TdParamCollIndexNotFound", index.ToString(CultureInfo.InvariantCulture))));
            }
        }

        private int IndexOfExisting(string parameterName)
        {
            int index = IndexOf(parameterName);
            if (index < 0)
            {
                throw UtlTrace.TraceException(new IndexOutOfRangeException(StringTable.Instance.GetString("TdParamCollNameNotFound", parameterName)));
            }
            return index;
        }

        #endregion
    }
}
