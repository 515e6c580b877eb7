/*
 * Asset holding a list of crate definitions, created from the editor's asset menu.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(fileName = "RewardsStorage", menuName = "Appodeal/Rewards/RewardsStorage")]
public class RewardsStorage : ScriptableObject
{
	public List<RewardContainter> rewards;
}
