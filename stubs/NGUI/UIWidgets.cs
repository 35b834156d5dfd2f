// Stand-in for NGUI (UI library not available here): rects, widgets, labels, sprites, textures and atlases.
// No drawing: widgets keep their state (text, sprite name, colour, size, depth...) for the game and the host to read.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    // One side of a rect tied to a target: side = target's side at 'relative' (0 = left/bottom, 1 = right/top) + 'absolute'.
    [System.Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            Set(relative, absolute);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public abstract float alpha { get; set; }

    // A clone gets anchors of its own (targets inside the cloned hierarchy moved to their clones) unless the engine
    // copied them already.
    internal override void EngineCloned(Component original)
    {
        UIRect o = (UIRect)original;
        leftAnchor = Unshared(leftAnchor, o.leftAnchor, o.transform, transform);
        rightAnchor = Unshared(rightAnchor, o.rightAnchor, o.transform, transform);
        bottomAnchor = Unshared(bottomAnchor, o.bottomAnchor, o.transform, transform);
        topAnchor = Unshared(topAnchor, o.topAnchor, o.transform, transform);
    }

    private static AnchorPoint Unshared(AnchorPoint mine, AnchorPoint theirs, Transform from, Transform to)
    {
        if (!ReferenceEquals(mine, theirs) || theirs == null)
            return mine;
        AnchorPoint copy = new AnchorPoint(theirs.relative);
        copy.absolute = theirs.absolute;
        copy.target = theirs.target;
        // Walk up both hierarchies together; the first original ancestor holding the target gives the path to follow.
        for (; copy.target != null && from != null && to != null; from = from.parent, to = to.parent)
        {
            List<int> path = new List<int>();
            for (Transform t = theirs.target; t != null; t = t.parent)
            {
                if (t == from)
                {
                    Transform r = to;
                    for (int i = path.Count - 1; i >= 0; --i)
                        r = r.GetChild(path[i]);
                    copy.target = r;
                    return copy;
                }
                int index = 0;
                while (t.parent != null && t.parent.GetChild(index) != t)
                    ++index;
                path.Add(index);
            }
        }
        return copy;
    }

    public bool isAnchored
    {
        get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
    }

    public void SetAnchor(Transform t)
    {
        leftAnchor.Set(t, 0f, 0f);
        rightAnchor.Set(t, 1f, 0f);
        bottomAnchor.Set(t, 0f, 0f);
        topAnchor.Set(t, 1f, 0f);
        UpdateAnchors();
    }

    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        Transform t = go != null ? go.transform : null;
        leftAnchor.Set(t, 0f, left);
        rightAnchor.Set(t, 1f, right);
        bottomAnchor.Set(t, 0f, bottom);
        topAnchor.Set(t, 1f, top);
        UpdateAnchors();
    }

    // Anchors follow their targets every frame (the game animates 'absolute' and expects the rect to move).
    public virtual void UpdateAnchors() { }

    protected virtual void Update()
    {
        if (isAnchored)
            UpdateAnchors();
    }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int depth;
    public int width = 100;
    public int height = 100;
    protected Vector4 m_border;

    public override float alpha
    {
        get { return color.a; }
        set { Color c = color; c.a = value; color = c; }
    }

    public virtual Vector4 border
    {
        get { return m_border; }
        set { m_border = value; }
    }

    // Fraction of the rect left/below the pivot (TopLeft = (0,1), Center = (0.5,0.5)...).
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)pivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    // Corners in world space: bottom-left, top-left, top-right, bottom-right.
    public Vector3[] worldCorners
    {
        get
        {
            Vector2 po = pivotOffset;
            float x0 = -po.x * width, y0 = -po.y * height, x1 = x0 + width, y1 = y0 + height;
            Transform t = transform;
            return new Vector3[]
            {
                t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
                t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)),
            };
        }
    }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }

    public void SetDirty() { }

    public virtual void MakePixelPerfect() { }

    // Lays the rect out between the anchored sides of target widgets (targets without a widget leave their side as is).
    public override void UpdateAnchors()
    {
        Transform parent = transform.parent;
        Vector3 scale = transform.localScale;
        if (scale.x == 0f || scale.y == 0f)
            return;
        Vector2 po = pivotOffset;
        Vector3 pos = transform.localPosition;
        float left = pos.x - po.x * width * scale.x, bottom = pos.y - po.y * height * scale.y;
        float right = left + width * scale.x, top = bottom + height * scale.y;
        bool changed = false;
        changed |= AnchorSide(leftAnchor, parent, true, ref left);
        changed |= AnchorSide(rightAnchor, parent, true, ref right);
        changed |= AnchorSide(bottomAnchor, parent, false, ref bottom);
        changed |= AnchorSide(topAnchor, parent, false, ref top);
        if (!changed)
            return;
        width = Mathf.RoundToInt((right - left) / scale.x);
        height = Mathf.RoundToInt((top - bottom) / scale.y);
        transform.localPosition = new Vector3(left + po.x * (right - left), bottom + po.y * (top - bottom), pos.z);
    }

    private static bool AnchorSide(AnchorPoint anchor, Transform parent, bool horizontal, ref float side)
    {
        if (anchor.target == null)
            return false;
        // GetComponents: looking must not give scene content a blank widget.
        UIWidget[] ws = anchor.target.GetComponents<UIWidget>();
        if (ws.Length == 0)
            return false;
        UIWidget w = ws[0];
        Vector3[] c = w.worldCorners;
        Vector3 a = parent != null ? parent.InverseTransformPoint(c[0]) : c[0];
        Vector3 b = parent != null ? parent.InverseTransformPoint(c[2]) : c[2];
        side = horizontal ? Mathf.Lerp(a.x, b.x, anchor.relative) + anchor.absolute : Mathf.Lerp(a.y, b.y, anchor.relative) + anchor.absolute;
        return true;
    }
}

public class UILabel : UIWidget
{
    public int fontSize = 16;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    private string m_text = "";

    // The text as set (no font, no wrapping).
    public string text
    {
        get { return m_text; }
        set { m_text = value ?? ""; }
    }
}

public class UIBasicSprite : UIWidget
{
    public enum Flip { Nothing, Horizontally, Vertically, Both }

    public Flip flip = Flip.Nothing;
    private float m_fillAmount = 1f;

    public float fillAmount
    {
        get { return m_fillAmount; }
        set { m_fillAmount = Mathf.Clamp01(value); }
    }
}

public class UISprite : UIBasicSprite
{
    public UIAtlas atlas;
    public string spriteName = "";

    // The atlas entry for spriteName, or null (no atlas, or the atlas lacks it).
    public UISpriteData GetAtlasSprite()
    {
        return atlas != null ? atlas.GetSprite(spriteName) : null;
    }

    // Takes the native size of the sprite when the atlas knows it.
    public override void MakePixelPerfect()
    {
        UISpriteData sd = GetAtlasSprite();
        if (sd != null)
            SetDimensions(sd.width, sd.height);
    }
}

public class UITexture : UIBasicSprite
{
    public Texture mainTexture;
    public Material material;

    // Takes the native size of the texture (a texture without a size changes nothing).
    public override void MakePixelPerfect()
    {
        if (mainTexture != null && mainTexture.width > 0 && mainTexture.height > 0)
            SetDimensions(mainTexture.width, mainTexture.height);
    }
}

[System.Serializable]
public class UISpriteData
{
    public string name = "";
    public int x;
    public int y;
    public int width;
    public int height;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    // A blank atlas has no sprites: null.
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;
        foreach (UISpriteData sd in spriteList)
        {
            if (sd.name == name)
                return sd;
        }
        return null;
    }
}
