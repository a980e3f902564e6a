// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
namespace UnityEngine
{
    /// <summary>A set of layers as bits; layer names come from the engine's and the host's table.</summary>
    public struct LayerMask
    {
        private static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        private static readonly System.Collections.Generic.Dictionary<string, int> added = new System.Collections.Generic.Dictionary<string, int>();
        private int mask;

        public static implicit operator int(LayerMask layerMask) => layerMask.mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

        public static int NameToLayer(string layerName)
        {
            int index = System.Array.IndexOf(names, layerName);
            if (index >= 0 && layerName != "") return index;
            return added.TryGetValue(layerName, out int layer) ? layer : -1;
        }

        /// <summary>Names a user layer, as the project's settings do.</summary>
        internal static void Define(int layer, string layerName) => added[layerName] = layer;
    }

    public static partial class Engine
    {
        /// <summary>Names a user layer (6 to 31), as the project's tag and layer settings do.</summary>
        public static void DefineLayer(int layer, string layerName) => LayerMask.Define(layer, layerName);
    }
}
