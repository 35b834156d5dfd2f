using UnityEngine;

public class StraightTrack : Track
{
    public Transform m_startLocation;  // where the player is
    public Transform m_finishLocation; // where the race ends
    public Transform m_playerStartPosition;
    public Transform m_opponentStartPosition;

    protected float m_length;

    void Awake()
    {
        // Track length is the distance between the start line and finish line
        // we disregard it's location on the z axis
        m_length = Mathf.Abs(m_finishLocation.position.z - m_startLocation.position.z);
    }

    public override float Length
    {
        get
        {
            return m_length;
        }
    }

    public override void GetTrackOrientation(float distance, out Vector3 location, out Vector3 runDirection)
    {
        location = m_startLocation.position + Vector3.forward * distance;
        runDirection = Vector3.forward;
    }

    public override Vector3 PlayerStartPosition
    {
        get { return m_playerStartPosition.position; }
    }

    public override Vector3 OpponentStartPosition
    {
        get { return m_opponentStartPosition.position; }
    }
}
