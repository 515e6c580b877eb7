/*
 * Quest kind with no key to match: every open-crate event advances each quest of this kind.
 */
using UnityEngine;

public class OpenCrateQuest : Quest
{

}
