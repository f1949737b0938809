using UnityEngine;

//Plays the batsman's animations
public class Batsman : MonoBehaviour
{
    /// <summary>
    /// The trigger name is the enum member's name.
    /// </summary>
    public void SetState(BATSMAN_ANIMATION_STATE state)
    {
        GetComponent<Animator>().SetTrigger(state.ToString());
    }
}
