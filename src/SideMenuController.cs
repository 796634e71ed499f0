using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the menu's side windows one at a time: a window asked for while another is open waits in
/// line and opens when the open one hands over with GetNextWindow.
/// </summary>
public class SideMenuController : MonoBehaviour
{
    public static SideMenuController Instance;

    private readonly Queue<GameObject> m_Windows = new Queue<GameObject>();
    private GameObject m_Current;

    void Awake()
    {
        Instance = this;
    }

    public void SetNextWindow(GameObject window)
    {
        if (m_Current == null || !m_Current.activeSelf)
        {
            m_Current = window;
            window.SetActive(true);
        }
        else
        {
            m_Windows.Enqueue(window);
        }
    }

    public GameObject GetNextWindow()
    {
        if (m_Current != null)
        {
            m_Current.SetActive(false);
        }
        m_Current = m_Windows.Count > 0 ? m_Windows.Dequeue() : null;
        if (m_Current != null)
        {
            m_Current.SetActive(true);
        }
        return m_Current;
    }
}
