// Stand-in for Unity's Animator: parameters, the current state, and what an animator controller
// asset holds (states with tag, length, animation events and StateMachineBehaviours), given by the example.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AnimatorState
    {
        public string name, tag = "";
        /// Seconds until the default state is entered again; 0 loops.
        public float length;
        /// Animation events: time in the state, then the method called on the Animator's object.
        public List<(float time, string method)> events = new List<(float, string)>();
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    public struct AnimatorStateInfo
    {
        internal AnimatorState state;
        public bool IsTag(string tag) => state != null && state.tag == tag;
    }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public List<AnimatorState> states = new List<AnimatorState>();
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        AnimatorState current;
        float stateTime;

        public void SetFloat(string name, float value, float dampTime, float deltaTime) => parameters[name] = value;
        public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = 1;
        public int GetInteger(string name) => (int)parameters.GetValueOrDefault(name);

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = current };
        public void Play(string state, int layer, float normalizedTime) => Enter(state);
        public void CrossFade(string state, float duration) => Enter(state);
        public void CrossFadeInFixedTime(string state, float duration) => Enter(state);

        void Enter(string name)
        {
            AnimatorState next = states.FirstOrDefault(s => s.name == name);
            if (next == null) return;
            current = next;
            stateTime = 0;
            foreach (StateMachineBehaviour b in next.behaviours) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
        }

        void OnEnable() => Enter(states.FirstOrDefault()?.name);

        void Update()
        {
            float before = stateTime;
            stateTime += Time.deltaTime;
            AnimatorState playing = current;
            if (playing == null) return;
            foreach (var e in playing.events.Where(e => e.time > before && e.time <= stateTime))
                foreach (Behaviour b in gameObject.components.OfType<Behaviour>().ToList()) Engine.Send(b, e.method);
            if (current == playing && playing.length > 0 && stateTime >= playing.length) Enter(states[0].name);
        }
    }
}
