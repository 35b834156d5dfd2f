/*
 * Drives the pet list screen. It fills up to three pages of pet buttons from lists of animal
 * names, switches between a progress bar and a progress text, and passes page changes to the swipe
 * controller. UpdateAnimalButtons first sets the last reachable page. It then fills each page
 * grid, showing one button per name and marking each pet as owned, new, awaiting delivery or
 * locked. AddDelegateToAnimalButtons attaches one click handler per button, and each further call
 * adds another.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class ListOfAnimalsView : MonoBehaviour
{
    public MyPetsButtonGrid m_myPetsButtonGridPrefab;
    public MyPetsProgress m_progressBar;
    public MyPetsProgress m_progressText;
    public MyPetsSwipeController m_swipeController;

    private bool m_buttonsCreated = false;

    /// <summary>
    /// The swipe controller adds modifier to its current page index and animates to the result,
    /// e.g. -1 goes to the previous page.
    /// </summary>
    public void ChangeScreens(int modifier)
    {
        m_swipeController.ChangeTier(modifier);
    }

    public void UpdateProgressBar(int value, int total)
    {
        m_progressBar.gameObject.SetActive(true);
        m_progressText.gameObject.SetActive(false);
        m_progressBar.SetProgress(value, total);
    }
    
    /// <summary>
    /// The tier is applied before the progress is drawn, and the colour lookup only knows tiers 0
    /// to 2.
    /// </summary>
    public void UpdateProgressBar(int value, int total, int newTier)
    {
        m_progressBar.SetTier(newTier);
        this.UpdateProgressBar(value, total);
    }

    /// <summary>
    /// Only one of bar and text is visible at a time; this shows the text and hides the bar.
    /// </summary>
    public void UpdateProgressText(int value, int total)
    {
        m_progressBar.gameObject.SetActive(false);
        m_progressText.gameObject.SetActive(true);
        m_progressText.SetProgress(value, total);
    }

    /// <summary>
    /// Pages are fixed at three. SetMaxScreen reads animals[1] and animals[2], so fewer than three
    /// lists throws before the padding below is reached.
    /// </summary>
    public void UpdateAnimalButtons(List<List<string>> animals, bool destroyPrevious = true)
    {
        this.SetMaxScreen(animals);

        // one for each possible page
        for (int i = 0; i <= 2; ++i)
        {
            MyPetsButtonGrid buttonGrid = m_swipeController.GetButtonGrid(i);
            // A page past the end of animals gets an empty list, which hides all of its buttons.
            if (i >= animals.Count)
            {
                UpdateOneButtonGrid(buttonGrid, new List<string>());
            }
            else
            {
                UpdateOneButtonGrid(buttonGrid, animals[i]);
            }
            // Lays the grid out again after buttons were shown or hidden.
            buttonGrid.GetComponent<UIGrid>().Reposition();
        }
    }

    /// <summary>
    /// Walks every button slot of the grid. A slot with a name is shown and filled as owned or
    /// locked, and any slot left over is hidden. Names beyond ButtonCount get no button.
    /// </summary>
    private void UpdateOneButtonGrid(MyPetsButtonGrid grid, List<string> animals)
    {
        for (int i = 0; i < grid.ButtonCount; ++i)
        {
            if (i < animals.Count)
            {
                MyPetButton button = grid.GetButton(i);
                button.gameObject.SetActive(true);
                if (Player.Instance.HasAnimal(animals[i]))
                {
                    this.UpdateAvailableButton(animals[i], button);
                }
                else
                {
                    this.UpdateUnavailableButton(animals[i], button);
                }
            }
            else
            {
                // deactivate extra buttons
                grid.GetButton(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// If page 1 is empty, the swipe stops at page 0; if only page 2 is empty, it stops at page 1.
    /// If both are filled, maxScreen stays -1, which matches no page index, so all three pages stay
    /// reachable.
    /// </summary>
    private void SetMaxScreen(List<List<string>> animals)
    {
        int maxScreen = -1;
        if (animals[1].Count == 0)
        {
            maxScreen = 0;
        }
        else if (animals[2].Count == 0)
        {
            maxScreen = 1;
        }
        m_swipeController.SetMaxScreen(maxScreen);
    }

    /// <summary>
    /// For an owned pet, each attachment count is shown less one, alongside the rating.
    /// </summary>
    private void UpdateAvailableButton(string animalName, MyPetButton button)
    {
        Animal animal = Player.Instance.GetAnimal(animalName);
        GlobalSettingsData.Animal animalData = GlobalSettings.Instance.FindAnimal(animal.AnimalType);

        button.SetData(animal.AnimalType, animal.AvailableAttachments.Count - 1, animalData.Attachments.Count - 1, animal.OverallRating);
        button.SetUnavailable(false);
        // TimeStamp is compared in DateTime ticks, and 10 * TicksPerDay is ten days, so a
        // delivered pet counts as new for ten days.
        button.SetNew(animal.IsDelivered && DateTime.Now.Ticks - animal.TimeStamp < 10 * TimeSpan.TicksPerDay);
        button.SetWaitingForDelivery(!animal.IsDelivered);
    }

    /// <summary>
    /// A locked pet shows only its name data, with no new badge and no delivery bar.
    /// </summary>
    private void UpdateUnavailableButton(string animalName, MyPetButton button)
    {
        button.SetData(animalName);
        button.SetNew(false);
        button.SetUnavailable(true);
        button.SetWaitingForDelivery(false);
    }

    public void AddDelegateToAnimalButtons(Handler function)
    {
        foreach (MyPetsButtonGrid grid in m_swipeController.m_buttonGrids)
        {
            foreach (MyPetButton button in grid.m_buttons)
            {
                // Each click calls function with the sender; every call of this method adds one
                // more handler to each button.
                button.Button.Clicked += (object sender) =>
                    {
                        function(sender);
                    };
            }
        }
    }

    public delegate void Handler(object s);
}
