/*
 * Spins the object about its local Y axis by m_turnSpeed degrees per second, keeping the X and Z
 * angles.
 */
using UnityEngine;

public class DiamondRotate : MonoBehaviour 
{
	public float m_turnSpeed = 2;
	
	private void Update()
	{
		transform.localRotation = Quaternion.Euler(transform.localRotation.eulerAngles.x, 
			transform.localRotation.eulerAngles.y + Time.deltaTime * m_turnSpeed, 
			transform.localRotation.eulerAngles.z);
	}
}
