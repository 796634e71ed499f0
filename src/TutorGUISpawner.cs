/*
 * Builds the tutorial GUI when the tutorial is on. It instantiates each named prefab from
 * Resources under this transform, raises TutorStart for the buttons control, forces the buttons
 * control, and shows the button controls while hiding the joystick. The prefabs are destroyed with
 * this object.
 */
using UnityEngine;

public class TutorGUISpawner : MonoBehaviour
{
    [SerializeField]
    private string[] ObjectsNames;

    private const string path = "Prefabs/GUI/Tutor/";

    private GameObject[] Objects;
    [SerializeField]
    private GameObject Buttons, Joystick;
    private void Start()
    {
        if (GlobalStats.IsTutorEnabled == true)
        {
            Objects = new GameObject[ObjectsNames.Length];
            for (int i = 0; i < ObjectsNames.Length; i++)
            {
                // Each name is appended to the folder path; for example, "Arrow" loads
                // "Prefabs/GUI/Tutor/Arrow".
                Objects[i] = Instantiate(Resources.Load<GameObject>(path + ObjectsNames[i]), transform);
            }

            // TutorStart is raised before SelectedControl is set to buttons, so handlers get the
            // control only through the argument.
            GameGuiEventAggregator.Tutor.TutorStart(GlobalStats.AllControls.buttons);
            Voronki.Start_tutorial();
            GlobalStats.SelectedControl = GlobalStats.AllControls.buttons;
            Buttons.SetActive(true);
            Joystick.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        // Objects is left null when the tutorial is off, so the cleanup runs only after Start
        // created the prefabs.
        if (!ReferenceEquals(Objects, null))
            for (int i = 0; i < Objects.Length; i++)
            {
                DestroyImmediate(Objects[i]);
                Resources.UnloadAsset(Objects[i]);
            }
    }
}
