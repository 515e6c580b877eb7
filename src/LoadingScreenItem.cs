/*
 * Sets the item image to the sprite that the atlas container returns for a given name.
 */
using UnityEngine;
using UnityEngine.UI;
public class LoadingScreenItem : MonoBehaviour
{
    public SpriteAtlasContainer atlasContainer;
    public Image itemImage;
    public void SetSprite(string imageName)
    {
        itemImage.sprite = atlasContainer.GetSpriteByName(imageName);
    }
}
