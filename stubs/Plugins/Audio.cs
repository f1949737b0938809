// Stand-in for the MasterAudio sound engine and HOTween: nothing is heard; MasterAudio keeps what
// plays, the mute state and the bus volumes, and logs each change.
using System.Collections.Generic;
using UnityEngine;

public static class MasterAudio
{
    private static readonly HashSet<string> _playing = new HashSet<string>();
    private static readonly Dictionary<string, float> _busVolumes = new Dictionary<string, float>();
    private static bool _muted;

    public static void PlaySound(string soundName)
    {
        _playing.Add(soundName);
        Debug.Log("MasterAudio: playing " + soundName + (_muted ? " (muted)" : string.Empty));
    }

    public static void FadeOutAllOfSound(string soundName, float fadeTime)
    {
        _playing.Remove(soundName);
        Debug.Log("MasterAudio: fading out " + soundName);
    }

    public static void StopEverything()
    {
        _playing.Clear();
    }

    public static void MuteEverything()
    {
        _muted = true;
        Debug.Log("MasterAudio: muted");
    }

    public static void UnmuteEverything()
    {
        _muted = false;
        Debug.Log("MasterAudio: unmuted");
    }

    public static void SetBusVolumeByName(string busName, float volume)
    {
        _busVolumes[busName] = volume;
        Debug.Log("MasterAudio: " + busName + " volume " + volume);
    }
}

namespace Holoville.HOTween
{
    public static class HOTween
    {
        /// <summary>Kills every running tween; the game starts none, so there is nothing to kill.</summary>
        public static int Kill()
        {
            return 0;
        }
    }
}
