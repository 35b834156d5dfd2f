/*
 * Counts down a random timer each frame and asks the animation controller to play "IdleSpecial1".
 * The first play comes 4–8 seconds after Initialize, and later ones every 8–12 seconds.
 */
using UnityEngine;

public class IdleAnimalController : MonoBehaviour {
	#region Member Variables
	public AnimalAnimationController m_animationController = null;

	float m_specialIdleCooldown;
	#endregion

	public
	void Initialize( AnimalView animalView ) {
		m_specialIdleCooldown = Random.Range( 4.0f, 8.0f );
		m_animationController.Initialize( animalView );
	}

	void Update() {
		m_specialIdleCooldown -= Time.deltaTime;

		if ( m_specialIdleCooldown <= 0.0f ) {
			m_specialIdleCooldown = Random.Range( 8.0f, 12.0f );
			// The cooldown resets even when a looping clip makes the controller ignore this
			// request.
			m_animationController.PlayAnimation( "IdleSpecial1" );
		}
	}
}
