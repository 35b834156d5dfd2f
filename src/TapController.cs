/*
 * Contract for tap receivers: press, release, enable and disable.
 */
using UnityEngine;

public abstract class TapController : MonoBehaviour 
{
	
	public abstract void OnTapDown();
	
	public abstract void OnTapUp();
	
	public abstract void Disable();
	
	public abstract void Enable();
}
