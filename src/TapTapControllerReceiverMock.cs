/*
 * Shows tap-timing feedback in a GUIText: early and late taps print fixed words, and on-time taps
 * print a grade from the score.
 */
using UnityEngine;

public class TapTapControllerReceiverMock : TapTapControllerNotificationReceiver 
{
	
	public GUIText TextOutput;

	void Start () 
	{	
	}
	
	void Update () 
	{		
	}

	public override void Notify (NotificationType type, float score) 
	{		
		switch (type) 
		{
			case NotificationType.TooEarly:
				TextOutput.text = "Too early";
			break;

			case NotificationType.TooLate:
				TextOutput.text = "Too late";
			break;

			case NotificationType.InSpot:
				TextOutput.text = GetScoreDescription(score);
			break;
		}		
	}

	string GetScoreDescription (float score)
	{
		string description = string.Empty;

		// Bands are (0, 0.5) good, [0.5, 0.9) very good, and 0.9 and above perfect; for example,
		// 0.7 is very good, and a score of 0 or below leaves the text empty.
		if (score > 0f && score < 0.5)
			description = "good";
		else if (score >= 0.5f && score < 0.9f)
			description = "very good";
		else if (score >= 0.9f)
			description = "perfect";
			
		return description;
	}
}
