/*
 * Drives a computer-controlled racer that walks the spawner's opponent obstacles and judges each
 * fence jump itself instead of waiting for input.
 */
using UnityEngine;
using System.Collections;

public class CPUAnimal : RacingAnimalController
{
	public float DesiredJumpHeight;
	
	#region Unity methods
	public CPUAnimal () {}
	#endregion
	
	protected override IEnumerator GetObstaclesEnumerator ()
	{
		return m_obstacleSpawner.OpponentObstacles.GetEnumerator();
	}
	
	protected override void FenceHitLogic (TrackObstacle trackObstacle)
	{
		// The score measures the obstacle against the fixed DesiredJumpHeight, and that same score
		// drives both the slowdown and the jump event.
		float score = trackObstacle.Score(DesiredJumpHeight);
		
		SlowDownOnFence(score, trackObstacle);
		
		JumpArgs jumpArgs = new JumpArgs();
		jumpArgs.score = score;
		
		OnJump(this, jumpArgs);
	}
	
	protected override void OnJump (object sender, RacingAnimalController.JumpArgs args)
	{
		base.OnJump(sender, args);
	}
	
	protected override void OnFenceCollide(object sender, FeedbackType feedbackType)
	{
		base.OnFenceCollide(sender, feedbackType);
	}
}
