/*
 * Recognises a pan (a drag with the mouse button or a finger held down) in screen pixels and calls
 * OnPanGestureStarted, OnPanGestureChanged on every move, and OnPanGestureEnded on release. The
 * base versions raise the matching events; subclasses such as SwipeGestureRecognizer override them.
 * In OnPanGestureChanged, changeDeltaValue is the distance moved since the previous change and
 * changeTotalValue the distance from where the pan started.
 */
using UnityEngine;

public class GestureRecognizer : MonoBehaviour
{
    public delegate void PanGestureDelegate(Vector3 position);
    public delegate void PanGestureChangedDelegate(Vector3 position, float changeDeltaValue, float changeTotalValue);

    public event PanGestureDelegate PanGestureStarted;
    public event PanGestureChangedDelegate PanGestureChanged;
    public event PanGestureDelegate PanGestureEnded;

    private bool m_isPanning;
    private Vector3 m_startPosition;
    private Vector3 m_lastPosition;

    private void Update()
    {
        Vector3 position = Input.mousePosition;

        if (!m_isPanning)
        {
            if (Input.GetMouseButtonDown(0))
            {
                m_isPanning = true;
                m_startPosition = position;
                m_lastPosition = position;
                OnPanGestureStarted(position);
            }
            return;
        }

        if (!Input.GetMouseButton(0))
        {
            m_isPanning = false;
            OnPanGestureEnded(position);
            return;
        }

        if (position != m_lastPosition)
        {
            float changeDeltaValue = (position - m_lastPosition).magnitude;
            m_lastPosition = position;
            OnPanGestureChanged(position, changeDeltaValue, (position - m_startPosition).magnitude);
        }
    }

    /// <summary>
    /// A pan cut off by deactivation (the tutorials switch the recognizer off) is dropped without
    /// an end.
    /// </summary>
    private void OnDisable()
    {
        m_isPanning = false;
    }

    public virtual void OnPanGestureStarted(Vector3 position)
    {
        if (PanGestureStarted != null)
        {
            PanGestureStarted(position);
        }
    }

    public virtual void OnPanGestureChanged(Vector3 position, float changeDeltaValue, float changeTotalValue)
    {
        if (PanGestureChanged != null)
        {
            PanGestureChanged(position, changeDeltaValue, changeTotalValue);
        }
    }

    public virtual void OnPanGestureEnded(Vector3 position)
    {
        if (PanGestureEnded != null)
        {
            PanGestureEnded(position);
        }
    }
}
