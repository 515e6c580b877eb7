/*
 * Builds the gathering objects of the home scene and keeps them in the gathering field; any other
 * level returns without change. Each resource is a RecoverableResource parent with a collectable
 * child on the "Resource" layer. GatherCollectable sets the tool, strength, experience and tech
 * chance, and it adds a CollectableGameObject when one is missing. GatherDrop turns a flat list of
 * item id and count pairs into loot.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Example
{
    /// <summary>The inventory area's objects of a game scene.</summary>
    public class GatheringContent
    {
        /// <summary>
        /// These are filled only when the home level is built, and stay unset otherwise.
        /// </summary>
        public RecoverableResource tree, rock, grass, palm, scrap;
        public DropContainer lootBox;
    }

    /// <summary>
    /// The home scene's gathering (analysis/inventory.md section 6): a resource of each tool kind
    /// and a tech-coin one, each under a RecoverableResource; a loot box; the home chest and the
    /// well (made by the base) become collectable by hand.
    /// </summary>
    public partial class Scenes
    {
        public GatheringContent gathering;

        partial void AddInventoryContent(LevelScene level)
        {
            if (level.name != Home)
                return;
            // Each constant joins the stone and iron tool with bitwise or, giving one
            // required-tool value per kind.
            const InstrumentType axe = InstrumentType.StoneAxe | InstrumentType.IronAxe;
            const InstrumentType hoe = InstrumentType.StoneHoe | InstrumentType.IronHoe;
            const InstrumentType pickaxe = InstrumentType.StonePickaxe | InstrumentType.IronPickaxe;
            var g = gathering = new GatheringContent();
            // The arguments are x, tool, strength, experience, tech chance, timer, then loot
            // pairs; for the tree that is x 10, an axe, strength 3, experience 5, no tech chance,
            // a 60 timer and 4 of item 1.
            g.tree = GatherResource("Tree", 10, axe, 3, 5, 0, 60, 1, 4);
            g.rock = GatherResource("Rock", 20, pickaxe, 3, 5, 0, 60, 2, 3);
            g.grass = GatherResource("Grass", 30, hoe, 2, 3, 0, 60, 3, 2);
            g.palm = GatherResource("Palm", 40, InstrumentType.Hand, 1, 2, 0, 4, 30, 2);
            // Scrap passes no loot pairs, so its drop list is empty; it only gives a 0.5 tech
            // chance.
            g.scrap = GatherResource("Scrap", 50, InstrumentType.Hand, 2, 0, 0.5f, 60);

            // The loot box is placed directly on the "Resource" layer and has no
            // RecoverableResource parent.
            GameObject box = Make.At(new GameObject("LootBox", typeof(BoxCollider), typeof(CollectableGameObject), typeof(DropContainer)), 60, 0, 10);
            box.layer = LayerMask.NameToLayer("Resource");
            GatherCollectable(box, InstrumentType.Hand, 2, 0, 0);
            // Visible, so it gets InventoryBoxSlots slots, with loot pairs (1,5), (2,4) and
            // (30,1).
            g.lootBox = GatherDrop(box, true, 1, 5, 2, 4, 30, 1);

            // The chest and well made by the base get their CollectableGameObject from
            // GatherCollectable, since it adds one when the object has none.
            GatherCollectable(level.chest.gameObject, InstrumentType.Hand, 1, 0, 0);
            GatherCollectable(level.well.gameObject, InstrumentType.Hand, 1, 0, 0);
        }

        /// <summary>A respawning resource: the parent keeps its timer, the child on the resource layer is gathered; loot as item id, count pairs.</summary>
        private RecoverableResource GatherResource(string name, float x, InstrumentType tool, int strength, int exp, float techChance, float timer, params int[] loot)
        {
            GameObject parent = Make.At(new GameObject(name, typeof(RecoverableResource)), x, 0, 10);
            // Make.Child copies the parent's layer, so the layer is set again afterwards to reach
            // the detector's mask.
            GameObject child = Make.Child(parent, name + "_Resource", typeof(BoxCollider), typeof(CollectableGameObject), typeof(DropContainer));
            child.layer = LayerMask.NameToLayer("Resource");
            GatherCollectable(child, tool, strength, exp, techChance);
            GatherDrop(child, false, loot);
            RecoverableResource recoverable = parent.GetComponent<RecoverableResource>();
            // The timer and the child stay on the parent.
            recoverable.resource = child.transform;
            recoverable.timer = timer;
            recoverable.scenesManager = assets.scenesManager;
            return recoverable;
        }

        private void GatherCollectable(GameObject go, InstrumentType tool, int strength, int exp, float techChance)
        {
            CollectableGameObject c = go.GetComponent<CollectableGameObject>() ?? go.AddComponent<CollectableGameObject>();
            c.requireInstrumentType = tool;
            c.strengthPoints = strength;
            c.expPoint = exp;
            c.techChance = techChance;
            c.canvasScaler = 1;
            c.notificationEvent = assets.notificationEvent;
        }

        private DropContainer GatherDrop(GameObject go, bool visible, params int[] loot)
        {
            DropContainer drop = go.GetComponent<DropContainer>();
            drop.itemsStorage = assets.itemsStorage;
            drop.isVisible = visible;
            drop.slotsCount = visible ? Prefabs.InventoryBoxSlots : 0;
            drop.lootItems = new List<LootItem>();
            // Pairs are read two at a time, and an odd trailing value is ignored: {1,4} gives one
            // entry and {} gives none.
            for (int i = 0; i + 1 < loot.Length; i += 2) drop.lootItems.Add(new LootItem { itemID = loot[i], count = loot[i + 1] });
            return drop;
        }
    }
}
