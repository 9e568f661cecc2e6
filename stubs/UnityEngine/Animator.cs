// Stand-in for the Unity engine: Animator with its controller files, StateMachineBehaviour, and the legacy Animation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine.Experimental.Director;

namespace UnityEngine
{
    // An animator controller file (see DESIGN.md, "Animator controller file").
    public class RuntimeAnimatorController : Object
    {
        internal sealed class State
        {
            public string name;
            public string tag;
            public float length;
            public bool loop;
            public List<JsonElement> behaviours = new List<JsonElement>();
            // Animation events of the state's clip: at a normalized time, a method of the animator's object.
            public List<KeyValuePair<float, string>> events = new List<KeyValuePair<float, string>>();
        }

        internal sealed class Condition
        {
            public string parameter;
            public string op;
            public float value;
        }

        internal sealed class Transition
        {
            public string from;
            public string to;
            public float? exitTime;
            public List<Condition> conditions = new List<Condition>();
        }

        private static readonly Regex s_Condition = new Regex(@"^\s*(!?)\s*([A-Za-z_]\w*)\s*(?:(==|!=|>|<)\s*(\S+))?\s*$");

        internal readonly Dictionary<string, float> m_Defaults = new Dictionary<string, float>();
        internal readonly HashSet<string> m_Triggers = new HashSet<string>();
        internal readonly List<State> m_States = new List<State>();
        internal readonly List<Transition> m_Transitions = new List<Transition>();
        internal string m_Source;

        /// <summary>
        /// Unity's controllers come from its own asset format; this stub instead reads a JSON file
        /// of parameters, states and transitions, and throws InvalidDataException when a transition
        /// names a state the file lacks or a condition cannot be parsed.
        /// </summary>
        internal static RuntimeAnimatorController Read(string file, string name)
        {
            RuntimeAnimatorController c = new RuntimeAnimatorController();
            c.name = name;
            c.m_Source = file;
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                JsonElement root = doc.RootElement;
                JsonElement value;
                if (root.TryGetProperty("parameters", out value))
                {
                    foreach (JsonProperty p in value.EnumerateObject())
                    {
                        // A number, a bool, or "trigger" / "int" / "float" / "bool" for a parameter that starts at 0.
                        if (p.Value.ValueKind == JsonValueKind.Number)
                        {
                            c.m_Defaults[p.Name] = (float)p.Value.GetDouble();
                        }
                        else if (p.Value.ValueKind == JsonValueKind.True || p.Value.ValueKind == JsonValueKind.False)
                        {
                            c.m_Defaults[p.Name] = p.Value.GetBoolean() ? 1f : 0f;
                        }
                        else
                        {
                            c.m_Defaults[p.Name] = 0f;
                            if (p.Value.GetString() == "trigger")
                            {
                                c.m_Triggers.Add(p.Name);
                            }
                        }
                    }
                }
                if (root.TryGetProperty("states", out value))
                {
                    foreach (JsonElement s in value.EnumerateArray())
                    {
                        State state = new State();
                        state.name = s.GetProperty("name").GetString();
                        JsonElement v;
                        state.tag = s.TryGetProperty("tag", out v) ? v.GetString() : "";
                        state.length = s.TryGetProperty("length", out v) ? (float)v.GetDouble() : 1f;
                        state.loop = s.TryGetProperty("loop", out v) && v.GetBoolean();
                        if (s.TryGetProperty("behaviours", out v))
                        {
                            foreach (JsonElement b in v.EnumerateArray())
                            {
                                state.behaviours.Add(b.Clone());
                            }
                        }
                        if (s.TryGetProperty("events", out v))
                        {
                            foreach (JsonElement e in v.EnumerateArray())
                            {
                                state.events.Add(new KeyValuePair<float, string>((float)e.GetProperty("time").GetDouble(), e.GetProperty("function").GetString()));
                            }
                        }
                        c.m_States.Add(state);
                    }
                }
                if (root.TryGetProperty("transitions", out value))
                {
                    foreach (JsonElement t in value.EnumerateArray())
                    {
                        Transition transition = new Transition();
                        transition.from = t.GetProperty("from").GetString();
                        transition.to = t.GetProperty("to").GetString();
                        JsonElement v;
                        if (t.TryGetProperty("exitTime", out v))
                        {
                            transition.exitTime = (float)v.GetDouble();
                        }
                        if (t.TryGetProperty("when", out v))
                        {
                            foreach (JsonElement w in v.EnumerateArray())
                            {
                                transition.conditions.Add(ParseCondition(w.GetString(), file));
                            }
                        }
                        if (c.FindState(transition.to) == null || (transition.from != "*" && c.FindState(transition.from) == null))
                        {
                            throw new InvalidDataException(file + ": a transition names a state that is not there: " + transition.from + " -> " + transition.to);
                        }
                        c.m_Transitions.Add(transition);
                    }
                }
            }
            return c;
        }

        private static Condition ParseCondition(string text, string file)
        {
            Match m = s_Condition.Match(text);
            if (!m.Success || (m.Groups[1].Value == "!" && m.Groups[3].Success))
            {
                throw new InvalidDataException(file + ": cannot read the condition '" + text + "'");
            }
            Condition c = new Condition();
            c.parameter = m.Groups[2].Value;
            if (m.Groups[3].Success)
            {
                c.op = m.Groups[3].Value;
                string v = m.Groups[4].Value;
                c.value = v == "true" ? 1f : v == "false" ? 0f : float.Parse(v, CultureInfo.InvariantCulture);
            }
            else
            {
                c.op = m.Groups[1].Value == "!" ? "false" : "true";
            }
            return c;
        }

        internal State FindState(string stateName)
        {
            foreach (State s in m_States)
            {
                if (s.name == stateName)
                {
                    return s;
                }
            }
            return null;
        }

        // A state's behaviours, new for each animator: a class name, or {"type": ..., fields...}.
        internal StateMachineBehaviour[] CreateBehaviours(State state)
        {
            StateMachineBehaviour[] result = new StateMachineBehaviour[state.behaviours.Count];
            SerializedData.Context context = new SerializedData.Context();
            context.source = m_Source;
            for (int i = 0; i < result.Length; i++)
            {
                JsonElement spec = state.behaviours[i];
                string typeName = spec.ValueKind == JsonValueKind.String ? spec.GetString() : spec.GetProperty("type").GetString();
                Type type = SerializedData.FindType(typeName, typeof(StateMachineBehaviour));
                if (type == null)
                {
                    throw new InvalidDataException(m_Source + ": unknown StateMachineBehaviour " + typeName);
                }
                StateMachineBehaviour b = (StateMachineBehaviour)Activator.CreateInstance(type, true);
                b.name = typeName;
                if (spec.ValueKind == JsonValueKind.Object)
                {
                    foreach (JsonProperty p in spec.EnumerateObject())
                    {
                        if (p.Name != "type")
                        {
                            SerializedData.SetMember(b, p.Name, p.Value, context);
                        }
                    }
                }
                result[i] = b;
            }
            return result;
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string m_Name;
        private readonly string m_Tag;
        private readonly float m_NormalizedTime;
        private readonly float m_Length;

        internal AnimatorStateInfo(string name, string tag, float normalizedTime, float length)
        {
            m_Name = name;
            m_Tag = tag;
            m_NormalizedTime = normalizedTime;
            m_Length = length;
        }

        // Grows past 1 as the state keeps playing (the integer part counts the loops).
        public float normalizedTime
        {
            get { return m_NormalizedTime; }
        }

        public float length
        {
            get { return m_Length; }
        }

        public bool IsName(string name)
        {
            return m_Name != null && (name == m_Name || name == "Base Layer." + m_Name);
        }

        public bool IsTag(string tag)
        {
            return m_Tag != null && tag == m_Tag;
        }
    }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex, AnimatorControllerPlayable controller)
        {
        }
    }

    public class Animator : Behaviour
    {
        private enum Callback
        {
            Enter,
            Update,
            Exit
        }

        // The controller a prefab names: "controller": "Controllers/Window".
        private RuntimeAnimatorController controller;
        private Dictionary<string, float> m_Values = new Dictionary<string, float>();
        private RuntimeAnimatorController.State m_State;
        private float m_StateTime;
        private Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]> m_Behaviours;
        private RuntimeAnimatorController m_BehavioursOf;

        /// <summary>
        /// Any name is stored here, declared in the controller or not. Unity's Animator warns about
        /// a parameter its controller does not have.
        /// </summary>
        public void SetInteger(string name, int value)
        {
            m_Values[name] = value;
        }

        public int GetInteger(string name)
        {
            return (int)Value(name);
        }

        public void SetBool(string name, bool value)
        {
            m_Values[name] = value ? 1f : 0f;
        }

        /// <summary>
        /// layerIndex is ignored, and every call reads the one state machine. Unity reads the layer
        /// the index names.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (controller == null || controller.m_States.Count == 0)
            {
                return new AnimatorStateInfo();
            }
            if (m_State == null)
            {
                return Info(controller.m_States[0], 0f);
            }
            return Info(m_State, m_StateTime);
        }

        // Activated or enabled again, the animator starts over from its first state.
        private void OnEnable()
        {
            m_State = null;
            m_StateTime = 0f;
        }

        private void Update()
        {
            if (controller == null || controller.m_States.Count == 0)
            {
                return;
            }
            if (m_State == null)
            {
                Enter(controller.m_States[0]);
                if (!Running())
                {
                    return;
                }
            }
            RuntimeAnimatorController.State state = m_State;
            float before = NormalizedTime(state, m_StateTime);
            m_StateTime += Time.deltaTime;
            foreach (KeyValuePair<float, string> e in state.events)
            {
                if (before < e.Key && e.Key <= NormalizedTime(state, m_StateTime) && Running() && m_State == state)
                {
                    gameObject.SendMessage(e.Value, null, SendMessageOptions.DontRequireReceiver);
                }
            }
            CallBehaviours(state, Info(state, m_StateTime), Callback.Update);
            if (!Running() || m_State != state)
            {
                return;
            }
            RuntimeAnimatorController.Transition transition = Choose(before, NormalizedTime(state, m_StateTime));
            if (transition != null)
            {
                // The switch happens within the frame, with no blend time. The old state's exit
                // callbacks run, then the new state's enter callbacks, and the new state starts at
                // time 0. Unity can blend between the two states over a transition duration.
                Take(transition);
            }
        }

        internal override void OnCloned()
        {
            // A copy starts with the controller's parameter values and its own behaviours, as in Unity.
            m_Values = new Dictionary<string, float>();
            m_State = null;
            m_StateTime = 0f;
            m_Behaviours = null;
            m_BehavioursOf = null;
        }

        private bool Running()
        {
            return this != null && isActiveAndEnabled;
        }

        private float Value(string name)
        {
            float v;
            if (m_Values.TryGetValue(name, out v))
            {
                return v;
            }
            if (controller != null && controller.m_Defaults.TryGetValue(name, out v))
            {
                return v;
            }
            return 0f;
        }

        private static float NormalizedTime(RuntimeAnimatorController.State state, float time)
        {
            if (state.length > 0f)
            {
                return time / state.length;
            }
            return time > 0f ? 1f : 0f;
        }

        private static AnimatorStateInfo Info(RuntimeAnimatorController.State state, float time)
        {
            return new AnimatorStateInfo(state.name, state.tag, NormalizedTime(state, time), state.length);
        }

        // The first transition, in file order, from this state or from "*" (not to itself) that may go now.
        private RuntimeAnimatorController.Transition Choose(float before, float now)
        {
            foreach (RuntimeAnimatorController.Transition t in controller.m_Transitions)
            {
                if (t.from == "*" ? t.to == m_State.name : t.from != m_State.name)
                {
                    continue;
                }
                if (t.exitTime.HasValue && !ExitTimeReached(t.exitTime.Value, before, now))
                {
                    continue;
                }
                if (t.conditions.TrueForAll(Holds))
                {
                    return t;
                }
            }
            return null;
        }

        // A looping state can leave each time it passes the exit time; another once it has reached it.
        private bool ExitTimeReached(float exitTime, float before, float now)
        {
            if (m_State.loop && exitTime < 1f)
            {
                return Math.Floor(now - exitTime) > Math.Floor(before - exitTime);
            }
            return now >= exitTime;
        }

        private bool Holds(RuntimeAnimatorController.Condition c)
        {
            float v = Value(c.parameter);
            switch (c.op)
            {
                case "==":
                    return v == c.value;
                case "!=":
                    return v != c.value;
                case ">":
                    return v > c.value;
                case "<":
                    return v < c.value;
                case "false":
                    return v == 0f;
                default:
                    return v != 0f;
            }
        }

        private void Take(RuntimeAnimatorController.Transition transition)
        {
            foreach (RuntimeAnimatorController.Condition c in transition.conditions)
            {
                if (controller.m_Triggers.Contains(c.parameter))
                {
                    m_Values[c.parameter] = 0f;
                }
            }
            RuntimeAnimatorController.State old = m_State;
            AnimatorStateInfo oldInfo = Info(old, m_StateTime);
            RuntimeAnimatorController.State next = controller.FindState(transition.to);
            m_State = next;
            m_StateTime = 0f;
            CallBehaviours(old, oldInfo, Callback.Exit);
            if (Running() && m_State == next)
            {
                CallBehaviours(next, Info(next, 0f), Callback.Enter);
            }
        }

        private void Enter(RuntimeAnimatorController.State state)
        {
            m_State = state;
            m_StateTime = 0f;
            CallBehaviours(state, Info(state, 0f), Callback.Enter);
        }

        private void CallBehaviours(RuntimeAnimatorController.State state, AnimatorStateInfo info, Callback callback)
        {
            if (state.behaviours.Count == 0)
            {
                return;
            }
            if (m_Behaviours == null || m_BehavioursOf != controller)
            {
                m_Behaviours = new Dictionary<RuntimeAnimatorController.State, StateMachineBehaviour[]>();
                m_BehavioursOf = controller;
            }
            StateMachineBehaviour[] behaviours;
            if (!m_Behaviours.TryGetValue(state, out behaviours))
            {
                behaviours = controller.CreateBehaviours(state);
                m_Behaviours.Add(state, behaviours);
            }
            AnimatorControllerPlayable playable = new AnimatorControllerPlayable();
            foreach (StateMachineBehaviour b in behaviours)
            {
                try
                {
                    switch (callback)
                    {
                        case Callback.Enter:
                            // Behaviours always get layer 0 and an empty
                            // AnimatorControllerPlayable here, whatever layer Unity would report.
                            b.OnStateEnter(this, info, 0);
                            b.OnStateEnter(this, info, 0, playable);
                            break;
                        case Callback.Update:
                            b.OnStateUpdate(this, info, 0);
                            b.OnStateUpdate(this, info, 0, playable);
                            break;
                        default:
                            b.OnStateExit(this, info, 0);
                            b.OnStateExit(this, info, 0, playable);
                            break;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    /// <summary>
    /// Only the clip name is kept. Unity's AnimationState also carries time, speed, length and
    /// weight.
    /// </summary>
    public sealed class AnimationState
    {
        private readonly string m_Name;

        internal AnimationState(string name)
        {
            m_Name = name;
        }

        public string name
        {
            get { return m_Name; }
        }
    }

    // The legacy Animation component: it holds its clips by name and records the one playing.
    public sealed class Animation : Behaviour, IEnumerable
    {
        // The clip names a prefab lists: "clips": ["Flash"]; the first is the default clip.
        private string[] clips = new string[0];
        private List<AnimationState> m_States;
        private string m_Playing;

        public bool Play()
        {
            return clips.Length > 0 && Play(clips[0]);
        }

        public bool Play(string animation)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            if (Array.IndexOf(clips, animation) < 0)
            {
                Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            // Only the clip name is recorded: no clip is sampled or advanced, and nothing reads
            // m_Playing back. Unity's Animation plays the clip on the object.
            m_Playing = animation;
            return true;
        }

        public IEnumerator GetEnumerator()
        {
            if (m_States == null)
            {
                m_States = new List<AnimationState>();
                foreach (string clip in clips)
                {
                    m_States.Add(new AnimationState(clip));
                }
            }
            return m_States.GetEnumerator();
        }

        internal override void OnCloned()
        {
            m_States = null;
            m_Playing = null;
        }
    }
}

namespace UnityEngine.Experimental.Director
{
    /// <summary>
    /// Empty here, so behaviours can read nothing through it. Unity's playable gives access to the
    /// controller's parameters and states.
    /// </summary>
    public struct AnimatorControllerPlayable
    {
    }
}
