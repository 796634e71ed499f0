using System.Collections.Generic;
using UnityEngine;

public class BoxPoints : MonoSingleton<BoxPoints>
{
	public List<Transform> AllBox;

	/// <summary>
	/// Returns the entry nearest to position and throws when the list is empty.
	/// </summary>
	public Transform GetNearestBox(Vector3 position)
	{
		Transform nearest = AllBox[0];
		for (int i = 1; i < AllBox.Count; i++)
		{
			if ((AllBox[i].position - position).sqrMagnitude < (nearest.position - position).sqrMagnitude)
				nearest = AllBox[i];
		}
		return nearest;
	}

	public void DestroyBox(Transform ballon)
	{
		AllBox.Remove(ballon);
	}
}
