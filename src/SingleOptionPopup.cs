/*
 * Portrait popup with one Confirm button that raises ButtonClicked. Its title, description and
 * button label are exposed as string properties over the inherited m_title and m_text labels and
 * the button's Label child. The back press is routed to the same button's OnClick.
 */
using UnityEngine;
using System;

public class SingleOptionPopup : PortraitPopup
{
    protected UIWidget m_button;

    public event EventHandler ButtonClicked;

    public string titleText
    {
        get
        {
            return m_title.text;
        }
        set
        {
            // Stored uppercased, so setting "Game over" makes the getter return "GAME OVER"; a
            // null value throws when ToUpper is called on it.
            m_title.text = value.ToUpper();
        }
    }
    
    public string descriptionText
    {
        get
        {
            return m_text.text;
        }
        set
        {
            m_text.text = value;
        }
    }

    public string buttonText
    {
        get
        {
            // Looks up the Label child on every access, and only works after Awake has set
            // m_button.
            return m_button.transform.FindChild("Label").GetComponent<UILabel>().text;
        }
        set
        {
            m_button.transform.FindChild("Label").GetComponent<UILabel>().text = value;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        var interfaceTransform = transform.FindChild("Interface").transform;
        m_button = interfaceTransform.FindChild("Confirm").GetComponent<UIWidget>();

        m_button.transform.GetComponent<ButtonBehavior>().Clicked += HandleButtonClicked;
    }

    private void HandleButtonClicked(object sender)
    {
        if (ButtonClicked != null)
        {
            ButtonClicked(this);
        }
    }

    protected override void HandleBackPressed(object sender)
    {
        m_button.transform.GetComponent<ButtonBehavior>().OnClick();
    }
}
