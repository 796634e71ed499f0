// Stand-in for Camera Filter Pack's chromatic TV effect (CameraFilterPack_TV_Chromatical): an image
// effect component the game turns on and off; nothing is rendered here.
using UnityEngine;

public class CameraFilterPack_TV_Chromatical : MonoBehaviour { }
