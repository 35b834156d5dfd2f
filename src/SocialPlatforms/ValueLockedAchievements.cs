/*
 * Keeps local, count-based progress for achievements that unlock at a threshold, such as Winner at
 * 3 or Croesus at 100000. Each counter lives in PlayerPrefs under the achievement's enum name, so
 * it survives restarts. When a write reaches the threshold, the achievement is marked complete
 * through SocialManager.Instance. SocialManager creates one instance, calls Initialize once, then
 * forwards increments and resets here.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SocialPlatforms
{
    public class ValueLockedAchievements
    {
        public class ProgressAchievement
        {
            public ProgressAchievement(SocialManager.EAchievementType type, int unlock)
            {
                AchievementType = type;
                UnlockValue = unlock;
            }

            public SocialManager.EAchievementType AchievementType { get; protected set; }
            public int UnlockValue { get; protected set; }

            public int CurrentValue
            {
                get
                {
                    // Reading a missing key creates it with 0, so the first read of a new counter
                    // also writes PlayerPrefs.
                    string key = AchievementType.ToString();

                    if (!PlayerPrefs.HasKey(key))
                        PlayerPrefs.SetInt(key, 0);

                    return PlayerPrefs.GetInt(key);
                }
                set
                {
                    int newValue = value;

                    // Once the provider reports completion, later writes are ignored and the
                    // stored count stays frozen.
                    if (Unlocked)
                        return;

                    // Completion is requested before the count is stored; for example, Kangaroo
                    // (20) at 18 plus 2 writes 20 and calls MarkAchievementComplete.
                    if (newValue >= UnlockValue)
                        SocialManager.Instance.MarkAchievementComplete(AchievementType);

                    string key = AchievementType.ToString();
                    PlayerPrefs.SetInt(key, newValue);
                }
            }

            /// <summary>
            /// Asks the provider on every read, so it is false while signed out.
            /// </summary>
            public bool Unlocked { get { return SocialManager.Instance.IsAchievementComplete(AchievementType); } }
        }

        private ProgressAchievement[] achievementsRaw;
        /// <summary>
        /// Lookup by achievement; Add throws if the table lists the same type twice.
        /// </summary>
        private Dictionary<SocialManager.EAchievementType, ProgressAchievement> achievementsDict;

        #region Public Interface
        public void Initialize()
        {
            // Only these achievements can be incremented or reset here; any other type logs an
            // error.
            achievementsRaw = new ProgressAchievement[]
							{
                            new ProgressAchievement(SocialManager.EAchievementType.Winner, 3),
                            new ProgressAchievement(SocialManager.EAchievementType.Rise_And_Shine, 3),
                            new ProgressAchievement(SocialManager.EAchievementType.Trophy_Hunter, 3),
                            new ProgressAchievement(SocialManager.EAchievementType.Born_To_Win, 10),
                            new ProgressAchievement(SocialManager.EAchievementType.Kangaroo, 20),
                            new ProgressAchievement(SocialManager.EAchievementType.Grasshopper, 50),
                            new ProgressAchievement(SocialManager.EAchievementType.Feline_Agility, 100),
                            new ProgressAchievement(SocialManager.EAchievementType.Croesus, 100000),
                            new ProgressAchievement(SocialManager.EAchievementType.Solomon, 2000)               
			};
			
			achievementsDict = new Dictionary<SocialManager.EAchievementType, ProgressAchievement>();			
            for (int i = 0; i < achievementsRaw.Length; i++)
            {
                achievementsDict.Add(achievementsRaw[i].AchievementType, achievementsRaw[i]);
            }
        }

        public bool IncrementAchievement(SocialManager.EAchievementType achievementType, int value)
        {
            if (achievementsDict.ContainsKey(achievementType))
			{
				ProgressAchievement achivement = achievementsDict[achievementType];
				// The += reads through the getter and writes through the setter; for example,
				// Winner stored at 2 with value 1 becomes 3, reaching its unlock value of 3.
				achivement.CurrentValue += value;
                // Returns the provider's completion state, read after the write.
                return achivement.Unlocked;
			}
			else
			{
				Debug.LogError("SocialManager : There is no achievement with ID: " + achievementType);
			}
				
            return false;
        }

        public bool ResetAchievement(SocialManager.EAchievementType achievementType)
        {
            if (achievementsDict.ContainsKey(achievementType))
            {
                ProgressAchievement achivement = achievementsDict[achievementType];
                // Goes through the setter, so a counter whose achievement is already unlocked is
                // left unchanged.
                achivement.CurrentValue = 0;
                return true;
            }
            else
            {
                Debug.LogError("SocialManager : There is no achievement with ID: " + achievementType);
            }

            return false;
        }
        #endregion
    }
}
