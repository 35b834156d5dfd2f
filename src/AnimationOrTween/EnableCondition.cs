namespace AnimationOrTween
{
	/// <summary>
	/// What to do if the target game object is disabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
