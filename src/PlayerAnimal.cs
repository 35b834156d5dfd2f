/*
 * Player-controlled racer that takes its obstacles from the spawner's player list and scores its
 * fence jumps. A jump's score sets how much the animal slows down. Each jump is answered with a
 * randomly chosen perfect or bad voice line that avoids repeating the previous one. Clearing a
 * fence advances three jump achievements.
 */
using UnityEngine;

public class PlayerAnimal : RacingAnimalController
{
    private Sound m_lastJumpComment;

    private Sound[] m_perfectSounds = new Sound[] {
        AudioManager.Sounds.JumpPerfect1,
        AudioManager.Sounds.JumpPerfect2,
        AudioManager.Sounds.JumpPerfect3,
        AudioManager.Sounds.JumpPerfect4
    };

    private Sound[] m_badSounds = new Sound[] {
        AudioManager.Sounds.JumpBad1,
        AudioManager.Sounds.JumpBad2,
        AudioManager.Sounds.JumpBad3
    };

    /// <summary>
    /// Projects the jump height at the current obstacle's track distance and scores it against the
    /// perfect height, capped at 1. A raw score of 1.5 times ObstacleHeightPerfect returns 1; half
    /// of it returns 0.5.
    /// </summary>
    public float CalculateJumpScore()
    {
        float distanceLeft = CurrentObstacleLocation.trackDistance - Distance;
        float height = HeightAtDistance(distanceLeft);
        float score = CurrentObstacle.Score(height);
        return Mathf.Min(score / GlobalSettings.Instance.ObstacleHeightPerfect, 1f);
    }

    protected override System.Collections.IEnumerator GetObstaclesEnumerator()
    {
        return m_obstacleSpawner.PlayerObstacles.GetEnumerator();
    }

    /// <summary>
    /// Unlike CalculateJumpScore, this scores the actual current JumpHeight. It then slows the
    /// animal and raises OnJump, which plays the feedback sound.
    /// </summary>
    protected override void FenceHitLogic(TrackObstacle trackObstacle)
    {
        float score = trackObstacle.Score(JumpHeight);
        SlowDownOnFence(score, trackObstacle);
        RacingAnimalController.JumpArgs args = new RacingAnimalController.JumpArgs();
        args.score = score;
        args.goingUp = IsGoingUp;
        OnJump(this, args);
    }

    /// <summary>
    /// Each cleared fence adds one to all three achievements at once.
    /// </summary>
    protected override void OnFanceLogicEvent(bool jumperOver)
    {
        if (jumperOver)
        {
            SocialManager.Instance.IncrementAchievementValue(SocialManager.EAchievementType.Kangaroo, 1);
            SocialManager.Instance.IncrementAchievementValue(SocialManager.EAchievementType.Grasshopper, 1);
            SocialManager.Instance.IncrementAchievementValue(SocialManager.EAchievementType.Feline_Agility, 1);
        }
    }

    protected override void OnJump(object sender, RacingAnimalController.JumpArgs args)
    {
        base.OnJump(sender, args);
        PlaySoundOnFence(args.score);
    }

    protected override void OnFenceCollide(object sender, FeedbackType feedbackType)
    {
        base.OnFenceCollide(sender, feedbackType);
    }

    /// <summary>
    /// Scores at or below ObstacleHeightBad play a bad line, scores above ObstacleHeightGood play a
    /// perfect line, and anything between stays silent. The Good check runs last, so it wins if
    /// both thresholds are passed.
    /// </summary>
    protected void PlaySoundOnFence(float score)
    {
        System.Action action = PlayRandomBadSound;
        if (score > GlobalSettings.Instance.ObstacleHeightBad)
        {
            action = null;
        }
        if (score > GlobalSettings.Instance.ObstacleHeightGood)
        {
            action = PlayRandomPerfectSound;
        }
        if (action != null)
        {
            action();
        }
    }

    protected void PlayRandomPerfectSound()
    {
        PlayRandomSound(m_perfectSounds);
    }

    protected void PlayRandomBadSound()
    {
        PlayRandomSound(m_badSounds);
    }

    /// <summary>
    /// If the random pick equals the last line played, the next entry is used instead: with four
    /// sounds and a repeated index 3, index 0 plays. Sound references are compared, so a
    /// one-element array still repeats.
    /// </summary>
    private void PlayRandomSound(Sound[] sounds)
    {
        int index = UnityEngine.Random.Range(0, sounds.Length);
        Sound sound = sounds[index];
        if (sound == m_lastJumpComment)
        {
            sound = sounds[(index + 1) % sounds.Length];
        }
        m_lastJumpComment = sound;
        sound.Play();
    }
}
