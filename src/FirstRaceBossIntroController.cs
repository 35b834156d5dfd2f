/*
 * Runs the scripted scene before the first race. A tiger view and a panda boss view are built.
 * FlowCoroutine shows the tiger's message and waits for a skip, fades to opaque to swap in the
 * boss, shows the boss's message and waits for a second skip, then fades again and loads the
 * winter race with the first-race parameters. The skip button and the Escape key share one counter
 * that the coroutine polls. When the initialization scene has not been loaded, Awake only records
 * this scene's name, and Awake and Start do nothing more.
 */
using System.Collections;
using UnityEngine;

public class FirstRaceBossIntroController : MonoBehaviour
{
    private static readonly string BossAnimal = "pandav2";

    private static readonly string PlayerAnimal = "tiger";

    private static readonly string RaceScene = "RaceWinter";

    public Transform m_bossAnimalLocation;

    public Transform m_playerAnimalLocation;

    public GameObject m_leftMessageBubble;

    public GameObject m_rightMessageBubble;

    public GameObject m_boss;

    public UILabel m_leftMessageText;

    public UILabel m_rightMessageText;

    public ButtonBehavior m_skipButton;

    private AnimalViewLite m_bossAnimalView;

    private AnimalViewLite m_playerAnimalView;

    /// <summary>
    /// Counts skip presses and is never reset. FlowCoroutine compares it against 1 and then 2, so
    /// early presses are kept: pressing twice before the tiger message appears lets both waits pass
    /// at once.
    /// </summary>
    private int m_stepIndex;

    private void Awake()
    {
        if (!InitializationKeeper.InitializationSceneWasLoaded)
        {
            InitializationController.m_debugScene = "FirstRaceBossIntro";
            return;
        }
        this.CreateAnimals();
        // The bubbles, texts and boss are switched on here. Start switches the bubbles and boss
        // off again but leaves the texts active.
        this.m_leftMessageBubble.gameObject.SetActive(true);
        this.m_rightMessageBubble.gameObject.SetActive(true);
        this.m_leftMessageText.gameObject.SetActive(true);
        this.m_rightMessageText.gameObject.SetActive(true);
        this.m_boss.SetActive(true);
        this.m_skipButton.Clicked += new EventHandler(this.HandleSkipButtonClicked);
    }

    private void Start()
    {
        if (!InitializationKeeper.InitializationSceneWasLoaded)
        {
            return;
        }
        // The boss view stays hidden until ShowBossOnFade reveals it while the screen is opaque.
        this.m_bossAnimalView.gameObject.SetActive(false);
        this.m_leftMessageBubble.gameObject.SetActive(false);
        this.m_rightMessageBubble.gameObject.SetActive(false);
        this.m_boss.SetActive(false);
        base.StartCoroutine("FlowCoroutine");
        AudioManager.Instance.PlayMusic(AudioManager.Music.Race, 0f);
    }

    private void HandleSkipButtonClicked(object sender)
    {
        this.NextStep();
    }

    private void NextStep()
    {
        this.m_stepIndex++;
    }

    private void CreateAnimals()
    {
        this.m_bossAnimalView = AnimalFactory.Instance.Create(BossAnimal, true);
        // Both animals use colour option 0 for their textures.
        Texture2D texture = AnimalFactory.Instance.CreateAnimalTexture(BossAnimal, new ColorOption(BossAnimal, 0));
        this.m_bossAnimalView.SetTexture(texture);
        this.SetAnimalParent(this.m_bossAnimalView, this.m_bossAnimalLocation);
        // Only the boss gets an animation call here.
        this.m_bossAnimalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.Happy, false);
        this.m_playerAnimalView = AnimalFactory.Instance.Create(PlayerAnimal, true);
        texture = AnimalFactory.Instance.CreateAnimalTexture(PlayerAnimal, new ColorOption(PlayerAnimal, 0));
        this.m_playerAnimalView.SetTexture(texture);
        this.SetAnimalParent(this.m_playerAnimalView, this.m_playerAnimalLocation);
    }

    /// <summary>
    /// Re-parents the view and resets its local position, rotation and scale so it sits exactly on
    /// the marker transform.
    /// </summary>
    private void SetAnimalParent(AnimalViewLite animalView, Transform parent)
    {
        animalView.transform.parent = parent;
        animalView.transform.localPosition = Vector3.zero;
        animalView.transform.localRotation = Quaternion.identity;
        animalView.transform.localScale = Vector3.one;
    }

    private void StartRace()
    {
        // Fills the static RaceInputData before the race scene load starts.
        FirstRaceParameters.FillFirstRaceInputData();
        SceneLoader.Instance.Load(RaceScene);
    }

    private IEnumerator FlowCoroutine()
    {
        AnalyticsProvider.TrackEvent(new OnboardingIntro());
        // Waits 1 s before the tiger message, then 0.4 s before the skip counter is first checked.
        yield return new WaitForSeconds(1f);
        this.StepShowTigerMessage();
        yield return new WaitForSeconds(0.4f);
        while (this.m_stepIndex < 1)
        {
            yield return null;
        }
        // The boss swap happens in the fade callback rather than here, so it waits until the
        // screen is fully opaque.
        this.StepHideTigerShowBoss();
        // The 1.5 s covers the fade-in, which takes about a third of a second at speed 3, and the
        // fade-out that follows, before the boss message shows.
        yield return new WaitForSeconds(1.5f);
        this.StepShowBossMessage();
        yield return new WaitForSeconds(0.4f);
        while (this.m_stepIndex < 2)
        {
            yield return null;
        }
        this.Leave();
        yield break;
    }

    private void LoadRaceAfterFade(object data)
    {
        this.StartRace();
    }

    private void Leave()
    {
        // The race loads only from the fade's callback, once the screen is fully covered.
        Fade.Instance().FadeIn(new Fade.FadeCompleted(this.LoadRaceAfterFade), null, null, 3f);
    }

    private void StepShowTigerMessage()
    {
        this.m_leftMessageBubble.gameObject.SetActive(true);
        this.m_leftMessageText.gameObject.SetActive(true);
    }

    private void StepHideTigerShowBoss()
    {
        Fade.Instance().FadeIn(new Fade.FadeCompleted(this.ShowBossOnFade), null, null, 3f);
    }

    private void StepShowBoss()
    {
    }

    private void StepShowBossMessage()
    {
        this.m_rightMessageBubble.SetActive(true);
    }

    private void ShowBossOnFade(object data)
    {
        // Starts clearing the screen and, in the same frame while it is still opaque, swaps the
        // tiger and its bubble for the boss.
        Fade.Instance().FadeOut(null, null, null, 3f);
        this.m_playerAnimalView.gameObject.SetActive(false);
        this.m_leftMessageBubble.gameObject.SetActive(false);
        this.m_bossAnimalView.gameObject.SetActive(true);
        this.m_boss.gameObject.SetActive(true);
    }

    public void Update()
    {
        // Escape acts like the skip button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.HandleSkipButtonClicked(this);
        }
    }
}
