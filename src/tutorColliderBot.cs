using System;
using UnityEngine;

/// <summary>
/// Trigger on the tutorial road: raises playerRoadUp and GameGuiEventAggregator.Tutor.RoadUpToDoll
/// the first time the player's robot drives into it. The player's robot is the one whose
/// CarUserControl is enabled, as WeaponsDamage tells it.
/// </summary>
public class tutorColliderBot : MonoBehaviour
{
    public static event Action playerRoadUp = delegate { };

    /// <summary>
    /// Trigger messages reach disabled scripts too, so a flag keeps the event to one raise.
    /// </summary>
    private bool passed;

    void OnTriggerEnter(Collider other)
    {
        if (passed)
        {
            return;
        }
        CarUserControl player = other.GetComponentInParent<CarUserControl>();
        if (player != null && player.enabled)
        {
            passed = true;
            playerRoadUp();
            GameGuiEventAggregator.Tutor.RoadUpToDoll?.Invoke();
        }
    }
}
