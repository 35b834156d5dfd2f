/*
 * Presents an IList of TFrom as a collection of its subtype TTo without copying: writes go
 * straight to the wrapped list, and the generic enumerator casts each item to TTo, so an item of
 * another type makes the cast throw.
 */
using System.Collections;
using System.Collections.Generic;

public class ListProxy<TFrom, TTo> : IEnumerable, ICollection<TTo>, IEnumerable<TTo> where TTo : TFrom
{
    IList<TFrom> m_list = null;

    public ListProxy(IList<TFrom> list)
    {
        m_list = list;
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        // The non-generic enumerator yields the wrapped items uncast.
        return m_list.GetEnumerator();
    }

    #region ICollection<TTo> implementation
    public void Add(TTo item)
    {
        m_list.Add(item);
    }

    public int Count
    {
        get
        {
            return m_list.Count;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return m_list.IsReadOnly;
        }
    }

    public void Clear()
    {
        m_list.Clear();
    }

    public bool Contains(TTo item)
    {
        return m_list.Contains(item);
    }

    public void CopyTo(TTo[] array, int arrayIndex)
    {
        // Writes from arrayIndex onward; the array must have room for Count items.
        foreach (TTo item in this)
        {
            array[arrayIndex++] = item;
        }
    }

    public bool Remove(TTo item)
    {
        return m_list.Remove(item);
    }

    public IEnumerator<TTo> GetEnumerator()
    {
        foreach (TFrom item in m_list)
        {
            yield return (TTo)(object)item;
        }
    }
    #endregion
}
