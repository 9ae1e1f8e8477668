namespace Teradata.Net.Security
{
    using System;
    using System.Collections.Generic;

    /// <summary>Generic Collection of Pridevik Oids</summary>
    /// <remarks>
    /// This is a mirror update of PridevikOidSet within the Pridevik.Net.Security
    /// </remarks>
    public sealed class PridevikOidSet : System.Collections.ObjectModel.Collection<PridevikOid>
    {
        /// <summary>
        /// Default override to eliminate duplicates from being included.
        /// </summary>
        /// <param name="index">the index location to insert the item into the array</param>
        /// <param name="oid">an Oid to add to the array</param>
        protected override void InsertItem(int index, PridevikOid oid)
        {
            // Null items and items the collection already holds are skipped silently, with no
            // exception. This covers Add and the base Insert alike, because both go through
            // InsertItem.
            if (oid != null && !this.Contains(oid))
            {
                // Duplicates are detected by Contains, so the equality used by PridevikOid decides
                // what counts as the same OID.
                base.InsertItem(index, oid);
            }
        }

        /// <summary>Unsupported function. Only Supported by List&lt;&gt;</summary>
        public int Insert(int index, PridevikOid oid)
        {
            // This hides the base Insert, but only for callers using this type. Through a
            // Collection<PridevikOid> reference, the base Insert still inserts by way of InsertItem.
            throw new NotSupportedException();
        }

        /// <summary>Unsupported function. Only Supported by List&lt;&gt;</summary>
        public int RemoveAt(int index)
        {
            // As with Insert, this only hides the base RemoveAt. Callers using a base-class
            // reference can still remove items.
            throw new NotSupportedException();
        }

        /// <summary>Equals Function using the base object equality</summary>
        public override bool Equals(object obj)
        {
            // Reference equality only; two sets with the same OIDs are not equal.
            return base.Equals(obj);
        }

        /// <summary>Override GetHashCode since Equals is overridden</summary>
        /// <remarks>
        /// <para>
        /// Collected Guidance: Per http://msdn.microsoft.com/msdnmag/issues/06/08/GetHashCode/#S6
        /// </para>
        /// </remarks>        
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
