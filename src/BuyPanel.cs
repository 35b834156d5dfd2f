/*
 * Shows a store item's price as a cash button, a diamonds button, or both separated by an "or"
 * label. Each SetPrices call first returns both buttons to their own roots and shows them. It then
 * hides whichever price is zero and moves a lone remaining button under the centre root.
 */
using UnityEngine;

public class BuyPanel : MonoBehaviour
{   
    public GameObject m_buyForDiamondsBtn;
    public GameObject m_buyForCashBtn;
    public GameObject m_buyForDiamondsRoot;
    public GameObject m_buyForCashRoot;
    public GameObject m_centerRoot;

    public UILabel m_diamondsPrice;
    public UILabel m_cashPrice;

    public UILabel m_orLabel;

    /// <summary>
    /// Set by SetPrices to the single button left visible, then used and cleared by
    /// CenterButtonIfNeeded, so it never carries over between calls.
    /// </summary>
    private GameObject m_centerButton;
    
    /// <summary>
    /// Sets the button's labels prices
    /// </summary>
	public void SetPrices(int cash, int diamonds)
    {
        // Needed because an earlier call may have hidden a button or moved it under the centre
        // root.
        ResetButtons();

        // A zero cash price hides the cash button and the "or" label, and marks the diamonds
        // button for centring.
        if (cash == 0)
        {
            m_buyForCashBtn.SetActive(false);
            m_orLabel.gameObject.SetActive(false);
            m_centerButton = m_buyForDiamondsBtn;
        }
        else
        {
            // For example, cash 1500 becomes "&soft;" followed by FormatCurrency of "1500".
            m_cashPrice.text = "&soft;" + Utils.FormatCurrency(cash.ToString("#.#"));
        }

        if (diamonds == 0)
        {
            m_buyForDiamondsBtn.SetActive(false);
            m_orLabel.gameObject.SetActive(false);
            m_centerButton = m_buyForCashBtn;
        }
        else
        {
            m_diamondsPrice.text = "&hard;" + Utils.FormatCurrency(diamonds.ToString("#.#"));
        }

        CenterButtonIfNeeded();
    }

    /// <summary>
    /// Resets the button's parent and position, so that both buttons will be visible, again
    /// </summary>
    private void ResetButtons()
    {
        m_buyForCashBtn.SetActive(true);
        m_buyForDiamondsBtn.SetActive(true);

        // Each button goes back under its own root before the helper resets its transform there.
        m_buyForCashBtn.transform.parent = m_buyForCashRoot.transform;
        GameUtils.SetTransformToDefault(m_buyForCashBtn.transform);

        m_buyForDiamondsBtn.transform.parent = m_buyForDiamondsRoot.transform;
        GameUtils.SetTransformToDefault(m_buyForDiamondsBtn.transform);

        m_orLabel.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// If only one button is visible, then center it.
    /// </summary>
    private void CenterButtonIfNeeded()
    {
        if (m_centerButton != null)
        {
            // Moves the lone button under the centre root and hides the "or" label, which only
            // belongs between two buttons.
            m_centerButton.transform.parent = m_centerRoot.transform;
            GameUtils.SetTransformToDefault(m_centerButton.transform);
            m_orLabel.gameObject.SetActive(false);

            m_centerButton = null;
        }
    }
}
