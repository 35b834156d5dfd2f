using UnityEngine;

/// <summary>
/// Description bubble whose middle fill sprite is resized to the label's width plus 40 whenever the
/// text is set; for example, a label 200 wide gives a fill 240 wide.
/// </summary>
public class WidgetDescription : MonoBehaviour
{
    public UILabel m_descriptionLabel;
    public UIBasicSprite m_middleFill;

    public string Description
    {
        get
        {
            return m_descriptionLabel.text;
        }
        set
        {
            m_descriptionLabel.text = value;
            m_middleFill.width = m_descriptionLabel.width + 40;
        }
    }
}
