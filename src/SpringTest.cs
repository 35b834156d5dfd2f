/*
 * Makes one transform follow a target through a Spring, lets the held mouse button move the
 * target, and places a sphere at a Shaker's output each frame.
 */
using UnityEngine;

public class SpringTest : MonoBehaviour
{
	public Transform m_target;
	public Transform m_current;

	public Transform m_shakeSphere;
	public float m_shakeRange;
	public float m_shakeSpeed;
	private float m_shakeRangePrev;

	public AnimationCurve m_springSpeedCurve;
	private Spring spring;
	private Shaker m_shaker;

	// Use this for initialization
	void Start()
	{
		spring = new Spring(30, m_springSpeedCurve);
		m_shaker = new Shaker(10, 1f);
	}
	
	// Update is called once per frame
	void Update()
	{
		// ShakeRange is passed on only when the inspector value changes, while ShakeSpeed is set
		// every frame.
		if (m_shakeRangePrev != m_shakeRange)
		{
			m_shakeRangePrev = m_shakeRange;
			m_shaker.ShakeRange  = m_shakeRange;
		}

		m_shaker.ShakeSpeed  = m_shakeSpeed;

		if (Input.GetMouseButton(0))
		{
			// Maps the mouse offset from screen center onto the XZ plane at 0.1 units per pixel. A
			// pointer 100 pixels right of center gives x = 10.
			m_target.position = new Vector3((Input.mousePosition.x - Screen.width/2) * 0.1f,
			                         0.0f,
			                         (Input.mousePosition.y - Screen.height/2) * 0.1f);
		}
	
		m_current.position = spring.CalculatePosition(m_current.position, m_target.position, Time.deltaTime);

		m_shakeSphere.position = m_shaker.GetShakeValue(Time.deltaTime);
	}
}
