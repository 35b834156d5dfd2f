/*
 * Lets the user drag an icon across an NGUI panel with the mouse or a touch. A press that lands on
 * the panel's box collider records the pointer position. While the button stays down over the
 * panel, each frame's pointer movement is added to the icon's local position. OnGUI shows the last
 * movement and the collider bounds as debug labels.
 */
using UnityEngine;

public class ScrollPanel : MonoBehaviour
{
	public UITexture m_icon;
	private Vector3 m_baseTouchPosition;
	private Vector3 m_lastDeltaPosition;
	private UIPanel m_panel;
	private BoxCollider m_boxCollider;

	// Use this for initialization
	void Start()
	{
		m_panel = GetComponent<UIPanel>();
		m_boxCollider = m_panel.GetComponent<BoxCollider>();
	}
	
	// Update is called once per frame
	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			// A press that misses the panel keeps the old base position.
			if (!IsTouchingPanel())
			{
				return;
			}
			
			m_baseTouchPosition = Input.mousePosition;
		}
		else if (Input.GetMouseButton(0))
		{
			if (!IsTouchingPanel())
			{
				return;
			}
			
			if (Input.mousePosition != m_baseTouchPosition)
			{
				Vector3 deltaPosition = Input.mousePosition - m_baseTouchPosition;
				Vector3 iconPosition = m_icon.transform.localPosition + deltaPosition;
				
				m_icon.transform.localPosition = iconPosition;
				// Moving the base to the current pointer makes each delta a per-frame step, not
				// the total distance since the press.
				m_baseTouchPosition = Input.mousePosition;
				m_lastDeltaPosition = deltaPosition;
			}
		}
	}

	private bool IsTouchingPanel()
	{
		Camera cam = NGUITools.FindCameraForLayer(m_boxCollider.gameObject.layer);
		RaycastHit hit;
		// Uses the camera NGUI finds for the collider's layer. With no such camera, the panel
		// never counts as touched.
		return cam != null && m_boxCollider.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity);
	}

	void OnGUI()
	{
		GUI.Label(new Rect(0, 0, 300, 20), string.Format("delta position: ({0}, {1})", m_lastDeltaPosition.x, m_lastDeltaPosition.y));

		BoxCollider collider = m_panel.GetComponent<BoxCollider>();
		GUI.Label(new Rect(0, 20, 300, 20), string.Format("Bounds = ({0}, {1}, {2}, {3})", collider.bounds.center.x, collider.bounds.center.y, collider.bounds.size.x, collider.bounds.size.y));
	}
}
