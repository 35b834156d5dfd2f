/*
 * Maps a distance along a curved stadium track to a point by rotating the start position around
 * the track centre, which lies midway between the start and opposite markers. Awake computes the
 * sweep angle from start to finish once. GetTrackOrientation scales that angle by the distance
 * divided by the configured track length.
 */
using UnityEngine;

public class RoundTrack : Track
{    
    public Transform m_startLocation;  // where the player is
    public Transform m_finishLocation; // where the race ends
    public Transform m_oppositeLocation; // where the camera stands, at the opposite site of the stadium
    public Transform m_playerStartPosition;
    public Transform m_opponentStartPosition;
    public float m_trackLength;

	Vector3 m_trackCenter;
	float m_startToFinishAngle; // in radians

	void Awake()
	{
        // The angle between start to finish
        m_trackCenter = (m_startLocation.position + m_oppositeLocation.position) / 2f;
        // Vector3.Angle only returns 0 to 180 degrees, so a finish with negative z is taken as the
        // larger sweep: for example, 120 degrees becomes 240.
        m_startToFinishAngle = Vector3.Angle(m_startLocation.position - m_trackCenter, m_finishLocation.position - m_trackCenter) * Mathf.Deg2Rad;
        if (m_finishLocation.position.z < 0)
        {
            m_startToFinishAngle = 2f * Mathf.PI - m_startToFinishAngle;
        }
	}


	public override float Length 
	{
		get 
		{
			return m_trackLength;
		}
	}

	public override void GetTrackOrientation(float distance, out Vector3 location, out Vector3 runDirection)
	{
        float leftAngle = m_startToFinishAngle * (distance / m_trackLength);
        // A distance equal to m_trackLength reaches the full sweep. The run direction is forward
        // rotated by the same amount.
        Quaternion leftRotation = Quaternion.AngleAxis(-leftAngle * Mathf.Rad2Deg, Vector3.up);
        location = m_startLocation.position - m_trackCenter;
        location = leftRotation * location;
        location = location + m_trackCenter;
        runDirection = leftRotation * Vector3.forward;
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
