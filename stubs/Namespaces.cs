// Stand-ins for engine and standard-asset namespaces the game's scripts only name in using lines
// (UnityEngine.Assertions, UnityEngine.SocialPlatforms, UnityStandardAssets.CrossPlatformInput,
// UnityStandardAssets.ImageEffects); nothing in them is called.
namespace UnityEngine.Assertions { internal static class Assert { } }
namespace UnityEngine.SocialPlatforms { internal static class Social { } }
namespace UnityStandardAssets.CrossPlatformInput { internal static class CrossPlatformInputManager { } }
namespace UnityStandardAssets.ImageEffects { internal static class ImageEffectBase { } }
