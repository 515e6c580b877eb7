/*
 * Tracks how many of each reward chest the player holds, one RewardController per stored chest,
 * and saves the counts to PlayerPrefs as JSON keyed by chest ID. Awake loads the list from
 * RewardsStorage and sorts it by chest type. AddReward and RemoveReward change counts and raise
 * onChestRemvoe with the new total. GetChestReward and UseChest take one chest and drop its entry
 * when it reaches zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One saved entry: how many chests are held of the reward whose id is chestID.
/// </summary>
[Serializable]
public class ChestData
{
    public int count;
    public int chestID;

    public ChestData(int count, int chestID)
    {
        this.count = count;
        this.chestID = chestID;
    }
}
/// <summary>
/// Root object written to PlayerPrefs, since JsonUtility cannot serialize a bare list.
/// </summary>
[Serializable]
public class AllChestData
{
    public string googleID;
    public List<ChestData> allChestDatas;

    public AllChestData()
    {
        allChestDatas = new List<ChestData>();
    }
}
public class PlayerRewards : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key shared by SaveData and LoadData.
    /// </summary>
    private string SaveKey = "PlayerRewards";
    public RewardsStorage rewardsStorage;
    public ItemsStorage itemsStorage;

    [HideInInspector]
    public List<RewardController> rewards;

    private ShoppingManager shoppingManager;

    public event EventHandler onChestRemvoe;

    private void Awake()
    {
        // Requires a scene object tagged GameManager that carries a ShoppingManager.
        shoppingManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<ShoppingManager>();
        LoadData();
    }

    public void SaveData()
    {
        var data = new AllChestData();
        for (int i = 0; i < rewards.Count; i++)
        {
            data.allChestDatas.Add(new ChestData(rewards[i].count, rewards[i].reward.id));
        }

        PlayerPrefs.SetString(SaveKey, JsonUtility.ToJson(data));
    }

    /// <summary>
    /// With no save, there is one zero-count entry per storage reward. With a save, each storage
    /// reward takes the count saved under its chest ID, or 0; saved IDs missing from storage are
    /// dropped.
    /// </summary>
    public void LoadData()
    {
        var SavedData = PlayerPrefs.GetString(SaveKey, string.Empty);

        if (SavedData == string.Empty)
        {
            rewards = new List<RewardController>();

            for (int i = 0; i < rewardsStorage.rewards.Count; i++)
            {
                rewards.Add(new RewardController());
                rewards[i].count = 0;
                rewards[i].reward = rewardsStorage.rewards[i];
            }

        }
        else
        {
            var data = JsonUtility.FromJson<AllChestData>(SavedData);
            rewards = new List<RewardController>();
            for (int i = 0; i < rewardsStorage.rewards.Count; i++)
            {
                rewards.Add(new RewardController());
                ChestData saved = data.allChestDatas.FirstOrDefault(chest => chest.chestID == rewardsStorage.rewards[i].id);
                rewards[i].count = saved != null ? saved.count : 0;
                rewards[i].reward = rewardsStorage.rewards[i];
            }
        }
        // OrderBy is stable, so entries of the same chest type keep their storage order.
        rewards = rewards.OrderBy(rew => rew.reward.chest).ToList();
    }

    public void AddReward(int rewardID)
    {
        // An ID with no entry, such as one removed at zero, gets a new entry with count 1 at the
        // end of the list.
        if (rewards.Any(rew => rew.reward.id == rewardID))
        {
            rewards.FirstOrDefault(rew => rew.reward.id == rewardID).count++;
        }
        else
        {
            RewardController rewardController = new RewardController();

            rewardController.count = 1;
            rewardController.reward = rewardsStorage.rewards.FirstOrDefault(reward => reward.id == rewardID);
            rewards.Add(rewardController);

        }

        // Raised on additions too, and always carries the new total chest count.
        OnChestRemove();
    }

    public void GetChestReward(int chestID)
    {
        var reward = rewards.FirstOrDefault(rew => rew.reward.id == chestID);

        var rewardID = reward.reward.GetRewardID();
        reward.count--;

        // The entry is removed at zero, so a later AddReward appends it at the end, outside the
        // chest-type order.
        if (reward.count == 0)
        {
            rewards.Remove(reward);
        }
    }

    public void UseChest(int chestID)
    {
        var reward = rewards.FirstOrDefault(rew => rew.reward.id == chestID);

        var rewardID = reward.reward.GetRewardID();
        reward.count--;

        // Same take-one rule as GetChestReward. Neither method raises onChestRemvoe.
        if (reward.count == 0)
        {
            rewards.Remove(reward);
        }
    }

    public void OnChestRemove()
    {
        if (onChestRemvoe != null)
        {
            onChestRemvoe(this, new ChestCountEventArgs(GetChestCount()));
        }
    }

    public int GetChestCount()
    {
        // Total chests of every type. For example, counts 2, 0 and 3 give 5.
        return rewards.Sum(r => r.count);
    }

    public int GetReward(RewardController reward)
    {
        return reward.reward.GetRewardID();
    }

    public void RemoveReward(RewardController reward)
    {
        // Unlike UseChest, this keeps the entry even when its count reaches zero or less.
        reward.count--;
        OnChestRemove();
    }
}
