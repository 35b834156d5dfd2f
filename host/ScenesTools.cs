// Scene builders for the debug screen and the balance and test tools (never loaded by the game; named after their controllers).
using System;
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterTools()
    {
        foreach (Type tool in new[]
        {
            typeof(DebugScreenController), typeof(SimulationBatchScene), typeof(EngineTweak), typeof(SpeedTweak),
            typeof(SpeedTweakSim), typeof(GoogleGPGSTest), typeof(RewardedAdsTestController), typeof(HSLTester),
            typeof(HSLTextureConverter), typeof(FloatAnimationTest), typeof(SpringTest),
        })
        {
            Type type = tool;
            Register(type.Name, () => s_built.AddRange(HostRuntime.CreateSceneObject(type.Name, type).GetComponents<Component>()));
        }
    }
}
