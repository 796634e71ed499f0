/*
 * Asset holding a list of particle prefabs, created from the ScriptableObject/BonusesParticles
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using ProfileServises;
using RfLeaderBoard;

[CreateAssetMenu(fileName = "BonusesParticles", menuName = "ScriptableObject/BonusesParticles")]
public class BonusesParticles : ScriptableObject
{
    public GameObject[] Particles;
}
