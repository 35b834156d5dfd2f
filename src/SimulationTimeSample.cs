/*
 * Records one sample of a simulated race and formats it as a semicolon-separated row.
 */
using UnityEngine;

public class SimulationTimeSample
{
	public SimulationTimeSample(float raceTime,
	                            float speed,
	                            float distance,
	                            float curvePosition,
	                            bool isBoost,
	                            int obstacle)
	{
		RaceTime = raceTime;
		Speed = speed;
		Distance = distance;
		CurvePosition = curvePosition;
		IsBoost = isBoost;
		// An obstacle index of -1 means the sample has no obstacle; GetAsString leaves that field
		// empty.
		Obstacle = obstacle;
	}

	public float RaceTime { get; set; }
	public float Speed { get; set; }
	public float Distance { get; set; }
	public float CurvePosition { get; set; }
	public bool IsBoost { get; set; }
	public int Obstacle { get; set; }

	public string GetAsString()
	{
		// Time, curve position, speed and distance get three decimals, and a false boost or
		// obstacle -1 gives an empty field. For example, time 1.5, no boost, curve 0.25, speed 3,
		// distance 4 and obstacle -1 give "1.500; ; 0.250; 3.000; 4.000; ".
		return string.Format("{0:0.000}; {1}; {2:0.000}; {3:0.000}; {4:0.000}; {5}",
		                     RaceTime,
		                     IsBoost ? "1" : string.Empty,
		                     CurvePosition,
		                     Speed,
		                     Distance,
		                     Obstacle == -1 ? string.Empty : Obstacle.ToString());
	}
}
