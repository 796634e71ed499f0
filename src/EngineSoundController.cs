/*
 * Sets the engine sound's pitch each frame from the movement controller's current target speed.
 */
using UnityEngine;

public class EngineSoundController : MonoBehaviour
{
    AudioSource soundSource;
    RigidbodyFirstPersonController speedControl;
    void Awake()
    {
        soundSource = GetComponent<AudioSource>();
        speedControl = GetComponent<RigidbodyFirstPersonController>();
    }

    void Start()
    {
        soundSource.volume = .17f;
    }

    void Update()
    {
        // The pitch is target speed divided by ForwardSpeed, times 0.3, plus 1. Example: standing
        // still gives 1.0, and moving at ForwardSpeed gives 1.3.
        soundSource.pitch = speedControl.movementSettings.CurrentTargetSpeed / speedControl.movementSettings.ForwardSpeed*.3f+1f;
    }
}
