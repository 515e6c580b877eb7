using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Hands out the game's pictures by key: item, restorable object and enemy names, and item,
/// technology and crate ids. A sprite in sprites with the key as its name is used; any other key
/// gets a blank placeholder sprite named after it, made once and kept. A null or empty key gives
/// null.
/// </summary>
[CreateAssetMenu(menuName = "Sprites/Atlas Container", fileName = "SpriteAtlasContainer")]
public class SpriteAtlasContainer : ScriptableObject
{
    public List<Sprite> sprites = new List<Sprite>();
    [Tooltip("Maps item ids to item names, the item sprites' keys")]
    public ItemsStorage itemsStorage;
    [Tooltip("Maps technology ids to technology names, the technology sprites' keys")]
    public TechnologiesTree technologiesTree;

    private Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();

    public Sprite GetSpriteByName(string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;

        Sprite sprite;
        if (cache.TryGetValue(name, out sprite))
            return sprite;

        sprite = sprites.FirstOrDefault(someSprite => someSprite.name == name);
        if (sprite == null)
        {
            sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
            sprite.name = name;
        }
        cache[name] = sprite;
        return sprite;
    }

    public Sprite GetItemSpriteById(int id)
    {
        BaseItemInfo item = itemsStorage.Items.FirstOrDefault(someItem => someItem.Id == id);
        return GetSpriteByName(item != null ? item.Name : "item_" + id);
    }

    public Sprite GetTechnologySpriteById(int id)
    {
        Technology tech = technologiesTree.technologies.FirstOrDefault(someTech => someTech.id == id);
        return GetSpriteByName(tech != null ? tech.name : "tech_" + id);
    }

    public Sprite GetBoxSprite(int id)
    {
        return GetSpriteByName("box_" + id);
    }

    public Sprite GetEnemySprite(string enemyName)
    {
        return GetSpriteByName(enemyName);
    }

    public Sprite GetRestoreObjectSprite(string saveKey)
    {
        return GetSpriteByName(saveKey);
    }
}
