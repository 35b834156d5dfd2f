/*
 * Defines three race and progression events. Each constructor fills the shared parameter
 * dictionary through AddParam, and each class names its own Category. FinishedRace records a full
 * race result, while DailyProgression and TournamentProgression put a letter in front of their
 * numbers.
 */
namespace AnalyticsEvent{
public class FinishedRace : BaseAnalyticsEvent
{
	public FinishedRace (int tierNumber, string eventType, string playerAnimalType, int playerAnimalRating, 
		string opponentAnimalType, int opponentAnimalRating, bool win, int averageFps, int jumpPerfect, int jumpGood, 
		int jumpBad, bool usedBoost)
	{
		AddParam ("TierNumber", tierNumber.ToString ());
		AddParam ("EventType", eventType.ToString ());
		AddParam ("PlayerAnimal", playerAnimalType);
		AddParam ("PlayerAnimalRating", playerAnimalRating.ToString ());
		AddParam ("OpponentAnimal", opponentAnimalType);
		AddParam ("OpponentAnimalRating", opponentAnimalRating.ToString ());
		// bool.ToString gives "True" or "False", so Win and UsedBoost are sent as those words.
		AddParam ("Win", win.ToString ());
		AddParam ("FPS", averageFps.ToString ());
		AddParam ("JumpPerfect", jumpPerfect.ToString ());
		AddParam ("JumpGood", jumpGood.ToString ());
		AddParam ("JumpBad", jumpBad.ToString ());
		AddParam ("UsedBoost", usedBoost.ToString ());
	}

	public override string Category { get { return "FinishedRace"; } }
}

public class DailyProgression : BaseAnalyticsEvent
{
	public DailyProgression (int DayFinished)
	{
		// A finished day of 5 is sent as "D5".
		AddParam ("Day", "D" + DayFinished.ToString ());
	}

	public override string Category { get { return "DailyProgressions"; } }
}

public class TournamentProgression : BaseAnalyticsEvent
{
	public TournamentProgression (string Tier, int Race)
	{
		// Tier is already a string, so a tier of "2" and race 3 give "T2" and "R3".
		AddParam ("Tier", "T" + Tier);
		AddParam ("RaceInTier", "R" + Race.ToString ());
	}
	
	public override string Category { get { return "TournamentProgression"; } }
}

}
