/*
 * Cycles through the cameras in Camers, with one active at a time, under a black overlay that
 * fades in and out. Each camera stays for TimeView seconds. In the last 2×TimeBlack seconds the
 * overlay fades toward opaque, and after the switch it fades back out. Setting stop keeps the
 * current camera and fades the overlay to black.
 */
using UnityEngine;

public class MenuViewerCameras : MonoBehaviour
{

    public GameObject[] Camers;

    public float TimeView=0.5f;
    public float TimeBlack = 0.5f;
    public float Speed = 1f;

    public UITexture Black;
    private int count;

    public bool stop;


    private float time;

    private float alpha;

    // Use this for initialization
    void Start()
    {
        // Camers must hold at least one entry, because the first one is turned on after all of
        // them are turned off.
        count = Camers.Length;
        for (int i = 0; i < count; i++)
        {
            Camers[i].SetActive(false);
        }
        Camers[0].SetActive(true);
        c = 0;

    }
	

    private bool flag;
    private Vector3 startpostion;
	
	void FixedUpdate ()
	{
	    if (!stop)
	    {
	        time += Time.deltaTime;

	        // For example, with TimeView 4 and TimeBlack 0.5 the fade-in starts at 3 s. With both
	        // at 0.5 the threshold is -0.5, so this branch runs on every tick.
	        if (time >= (TimeView - TimeBlack * 2))
	        {
	            // Lerping by a fraction of the step moves alpha a share of the remaining gap each
	            // tick, so it approaches 1 without reaching it exactly. The fade-in is twice as
	            // fast as the fade-out below.
	            alpha = Mathf.Lerp(alpha, 1, 2 * Time.deltaTime);
	            Black.alpha = alpha;
	        }
	        else
	        {
                alpha = Mathf.Lerp(alpha, 0, Time.deltaTime);
                Black.alpha = alpha;
	        }


            if (time >= TimeView)
	        {
	            // Moves to the next camera, or wraps from the last one back to index 0. For
	            // example, with 3 cameras the order is 0, 1, 2, 0.
	            if (c < count - 1)
	            {
                    Camers[c].SetActive(false);
                    c++;
                    Camers[c].SetActive(true);
                }
	            else
	            {
                    Camers[c].SetActive(false);
                    c = 0;
                    Camers[c].SetActive(true);
                }
	            time = 0;
	    }
	    }
	    else
	    {
            alpha = Mathf.Lerp(alpha, 1, 2 * Time.deltaTime);
            Black.alpha = alpha;
        }
	}

    private int c;                                                    
}
