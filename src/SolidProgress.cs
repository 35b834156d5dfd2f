/*
 * Shows a fraction as a bar by setting the fill sprite's right anchor to the stored value.
 */
using UnityEngine;

public class SolidProgress : MonoBehaviour
{
    public UISprite m_background;
    public UISprite m_fill;

    private float m_value = 0f;

    public float Value
    {
        get
        {
            return m_value;
        }
        set
        {
            // Capped at 1 but not floored, so 1.4 becomes 1 while -0.2 is kept as -0.2.
            m_value = Mathf.Min(1f, value);
            m_fill.rightAnchor.Set(m_value, 0);
        }
    }
}
