/*
 * Holds a value's state before and after a change; both are set once in the constructor and are
 * read-only afterwards.
 */
using UnityEngine;

public class ValueChangedEventParams<T>
{
    public ValueChangedEventParams(T before, T after)
    {
        m_before = before;
        m_after = after;
    }

    public T Before { get { return m_before; } }
    public T After { get { return m_after; } }
    private T m_before;
    private T m_after;
}
