/*
 * Loads an animal render texture from Resources into an icon, falling back through less specific
 * names, and unloads the previously shown texture when it is replaced or the icon is destroyed.
 */
using UnityEngine;

public class AnimalIcon : MonoBehaviour
{
	public UITexture m_icon;
	private string m_defaultSprite = "raccoonv2";

	private Object m_usedTexture;

	public void ChangeSprite(string animalType, string attType, int colorOptionIndex)
	{
		Debug.LogWarning("This method is obsolete. All animal miniatures are to be read from UI Atlas");

		Texture2D texture = null;

		// Lookup order is type plus attachment, type plus color index, type plus 0, then the
		// default; type "raccoon", attachment "v3", color 2 tries raccoonv3, raccoon2, raccoon0,
		// raccoonv2.
		if (!string.IsNullOrEmpty(attType))
		{
			texture = (Texture2D)Resources.Load("AnimalRenders/" + animalType + attType, typeof(Texture2D));
		}

		if (texture == null)
		{
			texture = (Texture2D)Resources.Load("AnimalRenders/" + animalType + colorOptionIndex, typeof(Texture2D));
		}


		if (texture == null)
		{
			texture = (Texture2D)Resources.Load("AnimalRenders/" + animalType + 0, typeof(Texture2D));
		}

		if (texture == null)
		{
			texture = (Texture2D)Resources.Load("AnimalRenders/" + m_defaultSprite, typeof(Texture2D));
		}

		m_icon.mainTexture = texture;
		m_icon.MakePixelPerfect();

		if (m_usedTexture != null)
			Resources.UnloadAsset(m_usedTexture);

		m_usedTexture = texture;

	}

	void OnDestroy()
	{
		if (m_usedTexture != null)
			Resources.UnloadAsset(m_usedTexture);
	}
}
