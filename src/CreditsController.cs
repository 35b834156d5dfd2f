/*
 * Runs the credits screen, which has two independent loops. A coroutine spawns credit entries from
 * the Credits XML resource below the visible area, Update moves them upward every frame, and
 * entries past the top are destroyed. Alongside that, one animal at a time walks on stage through
 * the movement controller; a tap makes it run off, and the run-completed event replaces it with
 * the next animal in a fixed cycle. The AnimalState field sits between controller events and taps,
 * so taps only act once an animal has fully entered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class CreditsController : MonoBehaviour 
{
    /// <summary>
    /// The animal names are visited in this order and wrap back to "bird" after "wolf".
    /// </summary>
    private static string[] m_animals = new string[]
    {
        "bird",
        "boar",
        "bunny",
        "cow",
        "croko",
        "dog",
        "dragon",
        "elephant",
        "giraffe",
        "gorilla",
        "hippo",
        "lizard",
        "panda",
        "raccoon",
        "reindeer",
        "rhino",
        "squirrel",
        "tiger",
        "turtle",
        "unicorn",
        "wolf"
    };

    public CreditsEntry m_creditsEntryPrefab;
    public UIWidget m_creditsRoot;
    public ButtonBehavior m_screenTouch;

	public CreditsAnimalMovementController m_movementController;
    public ButtonBehavior m_backButton;

	private CreditsXML m_creditsData;
	private int m_creditsIndex;
	private int m_animalIndex;
	private List<CreditsEntry> m_credits;

	Vector3 m_entryStartPosition;

	AnimalView m_animalView;

	/// <summary>
	/// The state goes ENTERING, then IDLE on AnimalEntered, then RUNNING on a tap, then back to
	/// ENTERING when RunCompleted creates the next animal.
	/// </summary>
	private AnimalState m_animalState;
	private enum AnimalState
	{
		ENTERING,
		IDLE,
		RUNNING
	}

	private void Start()
	{
		m_credits = new List<CreditsEntry>();

		TextAsset asset = (TextAsset)Resources.Load("Credits");

		LoadXml(asset);

		// Entries start just below the root's bottom edge. For example, a root height of 600 gives
		// y = -300 - 30 = -330.
		m_entryStartPosition = new Vector3(0.0f, -m_creditsRoot.height / 2f - 30.0f, 0.0f);

		StartCoroutine(ShowCredits());

        m_screenTouch.Clicked += HandleClicked;
		CreateNewAnimal();

		m_animalState = AnimalState.ENTERING;

		m_movementController.AnimalEntered += OnAnimalEntered;
		m_movementController.RunCompleted += OnAnimalRunningCompleted;
	}

    /// <summary>
    /// OnEnable and OnDisable pair up, so both the on-screen button and the back handler lead to
    /// GoBack only while this screen is enabled.
    /// </summary>
    void OnEnable()
    {
        m_backButton.Clicked += GoBack;
        BackButtonHandler.Instance.OnBackPressed(GoBack);
    }

    void OnDisable()
    {
        m_backButton.Clicked -= GoBack;
        BackButtonHandler.Instance.UnregisterLastBackHandler();
    }

    private void GoBack(object sender)
    {
        // The state is set before the scene load, so the main menu opens in its Desktop state.
        MainMenuInputData.MainMenuState = MainMenuState.Desktop;
        Application.LoadLevel("MainMenu");
    }

	/// <summary>
	/// If deserialization throws, the error is logged and m_creditsData keeps its previous value.
	/// </summary>
	private void LoadXml(TextAsset asset)
	{
		StringReader stringReader = new StringReader(asset.text);
		XmlSerializer ser = new XmlSerializer(typeof(CreditsXML));
		try 
		{
			m_creditsData = (CreditsXML)ser.Deserialize(stringReader);
		} 
		catch(Exception exception)
		{
			Debug.LogError("Couldn't deserialize Credits");
			Debug.LogError(exception.ToString());
		}
	}
	
	private void DebugXml()
	{
		m_creditsData = new CreditsXML();
        m_creditsData.Entries = new List<CreditsXML.Entry>();

		m_creditsData.Entries.Add(new CreditsXML.Entry("Developed by", CreditsXML.Size.Big));
		m_creditsData.Entries.Add(new CreditsXML.Entry("Northwind  Studio", CreditsXML.Size.Huge));
		m_creditsData.Entries.Add(new CreditsXML.Entry(string.Empty, CreditsXML.Size.Huge));

		m_creditsData.Entries.Add(new CreditsXML.Entry("Developers", CreditsXML.Size.Big));
		for (int i = 0; i < 5; ++i)
		{
			var entry = new CreditsXML.Entry();
			entry.size = CreditsXML.Size.Medium;
			entry.text = "Position " + i;
			m_creditsData.Entries.Add(entry);

			for (int j = 0; j < 3; ++j)
			{
				var sentry = new CreditsXML.Entry();
				sentry.size = CreditsXML.Size.Small;
				sentry.text = "Person " + j;
				m_creditsData.Entries.Add(sentry);
			}
		}
	}

	private void OnAnimalEntered(object sender)
	{
		m_animalState = AnimalState.IDLE;
	}

	/// <summary>
	/// The finished animal's object is destroyed before the next one is created, so only one animal
	/// view is alive at a time.
	/// </summary>
	private void OnAnimalRunningCompleted(object sender)
	{
		Destroy(m_animalView.gameObject);
		CreateNewAnimal();
		m_animalState = AnimalState.ENTERING;
	}
	/// <summary>
	/// Taps while an animal is entering or already running are ignored, so one run is never started
	/// twice.
	/// </summary>
	private void HandleClicked(object sender)
	{
		if (m_animalState == AnimalState.IDLE)
		{
		    m_movementController.StartRunningAnimal();
		    m_animalState = AnimalState.RUNNING;
		}
	}

	/// <summary>
	/// This uses m_animalIndex and then advances it. For example, index 20 ("wolf") wraps to 0, so
	/// the next call creates "bird".
	/// </summary>
	private void CreateNewAnimal()
	{
		string animalName = m_animals[m_animalIndex];

		m_animalView = AnimalFactory.Instance.Create(animalName);
		m_animalView.SetTexture(AnimalFactory.Instance.GetAnimalTexture(animalName, 0));
		m_animalView.Animal = Animal.CreateNew(animalName);

		m_movementController.AnimalEnter(m_animalView);

		m_animalIndex += 1;

		if (m_animalIndex >= m_animals.Length)
		{
			m_animalIndex = 0;
		}
	}

	/// <summary>
	/// This returns null once every XML entry has been spawned, and ShowCredits uses that as its
	/// signal to restart the list.
	/// </summary>
	private CreditsEntry CreateNextEntry()
	{
		if (m_creditsIndex >= m_creditsData.Entries.Count)
		{
			return null;
		}

		CreditsEntry entry = null;

		entry = (CreditsEntry)Instantiate(m_creditsEntryPrefab);
		entry.Content = m_creditsData.Entries[m_creditsIndex].text;
		entry.Size = m_creditsData.Entries[m_creditsIndex].size;

		m_creditsIndex += 1;

		// The entry is parented before its local position is set, so the start position is
		// measured in the root's space.
		entry.transform.parent = m_creditsRoot.transform;
		entry.transform.localPosition = m_entryStartPosition;

		return entry;
	}

	/// <summary>
	/// After an initial one-second delay, each spawned entry is followed by 1 + 5 = 6 seconds.
	/// Reaching the end of the list resets the index and waits 5 seconds, so the credits repeat
	/// forever.
	/// </summary>
	IEnumerator ShowCredits()
	{
        yield return new WaitForSeconds(1.0f);

		while (true)
		{
			var e = CreateNextEntry();

			if (e == null)
			{
				m_creditsIndex = 0;
			}
			else
			{
				m_credits.Add(e); 
				// Off-screen entries are only pruned here, when a new entry is spawned, and not
				// every frame.
				RemoveOffscreen();

				yield return new WaitForSeconds(1.0f);
			}

			yield return new WaitForSeconds(5.0f);
		}
	}

	private void Update()
	{
		UpdateEntriesPosition();
	}

	private void UpdateEntriesPosition()
	{
		for (int i = 0; i < m_credits.Count; ++i)
		{
			CreditsEntry entry = m_credits[i];

			Vector3 newPos = entry.transform.position;

			// This moves the world position by 0.2 units per second, independent of frame rate.
			newPos += new Vector3(0.0f, 0.2f, 0.0f) * Time.deltaTime;
			entry.transform.position = newPos;
		}
	}

	/// <summary>
	/// Matching entries have their game objects destroyed first, then their references are dropped
	/// from the list. The predicate gives the same answer both times because nothing moves between
	/// the two passes.
	/// </summary>
	private void RemoveOffscreen()
	{
		List<CreditsEntry> entryToRemove = 
            m_credits.FindAll((CreditsEntry t) => { return RemovePredicate(t); });
		
        foreach (var e in entryToRemove)
		{
			Destroy(e.gameObject);
		}

		m_credits.RemoveAll((CreditsEntry t) => { return RemovePredicate(t); });
	}

	private bool RemovePredicate(CreditsEntry t)
	{
		// Entries count as off-screen once their local y passes the root height plus a 30-unit
		// margin, the same margin used below the bottom edge at spawn.
		return t.transform.localPosition.y > m_creditsRoot.height + 30.0f;
	}
}
