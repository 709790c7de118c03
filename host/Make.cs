// Factories the scene builders share: objects, UI pieces, prefabs used in several scenes, and blank
// placeholder sprites and clips where the art and sound would be.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

static class Make
{
    // A child of parent (a root when parent is null); children of a prefab belong to that prefab.
    public static GameObject Obj(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform);
        }
        if (!active)
        {
            go.SetActive(false);
        }
        return go;
    }

    public static T Add<T>(this GameObject go) where T : Component, new() => go.AddComponent<T>();

    public static GameObject At(this GameObject go, float x, float y)
    {
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    public static GameObject Prefab(string name) => Engine.Prefab(name);

    public static GameObject Tagged(string name, string tag)
    {
        GameObject go = Obj(null, name);
        go.tag = tag;
        return go;
    }

    // The layers PopupManager finds by tag on every call; returns the popup layer.
    public static GameObject Layers()
    {
        GameObject popups = Tagged("UI_Popup", "UI_Popup");
        Tagged("UI_Message", "UI_Message");
        return popups;
    }

    public static Text Text(GameObject parent, string name, string text = "")
    {
        var t = Obj(parent, name).Add<Text>();
        t.text = text;
        return t;
    }

    public static InputField Input(GameObject parent, string name)
    {
        return Obj(parent, name).Add<InputField>();
    }

    public static Image Img(this GameObject go, string sprite = null)
    {
        var i = go.Add<Image>();
        i.sprite = Spr(sprite ?? go.name);
        return i;
    }

    public static Image Image(GameObject parent, string name, bool active = true) => Obj(parent, name, active).Img();

    public static GameObject Panel(GameObject parent, string name, string text = "")
    {
        GameObject go = Obj(parent, name, false);
        Text(go, "Text", text);
        return go;
    }

    // A content box of a scroll view, laid out by ScrollViewContentsBox.
    public static GameObject Grid(GameObject parent, string name, bool vertical, int perLine, bool active = true)
    {
        GameObject go = Obj(parent, name, active);
        var grid = go.Add<GridLayoutGroup>();
        grid.cellSize = vertical ? new Vector2(300, 300) : new Vector2(230, 230);
        grid.spacing = new Vector2(20, 20);
        var box = go.Add<ScrollViewContentsBox>();
        box.vertical = vertical;
        box.horizontal = !vertical;
        box.cellNumberOnOneLine = perLine;
        return go;
    }

    public static Sprite Spr(string name)
    {
        var s = Sprite.Create(new Texture2D(100, 100), new Rect(0, 0, 100, 100), new Vector2(0.5f, 0.5f), 100);
        s.name = name;
        return s;
    }

    public static Sprite[] Sprs(string prefix, int n) => Enumerable.Range(0, n).Select(i => Spr(prefix + i)).ToArray();
    public static Sprite[] Sprs<E>(string prefix) where E : Enum => Enum.GetNames(typeof(E)).Select(n => Spr(prefix + n)).ToArray();

    public static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    public static AudioClip[] Clips<E>(string prefix, float seconds = 1) where E : Enum =>
        Enum.GetNames(typeof(E)).Select(n => Clip(prefix + n, seconds)).ToArray();

    public static IEnumerable<E> Values<E>() where E : Enum => Enum.GetValues(typeof(E)).Cast<E>();

    // --- pieces used by several scenes

    public static CharacterImageMaker Maker(this GameObject go, bool itemPreview = false)
    {
        var m = go.Add<CharacterImageMaker>();
        m.isItemObj = itemPreview;
        m.imagePrefab = Prefab("PartImage").Img("part");
        return m;
    }

    public static ColorItemImageMaker ColorMaker()
    {
        GameObject go = Prefab("ColorItemImage");
        var m = go.Add<ColorItemImageMaker>();
        // Item boxes treat every sort below Body as a colour item, so there is a bottle for each of them.
        m.bottleSprites = Enumerable.Range(0, (int)CLOTHING.Body).Select(i => Spr("bottle_" + (CLOTHING)i)).ToArray();
        m.bottleImage = Image(go, "Bottle");
        m.liquidImage = Image(go, "Liquid");
        return m;
    }

    // Parts prefabs by PARTS, each a SpriteRenderer with its Parts.
    public static List<Parts> PartsPrefabs() => Values<PARTS>().Select(s =>
    {
        GameObject go = Prefab("Parts_" + s);
        go.Add<SpriteRenderer>();
        var p = go.Add<Parts>();
        p.sort = s;
        return p;
    }).ToList();

    // Part groups by PARTSGROUP under the character. A root part of sort Body takes its sorting order from
    // its parent's Parts, so each group carries a Parts (sort Sub) with a SpriteRenderer at order 0.
    public static List<Transform> PartGroups(GameObject character) => Enum.GetNames(typeof(PARTSGROUP)).Select(n =>
    {
        GameObject go = Obj(character, n);
        go.Add<SpriteRenderer>();
        go.Add<Parts>();
        return go.transform;
    }).ToList();
}
