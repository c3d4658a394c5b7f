// Stand-in for the finite state machine library the enemy AI runs on (Common.FSM): states hold
// actions and named transitions; a sent event with a transition from the current state leaves it
// and enters the target; Update runs the current state's actions.
using System.Collections.Generic;

namespace Common.FSM
{
    public class FSM
    {
        readonly string m_Name;
        readonly Dictionary<string, FSMState> m_States = new Dictionary<string, FSMState>();
        FSMState m_Current;

        public FSM(string name)
        {
            m_Name = name;
        }

        public FSMState AddState(string name)
        {
            var state = new FSMState(name, this);
            m_States[name] = state;
            return state;
        }

        public void Start(string stateName)
        {
            ChangeState(m_States[stateName]);
        }

        public void Update()
        {
            if (m_Current != null)
                foreach (var action in m_Current.m_Actions.ToArray())
                    action.OnUpdate();
        }

        internal void SendEvent(FSMState from, string eventName)
        {
            FSMState target;
            if (from == m_Current && from.m_Transitions.TryGetValue(eventName, out target))
                ChangeState(target);
        }

        void ChangeState(FSMState target)
        {
            if (m_Current != null)
                foreach (var action in m_Current.m_Actions)
                    action.OnExit();
            m_Current = target;
            foreach (var action in target.m_Actions)
                action.OnEnter();
        }
    }

    public class FSMState
    {
        readonly string m_Name;
        readonly FSM m_Owner;
        internal readonly List<FSMAction> m_Actions = new List<FSMAction>();
        internal readonly Dictionary<string, FSMState> m_Transitions = new Dictionary<string, FSMState>();

        internal FSMState(string name, FSM owner)
        {
            m_Name = name;
            m_Owner = owner;
        }

        public void AddAction(FSMAction action)
        {
            m_Actions.Add(action);
        }

        public void AddTransition(string eventName, FSMState state)
        {
            m_Transitions[eventName] = state;
        }

        public void SendEvent(string eventName)
        {
            m_Owner.SendEvent(this, eventName);
        }
    }

    public class FSMAction
    {
        readonly FSMState m_Owner;

        public FSMAction(FSMState owner)
        {
            m_Owner = owner;
        }

        public FSMState GetOwner()
        {
            return m_Owner;
        }

        public virtual void OnEnter()
        {
        }

        public virtual void OnUpdate()
        {
        }

        public virtual void OnExit()
        {
        }
    }
}
