// Stand-in for the Unity engine's API: Animator (parameters and a host-set state per layer), AnimatorStateInfo and StateMachineBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string stateTag;

        internal AnimatorStateInfo(string tag) { stateTag = tag; }

        public bool IsTag(string tag) { return stateTag != null && stateTag == tag; }
    }

    /// <summary>Callbacks of a state the host attached with Animator.AddBehaviour.</summary>
    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// Keeps its parameters. The states stand in for the missing animation assets: the host sets each layer's current and
    /// next state (name and tag) with SetState/SetNextState; a current-state change calls OnStateExit of the old state's
    /// behaviours, then OnStateEnter of the new one's; every frame (after Update) the current states' behaviours get OnStateUpdate.
    /// </summary>
    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] private readonly Dictionary<int, AnimatorStateInfo> current = new Dictionary<int, AnimatorStateInfo>();
        [NonSerialized] private readonly Dictionary<int, AnimatorStateInfo> next = new Dictionary<int, AnimatorStateInfo>();
        [NonSerialized] private readonly Dictionary<int, string> currentName = new Dictionary<int, string>();
        [NonSerialized] private readonly Dictionary<string, List<StateMachineBehaviour>> behaviours = new Dictionary<string, List<StateMachineBehaviour>>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; bools.TryGetValue(name, out v); return v; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { int v; ints.TryGetValue(name, out v); return v; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; floats.TryGetValue(name, out v); return v; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { AnimatorStateInfo s; current.TryGetValue(layerIndex, out s); return s; }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { AnimatorStateInfo s; next.TryGetValue(layerIndex, out s); return s; }

        /// <summary>Host: the layer's current state becomes name (with tag); on a change the state behaviours run.</summary>
        public void SetState(int layer, string name, string tag)
        {
            string old;
            currentName.TryGetValue(layer, out old);
            AnimatorStateInfo oldInfo = GetCurrentAnimatorStateInfo(layer);
            AnimatorStateInfo info = new AnimatorStateInfo(tag);
            current[layer] = info;
            currentName[layer] = name;
            if (old == name) return;
            if (old != null) foreach (StateMachineBehaviour b in Behaviours(old)) b.OnStateExit(this, oldInfo, layer);
            foreach (StateMachineBehaviour b in Behaviours(name)) b.OnStateEnter(this, info, layer);
        }

        /// <summary>Host: the state the layer is blending into (tag null: none, as when no transition runs).</summary>
        public void SetNextState(int layer, string name, string tag) { next[layer] = new AnimatorStateInfo(tag); }

        /// <summary>Host: attaches a behaviour to a state (of any layer).</summary>
        public void AddBehaviour(string stateName, StateMachineBehaviour behaviour)
        {
            if (!behaviours.ContainsKey(stateName)) behaviours[stateName] = new List<StateMachineBehaviour>();
            behaviours[stateName].Add(behaviour);
        }

        private StateMachineBehaviour[] Behaviours(string state)
        {
            List<StateMachineBehaviour> list;
            return state != null && behaviours.TryGetValue(state, out list) ? list.ToArray() : new StateMachineBehaviour[0];
        }

        /// <summary>Once a frame, after Update: OnStateUpdate of the current states' behaviours.</summary>
        internal void UpdateStates()
        {
            foreach (KeyValuePair<int, string> s in new List<KeyValuePair<int, string>>(currentName))
                foreach (StateMachineBehaviour b in Behaviours(s.Value)) b.OnStateUpdate(this, current[s.Key], s.Key);
        }
    }
}
