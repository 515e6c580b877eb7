/*
 * Spawns floating text prefabs when the player deals damage, takes damage or is healed. Each
 * handler takes the sender's Transform, raises its world position by upOffset and projects it to a
 * screen point with Camera.main. It then instantiates the matching prefab under parentTransform,
 * at that point plus a random offset. The Awake subscriptions need pso.playerManager and a
 * PlayerAnimationsEvents child to exist already.
 */
using System;
using UnityEngine;

public class DamageTextEmmiter : MonoBehaviour {
    public PlayerStatsSO pso;
    public FloatingText damageFromPlayerPrefab;
    public FloatingText damageToPlayerPrefab;
    public FloatingText healingPlayerPrefab;
    public Transform parentTransform;
    public float positionRandomizerX = 100f;
    public float positionRandomizerY = 100f;
    /// <summary>
    /// Lifts the text above the character's pivot. It is set to 1.8 world units up in Awake.
    /// </summary>
    Vector3 upOffset = new Vector3();
    void Awake() {
        upOffset = new Vector3(0f, 1.8f, 0f);
        pso.playerManager.GetComponentInChildren<PlayerAnimationsEvents>().onDealDamage += OnPlayerAttack;
        pso.playerManager.healEvent += OnPlayerHealed;
        pso.playerManager.dmgEvent += OnPlayerDamaged;
    }
    public void EmitHealing(String str, Vector2 pos) {
        // Spawned texts use no pooling: each FloatingText destroys itself when its animation clip
        // ends.
        FloatingText text = Instantiate(healingPlayerPrefab, pos + GetRandomVector(), Quaternion.identity, parentTransform);
        text.SetText(str);
    }
    public void EmitPlayerAttackDamage(String str, Vector2 pos) {
        FloatingText text = Instantiate(damageFromPlayerPrefab, pos + GetRandomVector(), Quaternion.identity, parentTransform);
        text.SetText(str);
    }
    public void EmitPlayerGetDamaged(String str, Vector2 pos) {
        FloatingText text = Instantiate(damageToPlayerPrefab, pos + GetRandomVector(), Quaternion.identity, parentTransform);
        text.SetText(str);
    }
    /// <summary>
    /// Returns an offset spread uniformly within ±positionRandomizerX and ±positionRandomizerY.
    /// With the defaults of 100, a text lands up to 100 screen units away from the projected point
    /// on each axis, so hits that come close together do not overlap exactly.
    /// </summary>
    public Vector2 GetRandomVector() {
        return new Vector2(UnityEngine.Random.Range(-positionRandomizerX, positionRandomizerX), UnityEngine.Random.Range(-positionRandomizerY, positionRandomizerY));
    }
    public void OnPlayerAttack(object sender, EventArgs args) {
        TextEmitEventArgs argument = args as TextEmitEventArgs;
        // For attack events the sender is the damaged enemy's Transform, so the number appears
        // above the enemy rather than above the player.
        Transform enemyTransform = sender as Transform;
        Vector2 enemyPosition = Camera.main.WorldToScreenPoint(enemyTransform.position + upOffset);
        EmitPlayerAttackDamage(argument.message, enemyPosition);
    }
    public void OnPlayerDamaged(object sender, EventArgs args) {
        TextEmitEventArgs argument = args as TextEmitEventArgs;
        Transform playerTransform = sender as Transform;
        Vector2 playerPosition = Camera.main.WorldToScreenPoint(playerTransform.position + upOffset);
        EmitPlayerGetDamaged(argument.message, playerPosition);
    }
    public void OnPlayerHealed(object sender, EventArgs args) {
        TextEmitEventArgs argument = args as TextEmitEventArgs;
        Transform playerTransform = sender as Transform;
        Vector2 playerPosition = Camera.main.WorldToScreenPoint(playerTransform.position + upOffset);
        EmitHealing(argument.message, playerPosition);
    }
}
