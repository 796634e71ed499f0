// Stand-in for CN Controls' input manager (CnControls.CnInputManager): its virtual joysticks are not
// drawn here, so an axis reads the engine's input axis of the same name.
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        public static float GetAxis(string axisName) => Input.GetAxis(axisName);
    }
}
