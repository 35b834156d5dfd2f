/// <summary>
/// Picks a colour channel, numbered 0 to 3 in R, G, B, A order.
/// </summary>
public enum MaskChannelSource
{
    R       = 0,
    G       = 1,
    B       = 2,
    A       = 3
}
