/// <summary>
/// Marks a runner as the player's or the opponent's.
/// </summary>
public enum BAnimalType
{
    Player,
    Opponent
}
