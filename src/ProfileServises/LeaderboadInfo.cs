/*
 * Declares an empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ProfileServises
{
    public class LeaderboadInfo : MonoBehaviour
    {

    }
}
