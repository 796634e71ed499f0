using UnityEngine;

/// <summary>
/// Chat bubble on the screen canvas: PlayerEmotions sets target, and the bubble keeps to the
/// screen point Height above it. It goes when its robot is destroyed, or after LifeTime seconds.
/// </summary>
public class MessegeFollower : MonoBehaviour
{
    public Transform target;

    [SerializeField]
    private float Height = 2f;

    [SerializeField]
    private float LifeTime = 5f;

    void Start()
    {
        Destroy(gameObject, LifeTime);
    }

    void LateUpdate()
    {
        // A target never set (no robot to speak for) leaves the bubble where it was placed; a
        // target that was set and then destroyed removes the bubble.
        if (target == null)
        {
            if (!ReferenceEquals(target, null))
            {
                Destroy(gameObject);
            }
            return;
        }
        if (Camera.main != null)
        {
            transform.position = Camera.main.WorldToScreenPoint(target.position + Vector3.up * Height);
        }
    }
}
