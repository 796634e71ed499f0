// Stand-in for the mesh-combining helper (MeshCombine): it merges child meshes into one for drawing;
// no meshes are drawn here, so Combine leaves the children as they are.
using UnityEngine;

public class MeshCombine : MonoBehaviour
{
    public void Combine() { }
}
