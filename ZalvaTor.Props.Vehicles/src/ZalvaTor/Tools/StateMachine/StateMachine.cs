namespace ZalvaTor.Tools.StateMachine
{
    /// <summary>
    /// Runs the current state of its owner; a state moves on with ChangeState.
    /// </summary>
    public class StateMachine<T>
    {
        public T Owner { get; private set; }

        public State<T> CurrentState { get; private set; }

        public StateMachine(T owner, State<T> initialState)
        {
            Owner = owner;

            ChangeState(initialState);
        }

        public void ChangeState(State<T> state)
        {
            CurrentState = state;
            CurrentState.Enter(Owner);
        }

        public void Update()
        {
            CurrentState.Update(Owner);
        }
    }
}
