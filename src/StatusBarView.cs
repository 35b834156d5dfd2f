using UnityEngine;
using System.Collections;

/// <summary>
/// Top status bar showing money, diamonds, player level, experience, energy and the active animal
/// from Player.Instance. Start draws the initial values and subscribes to seven Player events;
/// OnDestroy removes them if the player still exists. Increases in money or diamonds start a short
/// font-size pulse coroutine and a panel animation. Energy changes pass only the difference to the
/// energy panel. The buy button logs an analytics event and starts a fade, and the cash shop opens
/// from the callback given to that fade.
/// </summary>
public class StatusBarView : MonoBehaviour {
    public ButtonBehavior m_buyMoneyButton;
    public ScreenType m_screen;
    public UILabel m_moneyLabel;
    public UILabel m_diamondsLabel;
    public UILabel m_playerLevelLabel;
    public UILabel m_debugLabel;
    public XpPanel m_experienceProgress;
    public EnergyPanel m_energyPanel;
    public AnimalPanel m_animalPanel;
    public GameObject m_moneyPanel;
	void Start()
    {
        m_buyMoneyButton.Clicked += BuyMoneyButtonClicked;

        m_moneyLabel.text = "&soft; " + Utils.FormatCurrency(Player.Instance.Money.ToString());
        m_diamondsLabel.text = "&hard; " +  Utils.FormatCurrency(Player.Instance.Diamonds.ToString());
        // With no active animal, the animal panel keeps whatever it showed before.
        if (Player.Instance.ActiveAnimal != null)
        {
            m_animalPanel.SetAnimal(Player.Instance.ActiveAnimal, false);
        }
        m_energyPanel.SetEnergy(Player.Instance.Energy.Value);
       
		Player.Instance.MoneyChanged += PlayerMoneyChanged;
        Player.Instance.DiamondsChanged += PlayerDiamondsChanged;
		Player.Instance.ActiveAnimalChanged += PlayerActiveAnimalChanged;
        Player.Instance.EnergyChanged += PlayerEnergyChanged;
        Player.Instance.ExperienceChanged += ExperienceChanged;
        Player.Instance.PlayerLevelChanged += PlayerLevelChanged;
        Player.Instance.UpgradeFinished += HandleUpgradeFinished;

        m_experienceProgress.SetXp(Player.Instance.GetLevelProgress(), false);

        int level = Player.Instance.GetPlayerLevel();
        m_playerLevelLabel.text = level.ToString();

        if (Player.Instance.ActiveAnimal != null)
        {
            Debug.Log("StatusBarView.Start() called. Player level is " + level.ToString());
        }

        PrintDebugInfo();
	}

    private void HandleUpgradeFinished(object sender, Upgrade data)
    {
        m_animalPanel.SetAnimal(Player.Instance.ActiveAnimal, true);
    }

    public void PrintDebugInfo()
    {
        string GlobalVersion = string.Format("Global settings version is {0}", GlobalSettings.Instance.Version);
        m_debugLabel.text = GlobalVersion;
    }

    private void PlayerLevelChanged(object sender, ValueChangedEventParams<int> param)
    {
        m_playerLevelLabel.text = param.After.ToString();
    }

	private void ExperienceChanged(object sender, ValueChangedEventParams<float> param)
	{
        float normalizedValue = param.After;
        Debug.Log("Normalized level progress: " + normalizedValue.ToString());
        Debug.Log("Total exp. points: " + param.Before.ToString());

        // The second argument is false only at exactly 0 or 1; for example, 0.4 passes true and 1
        // passes false, and Start also passes false.
        m_experienceProgress.SetXp(normalizedValue, param.After != 0 && param.After != 1);
	}

   private void PlayerMoneyChanged(object sender, ValueChangedEventParams<float> param)
   {
        if (param.After > param.Before)
        {
            // Started by name, so it can be stopped by name; StopCoroutine with a string only
            // stops coroutines started that way.
            StartCoroutine("MoneyAddedAnimation");
            m_moneyPanel.animation.Play();
        }

        // Shows DisplayedMoney rather than param.After. Decreases skip the animation and only
        // update the label.
        m_moneyLabel.text = "&soft; " + Utils.FormatCurrency(Player.Instance.DisplayedMoney.ToString());
   }

   private void PlayerDiamondsChanged(object sender, ValueChangedEventParams<float> param)
   {
       if (param.After > param.Before)
       {
           StartCoroutine("DiamondsAddedAnimation");
           // Plays the "DiamondsAdd" clip on the money panel, while a money gain plays that
           // panel's default clip.
           m_moneyPanel.animation.Play("DiamondsAdd");
       }

       m_diamondsLabel.text = "&hard; " + Utils.FormatCurrency(Player.Instance.DisplayedDiamonds.ToString());
   }

	private void PlayerActiveAnimalChanged(object sender)
	{
		m_animalPanel.SetAnimal(Player.Instance.ActiveAnimal, false);
	}

    public void DisplayAnimalStats(GlobalSettingsData.Animal animalToDisplay) 
    {
        m_animalPanel.SetAnimal(animalToDisplay);
    }

    public void SetDebugMessage(string message) 
    {
        m_debugLabel.text = message;
    }

	private void PlayerEnergyChanged(object sender, ValueChangedEventParams<int> param)
	{
        // Only the difference is passed on, so 5 to 3 decreases by 2, 3 to 5 increases by 2, and
        // equal values do nothing.
        if (param.Before > param.After)
        {
			m_energyPanel.DecreaseEnergy(param.Before - param.After);
        }
        else if (param.Before < param.After) 
        { 
			m_energyPanel.IncreaseEnergy(param.After - param.Before);
        }
    }
    private void BuyMoneyButtonClicked(object sender)
    {
        // Records the loaded scene name together with money and diamonds cast to int, which drops
        // any fraction.
        AnalyticsProvider.TrackEvent(new AnalyticsEvent.CashShopButtonPressed(Application.loadedLevelName,
            (int)Player.Instance.Money, (int)Player.Instance.Diamonds));
        // Opening the shop is deferred to GoToCashShopAfterFadeIn, which is handed to the fade as
        // its callback.
        Fade.Instance().FadeIn(this.GoToCashShopAfterFadeIn, null, null, 3f);
    }

    private void GoToCashShopAfterFadeIn(object userData)
    {
        StoreViewHelper.GoToCashShop();
    }

    private IEnumerator MoneyAddedAnimation() 
    {
        float timeElapsed = 0;
        float interval = 0.2f;
        while (timeElapsed < interval)
        {
            timeElapsed += Time.deltaTime;

            // The size rises from 28 at t=0 to 38 at t=0.1 and falls back to 28 at t=0.2. The last
            // frame can overshoot, for example t=0.21 gives 27, so the size is reset to 28 after
            // the loop.
            m_moneyLabel.fontSize = Mathf.CeilToInt(-1f * 100 * Mathf.Abs(timeElapsed - (interval / 2)) + 38);
            yield return null;
        }
        m_moneyLabel.fontSize = 28;
    }

    private IEnumerator DiamondsAddedAnimation()
    {
        float timeElapsed = 0;
        float interval = 0.2f;
        while (timeElapsed < interval)
        {
            timeElapsed += Time.deltaTime;

            m_diamondsLabel.fontSize = Mathf.CeilToInt(-1f * 100 * Mathf.Abs(timeElapsed - (interval / 2)) + 38);
            yield return null;
        }
        m_diamondsLabel.fontSize = 28;
    }

	void OnDestroy()
	{
        // Player.Instance may already be null when this view is destroyed, and then there is
        // nothing to unsubscribe from.
        if(Player.Instance != null)
        {
		    Player.Instance.MoneyChanged -= PlayerMoneyChanged;
            Player.Instance.DiamondsChanged -= PlayerDiamondsChanged;
		    Player.Instance.ActiveAnimalChanged -= PlayerActiveAnimalChanged;
		    Player.Instance.EnergyChanged -= PlayerEnergyChanged;
            Player.Instance.PlayerLevelChanged -= PlayerLevelChanged;
            Player.Instance.ExperienceChanged -= ExperienceChanged;
            Player.Instance.UpgradeFinished -= HandleUpgradeFinished;
        }
        StopCoroutine("MoneyAddedAnimation");
	}	
}
