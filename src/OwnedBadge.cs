/*
 * The "owned" badge added to a shop animal button. It is created after the screen's labels were
 * filled, so Initialize fills its own "#key" labels the way GlobalStrings.FillLabels does.
 */
using UnityEngine;

public class OwnedBadge : MonoBehaviour
{
    public void Initialize()
    {
        foreach (UILabel label in GetComponentsInChildren<UILabel>(true))
        {
            if (label.text != string.Empty && label.text[0] == '#')
            {
                label.text = GlobalStrings.Instance.GetString(label.text);
            }
        }
    }
}
