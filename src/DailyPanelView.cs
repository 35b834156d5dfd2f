/*
 * Draws one day's cell of the daily reward strip. Callers Reset it, store values through the
 * chained setters, then call Build. Build writes the day label, icon sprite and reward text from
 * those fields and switches on the done marks.
 */
using UnityEngine;

public class DailyPanelView : MonoBehaviour
{
	private UISprite m_icon;
	private UILabel m_rewardLabel;
	private UILabel m_dayLabel;
	private UISprite m_checkmark;
	private UISprite m_cross;

	/// <summary>
	/// -1 is yesterday, 0 today, 1 tomorrow, and above 1 a formatted later day. Build also shows
	/// "today" for any value below -1.
	/// </summary>
	private int m_dayOffset = 0;

	public enum Currency
	{
		Coins,
		Premium
	}

	public enum IconAmount
	{
		/// <summary>
		/// Starting at 1 makes the sprite-name suffixes run 1 to 3.
		/// </summary>
		Small = 1,
		Medium,
		Big
	}

	private Currency m_currency;
	private IconAmount m_amount;
	private int m_rewardValue;
	private bool m_isDone;
	private bool m_dailyWasRunYesterday;

	public void Reset ()
	{
		m_isDone = false;
		m_rewardValue = 2000;
		m_currency = Currency.Coins;
		m_amount = IconAmount.Big;
		m_dayOffset = 0;

		// Build only switches the marks on and dims the icon, so these resets are what clear a
		// cell for reuse.
		m_checkmark.gameObject.SetActive (false);
		m_cross.gameObject.SetActive (false);

		m_icon.color = new Color (1.0f, 1.0f, 1.0f);
		m_rewardLabel.gameObject.SetActive (true);
	}

	public DailyPanelView MarkDone (bool run_yesterday)
	{
		m_isDone = true;
		m_dailyWasRunYesterday = run_yesterday;
		return this;
	}

	public DailyPanelView Reward (int value)
	{
		m_rewardValue = value;
		return this;
	}

	public DailyPanelView RewardCurrency (Currency currency)
	{
		m_currency = currency;
		return this;
	}

	public DailyPanelView Icon (IconAmount amount)
	{
		m_amount = amount;
		return this;
	}

	public DailyPanelView Day (int relative_to_today)
	{
		m_dayOffset = relative_to_today;
		return this;
	}

	public void Build ()
	{
		if (m_dayOffset == -1) {
			m_dayLabel.text = GlobalStrings.Instance.DictOfStrings ["yesterday"] [0].ToUpper ();
		} else if (m_dayOffset == 1) {
			m_dayLabel.text = GlobalStrings.Instance.DictOfStrings ["tomorrow"] [0].ToUpper ();
		} else if (m_dayOffset > 1) {
			m_dayLabel.text = string.Format (GlobalStrings.Instance.DictOfStrings ["daily-laterDay"] [0], m_dayOffset).ToUpper ();
		} else {
			m_dayLabel.text = GlobalStrings.Instance.DictOfStrings ["today"] [0].ToUpper ();
		}

		// Coins with Big gives "guiShopCoins3".
		m_icon.spriteName = "guiShop" + m_currency.ToString () + ((int)m_amount).ToString ();
		m_rewardLabel.text = ((m_currency == Currency.Coins) ? "&soft; " : "&hard; ") + m_rewardValue.ToString ();

		if (m_isDone) {
			// A done cell shows a checkmark when run_yesterday is true and a cross otherwise. It
			// also hides the reward and dims the icon to a quarter brightness.
			if (m_dailyWasRunYesterday) {
				m_checkmark.gameObject.SetActive (true);
			} else {
				m_cross.gameObject.SetActive (true);
			}

			m_rewardLabel.gameObject.SetActive (false);
			m_icon.color = new Color (0.25f, 0.25f, 0.25f);
		}
	}

	private void Awake ()
	{
		// The children are found by these exact names. If one is missing, Find returns null and
		// GetComponent throws.
		m_icon = transform.Find ("Icon").GetComponent<UISprite> ();
		m_rewardLabel = transform.Find ("RewardLabel").GetComponent<UILabel> ();
		m_dayLabel = transform.Find ("Day").GetComponent<UILabel> ();
		m_checkmark = transform.Find ("Checkmark").GetComponent<UISprite> ();
		m_cross = transform.Find ("Cross").GetComponent<UISprite> ();
	}

	private void Start ()
	{
		m_checkmark.gameObject.SetActive (false);
		m_cross.gameObject.SetActive (false);
	}

}
