using System;
using System.Collections;

namespace Teradata.Client.Provider
{
	/// <summary>
	/// Provides a strongly-typed Teradata error data holder class that exposes each 
	/// diagnostic object in the collection as an TdError instance.
	/// </summary>
	[Serializable]
	public sealed class TdErrorCollection : ICollection 
	{
		private ArrayList _errors = new ArrayList();

		internal TdErrorCollection() 
		{
		}

		/// <summary>
		/// Creates the collection of the warnings that a Success parcel carries, in the order
		/// received.
		/// </summary>
		/// <param name="success">The Success parcel holding the warnings.</param>
		internal TdErrorCollection(PclSuccess success)
		{
			foreach (PclWarningExt warning in success.WarningExtensionList)
			{
				AddInOrderReceived(new TdError((int)success.StatementNo, warning.WarningCode, warning.WarningMessage, TdError.SOURCE_TERADATA, false));
			}
		}

		/// <summary>
		/// Returns the number of errors in the collection
		/// </summary>
		/// <returns>The count of errors</returns>
		public int Count 
		{
			get 
			{
				return _errors.Count;
			}
		}

    /// <summary>
		/// Gets access to the error diagnostics with an index.
		/// </summary>
		/// <returns></returns>
		public TdError this[int index] 
		{
			get
			{
				return (TdError)_errors[index];
			}
		}
		
		/// <summary>
		/// Copies the TdErrors to an array at the specified index.
		/// </summary>
		/// <param name="array">The array into which to place the items.</param>
		/// <param name="index">The index at which to start the copy.</param>
		public void CopyTo(Array array, int index) 
		{
			_errors.CopyTo(array, index);
		}

		/// <summary>
		/// The enumerator fot the collection used in implementing foreach.
		/// </summary>
		/// <returns>The enumerator for the collection.</returns>
		public IEnumerator GetEnumerator() 
		{
			return _errors.GetEnumerator();
		}

		/// <summary>
		/// Internal method to add errors from the server as received in reverse order.
		/// </summary>
		/// <param name="error">The TdError to add.</param>
		internal void Add(TdError error) 
		{
			if (error == null)
				throw new ArgumentNullException("error");

			// Inserting at the front reverses arrival order, so errors that arrive last-first end
			// up first-first; AddInOrderReceived keeps arrival order instead.
			_errors.Insert(0, error);
		}

		/// <summary>
		/// Internal method to add errors from the server as received in forward order.
		/// </summary>
		/// <param name="error">The TdError to add.</param>
		internal void AddInOrderReceived(TdError error) 
		{
			if (error == null)
				throw new ArgumentNullException("error");

			_errors.Add(error);
		}

		#region ICollection
		/// <summary>
		/// The collection is not synchronized; callers sharing it across threads lock on SyncRoot,
		/// which is the collection itself.
		/// </summary>
		bool ICollection.IsSynchronized { get { return false; } }
		object ICollection.SyncRoot { get { return this; } }
		#endregion ICollection
	}
}
