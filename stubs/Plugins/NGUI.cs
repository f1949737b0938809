// Stand-in for the NGUI widgets, tweener and helpers that the game calls. Widgets only hold what they
// show; the console host prints them.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback _callback;

    public EventDelegate(Callback callback)
    {
        _callback = callback;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
        {
            del._callback();
        }
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        if (go != null)
        {
            go.SetActive(state);
        }
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }
}

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}

public class UISprite : MonoBehaviour
{
    public string spriteName = string.Empty;
}

public class UI2DSprite : MonoBehaviour
{
    public Sprite sprite2D;
}

public class UI2DSpriteAnimation : MonoBehaviour
{
    public Sprite[] frames;
}

public class UITexture : MonoBehaviour
{
    public Texture mainTexture;
}

public class UISlider : MonoBehaviour
{
    private float _value = 1;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>Clamped to 0..1; onChange runs when the value changes.</summary>
    public float value
    {
        get { return _value; }
        set
        {
            float clamped = Mathf.Clamp01(value);
            if (clamped != _value)
            {
                _value = clamped;
                EventDelegate.Execute(onChange);
            }
        }
    }
}

public class UIButton : MonoBehaviour
{
    public Color defaultColor = Color.white;
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f);
    public string normalSprite = string.Empty;
    public string pressedSprite = string.Empty;
    public bool isEnabled = true;
}

/// <summary>Runs for duration seconds of game time while enabled, then disables itself and runs onFinished.</summary>
public class TweenRotation : MonoBehaviour
{
    public float duration = 1;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float _elapsed;

    public void ResetToBeginning()
    {
        _elapsed = 0;
    }

    public void PlayForward()
    {
        enabled = true;
    }

    void Update()
    {
        // This only counts time and turns nothing, unlike NGUI's TweenRotation, which rotates
        // between its from and to angles and by default uses unscaled time.
        _elapsed += Time.deltaTime;
        if (_elapsed >= duration)
        {
            _elapsed = 0;
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }
}
