using UnityEngine;

/// <summary>
/// Empty component with no behaviour. It only marks an object in a scene.
/// </summary>
public class TestEditorConnect : MonoBehaviour
{
}
