/*
 * Shared base for buttons: it holds the label and background, and the background sprite switches
 * to the highlight name when SetHighlight gets true.
 */
using UnityEngine;

public class BaseButton : MonoBehaviour 
{
	const string NormalSpriteName = "guiButtonBottom";
	const string HightlightSpriteName = "guiButtonBottomRace";

	public UILabel m_label;
	public UISprite m_bg;
	
	public void SetHighlight(bool value)
	{
		m_bg.spriteName = value ? HightlightSpriteName : NormalSpriteName;
	}
}
