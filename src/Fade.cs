/*
 * Provides one full-screen fade that persists across scenes. Instance first checks that the Fade
 * layer and the fade shader exist, then lazily builds a GameObject carrying this component, a quad
 * mesh, a renderer and a camera that sees only that layer. FadeIn drives the material's _Opacity
 * toward 1 and FadeOut drives it toward 0 through a coroutine started by name, and only one fade
 * runs at a time. A new fade or SetFadeValue stops the running one. When a fade ends, a fade-out
 * deactivates the object and the optional callback receives its user data.
 */
using System;
using System.Collections;
using UnityEngine;

public class Fade : MonoBehaviour
{
    /// <summary>
    /// Bundles the arguments for FadeCoroutine, which receives them as a single object because the
    /// coroutine is started by name.
    /// </summary>
    private class FadeCoroutineData
    {
        public FadeCoroutineData(Fade.FadeCompleted callback, object userData, float direction, float speed)
        {
            this.Callback = callback;
            this.UserData = userData;
            this.Direction = direction;
            this.Speed = speed;
        }

        public Fade.FadeCompleted Callback
        {
            get;
            set;
        }

        public object UserData
        {
            get;
            set;
        }

        public float Direction
        {
            get;
            set;
        }

        public float Speed
        {
            get;
            set;
        }
    }

    public delegate void FadeCompleted(object userData);

    private const string GameObjectName = "Fade";

    private const string FadeLayerName = "Fade";

    private const string FadeShaderName = "Brarolio-Games/Fade";

    /// <summary>
    /// Cameras with a larger depth draw later, so this camera draws over any camera with a depth
    /// below 1000.
    /// </summary>
    private const int FadeCameraDepth = 1000;

    private const float DefaultSpeed = 3f;

    private static GameObject m_fadeGameObject;

    private static Fade m_instance;

    private Material m_material;

    private int m_opacityShaderPropertyId;

    private bool m_duringFade;

    /// <summary>
    /// Returns null when the layer or the shader is missing. Otherwise the object is created once
    /// and kept across scene loads.
    /// </summary>
    public static Fade Instance()
    {
        if (Fade.m_instance == null)
        {
            if (!Fade.CheckRequirements())
            {
                return null;
            }
            Fade.m_fadeGameObject = new GameObject(GameObjectName, new Type[]
            {
                typeof(Fade),
                typeof(MeshFilter),
                typeof(MeshRenderer),
                typeof(Camera)
            });
            Fade.m_fadeGameObject.layer = LayerMask.NameToLayer(FadeLayerName);
            Fade.m_instance = Fade.m_fadeGameObject.GetComponent<Fade>();
            Fade.m_instance.Initialize();
            UnityEngine.Object.DontDestroyOnLoad(Fade.m_fadeGameObject);
        }
        return Fade.m_instance;
    }

    /// <summary>
    /// When initialFadeValue is given, it sets the starting opacity; without it the fade continues
    /// from the current opacity. Speed is opacity per second, so the default of 3 goes from 0 to 1
    /// in about a third of a second.
    /// </summary>
    public void FadeIn(Fade.FadeCompleted callback = null, object userData = null, float? initialFadeValue = null, float fadeSpeed = DefaultSpeed)
    {
        if (initialFadeValue.HasValue)
        {
            this.m_material.SetFloat(this.m_opacityShaderPropertyId, initialFadeValue.Value);
        }
        this.StartFade(1f, fadeSpeed, callback, userData);
    }

    public void FadeOut(Fade.FadeCompleted callback = null, object userData = null, float? initialFadeValue = null, float fadeSpeed = DefaultSpeed)
    {
        if (initialFadeValue.HasValue)
        {
            this.m_material.SetFloat(this.m_opacityShaderPropertyId, initialFadeValue.Value);
        }
        this.StartFade(-1f, fadeSpeed, callback, userData);
    }

    /// <summary>
    /// Sets opacity at once and cancels a running fade without calling its callback. A value of 0
    /// or below deactivates the object, so the fade camera stops drawing.
    /// </summary>
    public void SetFadeValue(float value)
    {
        this.StopFadeCoroutine();
        this.m_material.SetFloat(this.m_opacityShaderPropertyId, value);
        base.gameObject.SetActive(value > 0f);
    }

    private static bool CheckRequirements()
    {
        if (LayerMask.NameToLayer(FadeLayerName) == -1)
        {
            Debug.LogError("Fade require layer: Fade. Add it in Edit->Project Settings->Tags & Layers");
            return false;
        }
        if (Shader.Find(FadeShaderName) == null)
        {
            Debug.LogError("Couldn't find shader: Brarolio-Games/Fade");
            return false;
        }
        return true;
    }

    private void Initialize()
    {
        Fade.m_fadeGameObject.camera.clearFlags = CameraClearFlags.Color;
        // This camera draws only objects on the Fade layer, which includes this quad.
        Fade.m_fadeGameObject.camera.cullingMask = 1 << LayerMask.NameToLayer(FadeLayerName);
        Fade.m_fadeGameObject.camera.depth = FadeCameraDepth;
        Fade.m_fadeGameObject.GetComponent<MeshFilter>().mesh = this.CreateMesh();
        this.m_material = this.CreateMaterial();
        Fade.m_fadeGameObject.GetComponent<MeshRenderer>().material = this.m_material;
    }

    /// <summary>
    /// Builds a two-triangle quad spanning -1 to 1 in x and y at z = 1.
    /// </summary>
    private Mesh CreateMesh()
    {
        return new Mesh
        {
            vertices = new Vector3[]
            {
                new Vector3(-1f, -1f, 1f),
                new Vector3(-1f, 1f, 1f),
                new Vector3(1f, 1f, 1f),
                new Vector3(1f, -1f, 1f)
            },
            triangles = new int[]
            {
                0,
                1,
                2,
                0,
                2,
                3
            }
        };
    }

    private Material CreateMaterial()
    {
        Shader shader = Shader.Find(FadeShaderName);
        if (shader == null)
        {
            return null;
        }
        // The property id is cached here, so Initialize must run before any fade reads or writes
        // opacity.
        this.m_opacityShaderPropertyId = Shader.PropertyToID("_Opacity");
        Material material = new Material(shader);
        return material;
    }

    /// <summary>
    /// A scene load stops a running fade; its callback is not invoked and opacity stays where it
    /// was.
    /// </summary>
    private void OnLevelWasLoaded(int index)
    {
        this.StopFadeCoroutine();
    }

    private void StartFade(float direction, float fadeSpeed, Fade.FadeCompleted callback = null, object userData = null)
    {
        // Starting a fade while another runs cancels the earlier one without calling its callback.
        if (this.m_duringFade)
        {
            this.StopFadeCoroutine();
        }
        Fade.FadeCoroutineData data = new Fade.FadeCoroutineData(callback, userData, direction, fadeSpeed);
        base.gameObject.SetActive(true);
        this.m_duringFade = true;
        // Starting it by name lets StopFadeCoroutine stop it with StopCoroutine using the same
        // name.
        base.StartCoroutine("FadeCoroutine", data);
    }

    private void StopFadeCoroutine()
    {
        base.StopCoroutine("FadeCoroutine");
        this.m_duringFade = false;
    }

    private IEnumerator FadeCoroutine(object rawData)
    {
        Fade.FadeCoroutineData data = rawData as Fade.FadeCoroutineData;
        // Starts from the material's current opacity, which FadeIn or FadeOut may have just set.
        float opacity = this.m_material.GetFloat(this.m_opacityShaderPropertyId);
        // Loops until opacity reaches 1 when fading in, or 0 when fading out. Example: at speed 3
        // with 0.02 s frames, opacity rises 0.06 per frame, so it takes 17 frames, with the clamp
        // stopping it at 1. If opacity is already at the target, the loop is skipped and
        // completion runs at once, inside StartCoroutine.
        while ((data.Direction != 1f || opacity < 1f) && (data.Direction != -1f || opacity > 0f))
        {
            opacity += data.Direction * data.Speed * Time.deltaTime;
            opacity = Mathf.Clamp01(opacity);
            this.m_material.SetFloat(this.m_opacityShaderPropertyId, opacity);
            yield return null;
        }
        this.OnFadeCompleted(data);
        yield break;
    }

    private void OnFadeCompleted(Fade.FadeCoroutineData data)
    {
        this.m_duringFade = false;
        // Only a finished fade-out hides the object; a finished fade-in leaves the opaque quad
        // active.
        if (data.Direction == -1f)
        {
            base.gameObject.SetActive(false);
        }
        if (data.Callback != null)
        {
            data.Callback(data.UserData);
        }
    }
}
