/*
 * Rebuilds a row of strip sprites under the progress bar each time UpdateView runs, destroying the
 * previous row first.
 */
using UnityEngine;

public class BasePanel : MonoBehaviour 
{
	public UISprite[] m_fillStrips;
	public UISprite[] m_emptyStrips;
	public UIGrid m_progressGrid;
	public UIWidget m_progressBar;
	
	protected UISprite[] m_allStrips;
	protected int m_currentValue;
	
	protected int m_padding = 12;
	
	protected void UpdateView(int currentValue, int maxValue)
	{
		if(m_allStrips != null)
		{
			for (int i = 0; i < m_allStrips.Length; ++i)
			{
				Destroy(m_allStrips[i].gameObject);
			}
		}
		
		m_allStrips = new UISprite[maxValue];

		// Strip i uses a filled prefab when i is below currentValue and an empty one otherwise,
		// cycling through each array by index. Both arrays must be non-empty when maxValue is
		// positive. With current 3, max 5 and padding 12, the filled strips sit at x 0, 12 and 24
		// and the empty ones at 36 and 48.
		for (int i = 0; i < maxValue; ++i)
		{
			UISprite element = (i < currentValue) ? 
				(UISprite)Instantiate(m_fillStrips[i % m_fillStrips.Length]) : 
					(UISprite)Instantiate(m_emptyStrips[i % m_emptyStrips.Length]);
			
			element.transform.parent = m_progressBar.transform;
			element.transform.localScale = Vector3.one;
			element.transform.localPosition = new Vector3(i * m_padding,0,0);
			element.transform.localRotation = Quaternion.identity;
			
			m_allStrips[i] = element;
		}
		
		m_currentValue = currentValue;
	}
}
