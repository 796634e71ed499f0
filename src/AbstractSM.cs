/*
 * Non-generic component base, letting generic state machines be required and fetched.
 */
using UnityEngine;

public abstract class AbstractSM : MonoBehaviour
{
}
