/// <summary>
/// Static race result, gained points and pre-race rank, handed to the summary scene and kept until
/// the next Set.
/// </summary>
public class MultiplayerSummarySceneInputData
{
	public static bool Won { get; private set; }

	public static int GainedScore { get; private set; }

	public static int RankBeforeRace { get; private set; }

	public static void Set(bool won, int gainedScore, int rankBeforeRace)
	{
		Won = won;
		GainedScore = gainedScore;
		RankBeforeRace = rankBeforeRace;
	}
}
