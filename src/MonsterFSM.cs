/*
 * Drives one monster's AI: Awake builds one instance of each state keyed by SID, Start enters
 * Startup, and each frame the current state updates and then at most one of its transitions fires.
 * States and transitions share the serialized data blackboard, which MonsterInputProvider fills.
 */
using System.Collections.Generic;
using UnityEngine;
namespace quicken
{
    [RequireComponent(typeof(MonsterInputProvider))]
    public class MonsterFSM : MonoBehaviour
    {
        public MonsterInputProvider monster { get; private set; }
        public MonsterFSMData data;
        [SerializeField]
        bool debug;
        [SerializeField]
        SID current;
        Dictionary<SID, FSMState> states;
        void Awake()
        {
            monster = GetComponent<MonsterInputProvider>();
            states = new Dictionary<SID, FSMState>();

            // Null is only a placeholder until Start; this overwrites any inspector value.
            current = SID.Null;
            states.Add(SID.Null, new State_Null(this));
            states.Add(SID.Player, new State_Player(this));
            states.Add(SID.Startup, new State_Startup(this));
            states.Add(SID.Idle, new State_Idle(this));
            states.Add(SID.Chase, new State_Chase(this));
            states.Add(SID.Attack, new State_Attack(this));
            states.Add(SID.Stunned, new State_Stunned(this));
            states.Add(SID.Death, new State_Death(this));
        }
        void Start()
        {
            TransitionTo(SID.Startup);
        }
        void Update()
        {
            states[current].Update();
            var transitions = states[current].transitions;
            // Array order is priority: the first true condition wins and the rest are skipped this
            // frame.
            foreach (var t in transitions)
            {
                if (t.Condition(data))
                {
                    TransitionTo(t.Target());
                    return;
                }
            }
        }
        void TransitionTo(SID target)
        {
            if (debug) Debug.Log($"{monster.name} :: {current} >> {target}");
            // There is no check for a target equal to current, so a transition into the same state
            // runs its Exit and Enter again.
            states[current].Exit();
            states[target].Enter();
            current = target;
        }
    }
}
