// Stand-in for Unity's animation (UnityEngine.Animator with its states and StateMachineBehaviours,
// and the legacy Animation with one clip): nothing moves; a state or clip only lasts its length.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo { }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // SetTrigger enters the state of that name; it is left when its length has passed or another
    // trigger comes, and its behaviours hear OnStateExit.
    public class Animator : Behaviour
    {
        public float speed = 1;
        public string defaultState;
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        readonly Dictionary<string, (float length, StateMachineBehaviour[] behaviours)> states = new Dictionary<string, (float, StateMachineBehaviour[])>();
        float time;
        bool begun;

        public string state { get; private set; }

        public void AddState(string name, float length, params StateMachineBehaviour[] behaviours) => states[name] = (length, behaviours);
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;

        public void SetTrigger(string name)
        {
            if (!states.ContainsKey(name)) return;
            Exit();
            state = name;
            time = 0;
        }

        void Exit()
        {
            if (state == null) return;
            var left = states[state].behaviours;
            state = null;
            foreach (var behaviour in left) behaviour.OnStateExit(this, default, 0);
        }

        internal override void Tick()
        {
            if (!begun && (begun = true) && defaultState != null) SetTrigger(defaultState);
            if (state != null && (time += Time.deltaTime) >= states[state].length) Exit();
        }
    }

    // Play runs the clip for its length, then its event calls clipEvent on the object's scripts.
    public class Animation : Behaviour
    {
        public float length;
        public string clipEvent;
        float played = -1;

        public void Play() => played = 0;

        internal override void Tick()
        {
            if (played < 0 || (played += Time.deltaTime) < length) return;
            played = -1;
            gameObject.SendMessage(clipEvent);
        }
    }
}
