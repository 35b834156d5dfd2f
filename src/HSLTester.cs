/*
 * Reads a texture whose pixels hold packed HSL values, converts each pixel to opaque RGB, and
 * writes the result as a PNG named dec_ plus the source name under the persistent data path.
 */
using UnityEngine;
using System.IO;


public class HSLTester : MonoBehaviour
{
	public Texture2D m_hslTex;

	// Use this for initialization
	void Start ()
	{
		Color32[] hslColors = m_hslTex.GetPixels32();
		Color[]   rgbColors = new Color[hslColors.Length];
		for (int i=0; i<hslColors.Length; i++)
		{
			Vector3 hslCol = ColorRGB.DecodeHSLColor(hslColors[i]);
			float r, g, b;
			ColorRGB.HSLtoRGB(hslCol.x, hslCol.y, hslCol.z, out r, out g, out b);
			rgbColors[i] = new Color(r, g, b, 1);
		}

		// The new texture has the source size, so SetPixels gets exactly one color per source
		// pixel.
		Texture2D dec2DTex = new Texture2D(m_hslTex.width, m_hslTex.height);
		dec2DTex.SetPixels(rgbColors);
		dec2DTex.Apply();
		
		// Encode texture into PNG
		byte[] bytes = dec2DTex.EncodeToPNG();
		File.WriteAllBytes(Application.persistentDataPath + "/" + "dec_" + m_hslTex.name + ".png", bytes);

		Debug.Log("Done");
	}
}
