/// <summary>
/// Purchase kinds: fuel, animals, upgrades, and delivery variants of the latter two.
/// </summary>
public enum PurchaseType
{
    Fuel,
    Animal,
    DeliveryAnimal,
    Upgrade,
    DeliveryUpgrade,
}
