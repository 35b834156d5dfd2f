/*
 * Base for a tutorial step that survives scene loads, highlights chosen widgets and blocks the
 * rest of the screen. A subclass calls HighlightWidgets or HighlightWidget. That call gathers the
 * widgets to keep usable, can attach a description label and a Shake component, and hands them to
 * the SelectiveScreenLock with OnScreenLocked and OnScreenUnlocked as callbacks. m_unlockedObjects
 * and m_widgetDescription carry state from the highlight call to OnScreenUnlocked, which removes
 * the label and stops the shaking. Setting WasCompleted to true notifies OnStepCompleted
 * listeners.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class BaseTutorialStep : MonoBehaviour
{
    public GameObject m_widgetDescriptionPrefab;
    public Vector3 m_widgetDescriptionOffset;
    
    private bool m_wasCompleted;
    private GameObject m_widgetDescription;
    private List<GameObject> m_unlockedObjects;
    private float m_fadeAlpha;

    public event EventHandler OnStepCompleted;

    #region Properties

    public bool WasCompleted
    {
        get
        {
            return m_wasCompleted;
        }
        set
        {
            // Listeners hear only the false-to-true change. Setting true again, or setting false,
            // just stores the value.
            if (!m_wasCompleted && value && OnStepCompleted != null)
            {
                m_wasCompleted = value;
                OnStepCompleted(this);
            }
            else
            {
                m_wasCompleted = value;
            }
        }
    }

    public abstract string StepId { get; }

    #endregion

    private void Awake()
    {
        // Keeps the step object alive when a new scene loads.
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Builds a fresh unlocked list on each call. If any name is missing, or there is no
    /// SelectiveScreenLock, it logs an error and returns before locking, so the screen stays as it
    /// was.
    /// </summary>
    protected virtual void HighlightWidgets(List<string> names, string nameToAddDescription, string description, Vector3 descriptionOffset = default(Vector3), bool allButtonsUnlock = true, bool shallShake = true)
    {
        m_unlockedObjects = new List<GameObject>();
        foreach (string name in names)
        {
            GameObject go = GameObject.Find(name);
            if (go == null)
            {
                Debug.LogError("No object named " + name + " found in scene.");
                return;
            }

            m_unlockedObjects.Add(go);
        }

        SelectiveScreenLock unlocker = FindObjectOfType<SelectiveScreenLock>();
        if (unlocker == null)
        {
            Debug.LogError("No SelectiveScreenLock found in scene.");
            return;
        }   

        // show description label
        if (!String.IsNullOrEmpty(description))
        {
            // The label goes under the listed object whose name equals nameToAddDescription, and
            // no label is made if none matches. The label joins the unlocked list, so it is left
            // out of the lock too.
            GameObject parent = m_unlockedObjects.Find(t => t.name.Equals(nameToAddDescription));
            if (parent != null)
            {
                m_widgetDescription = NGUITools.AddChild(parent, m_widgetDescriptionPrefab);
                m_widgetDescription.transform.localPosition = Vector3.zero + m_widgetDescriptionOffset;
                m_widgetDescription.GetComponent<WidgetDescription>().Description = description;
                m_widgetDescription.transform.localPosition = descriptionOffset;
                m_unlockedObjects.Add(m_widgetDescription);
            }
        }

        if (shallShake)
        {
            // Only the first name in the list shakes.
            GameObject first = m_unlockedObjects[0];
            first.AddComponent<Shake>();
        }

        unlocker.LockExcept(m_unlockedObjects, OnScreenLocked, OnScreenUnlocked, allButtonsUnlock);
    }

    /// <summary>
    /// Single-widget form. The unlocked list holds the widget plus its label when a description is
    /// given, and allButtonsUnlock is always passed as true.
    /// </summary>
    protected virtual void HighlightWidget(string name, string description, Vector3 descriptionOffset = default(Vector3), bool shallShake = true)
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
        {
            Debug.LogError("No object named " + name + " found in scene.");
            return;
        }

        SelectiveScreenLock unlocker = FindObjectOfType<SelectiveScreenLock>();
        if (unlocker == null)
        {
            Debug.LogError("No SelectiveScreenLock found in scene.");
            return;
        }   

        // show description label
        if (!String.IsNullOrEmpty(description))
        {
            m_widgetDescription = NGUITools.AddChild(go, m_widgetDescriptionPrefab);
            m_widgetDescription.transform.localPosition = Vector3.zero + m_widgetDescriptionOffset;
            m_widgetDescription.GetComponent<WidgetDescription>().Description = description;
            m_widgetDescription.transform.localPosition = descriptionOffset;
        }

        if (shallShake)
        {
            go.AddComponent<Shake>();
        }

        m_unlockedObjects = new List<GameObject>();
        m_unlockedObjects.Add(go);
        if (!String.IsNullOrEmpty(description))
        {
            m_unlockedObjects.Add(m_widgetDescription);
        }

        unlocker.LockExcept(m_unlockedObjects, OnScreenLocked, OnScreenUnlocked, true);
    }

    /// <summary>
    /// Saves the current fade so SetFadeFull can restore it, then dims the fade to 0.05.
    /// </summary>
    protected virtual void ShowScreenWhileLocked()
    {
        SelectiveScreenLock unlocker = FindObjectOfType<SelectiveScreenLock>();
        m_fadeAlpha = unlocker.Fade;
        unlocker.Fade = 0.05f;
    }

    /// <summary>
    /// Restores the fade saved by ShowScreenWhileLocked. Called before that, it writes 0, the
    /// field's default.
    /// </summary>
    protected virtual void SetFadeFull()
    {
        SelectiveScreenLock unlocker = FindObjectOfType<SelectiveScreenLock>();
        unlocker.Fade = m_fadeAlpha;
    }

    /// <summary>
    /// Undoes a highlight by destroying the label and stopping every Shake found on the unlocked
    /// objects.
    /// </summary>
    protected virtual void OnScreenUnlocked(object sender)
    {
        if (m_widgetDescription != null)
        {
            Destroy(m_widgetDescription);
        }

        foreach (GameObject go in m_unlockedObjects)
        {
            Shake shake = go.GetComponent<Shake>();
            if (shake != null)
            {
                shake.StopShaking();
            }
        }
    }

    protected abstract void OnScreenLocked(object sender);

    public abstract bool ConditionsMet();

    public abstract void Apply();
}
