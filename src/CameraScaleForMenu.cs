/*
 * Drives the menu camera around the displayed robot. Selecting a bot lerps the camera to that
 * bot's entry in CameraPositions. Swipes rotate the pivot, and the rotation coasts to a stop after
 * release. After MaxTimeForAfk seconds without a click, the pivot spins slowly; otherwise it
 * slerps back to its starting rotation.
 */
using System.Collections;
using UnityEngine;

public class CameraScaleForMenu : MonoBehaviour
{
	[SerializeField]
	private Transform RotatePivot;

	[SerializeField]
	private Transform RobotsVariants;

	[SerializeField]
	private Vector3[] CameraPositions;

	private GameObject[] AllRobots;

	private Transform CameraTransform;

	private int prevNumber;

	private float TimeToStart = 5f;

	public float MaxTimeForAfk = 5f;

	private Vector3 startPoint;

	private bool afk;

	private bool swipe;

	private float startXPos;

	private float swipeSpeed;

	private float curSwipeSpeed;

	private void Awake()
	{
		CameraTransform = base.transform;
		BotsShopController.botChanged += SelectBot;
	}

	private void OnDestroy()
	{
		BotsShopController.botChanged -= SelectBot;
	}

	private void Start()
	{
		startPoint = RotatePivot.localRotation.eulerAngles;
		TimeToStart = MaxTimeForAfk;
		AllRobots = new GameObject[RobotsVariants.childCount];
		for (int i = 0; i < RobotsVariants.childCount; i++)
		{
			AllRobots[i] = RobotsVariants.GetChild(i).gameObject;
		}
		SelectBot();
	}

	private void FixedUpdate()
	{
		if (TimeToStart > 0f)
		{
			TimeToStart -= Time.deltaTime;
			if (curSwipeSpeed > 0f)
			{
				// Inertia decays by 3 degrees per second, so a release at 1.5 degrees per step
				// stops after 0.5 s; the sign comes from the last swipeSpeed.
				curSwipeSpeed -= Time.deltaTime * 3f;
				if (swipeSpeed > 0f)
				{
					RotatePivot.RotateAround(RotatePivot.position, Vector3.up, curSwipeSpeed);
				}
				else
				{
					RotatePivot.RotateAround(RotatePivot.position, Vector3.up, 0f - curSwipeSpeed);
				}
			}
		}
		else if (!afk)
		{
			swipe = false;
			afk = true;
		}
	}

	private void Update()
	{
		// While swipe is set, Update does nothing; only the idle timeout in FixedUpdate clears it.
		if (swipe)
		{
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			TimeToStart = MaxTimeForAfk;
			afk = false;
		}
		if (afk)
		{
			RotatePivot.RotateAround(RotatePivot.position, Vector3.up, Time.deltaTime * 8f);
		}
		else if (RotatePivot.rotation.eulerAngles != startPoint)
		{
			RotatePivot.rotation = Quaternion.Slerp(RotatePivot.rotation, Quaternion.Euler(startPoint), Time.deltaTime * 5f);
		}
	}

	public void Swipe()
	{
		// startXPos stays fixed during a drag, so speed grows with total distance. Example: dt
		// 0.02 and a 150 px drag to the right give 1 degree per call.
		swipeSpeed = (0f - Time.deltaTime) * ((startXPos - Input.mousePosition.x) / 3f);
		swipe = true;
		RotatePivot.RotateAround(RotatePivot.position, Vector3.up, swipeSpeed);
	}

	public void OnStartSwipe()
	{
		startXPos = Input.mousePosition.x;
		TimeToStart = MaxTimeForAfk;
	}

	public void ReleaseSwipe()
	{
		curSwipeSpeed = Mathf.Abs(swipeSpeed);
	}

	private void SelectBot(int num)
	{
		prevNumber = num;
		SelectBot();
	}

	public void SelectBot()
	{
		StopAllCoroutines();
		StartCoroutine(CameraLerpPosition(prevNumber));
	}

	private IEnumerator CameraLerpPosition(int botNumber)
	{
		prevNumber = botNumber;
		Vector3 startPos = CameraTransform.localPosition;
		float t = 0f;
		// t reaches 1 after 0.2 s and Lerp clamps it, so the position lands on the target and the
		// loop ends.
		while (CameraTransform.localPosition != CameraPositions[botNumber])
		{
			yield return new WaitForSeconds(Time.deltaTime);
			CameraTransform.localPosition = Vector3.Lerp(startPos, CameraPositions[botNumber], t);
			t += Time.deltaTime * 5f;
		}
	}
}
