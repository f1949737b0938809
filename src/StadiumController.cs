using UnityEngine;

public class StadiumController : MonoBehaviour {

    public Animator _animator;

    /// <summary>
    /// Sets the crowd Animator's playback speed, doing nothing when none is assigned.
    /// </summary>
    public void ChangeCrowdAnimationSpeed(float speed)
    {
        if (_animator != null)
        {
            _animator.speed = speed;
        }
    }
}
