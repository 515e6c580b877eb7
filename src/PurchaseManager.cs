using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Billing, on the GameManager object: registers the shop's products with the store once the
/// catalog is downloaded, and buys them.
/// </summary>
public class PurchaseManager : MonoBehaviour
{
    public ShopItemStorage shopItemStorage;

    public void InitializePurchasing()
    {
        List<string> productIds = new List<string>();
        foreach (ShopItem item in shopItemStorage.items)
        {
            productIds.Add(item.productId);
        }
        StandInStore.Initialize(productIds);
    }

    /// <summary>
    /// Asks the store for the product; only a paid purchase grants its gold, tech coins or item
    /// (the item through the ShoppingManager on this object). Returns whether it was paid.
    /// </summary>
    public bool BuyProduct(string productId)
    {
        if (!StandInStore.Purchase(productId))
        {
            Debug.Log("Purchase of " + productId + " is not paid");
            return false;
        }

        ShopItem item = shopItemStorage.items.Find(someItem => someItem.productId == productId);
        PlayerStatsSO playerStatsSO = GetComponent<GameManager>().playerStatsSO;
        if (item.goldCoin != 0)
        {
            playerStatsSO.ChangeGoldCoin(item.goldCoin);
        }
        if (item.techCoin != 0)
        {
            playerStatsSO.ChangeTechCoin(item.techCoin);
        }
        if (!string.IsNullOrEmpty(item.itemName))
        {
            GetComponent<ShoppingManager>().AddReward(item.itemName, true, item.count);
        }
        return true;
    }
}
