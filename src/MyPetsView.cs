/*
 * Presents the pets screen and turns widget clicks into events for the controller. The arrows send
 * -1 or +1, animal buttons record the tapped type before raising AnimalButtonClicked, and the
 * choose button resends that recorded type. The UpdateView overloads refresh the animal list,
 * arrow visibility, progress display and toggle label. The delivery popup forwards confirm and
 * cancel to the caller's handlers. A coroutine rewrites its countdown each frame until the animal
 * is delivered or the popup is answered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public class MyPetsView : MonoBehaviour {

	public ButtonBehavior m_backButton;
	public ButtonBehavior m_chooseAnimalButton;
	public ButtonBehavior m_changeDisplayButton;
	public ButtonBehavior m_leftArrow;
	public GameObject m_leftArrowAnimation;
	public ButtonBehavior m_rightArrow;
	public GameObject m_rightArrowAnimation;
	public UITexture m_background;
	
	public GameObject m_choosingAnimalView;

	public ListOfAnimalsView m_listOfAnimalsView;

	public event EventHandler BackButtonClicked;
	public event EventHandler ChangeDisplayButtonClicked;
	public event EventHandler<int> ArrowButtonClicked;
	public event EventHandler<string> AnimalButtonClicked;
	public event EventHandler<string> ChooseAnimalButtonClicked;
	/// <summary>
	/// The last tapped animal type, sent with ChooseAnimalButtonClicked; it stays null until an
	/// animal button is clicked.
	/// </summary>
	private string m_displayedAnimal;

	
	// Use this for initialization
	void Start () 
	{
		m_backButton.Clicked += HandleBackClicked;
		m_chooseAnimalButton.Clicked += HandleChooseAnimalClicked;
		m_changeDisplayButton.Clicked += HandleChangeDisplayClicked;
		m_leftArrow.Clicked += HandleLeftArrowClicked;
        m_rightArrow.Clicked += HandleRightArrowClicked;
		UpdateDelegates();
	}

	void HandleRightArrowClicked (object sender)
	{
		if(ArrowButtonClicked != null)
			ArrowButtonClicked(this, 1);
	}
	
	void HandleLeftArrowClicked (object sender)
	{
		if(ArrowButtonClicked != null)
			ArrowButtonClicked(this, -1);

	}

	void HandleChangeDisplayClicked (object sender)
	{
		if(ChangeDisplayButtonClicked != null)
			ChangeDisplayButtonClicked(this);
	}

	void HandleChooseAnimalClicked (object sender)
	{
		if(ChooseAnimalButtonClicked != null)
			ChooseAnimalButtonClicked(this, m_displayedAnimal);
	}

	void HandleBackClicked (object sender)
	{
		if(BackButtonClicked != null)
			BackButtonClicked(this);
	}

	void HandleAnimalButtonClicked (object sender)
	{
		// The sender must be a ButtonBehavior whose object carries an AnimalButton component, or
		// the cast or lookup fails.
		var animalType = ((ButtonBehavior)sender).GetComponent<AnimalButton>().AnimalType;
		m_displayedAnimal = animalType;
		if(AnimalButtonClicked != null)
			AnimalButtonClicked(this, animalType);
	}

	
	public void UpdateBackground(int tier)
	{}
	
	public void UpdateBackground(int oldTier, int newTier)
	{}

	public void UpdateDelegates()
	{
		m_listOfAnimalsView.AddDelegateToAnimalButtons(HandleAnimalButtonClicked);
	}

    public void UpdateView( List<List<string>> listOfAnimals, bool isLastScreen, bool isFirstScreen,
        MyPetsController.State displayState, MyPetsController.Progress progress )
    {
        m_listOfAnimalsView.UpdateAnimalButtons(listOfAnimals, true);

        UpdateView(isLastScreen, isFirstScreen, displayState, progress);
    }

    public void UpdateView(bool isLastScreen, bool isFirstScreen, MyPetsController.State displayState, MyPetsController.Progress progress)
    {
        // Both list-mode overloads show the animal list and hide the choosing view;
        // UpdateView(string) does the reverse.
        m_listOfAnimalsView.gameObject.SetActive(true);
        m_choosingAnimalView.gameObject.SetActive(false);
        
        AnimateArrows(isFirstScreen, isLastScreen);

        // Latest mode sends a text-only count, while tier pages get a bar that also receives the
        // tier.
        if (progress.isTextOnly)
        {
            m_listOfAnimalsView.UpdateProgressText(progress.value, progress.total);
        }
        else
        {
            m_listOfAnimalsView.UpdateProgressBar(progress.value, progress.total, progress.tier);
        }

        // The label names the mode the button switches to, not the current one.
        m_changeDisplayButton.GetComponentInChildren<UILabel>().text = displayState == MyPetsController.State.allAnimals ? "View Latest" : "View All";
    }
    
    public void UpdateView(string animalType)
    {
        m_listOfAnimalsView.gameObject.SetActive(false);
        m_choosingAnimalView.gameObject.SetActive(true);
    }

    public void ShowAnimalDeliveryPopup( string price, Animal animal, EventHandler cancelDelegate, EventHandler<Animal> confirmDelegate )
    {
        var popup = ( YesNoPopup )PopupManager.Instance.ShowPopup( PopupManager.Popup.YesNo, true );
        popup.SetPortrait( PortraitPopup.Characters.agent );
        popup.SetText( GlobalStrings.Instance.DictOfStrings["popup-myPetsDelivery-title"][0], GlobalStrings.Instance.DictOfStrings["popup-myPetsDelivery-text"][0] );
        
        popup.confirmText = price;
        // The lambda captures animal so the confirm handler receives it alongside the sender.
        popup.Confirmed += ( sender ) => confirmDelegate( sender, animal );
        popup.Cancelled += cancelDelegate;

        // Stopping by name works because the coroutine is started by its string name. Either
        // answer stops the countdown.
        popup.Confirmed += ( sender ) => StopCoroutine( "UpdateDeliveryInfo" );
        popup.Cancelled += ( sender ) => StopCoroutine( "UpdateDeliveryInfo" );
        
        // The string-named StartCoroutine takes a single argument, hence the
        // UpdateDeliveryInfoArgs wrapper.
        StartCoroutine( "UpdateDeliveryInfo", new UpdateDeliveryInfoArgs( popup, animal ) );
    }
    
    IEnumerator UpdateDeliveryInfo(UpdateDeliveryInfoArgs args)
    {
        // Ends once the animal is delivered and yields one frame per pass. The text template
        // receives hours, minutes and seconds as arguments 0 to 2.
        while (!args.animal.IsDelivered)
        {
            var timeLeft = args.animal.TimeLeftToDelivery;
            args.popup.descriptionText = string.Format(GlobalStrings.Instance.DictOfStrings["popup-myPetsDelivery-text"][0], 
                timeLeft.Hours, timeLeft.Minutes, timeLeft.Seconds);
            yield return null;
        }
    }

    void AnimateArrows(bool isFirstScreen, bool isLastScreen)
    {
        // Stop then Play restarts each arrow animation from its beginning on every update. Arrows
        // are hidden at the first or last page.
        m_leftArrowAnimation.animation.Stop();
        m_leftArrowAnimation.animation.Play();
        m_leftArrow.gameObject.SetActive(!isFirstScreen);

        m_rightArrowAnimation.animation.Stop();
        m_rightArrowAnimation.animation.Play();
        m_rightArrow.gameObject.SetActive(!isLastScreen);
    }

 
    /// <summary>
    /// Bundles the popup and animal into the one parameter the coroutine receives.
    /// </summary>
    class UpdateDeliveryInfoArgs
    {
        public YesNoPopup popup;
        public Animal animal;
        
        public UpdateDeliveryInfoArgs(YesNoPopup _popup, Animal _animal)
        {
            popup = _popup;
            animal = _animal;
        }
    }

    public delegate void AnimalButtonHandler(object sender);
}
