/*
 * Fills the static RaceInputData fields with a fixed setup for the scripted first race. This means
 * no energy cost, experience or reward, a pandav2 opponent against a tiger player with colour
 * option 0 for both, an ice track at tier index 2, and hand-set engine values, opponent AI and
 * obstacles. FillFirstRaceInputData overwrites each field it touches, so values set earlier for
 * those fields are replaced.
 */
using System.Collections.Generic;

public class FirstRaceParameters
{
    public static void FillFirstRaceInputData()
    {
        // No tier event applies to this race.
        RaceInputData.m_tierEvent = null;
        RaceInputData.m_energyCost = 0;
        RaceInputData.m_experience = 0;
        RaceInputData.m_experienceDefeat = 0;
        RaceInputData.m_ai = CreateOpponentAi();
        RaceInputData.m_engineParams = CreateOpponentEngineParameters();
        RaceInputData.m_opponentAnimalColorOption = 0;
        RaceInputData.m_opponentAnimalType = "pandav2";
        RaceInputData.m_opponentAnimalName = "Panda";
        RaceInputData.m_opponentsOverallSkill = 0;
        RaceInputData.m_reward = 0;
        RaceInputData.m_tierIndex = 2;
        RaceInputData.m_trackType = TrackType.Ice;
        RaceInputData.m_isDailyRace = false;
        RaceInputData.m_isFirstRace = true;
        RaceInputData.m_firstRunPlayerAnimalType = "tiger";
        RaceInputData.m_firstRunPlayerAnimalColorOption = 0;
        RaceInputData.m_firstRaceObstacles = CreateObstacles();
        RaceInputData.m_firstRacePlayerEngineParameters = CreatePlayerEngineParameters();
    }

    private static GlobalSettingsDataXML.Ai CreateOpponentAi()
    {
        GlobalSettingsDataXML.Ai ai = new GlobalSettingsDataXML.Ai();
        // Puts weight 1 on the first of three entries and 0 on the other two.
        ai.GearProbability = new float[3]
        {
            1f,
            0f,
            0f
        };
        return ai;
    }

    /// <summary>
    /// The opponent's engine values are built as the XML settings type and returned through the
    /// settings type that the race input field holds.
    /// </summary>
    private static GlobalSettingsData.EngineParams CreateOpponentEngineParameters()
    {
        GlobalSettingsDataXML.EngineParams engineParams = new GlobalSettingsDataXML.EngineParams();
        engineParams.NerfFactor = 1f;
        engineParams.AccParam = 0.1183f;
        engineParams.SpeedParam = 24.535f;
        engineParams.BoostTime = 2.1248f;
        engineParams.BoostAccBonus = 1.7774f;
        engineParams.BoostSpeedBonus = 1.0347f;
        return engineParams;
    }

    /// <summary>
    /// The player's values use the EngineParameters type, whose fields are named AParam and VParam
    /// rather than AccParam and SpeedParam.
    /// </summary>
    private static EngineParameters CreatePlayerEngineParameters()
    {
        EngineParameters engineParameters = new EngineParameters();
        engineParameters.NerfFactor = 1f;
        engineParameters.AParam = 0.0958f;
        engineParameters.VParam = 31.797f;
        engineParameters.BoostTime = 2.3f;
        engineParameters.BoostAccBonus = 2.3035f;
        engineParameters.BoostSpeedBonus = 1.15f;
        return engineParameters;
    }

    /// <summary>
    /// Returns four obstacles at locations 0.25, 0.45, 0.75 and 0.92, in increasing order, all with
    /// height scale 1.12.
    /// </summary>
    private static List<GlobalSettingsData.Obstacle> CreateObstacles()
    {
        List<GlobalSettingsData.Obstacle> list = new List<GlobalSettingsData.Obstacle>();
        GlobalSettingsDataXML.Obstacle obstacle = new GlobalSettingsDataXML.Obstacle();
        obstacle.Location = 0.25f;
        obstacle.HeightScale = 1.12f;
        list.Add(obstacle);
        obstacle = new GlobalSettingsDataXML.Obstacle();
        obstacle.Location = 0.45f;
        obstacle.HeightScale = 1.12f;
        list.Add(obstacle);
        obstacle = new GlobalSettingsDataXML.Obstacle();
        obstacle.Location = 0.75f;
        obstacle.HeightScale = 1.12f;
        list.Add(obstacle);
        obstacle = new GlobalSettingsDataXML.Obstacle();
        obstacle.Location = 0.92f;
        obstacle.HeightScale = 1.12f;
        list.Add(obstacle);
        return list;
    }
}
