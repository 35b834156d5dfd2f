/*
 * Fills a skill badge with tier text, a tier sprite named after the tier, the rating and a name,
 * and tints the name icon.
 */
using UnityEngine;

public class OverallSkillControl : MonoBehaviour {

	public UILabel m_tierLabel;
	public UILabel m_rating;
	public UILabel m_name;
	public UISprite m_tierIcon;
	public UISprite m_nameIcon;

	private Color[] m_colors;

	private void SetColors()
	{
		m_colors = new Color[3];
		m_colors[0] = new Color(0.84f, 0.29f, 0.0f);
		m_colors[1] = new Color(0.23f, 0.82f, 0.0f);
		m_colors[2] = new Color(0.0f, 0.46f, 1.0f);
	}

	public void Initialize(int tier, int rating, string name)
	{
		SetColors();

		m_tierLabel.text = string.Format("T{0}", tier);

		m_tierIcon.spriteName = string.Format("tier_tag_{0}", tier);

		// tier is 1-based: tier 1 takes the first colour, and a tier outside 1 to 3 throws
		// IndexOutOfRangeException.
		m_nameIcon.color = m_colors[tier - 1];

		m_rating.text = "" + rating;

		m_name.text = name;
	}
}
