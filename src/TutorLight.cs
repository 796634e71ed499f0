using System;
using UnityEngine;

/// <summary>
/// Tutorial spotlight: it hangs Height above the tutorial's box until the box is smashed, then
/// above the balloon. Each smash raises its events once, here and in GameGuiEventAggregator.Tutor.
/// Outside the tutorial it removes itself.
/// </summary>
public class TutorLight : MonoBehaviour
{
    public static event Action firstBoxSmashed = delegate { };
    public static event Action firstBalloonSmashed = delegate { };

    [SerializeField]
    private GameObject Box;
    [SerializeField]
    private GameObject Balloon;
    [SerializeField]
    private float Height = 3f;

    private bool boxSmashed;
    private bool balloonSmashed;

    void Awake()
    {
        if (!GlobalStats.IsTutorEnabled)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// A smashed box or balloon destroys itself, so a destroyed object counts as smashed.
    /// </summary>
    void Update()
    {
        if (!boxSmashed && Box == null)
        {
            boxSmashed = true;
            firstBoxSmashed();
            GameGuiEventAggregator.Tutor.BoxSmashed?.Invoke();
        }
        if (!balloonSmashed && Balloon == null)
        {
            balloonSmashed = true;
            firstBalloonSmashed();
            GameGuiEventAggregator.Tutor.BalloonSmashed?.Invoke();
        }

        GameObject target = Box != null ? Box : Balloon;
        if (target != null)
        {
            transform.position = target.transform.position + Vector3.up * Height;
        }
    }
}
