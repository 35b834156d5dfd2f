/*
 * Dims the screen with a fade object and lifts a chosen set of objects above it. It reparents them
 * under this object and adds the fade widget's depth to their widgets' depths. Original parents
 * and depths are saved in dictionaries first; Unlock restores them, hides the fade, drops the
 * button subscriptions and fires the unlock callback. Buttons among the objects unlock the screen
 * when clicked; with anyButtonUnlocks false, only the first button is wired and later ones are
 * disabled. Each object can be saved only once between unlocks, because Dictionary.Add throws on a
 * duplicate key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SelectiveScreenLock : MonoBehaviour
{
    public GameObject m_screenFade;

    

    private bool m_isLocked = false;
    private List<ButtonBehavior> m_unlockedButtons = new List<ButtonBehavior>();
    private Dictionary<UIWidget, int> m_originalDepths = new Dictionary<UIWidget, int>();
    private Dictionary<GameObject, Transform> m_originalParents = new Dictionary<GameObject, Transform>();
    /// <summary>
    /// Stored by LockExcept and invoked at the end of Unlock.
    /// </summary>
    private EventHandler m_onScreenUnlocked;

    public bool IsLocked
    {
        get
        {
            return m_isLocked;
        }
    }

    public void LockExcept(
        List<GameObject> unlockedObjects,
        EventHandler onScreenLocked,
        EventHandler onScreenUnlocked,
        bool anyButtonUnlocks = true)
    {
        m_screenFade.SetActive(true);
        m_screenFade.transform.localPosition = Vector3.zero;
        m_unlockedButtons.Clear();
        
        // Marks the first wired button. For example, with buttons A and B and anyButtonUnlocks
        // false, A unlocks the screen on click and B is disabled.
        bool anyButtonConfigured = false;
        foreach (GameObject o in unlockedObjects)
        {

            Transform t = GetTransform(o);
            if (t == null)
            {
                continue;
            }
            
            // Check for button
            ButtonBehavior button = o.GetComponent<ButtonBehavior>();
            if (button != null)
            {
                if (anyButtonConfigured && !anyButtonUnlocks)
                {
                    button.SetEnabled(false);
                }
                else
                {
                    Debug.Log("Adding event to " + button.name + " ButtonBehavior");
                    button.Clicked += UnlockOnButtonPress;
                    m_unlockedButtons.Add(button);
                    anyButtonConfigured = true;
                }
            }


            // Depths and the parent must be saved before BringWidgetInFront and ParentToLock
            // change them; otherwise Unlock would restore the raised values.
            SaveDepths(o);
            SaveParent(t);
            ParentToLock(t);
            BringWidgetInFront(o);
        }

        // onScreenLocked fires immediately, while onScreenUnlocked waits for Unlock.
        m_onScreenUnlocked = onScreenUnlocked;

        if (onScreenLocked != null)
        {
            onScreenLocked(this);
        }
    }
   
    /// <summary>
    /// Reads and writes the alpha of a UIPanel on this same object, so one must be present.
    /// </summary>
    public float Fade
    {
        get
        {
            UIPanel p = GetComponent<UIPanel>();
            return p.alpha;
        }
        set
        {
            UIPanel p = GetComponent<UIPanel>();
            p.alpha = value;

        }
    }

    public void SetFade(float alpha)
    {
    }

    private void ParentToLock(Transform t)
    {
        t.parent = transform;
        NGUITools.MarkParentAsChanged(t.gameObject);
    }
    private void SaveParent(Transform t) 
    {
        m_originalParents.Add(t.gameObject, t.parent);
    }
    private void RestoreParents()
    {
        foreach (GameObject o in m_originalParents.Keys)
        {
            o.transform.parent = m_originalParents[o];
            NGUITools.MarkParentAsChanged(o);
            
            // restart object
            o.SetActive(false);
            o.SetActive(true);
        }
        m_originalParents.Clear();
    }
    public void SaveDepths(GameObject o)
    {
        // GetComponentsInChildren also returns components on the object itself, so the ContainsKey
        // checks keep each widget's first recorded depth and avoid a duplicate-key throw.
        UIWidget[] baseDepthObjects = o.GetComponents<UIWidget>();
        UIWidget[] depthObjects = o.GetComponentsInChildren<UIWidget>(true);


        foreach(UIWidget w in baseDepthObjects)
        {
            if (!m_originalDepths.ContainsKey(w))
            {
                m_originalDepths.Add(w, w.depth);
            }
        }

        foreach (UIWidget w in depthObjects)
        {
            if (!m_originalDepths.ContainsKey(w))
            {
                m_originalDepths.Add(w, w.depth);
            }
        }
    }
    public void RestoreDepths()
    {
        // Only assigns depths while iterating and never changes the dictionary, so the loop is
        // valid; the dictionary is cleared only afterward.
        foreach (UIWidget w in m_originalDepths.Keys)
        {
            if (m_originalDepths.ContainsKey(w))
            {
                w.depth = m_originalDepths[w];
            }
        }
        m_originalDepths.Clear();
    }

    public void Unlock()
    {
        RestoreDepths();
        RestoreParents();
        foreach (ButtonBehavior button in m_unlockedButtons)
        {
            button.Clicked -= UnlockOnButtonPress;
        }
        m_unlockedButtons.Clear();
        m_screenFade.SetActive(false);
       
        if (m_onScreenUnlocked != null)
        {
            m_onScreenUnlocked(this);
        }
    }
    /// <summary>
    /// A null result makes LockExcept skip the object entirely.
    /// </summary>
    private Transform GetTransform(GameObject o)
    {
        Transform t = o.GetComponent<Transform>();
        if (t == null)
        {
            Debug.LogError("Strange, object " + o.name + " doesn't have transform component...");
        }
        return t;
    }
    /// <summary>
    /// Unlock removes these handlers again; removing a handler that is not subscribed has no
    /// effect.
    /// </summary>
    private void UnlockOnButtonPress(object sender)
    {
        foreach (ButtonBehavior button in m_unlockedButtons)
        {
            button.Clicked -= UnlockOnButtonPress;

        }
        Unlock();
    }

    private void BringWidgetInFront(GameObject target)
    {
        // The fade widget's depth is added on top of each widget's depth; for example, a child
        // widget at depth 3 under a fade at depth 10 moves to 13, and RestoreDepths later sets it
        // back to the recorded 3.
        int thisDepth = m_screenFade.GetComponent<UIWidget>().depth;
        UIWidget[] immediateDepthWidgets = target.GetComponentsInChildren<UIWidget>(true);

        foreach(UIWidget w in immediateDepthWidgets)
        {
            w.depth += thisDepth;
            w.SetDirty();
        }

        UIWidget[] baseDepthWidgets = target.GetComponents<UIWidget>();
        foreach (UIWidget w in baseDepthWidgets)
        {
            w.depth += thisDepth;
            w.SetDirty();
        }
    }
}
