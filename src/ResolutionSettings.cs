/*
 * Lets the player browse the screen's supported resolutions, shown as width x height, and apply
 * one in fullscreen. Awake copies Screen.resolutions into a local array and starts from the saved
 * index. SelectResolution only moves and displays the selection, ApplyResolution sets the screen
 * mode and saves the index, and RevertResolution drops a selection that was not applied.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ResolutionSettings : MonoBehaviour
{
    [SerializeField]
    private Text ResolutionText;

    [Serializable]
    private struct Resolution_t
    {
        public int H;
        public int W;
    }

    private Resolution_t[] m_AvaliableResolutions;
    private int m_ResolutionNumber;

    /// <summary>
    /// Index into Screen.resolutions; without a saved value it is the last entry.
    /// </summary>
    private static int ScreenResolution
    {
        get
        {
            return PlayerPrefs.GetInt("ScreenResolutionPrefs", Screen.resolutions.Length - 1);
        }
        set
        {
            PlayerPrefs.SetInt("ScreenResolutionPrefs", value);
        }
    }

    void Awake()
    {
        m_AvaliableResolutions = new Resolution_t[Screen.resolutions.Length];

        for (int i = 0; i < m_AvaliableResolutions.Length; i++)
        {
            m_AvaliableResolutions[i].H = Screen.resolutions[i].height;
            m_AvaliableResolutions[i].W = Screen.resolutions[i].width;
        }

        m_ResolutionNumber = ScreenResolution;

        // A saved index can exceed the array when the current display lists fewer modes; e.g. a
        // saved 12 with 10 modes becomes 9.
        if (m_ResolutionNumber >= m_AvaliableResolutions.Length)
        {
            m_ResolutionNumber = m_AvaliableResolutions.Length - 1;
        }
    }

    void OnEnable()
    {
        SetResolutionText(m_ResolutionNumber);
    }

    public void SelectResolution(bool isNext)
    {
        // Wraps at both ends: with 10 modes, "next" from 9 goes to 0 and "back" from 0 goes to 9.
        m_ResolutionNumber += (isNext) ? 1 : -1;
        if (m_ResolutionNumber >= m_AvaliableResolutions.Length)
        {
            m_ResolutionNumber = 0;
        }
        else
            if (m_ResolutionNumber < 0)
        {
            m_ResolutionNumber = m_AvaliableResolutions.Length - 1;
        }
        SetResolutionText(m_ResolutionNumber);
    }

    private void SetResolutionText(int num)
    {
        ResolutionText.text = m_AvaliableResolutions[num].W.ToString() + "x" + m_AvaliableResolutions[num].H.ToString();
    }

    public void ApplyResolution()
    {
        Screen.SetResolution(m_AvaliableResolutions[m_ResolutionNumber].W, m_AvaliableResolutions[m_ResolutionNumber].H, true);
        ScreenResolution = m_ResolutionNumber;
    }

    public void RevertResolution()
    {
        m_ResolutionNumber = Mathf.Min(ScreenResolution, m_AvaliableResolutions.Length - 1);
        SetResolutionText(m_ResolutionNumber);
    }
}
