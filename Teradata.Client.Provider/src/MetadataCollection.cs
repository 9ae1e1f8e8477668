/*
 * Holds a fixed, read-only snapshot of Metadata items that a constructor copies from a list or an
 * array, and looks them up by position or by name without regard to case. The ICollection Add,
 * Clear and Remove members throw NotSupportedException, so nothing can be added, cleared or
 * removed through them after construction. Enumeration walks the private array in its stored
 * order.
 */
using System.Collections;
using System.Collections.Generic;

namespace Teradata.Client.Provider
{
  internal class MetadataCollection : ICollection<Metadata>
  {
    private readonly Metadata[] _values;

    private MetadataCollection()
    {
    }

    /// <summary>
    /// Copies the list into a new array, so later changes to the caller's list do not show up here.
    /// A null list gives an empty collection, not a null one.
    /// </summary>
    public MetadataCollection(List<Metadata> values)
    {
      if (values != null)
      {
        _values = new Metadata[values.Count];
        values.CopyTo(_values);
      }
      else
      {
        _values = new Metadata[0];
      }
    }

    /// <summary>
    /// Same copy-on-construction rule as the list constructor: the array is duplicated, and null
    /// gives an empty collection.
    /// </summary>
    public MetadataCollection(Metadata[] values)
    {
      if (values != null)
      {
        _values = new Metadata[values.Length];
        values.CopyTo(_values, 0);
      }
      else
      {
        _values = new Metadata[0];
      }
    }

    public Metadata this[int index] => _values[index];

    /// <summary>
    /// Scans linearly with an ordinal, case-insensitive comparison. When names repeat, the first
    /// one in array order wins. No match throws KeyNotFoundException rather than returning null.
    /// </summary>
    public Metadata this[string name]
    {
      get
      {
        for (var index = 0; index < _values.Length; ++index)
        {
          if (name.Equals(_values[index].Name, System.StringComparison.OrdinalIgnoreCase))
            return _values[index];
        }

        throw new KeyNotFoundException("The given key was not present in the Metadata Collection.");
      }
    }

    #region ICollection<Metadata> Members

    public int Count => _values.Length;

    public bool IsReadOnly => true;

    void ICollection<Metadata>.Add(Metadata item)
    {
      throw new System.NotSupportedException("The Collection is read-only.");
    }

    void ICollection<Metadata>.Clear()
    {
      throw new System.NotSupportedException("The Collection is read-only.");
    }

    /// <summary>
    /// Tests each stored element against item with the == operator, stopping at the first hit.
    /// There is no lookup by name here.
    /// </summary>
    bool ICollection<Metadata>.Contains(Metadata item)
    {
      foreach (var md in _values)
      {
        if (md == item) return true;
      }

      return false;
    }

    void ICollection<Metadata>.CopyTo(Metadata[] array, int arrayIndex)
    {
      _values.CopyTo(array, arrayIndex);
    }

    bool ICollection<Metadata>.Remove(Metadata item)
    {
      throw new System.NotSupportedException("The Collection is read-only.");
    }

    #endregion

    #region IEnumerable<Metadata> Members

    public IEnumerator<Metadata> GetEnumerator()
    {
      for (var index = 0; index < _values.Length; ++index)
      {
        yield return _values[index];
      }
    }

    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }

    #endregion
  }
}
