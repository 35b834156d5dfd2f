/*
 * Maps a start timing accuracy to a fixed bonus: distance, start and end speed, a feedback grade
 * and whether animals rotate. Positive accuracy is graded as early and negative as late, and only
 * the early side sets rotateEffect.
 */
using UnityEngine;

/// <summary>
/// Dummy start bonus 
/// </summary>
public class BonusValues 
{

    public static void GetStartBonus(float accuracy, out float distance, out float startSpeed,
        out float endSpeed, out FeedbackType feedbackType, out bool rotateEffect)
    {
        //dummy start bonus data
        rotateEffect = false;       //don't rotate animals
        // Bands are tested in order, the first two on the absolute value. So up to 0.1 either way
        // is Perfect with distance 15, and up to 0.2 is Good with distance 13.
        if (Mathf.Abs(accuracy) <= 0.1f)
        {
            distance = 15;
            startSpeed = 20;
            endSpeed = 10;
            feedbackType = FeedbackType.Perfect;
        }
        else
            if (Mathf.Abs(accuracy) <= 0.2f)
            {
                distance = 13;
                startSpeed = 20;
                endSpeed = 10;
                feedbackType = FeedbackType.Good;
            }
            else
                if (accuracy <= 0.5f && accuracy > 0.2f)
                {
                    distance = 10;
                    startSpeed = 20;
                    endSpeed = 10;
                    feedbackType = FeedbackType.ToEarly;
                    rotateEffect = true; //animals are rotating
                }
                else
                    if (accuracy >= -0.5f && accuracy < -0.2f)
                    {
                        distance = 10;
                        startSpeed = 20;
                        endSpeed = 10;
                        feedbackType = FeedbackType.ToLate;
                    }
                    else
                        if (accuracy > 0.5f)
                        {
                            distance = 7;
                            startSpeed = 12;
                            endSpeed = 7;
                            feedbackType = FeedbackType.Bad;
                            rotateEffect = true;
                        }
                        else
                            if (accuracy < -0.5f)
                            {
                                distance = 10;
                                startSpeed = 20;
                                endSpeed = 10;
                                feedbackType = FeedbackType.Bad;
                            }
                            else
                            {
                                distance = 0;
                                startSpeed = 0;
                                endSpeed = 0;
                                feedbackType = FeedbackType.Bad;
                                Debug.LogError("No bonus parameters for accuracy: " + accuracy.ToString("0.000"));
                            }        
    }

}
