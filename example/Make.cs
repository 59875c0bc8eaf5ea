using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The few shapes the scene and prefab builders share: plain objects, colliders and UI rects.
/// UI rects follow the stand-in's geometry: a RectTransform's position is its centre in screen
/// pixels (see stubs/UnityEngine/EventSystems.cs).
/// </summary>
public static class Make
{
    /// <summary>Layer "UI_block": taps on these graphics don't reach the world (PlayerController).</summary>
    public const int UIBlock = 11;

    public static GameObject Go(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    /// <summary>A box standing on its object's position, size.y high, on the given layer.</summary>
    public static BoxCollider Box(GameObject go, int layer, float sx, float sy, float sz, bool trigger = false)
    {
        go.layer = layer;
        var box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(sx, sy, sz);
        box.center = new Vector3(0, sy / 2, 0);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>A 2D object with a sprite renderer (and a box collider when w &gt; 0).</summary>
    public static GameObject Sprite2D(string name, GameObject parent, float x, float y, float w = 0, float h = 0)
    {
        var go = Go(name, parent, x, y);
        go.AddComponent<SpriteRenderer>();
        if (w > 0) go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return go;
    }

    /// <summary>A UI rect centred on screen point (x, y), w by h pixels, on the UI_block layer.</summary>
    public static GameObject Ui(string name, GameObject parent, float x, float y, float w, float h)
    {
        var go = new GameObject(name);
        var rt = go.AddComponent<RectTransform>();
        if (parent != null) rt.SetParent(parent.transform, false);
        rt.position = new Vector3(x, y, 0);
        rt.sizeDelta = new Vector2(w, h);
        go.layer = UIBlock;
        return go;
    }

    public static Image Img(string name, GameObject parent, float x, float y, float w, float h)
    {
        return Ui(name, parent, x, y, w, h).AddComponent<Image>();
    }

    /// <summary>A full-screen panel with a background image.</summary>
    public static GameObject Panel(string name, GameObject parent, bool active = false)
    {
        var go = Img(name, parent, 960, 540, 1920, 1080).gameObject;
        go.SetActive(active);
        return go;
    }

    public static Text Label(string name, GameObject parent, float x, float y, float w, float h, string text)
    {
        var t = Ui(name, parent, x, y, w, h).AddComponent<Text>();
        t.text = text;
        t.raycastTarget = false;
        return t;
    }

    /// <summary>A button (Image + Button + label) whose click runs the given calls in order, as
    /// the Inspector's onClick list would.</summary>
    public static Button Btn(string name, GameObject parent, float x, float y, float w, float h, string label, params UnityAction[] onClick)
    {
        var img = Img(name, parent, x, y, w, h);
        var b = img.gameObject.AddComponent<Button>();
        foreach (var call in onClick) b.onClick.AddListener(call);
        if (label != null) Label("Label", img.gameObject, x, y, w, h, label);
        return b;
    }

    /// <summary>The label of a button made by Btn.</summary>
    public static Text LabelOf(GameObject button)
    {
        return button.transform.GetChild(0).GetComponent<Text>();
    }
}
