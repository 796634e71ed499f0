/*
 * Makes the object sway about its local z axis. Rotate vibrates the device and starts mode 1, and
 * Update then steps through modes 1 to 4, turning Speed degrees per second, until mode 4 stops it.
 */
using UnityEngine;

public class CameraRotator : MonoBehaviour 
{
    public float Speed = 0.5f;
    public float Angle = 2;
    public float Treshold = 1f;

    private bool enable = false;
 
    private int mode;

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
        if (!enable) return;
        
        Vector3 z = new Vector3(0f, 0f, 1f);

        switch (mode)
        {
            case 1:
                transform.Rotate(z, -Speed * Time.deltaTime);
                // Euler z reads 0 to 360, so a small negative roll from 0 reads near 360. With
                // Angle 2, the turn reverses once z falls below 358.
                if(transform.rotation.eulerAngles.z < 360 - Angle)
                {
                    mode = 2;
                }
                break;
            case 2:
                transform.Rotate(z, Speed * Time.deltaTime);
                // Readings above 180 are leftover negative roll, so mode 3 starts only after z
                // passes +Angle.
                if (transform.rotation.eulerAngles.z < 180)
                {
                    if (transform.rotation.eulerAngles.z > Angle)
                    {
                        mode = 3;
                    }
                }
                break;
            case 3:
                // Rolls back while z is between 0 and 180. Reaching 0, or wrapping to near 360,
                // ends the sway.
                if (transform.rotation.eulerAngles.z > 0)
                {
                    if (transform.rotation.eulerAngles.z < 180)
                    {
                        transform.Rotate(z, -Speed * Time.deltaTime);
                        break;
                    }
                }
                   mode = 4;
                break;
            case 4:
                enable = false;
                break;
        }


	}

    public void Rotate()
    {
        enable = true;
        mode = 1;

        Handheld.Vibrate();
    }
}
