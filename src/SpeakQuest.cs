/*
 * Quest kind holding a Speaker value, matched by the field that SpeakQuestEventArgs carries.
 */
using UnityEngine;

public class SpeakQuest : Quest
{
    public Speaker speaker;
}
