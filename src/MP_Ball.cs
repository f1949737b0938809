using System.Collections;
using UnityEngine;

/// <summary>
/// The networked ball, created with PhotonNetwork.Instantiate. It runs on the batter's side; a
/// missed ball runs MultiplayerGameController.Bowled on both players.
/// </summary>
public class MP_Ball : Photon.MonoBehaviour
{
    public delegate void BowlDelegate();
    public event BowlDelegate BowlEvent;

    public bool fourHit;
    public bool twoHit;
    public bool sixHit;

    public void ReadyToBowl(float tween1, float tween2)
    {
        StartCoroutine(Deliver(tween1, tween2));
    }

    IEnumerator Deliver(float tween1, float tween2)
    {
        yield return new WaitForSeconds(tween1);
        yield return new WaitForSeconds(tween2);

        if (!SP_Ball.PlayOutcome(fourHit, twoHit, sixHit))
        {
            photonView.RPC("HitWicket", PhotonTargets.All);
        }
        yield return new WaitForSeconds(SP_Ball.OutcomeTime);

        fourHit = twoHit = sixHit = false;
        if (BowlEvent != null)
        {
            BowlEvent();
        }
    }

    [RPC]
    void HitWicket()
    {
        FindObjectOfType<MultiplayerGameController>().Bowled();
    }
}
