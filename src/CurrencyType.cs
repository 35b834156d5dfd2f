/// <summary>
/// Soft and Hard are other names of Money and Premium.
/// </summary>
public enum CurrencyType
{
    Money,
    Premium,
    Soft = Money,
    Hard = Premium
}
