/*
 * Holds the keyboard preset choice as a persisted flag, where true shows "Arrows" and false shows
 * "WASD", and displays it in a UI text. Start, NextPreset and ResetToDefault each rewrite the
 * label and then invoke the static ChangePreset callback, if one is attached, so listeners can
 * reread AlternativeControl.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ControlPresets : MonoBehaviour
{

    public static System.Action ChangePreset = null;


    /// <summary>
    /// Null until the first read; the getter then loads it once from stored preferences, and the
    /// setter updates the cache and storage together.
    /// </summary>
    private static bool? m_AlternativeControl;

    public static bool AlternativeControl
    {
        get
        {
            if (!m_AlternativeControl.HasValue)
                m_AlternativeControl = PlayerPrefsHelper.GetBool("AlternativeControl");
            return m_AlternativeControl.Value;
        }
        set
        {
            m_AlternativeControl = value;
            PlayerPrefsHelper.SetBool("AlternativeControl", value);
        }
    }

    public Text SelectedPreset;

    void Start()
    {
        if (AlternativeControl)
        {
            SelectedPreset.text = "Arrows";
        }
        else
        {
            SelectedPreset.text = "WASD";
        }
        if (ChangePreset != null)
        {
            ChangePreset();
        }
    }

    public void NextPreset()
    {
        AlternativeControl = !AlternativeControl;
        Refresh();
    }

    void Refresh()
    {
        if (AlternativeControl)
        {
            SelectedPreset.text = "Arrows";
        }
        else
        {
            SelectedPreset.text = "WASD";
        }
        if (ChangePreset != null)
        {
            ChangePreset();
        }
    }

    public void ResetToDefault()
    {
        AlternativeControl = false;
        Refresh();
    }
}
