/*
 * Fills the difficulty and reward ribbon: difficulty 2 and reward 150 show the "map-diff-2"
 * string, "&soft;150" and sprite "CR_map_level_tag_2".
 */
using UnityEngine;

public class DifficultyAndReward : MonoBehaviour
{
	public UILabel m_difficultyLabel;
	public UILabel m_rewardLabel;

	public UISprite m_difficultySprite;

	public void Initialize(int difficulty, int reward)
	{
		m_difficultyLabel.text = GlobalStrings.Instance.DictOfStrings["map-diff-" + difficulty.ToString()][0];
		m_rewardLabel.text = "&soft;" + reward.ToString();
		m_difficultySprite.spriteName = "CR_map_level_tag_" + difficulty.ToString();
	}
}
