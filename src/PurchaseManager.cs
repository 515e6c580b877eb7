using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Billing, on the GameManager object: registers the shop's products with the store once the
/// catalog is downloaded, and buys them.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    public ShopItemStorage shopItemStorage;

    private IStoreController storeController;

    public void InitializePurchasing()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (ShopItem item in shopItemStorage.items)
        {
            builder.AddProduct(item.productId, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Purchasing is not initialized: " + error);
    }

    /// <summary>
    /// Asks the store for the product; nothing happens before the store is initialized.
    /// </summary>
    public void BuyProduct(string productId)
    {
        if (storeController != null)
        {
            storeController.InitiatePurchase(productId);
        }
    }

    /// <summary>
    /// A paid purchase grants its gold, tech coins or item (the item through the ShoppingManager
    /// on this object).
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        ShopItem item = shopItemStorage.items.Find(someItem => someItem.productId == e.purchasedProduct.definition.id);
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
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
    }
}
