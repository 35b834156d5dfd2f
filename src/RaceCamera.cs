/*
 * Places the race camera each frame from a smoothed pose. Normally that pose blends two setup
 * cameras by the animal's speed; when the player is slightly ahead of the opponent and no obstacle
 * is near, it switches to a look-back pose aimed at the opponent. While the animal is on the
 * rubber or the start bonus is active, the pose is offset by the animal's world x and z. Otherwise
 * it is treated as relative to the animal and transformed into world space. Notify methods set the
 * flags that choose these modes, and waving, speed-based shake and a decaying hard shake are
 * layered on top.
 */
using System.Collections;
using BellaTro;
using UnityEngine;

// Controller for the movable race camera
public class RaceCamera : MonoBehaviour {
    private static readonly float SmoothMovementSpeedRubber = 0.4f;
    /// <summary>
    /// Has no initializer and no assignment, so it holds 0f; CameraSmoothChangeCoroutine damps
    /// m_cameraSmoothMovement down to it.
    /// </summary>
    private static readonly float SmoothMovementSpeedRace;

    private class ChangeValueInTimeCoroutineData {
        public ChangeValueInTimeCoroutineData(BoxedFloat valueToChange, float desired, float speed) {
            ValueToChange = valueToChange;
            Desired = desired;
            Speed = speed;
        }

        public BoxedFloat ValueToChange { get; set; }
        public float Desired { get; set; }
        public float Speed { get; set; }
    }

    public RacingAnimalController TrackingAnimalController { get; set; }
    public RacingAnimalController OpponentAnimalController { get; set; }

    private float PlayerDistance {
        get { return TrackingAnimalController.Distance; }
    }

    private float OpponentDistance {
        get { return OpponentAnimalController.Distance; }
    }

    private Transform PlayerTransform {
        get { return TrackingAnimalController.AnimalView.transform; }
    }

    private Transform OpponentTransform {
        get { return OpponentAnimalController.AnimalView.transform; }
    }

    public float m_cameraWaveHeightRange = 0.035f;
    public float m_cameraWaveAngleRange = 0.006f;
    public float m_cameraWaveAnimalSpeedMultiplier = 0.5f;
    public bool debug_alwaysShowBackCam = false;

    private Vector3 m_cameraPosition;
    private WavingMovement m_wavingMovement;
    private FloatAnimation m_floatAnimation;
    private ICoroutine m_cameraSmoothMovementCoroutine;
    private Vector3 m_cameraDstPosition;
    private Quaternion m_cameraDstRotation;
    /// <summary>
    /// Shared by reference with FloatAnimation through StartChangingValue; starts at the rubber
    /// value 0.4.
    /// </summary>
    private BoxedFloat m_cameraSmoothMovement = new BoxedFloat(SmoothMovementSpeedRubber);
    private float m_cameraDstFov;
    private Shaker m_shaker;
    private Shaker m_hardShaker;
    private bool m_isJumping = false;
    private bool m_isUsingBoost = false;
    private bool m_isStartBonusActive = false;
    /// <summary>
    /// True until NotifyRubberRelease; while it or m_isStartBonusActive is set, Update offsets the
    /// pose in world space instead of transforming it by the animal.
    /// </summary>
    private bool m_isOnRubber = true;
    private float m_hardShakeTime = 0;
    private float m_hardShakeSpeed;
    /// <summary>
    /// Offset produced by HardShakeCoroutine and added every frame in Update; it is zero when no
    /// hard shake is running.
    /// </summary>
    private Vector3 m_hardShakeValue = Vector3.zero;
    private float m_fovDampVelocity;
    private Camera m_camera;
    private bool m_isLookingAtOpponent;

    private SmoothTransform m_smoothCamTransform;

    private SetupCamera m_normalSpeedCamera;
    private SetupCamera m_highSpeedCamera;

    private LookAtOpponentCam m_oppBehindCam;
    private LookAtOpponentCam m_oppAheadCam;

    public float Speed { get; set; }

    public bool IsLookingAtOpponent {
        get { return m_isLookingAtOpponent; }
    }


    private void Awake() {
        m_camera = GetComponent<Camera>();

        m_wavingMovement = new WavingMovement(m_cameraWaveHeightRange, m_cameraWaveAngleRange);
        m_wavingMovement.Speed = 0;

        m_floatAnimation = GameObject.Find("FloatAnimation").GetComponent<FloatAnimation>();

        m_normalSpeedCamera = GameObject.Find("RaceCameraSetup/AnimalPosition/NormalSpeedCamera").GetComponent<SetupCamera>();
        m_highSpeedCamera = GameObject.Find("RaceCameraSetup/AnimalPosition/HighSpeedCamera").GetComponent<SetupCamera>();

        m_oppBehindCam = GameObject.Find("RaceCameraSetup/AnimalPosition/OppBehindCamera").GetComponent<LookAtOpponentCam>();
        m_oppAheadCam = GameObject.Find("RaceCameraSetup/AnimalPosition/OppAheadCamera").GetComponent<LookAtOpponentCam>();

        m_shaker = new Shaker(0.003f, 10.0f);
        m_hardShaker = new Shaker(0.08f, 10.0f);

        m_smoothCamTransform = new SmoothTransform();
    }

    public void Prepare() {
        Quaternion dstRotation;
        float dstFov = m_camera.fieldOfView;
        CalcCameraTransform(out m_cameraPosition, out dstRotation, ref dstFov);

        // Seeds the smoothed state with the speed-based pose converted to world space through the
        // animal's transform, so smoothing starts from there.
        m_smoothCamTransform.CurrentPosition = PlayerTransform.TransformPoint(m_cameraPosition);
        m_smoothCamTransform.CurrentRotation = PlayerTransform.rotation * dstRotation;
        m_smoothCamTransform.CurrentFov = dstFov;
    }

    private void Update() {
        // Holding L forces the look-back view.
        if (ShouldLookBack() || Input.GetKey(KeyCode.L)) {
            CalculateLookBackCamera(out m_cameraDstPosition, out m_cameraDstRotation, out m_cameraDstFov);
            // The look-back pose is snapped to directly, so it gets no smoothing while active.
            m_smoothCamTransform.CurrentPosition = m_cameraDstPosition;
            m_smoothCamTransform.CurrentRotation = m_cameraDstRotation;

            m_isLookingAtOpponent = true;
        } else {
            CalcCameraTransform(out m_cameraDstPosition, out m_cameraDstRotation, ref m_cameraDstFov);

            if (m_isLookingAtOpponent) {
                // Leaving look-back also snaps straight back to the speed-based pose instead of
                // smoothing across.
                m_smoothCamTransform.CurrentPosition = m_cameraDstPosition;
                m_smoothCamTransform.CurrentRotation = m_cameraDstRotation;
            }

            m_isLookingAtOpponent = false;
        }

        Vector3 addition = Vector3.zero;
        // Boosting pulls the destination back one unit along z; boost or the start bonus also adds
        // 10 to the fov.
        addition += m_isUsingBoost ? new Vector3(0.0f, 0.0f, -1.0f) : new Vector3(0.0f, 0.0f, 0.0f);

        float addFov = (m_isUsingBoost || m_isStartBonusActive) ? 10 : 0;

        if (m_isOnRubber || m_isStartBonusActive) {
            // World-offset mode: the setup pose is shifted by the animal's world x and z, keeping
            // the camera's own height.
            addition += new Vector3(PlayerTransform.position.x, 0, PlayerTransform.position.z);
        }
        m_smoothCamTransform.DestinationPosition = m_cameraDstPosition + addition;
        m_smoothCamTransform.DestinationRotation = m_cameraDstRotation;
        m_smoothCamTransform.DestinationFov = m_cameraDstFov + addFov;

        m_smoothCamTransform.Update(Time.deltaTime);

        transform.position = m_smoothCamTransform.CurrentPosition;
        transform.rotation = m_smoothCamTransform.CurrentRotation;
        camera.fieldOfView = m_smoothCamTransform.CurrentFov;

        if (!m_isOnRubber && !m_isStartBonusActive) {
            // Animal-relative mode: the smoothed pose is transformed by the animal, but y is taken
            // from the smoothed value, so the camera's height does not follow the animal's.
            transform.position = PlayerTransform.TransformPoint(transform.position);
            transform.position = new Vector3(transform.position.x, m_smoothCamTransform.CurrentPosition.y, transform.position.z);
            transform.rotation = PlayerTransform.rotation * m_smoothCamTransform.CurrentRotation;
        }

        if (!m_isJumping && !m_isUsingBoost && !m_isStartBonusActive) {
            // Waving scales with speed and is skipped while jumping, boosting or in the start
            // bonus; its roll angle is in radians, hence Rad2Deg.
            m_wavingMovement.Speed = this.Speed * m_cameraWaveAnimalSpeedMultiplier;
            m_wavingMovement.Update(Time.deltaTime);

            transform.position += Vector3.up * m_wavingMovement.WaveHeight;
            transform.rotation = Quaternion.AngleAxis(Mathf.Rad2Deg * m_wavingMovement.WaveRollAngle, transform.forward) * transform.rotation;

        }

        m_shaker.ShakeSpeed = this.Speed * 3;
        // The speed-based shake is dropped mid-jump, but the hard shake offset is added
        // regardless.
        Vector3 shakeValue = m_isJumping ? Vector3.zero : m_shaker.GetShakeValue(Time.deltaTime);
        shakeValue += m_hardShakeValue;

        transform.position += shakeValue;
    }

    public void NotifyBoostStarted() {
        StartChangingValue(m_cameraSmoothMovement, 0.1f, 0.2f);
        m_isUsingBoost = true;
    }

    public void NotifyBoostFinished() {
        StartChangingValue(m_cameraSmoothMovement, 0f, 0.1f);
        m_isUsingBoost = false;
    }

    public void NotifyJump() {
        m_isJumping = true;
    }

    public void NotifyLanding() {
        m_isJumping = false;
    }

    public void NotifyObstacleHit() {
        HardShake(0.5f, 50);
    }

    public void NotifyRubberRelease() {
        // The coroutine waits 0.5 seconds, then eases m_cameraSmoothMovement from its current
        // value to the race value.
        StartCoroutine("CameraSmoothChangeCoroutine");
        m_isStartBonusActive = true;
        m_isOnRubber = false;
    }

    public void NotifyRubberBonusFinished() {
        m_isStartBonusActive = false;
        // Converts the world-space smoothed pose into the animal's local space, matching the
        // animal-relative mode that Update uses once both flags are clear.
        m_smoothCamTransform.CurrentPosition = PlayerTransform.InverseTransformPoint(m_smoothCamTransform.CurrentPosition);
        m_smoothCamTransform.CurrentRotation = Quaternion.Inverse(PlayerTransform.rotation)*m_smoothCamTransform.CurrentRotation;
    }

    // time in seconds
    private void HardShake(float time, float speed) {
        // Coroutines cannot be started on an inactive object, so the shake is skipped.
        if(!gameObject.activeInHierarchy){
            return;
        }

        // A new hit restarts the shake with fresh time rather than stacking two shakes.
        StopCoroutine("HardShakeCoroutine");
        m_hardShakeTime = time;
        m_hardShakeSpeed = speed;
        StartCoroutine("HardShakeCoroutine");
    }

    private IEnumerator HardShakeCoroutine() {
        // The shake range fades linearly from 0.12 to 0 over the original time; for the obstacle
        // hit of 0.5 seconds, after 0.25 seconds the range is 0.06.
        float shakeTime = m_hardShakeTime;
        
        while (m_hardShakeTime > 0) {
            m_hardShakeTime -= Time.deltaTime;

            m_hardShaker.ShakeSpeed = m_hardShakeSpeed;
            m_hardShaker.ShakeRange = 0.12f * (m_hardShakeTime/shakeTime);
            m_hardShakeValue = m_hardShaker.GetShakeValue(Time.deltaTime);
          
            yield return null;
        }

        // Clears the offset so Update stops adding it.
        m_hardShakeValue = Vector3.zero;
    }

    private IEnumerator CameraSmoothChangeCoroutine() {
        yield return new WaitForSeconds(0.5f);

        float smoothVelocity = 0f;
        float epsilon = 0.01f;
        while (Mathf.Abs(m_cameraSmoothMovement.Value - SmoothMovementSpeedRace) > epsilon) {
            // SmoothDamp uses a smooth time of 0.3; the loop ends within 0.01 of the target, and
            // the value is then set exactly.
            m_cameraSmoothMovement.Value = Mathf.SmoothDamp(m_cameraSmoothMovement.Value, SmoothMovementSpeedRace, ref smoothVelocity, 0.3f);
            yield return null;
        }

        m_cameraSmoothMovement.Value = SmoothMovementSpeedRace;
    }

    private void CalcCameraTransform(out Vector3 position, out Quaternion rotation, ref float fov) {
        float normalSpeed = m_normalSpeedCamera.m_maxSpeed;
        float highSpeed = m_highSpeedCamera.m_maxSpeed;

        // k is the speed's position between the two setup cameras' max speeds, clamped to 0..1:
        // with max speeds 10 and 20, speed 15 gives 0.5, speed 5 gives 0 and speed 25 gives 1.
        float k = (Mathf.Clamp(Speed, normalSpeed, highSpeed) - normalSpeed) / (highSpeed - normalSpeed);
        position = Vector3.Lerp(m_normalSpeedCamera.transform.position, m_highSpeedCamera.transform.position, k);
        rotation = Quaternion.Lerp(m_normalSpeedCamera.transform.rotation, m_highSpeedCamera.transform.rotation, k);

        // The incoming fov is always overwritten.
        fov = Mathf.Lerp(m_normalSpeedCamera.Fov, m_highSpeedCamera.Fov, k); ;
    }

    private void StartChangingValue(BoxedFloat valueToChange, float desired, float speed) {
        // Only one FloatAnimation runs at a time; a new request stops the previous one.
        if (m_cameraSmoothMovementCoroutine != null) {
            m_cameraSmoothMovementCoroutine.Stop();
        }
        m_cameraSmoothMovementCoroutine = m_floatAnimation.AnimateWithSpeed(valueToChange, desired, speed, null);
    }

    private void BlinkFov() {
        StopCoroutine("BlinkFovCoroutine");
        StartCoroutine("BlinkFovCoroutine");
    }

    private IEnumerator BlinkFovCoroutine() {
        float time = 0;
        float fovDiff = 0f;

        float incSpeed = 30.0f;
        float decSpeed = 5.0f;

        float baseFov = m_camera.fieldOfView;
        while (time < 2 * Mathf.PI) {
            // (1 - cos t) / 2 runs from 0 to 1 and back to 0 over 0..2π, so the fov rises by up to
            // 15; the rise takes about 0.1 seconds at speed 30 and the fall about 0.63 seconds at
            // speed 5.
            fovDiff = ((-Mathf.Cos(time) + 1) * 0.5f) * 15;

            m_camera.fieldOfView = baseFov + fovDiff;
            float speed = (time < Mathf.PI) ? incSpeed : decSpeed;
            time += Time.deltaTime * speed;
            yield return null;
        }
    }

    // Return if need to look back
    private bool CalculateLookBackCamera(out Vector3 position, out Quaternion rotation, out float fov) {
        position = Vector3.zero;
        rotation = Quaternion.identity;

        // Positive when the player is ahead of the opponent.
        float rubberDistance = PlayerDistance - OpponentDistance;

        float minDistance = m_oppBehindCam.m_distance;
        float exitDistance = m_oppAheadCam.m_distance;
        // For example, a behind distance of 1 and an ahead distance of 8, with the player 4.5
        // ahead, gives k = 0.5, halfway between the two look-back cameras.
        float k = Mathf.Clamp01((rubberDistance - minDistance)/(exitDistance - minDistance));
        position = Vector3.Lerp(m_oppBehindCam.transform.position, m_oppAheadCam.transform.position, k);
        rotation = Quaternion.Lerp(m_oppBehindCam.transform.rotation, m_oppAheadCam.transform.rotation, k);
        
        fov = m_oppAheadCam.camera.fieldOfView;

        // True once the lead passes the ahead camera's distance.
        return rubberDistance > m_oppAheadCam.m_distance;
    }

    private bool ShouldLookBack() {
        float? nextObstacleDistance = TrackingAnimalController.DistanceToNextObstacle;
        // With no obstacle ahead, the time is infinite, so only distance decides.
        float nextObstacleTime = Mathf.Infinity;

        if (nextObstacleDistance.HasValue) {
            nextObstacleTime = Utils.CalcTimeOnDistance(TrackingAnimalController.Speed, nextObstacleDistance.Value);
        }

        // The lead must be between 0.7 and 8, and the obstacle limit has hysteresis: with an
        // obstacle 1.5 seconds away, an active look-back continues (over 1.2) but a new one does
        // not start (not over 1.7).
        return !m_isOnRubber
            && !m_isStartBonusActive 
            && PlayerDistance - OpponentDistance <= 8.0f
            && PlayerDistance - OpponentDistance >= 0.7
            && ((m_isLookingAtOpponent && nextObstacleTime > 1.2f) ||
            (!m_isLookingAtOpponent && nextObstacleTime > 1.7f));
    }
}
