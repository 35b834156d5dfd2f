/*
 * Contract for a multiplayer backend that registers the local player with an animal's type, colour
 * and body levels, refreshes a match and returns the opponent. Registering and refreshing each
 * have an in-progress flag, a bool-returning call and an event that carries a bool.
 */
using System;

namespace Multiplayer
{
    public interface IMultiplayerImplementation
    {
        event Action<bool> MatchRefreshed;
        event Action<bool> RegisterForMultiplayerFinished;

        string LocalPlayerId { get; }
        string LocalPlayerName { get; }
        bool IsRegisteredForMultiplayer { get; }
        bool IsRefreshingMatch { get; }
        bool IsRegisteringForMultiplayer { get; }
        bool RegisterForMultiplayer(string animalType, int colorIndex, int musclesLevel, int lungsLevel, int heartLevel, int bellyLevel, int buttocksLevel);
        Player GetOpponent();
        bool RefreshMatch();
    }
}
