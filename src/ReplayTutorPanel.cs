/*
 * Shows a replay prompt once the tutorial's final bot is smashed and hides it when the Win event
 * fires, including when the No button raises Win.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReplayTutorPanel : MonoBehaviour{
    [SerializeField]
    private Button No;
    [SerializeField]
    private Button Yes;

    /// <summary>
    /// The handlers are attached before the object is deactivated. The events are static, so Enable
    /// can still reach this inactive object and show it.
    /// </summary>
    private void Awake(){
        GameGuiEventAggregator.Tutor.FinalBotSmashed += Enable;
        GameGuiEventAggregator.Win += Disable;
        // The No button raises Win directly, so this panel's own Disable runs together with any
        // other Win handlers.
        No.onClick.AddListener(() => { GameGuiEventAggregator.Win(); });
        this.gameObject.SetActive(false);
    }
    
    
        /// <summary>
        /// Removes itself first, so the panel is shown at most once for each Awake.
        /// </summary>
        private void Enable() {
            GameGuiEventAggregator.Tutor.FinalBotSmashed -= Enable;
            this.gameObject.SetActive(true);
        }

        private void OnDestroy() {
            GameGuiEventAggregator.Tutor.FinalBotSmashed -= Enable;
            GameGuiEventAggregator.Win -= Disable;
        }

        private void Disable() {
            GameGuiEventAggregator.Win -= Disable;
            this.gameObject.SetActive(false);
        }
    }
