/// <summary>
/// Three lesson kinds; a default-initialised value is Start.
/// </summary>
public enum LessonType
{
    Start,
    Jump,
    Boost
}
