using System;
using UnityEngine;

/// <summary>
/// Global input events, fired elsewhere; null until subscribed.
/// </summary>
public class KeyboardListener : MonoBehaviour
{
    public static Action OnEscape;
    public static Action OnT;
    public static Action<int> OnNumberClick;

    public static Action OnAttack;
    public static Action OnMove;
}
