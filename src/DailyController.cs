/*
 * Sends the player back to the main menu from the Go button. The click handler is added in
 * OnEnable and removed in OnDisable. A click sets the menu state and fades in, and the fade
 * callback then loads "MainMenu", the scene name passed along as data.
 */
using UnityEngine;

public class DailyController : MonoBehaviour
{
    public DailyModel m_model;
    public ButtonBehavior m_goButton;

    private void OnEnable(){
        m_goButton.Clicked += HandleGoButton;
    }
    
    private void OnDisable(){
        m_goButton.Clicked -= HandleGoButton;       
    }

    private void Start(){
        GlobalStrings.Instance.FillLabels();
        Fade.Instance().FadeOut();
    }

    private void HandleGoButton(object sender){
        MainMenuInputData.MainMenuState = MainMenuState.MainMenu;
        Fade.Instance().FadeIn(LoadLevelAfterFadeIn, "MainMenu");
    }

    private void LoadLevelAfterFadeIn(object data) {
        SceneLoader.Instance.Load(data as string);
    }
}
