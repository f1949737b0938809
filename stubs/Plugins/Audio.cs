// Stand-in for the MasterAudio sound engine and HOTween: nothing is heard; MasterAudio keeps the mute
// state and logs each change.
using UnityEngine;

public static class MasterAudio
{
    private static bool _muted;

    public static void PlaySound(string soundName)
    {
        Debug.Log("MasterAudio: playing " + soundName + (_muted ? " (muted)" : string.Empty));
    }

    public static void FadeOutAllOfSound(string soundName, float fadeTime)
    {
        Debug.Log("MasterAudio: fading out " + soundName);
    }

    /// <summary>Nothing is heard, so there is nothing to stop.</summary>
    public static void StopEverything()
    {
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
