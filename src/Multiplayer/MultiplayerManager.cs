using System;
using UnityEngine;

namespace Multiplayer
{
	public class MultiplayerManager : MonoBehaviour
	{
		private static MultiplayerManager m_instance;
		
		public event Action<bool> MatchRefreshed;
		public event Action MatchRefreshStarted;

		public event Action<bool> RegisterForMultiplayerFinished;
		public event Action RegisterForMultiplayerStarted;

		private IMultiplayerImplementation m_impl;
		
		public string LocalPlayerName { get { return m_impl.LocalPlayerName; } }

		/// <summary>
		/// Gets the opponent player (if multiplayer has a fight).
		/// </summary>
		/// <returns>The opponent if it is available, null if no fight is started.</returns>
		public Player GetOpponent()
		{
			return m_impl.GetOpponent();
		}

		/// <summary>
		/// Returns true if multiplayer is refreshing match.
		/// </summary>
		public bool IsRefreshingMatch { get { return m_impl.IsRefreshingMatch; } }

		/// <summary>
		/// Returns true if user is registered for multiplayer.
		/// </summary>
		public bool IsRegisteredForMultiplayer { get { return m_impl.IsRegisteredForMultiplayer; } }

		/// <summary>
		/// Returns true if multiplayer is registering the user for multiplayer (it is in progress).
		/// </summary>
		public bool IsRegisteringForMultiplayer { get { return m_impl.IsRegisteringForMultiplayer; } }
		
		public static MultiplayerManager Instance()
		{
			if (m_instance == null)
			{	
				GameObject managerObj = new GameObject("MultiplayerManager", new Type[] { typeof(MultiplayerManager) });
			
				DontDestroyOnLoad(managerObj);
				m_instance = managerObj.GetComponent<MultiplayerManager>();
				m_instance.Initialize();
			}
			
			return m_instance;
		}
		
		public bool RegisterForMultiplayer(string animalType, int colorIndex, int musclesLevel, int lungsLevel, int heartLevel, int bellyLevel, int buttocksLevel)
		{
			bool result = m_impl.RegisterForMultiplayer(animalType, colorIndex, musclesLevel, lungsLevel, heartLevel, bellyLevel, buttocksLevel);
			
			if (result && RegisterForMultiplayerStarted != null)
			{
				RegisterForMultiplayerStarted();
			}

			return result;
		}
		
		public bool RefreshMatchData()
		{
			bool result = m_impl.RefreshMatch();
			
			if (result && MatchRefreshStarted != null)
			{
				MatchRefreshStarted();
			}

			return result;
		}

		void Initialize()
		{
			m_impl = MultiplayerImplementationFactory.Create();

			// Match refreshes.
			m_impl.MatchRefreshed += HandleMatchRefreshed;

			// Multiplayer registration.
			m_impl.RegisterForMultiplayerFinished += HandleRegisterForMultiplayerFinished;
		}

		private void HandleMatchRefreshed(bool success)
		{
			if (MatchRefreshed != null)
			{
				MatchRefreshed(success);
			}
		}

		private void HandleRegisterForMultiplayerFinished(bool success)
		{
			if (RegisterForMultiplayerFinished != null)
			{
				RegisterForMultiplayerFinished(success);
			}
		}
	}
}
