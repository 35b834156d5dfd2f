namespace AnimationOrTween
{
	/// <summary>
	/// Whether the object should be disabled after the tween is done and the direction matches.
	/// </summary>

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
