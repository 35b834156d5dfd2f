/*
 * Makes three difficulty buttons act as one single-choice group. A click on any of them clears all
 * selections, selects the clicked one and raises DifficultySelected with that button's GameObject
 * name. SetDifficulty and SetAvailable set the same buttons from code.
 */
using UnityEngine;
using System;

public class RegularPanel : MonoBehaviour
{
    public DifficultyButton m_easyButton;
    public DifficultyButton m_mediumButton;
    public DifficultyButton m_hardButton;

	void Awake() {
        m_easyButton.GetComponent<ButtonBehavior>().Clicked += HandleButtonClicked;
        m_mediumButton.GetComponent<ButtonBehavior>().Clicked += HandleButtonClicked;
        m_hardButton.GetComponent<ButtonBehavior>().Clicked += HandleButtonClicked;
	}
	
    void UnselectAll() {
        m_easyButton.SetSelected(false);
        m_mediumButton.SetSelected(false);
        m_hardButton.SetSelected(false);
    }

    void HandleButtonClicked(object sender) {
        // The sender is the clicked ButtonBehavior; its DifficultyButton sits on the same
        // GameObject.
        DifficultyButton button = ((ButtonBehavior)sender).gameObject.GetComponent<DifficultyButton>();
        this.UnselectAll();
        button.SetSelected(true);

        if(this.DifficultySelected != null) {
            this.DifficultySelected(this, button.name);
        }
    }

    /// <summary>
    /// Any value other than 0 or 1, negatives included, selects hard.
    /// </summary>
    public void SetDifficulty(int difficulty) {
        UnselectAll();
        if(difficulty == 0) {
            m_easyButton.SetSelected(true);
        } else if(difficulty == 1) {
            m_mediumButton.SetSelected(true);
        } else {
            m_hardButton.SetSelected(true);
        }
    }

    /// <summary>
    /// index is the highest open level: 1 enables easy and medium, and a negative value disables
    /// all three.
    /// </summary>
    public void SetAvailable(int index) {
        m_easyButton.SetAvailable(index >= 0);
        m_mediumButton.SetAvailable(index >= 1);
        m_hardButton.SetAvailable(index >= 2);
    }

    public event EventHandler<String> DifficultySelected;
}
