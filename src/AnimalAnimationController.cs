/*
 * Plays clips on the AnimalView's Animation component and returns it to a looping Idle. A one-shot
 * clip starts a named coroutine that cross-fades back to Idle after 90% of the clip's length. A
 * looping clip stays until ReturnToIdleAnimation is called. Initialize must run first, because
 * every method reads m_animalView.
 */
using System;
using System.Collections;
using UnityEngine;

using Random = UnityEngine.Random;

public class AnimalAnimationController : MonoBehaviour {
	struct WaitForAnimationParams {
		public AnimationEndedDelegate callback;
		public float time;

		public
		WaitForAnimationParams( AnimationEndedDelegate callbackValue, float timeValue ) {
			callback = callbackValue;
			time = timeValue;
		}
	}

	delegate void AnimationEndedDelegate();

	#region Member variables
	AnimalView m_animalView;
	bool m_isLooping;
	#endregion

	public
	void Initialize( AnimalView animalView ) {
		m_animalView = animalView;
		m_animalView.PlayAnimation( AnimalViewLite.AnimalAnimationType.Idle, false );
	}

	public
	void PlayAnimation( string clipName, bool isLooping ) {
		if ( !m_animalView.AnimalAnimation.IsPlaying( clipName ) ) {
			// Stops any pending return to Idle so an earlier one-shot's timer cannot cut this clip
			// short. Stopping by name works because the coroutine is always started by name.
			StopCoroutine( "WaitForAnimation" );
			m_isLooping = isLooping;
			m_animalView.AnimalAnimation.CrossFade( clipName );
			m_animalView.AnimalAnimation.wrapMode = isLooping ? WrapMode.Loop : WrapMode.Once;

			if ( !isLooping ) {
				// For example, a 2-second clip starts fading to Idle at 1.8 seconds, so the
				// cross-fade overlaps the clip's end.
				StartCoroutine( "WaitForAnimation", new WaitForAnimationParams( ContinueIdleAnimationCallback, m_animalView.AnimalAnimation.GetClip( clipName ).length * 0.9f ) );
			}
		}
	}

	public
	void PlayAnimation( string clipName ) {
		// While a looping clip is active, this overload does nothing, so idle specials cannot
		// interrupt a loop.
		if ( !m_isLooping && !m_animalView.AnimalAnimation.IsPlaying( clipName ) ) {
			StopCoroutine( "WaitForAnimation" );
			m_animalView.AnimalAnimation.CrossFade( clipName );
			StartCoroutine( "WaitForAnimation", new WaitForAnimationParams( ContinueIdleAnimationCallback, m_animalView.AnimalAnimation.GetClip( clipName ).length * 0.9f ) );
		}
	}

	public
	void ReturnToIdleAnimation() {
		// Acts only when a loop is active; one-shot clips already return to Idle through their
		// coroutine.
		if ( m_isLooping ) {
			m_isLooping = false;
			ContinueIdleAnimationCallback();
		}
	}

	IEnumerator WaitForAnimation( WaitForAnimationParams args ) {
		var timeBase = Time.time;
		while ( Time.time - timeBase < args.time ) {
			yield return null;
		}

		args.callback();
	}

	void ContinueIdleAnimationCallback() {
		m_animalView.AnimalAnimation.CrossFade( "Idle" );
		m_animalView.AnimalAnimation.wrapMode = WrapMode.Loop;
	}
}
