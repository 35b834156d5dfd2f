/*
 * Runs the main menu screen: Activate shows the panel and builds the player's active animal under
 * an anchor, and Deactivate hides the panel and destroys that animal. Menu buttons start a screen
 * fade; when it completes, either a scene loads or one of GarageSelected, ShopSelected and
 * CustomizeSelected is raised for whoever switches submenus. The multiplayer button is removed on
 * Start and the button grid relaid.
 */
using UnityEngine;
using System;

public class MainMenuController : MainMenuBaseController
{
	public GameObject m_animalPosition;
	public Camera m_camera;

	public ButtonBehavior m_evolveButton;
	public ButtonBehavior m_customizeButton;
	public ButtonBehavior m_multiplayerButton;
	public ButtonBehavior m_nextButton;
	public ButtonBehavior m_animalShopButton;
	public ButtonBehavior m_myAnimalsButton;
	public ButtonBehavior m_devButton;

	public UIGrid m_buttonsGrid;

	public GameObject m_multiplayerBlinks;

	public IdleAnimalController m_idleAnimalController;

	public GameObject m_mainMenuPanelView;

	public event EventHandler GarageSelected;
	public event EventHandler ShopSelected;
	public event EventHandler CustomizeSelected;

	private bool m_isStartingRace;
	private TweenColor m_startRaceFade;

	private AnimalView m_animalView;
	public AnimalView Animal { get { return m_animalView; } }

	void Awake()
	{
		m_evolveButton.Clicked += EvolveButtonClickedHandler;
		m_customizeButton.Clicked += CustomizeButtonClicked ;
		m_multiplayerButton.Clicked += MultiplayerButtonClickedHandler;
		m_nextButton.Clicked += NextButtonClickedHandler;
		m_animalShopButton.Clicked += AnimalShopButtonClickedHandler;
		m_myAnimalsButton.Clicked += MyAnimalsButtonClicked;
	}

	void OnEnable()
	{
		// Paired with the removals in OnDisable so a disabled menu receives no popup events.
		PopupManager.Instance.PopupOpened += HandlePopupOpened;
		PopupManager.Instance.PopupClosed += HandlePopupClosed;
		ShowOrHineMultiplayerBlinks();
	}

	void OnDisable()
	{
		PopupManager.Instance.PopupOpened -= HandlePopupOpened;
		PopupManager.Instance.PopupClosed -= HandlePopupClosed;
	}
	
	void HandlePopupOpened (PopupBase popup)
	{
		ShowOrHineMultiplayerBlinks();
	}
	
	void HandlePopupClosed (PopupBase popup)
	{
		ShowOrHineMultiplayerBlinks();
	}

	private void ShowOrHineMultiplayerBlinks()
	{
	}

	public override void Activate()
	{
		// Back-button handling is registered before the panel shows; Deactivate and OnDestroy both
		// unregister it.
		RegisterDefaultBackButtonBehaviour();
		m_mainMenuPanelView.SetActive(true);
		CreateAnimal();
		this.MainMenuMetaController.ShowNotificators();
	}

	void Start()
	{
		SetupMultiplayerButton();
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.S))
		{
			// Pressing S opens a single-option popup with fixed test text.
			SingleOptionPopup p = (SingleOptionPopup)PopupManager.Instance.ShowPopup(PopupManager.Popup.SingleOption);
			p.SetText("BACK BUTTON TEST", string.Empty);
		}
	}

	void SetupMultiplayerButton()
	{
		// Detached first because Destroy takes effect only at the end of the frame; without it,
		// Reposition would still lay out the removed button.
		m_multiplayerButton.transform.parent = null;
		DestroyObject(m_multiplayerButton.gameObject);
		m_buttonsGrid.Reposition();
	}

	public override void Deactivate()
	{
		UnregisterBackButtonBehaviour();
		// Null when Deactivate runs before any Activate.
		if (m_animalView != null)
		{
			Destroy(m_animalView.gameObject);
		}

		m_mainMenuPanelView.gameObject.SetActive(false);
	}

	private void CreateAnimal()
	{
		string animalTypeAndAttachmentName;
        // Attachment "v1" maps to the bare type name and any other is appended, e.g. type
        // "raccoon" with attachment "v2" gives "raccoonv2".
        if (Player.Instance.ActiveAnimal.ActiveAttachment.AttachmentName == "v1")
            animalTypeAndAttachmentName = Player.Instance.ActiveAnimal.AnimalType;
        else
			animalTypeAndAttachmentName = Player.Instance.ActiveAnimal.AnimalType + Player.Instance.ActiveAnimal.ActiveAttachment.AttachmentName;

		m_animalView = AnimalFactory.Instance.Create(animalTypeAndAttachmentName);
		m_animalView.Animal = Player.Instance.ActiveAnimal;

		// Parented under the anchor with its local transform reset so the model sits exactly on it
		// at unit scale.
		m_animalView.gameObject.transform.parent = m_animalPosition.transform;
		m_animalView.gameObject.transform.localPosition = Vector3.zero;
		m_animalView.gameObject.transform.localRotation = Quaternion.identity;
		m_animalView.gameObject.transform.localScale = Vector3.one;

		// backward compatibility
		Texture2D animalTexture = AnimalFactory.Instance.CreateAnimalTexture(animalTypeAndAttachmentName, m_animalView.Animal.ColorOption);
		m_animalView.SetTexture(animalTexture); // set animal texture (with no color usually)
		Player.Instance.AnimalTexture = animalTexture;  // make it as an animal texture (with color etc.)

		m_idleAnimalController.Initialize(m_animalView);
	}

	private void CustomizeButtonClicked(object sender)
	{
		// The event's current delegate is passed as fade data, so only handlers subscribed at
		// click time are called after the fade.
		Fade.Instance().FadeIn(SelectSubmenuAfterFadeIn, CustomizeSelected);
	}

	private void EvolveButtonClickedHandler(object sender)
	{
		Fade.Instance().FadeIn(SelectSubmenuAfterFadeIn, GarageSelected);
	}

	private void AnimalShopButtonClickedHandler(object sender)
	{
		Fade.Instance().FadeIn(SelectSubmenuAfterFadeIn, ShopSelected);
	}

	void SelectSubmenuAfterFadeIn(object userData)
	{
		// Does nothing when the event had no subscribers, since the passed delegate is then null.
		EventHandler sender = userData as EventHandler;
		if(sender != null)
			sender(this);
	}
	
	private void MyAnimalsButtonClicked(object sender)
	{
		Fade.Instance().FadeIn(ChangeSceneAfterFadeIn, "MyPets");
	}

	private void MultiplayerButtonClickedHandler(object sender)
	{
		// Ignored unless a player with an active animal exists.
		if (Player.Instance != null && Player.Instance.ActiveAnimal != null)
			Fade.Instance().FadeIn(ChangeSceneAfterFadeIn, "MultiplayerLobby");
	}

	private void NextButtonClickedHandler(object sender)
	{
		Fade.Instance().FadeIn(ChangeSceneAfterFadeIn, "Map");
	}

	private void ChangeSceneAfterFadeIn(object sceneName)
	{
		// The fade data holds the scene name string given by the clicking handler.
		SceneLoader.Instance.Load(sceneName as string);
	}

	void OnDestroy()
	{
		UnregisterBackButtonBehaviour();
	}
}
