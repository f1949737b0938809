/*
 * Fires the Animator trigger named exactly like the given state value on this object.
 */
using UnityEngine;

public class EventAnimation : MonoBehaviour
{
    private Animator _animator;

    void Awake()
    {
        _animator = gameObject.GetComponent<Animator>();
    }
    public void SetState(EVENT_ANIMATION_STATE state)
    {
        _animator.SetTrigger(state.ToString());
    }

}
