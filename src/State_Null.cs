/*
 * Placeholder MonsterFSM holds as current between Awake and Start; entering it logs an error, and
 * with no transitions it never leaves on its own.
 */
using UnityEngine;
namespace quicken
{
    public class State_Null : FSMState
    {
        public State_Null(MonsterFSM FSM) : base(FSM)
        {
            transitions = new ITransition[]{};
        }
        public override void Enter()
        {
            Debug.LogError("Null state is not supposed to be ever entered");
        }
        public override void Exit()
        {

        }
        public override void Update()
        {

        }
    }
}
