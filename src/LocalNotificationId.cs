/// <summary>
/// Gives each local notification a fixed explicit number, so reordering members does not change any
/// id.
/// </summary>
public enum LocalNotificationId
{
    DailyRacingExpiration = 4,
    AnimalDelivery = 1,
    UpgradeDelivery = 8,
    FullMeat = 5,
    AnimalWentSleep = 2,
    InactiveFor1Day = 6,
    InactiveFor5Days = 7,
    BossFight = 3,
}
