// Stand-in for the UnityEngine.Rendering and UnityEngine.Networking namespaces: the project only imports them,
// so each holds one empty marker type.
namespace UnityEngine.Rendering
{
    public static class RenderingNamespace
    {
    }
}

namespace UnityEngine.Networking
{
    public static class NetworkingNamespace
    {
    }
}
