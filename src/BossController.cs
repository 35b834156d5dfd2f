/*
 * Runs the boss screen. It shows the current tier's portrait, name and message and the round out
 * of five, then reacts to BossModel events. A createBoss event places a boss model in one of the
 * m_bossAnims slots with a happy or sad pose. State changes show the next button, whose clicks
 * step through intro messages until the model is finished. The back button fades out to the map.
 */
using UnityEngine;

public class BossController : MonoBehaviour 
{
	public BossModel 	m_model;
	public Transform[] 	m_bossAnims;
	public UILabel 		m_mainBossMessage;
	public UILabel 		m_mainBossName;
	public UILabel 		m_progressLabel;
	public UILabel 		m_animalNameLabel;
	
	public UITexture[]	m_mainBossPortrait;
	
	public UIWidget 	m_mainBossMessageContainer;
	public GameObject 	m_nextButton;
	
	private UIWidget 	m_bossAnimated;

	void Awake()
	{
		// If initialization has not run, the Initialization scene loads, but the handlers below
		// are still attached.
		if(!InitializationController.IsInitializationDone)
		{
			Application.LoadLevel("Initialization");
		}

		m_model.tutorialMessage += HandleTutorialMessage;
		m_model.createBoss += HandleCreateBoss;
		m_model.stateChanged += OnStateChange;
	}

	void Start()
	{
		m_mainBossMessage.text = m_model.BossMessage;
		// Tiers count from 1 and portraits from 0, so tier 2 shows m_mainBossPortrait[1].
		SetBossPortrait(m_model.CurrentTier - 1);
		m_mainBossName.text = GlobalStrings.Instance.DictOfStrings["character-boss-" + m_model.CurrentTier][0].ToUpper();
		
		// Two completed races shows "ROUND 3/5:"; the total of five is fixed.
		m_progressLabel.text = string.Format("ROUND {0}/{1}:", m_model.GetRacesCompleted() + 1, 5);
		
		m_animalNameLabel.text = RaceInputData.m_opponentAnimalName;
		
		if(BossInputData.m_state == BossInputData.State.playerWon) {
			AnalyticsProvider.TrackEvent(new AnalyticsEvent.BossFinished(m_model.CurrentTier.ToString(), (m_model.GetRacesCompleted() + 1).ToString()));
		} else if(BossInputData.m_state == BossInputData.State.intro) {
			AnalyticsProvider.TrackEvent(new AnalyticsEvent.BossStarted(m_model.CurrentTier.ToString(), (m_model.GetRacesCompleted() + 1).ToString()));
		}

		BackButtonHandler.Instance.OnBackPressed((object sender)=> {
			// Fades over 3 seconds, then GoToMapAfterFadeIn loads the Map scene.
			Fade.Instance().FadeIn(GoToMapAfterFadeIn, null, null, 3f);
		});
	}
	
	void GoToMapAfterFadeIn(System.Object arg)
	{
		SceneLoader.Instance.Load("Map");
	}
	
	void SetBossPortrait(int tierIndex)
	{
		for(int i = 0; i < m_mainBossPortrait.Length; i++)
		{
			m_mainBossPortrait[i].gameObject.SetActive(false);
		}
		
		if(tierIndex < 0 || tierIndex >= m_mainBossPortrait.Length)
		{
			return;
		}
		
		m_mainBossPortrait[tierIndex].gameObject.SetActive(true);
	}

	void HandleCreateBoss (object sender)
	{
		int numberOfRaces = m_model.GetRacesCompleted();
		// Creates a boss only while fewer have been created than races completed plus one.
		if(m_model.BossCreated < numberOfRaces + 1) {
			CreateBoss(m_model.bossToCreate);
		}
	}

	void HandleTutorialMessage (object sender)
	{
	}
	
	void OnStateChange(object sender)
	{
		if(m_model.CurrentState == BossModel.State.introWait || m_model.CurrentState == BossModel.State.tutorialWait) {
			m_nextButton.gameObject.SetActive(true);
			m_nextButton.GetComponentInChildren<ButtonBehavior>().Clicked -= HandleIntroNext;
			m_nextButton.GetComponentInChildren<ButtonBehavior>().Clicked -= HandleTutorialNext;
			if(m_model.CurrentState == BossModel.State.introWait) {
				// A click handler is added each time the model enters a wait state: introWait
				// routes clicks to HandleIntroNext, tutorialWait to HandleTutorialNext.
				m_nextButton.GetComponentInChildren<ButtonBehavior>().Clicked += HandleIntroNext;
			}
			else {
				m_nextButton.GetComponentInChildren<ButtonBehavior>().Clicked += HandleTutorialNext;
			}
		}
		else {
			m_nextButton.gameObject.SetActive(false);
		}
	}

	void HandleTutorialNext (object sender)
	{
		m_model.CurrentState = BossModel.State.tutorial;
	}

	void HandleIntroNext (object sender)
	{
		// Each read of BossMessage gives the next line. An empty one ends the intro, sets the
		// model to finished and removes the back handler registered in Start.
		string message = m_model.BossMessage;
		if(message != string.Empty) {
			m_mainBossMessage.text = message;
		}
		else {
			Debug.Log("finishing...");
			m_model.CurrentState = BossModel.State.finished;
			BackButtonHandler.Instance.UnregisterLastBackHandler();
		}
	}

	public void AnimateMainBoss(string bossName) {
	}
	
	public void CreateBoss(string bossName) {
		
		AnimalViewLite newBoss = AnimalFactory.Instance.Create(bossName, true);
		SetLayerRecursively(newBoss.gameObject, LayerMask.NameToLayer("GUI"));
		
		// The slot is races completed minus bosses created, so 3 completed and 1 created uses
		// m_bossAnims[2]. Each slot needs a child named Parent and an Animation component.
		newBoss.transform.parent = m_bossAnims[-m_model.BossCreated + m_model.GetRacesCompleted()].FindChild("Parent");
		newBoss.SetTexture(AnimalFactory.Instance.GetAnimalTexture(bossName, 0));
		newBoss.transform.localPosition = Vector3.zero;
		newBoss.transform.localScale = Vector3.one;
		newBoss.transform.localRotation = Quaternion.identity;
		m_bossAnims[-m_model.BossCreated + m_model.GetRacesCompleted()].animation.Play();
		StartAnimation(newBoss);
	}
	
	private void ModifyBossPrefab(UIWidget bossPrefab, string bossName) {
		UISprite sprite = bossPrefab.transform.FindChild("Sprite").GetComponent<UISprite>();
		AnimalFactory.Instance.SetupAnimalIcon(sprite, bossName, false);
		UILabel label = bossPrefab.transform.FindChild("Label").GetComponent<UILabel>();
		label.text = bossName.ToUpper();
	}
	
	/// <summary>
	/// Parents the widget and anchors it, and its Sprite child, to their parents with zero offsets.
	/// </summary>
	private void Anchor(UIWidget bossPrefab, UIWidget parent) {
		bossPrefab.transform.parent = parent.transform;
		bossPrefab.SetAnchor(parent.gameObject, 0, 0, 0, 0);
		bossPrefab.transform.localScale = Vector3.one;
		bossPrefab.transform.localPosition = Vector3.zero;
		UISprite sprite = bossPrefab.transform.FindChild("Sprite").GetComponent<UISprite>();
		sprite.SetAnchor(bossPrefab.gameObject, 0, 0, 0, 0);
	}

	private void StartAnimation(AnimalViewLite newBoss) {
		
		int numberOfRaces = m_model.GetRacesCompleted();
		// When BossCreated differs from races completed the boss looks sad. Otherwise it is sad when
		// the player won and happy in any other state, and the message container animates in both
		// cases.
		if(m_model.BossCreated != numberOfRaces) {
			newBoss.PlayAnimation	(AnimalViewLite.AnimalAnimationType.Sad, false);
		}
		else if(BossInputData.m_state == BossInputData.State.playerWon && m_model.BossCreated == numberOfRaces) {
			newBoss.PlayAnimation(AnimalViewLite.AnimalAnimationType.Sad, false);
			m_mainBossMessageContainer.animation.Play();
		}
		else {
			newBoss.PlayAnimation(AnimalViewLite.AnimalAnimationType.Happy, false);
			m_mainBossMessageContainer.animation.Play();
		}
	}
	
	/// <summary>
	/// Walks the hierarchy depth first and gives every descendant the same layer.
	/// </summary>
	private void SetLayerRecursively(GameObject obj, int newLayer)
	{
		if (null == obj) {
			return;
		}
		
		obj.layer = newLayer;
		
		foreach (Transform child in obj.transform) {
			if (null == child) {
				continue;
			}
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}
}
