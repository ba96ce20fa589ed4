// Stand-in for NGUI 2.x (UI widgets): widgets, panels, grid, spring and slider keep their state and lay out or
// move transforms; nothing is drawn. Text is measured at half a font unit per character, one unit per line.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            var t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go == null)
            return;
        go.SetActive(state);
        var t = go.transform;
        for (int i = 0; i < t.childCount; i++)
            SetActive(t.GetChild(i).gameObject, state);
    }

    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T c = t.gameObject.GetComponent<T>();
            if (c != null)
                return c;
        }
        return null;
    }

    public static Vector3 Round(Vector3 v) { return new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)); }
}

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;

    public Transform cachedTransform { get { return transform; } }

    // Nothing is drawn, so there is no geometry to rebuild.
    public void MarkAsChanged() { }

    public virtual void MakePixelPerfect() { cachedTransform.localPosition = NGUITools.Round(cachedTransform.localPosition); }

    protected virtual bool hasContent { get { return true; } }

    // 1 when the widget is active, has content and its position lies inside its panel's clip range (if it clips).
    public int visibleFlag
    {
        get
        {
            if (!enabled || !gameObject.activeInHierarchy || !hasContent)
                return 0;
            var panel = NGUITools.FindInParents<UIPanel>(gameObject);
            if (panel == null || panel.clipRange.z <= 0f || panel.clipRange.w <= 0f)
                return 1;
            Vector3 p = Vector3.zero;
            // In NGUI the panel sets this flag after testing the widget's drawn corners against
            // its clip area. Here only the widget's own position is tested, so a widget whose body
            // lies inside the clip range but whose position lies just outside reads 0.
            for (Transform t = cachedTransform; t != null && t != panel.transform; t = t.parent)
                p = new Vector3(t.localPosition.x + t.localScale.x * p.x, t.localPosition.y + t.localScale.y * p.y, 0f);
            Vector4 c = panel.clipRange;
            return Math.Abs(p.x - c.x) <= c.z / 2f && Math.Abs(p.y - c.y) <= c.w / 2f ? 1 : 0;
        }
    }
}

public class UILabel : UIWidget
{
    public UIFont font;
    public int lineWidth;
    string mText = "";

    public string text
    {
        get { return mText; }
        set { mText = value ?? ""; }
    }

    public Vector2 relativeSize
    {
        get { return UIFont.Measure(mText, lineWidth > 0 ? lineWidth / Math.Max(0.001f, Math.Abs(cachedTransform.localScale.x)) : 0f); }
    }

    public void MakePositionPerfect() { cachedTransform.localPosition = NGUITools.Round(cachedTransform.localPosition); }

    protected override bool hasContent { get { return mText.Length > 0; } }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UISlicedSprite : UISprite
{
}

public class UITiledSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
    float mFill = 1f;
    public float fillAmount
    {
        get { return mFill; }
        set { mFill = Math.Clamp(value, 0f, 1f); }
    }
}

public class UIFont : MonoBehaviour
{
    public enum SymbolStyle { Colored }
    const float CharWidth = 0.5f;
    public Font dynamicFont;
    public UIFont replacement;

    public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle) { return Measure(text, 0f); }

    // Size in font units; lines wrap at maxWidth (font units) when it is above zero.
    internal static Vector2 Measure(string text, float maxWidth)
    {
        int perLine = maxWidth > 0f ? Math.Max(1, (int)(maxWidth / CharWidth)) : int.MaxValue;
        int lines = 0, widest = 0;
        foreach (var line in (text ?? "").Split('\n'))
        {
            lines += line.Length == 0 ? 1 : (line.Length - 1) / perLine + 1;
            widest = Math.Max(widest, Math.Min(line.Length, perLine));
        }
        return new Vector2(widest * CharWidth, lines);
    }
}

public class UIAtlas : MonoBehaviour
{
    public UIAtlas replacement;
}

public class UIPanel : MonoBehaviour
{
    public Vector4 clipRange;

    public Transform cachedTransform { get { return transform; } }

    public UIWidget[] widgets
    {
        get
        {
            var list = new List<UIWidget>();
            foreach (var w in gameObject.GetComponentsInChildren<UIWidget>())
                if (NGUITools.FindInParents<UIPanel>(w.gameObject) == this)
                    list.Add(w);
            return list.ToArray();
        }
    }
}

public class UIDraggablePanel : MonoBehaviour
{
    public delegate void OnDragFinished();
    public OnDragFinished onDragFinished;
    public Vector3 scale = Vector3.one;
    public float momentumAmount = 35f;
    public Vector3 currentMomentum;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }

    // Left-over momentum dies down over the frames.
    void LateUpdate()
    {
        currentMomentum = currentMomentum * Math.Max(0f, 1f - 9f * Time.unscaledDeltaTime);
        if (currentMomentum.magnitude < 0.0001f)
            currentMomentum = Vector3.zero;
    }
}

// Moves its object's localPosition toward target (shifting a panel's clip range with it), then disables itself.
public class SpringPanel : MonoBehaviour
{
    public Vector3 target;
    public float strength = 10f;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = go.GetComponent<SpringPanel>();
        if (sp == null)
            sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        var t = transform;
        Vector3 before = t.localPosition;
        Vector3 after = Go.lerp(before, target, 1f - MathF.Exp(-strength * Time.unscaledDeltaTime));
        if ((after - target).magnitude < 0.1f)
        {
            after = target;
            enabled = false;
        }
        t.localPosition = after;
        var panel = GetComponent<UIPanel>();
        if (panel != null)
        {
            Vector4 c = panel.clipRange;
            panel.clipRange = new Vector4(c.x - (after.x - before.x), c.y - (after.y - before.y), c.z, c.w);
        }
    }
}

// Reposition lays out the active children in name order in one row (Horizontal) or column (Vertical).
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool repositionNow;

    void Start() { Reposition(); }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        var t = transform;
        var list = new List<Transform>();
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf)
                list.Add(t.GetChild(i));
        // NGUI sorts by name only when the grid's sorted flag is set. This stub always sorts,
        // using an ordinal comparison.
        list.Sort((a, b) => string.CompareOrdinal(a.gameObject.name, b.gameObject.name));
        int n = 0;
        foreach (var c in list)
        {
            float z = c.localPosition.z;
            c.localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * n, 0f, z) : new Vector3(0f, -cellHeight * n, z);
            n++;
        }
    }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize }
    public Scaling scalingStyle = Scaling.PixelPerfect;
    public int manualHeight = 720;

    public bool automatic { get { return scalingStyle != Scaling.FixedSize; } }
}

// Radio group: checking one box unchecks the others under the same radioButtonRoot. A click toggles it.
public class UICheckbox : MonoBehaviour
{
    public Transform radioButtonRoot;
    bool mChecked;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (mChecked == value)
                return;
            mChecked = value;
            if (value && radioButtonRoot != null)
                foreach (var cb in radioButtonRoot.gameObject.GetComponentsInChildren<UICheckbox>())
                    if (cb != this && cb.radioButtonRoot == radioButtonRoot)
                        cb.isChecked = false;
        }
    }

    void OnClick()
    {
        if (radioButtonRoot == null || !mChecked)
            isChecked = !mChecked;
    }
}

// A changed value is sent as functionName to eventReceiver (e.g. OptionsBehaviour.OnSliderMusicChange).
public class UISlider : MonoBehaviour
{
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    float mValue = 1f;

    public float sliderValue
    {
        get { return mValue; }
        set
        {
            float v = Math.Clamp(value, 0f, 1f);
            if (v == mValue)
                return;
            mValue = v;
            // NGUI sends the new value as the message argument and does not require a receiver.
            // This stub sends the message with no argument.
            if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
                eventReceiver.SendMessage(functionName);
        }
    }
}

public class UIScrollBar : MonoBehaviour
{
    float mValue;
    public float scrollValue
    {
        get { return mValue; }
        set { mValue = Math.Clamp(value, 0f, 1f); }
    }
}

public class UIInput : MonoBehaviour
{
}
