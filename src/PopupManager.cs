/*
 * Scene-persistent singleton that opens popups from prefabs indexed by the Popup enum and keeps
 * them on a stack, with only the top one active. Opening a popup hides the previous top, raises
 * the new popup's depth and optionally makes every one of its buttons close it. Closing pops the
 * popup, notifies listeners, fades it out and reactivates the one below. Each popup registers a
 * back handler in PopupBase when shown, and one handler is unregistered per closed popup, so opens
 * and closes must stay paired.
 */
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager : MonoBehaviour
{
    /// <summary>
    /// Values are used as indexes into m_popups, so their order must match the prefab array.
    /// </summary>
    public enum Popup
    {
        YesNo,
        Share,
        Resume,
        Energy,
        LevelUp,
        Pause,
        SingleOption,
        FriendPicker,
        RateMePopup,
        SendFeedbackPopup,
        Options,
        Waiting,
        SocialGaming,
        None
    }

    private static PopupManager m_instance;
    public static PopupManager Instance { get { return m_instance; } }

    public event Action<PopupBase> PopupOpened;
    public event Action<PopupBase> PopupClosed;
	
    /// <summary>
    /// Prefabs assigned in the inspector, one per Popup value in enum order.
    /// </summary>
    public PopupBase[] m_popups;
    private Stack<PopupBase> m_popupStack;
    private Transform m_popupRoot;

    public bool IsPopupOnScreen
    {
        get { return m_popupStack.Count > 0; }
    }

    /// <summary>
    /// A second instance throws, so the first one created stays Instance for the rest of the
    /// session.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(this);
		
        if (m_instance)
        {
            Destroy(gameObject);
            throw new UnityException("PopupManager.Awake() is called second time");
        }

        m_popupStack = new Stack<PopupBase>();
        
        m_instance = this;
    }

    /// <summary>
    /// Looks up the scene's PopupRoot after each load; when the new scene has none, the previous
    /// reference is kept.
    /// </summary>
    private void OnLevelWasLoaded()
    {
        GameObject popupRootObject = GameObject.Find("PopupRoot");
        if (popupRootObject != null)
        {
            m_popupRoot = popupRootObject.transform;
        }
    }

    private void PrintState(PopupBase popupInstance)
    {
        string result = "Popup manager state: popupStac.Count = " + m_popupStack.Count.ToString();
        Debug.Log(result);
    }
	
    public PopupBase ShowPopup(Popup popup, Transform parent)		
	{
		return ShowPopup(popup,parent, true); //allButtonsClose to be true for backwards compatibility		
	}
	
    /// <summary>
    /// A null parent falls back to m_popupRoot through the overload at the end of the class.
    /// </summary>
    public PopupBase ShowPopup(Popup popup, Transform parent, bool allButtonsClose)
    {
        if (parent == null)
        {
            if (m_popupRoot == null)
            {
                OnLevelWasLoaded();
            }
            if (m_popupRoot == null)
            {
                Debug.LogError("PopupManager: no PopupRoot found for popup " + popup.ToString());
                return null;
            }
            return ShowPopup(popup, allButtonsClose);
        }
        PopupBase popupInstance = Instantiate(m_popups[(int)popup]) as PopupBase;
        popupInstance.transform.parent = parent;

        // Anchors the popup's root widget to the popup root with zero offsets, so its edges follow
        // that root.
        popupInstance.GetComponent<UIWidget>().SetAnchor(m_popupRoot.gameObject, 0, 0, 0, 0);

        popupInstance.transform.localScale = Vector3.one;
        popupInstance.transform.localPosition = Vector3.zero;
        // Passes 300 as extra depth, so every widget gets 400 added; a widget at depth 10 ends at
        // 410.
        popupInstance.AddDepth(200 + PopupBase.m_DEFAULT_DEPTH_MODIFIER, popupInstance.transform);

        // Only the previous top is hidden; popups further down are already inactive from earlier
        // calls.
        if (m_popupStack.Count > 0)
        {
            PopupBase oldPopup = m_popupStack.Peek();
            if (oldPopup != null && oldPopup.gameObject != null)
            {
                NGUITools.SetActive(oldPopup.gameObject, false);
            }
        }

        m_popupStack.Push(popupInstance);

        if (allButtonsClose)
        {
            foreach (ButtonBehavior currentButton in popupInstance.GetAllButtons())
            {                
                // Each handler closes whatever is on top when clicked, which is this popup while
                // it is the top one.
                currentButton.Clicked += (object sender) => { CloseTop(); };
            }
        }

        if (PopupOpened != null)
        {
            PopupOpened(popupInstance);
        }

        return popupInstance;
    }
    /// <summary>
    /// Logs and returns on an empty stack. PopupClosed fires before the fade-out starts, and the
    /// next popup is reactivated at once instead of after the fade.
    /// </summary>
    public void CloseTop()
    {
        if (m_popupStack.Count < 1)
        {
            Debug.LogError("Error in popup logic. Trying to close nonexistant popup.");
            return;
        }
        PopupBase oldPopup = m_popupStack.Pop();
        if (PopupClosed != null)
        {
            PopupClosed(oldPopup);
        }
        
        oldPopup.FadeOutAndDestroy();
        if (m_popupStack.Count > 0)
        {
            PopupBase nextPopup = m_popupStack.Peek();
            if (nextPopup != null && nextPopup.gameObject != null) {
                NGUITools.SetActive(nextPopup.gameObject, true);
            }
        }
    }
    /// <summary>
    /// Active popups fade out and unregister their own back handler. Hidden or destroyed ones are
    /// destroyed directly and their handler is unregistered here, so each popup removes exactly one
    /// handler.
    /// </summary>
    public void CloseAll()
    {
        while(m_popupStack.Count > 0)
        {
            PopupBase oldPopup = m_popupStack.Pop();
            if (PopupClosed != null)
            {
                PopupClosed(oldPopup);
            }
            if (oldPopup != null && oldPopup.gameObject != null && oldPopup.gameObject.activeSelf) {                
                oldPopup.FadeOutAndDestroy();
            } else {
                if (oldPopup != null && oldPopup.gameObject != null) {
                    Destroy(oldPopup.gameObject);
                }
                BackButtonHandler.Instance.UnregisterLastBackHandler();
            }
            
        }
    }
	
    public PopupBase ShowPopup(Popup popup, bool allButtonsClose_=true)	{
        return ShowPopup(popup, m_popupRoot, allButtonsClose_);
	}
}
