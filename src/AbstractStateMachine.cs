/*
 * Holds the current state and raises StateChenged on every assignment, even an unchanged one.
 * Awake assigns StartState so listeners get an initial value, and the empty default delegate lets
 * the event fire with no subscribers.
 */
using System;
using UnityEngine;

public abstract class AbstractStateMachine<TState> : AbstractSM
{
    public event Action<TState> StateChenged = delegate { };
    [SerializeField]
    TState StartState;
    TState m_CurrentState;

    public virtual TState CurrentState
    {
        get
        {
            return m_CurrentState;
        }
        set
        {
            m_CurrentState = value;
            StateChenged(m_CurrentState);
        }
    }

    protected virtual void Awake()
    {
        CurrentState = StartState;
    }
}
