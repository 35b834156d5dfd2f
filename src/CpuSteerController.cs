/*
 * Drives a CPU racer once per frame. Update first rolls a jump quality and timing when a new
 * obstacle becomes current, then jumps once when the projected distance reaches it, then fires the
 * single boost when the chosen obstacle is reached. Start must run before Update so that the boost
 * obstacle and the probability weights exist.
 */
using UnityEngine;

public class CpuSteerController : MonoBehaviour
{
    public CPUAnimal m_racingAnimalController;
    public RacingGameController m_racingGameController;

    ObstacleSpawner.ObstacleLocation m_last;
    ObstacleSpawner.ObstacleLocation m_obstacleBeforeBoost;
    float m_wantedHeight;
    float m_desiredFenceHeight;

    bool m_jumped;
    bool m_isAfterBoost;
    bool m_tooLate;

    float[] m_jumpProbabilites;

    void CalculateObstacle()
    {
        // Rolling only when the current obstacle changes keeps the statistics from counting the
        // same obstacle every frame.
        if (m_racingAnimalController.CurrentObstacleLocation == m_last)
            return;

        TrackObstacle current_obstacle = m_racingAnimalController.CurrentObstacle;

        if (current_obstacle == null)
            return;

        // This is stored only after the null check, so a missing obstacle is tried again next
        // frame.
        m_last = m_racingAnimalController.CurrentObstacleLocation;

        m_jumped = false;

        int bad_good_perfect_index = Utils.GetRandomIndex(m_jumpProbabilites);
        // A coin flip decides whether ShouldJump adds the After length or the Before length.
        m_tooLate = Random.Range(0, 2) == 1;

        switch (bad_good_perfect_index)
        {
            case 0:
                m_wantedHeight = m_racingAnimalController.MaxJumpHeight * 0.6f;
                // Example: with a bad setting of 0.4 and an obstacle height of 2, this gives 0.4 *
                // 2 / 2 = 0.4.
                m_desiredFenceHeight = GlobalSettings.Instance.ObstacleHeightBad * current_obstacle.ObstacleHeight / 2f;
                RaceSummaryInputData.m_opponentStatistics.m_badObstacles++;
                break;
            case 1:
                m_wantedHeight = m_racingAnimalController.MaxJumpHeight * 0.8f;
                m_desiredFenceHeight = ((GlobalSettings.Instance.ObstacleHeightBad + GlobalSettings.Instance.ObstacleHeightGood) / 2f) * current_obstacle.ObstacleHeight;
                RaceSummaryInputData.m_opponentStatistics.m_okObstacles++;
                break;
            case 2:
                m_wantedHeight = m_racingAnimalController.MaxJumpHeight;
                m_desiredFenceHeight = ((GlobalSettings.Instance.ObstacleHeightGood + GlobalSettings.Instance.ObstacleHeightPerfect) / 2f) * current_obstacle.ObstacleHeight;
                RaceSummaryInputData.m_opponentStatistics.m_perfectObstacles++;
                break;
        }
    }

    void SetAI()
    {
        if (TutorialManager.Instance.WasStepCompleted("boss_map") && !TutorialManager.Instance.WasStepCompleted("boss_race"))
        {
            Debug.Log("OVERRIDING JUMP PROBABILITIES");

            // All the weight goes to index 2, the perfect case.
            m_jumpProbabilites = new float[] { 0, 0, 1 };
        }
        else
        {
            m_jumpProbabilites = RaceInputData.m_ai.GearProbability;
        }
    }

    void CalculateOptimalBoostMoment()
    {
        // If no gap is larger than zero, the first obstacle stays selected. This needs a non-empty
        // obstacle list.
        int m = 0;
        float max = 0;

        for (int i = 1; i < m_racingAnimalController.ListOfObstacles.Count; i++)
        {
            float dif = m_racingAnimalController.ListOfObstacles[i].normalizedLocation - m_racingAnimalController.ListOfObstacles[i - 1].normalizedLocation;
            // Example: locations 0.1, 0.3 and 0.8 give gaps 0.2 and 0.5, so m = 2. Strict > keeps
            // the earlier of two equal gaps.
            if (dif > max)
            {
                max = dif;
                m = i;
            }
        }

        m_obstacleBeforeBoost = m_racingAnimalController.ListOfObstacles[m];
        Debug.Log("[AI] Optimal obstacle index for using boost: " + m);
    }

    bool ShouldFart()
    {
        // This is true as soon as the chosen obstacle becomes current. m_isAfterBoost limits the
        // boost to one use per race.
        return !m_isAfterBoost && m_last == m_obstacleBeforeBoost;
    }

    bool ShouldJump()
    {
        ObstacleSpawner.ObstacleLocation current_obstacle_location = m_racingAnimalController.CurrentObstacleLocation;

        if (m_jumped)
            return false;

        float playerDistanceTakenIntoAccount = m_racingAnimalController.Distance;
        RacingAnimalController.LengthPair length_to_ground = m_racingAnimalController.LengthToJumpHeight(m_wantedHeight);

        if (m_tooLate)
            playerDistanceTakenIntoAccount += length_to_ground.After;
        else
            playerDistanceTakenIntoAccount += length_to_ground.Before;

        // Example: at distance 40 with a length of 5, an obstacle at 45 triggers the jump.
        return (current_obstacle_location != null) && (playerDistanceTakenIntoAccount >= current_obstacle_location.trackDistance);
    }

    void Start()
    {
        CalculateOptimalBoostMoment();
        SetAI();
    }

    void Update()
    {
        CalculateObstacle();

        if (ShouldJump())
        {
            m_racingAnimalController.DesiredJumpHeight = m_desiredFenceHeight;
            m_racingAnimalController.Jump();
            // This blocks repeat jumps until CalculateObstacle resets the flag for the next
            // obstacle.
            m_jumped = true;
        }

        if (ShouldFart())
        {
            m_racingAnimalController.UseBoost();
            m_isAfterBoost = true;
        }
    }
}
