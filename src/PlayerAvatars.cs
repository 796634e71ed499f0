/*
 * Asset listing every avatar sprite; an AvatarNum indexes into AllAvatars.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerAvatars", menuName = "ScriptableObject/PlayerAvatars")]
public  class PlayerAvatars : ScriptableObject
{
    public Sprite[] AllAvatars;
}
