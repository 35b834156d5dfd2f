/*
 * Tap-timing controller. An indicator swings left and right along a bar, driven by a sine of
 * elapsed time, while a centred sweet spot widens over maxPenaltyTime seconds. Each frame places
 * the indicator, works out its direction from the previous position, resizes the sweet spot, then
 * advances the clocks and clears the tap flag when the direction flips. OnTapDown scores one tap
 * per sweep by where the indicator sits relative to the sweet spot, then notifies every receiver.
 */
using UnityEngine;

public class TapTapWalkingControllerBehaviour : TapController
{
	public Transform Background;
	public Transform SweetSpot;
	public Transform Indicator;
	public TapTapControllerNotificationReceiver[] NotificationReceiver;

    public UILabel catwalkHint;
	public float maxPenaltyTime = 10f;
	public bool tutorialMode = true;
	
	enum ControllerState
	{
		MovingLeft,
		MovingRight
	}
	
	//tweakable parameters
	public float Speed = 1f;


	public float IndicatorPosition;
	public float SweetSpotWidth;

	ControllerState controllerState = ControllerState.MovingRight;
	bool wasTapped = false;

	//private fields
	float _sweetSpotWidth = 0.001f;
	float _catwalkScore = 0f;
	float _scoreCount = 0f;

	float t = 0f;
	float _sweetSpotGrowthTime = 0;

	//used for animation
	float prevValue;
	ControllerState prevState;

	//texture components
	public GUITexture BackgroundTexture;
	public GUITexture SweetSpotTexture;
	public GUITexture IndicatorTexture;

	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Order matters here. Direction is found from prevValue, which UpdateStates updates only
		// afterwards, so this frame is compared with the last one.
		SetIndicatorPosition(Mathf.Sin(t * Speed));
		SetControllerState();
		SetSweetSpotWidth();
		UpdateStates();
	}
	
	/// <summary>
	/// Positions run from -1 to 1, and the spot spans plus or minus _sweetSpotWidth. Past the spot
	/// in the travel direction is TooLate and before it is TooEarly, both scoring 0. Inside the
	/// spot, the score falls linearly from 1 at the centre; for example, p = 0.05 with width 0.1
	/// gives 0.5.
	/// </summary>
	float ProjectOnSweetSpot(float p, out TapTapControllerNotificationReceiver.NotificationType type)
	{

		float sweetSpotPosLeft = -_sweetSpotWidth;
		float sweetSpotPosRight = _sweetSpotWidth;
		float result = 0f;

		//tested too late
		if (	(p < sweetSpotPosLeft && controllerState == ControllerState.MovingLeft)
		    || 	(p > sweetSpotPosRight && controllerState == ControllerState.MovingRight))
		{
			type = TapTapControllerNotificationReceiver.NotificationType.TooLate;
			return 0f;
		}	
		
		//tested too early
		if (	(p > sweetSpotPosRight && controllerState == ControllerState.MovingLeft)
		    || 	(p < sweetSpotPosLeft && controllerState == ControllerState.MovingRight))
		{	
			type = TapTapControllerNotificationReceiver.NotificationType.TooEarly;
			result = 0f;
		}
		else //in sweet spot - calculate result
		{
			type = TapTapControllerNotificationReceiver.NotificationType.InSpot;
			result = 1f - Mathf.Abs(p) / _sweetSpotWidth;
		}

		return result;
	}

	void UpdateStates()
	{
		// A direction change starts a new sweep and allows one more tap.
		if(prevState != controllerState)
	 		ResetTapState();

		t += Time.deltaTime;
		_sweetSpotGrowthTime += Time.deltaTime;
		prevState = controllerState;
		prevValue = IndicatorPosition;
	}

	void SetControllerState()
	{
		if (prevValue > IndicatorPosition)
			controllerState = ControllerState.MovingLeft;
		else
			controllerState = ControllerState.MovingRight;
	}

	void ResetTapState()
	{
		wasTapped = false;
	}

	public void SetIndicatorPosition(float p)
	{
		p = Mathf.Clamp(p, -1f, 1f);
		IndicatorPosition = p;

		Rect backgroundRect = BackgroundTexture.GetScreenRect();
		Rect indicatorRect = IndicatorTexture.GetScreenRect();
		
		// Half the free bar width, as a fraction of screen width, scaled by p. For example, a 400
		// px bar, a 40 px indicator, an 800 px screen and p = 1 give x = 0.225.
		float x = (backgroundRect.width - indicatorRect.width) / Screen.width * p * 0.5f;
			
		Vector3 pos = Indicator.localPosition;
		pos.x = x;
		Indicator.localPosition = pos;
	}

	public void SetSweetSpotWidth()
	{
		SweetSpotWidth = Mathf.Clamp(SweetSpotWidth, 0.001f, 1f);
		// Mathf.Lerp clamps its factor, so the spot grows from 0.001 to SweetSpotWidth and then
		// stops. For example, a target of 0.2 after 5 of 10 seconds gives about 0.1.
		_sweetSpotWidth = Mathf.Lerp(0.001f, SweetSpotWidth, _sweetSpotGrowthTime * 1f / maxPenaltyTime);
		
		Rect backgroundRect = BackgroundTexture.GetScreenRect();			
		int screenWidth = (int)(backgroundRect.width * _sweetSpotWidth);

		Rect screenRect = SweetSpotTexture.GetScreenRect();
		
		screenRect.width = screenWidth;
		screenRect.height = backgroundRect.height;
		
		// Negative half sizes centre the inset on the texture's position.
		screenRect.x = - screenWidth / 2f;
		screenRect.y = - screenRect.height/2;
		
		SweetSpotTexture.pixelInset = screenRect;
	}


	public override void OnTapDown ()
	{
		float output = 0f;
		TapTapControllerNotificationReceiver.NotificationType notificationType = TapTapControllerNotificationReceiver.NotificationType.TooEarly;
		// A second tap in the same sweep is ignored.
		if (wasTapped)
		{
			return;
		}
		
		output = ProjectOnSweetSpot (IndicatorPosition, out notificationType);
		
		_catwalkScore += output;
		_scoreCount++;
		wasTapped = true;
		
		for (int i=0; i<NotificationReceiver.Length; ++i)
		{
			NotificationReceiver[i].Notify(notificationType, output);
		    if (notificationType == TapTapControllerNotificationReceiver.NotificationType.InSpot)
		    {
                catwalkHint.gameObject.SetActive(false);
		    }
		}
	}
	
	public override void OnTapUp ()
	{}
	
	public override void Enable ()
	{
		gameObject.SetActive(true);
		Background.gameObject.SetActive(true);
		SweetSpot.gameObject.SetActive (true);
		Indicator.gameObject.SetActive (true);

	    if (tutorialMode)
	    {
	        catwalkHint.gameObject.SetActive(true);
	    }
	}
	
	public override void Disable ()
	{
		gameObject.SetActive(false);
		Background.gameObject.SetActive(false);
		SweetSpot.gameObject.SetActive (false);
		Indicator.gameObject.SetActive (false);
	    catwalkHint.gameObject.SetActive(false);
	}
}
