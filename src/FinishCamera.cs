/*
 * Turns this object's transform each frame to face the stored player position. Until
 * PlayerPosition is set, it faces the world origin.
 */
using UnityEngine;

public class FinishCamera : MonoBehaviour
{
    public RaceFinishFlag m_finishFlag;

    private Vector3 m_playerPosition;

    public Vector3 PlayerPosition
    {
        set
        {
            this.m_playerPosition = value;
        }
    }

    private void Update()
    {
        this.LookAtPlayer();
    }

    public void LookAtPlayer()
    {
        base.transform.LookAt(this.m_playerPosition);
    }
}
