/*
 * Share prompt with Facebook, Twitter and Cancel buttons, located under Interface in Awake; each
 * button raises its own event. Each share button has a Bonus child whose label shows a reward
 * amount, and a value of -1 hides that child instead.
 */
using UnityEngine;
using System;

public class SharePopup : PopupBase
{
    private Transform m_facebook;
    private Transform m_twitter;
    private UIWidget m_cancel;

    public event EventHandler SharedOnFacebook;
    public event EventHandler SharedOnTwitter;
    public event EventHandler Cancelled;

    /// <summary>
    /// Valid only after Awake, because m_facebook is assigned there.
    /// </summary>
    public void SetFacebookBonus(int value)
    {
        SetBonus(m_facebook, value);
    }

    public void SetTwitterBonus(int value)
    {
        SetBonus(m_twitter, value);
    }

    protected override void Awake()
    {
        base.Awake();
        var interfaceTransform = transform.FindChild("Interface").transform;

        m_facebook = interfaceTransform.FindChild("Facebook").transform;
        m_facebook.GetComponent<ButtonBehavior>().Clicked += HandleFacebookClicked;

        m_twitter = interfaceTransform.FindChild("Twitter").transform;
        m_twitter.GetComponent<ButtonBehavior>().Clicked += HandleTwitterClicked;

        m_cancel = interfaceTransform.FindChild("Cancel").GetComponent<UIWidget>();
        m_cancel.transform.GetComponent<ButtonBehavior>().Clicked += HandleCancelClicked;
    }

    private void HandleCancelClicked(object sender)
    {
        if(Cancelled != null)
        {
            Cancelled(this);
        }
    }

    private void HandleTwitterClicked(object sender)
    {
        if(SharedOnTwitter != null)
        {
            SharedOnTwitter(this);
        }
    }

    private void HandleFacebookClicked(object sender)
    {
        if (SharedOnFacebook != null)
        {
            SharedOnFacebook(this);
        }
    }
    
    private void SetBonus(Transform parent, int value)
    {
        // Only -1 hides the bonus. Any other value, including 0 or other negatives, is written as
        // text, so 50 shows "50".
        if (value == -1)
        {
            parent.FindChild("Bonus").gameObject.SetActive(false);
        }
        else
        {
            parent.FindChild("Bonus").transform.FindChild("Label").GetComponent<UILabel>().text = value.ToString();   
        }
    }
}
