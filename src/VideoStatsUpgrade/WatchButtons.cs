using System;
using UnityEngine;
using UnityEngine.UI;

namespace VideoStatsUpgrade
{
    /// <summary>
    /// One "watch video" button of the boost window: while no video is loaded the button is not
    /// interactable and the loading mark replaces its label.
    /// </summary>
    [Serializable]
    public class WatchButtons
    {
        public Button Button;
        public GameObject loadingWatchButtons;
        public GameObject WatchButtonText;
    }
}
