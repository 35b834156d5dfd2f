// Scene builders for the debug screen and the balance and test tools (never loaded by the game; named after their controllers).
// GoogleGPGSTest's buttons live in OnGUI: the host's `click` presses them.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    static partial void RegisterTools()
    {
        Register("SimulationBatchScene", () => Root<SimulationBatchScene>());
        Register("SpeedTweakSim", () => Root<SpeedTweakSim>());
        Register("GoogleGPGSTest", () => Root<GoogleGPGSTest>());
        Register("DebugScreenController", () => LabelledButtons(Root<DebugScreenController>()));
        Register("RewardedAdsTestController", () => LabelledButtons(Root<RewardedAdsTestController>()));
        Register("SpeedTweak", () => Root<SpeedTweak>().m_animal = SpeedTweak.Animal.tiger);
        Register("EngineTweak", BuildEngineTweak);
        Register("HSLTextureConverter", () => Root<HSLTextureConverter>().m_texturesToConvert = new[] { "tiger0", "panda1" }
            .Select(name => (Texture2D)Resources.Load("AnimalTextures/" + name, typeof(Texture2D))).ToArray());
        Register("FloatAnimationTest", () => { Root<FloatAnimationTest>(); Root<FloatAnimation>(); });
        Register("HSLTester", () => Root<HSLTester>().m_hslTex = (Texture2D)Resources.Load("AnimalTextures/tiger0", typeof(Texture2D)));
        Register("SpringTest", BuildSpringTest);
    }

    /// <summary>Each button of the screen carries its caption label as a child, as the scene's buttons do.</summary>
    private static void LabelledButtons(Component screen)
    {
        foreach (FieldInfo field in screen.GetType().GetFields().Where(f => f.FieldType == typeof(ButtonBehavior)))
        {
            Transform button = Child(screen, field.Name, typeof(ButtonBehavior));
            Child(button, "Label", typeof(UILabel));
            field.SetValue(screen, button.GetComponent<ButtonBehavior>());
        }
    }

    /// <summary>
    /// The tool finds its two runners and the obstacle manager by name; obstacles are clones of a prefab with a model.
    /// The parameter slider (wired to nothing in the code) is driven with `send ParameterControl OnSliderChange`.
    /// </summary>
    private static void BuildEngineTweak()
    {
        Root<EngineTweak>();
        Root<MeshRenderer>("Player");
        Root<MeshRenderer>("Opponent");
        var obstacle = Prefab<BObstacle>("Obstacle");
        Child(obstacle, "ObstacleModel", typeof(MeshRenderer));
        Root<BObstaclesManager>("ObstaclesManager").m_obstaclePrefab = obstacle;
        var parameter = Root<ParameterControl>();
        parameter.m_text = "Obstacles";
        parameter.m_minValue = 1;
        parameter.m_maxValue = 5;
    }

    /// <summary>The spring pulls its own sphere to a target of its own (the scene's three spheres), shaking a third.</summary>
    private static void BuildSpringTest()
    {
        var test = Root<SpringTest>();
        test.m_springSpeedCurve = new AnimationCurve(new Keyframe(0f, 0.1f), new Keyframe(5f, 1f));
        test.m_target = Child(test, "Target");
        test.m_current = Child(test, "Current");
        test.m_shakeSphere = Child(test, "ShakeSphere");
        test.m_shakeRange = 1f;
        test.m_shakeSpeed = 5f;
    }

    private static Transform Child(Component parent, string name, params Type[] components)
    {
        var child = new GameObject(name, components);
        child.transform.parent = parent.transform;
        return child.transform;
    }
}
