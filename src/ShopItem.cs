/*
 * Holds one in-app shop entry's name, description, price and type, all set together by
 * SetItemData.
 */
using UnityEngine;

//Controls the shop item appear on in-Apps screen
public class ShopItem : MonoBehaviour 
{
    #region PUBLIC FIELDS

    public string ItemName = string.Empty;

    public string ItemDescription = string.Empty;

    public int ItemPrice = 0;

    public ShopItemType ItemType;


    #endregion

    #region PUBLIC METHODS

    public void SetItemData(string itemName, string itemDescription, int itemPrice, ShopItemType itemType)
    {
        ItemName = itemName;
        ItemDescription = itemDescription;
        ItemPrice = itemPrice;
        ItemType = itemType;
        // The sprite name is the item name plus Shop, so each item name needs a matching sprite.
        gameObject.GetComponent<UISprite>().spriteName = itemName + "Shop";
    }

    #endregion
}
