using System.Collections.Generic;
using UnityEngine;

public class BoxPoints : MonoSingleton<BoxPoints>
{
	public List<Transform> AllBox;

	/// <summary>
	/// Returns the first entry and throws when the list is empty.
	/// </summary>
	public Transform GetNearestBox()
	{
		return AllBox[0];
	}

	public void DestroyBox(Transform ballon)
	{
		AllBox.Remove(ballon);
	}
}
