/*
 * Base behaviour for popups. On creation it restarts the optional fade-in clip and registers a
 * back-button handler that closes the top popup through PopupManager. Closing unregisters the
 * latest back handler and then either plays the fade-out clip or destroys the popup at once,
 * raising PopupClosed.
 */
using System;
using UnityEngine;

public class PopupBase : MonoBehaviour
{
    public static int m_DEFAULT_DEPTH_MODIFIER = 100;

    public event Action PopupClosed;

    public object UserData { get; set; }

    protected virtual void Awake()
    {
        SetFade();
        if (GetComponent<Animation>() != null && GetComponent<Animation>().GetClip("PopupFadeIn") != null)
        {
            GetComponent<Animation>()["PopupFadeIn"].normalizedTime = 0f;
            GetComponent<Animation>().Play("PopupFadeIn");
        }
        OnShow();
    }

    protected void SetFade()
    {
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so listeners of PopupClosed can still reach
    /// the popup object.
    /// </summary>
    protected void AnimationEvent_DestroySelf()
    {
        Destroy(gameObject);
        if (PopupClosed != null)
        {
            PopupClosed();
        }
    }

    /// <summary>
    /// Unregisters the most recently registered back handler, which belongs to this popup only when
    /// it is the newest one registered.
    /// </summary>
    public void FadeOutAndDestroy()
    {
        BackButtonHandler.Instance.UnregisterLastBackHandler();
        if (GetComponent<Animation>() != null && GetComponent<Animation>().GetClip("PopupFadeOut") != null){
            GetComponent<Animation>()["PopupFadeOut"].normalizedTime = 0f;
            GetComponent<Animation>().Play("PopupFadeOut");
        } else {
            AnimationEvent_DestroySelf();
        }
    }
    public ButtonBehavior[] GetAllButtons()
    {
        return GetComponentsInChildren<ButtonBehavior>(true);
    }
    /// <summary>
    /// Adds 100 plus extraDepth to every widget under root, inactive ones included: extraDepth 300
    /// turns depth 5 into 405.
    /// </summary>
    public void AddDepth(int extraDepth, Transform root)
    {
        UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>(true);
        int modifier = m_DEFAULT_DEPTH_MODIFIER + extraDepth;
        foreach (UIWidget currentWidget in widgets)
        {
            currentWidget.depth += modifier;
        }
    }

    protected virtual void OnShow()
    {
		BackButtonHandler backButtonHandler = BackButtonHandler.Instance;
		backButtonHandler.OnBackPressed(HandleBackPressed);
    }
	
	/// <summary>
	/// Closes whatever popup is on top of the manager's stack, not necessarily this instance.
	/// </summary>
	protected virtual void HandleBackPressed(object sender) 
	{
		PopupManager.Instance.CloseTop();	
	}
}
