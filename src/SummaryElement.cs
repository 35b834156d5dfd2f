/*
 * One element of the race summary, shown when the summary animation reaches it
 * (AnimTriggerShowSummaryElement): it is activated and its appear tween plays from the start.
 */
using UnityEngine;

public class SummaryElement : MonoBehaviour
{
    public UITweener m_appearTween;

    public void BeginAppear()
    {
        gameObject.SetActive(true);
        m_appearTween.ResetToBeginning();
        m_appearTween.PlayForward();
    }
}
