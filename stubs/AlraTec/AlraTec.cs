// Stand-in for the AlraTec SDK's main class (AlraTec.AlraTec): app pause/resume events and the
// start popup with loading statuses. There is no start popup here.
using System;
using UnityEngine;

namespace AlraTec
{
    public static class AlraTec
    {
        /// <summary>Name of the GameObject that receives the SDK's native messages.</summary>
        public static string currentGameObjectName = "AlraTec";

        public static event Action PauseEvent;
        public static event Action ResumeEvent;
        public static event Action<string, float> ChangeStatus;
        public static event Action EndShowStatus;

        public static bool isShowStartPopup() => false;

        /// <summary>Shows the statuses one after another (if asked), then ends the status display.</summary>
        public static void SetStatus(string[] statuses, bool show)
        {
            if (show && statuses != null)
                foreach (var s in statuses) ChangeStatus?.Invoke(s, 0.5f);
            EndShowStatus?.Invoke();
        }
    }
}
