/// <summary>
/// Static easing functions where t runs from 0 to 1, start is the initial value and end is the
/// total change added to it.
/// </summary>
public class AnimationCurves
{
    public delegate float CurveDelegate(float t, float start, float end);

    public static float CubicEaseInOut(float t, float start, float end)
    {
        if (t <= 0)
        {
            return start;
        }
        if (t >= 1)
        {
            return start + end;
        }
        
        // Example: t=0.25, start=0, end=10 gives t=0.5, then 5*0.125 = 0.625.
        t *= 2;
        if (t < 1)
        {
            return end / 2 * t * t * t + start;
        }
        
        t -= 2;
        return end / 2 * (t * t * t + 2) + start;
    }

    public static float CubicEaseOut(float t, float start, float end)
    {
        return -end * t * (t - 2) + start;
    }
}
