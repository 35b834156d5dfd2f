/// <summary>
/// The numbers are the 1-based difficulty levels shown on the map (map-diff-N); None is unset.
/// </summary>
public enum Difficulty
{
    None = 0,
    Easy = 1,
    Medium = 2,
    Hard = 3,
    Impossible = 4
}
