/*
 * Detects horizontal swipes from pan gesture callbacks. Start records the position, and each
 * change updates the largest horizontal and vertical distance from it. End fires Swiped with Left
 * or Right when the horizontal extent is long enough and the vertical extent small enough. Only
 * Left and Right are raised in the shown code.
 */
using System;
using UnityEngine;

public class SwipeGestureRecognizer : GestureRecognizer
{
    public enum Direction
    {
        Left,
        Right,
        Bottom,
        Top
    }

    public delegate void SwipedDelegate(object sender, Direction direction);
    public event SwipedDelegate Swiped;

    [NonSerialized]
    private Vector3 m_startPosition;
    /// <summary>
    /// Both thresholds are fractions of the screen size: width for the swipe distance and height
    /// for the allowed vertical drift.
    /// </summary>
    public float m_minimalSwipeDistance = 0.15f;
    public float m_maximalDiffraction = 0.2f;

    private float m_maxHeight;
    private float m_maxWidth;

    public override void OnPanGestureStarted(Vector3 position)
    {
        m_startPosition = position;

        m_maxWidth = 0;
        m_maxHeight = 0;
    }

    public override void OnPanGestureChanged(Vector3 position, float changeDeltaValue, float changeTotalValue)
    {
        m_maxWidth = Mathf.Max(m_maxWidth, Mathf.Abs(position.x - m_startPosition.x));
        m_maxHeight = Mathf.Max(m_maxHeight, Mathf.Abs(position.y - m_startPosition.y));
    }

    public override void OnPanGestureEnded(Vector3 position)
    {
        // For example, on a 1080x1920 screen, 300 px wide and 200 px high gives 0.278 > 0.15 and
        // 0.104 < 0.2, so a swipe fires. The direction comes from the end position, not from the
        // farthest point reached.
        float normalizedMaxWidth = m_maxWidth / Screen.width;
        float normalizedMaxHeight = m_maxHeight / Screen.height;
        
        if(normalizedMaxWidth > m_minimalSwipeDistance && normalizedMaxHeight < m_maximalDiffraction)
        {
            if(Swiped != null)
            {
                if(position.x < m_startPosition.x)
                {
                    Swiped(this, Direction.Left);   
                }
                else
                {
                    Swiped(this, Direction.Right);    
                }
            }
        }
    }
}
