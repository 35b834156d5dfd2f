/*
 * Runs the pet-collection screen. It splits the settings' animals into pages, tracks which page is
 * shown, and pushes each page's animals, arrow flags and a progress value to MyPetsView. Swipes,
 * arrow buttons and the display toggle change the page, and each one recomputes a progress tier
 * before calling UpdateView. Picking an owned, delivered animal, or the choose button, sets the
 * active animal, saves the player and leaves through Exit. Exit stores state in MyPetsExitInfo and
 * fades before loading the main menu. Start must run DivideAnimalsIntoLists first, because tier
 * lookups and the edge checks read its pages.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

public class MyPetsController : MonoBehaviour 
{
	/// <summary>
	/// Values handed to the view. isTextOnly selects a plain count text over a bar, and tier is -1
	/// in latest mode, otherwise a zero-based tier.
	/// </summary>
	public struct Progress
	{
		public int value;
		public int total;
		public bool isTextOnly;
		public int tier;
		
		public Progress(int value_, int total_, bool isTextOnly_, int tier_)
		{
			value = value_;
			total = total_;
			isTextOnly = isTextOnly_;
			tier = tier_;
		}
	}

	/// <summary>
	/// allAnimals pages through every animal in settings, grouped by tier; latestAnimals pages
	/// through the player's own animals.
	/// </summary>
	public enum State
	{
		allAnimals,
		latestAnimals
	}
	
	public MyPetsView m_view;
	
	State m_displayState;
	
	int m_screenNumber;
	/// <summary>
	/// Holds the all-animals page while latest mode is shown, so that toggling back returns to it.
	/// </summary>
	int m_previousScreenNumber;
	
	/// <summary>
	/// Indexed by page number. Each inner list holds up to eight animal types sharing one tier.
	/// </summary>
	List<List<string>> m_screenNumberToAnimalList;
	
	SwipeGestureRecognizer m_swipeRecognizer;
	
	void Awake()
	{            
		if( !InitializationController.IsInitializationDone )
		{
			Application.LoadLevel("Initialization");
		}
		
		m_swipeRecognizer = GetComponent<SwipeGestureRecognizer>();
		m_swipeRecognizer.Swiped += HandleSwiped;

		m_view.AnimalButtonClicked += HandleAnimalButton;
		m_view.BackButtonClicked += HandleBackButton;
		// OnDestroy unregisters the last back handler to undo this registration.
		BackButtonHandler.Instance.OnBackPressed(HandleBackButton);
		m_view.ChangeDisplayButtonClicked += HandleChangeDisplay;
		m_view.ChooseAnimalButtonClicked += HandleAnimalChosen;

		m_view.ArrowButtonClicked += HandleArrow;
	}

	void HandleSwiped(object sender, SwipeGestureRecognizer.Direction direction)
	{
		// +1 for a left swipe unless on the last page, -1 for a right swipe unless on the first; 0
		// means a swipe at an edge is ignored.
		int newValue = 0;
		if(direction == SwipeGestureRecognizer.Direction.Left && !IsLastScreen())
			newValue = 1;
		else if(direction == SwipeGestureRecognizer.Direction.Right && !IsFirstScreen())
			newValue = -1;

		if(newValue == 0)
			return;

		m_screenNumber += newValue;
		
		// Latest mode uses -1, which also avoids indexing the tier pages. Otherwise the page's
		// tier minus one is used, e.g. a page of TierIndex 2 animals gives 1.
		var progressTire = m_displayState == State.latestAnimals ? -1 : GetTierByIndex(m_screenNumber) - 1;
		// This overload leaves the animal buttons as they are and only refreshes arrows, progress
		// and the toggle label.
		m_view.UpdateView(IsLastScreen(), IsFirstScreen(), m_displayState, CalculateProgress(progressTire));        
	}
	
	void Start()
	{
		// Must come before the tier lookup below, which reads m_screenNumberToAnimalList.
		DivideAnimalsIntoLists();
		
		m_displayState = MyPetsExitInfo.DisplayState;
		
		var progressTire = m_displayState == State.latestAnimals ? -1 : GetTierByIndex(m_screenNumber) - 1;
		m_view.UpdateView(GetAnimalsToDisplay(), IsLastScreen(), IsFirstScreen(), m_displayState, CalculateProgress(progressTire));
		
		m_view.UpdateBackground(m_screenNumber);
		
        Fade.Instance().FadeOut();
	}
	
	void HandleBackButton(object sender)
	{
		Exit();
	}

	void HandleAnimalButton(object sender, string animalType)
	{
		// An owned, delivered animal becomes active and the screen exits. An owned, undelivered
		// one opens the delivery popup, and an animal the player lacks does nothing.
		if(Player.Instance.HasAnimal(animalType) && Player.Instance.GetAnimal(animalType).IsDelivered)
		{
			Player.Instance.SetActiveAnimal(animalType);
			Player.Instance.Save();
			Exit();
		}
		else if(Player.Instance.HasAnimal(animalType) && !Player.Instance.GetAnimal(animalType).IsDelivered)
		{
			var animalGS = GlobalSettings.Instance.FindAnimal(animalType);
			m_view.ShowAnimalDeliveryPopup("&hard;" + animalGS.DeliveryDiamonds, Player.Instance.GetAnimal(animalType),
				DeliveryCancelled, DeliveryConfirmed);
		}
	}
	
	void DeliveryCancelled(object sender)
	{}
	
	void DeliveryConfirmed(object sender, Animal data)
	{
        GlobalSettingsData.Animal animalGS = GlobalSettings.Instance.FindAnimal(data.AnimalType);
        // Diamonds are deducted and the animal delivered only when the player can afford it;
        // otherwise nothing changes.
        if (Player.Instance.Diamonds >= animalGS.DeliveryDiamonds)
        {
            data.DeliverNow();

            Player.Instance.Diamonds -= animalGS.DeliveryDiamonds;

            Player.Instance.Save();
        }
	}

	void HandleAnimalChosen(object sender, string animalName)
	{
		Player.Instance.SetActiveAnimal(animalName);
		Player.Instance.Save();
		Exit();
	}

	void HandleChangeDisplay(object sender)
	{
		if(m_displayState == State.allAnimals)
		{
			// Entering latest mode saves the current page and starts at page 0.
			m_previousScreenNumber = m_screenNumber;
			m_screenNumber = 0;
			m_displayState = State.latestAnimals;
		}
		else
		{
			m_screenNumber = m_previousScreenNumber;
			m_displayState = State.allAnimals;
		}
		var progressTire = m_displayState == State.latestAnimals ? -1 : GetTierByIndex(m_screenNumber) - 1;
		m_view.UpdateView(GetAnimalsToDisplay(), IsLastScreen(), IsFirstScreen(), m_displayState, CalculateProgress(progressTire));
	}

	void HandleArrow(object sender, int data)
	{
		m_screenNumber += data;
		m_view.m_listOfAnimalsView.ChangeScreens(data);
		var progressTire = m_displayState == State.latestAnimals ? -1 : GetTierByIndex(m_screenNumber) - 1;
		m_view.UpdateView(IsLastScreen(), IsFirstScreen(), m_displayState, CalculateProgress(progressTire));
	}

	int GetTierByIndex(int index)
	{
		// A page's tier is read from its first animal, which works because DivideAnimalsIntoLists
		// never mixes tiers on one page.
		return GlobalSettings.Instance.FindAnimal(m_screenNumberToAnimalList[index][0]).TierIndex;
	}

	List<List<string>> GetAnimalsToDisplay()
	{
		if(m_displayState == State.allAnimals)
			return m_screenNumberToAnimalList;
		else
		{
			var animalsInPlayer = Player.Instance.Animals;
			var ret = new List<List<string>>();
			var anim = new List<string>();
			const int maxInList = 8;
			// Runs until three pages exist. With 10 animals, i=7 closes page 0 with 8 entries,
			// i=10 closes page 1 with 2, and i=11 adds an empty page 2. Animals past the 24th
			// never appear.
			for(int i = 0; ret.Count < 3; i++)
			{
				if(i < animalsInPlayer.Count)
				{
					anim.Add(animalsInPlayer[i].AnimalType);
					if(anim.Count == maxInList)
					{
						ret.Add(anim);
						anim = new List<string>();
					}
				}
				else
				{
					ret.Add(anim);
					anim = new List<string>();
				}
			}
			return ret;
		}
	}

	bool IsLastScreen()
	{
		if(m_displayState == State.allAnimals)
		{
			return m_screenNumber == m_screenNumberToAnimalList.Count - 1;
		}
		else
		{
			// Eight per screen to match GetAnimalsToDisplay; e.g. 9 animals on screen 1 gives 16
			// >= 9, so it is the last. GetAnimalsToDisplay yields three screens, so screen 2 always is.
			return m_screenNumber >= 2 || ((m_screenNumber + 1) * 8) >= Player.Instance.Animals.Count;
		}
	}
	
	bool IsFirstScreen()
	{
		return m_screenNumber == 0;
	}
	
	/// <summary>
	/// Walks the settings animals in order and starts a new page when the tier changes or a page
	/// reaches eight. For example, 10 tier-1 animals and 3 tier-2 animals give pages of 8, 2 and 3.
	/// </summary>
	void DivideAnimalsIntoLists()
	{
		m_screenNumberToAnimalList = new List<List<string>>();
		
		IList<GlobalSettingsData.Animal> animalsGS = GlobalSettings.Instance.GetAnimals();
		
		int animalsPerList = 0;
		int maxAnimalsPerList = 8;
		int currentTier = 1;
		
		List<string> animalsTypes = new List<string>();
		
		foreach (var animalGS in animalsGS)
		{
			if (currentTier == animalGS.TierIndex &&
			    animalsPerList < maxAnimalsPerList)
			{
				animalsTypes.Add(animalGS.Type);
				animalsPerList++;
			}
			else
			{
				// The finished page is stored as a copy, and the current animal opens the next
				// page, so the count restarts at 1.
				m_screenNumberToAnimalList.Add(new List<string>(animalsTypes));
				animalsTypes = new List<string>();
				animalsTypes.Add(animalGS.Type);
				
				animalsPerList = 1;
				currentTier = animalGS.TierIndex;
			}
		}
		// Adds the last page, which the loop never closes.
		m_screenNumberToAnimalList.Add(new List<string>(animalsTypes));
	}
	
	/// <summary>
	/// For -1, returns the owned count over all settings animals as text. Otherwise it queries
	/// TierIndex tier+1, e.g. tier 0 counts TierIndex 1 animals, for a bar.
	/// </summary>
	Progress CalculateProgress(int tier)
	{
		if (tier == -1)
		{
			var totalAnimals = GlobalSettings.Instance.GetAnimals().Count;
			return new Progress(Player.Instance.Animals.Count, totalAnimals, true, tier);
		}
		else
		{
			var totalAnimals = GlobalSettings.Instance.GetAnimals(tier + 1).Count;
			return new Progress(Player.Instance.GetAnimalsByTier(tier + 1).Count, totalAnimals, false, tier);
		}
		
	}
	
	/// <summary>
	/// Sets GoToShop to false so LoadMainMenuAfterFadeIn opens the main menu rather than the shop.
	/// DisplayState is saved for the next Start.
	/// </summary>
	void Exit()
	{
		MyPetsExitInfo.GoToShop = false;
		MyPetsExitInfo.DisplayState = m_displayState;

		Fade.Instance().FadeIn(LoadMainMenuAfterFadeIn);
	}
	
	/// <summary>
	/// Same as Exit(), but routes to the shop with the given animal stored in AnimalToBuy.
	/// </summary>
	void Exit(string animalName)
	{
		MyPetsExitInfo.GoToShop = true;
		MyPetsExitInfo.AnimalToBuy = animalName;
		MyPetsExitInfo.DisplayState = m_displayState;

		Fade.Instance().FadeIn(LoadMainMenuAfterFadeIn);
	}

	void LoadMainMenuAfterFadeIn(object userData)
	{
		// Runs after the fade completes and reads the GoToShop flag written by Exit.
		MainMenuInputData.MainMenuState = MyPetsExitInfo.GoToShop ? MainMenuState.Shop : MainMenuState.MainMenu;
		ScenesController.LoadScene(ScenesController.Scene.MainManu);
	}

	void OnDestroy()
	{
		m_view.BackButtonClicked -= HandleBackButton;
		// Unregistration is skipped when no BackButtonHandler instance exists.
		if(BackButtonHandler.Instance != null)
		{
			BackButtonHandler.Instance.UnregisterLastBackHandler();
		}
	}
}
