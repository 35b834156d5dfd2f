/*
 * Defines boss progression events that keep their data in public fields instead of the parameter
 * dictionary, which stays empty. BossStarted, BossFailed and BossFinished differ only in the
 * progression status they set: start, fail or complete.
 */
namespace AnalyticsEvent
{
	public abstract class BaseProgressionEvent : BaseAnalyticsEvent
	{
		public GameAnalyticsSDK.GA_Progression.GAProgressionStatus progressionStatus;
		public string bossName;
		public string bossAnimal;

		/// <summary>
		/// Protected, so only subclasses can construct it.
		/// </summary>
		protected BaseProgressionEvent()
		{
		}

		/// <summary>
		/// All three subclasses share the Progression category, so only progressionStatus tells
		/// them apart.
		/// </summary>
		public override string Category { get { return "Progression"; } }
	}

	public class BossStarted : BaseProgressionEvent
	{
		public BossStarted(string bossName, string bossAnimal)
		{
			this.progressionStatus = GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusStart;
			this.bossName = bossName;
			this.bossAnimal = bossAnimal;
		}
	}

	public class BossFailed : BaseProgressionEvent
	{
		public BossFailed(string bossName, string bossAnimal)
		{
			this.progressionStatus = GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusFail;
			this.bossName = bossName;
			this.bossAnimal = bossAnimal;
		}
	}

	public class BossFinished : BaseProgressionEvent
	{
		public BossFinished(string bossName, string bossAnimal)
		{
			this.progressionStatus = GameAnalyticsSDK.GA_Progression.GAProgressionStatus.GAProgressionStatusComplete;
			this.bossName = bossName;
			this.bossAnimal = bossAnimal;
		}
	}
}
