// Stand-in: namespaces the scripts import but use nothing from (TextMesh Pro, the Boomlagoon JSON
// library, the engine's social-platform implementation). An empty namespace declaration would not
// exist for other assemblies, so each holds one internal placeholder.
namespace TMPro
{
    internal static class NamespaceMarker { }
}

namespace Boomlagoon.JSON
{
    internal static class NamespaceMarker { }
}

namespace UnityEngine.SocialPlatforms.Impl
{
    internal static class NamespaceMarker { }
}
