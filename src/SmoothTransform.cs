using UnityEngine;

/// <summary>
/// Storage for current state of smoothed transform.
/// </summary>
public class SmoothTransform
{
	/// <summary>
	/// Current position.
	/// </summary>
	public Vector3 CurrentPosition { get; set; }

	/// <summary>
	/// Current rotation.
	/// </summary>
	private Quaternion m_currentRotation;
	public Quaternion CurrentRotation
	{
		get
		{
			return m_currentRotation;
		}
		set
		{
			m_currentRotation = value;
		}
	}

	/// <summary>
	/// Current fov.
	/// </summary>
	public float CurrentFov { get; set; }

	/// <summary>
	/// The destination position.
	/// </summary>
	public Vector3 DestinationPosition { get; set; }

	/// <summary>
	/// The destination rotation.
	/// </summary>
	public Quaternion DestinationRotation { get; set; }

	/// <summary>
	/// The destination fov.
	/// </summary>
	public float DestinationFov { get; set; }

	/// <summary>
	/// Velocity storage for position SmoothDamp Function.
	/// </summary>
	private Vector3 m_positionVelocity;

	/// <summary>
	/// Velocity storage for rotation SmoothDampAngle function.
	/// </summary>
	private Vector3 m_eulerVelocity;

	/// <summary>
	/// Velocity storage for fov SmoothDamp Function.
	/// </summary>
	private float m_fovVelocity;

	/// <summary>
	/// Amount of smoothness.
	/// </summary>
	public float Smooth { get; set; }

	public SmoothTransform()
	{
		Smooth = 0.2f;
	}

	public void Update(float deltaTime)
	{
		if(Time.timeScale == 0)
			return;
		
		CurrentPosition = Vector3.SmoothDamp(CurrentPosition, DestinationPosition, ref m_positionVelocity, Smooth);
		m_currentRotation.eulerAngles = new Vector3(
				Mathf.SmoothDampAngle(m_currentRotation.eulerAngles.x, DestinationRotation.eulerAngles.x, ref m_eulerVelocity.x, Smooth), 
				Mathf.SmoothDampAngle(m_currentRotation.eulerAngles.y, DestinationRotation.eulerAngles.y, ref m_eulerVelocity.y, Smooth), 
				Mathf.SmoothDampAngle(m_currentRotation.eulerAngles.z, DestinationRotation.eulerAngles.z, ref m_eulerVelocity.z, Smooth));
		CurrentFov = Mathf.SmoothDamp(CurrentFov, DestinationFov, ref m_fovVelocity, Smooth);
	}
}
