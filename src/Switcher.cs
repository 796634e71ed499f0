/*
 * Pairs the images for a toggle's on and off states, serializable so the inspector can assign
 * them.
 */
using System;
using UnityEngine.UI;

[Serializable]
public struct Switcher
{
	public Image On;
	public Image Off;
}
