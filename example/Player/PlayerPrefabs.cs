using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace Example
{
    /// <summary>
    /// Player parts of the prefabs (analysis/boot.md 6b, combat.md 6.2-6.3): the pluggable player AI,
    /// the models' animator states with the attack clip's events; on the user interface the stick,
    /// the energy button, the death screen's buttons and the floating damage numbers.
    /// </summary>
    public partial class Prefabs
    {
        partial void AddPlayerParts(GameObject player)
        {
            PlayerStateController ai = player.AddComponent<PlayerStateController>();
            ai.currentState = assets.walkingState;
            ai.remainState = assets.playerRemainState;
            ai.attackButtonPressed = assets.attackButtonPressed;

            PlayerManager pm = player.GetComponent<PlayerManager>();
            foreach (GameObject model in new[] { pm.manModel, pm.womanModel })
            {
                model.AddComponent<PlayerAnimationsEvents>();
                Animator animator = model.GetComponent<Animator>();
                // The controller's parameters (PlayerAnimationController); the triggers attack and playerDie start their states.
                animator.AddParameter("speed", 0f);
                animator.AddParameter("attackSpeed", 1f);
                animator.AddParameter("attackAnimation", 0);
                animator.AddParameter("hasItemInHand", false);
                animator.AddState("Locomotion", null, 1f, true);
                // The swing (its pace the attack-speed multiplier): the hit at its middle, its end frees the player for the next one.
                AnimatorState swing = animator.AddState("Attack", "attack", 1f, false).AddEvent(0.5f, "DealDamage").AddEvent(1f, "EndAttack");
                swing.speedParameter = "attackSpeed";
                animator.AddState("Death", "playerDie", 1.5f, false).hold = true;
            }
        }

        partial void AddPlayerPanels(InterfaceController ui)
        {
            GameObject hud = ui.mainGameInterface.gameObject;

            // The stick: a touch inside the zone moves the joystick under it, a drag sets its axes.
            GameObject zone = Make.Child(hud, "InputZone", typeof(RectTransform), typeof(Image), typeof(InputZone));
            GameObject control = Make.At(Make.Child(zone, "MobileControl", typeof(RectTransform)), 150, 150, 0);
            Make.Child(control, "Joystick", typeof(RectTransform), typeof(Image), typeof(Joystick));
            zone.GetComponent<InputZone>().MobileControl = control.transform;

            // The "+" next to the energy bar opens the energy pop-up (boot.md J24).
            Make.Button(hud, "AddEnergyButton", ui.GetComponent<PopUpController>().AddEnergy);

            GameObject death = ui.deathScreen.gameObject;
            DeathScreenInterface screen = death.AddComponent<DeathScreenInterface>();
            Make.Button(death, "RebornButton", screen.RebornButton);
            Make.Button(death, "SpawnButton", screen.SpawnButton);
            Make.Button(death, "WatchAdButton", ui.GetComponent<AppodealManager>().DieVideo);

            // Floating numbers over the player and the enemies, on the screen-space canvas.
            GameObject numbers = Make.Child(ui.gameObject, "DamageText", typeof(RectTransform), typeof(DamageTextEmmiter));
            DamageTextEmmiter emitter = numbers.GetComponent<DamageTextEmmiter>();
            emitter.pso = assets.playerStatsSO;
            emitter.parentTransform = numbers.transform;
            emitter.damageFromPlayerPrefab = FloatingNumber("DamageFromPlayer", Color.white);
            emitter.damageToPlayerPrefab = FloatingNumber("DamageToPlayer", Color.red);
            emitter.healingPlayerPrefab = FloatingNumber("HealingPlayer", Color.green);
        }

        /// <summary>A number that floats up for its clip's length and then removes itself.</summary>
        private static FloatingText FloatingNumber(string name, Color color)
        {
            GameObject prefab = EngineHost.CreatePrefab(name, typeof(RectTransform), typeof(Animator), typeof(Text), typeof(FloatingText));
            prefab.GetComponent<Animator>().AddState("Float", null, 0.8f, false);
            FloatingText text = prefab.GetComponent<FloatingText>();
            text.animator = prefab.GetComponent<Animator>();
            text.damageText = prefab.GetComponent<Text>();
            text.damageText.color = color;
            return text;
        }
    }
}
