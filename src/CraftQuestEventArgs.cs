/*
 * Quest event arguments that carry the ID of the crafted item along with the base value and quest
 * type.
 */
using UnityEngine;

public class CraftQuestEventArgs : QuestEventArgs {

	public int itemID;


	public CraftQuestEventArgs(int value, QuestType questType, int itemID) : base(value, questType) {
		this.itemID = itemID;
	}
}
