// Stand-in for Standard Assets' RigidbodyFirstPersonController (global namespace, as this game's
// copy): holds its movement settings, which the game sets and reads; it reads no input of its own.
using System;
using UnityEngine;

public class RigidbodyFirstPersonController : MonoBehaviour
{
    [Serializable]
    public class MovementSettings
    {
        public float ForwardSpeed = 8f;
        public float BackwardSpeed = 4f;
        public float CurrentTargetSpeed = 8f;
    }

    public MovementSettings movementSettings = new MovementSettings();
}
