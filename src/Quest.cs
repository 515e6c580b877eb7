/*
 * Serializable abstract base holding the quest data shared by every quest type.
 */
using System;
using UnityEngine;

[System.Serializable]
public abstract class Quest {

	public int questID;
	public string name;
	public int level;
	public int starPoints;
	public int countToDo;
	public int rewardID;

}
