/*
 * The game's button. NGUI sends OnClick and OnPress(bool) to the button's object; the button raises
 * Clicked, Pressed and Released with itself as sender. A button switched off by SetEnabled(false),
 * or whose component is disabled, raises nothing; SetEnabled also switches the collider and greys
 * the widget on the same object when there is one.
 */
using UnityEngine;

public class ButtonBehavior : MonoBehaviour
{
    public event EventHandler Clicked;
    public event EventHandler Pressed;
    public event EventHandler Released;

    public Color m_disabledColor = Color.gray;

    private bool m_isEnabled = true;
    private Collider m_collider;
    private UIWidget m_widget;
    private Color m_enabledColor;

    public object UserData { get; set; }

    /// <summary>
    /// Set-up is done in Awake because OnOffButton declares its own Start.
    /// </summary>
    private void Awake()
    {
        m_collider = GetComponent<Collider>();
        m_widget = GetComponent<UIWidget>();
    }

    protected bool IsClickable
    {
        get { return enabled && m_isEnabled; }
    }

    public void SetEnabled(bool value)
    {
        if (value == m_isEnabled)
        {
            return;
        }
        m_isEnabled = value;

        if (m_collider != null)
        {
            m_collider.enabled = value;
        }
        if (m_widget != null)
        {
            if (!value)
            {
                m_enabledColor = m_widget.color;
            }
            m_widget.color = value ? m_enabledColor : m_disabledColor;
        }
    }

    /// <summary>
    /// NGUI message; also called from code (the back key of SingleOptionPopup).
    /// </summary>
    public virtual void OnClick()
    {
        if (IsClickable && Clicked != null)
        {
            Clicked(this);
        }
    }

    /// <summary>
    /// NGUI message: true when the touch goes down on the button, false when it is lifted.
    /// </summary>
    public void OnPress(bool isPressed)
    {
        if (!IsClickable)
        {
            return;
        }

        EventHandler handler = isPressed ? Pressed : Released;
        if (handler != null)
        {
            handler(this);
        }
    }
}
