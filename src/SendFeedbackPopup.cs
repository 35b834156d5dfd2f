/*
 * Yes/no popup with an extra NotNow button under Interface; its click goes to the inherited
 * HandleCancelClicked, so it acts like cancel.
 */
using UnityEngine;

public class SendFeedbackPopup : YesNoPopup
{
    protected UIWidget m_notNow;

    protected override void Awake()
    {
        base.Awake();
        var interfaceTransform = transform.FindChild("Interface").transform;
        m_notNow = interfaceTransform.FindChild("NotNow").GetComponent<UIWidget>();

        m_notNow.GetComponent<ButtonBehavior>().Clicked += HandleCancelClicked;
    }
}
