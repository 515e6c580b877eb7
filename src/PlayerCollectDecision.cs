using UnityEngine;

/// <summary>
/// Collecting goes on while the collect button's press stands and the target is still there to
/// work on. Stick input, a target that is gone or used up, or a press the action has consumed end
/// it: the tool goes back, the scanner looks for targets again and the press is cleared.
/// </summary>
[CreateAssetMenu(menuName = "PluggablePlayer/Decisions/Collect")]
public class PlayerCollectDecision : PlayerDecision
{
    public override bool Decide(PlayerStateController controller)
    {
        ResourceDetector detector = controller.GetComponent<ResourceDetector>();
        Transform target = controller.currentResource != null ? controller.currentResource : detector.currentResource;
        CollectableGameObject collectable = target != null ? target.GetComponent<CollectableGameObject>() : null;
        bool moved = controller.playerConroller.horizontalValue != 0 || controller.playerConroller.verticalValue != 0;

        // A resource is used up at zero strength (a gathered one also turns inactive, a loot box
        // stays and shows its loot).
        if (controller.collectButtonPressed.value && !moved && collectable != null && target.gameObject.activeInHierarchy
            && (controller.currentResource == null || collectable.strengthPoints > 0))
        {
            return true;
        }

        if (controller.currentResource != null || detector.scannerIsInactive)
        {
            controller.playerInventory.OnEndCollect();
            detector.scannerIsInactive = false;
            controller.currentResource = null;
            controller.inCollect = false;
        }
        controller.collectButtonPressed.value = false;
        return false;
    }
}
