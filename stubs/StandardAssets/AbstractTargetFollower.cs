// Stand-in for Standard Assets' AbstractTargetFollower (global namespace, as this game's copy): a
// camera rig that follows a target in LateUpdate; with no target set it takes the "Player".
using UnityEngine;

public abstract class AbstractTargetFollower : MonoBehaviour
{
    [SerializeField] protected Transform m_Target;
    [SerializeField] private bool m_AutoTargetPlayer = true;

    protected abstract void FollowTarget(float deltaTime);

    private void Start()
    {
        if (m_AutoTargetPlayer && m_Target == null)
        {
            var player = GameObject.FindGameObjectWithTag("Player");
            if (player) SetTarget(player.transform);
        }
    }

    private void LateUpdate()
    {
        if (m_Target) FollowTarget(Time.deltaTime);
    }

    public virtual void SetTarget(Transform newTransform) => m_Target = newTransform;
}
