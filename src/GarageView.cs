/*
 * Runs the garage screen, where the player's active animal is shown and one of five upgrade types
 * (boost, boost2, reflex, lung, muscles) can be picked, compared and bought. Awake wires the
 * buttons and the player's UpgradeFinished event; Activate builds the animal model and starts a
 * per-frame coroutine, and Deactivate tears the model down again. ShowUpgrade sets
 * m_currentUpgrade, which every purchase handler then reads without a null check, so a type must
 * be selected before the buy buttons are pressed. Buying with money or diamonds starts a timed
 * upgrade, and finishing it early costs diamonds in proportion to the time still left.
 */
using UnityEngine;

public class GarageView : MonoBehaviour
{
    /// <summary>
    /// Holds the min/max range of each engine stat the stats panel shows; InitializeStatsPanel
    /// fills it once from GlobalSettings.
    /// </summary>
    public struct EngineDisplayParams
    {
        public MinMaxElement speed;
        public MinMaxElement acceleration;
        public MinMaxElement boostTime;
        public MinMaxElement boostVelocity;
        public MinMaxElement boostAcceleration;
    }
    /// <summary>
    /// One range for a single stat; both ends come straight from GlobalSettings.GetMinMaxStat.
    /// </summary>
    public struct MinMaxElement
    {
        public float min;
        public float max;
    }
    /// <summary>
    /// Parent transform for the spawned animal model; CreateAnimal resets the model's local
    /// position, rotation and scale under it.
    /// </summary>
    public Transform m_animalPosition;

    public ParticleSystem m_upgradeBlow;
    public AudioSource m_upgradeSound;

    public StatsPanel m_statsPanel;
    public UpgradeProgress m_progressBar;

    /// <summary>
    /// Upgrade type buttons; each one also carries an UpgradeButton component, which
    /// UpgradeTypeButtonClicked reads to learn its type.
    /// </summary>
    public ButtonBehavior[] m_upgradeButtons;

    public ButtonBehavior m_upgradeForMoneyButton;

    public ButtonBehavior m_upgradeForDiamondsButton;

    public ButtonBehavior m_upgradeNowButton;

    public GameObject m_upgradePanel;

    public GameObject m_waitingPanel;

    public GameObject m_greenTick;

    public UILabel m_upgradeTypeLabel;

    public UILabel m_upgradeLevelLabel;

    public BuyPanel m_buyUpgradePanel;

    public UILabel m_upgradeNowDiamondsLabel;

    public DeliveryProgress m_deliveryProgress;

    public UILabel m_upgradeTimeLeftLabel;

    public UILabel m_upgradeDescLabel;

    private Animal m_playerAnimal;

    private AnimalView m_animalView;

    /// <summary>
    /// Button currently drawn as selected, so HighlightButton can switch it off when another is
    /// chosen; null until the first selection.
    /// </summary>
    private UpgradeButton m_currentHighlight;

    /// <summary>
    /// Upgrade shown in the side panel. ShowUpgrade sets it and Deactivate clears it; a null value
    /// makes PlayerUpgradeFinished and the coroutine do nothing.
    /// </summary>
    private Upgrade m_currentUpgrade;

    /// <summary>
    /// Gates the type buttons; Activate turns it on, and clicks are ignored while it is false.
    /// </summary>
    public bool UpgradeSelectionEnabled { get; set; }

    /// <summary>
    /// Unity AWAKE method
    /// </summary>
    private void Awake()
    {
        // Cached here for the stats panel and read again in Activate, because the active animal
        // can differ between activations.
        m_playerAnimal = Player.Instance.ActiveAnimal;
        InitializeStatsPanel();

        m_upgradeForMoneyButton.Clicked += UpgradeForMoneyButtonClicked;
        m_upgradeForDiamondsButton.Clicked += UpgradeForDiamondsButtonClicked;
        m_upgradeNowButton.Clicked += UpgradeNowButtonClicked;
        // Lets a finished timed upgrade refresh this screen; OnDestroy removes the handler, but
        // the money, diamond and now buttons stay subscribed.
        Player.Instance.UpgradeFinished += PlayerUpgradeFinished;

        foreach (ButtonBehavior upg in m_upgradeButtons) 
        {
            upg.Clicked += UpgradeTypeButtonClicked;
        }

        // Tags each scene button with its type string. GetUpgradeButton throws on an unknown name
        // and finds the buttons by object name, so they must be active in the scene when Awake
        // runs.
        GetUpgradeButton("boost").UpgradeType = "boost";
        GetUpgradeButton("boost2").UpgradeType = "boost2";
        GetUpgradeButton("reflex").UpgradeType = "reflex";
        GetUpgradeButton("lung").UpgradeType = "lung";
        GetUpgradeButton("muscles").UpgradeType = "muscles";
    }

    public void Activate()
    {
        CreateAnimal();
        // Refreshed here so purchases and stat reads use whichever animal is active at this
        // moment.
        m_playerAnimal = Player.Instance.ActiveAnimal;
        // Each Activate starts another instance of the coroutine; it runs until the component is
        // destroyed.
        StartCoroutine(UpdateTimeLeftCoroutine());
        UpgradeSelectionEnabled = true;
    }    

    public void Deactivate()
    {
        // Clearing the selection stops PlayerUpgradeFinished and the coroutine from touching a
        // panel that is no longer shown.
        m_currentUpgrade = null;
        Destroy(m_animalView.gameObject);
    }

    private void InitializeStatsPanel()
    {
        // The struct is filled field by field through out parameters and then passed to the panel
        // as one value.
        EngineDisplayParams stats = new EngineDisplayParams();

        GlobalSettings.Instance.GetMinMaxStat(EnginePropertyType.Speed, out stats.speed);
        GlobalSettings.Instance.GetMinMaxStat(EnginePropertyType.BoostAccBonus, out stats.boostAcceleration);
        GlobalSettings.Instance.GetMinMaxStat(EnginePropertyType.Acc, out stats.acceleration);
        GlobalSettings.Instance.GetMinMaxStat(EnginePropertyType.BoostSpeedBonus, out stats.boostVelocity);
        GlobalSettings.Instance.GetMinMaxStat(EnginePropertyType.BoostTime, out stats.boostTime);

        m_statsPanel.Initialize(stats);
    }

    private void BackButtonClicked(object sender)
    {
        MainMenuInputData.MainMenuState = MainMenuState.MainMenu;
        Application.LoadLevel("MainMenu");
    }

    private void UpgradeTypeButtonClicked(object sender)
    {
        if (UpgradeSelectionEnabled)
        {
            // The sender is the ButtonBehavior that raised Clicked; its sibling UpgradeButton
            // carries the type tag assigned in Awake.
            UpgradeButton button = ((ButtonBehavior)sender).gameObject.GetComponent<UpgradeButton>();
            ShowUpgrade(button.UpgradeType);
        }
    }

    void PlayerUpgradeFinished(object sender, Upgrade upgrade)
    {
        // A finish event that arrives while nothing is selected, such as after Deactivate, is
        // ignored.
        if (m_currentUpgrade == null) return;

        m_statsPanel.m_powerStripPanel.SetPermValue(m_playerAnimal.GetStatValue(EnginePropertyType.Speed));
        m_statsPanel.m_accelerationStripPanel.SetPermValue(m_playerAnimal.GetStatValue(EnginePropertyType.Acc));
        // The gearbox strip shows boost speed bonus and boost time added together, as
        // RefreshAnimalStats does.
        m_statsPanel.m_gearboxStripPanel.SetPermValue(m_playerAnimal.GetStatValue(EnginePropertyType.BoostSpeedBonus) + m_playerAnimal.GetStatValue(EnginePropertyType.BoostTime));
        m_statsPanel.m_gripStripPanel.SetPermValue(m_playerAnimal.GetStatValue(EnginePropertyType.BoostAccBonus));
        
        // Switches the selection to the type that just finished, whichever type was shown before,
        // and redraws both the stats and the panel.
        ShowUpgrade(upgrade.UpgradeType);
        m_animalView.PlaySound(AnimalView.AnimalSoundType.Garage, false);
    }

    private void UpgradeForMoneyButtonClicked(object sender)
    {
        AnalyticsProvider.TrackEvent(new PurchaseUpgradeAttemp(CurrencyType.Money, m_currentUpgrade.GetNextLevel().Price, m_currentUpgrade.UpgradeType, m_currentUpgrade.Level));

        // Having exactly the price is enough; the attempt is logged to analytics before the check,
        // so failed attempts are tracked too.
        if (m_currentUpgrade.GetNextLevel().Price <= Player.Instance.Money)
        {
            UpgradeToNextLevel(true);
        }
        else
        {
            AnalyticsProvider.TrackEvent(new NotEnoughResources(CurrencyType.Money, m_currentUpgrade.GetNextLevel().Price, Player.Instance.Money));
            NotEnoughCash("gold");
        }
    }

    private void UpgradeForDiamondsButtonClicked(object sender)
    {
        AnalyticsProvider.TrackEvent(new PurchaseUpgradeAttemp(CurrencyType.Premium, m_currentUpgrade.GetNextLevel().Diamonds, m_currentUpgrade.UpgradeType, m_currentUpgrade.Level));

        // Works like the money path, but compares the next level's Diamonds cost with the player's
        // diamonds.
        if (m_currentUpgrade.GetNextLevel().Diamonds <= Player.Instance.Diamonds)
        {
            UpgradeToNextLevel(false);
        }
        else
        {
            AnalyticsProvider.TrackEvent(new NotEnoughResources(CurrencyType.Premium, m_currentUpgrade.GetNextLevel().Diamonds, Player.Instance.Diamonds));
            NotEnoughCash("diamonds");
        }
    }

    private void HighlightButton(UpgradeButton upgradeButton)
    {
        // Clicking the current button again changes nothing; otherwise the new button is lit
        // before the old one is dimmed.
        if (upgradeButton != m_currentHighlight)
        {
            upgradeButton.SetHighlight(true);
            if (m_currentHighlight != null)
            {
                m_currentHighlight.SetHighlight(false);
            }
            m_currentHighlight = upgradeButton;
        }
    }

    /// <summary>
    /// Yes/No popup that names the upgrade and its next-level price in the chosen currency; only a
    /// confirm triggers the purchase.
    /// </summary>
    private void ConfirmPurchase(bool buyForCash)
    {
        YesNoPopup popup = (YesNoPopup) PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, true);
        popup.SetPortrait(PortraitPopup.Characters.agent);

        Upgrade upgrade = m_currentUpgrade.GetNextLevel();
        GlobalSettingsData.Upgrade info = GlobalSettings.Instance.FindUpgrade(m_playerAnimal.AnimalType, m_currentUpgrade.UpgradeType);
        popup.SetText(
            GlobalStrings.Instance.DictOfStrings["popup-confirmUpgradePurchase-title"][0], 
            string.Format(
                GlobalStrings.Instance.DictOfStrings["popup-confirmUpgradePurchase-text"][0], 
                info.Name, 
                buyForCash ? "&soft;" + upgrade.Price.ToString() : "&hard;" + upgrade.Diamonds.ToString()
            )
        );

        // The lambda captures buyForCash, so the confirmed purchase uses the currency chosen when
        // the popup opened.
        popup.Confirmed += (sender) => { UpgradeToNextLevel(buyForCash); };
    }
    
    private void NotEnoughCash(string type)
    {
        string softcurrency = GlobalStrings.Instance.DictOfStrings["currency-soft"][0];
        string hardcurrency = GlobalStrings.Instance.DictOfStrings["currency-hard"][0];

        YesNoPopup popup = (YesNoPopup) PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, true);
        popup.SetPortrait(PortraitPopup.Characters.agent);
        
        // "gold" selects the soft currency name and icon; any other value falls to the hard
        // currency.
        popup.SetText(
            string.Format(
                GlobalStrings.Instance.DictOfStrings["popup-notEnoughCash-title"][0],
                type == "gold" ? softcurrency : hardcurrency),
            string.Format(
                GlobalStrings.Instance.DictOfStrings["popup-notEnoughCash-text"][0],
                type == "gold" ? "&soft;" : "&hard;"));

        // Confirming sends the player to the cash shop.
        popup.Confirmed += (sender) => { StoreViewHelper.GoToCashShop(); };
        popup.confirmText = GlobalStrings.Instance.DictOfStrings["popup-notEnoughCash-confirm"][0];
    }

    private void UpgradeToNextLevel(bool buyForMoney)
    {
        // A maxed upgrade has no next level, so the method stops here before any currency is
        // spent.
        if (m_currentUpgrade.IsMaxLevel)
        {
            Debug.LogWarning("Already on max level (" + m_currentUpgrade.UpgradeType + ")");
            return;
        }

        // Captured before StartUpgrading, so prices and the level used below belong to the level
        // being bought.
        Upgrade upgrade = m_currentUpgrade.GetNextLevel();

        DoUpgradeEffect();
        Debug.Log("upgrading " + m_currentUpgrade.UpgradeType);
        AnalyticsProvider.TrackEvent(new PurchaseUpgrade(m_playerAnimal.AnimalType, buyForMoney ? CurrencyType.Money : CurrencyType.Premium, buyForMoney ? upgrade.Price : upgrade.Diamonds, upgrade.UpgradeType, upgrade.Level));

        // Starts the timed delivery; the level is applied later, either when Player raises
        // UpgradeFinished or through UpgradeNow.
        m_currentUpgrade.StartUpgrading();
        NotificationsManager.Instance.ClearNotifications();
        if (buyForMoney)
        {
            ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.ShoppingSink(upgrade.Price, 
                AnalyticsEvent.ResourceEvent.SOFT_CURRENCY, "upgrade"));
            // Deducted with no check here; both button handlers confirm the balance before
            // calling.
            Player.Instance.Money -= upgrade.Price;
        }
        else
        {
            ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.ShoppingSink(upgrade.Diamonds, 
                AnalyticsEvent.ResourceEvent.HARD_CURRENCY, "upgrade"));
            Player.Instance.Diamonds -= upgrade.Diamonds;
        }
        
        Player.Instance.RefreshMoneyView();

        //add experience points
        Player.Instance.Experience += 2;
        // Saves after currency, experience and the upgrade start have all changed, so one write
        // stores them together.
        Player.Instance.Save();

        //maxed out boosterbutt achievment
        if (m_currentUpgrade.UpgradeType == "boost2" && upgrade.IsMaxLevel &&
            !SocialManager.Instance.IsAchievementComplete(SocialManager.EAchievementType.Badass))
        {
            SocialManager.Instance.MarkAchievementComplete(SocialManager.EAchievementType.Badass);
        }

        // Redraws the panel after StartUpgrading, so it can now show the waiting state instead of
        // the buy prices.
        RefreshUpgradePanel();
    }

    /// <summary>
    /// Feedback only: plays a one-shot Selected animation, loops Idle, plays the garage sound and
    /// the model's own upgrade effect, then the particle burst and two sounds.
    /// </summary>
    private void DoUpgradeEffect()
    {
        m_animalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.Selected, false);
        m_animalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.Idle, true);
        m_animalView.PlaySound(AnimalView.AnimalSoundType.Garage, false);
        m_animalView.DoUpgradeEffect();
        AudioManager.Sounds.AnimalBought.Play();
        m_upgradeBlow.Play();
        m_upgradeSound.Play();
    }

    private void UpgradeNowButtonClicked(object sender)
    {
        // The cost shrinks as time passes, so it is recomputed at click time; holding exactly the
        // cost is enough.
        if (Player.Instance.Diamonds < GetCurrentDeliveryPrice())
        {
            Debug.Log("Not enough diamonds to finish upgrade " + m_currentUpgrade.UpgradeType);
            NotEnoughCash("diamonds");
        }
        else
        {
            UpgradeNow();
        }
    }

    private void ConfirmUpgradeNow()
    {
        YesNoPopup popup = (YesNoPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, true);
        popup.SetPortrait(PortraitPopup.Characters.agent);
        
        // Fraction of the delivery still left: seconds remaining divided by the WaitingTime of the
        // level being delivered (Level + 1). The popup shows DeliveryDiamonds times this fraction,
        // rounded up.
        float timeProgress = (float) (m_currentUpgrade.TimeLeftToNextLevel.TotalSeconds/
                                      GlobalSettings.Instance.GetUpgradeLevel(m_playerAnimal.AnimalType,
                                                                              m_currentUpgrade.UpgradeType,
                                                                              m_currentUpgrade.Level + 1).WaitingTime);

        popup.SetText(
            GlobalStrings.Instance.DictOfStrings["popup-confirmUpgradeDelivery-title"][0], 
            string.Format(
                GlobalStrings.Instance.DictOfStrings["popup-confirmUpgradeDelivery-text"][0],
                GlobalSettings.Instance.FindUpgrade(m_playerAnimal.AnimalType, m_currentUpgrade.UpgradeType).Name,
                "&hard;" + Mathf.Ceil(m_currentUpgrade.GetNextLevel().DeliveryDiamonds * timeProgress)
            )
        );

        popup.Confirmed += (sender) => { UpgradeNow(); };
    }

    private void UpgradeNow()
    {
        // Does nothing unless a timed upgrade is running.
        if (!m_currentUpgrade.IsUpgrading)
        {
            return;
        }

        Upgrade upgrade = m_currentUpgrade.GetNextLevel();
        if (upgrade == null)
        {
            Debug.LogError("UpgradeNow(), next level is null");
            return;
        }

        Debug.Log("Finishing upgrade for diamonds " + m_currentUpgrade.UpgradeType);

        DoUpgradeEffect();
        // Taken before ApplyNextLevel so it uses the level and time left of the delivery being
        // finished; after that call Level + 1 would point one level further.
        float timeProgress = (float)(m_currentUpgrade.TimeLeftToNextLevel.TotalSeconds/
                                     GlobalSettings.Instance.
                                         GetUpgradeLevel(m_playerAnimal.AnimalType, m_currentUpgrade.UpgradeType,
                                                         m_currentUpgrade.Level + 1).WaitingTime);

        m_currentUpgrade.ApplyNextLevel();

        // Rounded up, so any time still left costs at least one diamond when DeliveryDiamonds is
        // positive. Example: 10 diamonds with 0.25 left gives 2.5, charged as 3.
        int resourceSpent = (int) Mathf.Ceil(upgrade.DeliveryDiamonds * timeProgress);
        Player.Instance.Diamonds -= resourceSpent;
        Player.Instance.RefreshMoneyView();

        ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.DeliverySink(resourceSpent, "upgradeDelivery"));

        Player.Instance.Save();
        AnalyticsProvider.TrackEvent(new AnalyticsEvent.PurchaseUpgradeNow(Player.Instance.ActiveAnimal.AnimalType, 
            resourceSpent, 
            m_currentUpgrade.UpgradeType, upgrade.Level));
    }

    private float GetCurrentDeliveryPrice()
    {
        // Example: WaitingTime 3600 with 900 seconds left gives 0.25; DeliveryDiamonds 10 then
        // costs Ceil(2.5) = 3.
        float timeProgress = (float)(m_currentUpgrade.TimeLeftToNextLevel.TotalSeconds /
                             GlobalSettings.Instance.
                                 GetUpgradeLevel(m_playerAnimal.AnimalType, m_currentUpgrade.UpgradeType,
                                                 m_currentUpgrade.Level + 1).WaitingTime);
        Upgrade upgrade = m_currentUpgrade.GetNextLevel();
        return Mathf.Ceil(upgrade.DeliveryDiamonds * timeProgress);
    }

    /// <summary>
    /// Maps an upgrade type to the scene object name of its button; any other string throws.
    /// </summary>
    private UpgradeButton GetUpgradeButton(string upgradeName)
    {
        string name = null;

        if (upgradeName == "boost")
        {
            name = "BellyUpgradeButton";
        }
        else if (upgradeName == "boost2")
        {
            name = "ButtocksUpgradeButton";
        }
        else if (upgradeName == "reflex")
        {
            name = "HeartUpgradeButton";
        }
        else if (upgradeName == "lung")
        {
            name = "LungsUpgradeButton";
        }
        else if (upgradeName == "muscles")
        {
            name = "MusclesUpgradeButton";
        }
        else
        {
            throw new System.Exception("Upgrade button '" + upgradeName + "' not found");
        }

        // GameObject.Find searches by name among active objects, so it returns null for inactive
        // ones and GetComponent then throws.
        return GameObject.Find(name).GetComponent<UpgradeButton>();
    }

    /// <summary>
    /// Updates stats_panel according to upgrades 
    /// </summary>
    private void RefreshAnimalStats()
    {
        // Current stat values form the permanent part of each strip; the values with the next
        // level added form the temporary preview.
        float speed = m_playerAnimal.GetStatValue(EnginePropertyType.Speed);
        float accel = m_playerAnimal.GetStatValue(EnginePropertyType.Acc);
        float boostSpeed = m_playerAnimal.GetStatValue(EnginePropertyType.BoostSpeedBonus);
        float boostTime = m_playerAnimal.GetStatValue(EnginePropertyType.BoostTime);
        float boostGrip = m_playerAnimal.GetStatValue(EnginePropertyType.BoostAccBonus);

        float speedProgress = speed;
        float accelProgress = accel;
        float boostSpeedProgress = boostSpeed;
        float boostTimeProgress = boostTime;
        float boostGripProgress = boostGrip;

        // With no selection or a maxed upgrade, the preview equals the current values.
        if (m_currentUpgrade != null && !m_currentUpgrade.IsMaxLevel)
        {
            speedProgress += m_currentUpgrade.GetNextLevel().GetUpgradeValue(EnginePropertyType.Speed);
            accelProgress += m_currentUpgrade.GetNextLevel().GetUpgradeValue(EnginePropertyType.Acc);
            boostSpeedProgress += m_currentUpgrade.GetNextLevel().GetUpgradeValue(EnginePropertyType.BoostSpeedBonus);
            boostTimeProgress += m_currentUpgrade.GetNextLevel().GetUpgradeValue(EnginePropertyType.BoostTime);
            boostGripProgress += m_currentUpgrade.GetNextLevel().GetUpgradeValue(EnginePropertyType.BoostAccBonus);
        }

        m_statsPanel.m_powerStripPanel.SetPermValue(speed);
        m_statsPanel.m_accelerationStripPanel.SetPermValue(accel);
        // Boost speed bonus and boost time share the gearbox strip as one summed value.
        m_statsPanel.m_gearboxStripPanel.SetPermValue(boostSpeed + boostTime);
        m_statsPanel.m_gripStripPanel.SetPermValue(boostGrip);

        m_statsPanel.m_powerStripPanel.SetTempValue(speedProgress);
        m_statsPanel.m_accelerationStripPanel.SetTempValue(accelProgress);
        m_statsPanel.m_gearboxStripPanel.SetTempValue(boostSpeedProgress + boostTimeProgress);
        m_statsPanel.m_gripStripPanel.SetTempValue(boostGripProgress);
    }

    public void ShowUpgrade(string upgradeType)
    {
        // The highlight moves before the lookup, so an unknown type is already highlighted when
        // the exception is thrown.
        HighlightButton(GetUpgradeButton(upgradeType));

        // Throws if the animal has no upgrade of this type.
        m_currentUpgrade = m_playerAnimal.GetUpgradeByType(upgradeType);
        if (m_currentUpgrade == null)
        {
            throw new System.Exception("No such upgrade type");
        }

        AnalyticsProvider.TrackEvent(new PeekedUpgradeOption(m_playerAnimal.AnimalType,
            m_currentUpgrade.UpgradeType, m_currentUpgrade.Level));

        RefreshAnimalStats();
        RefreshUpgradePanel();
    }

    private void RefreshUpgradePanel()
    {
        GlobalSettingsData.Upgrade upgrade = GlobalSettings.Instance.FindUpgrade(m_playerAnimal.AnimalType, m_currentUpgrade.UpgradeType);

        m_upgradeTypeLabel.text = upgrade.Name.ToUpper();
        // Looks up the description by the key "garage-description-" plus the type; the max-level
        // branch below overwrites it.
        m_upgradeDescLabel.text = GlobalStrings.Instance.DictOfStrings["garage-description-"+m_currentUpgrade.UpgradeType][0];

        if (m_currentUpgrade.IsMaxLevel)
        {
            // Progress 4 lights all five segments of the level bar.
            m_progressBar.SetProgress(4);
            m_upgradeDescLabel.text = "MAX LEVEL REACHED";
            m_greenTick.SetActive(true);
            NGUITools.SetActive(m_waitingPanel, false);
            NGUITools.SetActive(m_upgradePanel, false);
        }
        else
        {
            m_greenTick.SetActive(false);
            m_progressBar.SetProgress(m_currentUpgrade.Level);
            if (m_currentUpgrade.IsUpgrading)
            {
                // A running delivery shows the waiting panel and hides the buy panel; the two are
                // never active together.
                NGUITools.SetActive(m_waitingPanel, true);
                NGUITools.SetActive(m_upgradePanel, false);
                // Starts with the full DeliveryDiamonds; the coroutine overwrites it every frame
                // with the reduced price.
                m_upgradeNowDiamondsLabel.text = "&hard;" + Utils.FormatCurrency(m_currentUpgrade.GetNextLevel().DeliveryDiamonds.ToString());
            }
            else
            {
                NGUITools.SetActive(m_waitingPanel, false);
                NGUITools.SetActive(m_upgradePanel, true);
                // Prices are cast to int for the buy panel.
                m_buyUpgradePanel.SetPrices(
                    (int) m_currentUpgrade.GetNextLevel().Price, 
                    (int) m_currentUpgrade.GetNextLevel().Diamonds);
            }
        }
    }

    /// <summary>
    /// Places the icon to the left of the label's centre, half the label width plus 0.6 icon widths
    /// away. Example: label 100, icon 20 gives (100 + 24) / 2 = 62.
    /// </summary>
    private void FixIconPosition(UISprite icon, UILabel label)
    {
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(icon.transform);
        Bounds labelBounds = NGUIMath.CalculateAbsoluteWidgetBounds(label.transform);
        float offset = (labelBounds.size.x + bounds.size.x * 1.2f) / 2.0f;

        icon.transform.position = new Vector3(label.transform.position.x - offset, icon.transform.position.y, icon.transform.position.z);
    }

    private void OnDestroy()
    {
        // Removes the type-button handlers; the Player.Instance null check lets teardown run after
        // the player singleton is gone.
        StopCoroutine("UpdateTimeLeftCoroutine");
        foreach (ButtonBehavior upg in m_upgradeButtons)
        {
            upg.Clicked -= UpgradeTypeButtonClicked;
        }
        if (Player.Instance != null)
        {
            Player.Instance.UpgradeFinished -= PlayerUpgradeFinished;
        }
    }

    private System.Collections.IEnumerator UpdateTimeLeftCoroutine()
    {
        while (true)
        {
            // Runs every frame and does work only while the selected upgrade is being delivered.
            if (m_currentUpgrade != null && m_currentUpgrade.IsUpgrading)
            {
                // Progress is the part of WaitingTime already elapsed: 900 seconds left of 3600
                // gives 0.75 done.
                float progress = (1f - (float) (m_currentUpgrade.TimeLeftToNextLevel.TotalSeconds/
                                                GlobalSettings.Instance.GetUpgradeLevel(m_playerAnimal.AnimalType,
                                                                                        m_currentUpgrade.UpgradeType,
                                                                                        m_currentUpgrade.Level + 1).
                                                                       WaitingTime));
                m_deliveryProgress.SetProgress(progress);
                System.TimeSpan timeLeft = m_currentUpgrade.TimeLeftToNextLevel;
                // The timeLeft format gets the hours, minutes and seconds parts of the remaining
                // span.
                m_upgradeTimeLeftLabel.text = string.Format(
                    GlobalStrings.Instance.DictOfStrings["timeLeft"][0], 
                    timeLeft.Hours,
                    timeLeft.Minutes,
                    timeLeft.Seconds);
                // Same formula as GetCurrentDeliveryPrice, because 1 - progress is the fraction
                // still left, so the label matches what UpgradeNow charges.
                double currentDeliveryPrice = Mathf.Ceil(m_currentUpgrade.GetNextLevel().DeliveryDiamonds*(1-progress));
                m_upgradeNowDiamondsLabel.text = "&hard;" + Utils.FormatCurrency(currentDeliveryPrice.ToString());
            }
            yield return null;
        }
    }

    private void CreateAnimal()
    {
        string animalId;

        // Attachment "v1" uses the bare animal type as its id; any other attachment name is
        // appended to it, so type "A" with "v2" gives "Av2".
        if (Player.Instance.ActiveAnimal.ActiveAttachment.AttachmentName == "v1")
        {
            animalId = Player.Instance.ActiveAnimal.AnimalType;
        }
        else
        {
            animalId = Player.Instance.ActiveAnimal.AnimalType + Player.Instance.ActiveAnimal.ActiveAttachment.AttachmentName;
        }
        
        m_animalView = AnimalFactory.Instance.Create(animalId);
        m_animalView.Animal = Player.Instance.ActiveAnimal;

        // Reparented and then reset to identity, so the model takes the anchor's position,
        // rotation and scale.
        m_animalView.gameObject.transform.parent = m_animalPosition.transform;
        m_animalView.gameObject.transform.localPosition = Vector3.zero;
        m_animalView.gameObject.transform.localRotation = Quaternion.identity;
        m_animalView.gameObject.transform.localScale = Vector3.one;

        // Sets the variant-0 texture first, then replaces it with one built for the animal's
        // colour option; that texture is also stored on Player.
        m_animalView.SetTexture(AnimalFactory.Instance.GetAnimalTexture(animalId, 0));
        Texture2D animalTexture = AnimalFactory.Instance.CreateAnimalTexture(animalId, m_animalView.Animal.ColorOption);
        m_animalView.SetTexture(animalTexture);
        Player.Instance.AnimalTexture = animalTexture;
    }


}
