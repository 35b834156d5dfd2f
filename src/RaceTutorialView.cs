/*
 * Passive view for the in-race tutorial. RaceTutorial drives it: it shows one lesson panel at a
 * time, sets the title label and hides the rubber hints. Its own button handlers are empty, so the
 * jump and boost buttons act only through RaceTutorial's subscriptions.
 */
using UnityEngine;

public class RaceTutorialView : MonoBehaviour 
{
	public GameObject m_startLesson;
	public GameObject m_jumpLesson;
    public GameObject m_boostLesson;

    public GameObject m_rubberArrow;
    public GameObject m_rubberHand;

    public GameObject m_rubberHandAnimationRoot;

    public UILabel m_title;
    public GameObject m_fade;

	public ButtonBehavior m_jumpButton;
	public ButtonBehavior m_boostButton;   

    /// <summary>
    /// Write-only property that sets the label text directly.
    /// </summary>
    public string TutorialTitle
    {
        set
        {
            m_title.text = value;
        }
    }

    private void Awake()
    {
        m_jumpButton.Pressed += HandleJumpButtonPressed;
        m_boostButton.Clicked += HandleBoostButtonClicked;
    }

    private void HandleBoostButtonClicked(object sender)
    {
    }

    private void HandleJumpButtonPressed(object sender)
    {
    }

    public void DisableAllLessons()
    {
        m_startLesson.gameObject.SetActive(false);
        m_jumpLesson.gameObject.SetActive(false);   
        m_boostLesson.gameObject.SetActive(false);
    }

    public void ShowLesson(LessonType lessonType)
    {
        // Every panel is hidden first so that only one lesson is visible. A lesson type the switch
        // does not handle leaves all panels hidden.
        DisableAllLessons();

        switch(lessonType)
        {
            case LessonType.Start:
                m_startLesson.gameObject.SetActive(true);     
                break;
            case LessonType.Jump:
                m_jumpLesson.gameObject.SetActive(true);
                break;
            case LessonType.Boost:
                m_boostLesson.gameObject.SetActive(true);
                break;
        }
    }

    public void ShowFade(bool show)
    {
        m_fade.gameObject.SetActive(show);
    }

    public void ShowRubberArrow(bool show)
    {
        m_rubberArrow.SetActive(show);
    }

    public void ShowRubberHand(bool show)
    {
        m_rubberHand.SetActive(show);
    }

    public void StopHandAnimation()
    {
        // The clip is stopped, then briefly enabled and sampled at time 1 to pose the hand on that
        // frame. Disabling the state afterwards keeps the hand from moving on.
        m_rubberHandAnimationRoot.animation.Stop();
        m_rubberHandAnimationRoot.animation["RaceRubberStartTutorialAnim"].time = 1;
        m_rubberHandAnimationRoot.animation["RaceRubberStartTutorialAnim"].enabled = true;
        m_rubberHandAnimationRoot.animation.Sample();
        m_rubberHandAnimationRoot.animation["RaceRubberStartTutorialAnim"].enabled = false;
    }
}
