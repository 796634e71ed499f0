/*
 * Exposes this object's BotBeh through the singleton, fetched in Awake.
 */
using UnityEngine;

public class JudgeDelegate : MonoSingleton<JudgeDelegate>
{
	public BotBeh ForTarget;

	protected override void Awake()
	{
		base.Awake();
		ForTarget = GetComponent<BotBeh>();
	}
}
