/*
 * Loads the multiplayer leaderboard through SocialManager and caches it: one request fetches the
 * top scores, another the local player's score, and listeners get OnPlayersLoaded only once both
 * replies are in, with null on failure. The replies may arrive in either order; each handler links
 * the local player's entry to the matching top-list object so the view can compare them by
 * reference. Pictures are requested after the top list arrives and are stored in the cache and
 * forwarded as they load. The cache is kept until a failure clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SocialPlatforms;

public class LeaderboardsModel : MonoBehaviour
{
    /// <summary>
    /// Row height in UI units, used by LeaderboardsView to turn a scroll position into a fraction.
    /// </summary>
    public static readonly float ROW_HEIGHT = 90f;

    public event EventHandler<PlayerData> OnPlayersLoaded;
    public event System.Action<string, Texture2D> OnPlayerPictureLoaded;

    bool m_waitingForTopPlayers = false;
    bool m_waitingForOurPlayer = false;

    bool m_notifyListeners = false;
    bool m_errorState = false;

    PlayerData m_cache = null;

    Texture2D m_noPicturePortrait;

    public void RequestLoadPlayers()
    {
        // Set even while a request is running, so the pending reply notifies the listener once it
        // completes.
        m_notifyListeners = true;

        if (WaitingForSocial)
        {
            return;
        }

        if (m_cache != null)
        {
            // With a cache, listeners are notified synchronously, before this call returns.
            NotifyListeners();
        }
        else
        {
            m_cache = new PlayerData();
            // Both flags are raised before sending, so whichever reply comes first does not notify
            // early.
            m_errorState = false;

            m_waitingForTopPlayers = true;
            m_waitingForOurPlayer = true;

            SocialManager.Instance.RequestScores(1, SocialManager.ELeaderboardType.MULTIPLAYER);
            SocialManager.Instance.RequestPlayerScore(SocialManager.Instance.LocalPlayerId, SocialManager.ELeaderboardType.MULTIPLAYER);
        }
    }

    public void CancelLoadPlayers()
    {
        m_notifyListeners = false;
    }

    bool WaitingForSocial
    {
        get { return m_waitingForOurPlayer || m_waitingForTopPlayers; }
    }

    void OnEnable()
    {
        SocialManager.Instance.RequestScoresFinished += HandleScoresLoaded;
        SocialManager.Instance.PlayerScoreRequestFinished += HandleOurPlayerScoreLoaded;
        SocialManager.Instance.PlayerPictureLoaded += HandlePlayerPictureLoaded;
        
        if (m_noPicturePortrait == null)
        {
            m_noPicturePortrait = Resources.Load("Textures/genericavatar") as Texture2D;
        }
    }

    void OnDisable()
    {
        SocialManager.Instance.RequestScoresFinished -= HandleScoresLoaded;
        SocialManager.Instance.PlayerScoreRequestFinished -= HandleOurPlayerScoreLoaded;
        SocialManager.Instance.PlayerPictureLoaded -= HandlePlayerPictureLoaded;
    }

    void NotifyListeners()
    {
        // Fires only after both replies are in, and not after CancelLoadPlayers.
        if (m_notifyListeners && !WaitingForSocial && OnPlayersLoaded != null)
        {
            if (m_errorState)
            {
                OnPlayersLoaded(this, null);
            }
            else
            {
                OnPlayersLoaded(this, m_cache);
            }
        }
    }

    void HandleScoresLoaded(List<PlayerScore> scores)
    {
        if (!m_waitingForTopPlayers)
        {
            return;
        }

        // A failed reply drops the cache, so the other reply, when it arrives, also takes the
        // error path and a later request starts over.
        if (m_cache == null || scores == null)
        {
            m_cache = null;
            m_waitingForTopPlayers = false;

            m_errorState = true;
            NotifyListeners();
            return;
        }

        m_cache.TopPlayers = new List<LeaderboardsPlayer>();

        foreach (var entry in scores)
        {
            // Reusing the existing You object keeps it the same reference as the top-list entry
            // when the local score arrived first.
            if (m_cache.You != null && m_cache.You.PlayerId == entry.PlayerId)
            {
                m_cache.TopPlayers.Add(m_cache.You);
            }
            else
            {
                string animal_type;
                int color_index;
                entry.GetAnimal(out animal_type, out color_index);

                Debug.Log("##### Context: " + entry.Context + ", Animal: " + animal_type);

                m_cache.TopPlayers.Add(new LeaderboardsPlayer(
                    entry.PlayerId,
                    null,
                    entry.Name,
                    entry.Rank,
                    entry.Score,
                    animal_type));
            }
        }

        m_waitingForTopPlayers = false;
        NotifyListeners();

        // Pictures are requested after the notification; if rows do not exist yet,
        // AddPictureToCache keeps the texture on the cached player so the row gets it when
        // created.
        foreach (PlayerScore entry in scores)
        {
            if(entry != null)
            {
                SocialManager.Instance.LoadPlayerPicture(entry.PlayerId);
            }
        }
    }

    void AddPictureToCache(string playerId, Texture2D picture)
    {
        if (m_cache == null || m_cache.TopPlayers == null)
        {
            return;
        }
        LeaderboardsPlayer player = m_cache.TopPlayers.Find((LeaderboardsPlayer t) => { return t.PlayerId == playerId; });
        if (player == null)
        {
            return;
        }
        player.Photo = picture;
    }

    void HandleOurPlayerScoreLoaded(PlayerScore score)
    {
        if (!m_waitingForOurPlayer)
        {
            return;
        }

        // With no reply from the service, a zero-rank, zero-score entry is built from the local
        // player; it is null without an active animal, which takes the error path.
        if (score == null)
        {
            score = CreateLocalPlayerScore();
        }

        if (m_cache == null || score == null)
        {
            m_cache = null;
            m_waitingForOurPlayer = false;

            m_errorState = true;
            NotifyListeners();
            return;
        }

        bool isInTop = false;
        
        // When the top list arrived first and contains the local player, You points at that same
        // entry.
        if (m_cache != null && m_cache.TopPlayers != null)
        {
            foreach (var entry in m_cache.TopPlayers)
            {
                if (entry.PlayerId == score.PlayerId)
                {
                    m_cache.You = entry;
                    isInTop = true;
                    break;
                }
            }
        }

        if (!isInTop && m_cache != null)
        {
            string animal_type;
            int color_index;
            score.GetAnimal(out animal_type, out color_index);
            
            m_cache.You = new LeaderboardsPlayer(
                score.PlayerId,
                null,
                score.Name,
                score.Rank,
                score.Score,
                animal_type);
        }

        m_waitingForOurPlayer = false;
        NotifyListeners();
    }

    void HandlePlayerPictureLoaded(string playerId, Texture2D picture)
    {
        // A missing picture falls back to the generic avatar loaded in OnEnable.
        if (picture == null)
        {
            picture = m_noPicturePortrait;
        }

        if (!string.IsNullOrEmpty(playerId))
        {
            AddPictureToCache(playerId, picture);
        }

        if (OnPlayerPictureLoaded != null)
        {
            OnPlayerPictureLoaded(playerId, picture);
        }
    }

    PlayerScore CreateLocalPlayerScore()
    {
        // Context encodes the active animal type with its attachment and its colour option.
        return Player.Instance.ActiveAnimal == null ? null : new PlayerScore
        {
            PlayerId = SocialManager.Instance.LocalPlayerId,
            Name = SocialManager.Instance.LocalPlayerName,
            LeaderboardType = SocialManager.ELeaderboardType.MULTIPLAYER,
            Rank = 0,
            Score = 0,
            Context = GameUtils.EncodeAnimalToNumber(GameUtils.GetAnimalTypeWithAttachement(Player.Instance.ActiveAnimal), Player.Instance.ActiveAnimal.ColorOption.ColorOptionIndex)
        };
    }

    public class PlayerData
    {
        public List<LeaderboardsPlayer> TopPlayers;
        public LeaderboardsPlayer You;
    }
}

public class LeaderboardsPlayer
{
    public LeaderboardsPlayer() { }

    public LeaderboardsPlayer(string id, Texture2D photo, string name, int place, int score, string animal)
    {
        PlayerId = id;
        Photo = photo;
        Name = name;
        Place = place;
        Score = score;
        Animal = animal;
    }

    public string PlayerId { get; set; }
    public Texture2D Photo { get; set; }
    public string Name { get; set; }
    public int Place { get; set; }
    public int Score { get; set; }
    public string Animal { get; set; }
}
