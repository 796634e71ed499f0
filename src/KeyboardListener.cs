using System;
using UnityEngine;

/// <summary>
/// Global input events, raised by this scene component from the keys; null until subscribed.
/// </summary>
public class KeyboardListener : MonoBehaviour
{
    public static Action OnEscape;
    public static Action OnT;
    public static Action<int> OnNumberClick;

    public static Action OnAttack;
    public static Action OnMove;

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && OnEscape != null)
            OnEscape();
        if (Input.GetKeyDown(KeyboardSettings.GetKey(KeyType.TalkButton)) && OnT != null)
            OnT();
    }
}
