/*
 * Holds, in static fields, the parameters that describe the next race. These cover the track,
 * reward, energy cost, experience, opponent look and difficulty, engine and AI settings,
 * first-race and daily-race data, and a nested multiplayer group. Whatever code prepares a race
 * writes these fields, and the race scene reads them; nothing here checks their values. Clear
 * resets only the multiplayer group, so every other field keeps its last value across races.
 */
using System.Collections.Generic;
using UnityEngine;

public class RaceInputData
{
    public class Multiplayer 
    {
		public static bool IsMultiplayerGame { get; private set; }
		public static string PlayerName { get; private set; }
		public static Texture2D PlayerPicture { get; private set; }
		public static string OpponentName { get; private set; }
		public static Texture2D OpponentPicture { get; private set; }
		public static int RankBefore { get; private set; }
		public static int PointsWin { get; private set; }
		public static int PointsLose { get; private set; }

        /// <summary>
        /// Writes all eight multiplayer values together; their setters are private, so Set and
        /// Clear are the only ways to change them.
        /// </summary>
        public static void Set(bool isMultiplayerGame, string playerName, Texture2D playerPicture, string opponentName, Texture2D opponentPicture, int rankBefore, int pointsWin, int pointsLose)
		{
			IsMultiplayerGame = isMultiplayerGame;
			PlayerName = playerName;
			PlayerPicture = playerPicture;
			OpponentName = opponentName;
			OpponentPicture = opponentPicture;
			RankBefore = rankBefore;
			PointsWin = pointsWin;
			PointsLose = pointsLose;
		}

		/// <summary>
		/// Names reset to empty strings rather than null, and pictures and numbers to null and
		/// zero, so readers can concatenate names without a null check.
		/// </summary>
		public static void Clear()
		{
			IsMultiplayerGame = false;
			PlayerName = string.Empty;
			PlayerPicture = null;
			OpponentName = string.Empty;
			OpponentPicture = null;
			RankBefore = 0;
			PointsWin = 0;
			PointsLose = 0;
		}       
    }	

	public static TrackType m_trackType;
	public static int m_reward;
	public static int m_energyCost;
	public static int m_experience;
	public static int m_experienceDefeat;
	public static string m_opponentAnimalType;
	public static string m_opponentAnimalName;
	public static int m_opponentAnimalColorOption;
	public static int m_tierIndex;
    public static int m_opponentsOverallSkill;
	public static TierEvent m_tierEvent;
	public static Difficulty m_opponentDifficulty;
    public static GlobalSettingsData.EngineParams m_engineParams;
    public static GlobalSettingsData.Ai m_ai;

    public static bool m_isFirstRace;
    public static List<GlobalSettingsData.Obstacle> m_firstRaceObstacles;
    public static EngineParameters m_firstRacePlayerEngineParameters;
    public static string m_firstRunPlayerAnimalType;
    public static int m_firstRunPlayerAnimalColorOption;

    public static bool m_isDailyRace;

	/// <summary>
	/// Explicitly starts at zero; the other fields hold their type defaults until assigned.
	/// </summary>
	public static float m_loadingSceneBaseTime = 0.0f;


    /// <summary>
    /// Fields outside Multiplayer are untouched, so stale values remain until the next race setup
    /// overwrites them.
    /// </summary>
    public static void Clear()
    {
        Multiplayer.Clear();
    }
}
