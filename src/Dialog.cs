/*
 * Serializable dialog data: an ordered list of phrases, each paired with its speaker.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Dialog {
    public int id;
    public int questID;
    /// <summary>
    /// Initialized inline so new dialogs start with an empty, non-null list.
    /// </summary>
    [SerializeField] public List<Phrase> phrases = new List<Phrase>();
}

[System.Serializable]
public class Phrase {
    public Speaker speaker;
	public string phrase;
}
