/*
 * Popup that offers the three energy refill options, reports the player's choice through events
 * and, while energy is below full, shows a live countdown to the next restore. Awake finds the
 * buttons by child path under Interface/Options, hooks their clicks, keeps the base waiting
 * message and starts a coroutine that rewrites the text every frame. When energy is full, set
 * through energyFull or seen in the player's EnergyChanged event, the popup switches to a
 * full-energy title and message and hides the buy buttons. EnergyPanel.ShowBuyEnergyPopup sets the
 * price and full state after creation and subscribes to the choice events.
 */
using UnityEngine;
using System.Collections;

public class EnergyPopup : PortraitPopup
{
	bool m_energyFull = false;
	string m_originalWatingMessage;
	int m_price;
	UILabel m_buyForPremiumLabel;
	
	/// <summary>
	/// Backed by the inherited m_text label; the countdown coroutine overwrites it every frame
	/// while energy is not full.
	/// </summary>
	public string waitingTime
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
	
	public string descriptionText
	{
		get
		{
			return m_portraitDescription.text;
		}
		set
		{
			m_portraitDescription.text = value;
		}
	}
	
	/// <summary>
	/// Setting the price also rewrites the premium button label, so Awake must have found
	/// m_buyForPremiumLabel first.
	/// </summary>
	public int premiumPrice
	{
		get
		{
			return m_price;
		}
		set
		{
			m_price = value;
			string textFormat = GlobalStrings.Instance.DictOfStrings["button-energy-buy-premium"][0];
			m_buyForPremiumLabel.text = string.Format(textFormat, m_price);
		}
	}

	/// <summary>
	/// Only true changes the view; setting false does not bring back the hidden buttons.
	/// </summary>
	public bool energyFull
	{
		get
		{
			return m_energyFull;
		}
		set
		{
			m_energyFull = value;
			if(value)
			{
				HandleEnergyFull();
			}
		}
	}
			
	public event EventHandler ChosenPremium;
	public event EventHandler ChosenFriends;
	public event EventHandler ChosenAd;
	public event EventHandler Cancelled;
	
	Transform m_options;

	protected override void Awake () 
	{
		base.Awake();

		m_options = transform.FindChild("Interface").transform.FindChild("Options").transform;
		m_options.FindChild("AskFriends").GetComponent<ButtonBehavior>().Clicked += HandleFriendsClicked;
		m_options.FindChild("BuyForPremium").GetComponent<ButtonBehavior>().Clicked += HandlePremiumClicked;
		m_options.FindChild("WatchAd").GetComponent<ButtonBehavior>().Clicked += HandleAdClicked;
		transform.FindChild("Interface").transform.FindChild("Cancel").GetComponent<ButtonBehavior>().Clicked += HandleCancelClicked;
		
		m_buyForPremiumLabel = m_options.FindChild("BuyForPremium").GetComponentInChildren<UILabel>();

		// The plain message is kept so each countdown tick builds from it instead of appending to
		// the previous tick's text.
		waitingTime = GlobalStrings.Instance.DictOfStrings["popup-energy-wait"][0];
		m_originalWatingMessage = waitingTime;
		StartCoroutine("UpdateRestoreEnergyTimeLeftCoroutine");
		Player.Instance.EnergyChanged += HandleEnergyChanged;
		
		SetButtonLabels();
	}

	protected void SetButtonLabels()
	{
		UILabel askFriendsButtonLabel = m_options.FindChild("AskFriends").GetComponentInChildren<UILabel>();
		UILabel watchAdButtonLabel = m_options.FindChild("WatchAd").GetComponentInChildren<UILabel>();

		string buyForFriendsText = GlobalStrings.Instance.DictOfStrings["button-energy-buy-social"][0];
		string watchAdText = GlobalStrings.Instance.DictOfStrings["button-energy-rewarded-ad"][0];

		askFriendsButtonLabel.text = buyForFriendsText;
		watchAdButtonLabel.text = watchAdText;
	}

	private void HandleEnergyChanged(object sender, ValueChangedEventParams<int> data)
	{
		// Stopping the countdown here matters because this path leaves energyFull unchanged, and
		// the coroutine would otherwise overwrite the full-energy message.
		if (data.After == 10)
		{
			HandleEnergyFull();
			StopCoroutine("UpdateRestoreEnergyTimeLeftCoroutine");
		}
	}
	
	private void HandleEnergyFull()
	{
		m_title.text = GlobalStrings.Instance.DictOfStrings["popup-energyFull"][0];
		waitingTime = GetRandomJoke();
		
		Transform buyButtons = transform.FindChild("Interface").transform.FindChild("Options").transform;
		buyButtons.gameObject.SetActive(false);
	}

	private string GetRandomJoke()
	{
		return GlobalStrings.Instance.DictOfStrings["popup-energyFull-joke-0"][0];
	}
	
	public void GreyOutEnergyButton()
	{
		UIWidget[] watchAdWidgets = m_options.FindChild("WatchAd").GetComponentsInChildren<UIWidget>();
		foreach(var widget in watchAdWidgets)
		{
			float hue;
			float saturation;
			float lightness;
			ColorRGB.RGBtoHSL(widget.color.r, widget.color.g, widget.color.b, out hue, out saturation, out lightness);
			// Darkens by 0.4 in HSL lightness, floored at 0: 0.7 becomes 0.3 and 0.3 becomes 0.
			// Alpha is kept.
			lightness = Mathf.Clamp(lightness - 0.4f, 0.0f, lightness);
			
			float red;
			float green;
			float blue;
			ColorRGB.HSLtoRGB(hue, saturation, lightness, out red, out green, out blue);
			
			widget.color = new Color(red, green, blue, widget.color.a);
		}
	}

	private IEnumerator UpdateRestoreEnergyTimeLeftCoroutine()
	{
		while (true)
		{
			//While the energy is not 10 we update this text
			if (!energyFull)
			{
				System.TimeSpan timeLeft = Player.Instance.Energy.TimeUntilRestore();
				// Produces the base message, a new line, then for example "1h 5m 3s".
				waitingTime = m_originalWatingMessage + "\n" + string.Format("{0}h {1}m {2}s", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
			}
			
			yield return null;
		}
	}

	/// <summary>
	/// Unsubscribes from the player's event so it no longer calls into this destroyed popup.
	/// </summary>
	void OnDestroy()
	{
		StopCoroutine("UpdateRestoreEnergyTimeLeftCoroutine");
		Player.Instance.EnergyChanged -= HandleEnergyChanged;
	}
	
	private void HandleCancelClicked(object sender)
	{
		// The popup closes before listeners are notified.
		PopupManager.Instance.CloseTop();
		
		if(Cancelled != null)
		{
			Cancelled(this);
		}
	}
	
	private void HandleFriendsClicked(object sender)
	{
		if(ChosenFriends != null)
		{
			ChosenFriends(this);
		}
	}
	
	private void HandlePremiumClicked(object sender)
	{
		if(ChosenPremium != null)
		{
			ChosenPremium(this);
		}
	}
	
	private void HandleAdClicked(object sender)
	{
		if(ChosenAd != null)
		{
			ChosenAd(this);
		}
	}
	
	private void OnEnable()
	{
		StartCoroutine("UpdateRestoreEnergyTimeLeftCoroutine");
	}
}
