/*
 * Places a currency icon to the left of a price label. Awake sets the label pivot from m_align, so
 * the alignment must be set before Awake. Call UpdateView after each Text change, since it
 * measures the label.
 */
using UnityEngine;

public class PriceControl : MonoBehaviour {

	public enum Align{
		Left,
		Right,
		Center
	}

	public Align m_align = Align.Center;
	
	public UISprite m_icon;
	public UILabel m_label;
	
	private Bounds m_iconBounds;

	void Awake(){
		switch( m_align ){
		case Align.Center:
			m_label.pivot = UIWidget.Pivot.Center;
			break;
		case Align.Left:
			m_label.pivot = UIWidget.Pivot.Left;
			break;
		case Align.Right:
			m_label.pivot = UIWidget.Pivot.Right;
			break;
		}
	}

	public string Text {
		set {
			m_label.text = "&soft;" + Utils.FormatCurrency( value );
		}
	}

	public void UpdateView(){

		float offset = 0;
		switch( m_align ){
		case Align.Center:
			// The icon centre sits left of the label's left edge by half the icon's width. With a
			// 100-wide label and a 20-wide icon, offset = 50 + 10 = 60.
			offset = NGUIMath.CalculateAbsoluteWidgetBounds( m_label.transform ).size.x / 2f + m_iconBounds.size.x / 2f;
			break;
		case Align.Left:
			offset = m_iconBounds.size.x / 2f;
			break;
		case Align.Right:
			offset = NGUIMath.CalculateAbsoluteWidgetBounds( m_label.transform ).size.x + m_iconBounds.size.x / 2f;
			break;
		}

		m_icon.transform.position = new Vector3( m_label.transform.position.x - offset, m_icon.transform.position.y, m_icon.transform.position.z );
	}
}
