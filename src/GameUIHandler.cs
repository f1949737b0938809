using UnityEngine;

//Controls which main menu panel is on screen
public class GameUIHandler : MonoBehaviour
{
    #region PUBLIC FIELDS

    /// <summary>
    /// One panel per GameUI, indexed by its value.
    /// </summary>
    public GameObject[] panels;

    #endregion

    #region PUBLIC METHODS

    public void ShowUI(GameUI ui)
    {
        for (int i = 0; i < panels.Length; i++)
        {
            NGUITools.SetActive(panels[i], i == (int)ui);
        }
    }

    public void StartQuickPlay()
    {
        Application.LoadLevel((int)GameScenes.SinglePlayerScene);
    }

    #endregion
}
