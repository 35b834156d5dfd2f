/*
 * For each assigned texture, converts its RGB pixels to HSL, packs each HSL value into a color,
 * and saves the packed image as a PNG with the source name under the persistent data path.
 */
using UnityEngine;
using System.IO;

public class HSLTextureConverter : MonoBehaviour
{
	public Texture2D[] m_texturesToConvert;

	void Start ()
	{
		Debug.Log("Convering started");

		for (int i=0; i<m_texturesToConvert.Length; i++)
	{
			Debug.Log("Converting texture " + m_texturesToConvert[i].name + "...");
			
			Vector3[] hslColors = ColorRGB.RGBTex2HSL(m_texturesToConvert[i]);
			Texture2D tex = ConvertHSLColorsToTex(hslColors, m_texturesToConvert[i].width, m_texturesToConvert[i].height);
			
			// Encode texture into PNG
			byte[] bytes = tex.EncodeToPNG();
			// The output keeps the source name, so running again overwrites the previous file for
			// that texture.
			File.WriteAllBytes(Application.persistentDataPath + "/" + m_texturesToConvert[i].name + ".png", bytes);

			Debug.Log("Done");
		}
	}

	private Texture2D ConvertHSLColorsToTex(Vector3[] hslColors, int width, int height)
	{
		// The array is sized from width and height, so it has one slot per pixel that SetPixels
		// expects.
		Color[] colors = new Color[ width*height ];
		for (int i = 0; i < hslColors.Length; ++i) 
		{
			colors[i] = ColorRGB.EncodeHSLColor(hslColors[i]);
		}
		
		Texture2D texture = new Texture2D(width, height);
		// Copy over the pixel data and apply it to the texture
		texture.SetPixels(colors);
		texture.Apply();

		return texture;
	}
}
