/*
 * Spins its object steadily around the back axis.
 */
using UnityEngine;


public class SandglassControl : MonoBehaviour 
{
    /// <summary>
    /// In radians per second, so 4 rad is about 229 degrees each second.
    /// </summary>
    private const float Speed = 4;
    private float m_angle;

	
	// Update is called once per frame
	void Update () 
    {
        m_angle += Speed * Time.deltaTime;
        transform.localRotation = Quaternion.AngleAxis(m_angle * Mathf.Rad2Deg, Vector3.back);
	}
}
