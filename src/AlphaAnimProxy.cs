using UnityEngine;


public class AlphaAnimProxy : MonoBehaviour
{
	UIWidget m_widget;
	public float m_alpha = 1.0f;

	// Use this for initialization
	void Start ()
	{
		m_widget = GetComponent<UIWidget>();
	}
	
	// Update is called once per frame
	void Update()
	{
		m_widget.alpha = m_alpha;
	}
}
