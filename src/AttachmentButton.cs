/*
 * Fills a GUI button with an uppercased label, an animal icon at native pixel size and a type
 * string that callers read back through Type.
 */
using UnityEngine;

public class AttachmentButton : BaseButton 
{
	public UISprite m_icon;
	
	private string m_type;
	
	public string Type { get {return m_type;} }
	
	public void Initialize(string type, string name, string animalType)
	{
		m_type = type;
		
		m_label.text = name.ToUpper();
		
		AnimalFactory.Instance.SetupAnimalIcon(m_icon, animalType, false);
		
		m_icon.MakePixelPerfect();
		
		gameObject.layer = LayerMask.NameToLayer("GUI");
	}
}
