using UnityEngine;

//Controls the in-Apps screen, which shows the item at indexOfItem
public class InAppsUIHandler : MonoBehaviour
{
    #region PUBLIC FIELDS

    public static int indexOfItem;

    public UILabel ItemName;

    public UILabel ItemPrice;

    #endregion

    #region MONOBEHAVIOUR METHODS

    void OnEnable()
    {
        InApps item = Singleton<GameDataHandler>.Instance.MetaData.InApps[indexOfItem];
        ItemName.text = item.Name;
        ItemPrice.text = "$" + item.Price;
    }

    #endregion
}
