/*
 * Drives the map's event panel: labels and sprites for name, description, progress, difficulty,
 * reward and animal icons, plus a countdown timer panel. Difficulty is held 1-based, seeded from
 * the player's last saved choice, updated from the regular panel's button names and announced
 * through DifficultyChanged. SetRegular toggles regular mode, which lowers the ribbon and shows
 * difficulty buttons, and leaving it resets the choice. The timer widget's ticks update the
 * message label and its completion calls the callback given to ShowTimerPanel.
 */
using UnityEngine;
using System;

public class EventPanel : MonoBehaviour
{
	public UILabel m_eventName;
	public UILabel m_eventDescription;
	public EventProgress m_eventProgress;
	public DifficultyAndReward m_difficultyAndReward;

	public RegularPanel m_regularPanel;
	public StartRacePanel m_startPanel;

	public AudioSource m_appearSound;

	public UISprite m_playerAnimalIcon;
	public UISprite m_opponentAnimalIcon;

	public Transform m_animalIcons;

	public UIWidget m_dailyFinishedIcon;

	public event EventHandler DifficultyChanged;
	public event EventHandler UpdateInfoEvent;

	/// <summary>
	/// 1 easy, 2 medium, 3 hard; the saved LastSelectedDifficulty and the regular panel's
	/// SetDifficulty index are 0-based, hence the plus and minus one.
	/// </summary>
	private int m_selectedDifficulty;
	public int selectedDifficulty { get { return m_selectedDifficulty; } }
	private int m_availableDifficulty;
	public int availableDifficulty
	{
		get { return m_availableDifficulty; }
		set { m_availableDifficulty = value; m_regularPanel.SetAvailable(value);}
	}

	private float m_lowerAmount = 10f;
	/// <summary>
	/// Tracks the ribbon state so repeated calls never move it twice in the same direction.
	/// </summary>
	private bool m_isRibbonLowered;

	public GameObject m_timerPanel;
	private TimerWidget m_timerWidget;
	private UILabel m_timerMessage;

	private EventHandler m_timerCallback;

	void Awake()
	{
		m_regularPanel.DifficultySelected += HandleDifficultySelected;
		m_selectedDifficulty = Player.Instance.PlayerProgress.lastEvent.LastSelectedDifficulty + 1;

		m_timerPanel.SetActive(true);	// To ensure that all objects are checked before they are disabled
		m_timerPanel.SetActive(false);
		// Requires children named TimerWidget and Message under the timer panel.
		m_timerWidget = m_timerPanel.transform.Find("TimerWidget").GetComponent<TimerWidget>();
		m_timerMessage = m_timerPanel.transform.Find("Message").GetComponent<UILabel>();
	}

	void OnEnable()
	{
		// Relies on Awake having found the widget; Unity calls Awake before OnEnable.
		m_timerWidget.OnProgressUpdated += UpdateTimerMessage;
		m_timerWidget.OnTargetTimeReached += HandleTimerFinished;
	}

	void OnDisable()
	{
		m_timerWidget.OnProgressUpdated -= UpdateTimerMessage;
		m_timerWidget.OnTargetTimeReached -= HandleTimerFinished;
	}

	private void HandleDifficultySelected(object sender, string data)
	{
		// Any other button name keeps the current difficulty, but DifficultyChanged is still
		// raised.
		switch(data)
		{
			case "EasyButton":
				m_selectedDifficulty = 1;
				break;
			case "MedButton":
				m_selectedDifficulty = 2;
				break;
			case "HardButton":
				m_selectedDifficulty = 3;
				break;
		}

		if(DifficultyChanged != null)
			DifficultyChanged(this);
	}

	private void LowerRibbon(bool value)
	{
		if(value == true && m_isRibbonLowered == false)
		{
			Move(m_difficultyAndReward.transform, true);
			Move(m_regularPanel.transform, true);
			m_isRibbonLowered = true;
		}
		else if(value == false && m_isRibbonLowered == true)
		{
			Move(m_difficultyAndReward.transform, false);
			Move(m_regularPanel.transform, false);
			m_isRibbonLowered = false;
		}
	}

	private void UpdateInfo()
	{
		m_appearSound.Play();
		if(UpdateInfoEvent != null)
			UpdateInfoEvent(this);
	}

	private void Move(Transform target, bool lower)
	{
		Vector3 position = target.localPosition;
		// Lowering subtracts 10 from local y and raising adds it back, e.g. y 40 becomes 30 and
		// then 40 again.
		position.y = position.y + m_lowerAmount * (lower == true ? -1 : 1);
		target.localPosition = position;
	}

	private void ChangeSprite(UISprite sprite, string animalType, string attachmentId)
	{
		// Uses the combined type and attachment sprite when the atlas has it, else the plain type
		// sprite.
		if (sprite.atlas.GetSprite(animalType + attachmentId) != null)
			sprite.spriteName = animalType + attachmentId;
		else
			sprite.spriteName = animalType;
		sprite.MakePixelPerfect();
	}

	public void SetOpponentIcon(GlobalSettingsData.Opponent opponent)
	{
		string animalType;
		string attachmentId;
		GameUtils.SeparateAnimalTypeFromAttachement(opponent.AnimalType, out animalType, out attachmentId);
		ChangeSprite(m_opponentAnimalIcon, animalType, attachmentId);
	}

	public void SetPlayerIcon(bool isDailyRacing)
	{
		// Daily mode copies the opponent icon's current sprite, so SetOpponentIcon must run before
		// this.
		if(isDailyRacing == true)
		{
            // cause the list of opponents shown at the bottom right side of map screen display the current daily opponent
			m_playerAnimalIcon.spriteName = m_opponentAnimalIcon.spriteName;
			m_playerAnimalIcon.MakePixelPerfect();
		}
		else
		{
			string animalType = Player.Instance.ActiveAnimal.AnimalType;
			// Only a "v2" attachment picks a variant sprite; every other attachment shows the
			// plain type.
			string attachmentName = Player.Instance.ActiveAnimal.ActiveAttachment.AttachmentName == "v2" ? "v2" : string.Empty;
			ChangeSprite(m_playerAnimalIcon, animalType, attachmentName);
		}
	}

	public void SetEventName(string eventName)
	{
		m_eventName.text = eventName;
	}

	public void SetEventDescription(string eventDescription)
	{
		m_eventDescription.text = eventDescription;
	}

	public void SetProgress(int racesCompleted, int racesTotal)
	{
		m_eventProgress.SetProgress(racesCompleted, racesTotal);
	}

	public void SetProgress(string message)
	{
		m_eventProgress.SetProgress(message);
	}

	public void SetDifficultyAndReward(int difficulty, int reward)
	{
		m_difficultyAndReward.Initialize(difficulty, reward);
	}

	public void SetRegular(bool value)
	{
		m_regularPanel.gameObject.SetActive(value);
		LowerRibbon(value);

		if(value == true)
		{
			// For difficulty 2 this shows the "map-diffOption-2" string and selects index 1 on the
			// regular panel.
			m_eventProgress.SetProgress(GlobalStrings.Instance.DictOfStrings["map-diffOption-" + m_selectedDifficulty.ToString()][0]);
			m_regularPanel.SetDifficulty(m_selectedDifficulty - 1);
		}
		else
		{
			// Leaving regular mode drops any unsaved choice back to the saved one.
			m_selectedDifficulty = Player.Instance.PlayerProgress.lastEvent.LastSelectedDifficulty + 1;
		}
	}

	public void SetUnavailable(string message)
	{
		m_startPanel.SetUnavailable(message);
	}

	public void SetAvailable(int energyCost)
	{
		m_startPanel.SetAvailable(energyCost);
	}

	public void ShowAnimalIcons(bool show)
	{
		m_animalIcons.gameObject.SetActive(show);
	}

	public void ShowRoundInfo(bool show)
	{
		m_eventProgress.gameObject.SetActive(show);
	}

	public void ShowRewardInfo(bool show)
	{
		m_difficultyAndReward.gameObject.SetActive(show);
	}

	public void ShowOpponentIcon(bool show)
	{
		m_opponentAnimalIcon.gameObject.SetActive(show);
	}

	public void ShowEventFinishedIcon(bool show)
	{
		m_dailyFinishedIcon.gameObject.SetActive(show);
	}

	private void UpdateTimerMessage(object sender)
	{
		// Hours, minutes and seconds left are formatted into the message only while the widget
		// reports running.
		if (m_timerWidget.IsRunning)
		{
			TimeSpan time = m_timerWidget.Left;
			m_timerMessage.text = string.Format(GlobalStrings.Instance.DictOfStrings["daily-eventpanel-message"][0],
				time.Hours, time.Minutes, time.Seconds);
		}
	}

	private void HandleTimerFinished(object sender)
	{
		if (m_timerCallback != null)
			m_timerCallback(sender);
	}

	public void ShowTimerPanel(bool show, DateTime? to = null, DateTime? from = null, EventHandler callback = null)
	{
		m_timerPanel.SetActive(show);
		// Hiding stops the timer but keeps the previous callback.
		if (!show)
		{
			m_timerWidget.StopTimer();
			return;
		}
		// Showing always replaces the callback, even with null.
		m_timerCallback = callback;

		// With no target time the panel is shown but no timer starts; the start time is passed
		// only when given.
		if (to != null)
		{
			if (from != null) m_timerWidget.StartTimer((DateTime)to, (DateTime)from);
			else m_timerWidget.StartTimer((DateTime)to);
		}
	}
}
