namespace ZalvaTor.Tools.StateMachine
{
    /// <summary>
    /// One state of an owner's state machine.
    /// </summary>
    public abstract class State<T>
    {
        public virtual void Enter(T owner)
        {
        }

        public abstract void Update(T owner);
    }
}
