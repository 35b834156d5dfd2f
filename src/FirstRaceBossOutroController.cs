/*
 * Plays the scene after the first race. The tiger's first message appears, a cage drops with a
 * noise, the tiger turns sad and a second message appears. After that, a click or Escape marks the
 * first race completed, saves, fades to opaque and loads the main menu in its shop state. Clicks
 * before the end only raise m_stepIndex, which lets the cage drop before its one-second timeout.
 * Start hides the cage that Awake showed and records the analytics event even when Awake returned
 * early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FirstRaceBossOutroController : MonoBehaviour
{
    private delegate void StepDelegate();

    private static readonly string PlayerAnimal = "tiger";

    public UILabel m_messageLabel;

    public GameObject m_messagePanel;

    public Transform m_animalLocation;

    public GameObject m_cage;

    private AnimalViewLite m_animalView;

    private bool m_finished;

    /// <summary>
    /// Holds the three step methods in order, and its count caps m_stepIndex at 2. It stays null
    /// when Awake returns early, and NextStep then does nothing.
    /// </summary>
    private IList<StepDelegate> m_steps;

    private int m_stepIndex;

    private void Awake()
    {
        // Set before the early-return check, so it is recorded on every load of this scene.
        InitializationController.m_debugScene = "FirstRaceBossOutro";
        if (!InitializationKeeper.InitializationSceneWasLoaded)
        {
            return;
        }
        this.m_cage.SetActive(true);
        this.m_animalView = AnimalFactory.Instance.Create(PlayerAnimal, true);
        this.m_animalView.transform.parent = this.m_animalLocation;
        this.m_animalView.transform.localPosition = Vector3.zero;
        this.m_animalView.transform.localRotation = Quaternion.identity;
        this.m_animalView.transform.localScale = Vector3.one;
        Texture2D texture = AnimalFactory.Instance.CreateAnimalTexture(PlayerAnimal, new ColorOption(PlayerAnimal, 0));
        this.m_animalView.SetTexture(texture);
        this.m_animalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.Happy, false);
        this.m_steps = new List<StepDelegate>
        {
            new StepDelegate(this.Step1Message),
            new StepDelegate(this.Step2Cage),
            new StepDelegate(this.Step3Message)
        };
        base.StartCoroutine("FlowCoroutine");
    }

    private void Start()
    {
        this.m_cage.SetActive(false);
        AnalyticsProvider.TrackEvent(new Outro());
    }

    private void Update()
    {
        if (Input.GetMouseButtonUp(0))
        {
            this.NextStep();
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.NextStep();
        }
    }

    /// <summary>
    /// After the final message, any input leaves the scene. Before that, input only advances the
    /// index, stopping at Count - 1 = 2.
    /// </summary>
    private void NextStep()
    {
        if (this.m_finished)
        {
            this.Leave();
        }
        else if (this.m_steps != null && this.m_stepIndex != this.m_steps.Count - 1)
        {
            this.m_stepIndex++;
        }
    }

    private void ShowStep(int step)
    {
        this.m_steps[step]();
    }

    private void Step1Message()
    {
        this.m_messagePanel.SetActive(true);
        this.m_messageLabel.text = GlobalStrings.Instance.DictOfStrings["first-race-outro-text1-boss"][0];
    }

    private void Step2Cage()
    {
        this.m_messagePanel.SetActive(false);
        this.DropCage();
    }

    private void Step3Message()
    {
        this.m_messagePanel.SetActive(true);
        this.m_messageLabel.text = GlobalStrings.Instance.DictOfStrings["first-race-outro-text2-boss"][0];
    }

    private void DropCage()
    {
        this.m_cage.SetActive(true);
    }

    private IEnumerator FlowCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        this.Step1Message();
        // The cage drops after one second on its own, or sooner when a click or Escape raises
        // m_stepIndex to 1.
        float waitForCage = 1f;
        while (this.m_stepIndex < 1 && waitForCage > 0f)
        {
            waitForCage -= Time.deltaTime;
            yield return null;
        }
        this.Step2Cage();
        AudioManager.Sounds.CageNoise.Play();
        yield return new WaitForSeconds(1f);
        this.m_animalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.Sad, false);
        yield return new WaitForSeconds(1f);
        this.Step3Message();
        // From here on, NextStep calls Leave instead of advancing.
        this.m_finished = true;
        yield break;
    }

    private void Leave()
    {
        // Completion is saved before the fade starts.
        Player.Instance.IsFistRaceCompleted = true;
        Player.Instance.Save();
        Fade.Instance().FadeIn(new Fade.FadeCompleted(this.LoadSceneOnFade), null, null, 3f);
    }

    private void LoadSceneOnFade(object data)
    {
        // The main menu is loaded with its static state set to Shop.
        MainMenuInputData.MainMenuState = MainMenuState.Shop;
        SceneLoader.Instance.Load("MainMenu");
    }
}
