/*
 * Drives the ladder screen. The start button fades out and loads the race scene named by the
 * model, the back button fades out to the Map scene, and any key or mouse button press skips the
 * ladder animation.
 */
using UnityEngine;

public class LadderController : MonoBehaviour
{

    public ButtonBehavior m_startButton;
    public LadderModel m_model;
    public LadderView m_view;


    void OnEnable()
    {
        m_startButton.Clicked += HandleStartButton;
        BackButtonHandler.Instance.OnBackPressed((sender) => 
        {
            Fade.Instance().FadeIn(GoToMapAfterFadeIn, null);
        });
    }

    private void GoToMapAfterFadeIn(object arg)
    {
        SceneLoader.Instance.Load("Map");
    }

    void OnDisable()
    {
        m_startButton.Clicked -= HandleStartButton;
    }

    private void HandleStartButton(object sender)
    {
        Fade.Instance().FadeIn(HandleLoadLevel, m_model.RaceLevel());
    }

    private void HandleLoadLevel(object level_name)
    {
        // Removes the most recently registered back handler, which is the one added in OnEnable
        // unless another was added since; OnDisable leaves it in place.
        BackButtonHandler.Instance.UnregisterLastBackHandler();
        SceneLoader.Instance.Load(level_name as string);
    }
    

    // Update is called once per frame
    void Update()
    {
        if (Input.anyKeyDown)
        {
            HandleScreenPress(null);
        }
    }


    private void HandleScreenPress(object data)
    {
        m_view.SkipLadderAnimation();
    }


}
