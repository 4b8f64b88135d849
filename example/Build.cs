/*
 * Creates game objects and attaches configured components so that a scene's layout can be written
 * as code; every sprite and clip is a new placeholder object carrying only a name. Obj is the base
 * maker: the particle, text and button makers call it to get a child object, add one component,
 * and return that component so callers can fill its fields. Renderer, Audio, Anim, the colliders
 * and Body attach to an object the caller already has. The other makers build fresh objects.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>What the editor's scene files would hold: plain makers of objects, with blank placeholder
/// sprites and clips named after their role.</summary>
public static class Build
{
    /// <summary>The project's physics layers: a building's trigger meets only the hero and the enemies.</summary>
    public const int BuildingLayer = 8, PlayerLayer = 9, EnemyLayer = 10;

    /// <summary>
    /// The parent is set with worldPositionStays false, so x and y are local to the parent. Without
    /// a parent the object sits at the scene root, where local and world position are the same.
    /// </summary>
    public static GameObject Obj(string name, GameObject parent = null, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>A template outside the scene, for Instantiate.</summary>
    public static GameObject Prefab(string name)
    {
        return Engine.Prefab(new GameObject(name));
    }

    /// <summary>
    /// Returns its argument so it can wrap Obj in one expression, as the popups and loading screens
    /// in MenuScenes do.
    /// </summary>
    public static GameObject Inactive(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    public static Sprite Spr(string name)
    {
        return new Sprite(name);
    }

    /// <summary>
    /// Names are the base name plus the index: Sprs("quote", 3) gives quote0, quote1 and quote2. A
    /// count of zero gives an empty array, and a negative count throws when the array is allocated.
    /// </summary>
    public static Sprite[] Sprs(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = new Sprite(name + i);
        }
        return sprites;
    }

    public static AudioClip Clip(string name)
    {
        return new AudioClip(name);
    }

    /// <summary>
    /// Named the same way as Sprs: the base name plus the index, from 0 to count - 1.
    /// </summary>
    public static AudioClip[] Clips(string name, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++)
        {
            clips[i] = new AudioClip(name + i);
        }
        return clips;
    }

    public static SpriteRenderer Renderer(GameObject go, string sprite)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        // A null name leaves the renderer with no sprite, as for the quote under the logo in
        // MenuScenes.
        sr.sprite = sprite == null ? null : new Sprite(sprite);
        return sr;
    }

    public static AudioSource Audio(GameObject go)
    {
        return go.AddComponent<AudioSource>();
    }

    public static Animator Anim(GameObject go)
    {
        return go.AddComponent<Animator>();
    }

    public static ParticleSystem Particles(string name, GameObject parent)
    {
        return Obj(name, parent).AddComponent<ParticleSystem>();
    }

    public static BoxCollider2D Box(GameObject go, float width, float height, float offsetX = 0f, float offsetY = 0f)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(offsetX, offsetY);
        return box;
    }

    public static CircleCollider2D Circle(GameObject go, float radius, float offsetX = 0f, float offsetY = 0f)
    {
        CircleCollider2D circle = go.AddComponent<CircleCollider2D>();
        circle.radius = radius;
        circle.offset = new Vector2(offsetX, offsetY);
        return circle;
    }

    /// <summary>A body that moves only by script (velocity or MovePosition): no gravity.</summary>
    public static Rigidbody2D Body(GameObject go)
    {
        Rigidbody2D rb = go.AddComponent<Rigidbody2D>();
        rb.bodyType = RigidbodyType2D.Kinematic;
        // A zero gravity scale also keeps the body from falling if its type is later switched to
        // Dynamic.
        rb.gravityScale = 0f;
        return rb;
    }

    public static TextMeshProUGUI Tmp(string name, GameObject parent, string text = "")
    {
        TextMeshProUGUI t = Obj(name, parent).AddComponent<TextMeshProUGUI>();
        t.text = text;
        return t;
    }

    public static Text Txt(string name, GameObject parent, string text = "")
    {
        Text t = Obj(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>A UI button; `click` is the method the scene binds to its On Click list.</summary>
    public static Button Button(string name, GameObject parent, UnityAction click = null)
    {
        GameObject go = Obj(name, parent);
        Image image = go.AddComponent<Image>();
        // Each button gets its own placeholder sprite, named after the button.
        image.sprite = new Sprite(name);
        Button b = go.AddComponent<Button>();
        b.targetGraphic = image;
        // Without a click method the button has no listener at all; the slot and erase buttons in
        // LoadLevel are made this way.
        if (click != null)
        {
            b.onClick.AddListener(click);
        }
        return b;
    }
}
