/*
 * Asset that lets other objects reach one InterfaceController through a shared reference.
 */
using UnityEngine;

[CreateAssetMenu] 
public class InterfaceControllerSO : ScriptableObject
{
    public InterfaceController interfaceController;
}
