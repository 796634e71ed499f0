/*
 * Forwards to MonoBehaviour's name-based Invoke methods using the delegate's method name, so the
 * task must name a method declared on obj's type; the delegate's own target is not used.
 */
using UnityEngine;

public class CInvoke : MonoBehaviour
{
	public static void Invoke(t_Task task, float time, MonoBehaviour obj)
	{
		obj.Invoke(task.Method.Name, time);
	}

	public static void CancelInvoke(t_Task task, MonoBehaviour obj)
	{
		obj.CancelInvoke(task.Method.Name);
	}

	public static void InvokeRepeating(t_Task task, float time, float repeatingRate, MonoBehaviour obj)
	{
		obj.InvokeRepeating(task.Method.Name, time, repeatingRate);
	}

	public static bool IsInvoking(t_Task task, MonoBehaviour obj)
	{
		return obj.IsInvoking(task.Method.Name);
	}
}
