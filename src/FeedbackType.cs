/// <summary>
/// Grades a timed action from Perfect through Good down to Bad.
/// </summary>
public enum FeedbackType
{
    Perfect,
    Good,
    ToEarly,
    ToLate,
    Bad
}
