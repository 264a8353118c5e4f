/*
 * Base for monster states, giving each its owning MonsterFSM, shortcuts to the monster, config and
 * shared data, and a transitions array MonsterFSM checks after each Update.
 */
using UnityEngine;
namespace quicken
{
    public abstract class FSMState
    {
        public readonly MonsterFSM FSM;
        public ITransition[] transitions;
        protected MonsterConfig config => FSM.monster.config;
        protected MonsterInputProvider monster => FSM.monster;
        protected MonsterFSMData data => FSM.data;
        protected FPSInputState input => FSM.monster.state;
        /// <summary>
        /// Replaces the monster's whole input, so fields left unset go back to defaults.
        /// </summary>
        public void Commit(FPSInputState input) => FSM.monster.state = input;
        protected FSMState(MonsterFSM FSM)
        {
            this.FSM = FSM;
        }
        public abstract void Update();
        public abstract void Exit();
        public abstract void Enter();
    }
}
