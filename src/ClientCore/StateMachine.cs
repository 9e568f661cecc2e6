namespace ClientCore
{
    /// <summary>
    /// Runs one State at a time for its owner. ChangeState exits the current state, points the new
    /// state's Target at the owner and enters it; Update runs the current state once.
    /// </summary>
    public class StateMachine<T>
    {
        private T m_owner;
        private State<T> m_currentState;
        private State<T> m_previousState;

        public StateMachine(T owner)
        {
            m_owner = owner;
        }

        public State<T> CurrentState()
        {
            return m_currentState;
        }

        public State<T> PreviousState()
        {
            return m_previousState;
        }

        /// <summary>
        /// Changing to the state already running exits and enters it again.
        /// </summary>
        public void ChangeState(State<T> newState)
        {
            if (newState == null)
            {
                UnityEngine.Debug.LogError("StateMachine.ChangeState: state is null");
                return;
            }
            m_previousState = m_currentState;
            if (m_currentState != null)
            {
                m_currentState.Exit(m_owner);
            }
            m_currentState = newState;
            m_currentState.Target = m_owner;
            m_currentState.Enter(m_owner);
        }

        public void Update()
        {
            if (m_currentState != null)
            {
                m_currentState.Update(m_owner);
            }
        }
    }
}
