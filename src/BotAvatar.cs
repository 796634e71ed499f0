/*
 * Component whose Start and Update do nothing.
 */
using UnityEngine;

public class BotAvatar : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
