// Stand-in for the Unity engine's API: Animator (parameters and the states of its controller), AnimatorStateInfo,
// StateMachineBehaviour and RuntimeAnimatorController (a controller read from the host's data file in place of the
// animation assets: the controller, its clips and their events).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly string stateTag;

        internal AnimatorStateInfo(string tag) { stateTag = tag; }

        public bool IsTag(string tag) { return stateTag != null && stateTag == tag; }
    }

    /// <summary>Callbacks of a controller state (each Animator's controller has its own instances).</summary>
    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// One controller of the host's data file (the file's header gives its format): its states in the file's order,
    /// the first one the default. Host: RuntimeAnimatorController.Load(path, name), set as Animator.runtimeAnimatorController.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        /// <summary>Parameter op value, op one of = &lt; &gt;; a bool value is true or false.</summary>
        internal sealed class Condition
        {
            public string parameter;
            public char op;
            public float value;
            public bool? flag;
        }

        internal sealed class State
        {
            public string name, tag, then, speed;
            public string[] from;
            public Condition[] when, until;
            public float lasts;
            public bool ends;
            public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
            public readonly List<(string function, object arg, float every)> events = new List<(string, object, float)>();
        }

        internal readonly List<State> states = new List<State>();

        /// <summary>The states of the lines whose first column names the controller; behaviours are made by type name.</summary>
        public static RuntimeAnimatorController Load(string path, string controller)
        {
            RuntimeAnimatorController c = new RuntimeAnimatorController { name = controller };
            foreach (string raw in File.ReadAllLines(path))
            {
                string[] f = raw.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0 || f[0].StartsWith("#") || Array.IndexOf(f[0].Split(','), controller) < 0) continue;
                State s = new State { name = f[1], tag = f[2] == "-" ? "" : f[2], then = f[6], speed = f[7] == "1" ? null : f[7] };
                s.from = f[3].Split(',');
                s.when = Conditions(f[4]);
                s.ends = f[5] != "-";
                List<string> until = new List<string>();
                foreach (string t in f[5].Split(','))
                    if (!float.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) until.Add(t);
                    else s.lasts = seconds;
                s.until = Conditions(string.Join(",", until));
                for (int i = 8; i < f.Length; i++)
                {
                    string[] at = f[i].Split('@'), call = at[0].TrimEnd(')').Split('(');
                    if (at.Length == 2)
                    {
                        object arg = call.Length == 1 ? null : int.TryParse(call[1], out int n) ? n :
                            float.TryParse(call[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : (object)call[1];
                        s.events.Add((call[0], arg, float.Parse(at[1], CultureInfo.InvariantCulture)));
                    }
                    else s.behaviours.Add(Make(call));
                }
                c.states.Add(s);
            }
            return c;
        }

        private static Condition[] Conditions(string list)
        {
            List<Condition> found = new List<Condition>();
            foreach (string t in list.Split(','))
            {
                int i = t.IndexOfAny(new[] { '=', '<', '>' });
                if (i < 0) continue;
                string value = t.Substring(i + 1);
                bool flag;
                bool isFlag = bool.TryParse(value, out flag);
                found.Add(new Condition { parameter = t.Substring(0, i), op = t[i], flag = isFlag ? flag : (bool?)null,
                    value = isFlag ? 0 : float.Parse(value, CultureInfo.InvariantCulture) });
            }
            return found.ToArray();
        }

        /// <summary>call[0] a StateMachineBehaviour type's name, call[1] (if any) its fields: name=value,name=value.</summary>
        private static StateMachineBehaviour Make(string[] call)
        {
            Type type = null;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) type = type ?? a.GetType(call[0]);
            if (type == null) throw new TypeLoadException("No StateMachineBehaviour named " + call[0]);
            StateMachineBehaviour b = (StateMachineBehaviour)Activator.CreateInstance(type);
            if (call.Length > 1)
                foreach (string field in call[1].Split(','))
                {
                    string[] kv = field.Split('=');
                    FieldInfo fi = type.GetField(kv[0]);
                    fi.SetValue(b, Convert.ChangeType(kv[1], fi.FieldType, CultureInfo.InvariantCulture));
                }
            return b;
        }
    }

    /// <summary>
    /// Keeps its parameters and plays its controller's states on layer 0, once a frame after the coroutines (Host.Step):
    /// the clip time of the state playing advances by deltaTime (times its speed parameter) and fires the clip's events
    /// through SendMessage; a change of state blends for Blend seconds, during which the state entered is the next state
    /// and the one left still the current one: OnStateEnter of the entered state's behaviours runs as the blend starts,
    /// OnStateExit of the left one's as it ends. No change starts during a blend; otherwise the first state (in the file's
    /// order) entered from the current one whose conditions hold is entered, else the current one's "then" once it has
    /// lasted its time and its conditions hold. The current state's behaviours get OnStateUpdate every frame.
    /// </summary>
    public class Animator : Behaviour
    {
        private const float Blend = 0.1f;

        [NonSerialized] private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        [NonSerialized] private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] private RuntimeAnimatorController controller;
        [NonSerialized] private RuntimeAnimatorController.State current, next;
        [NonSerialized] private float clock, blendLeft;

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; bools.TryGetValue(name, out v); return v; }
        public void SetInteger(string name, int value) { ints[name] = value; }
        public int GetInteger(string name) { int v; ints.TryGetValue(name, out v); return v; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; floats.TryGetValue(name, out v); return v; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return Info(layerIndex == 0 ? current : null); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return Info(layerIndex == 0 ? next : null); }

        private static AnimatorStateInfo Info(RuntimeAnimatorController.State s) { return new AnimatorStateInfo(s == null ? null : s.tag); }

        /// <summary>Setting it enters the controller's default state at once.</summary>
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                current = next = null;
                Begin(value.states[0]);
                current = next;
                next = null;
            }
        }

        private void Begin(RuntimeAnimatorController.State s)
        {
            next = s;
            clock = 0;
            blendLeft = Blend;
            foreach (StateMachineBehaviour b in s.behaviours.ToArray()) b.OnStateEnter(this, Info(s), 0);
        }

        private bool Holds(RuntimeAnimatorController.Condition[] conditions)
        {
            foreach (RuntimeAnimatorController.Condition c in conditions)
            {
                if (c.flag != null) { if (GetBool(c.parameter) != c.flag) return false; continue; }
                float v = ints.ContainsKey(c.parameter) ? GetInteger(c.parameter) : GetFloat(c.parameter);
                if (c.op == '=' ? v != c.value : c.op == '<' ? v >= c.value : v <= c.value) return false;
            }
            return true;
        }

        /// <summary>Once a frame, after the coroutines: clip time and events, the blend, a change of state, OnStateUpdate.</summary>
        internal void UpdateStates()
        {
            if (controller == null) return;
            RuntimeAnimatorController.State playing = next ?? current;
            float before = clock;
            clock += Time.deltaTime * (playing.speed == null ? 1 : GetFloat(playing.speed));
            foreach ((string function, object arg, float every) e in playing.events)
                if (Math.Floor(clock / e.every) > Math.Floor(before / e.every))
                    gameObject.SendMessageToAll(e.function, e.arg == null ? new object[0] : new[] { e.arg });
            if (next != null && (blendLeft -= Time.deltaTime) <= 1e-5f)
            {
                RuntimeAnimatorController.State left = current;
                current = next;
                next = null;
                foreach (StateMachineBehaviour b in left.behaviours.ToArray()) b.OnStateExit(this, Info(left), 0);
            }
            if (next == null)
            {
                RuntimeAnimatorController.State to = controller.states.Find(s => s != current &&
                    (s.from[0] == "*" || Array.IndexOf(s.from, current.name) >= 0) && Holds(s.when));
                if (to == null && current.ends && clock >= current.lasts - 1e-5f && Holds(current.until))
                    to = controller.states.Find(s => s.name == current.then);
                if (to != null) Begin(to);
            }
            foreach (StateMachineBehaviour b in current.behaviours.ToArray()) b.OnStateUpdate(this, Info(current), 0);
        }
    }
}
