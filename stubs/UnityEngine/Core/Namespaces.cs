// Stand-in for the Unity namespaces the game names in `using` lines but takes nothing from.
namespace UnityEngine.Networking { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }
