// Stand-in for the Touch Controller kit (TouchController with its sticks): no stick is drawn here,
// so a stick counts as pressed while any touch is down.
using System;
using UnityEngine;

public class TouchController : MonoBehaviour
{
    public TouchStick[] sticks = { new TouchStick() };
}

[Serializable]
public class TouchStick
{
    public bool Pressed() => Input.touchCount > 0;
}
