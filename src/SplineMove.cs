/*
 * Moves a quadratic Bezier from a start point to a target. The control point sits above the
 * midpoint between this object and the target, raised by half their distance. The curve is rebuilt
 * when the target moves. Optional preview spheres are placed along it and parked at -9999 while
 * hidden, and Bezier3 evaluates the points.
 */
using UnityEngine;

public class SplineMove : MonoBehaviour
{
    public Transform start;
    public Vector3 startPos;

    public Transform target;
    public Vector3 targetPos;
    
    public int SpheresCount;

    private Vector3 targetLastPosition;
    private Vector3 center;

    public Bezier3 curve;
    private float timer = 0f;
    private bool isPreviewEnabled = false;

    public GameObject spherePrefab;
    public bool displayPreview = false;
    
    private GameObject[] spheres;

    void Start()
    {
        // Scenes with build index 5 or higher override the inspector count with 40.
        if (Application.loadedLevel >= 5)
        {
            SpheresCount = 40;
        }
        
        if (start != null)
        {
            startPos = start.position;
        }
        else
        {
            // A zero startPos counts as unset and falls back to this object's position.
            if (startPos == Vector3.zero)
            {
                startPos = transform.position;
            }
        }

        if (target != null)
        {
            targetPos = target.position;
        }

        changeBezier();

        if (!displayPreview)
        {
            isPreviewEnabled = false;
        }
        else
        {
            spheres = new GameObject[SpheresCount];
            for (int i = 0; i < SpheresCount; i++)
            {
                // Spawned far off-screen until a target move places them.
                spheres[i] = (GameObject)Instantiate(spherePrefab, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity);
            }
        }

        if (target != null)
            targetLastPosition = target.position;
        else
            targetLastPosition = targetPos;
    }

    void Update()
    {
        if (target != null)
            targetPos = target.position;

        if (start != null)
        {
            if (start.position != startPos)
                startPos = start.position;
        }
        
        // targetLastPosition is refreshed only inside the preview branch. With preview off, the
        // curve is rebuilt every frame once the target leaves the recorded point. A change of
        // start alone does not rebuild it.
        if (targetPos != targetLastPosition)
            changeBezier();

        if (isPreviewEnabled)
        {
            if (targetPos != targetLastPosition)
            {
                for (int i = 0; i < spheres.Length; i++)
                {
                    // t steps by 1 / count. With 40 spheres it steps by 0.025 up to 0.975, so the
                    // last sphere stops short of the target.
                    spheres[i].transform.position = curve.GetPoint(i * 0.1f / (spheres.Length / 10f));
                }
            }
            if (target != null)
                targetLastPosition = target.position;
            else
                targetLastPosition = targetPos;
        }
    }

    void changeBezier()
    {
        // The midpoint uses this object's position, not startPos. With the object at the origin
        // and the target at (10,0,0), centerStart is (5,0,0) and center is (5,5,0).
        Vector3 direction = targetPos - transform.position;

        Vector3 centerStart = Vector3.MoveTowards(transform.position, targetPos,  direction.magnitude/2);
        center = centerStart + (Vector3.up * direction.magnitude /2);
        curve = new Bezier3(startPos, center, targetPos);
    }

    public void ShowPreview()
    {
        // Creates the spheres lazily when Start didn't. They move only on the next target move.
        if (spheres == null)
        {
            spheres = new GameObject[SpheresCount];
            for (int i = 0; i < SpheresCount; i++)
            {
                spheres[i] = (GameObject)Instantiate(spherePrefab, new Vector3(-9999f, -9999f, -9999f), Quaternion.identity);
            }
        }
        isPreviewEnabled = true;
    }

    public void HidePreview()
    {
        // Spheres are parked, not destroyed, so ShowPreview can reuse them.
        isPreviewEnabled = false;
        if (spheres == null)
            return;
        for (int i = 0; i < spheres.Length; i++)
        {
            spheres[i].transform.position = new Vector3(-9999f, -9999f, -9999f);
        }
    }
}

public class Bezier3
{
    public Vector3 a;
    public Vector3 b;
    public Vector3 c;
    public Bezier3(Vector3 a, Vector3 b, Vector3 c)
    {
        this.a = a;
        this.b = b;
        this.c = c;
    }

    public virtual Vector3 GetPoint(float t)
    {
        // Bernstein weights (1-t)², 2t(1-t) and t² sum to 1. t=0 gives a and t=1 gives c, while b
        // pulls the curve without lying on it: with a at the origin and b, c as above, t=0.5 gives
        // (5,2.5,0).
        float num = 1f - t;
        float num2 = num * num;
        float num3 = 2f * t * num;
        float num4 = t * t;
        return new Vector3(a.x * num2 + b.x * num3 + c.x * num4, a.y * num2 + b.y * num3 + c.y * num4, a.z * num2 + b.z * num3 + c.z * num4);
    }
}
