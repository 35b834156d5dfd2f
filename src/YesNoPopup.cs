/*
 * A two-button confirmation popup. Awake finds the Confirm and Cancel widgets under the Interface
 * child and hooks their button clicks. Each click raises Confirmed or Cancelled with the popup as
 * sender. Title, description and confirm label are set through properties, and the title is stored
 * upper-cased.
 */
using UnityEngine;

public class YesNoPopup : PortraitPopup
{
    protected UIWidget m_cancel;
    protected UIWidget m_confirm;


    public event EventHandler Cancelled;
    public event EventHandler Confirmed;

    public string titleText
    {
        get { return m_title.text; }
        // A null value throws here, because ToUpper is called on it.
        set { m_title.text = value.ToUpper(); }
    }

    public string descriptionText
    {
        get { return m_text.text; }
        set { m_text.text = value; }
    }

    public string confirmText
    {
        // Looks up the child named Label on every access, so it needs Awake to have set m_confirm
        // first.
        get { return m_confirm.transform.FindChild("Label").GetComponent<UILabel>().text; }
        set { m_confirm.transform.FindChild("Label").GetComponent<UILabel>().text = value; }
    }

    protected override void Awake()
    {
        base.Awake();

        Transform interfaceElement = transform.FindChild("Interface").transform;

        m_confirm = interfaceElement.FindChild("Confirm").GetComponent<UIWidget>();
        m_cancel = interfaceElement.FindChild("Cancel").GetComponent<UIWidget>();

        m_confirm.transform.GetComponent<ButtonBehavior>().Clicked += HandleConfirmClicked;
        m_cancel.transform.GetComponent<ButtonBehavior>().Clicked += HandleCancelClicked;
    }

    protected void HandleConfirmClicked(object sender)
    {
        // When nothing has subscribed, the click is ignored instead of invoking a null event.
        if (Confirmed != null)
        {
            Confirmed(this);                
        }
    }

    protected void HandleCancelClicked(object sender)
    {
        if (Cancelled != null)
        {
            Cancelled(this);   
        }
    }
}
