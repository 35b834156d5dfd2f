/*
 * Fills the strip of daily panels from DailyModel. Panel 0 shows a finished day, and each later
 * panel shows an upcoming reward. Awake gathers the panels and Start draws them once.
 */
using UnityEngine;

public class DailyView : MonoBehaviour
{
    public DailyModel m_model;
    private DailyPanelView[] m_panels;
    
    public void Refresh () {
        foreach (DailyPanelView panel in m_panels) {
            panel.Reset ();
        }

        int i = 0;
        bool first_panel_state = m_model.WonToday ();
        // After a win today, panel 0 is today, checked, and rewards start tomorrow (i = 1).
        // Otherwise panel 0 is yesterday, marked by WonYesterday, and rewards start today.
        if (first_panel_state) {
            i = 1;
            m_panels [0].MarkDone (true);
        } else {
            m_panels [0].MarkDone (m_model.WonYesterday ());
        }

        // Reward is not called here, so panel 0 keeps the 2000 set by Reset.
        m_panels [0].Day (i - 1).RewardCurrency (DailyPanelView.Currency.Coins).Icon (DailyPanelView.IconAmount.Big).Build ();

        for (int j = 1; j < m_panels.Length; j++ ) {
            DailyPanelView panel = m_panels [j];
            // With no win today, j = 1 gives Day(0) and GetReward(0), and j = 2 gives Day(1) and
            // GetReward(1).
            panel.Day (i).Reward (m_model.GetReward (j - 1)).Icon (DailyPanelView.IconAmount.Big).RewardCurrency (DailyPanelView.Currency.Coins).Build ();
            ++i;
        }
    }

    private void Awake () {
        m_panels = transform.Find ("Panels").gameObject.GetComponentsInChildren<DailyPanelView>();
    }

    private void Start () {
        Refresh ();
    }
}
