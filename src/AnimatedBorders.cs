/*
 * Runs in edit mode too. After each frame's updates it sets the texture's two borders on one axis
 * so that a gap of m_difference sits at m_normalizedLocation along the width or height.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedBorders : MonoBehaviour 
{
	public Direction m_direction;
	[Range(0f,1f)]
	public float m_normalizedLocation;	
	
	public float m_difference = 10;
	
	private UITexture m_texture;
	
	private void Awake()
	{
		m_texture = GetComponent<UITexture>();
	}
	
	private void LateUpdate()
	{
		Vector4 border = m_texture.border;
		
		if(m_direction == Direction.Horizontal)
		{
			// Example: width 100, difference 10 and location 0.5 give x = 50 and both borders 45,
			// leaving a 10-unit gap in the middle. Location 0 gives borders 0 and 100.
			float x = m_normalizedLocation * (m_texture.width + m_difference) - m_difference*0.5f;
		
			border.x = Mathf.Clamp(x - m_difference*0.5f, 0,m_texture.width);
			border.z = Mathf.Clamp(-x - m_difference*0.5f + m_texture.width, 0, m_texture.width);
		}
		else
		{
			// The vertical axis inverts the location, so 0 maps to the far end.
			float y = (1f - m_normalizedLocation) * (m_texture.height + m_difference) - m_difference*0.5f;
		
			border.w = Mathf.Clamp(y - m_difference*0.5f, 0, m_texture.height);
			border.y = Mathf.Clamp(-y - m_difference*0.5f + m_texture.height, 0, m_texture.height);
		}
		
		m_texture.border = border;
	}
	
	public enum Direction
	{
		Horizontal,
		Vertical
	}
}
