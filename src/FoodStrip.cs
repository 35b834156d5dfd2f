/*
 * Plays a food strip's decrease animation or destroys the strip.
 */
using UnityEngine;

public class FoodStrip : MonoBehaviour 
{
	public void PlayDecreasing()
	{
		animation.Play("DecFoodStripAnim");
	}
	
	public void DestroyFoodStrip()
	{
		Destroy(gameObject);
	}
}
