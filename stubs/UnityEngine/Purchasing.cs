// Stand-in for the Unity engine (UnityEngine.Purchasing): only the namespace (the billing plug-in stand-in in stubs/Plugins fills it); plain, renders nothing.
namespace UnityEngine.Purchasing
{
    internal static class PurchasingNamespace { }
}
