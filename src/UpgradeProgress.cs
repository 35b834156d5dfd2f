/*
 * Draws the evolution bar: a label showing the level plus one, and five child fill objects lit up
 * to the given level.
 */
using UnityEngine;

public class UpgradeProgress : MonoBehaviour
{
    public UILabel m_progressLabel;

    public void SetProgress(int progress)
    {
        m_progressLabel.text = string.Format(GlobalStrings.Instance.DictOfStrings["garage-evolution"][0],progress+1);
        // Children are named "1Fill" to "5Fill"; progress 2 enables fills 1 to 3 and disables 4
        // and 5, and the label shows 3.
        for (int i = 0; i <= 4; i++)
        {
            if (i <= progress)
            {
                base.transform.FindChild(string.Format("{0}Fill", i + 1)).gameObject.SetActive(true);
                
            }
            else
            {
                base.transform.FindChild(string.Format("{0}Fill", i + 1)).gameObject.SetActive(false);
            }
        }
    }
}
