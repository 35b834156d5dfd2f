/*
 * Switches between race cameras, one active at a time. m_cameras is indexed by CameraType order.
 * The first camera's cutscene events drive the overall-skills and event-description UI, and the
 * end of the start cutscene switches to WarmUp. Each switch is announced through CameraChanged.
 */
using UnityEngine;

public class CamerasManager : MonoBehaviour
{
	public enum CameraType
	{
		AnimalsPresentation,
		WarmUp,
		Race,
		Finish,
		Statistics,
		Summary,
		None,
	}

	public RacingGameController m_racingGameController;
	public event EventHandler<CameraType> CameraChanged;

	/// <summary>
	/// The order must match CameraType, because cameras are looked up by (int)CameraType.
	/// </summary>
	public Camera[] m_cameras;

	private CameraType m_activeCamera = CameraType.None;
	private GameObject m_player;

	/// <summary>
	/// Must be called before the Finish camera is selected, because that camera reads m_player's
	/// position.
	/// </summary>
	public void SetAnimals (GameObject player)
	{
		m_player = player;
	}

	void Awake ()
	{
		// Index 0 is the AnimalsPresentation cutscene camera.
		m_cameras[0].GetComponent<CutsceneCamera>().CutsceneFinished += HandleCutsceneFinished;
		m_cameras[0].GetComponent<CutsceneCamera>().ShowEventDescription += HandleShowEventDescription;

		m_cameras[0].GetComponent<CutsceneCamera>().HideOverallSkills += HandleHideOverallSkills;
		m_cameras[0].GetComponent<CutsceneCamera>().ShowOverallSkills += HandleShowOverallSkills;
	}

	void HandleShowOverallSkills (object sender)
	{
		m_racingGameController.m_skillLabels.gameObject.SetActive(true);
		m_racingGameController.m_skillLabels.animation.Play("OverallSkillsFadeIn");
	}

	void HandleHideOverallSkills (object sender)
	{
		m_racingGameController.m_skillLabels.animation.Play("OverallSkillsFadeOut");
	}

	void HandleShowEventDescription (object sender)
	{
		m_racingGameController.m_eventDescription.animation.Play();
	}

	void HandleCutsceneFinished (object sender, CutsceneCamera.CutsceneType data)
	{
		if (data == CutsceneCamera.CutsceneType.Start)
		{
			SetActiveCamera(CameraType.WarmUp);
		}
	}
	
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_activeCamera == CameraType.AnimalsPresentation)
		{
		}
		else if (m_activeCamera == CameraType.WarmUp)
		{
		}
		else if (m_activeCamera == CameraType.Race)
		{
		}
		else if (m_activeCamera == CameraType.Finish)
		{
			// Only the finish camera needs per-frame updates, to follow the player's current
			// position.
			var playerPosition = m_player.transform.position;
			var camera = m_cameras[(int)CameraType.Finish];
			var finishCamera = camera.GetComponent<FinishCamera>();
			finishCamera.PlayerPosition = playerPosition;
		}
		else if (m_activeCamera == CameraType.Statistics)
		{
		}
		else if (m_activeCamera == CameraType.Summary)
		{
		}
	}

	public void SetActiveCamera (CameraType cameraType)
	{
		// Selecting the active camera again does nothing, so a cutscene is not restarted and no
		// extra CameraChanged is raised.
		if (cameraType == m_activeCamera)
		{
			return;
		}

		m_activeCamera = cameraType;
		// Everything is disabled before the chosen camera is enabled, so exactly one stays active.
		DisableAllCameras();
		m_cameras[(int)m_activeCamera].gameObject.SetActive(true);

		if (cameraType == CameraType.AnimalsPresentation)
		{
			var cutsceneCamera = m_cameras[(int)m_activeCamera].GetComponent<CutsceneCamera>();
			cutsceneCamera.PlayStart();
		}
		else if (cameraType == CameraType.Finish)
		{
			var finishCamera = m_cameras[(int)m_activeCamera].GetComponent<FinishCamera>();
			finishCamera.PlayerPosition = m_player.transform.position;
			finishCamera.LookAtPlayer();
		}

		if (CameraChanged != null)
		{
			CameraChanged(this, m_activeCamera);
		}
	}

	public Camera ActiveCamera
	{
		get
		{
			return m_cameras[(int)m_activeCamera];
		}
	}

	private void DisableAllCameras()
	{
		foreach (var camera in m_cameras)
		{
			camera.gameObject.SetActive(false);
		}
	}
}
