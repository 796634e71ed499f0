/*
 * After five seconds, spawns each particle prefab as a child of this object, in array order, three
 * seconds apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class spawnForVideo : MonoBehaviour {
    [SerializeField] private GameObject[] particles;
    private IEnumerator Start() {
        yield return new WaitForSeconds(5);
        for (int i = 0; i < particles.Length; i++) {
            Instantiate(particles[i], this.gameObject.transform);
            yield return new WaitForSeconds(3);
        }
        
    }
}
