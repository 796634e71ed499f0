// Stand-in for Standard Assets' AutoCam (global namespace, as this game's copy): the rig moves toward
// its target and turns to face the target's heading.
using UnityEngine;

public class AutoCam : AbstractTargetFollower
{
    [SerializeField] private float m_MoveSpeed = 3f;
    [SerializeField] private float m_TurnSpeed = 1f;

    protected override void FollowTarget(float deltaTime)
    {
        transform.position = Vector3.Lerp(transform.position, m_Target.position, deltaTime * m_MoveSpeed);
        var heading = Quaternion.Euler(0f, m_Target.eulerAngles.y, 0f);
        transform.rotation = Quaternion.Slerp(transform.rotation, heading, deltaTime * m_TurnSpeed);
    }
}
