/*
 * During the tutorial, swaps the button's sprite to the green one once, at Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchSpriteOnTutor : MonoBehaviour
{
    [SerializeField] private Sprite GreenButton;
	[SerializeField] private Image Button;

    private void Awake()
    {
        if (GlobalStats.IsTutorEnabled)
        {
            Button.sprite = GreenButton;
        }
    }
}
