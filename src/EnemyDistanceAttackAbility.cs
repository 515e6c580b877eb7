/*
 * Ranged counterpart of the melee ability: range, damage, rate and a reload timer advanced only by
 * CheckIfDistanceReloadTimeElapsed.
 */
using UnityEngine;

public class EnemyDistanceAttackAbility : MonoBehaviour
{
    [HideInInspector]
    public float stateDistanceTimeElapsed;

    public bool showDistanceAttackRangeGizmo;
    public float attackDistanceRange;
    public int attackDistancePower;
    public float attackDistanceRate;


    // Start is called before the first frame update
    void Start()
    {
        // Starting the timer at the rate lets the first shot fire immediately.
        stateDistanceTimeElapsed = attackDistanceRate;
    }

    public bool CheckIfDistanceReloadTimeElapsed(float duration)
    {
        stateDistanceTimeElapsed += Time.deltaTime;
        return stateDistanceTimeElapsed >= duration;
    }
}
