/*
 * A selectable island on the global map. Start takes the island's name from its GameObject name
 * and finds the GlobalMap in its parents. OnSelect copies the island's name, danger level and
 * coordinates into that GlobalMap, fills the item preview images and opens the travel panel. The
 * remaining methods switch the island's marker between the current sprite, the target sprite and
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IslandManager : MonoBehaviour
{
    private string islandName;
    public int levelDanger;
    public Vector2 coordinateIsland;
    public Transform travelPanel;    
    public Transform currentIslandMarker;
    public Sprite targetIslandSprite;        
    public Sprite currentslandSprite;
    public List<Sprite> newItemSprites;
    public List<Transform> newItemsContainers;
    private GlobalMap globalMap;
    public Sprite currentIcon;
    public Sprite currentBackground;

    // Start is called before the first frame update
    void Start()
    {
        islandName = gameObject.name;
        globalMap = gameObject.GetComponentInParent<GlobalMap>();
    }

    public void OnSelect()
    {
        // Selection is ignored entirely while the player is travelling.
        if (!globalMap.playerStatsSO.InTravel())
        {
            globalMap.targetLevel = islandName;
            globalMap.dangerLevel = levelDanger;
            globalMap.targetCoordinat = coordinateIsland;
            // Sprites are copied only when there are enough containers; if there are more sprites
            // than containers, none are filled. Containers past the sprite count keep their
            // previous image.
            if (newItemSprites.Count <= newItemsContainers.Count)
            {
                for(int i = 0; i < newItemSprites.Count; i++)
                {
                    Image img = newItemsContainers[i].GetComponent<Image>();
                    // Opaque white shows the sprite with its own colours.
                    img.color = new Color(1, 1, 1, 1);
                    img.sprite = newItemSprites[i];
                }
            }

            globalMap.ShowTravelPanel(currentIcon, currentBackground);

            // The island the player is leaving keeps its current-island marker instead of being
            // switched to the target sprite.
            if (islandName != globalMap.fromLevel) {
                currentIslandMarker.gameObject.SetActive(true);
                currentIslandMarker.gameObject.GetComponent<Image>().sprite = targetIslandSprite;
            }
        }
    }

    public void ShowAsCurrent()
    {
        currentIslandMarker.gameObject.SetActive(true);
        currentIslandMarker.gameObject.GetComponent<Image>().sprite = currentslandSprite;
    }

    public void ShowAsTarget()
    {
        currentIslandMarker.gameObject.SetActive(true);
        currentIslandMarker.gameObject.GetComponent<Image>().sprite = targetIslandSprite;
    }

    public void HideIcon()
    {        
        currentIslandMarker.gameObject.SetActive(false);
    }

    public void OnCloseInfoPanel()
    {
        // The departure island keeps its marker visible when the info panel closes.
        if (islandName != globalMap.fromLevel)
        {
            currentIslandMarker.gameObject.SetActive(false);
        }
    }


}
