/*
 * Abstract base for bars that display a public normalizedValue.
 */
using UnityEngine;

public abstract class ProgressBar : MonoBehaviour
{
	public float normalizedValue;
}
