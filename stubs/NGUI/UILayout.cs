// Stand-in for NGUI (UI library not available here): panels, the UI root, grids, centring and progress bars/sliders.
// No drawing: these keep state and move transforms only.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    public int depth;
    private float m_alpha = 1f;

    public override float alpha
    {
        get { return m_alpha; }
        set { m_alpha = Mathf.Clamp01(value); }
    }

    // Rebuilds the panel's geometry in NGUI; nothing is drawn here.
    public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
    // The UI is laid out for this height in virtual pixels, whatever the screen's height.
    public int manualHeight = 720;

    public int activeHeight
    {
        get { return manualHeight; }
    }

    // Virtual pixels per screen pixel for a screen of the given height.
    public float GetPixelSizeAdjustment(int height)
    {
        return height > 0 ? (float)activeHeight / height : 1f;
    }
}

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool hideInactive = true;

    private void Start()
    {
        Reposition();
    }

    // The children in order (active ones only when hideInactive).
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf)
                list.Add(t);
        }
        return list;
    }

    public void AddChild(Transform trans)
    {
        trans.parent = transform;
        Reposition();
    }

    // Lays the children out on the cells, row by row (Horizontal) or column by column (Vertical), maxPerLine per line.
    public void Reposition()
    {
        List<Transform> list = GetChildList();
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

// Sits on a grid inside a scroll panel: CenterOn moves the panel (the grid's parent) so the child is at the panel's origin.
public class UICenterOnChild : MonoBehaviour
{
    private GameObject m_centeredObject;
    private Vector3 m_panelStart;
    private bool m_started;

    public GameObject centeredObject
    {
        get { return m_centeredObject; }
    }

    public void CenterOn(Transform target)
    {
        if (target == null)
            return;
        m_centeredObject = target.gameObject;
        Transform panel = transform.parent;
        if (panel == null)
            return;
        if (!m_started)
        {
            m_started = true;
            m_panelStart = panel.localPosition;
        }
        Vector3 offset = panel.InverseTransformPoint(target.position);
        Vector3 s = panel.localScale;
        panel.localPosition = m_panelStart - new Vector3(offset.x * s.x, offset.y * s.y, 0f);
    }
}

public class UIProgressBar : MonoBehaviour
{
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private float m_value = 1f;

    // 0..1; with numberOfSteps > 1 it snaps to the nearest step. A change executes onChange.
    public float value
    {
        get
        {
            return numberOfSteps > 1 ? Mathf.Round(m_value * (numberOfSteps - 1)) / (numberOfSteps - 1) : m_value;
        }
        set
        {
            float before = this.value;
            m_value = Mathf.Clamp01(value);
            if (before != this.value)
                EventDelegate.Execute(onChange);
        }
    }
}

public class UISlider : UIProgressBar
{
}
