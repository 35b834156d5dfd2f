// Stand-in for UnityEngine (engine not available here): the UnityEngine.SocialPlatforms interfaces the game's
// social code holds (only the members it reads), and the UnityEngine.EventSystems namespace it imports.
namespace UnityEngine.SocialPlatforms
{
    public interface IAchievement
    {
        string id { get; set; }
        bool completed { get; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Placeholder so that `using UnityEngine.EventSystems;` binds; the game uses nothing from it.</summary>
    public static class EventSystemsNamespace
    {
    }
}
