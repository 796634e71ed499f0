/*
 * Component with no members; DisallowMultipleComponent allows one per GameObject.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{

}
