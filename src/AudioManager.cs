/*
 * Persistent singleton that owns every sound effect and the two music sources. Awake registers the
 * instance and builds each named Sound from a prefab under the "Sounds" child, recording which
 * scene types it belongs to. After every scene load, sounds not meant for the new scene are
 * unloaded and then the needed ones are loaded. Music switching, timed ducking and fades work on
 * m_activeMusic or the menu and race sources, with coroutines changing volume frame by frame.
 * Target music volume is read from Options, while SoundVolume only stores a value and raises
 * SoundVolumeChanged.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Selects between the m_menuMusic and m_raceMusic sources.
    /// </summary>
    public enum Music { Menu, Race }
    public event EventHandler SoundVolumeChanged;
    #region Sounds
    /// <summary>
    /// Static handles for playing each sound by field; they stay null until the AudioManager's
    /// Awake has run InitializeSounds.
    /// </summary>
    public class Sounds
    {
        // UI sounds
        public static Sound ButtonTap;

        // Race Sounds
        public static Sound Countdown;
        public static Sound CountdownGo;
        public static Sound Jump;
        public static Sound Money;
        public static Sound Eat;
        public static Sound Tick1;
        public static Sound Tick2;
        public static Sound Whisper;

        public static Sound GumShot;
        public static Sound GumStretch;
        public static Sound Coin;

        public static Sound AnimalBought;
        public static Sound LevelUp;

        public static Sound JumpPerfect1;
        public static Sound JumpPerfect2;
        public static Sound JumpPerfect3;
        public static Sound JumpPerfect4;

        public static Sound JumpBad1;
        public static Sound JumpBad2;
        public static Sound JumpBad3;

        public static Sound RaceIntro;
        public static Sound RaceOutroWin;
        public static Sound RaceOutroLose;

        public static Sound Step1;
        public static Sound Step2;
        public static Sound Step3;
        public static Sound Step4;
        public static Sound Step5;

        public static Sound CageNoise;
        public static Sound Chain;

        public static Sound RRBOpen;
        public static Sound RRBTap;
        public static Sound RRBPadlock;
        public static Sound RRBChoir;
    }

    /// <summary>
    /// Static registry of every created Sound, used by name lookup, StopAll and scene-based
    /// loading.
    /// </summary>
    private static List<Sound> m_sounds = new List<Sound>();
    #endregion
    /// <summary>
    /// Prefab cloned once per sound in InitSound.
    /// </summary>
    public Sound m_soundPrefab;

    public AudioSource m_menuMusic;
    public AudioSource m_raceMusic;

    /// <summary>
    /// The source last chosen by PlayMusic; while it is null, the parameterless fade methods log
    /// "no active music".
    /// </summary>
    private AudioSource m_activeMusic;
    private float m_musicVolume = 1;
    private float m_soundVolume = 1;
    private Transform m_soundsFilter;

    private static AudioManager m_instance;
    private void InitializeSounds()
    {
        m_soundsFilter = transform.FindChild("Sounds");

        // Each call passes a Resources path, the scene types the clip is needed on, and the object
        // name that GetSoundByName matches.
        Sounds.ButtonTap = InitSound("Audio/Sounds/button_tap", SceneType.Everything, "ButtonTap");

        Sounds.Countdown = InitSound("Audio/Sounds/countdown", SceneType.AllRaceScenes, "Countdown");
        Sounds.CountdownGo = InitSound("Audio/Sounds/countdown_go", SceneType.AllRaceScenes, "CountdownGo");
        Sounds.Jump = InitSound("Audio/Sounds/race_jump_01", SceneType.AllRaceScenes, "Jump");
        Sounds.Money = InitSound("Audio/Sounds/money", SceneType.AllScenesExceptMenu, "Money");
        Sounds.Eat = InitSound("Audio/Sounds/eat", SceneType.Map, "Eat");
        Sounds.Tick1 = InitSound("Audio/Sounds/tick1", SceneType.AllRaceScenes, "Tick1");
        Sounds.Tick2 = InitSound("Audio/Sounds/tick2", SceneType.AllRaceScenes, "Tick2");
        Sounds.Whisper = InitSound("Audio/Sounds/race_finish_flag_whoosh_01", SceneType.AllRaceScenes, "Whisper");

        Sounds.GumShot = InitSound("Audio/Sounds/pop", SceneType.AllRaceScenes, "GumShot");
        // The only looping sound in the set.
        Sounds.GumStretch = InitSound("Audio/Sounds/stretch", SceneType.AllRaceScenes, "GumStretch", loop: true);
        Sounds.Coin = InitSound("Audio/Sounds/collect_coin", SceneType.AllScenesExceptMenu, "Coin");

        Sounds.AnimalBought = InitSound("Audio/Sounds/menu_animal_buy_01", SceneType.MainMenu, "AnimalBought");
        Sounds.LevelUp = InitSound("Audio/Sounds/menu_level_up_01", SceneType.AllScenesExceptMenu, "LevelUp");

        Sounds.JumpPerfect1 = InitSound("Audio/Sounds/race_voice_perfect_01", SceneType.AllRaceScenes, "JumpPerfect1");
        Sounds.JumpPerfect2 = InitSound("Audio/Sounds/race_voice_perfect_02", SceneType.AllRaceScenes, "JumpPerfect2");
        Sounds.JumpPerfect3 = InitSound("Audio/Sounds/race_voice_perfect_03", SceneType.AllRaceScenes, "JumpPerfect3");
        Sounds.JumpPerfect4 = InitSound("Audio/Sounds/race_voice_perfect_04", SceneType.AllRaceScenes, "JumpPerfect4");

        Sounds.JumpBad1 = InitSound("Audio/Sounds/race_voice_arghh_01", SceneType.AllRaceScenes, "JumpBad1");
        Sounds.JumpBad2 = InitSound("Audio/Sounds/race_voice_arghh_02", SceneType.AllRaceScenes, "JumpBad2");
        Sounds.JumpBad3 = InitSound("Audio/Sounds/race_voice_arghh_03", SceneType.AllRaceScenes, "JumpBad3");

        Sounds.RaceIntro = InitSound("Audio/Sounds/tournament_intro_crowd_01", SceneType.AllRaceScenes, "RaceIntro");
        Sounds.RaceOutroWin = InitSound("Audio/Sounds/tournament_outro_crowd_win_01", SceneType.AllRaceScenes, "RaceOutroWin");
        Sounds.RaceOutroLose = InitSound("Audio/Sounds/tournament_outro_crowd_lose_01", SceneType.AllRaceScenes, "RaceOutroLose");

        Sounds.CageNoise = InitSound("Audio/Sounds/cage_noise", SceneType.FirstRaceBossOutro, "CageNoise");
        Sounds.Chain = InitSound("Audio/Sounds/chain", SceneType.Ladder, "Chain");
        Sounds.RRBOpen = InitSound("Audio/Sounds/reward_box_open", SceneType.AllRaceScenes, "RRBOpen");
        Sounds.RRBPadlock = InitSound("Audio/Sounds/reward_box_padlock", SceneType.AllRaceScenes, "RRBPadlock");
        Sounds.RRBTap = InitSound("Audio/Sounds/reward_box_tap", SceneType.AllRaceScenes, "RRBTap");
        Sounds.RRBChoir = InitSound("Audio/Sounds/reward_box_open_choir", SceneType.AllRaceScenes, "RRBChoir");
    }
    private Sound InitSound(string pathInResources, SceneType loadOnScenes, string name, bool loop = false)
    {
        // Clones the prefab, parents it under the Sounds child, lets Sound store its clip path,
        // scene mask and loop flag, names it, and registers it in m_sounds.
        Sound sound = (Sound)GameObject.Instantiate(m_soundPrefab);
        sound.transform.parent = m_soundsFilter;
        sound.Initialize(pathInResources, loadOnScenes, loop);
        sound.gameObject.name = name;
        m_sounds.Add(sound);
        return sound;
    }

    public static AudioManager Instance
    {
        get
        {
            return m_instance;
        }
    }

    public float SoundVolume
    {
        get
        {
            return m_soundVolume;
        }
        set
        {
            // Only stores the value and notifies listeners; applying it to sounds is left to
            // subscribers.
            m_soundVolume = value;
            OnSoundVolumeChanged();
        }
    }

    public float MusicVolume
    {
        get
        {
            return m_musicVolume;
        }
        set
        {
            // Applies at once to both music sources, whether or not they are playing.
            m_musicVolume = value;
            m_menuMusic.volume = value;
            m_raceMusic.volume = value;
        }
    }

    void Awake()
    {
        // Kept across scene loads so the sounds survive; a second copy destroys itself and throws,
        // leaving the first instance in place.
        DontDestroyOnLoad(this);

        if (m_instance != null)
        {
            Destroy(gameObject);
            throw new UnityException("AudioManager.Awake() is called second time");
        }

        m_instance = this;

        InitializeSounds();
    }

    public void PlayMusic(Music music, float timeOffset = 0)
    {
        // Leaving menu music for race music pauses the menu track instead of stopping it. Any
        // other switch, including Menu to Menu, stops the previous source.
        if (m_activeMusic == m_menuMusic && music != Music.Menu)
        {
            m_activeMusic.Pause();
        }
        else
            if (m_activeMusic != null)
            {
                m_activeMusic.Stop();
            }

        switch (music)
        {
            case Music.Menu:
                m_activeMusic = m_menuMusic;
                break;
            case Music.Race:
                m_activeMusic = m_raceMusic;
                break;
        }
        // Volume comes from Options rather than m_musicVolume.
        m_activeMusic.volume = Options.Instance.MusicVolume;
        m_activeMusic.time = timeOffset;
        m_activeMusic.Play();
    }

    public Sound GetSoundByName(string soundName)
    {
        foreach (Sound s in m_sounds)
        {
            if (s.name == soundName)
            {
                return s;
            }
        }
        return null;
    }

    public void MuteMusicForSeconds(float seconds, float volume)
    {
        StartCoroutine(MuteMusicForSecondsCoroutine(seconds, volume));
    }
    /// <summary>
    /// Ducks the active music to the given volume and back, then restores the volume captured at
    /// the start. For example, 5 seconds gives 1.5 s fading down, 2 s held and 1.5 s fading up.
    /// </summary>
    private IEnumerator MuteMusicForSecondsCoroutine(float seconds, float volume)
    {
        if (m_activeMusic != null)
        {
            float baseVolume = m_activeMusic.volume;

            float attackDecayTime = seconds * 0.3f; // 30% of time will attack, 30% will decay

            float timeElapsed = 0.0f;
            while (timeElapsed < attackDecayTime)
            {
                timeElapsed += Time.deltaTime;
                // timeElapsed can overshoot by one frame, but Mathf.Lerp clamps its factor, so the
                // last step lands exactly on the target.
                m_activeMusic.volume = Mathf.Lerp(baseVolume, volume, timeElapsed / attackDecayTime);
                yield return null;
            }

            // Holds the ducked level for the remaining 40% of the duration.
            yield return new WaitForSeconds(seconds - 2 * attackDecayTime);

            timeElapsed = 0.0f;
            while (timeElapsed < attackDecayTime)
            {
                timeElapsed += Time.deltaTime;
                m_activeMusic.volume = Mathf.Lerp(volume, baseVolume, timeElapsed / attackDecayTime);
                yield return null;
            }
        }
        yield return null;
    }
    /// <summary>
    /// Stops every registered sound, regardless of scene.
    /// </summary>
    public void StopAll()
    {
        foreach (Sound s in m_sounds)
        {
            s.Stop();
        }
    }

    #region Music Fade
    /// <summary>
    /// Arguments are bundled into one object because a coroutine started by name takes a single
    /// parameter.
    /// </summary>
    private class MusicFadeCoroutineData
    {
        public Music music;
        public float fadeSpeed;
        public float direction;

        public MusicFadeCoroutineData(Music music, float fadeSpeed, float direction)
        {
            this.music = music;
            this.fadeSpeed = fadeSpeed;
            this.direction = direction;
        }
    }

    /// <summary>
    /// fadeSpeed is volume per second: a time of 0.5 gives 2, so a volume of 1 reaches 0 in 0.5 s.
    /// Stopping by name works because fades are started by name.
    /// </summary>
    public void FadeOutMusic(Music music, float time)
    {
        StopCoroutine("FadeCoroutine");

        MusicFadeCoroutineData data = new MusicFadeCoroutineData(music, 1.0f / time, -1);

        StartCoroutine("FadeCoroutine", data);
    }

    /// <summary>
    /// Fades the current track over 0.5 s, or logs an error when PlayMusic has not run yet.
    /// </summary>
    public void FadeOutMusic()
    {
        if (m_activeMusic == m_menuMusic)
        {
            FadeOutMusic(Music.Menu, 0.5f);
        }
        else if (m_activeMusic == m_raceMusic)
        {
            FadeOutMusic(Music.Race, 0.5f);
        }
        else
        {
            Debug.LogError("FadeMusic error: no active music");
        }
    }

    protected void OnSoundVolumeChanged()
    {
        if (SoundVolumeChanged != null)
        {
            SoundVolumeChanged(this);
        }
    }

    #endregion

    /// <summary>
    /// Same as FadeOutMusic with direction +1; stopping any running fade first keeps an earlier
    /// fade from changing the volume at the same time.
    /// </summary>
    public void FadeInMusic(Music music, float time)
    {
        StopCoroutine("FadeCoroutine");

        MusicFadeCoroutineData data = new MusicFadeCoroutineData(music, 1.0f / time, 1);

        StartCoroutine("FadeCoroutine", data);
    }

    public void FadeInMusic()
    {
        if (m_activeMusic == m_menuMusic)
        {
            FadeInMusic(Music.Menu, 0.5f);
        }
        else if (m_activeMusic == m_raceMusic)
        {
            FadeInMusic(Music.Race, 0.5f);
        }
        else
        {
            Debug.LogError("FadeMusic error: no active music");
        }
    }
    /// <summary>
    /// Snaps the chosen source to its starting level (0 for a fade-in, the Options music volume for
    /// a fade-out), then moves it by fadeSpeed*deltaTime each frame. Clamping to 0 and the Options
    /// volume lets the equality checks reach the endpoint exactly and end the loop.
    /// </summary>
    private IEnumerator FadeCoroutine(object coroutine_data)
    {

        MusicFadeCoroutineData data = coroutine_data as MusicFadeCoroutineData;

        AudioSource musicSource = null;
        switch (data.music)
        {
            case Music.Menu:
                musicSource = m_menuMusic;
                break;
            case Music.Race:
                musicSource = m_raceMusic;
                break;
        }

        musicSource.volume = (data.direction == 1) ? 0 : Options.Instance.MusicVolume;

        while (true)
        {
            if ((data.direction == 1) && (musicSource.volume == Options.Instance.MusicVolume))
            {
                break;
            }
            if ((data.direction == -1) && (musicSource.volume == 0))
            {
                break;
            }

            musicSource.volume = Mathf.Clamp(musicSource.volume + data.direction * data.fadeSpeed * Time.deltaTime, 0, Options.Instance.MusicVolume);

            yield return null;
        }
    }

    /// <summary>
    /// All unloads run before any load, so clips the new scene does not need are released before
    /// others are loaded.
    /// </summary>
    private void LoadAndUnloadSounds()
    {
        SceneType type = Utils.GetCurrentSceneType();
        foreach (Sound sound in m_sounds)
        {
            if (!sound.IsAvailableOnScene(type))
            {
                sound.Unload();
            }
        }

        foreach (Sound sound in m_sounds)
        {
            if (sound.IsAvailableOnScene(type))
            {
                sound.Load();
            }
        }
    }
    /// <summary>
    /// Unity message sent after a scene load; it refreshes which sounds are loaded.
    /// </summary>
    private void OnLevelWasLoaded(int index)
    {
        LoadAndUnloadSounds();
    }
}
