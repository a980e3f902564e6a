// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.

namespace UnityEngine
{
    /// <summary>Editor drawing aids; there is no editor or renderer, so nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>An image asset, only held by reference (nothing is drawn).</summary>
    public class Texture2D : Object { }
}

namespace UnityEngine.Rendering
{
    /// <summary>
    /// A script names this namespace in a using directive but calls nothing in it. A namespace
    /// reaches another assembly only through a type in it, so this empty internal one is here.
    /// </summary>
    internal static class NamespaceMarker { }
}
