/*
 * Shows a race difficulty badge by picking a background sprite from a 1-based difficulty index and
 * setting the caption text.
 */
using UnityEngine;

public class DifficultyWidget : MonoBehaviour
{
	public UISprite m_bg;
	public UILabel m_label;

	const string EASY_SPRITE        = "CR_race_info_PERFECT_tag_A_big";
	const string MEDIUM_SPRITE      = "CR_race_info_ALMOST_tag_A_big";
	const string HARD_SPRITE        = "CR_race_info_TOOLATE_tag_A_big";
	const string IMPOSSIBLE_SPRITE  = "CR_race_info_TOOLATE_tag_A_big";
	
	public void SetDifficulty(int index, string name)
	{
		// An index outside 1 to 4 keeps whatever sprite was set before, but the label is still
		// updated.
		switch (index)
		{
		case 1:
			m_bg.spriteName = EASY_SPRITE;
				break;
			
		case 2:
			m_bg.spriteName = MEDIUM_SPRITE;
				break;
			
		case 3:
			m_bg.spriteName = HARD_SPRITE;
				break;
			
		case 4:
			m_bg.spriteName = IMPOSSIBLE_SPRITE;
				break;
		}
		
		m_label.text = name;
		
	}
}
