/*
 * Reward chest definition whose rewardList is drawn by weighted random choice, using each entry's
 * rarity as its weight.
 */
using System.Collections.Generic;
using UnityEngine;
[System.Serializable]
public class RewardContainter
{
    public RewardChestType chest;

    public string name;
    public int id;
    public List<Reward> rewardList;

    public int GetRewardID()
    {
        float totalRarity = 0.0f;
        for (int i = 0; i < this.rewardList.Count; i++)
        {
            totalRarity += this.rewardList[i].rarity;
        }
        // Example: rarities 1 and 3 give a total of 4. A draw of 2.5 is above 1, so it drops to
        // 1.5 and picks the second entry. A higher rarity value makes an entry likelier.
        float randomValue = Random.Range(0, totalRarity);
        for (int i = 0; i < this.rewardList.Count; i++)
        {
            if (randomValue <= this.rewardList[i].rarity)
            {
                return this.rewardList[i].itemID;
            }
            randomValue -= this.rewardList[i].rarity;
        }
        // An empty rewardList returns -1 here.
        return -1;
    }

    public Reward GetReward()
    {
        float totalRarity = 0.0f;
        for (int i = 0; i < this.rewardList.Count; i++)
        {
            totalRarity += this.rewardList[i].rarity;
        }
        float randomValue = Random.Range(0, totalRarity);
        for (int i = 0; i < this.rewardList.Count; i++)
        {
            if (randomValue <= this.rewardList[i].rarity)
            {
                return this.rewardList[i];
            }
            randomValue -= this.rewardList[i].rarity;
        }
        return null;
    }
}
