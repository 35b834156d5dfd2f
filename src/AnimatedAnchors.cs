/*
 * Copies four float fields onto the absolute offsets of the widget's anchors every frame, in the
 * editor too. Awake first copies the widget's current offsets into the fields, so the first Update
 * leaves the layout unchanged instead of writing zeros.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
[ExecuteInEditMode]
public class AnimatedAnchors : MonoBehaviour
{
    public float m_topAnchor;
    public float m_rightAnchor;
    public float m_bottomAnchor;
    public float m_leftAnchor;

    private UIWidget m_widget;

    private void Awake()
    {
        m_widget = GetComponent<UIWidget>();
        InitAnchors();
    }

    private void Update()
    {
        UpdateAnchors();
    }

    private void UpdateAnchors()
    {
        // RoundToInt turns 10.6 into 11 and 2.5 into 2.
        m_widget.topAnchor.absolute = Mathf.RoundToInt(m_topAnchor);
        m_widget.rightAnchor.absolute = Mathf.RoundToInt(m_rightAnchor);
        m_widget.bottomAnchor.absolute = Mathf.RoundToInt(m_bottomAnchor);
        m_widget.leftAnchor.absolute = Mathf.RoundToInt(m_leftAnchor);
    }

    private void InitAnchors()
    {
        m_topAnchor = m_widget.topAnchor.absolute;
        m_rightAnchor = m_widget.rightAnchor.absolute;
        m_bottomAnchor = m_widget.bottomAnchor.absolute;
        m_leftAnchor = m_widget.leftAnchor.absolute;
    }
}
