/// <summary>
/// Names the engine properties, from speeds and gearbox to boost bonuses and a nerf factor.
/// </summary>
public enum EnginePropertyType
{
    Acc,
    Speed,
    StartSpeed,
    Gearbox,
    BoostTime,
    BoostAccBonus,
    BoostSpeedBonus,
    NerfFactor
}
