/*
 * Moves the main object to its parent's origin once, at start.
 */
using UnityEngine;

public class FastCrutch : MonoBehaviour
{
  public GameObject main;

  void Start()
  {
    main.transform.localPosition = Vector3.zero;
  }
}
