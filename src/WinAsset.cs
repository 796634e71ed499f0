/*
 * Asset holding the frames of a win animation as an ordered sprite array.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WinSprites", menuName = "ScriptableObject/WinSprites")]
public class WinAsset : ScriptableObject
{
    public Sprite[] AnimationSprites;
}
