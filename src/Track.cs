/*
 * Abstract track contract: its length, the position and run direction at a distance along it, and
 * the player and opponent start positions.
 */
using UnityEngine;

public abstract class Track : MonoBehaviour {
    
    
    #region Properties
    
    public abstract float Length { get; }
    
    #endregion
    
    #region Public Methods
    
    public abstract void GetTrackOrientation(float distance, out Vector3 location, out Vector3 runDirection);

    #endregion

    public abstract Vector3 PlayerStartPosition { get; }

    public abstract Vector3 OpponentStartPosition { get; }
}
