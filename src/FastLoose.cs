/*
 * Component with an empty per-frame update, so it has no effect.
 */
using UnityEngine;

public class FastLoose : MonoBehaviour {
  void Update()
  {
  }
}
