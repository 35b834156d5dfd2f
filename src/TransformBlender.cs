/*
 * Component with empty Start and Update; it does nothing at runtime.
 */
using UnityEngine;

public class TransformBlender : MonoBehaviour
{
	void Start () 
    {
	}

	void Update () 
    {
	}
}
