/*
 * Attaches to a fence object; its Start and Update callbacks do nothing.
 */
using UnityEngine;

public class Fence : MonoBehaviour
{
    private void Start()
    {
    }

    private void Update()
    {
    }
}
