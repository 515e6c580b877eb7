/*
 * Tries to slow the player's attack and movement for timeDebuff with probability chance, at most
 * once per enemy, since alreadyAffected is never cleared here.
 */
using UnityEngine;

public class EnemyDebufAbility : MonoBehaviour
{
    public float attackSpeedDecrease;
    public float movementSpeedDecrease;
    public float timeDebuff;
    public PlayerStatsSO playerStatsSO;
    [Range(0f, 1f)]
    public float chance;
    private bool alreadyAffected;

    public void DebuffPlayer()
    {
        if (!alreadyAffected && chance > Random.Range(0f, 1f))
        {
            alreadyAffected = true;
            playerStatsSO.DebufPlayer(attackSpeedDecrease, movementSpeedDecrease, timeDebuff);

        }
    }

   
}
