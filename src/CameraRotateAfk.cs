/*
 * Turns the object around the vertical axis. After MaxTimeForAfk seconds without a click or the
 * start of a swipe it spins slowly; otherwise it eases back to its starting rotation. While a drag
 * is in progress, Swipe turns the object directly and sets the swipe flag, which pauses the idle
 * logic in Update. ReleaseSwipe passes the last drag speed to FixedUpdate as inertia. The swipe
 * flag is cleared only when the countdown runs out.
 */
using UnityEngine;

public class CameraRotateAfk : MonoBehaviour
{
    private Vector3 startPoint;
    private bool afk = false;
    private bool swipe = false;
    private float startXPos;
    private float swipeSpeed;
    private float curSwipeSpeed;
    private float TimeToStart = 5.0f;
    public float MaxTimeForAfk = 5.0f;
    // Use this for initialization
    void Start()
    {
        startPoint = transform.localRotation.eulerAngles;
        TimeToStart = MaxTimeForAfk;
    }

    void FixedUpdate()
    {
        if (TimeToStart > 0)
        {
            // The inertia shrinks by 3 each second. For example, a speed of 1.5 fades out in about
            // 0.5 s, and the sign of swipeSpeed sets its direction.
            TimeToStart -= Time.deltaTime;
            if (curSwipeSpeed > 0)
            {
                curSwipeSpeed -= Time.deltaTime * 3f;
                if( swipeSpeed>0)
                    transform.RotateAround(transform.position, Vector3.up, curSwipeSpeed);
                else
                    transform.RotateAround(transform.position, Vector3.up, -curSwipeSpeed);

            }
        }
        else
            if (!afk)
            {
                swipe = false;
                afk = true;
            }
    }

    void Update()
    {
        if (!swipe)
        {
            if (Input.GetMouseButtonDown(0))
            {
                TimeToStart = MaxTimeForAfk;
                afk = false;
            }


            if (afk)
                transform.RotateAround(transform.position, Vector3.up, Time.deltaTime * 8f);
            else
                if (transform.rotation.eulerAngles != startPoint)
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(startPoint), Time.deltaTime * 5f);
        }
    }
    public void Swipe()
    {
        // Moving the pointer right from the start point gives a positive speed. For example, a
        // move of 90 px gives 30 × deltaTime degrees.
        swipeSpeed = -Time.deltaTime * ((startXPos - Input.mousePosition.x) / 3f);
        swipe = true;
        transform.RotateAround(transform.position, Vector3.up, swipeSpeed);
    }

    public void OnStartSwipe()
    {
        startXPos = Input.mousePosition.x;
        TimeToStart = MaxTimeForAfk;
    }

    public void ReleaseSwipe()
    {
        curSwipeSpeed = Mathf.Abs(swipeSpeed);
    }
}
