/*
 * Lets the player pet the current pet by holding a button and moving the pointer. Pressing plays
 * the selected animation and, when the pet can go happy, credits and drops coins. While the button
 * is held, each frame with enough pointer movement keeps the happy animation and sound going, and
 * sustained petting triggers a timed easter egg. Pet mood events switch between the sad and
 * selected looks. Handlers are attached in OnEnable and detached in OnDisable, and Update drives
 * the pet's own Update every frame.
 */
using System;
using System.Collections;
using UnityEngine;

public class PettingZoo : MainMenuBaseController
{
    /// <summary>
    /// Timing state for the easter egg; its times advance only on frames with enough pointer
    /// movement, inside UpdatePetting.
    /// </summary>
    private class EasterEggParameters
    {
        public float timeElapsedSinceHappy;
        public float timeElapsed;
        public bool animationStarted;
        private float m_timeThreshold = 2f;
        private float m_easterEggLength = 1.8f;

        /// <summary>
        /// True once 2 s of active petting have built up, and for the first 1.8 s after that. When
        /// timeElapsed passes 1.8 s this turns false, UpdatePetting calls DisableEasterEgg, the
        /// stats reset, and another 2 s of petting starts the egg again.
        /// </summary>
        public bool shouldEasterEggBePlayed
        {
            get
            {
                return timeElapsedSinceHappy >= m_timeThreshold && timeElapsed <= m_easterEggLength;
            }
        }

        public void ResetStats()
        {
            timeElapsed = 0f;
            timeElapsedSinceHappy = 0f;
            animationStarted = false;
        }
    }

    /// <summary>
    /// Range in seconds of the random pause between successive coins spawned by SpawnManyCoins.
    /// </summary>
    public float m_minCoinSpawnWait = 0.4f;

    public float m_maxCoinSpawnWait = 0.7f;

    public MainMenuController m_mainMenuController;

    public AnimalAnimationController m_animationController;

    public GameObject m_coinPrefab;

    public GameObject m_coinPos;

    public ButtonBehavior m_petButton;

    private AnimalViewLite.AnimalAnimationType current_animation;

    private AnimalView m_animal;

    private bool m_isPetting;

    private bool m_isPlayingHappy;

    private bool m_isHovering;

    private Pet m_pet;

    /// <summary>
    /// Grace time counted down while the pointer stands still; reset to m_defaultTimeBeforeBored on
    /// every moving frame.
    /// </summary>
    private float m_timeBeforeBored;

    /// <summary>
    /// Compared to the squared per-frame pointer movement in pixels, so 80 means about 8.9 pixels
    /// per frame.
    /// </summary>
    private float m_pettingThreshold = 80f;

    private float m_defaultTimeBeforeBored = 0.25f;

    private EasterEggParameters m_easterEggParams = new EasterEggParameters();

    /// <summary>
    /// Fetches the player's current pet and attaches the mood and button handlers. It must run
    /// before anything reads m_pet, and OnDisable detaches the same four handlers.
    /// </summary>
    private void WhatUsedToBeAwake()
    {
        m_pet = Player.Instance.CurrentPet;
        m_pet.GoneSad += HandleGoneSad;
        m_pet.GoneHappy += HandleGoneHappy;
        m_petButton.Pressed += HandlePetButtonPressed;
        m_petButton.Released += HandlePetButtonReleased;
    }

    private void HandlePetButtonReleased(object sender)
    {
        m_isPetting = false;
        m_animationController.ReturnToIdleAnimation();
        DisableEasterEgg();
    }

    /// <summary>
    /// Each press may start a new coin coroutine, so repeated presses pay out again whenever
    /// CanGoHappy allows it.
    /// </summary>
    private void HandlePetButtonPressed(object sender)
    {
        m_isPetting = true;
        if (m_pet.CanGoHappy())
        {
            StartCoroutine(SpawnManyCoins());
        }
        m_animationController.PlayAnimation("Selected", false);
        m_animal.PlaySound(AnimalView.AnimalSoundType.Interaction, false);
        m_animal.ToggleSleepingEffect(false);
    }

    /// <summary>
    /// Subscribes only when a Player exists. Re-enabling subscribes again, which stays balanced
    /// because OnDisable removes the handlers.
    /// </summary>
    private void OnEnable()
    {
        if (Player.Instance != null)
        {
            WhatUsedToBeAwake();
            m_animal = m_mainMenuController.Animal;
            // Brings the view in line with a pet that is already sad when the screen opens.
            if (m_pet.IsSad())
            {
                HandleGoneSad();
            }
        }
    }

    private void OnDisable()
    {
        if(m_pet != null)
        {
            m_pet.GoneSad -= HandleGoneSad;
            m_pet.GoneHappy -= HandleGoneHappy;
            m_petButton.Pressed -= HandlePetButtonPressed;
            m_petButton.Released -= HandlePetButtonReleased;
        }
    }

    private void HandleGoneHappy()
    {
        m_animationController.PlayAnimation("Selected", false);
        m_animal.ToggleSleepingEffect(false);
    }

    private void HandleGoneSad()
    {
        m_animationController.PlayAnimation("Sad", true);
        m_animal.ToggleSleepingEffect(true);
    }

    /// <summary>
    /// Runs each frame while the button is held. A moving frame refreshes the bored timer, plays
    /// the happy animation and sound, and advances the easter egg timing. A still frame spends the
    /// 0.25 s grace time, after which the egg stops and the animal goes back to idle.
    /// </summary>
    private void UpdatePetting()
    {
        if (((Vector2)Input.mousePosition - InputManager.Instance.previousMousePosition).sqrMagnitude >= m_pettingThreshold)
        {
            m_timeBeforeBored = m_defaultTimeBeforeBored;
            m_animationController.PlayAnimation("Happy", true);
            m_animal.PlaySound(AnimalView.AnimalSoundType.Petting, false);
            m_easterEggParams.timeElapsedSinceHappy += Time.deltaTime;
            if (m_easterEggParams.shouldEasterEggBePlayed)
            {
                m_easterEggParams.timeElapsed += Time.deltaTime;
                if (!m_easterEggParams.animationStarted)
                {
                    m_easterEggParams.animationStarted = true;
                    EnableEasterEgg();
                }
            } else if (m_easterEggParams.animationStarted)
            {
                DisableEasterEgg();
            }
            return;
        }
        // Still frames after the grace time keep calling DisableEasterEgg and
        // ReturnToIdleAnimation every frame until movement resumes.
        if (m_timeBeforeBored > 0f)
        {
            m_timeBeforeBored -= Time.deltaTime;
        } else {
            DisableEasterEgg();
            m_animationController.ReturnToIdleAnimation();
        }
    }

    /// <summary>
    /// Marks the achievement every time the egg starts, not only the first time.
    /// </summary>
    private void EnableEasterEgg()
    {
        SocialManager.Instance.MarkAchievementComplete(SocialManager.EAchievementType.Oh_Joy);
        m_animal.SetFarting(true);
    }

    private void DisableEasterEgg()
    {
        m_animal.SetFarting(false);
        m_easterEggParams.ResetStats();
    }

    /// <summary>
    /// Money for all coins is added and saved up front, before the first coin appears, so stopping
    /// the coroutine early does not reduce the payout.
    /// </summary>
    private IEnumerator SpawnManyCoins()
    {
        // Integer Random.Range excludes its upper bound: with minimum 3 and maximum 6, amount is
        // 3, 4 or 5.
        int amount = UnityEngine.Random.Range(GlobalSettings.Instance.MinimumCoinsDrop, GlobalSettings.Instance.MaximumCoinsDrop);
        ResourceEventsManager.NotifyResourceEvent(new AnalyticsEvent.RewardSource(amount, "soft", "pettingAnimal"));
        // MoneyPerCoin is truncated to int first, so 2.9 counts as 2; four coins at 2 give 8.
        Player.Instance.Money += amount * (int)GlobalSettings.Instance.MoneyPerCoin;
        Player.Instance.Save();
        int i = 0;
        while (i < amount) {
            SpawnCoin();
            // Coins appear one by one, 0.4 to 0.7 s apart by default, so five coins take about 2
            // to 3.5 s.
            yield return new WaitForSeconds(UnityEngine.Random.Range(m_minCoinSpawnWait, m_maxCoinSpawnWait));
            i++;
        }
    }

    /// <summary>
    /// Places a coin at m_coinPos, laid flat by a 90 degree X rotation and at half scale.
    /// </summary>
    private void SpawnCoin()
    {
        GameObject coin = (GameObject)Instantiate(m_coinPrefab);
        coin.GetComponent<CoinRotate>().AutoCollect = true;
        coin.transform.position = m_coinPos.transform.position;
        Quaternion rotation = Quaternion.Euler(90f, 0f, 0f);
        coin.transform.localRotation = rotation;
        coin.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        coin.GetComponent<CoinRotate>().MoneyPerCoin = 2;
    }

    /// <summary>
    /// The pet's own Update runs every frame whether or not the player is petting; petting input is
    /// checked only while the button is held.
    /// </summary>
    private void Update()
    {
        if (m_pet == null)
        {
            return;
        }
        m_pet.Update();
        if (m_isPetting)
        {
            UpdatePetting();
        }
    }
}
