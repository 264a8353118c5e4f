/*
 * Contract for a state change: a test on monster data, and the state it leads to.
 */
namespace quicken {

public interface ITransition {
    bool Condition(MonsterFSMData monster);
    SID Target();
}

}
