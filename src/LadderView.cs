/*
 * Drives the ladder screen: Start fills the player portrait, the current and remaining opponents,
 * the difficulty and the last beaten opponent, then parks the whole opponent column below the
 * screen. Once the fade-out calls back, Update slides the column to its laid-out anchors along a
 * curve, playing a chain sound per opponent passed, then pops in the versus tag, the last opponent
 * and the finals widget. SkipLadderAnimation shortens whatever slide remains.
 */
using UnityEngine;

public class LadderView : MonoBehaviour
{
    public GameObject m_smallEnemyPrefab;

    public UIGrid m_smallerEnemiesGrid;
    public UIWidget m_allEnemies;
    public UILabel m_tapToSkipLabel;

    public LadderEnemy m_currentEnemy;
    public LadderEnemy m_lastEnemy;
    public LadderPlayer m_playerPortrait;

    public LadderModel m_model;

    /// <summary>
    /// Maps normalised slide time to progress, running from 0 at time 0 to 1 at time 1.
    /// </summary>
    [HideInInspector]
    public AnimationCurve m_animationCurve = new AnimationCurve(new Keyframe(0, 0, 0, 1), new Keyframe(1, 1, 1, 0));
    public float m_animationPerAnimal = 0.3f;

    public DifficultyWidget m_difficultyWidget;

    public GameObject m_vsWidget;
    public GameObject m_goButton;

    public LadderFinalsWidget m_finals;

    /// <summary>
    /// Anchor offsets of m_allEnemies: the start values park it off screen, the targets are its
    /// laid-out values.
    /// </summary>
    int m_topAnchorStart;
    int m_bottomAnchorStart;
    int m_topAnchorTarget;
    int m_bottomAnchorTarget;

    int m_screenHeight;

    bool m_animate = false;
    float m_animationTimer = 0;
    float m_animationSeconds;

    bool m_skipAnimation = false;

    int m_lastScrollingOpponentIndex = 0;
    int m_enemiesCount;

    LadderModel.Enemy m_lastEnemyModel = null;

    public void SkipLadderAnimation()
    {
        if (!m_skipAnimation)
        {
            m_tapToSkipLabel.gameObject.SetActive(false);

            m_skipAnimation = true;
            // Dividing both the timer and the duration by the same factor keeps the current
            // progress while the rest runs 14 times faster.
            m_animationTimer /= 14;

            // increased speed to make it feel like it was faster
            m_animationSeconds /= 14;
        }
    }

    public void HandleVSWidgetFinished(object data)
    {
        m_goButton.SetActive(true);
        m_goButton.transform.Find("Label").GetComponent<UILabel>().text = GlobalStrings.Instance.DictOfStrings["ladder-go"][0];
    }

    void Awake()
    {
        m_screenHeight = FindObjectOfType<UIRoot>().activeHeight;
    }

	void Start()
    {
        LadderModel.PlayerAnimalData player_animal = m_model.PlayerAnimal();

        m_playerPortrait.SetAnimal(player_animal);

        SetEnemies();

        // The slide waits for the fade-out to call back; until then m_animate stays false.
        FindObjectOfType<AutoFadeOut>().SetCallback((object sender) => AllowAnimation());
        SetDifficulty();
        SetLastOpponent();

        // The skip hint only shows after at least one completed race.
        m_tapToSkipLabel.gameObject.SetActive(!m_model.IsFirstRace());
	}

    void SetEnemies()
    {
        LadderModel.Enemy[] enemies = m_model.AllWaitingEnemies();

        int window_height = m_currentEnemy.GetComponent<UIWidget>().height;
        // Slide length scales with the number of waiting opponents, e.g. 5 at 0.3 s each gives 1.5
        // s.
        m_animationSeconds = m_animationPerAnimal * enemies.Length;
        m_enemiesCount = enemies.Length;

        // enemies[0] is the next opponent; it gets the big card and sets the finals banner when
        // its number is 1 to 3.
        m_currentEnemy.SetEnemy(enemies[0], true);

        if (enemies[0].NoInLadder == 1)
        {
            m_finals.SetStage(LadderAnimalWidget.LadderStage.Finals);
        }
        else if (enemies[0].NoInLadder == 2)
        {
            m_finals.SetStage(LadderAnimalWidget.LadderStage.HalfFinals);
        }
        else if (enemies[0].NoInLadder == 3)
        {
            m_finals.SetStage(LadderAnimalWidget.LadderStage.Quaters);
        }

        // The remaining opponents get small cards in the grid, added from the farthest back; each
        // grows the column height by one cell.
        for (int i = enemies.Length - 1; i >= 1; --i)
        {
            LadderModel.Enemy enemy = enemies[i];
            GameObject enemy_widget = (GameObject)Instantiate(m_smallEnemyPrefab);
            m_smallerEnemiesGrid.AddChild(enemy_widget.transform);
            enemy_widget.transform.localScale = new Vector3(1, 1, 1);
            LadderEnemy ladder_enemy = enemy_widget.GetComponent<LadderEnemy>();

            bool enemy_selected = i == 0;

            ladder_enemy.SetEnemy(enemy, enemy_selected);

            window_height += (int)m_smallerEnemiesGrid.cellHeight;
        }

        int ladder_height = m_allEnemies.topAnchor.absolute - m_allEnemies.bottomAnchor.absolute;

        // Moves the column fully below the screen while keeping its height. Example: screen 640,
        // window 250, ladder 400 gives top -570 and bottom -970.
        m_topAnchorStart = -m_screenHeight / 2 - window_height;
        m_bottomAnchorStart = -m_screenHeight / 2 - window_height - ladder_height;

        m_topAnchorTarget = m_allEnemies.topAnchor.absolute;
        m_bottomAnchorTarget = m_allEnemies.bottomAnchor.absolute;

        m_allEnemies.bottomAnchor.absolute = m_bottomAnchorStart;
        m_allEnemies.topAnchor.absolute = m_topAnchorStart;
    }

    void SetDifficulty()
    {
        int index;
        string name;
        m_model.GetDifficulty(out index, out name);
        m_difficultyWidget.SetDifficulty(index, name);
    }

    void SetLastOpponent()
    {
        m_lastEnemyModel = m_model.LastDestroyedEnemy();

        if (m_lastEnemyModel != null)
        {
            m_lastEnemy.SetEnemy(m_lastEnemyModel);
        }
    }

    void AllowAnimation()
    {
        m_animate = true;
        // Resetting the timer makes progress start from zero, since Update keeps advancing it
        // before the slide is allowed.
        m_animationTimer = 0;
    }

	void VersusTagPopIn()
    {
        m_vsWidget.SetActive(true);
    }

    void LastEnemyPopIn()
    {
        if (m_lastEnemyModel != null)
        {
            m_lastEnemy.GetComponent<UIWidget>().alpha = 0.7f;
            m_lastEnemy.GetComponent<UITweener>().enabled = true;
        }
    }

    void Update()
    {
        m_animationTimer += Time.deltaTime;

        if (m_animate)
        {
            float complete_percentage;

            // Negative curve values are clamped; the stop check below needs the value to reach 1
            // so both anchors land exactly on their targets.
            complete_percentage = m_animationCurve.Evaluate(m_animationTimer / m_animationSeconds);

            if (complete_percentage < 0)
            {
                complete_percentage = 0;
            }

            // Counts opponents passed so far; with 5 enemies a progress of 0.45 gives 2, and the
            // chain sound plays each time this count rises.
            int opponent_countdown = (int)(m_enemiesCount * complete_percentage);

            if (opponent_countdown > m_lastScrollingOpponentIndex)
            {
                m_lastScrollingOpponentIndex = opponent_countdown;
                AudioManager.Sounds.Chain.Play();
            }

            int top_anchor = m_topAnchorStart + (int)((m_topAnchorTarget - m_topAnchorStart) * complete_percentage);
            int bottom_anchor = m_bottomAnchorStart + (int)((m_bottomAnchorTarget - m_bottomAnchorStart) * complete_percentage);

            m_allEnemies.topAnchor.absolute = top_anchor;
            m_allEnemies.bottomAnchor.absolute = bottom_anchor;

            if (m_allEnemies.topAnchor.absolute == m_topAnchorTarget && m_allEnemies.bottomAnchor.absolute == m_bottomAnchorTarget)
            {
                m_animate = false;
                VersusTagPopIn();
                LastEnemyPopIn();
                m_finals.Animate();
            }
        }
    }
}
