/*
 * Shows one attribute item's name and price. Buy refuses with a toast when money is short and
 * otherwise opens the purchase popout; no money is deducted here.
 */
using Beans;
using TMPro;
using UI;
using UnityEngine;
using Assets.SimpleLocalization.Scripts;

public class ShopItem : MonoBehaviour
{
    public TextMeshProUGUI itemName;
    public TextMeshProUGUI price;
    public AttrItem attrItem;
    
    public void Init(AttrItem newAttrItem)
    {
        attrItem = newAttrItem;
        itemName.text = attrItem.val;
        // The price is truncated to a whole number.
        price.text = $"￥{(int)attrItem.price}";
    }

    public void Buy()
    {
        if (GameManager.singleton.currentMoney < attrItem.price)
        {
            Toast.instance.Show(LocalizationManager.Localize("noCoins"), 3);
            return;
        }
        BuyItemPopout.singleton.Show(attrItem);
    }
}
