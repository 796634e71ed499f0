// Stand-in for Standard Assets' CarController (global namespace, as this game's copy): Move brings the
// Rigidbody's speed along the car's forward toward the pedals' share of MaxSpeed (MaxSpeed in about a
// second; a pedal against the motion brakes faster, as the footbrake does), the wheels' grip takes a
// sideways slide away as fast as the footbrake, and the vertical velocity (a fall, a throw) is left
// alone; steering turns the car. Speeds are in metres per second.
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CarController : MonoBehaviour
{
    [SerializeField] private float m_Topspeed = 20f;
    [SerializeField] private float m_TurnSpeed = 120f;   // degrees per second at full steering
    [SerializeField] private float m_BrakeFactor = 3f;   // braking against the motion is this much faster
    [SerializeField] private float m_FreezeYTime = 1f;   // seconds FreezeYPos holds the height

    private Rigidbody m_Rigidbody;

    private Rigidbody Body => m_Rigidbody ? m_Rigidbody : (m_Rigidbody = GetComponent<Rigidbody>());

    public float CurrentSpeed => Body.velocity.magnitude;

    public float MaxSpeed => m_Topspeed;

    /// <summary>steering −1..1, accel 0..1, footbrake −1..0 (reverse), handbrake 0..1 (stops).</summary>
    public void Move(float steering, float accel, float footbrake, float handbrake)
    {
        steering = Mathf.Clamp(steering, -1f, 1f);
        accel = Mathf.Clamp(accel, 0f, 1f);
        footbrake = -Mathf.Clamp(footbrake, -1f, 0f);
        float throttle = handbrake > 0f ? 0f : accel - footbrake;

        float speed = Vector3.Dot(Body.velocity, transform.forward);
        float slide = Vector3.Dot(Body.velocity, transform.right);
        Vector3 rest = Body.velocity - transform.forward * speed - transform.right * slide;
        transform.Rotate(Vector3.up, steering * m_TurnSpeed * Time.deltaTime);
        float step = m_Topspeed * (speed * throttle < 0f ? m_BrakeFactor : 1f) * Time.deltaTime;
        float grip = m_Topspeed * m_BrakeFactor * Time.deltaTime;
        Body.velocity = rest + transform.forward * Mathf.Clamp(throttle * m_Topspeed, speed - step, speed + step)
            + transform.right * Mathf.Clamp(0f, slide - grip, slide + grip);
    }

    /// <summary>Holds the car at its height for a moment (after it is put back on the track).</summary>
    public IEnumerator FreezeYPos()
    {
        float end = Time.time + m_FreezeYTime;
        while (Time.time < end)
        {
            var v = Body.velocity;
            v.y = 0f;
            Body.velocity = v;
            yield return new WaitForFixedUpdate();
        }
    }
}
