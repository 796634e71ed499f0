using System.Collections.Generic;
using UnityEngine;

public class BallonsPoints : MonoSingleton<BallonsPoints>
{
	public List<Transform> AllBallons;

	/// <summary>
	/// Returns the first entry and throws when the list is empty.
	/// </summary>
	public Transform GetNearestBallon()
	{
		return AllBallons[0];
	}

	public void DestroyBallon(Transform ballon)
	{
		AllBallons.Remove(ballon);
	}
}
