using UnityEngine;

public class PlaceHolder : MonoBehaviour {

	public Transform m_targetTransform;
	public float m_opacity = 1f;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if( m_targetTransform != null )
			m_targetTransform.localRotation = transform.rotation;
	}
}
