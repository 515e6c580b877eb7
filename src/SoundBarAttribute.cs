/*
 * Empty PropertyAttribute subclass that PointSoundManager places on its volume field.
 */
using UnityEngine;

public class SoundBarAttribute : PropertyAttribute
{

}
