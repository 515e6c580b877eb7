using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Billing, on the GameManager object: registers the shop's products with the store once the
/// catalog is downloaded.
/// </summary>
public class PurchaseManager : MonoBehaviour
{
    [Tooltip("Catalog to sell; when unset, the GameManager's on this object")]
    public ShopItemStorage shopItemStorage;

    public void InitializePurchasing()
    {
        if (shopItemStorage == null)
        {
            GameManager gameManager = GetComponent<GameManager>();
            if (gameManager != null)
            {
                shopItemStorage = gameManager.shopItemStorage;
            }
        }

        List<string> productIds = new List<string>();
        if (shopItemStorage != null)
        {
            foreach (ShopItem item in shopItemStorage.items)
            {
                productIds.Add(item.productId);
            }
        }
        StandInStore.Initialize(productIds);
    }
}
