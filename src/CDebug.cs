/*
 * Thin wrappers over UnityEngine.Debug that forward logging and line drawing only when
 * Debug.isDebugBuild is true. That holds in the editor and in development builds, so release
 * builds emit nothing.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

// Custom Debug
// Do not show anything in final build
public static class CDebug
{
	/// <summary>
	/// The context object is passed through, so clicking the console entry highlights that object.
	/// </summary>
	public static void Log(object message, Object context = null)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log(message, context);
		}
	}

	public static void LogWarning(object message, Object context = null)
	{
		if (Debug.isDebugBuild)
		{
			Debug.LogWarning(message, context);
		}
	}

	public static void LogError(object message, Object context = null)
	{
		if (Debug.isDebugBuild)
		{
			Debug.LogError(message, context);
		}
	}

	public static void DrawLine(Vector3 start, Vector3 end, Color color = new Color(), float duration = 0.0f, bool depthTest = false)
	{
		if (Debug.isDebugBuild)
		{
			Debug.DrawLine(start, end, color, duration, depthTest);
		}
	}

	public static void DrawRay(Vector3 start, Vector3 dir, Color color = new Color(), float duration = 0.0f, bool depthTest = false)
	{
		if (Debug.isDebugBuild)
		{
			Debug.DrawRay(start, dir, color, duration, depthTest);
		}
	}
}
