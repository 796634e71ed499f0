/*
 * Wraps one int, bool or float setting stored in PlayerPrefs under a given name, with an OnChange
 * event. The constructor loads the stored value or, when the key is absent, stores the default.
 * Setting Value raises OnChange but writes nothing until Save is called, and SavedValue rereads
 * storage. Any other type makes the constructor throw.
 */
using System;
using UnityEngine;

public class Option<T>
{
    private T m_Value;
    private string m_Name;

    public event Action<T> OnChange;

    public T Value
    {
        get
        {
            return m_Value;
        }
        set
        {
            m_Value = value;
            if (OnChange != null)
            {
                OnChange(m_Value);
            }
        }
    }

    /// <summary>
    /// Rereads storage and overwrites the in-memory value without raising OnChange, discarding
    /// unsaved changes; a stored bool of 1 converts to true and 0 to false.
    /// </summary>
    public T SavedValue
    {
        get
        {
            if (typeof(T) == typeof(int))
            {
                return m_Value = (T)Convert.ChangeType(PlayerPrefs.GetInt(m_Name), typeof(T));
            }
            else
            if (typeof(T) == typeof(bool))
            {
                return m_Value = (T)Convert.ChangeType(PlayerPrefs.GetInt(m_Name), typeof(T));
            }
            else
            if (typeof(T) == typeof(float))
            {
                return m_Value = (T)Convert.ChangeType(PlayerPrefs.GetFloat(m_Name), typeof(T));
            }
            else
            {
                return default(T);
            }
        }
    }

    /// <summary>
    /// Example: new Option&lt;bool&gt;(name, true) with no stored key keeps true and saves 1; a
    /// later run finds the key and reads 1 back as true.
    /// </summary>
    public Option(string name, T defaultValue)
    {
        if (typeof(T) == typeof(int))
        {
            m_Name = name;

            if (PlayerPrefs.HasKey(name))
            {
                m_Value = (T)Convert.ChangeType(PlayerPrefs.GetInt(name, (int)Convert.ChangeType(defaultValue, typeof(int))), typeof(T));
            }
            else
            {
                m_Value = defaultValue;
                Save();
            }
        }
        else
        if (typeof(T) == typeof(bool))
        {
            m_Name = name;

            if (PlayerPrefs.HasKey(name))
            {
                // Bools are stored as ints; 0 reads as false and any other value as true.
                m_Value = (T)Convert.ChangeType((PlayerPrefs.GetInt(name, (((bool)Convert.ChangeType(defaultValue, typeof(bool))) ? 0 : 1)) == 0 ? false : true), typeof(T));
            }
            else
            {
                m_Value = defaultValue;
                Save();
            }
        }
        else
        if (typeof(T) == typeof(float))
        {
            m_Name = name;

            if (PlayerPrefs.HasKey(name))
            {
                m_Value = (T)Convert.ChangeType(PlayerPrefs.GetFloat(name, (float)Convert.ChangeType(defaultValue, typeof(float))), typeof(T));
            }
            else
            {
                m_Value = defaultValue;
                Save();
            }
        }
        else
        {
            throw new System.Exception("Support only int, float and bool types");
        }
    }

    /// <summary>
    /// Writes through the same type switch as the constructor, storing a bool as 1 or 0.
    /// </summary>
    public void Save()
    {
        if (typeof(T) == typeof(int))
        {
            PlayerPrefs.SetInt(m_Name, (int)Convert.ChangeType(m_Value, typeof(int)));
        }
        else
        if (typeof(T) == typeof(bool))
        {
            PlayerPrefs.SetInt(m_Name, (((bool)Convert.ChangeType(m_Value, typeof(bool)))? 1 : 0));
        }
        else
        if (typeof(T) == typeof(float))
        {
            PlayerPrefs.SetFloat(m_Name, (float)Convert.ChangeType(m_Value, typeof(float)));
        }
    }
}
