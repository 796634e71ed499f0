/*
 * Awake publishes this component as the static Instance, so the last one to wake wins. It also
 * resets HightQuality to false, overriding any inspector value.
 */
using UnityEngine;

public class PlatformController : MonoBehaviour
{
    public static PlatformController Instance;
    public bool HightQuality=false;

    private void Awake()
    {
        Instance = this;
        HightQuality = false;
    }

    void Start()
    {

    }

    void Update()
    {

    }
}
