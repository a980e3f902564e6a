// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.

namespace UnityEngine
{
    /// <summary>
    /// Holds an object's material slots. Reading material or materials gives this renderer its
    /// own copies, made on first read from the materials it was given; setting them replaces the
    /// slots. Nothing is drawn.
    /// </summary>
    public class Renderer : Component
    {
        private Material[] slots = new Material[0];

        /// <summary>The first slot's material.</summary>
        public Material material
        {
            get { return slots.Length > 0 ? Own(0) : null; }
            set
            {
                if (slots.Length == 0) slots = new Material[1];
                slots[0] = value;
            }
        }

        /// <summary>Every slot's material (a new array each time); the host gives a renderer its materials with the setter.</summary>
        public Material[] materials
        {
            get
            {
                for (int i = 0; i < slots.Length; i++) Own(i);
                return (Material[])slots.Clone();
            }
            set { slots = value == null ? new Material[0] : (Material[])value.Clone(); }
        }

        /// <summary>The slot's material, first swapped for this renderer's own copy if it is not one already.</summary>
        private Material Own(int slot)
        {
            Material shared = slots[slot];
            if (shared == null || ReferenceEquals(shared.owner, this)) return shared;
            Material own = new Material(shared) { name = shared.name + " (Instance)" };
            own.owner = this;
            slots[slot] = own;
            return own;
        }
    }

    /// <summary>A renderer of a skinned (animated) mesh.</summary>
    public class SkinnedMeshRenderer : Renderer { }

    /// <summary>A renderer that leaves a trail while emitting.</summary>
    public class TrailRenderer : Renderer
    {
        public bool emitting { get; set; } = true;
    }
}
