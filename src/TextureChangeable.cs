/*
 * Sets one texture as the main texture on each listed renderer's own material instance.
 */
using UnityEngine;

public class TextureChangeable : MonoBehaviour 
{
	public Renderer[] m_renderers;
	
	public void ChangeTexture(Texture2D texture)
	{
		foreach (Renderer r in m_renderers)
		{
			r.material.mainTexture = texture;
		}
	}
}
