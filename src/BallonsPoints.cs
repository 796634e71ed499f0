using System.Collections.Generic;
using UnityEngine;

public class BallonsPoints : MonoSingleton<BallonsPoints>
{
	public List<Transform> AllBallons;

	/// <summary>
	/// Returns the entry nearest to position and throws when the list is empty.
	/// </summary>
	public Transform GetNearestBallon(Vector3 position)
	{
		Transform nearest = AllBallons[0];
		for (int i = 1; i < AllBallons.Count; i++)
		{
			if ((AllBallons[i].position - position).sqrMagnitude < (nearest.position - position).sqrMagnitude)
				nearest = AllBallons[i];
		}
		return nearest;
	}

	public void DestroyBallon(Transform ballon)
	{
		AllBallons.Remove(ballon);
	}
}
