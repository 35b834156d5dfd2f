using UnityEngine;

public class LoopedAnimationController : MonoBehaviour {

    public float m_waitTime;

    private float m_timeElapsed;
	// Use this for initialization
	void Start () {
        m_timeElapsed = 0;
	}
	
	// Update is called once per frame
	void Update () {
        m_timeElapsed += Time.deltaTime;
        if( m_timeElapsed >= m_waitTime )
        {
            gameObject.animation.Play();
            m_timeElapsed = 0;
        }
	}
}
