/*
 * Clears the shared static OnRotate flag on start; CursorShow sets stopRotate and CursorHide
 * clears it.
 */
using UnityEngine;

public class SimpleMouseRotator : MonoBehaviour
{
	private float X;

	public static bool OnRotate;

	private Vector3 initialPosition;

	private float initialHorizontal;

	private float maxIdleTime = 2.8f;

	private float idleTime;

	private bool countTimer;

	private bool stopRotate;

	private void Start()
	{
		OnRotate = false;
	}

	private void CursorShow()
	{
		stopRotate = true;
	}

	private void CursorHide()
	{
		stopRotate = false;
	}
}
