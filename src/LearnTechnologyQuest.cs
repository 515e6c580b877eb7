/*
 * Quest kind keyed by a technology ID, advanced by learn events or completed once that technology
 * is known.
 */
using UnityEngine;

[System.Serializable]
public class LearnTechnologyQuest : Quest
{
    public int technologyID;
}
