// Scene builders for the race scenes, the first race's outro and the map.
using System;
using System.Linq;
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
            Root<TierNavigator>();
            Root<MapCamera>();
            // One label for why an event is unavailable: MapView shows it, the start panel writes it.
            var eventPanel = Root<EventPanel>();
            eventPanel.m_startPanel = Part<StartRacePanel>(eventPanel, "m_startPanel");
            mapView.m_unavailMsgLabel = eventPanel.m_startPanel.m_unavailLabel = Part<UILabel>(eventPanel.m_startPanel, "m_unavailLabel");
            // The start button sits in the start panel's available part: an unavailable event (a daily race on its
            // cooldown, a completed event) hides it.
            eventPanel.m_startPanel.m_available = Part<Transform>(eventPanel.m_startPanel, "m_available").gameObject;
            mapView.m_startRace = Part<ButtonBehavior>(eventPanel.m_startPanel.m_available.transform, "StartRaceButton");
            // EventPanel tells the difficulty buttons apart by the names RegularPanel sends.
            var regular = eventPanel.m_regularPanel = Part<RegularPanel>(eventPanel, "m_regularPanel");
            regular.m_easyButton = Part<DifficultyButton>(regular, "EasyButton");
            regular.m_mediumButton = Part<DifficultyButton>(regular, "MedButton");
            regular.m_hardButton = Part<DifficultyButton>(regular, "HardButton");
            Root<SelectiveScreenLock>();
        });
    }

    /// <summary>The default track length of the game's simulator (RaceSimulator.DefaultTrackLength).</summary>
    private const float TrackLength = 190f;

    private static void BuildRace<TTrack>() where TTrack : Track
    {
        // The spawner's Start makes its lists before the race controller's Start fills them.
        var spawner = Root<ObstacleSpawner>();
        var obstacle = Prefab<TrackObstacle>("Obstacle");
        obstacle.obstacleTop = obstacle.transform.Find("Top");
        obstacle.obstacleTop.localPosition = new Vector3(0f, 0.3f, 0f);
        spawner.m_obstaclePrefab = obstacle.gameObject;
        BuildTrack(Root<TTrack>("Track"));

        // The racers move in their Update before the race's Update checks the finish: the race is completed (FinishRace)
        // before the finish camera's coroutine lowers the flag (FadeFlag reads the ladder's completed races).
        var player = Root<PlayerAnimal>();
        var opponent = Root<CPUAnimal>();
        var race = Root<RacingGameController>();
        race.m_countdownTime = 3f;
        race.m_playerRacingAnimalController = player;
        race.m_opponentRacingAnimalController = opponent;
        race.m_playerRubberAnimalController = Rubber(Root<RubberAnimalController>("PlayerRubber"));
        race.m_opponentRubberAnimalController = Rubber(Root<RubberAnimalController>("OpponentRubber"));
        race.m_playerSteerController = Root<PlayerSteerController>();
        race.m_playerSteerController.m_racingAnimalController = race.m_playerRacingAnimalController;
        race.m_playerRubberSteerController = Root<PlayerRubberSteerController>();
        race.m_playerRubberSteerController.m_animalController = race.m_playerRubberAnimalController;
        race.m_cpuRubberSteerController = Root<CpuRubberSteerController>();
        race.m_cpuRubberSteerController.m_rubberAnimalController = race.m_opponentRubberAnimalController;
        race.m_cpuSteerController = Root<CpuSteerController>();
        // The steering parts wake when the race hands control to them.
        race.m_playerSteerController.gameObject.SetActive(false);
        race.m_playerRubberSteerController.gameObject.SetActive(false);
        race.m_cpuSteerController.gameObject.SetActive(false);
        race.m_cpuRubberSteerController.gameObject.SetActive(false);
        // The intro caption the presentation cutscene plays.
        race.m_eventDescription = Part<RaceEventDescription>(race, "m_eventDescription").transform;

        // The HUD's buttons sit in its container; the player's steering listens to the same jump and boost buttons.
        var hud = Root<HUDViewController>();
        hud.m_HUDContainer = new GameObject("HUDContainer");
        hud.m_HUDContainer.transform.parent = hud.transform;
        hud.m_jumpButton = Part<ButtonBehavior>(hud, "JumpButton");
        hud.m_boostButton = Part<ButtonBehavior>(hud, "BoostButton");
        hud.m_pauseButton = Part<ButtonBehavior>(hud, "PauseButton");
        foreach (var button in new[] { hud.m_jumpButton, hud.m_boostButton, hud.m_pauseButton })
        {
            button.transform.parent = hud.m_HUDContainer.transform;
        }
        Part<UIRoot>(hud, "UIRoot");
        race.m_playerSteerController.m_jumpButton = hud.m_jumpButton;
        race.m_playerSteerController.m_boostButton = hud.m_boostButton;
        // One finish flag for the race, the HUD and the summary; its boss popup shows after a lost boss race only.
        var flag = Root<RaceFinishFlag>("FinishFlag");
        flag.m_bossWinPopup = Part<SingleOptionPopup>(flag, "BossWinPopup");
        flag.m_bossWinPopup.gameObject.SetActive(false);

        Root<RaceTutorial>();
        var summary = Root<RaceSummaryView>();
        // The debug statistics open from the summary's debug button only.
        summary.m_debugView = Part<DebugSummaryView>(summary, "DebugView");
        summary.m_debugView.gameObject.SetActive(false);
        var summaryRoot = Root<RaceSummaryAnimRoot>();
        var box = Root<BoxController>();
        box.m_chosenStrategy = Part<TapToOpen>(box, "TapToOpen");
        // The box sits in the reward box object the summary shows (closing the box hides it), hidden until then.
        summaryRoot.m_raceRewardBox = Part<Transform>(summaryRoot, "m_raceRewardBox").gameObject;
        box.transform.parent = summaryRoot.m_raceRewardBox.transform;
        summaryRoot.m_raceRewardBox.SetActive(false);
        // The ladder's trophy wakes when the flag covers the screen after its last race (its timeout counts from then).
        Root<TrophyController>().gameObject.SetActive(false);
        // The level-up listener wakes when the finish flag falls (RacingGameController.FadeFlag).
        race.m_levelupListener = Root<LevelUpListener>().gameObject;
        race.m_levelupListener.SetActive(false);
        Root<SlowMoDirector>();
        // The jump hint's four lights (red, red, yellow, green) light up as the jump moment nears.
        var hint = Prefab<JumpHint>("JumpHint");
        hint.m_indicators = Enumerable.Range(1, 4).Select(i => hint.transform.Find("Light" + i).gameObject).ToArray();
        Array.ForEach(hint.m_indicators, light => light.SetActive(false));
        Root<JumpHelper>().jumpHintPrefab = hint.gameObject;
        Root<FloatAnimation>();
        BuildCameras(Root<CamerasManager>(), Root<RaceCamera>(), flag);
    }

    private static RubberAnimalController Rubber(RubberAnimalController rubber)
    {
        rubber.m_gumStrength = 2f;
        rubber.m_gumSensitivity = 1f;
        return rubber;
    }

    /// <summary>Start, finish and the racers' start points; a straight track runs along z, the round one about the origin.</summary>
    private static void BuildTrack(Track track)
    {
        Func<string, Vector3, Transform> point = (name, position) =>
        {
            var go = new GameObject(name);
            go.transform.parent = track.transform;
            go.transform.position = position;
            return go.transform;
        };
        var straight = track as StraightTrack;
        if (straight != null)
        {
            straight.m_startLocation = point("Start", Vector3.zero);
            straight.m_finishLocation = point("Finish", new Vector3(0f, 0f, TrackLength));
            straight.m_playerStartPosition = point("PlayerStart", new Vector3(0.4f, 0f, 0f));
            straight.m_opponentStartPosition = point("OpponentStart", new Vector3(-0.4f, 0f, 0f));
            return;
        }
        var round = (RoundTrack)track;
        float radius = TrackLength / (1.5f * Mathf.PI);
        round.m_trackLength = TrackLength;
        round.m_startLocation = point("Start", new Vector3(radius, 0f, 0f));
        round.m_oppositeLocation = point("Opposite", new Vector3(-radius, 0f, 0f));
        round.m_finishLocation = point("Finish", new Vector3(0f, 0f, -radius));
        round.m_playerStartPosition = point("PlayerStart", new Vector3(radius + 0.4f, 0f, 0f));
        round.m_opponentStartPosition = point("OpponentStart", new Vector3(radius - 0.4f, 0f, 0f));
    }

    /// <summary>One camera per CamerasManager.CameraType in order (the race camera third), and the race camera's set-up points.</summary>
    private static void BuildCameras(CamerasManager cameras, RaceCamera raceCamera, RaceFinishFlag flag)
    {
        var cutscene = Part<CutsceneCamera>(cameras, "AnimalsPresentationCamera");
        var finishCamera = Part<FinishCamera>(cameras, "FinishCamera");
        finishCamera.m_finishFlag = flag;
        cutscene.gameObject.AddComponent<Animation>().AddClip(new AnimationClip { name = "Presentation" }, "Presentation");
        cameras.m_cameras = new[]
        {
            cutscene.gameObject.AddComponent<Camera>(),
            Part<Camera>(cameras, "WarmUpCamera"),
            raceCamera.gameObject.AddComponent<Camera>(),
            finishCamera.gameObject.AddComponent<Camera>(),
            Part<Camera>(cameras, "StatisticsCamera"),
            Part<Camera>(cameras, "SummaryCamera"),
        };
        Transform setup = HostRuntime.CreateSceneObject("RaceCameraSetup").transform;
        SetupCamera(setup, "NormalSpeedCamera", 10f);
        SetupCamera(setup, "HighSpeedCamera", 30f);
        setup.Find("AnimalPosition/OppBehindCamera").gameObject.AddComponent<LookAtOpponentCam>().m_distance = 1f;
        setup.Find("AnimalPosition/OppAheadCamera").gameObject.AddComponent<LookAtOpponentCam>().m_distance = 8f;
    }

    private static void SetupCamera(Transform setup, string name, float maxSpeed)
    {
        GameObject go = setup.Find("AnimalPosition/" + name).gameObject;
        go.AddComponent<Camera>();
        go.AddComponent<SetupCamera>().m_maxSpeed = maxSpeed;
    }
}
