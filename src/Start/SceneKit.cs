using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Small builders that the scene code uses in place of the editor: objects, blank placeholder
/// art, UI elements, sounds and prefabs.
/// </summary>
public static class SceneKit
{
    public static GameObject Obj(string name, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent, false);
        }
        return gameObject;
    }

    public static GameObject Obj(string name, Transform parent, Vector3 localPosition)
    {
        GameObject gameObject = Obj(name, parent);
        gameObject.transform.localPosition = localPosition;
        return gameObject;
    }

    /// <summary>A blank placeholder sprite of the given size in world units.</summary>
    public static Sprite BlankSprite(float width, float height)
    {
        Texture2D texture = new Texture2D(Mathf.Max(1, Mathf.RoundToInt(width * Constants.PPU)), Mathf.Max(1, Mathf.RoundToInt(height * Constants.PPU)));
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), Constants.PPU);
    }

    public static SpriteRenderer SpriteObj(string name, Transform parent, float width, float height)
    {
        SpriteRenderer spriteRenderer = Obj(name, parent).AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = BlankSprite(width, height);
        return spriteRenderer;
    }

    /// <summary>A UI element: a GameObject whose transform is a RectTransform.</summary>
    public static RectTransform Ui(string name, Transform parent, bool active = true)
    {
        GameObject gameObject = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            gameObject.transform.SetParent(parent, false);
        }
        gameObject.SetActive(active);
        return (RectTransform)gameObject.transform;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        Text uiText = Ui(name, parent).gameObject.AddComponent<Text>();
        uiText.text = text;
        return uiText;
    }

    public static Image Image(string name, Transform parent, bool active = true)
    {
        Image image = Ui(name, parent, active).gameObject.AddComponent<Image>();
        image.sprite = BlankSprite(1f, 1f);
        return image;
    }

    /// <summary>
    /// A disabled button: a greyed copy of the button of that name, built after it so that it is
    /// drawn over it and takes its touches while shown. Hidden at first.
    /// </summary>
    public static GameObject Cover(string buttonName, Transform parent)
    {
        Image cover = Image(buttonName, parent, false);
        cover.color = new Color(0.5f, 0.5f, 0.5f);
        return cover.gameObject;
    }

    /// <summary>A button whose onClick calls what the screen's button calls.</summary>
    public static Button Button(string name, Transform parent, UnityAction onClick, bool active = true)
    {
        Button button = Image(name, parent, active).gameObject.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>
    /// An animator whose triggers fire the events that the clips would fire, e.g. a screen's
    /// Hide clip ending in Disable.
    /// </summary>
    public static Animator Animator(GameObject gameObject, params (string trigger, Action callback)[] clipEvents)
    {
        Animator animator = gameObject.GetComponent<Animator>() ?? gameObject.AddComponent<Animator>();
        foreach ((string trigger, Action callback) in clipEvents)
        {
            animator.RegisterEvent(trigger, callback);
        }
        return animator;
    }

    /// <summary>A silent placeholder clip of the given length.</summary>
    public static AudioClip Clip(string name, float seconds)
    {
        const int FREQUENCY = 44100;
        return AudioClip.Create(name, Mathf.Max(1, (int)(seconds * FREQUENCY)), 1, FREQUENCY, false);
    }

    /// <summary>
    /// Takes the object out of the running scene, as an asset: no messages, no physics, not found;
    /// Instantiate copies it into the scene.
    /// </summary>
    public static GameObject Prefab(GameObject gameObject)
    {
        Engine.MakePrefab(gameObject);
        return gameObject;
    }
}
