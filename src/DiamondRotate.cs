using UnityEngine;

public class DiamondRotate : MonoBehaviour 
{
	public float m_turnSpeed = 2;
	
	private void Update()
	{
		transform.localRotation = Quaternion.Euler(transform.rotation.eulerAngles.x, 
			transform.rotation.eulerAngles.y + Time.deltaTime * m_turnSpeed, 
			transform.rotation.eulerAngles.z);
	}
}
