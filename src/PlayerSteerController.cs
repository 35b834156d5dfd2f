/*
 * Wires the boost and jump buttons to the racing animal controller and hides the boost button once
 * the boost ends.
 */
using UnityEngine;

public class PlayerSteerController : MonoBehaviour
{
	public RacingAnimalController m_racingAnimalController;
	
	public ButtonBehavior m_boostButton;
	public ButtonBehavior m_jumpButton;

	const float m_maxDeltaDeviation = 45f;
	const float m_minSwipeScreenLength = .1f;
	
	private bool m_canBeSwipe;
	private Vector2 m_swipeStartPos;
	private ObstacleSpawner.ObstacleLocation m_lastLocation;
	
	private bool m_swipeShown;
	
	/// <summary>
	/// Button handlers are attached once for the object's lifetime, while BoostFinished is attached
	/// and detached with the enabled state.
	/// </summary>
	void Awake()
	{
		m_boostButton.Pressed += HandleBoostButtonClicked;
		m_jumpButton.Pressed += HandleJumpButtonClicked;
	}
	
	void OnEnable()
	{
		m_racingAnimalController.BoostFinished += HandleBoostFinished;
	}
	
	void OnDisable()
	{
		m_racingAnimalController.BoostFinished -= HandleBoostFinished;
	}
	
	void HandleBoostFinished (object sender)
	{
		m_boostButton.gameObject.SetActive(false);
	}
	
	void HandleJumpButtonClicked (object sender)
	{
		m_racingAnimalController.Jump();
	}
	
	void HandleBoostButtonClicked (object sender)
	{
		m_racingAnimalController.UseBoost();
	}
}
