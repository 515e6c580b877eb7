/*
 * Holds melee range, damage and rate, plus a reload timer that advances only when
 * CheckIfCloseReloadTimeElapsed is called.
 */
using UnityEngine;

public class EnemyCloseAttackAbility : MonoBehaviour
{
    [HideInInspector]
    public float stateCloseTimeElapsed;

    public bool showCloseAttackRangeGizmo;
    public float attackCloseRange;
    public int attackClosePower;
    public float attackCloseRate;

    // Start is called before the first frame update
    void Start()
    {
        // Starting the timer full lets the first attack fire on the first check.
        stateCloseTimeElapsed = attackCloseRate;
    }

    public bool CheckIfCloseReloadTimeElapsed(float duration)
    {
        stateCloseTimeElapsed += Time.deltaTime;
        return stateCloseTimeElapsed >= duration;
    }
}
