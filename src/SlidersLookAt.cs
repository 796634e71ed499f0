using UnityEngine;

/// <summary>
/// Enemy armour and HP bar on the SideCanvas: BotFrontController spawns it and calls Init. It stays
/// Height above its robot and turns the way the camera looks, so it always faces the player.
/// </summary>
public class SlidersLookAt : MonoBehaviour
{
    [SerializeField]
    private float Height = 2.5f;

    private Transform target;
    private BotFrontController botFC;

    public void Init(Transform target, BotFrontController botFC)
    {
        this.target = target;
        this.botFC = botFC;
        Follow();
    }

    /// <summary>
    /// After the robots moved this frame, so the bar does not lag a frame behind.
    /// </summary>
    void LateUpdate()
    {
        Follow();
    }

    private void Follow()
    {
        // BotFrontController removes the bar when it is destroyed, but only while the bar is
        // active; this removes a bar left behind by its robot in any case.
        if (target == null || botFC == null)
        {
            if (!ReferenceEquals(botFC, null))
            {
                Destroy(gameObject);
            }
            return;
        }
        transform.position = target.position + Vector3.up * Height;
        if (Camera.main != null)
        {
            transform.rotation = Camera.main.transform.rotation;
        }
    }
}
