// Stand-in for the Unity engine (UnityEngine.dll): Animator and AnimatorStateInfo. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the state played on each layer and the parameters set; there are no controllers or clips, so nothing
    /// animates and no transitions run. State and parameters are runtime state: a clone starts fresh, as in Unity.
    /// </summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<int, string> states = new Dictionary<int, string>();
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] float playbackSpeed = 1f;

        public float speed { get { return playbackSpeed; } set { playbackSpeed = value; } }

        public void Play(string stateName) { Play(stateName, -1); }
        // Layer -1 means "the layer holding that state"; with no controller that is the base layer.
        public void Play(string stateName, int layer) { states[layer < 0 ? 0 : layer] = stateName; }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public void SetInteger(string name, int value) { ints[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string s;
            return new AnimatorStateInfo(states.TryGetValue(layerIndex, out s) ? s : null);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        // Accepts the state name or a "Layer.State" path ending in it.
        public bool IsName(string name)
        {
            return !string.IsNullOrEmpty(state) && name != null && (name == state || name.EndsWith("." + state, StringComparison.Ordinal));
        }
    }
}
