/*
 * Button handlers that each load a scene by build index: 1, 2 or 3.
 */
using UnityEngine;

public class Perexod : MonoBehaviour {

  
    public void Back()
    {
        Application.LoadLevel(1);
    }
    public void Policy()
    {
        Application.LoadLevel(2);
    }
    public void Ad()
    {
        Application.LoadLevel(3);
    }
}
