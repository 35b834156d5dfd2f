/*
 * Drives one racing animal along a track: an engine object supplies speed, Update turns that speed
 * into distance and a world position, and the animal's view is posed, animated and made to play
 * sounds from this controller's state. Initialize must run before the race, because it sets the
 * view, track and engine and picks the player or opponent obstacle list. StartRunning switches to
 * the running state, and Rest switches to resting. While running, reaching each obstacle's track
 * distance hands that obstacle to the subclass through FenceHitLogic, and the outcome feeds back
 * into the engine's speed through SlowDownOnFence. Jumps, spins and the dizzy effect run as
 * coroutines that write fields UpdatePosition reads every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class RacingAnimalController : MonoBehaviour
{
	private enum State
	{
		Preparing,
		Runnig,
		Resting
	}

	public class JumpArgs
	{
		public float score;

		public bool goingUp;
	}

	/// <summary>
	/// Distances, in track units at the current speed, at which a jump crosses a given height on
	/// the way up (Before) and on the way down (After).
	/// </summary>
	public struct LengthPair
	{
		public float Before;

		public float After;
	}

	private class SpinCoroutineArgs
	{
		public float TotalAngle { get; set; }

		public float RotateDuration { get; set; }

		public AnimationCurves.CurveDelegate CurveMethod { get; set; }

		public SpinCoroutineArgs(float totalAngle, float rotateDuration, AnimationCurves.CurveDelegate curveMethod)
		{
			TotalAngle = totalAngle;
			RotateDuration = rotateDuration;
			CurveMethod = curveMethod;
		}
	}

	public AnimationCurve m_jumpYawAngleCurveRising;

	public AnimationCurve m_jumpYawAngleCurveFalling;

	public ObstacleSpawner m_obstacleSpawner;

	private State m_state;

	private IAnimalEngine m_engine;

	private AnimalView m_animalView;

	private Track m_track;

	private float m_speed;

	private bool m_isPlayer;

	private float m_maxJumpHeight;

	private float m_maxJumpHeightTime;

	private bool m_isJumping;

	private float m_jumpHeight;

	private float m_jumpYawAngle;

	private bool m_goingUp;

	private bool m_freezed;

	private bool m_isStartFaulted;

	private float m_faultRotationAngle;

	private float m_faultRotationAngleVelocity;

	private float m_totalRubberDistance;

	private float m_totalDistance;

	private float m_deltaY;

	private List<ObstacleSpawner.ObstacleLocation> m_listOfObstacles;

	private int m_obstacleIndex;

	private bool debug_stopRacing;

	private float debug_raceTime;

	private static readonly float InitialJumpSpeed = 3.14f;

	private static readonly float Gravity = -9.81f;

	/// <summary>
	/// Null once every obstacle in the list has been passed, so callers treat null as "no obstacles
	/// left".
	/// </summary>
	private ObstacleSpawner.ObstacleLocation m_currentObstacle
	{
		get
		{
			if (m_obstacleIndex < m_listOfObstacles.Count)
			{
				return m_listOfObstacles[m_obstacleIndex];
			}
			return null;
		}
	}

	public float Distance { get; set; }

	public float Speed
	{
		get
		{
			return m_speed;
		}
	}

	public bool IsJumping
	{
		get
		{
			return m_isJumping;
		}
	}

	public float JumpHeight
	{
		get
		{
			return m_jumpHeight;
		}
	}

	public float MaxJumpHeightTime
	{
		get
		{
			return m_maxJumpHeightTime;
		}
	}

	public float MaxJumpHeight
	{
		get
		{
			return m_maxJumpHeight;
		}
	}

	public ObstacleSpawner.ObstacleLocation CurrentObstacleLocation
	{
		get
		{
			return m_currentObstacle;
		}
	}

	public List<ObstacleSpawner.ObstacleLocation> ListOfObstacles
	{
		get
		{
			return m_listOfObstacles;
		}
	}

	public TrackObstacle CurrentObstacle
	{
		get
		{
			if (m_currentObstacle == null)
			{
				return null;
			}
			return m_currentObstacle.obstacleObject.GetComponent<TrackObstacle>();
		}
	}

	public AnimalView AnimalView
	{
		get
		{
			return m_animalView;
		}
	}

	public bool IsGoingUp
	{
		get
		{
			return m_goingUp;
		}
	}

	public bool IsUsingBoost
	{
		get
		{
			return m_engine.IsBoostActive;
		}
	}

	/// <summary>
	/// Remaining track distance to the next obstacle, for example 50 - 42 = 8, or null when none
	/// remain.
	/// </summary>
	public float? DistanceToNextObstacle
	{
		get
		{
			if (m_currentObstacle == null)
			{
				return null;
			}
			return m_currentObstacle.trackDistance - Distance;
		}
	}

	protected IAnimalEngine Engine
	{
		get
		{
			return m_engine;
		}
	}

	public event EventHandler JumpStarted;

	public event EventHandler JumpFinished;

	public event EventHandler BoostStarted;

	public event EventHandler BoostFinished;

	public event EventHandler FenceCollided;

	public event EventHandler StartBonusFinished;

	public event EventHandler<JumpArgs> Jumped;

	protected abstract IEnumerator GetObstaclesEnumerator();

	/// <summary>
	/// Sets the run animation speed to 0 whichever way it is called; while running, Update sets it
	/// again on the next unfrozen frame.
	/// </summary>
	public void Freeze(bool freeze)
	{
		m_freezed = freeze;
		m_animalView.SetRunAnimationSpeed(0f);
	}

	private void Awake()
	{
		m_state = State.Preparing;
		CalculateMaxJumpHeight();
	}

	protected virtual void OnJump(object sender, JumpArgs args)
	{
		if (this.Jumped != null)
		{
			this.Jumped(sender, args);
		}
	}

	/// <summary>
	/// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step, so the engine advances at
	/// the physics rate while Update only reads its speed.
	/// </summary>
	private void FixedUpdate()
	{
		if (!m_freezed)
		{
			float deltaTime = Time.deltaTime;
			if (m_state == State.Runnig && !debug_stopRacing)
			{
				m_engine.UpdateEngine(deltaTime);
				debug_raceTime += deltaTime;
			}
		}
	}

	private void Update()
	{
		if (m_freezed)
		{
			return;
		}
		// Holding Q pauses both engine updates and movement.
		debug_stopRacing = Input.GetKey(KeyCode.Q);
		if (m_state == State.Runnig && !debug_stopRacing)
		{
			m_speed = m_engine.GetCurrentSpeed();
			UpdatePosition();
			CalculateFence();
			m_animalView.SetRunAnimationSpeed(GetRunAnimSpeed());
		}
		else if (m_state == State.Resting && !debug_stopRacing)
		{
			// While resting, speed decays by 5% of its value each frame, for example 10 to 9.5 to
			// 9.025, until it reaches 0.25, after which the Sad animation is requested every
			// frame.
			if (m_speed > 0.25f)
			{
				m_speed = Mathf.Lerp(m_speed, 0f, 0.05f);
				UpdatePosition();
			}
			else
			{
				m_animalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.Sad);
			}
		}
		// Jump and boost keys are read in every state, including before the start, but only for
		// the player's animal.
		if (Input.GetKeyDown(KeyCode.UpArrow) && m_isPlayer)
		{
			Jump();
		}
		if (Input.GetKeyDown(KeyCode.Space) && m_isPlayer)
		{
			UseBoost();
		}
	}

	/// <summary>
	/// The order matters: InitEngine reads the view's Animal and m_isPlayer, and Restart needs
	/// m_track and m_isPlayer. m_obstacleSpawner must already be assigned.
	/// </summary>
	public void Initialize(AnimalView animalView, Track track, bool isPlayer)
	{
		m_animalView = animalView;
		m_track = track;
		m_isPlayer = isPlayer;
		InitEngine();
		m_listOfObstacles = (isPlayer ? m_obstacleSpawner.PlayerObstacles : m_obstacleSpawner.OpponentObstacles);
		m_obstacleIndex = 0;
		Restart();
	}

	public void StartRunning(float rubberDistance, float rubberStartSpeed, float rubberEndSpeed, bool shouldRotate, float rubberPullValue)
	{
		// The pull value can be negative, so the animal starts behind zero, while its magnitude
		// lengthens the bonus stretch; for example, a distance of 10 and a pull of -2 give
		// Distance -2 and a total of 12.
		Distance = rubberPullValue;
		if (shouldRotate)
		{
			m_isStartFaulted = true;
			m_animalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.StartFast);
			m_animalView.PlayFailStartDust(true);
		}
		else
		{
			m_animalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.RunSuperFast);
		}
		m_totalRubberDistance = rubberDistance + Mathf.Abs(rubberPullValue);
		m_state = State.Runnig;
		m_engine.StartWithBonus(rubberStartSpeed, rubberEndSpeed, rubberDistance, Mathf.Abs(rubberPullValue));
		m_animalView.PlayDustParticles(true);
	}

	public void PrepareToStart()
	{
		m_animalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.StartSlow);
	}

	public void Rest()
	{
		m_state = State.Resting;
	}

	public void Spin()
	{
		m_animalView.AnimalAnimation.CrossFade("StartFast");
		m_animalView.AnimalAnimation["StartFast"].speed = 3f;
		m_animalView.PlayFailStartDust(true);
		// 720 degrees become 4π radians, since UpdatePosition converts m_faultRotationAngle back
		// to degrees; the coroutine is started by name so it can receive one argument.
		StartCoroutine("SpinCoroutine", new SpinCoroutineArgs(720f * ((float)Math.PI / 180f), 0.7f, AnimationCurves.CubicEaseOut));
	}

	public void Dizzy()
	{
		m_animalView.ShowDizzy(true);
		StartCoroutine("HideDizzyDelayedCoroutine");
	}

	/// <summary>
	/// Starting a jump cancels an active boost. The height is recomputed from zero by
	/// JumpCoroutine, which is restarted by name.
	/// </summary>
	public void Jump()
	{
		if (!IsJumping)
		{
			if (m_engine.IsBoostActive)
			{
				DeactivateBoost();
			}
			m_isJumping = true;
			m_animalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.RunSuperFast);
			m_animalView.PlaySound(AnimalView.AnimalSoundType.Jump1);
			Vector3 position = base.transform.position;
			position.y = 0f;
			base.transform.position = position;
			StopCoroutine("JumpCoroutine");
			StartCoroutine("JumpCoroutine");
			if (this.JumpStarted != null)
			{
				this.JumpStarted(this);
			}
			AudioManager.Sounds.Jump.Play();
		}
	}

	public void UseBoost()
	{
		if (m_engine.CanUseBoost)
		{
			m_engine.UseBoost();
			if (m_isPlayer)
			{
				RaceSummaryInputData.m_usedBoost = true;
			}
		}
	}

	public void Restart()
	{
		m_obstacleIndex = 0;
		if (m_isPlayer)
		{
			m_animalView.transform.position = m_track.PlayerStartPosition;
		}
		else
		{
			m_animalView.transform.position = m_track.OpponentStartPosition;
		}
	}

	public IAnimalEngine GetEngine()
	{
		return m_engine;
	}

	/// <summary>
	/// Handles at most one obstacle per frame; the index advances only after the subclass has
	/// handled the obstacle it reached.
	/// </summary>
	private void CalculateFence()
	{
		if (m_currentObstacle != null && Distance >= m_currentObstacle.trackDistance)
		{
			FenceHitLogic(m_currentObstacle.obstacleObject.GetComponent<TrackObstacle>());
			m_obstacleIndex++;
		}
	}

	protected abstract void FenceHitLogic(TrackObstacle trackObstacle);

	private void DeactivateBoost()
	{
		m_engine.StopBoost();
	}

	private void UpdateRubberBonus()
	{
	}

	/// <summary>
	/// While boosting, any collision ends the boost and triggers a spin and dizziness; without a
	/// boost, only Bad feedback makes the animal dizzy.
	/// </summary>
	protected virtual void OnFenceCollide(object sender, FeedbackType feedbackType)
	{
		if (this.FenceCollided != null)
		{
			this.FenceCollided(this);
		}
		if (m_engine.IsBoostActive)
		{
			DeactivateBoost();
			Spin();
			Dizzy();
		}
		else if (feedbackType == FeedbackType.Bad)
		{
			Dizzy();
		}
	}

	/// <summary>
	/// Peak time v/|g| = 3.14/9.81 ≈ 0.32 s, and peak height v²/(2|g|) ≈ 0.50.
	/// </summary>
	private void CalculateMaxJumpHeight()
	{
		m_maxJumpHeightTime = Mathf.Abs(InitialJumpSpeed / Gravity);
		m_maxJumpHeight = Mathf.Abs(InitialJumpSpeed * InitialJumpSpeed / (2f * Gravity));
	}

	/// <summary>
	/// Converts distance to time at the current speed and applies h = v·t + g·t²/2, clamped at
	/// ground level.
	/// </summary>
	public float JumpHeightAtDistance(float distance)
	{
		float time = distance / Speed;
		float val = InitialJumpSpeed * time + 0.5f * Gravity * time * time;
		return Mathf.Max(val, 0f);
	}

	public LengthPair LengthToJumpHeight(float height)
	{
		// At height 0 the root is 3.14, giving times 0 and about 0.64 s. Abs keeps the root real
		// for heights above the peak of about 0.50, for example 0.6, which gives a root of about
		// 1.38.
		float root = Mathf.Sqrt(Mathf.Abs(InitialJumpSpeed * InitialJumpSpeed + 2f * Gravity * height));
		float timeBefore = (InitialJumpSpeed - root) / (-1f * Gravity);
		float timeAfter = (InitialJumpSpeed + root) / (-1f * Gravity);
		return new LengthPair
		{
			Before = timeBefore * Speed,
			After = timeAfter * Speed
		};
	}

	public float LengthToMaxHeight()
	{
		return Speed * m_maxJumpHeightTime;
	}

	/// <summary>
	/// Before the peak it uses the rising parabola; after it, the peak height minus the fall since
	/// the peak, clamped at 0.
	/// </summary>
	public float HeightAtDistance(float dist)
	{
		float lengthToMaxHeight = LengthToMaxHeight();
		float timeAfterMaxHeight;
		if (lengthToMaxHeight > dist)
		{
			float time = dist / Speed;
			return InitialJumpSpeed * time - Gravity * time * time / -2f;
		}
		timeAfterMaxHeight = dist / Speed - m_maxJumpHeightTime;
		return Mathf.Max(0f, MaxJumpHeight - Gravity * timeAfterMaxHeight * timeAfterMaxHeight / -2f);
	}

	/// <summary>
	/// The player's engine comes from its animal; an opponent's comes from the race input
	/// parameters, with tutorial adjustments that depend on which tutorial steps are done.
	/// </summary>
	private void InitEngine()
	{
		Animal animal = m_animalView.Animal;
		EngineParameters engineParameters = new EngineParameters();
		if (m_isPlayer)
		{
			engineParameters = animal.GetEngineParameters();
		}
		else
		{
			GlobalSettingsData.EngineParams engineParams = RaceInputData.m_engineParams;
			if (TutorialManager.Instance.WasStepCompleted("run_for_cash_map") && !TutorialManager.Instance.WasStepCompleted("run_for_cash_race"))
			{
				float nerfFactor = 0.5f;
				Debug.Log("Nerfing opponent by " + nerfFactor + " for run for cash tutorial purposes");
				engineParams.Nerf(nerfFactor);
			}
			// During the boss tutorial stage the nerf factor is set to 1, and this happens after
			// any run-for-cash nerf above.
			if (TutorialManager.Instance.WasStepCompleted("boss_map") && !TutorialManager.Instance.WasStepCompleted("boss_race"))
			{
				engineParams.NerfFactor = 1f;
			}
			engineParameters.NerfFactor = engineParams.NerfFactor;
			engineParameters.AParam = engineParams.AccParam;
			engineParameters.VParam = engineParams.SpeedParam;
			engineParameters.BoostAccBonus = engineParams.BoostAccBonus;
			engineParameters.BoostSpeedBonus = engineParams.BoostSpeedBonus;
			engineParameters.BoostTime = engineParams.BoostTime;
		}
		// Subscribing here routes the engine's boost and start-bonus events to the view feedback
		// handlers below.
		MathAnimalEngine mathAnimalEngine = new MathAnimalEngine(engineParameters);
		mathAnimalEngine.BoostStarted += HandleBoostStarted;
		mathAnimalEngine.BoostFinished += HandleBoostFinished;
		mathAnimalEngine.StartFinished += HandleStartFinished;
		m_engine = mathAnimalEngine;
	}

	private void HandleStartFinished(object sender)
	{
		OnBonusDistanceEnded();
	}

	private void PrintEngineParams(string engineName, Animal animal)
	{
		Debug.Log(engineName + " engine params:");
		Debug.Log("----------------------------");
		Debug.Log("ACC: " + animal.GetStatValue(EnginePropertyType.Acc));
		Debug.Log("SPE: " + animal.GetStatValue(EnginePropertyType.Speed));
		Debug.Log("SSP: " + animal.GetStatValue(EnginePropertyType.StartSpeed));
		Debug.Log("BST: " + animal.GetStatValue(EnginePropertyType.BoostTime));
		Debug.Log("BAB: " + animal.GetStatValue(EnginePropertyType.BoostAccBonus));
		Debug.Log("BSB: " + animal.GetStatValue(EnginePropertyType.BoostSpeedBonus));
	}

	private void UpdatePosition()
	{
		// m_totalDistance is measured from the start, while Distance includes the rubber pull
		// offset; only m_totalDistance drives the start-fault spin.
		m_totalDistance += Speed * Time.deltaTime;
		Distance += Speed * Time.deltaTime;
		Vector3 position;
		Vector3 forward;
		m_track.GetTrackOrientation(Distance, out position, out forward);
		Vector3 perpVectorOnAxisY = Utils.GetPerpVectorOnAxisY(forward);
		// Offsets the animal 0.4 to one side of the track centre line, with the player and the
		// opponent on opposite sides.
		position += perpVectorOnAxisY * 0.4f * (float)(m_isPlayer ? 1 : (-1));
		position.y = JumpHeight;
		// During a faulted start, the spin progresses with distance over the bonus stretch, from 0
		// to 4π radians, which is two turns.
		if (m_engine.IsStartBonusActive && m_isStartFaulted)
		{
			float t = Mathf.Min(m_totalRubberDistance, m_totalDistance) / m_totalRubberDistance;
			m_faultRotationAngle = AnimationCurves.CubicEaseInOut(t, 0f, (float)Math.PI * 4f);
		}
		m_animalView.transform.position = position;
		m_animalView.transform.forward = forward;
		// The jump tilt, in degrees, is applied about X, and the fault or spin angle, converted
		// from radians, about Y.
		m_animalView.AnimalModel.transform.localRotation = Quaternion.AngleAxis(m_jumpYawAngle, Vector3.right) * Quaternion.AngleAxis(m_faultRotationAngle * Mathf.Rad2Deg, Vector3.up);
		position.y = 0.001f;
		m_animalView.Shadow.transform.position = position;
		m_animalView.Shadow.transform.forward = forward;
		// The shadow stays on the ground and shrinks with height; at the peak of about 0.50 it is
		// scaled to half size.
		m_animalView.Shadow.transform.localScale = new Vector3(1f - JumpHeight, 1f, 1f - JumpHeight);
	}

	private void HandleBoostFinished(object sender)
	{
		m_animalView.PlayRunningLoop();
		m_animalView.StopSound(AnimalView.AnimalSoundType.Fart);
		m_animalView.DisableBoostEffect();
		m_animalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.Run);
		if (this.BoostFinished != null)
		{
			this.BoostFinished(this);
		}
	}

	private void HandleBoostStarted(object sender)
	{
		m_animalView.PlaySound(AnimalView.AnimalSoundType.Fart);
		m_animalView.StopRunningLoop();
		// The effect parameter scales with speed; for example, a speed of 20 gives -3.
		m_animalView.EnableBoostEffect(-0.15f * Speed);
		m_animalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.RunSuperFast);
		if (this.BoostStarted != null)
		{
			this.BoostStarted(this);
		}
	}

	protected void OnBonusDistanceEnded()
	{
		m_animalView.PlayRunningLoop();
		m_animalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.Run);
		m_faultRotationAngle = 0f;
		if (m_isStartFaulted)
		{
			m_animalView.PlayFailStartDust(false);
		}
		if (this.StartBonusFinished != null)
		{
			this.StartBonusFinished(this);
		}
	}

	protected void OnJumpCompleted()
	{
		m_isJumping = false;
		if (this.JumpFinished != null)
		{
			this.JumpFinished(this);
		}
	}

	protected void OnSpinComplete()
	{
		m_animalView.AnimalAnimation["StartFast"].speed = 1f;
		m_animalView.AnimalAnimation.CrossFade("Run");
		m_animalView.PlayFailStartDust(false);
	}

	/// <summary>
	/// Feeds m_faultRotationAngle, which UpdatePosition applies; the angle is reset to 0
	/// afterwards, so no residual rotation remains.
	/// </summary>
	private IEnumerator SpinCoroutine(object args)
	{
		SpinCoroutineArgs spinCoroutineArgs = args as SpinCoroutineArgs;
		m_faultRotationAngle = 0f;
		float rotateTime = 0f;
		while (rotateTime < spinCoroutineArgs.RotateDuration)
		{
			rotateTime += Time.deltaTime;
			m_faultRotationAngle = spinCoroutineArgs.CurveMethod(rotateTime / spinCoroutineArgs.RotateDuration, 0f, spinCoroutineArgs.TotalAngle);
			yield return null;
		}
		m_faultRotationAngle = 0f;
		OnSpinComplete();
	}

	/// <summary>
	/// Velocity is updated before height on each frame, and the loop ends once height drops to 0 or
	/// below, after about 0.64 s.
	/// </summary>
	private IEnumerator JumpCoroutine()
	{
		m_goingUp = true;
		float jumpSpeed = InitialJumpSpeed;
		float yLimit = 0f;
		bool runAnimation = false;
		m_jumpHeight = 0f;
		m_jumpYawAngle = 0f;
		bool isFalling = false;
		while (true)
		{
			jumpSpeed += Gravity * Time.deltaTime;
			float prevHeight = m_jumpHeight;
			m_jumpHeight += jumpSpeed * Time.deltaTime;
			// Falling is detected when the height first decreases, which switches the tilt curve.
			if (!isFalling && prevHeight > m_jumpHeight)
			{
				isFalling = true;
				m_goingUp = false;
			}
			// Both curves are indexed by height as a fraction of the peak, which is roughly 0 to
			// 1.
			m_jumpYawAngle = ((!isFalling) ? m_jumpYawAngleCurveRising.Evaluate(m_jumpHeight / m_maxJumpHeight) : m_jumpYawAngleCurveFalling.Evaluate(m_jumpHeight / m_maxJumpHeight));
			// The run animation resumes once the animal is descending below 60% of the peak,
			// unless boost animation is playing.
			if (!runAnimation && jumpSpeed < 0.0 && m_jumpHeight < m_maxJumpHeight * 0.6f)
			{
				runAnimation = true;
				if (!m_engine.IsBoostActive)
				{
					m_animalView.PlayAnimation(AnimalViewLite.AnimalAnimationType.Run);
				}
			}
			if (yLimit >= m_jumpHeight)
			{
				break;
			}
			yield return null;
		}
		m_jumpHeight = 0f;
		m_goingUp = true;
		OnJumpCompleted();
	}

	/// <summary>
	/// normalizedHeight picks a tier: below ObstacleHeightBad is a hit, below ObstacleHeightGood is
	/// good, and otherwise it is perfect. Boost and normal runs use separate slowdown settings.
	/// </summary>
	protected void SlowDownOnFence(float normalizedHeight, TrackObstacle fence)
	{
		float slowdown = 1f;
		var settings = GlobalSettings.Instance;
		if (Engine.IsBoostActive)
		{
			slowdown = settings.BoostObstacleSlowdownPerfect;
			if (normalizedHeight < settings.ObstacleHeightBad)
			{
				slowdown = settings.BoostObstacleSlowdownBad;
				fence.Hit(Speed, false);
				OnFanceLogicEvent(false);
				OnFenceCollide(this, FeedbackType.Bad);
			}
			else if (normalizedHeight < settings.ObstacleHeightGood)
			{
				OnFanceLogicEvent(true);
				slowdown = settings.BoostObstacleSlowdownGood;
			}
			else
			{
				OnFanceLogicEvent(true);
				Debug.Log("Perfect");
			}
		}
		else
		{
			slowdown = settings.ObstacleSlowdownPerfect;
			if (normalizedHeight < settings.ObstacleHeightBad)
			{
				slowdown = settings.ObstacleSlowdownBad;
				fence.Hit(Speed, false);
				OnFanceLogicEvent(false);
				OnFenceCollide(this, FeedbackType.Bad);
			}
			else if (normalizedHeight < settings.ObstacleHeightGood)
			{
				OnFanceLogicEvent(true);
				slowdown = settings.ObstacleSlowdownGood;
				fence.Hit(Speed, true);
			}
			else
			{
				OnFanceLogicEvent(true);
			}
		}
		// The cast holds because InitEngine only ever assigns a MathAnimalEngine. The speed is
		// scaled by the tier factor; for example, a factor of 0.8 at 20 targets 16.
		MathAnimalEngine mathEngine = (MathAnimalEngine)Engine;
		mathEngine.SetCurrentSpeedSmoothly(mathEngine.GetCurrentSpeed(true) * slowdown, 0.3f);
	}

	/// <summary>
	/// Hook for subclasses, receiving true when the obstacle was cleared and false when it was hit.
	/// </summary>
	protected virtual void OnFanceLogicEvent(bool jumperOver)
	{
	}

	/// <summary>
	/// Each Dizzy call starts its own one-second timer.
	/// </summary>
	private IEnumerator HideDizzyDelayedCoroutine()
	{
		yield return new WaitForSeconds(1f);
		m_animalView.ShowDizzy(false);
	}

	/// <summary>
	/// Maps speed from 2–25 linearly onto animation speed 0.7–2; for example, 13.5 gives t = 0.5
	/// and 1.35.
	/// </summary>
	private float GetRunAnimSpeed()
	{
		float minSpeed = 2f;
		float minAnimSpeed = 0.7f;
		float maxSpeed = 25f;
		float maxAnimSpeed = 2f;
		float t = (Mathf.Clamp(Speed, minSpeed, maxSpeed) - minSpeed) / (maxSpeed - minSpeed);
		return Mathf.Lerp(minAnimSpeed, maxAnimSpeed, t);
	}
}
