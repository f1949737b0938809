using System.Collections;
using UnityEngine;

/// <summary>
/// The single-player ball. A delivery lasts tween1 + tween2 seconds of game time; a ball that no
/// hit flag marked by then hits the wicket, a marked one plays its outcome. BowlEvent follows.
/// </summary>
public class SP_Ball : MonoBehaviour
{
    public delegate void BowlDelegate();
    public event BowlDelegate BowlEvent;

    public bool fourHit;
    public bool twoHit;
    public bool sixHit;

    /// <summary>
    /// How long the outcome stays on screen before the next delivery.
    /// </summary>
    public const float OutcomeTime = 1f;

    public void Bowl(float tween1, float tween2)
    {
        StartCoroutine(Deliver(tween1, tween2));
    }

    IEnumerator Deliver(float tween1, float tween2)
    {
        // The first tween brings the ball to the pitch, the second to the bat.
        yield return new WaitForSeconds(tween1);
        yield return new WaitForSeconds(tween2);

        if (!PlayOutcome(fourHit, twoHit, sixHit))
        {
            FindObjectOfType<SinglePlayerGameController>().Bowled();
        }
        yield return new WaitForSeconds(OutcomeTime);

        fourHit = twoHit = sixHit = false;
        if (BowlEvent != null)
        {
            BowlEvent();
        }
    }

    /// <summary>
    /// Plays the set flag's outcome on the scene's EventAnimation; false when no flag is set.
    /// </summary>
    public static bool PlayOutcome(bool fourHit, bool twoHit, bool sixHit)
    {
        if (!fourHit && !twoHit && !sixHit)
        {
            return false;
        }
        EVENT_ANIMATION_STATE state = sixHit ? EVENT_ANIMATION_STATE.six : fourHit ? EVENT_ANIMATION_STATE.four : EVENT_ANIMATION_STATE.two;
        FindObjectOfType<EventAnimation>().SetState(state);
        return true;
    }
}
