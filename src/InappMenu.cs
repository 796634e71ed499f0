/*
 * Holds the in-app shop's current tab as static state shared by every instance. Each change is
 * broadcast through InappShopStateChanged, which InappPanel objects use to show or hide
 * themselves.
 */
using System;
using UnityEngine;

public class InappMenu : MonoBehaviour
{
    public static event Action<InappShopState> InappShopStateChanged;
    
    private static InappShopState m_CurrentState = InappShopState.Gold;
    public static InappShopState CurrentState
    {
        get { return m_CurrentState; }
        // The event fires on every assignment, even when the value is unchanged.
        set
        {
            m_CurrentState = value;
            if (InappShopStateChanged != null)
            {
                InappShopStateChanged(value);
            }
        }
    }

    /// <summary>
    /// Called by the tab buttons with an InappShopState value.
    /// </summary>
    public void SetState(int state)
    {
        CurrentState = (InappShopState)state;
    }
}
