using System;

/// <summary>
/// The main menu's state machine. The state is set and watched through static members, so screens
/// need no reference to the menu object.
/// </summary>
public class MainMenuController : AbstractStateMachine<MainMenuState>
{
    private static MainMenuController s_Instance;

    public static event Action<MainMenuState> MainMenuStateChanged = delegate { };

    public new static MainMenuState CurrentState
    {
        get { return ((AbstractStateMachine<MainMenuState>)s_Instance).CurrentState; }
        set { ((AbstractStateMachine<MainMenuState>)s_Instance).CurrentState = value; }
    }

    protected override void Awake()
    {
        s_Instance = this;
        StateChenged += state => MainMenuStateChanged(state);
        base.Awake();
    }
}
