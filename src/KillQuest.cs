/*
 * Quest kind that gains progress only from kill events naming the same enemy type.
 */
using UnityEngine;

[System.Serializable]
public class KillQuest : Quest
{
    public EnemyType enemy;
}
