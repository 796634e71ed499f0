/*
 * Blinks the MeshRenderer each time the object is enabled. The coroutine turns it off and on five
 * times, with 0.1 s per half-step, so the blinking lasts about one second and ends with the
 * renderer on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectorBlinking : MonoBehaviour
{
    private WaitForSeconds delay;
    private MeshRenderer mesh;

    private void Awake()
    {
        mesh = GetComponent<MeshRenderer>();
        // One WaitForSeconds is cached and reused for every step of every blink.
        delay = new WaitForSeconds(0.1f);
    }

    private void OnEnable()
    {
        StartCoroutine(startLightBlinking());
    }

    private IEnumerator startLightBlinking()
    {
        for (int i = 0; i < 5; i++)
        {
            yield return delay;
            // Skips the toggle when there is no MeshRenderer or it has been destroyed.
            if (mesh)
            {
                mesh.enabled = false;
            }

            yield return delay;
            if (mesh)
            {
                mesh.enabled = true;
            }
           
        }
    }
}
