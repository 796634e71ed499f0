// Stand-in for the maker's FakeUpdateInterface: the "updating…" panel with a status line and a
// spinner; it keeps the status text and spins its transform at the set speed (turns per second).
using UnityEngine;

public class FakeUpdateInterface : MonoBehaviour
{
    public string Status;
    private float m_RotateSpeed;

    public void SetRotateSpeed(float speed) => m_RotateSpeed = speed;

    private void Update() => transform.Rotate(Vector3.forward, -360f * m_RotateSpeed * Time.deltaTime);
}
