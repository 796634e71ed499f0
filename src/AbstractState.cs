/*
 * Enables this state component only while the sibling state machine's current state equals its
 * State value. Awake finds the machine through AbstractSM and subscribes to its change event, and
 * OnDestroy unsubscribes.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(AbstractSM))]
public abstract class AbstractState<TState> : MonoBehaviour
{
    protected TState State;

    protected AbstractStateMachine<TState> StateMachine { get; private set; }

    protected virtual void Awake()
    {
        StateMachine = GetComponent<AbstractSM>() as AbstractStateMachine<TState>;
        StateMachine.StateChenged += OnStateChanged;
    }

    protected virtual void OnStateChanged(TState newState)
    {
        enabled = newState.Equals(State);
    }

    protected virtual void OnDestroy()
    {
        StateMachine.StateChenged -= OnStateChanged;
    }
}
