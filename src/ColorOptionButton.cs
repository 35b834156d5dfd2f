/*
 * A button that holds a palette index and a color. The color reaches the icon only through
 * RefreshColor, which runs on every press and release or when called directly, not in Initialize.
 */
using UnityEngine;

public class ColorOptionButton : BaseButton
{

	public UISprite m_icon;

	private int m_colorOptionIndex;
	public int ColorOptionIndex { get { return m_colorOptionIndex; } }
	
	private Color m_color;
	
	private void Awake()
	{
		gameObject.GetComponent<ButtonBehavior>().Pressed += HandleClicked;	
		gameObject.GetComponent<ButtonBehavior>().Released += HandleClicked;
		
	}
	
	private void HandleClicked (object sender)
	{
		RefreshColor();
	}
	
	public void Initialize(int colorOptionIndex, Color color)
	{
		m_colorOptionIndex = colorOptionIndex;
		gameObject.layer = LayerMask.NameToLayer("GUI");
		
		m_color = color;
	}
	
	public void RefreshColor()
	{
		m_icon.color = m_color;
	}
}
