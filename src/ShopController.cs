/*
 * Runs the animal shop screen of the main menu. Activate builds one grid button per configured
 * animal and sets the stat ranges, and the next Update shows and highlights the active animal or
 * else the first one. Showing an animal fills the 3D preview, the stat strips and a manage panel
 * whose state (buy, locked, waiting or owned) comes from ownership and delivery. Buying passes
 * through a confirmation popup into BuySelectedAnimal, which charges cash or diamonds, adds a
 * delivering animal and saves. m_currentAnimal (settings entry) and m_playerAnimal (owned
 * instance) are shared by nearly every handler, and a per-frame coroutine keeps the delivery
 * countdown current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ShopController : MainMenuBaseController
{
    public GameObject m_shopView;
    public AnimalLocation m_animalLocation;
    public AnimalButton m_animalButtonPrefab;
    public StatusBarView m_statusBar;
    public GameObject m_ownedBadgePrefab;
    public UIGrid m_animalButtonsGrid;
    public StatsPanel m_statsPanel;
    public UILabel m_animalTypeLabel;
    public UILabel m_diamondsWaitLabel;
    public DeliveryProgress m_animalDeliveryProgress;
    public UILabel m_timeLeftToDeliveryLabel;
    public BuyPanel m_buyPanel;
    public GameObject m_lockedPanel;
    public GameObject m_waitPanel;
    public GameObject m_ownedLabel;
    public ButtonBehavior m_buyForCashButton;
    public ButtonBehavior m_buyForDiamondsButton;
    public ButtonBehavior m_trainForDiamondsButton;
    public ButtonBehavior m_chooseOwnedAnimalButton;

    /// <summary>
    /// Copy of the configured animal list, rebuilt on each Activate; its order is the order of the
    /// grid buttons.
    /// </summary>
    private List<GlobalSettingsData.Animal> m_animals;
    private AnimalViewLite m_currentAnimalView;
    /// <summary>
    /// Settings entry of the animal on display, set by ShowAnimal and cleared by Deactivate; the
    /// buy, train and choose handlers read it directly, so an animal must have been shown first.
    /// </summary>
    private GlobalSettingsData.Animal m_currentAnimal;
    private Texture2D m_currentAnimalTexture;
    private AnimalButton m_currentHighlight;
    /// <summary>
    /// The player's own instance of the shown type, or null if not owned; it is replaced by the new
    /// animal after a purchase, and delivery cost and progress are computed from it.
    /// </summary>
    private Animal m_playerAnimal;
    /// <summary>
    /// Set by Activate so that the first show-and-highlight happens in the next Update instead of
    /// inside Activate itself.
    /// </summary>
    private bool m_highlightNow;

    void Update()
    {
        if (m_highlightNow)
        {
            // With no active animal the first configured animal is shown; with an empty settings
            // list and no active animal nothing is shown, but the flag is still cleared below.
            if (GlobalSettings.Instance.GetAnimals().Count > 0 && Player.Instance.ActiveAnimal == null)
            {
                ShowFirstAnimal(GlobalSettings.Instance.GetAnimals()[0].Type);
            }
            else if (Player.Instance.ActiveAnimal != null)
            {
                ShowFirstAnimal(Player.Instance.ActiveAnimal.AnimalType);
            }

            // Cleared on every branch, so this runs once per Activate.
            m_highlightNow = false;
        }
    }

    void Start()
    {
        // These subscriptions are made once and outlive Activate/Deactivate cycles; only
        // AnimalDelivered is removed again, in OnDestroy.
        Player.Instance.AnimalDelivered += PlayerAnimalDelivered;
        m_buyForCashButton.Clicked += BuyForCashButtonClicked;
        m_buyForDiamondsButton.Clicked += BuyForDiamondsButtonClicked;
        m_trainForDiamondsButton.Clicked += TrainForDiamondsButtonClicked;
        m_chooseOwnedAnimalButton.Clicked += ChooseOwnedAnimalClicked;

        // A player with no animals yet gets the onboarding popup and a shaking cash button.
        if (Player.Instance.Animals.Count == 0)
        {
            ShowFirstTimePlayInfo();
        }
    }

    /// <summary>
    /// Order matters: the animal list must be rebuilt before the buttons are created, and the stat
    /// ranges must be set before ShowAnimal writes values into the strips on the next Update.
    /// </summary>
    public override void Activate()
    {
        RegisterDefaultBackButtonBehaviour();

        MainMenuMetaController.HideNotificators();

        m_shopView.SetActive(true);
        m_animals = new List<GlobalSettingsData.Animal>(GlobalSettings.Instance.GetAnimals());
        CreateAnimalButtons();
        InitializeStatsPanel();
        m_highlightNow = true;
        // A new countdown coroutine is started on every Activate.
        StartCoroutine(UpdateDeliveryTimeLeftCoroutine());
    }

    public override void Deactivate()
    {
        UnregisterBackButtonBehaviour();

        if (m_currentAnimalView != null)
        {
            GameObject.Destroy(m_currentAnimalView.gameObject);
        }
        // Clearing this makes the next ShowAnimal skip destroying a preview that was already
        // destroyed just above.
        m_currentAnimal = null;
        DestroyButtons();
        m_shopView.gameObject.SetActive(false);
    }

    /// <summary>
    /// Linear search of the grid's children; the first match wins on duplicates, and null comes
    /// back if no button has that type, which ShowFirstAnimal passes straight to HighlightButton.
    /// </summary>
    private AnimalButton GetAnimalButton(string animalType)
    {
        AnimalButton[] buttons = m_animalButtonsGrid.GetComponentsInChildren<AnimalButton>();
        foreach (AnimalButton button in buttons)
        {
            if (button.AnimalType == animalType)
            {
                return button;
            }
        }
        return null;
    }

    private void DestroyButtons()
    {
        foreach (Transform button in m_animalButtonsGrid.GetChildList())
        {
            GameObject.Destroy(button.gameObject);
        }
    }

    /// <summary>
    /// Used for the initial selection; a button for the type must exist, because HighlightButton
    /// dereferences it.
    /// </summary>
    private void ShowFirstAnimal(string animalType)
    {
        ShowAnimal(animalType);
        var animalButton = GetAnimalButton(animalType);
        HighlightButton(animalButton);
    }

    /// <summary>
    /// Fills one display range per stat from GlobalSettings so the strip panels can scale the
    /// per-animal values that UpdateStatsPanel sets later.
    /// </summary>
    private void InitializeStatsPanel()
    {
        GarageView.EngineDisplayParams param = new GarageView.EngineDisplayParams();

        GlobalSettings.Instance.GetMinMaxStat(EnginePropertyType.Speed, out param.speed);
        GlobalSettings.Instance.GetMinMaxStat(EnginePropertyType.BoostAccBonus, out param.boostAcceleration);
        GlobalSettings.Instance.GetMinMaxStat(EnginePropertyType.Acc, out param.acceleration);
        GlobalSettings.Instance.GetMinMaxStat(EnginePropertyType.BoostSpeedBonus, out param.boostVelocity);
        GlobalSettings.Instance.GetMinMaxStat(EnginePropertyType.BoostTime, out param.boostTime);

        m_statsPanel.Initialize(param);
    }

    private void CreateAnimalButtons()
    {
        foreach (GlobalSettingsData.Animal animal in m_animals)
        {
            // Each button is wired to one of two handlers and badged if owned; the handler choice
            // is fixed until the buttons are rebuilt on the next Activate.
            AnimalButton animalButton = (AnimalButton) Instantiate(m_animalButtonPrefab);
            animalButton.Initialize(animal.Type, animal.Name, animal.TierIndex, false);
            animalButton.gameObject.transform.parent = m_animalButtonsGrid.gameObject.transform;

            ButtonBehavior button = animalButton.gameObject.GetComponent<ButtonBehavior>();
            // Example: a new player with no active animal clicking a tier 2 animal goes through
            // AnimalTier2ButtonClicked, which shows it with canBuy false and so the locked panel;
            // tier 1 buttons, and every button once an animal is active, use the normal handler.
            if (animal.TierIndex > 1 && Player.Instance.ActiveAnimal == null)
            {
                button.Clicked += AnimalTier2ButtonClicked;
            }
            else
            {
                button.Clicked += AnimalButtonClicked;
            }

            // Assigning transform.parent keeps the world transform, so the local scale and
            // position are reset to fit the grid.
            animalButton.gameObject.transform.localScale = Vector3.one;
            animalButton.gameObject.transform.localPosition = Vector3.zero;

            if (Player.Instance.HasAnimal(animal.Type))
            {
                GameObject badge = NGUITools.AddChild(animalButton.gameObject, m_ownedBadgePrefab);
                OwnedBadge ownedBadge = badge.GetComponent<OwnedBadge>();
                ownedBadge.Initialize();
            }
        }

        SetupGrid();
    }

    private void SetupGrid()
    {
        // Integer division: a 1024-pixel-wide screen gives 204, halved to 102 on retina.
        m_animalButtonsGrid.cellWidth = Screen.width / 5; // We divide the total width in 5 equal parts

        if (UIScaleController.isRetina)
        {
            m_animalButtonsGrid.cellWidth /= 2; // Because we work with HD assets, we should force the scale 2X.
        }

        // Lays out the children created above using the new cell width.
        m_animalButtonsGrid.Reposition();
    }

    private void AnimalButtonClicked(System.Object sender)
    {
        // The sender is the ButtonBehavior on the button's own GameObject, which also carries the
        // AnimalButton.
        AnimalButton animalButton = ((ButtonBehavior)sender).gameObject.GetComponent<AnimalButton>();

        ShowAnimal(animalButton.AnimalType);
        HighlightButton(animalButton);
    }

    private void AnimalTier2ButtonClicked(System.Object sender)
    {
        AnimalButton animalButton = ((ButtonBehavior)sender).gameObject.GetComponent<AnimalButton>();

        ShowAnimal(animalButton.AnimalType, false);
        HighlightButton(animalButton);
    }

    private void BackButtonClicked(System.Object sender)
    {
        if (Player.Instance.Animals.Count > 0)
        {
            RequestMainMenuStateChange(MainMenuState.MainMenu);
        }
    }

    private void HighlightButton(AnimalButton animalButton)
    {
        var center = m_animalButtonsGrid.GetComponent<UICenterOnChild>();
        // The grid is re-centred on every call, even when the same button is picked again.
        center.CenterOn(animalButton.transform);

        // The highlight changes only when a different button is picked, so a repeated click never
        // switches it off; the old button is un-highlighted after the new one is lit.
        if (animalButton != m_currentHighlight)
        {
            animalButton.SetHighlight(true);
            if (m_currentHighlight != null)
            {
                m_currentHighlight.SetHighlight(false);
            }
            m_currentHighlight = animalButton;
        }
    }

    private void ShowAnimal(string animalType, bool canBuy = true)
    {
        // The peek is tracked before the settings lookup, so it is recorded even for a type that
        // is not found.
        AnalyticsProvider.TrackEvent(new PeekedAnimalOption(animalType));

        if (m_currentAnimal != null)
        {
            GameObject.Destroy(m_currentAnimalView.gameObject);
        }

        // Fetched before the lookup below, so m_playerAnimal follows the requested type even if
        // the lookup fails.
        m_playerAnimal = Player.Instance.GetAnimal(animalType);

        GlobalSettingsData.Animal animal = GlobalSettings.Instance.FindAnimal(animalType);

        if (animal == null)
        {
            return;
        }

        m_statusBar.DisplayAnimalStats(animal);

        m_currentAnimal = animal;
        // Both panel updates read m_currentAnimal, so it must be assigned first; canBuy decides
        // between the buy and locked panels for unowned animals.
        UpdateManagePanel(canBuy);
        UpdateStatsPanel();
        m_currentAnimalView = AnimalFactory.Instance.Create(animalType, true);
        m_currentAnimalView.transform.parent = m_animalLocation.transform;
        m_currentAnimalView.transform.localPosition = Vector3.zero;
        m_currentAnimalView.transform.localScale = Vector3.one;
        m_currentAnimalTexture = AnimalFactory.Instance.CreateAnimalTexture(animalType, new ColorOption(animalType, 0));
        m_currentAnimalView.SetTexture(m_currentAnimalTexture);
    }

    /// <summary>
    /// Shows the animal's base stat values; the gearbox strip combines two stats, e.g. boost speed
    /// 3 plus boost time 2 shows 5.
    /// </summary>
    private void UpdateStatsPanel()
    {
        if (m_currentAnimal == null)
        {
            return;
        }

        float playerSpeed       = m_currentAnimal.GetBaseStatValue(EnginePropertyType.Speed);
        float playerAcc         = m_currentAnimal.GetBaseStatValue(EnginePropertyType.Acc);
        float playerBoostSpeed  = m_currentAnimal.GetBaseStatValue(EnginePropertyType.BoostSpeedBonus);
        float playerBoostTime   = m_currentAnimal.GetBaseStatValue(EnginePropertyType.BoostTime);
        float playerBoostAcc    = m_currentAnimal.GetBaseStatValue(EnginePropertyType.BoostAccBonus);

        m_statsPanel.m_powerStripPanel.SetPermValue(playerSpeed);
        m_statsPanel.m_accelerationStripPanel.SetPermValue(playerAcc);
        m_statsPanel.m_gearboxStripPanel.SetPermValue(playerBoostSpeed + playerBoostTime);
        m_statsPanel.m_gripStripPanel.SetPermValue(playerBoostAcc);
    }

    private void ShowNext()
    {
    }

    private void ShowPrev()
    {
    }

    void PrevButtonClicked(System.Object sender)
    {
        ShowPrev();
    }

    void NextButtonClicked(System.Object sender)
    {
        ShowNext();
    }

    /// <summary>
    /// Funds are checked again here, at confirmation time; on a shortfall it only logs and returns,
    /// charging nothing and adding no animal.
    /// </summary>
    void BuySelectedAnimal(bool buyForCash)
    {
        if (buyForCash)
        {
            if (m_currentAnimal.Price > Player.Instance.Money)
            {
                Debug.Log(string.Format("Buy animal failed: Not enough money (has {0}, need {1})", Player.Instance.Money, m_currentAnimal.Price));
                return;
            }

            Debug.Log(string.Format("Buying new animal {0} for cash {1}", m_currentAnimal.Type, m_currentAnimal.Price));
        }
        else
        {
            if (m_currentAnimal.Diamonds > Player.Instance.Diamonds)
            {
                Debug.Log(string.Format("Buy animal failed: Not enough diamonds (has {0}, need {1})", Player.Instance.Diamonds, m_currentAnimal.Diamonds));
                return;
            }

            Debug.Log(string.Format("Buying new animal {0} for diamonds {1}", m_currentAnimal.Type, m_currentAnimal.Diamonds));
        }

        // The new animal starts its delivery wait and gets a "v1" attachment both as active and as
        // available before it is added to the player.
        var animalToBuy = Animal.CreateNew(m_currentAnimal.Type);
        animalToBuy.StartDelivery();
        animalToBuy.ActiveAttachment = new Attachment(animalToBuy.AnimalType, "v1");
        animalToBuy.AvailableAttachments.Add(new Attachment(animalToBuy.AnimalType, "v1"));

        Player.Instance.AddAnimal(animalToBuy);

        // From here on, delivery cost, progress and the countdown coroutine use the animal just
        // bought.
        m_playerAnimal = animalToBuy;

        if (buyForCash)
        {
            Player.Instance.Money -= m_currentAnimal.Price;
            ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.ShoppingSink(m_currentAnimal.Price, AnalyticsEvent.ResourceEvent.SOFT_CURRENCY, "animalPurchase"));
        }
        else
        {
            Player.Instance.Diamonds -= m_currentAnimal.Diamonds;
            ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.ShoppingSink(m_currentAnimal.Diamonds, AnalyticsEvent.ResourceEvent.HARD_CURRENCY, "animalPurchase"));
        }

        Player.Instance.RefreshMoneyView();

        // Each purchase also grants 2 experience, and everything is saved before the follow-up
        // popups.
        Player.Instance.Experience += 2;
        Player.Instance.Save();
        AudioManager.Sounds.AnimalBought.Play();

        AnalyticsProvider.TrackEvent(new PurchaseAnimal(
                buyForCash ? CurrencyType.Money : CurrencyType.Premium,
                buyForCash ? m_currentAnimal.Price : m_currentAnimal.Diamonds,
                m_currentAnimal.Type));

        // Now that the type is owned, the buy panel gives way to the waiting or owned state.
        UpdateManagePanel();

        // A count of 1 means this was the player's first animal: it is delivered at once for free
        // and made active, while later purchases offer to skip the wait for diamonds.
        if (Player.Instance.Animals.Count == 1)
        {
            AnalyticsProvider.TrackEvent(new OnboardingAnimalPurchaseConfirmation());
            FirstDelivery(animalToBuy);
        }
        else
        {
            DeliveryInfo(animalToBuy);
        }
    }

    /// <summary>
    /// Finishes onboarding: sets the player's texture and active animal, makes the pet happy,
    /// saves, and returns to the main menu.
    /// </summary>
    private void FirstAnimalBought(Animal animalToBuy)
    {
        Player.Instance.AnimalTexture = AnimalFactory.Instance.CreateAnimalTexture(animalToBuy.AnimalType, animalToBuy.ColorOption);
        Player.Instance.SetActiveAnimal(animalToBuy.AnimalType);

        Player.Instance.CurrentPet.GoHappy();

        Player.Instance.Save();

        RequestMainMenuStateChange(MainMenuState.MainMenu);
    }

    private void ShowFirstTimePlayInfo()
    {
        AnalyticsProvider.TrackEvent(new OnboardingAnimalPurchaseIntro());

        var popup = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);

        popup.SetPortrait(PortraitPopup.Characters.agent);

        popup.titleText = GlobalStrings.Instance.DictOfStrings["popup-firstTimePlay-title"][0];
        popup.descriptionText = GlobalStrings.Instance.DictOfStrings["popup-firstTimePlay-text"][0];
        popup.buttonText = GlobalStrings.Instance.DictOfStrings["popup-firstTimePlay-confirm"][0];

        // Adds a Shake component to the cash buy button, which stays on it for the rest of its
        // life.
        m_buyForCashButton.gameObject.AddComponent<Shake>();
    }

    private void FirstDelivery(Animal animalToBuy)
    {
        // Delivered without charging diamonds, unlike DeliverAnimalNow.
        animalToBuy.DeliverNow();
        FirstAnimalBought(animalToBuy);
    }

    private void DeliveryInfo(Animal animalToBuy)
    {
        YesNoPopup popup = (YesNoPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, false);
        popup.SetPortrait(PortraitPopup.Characters.agent);
        popup.titleText = GlobalStrings.Instance.DictOfStrings["popup-regularDelivery-title"][0];
        // The description shows the remaining wait as hours, minutes and seconds, plus the full
        // delivery price from settings.
        System.TimeSpan timeLeft = m_playerAnimal.TimeLeftToDelivery;
        popup.descriptionText = string.Format(
            GlobalStrings.Instance.DictOfStrings["popup-regularDelivery-text"][0],
            string.Format("{0}h, {1}m, {2}s", timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds),
            m_currentAnimal.DeliveryDiamonds.ToString());
        popup.confirmText = "&hard;" + m_currentAnimal.DeliveryDiamonds.ToString();

        popup.Confirmed += delegate(object sender) {
            PopupManager.Instance.CloseTop();

            // This check uses the full DeliveryDiamonds from settings, while DeliverAnimalNow
            // charges the prorated CurrentDeliveryCost.
            if (m_currentAnimal.DeliveryDiamonds > Player.Instance.Diamonds)
            {
                NotEnoughCash(GlobalStrings.Instance.DictOfStrings["currency-hard"][0]);
            }
            else
            {
                DeliverAnimalNow();
            }
        };

        popup.Cancelled += new EventHandler(delegate(object sender)
        {
            PopupManager.Instance.CloseTop();
        });
    }

    private void BuyForCashButtonClicked(System.Object sender)
    {
        // The attempt is tracked whether or not the player can afford it.
        AnalyticsProvider.TrackEvent(new PurchaseAnimalAttemp(CurrencyType.Money, m_currentAnimal.Price, m_currentAnimal.Type));

        if (m_currentAnimal.Price <= Player.Instance.Money)
        {
            ConfirmPurchase(true);
        }
        else
        {
            NotEnoughCash(GlobalStrings.Instance.DictOfStrings["currency-soft"][0]);

            AnalyticsProvider.TrackEvent(new NotEnoughResources(CurrencyType.Money, m_currentAnimal.Price,
                                                                     Player.Instance.Money));
        }
    }

    private void BuyForDiamondsButtonClicked(System.Object sender)
    {
        AnalyticsProvider.TrackEvent(new PurchaseAnimalAttemp(CurrencyType.Premium, m_currentAnimal.Diamonds, m_currentAnimal.Type));

        if (m_currentAnimal.Diamonds <= Player.Instance.Diamonds)
        {
            ConfirmPurchase(false);
        }
        else
        {
            NotEnoughCash(GlobalStrings.Instance.DictOfStrings["currency-hard"][0]);

            AnalyticsProvider.TrackEvent(new NotEnoughResources(CurrencyType.Premium, m_currentAnimal.Diamonds,
                                                                     Player.Instance.Diamonds));
        }
    }

    private void WrongTier()
    {
        SingleOptionPopup popup = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption, true);
        popup.SetPortrait(PortraitPopup.Characters.agent);
        popup.SetText(GlobalStrings.Instance.DictOfStrings["popup-wrongTier-title"][0], GlobalStrings.Instance.DictOfStrings["popup-wrongTier-text"][0]);
        popup.buttonText = "Ok";
    }

    private void ConfirmDelivery()
    {
        YesNoPopup popup = (YesNoPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, true);
        popup.SetPortrait(PortraitPopup.Characters.agent);
        popup.SetText(GlobalStrings.Instance.DictOfStrings["popup-confirmAnimalDelivery-title"][0],
            string.Format(GlobalStrings.Instance.DictOfStrings["popup-confirmAnimalDelivery-text"][0], m_currentAnimal.Name, "&hard;" + (CurrentDeliveryCost()).ToString()));

        popup.Confirmed += new EventHandler(delegate(object sender)
        {
            DeliverAnimalNow();
        });
    }

    private void ConfirmPurchase(bool buyForCash)
    {
        // No animals yet means this purchase is part of onboarding.
        if (Player.Instance.Animals.Count == 0)
        {
            AnalyticsProvider.TrackEvent(new OnboardingAnimalPurchaseAttempt());
        }

        YesNoPopup popup = (YesNoPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, false);
        popup.SetPortrait(PortraitPopup.Characters.agent);
        // The price is prefixed with the soft or hard currency token that matches the chosen
        // payment.
        popup.SetText(GlobalStrings.Instance.DictOfStrings["popup-confirmAnimalPurchase-title"][0],
            string.Format(GlobalStrings.Instance.DictOfStrings["popup-confirmAnimalPurchase-text"][0], m_currentAnimal.Name, (buyForCash ? "&soft;" + m_currentAnimal.Price.ToString() : "&hard;" + m_currentAnimal.Diamonds.ToString())));

        popup.Confirmed += new EventHandler(delegate(object sender)
        {
            // The popup is closed before buying, because BuySelectedAnimal may open the delivery
            // popup, which CloseTop would otherwise close instead.
            PopupManager.Instance.CloseTop();
            BuySelectedAnimal(buyForCash);
        });

        popup.Cancelled += new EventHandler(delegate(object sender)
        {
            PopupManager.Instance.CloseTop();
        });
    }

    /// <summary>
    /// The argument is the localized currency name; comparing it with the soft currency string
    /// picks the token for the text, and confirming opens the cash shop.
    /// </summary>
    private void NotEnoughCash(string type)
    {
        YesNoPopup popup = (YesNoPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.YesNo, true);
        popup.SetPortrait(PortraitPopup.Characters.agent);
        popup.SetText(string.Format(GlobalStrings.Instance.DictOfStrings["popup-notEnoughCash-title"][0], type),
            string.Format(GlobalStrings.Instance.DictOfStrings["popup-notEnoughCash-text"][0], (type == GlobalStrings.Instance.DictOfStrings["currency-soft"][0] ? "&soft;" : "&hard;")));

        popup.Confirmed += new EventHandler(delegate(object sender)
        {
            StoreViewHelper.GoToCashShop();
        });

        popup.confirmText = GlobalStrings.Instance.DictOfStrings["popup-notEnoughCash-confirm"][0];
    }

    private void ChooseOwnedAnimalClicked(System.Object sender)
    {
        // Reachable only when the owned panel is shown, so the shown animal is one the player
        // owns.
        Player.Instance.SetActiveAnimal(m_currentAnimal.Type);
        Player.Instance.Save();

        RequestMainMenuStateChange(MainMenuState.MainMenu);
    }

    private void TrainForDiamondsButtonClicked(System.Object sender)
    {
        // Compares against the prorated cost for the remaining wait, not the full delivery price.
        if (Player.Instance.Diamonds < CurrentDeliveryCost())
        {
            NotEnoughCash(GlobalStrings.Instance.DictOfStrings["currency-hard"][0]);
            return;
        }

        ConfirmDelivery();
    }

    private void DeliverAnimalNow()
    {
        Debug.Log(string.Format("Delivering animal {0} for diamonds {1}", m_currentAnimal.Type, m_currentAnimal.DeliveryDiamonds));

        if (m_playerAnimal == null)
        {
            Debug.LogError("m_playerAnimal can't be null");
            return;
        }

        // The prorated cost is read from the remaining wait, so it is charged before DeliverNow
        // changes the animal's delivery state.
        Player.Instance.Diamonds -= CurrentDeliveryCost();
        ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.DeliverySink(CurrentDeliveryCost(), "animalDelivery"));
        Player.Instance.RefreshMoneyView();
        m_playerAnimal.DeliverNow();
        Player.Instance.SetActiveAnimal(m_playerAnimal.AnimalType);

        Player.Instance.Save();

        RequestMainMenuStateChange(MainMenuState.MainMenu);
    }

    /// <summary>
    /// Exactly one of the four panels is left active: owned and delivered shows the owned label,
    /// owned and waiting shows the wait panel, unowned shows the buy panel or, with canBuy false,
    /// the locked panel.
    /// </summary>
    private void UpdateManagePanel(bool canBuy = true)
    {
        if (m_currentAnimal == null)
        {
            return;
        }

        if (Player.Instance.HasAnimal(m_currentAnimal.Type))
        {
            Animal animal = Player.Instance.GetAnimal(m_currentAnimal.Type);
            if (animal.IsDelivered)
            {
                NGUITools.SetActive(m_buyPanel.gameObject, false);
                NGUITools.SetActive(m_waitPanel, false);
                NGUITools.SetActive(m_ownedLabel, true);
                NGUITools.SetActive(m_lockedPanel, false);
            }
            else
            {
                NGUITools.SetActive(m_buyPanel.gameObject, false);
                NGUITools.SetActive(m_waitPanel, true);
                NGUITools.SetActive(m_ownedLabel, false);
                NGUITools.SetActive(m_lockedPanel, false);
                UpdateWaitPanel();
            }
        }
        else
        {
            if (canBuy)
            {
                NGUITools.SetActive(m_buyPanel.gameObject, true);
                NGUITools.SetActive(m_waitPanel, false);
                NGUITools.SetActive(m_ownedLabel, false);
                NGUITools.SetActive(m_lockedPanel, false);

                // Prices are cast to int for display.
                m_buyPanel.SetPrices((int)m_currentAnimal.Price, (int)m_currentAnimal.Diamonds);
            }
            else
            {
                NGUITools.SetActive(m_buyPanel.gameObject, false);
                NGUITools.SetActive(m_waitPanel, false);
                NGUITools.SetActive(m_ownedLabel, false);
                NGUITools.SetActive(m_lockedPanel, true);
            }
        }
    }

    private void FixIconPosition(UISprite icon, UILabel label)
    {
        var bounds1 = NGUIMath.CalculateAbsoluteWidgetBounds(icon.transform);
        var bounds2 = NGUIMath.CalculateAbsoluteWidgetBounds(label.transform);
        float shift = (bounds2.size.x + (bounds1.size.x * 1.2f)) / 2;

        icon.transform.position = new Vector3(label.transform.position.x - shift, icon.transform.position.y, icon.transform.position.z);
    }

    private void UpdateWaitPanel()
    {
        // Example: a cost of 12 is formatted with "#.#" as "12".
        m_diamondsWaitLabel.text = "&hard;" + Utils.FormatCurrency(CurrentDeliveryCost().ToString("#.#"));
        // Progress is the elapsed fraction of the wait, e.g. 900 s left of 3600 gives 0.75.
        m_animalDeliveryProgress.SetProgress(1 - (float)m_playerAnimal.TimeLeftToDelivery.TotalSeconds / GlobalSettings.Instance.FindAnimal(m_playerAnimal.AnimalType).DeliveryWaitingTime);
    }

    void OnDestroy()
    {
        UnregisterBackButtonBehaviour();

        StopCoroutine("UpdateDeliveryTimeLeftCoroutine");
        // Guarded because Player.Instance may be null here.
        if (Player.Instance != null)
        {
            Player.Instance.AnimalDelivered -= PlayerAnimalDelivered;
        }
    }

    /// <summary>
    /// Refreshes the panel for whichever animal is on display, regardless of which animal was
    /// delivered.
    /// </summary>
    private void PlayerAnimalDelivered(object sender, Animal animal)
    {
        Debug.Log("Animal delivered");
        UpdateManagePanel();
    }

    /// <summary>
    /// The full delivery price is scaled by the fraction of the wait still left and rounded up,
    /// e.g. 1000 s left of 3600 with a price of 10 gives 2.78, charged as 3; m_playerAnimal must
    /// not be null.
    /// </summary>
    private float CurrentDeliveryCost()
    {
        float percentLeftToDelivery = (float)m_playerAnimal.TimeLeftToDelivery.TotalSeconds / GlobalSettings.Instance.FindAnimal(m_playerAnimal.AnimalType).DeliveryWaitingTime;

        return Mathf.Ceil(percentLeftToDelivery * GlobalSettings.Instance.FindAnimal(m_playerAnimal.AnimalType).DeliveryDiamonds);
    }

    private IEnumerator UpdateDeliveryTimeLeftCoroutine()
    {
        while (true)
        {
            // The label and wait panel are refreshed only while the shown animal is owned and
            // still waiting; yield null repeats this every frame.
            if (m_playerAnimal != null && !m_playerAnimal.IsDelivered)
            {
                TimeSpan timeLeft = m_playerAnimal.TimeLeftToDelivery;
                m_timeLeftToDeliveryLabel.text = string.Format(GlobalStrings.Instance.DictOfStrings["timeLeft"][0], timeLeft.Hours,
                    timeLeft.Minutes, timeLeft.Seconds);
                UpdateWaitPanel();
            }
            yield return null;
        }
    }
}
