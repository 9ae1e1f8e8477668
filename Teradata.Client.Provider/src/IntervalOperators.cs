/*
 * Static comparison helpers for interval value types that are comparable and nullable; most of
 * them call T.CompareTo and turn its result into an int or a bool. The ordering tests (greater,
 * less, and their or-equal forms) check INullable.IsNull first and return false when either side
 * is null. Compare, Equals and OpNotEquals pass both values straight to CompareTo. The ordered
 * tests compare results against the RC_ constants of IntervalUtility, so they rely on CompareTo
 * returning -1, 0 or 1.
 */
namespace Teradata.Client.Provider
{
    using System;
    using System.Data.SqlTypes;

    /// <include file='TdNetDoc.xml' path='docs/IntervalOperators/AllMembers/*'/>
    internal struct IntervalOperators<T>
        where T : struct, IComparable<T>, INullable
    {
        /// <include file='TdNetDoc.xml' path='docs/IntervalOperators/Compare_T_T_Int/*'/>
        public static int Compare(T left, T right)
        {
            return left.CompareTo(right);
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalOperators/CompareTo_T_Object_Int/*'/>
        public static int CompareTo(T left, object value)
        {   
            int result = 0;
            // A null object sorts before any value, so left is reported as greater.
            if (null == value)
            {   // postive value expected
                result = 1;
            }
            else if (value is T)
            {
                result = left.CompareTo((T)value);
            }
            else
            {
                // Any other type, including a boxed value of a different interval type, raises an
                // ArgumentException naming left's type; it passes through UtlTrace.TraceException
                // before being thrown.
                throw UtlTrace.TraceException(new ArgumentException(StringTable.Instance.GetString("TdInvalidType", left.GetType().ToString())));
            }
            return result;
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalOperators/Equals_T_T_Boolean/*'/>
        public static bool Equals(T left, T right)
        {
            // There is no IsNull check here, so whether two null values are equal is decided by
            // T.CompareTo.
            return (0 == left.CompareTo(right));
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalOperators/EqualsObject_T__Object_Boolean/*'/>
        public static bool EqualsObject(T left, object value)
        {
            bool isEquals = false;
            // Unlike CompareTo(T, object), a null or foreign-typed value yields false instead of
            // an exception, because the type test is false for null.
            if (value is T)
            {
                isEquals = (0 == left.CompareTo((T)value));
            }
            else
            {
                isEquals = false;
            }   
            
            return isEquals;         
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalOperators/OpGreaterThan_T_T_Boolean/*'/>
        public static bool OpGreaterThan(T left, T right)
        {
            bool opGreaterThan;
            // A null on either side makes the ordering false, so both x > null and null > x are
            // false.
            if (left.IsNull || right.IsNull)
            {
                opGreaterThan = false;
            }
            else
            {
                // Only a CompareTo result equal to RC_GREATER_THAN (1) counts as greater.
                opGreaterThan = (IntervalUtility.RC_GREATER_THAN == left.CompareTo(right));
            }
            return opGreaterThan;
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalOperators/OpLessThan_T_T_Boolean/*'/>
        public static bool OpLessThan(T left, T right)
        {
            bool opLessThan;
            if (left.IsNull || right.IsNull)
            {
                opLessThan = false;
            }
            else
            {
                opLessThan = (IntervalUtility.RC_LESS_THAN == left.CompareTo(right));
            }
            return opLessThan;
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalOperators/OpNotEquals_T_T_Boolean/*'/>
        public static bool OpNotEquals(T left, T right)
        {
            // Like Equals this has no IsNull check, and it always returns the negation of Equals
            // for the same operands.
            return (0 != left.CompareTo(right));
        }


        /// <include file='TdNetDoc.xml' path='docs/IntervalOperators/OpLessThanOrEqual_T_T_Boolean/*'/>
        public static bool OpLessThanOrEqual(T left, T right)
        {
            bool opLessThanOrEqual;
            if (left.IsNull || right.IsNull)
            {
                opLessThanOrEqual = false;
            }
            else
            {
                // Any result other than RC_GREATER_THAN counts as less or equal, so both 0 and -1
                // give true.
                opLessThanOrEqual = !(IntervalUtility.RC_GREATER_THAN == left.CompareTo(right));
            }
            return opLessThanOrEqual;
        }

        /// <include file='TdNetDoc.xml' path='docs/IntervalOperators/OpGreaterThanOrEqual_T_T_Boolean/*'/>
        public static bool OpGreaterThanOrEqual(T left, T right)
        {
            bool opGreaterThanOrEqual;
            if (left.IsNull || right.IsNull)
            {
                opGreaterThanOrEqual = false;
            }
            else
            {
                // Any result other than RC_LESS_THAN counts as greater or equal, so both 0 and 1
                // give true.
                opGreaterThanOrEqual = !(IntervalUtility.RC_LESS_THAN == left.CompareTo(right));
            }
            return opGreaterThanOrEqual;
        }
    }
}
