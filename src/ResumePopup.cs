/*
 * Popup with a single Confirm button under Interface that raises Confirmed when clicked. Awake
 * wires the button and then calls the inherited SetFade.
 */
using UnityEngine;
using System;

public class ResumePopup : PopupBase
{
	private UIWidget m_confirm;

    public event EventHandler Confirmed;

	void Awake()
	{
		var interfaceTransform = transform.FindChild("Interface").transform;
		m_confirm = interfaceTransform.FindChild("Confirm").GetComponent<UIWidget>();

		m_confirm.gameObject.GetComponent<ButtonBehavior>().Clicked += 
            HandleConfirmClicked;
        SetFade();
	}

    private void HandleConfirmClicked(object sender)
    {
        if(Confirmed != null)
        {
            Confirmed(this);
        }
    }
}
