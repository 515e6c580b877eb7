/*
 * Gives an enemy's Animator one named call per parameter. Each call uses a hash computed once from
 * the parameter name, so no string is rehashed per call. The attack states are bools that callers
 * must switch off again, death is a trigger, speed is a float and the random factor is an integer.
 */
using UnityEngine;

public class EnemyAnimationController : MonoBehaviour
{
    public Animator animator;

    int currentSpeedFloat = Animator.StringToHash("speed");
    int randomFactorInteger = Animator.StringToHash("randomFactor");
    int distanceAttackBool = Animator.StringToHash("distanceAttack");
    int closeAttackBool = Animator.StringToHash("closeAttack");
    int spellAttackBool = Animator.StringToHash("spellAttack");
    int enemyDieTrtigger = Animator.StringToHash("enemyDie");

    private void Awake()
    {
        // This overwrites any animator assigned in the inspector with the first one found on this
        // object or its children.
        animator = GetComponentInChildren<Animator>(); 
    }

    public void DistanceAttackEnable()
    {
        animator.SetBool(distanceAttackBool, true);
    }

    public void DistanceAttackDisable()
    {
        animator.SetBool(distanceAttackBool, false);
    }

    public void SpellAttackEnable()
    {
        animator.SetBool(spellAttackBool, true);
    }

    public void SpellAttackDisable()
    {
        animator.SetBool(spellAttackBool, false);
    }

    public void CloseAttackEneble()
    {
        animator.SetBool(closeAttackBool, true);
    }

    public void CloseAttackDisable()
    {
        animator.SetBool(closeAttackBool, false);
    }

    public void EnemyDieEnable()
    {
        animator.SetTrigger(enemyDieTrtigger);
    }

    public void EnemyDieDisable()
    {
        animator.ResetTrigger(enemyDieTrtigger);
    }

    public void SetSpeed(float speed)
    {
         animator.SetFloat(currentSpeedFloat, speed);
    }

    public void GetRandom()
    {
        // With int arguments, Range excludes the upper bound, so the factor is always 1 to 9.
        animator.SetInteger(randomFactorInteger, UnityEngine.Random.Range(1, 10));
    }
}
