using UnityEngine;

/// <summary>
/// this class is take care of fade in/out after the screen is loaded
/// </summary>
public class AutoFadeOut : MonoBehaviour {

    Fade.FadeCompleted m_callback;

    private int m_updatesToSkip = 2;   // needs to un-fade over 2 frames, or the screen goes black for a frame.

    public void SetCallback(Fade.FadeCompleted callback)
    {
        m_callback = callback;
    }

    // Use this for initialization
    private void Start () 
    {
        Fade.Instance().SetFadeValue(1.0f);
    }
	
	// Update is called once per frame
	private void Update () 
    {
        if (m_updatesToSkip > 0)
        {
            m_updatesToSkip--;
            return;
        }

        Fade.Instance().FadeOut(m_callback, null, 1.0f, 3.0f);

        //once the fade has started, deactivate the game object 
        gameObject.SetActive(false); 
	}
}
