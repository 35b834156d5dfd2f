/*
 * Captures the camera's output into a texture on request. Start shrinks the viewport to an m_size
 * pixel rectangle at the bottom-left and allocates a texture of that size. GrabThisFrame sets a
 * flag that the next OnPostRender consumes, copying that rectangle once; if m_blackAndWhite is
 * set, the copy becomes a mask with background-coloured pixels black and all others white.
 */
using UnityEngine;


public class GrabCamera : MonoBehaviour
{
	
	public Texture2D    m_grabTexture;
	public Transform    m_targetPlaceholder;
	public UITexture    m_preview;

	public bool             m_blackAndWhite = true;
	public Vector2          m_size = new Vector2( 250, 250 );
	
	private bool m_grab;
	
	public void GrabThisFrame()
	{
		m_grab = true;	
		
	}
	
    void Start()
    {
        camera.pixelRect = new Rect( 0, 0,  m_size.x, m_size.y );
        m_grabTexture = new Texture2D( ( int ) m_size.x, ( int ) m_size.y );
    }
	

	
	void OnPostRender()
	{
		if ( m_grab )
		{
			m_grabTexture.ReadPixels( new Rect( 0, 0, m_size.x, m_size.y ), 0, 0 );
			m_grabTexture.Apply();
            if ( m_blackAndWhite ) MakeBlackAndWhite(); 
			m_grab = false;
		}
	}	
	
    private void MakeBlackAndWhite() {
        Color[] pixels = m_grabTexture.GetPixels();
        for ( int i = 0; i < pixels.Length; i++ )
        {
            if ( DoColorsLookTheSame( pixels[i], camera.backgroundColor ) )
            {
                pixels[i] = Color.black;
            }
            else
            {
                pixels[i] = Color.white;
            }
        }

        m_grabTexture.SetPixels( pixels );
        m_grabTexture.Apply();
        
    }

    /// <summary>
    /// Each RGB channel must differ by at most one 8-bit step, and alpha is ignored. For example,
    /// 0.200 against 0.203 differs by 0.003, which is under 1/255 ≈ 0.0039, so the colours match.
    /// </summary>
    private bool DoColorsLookTheSame( Color color1, Color color2 ) {
        return ( Mathf.Abs( color1.r - color2.r ) <= 1f / 255f && Mathf.Abs( color1.g - color2.g ) <= 1f / 255f && Mathf.Abs( color1.b - color2.b ) <= 1f / 255f );
    }
}
