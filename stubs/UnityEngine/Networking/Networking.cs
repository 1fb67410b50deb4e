// Engine stand-in: the UnityEngine.Networking namespace. WebServices imports it but sends its
// requests with WWW (UnityEngine/Web.cs); no UnityWebRequest member is called, so none is written.
namespace UnityEngine.Networking
{
    internal static class NamespaceMarker { }
}
