// The scene builders: for each scene name the game loads, the scene's root objects and components
// (see ../shared/scenes.md), with only the references a blank placeholder cannot stand for.
// Everything else a component's serialized fields point to is filled by the engine stand-in's placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    private static readonly List<Component> s_built = new List<Component>();

    public static void RegisterAll()
    {
        HostRuntime.ContentFilled += CompleteContent;
        Register("SplashScreen", BuildSplashScreen);
        Register("PsdkInitialization", () => Root<PsdkInitializationSceneController>());
        Register("Initialization", BuildInitialization);
        Register("LoadingScreen", () => Root<LoadingScreen>());
        Register("FirstRaceBossIntro", () => Root<FirstRaceBossIntroController>());
        Register("MainMenu", BuildMainMenu);
        RegisterRace();
        RegisterEvents();
        RegisterShop();
        RegisterTitle();
        RegisterMultiplayer();
        RegisterTools();
    }

    static partial void RegisterRace();
    static partial void RegisterEvents();
    static partial void RegisterShop();
    static partial void RegisterTitle();
    static partial void RegisterMultiplayer();
    static partial void RegisterTools();

    /// <summary>Registers a builder; every scene from Initialization on holds an InitializationKeeper.</summary>
    private static void Register(string name, Action build)
    {
        HostRuntime.RegisterScene(name, () =>
        {
            s_built.Clear();
            if (name != "SplashScreen" && name != "PsdkInitialization")
            {
                Root<InitializationKeeper>();
                HostRuntime.CreateSceneObject("PopupRoot"); // PopupManager finds the scene's popup parent by this name
            }
            build();
            LinkSceneReferences();
        });
    }

    /// <summary>A root object named after its first component.</summary>
    private static T Root<T>(params Type[] more) where T : Component
    {
        return Root<T>(typeof(T).Name, more);
    }

    private static T Root<T>(string name, params Type[] more) where T : Component
    {
        GameObject go = HostRuntime.CreateSceneObject(name, new[] { typeof(T) }.Concat(more).ToArray());
        s_built.AddRange(go.GetComponents<Component>());
        return go.GetComponents<T>().First();
    }

    /// <summary>A child of the owner whose own fields get placeholders as deep as a root object's.</summary>
    private static T Part<T>(Component owner, string name) where T : Component
    {
        GameObject go = HostRuntime.CreateSceneObject(name, typeof(T));
        go.transform.parent = owner.transform;
        return go.GetComponents<T>().First();
    }

    private static T Prefab<T>(string name = null) where T : Component
    {
        return HostRuntime.CreatePrefab(name ?? typeof(T).Name, typeof(T)).GetComponents<T>().First();
    }

    /// <summary>
    /// A reference field still empty whose type is one the scene holds at its root points to that object,
    /// as the scene's own wiring does (e.g. a status bar field to the scene's StatusBarView).
    /// </summary>
    private static void LinkSceneReferences()
    {
        foreach (Component owner in s_built.ToList())
        {
            for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Component).IsAssignableFrom(field.FieldType) || field.Name.ToLower().Contains("prefab")) continue;
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) continue;
                    if ((field.GetValue(owner) as UnityEngine.Object) != null) continue;
                    Component match = s_built.FirstOrDefault(c => c != owner && field.FieldType.IsInstanceOfType(c));
                    if (match != null) field.SetValue(owner, match);
                }
            }
        }
    }

    /// <summary>
    /// What a prefab or scene holds and a blank placeholder cannot stand for, by component type: applied to every
    /// component the builders and placeholders make.
    /// </summary>
    private static void CompleteContent(Component component)
    {
        var panel = component as BasePanel;
        if (panel != null && panel.m_fillStrips.Length == 0)
        {
            panel.m_fillStrips = new[] { Prefab<UISprite>("FillStrip") };
            panel.m_emptyStrips = new[] { Prefab<UISprite>("EmptyStrip") };
        }
        var ribbon = component as BoostRibbonEffect;
        if (ribbon != null && ribbon.m_ribbons.Length == 0)
        {
            // One regular ribbon per colour of a fart preset, and one rainbow ribbon.
            Func<string, MeshRenderer> make = name =>
            {
                var go = new GameObject(name);
                go.transform.parent = ribbon.transform;
                go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
                return go.AddComponent<MeshRenderer>();
            };
            ribbon.m_ribbons = Enumerable.Range(1, 3).Select(i => make("Ribbon" + i)).ToArray();
            ribbon.m_rainbowRibbons = new[] { make("RainbowRibbon") };
        }
        var animal = component as AnimalView;
        if (animal != null && animal.m_animalSounds.Length == 0)
        {
            // One voice source per sound type.
            animal.m_animalSounds = Enum.GetNames(typeof(AnimalView.AnimalSoundType)).Select(sound =>
            {
                var go = new GameObject(sound);
                go.transform.parent = animal.transform;
                return go.AddComponent<AudioSource>();
            }).ToArray();
            // One step and one fart source each.
            animal.m_stepSounds = new[] { animal.m_animalSounds[0].gameObject.AddComponent<AudioSource>() };
            animal.m_fartSounds = new[] { animal.m_animalSounds[(int)AnimalView.AnimalSoundType.Fart].gameObject.AddComponent<AudioSource>() };
        }
    }

    private static void BuildSplashScreen()
    {
        var splash = Root<SplashScreenController>();
        splash.m_splashTimeout = 2f;
        splash.m_splashes = Enumerable.Range(1, 3).Select(i =>
        {
            var go = new GameObject("Splash" + i);
            go.transform.parent = splash.transform;
            return go;
        }).ToArray();
    }

    private static void BuildInitialization()
    {
        Root<InitializationController>();
        var settings = Root<GlobalSettings>(typeof(GlobalSettingsStorageXML), typeof(GlobalSettingsStorageHTTP));
        settings.m_cacheStorage = settings.GetComponents<GlobalSettingsStorageXML>().First();
        settings.m_onlineStorage = settings.GetComponents<GlobalSettingsStorageHTTP>().First();
        Root<GlobalStrings>();
        Root<Player>();
        Root<Options>();
        // The game's sounds are clones of this prefab: their listener scales them by the sound option.
        var audio = Root<AudioManager>();
        audio.m_soundPrefab = HostRuntime.CreatePrefab("Sound", typeof(Sound), typeof(AudioSource), typeof(SoundVolumeListener)).GetComponent<Sound>();
        Root<NotificationsManager>();
        Root<RemotePlayerSaveLogic>();
        var tutorials = Root<TutorialManager>();
        tutorials.m_tutorialStepsPrefabs = new[]
        {
            Prefab<RunForCashMenuTutorial>().gameObject, Prefab<RunForCashMapTutorial>().gameObject,
            Prefab<RunForCashRaceTutorial>().gameObject, Prefab<BossFightMenuTutorial>().gameObject,
            Prefab<BossFightMapTutorial>().gameObject, Prefab<BossFightRaceTutorial>().gameObject,
            Prefab<AnimalUpgradeTutorial>().gameObject, Prefab<DailyTutorialStep>().gameObject,
            Prefab<TournamentTutorialStep>().gameObject,
        };
        var store = Root<StoreManager>();
        var smartIap = Prefab<SmartIapStoreAccessImpl>();
        smartIap.m_iapAgent = Prefab<SmartIAPAgent>();
        smartIap.m_iapListener = Prefab<SmartIAPListener>();
        store.m_productionStoreAccessPrefab = smartIap;
        store.m_editorStoreAccessPrefab = Prefab<EditorStoreAccessImpl>();
        Root<SocialManager>();
        Root<SceneLoader>();
        var popups = Root<PopupManager>();
        popups.m_popups = new PopupBase[]
        {
            Prefab<YesNoPopup>(), Prefab<SharePopup>(), Prefab<ResumePopup>(), Prefab<EnergyPopup>(),
            Prefab<LevelUpPopup>(), Prefab<PauseMenu>(), Prefab<SingleOptionPopup>(), Prefab<FriendPicker>(),
            Prefab<RateMePopup>(), Prefab<SendFeedbackPopup>(), Prefab<OptionsPopup>(), Prefab<WaitingPopup>(),
            Prefab<SocialGamingPopup>(),
        };
        Root<BackButtonHandler>();
        Root<AnimalFactory>();
        Root<AnimalTextureFactory>();
        var analytics = Root<AnalyticsProvider>();
        analytics.m_analyticsPrefabs = new IAnalytics[] { Prefab<GameAnalyticsProvider>(), Prefab<FlurryAnalyticsProvider>() };
        Root<InterstitialManager>();
        // The implementation sits on the service's object: it listens for the ad's end from its OnEnable.
        var ads = Root<BellaTro.RewardedAdsService>(typeof(BellaTro.PsdkRewardedAdsServiceImpl));
        ads.m_rewardedAdsServiceImplementation = ads.GetComponent<BellaTro.PsdkRewardedAdsServiceImpl>();
        Root<LevelUpManager>();
        Root<AppsFlyer>();
        Root<ApplicationReentryTracker>();
        Root<DebugSwitch>();
        Root<FacebookSNSListener>(); // the native Facebook plug-in's listener, found by name
        Root<AskForFoodListener>();
        Root<FacebookPictureCache>();
        Root<InputManager>();
        Root<Dispatcher>();
    }

    private static void BuildMainMenu()
    {
        var meta = Root<MainMenuMetaController>("MainController");
        meta.m_controllers = new MainMenuBaseController[]
        {
            Root<MainMenuController>(),
            Root<GarageController>(typeof(GarageView)),
            Root<ShopController>(),
            Root<CustomizeController>(typeof(CustomizeView)),
            Root<PettingZoo>(),
            Root<DesktopController>(),
        };
        foreach (MainMenuBaseController controller in meta.m_controllers)
        {
            controller.gameObject.SetActive(false); // the meta controller shows the one of its state
        }
        // Named as the menu's tutorial steps find them; the steps' screen lock.
        var menu = (MainMenuController)meta.m_controllers[0];
        menu.m_nextButton = Part<ButtonBehavior>(menu, "NextButton");
        menu.m_evolveButton = Part<ButtonBehavior>(menu, "EvolveButton");
        Root<SelectiveScreenLock>();
        Root<DesktopFacebookManager>();
        Root<MainMenuFacebookManager>();
        Root<MeatSender>();
        Root<MeatReceiver>();
        Root<StatusBarView>();
        Root<EnergyPanel>();
        // One animal animation controller shared by the menu's idle animal and the petting zoo.
        Root<IdleAnimalController>(typeof(AnimalAnimationController)).transform.parent = meta.m_controllers[0].transform;
        // GarageView finds its part buttons by these names.
        GarageView garage = meta.m_controllers[1].GetComponents<GarageView>().First();
        garage.m_upgradeButtons = new[] { "BellyUpgradeButton", "ButtocksUpgradeButton", "HeartUpgradeButton", "LungsUpgradeButton", "MusclesUpgradeButton" }
            .Select(n => HostRuntime.CreateSceneObject(n, typeof(ButtonBehavior), typeof(UpgradeButton)).GetComponents<ButtonBehavior>().First()).ToArray();
        foreach (ButtonBehavior button in garage.m_upgradeButtons)
        {
            button.transform.parent = garage.transform;
        }
        // The stats bars lie deeper than placeholders reach: their panels are made here as parts of their own.
        garage.m_statsPanel = Part<StatsPanel>(garage, "m_statsPanel");
        ((ShopController)meta.m_controllers[2]).m_statsPanel = Part<StatsPanel>(meta.m_controllers[2], "m_statsPanel");
    }
}
