/*
 * Empty PropertyAttribute subclass that adds no data and acts only as a field marker.
 */
using UnityEngine;
public class EnumFlagsAttribute : PropertyAttribute
{
    
}
