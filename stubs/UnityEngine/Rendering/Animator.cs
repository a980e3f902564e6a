// Stand-in for the Unity engine, written from this project's calls: not Unity's own code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>What an Animator reports of the state it is playing.</summary>
    public struct AnimatorStateInfo
    {
        private readonly string state;

        internal AnimatorStateInfo(string state, float normalizedTime)
        {
            this.state = state;
            this.normalizedTime = normalizedTime;
        }

        /// <summary>Clip lengths played so far: 1 when the clip has played once.</summary>
        public float normalizedTime { get; }

        public bool IsName(string name) => state == name;
    }

    /// <summary>
    /// Keeps the parameters the scripts set and plays named states without a controller graph: a
    /// trigger starts the state of the same name at the Animator's next update, Play starts one at
    /// once. The state's normalizedTime then grows by deltaTime over its clip length (1 s unless
    /// the host gives another with AddClip), and a clip's end event is sent to every script on the
    /// object when the clip ends.
    /// </summary>
    public class Animator : Behaviour
    {
        /// <summary>The host's length and end event for one state.</summary>
        [Serializable]
        private sealed class Clip
        {
            public string state;
            public float length;
            public string endEvent;
        }

        private static readonly Dictionary<int, string> names = new Dictionary<int, string>();

        private List<Clip> clips = new List<Clip>();
        [NonSerialized] private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] private Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] private Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] private List<int> triggers = new List<int>();
        [NonSerialized] private string state = "";
        [NonSerialized] private double normalizedTime;

        /// <summary>
        /// For the host: gives a state its clip length in seconds, and optionally a method sent
        /// to every MonoBehaviour on this object when the clip ends (an animation event).
        /// </summary>
        public void AddClip(string state, float length, string endEvent = null)
        {
            StringToHash(state);
            clips.RemoveAll(c => c.state == state);
            clips.Add(new Clip { state = state, length = length, endEvent = endEvent });
        }

        /// <summary>A stable hash of a name (FNV-1a); the name is remembered so triggers by hash find their state.</summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = unchecked((hash ^ c) * 16777619);
            }
            int id = unchecked((int)hash);
            names[id] = name;
            return id;
        }

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetInteger(string name, int value) => ints[name] = value;
        public int GetInteger(string name) => ints.TryGetValue(name, out int value) ? value : 0;
        public void SetFloat(string name, float value) => floats[name] = value;

        public void SetTrigger(string name) => SetTrigger(StringToHash(name));

        public void SetTrigger(int id)
        {
            triggers.Remove(id);
            triggers.Add(id);
        }

        public void ResetTrigger(int id) => triggers.Remove(id);

        /// <summary>Starts a state at once, at the given point of its clip (layer is ignored: there is one).</summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            this.normalizedTime = normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state, (float)normalizedTime);

        /// <summary>For the host: the state playing, then each whole-number parameter with its value.</summary>
        public string Describe()
        {
            string shown = state == "" ? "(none)" : state;
            foreach (var parameter in ints) shown += ", " + parameter.Key + " " + parameter.Value;
            return shown;
        }

        /// <summary>Always false: states change at once, with no blending.</summary>
        public bool IsInTransition(int layerIndex) => false;

        /// <summary>Takes the latest trigger as the state to start, then moves the state's clip on by a frame.</summary>
        internal override void EngineUpdate()
        {
            if (!enabled) return;
            if (triggers.Count > 0)
            {
                int id = triggers[triggers.Count - 1];
                triggers.Clear();
                if (names.TryGetValue(id, out string stateName)) Play(stateName, 0, 0f);
            }

            Clip clip = clips.Find(c => c.state == state);
            float length = clip != null && clip.length > 0f ? clip.length : 1f;
            // Summed in double so that 60 frames of 1/60 s make at least 1.
            double before = normalizedTime;
            normalizedTime += (double)Time.deltaTime / length;
            if (before < 1f && normalizedTime >= 1f && clip != null && !string.IsNullOrEmpty(clip.endEvent))
            {
                Engine.SendToScripts(gameObject, clip.endEvent);
            }
        }
    }
}
