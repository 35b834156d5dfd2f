// Scene builders for the race scenes, the first race's outro and the map.
using System;
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterRace()
    {
        Register("FirstRaceBossOutro", () => Root<FirstRaceBossOutroController>());
        Register("Race", () => BuildRace<DesertTrack>());
        Register("RaceJungle", () => BuildRace<JungleTrack>());
        Register("RaceWinter", () => BuildRace<RoundTrack>());
        Register("Map", () =>
        {
            // Energy panel first: its Start readies the tween the map's tutorial steps play. Names: as the steps find them.
            Root<EnergyPanel>("Energy Panel");
            var map = Root<MapController>(typeof(MapView));
            var mapView = map.GetComponents<MapView>()[0];
            mapView.m_startRace = Part<ButtonBehavior>(map, "StartRaceButton");
            Root<TierNavigator>();
            Root<MapCamera>();
            // One label for why an event is unavailable: MapView shows it, the start panel writes it.
            var eventPanel = Root<EventPanel>();
            eventPanel.m_startPanel = Part<StartRacePanel>(eventPanel, "m_startPanel");
            mapView.m_unavailMsgLabel = eventPanel.m_startPanel.m_unavailLabel = Part<UILabel>(eventPanel.m_startPanel, "m_unavailLabel");
            Root<SelectiveScreenLock>();
        });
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
