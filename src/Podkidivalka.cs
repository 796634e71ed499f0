/*
 * Launches cars that touch it. Every physics step outside the cooldown, it casts a short ray
 * forward from each child of MainCheck. On the first ray that hits an "ArmorCollider", it starts
 * AddForceToObj and plays a sound. AddForceToObj pushes the hit object's parent Rigidbody backward
 * and upward, starts a 2 s cooldown and may unlock achievement 16 for a user-controlled car. It
 * then fires the "shoot" trigger 0.1 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Podkidivalka : MonoBehaviour
{
    private float timer = 0f;
    private float maxTime = 2f;
    public float RayCastLenght = 0.8f;
    public Animator Anim;
    public GameObject MainCheck;
    private Transform[] allCheck;
    // Start is called before the first frame update
    void Start()
    {
        // GetComponentsInChildren also returns MainCheck's own transform, so MainCheck casts a ray
        // too.
        allCheck = MainCheck.GetComponentsInChildren<Transform>();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if (timer > 0)
        {
            timer -= Time.deltaTime;
        }
        else
        {
            for (int i = 0; i < allCheck.Length; i++)
            {
                Debug.DrawLine(allCheck[i].position, allCheck[i].position + RayCastLenght * allCheck[i].forward);
                RaycastHit hit;
                if (Physics.Raycast(new Ray(allCheck[i].position, allCheck[i].forward), out hit, RayCastLenght))
                {
                    if (hit.collider.tag == "ArmorCollider")
                    {
                        StartCoroutine(AddForceToObj(hit.collider));
                        MySoundPlayer.Instance.Play("15jumper", 2f);
                        // The coroutine runs up to its first yield inside StartCoroutine, so timer
                        // is already set when the loop breaks, and the next step skips scanning.
                        break;
                    }else
                    {
                        
                    }

                }
            }
        }
        
    }

    IEnumerator AddForceToObj(Collider target)
    {
        
        Rigidbody thisObjRB;
        if((thisObjRB = target.GetComponentInParent<Rigidbody>()) != null)
        {
            thisObjRB.AddForce(transform.right * -4000 * 1000);
            thisObjRB.AddForce(Vector3.up * 4000 * 1000);
            // The cooldown starts only when a Rigidbody was found; a hit without one lets the scan
            // fire again on the next step.
            timer = maxTime;
            if (!AchivEvents.Instance.complateAchiv[16])
            {
                if (target.GetComponentInParent<CarUserControl>().enabled == true)
                {
                    AchivEvents.Instance.EnableAchivEvent(16, 1);
                }
            }
        }

        yield return new WaitForSeconds(0.1f);
        Anim.SetTrigger("shoot");

    }
}
