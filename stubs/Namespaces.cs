// Stand-in for namespaces that the game's scripts name only in a `using` line and take nothing from:
// the vendor packages Masked.AnimatedCurves and TMTAssets.EasyMobileMinimap, the author's libraries
// MyScrollViewLib2, Department and UI, and Unity's UnityEngine.SocialPlatforms.
namespace Masked.AnimatedCurves { }
namespace TMTAssets.EasyMobileMinimap { }
namespace MyScrollViewLib2 { }
namespace Department { }
namespace UI { }
namespace UnityEngine.SocialPlatforms { }
