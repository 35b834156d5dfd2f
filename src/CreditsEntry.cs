/*
 * One line of the credits: a UILabel on the same object whose font size follows the entry's Size
 * (Small, Medium, Big, Huge from m_fontSizes).
 */
using UnityEngine;

public class CreditsEntry : MonoBehaviour
{
    public int[] m_fontSizes = new int[] { 24, 30, 38, 48 };

    private UILabel m_label;

    private void Awake()
    {
        m_label = GetComponent<UILabel>();
    }

    public string Content
    {
        set { m_label.text = value; }
    }

    public CreditsXML.Size Size
    {
        set { m_label.fontSize = m_fontSizes[(int)value]; }
    }
}
