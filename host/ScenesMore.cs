// The scene builders past the start chain: the race, the map and its events, the shops and the tools.
using System;
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterMore()
    {
        Register("FirstRaceBossOutro", () => Root<FirstRaceBossOutroController>());
        Register("Race", () => BuildRace<DesertTrack>());
        Register("RaceJungle", () => BuildRace<JungleTrack>());
        Register("RaceWinter", () => BuildRace<RoundTrack>());
        Register("Map", () =>
        {
            Root<MapController>(typeof(MapView));
            Root<TierNavigator>();
            Root<MapCamera>();
            Root<EnergyPanel>();
            Root<EventPanel>();
        });
        Register("Boss", () => Root<BossController>(typeof(BossModel)));
        Register("ladder", () => Root<LadderController>(typeof(LadderModel), typeof(LadderView)));
        Register("Daily", () => Root<DailyController>(typeof(DailyModel), typeof(DailyView)));
        Register("CashShop", () => Root<StoreViewController>());
        Register("Credits", () => Root<CreditsController>());
        Register("MultiplayerLobby", () => Root<MultiplayerLobbySceneController>(typeof(MultiplayerLobbyView), typeof(MultiplayerLobbyViewModel)));
        Register("MultiplayerSummary", () => Root<MultiplayerSummaryModel>(typeof(MultiplayerSummaryView)));
        Register("MyPets", () => Root<MyPetsController>(typeof(MyPetsView)));
        foreach (Type tool in new[]
        {
            typeof(DebugScreenController), typeof(SimulationBatchScene), typeof(EngineTweak), typeof(SpeedTweak),
            typeof(SpeedTweakSim), typeof(GoogleGPGSTest), typeof(RewardedAdsTestController), typeof(HSLTester),
            typeof(HSLTextureConverter), typeof(FloatAnimationTest), typeof(SpringTest),
        })
        {
            Type type = tool;
            Register(type.Name, () => s_built.AddRange(HostRuntime.CreateSceneObject(type.Name, type).GetComponents<Component>()));
        }
    }

    private static void BuildRace<TTrack>() where TTrack : Track
    {
        var race = Root<RacingGameController>();
        race.m_playerRacingAnimalController = Root<PlayerAnimal>();
        race.m_opponentRacingAnimalController = Root<CPUAnimal>();
        race.m_playerRubberAnimalController = Root<RubberAnimalController>("PlayerRubber");
        race.m_opponentRubberAnimalController = Root<RubberAnimalController>("OpponentRubber");
        race.m_playerSteerController = Root<PlayerSteerController>();
        race.m_playerSteerController.m_racingAnimalController = race.m_playerRacingAnimalController;
        race.m_playerRubberSteerController = Root<PlayerRubberSteerController>();
        race.m_playerRubberSteerController.m_animalController = race.m_playerRubberAnimalController;
        race.m_cpuRubberSteerController = Root<CpuRubberSteerController>();
        race.m_cpuRubberSteerController.m_rubberAnimalController = race.m_opponentRubberAnimalController;
        Root<CpuSteerController>();
        Root<HUDViewController>();
        Root<RaceTutorial>();
        Root<RaceSummaryView>();
        Root<RaceSummaryAnimRoot>();
        Root<BoxController>();
        Root<TrophyController>();
        race.m_levelupListener = Root<LevelUpListener>().gameObject;
        Root<SlowMoDirector>();
        Root<ObstacleSpawner>();
        Root<TTrack>();
        Root<RaceCamera>();
        Root<CamerasManager>();
    }
}
