using UnityEngine;

[RequireComponent (typeof(Renderer))]
[ExecuteInEditMode]
public class MaterialAnimator : MonoBehaviour {
    public Color tintColor;

    // Update is called once per frame
    void Update () {
        renderer.sharedMaterial.SetColor("_TintColor", tintColor);
    }
}
