/*
 * Puts the vehicle back on track. A reset happens when its local height leaves a band of ±0.75
 * around yRestartPoint, or when any ray under RaySpot has been blocked for over 5 seconds in a
 * row. Start saves the spawn pose, and SetRestart restores it, keeping the current X/Z in race
 * scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Restart : MonoBehaviour
{
    private Vector3 pos;
    private Quaternion rot;
    private float[] timer;
    public Transform RaySpot;
    private Transform[] allCheck;
    private CarController m_CarController;
    private bool raceLevel;
    private float y;
    public float yRestartPoint;
    void Awake()
    {
        m_CarController = GetComponent<CarController>();
    }
    // Use this for initialization
    void Start()
    { 
        // 0 means unset and is replaced by 1.5. That gives a safe band of local Y between 0.75 and
        // 2.25.
        if (yRestartPoint == 0)
        {
            yRestartPoint = 1.5f; 
        }
        pos = transform.position;
        rot = transform.rotation;
        // The start height, which SetRestart gives back in race scenes.
        y = transform.localPosition.y;

        if (RaySpot != null)
            {
                // GetComponentsInChildren also returns RaySpot itself, so it casts a ray too. Each
                // transform gets its own timer.
                allCheck = RaySpot.GetComponentsInChildren<Transform>();
                timer = new float[allCheck.Length];
            }
        StartCoroutine(m_CarController.FreezeYPos());
    }

   

    // Update is called once per frame
    void Update()
    {
        float height = transform.localPosition.y;
        // For example, with yRestartPoint 1.5, a height of 0.6 or 2.4 triggers a restart on every
        // frame until the pose is back inside the band.
        if (height<yRestartPoint-0.75f)
        {
            SetRestart();
        }

        if (height > yRestartPoint+0.75f)
        {
            SetRestart();
        }

        if (RaySpot != null)
        {
            for (int i = 0; i < allCheck.Length; i++)
            {
                Debug.DrawLine(allCheck[i].position, allCheck[i].position + allCheck[i].forward * 1.3f);

                RaycastHit hit;
                // Each 1.3-unit ray adds up time while it stays blocked. A single frame without a
                // hit resets that ray's timer to 0.
                if (Physics.Raycast(new Ray(allCheck[i].position, allCheck[i].forward), out hit, 1.3f))
                {
                    timer[i] += Time.deltaTime;
                    if (timer[i] > 5) {
                        SetRestart();
                        timer[i] = 0;
                    }
                }
                else
                {
                    timer[i] = 0;
                }
            }
        }
    }

    public void SetRestart()
    {
        StartCoroutine(m_CarController.FreezeYPos());
        // Race scenes keep the current X/Z and fix height and rotation. Other scenes return to the
        // spawn pose saved in Start.
        if (SceneManager.GetActiveScene().name == "race" || SceneManager.GetActiveScene().name == "race2")
        {
            transform.position = new Vector3(transform.position.x, y, transform.position.z);
            transform.rotation = rot;
        }
        else
        {
            transform.position = pos;
            transform.rotation = rot;
        }
    }
}
