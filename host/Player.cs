// One player of the console host, loaded in that player's own context: turns typed commands into the
// taps and key presses a player makes, and prints what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Player
{
    /// <summary>
    /// Points EngineHost's output, player number and level builder at this player, then loads level
    /// 0 at once. The returned handler runs one command line and reports whether a quit was
    /// requested.
    /// </summary>
    public static Func<string, bool> Start(int number, TextWriter output)
    {
        EngineHost.Output = output;
        EngineHost.PlayerNumber = number;
        EngineHost.LevelBuilder = Levels.Build;
        EngineHost.LoadLevelNow(0);
        return line =>
        {
            try
            {
                // An empty line, a bad argument or a failing game method is only logged, so one
                // bad command never ends the session. Reflection wraps a method's own exception,
                // hence the inner message.
                Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Debug.Log("Error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
            return EngineHost.QuitRequested;
        };
    }

    private static void Run(string[] words)
    {
        switch (words[0])
        {
            case "frame":
                // One step is FrameTime, 0.02 seconds of game time.
                EngineHost.Step(Session.FrameTime);
                break;
            case "press":
                Press(words[1], words.Skip(2).ToArray());
                break;
            case "key":
                // The key must be spelled as a KeyCode member name.
                EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                break;
            case "show":
                Show();
                break;
            case "add":
                // Skip(1) keeps the object's name, so the name is also looked up as the first
                // component type: "add PopupManager UILabel" adds PopupManager and UILabel
                // components to an object named PopupManager.
                Levels.Add(words[1], words.Skip(1).Select(Levels.FindType).ToArray());
                break;
            case "net":
                // Any word but "on" turns the network off.
                EngineHost.Online = words[1] == "on";
                break;
            case "pause":
            case "resume":
                EngineHost.Pause(words[0] == "pause");
                break;
            default:
                Debug.Log("Unknown command: " + words[0]);
                break;
        }
    }

    /// <summary>A tap on the button wired to Type.Method of the active component of that type.</summary>
    private static void Press(string target, string[] args)
    {
        // The target is "Type.Method", for example "GameUIHandler.ShowUI settingsUI". The first
        // active component of that type receives the call.
        string[] parts = target.Split('.');
        Type type = Levels.FindType(parts[0]);
        UnityEngine.Object component = UnityEngine.Object.FindObjectOfType(type);
        if (component == null)
        {
            Debug.Log("Nothing to press: no active " + parts[0]);
            return;
        }
        MethodInfo method = type.GetMethod(parts[1]);
        if (method == null)
        {
            Debug.Log("Nothing to press: no " + target);
            return;
        }
        // Arguments pair with parameters by position. Enums are parsed by member name and other
        // types in the invariant culture, so "SettingsUIHandler.OnMusicVolumeChanged 0.5" passes
        // the float 0.5. Too few arguments throws and gets logged.
        object[] values = method.GetParameters()
            .Select((p, i) => p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i]) : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture))
            .ToArray();
        method.Invoke(component, values);
    }

    /// <summary>One line per active widget: its name and what it shows.</summary>
    private static void Show()
    {
        foreach (GameObject go in EngineHost.ActiveObjects)
        {
            // The first match wins: label text, then sprite, button, slider, texture, 2D sprite
            // and animator. A button adds "disabled" or "greyed" when not enabled or not white.
            // Plain objects print "shown", and objects with any other behaviour or a
            // SpriteRenderer print nothing.
            string shows = go.GetComponent<UILabel>() is UILabel label && label.text.Length > 0 ? label.text
                : go.GetComponent<UISprite>() is UISprite sprite && sprite.spriteName.Length > 0 ? "sprite " + sprite.spriteName
                : go.GetComponent<UIButton>() is UIButton button ? "button " + button.normalSprite + (button.isEnabled ? "" : " disabled") + (button.defaultColor.Equals(Color.white) ? "" : " greyed")
                : go.GetComponent<UISlider>() is UISlider slider ? "slider " + slider.value
                : go.GetComponent<UITexture>() is UITexture texture ? "texture " + texture.mainTexture?.name
                : go.GetComponent<UI2DSprite>() is UI2DSprite sprite2D ? "sprite " + sprite2D.sprite2D?.name
                : go.GetComponent<Animator>() is Animator animator ? "animator speed " + animator.speed + " " + animator.triggers.LastOrDefault()
                : go.GetComponent<Behaviour>() == null && go.GetComponent<SpriteRenderer>() == null ? "shown"
                : null;
            if (shows != null)
            {
                Debug.Log(go.name + ": " + shows);
            }
        }
    }
}
