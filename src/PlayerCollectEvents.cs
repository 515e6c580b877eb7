using UnityEngine;

/// <summary>
/// Receives the collect clip's animation events on the player's model: CollectHit at the hit
/// frame, EndCollect at the end of the clip.
/// </summary>
public class PlayerCollectEvents : MonoBehaviour
{
    private PlayerStateController controller;

    /// <summary>
    /// One hit on the resource being collected. A loot box opens at its last hit; a tech-coin
    /// resource rolls its coin at its last hit; any other resource puts the tool back and gives its
    /// loot and experience at its last hit.
    /// </summary>
    public void CollectHit()
    {
        if (controller.currentResource == null || !controller.currentResource.gameObject.activeInHierarchy)
            return;

        CollectableGameObject collectable = controller.currentResource.GetComponent<CollectableGameObject>();
        DropContainer drop = controller.currentResource.GetComponent<DropContainer>();
        Inventory inventory = controller.playerInventory;

        if (drop != null && drop.isVisible)
        {
            collectable.CollectingLootBox();
            if (collectable.strengthPoints <= 0)
                inventory.AddItems(drop);
        }
        else if (collectable.techChance > 0)
        {
            if (collectable.CollectingTechResource())
                inventory.playerStats.ChangeTechCoin(1);
        }
        else
        {
            collectable.CollectingResource();
            if (collectable.strengthPoints == 0)
            {
                // The tool goes back first, so the loot does not fill the slot it left.
                inventory.OnEndCollect();
                inventory.AddItems(drop);
                inventory.playerStats.ChangeExp(collectable.expPoint);
            }
        }
    }

    /// <summary>
    /// The swing is over, so the collect action may swing again.
    /// </summary>
    public void EndCollect()
    {
        controller.inCollect = false;
    }

    private void Awake()
    {
        controller = GetComponentInParent<PlayerStateController>();
    }
}
