/*
 * Rating prompt with three buttons and a "don't ask again" checkbox, all located by child path in
 * Awake. The five-star choice raises Rated5Stars without the checkbox state. The four-or-less and
 * cancel choices pass the checkbox state, so listeners can decide whether to ask again. The
 * checkbox flag toggles on each click, and its tick mark is kept in sync.
 */
using UnityEngine;
using System;

public class RateMePopup : PortraitPopup
{
    private ButtonBehavior m_5StarsRateButton;
    private ButtonBehavior m_4OrLessStarsRateButton;
    private ButtonBehavior m_dontAskMeAgainCheckBox;
    private ButtonBehavior m_cancelButton;
    private GameObject m_checkBoxSign;
    /// <summary>
    /// Starts unchecked for every new popup instance; nothing here stores it.
    /// </summary>
    private bool m_isCheckBoxChecked = false;

    public event EventHandler Rated5Stars;

    public event EventHandler<bool> Rated4OrLessStars;

    public event EventHandler<bool> Cancelled;
    protected override void Awake()
    {
        base.Awake();

        // Must run before the subscriptions below, because they attach to the fields it fills. A
        // missing child path makes FindChild return null, and the following GetComponent call then
        // throws.
        InitComponents();

        m_5StarsRateButton.Clicked += delegate(object sender)
        {
            if (Rated5Stars != null)
            {
                Rated5Stars(this);
            }
        };

        m_4OrLessStarsRateButton.Clicked += delegate(object sender)
        {
            if (Rated4OrLessStars != null)
            {
                Rated4OrLessStars(this, m_isCheckBoxChecked);
            }
        };

        m_cancelButton.Clicked += delegate(object sender)
        {
            if (Cancelled != null)
            {
                Cancelled(this, m_isCheckBoxChecked);
            }
        };

        m_dontAskMeAgainCheckBox.Clicked += HandleCheckBoxClicked;

        // Shows the tick mark in its starting state, which is unchecked.
        m_checkBoxSign.SetActive(m_isCheckBoxChecked);
    }

    private void HandleCheckBoxClicked(object sender)
    {
        // Each click flips the flag, so two clicks bring it back to unchecked.
        m_isCheckBoxChecked = !m_isCheckBoxChecked;
        m_checkBoxSign.SetActive(m_isCheckBoxChecked);
    }

    private void InitComponents()
    {
        m_5StarsRateButton = transform.FindChild("Interface/5Stars").GetComponent<ButtonBehavior>();
        m_4OrLessStarsRateButton = transform.FindChild("Interface/4OrLess").GetComponent<ButtonBehavior>();
        m_cancelButton = transform.FindChild("Interface/Cancel").GetComponent<ButtonBehavior>();
        m_dontAskMeAgainCheckBox = transform.FindChild("Interface/DontAskAgain/Button").GetComponent<ButtonBehavior>();
        m_checkBoxSign = m_dontAskMeAgainCheckBox.transform.FindChild("CheckBoxSign").gameObject;
    }
}
