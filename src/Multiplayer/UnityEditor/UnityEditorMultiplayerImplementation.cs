/*
 * Implements IMultiplayerImplementation for the Unity editor with a fixed local player and timers.
 * Registering and refreshing each start a one-second timer. When the timer fires, the callback
 * clears the busy flag, stores the result and raises RegisterForMultiplayerFinished or
 * MatchRefreshed. A refresh is accepted only after a successful registration and while no other
 * refresh runs, and every refresh produces the same opponent.
 */
using System;

namespace Multiplayer.UnityEditor
{
	public class UnityEditorMultiplayerImplementation : IMultiplayerImplementation
	{
        public event Action<bool> MatchRefreshed;
        public event Action<bool> RegisterForMultiplayerFinished;
		
		/// <summary>
		/// Fixed id and name reported for the local player.
		/// </summary>
		public string LocalPlayerId 
        { 
            get 
            { 
                return "1234"; 
            } 
        }
        
        public string LocalPlayerName 
        { 
            get 
            { 
                return "Local Tester"; 
            } 
        }
        
        public bool IsRegisteredForMultiplayer 
        { 
            get 
            { 
                return m_isRegisteredForMultiplayer; 
            } 
        }
        
        public bool IsRefreshingMatch 
        { 
            get 
            { 
                return m_isRefreshingMatch; 
            } 
        }
        
        public bool IsRegisteringForMultiplayer 
        { 
            get 
            { 
                return m_isRegisteringForMultiplayer; 
            } 
        }

        /// <summary>
        /// Rejects a call while a registration is pending. Otherwise it clears the opponent and
        /// resets all three flags, so the player counts as unregistered until the timer fires.
        /// </summary>
        public bool RegisterForMultiplayer(
            string animalType,
            int colorIndex,
            int musclesLevel,
            int lungsLevel,
            int heartLevel,
            int bellyLevel,
            int buttocksLevel)
        {
            if (IsRegisteringForMultiplayer)
            {
                return false;
            }

            m_opponent = null;
            m_isRefreshingMatch = false;
            m_isRegisteringForMultiplayer = true;
            m_isRegisteredForMultiplayer = false;

            // The "success" user data reaches the callback, which compares against it to decide
            // the result.
            Timer.Instance().StartTimer(1.0f, this.RegisteredForMultiplayer, "success");

            return true;
        }
        
        public Player GetOpponent()
        {
            return m_opponent;
        }
        
        /// <summary>
        /// Returns false while a refresh runs or before registration succeeded; GetOpponent returns
        /// null until the timer fires.
        /// </summary>
        public bool RefreshMatch()
        {
            if (this.IsRefreshingMatch || !this.IsRegisteredForMultiplayer)
            {
                return false;
            }
            
            m_opponent = null;
            m_isRefreshingMatch = true;

            Timer.Instance().StartTimer(1.0f, this.RefreshedMatch, "success");

            return true;
        }

        /// <summary>
        /// Creates the opponent with id "1" and animal "dogv2" on every refresh. userData must be a
        /// string for the cast, and the match counts as refreshed only when it is "success".
        /// </summary>
        private void RefreshedMatch(object userData)
        {
			UnityEngine.Debug.Log("UnityEditorMultiplayerImplementation.RefreshedMatch");
            m_isRefreshingMatch = false;
			m_opponent = new Player();
			m_opponent.PlayerId = "1";
			m_opponent.PlayerName = "Test Opponent";
			m_opponent.AnimalType = "dogv2";
			m_opponent.ColorIndex = 1;
			
            if (MatchRefreshed != null)
            {
                MatchRefreshed((string)userData == "success");
            }
        }

        /// <summary>
        /// The busy flag is cleared before listeners run, so a handler can call RefreshMatch
        /// straight away.
        /// </summary>
        private void RegisteredForMultiplayer(object userData)
        {
            UnityEngine.Debug.Log("UnityEditorMultiplayerImplementation.RegisteredForMultiplayer");
            bool success = (string)userData == "success";
            m_isRegisteringForMultiplayer = false;
            m_isRegisteredForMultiplayer = success;

            if(RegisterForMultiplayerFinished != null)
            {
                RegisterForMultiplayerFinished(success);
            }
        }
        
		/// <summary>
		/// Only the two request methods and their timer callbacks change these flags.
		/// </summary>
		private bool m_isRegisteredForMultiplayer = false;
        private bool m_isRefreshingMatch = false;
        private bool m_isRegisteringForMultiplayer = false;

		Player m_opponent;
	}
}
