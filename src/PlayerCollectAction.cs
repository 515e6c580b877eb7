using UnityEngine;

/// <summary>
/// Collects from the resource the detector shows, in order: the tool check (a notice when it is
/// missing), the walk to the resource with the scanner held on it, and on arrival the home chest
/// or a ruin opens its panel, an opened loot box shows its loot again, and anything else gets the
/// fitting tool in hand and one collect swing after another. The swings' hits come from the
/// collect clip (PlayerCollectEvents).
/// </summary>
[CreateAssetMenu(menuName = "PluggablePlayer/Actions/Collect")]
public class PlayerCollectAction : PlayerAction
{
    public override void Act(PlayerStateController controller)
    {
        controller.animatorController.SetSpeed(controller.navMeshAgent.velocity.magnitude);

        if (controller.currentResource != null)
        {
            if (!controller.inCollect)
            {
                controller.inCollect = true;
                controller.animatorController.PlayerCollectEnable();
            }
            return;
        }

        ResourceDetector detector = controller.GetComponent<ResourceDetector>();
        Transform target = detector.currentResource;
        if (target == null)
            return;

        Inventory inventory = controller.playerInventory;
        CollectableGameObject collectable = target.GetComponent<CollectableGameObject>();

        if (!detector.scannerIsInactive)
        {
            if (!inventory.CanCollectResource(collectable.requireInstrumentType))
            {
                inventory.notificationEvent.Raise(NotificationType.NoInstrument);
                controller.collectButtonPressed.value = false;
                return;
            }
            detector.scannerIsInactive = true;
            controller.playerConroller.MoveToTarget(target.position);
            return;
        }

        // True for the one frame of arrival.
        if (!controller.playerConroller.playerCanCollectResource)
            return;

        PlayerChest playerChest = target.GetComponent<PlayerChest>();
        RestorableObject restorableObject = target.GetComponent<RestorableObject>();
        DropContainer drop = target.GetComponent<DropContainer>();

        if (playerChest != null)
        {
            inventory.DisplayPlayerChest();
            controller.collectButtonPressed.value = false;
        }
        else if (restorableObject != null)
        {
            inventory.DisplayResorableObject(restorableObject);
            controller.collectButtonPressed.value = false;
        }
        else if (drop != null && drop.isVisible && collectable.strengthPoints <= 0)
        {
            inventory.AddItems(drop);
            controller.collectButtonPressed.value = false;
        }
        else
        {
            inventory.OnBeginCollect(collectable.requireInstrumentType);
            controller.currentResource = target;
        }
    }
}
