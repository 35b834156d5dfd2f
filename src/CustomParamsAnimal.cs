/*
 * Animal whose engine parameters are fixed at construction rather than derived from upgrades, so
 * its stats and rating come from those stored values.
 */
using UnityEngine;

public class CustomParamsAnimal : Animal
{
    private EngineParameters m_engineParameters;

    public CustomParamsAnimal(string animalType, int colorOption, EngineParameters engineParameters)
        : base(animalType)
    {
        m_engineParameters = engineParameters;
        ColorOption = new ColorOption(animalType, colorOption);
    }

    /// <summary>
    /// Left empty, so no level-0 upgrades are added.
    /// </summary>
    protected override void InitializeUpgrades()
    {
    }

    public override float GetStatValue(EnginePropertyType enginePropertyType)
    {
        switch (enginePropertyType)
        {
            case EnginePropertyType.Acc: return m_engineParameters.AParam;
            case EnginePropertyType.Speed: return m_engineParameters.VParam;
            case EnginePropertyType.BoostAccBonus: return m_engineParameters.BoostAccBonus;
            case EnginePropertyType.BoostSpeedBonus: return m_engineParameters.BoostSpeedBonus;
            case EnginePropertyType.BoostTime: return m_engineParameters.BoostTime;
            default:
                return 0; // NOTE: this function should only be used for engine properties
        }
    }

    /// <summary>
    /// Returns the stored object itself, so NerfFactor comes from it even though GetStatValue
    /// answers 0 for that property.
    /// </summary>
    public override EngineParameters GetEngineParameters()
    {
        return m_engineParameters;
    }
}
