/*
 * Keeps the player's and opponent's skill badges over their characters on screen. Awake records
 * world points slightly left of and above each anchor transform and hides this object. Initialize
 * fills the badges and stores the UI scale; UpdateScreenPosition must then be called with the
 * rendering camera to move them.
 */
using UnityEngine;

public class OverallSkillsLabels : MonoBehaviour {

	public OverallSkillControl	m_playerOverall;
	public OverallSkillControl	m_opponentOverall;
	
	public Transform 	m_opponentPosition;
	public Transform 	m_playerPosition;

	private Vector3		m_opponentSkillLocation;
	private Vector3		m_playerSkillLocation; 

	private float		m_pixelSizeAdjustment;

	private void Awake()
	{
		// The points are captured once, so later movement of the anchor transforms is not
		// followed.
		m_opponentSkillLocation = new Vector3(	m_opponentPosition.position.x - 0.3f,
												m_opponentPosition.position.y + 0.55f, 
												m_opponentPosition.position.z);

		m_playerSkillLocation =  new Vector3(	m_playerPosition.position.x - 0.3f,
												m_playerPosition.position.y + 0.55f, 
												m_playerPosition.position.z);

		gameObject.SetActive(false);
	}

	public void Initialize(int opponentSkill, int playerSkill, int opponentTier, int playerTier, float pixelSizeAdjustment)
	{
		m_pixelSizeAdjustment = pixelSizeAdjustment;

		m_playerOverall.Initialize(playerTier, playerSkill, "PLAYER");
		m_opponentOverall.Initialize(opponentTier, opponentSkill, RaceInputData.m_opponentAnimalName);
	}

	public void UpdateScreenPosition(Camera camera)
	{
		// Screen coordinates are shifted so the screen centre becomes the origin, then scaled to
		// UI units. On a 1280x720 screen, a point at (1000, 500) becomes (360, 140) before
		// scaling, and depth is discarded.
		Vector3 position = (camera.WorldToScreenPoint(m_opponentSkillLocation) - 
							new Vector3(Screen.width/2, Screen.height/2, 0)) 
							* m_pixelSizeAdjustment;
		position.z = 0.0f;
		m_opponentOverall.transform.localPosition = position;

		position = (camera.WorldToScreenPoint(m_playerSkillLocation) - 
					new Vector3(Screen.width/2, Screen.height/2, 0))
					* m_pixelSizeAdjustment;
		position.z = 0.0f;
		m_playerOverall.transform.localPosition = position;
	}
}
