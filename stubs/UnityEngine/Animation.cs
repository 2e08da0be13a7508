// Stand-in for the engine: Animator and its controller's states, entered on a bool or trigger, with their StateMachineBehaviours.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length;
        public float normalizedTime;
        public string name;

        /// <summary>
        /// Only the plain state name matches here; Unity's IsName also accepts the layer-qualified
        /// path, such as "Base Layer.Idle".
        /// </summary>
        public bool IsName(string n) => name == n;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class AnimatorState
    {
        public string name;
        public string parameter;
        public float length;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    /// <summary>A state is entered when its bool parameter is true or its trigger is set; an earlier state in the list interrupts a later one.</summary>
    public class RuntimeAnimatorController : ScriptableObject
    {
        public List<AnimatorState> states = new List<AnimatorState>();

        public AnimatorState AddState(string name, string parameter, float length, params StateMachineBehaviour[] behaviours)
        {
            var s = new AnimatorState { name = name, parameter = parameter, length = length, behaviours = behaviours.ToList() };
            states.Add(s);
            return s;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        RuntimeAnimatorController controller;
        [NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] readonly HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] AnimatorState current;
        [NonSerialized] float stateTime;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                current = null;
            }
        }

        /// <summary>
        /// Any name is accepted here, and an unset one reads false or 0. Unity logs a warning for a
        /// parameter the controller does not have.
        /// </summary>
        public void SetBool(string n, bool v) => bools[n] = v;
        public bool GetBool(string n) => bools.TryGetValue(n, out var v) && v;
        public void SetFloat(string n, float v) => floats[n] = v;
        public float GetFloat(string n) => floats.TryGetValue(n, out var v) ? v : 0f;
        public void SetTrigger(string n) => triggers.Add(n);
        public void ResetTrigger(string n) => triggers.Remove(n);

        AnimatorStateInfo Info(AnimatorState s) => s == null ? new AnimatorStateInfo() : new AnimatorStateInfo { name = s.name, length = s.length, normalizedTime = s.length > 0 ? stateTime / s.length : 1f };

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info(current);

        /// <summary>The state being played (the stand-in has no blending between states).</summary>
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) => Info(current);

        bool Wanted(AnimatorState s) => triggers.Contains(s.parameter) || GetBool(s.parameter);

        internal void Tick(float dt)
        {
            if (controller == null)
                return;
            if (current != null)
            {
                stateTime += dt * speed;
                int at = controller.states.IndexOf(current);
                bool interrupted = controller.states.Take(at).Any(Wanted);
                if (stateTime >= current.length || interrupted)
                {
                    var left = current;
                    current = null;
                    foreach (var b in left.behaviours)
                        b.OnStateExit(this, Info(left), 0);
                    if (!interrupted)
                        return;
                }
            }
            if (current == null && !destroyed)
            {
                var next = controller.states.FirstOrDefault(Wanted);
                if (next == null)
                    return;
                triggers.Remove(next.parameter);
                current = next;
                stateTime = 0;
                foreach (var b in next.behaviours)
                    b.OnStateEnter(this, Info(next), 0);
            }
        }
    }
}
