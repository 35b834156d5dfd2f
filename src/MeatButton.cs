/*
 * Holds a label reference for a button and has no behaviour of its own.
 */
using UnityEngine;

public class MeatButton : MonoBehaviour {

	public UILabel m_label;
}
