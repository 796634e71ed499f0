/*
 * Casts rays every frame from RaySpot and each of its child transforms along their forward axis
 * and sets NearBot when any ray within RayDistance hits an armor collider. Other scripts read
 * NearBot; nothing happens while RaySpot is unset.
 */
using UnityEngine;

public class CheckNearBot : MonoBehaviour
{
    RaycastHit hit;
    Ray ray;
    Transform[] allCheck;
    public bool NearBot;
    public Transform RaySpot;
    public float RayDistance = 1.3f;
    
    void Start()
    {
        // GetComponentsInChildren includes RaySpot itself, so the array holds RaySpot plus every
        // descendant transform.
        if(RaySpot!=null)
            allCheck = (Transform[])RaySpot.GetComponentsInChildren<Transform>();
        else
        {
            allCheck = new Transform[1];
            allCheck[0] = transform;
        }
    }

    void Update()
    {
        if (RaySpot != null)
        {
            // NearBot is written once per ray. If no ray hits an armor collider, every pass writes
            // false and the loop ends with false. A hit on an armor collider stops the loop, so
            // later rays cannot clear it.
            for (int i = 0; i < allCheck.Length; i++)
            {
                ray.origin = allCheck[i].position;
                ray.direction = allCheck[i].forward;
              

                if (Physics.Raycast(ray, out hit, RayDistance))
                {
                    // Only colliders tagged "ArmorCollider" count as a nearby bot; one ray that
                    // hits one is enough.
                    if (hit.collider.tag == "ArmorCollider")
                    {
                        NearBot = true;
                        break;
                    }
                    else
                    {
                        NearBot = false;
                    }
                }
                else
                {
                    NearBot = false;
                }
            }
        }
    }
}
