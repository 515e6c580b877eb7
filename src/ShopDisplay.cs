using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop panel with its tabs (panels); one tab is shown at a time. Its buy buttons go to the
/// PurchaseManager on the object tagged GameManager.
/// </summary>
public class ShopDisplay : MonoBehaviour
{
    public GameObject coinPanel;
    public List<GameObject> otherPanels = new List<GameObject>();

    private string gameManagerTag = "GameManager";

    /// <summary>
    /// Shows the gold-coin tab and hides the others.
    /// </summary>
    public void ShowCoin()
    {
        foreach (GameObject panel in otherPanels)
        {
            panel.SetActive(false);
        }
        coinPanel.SetActive(true);
    }

    /// <summary>
    /// A buy button's call, with the product id of the catalog.
    /// </summary>
    public void Buy(string productId)
    {
        GameObject.FindGameObjectWithTag(gameManagerTag).GetComponent<PurchaseManager>().BuyProduct(productId);
    }
}
